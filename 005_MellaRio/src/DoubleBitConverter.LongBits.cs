internal partial class DoubleBitConverter
{
    /// <summary>
    /// Reinterprets the double's IEEE 754 bits as a long, with no numeric conversion.
    /// </summary>
    public static long DoubleToLongBits(double value)
    {
        return System.BitConverter.DoubleToInt64Bits(value);
    }

    /// <summary>
    /// Inverse of DoubleToLongBits, reading the same bits back.
    /// </summary>
    public static double LongBitsToDouble(long value)
    {
        return System.BitConverter.Int64BitsToDouble(value);
    }
}
