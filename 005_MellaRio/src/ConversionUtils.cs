/*
 * Static helpers for bit and byte manipulation, little-endian writes to buffers and streams,
 * rounding and alignment, comparing and copying streams and files, converting between DateTime and
 * an offset tick count, culture-aware parsing and formatting, and character tests. The private
 * constructor means the class is never instantiated, so every member is called through the type.
 * Most methods stand alone. A few build on each other: AlignStream uses RoundUpToMultiple, which
 * uses DivideRoundUp, and FilesAreEqual opens both files and passes them to StreamsAreEqual.
 */
using System;
using System.IO;
using System.Drawing;
using System.Globalization;

internal class ConversionUtils
{
    #region Constants
    /// <summary>
    /// Number of DateTime ticks (100-nanosecond units) that FromFileTime adds and ToFileTime
    /// subtracts, so stored values count from this offset instead of from DateTime's zero.
    /// </summary>
    private const long FileTimeEpochTicks = 504911232000000000L;
    #endregion

    #region Constructors
    private ConversionUtils()
    {
    }
    #endregion

    #region Methods
    /// <summary>
    /// Index 0 holds the least significant bit: for 5 (binary 101) the array starts true, false,
    /// true, and the other five entries are false.
    /// </summary>
    public static bool[] ToBitArray(byte value)
    {
        bool[] bits = new bool[8];

        for( int i = 0; i < bits.Length; i++ ) {
            bits[i] = ( value & ( 1 << i ) ) != 0;

        }

        return bits;
    }
    public static int ReverseBytes(int value)
    {
        return (int)ReverseBytes((uint)value);
    }

    /// <summary>
    /// Masks out each byte and shifts it to the mirrored position, so 0x11223344 becomes
    /// 0x44332211. The signed overloads cast through the unsigned ones, which keeps the bit
    /// pattern.
    /// </summary>
    public static uint ReverseBytes(uint value)
    {
        return ((value & 0xff) << 24) | ((value & 0xff00) << 8) | ((value & 0xff0000) >> 8) | ((value & 0xff000000) >> 24);
    }

    public static short ReverseBytes(short value)
    {
        return (short) ReverseBytes((ushort)value);
    }


    public static ushort ReverseBytes(ushort value)
    {
        return (ushort)(((value & 0xff) << 8) | ((value & 0xff00) >> 8));
    }

    /// <summary>
    /// Writes little-endian, lowest byte first: 0x01020304 becomes 04 03 02 01 at offset through
    /// offset+3. The buffer must hold four bytes from offset, or an IndexOutOfRangeException is
    /// thrown.
    /// </summary>
    public static void WriteInt32ToBuffer(int value, byte[] buffer, int offset)
    {
        for (int i = 0; i < 4; i++) {
            buffer[offset + i] = (byte)value;

            value >>= 8;
        }
    }

    public static void WriteUInt32ToStream(uint value, Stream stream)
    {
        for (int i = 0; i < 4; i++)
        {
            stream.WriteByte((byte)value);

            value >>= 8;
        }
    }


    /// <summary>
    /// Each char is cast to byte, which keeps only its low 8 bits, so characters above 0xFF are not
    /// preserved. The buffer needs text.Length bytes from offset, and no terminator is written.
    /// </summary>
    public static void WriteAsciiToBuffer(string text, byte[] buffer, int offset)
    {
        int index = 0;
        foreach (char c in text)
        {
            buffer[offset + index] = (byte)c;
            index++;
        }
    }

    /// <summary>
    /// Writes each character of the string as a single byte.
    /// </summary>
    /// <param name="text"></param>
    /// <param name="stream"></param>
    public static void WriteAsciiToStream(string text, Stream stream)
    {
        foreach (char c in text)
        {
            stream.WriteByte((byte)c);
        }
    }

    /// <summary>
    /// With value 0b1010 and mask 0b0011, setting gives 0b1011 and clearing gives 0b1000. Bits
    /// outside the mask are left unchanged.
    /// </summary>
    public static int SetBits(int value, int mask, bool set)
    {
        if (set)
        {
            return value | mask;
        }
        else
        {
            return value & ~mask;
        }
    }
    
