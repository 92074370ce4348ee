/*
 * Rewrites a byte-coded token stream into a wider layout, inserting gaps and extending character
 * data as it copies. Each token is recognised by its first byte. SerializeTable is the entry
 * point: it splits the input into a token region and an optional trailing extra region, then calls
 * ConvertTokens. ConvertTokens walks the tokens, recursing into tokens that carry a
 * length-prefixed nested region. It hands row/column groups to ConvertRelativeReference or
 * ConvertRelativeArea and array tokens to ConvertArrayConstant. Two read positions are threaded
 * through the recursion: the token cursor and the extra-region cursor, returned together as a
 * pair.
 */
using System;
using System.Text;

internal class BinaryCodec
{
	/// <summary>
	/// Inserts a two-byte gap after the first two bytes of the name's byte array, so [a,b,c]
	/// becomes [a,b,0,0,c]. Null input and arrays shorter than two bytes are left unchanged. An
	/// array of exactly two bytes is replaced by a fresh all-zero four-byte array.
	/// </summary>
	internal static void InsertPadding(ExternalName name)
	{
		byte[] data = name.axuy();
		if (data == null)
		{
			return;
		}
		if (data.Length >= 2)
		{
			if (data.Length == 2)
			{
				name.axux(new byte[4]);
				return;
			}
			byte[] padded = new byte[data.Length + 2];
			Array.Copy(data, 0, padded, 0, 2);
			Array.Copy(data, 2, padded, 4, data.Length - 2);
			name.axux(padded);
		}
	}

	/// <summary>
	/// Passing offset -1 means the data starts with a ushort token-region length. Output is then a
	/// 4-byte token count, the converted tokens, and a 4-byte extra count followed by the converted
	/// extra bytes. Any other offset converts from there to the end of data and returns only the
	/// converted tokens.
	/// </summary>
	public static byte[] SerializeTable(byte[] data, int offset, int rowOffset, int columnOffset, bool relative)
	{
		int length = data.Length;
		int end = length;
		int extraOffset = end;
		bool sized = false;
		ByteBuffer tokens = null;
		ByteBuffer extra = null;
		// Example: prefix 5 in a 7-byte array gives tokens at bytes 2..6, end = extraOffset = 7 =
		// data.Length, so no extra buffer is created.
		if (offset == -1)
		{
			offset = 2;
			length = BitConverter.ToUInt16(data, 0);
			extraOffset = (end = length + offset);
			tokens = new ByteBuffer(length * 2);
			if (extraOffset != data.Length)
			{
				extra = new ByteBuffer(data.Length - extraOffset);
			}
			sized = true;
		}
		else
		{
			// Capacity is a starting size based on twice the input length; conversion can output
			// more than it reads.
			tokens = new ByteBuffer(length * 2);
		}
		ConvertTokens(data, offset, extraOffset, end, tokens, extra, rowOffset, columnOffset, relative);
		if (!sized)
		{
			byte[] plain = new byte[tokens.Count()];
			tokens.CopyTo(plain, 0);
			return plain;
		}
		// The four bytes for the extra count are always reserved. When there is no extra region,
		// they remain zero from array initialisation.
		int headerSize = 4 + tokens.Count() + 4;
		int extraSize = ((extra != null) ? extra.Count() : 0);
		byte[] result = new byte[headerSize + extraSize];
		Array.Copy(BitConverter.GetBytes(tokens.Count()), 0, result, 0, 4);
		tokens.CopyTo(result, 4);
		int extraPosition = 4 + tokens.Count();
		if (extra == null)
		{
			return result;
		}
		Array.Copy(BitConverter.GetBytes(extra.Count()), 0, result, extraPosition, 4);
		extra.CopyTo(result, extraPosition + 4);
		return result;
	}

