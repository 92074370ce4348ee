/*
 * Boxes int and double values as double, hands DateTime values with the flag to
 * DateConverter.avft, and returns null for any other input, null included.
 */
using System;

internal class NumericConverter
{
    internal static object ConvertToDouble(object value, bool flag)
    {
        if (value is int)
        {
            return (double)((int)value);
        }

        if (value is double)
        {
            return (double)value;
        }

        if (value is DateTime)
        {
            return DateConverter.avft((DateTime)value, flag);
        }

        return null;
    }
}
