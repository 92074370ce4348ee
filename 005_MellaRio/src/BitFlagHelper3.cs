using System.IO;

/// <summary>
/// Small static helpers of the stream, path and image readers, with only the members whose work
/// their callers show: copying a stream, testing a string for content, hex digits, swapping the two
/// bytes of a 16-bit number, rounding up to a multiple and testing for odd. The callers also use
/// aous with other arguments (a file extension and a hidden string; a flag byte giving a bool[]):
/// those are not written, their meaning can't be told from the callers.
/// </summary>
internal static class BitFlagHelper3
{
	/// <summary>Copies the rest of the source stream into the target.</summary>
	internal static void aous(Stream source, Stream target)
	{
		source.CopyTo(target);
	}

	internal static bool HasValue(string text)
	{
		return !string.IsNullOrEmpty(text);
	}

	internal static bool IsHexDigit(char c)
	{
		return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
	}

	internal static int GetHexValue(char c)
	{
		if (c >= '0' && c <= '9')
		{
			return c - '0';
		}
		if (c >= 'a' && c <= 'f')
		{
			return c - 'a' + 10;
		}
		return c - 'A' + 10;
	}

	internal static ushort SwapBytes(ushort value)
	{
		return (ushort)((value >> 8) | (value << 8));
	}

	/// <summary>The smallest multiple of alignment that is not below value.</summary>
	internal static int AlignTo(long value, int alignment)
	{
		return (int)((value + alignment - 1) / alignment * alignment);
	}

	internal static bool IsOdd(long value)
	{
		return (value & 1) != 0;
	}
}
