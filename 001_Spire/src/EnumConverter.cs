// EnumConverter: a two-way map between the values of two enums, given as pairs (a value of the first enum, then
// its counterpart of the second). Written from its callers.
using System;

internal class EnumConverter
{
    private readonly Enum[] pairs;

    internal EnumConverter(Enum[] pairs)
    {
        this.pairs = pairs;
    }

    // The counterpart of a value, looked up on either side; null when the value has none.
    internal Enum Map(Enum value)
    {
        for (int i = 0; i + 1 < pairs.Length; i += 2)
        {
            if (pairs[i].Equals(value))
            {
                return pairs[i + 1];
            }
            if (pairs[i + 1].Equals(value))
            {
                return pairs[i];
            }
        }
        return null;
    }
}
