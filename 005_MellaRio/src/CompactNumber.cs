/*
 * Packs a double into a 4-byte word and unpacks it again. The two low bits of the first byte are
 * flags: bit 1 set means the rest is a signed integer shifted left by 2, bit 1 clear means the
 * word is the high 4 bytes of a double whose low 32 bits are zero, and bit 0 set means the decoded
 * value is divided by 100. The encoders try four forms in a fixed order: plain truncated double,
 * integer, truncated double of value×100, integer of value×100. The Can methods apply the same
 * tests without writing anything.
 */
using System;

internal class CompactNumber
{
	/// <summary>
	/// 536870911 is 2^29−1, so any value in this range still fits a signed int after shifting left
	/// by 2.
	/// </summary>
	internal static bool IsSmallInt(int value)
	{
		if (value >= -536870911)
		{
			return value <= 536870911;
		}
		return false;
	}

	/// <summary>
	/// Reads the 8-byte double at offset and tests only the plain truncated-double form and the two
	/// ×100 forms.
	/// </summary>
	internal static bool CanReadAt(byte[] data, int offset)
	{
		if ((data[offset + 4] & 3) == 0 && data[offset] == 0 && data[offset + 1] == 0 && data[offset + 2] == 0 && data[offset + 3] == 0)
		{
			return true;
		}
		// A ×100 form counts only if value×100 is itself a truncated double, or a whole number
		// whose magnitude is below 2^29−1.
		double scaled = BitConverter.ToDouble(data, offset) * 100.0;
		byte[] bytes = BitConverter.GetBytes(scaled);
		if ((bytes[4] & 3) == 0 && bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0)
		{
			return true;
		}
		if (!(Math.Abs(scaled - (double)(int)scaled) < double.Epsilon))
		{
			return false;
		}
		return Math.Abs((int)scaled) < 536870911;
	}

	/// <summary>
	/// Follows the same test order as WriteNumber, returning true where WriteNumber would write and
	/// false where it would leave the buffer alone; any exception also yields false.
	/// </summary>
	internal static bool CanEncode(double value)
	{
		try
		{
			byte[] bytes = BitConverter.GetBytes(value);
			if ((bytes[4] & 3) == 0 && bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0)
			{
				return true;
			}
			if (Math.Abs(value - (double)(int)value) < double.Epsilon && Math.Abs((int)value) < 536870911)
			{
				return true;
			}
			double scaled = value * 100.0;
			bytes = BitConverter.GetBytes(scaled);
			if ((bytes[4] & 3) == 0 && bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0)
			{
				return true;
			}
			if (!(Math.Abs(scaled - (double)(int)scaled) < double.Epsilon))
			{
				return false;
			}
			return Math.Abs((int)scaled) < 536870911;
		}
		catch (Exception)
		{
			return false;
		}
	}

	/// <summary>
	/// Decodes the 4 bytes at offset. For example, the word 102 has flags 2, giving 102&gt;&gt;2 =
	/// 25, and the word 103 has flags 3, giving 25/100 = 0.25.
	/// </summary>
	internal static double ReadNumber(byte[] data, int offset)
	{
		double result;
		if ((data[offset] & 2) == 0)
		{
			byte[] bytes = new byte[8];
			// The 4 bytes become the high half of an otherwise zero double.
			Array.Copy(data, offset, bytes, 4, 4);
			// Clears the two flag bits so they do not leak into the mantissa.
			bytes[4] &= 252;
			result = BitConverter.ToDouble(bytes, 0);
		}
		else
		{
			// The arithmetic shift keeps the sign of negative integers.
			result = BitConverter.ToInt32(data, offset) >> 2;
		}
		if ((data[offset] & 1) != 0)
		{
			result /= 100.0;
		}
		return result;
	}

	/// <summary>
	/// Does the same decoding as ReadNumber, but takes the word as an int.
	/// </summary>
	internal static double ReadNumberFromWord(int value)
	{
		double result;
		if ((value & 2) == 0)
		{
			// Subtracting the low two bits clears the flags, just as masking with 252 does in
			// ReadNumber.
			int num = value - (value & 3);
			byte[] array = new byte[8];
			Array.Copy(BitConverter.GetBytes(num), 0, array, 4, 4);
			result = BitConverter.ToDouble(array, 0);
		}
		else
		{
			result = value >> 2;
		}
		if ((value & 1) != 0)
		{
			result /= 100.0;
		}
		return result;
	}

	/// <summary>
	/// Writes 4 bytes at offset. If the value fits none of the four forms, the method returns
	/// without touching the buffer.
	/// </summary>
	internal static void WriteNumber(double value, byte[] buffer, int offset)
	{
		byte[] bytes = BitConverter.GetBytes(value);
		if ((bytes[4] & 3) == 0 && bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0)
		{
			buffer[offset] = bytes[4];
			buffer[offset + 1] = bytes[5];
			buffer[offset + 2] = bytes[6];
			buffer[offset + 3] = bytes[7];
			return;
		}
		// The shift leaves the two low bits zero, so adding 2 below sets the integer flag with no
		// carry.
		if (Math.Abs(value - (double)(int)value) < double.Epsilon && Math.Abs((int)value) < 536870911)
		{
			int shifted = (int)value << 2;
			bytes = BitConverter.GetBytes(shifted);
			buffer[offset] = (byte)(bytes[0] + 2);
			buffer[offset + 1] = bytes[1];
			buffer[offset + 2] = bytes[2];
			buffer[offset + 3] = bytes[3];
			return;
		}
		// Values this large are rejected before scaling, so that multiplying by 100 cannot
		// overflow to infinity.
		if (value > 1.7976931348623156E+306 || value < -1.7976931348623156E+306)
		{
			return;
		}
		double scaled = value * 100.0;
		bytes = BitConverter.GetBytes(scaled);
		if ((bytes[4] & 3) == 0 && bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0)
		{
			buffer[offset] = (byte)(bytes[4] + 1);
			buffer[offset + 1] = bytes[5];
			buffer[offset + 2] = bytes[6];
			buffer[offset + 3] = bytes[7];
			return;
		}
		if (!(Math.Abs(scaled - (double)(int)scaled) < double.Epsilon))
		{
			return;
		}
		if (Math.Abs((int)scaled) >= 536870911)
		{
			return;
		}
		bytes = BitConverter.GetBytes((int)scaled << 2);
		buffer[offset] = (byte)(bytes[0] + 3);
		buffer[offset + 1] = bytes[1];
		buffer[offset + 2] = bytes[2];
		buffer[offset + 3] = bytes[3];
	}

