/*
 * Holds a double that SetValue rejects with ArgumentOutOfRangeException when below zero; Clone and
 * Copy build a new instance through the same check, and a new instance starts at zero.
 */
using System;

internal sealed class NonNegativeValue : ICloneable
{
    private double value;

    public double GetValue()
    { return value; }
    public void SetValue(double newValue)
    {
        if (newValue < 0d)
        {
            throw new ArgumentOutOfRangeException(sprᙁ.ᜀ(12));
        }
        value = newValue;
    }

    public object Clone()
    {
        return Copy();
    }

    public NonNegativeValue Copy()
    {
        NonNegativeValue copy = new NonNegativeValue();
        copy.SetValue(this.value);
        return copy;
    }
}
