/*
 * Collects static helpers: rounding and stream alignment, chunked stream copying, conversion
 * between DateTime and a stored tick count offset by DATETIME1900, argument checks that throw
 * standard exceptions, string and whitespace tests, hex conversion, and size, bit and path
 * utilities. The methods share no mutable state; the only shared data are the constant offset and
 * the hex digit table. RoundUpToMultiple builds on DivideRoundUp and AlignStreamPosition on
 * RoundUpToMultiple, the identifier checks reuse HasContent, and the whitespace tests all go
 * through FindFrom.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Reflection;

class UtilityHelpers 
{
    /// <summary>
    /// Tick offset that FromEpochTicks adds and ToEpochTicks subtracts, making the two conversions
    /// inverses.
    /// </summary>
    const long DATETIME1900 = 504911232000000000L;

    /// <summary>
    /// Uppercase digits indexed by nibble value 0 to 15.
    /// </summary>
    static readonly char[] charsToHex = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

    private UtilityHelpers() { /* static utility class */}

#region 基本数学计算/转换

    /// <summary>
    /// (value/divisor) ceiling
    /// </summary>
    /// <param name="value"></param>
    /// <param name="divisor"></param>
    /// <returns></returns>
    public static int DivideRoundUp( long value, int divisor )
    {
        // Truncating division plus one when a remainder exists: 10 and 4 give t = 2, remainder 2,
        // result 3, while 8 and 4 give 2. A zero divisor throws DivideByZeroException.
        long t = value / divisor;
        if ( value % divisor == 0 )
            return ( int )t;
        return ( int )( t + 1 );
    }

    /// <summary>
    /// Counts padding needed. For value and padding parameters method returns min value greater then or equal to parameter "value" that is factor for padding parameter.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="padding"></param>
    /// <returns></returns>
    public static int RoundUpToMultiple( long value, int padding )
    {
        // 10 with padding 4 gives 3 times 4, so 12; values already on a multiple come back
        // unchanged.
        return DivideRoundUp(value, padding) * padding;
    }

    public static void AlignStreamPosition( System.IO.Stream stream, int padding )
    {
        int v = RoundUpToMultiple(stream.Position, padding);
        // The stream is lengthened first so the new position lies inside the data: from position 5
        // with padding 4 the target is 8, and a 6-byte stream grows to 8. The stream must be
        // seekable.
        if (stream.Length < v)
            stream.SetLength(v);
        stream.Position = v;
    }
