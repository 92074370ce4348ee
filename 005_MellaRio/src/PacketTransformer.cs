/*
 * Rewrites a formula's token stream, and an optional trailing block of array constants, into a
 * shorter encoding. Each token is copied, copied with its 4-byte row cut to 2 bytes, or replaced
 * by a padded substitute when its rows exceed 65535 or its columns exceed 255. ConvertFormula
 * checks the lengths, converts the constants with ConvertArrayConstants, then walks the tokens
 * with ConvertTokens, which recurses into tokens that carry a sub-expression length. Shrinking
 * tokens make jump and skip distances in attribute tokens stale, so ConvertTokens records each
 * distance in a shared list. UpdateLengthFields adds up the bytes removed inside each span, and
 * ConvertFormula patches the entries left at the end. TrimFormula separately drops bytes 2–3 of a
 * name's formula.
 */
using System;
using System.Collections;

internal class PacketTransformer
{
	/// <summary>
	/// Removes bytes 2 and 3 from the array returned by name.axud() and stores the result with
	/// axuc, so six bytes a b c d e f become a b e f. A null array or one shorter than 4 bytes is
	/// left unchanged, and exactly 4 bytes become two zero bytes.
	/// </summary>
	internal static void TrimFormula(DefinedName name)
	{
		byte[] array = name.axud();
		if (array == null)
		{
			return;
		}
		if (array.Length >= 4)
		{
			if (array.Length == 4)
			{
				name.axuc(new byte[2]);
				return;
			}
			byte[] array2 = new byte[array.Length - 2];
			Array.Copy(array, 0, array2, 0, 2);
			Array.Copy(array, 4, array2, 2, array.Length - 4);
			name.axuc(array2);
		}
	}

	/// <summary>
	/// When start is not -1, the whole array is a bare token stream converted from start, and only
	/// the converted tokens are returned. When start is -1, the input is an Int32 token length, the
	/// tokens, then optionally an Int32 length and array-constant data. The result is then a UInt16
	/// converted token length, the tokens and the converted constants. For example, 14 bytes with a
	/// leading length of 10 end exactly at the tokens, so no constants are read.
	/// </summary>
	public static byte[] ConvertFormula(byte[] data, int start)
	{
		int formulaLength = data.Length;
		int formulaEnd = formulaLength;
		int extraStart = formulaEnd;
		bool hasExtra = false;
		BitWriter writer = null;
		int extraLength = 0;
		if (start != -1)
		{
			writer = new BitWriter(data.Length);
		}
		else
		{
			start = 4;
			formulaLength = BitConverter.ToInt32(data, 0);
			// Rejects a negative length, or one that runs past the array, before any offset
			// derived from it is used.
			if (formulaLength < 0 || formulaLength > data.Length - start)
			{
				throw new ArgumentException("Formula length exceeds the available data.", "data");
			}
			formulaEnd = start + formulaLength;
			if (formulaEnd < data.Length)
			{
				extraLength = BitConverter.ToInt32(data, formulaEnd);
				extraStart = formulaEnd + 4;
			}
			hasExtra = true;
			writer = new BitWriter(formulaLength + 4);
		}
		// Covers both the bare stream, where extraStart equals data.Length, and a prefixed stream
		// with nothing after the tokens.
		if (extraStart >= data.Length)
		{
			extraLength = 0;
		}
		else if (extraLength < 0 || extraLength > data.Length - extraStart)
		{
			throw new ArgumentException("Array constant length exceeds the available data.", "data");
		}
		BitWriter extraWriter = null;
		// Constants go to their own writer and are appended after the tokens only in the prefixed
		// layout.
		if (extraLength != 0)
		{
			extraWriter = new BitWriter(extraLength);
			ConvertArrayConstants(data, extraStart, extraLength, extraWriter);
		}
		// Each entry is int[4]: the span's source start, its source end, the output offset of its
		// 2-byte distance field, and the bytes removed so far inside the span.
		ArrayList lengthFields = new ArrayList();
		start = ConvertTokens(data, start, formulaEnd, writer, lengthFields);
		// Entries still open when the tokens end are patched here with span length minus shrink,
		// so a 20-byte span that lost 2 bytes is written as 18.
		for (int i = 0; i < lengthFields.Count; i++)
		{
			int[] entry = (int[])lengthFields[i];
			writer.aueb(entry[2], BitConverter.GetBytes(entry[1] - entry[0] - entry[3]), 0, 2);
		}
		int length = writer.aueb();
		// A converted stream too long for a 16-bit length is not returned; a fixed four-byte array
		// is returned instead.
		if (length > 65535)
		{
			return new byte[]
			{
				2,
				0,
				28,
				42
			};
		}
		if (!hasExtra)
		{
			byte[] result = new byte[length];
			writer.aueb(result, 0);
			return result;
		}
		int extraSize = extraLength == 0 ? 0 : extraWriter.aueb();
		length += extraSize;
		byte[] output = new byte[length + 2];
		// The prefix holds only the token length; the constants follow with no length of their
		// own.
		Array.Copy(BitConverter.GetBytes((ushort)writer.aueb()), 0, output, 0, 2);
		writer.aueb(output, 2);
		if (extraLength != 0)
		{
			extraWriter.aueb(output, writer.aueb() + 2);
		}
		return output;
	}

