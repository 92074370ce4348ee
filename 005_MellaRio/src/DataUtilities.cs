using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Drawing;
using System.Security.Cryptography;

/// <summary>
/// Collection of static helper functions.
/// </summary>
internal class DataUtilities
{
	#region Class Variables
	//Offset in DateTime ticks that is added to the stored ticks
	private const long DATE_TIME_OFFSET = 504911232000000000L;

	//Hex representation characters for ToHexString calls
	private static readonly char[] s_hexVals = new char[] {
            '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'};
	#endregion Class Variables

	#region Constructors
	/// <summary>
	/// Constructor.
	/// </summary>
	private DataUtilities()
	{
	}
	#endregion Constructors

	#region Public Static Methods
	#region Stream Related Methods
	/// <summary>
	/// Divides a number by the align-by value, rounding the result up.
	/// </summary>
	/// <param name="number">A number that needs to be divided.</param>
	/// <param name="alignBy">A number to divide by.</param>
	/// <returns>The quotient rounded up.</returns>
	public static int DivideRoundUp( long number, int alignBy )
	{
		int res = (int)( number / alignBy );

		if( number % alignBy != 0 )
			++res;

		return res;
	}

	/// <summary>
	/// Rounds a number up to the nearest multiple of the align-by value.
	/// </summary>
	/// <param name="number">A number that needs to be aligned.</param>
	/// <param name="alignBy">A number to align by.</param>
	/// <returns>Aligned value.</returns>
	public static int RoundUpToMultiple( long number, int alignBy )
	{
		return DivideRoundUp( number, alignBy ) * alignBy;
	}

	/// <summary>
	/// Aligns a <see cref="Stream"/> to the specific value.
	/// </summary>
	/// <param name="stream">Aligned <see cref="Stream"/>.</param>
	/// <param name="alignBy">By what value align.</param>
	public static void AlignStream( Stream stream, int alignBy )
	{
		int pos = RoundUpToMultiple( stream.Position, alignBy );

		if( stream.Length < pos )
			stream.SetLength( pos );

		stream.Position = pos;
	}

	/// <summary>
	/// Copies the remaining data of one stream to another with a fixed-sized buffer (4096).
	/// </summary>
	/// <param name="src">Source stream.</param>
	/// <param name="dest">Destination stream.</param>
	public static void CopyStream( Stream src, Stream dest )
	{
		if( src == null )
			throw new ArgumentNullException( "src" );
		if( dest == null )
			throw new ArgumentNullException( "dest" );

		byte[] buff = new byte[0x1000];
		int length;

		while( ( length = src.Read(buff, 0, buff.Length) ) > 0 )
			dest.Write(buff, 0, length);
	}
	#endregion Stream Related Methods

	#region Miscellaneous Conversion Routines
	/// <summary>
	/// Converts stored ticks (relative to the offset) to a DotNET date/time.
	/// </summary>
	/// <param name="ticks">Stored ticks to convert.</param>
	/// <param name="paramName">String name for the exception.</param>
	/// <returns>Date/time in DotNET's format.</returns>
	public static DateTime FromUnixTicks( long ticks, string paramName )
	{
		if( ticks < 0 )
		{
			throw new ArgumentOutOfRangeException( paramName );
		}
		long res = ticks + DATE_TIME_OFFSET;
		DateTime t = new DateTime(res);
		return t;
	}

	/// <summary>
	/// Converts a DotNET date/time to stored ticks (relative to the offset).
	/// </summary>
	/// <param name="dateTime">DotNET's date/time to convert.</param>
	/// <param name="paramName">String name for the exception.</param>
	/// <returns>Stored ticks.</returns>
	public static long ToUnixTicks( DateTime dateTime, string paramName )
	{
		long res = dateTime.Ticks - DATE_TIME_OFFSET;

		if( res < 0 )
		{
			throw new ArgumentOutOfRangeException( paramName );
		}

		return res;
	}
	#endregion Miscellaneous Conversion Routines

