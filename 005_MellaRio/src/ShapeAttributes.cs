/*
 * Holds nine string fields, the first five defaulting to empty and the rest to null; Clone returns
 * a shallow memberwise copy.
 */
using System;

internal class ShapeAttributes : ICloneable {
    internal string FieldA = "";
    internal string FieldB = "";
    internal string FieldC = "";
    internal string FieldD = "";
    internal string FieldE = "";
    internal string ValueOne;
    internal string ValueTwo;
    internal string ValueThree;
    internal string ValueFour;
    public virtual object Clone() {
        return MemberwiseClone(); }
}
