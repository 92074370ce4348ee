/*
 * Holds nine strings and copies them with a shallow Clone; parts one to four start null, while
 * parts five to nine start empty.
 */
using System;
internal partial class TextFields : System.ICloneable
{
    internal string TextPart1;
    internal string TextPart2;
    internal string TextPart3;
    internal string TextPart4;
    public virtual object Clone() { return this.MemberwiseClone(); }
    internal string TextPart5 = "";
    internal string TextPart6 = "";
    internal string TextPart7 = "";
    internal string TextPart8 = "";
    internal string TextPart9 = "";
}
