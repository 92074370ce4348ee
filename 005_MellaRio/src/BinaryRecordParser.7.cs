/*
 * Walks a byte stream of one-byte token codes, each followed by operand bytes whose count is fixed
 * by the code or read from a length field. PatchBranchOffsets moves row numbers in reference
 * tokens by a row delta. It either writes the new rows back or switches the token code to a
 * sibling code of the same size. FindUnicodeString uses the same size table to find the first
 * inline UTF-16 string. The two switch tables must agree on token sizes, or the walk drifts into
 * operand bytes and misreads everything after them.
 */
using System;
using System.Text;

internal partial class BinaryRecordParser
{
	/// <summary>
	/// reserved1 and reserved2 are not read. The array is changed in place, and the ref parameter
	/// is never reassigned.
	/// </summary>
	internal static void PatchBranchOffsets(WorkbookContext context, bool shiftReferences, int firstRow, int rowDelta, int reserved1, int reserved2, int position, int end, ref byte[] data)
	{
		// Every shifted row is capped at this value. For example, row 1048574 shifted by 3 is
		// stored as 1048575.
		const int maxRow = 1048575;
		int row;
		int lastRow;
		int sheetIndex;
		bool firstRelative;
		bool lastRelative;
		// Passing -1 means the whole buffer: a 4-byte length sits at offset 0 and the tokens start
		// right after it, so a length of 20 gives the range 4 to 24.
		if (position == -1)
		{
			position = 4;
			end = position + BitConverter.ToInt32(data, 0);
		}
		while (position < end)
		{
			byte token = data[position];
			switch (token)
			{
			case 1:
			case 2:
				if (shiftReferences)
				{
					row = BitConverter.ToInt32(data, position + 1);
					// Only rows at or after firstRow move. With firstRow 10 and rowDelta 3, row 12
					// becomes 15 and row 5 stays as it is.
					if (row >= firstRow)
					{
						row += rowDelta;
						if (row > maxRow)
						{
							row = maxRow;
						}
						ExternalReferenceFormatter.WriteInt32Biased(data, position + 1, row, 0, false, false);
					}
				}
				position += 7;
				break;
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
			case 21:
			case 22:
				position++;
				break;
			// The 2-byte field counts UTF-16 characters, so a length of 5 skips the 3 header bytes
			// plus 10 bytes.
			case 23:
			{
				int length = BitConverter.ToUInt16(data, position + 1);
				position += length * 2 + 3;
				break;
			}
			// Subtype 4 carries a 2-byte length at offset 4, and the step is that length plus 4.
			// Every other subtype is 4 bytes long.
			case 25:
			{
				byte attributeType = data[position + 1];
				if (attributeType == 4)
				{
					ushort choiceLength = BitConverter.ToUInt16(data, position + 4);
					position += choiceLength + 4;
				}
				else
				{
					position += 4;
				}
				break;
			}
			case 28:
			case 29:
				position += 2;
				break;
			case 30:
			case 33:
			case 41:
			case 65:
			case 73:
			case 97:
			case 105:
				position += 3;
				break;
			case 34:
			case 66:
			case 98:
				position += 4;
				break;
			case 35:
			case 67:
			case 99:
				position += 5;
				break;
			case 38:
			case 39:
			case 70:
			case 71:
			case 102:
			case 103:
			case 40:
			case 42:
			case 57:
			case 72:
			case 74:
			case 89:
			case 104:
			case 106:
			case 121:
				position += 7;
				break;
			case 31:
			case 60:
			case 92:
			case 124:
				position += 9;
				break;
			case 43:
			case 75:
			case 107:
				position += 13;
				break;
			case 32:
			case 61:
			case 64:
			case 93:
			case 96:
			case 125:
				position += 15;
				break;
			case 36:
			case 68:
			case 100:
				// These tokens are shifted only when shiftReferences is set and the flag byte at
				// offset 6 has its high bit set.
				if (shiftReferences & IsHighBitSet(data[position + 6]))
				{
					row = BitConverter.ToInt32(data, position + 1);
					if (AdvanceWithinLimit(firstRow, rowDelta, ref row, maxRow))
					{
						// When AdvanceWithinLimit returns true, the row bytes are left alone and
						// the code is raised by 6, for example 36 to 42. Both codes are 7 bytes
						// long, so the walk stays aligned.
						data[position] = (byte)(data[position] + 6);
					}
					else
					{
						ExternalReferenceFormatter.WriteInt32Biased(data, position + 1, row, 0, false, false);
					}
				}
				position += 7;
				break;
			case 37:
			case 69:
			case 101:
				if (shiftReferences)
				{
					row = BitConverter.ToInt32(data, position + 1);
					lastRow = BitConverter.ToInt32(data, position + 5);
					// Each end of the range passes its own flag byte, at offsets 10 and 12. A true
					// result switches 37 to 43, another 13-byte code, and leaves both rows
					// unwritten.
					if (ResolveNestedRange(firstRow, rowDelta, ref row, data[position + 10], ref lastRow, data[position + 12], maxRow))
					{
						data[position] = (byte)(data[position] + 6);
					}
					else
					{
						ExternalReferenceFormatter.WriteInt32Biased(data, position + 1, row, 0, false, false);
						ExternalReferenceFormatter.WriteInt32Biased(data, position + 5, lastRow, 0, false, false);
					}
				}
				position += 13;
				break;
			case 44:
			case 76:
			case 108:
				if (shiftReferences)
				{
					firstRelative = IsHighBitSet(data[position + 6]);
					// The row is decoded relative to firstRow using the flag byte. It is
					// re-encoded with the same base and the inverse of its high bit.
					row = ExternalReferenceFormatter.ReadPackedInt20(data, position + 1, firstRow, data[position + 6]);
					if (AdvanceWithinLimit(firstRow, rowDelta, ref row, maxRow))
					{
						// On a true result the code drops by 2, for example 44 to 42, which keeps
						// the 7-byte size.
						data[position] = (byte)(data[position] - 2);
					}
					else
					{
						ExternalReferenceFormatter.WriteInt32Biased(data, position + 1, row, firstRow, !firstRelative, true);
					}
				}
				position += 7;
				break;
			case 45:
			case 77:
			case 109:
				if (shiftReferences)
				{
					firstRelative = IsHighBitSet(data[position + 10]);
					lastRelative = IsHighBitSet(data[position + 12]);
					row = ExternalReferenceFormatter.ReadPackedInt20(data, position + 1, firstRow, data[position + 10]);
					lastRow = ExternalReferenceFormatter.ReadPackedInt20(data, position + 5, firstRow, data[position + 12]);
					// The two rows are adjusted together. A true result turns 45 into 43, both 13
					// bytes long.
					if (ResolveRangeBounds(firstRow, rowDelta, ref row, ref lastRow, maxRow))
					{
						data[position] = (byte)(data[position] - 2);
					}
					else
					{
						ExternalReferenceFormatter.WriteInt32Biased(data, position + 1, row, firstRow, !firstRelative, true);
						ExternalReferenceFormatter.WriteInt32Biased(data, position + 5, lastRow, firstRow, !lastRelative, true);
					}
				}
				position += 13;
				break;
			case 58:
			case 90:
			case 122:
				sheetIndex = BitConverter.ToUInt16(data, position + 1);
				// Only tokens whose 2-byte sheet index resolves through the context lookup to the
				// same value as context.lpx() are shifted. Their row sits at offset 3, after the
				// index.
				if (context.lnj().tcx().meh(sheetIndex) == context.lpx() && IsHighBitSet(data[position + 8]))
				{
					row = BitConverter.ToInt32(data, position + 3);
					if (AdvanceWithinLimit(firstRow, rowDelta, ref row, maxRow))
					{
						// A true result raises 58 to 60, both 9 bytes long, so the position math
						// stays valid.
						data[position] = (byte)(data[position] + 2);
					}
					else
					{
						ExternalReferenceFormatter.WriteInt32Biased(data, position + 3, row, 0, false, false);
					}
				}
				position += 9;
				break;
			case 59:
			case 91:
			case 123:
				sheetIndex = BitConverter.ToUInt16(data, position + 1);
				if (context.lnj().tcx().meh(sheetIndex) == context.lpx())
				{
					row = BitConverter.ToInt32(data, position + 3);
					lastRow = BitConverter.ToInt32(data, position + 7);
					// The rows sit at offsets 3 and 7, and their flag bytes at 12 and 14. A true
					// result turns 59 into 61, both 15 bytes long.
					if (ResolveNestedRange(firstRow, rowDelta, ref row, data[position + 12], ref lastRow, data[position + 14], maxRow))
					{
						data[position] = (byte)(data[position] + 2);
					}
					else
					{
						ExternalReferenceFormatter.WriteInt32Biased(data, position + 3, row, 0, false, false);
						ExternalReferenceFormatter.WriteInt32Biased(data, position + 7, lastRow, 0, false, false);
					}
				}
				position += 15;
				break;
			// An unknown code ends the walk, and the bytes from here onward are left unchanged.
			default:
				return;
			}
		}
	}