	/// <summary>
	/// Converts tokens from offset up to end and appends them to buffer. Array-constant data is
	/// read from extraOffset onward. Returns the positions reached in both, so a caller that
	/// recursed into a nested region can resume after it.
	/// </summary>
	private static int[] ConvertTokens(byte[] data, int offset, int extraOffset, int end, ByteBuffer buffer, ByteBuffer extra, int rowOffset, int columnOffset, bool relative)
	{
		while (offset < end)
		{
			byte token = data[offset];
			switch (token)
			{
			// 5 input bytes become 7: three bytes, a two-byte gap, then the last two bytes.
			case 1:
			case 2:
				buffer.WriteBytes(data, offset, 3);
				buffer.Skip(2);
				buffer.WriteBytes(data, offset + 3, 2);
				offset += 5;
				break;
			// Byte 1 is a character count and byte 2 a flag. Output always carries a zero flag,
			// followed by two bytes per character. When the flag is zero, each input byte is
			// widened with a zero high byte: count 3 reads 6 bytes and writes 9.
			case 23:
			{
				byte length = data[offset + 1];
				if (length == 0)
				{
					buffer.WriteBytes(data, offset, 2);
					buffer.WriteByte((byte)0);
					offset += 3;
				}
				else if (data[offset + 2] != 0)
				{
					buffer.WriteBytes(data, offset, 2);
					buffer.WriteByte((byte)0);
					buffer.WriteBytes(data, offset + 3, length * 2);
					offset += length * 2 + 3;
				}
				else
				{
					buffer.WriteBytes(data, offset, 3);
					byte[] chars = new byte[length * 2];
					for (int i = 0; i < length; i++)
					{
						chars[i * 2] = data[offset + 3 + i];
					}
					buffer.WriteBytes(chars, 0, chars.Length);
					offset += (ushort)(length + 3);
				}
				break;
			}
			// The byte after the token selects a fixed total size of 14 or 6 bytes; any other
			// value copies the token byte alone.
			case 24:
				if (data[offset + 1] == 25)
				{
					buffer.WriteBytes(data, offset, 14);
					offset += 14;
				}
				else if (data[offset + 1] == 29)
				{
					buffer.WriteBytes(data, offset, 6);
					offset += 6;
				}
				else
				{
					buffer.WriteByte(data[offset]);
					offset++;
				}
				break;
			// Only subtypes 1 and 16 are copied. Subtype 4 takes its total size from the ushort at
			// offset+4, plus 4, and writes nothing; any other subtype consumes four bytes and
			// writes nothing.
			case 25:
			{
				int attrLength = 4;
				byte attrType = data[offset + 1];
				switch (attrType)
				{
				case 1:
				case 16:
					buffer.WriteBytes(data, offset, attrLength);
					break;
				case 4:
					attrLength = BitConverter.ToUInt16(data, offset + 4) + 4;
					break;
				}
				offset += attrLength;
				break;
			}
			case 28:
			case 29:
				buffer.WriteBytes(data, offset, 2);
				offset += 2;
				break;
			case 30:
			case 33:
			case 65:
			case 97:
				buffer.WriteBytes(data, offset, 3);
				offset += 3;
				break;
			case 31:
				buffer.WriteBytes(data, offset, 9);
				offset += 9;
				break;
			// The token byte is followed by a 14-byte gap, and its array data is converted from
			// the extra region. Advancing extraOffset lets the next such token read the next
			// constant.
			case 32:
			case 64:
			case 96:
				buffer.WriteByte(data[offset]);
				buffer.Skip(14);
				extraOffset = ConvertArrayConstant(data, extraOffset, extra);
				offset += 8;
				break;
			case 34:
			case 66:
			case 98:
				buffer.WriteBytes(data, offset, 4);
				offset += 4;
				break;
			case 35:
			case 67:
			case 99:
				buffer.WriteBytes(data, offset, 5);
				offset += 5;
				break;
			case 36:
			case 42:
			case 68:
			case 74:
			case 100:
			case 106:
				buffer.WriteBytes(data, offset, 3);
				buffer.Skip(2);
				buffer.WriteBytes(data, offset + 3, 2);
				offset += 5;
				break;
			// Nine input bytes become thirteen.
			case 37:
			case 69:
			case 101:
				buffer.WriteBytes(data, offset, 3);
				buffer.Skip(2);
				buffer.WriteBytes(data, offset + 3, 2);
				// Bytes 1-2 equal to zero and bytes 3-4 equal to 0xFFFF write 15 plus a one-byte
				// gap; otherwise the gap is two bytes.
				if (data[offset + 1] == 0 && data[offset + 2] == 0 && data[offset + 3] == 255 && data[offset + 4] == 255)
				{
					buffer.WriteByte((byte)15);
					buffer.Skip(1);
				}
				else
				{
					buffer.Skip(2);
				}
				// If byte 5 is zero and byte 7 is 255, byte 8 is written with its low six bits
				// set.
				if (data[offset + 5] == 0 && data[offset + 7] == 255)
				{
					buffer.WriteBytes(data, offset + 5, 3);
					buffer.WriteByte((byte)(data[offset + 8] | 0x3F));
				}
				else
				{
					buffer.WriteBytes(data, offset + 5, 4);
				}
				offset += 9;
				break;
			case 38:
			case 39:
			case 40:
			case 70:
			case 71:
			case 72:
			case 102:
			case 103:
			case 104:
			{
				buffer.WriteBytes(data, offset, 5);
				int subLength = BitConverter.ToUInt16(data, offset + 5);
				int lengthPosition = buffer.Count();
				buffer.Skip(2);
				offset += 7;
				int[] positions = ConvertTokens(data, offset, extraOffset, offset + subLength, buffer, extra, rowOffset, columnOffset, relative);
				offset = positions[0];
				extraOffset = positions[1];
				// The patched size is cast to ushort, so a nested output above 65535 bytes is
				// truncated.
				buffer.CopyFrom(lengthPosition, BitConverter.GetBytes((ushort)(buffer.Count() - lengthPosition - 2)), 0, 2);
				break;
			}
			case 41:
			case 73:
			case 105:
			{
				// Same nesting scheme as above, with a 1-byte header and the length at offset+1.
				buffer.WriteByte(data[offset]);
				int subLength = BitConverter.ToUInt16(data, offset + 1);
				int lengthPosition = buffer.Count();
				buffer.Skip(2);
				offset += 3;
				int[] positions = ConvertTokens(data, offset, extraOffset, offset + subLength, buffer, extra, rowOffset, columnOffset, relative);
				offset = positions[0];
				extraOffset = positions[1];
				buffer.CopyFrom(lengthPosition, BitConverter.GetBytes((ushort)(buffer.Count() - lengthPosition - 2)), 0, 2);
				break;
			}
			case 43:
			case 75:
			case 107:
				buffer.WriteBytes(data, offset, 3);
				buffer.Skip(2);
				buffer.WriteBytes(data, offset + 3, 2);
				buffer.Skip(2);
				buffer.WriteBytes(data, offset + 5, 4);
				offset += 9;
				break;
			case 44:
			case 76:
			case 108:
				buffer.WriteByte(data[offset]);
				offset++;
				ConvertRelativeReference(data, offset, buffer, rowOffset, columnOffset);
				offset += 4;
				break;
			case 45:
			case 77:
			case 109:
				ConvertRelativeArea(data, offset, buffer, rowOffset, columnOffset);
				offset += 9;
				break;
			case 57:
			case 89:
			case 121:
				buffer.WriteBytes(data, offset, 7);
				offset += 7;
				break;
			case 58:
			case 90:
			case 122:
				// Without relative conversion, 7 input bytes become 9 with a gap after byte 4.
				// With it, the last four bytes go through ConvertRelativeReference.
				if (!relative)
				{
					buffer.WriteBytes(data, offset, 5);
					buffer.Skip(2);
					buffer.WriteBytes(data, offset + 5, 2);
					offset += 7;
				}
				else
				{
					buffer.WriteBytes(data, offset, 3);
					offset += 3;
					ConvertRelativeReference(data, offset, buffer, rowOffset, columnOffset);
					offset += 4;
				}
				break;
			case 59:
			case 91:
			case 123:
				buffer.WriteBytes(data, offset, 5);
				buffer.Skip(2);
				buffer.WriteBytes(data, offset + 5, 2);
				// Same rule as the 37/69/101 group, shifted two bytes later, for an 11-byte token.
				if (data[offset + 3] == 0 && data[offset + 4] == 0 && data[offset + 5] == 255 && data[offset + 6] == 255)
				{
					buffer.WriteByte((byte)15);
					buffer.Skip(1);
				}
				else
				{
					buffer.Skip(2);
				}
				if (data[offset + 7] == 0 && data[offset + 9] == 255)
				{
					buffer.WriteBytes(data, offset + 7, 3);
					buffer.WriteByte((byte)(data[offset + 10] | 0x3F));
				}
				else
				{
					buffer.WriteBytes(data, offset + 7, 4);
				}
				offset += 11;
				break;
			case 60:
			case 92:
			case 124:
				buffer.WriteBytes(data, offset, 5);
				buffer.Skip(2);
				buffer.WriteBytes(data, offset + 5, 2);
				offset += 7;
				break;
			case 61:
			case 93:
			case 125:
				buffer.WriteBytes(data, offset, 5);
				buffer.Skip(2);
				buffer.WriteBytes(data, offset + 5, 2);
				buffer.Skip(2);
				buffer.WriteBytes(data, offset + 7, 4);
				offset += 11;
				break;
			default:
				// Unknown token bytes are copied one at a time, so an unrecognised token's payload
				// is treated as further tokens.
				buffer.WriteByte(data[offset++]);
				break;
			}
		}
		return new int[2] { offset, extraOffset };
	}

