/*
 * Builds a byte record from an opcode, two flag bytes and parallel lists of format indices and
 * values, packing each pair as a 2-byte index and a 4-byte EncodeDouble value.
 */
using System;
using System.Collections;

internal class PointSeriesPacket : PacketBase
{
	// Methods
	public PointSeriesPacket(ushort opcode, byte grbit1, byte grbit2, ArrayList fmtIdxs, ArrayList fmtVals)
	{
		this.foq(0xbd);
		// The record holds six fixed bytes plus six per pair; fmtVals needs at least as many
		// entries as fmtIdxs, with boxed ushort indices and boxed double values.
		this.fom((short)(6 + (6 * fmtIdxs.Count)));
		this.foi = new byte[this.fol()];
		byte[] opcodeBytes = BitConverter.GetBytes(opcode);
		Array.Copy(opcodeBytes, this.foi, 2);
		this.foi[2] = grbit1;
		int position = 4;
		for (int index = 0; index < fmtIdxs.Count; index++)
		{
			ushort formatIndex = ((ushort) fmtIdxs[index]);
			double formatValue = ((double) fmtVals[index]);
			byte[] indexBytes = BitConverter.GetBytes(formatIndex);
			Array.Copy(indexBytes, 0, this.foi, position, 2);
			position += 2;
			byte[] valueBytes = PointSeriesPacket.EncodeDouble(formatValue);
			Array.Copy(valueBytes, 0, this.foi, position, 4);
			position += 4;
		}
		this.foi[position] = grbit2;
	}

	// Methods
	internal static byte[] EncodeDouble(double value)
	{
		// The low two bits of the result tell the form: 0 keeps the double's top 32 bits, 2 is a
		// whole number shifted left by 2, and 1 and 3 are those forms after multiplying by 100,
		// the last one truncated. For example 5 gives 22, 0, 0, 0 and 1.0 gives 0, 0, F0, 3F.
		byte[] result = new byte[4];
		byte[] bytes = BitConverter.GetBytes(value);
		if (bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0 && (bytes[4] & 3) == 0)
		{
			result[0] = bytes[4];
			result[1] = bytes[5];
			result[2] = bytes[6];
			result[3] = bytes[7];
			return result;
		}
		if (Math.Abs(value - (int)value) < double.Epsilon && Math.Abs((int)value) < 536870911)
		{
			int shifted = (((int) value) << 2);
			bytes = BitConverter.GetBytes(shifted);
			result[0] = ((byte) (bytes[0] + 2));
			result[1] = bytes[1];
			result[2] = bytes[2];
			result[3] = bytes[3];
			return result;
		}
		double scaled = value * 100d;
		bytes = BitConverter.GetBytes(scaled);
		if (bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0 && (bytes[4] & 3) == 0)
		{
			result[0] = ((byte) (bytes[4] + 1));
			result[1] = bytes[5];
			result[2] = bytes[6];
			result[3] = bytes[7];
			return result;
		}
		bytes = BitConverter.GetBytes(((int) scaled) << 2);
		result[0] = ((byte) (bytes[0] + 3));
		result[1] = bytes[1];
		result[2] = bytes[2];
		result[3] = bytes[3];
		return result;
	}
}
