/*
 * Serializes key/number pairs into one payload: a 2-byte header, a flags byte and a zero byte,
 * then six bytes per pair (a 2-byte key and a 4-byte value from EncodeDouble), then a terminator.
 */
using System;
using System.Collections;

internal class ParameterListPacket : RecordBase
{
	public ParameterListPacket(ushort header, byte flags, byte terminator, ArrayList keys, ArrayList values)
	{
		base.fxp(189);
		// The size is 6 + 6n. With one pair the array is 12 bytes, the terminator lands at offset
		// 10 and byte 11 stays zero.
		base.fxl((short)(6 + 6 * keys.Count));
		base.fxh = new byte[base.fxk()];
		Array.Copy(BitConverter.GetBytes(header), base.fxh, 2);
		base.fxh[2] = flags;
		int offset = 4;
		for (int i = 0; i < keys.Count; i++)
		{
			ushort key = (ushort)keys[i];
			double value = (double)values[i];
			Array.Copy(BitConverter.GetBytes(key), 0, base.fxh, offset, 2);
			offset += 2;
			Array.Copy(EncodeDouble(value), 0, base.fxh, offset, 4);
			offset += 4;
		}
		base.fxh[offset] = terminator;
	}

	/// <summary>
	/// The low two bits of the first result byte tag the form. 00 keeps the double's high four
	/// bytes when the low four are zero. 10 is a whole number shifted left two, kept below
	/// 536870911 so the shift fits an int. 01 and 11 are the same two forms for the value times
	/// 100.
	/// </summary>
	internal static byte[] EncodeDouble(double value)
	{
		byte[] result = new byte[4];
		byte[] bytes = BitConverter.GetBytes(value);
		if ((bytes[4] & 3) == 0 && bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0)
		{
			result[0] = bytes[4];
			result[1] = bytes[5];
			result[2] = bytes[6];
			result[3] = bytes[7];
		}
		else if (Math.Abs(value - (int)value) < double.Epsilon && Math.Abs((int)value) < 536870911)
		{
			int shifted = (int)value << 2;
			bytes = BitConverter.GetBytes(shifted);
			result[0] = (byte)(bytes[0] + 2);
			result[1] = bytes[1];
			result[2] = bytes[2];
			result[3] = bytes[3];
		}
		else
		{
			double scaled = value * 100;
			bytes = BitConverter.GetBytes(scaled);
			if ((bytes[4] & 3) == 0 && bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0)
			{
				result[0] = (byte)(bytes[4] + 1);
				result[1] = bytes[5];
				result[2] = bytes[6];
				result[3] = bytes[7];
			}
			else
			{
				bytes = BitConverter.GetBytes((int)scaled << 2);
				result[0] = (byte)(bytes[0] + 3);
				result[1] = bytes[1];
				result[2] = bytes[2];
				result[3] = bytes[3];
			}
		}
		return result;
	}
}