	#region Misc
	/// <summary>
	/// Gets the public fields of the object as a debugging human readable string.
	/// </summary>
	/// <param name="obj">Any object to get a debug info about.</param>
	/// <param name="sDescr">String description that will be at the beginning of the
	/// returned string.</param>
	/// <returns>A debug string.</returns>
	public static string DescribeFields( object obj, string sDescr )
	{
		StringBuilder bld = new StringBuilder();
		bld.AppendFormat( "*{0}*\r\n", sDescr );

		Type t = obj.GetType();
		FieldInfo[] fa = t.GetFields();
		foreach( FieldInfo curr in fa )
		{
			bld.AppendFormat( "{0} : '{1}' (0x{2:X})\r\n",
				curr.Name, curr.GetValue(obj), curr.GetValue(obj) );
		}

		bld.AppendFormat( "*end {0}*\r\n", sDescr );
		return bld.ToString();
	}

	/// <summary>
	/// Returns whether the given string is neither null nor empty.
	/// </summary>
	/// <param name="value">String to check.</param>
	/// <returns>Whether this string contains any text.</returns>
	public static bool HasContent( string value )
	{
		return ( value != null && value.Length > 0 );
	}

	/// <summary>
	/// Validates the given string value, throws <see cref="ArgumentException"/>
	/// if it is null or empty.
	/// </summary>
	/// <param name="value">String to check.</param>
	/// <param name="name">Parameter name to mark in an exception.</param>
	public static void ThrowIfEmpty( string value, string name )
	{
		if( !HasContent(value) )
			throw new ArgumentException( Err.ERROR_CANNOT_BE_NULL_OR_EMPTY, name );
	}

	/// <summary>
	/// Validates the given object value, throws <see cref="ArgumentNullException"/>
	/// if it is null.
	/// </summary>
	/// <param name="value">Object to check.</param>
	/// <param name="name">Parameter name to mark in an exception.</param>
	public static void ThrowIfNull( object value, string name )
	{
		if( value == null )
			throw new ArgumentNullException(name);
	}

	/// <summary>
	/// Validates the given integral value, throws <see cref="ArgumentOutOfRangeException"/>
	/// if it isn't within the specified range.
	/// </summary>
	/// <param name="value">Object to check.</param>
	/// <param name="minValue">The minimal legal value (inclusive).</param>
	/// <param name="maxValue">The maximal legal value (inclusive).</param>
	/// <param name="name">Parameter name to mark in an exception.</param>
	public static void ThrowIfOutOfRange( int value, int minValue, int maxValue, string name )
	{
		if(value < minValue || value > maxValue)
			throw new ArgumentOutOfRangeException( name,
				string.Format(Err.ERROR_OUTSIDE_RANGE, minValue, maxValue ));
	}

	/// <summary>
	/// Validates the given integral value, throws <see cref="ArgumentOutOfRangeException"/>
	/// if it isn't 0 or more.
	/// </summary>
	/// <param name="value">Object to check.</param>
	/// <param name="name">Parameter name to mark in an exception.</param>
	public static void ThrowIfNegative( int value, string name )
	{
		if( value < 0 )
			throw new ArgumentOutOfRangeException( name, Err.ERROR_SHOULD_NOT_BE_NEGATIVE );
	}

	/// <summary>
	/// Validates the given integral value, throws <see cref="ArgumentOutOfRangeException"/>
	/// if it isn't greater then 0.
	/// </summary>
	/// <param name="value">Object to check.</param>
	/// <param name="name">Parameter name to mark in an exception.</param>
	public static void ThrowIfNotPositive( int value, string name )
	{
		if( value <= 0 )
			throw new ArgumentOutOfRangeException( name, Err.ERROR_HAS_TO_BE_POSITIVE );
	}

	/// <summary>
	/// Validates that the given string <paramref name="value"/> is a valid identifier: it starts
	/// with a letter and contains only letters, digits and underscores.
	/// </summary>
	/// <param name="value">String to check.</param>
	/// <param name="paramName">Parameter name to use in exceptions.</param>
	public static void ValidateIdentifier( string value, string paramName )
	{
		ThrowIfEmpty( value, paramName );

		// Check the first character
		if( !char.IsLetter(value[0]) )
			throw new ArgumentException( Err.ERROR_CONTAIN_INVALID_SYMBOLS, paramName );

		for( int i = 1; i < value.Length; ++i )
		{
			if( !(char.IsLetterOrDigit(value[i]) || value[i] == '_') )
				throw new ArgumentException( Err.ERROR_CONTAIN_INVALID_SYMBOLS, paramName );
		}
	}

