/*
 * Walks a length-bounded stream of one-byte-tagged tokens in a byte buffer and rewrites cell
 * references in place for a column removal. Each tag's size is fixed or read from the bytes, so
 * the loop jumps from tag to tag. Reference tags whose row lies in range.aedv..aedw and whose
 * column is past range.aedy get that column lowered by shift. References inside range.aedx..aedy
 * get their tag byte raised, which turns them into a tag of the same length.
 */
using System;

internal partial class BinaryRecordParser
{
	internal static void RewriteNode(CellRange4 range, int shift, WorkbookContext context, bool checkLocalRefs, byte[] data, int offset, int end)
	{
		// An offset of -1 means the buffer starts with a 4-byte token length, so the walk covers
		// bytes 4 to length+4; a length of 10 gives end 14.
		if (offset == -1)
		{
			offset = 4;
			end = BitConverter.ToInt32(data, 0) + offset;
		}
		while (offset < end)
		{
			byte token = data[offset];
			switch (token)
			{
			case 1:
			case 2:
				offset += 7;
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
				offset++;
				break;
			case 23:
			{
				int length = BitConverter.ToUInt16(data, offset + 1);
				// The count is read as 2-byte units, plus the tag and its 2-byte count: a count of
				// 5 skips 13 bytes.
				offset += length * 2 + 3;
				break;
			}
			case 25:
			{
				byte attribute = data[offset + 1];
				if (attribute == 4)
				{
					ushort choiceLength = BitConverter.ToUInt16(data, offset + 2);
					// With attribute 4, a 2-byte count n is followed by n+1 two-byte entries, so
					// n=3 skips 4+8=12 bytes.
					offset += 4 + (choiceLength + 1) * 2;
				}
				else
				{
					offset += 4;
				}
				break;
			}
			case 28:
			case 29:
				offset += 2;
				break;
			case 30:
			case 33:
			case 65:
			case 97:
				offset += 3;
				break;
			case 31:
				offset += 9;
				break;
			case 32:
			case 64:
			case 96:
				offset += 15;
				break;
			case 34:
			case 66:
			case 98:
				offset += 4;
				break;
			case 35:
			case 67:
			case 99:
				offset += 5;
				break;
			case 36:
			case 68:
			case 100:
				// Local single-cell references are only changed when checkLocalRefs is set, but
				// they are skipped by 7 bytes either way.
				if (checkLocalRefs)
				{
					int row = BitConverter.ToInt32(data, offset + 1);
					int column = ExternalReferenceFormatter.ReadUInt14(data, offset + 5);
					if (row >= range.aedv && row <= range.aedw)
					{
						// A column past the range moves left by shift; with columns 3..5 and shift
						// 3, column 8 becomes 5. Columns before aedx stay as they are.
						if (column > range.aedy)
						{
							ExternalReferenceFormatter.WriteInt16(data, offset + 5, column - shift, 0, false, false);
						}
						else if (column >= range.aedx)
						{
							// Adding 6 maps 36, 68 and 100 to 42, 74 and 106, which are also 7
							// bytes long, so the skip below stays correct.
							data[offset] = (byte)(data[offset] + 6);
						}
					}
				}
				offset += 7;
				break;
			case 37:
			case 69:
			case 101:
				if (checkLocalRefs)
				{
					int firstRow = BitConverter.ToInt32(data, offset + 1);
					int firstColumn = ExternalReferenceFormatter.ReadUInt14(data, offset + 9);
					int lastRow = BitConverter.ToInt32(data, offset + 5);
					int lastColumn = ExternalReferenceFormatter.ReadUInt14(data, offset + 11);
					bool changed;
					bool deleted;
					// ClipRectangleAlt trims or shifts the area against the range and reports
					// whether it vanished or changed.
					CellRange4 clipped = ClipRectangleAlt(range, shift, firstRow, firstColumn, lastRow, lastColumn, out changed, out deleted);
					if (deleted)
					{
						// Adding 6 maps these tags to 43, 75 and 107, which keep the 13-byte size.
						data[offset] = (byte)(data[offset] + 6);
					}
					else if (changed)
					{
						if (firstRow != clipped.aedv)
						{
							// Row bounds are written only when they differ, while both columns are
							// always written once the area has changed.
							ExternalReferenceFormatter.WriteInt32Biased(data, offset + 1, clipped.aedv, 0, false, false);
						}
						if (lastRow != clipped.aedw)
						{
							ExternalReferenceFormatter.WriteInt32Biased(data, offset + 5, clipped.aedw, 0, false, false);
						}
						ExternalReferenceFormatter.WriteInt16(data, offset + 9, clipped.aedx, 0, false, false);
						ExternalReferenceFormatter.WriteInt16(data, offset + 11, clipped.aedy, 0, false, false);
					}
				}
				offset += 13;
				break;
			case 38:
			case 39:
			case 70:
			case 71:
			case 102:
			case 103:
			case 40:
			case 72:
			case 104:
				offset += 7;
				break;
			case 41:
			case 73:
			case 105:
				offset += 3;
				break;
			case 42:
			case 44:
			case 74:
			case 76:
			case 106:
			case 108:
				offset += 7;
				break;
			case 43:
			case 75:
			case 107:
				offset += 13;
				break;
			case 45:
			case 77:
			case 109:
				offset += 13;
				break;
			case 57:
			case 89:
			case 121:
				offset += 7;
				break;
			case 58:
			case 90:
			case 122:
			{
				int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
				// Sheet-qualified references are changed only when the sheet index resolves to
				// context.lpx(), whatever checkLocalRefs says.
				if (context.lnj().tcx().meh(sheetIndex) == context.lpx())
				{
					int row = BitConverter.ToInt32(data, offset + 3);
					int column = ExternalReferenceFormatter.ReadUInt14(data, offset + 7);
					if (row >= range.aedv && row <= range.aedw && column >= range.aedx)
					{
						if (column <= range.aedy)
						{
							// Here the tag grows by 2, for example 58 to 60, and both tags are 9
							// bytes long.
							data[offset] = (byte)(data[offset] + 2);
						}
						else
						{
							ExternalReferenceFormatter.WriteInt16(data, offset + 7, column - shift, 0, false, false);
						}
					}
				}
				offset += 9;
				break;
			}
			case 59:
			case 91:
			case 123:
			{
				int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
				if (context.lnj().tcx().meh(sheetIndex) == context.lpx())
				{
					int firstRow = BitConverter.ToInt32(data, offset + 3);
					int firstColumn = ExternalReferenceFormatter.ReadUInt14(data, offset + 11);
					int lastRow = BitConverter.ToInt32(data, offset + 7);
					int lastColumn = ExternalReferenceFormatter.ReadUInt14(data, offset + 13);
					bool changed;
					bool deleted;
					CellRange4 clipped = ClipRectangleAlt(range, shift, firstRow, firstColumn, lastRow, lastColumn, out changed, out deleted);
					if (deleted)
					{
						// Adding 2 maps 59, 91 and 123 to 61, 93 and 125, which keep the 15-byte
						// size.
						data[offset] = (byte)(data[offset] + 2);
					}
					else if (changed)
					{
						if (firstRow != clipped.aedv)
						{
							ExternalReferenceFormatter.WriteInt32Biased(data, offset + 3, clipped.aedv, 0, false, false);
						}
						if (lastRow != clipped.aedw)
						{
							ExternalReferenceFormatter.WriteInt32Biased(data, offset + 7, clipped.aedw, 0, false, false);
						}
						ExternalReferenceFormatter.WriteInt16(data, offset + 11, clipped.aedx, 0, false, false);
						ExternalReferenceFormatter.WriteInt16(data, offset + 13, clipped.aedy, 0, false, false);
					}
				}
				offset += 15;
				break;
			}
			case 60:
			case 92:
			case 124:
				offset += 9;
				break;
			case 61:
			case 93:
			case 125:
				offset += 15;
				break;
			default:
				// An unlisted tag has no known size, so the walk stops and leaves the rest of the
				// bytes unchanged.
				return;
			}
		}
	}
}