    /// <summary>
    /// Counts bits by adding neighbouring groups in parallel. Each line sums pairs of 1-, 2-, 4-,
    /// 8- and then 16-bit fields, so after the last step the whole word holds the total; 0b1011
    /// yields 3.
    /// </summary>
    public static int CountSetBits( uint value )
    {
        value = ( ( value & 0xAAAAAAAA ) >> 1 ) + ( value & 0x55555555 );
        value = ( ( value & 0xCCCCCCCC ) >> 2 ) + ( value & 0x33333333 );
        value = ( ( value & 0xF0F0F0F0 ) >> 4 ) + ( value & 0x0F0F0F0F );
        value = ( ( value & 0xFF00FF00 ) >> 8 ) + ( value & 0x00FF00FF );
        value = ( ( value & 0xFFFF0000 ) >> 16 ) + ( value & 0x0000FFFF );

        return (int)value;
    }

    public static bool IsOdd( long value )
    {
        return ( ( value & 1 ) != 0 );
    }

    /// <summary>
    /// Ceiling division for non-negative values: 10 and 4 give 2 with remainder 2, so the result
    /// becomes 3. The long result is cast to int, and a zero divisor throws DivideByZeroException.
    /// </summary>
    public static int DivideRoundUp( long value, int divisor )
    {
        long result = value / divisor;

        if( ( value % divisor ) != 0 )
            ++result;

        return (int)result;
    }

    public static int RoundUpToMultiple( long value, int multiple )
    {
        return DivideRoundUp( value, multiple ) * multiple;
    }

    /// <summary>
    /// Moves the position forward to the next multiple of alignment, and extends the stream when
    /// that point lies past its end. At position 1000 with alignment 512 the position becomes 1024,
    /// while a position already on a multiple stays put.
    /// </summary>
    public static void AlignStream( Stream stream, int alignment )
    {
        int position = RoundUpToMultiple( stream.Position, alignment );
        if( stream.Length < position )
            stream.SetLength( position );
        stream.Position = position;
    }

    /// <summary>
    /// A missing first file throws, but a missing second file only means the files differ.
    /// </summary>
    public static bool FilesAreEqual( string firstPath, string secondPath )
    {
        bool result;

        if( !File.Exists( firstPath ) )
            throw new Exception( string.Format( "", firstPath ) );

        if( !File.Exists( secondPath ) )
            return false;

        using (FileStream first = new FileStream(firstPath, FileMode.Open, FileAccess.Read), second = new FileStream(secondPath, FileMode.Open, FileAccess.Read))
        {
            result = StreamsAreEqual( first, second);
        }
        return result;
    }

    /// <summary>
    /// Lengths are compared before any reading. Bytes are then compared from each stream's current
    /// position until the first stream reaches its end, and both streams are left advanced.
    /// </summary>
    public static bool StreamsAreEqual( Stream first, Stream second )
    {
        if( first.Length != second.Length )
            return false;

        while( first.Position < first.Length ) {
            if( first.ReadByte() != second.ReadByte() )
                return false;

        }

        return true;
    }

    public static void CopyStream( Stream source, Stream destination )
    {
        if( source == null )
            throw new ArgumentNullException( "" );

        if( destination == null )
            throw new ArgumentNullException( "" );

        // Copies in 4096-byte chunks until Read returns 0, writing only the count actually read,
        // so the last partial chunk is not padded.
        byte[] buffer = new byte[ 4096 ];
        int count;

        while( ( count = source.Read( buffer, 0, buffer.Length ) ) != 0 ) {
            destination.Write( buffer, 0, count );

        }
    }

    /// <summary>
    /// The source stream is disposed after copying; the destination stays open for the caller.
    /// </summary>
    public static void CopyFileTo( string path, Stream destination )
    {
        using( Stream source = File.OpenRead( path ) )
            CopyStream( source, destination );
    }

    /// <summary>
    /// Negative inputs are rejected, otherwise the offset is added back, so
    /// FromFileTime(ToFileTime(d)) has the same tick count as d.
    /// </summary>
    public static DateTime FromFileTime( long ticks )
    {
        if ( ticks < 0 )
            throw new ArgumentOutOfRangeException( "" );

        long result = ticks + FileTimeEpochTicks;
        return new DateTime( result );
    }

    /// <summary>
    /// Dates before the offset would give a negative count and are rejected, which matches the
    /// check in FromFileTime.
    /// </summary>
    public static long ToFileTime ( DateTime date )
    {
        long result = date.Ticks - FileTimeEpochTicks;
        if( result < 0 )
            throw new ArgumentOutOfRangeException( "" );

        return result;
    }