	/// <summary>
	/// When neither the rows 0–1048575 nor the columns 0–16383 case applies, returns true only if
	/// both rows are at most 65535 and both columns at most 255. For example, rows 10–20 with
	/// columns 3–300 give false.
	/// </summary>
	private static bool IsWithinLimits(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		if (firstRow == 0 && lastRow == 1048575)
		{
			if (firstColumn > 255)
			{
				return true;
			}
			return lastColumn > 255;
		}
		if (firstColumn == 0 && lastColumn == 16383)
		{
			if (firstRow > 65535)
			{
				return true;
			}
			return lastRow > 65535;
		}
		if (firstRow > 65535 || lastRow > 65535 || firstColumn > 255)
		{
			return false;
		}
		return lastColumn <= 255;
	}

	/// <summary>
	/// Called just before a token at position that will lose shrink bytes. Entries whose span
	/// starts after position are untouched, and entries whose span contains it add shrink. Entries
	/// whose span ended at or before it are rewritten if they shrank, then removed, with i stepped
	/// back so no entry is skipped. Example: [14, 34, 8, 0] with a 2-byte shrink at 16 becomes [14,
	/// 34, 8, 2], and a later call at 40 writes 34 − 14 − 2 = 18 at offset 8.
	/// </summary>
	private static void UpdateLengthFields(ArrayList lengthFields, int position, int shrink, BitWriter writer)
	{
		if (lengthFields.Count == 0)
		{
			return;
		}
		for (int i = 0; i < lengthFields.Count; i++)
		{
			int[] entry = (int[])lengthFields[i];
			if (position < entry[0])
			{
				continue;
			}
			if (position < entry[1])
			{
				entry[3] += shrink;
				continue;
			}
			if (entry[3] != 0)
			{
				writer.aueb(entry[2], BitConverter.GetBytes(entry[1] - entry[0] - entry[3]), 0, 2);
			}
			lengthFields.RemoveAt(i--);
		}
	}