#endregion

    public static void CopyStream( Stream inStream, Stream outStream )
    {
        if (inStream == null)
            throw new ArgumentNullException("inStream");
        if (outStream == null)
            throw new ArgumentNullException("outStream");
        
        byte[] buf = new byte[4096];
        int temp;
        // Copies in 4096-byte chunks until Read returns 0, from each stream's current position;
        // neither stream is rewound, flushed or closed.
        while ((temp = inStream.Read(buf, 0, buf.Length)) > 0)
            outStream.Write(buf, 0, temp);
    }

    /// <summary>
    /// 根据文件中时间值返回DateTime类型
    /// </summary>
    /// <param name="ticks"></param>
    /// <param name="paramName"></param>
    /// <returns></returns>
    public static DateTime FromEpochTicks(long ticks, string paramName)
    {
        if (ticks < 0)
            throw new ArgumentOutOfRangeException(paramName);
        long ticks_offset = ticks + DATETIME1900;
        return new DateTime(ticks_offset);
    }

    /// <summary>
    /// 根据时间值，返回文件中的格式
    /// </summary>
    /// <param name="date"></param>
    /// <param name="paramName"></param>
    /// <returns></returns>
    public static long ToEpochTicks(DateTime date, string paramName)
    {
        long res = date.Ticks - DATETIME1900;
        // Dates earlier than the offset would give a negative stored value, so they are rejected,
        // matching the check in FromEpochTicks.
        if (res < 0)
            throw new ArgumentOutOfRangeException(paramName);
        return res;
    }

    public static string DescribeFields( object obj, string title )
    {
        StringBuilder res = new StringBuilder();
        res.AppendFormat( "{0}:", title );
        
        // GetFields without binding flags returns only public fields; each value is written twice,
        // in default form and with the hex format.
        FieldInfo[] fis = ( obj.GetType() ).GetFields();
        foreach ( FieldInfo fi in fis )
            res.AppendFormat( "\n\t{0}\t= {1}[{1:X}]", fi.Name, fi.GetValue( obj ), fi.GetValue( obj ) );
        
        res.AppendFormat( "\nEnd of {0}", title );
        return res.ToString();
    }

    public static bool HasContent( string text )
    {
        return text != null && text.Length > 0;
    }

    public static void ThrowIfNullOrEmpty( string value, string paramName )
    {
        if ( !HasContent( value ) )
            throw new ArgumentException( "Invalid identifier", paramName );
    }

    public static void ThrowIfNull( object value, string paramName )
    {
        if ( value == null )
            throw new ArgumentNullException( paramName );
    }

    public static void ValidateRange( int value, int min, int max, string paramName )
    {
        if ( ( value < min ) || ( value > max ) )
            throw new ArgumentOutOfRangeException( paramName, string.Format( "Expected from {0} to {1}", min, max ) );
    }

    public static void ThrowIfNotPositive( int value, string paramName )
    {
        if ( value <= 0 )
            throw new ArgumentOutOfRangeException( paramName, ">0" );
    }

    public static void ThrowIfNegative( int value, string paramName )
    {
        if ( value < 0 )
            throw new ArgumentOutOfRangeException( paramName, ">=0" );
    }

    public static void ValidateIdentifier( string identifier, string paramName )
    {
        ThrowIfNullOrEmpty( identifier, paramName );
        char ch = identifier[0];
        if ( !char.IsLetter( ch ) )
            throw new ArgumentException( "Identifier should start with letter", paramName );

        for ( int i = 1; i < identifier.Length; ++i )
        {
            ch = identifier[i];
            // After the leading letter only letters, digits and '_' pass; the char tests accept
            // Unicode letters, not just ASCII.
            if ( !char.IsLetterOrDigit( ch ) && ( '_' != ch ) )
                throw new ArgumentException( "Identifier should contains letters, digits and '_'", paramName );
        }
    }

    public static bool ContainsText( string text, string search, bool caseSensitive )
    {
        if ( !caseSensitive )
        {
            // Upper-casing uses the current culture; an empty search always matches because
            // IndexOf returns 0 for it.
            text = text.ToUpper();
            search = search.ToUpper();
        }
        return text.IndexOf( search ) >= 0;
    }    

    public static bool HasNoSpaces( string text )
    {
        int len = text.Length;
        // Returns true for an empty string or one made only of ' ' characters and false at the
        // first other character; tabs count as other characters.
        for ( int pos = 0; true; ++pos )
        {
            if ( pos >= len )
                return true;
            if ( text[pos] != ' ' )
                return false;
        }
    }

    public static bool HasNonWhitespaceFrom( string text, int start )
    {
        return FindFrom( text, start, true );
    }

    public static bool HasWhitespace( string text )
    {
        return HasWhitespaceFrom( text, 0 );
    }

    public static bool HasWhitespaceFrom( string text, int start )
    {
        return FindFrom( text, start, false );
    }

    private static bool FindFrom( string text, int start, bool nonWhitespace )
    {
        for ( int i = start; i < text.Length; ++i )
            if ( nonWhitespace ^ char.IsWhiteSpace( text[i] ) )
                return true;
        return false;
    }

    public static string[] TrimBlankEntries( string[] entries )
    {
        int num = 0;
        // Non-empty entries are compacted into the front of the input array itself before the
        // prefix is copied out, so {"a", "", "b"} leaves the input as {"a", "b", "b"} and returns
        // {"a", "b"}.
        for ( int i = 0; i < entries.Length; ++i )
            if ( HasContent( entries[i] ) )
                entries[num++] = entries[i];
        string[] result = new string[num];
        for ( int j = 0; j < result.Length; ++j )
            result[j] = entries[j];
        return result;
    }

    public static int HexDigitValue( char ch )
    {
        // No validation is done: results are meaningful only for characters IsHexDigit accepts,
        // e.g. '7' gives 7 and both 'C' and 'c' give 12.
        if ( ch <= '9' )
            return ch - '0';
        if ( ch <= 'F' )
            return ch - 'A' + 10;
        return ch - 'a' + 10;
    }

    public static bool IsHexDigit( char ch )
    {
        if ( ch >= '0' && ch <= '9' )
            return true;
        if ( ch >= 'a' && ch <= 'f' )
            return true;
        if ( ch >= 'A' && ch <= 'F' )
            return true;
        return false;
    }

    public static string ToHexStringRange( byte[] data, int offset, int count, bool reverse )
    {
        char[] array = new char[count*2];
        int arrayIndex = 0;
        if (reverse)
        {
            // Bytes are walked last to first but each keeps its high nibble first, so {0x12, 0x34}
            // gives "3412".
            for (int i = offset + count - 1; i >= offset; i--)
            {
                int b = data[i];
                array[arrayIndex++] = charsToHex[(b >> 4) & 0xf];
                array[arrayIndex++] = charsToHex[(b >> 0) & 0xf];
            }
        }
        else
        {
            for (int i = offset; i < offset + count; i++)
            {
                int b = data[i];
                array[arrayIndex++] = charsToHex[(b >> 4) & 0xf];
                array[arrayIndex++] = charsToHex[(b >> 0) & 0xf];
            }
        }
        return new string(array);
    }

    public static string ToHexString( byte[] data )
    {
        return ToHexStringRange( data, 0, data.Length, false );
    }

    public static bool SizesApproximatelyEqual( SizeF first, SizeF second, double tolerance )
    {
        if ( Math.Abs( first.Width - second.Width ) <= tolerance && Math.Abs( first.Height - second.Height ) <= tolerance )
            return true;
        // Also accepts the rotated case, so 10x20 matches 20x10 within tolerance.
        return Math.Abs( first.Width - second.Height ) <= tolerance && Math.Abs( first.Height - second.Width ) <= tolerance;
    }

    public static bool[] ToBitArray( byte value )
    {
        bool[] arr = new bool[8];
        for (int pos = 0; pos < arr.Length; pos++)
            arr[pos] = (value & (1 << pos)) != 0;
        return arr;
    }

    /// <summary>
    /// Changes '\\' to the platform's directory separator
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string NormalizePathSeparators( string path )
    {
        // Where the separator is already '\\' the path is returned as is; elsewhere every
        // backslash is replaced.
        if ( '\\' != System.IO.Path.DirectorySeparatorChar )
            return path.Replace( '\\', System.IO.Path.DirectorySeparatorChar );
        
        return path;
    }

}
