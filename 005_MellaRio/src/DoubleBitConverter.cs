/*
 * Converts between a double and its raw 64-bit IEEE 754 pattern, losslessly both ways.
 */
using System;
internal partial class DoubleBitConverter
{
    public static long DoubleToBits(double value)
    {
        return BitConverter.DoubleToInt64Bits(value);
    }
    public static double BitsToDouble(long value)
    {
        return BitConverter.Int64BitsToDouble(value);
    }
}