	/// <summary>
	/// Converts tokens from position up to end and returns the position reached, which nested
	/// callers use to continue. Each case reads fields at fixed offsets and advances by the token's
	/// full input size. Unlisted tokens are copied as one byte.
	/// </summary>
	private static int ConvertTokens(byte[] data, int position, int end, BitWriter writer, ArrayList lengthFields)
	{
		while (position < end)
		{
			byte token = data[position];
			switch (token)
			{
			case 1:
			case 2:
			{
				int row = BitConverter.ToInt32(data, position + 1);
				int column = ExternalReferenceFormatter.ReadUInt14(data, position + 5);
				if (row > 65535 || column > 255)
				{
					writer.aueb((byte)42);
					writer.auec(4);
				}
				else
				{
					writer.aueb(data, position, 3);
					writer.aueb(data, position + 5, 2);
				}
				position += 7;
				break;
			}
			case 23:
			{
				int charCount = BitConverter.ToUInt16(data, position + 1);
				writer.aueb(data[position]);
				writer.aueb(data[position + 1]);
				writer.aueb((byte)1);
				writer.aueb(data, position + 3, charCount * 2);
				position += (ushort)(charCount * 2 + 3);
				break;
			}
			case 24:
				// The byte after the token sets its size: 14 bytes after 25, 6 bytes after 29,
				// otherwise just the token byte.
				if (data[position + 1] == 25)
				{
					writer.aueb(data, position, 14);
					position += 14;
				}
				else if (data[position + 1] == 29)
				{
					writer.aueb(data, position, 6);
					position += 6;
				}
				else
				{
					writer.aueb(data[position]);
					position++;
				}
				break;
			case 25:
			{
				int size = 4;
				byte attrType = data[position + 1];
				// Copies the UInt16 at +4 plus 4 bytes unchanged. Each of the count offsets from
				// +6 gets an entry whose output field is found by counting back (count − i) × 2
				// bytes from the end of that copy. With count 3, the first field is 6 bytes back.
				if (attrType == 4)
				{
					ushort firstOffset = BitConverter.ToUInt16(data, position + 4);
					size = firstOffset + 4;
					writer.aueb(data, position, size);
					int count = BitConverter.ToUInt16(data, position + 2);
					for (int i = 0; i < count; i++)
					{
						int offsetPosition = position + 6 + i * 2;
						int[] entry = new int[4];
						entry[0] = offsetPosition + 2;
						int jump = BitConverter.ToUInt16(data, offsetPosition);
						entry[1] = offsetPosition + 2 + jump;
						entry[2] = writer.aueb() - (count - i) * 2;
						lengthFields.Add(entry);
					}
					position += size;
				}
				else if (attrType == 2 || attrType == 8)
				{
					writer.aueb(data, position, size);
					int skip = BitConverter.ToUInt16(data, position + 2);
					position += 4;
					int[] entry = new int[4];
					entry[0] = position;
					entry[1] = position + skip;
					entry[2] = writer.aueb() - 2;
					lengthFields.Add(entry);
				}
				else
				{
					writer.aueb(data, position, size);
					position += size;
				}
				break;
			}
			case 28:
			case 29:
				writer.aueb(data, position, 2);
				position += 2;
				break;
			case 30:
			case 33:
			case 65:
			case 97:
				writer.aueb(data, position, 3);
				position += 3;
				break;
			case 31:
				writer.aueb(data, position, 9);
				position += 9;
				break;
			case 32:
			case 64:
			case 96:
				// The input is 15 bytes but only 8 are copied, so 7 bytes are reported as removed.
				UpdateLengthFields(lengthFields, position, 7, writer);
				writer.aueb(data, position, 8);
				position += 15;
				break;
			case 34:
			case 66:
			case 98:
				writer.aueb(data, position, 4);
				position += 4;
				break;
			case 35:
			case 67:
			case 99:
				writer.aueb(data, position, 5);
				position += 5;
				break;
			case 36:
			case 68:
			case 100:
			{
				// Same narrowing as tokens 1 and 2, but an out-of-range reference becomes the
				// token value plus 6; both forms write 5 bytes.
				UpdateLengthFields(lengthFields, position, 2, writer);
				int row = BitConverter.ToInt32(data, position + 1);
				int column = ExternalReferenceFormatter.ReadUInt14(data, position + 5);
				if (row > 65535 || column > 255)
				{
					writer.aueb((byte)(data[position] + 6));
					writer.auec(4);
				}
				else
				{
					writer.aueb(data, position, 3);
					writer.aueb(data, position + 5, 2);
				}
				position += 7;
				break;
			}
			case 37:
			case 69:
			case 101:
			{
				// Area with rows at +1 and +5 and columns at +9 and +11. Rows 0–1048575 with
				// columns 0–16383 keep only the top two bits of the byte at +12. A range covering
				// those full rows or those full columns is kept only if its other axis fits, and
				// any other range goes through IsWithinLimits. Kept ranges go from 13 to 9 bytes;
				// the rest become the token + 6 padded by auec(8).
				UpdateLengthFields(lengthFields, position, 4, writer);
				int firstRow = BitConverter.ToInt32(data, position + 1);
				int lastRow = BitConverter.ToInt32(data, position + 5);
				int firstColumn = ExternalReferenceFormatter.ReadUInt14(data, position + 9);
				int lastColumn = ExternalReferenceFormatter.ReadUInt14(data, position + 11);
				if (firstRow == 0 && lastRow == 1048575)
				{
					if (firstColumn == 0 && lastColumn == 16383)
					{
						writer.aueb(data, position, 3);
						writer.aueb(data, position + 5, 2);
						writer.aueb(data, position + 9, 3);
						writer.aueb((byte)(data[position + 12] & 192));
					}
					else if (firstColumn > 255 || lastColumn > 255)
					{
						writer.aueb((byte)(data[position] + 6));
						writer.auec(8);
					}
					else
					{
						writer.aueb(data, position, 3);
						writer.aueb(data, position + 5, 2);
						writer.aueb(data, position + 9, 4);
					}
				}
				else if (firstColumn == 0 && lastColumn == 16383)
				{
					if (firstRow > 65535 || lastRow > 65535)
					{
						writer.aueb((byte)(data[position] + 6));
						writer.auec(8);
					}
					else
					{
						writer.aueb(data, position, 3);
						writer.aueb(data, position + 5, 2);
						writer.aueb(data, position + 9, 3);
						writer.aueb((byte)(data[position + 12] & 192));
					}
				}
				else if (IsWithinLimits(firstRow, firstColumn, lastRow, lastColumn))
				{
					writer.aueb(data, position, 3);
					writer.aueb(data, position + 5, 2);
					writer.aueb(data, position + 9, 4);
				}
				else
				{
					writer.aueb((byte)(data[position] + 6));
					writer.auec(8);
				}
				position += 13;
				break;
			}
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
				// Copies the 5-byte header and reserves 2 bytes for the length. It then converts
				// exactly subLength input bytes recursively and backpatches the output size, so a
				// 9-byte sub-expression that shrinks to 7 is stored as 7.
				writer.aueb(data, position, 5);
				int subLength = BitConverter.ToUInt16(data, position + 5);
				int lengthPosition = writer.aueb();
				writer.auec(2);
				position += 7;
				position = ConvertTokens(data, position, position + subLength, writer, lengthFields);
				writer.aueb(lengthPosition, BitConverter.GetBytes((ushort)(writer.aueb() - lengthPosition - 2)), 0, 2);
				break;
			}
			case 41:
			case 73:
			case 105:
			{
				// Same backpatching, with a 1-byte header and the length at +1.
				writer.aueb(data[position]);
				int subLength = BitConverter.ToUInt16(data, position + 1);
				int lengthPosition = writer.aueb();
				writer.auec(2);
				position += 3;
				position = ConvertTokens(data, position, position + subLength, writer, lengthFields);
				writer.aueb(lengthPosition, BitConverter.GetBytes((ushort)(writer.aueb() - lengthPosition - 2)), 0, 2);
				break;
			}
			case 42:
			case 74:
			case 106:
				// Copies the token and two row bytes, then the two bytes at +5, dropping the two
				// at +3.
				UpdateLengthFields(lengthFields, position, 2, writer);
				writer.aueb(data, position, 3);
				writer.aueb(data, position + 5, 2);
				position += 7;
				break;
			case 43:
			case 75:
			case 107:
				UpdateLengthFields(lengthFields, position, 4, writer);
				writer.aueb(data, position, 3);
				writer.aueb(data, position + 5, 2);
				writer.aueb(data, position + 9, 4);
				position += 13;
				break;
			case 44:
			case 76:
			case 108:
				UpdateLengthFields(lengthFields, position, 2, writer);
				// Keeps the byte at +5 whole but only the top two bits of the byte at +6.
				writer.aueb(data, position, 3);
				writer.aueb(data[position + 5]);
				writer.aueb((byte)(data[position + 6] & 192));
				position += 7;
				break;
			case 45:
			case 77:
			case 109:
				// Both rows are narrowed, and the high column bytes at +10 and +12 keep only their
				// top two bits.
				UpdateLengthFields(lengthFields, position, 4, writer);
				writer.aueb(data, position, 3);
				writer.aueb(data, position + 5, 2);
				writer.aueb(data[position + 9]);
				writer.aueb((byte)(data[position + 10] & 192));
				writer.aueb(data[position + 11]);
				writer.aueb((byte)(data[position + 12] & 192));
				position += 13;
				break;
			case 57:
			case 89:
			case 121:
				writer.aueb(data, position, 7);
				position += 7;
				break;
			case 58:
			case 90:
			case 122:
			{
				UpdateLengthFields(lengthFields, position, 2, writer);
				// Like the 36 group, shifted by a 2-byte prefix after the token. An out-of-range
				// reference writes the token + 2, the prefix and auec(4).
				int row = BitConverter.ToInt32(data, position + 3);
				int column = ExternalReferenceFormatter.ReadUInt14(data, position + 7);
				if (row > 65535 || column > 255)
				{
					writer.aueb((byte)(data[position] + 2));
					writer.aueb(data, position + 1, 2);
					writer.auec(4);
				}
				else
				{
					writer.aueb(data, position, 5);
					writer.aueb(data, position + 7, 2);
				}
				position += 9;
				break;
			}
			case 59:
			case 91:
			case 123:
			{
				// Area form with the same prefix and the same branch rules as the 37 group.
				// Replacements write the token + 2, the prefix and auec(8).
				UpdateLengthFields(lengthFields, position, 4, writer);
				int firstRow = BitConverter.ToInt32(data, position + 3);
				int lastRow = BitConverter.ToInt32(data, position + 7);
				int firstColumn = ExternalReferenceFormatter.ReadUInt14(data, position + 11);
				int lastColumn = ExternalReferenceFormatter.ReadUInt14(data, position + 13);
				if (firstRow == 0 && lastRow == 1048575)
				{
					if (firstColumn == 0 && lastColumn == 16383)
					{
						writer.aueb(data, position, 5);
						writer.aueb(data, position + 7, 2);
						writer.aueb(data, position + 11, 3);
						writer.aueb((byte)(data[position + 14] & 192));
					}
					else if (firstColumn > 255 || lastColumn > 255)
					{
						writer.aueb((byte)(data[position] + 2));
						writer.aueb(data, position + 1, 2);
						writer.auec(8);
					}
					else
					{
						writer.aueb(data, position, 5);
						writer.aueb(data, position + 7, 2);
						writer.aueb(data, position + 11, 4);
					}
				}
				else if (firstColumn == 0 && lastColumn == 16383)
				{
					if (firstRow > 65535 || lastRow > 65535)
					{
						writer.aueb((byte)(data[position] + 2));
						writer.aueb(data, position + 1, 2);
						writer.auec(8);
					}
					else
					{
						writer.aueb(data, position, 5);
						writer.aueb(data, position + 7, 2);
						writer.aueb(data, position + 11, 3);
						writer.aueb((byte)(data[position + 14] & 192));
					}
				}
				else if (IsWithinLimits(firstRow, firstColumn, lastRow, lastColumn))
				{
					writer.aueb(data, position, 5);
					writer.aueb(data, position + 7, 2);
					writer.aueb(data, position + 11, 4);
				}
				else
				{
					writer.aueb((byte)(data[position] + 2));
					writer.aueb(data, position + 1, 2);
					writer.auec(8);
				}
				position += 15;
				break;
			}
			case 60:
			case 92:
			case 124:
				// Copies the token with its 2-byte prefix and then the bytes at +7, going from 9
				// to 7 bytes.
				UpdateLengthFields(lengthFields, position, 2, writer);
				writer.aueb(data, position, 5);
				writer.aueb(data, position + 7, 2);
				position += 9;
				break;
			case 61:
			case 93:
			case 125:
				UpdateLengthFields(lengthFields, position, 4, writer);
				writer.aueb(data, position, 5);
				writer.aueb(data, position + 7, 2);
				writer.aueb(data, position + 11, 4);
				position += 15;
				break;
			default:
				writer.aueb(data[position++]);
				break;
			}
		}
		return position;
	}

	/// <summary>
	/// Reads blocks until length bytes are used. Each block is an Int32 rowCount, an Int32
	/// columnCount and the values, read with columns in the outer loop. The output writes rowCount
	/// − 1 as a byte and columnCount − 1 as a UInt16, so 2 and 3 write 1 then 2.
	/// </summary>
	private static void ConvertArrayConstants(byte[] data, int position, int length, BitWriter writer)
	{
		int end = position + length;
		while (position < end)
		{
			int rowCount = BitConverter.ToInt32(data, position);
			int columnCount = BitConverter.ToInt32(data, position + 4);
			position += 8;
			writer.aueb((byte)(rowCount - 1));
			writer.aueb(BitConverter.GetBytes((ushort)(columnCount - 1)), 0, 2);
			for (int column = 0; column < columnCount; column++)
			{
				for (int row = 0; row < rowCount; row++)
				{
					// Type 0 writes tag 1 plus 8 copied bytes. Type 1 writes tag 2 plus the
					// string. Types 2 and 4 write tags 4 and 16, one byte, and auec(7), using 2
					// and 5 input bytes. Other types throw, which also stops ConvertFormula.
					byte valueType = data[position];
					switch (valueType)
					{
					case 0:
						writer.aueb((byte)1);
						writer.aueb(data, position + 1, 8);
						position += 9;
						break;
					case 1:
					{
						int charCount = BitConverter.ToUInt16(data, position + 1);
						writer.aueb((byte)2);
						// A non-empty string writes its count, a 1 byte and the characters; an
						// empty one writes only auec(2).
						if (charCount != 0)
						{
							writer.aueb(data, position + 1, 2);
							writer.aueb((byte)1);
							writer.aueb(data, position + 3, charCount * 2);
						}
						else
						{
							writer.auec(2);
						}
						position += 3 + charCount * 2;
						break;
					}
					case 2:
						writer.aueb((byte)4);
						writer.aueb(data[position + 1]);
						writer.auec(7);
						position += 2;
						break;
					case 4:
						writer.aueb((byte)16);
						writer.aueb(data[position + 1]);
						writer.auec(7);
						position += 5;
						break;
					default:
						throw new ArgumentException("Unknown array constant value type.", "data");
					}
				}
			}
		}
	}
}
