/*
 * Holds text values of a record as loose string fields, and makes shallow copies that share the
 * strings with the original.
 */
using System;
using MellaRio.Core;

internal partial class TextHolder : ICloneable
{
    #region ICloneable Members
    public virtual object Clone()
    {
        return MemberwiseClone();
    }

    #endregion

    #region Fields

    internal string Text1;
    internal string Text2;
    internal string Text3;
    internal string Text4;
    /// <summary>
    /// Text1 to Text4 start out null, while the fields from here onward start as empty strings.
    /// </summary>
    internal string strNumFormat           = "";
    internal string Text6                  = "";
    internal string Text7                  = "";
    internal string Text8                  = "";
    internal string Text9                  = "";
    #endregion
}