	/// <summary>
	/// Reads four bytes: a ushort row, a column byte and a flag byte, and writes six. A clear 0x80
	/// or 0x40 bit in the flag byte takes the absolute path for row or column. Example: row 65530
	/// with rowOffset 10 and bit 0x80 set sums to 65540 &gt; 65535, so 15 is written after the row.
	/// </summary>
	private static void ConvertRelativeReference(byte[] data, int offset, ByteBuffer buffer, int rowOffset, int columnOffset)
	{
		bool rowAbsolute = (data[offset + 3] & 0x80) == 0;
		bool columnAbsolute = (data[offset + 3] & 0x40) == 0;
		int row = BitConverter.ToUInt16(data, offset);
		if (rowAbsolute || row + rowOffset <= 65535)
		{
			buffer.WriteBytes(data, offset, 2);
			buffer.Skip(2);
		}
		else
		{
			buffer.WriteBytes(data, offset, 2);
			buffer.WriteByte((byte)15);
			buffer.Skip(1);
		}
		offset += 2;
		// When the sum exceeds 255 on the relative path, the flag byte is written with its low six
		// bits set.
		if (columnAbsolute || data[offset] + columnOffset <= 255)
		{
			buffer.WriteBytes(data, offset, 2);
			return;
		}
		buffer.WriteByte(data[offset]);
		buffer.WriteByte((byte)(data[offset + 1] | 0x3F));
	}

