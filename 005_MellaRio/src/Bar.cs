/*
 * Holds a weight and a value and orders instances by Value alone; Weight plays no part in
 * comparison.
 */
using System;

internal class Bar : IComparable
{
    public float Weight;
    public float Value;
    public Bar()
    {
        this.Weight = 0.0f;
        this.Value = 0.0f;
    }
    public int CompareTo(Object obj)
    {
        Bar other = obj as Bar;
        if (this.Value < other.Value)
        {
            return -1;
        }
        if (this.Value > other.Value)
        {
            return 1;
        }
        if (this.Value == other.Value)
        {
            return 0;
        }
        // Reached only when either Value is NaN, so NaN compares equal to anything.
        return 0;
    }
}