    public static bool IsNotNullOrEmpty(string value)
    {
        return ( value != null && value != "" );
    }

    public static void ThrowIfNull(string value, string paramName)
    {
        if( value == null )
            throw new ArgumentNullException( paramName );
    }

    public static void ThrowIfNullOrEmpty(string value, string paramName)
    {
        if( !IsNotNullOrEmpty(value) )
            throw new ArgumentException( "", paramName );
    }

    /// <summary>
    /// Each else binds to the inner if, so an out-of-range value either throws or is replaced by
    /// the nearer bound. Min is checked first, so if min is greater than max, a value below min
    /// returns min.
    /// </summary>
    public static double Clamp (double value, double min, double max, bool throwIfOutOfRange)
    {
        if (value < min)
            if (throwIfOutOfRange)
                throw new ArgumentOutOfRangeException("");
            else
                return min;

        if (value > max)
            if (throwIfOutOfRange)
                throw new ArgumentOutOfRangeException("");
            else
                return max;

        return value;
    }

    public static bool TryParseInvariantDate( string text, out DateTime date )
    {
        return TryParseDate( text, CultureInfo.InvariantCulture, out date );
    }
    public static bool TryParseDate( string text, out DateTime date )
    {
        return TryParseDate( text, CultureInfo.CurrentCulture, out date );
    }

    /// <summary>
    /// Any exception from DateTime.Parse is caught. On failure date is set to DateTime.MinValue and
    /// false is returned.
    /// </summary>
    public static bool TryParseDate( string text, CultureInfo culture, out DateTime date )
    {
        try {
            date = DateTime.Parse( text, culture );
            return true;
        } catch( Exception ) {
            date = DateTime.MinValue;
            return false;
        }
    }

    public static string ToInvariantString( double value )
    {
        return value.ToString( CultureInfo.InvariantCulture ); 
    }

    public static string FormatDouble( double value )
    {
        return value.ToString( "", CultureInfo.InvariantCulture );
    }

    public static string FormatFloat( float value )
    {
        return value.ToString( "", CultureInfo.InvariantCulture );
    }

    /// <summary>
    /// Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
    /// </summary>
    public static int RoundToInt( double value )
    {
        return (int)Math.Round( value );
    }

    /// <summary>
    /// Scales by 65536 and rounds, so the upper 16 bits carry the integer part and the lower 16 the
    /// fraction: 1.5 becomes 98304 (0x18000).
    /// </summary>
    public static int ToFixed16Dot16( double value )
    {
        return RoundToInt( value * 0x10000 );
    }

    /// <summary>
    /// True only for 0x80 through 0xFF, the range above 7-bit ASCII that still fits in one byte.
    /// </summary>
    public static bool IsLatin1Extended( char c )
    {
        return ( c > 0x7F && c < 0x100 );
    }

    /// <summary>
    /// Assumes c has passed IsHexDigit. Ranges are tested by upper bound only, so 'b' gives 'b' -
    /// 'a' + 10 = 11, and other characters give values outside 0 to 15.
    /// </summary>
    public static int HexDigitValue( char c )
    {
        if( c <= '9' )
            return c - '0';
        if( c <= 'F' )
            return c - 'A' + 10;

        return c - 'a' + 10;
    }

    public static bool IsHexDigit( char c )
    {
        if( c >= '0' && c <= '9' )
            return true;
        if( c >= 'A' && c <= 'F' )
            return true;
        if( c >= 'a' && c <= 'f' )
            return true;

        return false;
    }

    public static bool EqualsIgnoreCase( string first, string second )
    {
        // Uses the current culture's case rules.
        return string.Compare( first, second, true ) == 0;
    }


    /// <summary>
    /// Also matches sizes where one is the other rotated: 10x20 and 20x10 match with any
    /// non-negative tolerance.
    /// </summary>
    public static bool SizesNearlyEqual( SizeF first, SizeF second, double tolerance )
    {
        if( Math.Abs( first.Width - second.Width ) <= tolerance )
            if( Math.Abs( first.Height - second.Height ) <= tolerance )
                return true;
        if( Math.Abs( first.Width - second.Height ) <= tolerance )
            if( Math.Abs( first.Height - second.Width ) <= tolerance )
                return true;
            else
                return false;

        return false;
    }
    #endregion
}