	/// <summary>
	/// Checks wheter the specified string contains the specified substring. With the option
	/// of ignoring case.
	/// </summary>
	/// <param name="text">The text to search.</param>
	/// <param name="find">The string to locate.</param>
	/// <param name="ignoreCase">Will search be performed with case ignorance.</param>
	/// <returns>Whether a matching substring has been found.</returns>
	public static bool ContainsCaseOption( string text, string find, bool ignoreCase )
	{
		// Change strings' case to IC
		if( ignoreCase )
		{
			text = text.ToUpper();
			find = find.ToUpper();
		}

		return ( text.IndexOf(find) >= 0 );
	}

	/// <summary>
	/// Returns whether the given string contains spaces only.
	/// </summary>
	/// <param name="value">String to check.</param>
	/// <returns>Whether this string contains spaces only.</returns>
	public static bool IsBlank( string value )
	{
		int i = 0;
		int c = value.Length;

		while( i < c )
		{
			if( value[i] != ' ' )
				return false;
			++i;
		}

		return true;
	}

	/// <summary>
	/// Returns whether the given string contains a non-whitespace character
	/// from the specified position on.
	/// </summary>
	/// <param name="value">String to check.</param>
	/// <param name="beginWith">Index to begin from.</param>
	/// <returns>Whether a non-whitespace character has been found.</returns>
	public static bool HasNonWhiteSpaceFrom( string value, int beginWith )
	{
		return HasCharFrom( value, beginWith, true );
	}

	/// <summary>
	/// Returns whether the given string contains a whitespace character.
	/// </summary>
	/// <param name="value">String to check.</param>
	/// <returns>Whether a whitespace character has been found.</returns>
	public static bool HasWhiteSpace( string value )
	{
		return HasWhiteSpaceFrom( value, 0 );
	}

	/// <summary>
	/// Returns whether the given string contains a whitespace character
	/// from the specified position on.
	/// </summary>
	/// <param name="value">String to check.</param>
	/// <param name="beginWith">Index to begin from.</param>
	/// <returns>Whether a whitespace character has been found.</returns>
	public static bool HasWhiteSpaceFrom( string value, int beginWith )
	{
		return HasCharFrom( value, beginWith, false );
	}

	#region HasCharFrom(...)
	/// <summary>
	/// Returns whether the given string contains, from the specified position on,
	/// a character whose whitespace state differs from <paramref name="skipWhiteSpace"/>.
	/// </summary>
	/// <param name="value">String to check.</param>
	/// <param name="beginWith">Index to begin from.</param>
	/// <param name="skipWhiteSpace">Whitespace state of the characters to skip.</param>
	/// <returns>Whether such a character has been found.</returns>
	private static bool HasCharFrom( string value, int beginWith, bool skipWhiteSpace )
	{
		int i = beginWith;

		while( i < value.Length )
		{
			if( Char.IsWhiteSpace( value[i] ) != skipWhiteSpace )
				return true;
			++i;
		}

		return false;
	}
	#endregion HasCharFrom(...)

	/// <summary>
	/// Removes all the empty strings from the given string
	/// array and returns a new array without the empty values.
	/// </summary>
	/// <param name="str">An array to remove all empty strings from.</param>
	/// <returns>An array without the empty (null or zero-length)
	/// strings.</returns>
	public static string[] RemoveBlanks( string[] str )
	{
		int dest = 0;

		// Remove all the empty entries
		for( int src = 0; src < str.Length; ++src )
			if( HasContent( str[src] ) )
				str[dest++] = str[src];

		// Copy the data
		string[] newVal = new string[dest];
		for(int i = 0; i < newVal.Length; ++i)
			newVal[i] = str[i];

		return newVal;
	}