	/// <summary>
	/// Copies the token byte, then converts first row, last row, first column and last column. The
	/// rows use the same rules as ConvertRelativeReference, reading 9 bytes and writing 13.
	/// </summary>
	private static void ConvertRelativeArea(byte[] data, int offset, ByteBuffer buffer, int rowOffset, int columnOffset)
	{
		buffer.WriteByte(data[offset]);
		offset++;
		// The flag bytes are the second bytes of the two column fields, 5 and 7 bytes past the
		// token byte.
		bool firstRowAbsolute = (data[offset + 5] & 0x80) == 0;
		bool firstColumnAbsolute = (data[offset + 5] & 0x40) == 0;
		bool lastRowAbsolute = (data[offset + 7] & 0x80) == 0;
		bool lastColumnAbsolute = (data[offset + 7] & 0x40) == 0;
		int row = BitConverter.ToUInt16(data, offset);
		if (firstRowAbsolute || rowOffset + row <= 65535)
		{
			buffer.WriteBytes(data, offset, 2);
			buffer.Skip(2);
		}
		else
		{
			buffer.WriteBytes(data, offset, 2);
			buffer.WriteByte((byte)15);
			buffer.Skip(1);
		}
		offset += 2;
		row = BitConverter.ToUInt16(data, offset);
		if (lastRowAbsolute || rowOffset + row <= 65535)
		{
			buffer.WriteBytes(data, offset, 2);
			buffer.Skip(2);
		}
		else
		{
			buffer.WriteBytes(data, offset, 2);
			buffer.WriteByte((byte)15);
			buffer.Skip(1);
		}
		offset += 2;
		if (firstColumnAbsolute || data[offset] + columnOffset <= 255)
		{
			buffer.WriteBytes(data, offset, 2);
		}
		else
		{
			buffer.WriteByte(data[offset]);
			buffer.WriteByte((byte)(data[offset + 1] | 0x3F));
		}
		offset += 2;
		if (lastColumnAbsolute || data[offset] + columnOffset <= 255)
		{
			buffer.WriteBytes(data, offset, 2);
		}
		else
		{
			buffer.WriteByte(data[offset]);
			buffer.WriteByte((byte)(data[offset + 1] | 0x3F));
		}
	}

