/*
 * Converts integers to and from little-endian bytes in arrays and streams, and converts doubles to
 * and from a signed 16.16 fixed-point form that divides by 65535. Every fixed-width integer read
 * and write goes through ReadLittleEndian or WriteLittleEndian with an offset and a byte count;
 * overloads without an offset use 0, and stream methods pass through a temporary buffer. Nothing
 * checks bounds, so an array shorter than offset plus width throws IndexOutOfRangeException.
 */
using System;
using System.IO;

internal partial class EndianBinaryCodec
{
	private EndianBinaryCodec()
	{
	}

	public static short ReadInt16At(byte[] data, int offset)
	{
		return (short)ReadLittleEndian(data, offset, 2);
	}

	/// <summary>
	/// The short cast followed by the ushort cast yields 0 to 65535, so bytes FF FF read as 65535.
	/// </summary>
	public static int ReadUInt16At(byte[] data, int offset)
	{
		short value = (short)ReadLittleEndian(data, offset, 2);
		return (ushort)value;
	}

	/// <summary>
	/// Elements start at offset + 2, skipping the two-byte count slot that WriteInt16Array fills; a
	/// count of 0 returns an empty array.
	/// </summary>
	public static short[] ReadInt16Array(byte[] data, int offset, int count)
	{
		short[] values = new short[count];
		for (int index = 0; index < count; index++)
		{
			values[index] = ReadInt16At(data, offset + 2 + index * 2);
		}
		return values;
	}

	public static short[] ReadLengthPrefixedInt16Array(byte[] data, int offset)
	{
		// The prefix is read as signed, so a stored count of 0x8000 or more becomes negative and
		// the allocation throws OverflowException.
		int count = (short)ReadLittleEndian(data, offset, 2);
		return ReadInt16Array(data, offset, count);
	}

	public static short ReadInt16(byte[] data)
	{
		return ReadInt16At(data, 0);
	}

	public static int ReadUInt16(byte[] data)
	{
		return ReadUInt16At(data, 0);
	}

	public static int ReadInt32At(byte[] data, int offset)
	{
		return (int)ReadLittleEndian(data, offset, 4);
	}

	public static int ReadInt32(byte[] data)
	{
		return ReadInt32At(data, 0);
	}

	public static long ReadUInt32At(byte[] data, int offset)
	{
		return ReadLittleEndian(data, offset, 4);
	}

	public static long ReadUInt32(byte[] data)
	{
		return ReadUInt32At(data, 0);
	}

	public static long ReadInt64At(byte[] data, int offset)
	{
		return ReadLittleEndian(data, offset, 8);
	}

	public static long ReadInt64(byte[] data)
	{
		return ReadInt64At(data, 0);
	}

	public static void WriteInt16At(byte[] data, int offset, short value)
	{
		WriteLittleEndian(data, offset, (long)value, 2);
	}

	public static void WriteUInt16At(byte[] data, int offset, int value)
	{
		WriteLittleEndian(data, offset, (long)value, 2);
	}

	/// <summary>
	/// The layout is a two-byte count followed by the elements, which ReadLengthPrefixedInt16Array
	/// reads back; the buffer needs 2 + 2 × Length bytes from offset, and a Length above 65535 is
	/// truncated.
	/// </summary>
	public static void WriteInt16Array(byte[] data, int offset, short[] values)
	{
		WriteLittleEndian(data, offset, (long)values.Length, 2);
		for (int index = 0; index < values.Length; index++)
		{
			WriteLittleEndian(data, offset + 2 + index * 2, (long)values[index], 2);
		}
	}

	public static void WriteInt16(byte[] data, short value)
	{
		WriteInt16At(data, 0, value);
	}

	public static void WriteInt32At(byte[] data, int offset, int value)
	{
		WriteLittleEndian(data, offset, (long)value, 4);
	}

	public static void WriteInt32(byte[] data, int value)
	{
		WriteInt32At(data, 0, value);
	}

	public static void WriteUInt32(byte[] data, long value)
	{
		WriteUInt32At(data, 0, value);
	}

	public static void WriteUInt32At(byte[] data, int offset, long value)
	{
		WriteLittleEndian(data, offset, value, 4);
	}

	public static void WriteInt64At(byte[] data, int offset, long value)
	{
		WriteLittleEndian(data, offset, value, 8);
	}

	public static void WriteInt64(byte[] data, long value)
	{
		WriteInt64At(data, 0, value);
	}

