/*
 * Static helpers for stream padding and copying, tick conversion, argument checks, string scanning
 * and hex formatting, with a small string-comparison helper class at the end. The methods keep no
 * state; only the tick offset and the hex digit table are shared. AlignPosition depends on
 * RoundDownToMultiple, which depends on SafeDivide, and the argument checks build on IsNonEmpty.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;

internal partial class ValueHelpers
{
    // Constants
    private const long FileTimeOffsetTicks = 504911232000000000L;
    /// <summary>
    /// Indexed by a 4-bit value, so every nibble maps to an uppercase digit.
    /// </summary>
    private static readonly char[] HexChars = new char[16] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

    /// <summary>
    /// The private constructor stops instances; every member is static.
    /// </summary>
    private ValueHelpers() { }

    // Utility methods
    public static int SafeDivide(long value, int divisor)
    {
        // For a non-negative value this yields the ceiling: 9 / 4 gives 2, remainder 1 adds one,
        // result 3. A zero divisor throws DivideByZeroException, and the cast to int truncates
        // quotients above the int range.
        long quotient = value / divisor;
        if (value % divisor != 0)
        {
            quotient += 1;
        }
        return (int)quotient;
    }
    public static int RoundDownToMultiple(long value, int multiple)
    {
        // Uses the ceiling quotient, so the result is the next multiple at or above value: 9 with
        // multiple 4 gives 3 * 4 = 12, while 8 stays 8.
        return SafeDivide(value, multiple) * multiple;
    }
    public static void AlignPosition(Stream stream, int alignment)
    {
        // Position 5 with alignment 4 becomes 8; if the stream is only 6 bytes long it is first
        // extended to 8 so the new position lies inside it.
        long position = RoundDownToMultiple(stream.Position, alignment);
        if (stream.Length < position)
        {
            stream.SetLength(position);
        }
        stream.Position = position;
    }
    public static void CopyStream(Stream source, Stream destination)
    {
        if (source != null)
        {
            byte[] buffer;
            if (destination != null)
            {
                buffer = new byte[4096];
                while (true)
                {
                    int read;
                    // A Read of zero or fewer bytes ends the loop; partial reads are written
                    // exactly as returned, and the destination is neither flushed nor
                    // repositioned.
                    if ((read = source.Read(buffer, 0, buffer.Length)) <= 0)
                    {
                        break;
                    }
                    destination.Write(buffer, 0, read);
                }
                return;
            }
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
    }
    public static DateTime DateFromFileTimeTicks(long ticks, string paramName)
    {
        if (ticks < 0)
        {
            throw new
                ArgumentOutOfRangeException(paramName);
        }
        // The offset turns ticks counted from its own epoch into DateTime ticks, so input 0 gives
        // a DateTime whose Ticks equal the offset; very large inputs overflow DateTime and throw.
        long dateTicks = ticks + FileTimeOffsetTicks;
        return new DateTime(dateTicks);
    }
    public static long ToFileTimeTicks(DateTime date, string paramName)
    {
        long ticks;
        // Dates before the offset would give negative ticks and are rejected, the inverse of
        // DateFromFileTimeTicks.
        if ((ticks = date.Ticks - FileTimeOffsetTicks) < 0)
        {
            throw
                new ArgumentOutOfRangeException(paramName);
        }
        return ticks;
    }
    public static string DescribeFields(object target, string title)
    {
        StringBuilder builder = new StringBuilder();
        builder.AppendFormat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), title);
        Type type = target.GetType();
        // GetFields without binding flags returns public fields only, so private state is left
        // out; a null target throws before this at GetType.
        FieldInfo[] fields = type.GetFields();
        int index = 0;
        while (index < fields.Length)
        {
            FieldInfo field = fields[index];
            builder.AppendFormat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), field.Name, field.GetValue(target),
                field.GetValue(target));
            index += 1;
        }
        builder.AppendFormat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), title);
        return builder.ToString();
    }
    public static bool IsNonEmpty(string text)
    {
        if (text != null)
        {
            return text.Length > 0;
        }
        return false;
    }
    public static void RequireNonEmpty(string text, string paramName)
    {
        if (!IsNonEmpty(text))
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), paramName);
        }
    }
    public static void RequireNotNull(object value, string paramName)
    {
        if (value == null)
        {
            throw new ArgumentNullException(paramName);
        }
    }
    public static void RequireInRange(int value, int minimum, int maximum, string paramName)
    {
        if (value < minimum || value > maximum)
        {
            throw new ArgumentOutOfRangeException(paramName,
            string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), minimum, maximum));
        }
    }
    public static void RequirePositive(int value, string paramName)
    {
        if (value <= 0)
        {
            throw new ArgumentOutOfRangeException(paramName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }
    }
    public static void RequireNonNegative(int value, string paramName)
    {
        if (value < 0)
        {
            throw new ArgumentOutOfRangeException(paramName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }
    }
    public static void RequireValidName(string name, string paramName)
    {
        RequireNonEmpty(name, paramName);
        // Name rules: the first character must be a letter, and each later one a letter, digit or
        // underscore, so "a_1" passes while "_a" and "1a" throw.
        char current = name[0];
        if (!char.IsLetter(current))
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), paramName);
        }
        int index = 1;
        while (index < name.Length)
        {
            current = name[index];
            if (!char.IsLetterOrDigit(current) && current != '_')
            {
                throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10),
                    paramName);
            }
            index += 1;
        }
    }
    public static bool ContainsText(string text, string value, bool ignoreCase)
    {
        if (ignoreCase != false)
        {
            // ToUpper uses the current culture, and a null text or value throws here or at
            // IndexOf.
            text = text.ToUpper();
            value = value.ToUpper();
        }
        return text.IndexOf(value) >= 0;
    }
    public static bool IsBlank(string text)
    {
        int length = text.Length;
        int index = 0;
        while (index < length)
        {
            // Only the space character counts as blank; tabs make the result false, and an empty
            // string returns true.
            if (text[index] != ' ')
            {
                return false;
            }
            index += 1;
        }
        return true;
    }
    public static bool HasWhiteSpaceFrom(string text, int start)
    {
        // With skipWhiteSpace true, HasCharFrom returns true when a non-whitespace character
        // exists at or after start.
        return HasCharFrom(text, start, true);
    }
    public static bool HasNonWhiteSpace(string text)
    {
        return HasNonWhiteSpaceFrom(text, 0);
    }
    public static bool HasNonWhiteSpaceFrom(string text, int start)
    {
        // With skipWhiteSpace false, HasCharFrom returns true when a whitespace character exists
        // at or after start.
        return HasCharFrom(text, start, false);
    }
    private static bool HasCharFrom(string text, int start, bool skipWhiteSpace)
    {
        int index = start;
        while (index < text.Length)
        {
            // Characters whose whitespace status equals skipWhiteSpace are passed over; the first
            // other one returns true, and a start at or past the end returns false.
            if (skipWhiteSpace == char.IsWhiteSpace(text[index]))
            {
                index += 1;
                continue;
            }
            return true;
        }
        return false;
    }
    public static string[] WithoutBlanks(string[] items)
    {
        int count = 0;
        for (int i = 0; i < items.Length; i++)
        {
            if (IsNonEmpty(items[i]))
            {
                // Compacts the caller's array in place: ["a", "", "b"] becomes ["a", "b", "b"] and
                // the copy below returns ["a", "b"], keeping order and dropping null and empty
                // entries.
                items[count++] = items[i];
            }
        }
        string[] result = new string[count];
        for (int i = 0;
            i < result.Length;
            i++)
        {
            result[i] = items[i];
        }
        return result;
    }
    public static int HexDigitValue(char digit)
    {
        // Expects a character IsHexDigit accepts; others are not rejected and give meaningless
        // values. 'B' gives 66 - 65 + 10 = 11 and 'b' gives 98 - 97 + 10 = 11.
        if (digit > '9')
        {
            if (digit <= 'F')
            {
                return digit -
                    65 + 10;
            }
            return digit - 97 + 10;
        }
        return digit - 48;
    }
    public static bool IsHexDigit(char digit)
    {
        if (digit >= '0' && digit <= '9')
        {
            return true;
        }
        if (digit >= 'A' && digit <= 'F')
        {
            return true;
        }
        if (digit < 'a')
        {
            return false;
        }
        return digit <= 'f';
    }
    public static string ToHexString(byte[] data, int offset, int count, bool reverse)
    {
        char[] chars = new char[count * 2];
        int position = 0;
        int index;
        if (reverse != false)
        {
            // Reverse walks from the last byte, so bytes 0x12, 0xAB give "AB12" instead of "12AB";
            // each byte yields its high nibble first.
            for (index = offset + count - 1;
                index >= offset;
                index--)
            {
                int value = data[index];
                chars[position++] = HexChars[value >> 4 & 15];
                chars[position++] = HexChars[value & 15];
            }
        }
        else
        {
            for (index = offset;
                index < offset + count;
                index++)
            {
                int value = data[index];
                chars[position++] = HexChars[value >> 4 & 15];
                chars[position++] = HexChars[value & 15];
            }
        }
        return new string(chars);
    }
    public static string ToHexString(byte[] data)
    {
        return ToHexString(data, 0, data.Length, false);
    }
    public static bool SizesAlmostEqual(SizeF first, SizeF second, double tolerance)
    {
        if (Math.Abs(first.Width - second.Width) <= tolerance
            && Math.Abs(first.Height - second.Height) <= tolerance)
        {
            return true;
        }
        // Also accepts the sizes when one is the other rotated, so 10 x 20 matches 20 x 10.
        if (Math.Abs(first.Width - second.Height) <= tolerance)
        {
            return Math.Abs(first.Height - second.Width) <=
                tolerance;
        }
        return false;
    }
    public static bool[] ToBitArray(byte value)
    {
        bool[] bits = new bool[8];
        for (int i = 0; i < bits.Length; i++)
        {
            // Index 0 holds the least significant bit: 5 gives true, false, true and then false
            // for the rest.
            bits[i] = (value & 1 << i) != 0;
        }
        return bits;
    }
    public static string ToPlatformPath(string path)
    {
        // Only backslashes are replaced; forward slashes remain as they are.
        return path.Replace('\\', Path.DirectorySeparatorChar);
    }
}
internal class StringHelpers
{
	/// <summary>
	/// No instances; the class exposes only static members.
	/// </summary>
	private StringHelpers() { }

	// Utility methods
	public static bool CompareSubstringsIgnoreCase(string first, int firstIndex, string second, int secondIndex, int length)
	{
		return string.Compare(first, firstIndex, second, secondIndex, length) == 0;
	}
	public static bool EqualsIgnoreCase(string first, string second)
	{
		// The true argument makes the comparison ignore case, and it follows the current culture's
		// rules.
		return string.Compare(first, second, true) == 0;
	}
}