	/// <summary>
	/// Returns the first inline string met in the token stream, or null if the walk reaches the end
	/// or stops on an unknown code.
	/// </summary>
	internal static string FindUnicodeString(byte[] data, int position)
	{
		// Unlike PatchBranchOffsets, an explicit start position scans to the end of the array.
		int end = data.Length;
		if (position == -1)
		{
			position = 4;
			end = position + BitConverter.ToInt32(data, 0);
		}
		while (position < end)
		{
			byte token = data[position];
			switch (token)
			{
			case 1:
			case 2:
			case 36:
			case 40:
			case 42:
			case 44:
			case 57:
			case 68:
			case 72:
			case 74:
			case 76:
			case 89:
			case 100:
			case 104:
			case 106:
			case 108:
			case 121:
				position += 7;
				break;
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
			case 21:
			case 22:
				position++;
				break;
			case 23:
			{
				int length = BitConverter.ToUInt16(data, position + 1);
				// The character count is doubled to get the byte count for UTF-16, and the text
				// starts after the 3-byte header.
				return Encoding.Unicode.GetString(data, position + 3, 2 * length);
			}
			// The second byte picks the size: 25 takes 14 bytes, 29 takes 5, and any other value
			// advances by one byte.
			case 24:
			{
				byte extendedType = data[position + 1];
				if (extendedType == 25)
				{
					position += 14;
				}
				else if (extendedType == 29)
				{
					position += 5;
				}
				else
				{
					position++;
				}
				break;
			}
			case 25:
			{
				byte attributeType = data[position + 1];
				if (attributeType == 4)
				{
					ushort choiceLength = BitConverter.ToUInt16(data, position + 4);
					position += choiceLength + 4;
				}
				else
				{
					position += 4;
				}
				break;
			}
			case 28:
			case 29:
				position += 2;
				break;
			case 30:
			case 33:
			case 41:
			case 65:
			case 73:
			case 97:
			case 105:
				position += 3;
				break;
			case 34:
			case 66:
			case 98:
				position += 4;
				break;
			case 35:
			case 67:
			case 99:
				position += 5;
				break;
			case 31:
			// Here the 3D reference codes only move the position; no sheet lookup or row change
			// happens.
			case 58:
			case 60:
			case 90:
			case 92:
			case 122:
			case 124:
				position += 9;
				break;
			case 37:
			case 43:
			case 45:
			case 69:
			case 75:
			case 77:
			case 101:
			case 107:
			case 109:
				position += 13;
				break;
			case 32:
			case 59:
			case 61:
			case 64:
			case 91:
			case 93:
			case 96:
			case 123:
			case 125:
				position += 15;
				break;
			default:
				return null;
			}
		}
		return null;
	}
}