	/// <summary>
	/// Returns number represented by the character.
	/// </summary>
	/// <param name="ch">Character to convert.</param>
	/// <returns>Number represented by character.</returns>
	public static int HexDigitValue( char ch )
	{
		if( ch <= '9' )
		{
			return ch - '0';
		}
		else if( ch <= 'F' )
		{
			return ch - 'A' + 10;
		}
		else
		{
			return ch - 'a' + 10;
		}
	}

	/// <summary>
	/// Checks whether the specified character is a hex character.
	/// </summary>
	/// <param name="ch">Character to check.</param>
	/// <returns>Whether the character is a hex character.</returns>
	public static bool IsHexDigit( char ch )
	{
		if( ch > 'F' )
		{
			if( ch <= 'f' )
			{
				if( ch >= 'a' )
					return true;
			}
		}
		else
		{
			if( ch <= '9' )
			{
				if( ch >= '0' )
					return true;
			}
			else
			{
				if( ch >= 'A' )
					return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Converts an array of bytes to an hex char string representation.
	/// </summary>
	/// <param name="buf">Bugffer to convert.</param>
	/// <param name="start">First byte to convert.</param>
	/// <param name="length">Number of bytes to convert.</param>
	/// <param name="bReverse">Reverse order of bytes from the end to the start.</param>
	/// <returns>Hex representation of the buffer as a string.</returns>
	public static string ToHexString(byte[] buf, int start, int length, bool bReverse)
	{
		char[] res = new char[length*2];
		int i = 0, end;
		int val;

		if(bReverse)
		{
			end = start-1;

			for(int pos = start+length-1; pos > end; --pos)
			{
				val = buf[pos];
				res[i++] = s_hexVals[(val >> 4) & 0x0F];
				res[i++] = s_hexVals[val & 0x0F];
			}
		}
        else
        {
            end = start + length;

            for (int pos = start; pos < end; ++pos)
            {
                val = buf[pos];
                res[i++] = s_hexVals[(val >> 4) & 0x0F];
                res[i++] = s_hexVals[val & 0x0F];
            }
        }

		return new string(res);
	}

	/// <summary>
	/// Converts an array of bytes to an hex char string representation.
	/// </summary>
	/// <param name="buf">Buffer to convert.</param>
	/// <returns>Hex representation of the buffer as a string.</returns>
	public static string ToHexString( byte[] buf )
	{
		return ToHexString( buf, 0, buf.Length, false );
	}

	/// <summary>
	/// Checks whether two sizes of an image are near each other with the delta of <paramref name="delta_px"/>.
	/// </summary>
	/// <param name="s1">Size 1.</param>
	/// <param name="s2">Size 2.</param>
	/// <param name="delta_px">Delta in pixels.</param>
	/// <returns>Whether the sizes are "near".</returns>
	public static bool AreSizesClose( SizeF s1, SizeF s2, double delta_px )
	{
		if( Math.Abs( s1.Width - s2.Width ) <= delta_px &&
			Math.Abs( s1.Height - s2.Height ) <= delta_px )
			return true;
		else if( Math.Abs( s1.Width - s2.Height ) <= delta_px &&
			Math.Abs( s1.Height - s2.Width ) <= delta_px )
			return true;
		else
			return false;
	}

	/// <summary>
	/// Breaks down a byte to the array of bits. The value <c>true</c> in the
	/// array means bit's on and <c>false</c> - bit off.
	/// </summary>
	/// <param name="val">Byte to break.</param>
	/// <returns>An array of bits (of length 8) representing the byte.</returns>
	public static bool[] ToBitArray( byte val )
	{
		bool[] res = new bool[8];

		for( int i = 0; i < res.Length; ++i )
			res[i] = ( ( val & ( 1 << i ) ) != 0 );

		return res;
	}

	#region NormalizePath(...)
	/// <summary>
	/// Converts <paramref name="path"/> to the current platform's format by replacing '\' with
	/// the platform's directory separator.
	/// </summary>
	/// <param name="path">Path to convert.</param>
	/// <returns>Converted path.</returns>
	public static string NormalizePath( string path )
	{
		return path.Replace( '\\', Path.DirectorySeparatorChar );
	}
	#endregion NormalizePath(...)
	#endregion Misc
	#endregion Public Static Methods
}
