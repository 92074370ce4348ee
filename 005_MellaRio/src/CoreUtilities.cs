/*
 * Static helpers used across the program: rounding and stream alignment, stream copying,
 * conversion between DateTime and a tick count measured from a fixed offset, argument checks that
 * throw standard exceptions, string scanning, and hex formatting and parsing. The only state is
 * the hex digit table, which the static constructor fills. The private constructor stops instances
 * from being created, so every member is called through the type.
 */
using System;
using System.Drawing;
using System.IO;

internal class CoreUtilities
{

	/// <summary>
	/// Tick offset between DateTime's zero and the zero of the counts that FromEpochTicks adds to
	/// and ToEpochTicks subtracts from.
	/// </summary>
	private const long EpochOffsetTicks = 504911232000000000;
	/// <summary>
	/// Uppercase hex digits indexed by nibble value, filled in the static constructor.
	/// </summary>
	private static readonly char[] HexChars;
	private CoreUtilities()
	{
	}

	public static int DivideToInt(long value, int divisor)
	{
		// Rounds the quotient up when there is a remainder, so 10 and 4 give 2 plus 1, which is 3.
		// A zero divisor throws DivideByZeroException.
		long quotient = value / divisor;
		if (value % divisor != 0)
		{
			quotient++;
		}
		return (int) quotient;
	}

	public static int FloorToMultiple(long value, int multiple)
	{
		// Rounds up, not down, to a multiple: 10 and 4 give 3 * 4 = 12, and exact multiples stay
		// unchanged.
		return CoreUtilities.DivideToInt(value, multiple) * multiple;
	}

	public static void AlignStreamPosition(Stream stream, int alignment)
	{
		long position = stream.Position;
		int alignedPosition = CoreUtilities.FloorToMultiple(position, alignment);
		// Grows the stream before seeking when the aligned position lies past its end: position
		// 10, alignment 4 and length 11 set both the length and the position to 12. The stream
		// must support seeking, and writing when it has to grow.
		if (stream.Length < (long) alignedPosition)
		{
			stream.SetLength((long) alignedPosition);
		}
		stream.Position = (long) alignedPosition;
	}

	public static void CopyStream(Stream source, Stream destination)
	{
		if (source == null)
		{
			throw new ArgumentNullException("");
		}
		if (destination == null)
		{
			throw new ArgumentNullException("");
		}
		byte[] buffer = new byte[4096];
		while (true)
		{
			// Copies from the source's current position in 4096-byte chunks until Read returns 0;
			// neither stream is rewound, flushed or closed.
			int bytesRead = source.Read(buffer, 0, buffer.Length);
			if (bytesRead <= 0)
			{
				return;
			}
			destination.Write(buffer, 0, bytesRead);
		}
	}

	public static DateTime FromEpochTicks(long ticks, string paramName)
	{
		if (ticks < 0L)
		{
			throw new ArgumentOutOfRangeException(paramName);
		}
		// A sum past DateTime.MaxValue makes the DateTime constructor throw
		// ArgumentOutOfRangeException.
		long totalTicks = (504911232000000000 + ticks);
		return new DateTime(totalTicks);
	}

	public static long ToEpochTicks(DateTime date, string paramName)
	{
		// Dates earlier than the offset give a negative count and are rejected, so FromEpochTicks
		// accepts every value this returns.
		long ticks = (date.Ticks - 504911232000000000);
		if (ticks < 0L)
		{
			throw new ArgumentOutOfRangeException(paramName);
		}
		return ticks;
	}

