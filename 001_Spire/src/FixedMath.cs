internal partial class FixedMath
{
    /// <summary>
    /// Works on the magnitudes of two 16.16 fixed-point numbers in 64 bits and adds half a unit
    /// before the shift, so results round half away from zero. For example, 98304 (1.5) times
    /// 131072 (2.0) gives 196608 (3.0).
    /// </summary>
    internal static int MultiplyFixed( int value, int factor )
    {
        int sign = 1;
        if( value < 0 )
        {
            value = -value;
            sign = -1;
        }
        if( factor < 0 )
        {
            factor = -factor;
            sign = -sign;
        }
        int result = (int)( (long)value * (long)factor + 32768L >> 16 );
        if( sign > 0 )
        {
            return result;
        }
        return -result;
    }

    internal static int DivideFixed( int value, int divisor )
    {
        int sign = 1;
        if( value < 0 )
        {
            value = -value;
            sign = -1;
        }
        if( divisor < 0 )
        {
            divisor = -divisor;
            sign = -sign;
        }
        uint quotient;
        if( divisor != 0 )
        {
            // Shifting left by 16 keeps the quotient at the same scale, and adding half the
            // divisor rounds it. For example, 196608 divided by 131072 yields 98304.
            quotient = (uint)( ( ( (long)value << 16 ) + ( divisor >> 1 ) ) / divisor );
        }
        else
        {
            // A zero divisor gives the largest int, carrying only the sign of value.
            quotient = 2147483647u;
        }
        if( sign < 0 )
        {
            return -(int)quotient;
        }
        return (int)quotient;
    }

    internal static int RoundDownTo64( int value )
    {
        // Clearing the low six bits floors toward negative infinity, so 95 becomes 64 and -1
        // becomes -64.
        return value & -64;
    }

    internal static int RoundToNearest64( int value )
    {
        // The addition happens before the mask, so 95 becomes 64 and 96 becomes 128.
        return value + 32 & -64;
    }

    internal static int RoundUpTo64( int value )
    {
        return value + 63 & -64;
    }
}