	/// <summary>
	/// When fromDouble is false, the source holds an int32 that must already lie within
	/// IsSmallInt's range, because bits above it are lost in the shift.
	/// </summary>
	internal static void TranscodeNumber(bool fromDouble, byte[] source, int sourceOffset, byte[] target, int targetOffset)
	{
		byte[] bytes;
		if (!fromDouble)
		{
			bytes = BitConverter.GetBytes(BitConverter.ToInt32(source, sourceOffset) << 2);
			target[targetOffset] = (byte)(bytes[0] + 2);
			target[targetOffset + 1] = bytes[1];
			target[targetOffset + 2] = bytes[2];
			target[targetOffset + 3] = bytes[3];
			return;
		}
		// Checks the source bytes in place, so a plain truncated double is copied without being
		// converted.
		if ((source[sourceOffset + 4] & 3) == 0 && source[sourceOffset] == 0 && source[sourceOffset + 1] == 0 && source[sourceOffset + 2] == 0 && source[sourceOffset + 3] == 0)
		{
			target[targetOffset] = source[sourceOffset + 4];
			target[targetOffset + 1] = source[sourceOffset + 5];
			target[targetOffset + 2] = source[sourceOffset + 6];
			target[targetOffset + 3] = source[sourceOffset + 7];
			return;
		}
		double value = BitConverter.ToDouble(source, sourceOffset);
		if (Math.Abs(value - (double)(int)value) < double.Epsilon && Math.Abs((int)value) < 536870911)
		{
			int shifted = (int)value << 2;
			bytes = BitConverter.GetBytes(shifted);
			target[targetOffset] = (byte)(bytes[0] + 2);
			target[targetOffset + 1] = bytes[1];
			target[targetOffset + 2] = bytes[2];
			target[targetOffset + 3] = bytes[3];
			return;
		}
		double scaled = value * 100.0;
		bytes = BitConverter.GetBytes(scaled);
		if ((bytes[4] & 3) == 0 && bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0)
		{
			target[targetOffset] = (byte)(bytes[4] + 1);
			target[targetOffset + 1] = bytes[5];
			target[targetOffset + 2] = bytes[6];
			target[targetOffset + 3] = bytes[7];
			return;
		}
		if (!(Math.Abs(scaled - (double)(int)scaled) < double.Epsilon))
		{
			return;
		}
		if (Math.Abs((int)scaled) >= 536870911)
		{
			return;
		}
		bytes = BitConverter.GetBytes((int)scaled << 2);
		target[targetOffset] = (byte)(bytes[0] + 3);
		target[targetOffset + 1] = bytes[1];
		target[targetOffset + 2] = bytes[2];
		target[targetOffset + 3] = bytes[3];
	}

	/// <summary>
	/// Returns a new 4-byte array in the same layout WriteNumber produces, or null when the value
	/// fits no form.
	/// </summary>
	internal static byte[] EncodeNumber(double value)
	{
		byte[] array = BitConverter.GetBytes(value);
		byte[] result = new byte[4];
		if ((array[4] & 3) == 0 && array[0] == 0 && array[1] == 0 && array[2] == 0 && array[3] == 0)
		{
			result[0] = array[4];
			result[1] = array[5];
			result[2] = array[6];
			result[3] = array[7];
			return result;
		}
		if (Math.Abs(value - (double)(int)value) < double.Epsilon && Math.Abs((int)value) < 536870911)
		{
			int shifted = (int)value << 2;
			result = BitConverter.GetBytes(shifted);
			result[0] = (byte)(result[0] + 2);
			return result;
		}
		if (value > 1.7976931348623156E+306 || value < -1.7976931348623156E+306)
		{
			return null;
		}
		double scaled = value * 100.0;
		array = BitConverter.GetBytes(scaled);
		if ((array[4] & 3) == 0 && array[0] == 0 && array[1] == 0 && array[2] == 0 && array[3] == 0)
		{
			result[0] = (byte)(array[4] + 1);
			result[1] = array[5];
			result[2] = array[6];
			result[3] = array[7];
			return result;
		}
		if (!(Math.Abs(scaled - (double)(int)scaled) < double.Epsilon))
		{
			return null;
		}
		if (Math.Abs((int)scaled) >= 536870911)
		{
			return null;
		}
		// Adding 3 sets both the integer flag and the ÷100 flag.
		result = BitConverter.GetBytes((int)scaled << 2);
		result[0] = (byte)(result[0] + 3);
		return result;
	}
}