	public static string DumpFields(object target, string title)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.AppendFormat("", (object) title);
		System.Type type = target.GetType();
		// GetFields without flags lists only public fields. Each value is read twice and passed as
		// two format arguments, and the title is formatted before and after the fields. A null
		// target throws NullReferenceException.
		System.Reflection.FieldInfo[] fields = type.GetFields();
		foreach (System.Reflection.FieldInfo fieldInfo in fields)
		{
			stringBuilder.AppendFormat("", fieldInfo.Name, fieldInfo.GetValue(target), fieldInfo.GetValue(target));
		}
		stringBuilder.AppendFormat("", (object) title);
		return stringBuilder.ToString();
	}

	public static bool IsNonEmpty(string value)
	{
		// Null and the empty string both count as empty.
		if (value != null)
		{
			return value.Length > 0;
		}
		return false;
	}

	public static void ThrowIfNullOrEmpty(string value, string paramName)
	{
		if (!CoreUtilities.IsNonEmpty(value))
		{
			throw new ArgumentException("", paramName);
		}
	}

	public static void ThrowIfNull(object value, string paramName)
	{
		if (value == null)
		{
			throw new ArgumentNullException(paramName);
		}
	}

	public static void ThrowIfOutOfRange(int value, int minimum, int maximum, string paramName)
	{
		// Both bounds are inclusive.
		if ((value < minimum) || (value > maximum))
		{
			throw new ArgumentOutOfRangeException(paramName, string.Format("", minimum, maximum));
		}
	}

	public static void ThrowIfNotPositive(int value, string paramName)
	{
		// Zero is rejected here but accepted by ThrowIfNegative.
		if (value <= 0)
		{
			throw new ArgumentOutOfRangeException(paramName, "");
		}
	}

	public static void ThrowIfNegative(int value, string paramName)
	{
		if (value < 0)
		{
			throw new ArgumentOutOfRangeException(paramName, "");
		}
	}

	public static void ValidateIdentifier(string name, string paramName)
	{
		CoreUtilities.ThrowIfNullOrEmpty(name, paramName);
		// After the null or empty check, the first character must be a letter and the rest
		// letters, digits or underscores: "a_1" passes, while "_a" and "1a" throw
		// ArgumentException.
		char c = name[0];
		if (!char.IsLetter(c))
		{
			throw new ArgumentException("", paramName);
		}
		for (int i = 1; i < name.Length; i++)
		{
			c = name[i];
			if (!char.IsLetterOrDigit(c) && (c != '_'))
			{
				throw new ArgumentException("", paramName);
			}
		}
	}

	public static bool ContainsText(string text, string value, bool caseSensitive)
	{
		if (!caseSensitive)
		{
			// Case-insensitive matching uppercases both strings with the current culture. An empty
			// value matches because IndexOf returns 0 for it.
			text = text.ToUpper();
			value = value.ToUpper();
		}
		return (text.IndexOf(value) >= 0);
	}

	public static bool IsAllSpaces(string text)
	{
		// Only the space character counts, so a tab returns false and an empty string returns
		// true.
		int length = text.Length;
		for (int i = 0; i < length; i++)
		{
			if (text[i] != ' ')
			{
				return false;
			}
		}
		return true;
	}

	public static bool HasNonWhitespaceFrom(string text, int startIndex)
	{
		return CoreUtilities.ScanWhitespace(text, startIndex, true);
	}

	public static bool HasNonWhitespace(string text)
	{
		// Returns true when text contains at least one whitespace character, because it scans with
		// HasWhitespaceFrom from index 0.
		return CoreUtilities.HasWhitespaceFrom(text, 0);
	}

	public static bool HasWhitespaceFrom(string text, int startIndex)
	{
		return CoreUtilities.ScanWhitespace(text, startIndex, false);
	}

	private static bool ScanWhitespace(string text, int startIndex, bool findNonWhitespace)
	{
		for (int i = startIndex; i < text.Length; i++)
		{
			// XOR picks what counts as a hit. With findNonWhitespace true, 'a' gives true ^ false
			// and returns true; with it false, only whitespace returns true. A start index at or
			// past the end returns false.
			if (findNonWhitespace ^ char.IsWhiteSpace(text[i]))
			{
				return true;
			}
		}
		return false;
	}

	public static string[] RemoveBlankEntries(string[] entries)
	{
		int count = 0;
		int i = 0;
		// Moves non-empty entries to the front of the caller's array in place, then copies that
		// prefix out: {"a", "", "b"} leaves the input as {"a", "b", "b"} and returns {"a", "b"}.
		// Null entries are dropped as well.
		while (i < entries.Length)
		{
			if (CoreUtilities.IsNonEmpty(entries[i]))
			{
				entries[count++] = entries[i];
			}
			i++;
		}
		string[] result = new string[count];
		for (int j = 0; j < result.Length; j++)
		{
			result[j] = entries[j];
		}
		return result;
	}

	public static int HexDigitValue(char digit)
	{
		// Uses character arithmetic without validation, so check with IsHexDigit first: 'A' minus
		// '7' is 10, and 'a' minus 'W' is 10.
		if (digit <= '9')
		{
			return digit - '0';
		}
		else if (digit <= 'F')
		{
			return digit - '7';
		}
		else
		{
			return digit - 'W';
		}
	}

	public static bool IsHexDigit(char c)
	{
		// Tests the ranges in ascending character order, so each branch needs only an upper-bound
		// check.
		if (c < '0')
		{
			return false;
		}
		else if (c <= '9')
		{
			return true;
		}
		else if (c < 'A')
		{
			return false;
		}
		else if (c <= 'F')
		{
			return true;
		}
		else if (c < 'a')
		{
			return false;
		}
		else
		{
			return c <= 'f';
		}
	}

	public static string ToHexString(byte[] data, int offset, int count, bool reverse)
	{
		char[] array = new char[count * 2];
		int charIndex = 0;
		int byteIndex;
		if (reverse)
		{
			byteIndex = (offset + count - 1);
		}
		else
		{
			byteIndex = offset;
		}
		// The index walks forward from offset, or backward from the last byte. It stops once it
		// leaves offset to offset + count - 1, and a count of 0 gives an empty string.
		while (byteIndex >= offset && byteIndex < (offset + count))
		{
			int value = data[byteIndex];
			// High nibble first, so 0x3C yields "3C".
			array[charIndex++] = CoreUtilities.HexChars[(value >> 4) & 15];
			array[charIndex++] = CoreUtilities.HexChars[value & 15];
			byteIndex += (reverse ? -1 : 1);
		}
		return new string(array);
	}

	public static string ToHexString(byte[] data)
	{
		return CoreUtilities.ToHexString(data, 0, data.Length, false);
	}

	public static bool AreSizesEqualWithTolerance(SizeF first, SizeF second, double tolerance)
	{
		if (Math.Abs(first.Width - second.Width) <= tolerance)
		{
			if (Math.Abs(first.Height - second.Height) <= tolerance)
			{
				return true;
			}
		}
		// Also matches when one size is the other rotated: (10, 20) and (20.05, 9.98) with
		// tolerance 0.1 pass this swapped check.
		if (Math.Abs(first.Width - second.Height) <= tolerance)
		{
			if (Math.Abs(first.Height - second.Width) <= tolerance)
			{
				return true;
			}
		}
		return false;
	}

	public static bool[] ToBoolArray(byte value)
	{
		bool[] array = new bool[8];
		for (int i = 0; i < array.Length; i++)
		{
			// Element i holds bit i, least significant first, so 5 gives true, false, true, then
			// five false.
			array[i] = ((value & (1 << i)) != 0);
		}
		return array;
	}

	public static string NormalizeSeparators(string path)
	{
		// Only backslashes are replaced, so forward slashes stay and a path on Windows is
		// unchanged.
		return path.Replace('\\', Path.DirectorySeparatorChar);
	}

	static CoreUtilities()
	{
		HexChars = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
	}
}