	/// <summary>
	/// Reads a column count byte and row count ushort, each stored one less than the real count,
	/// and writes them as 4-byte ints. Each element is converted by its type byte, and the method
	/// returns the position after the last element.
	/// </summary>
	private static int ConvertArrayConstant(byte[] data, int offset, ByteBuffer buffer)
	{
		int columns = data[offset] + 1;
		int rows = BitConverter.ToUInt16(data, offset + 1) + 1;
		offset += 3;
		buffer.WriteBytes(BitConverter.GetBytes(columns), 0, 4);
		buffer.WriteBytes(BitConverter.GetBytes(rows), 0, 4);
		for (int row = 0; row < rows; row++)
		{
			for (int column = 0; column < columns; column++)
			{
				byte type = data[offset];
				switch (type)
				{
				// Type 0 writes tag 1 and a two-byte gap, and consumes nine bytes.
				case 0:
					buffer.WriteByte((byte)1);
					buffer.Skip(2);
					offset += 9;
					break;
				case 1:
					offset++;
					buffer.WriteByte((byte)0);
					buffer.WriteBytes(data, offset, 8);
					offset += 8;
					break;
				// Strings are written as tag 1, a ushort count and UTF-16 characters. Single-byte
				// input is decoded with code page 28591: count 3 reads 7 bytes including the type
				// byte and writes 9.
				case 2:
				{
					offset++;
					int length = BitConverter.ToUInt16(data, offset);
					if (length == 0)
					{
						buffer.WriteByte((byte)1);
						buffer.Skip(2);
						offset += 3;
						break;
					}
					buffer.WriteByte((byte)1);
					string text = null;
					if (data[offset + 2] != 0)
					{
						text = Encoding.Unicode.GetString(data, offset + 3, length * 2);
						offset += 3 + length * 2;
					}
					else
					{
						text = Encoding.GetEncoding(28591).GetString(data, offset + 3, length);
						offset += 3 + length;
					}
					buffer.WriteBytes(BitConverter.GetBytes(length), 0, 2);
					buffer.WriteBytes(Encoding.Unicode.GetBytes(text), 0, length * 2);
					break;
				}
				case 3:
					break;
				// Types 4 and 16 keep only the byte after the type and consume nine bytes; type 16
				// adds a three-byte gap.
				case 4:
					buffer.WriteByte((byte)2);
					buffer.WriteByte(data[offset + 1]);
					offset += 9;
					break;
				case 16:
					buffer.WriteByte((byte)4);
					buffer.WriteByte(data[offset + 1]);
					buffer.Skip(3);
					offset += 9;
					break;
				}
			}
		}
		return offset;
	}
}