	public static short ReadInt16FromStream(Stream stream)
	{
		return ReadInt16(ReadBytesFromStream(stream, 2));
	}

	public static void WriteInt16ToStream(Stream stream, short value)
	{
		byte[] buffer = new byte[2];
		WriteInt16At(buffer, 0, value);
		stream.Write(buffer, 0, buffer.Length);
	}

	public static int ReadInt32FromStream(Stream stream)
	{
		return ReadInt32(ReadBytesFromStream(stream, 4));
	}

	public static void WriteInt32ToStream(Stream stream, int value)
	{
		byte[] buffer = new byte[4];
		WriteInt32At(buffer, 0, value);
		stream.Write(buffer, 0, buffer.Length);
	}

	public static long ReadInt64FromStream(Stream stream)
	{
		return ReadInt64(ReadBytesFromStream(stream, 8));
	}

	public static void WriteInt64ToStream(Stream stream, long value)
	{
		byte[] buffer = new byte[8];
		WriteInt64At(buffer, 0, value);
		stream.Write(buffer, 0, buffer.Length);
	}

	public static byte[] ReadBytesFromStream(Stream stream, int count)
	{
		byte[] buffer = new byte[count];
		// One Read call must return exactly count bytes; a short read, including 0 at end of
		// stream, throws MalformedDataException without reading again.
		int read = stream.Read(buffer, 0, buffer.Length);
		if (read == -1)
		{
			Array.Clear(buffer, 0, count);
			return buffer;
		}
		if (read != count)
		{
			throw new MalformedDataException();
		}
		return buffer;
	}

	private static long ReadLittleEndian(byte[] data, int offset, int length)
	{
		long result = 0L;
		// Walks from the last byte back to the first, shifting left before each OR, so bytes 34 12
		// at offset give 0x1234.
		for (int index = offset + length - 1; index >= offset; index--)
		{
			result <<= 8;
			result |= (byte)(255 & data[index]);
		}
		return result;
	}

	private static void WriteLittleEndian(byte[] data, int offset, long value, int length)
	{
		int end = length + offset;
		long remaining = value;
		for (int index = offset; index < end; index++)
		{
			// Stores the lowest byte first; bits beyond length bytes are dropped.
			data[index] = (byte)(remaining & 255L);
			remaining >>= 8;
		}
	}

	public static int DecodeEncodedLength(byte value)
	{
		// With the top bit set the result is the low seven bits plus 128, so 0x85 gives 5 + 128 =
		// 133, and the result always stays within 0 to 255.
		if ((value & 128) != 0)
		{
			return (value & 127) + 128;
		}
		return value;
	}

	public static int ReadUnsignedByteAt(byte[] data, int offset)
	{
		return (int)ReadLittleEndian(data, offset, 1);
	}

	public static int ReadUnsignedByte(byte[] data)
	{
		return ReadUnsignedByteAt(data, 0);
	}

	public static byte[] CopyBytes(byte[] source, int offset, int length)
	{
		byte[] result = new byte[length];
		Array.Copy(source, offset, result, 0, length);
		return result;
	}

	public static double DecodeFixedPoint(uint value)
	{
		// The top 16 bits are a signed integral part: 0x00018000 gives about 1.50001, and
		// 0xFFFF8000 gives -1 + 0.50001, about -0.49999.
		double result = (value & 65535u) / 65535d;
		ushort integral = (ushort)(value >> 16);
		if ((integral & 32768) == 0)
		{
			result += integral;
		}
		else
		{
			double negativeIntegral = integral - 65536;
			result = negativeIntegral + result;
		}
		return result;
	}

	public static uint EncodeFixedPoint(double value)
	{
		uint result = 0;
		// Integral parts must fit a signed 16-bit range to decode back correctly; 1.5 encodes as
		// 0x00017FFF because 0.5 × 65535 truncates to 32767.
		double integral = Math.Floor(value);
		if (!(value < 0d))
		{
			result = (uint)integral << 16;
			result |= (uint)((value - integral) * 65535d) & 65535u;
		}
		else
		{
			short whole = (short)integral;
			// Addition binds before the shift, so -1.25 (floor -2) gives 65534 << 16 = 0xFFFE0000;
			// the fraction term reduces to value minus floor, 0.75, giving 49151.
			result = (uint)(65536 + whole << 16);
			result |= (uint)((1d - Math.Abs(value) + (Math.Abs(integral) - 1d)) * 65535d) & 65535u;
		}
		return result;
	}
}
