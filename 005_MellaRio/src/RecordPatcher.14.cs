/*
 * Rewrites cell-reference fields in place inside a byte-coded token stream, walking it token by
 * token with a fixed or length-prefixed size per token code. PatchRecords turns flagged fields
 * into values resolved against a base row and column through ValueCodec, while ValidateRecords
 * moves row fields lying inside a CellBounds by rowDelta. Both methods use the same skip sizes for
 * most codes, share no state, and stop at the first code they do not handle, leaving the remaining
 * bytes untouched.
 */
using System;

internal partial class RecordPatcher
{
	/// <summary>
	/// Only codes 44 and 45 are rewritten; every other handled code is just stepped over by its
	/// size.
	/// </summary>
	internal static void PatchRecords(byte[] data, int offset, int end, int baseRow, int baseColumn)
	{
		// An offset of -1 means the buffer starts with a 4-byte header whose first two bytes give
		// the stream length, so the walk covers bytes 4 to length+4.
		if (offset == -1)
		{
			offset = 4;
			end = BitConverter.ToUInt16(data, 0) + offset;
		}

		while (offset < end)
		{
			byte token = data[offset];
			// Codes 3 to 22 occupy a single byte and carry no reference.
			if (token >= 3 && token <= 22)
			{
				offset++;
				continue;
			}
			// Codes 64 to 127 share the layouts of codes 32 to 63; for example 0x44 (68) becomes
			// (0x04 | 0x20) = 0x24 (36). Only the local copy is changed, not the stored byte.
			if (token >= 64 && token < 128)
			{
				token = (byte)((token & 0x1F) | 0x20);
			}

			byte flags;
			int row;
			int column;
			switch (token)
			{
				case 1:
				case 2:
					offset += 7;
					break;
				case 23:
					// A two-byte count follows the code; a count of 3 gives 3*2+3 = 9 bytes.
					offset += BitConverter.ToUInt16(data, offset + 1) * 2 + 3;
					break;
				case 25:
					// A second byte of 4 marks a variable form with a two-byte count at offset+2;
					// any other value is a fixed 4-byte token.
					if (data[offset + 1] == 4)
						offset += BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
					else
						offset += 4;
					break;
				case 28:
				case 29:
					offset += 2;
					break;
				case 30:
				case 33:
				case 41:
					offset += 3;
					break;
				case 31:
				case 58:
				case 60:
					offset += 9;
					break;
				case 32:
				case 59:
				case 61:
					offset += 15;
					break;
				case 34:
					offset += 4;
					break;
				case 35:
					offset += 5;
					break;
				case 36:
				case 40:
				case 42:
				case 57:
					offset += 7;
					break;
				case 37:
				case 43:
					offset += 13;
					break;
				case 44:
					// Clears bit 3 of the stored code byte. The flag byte is the upper byte of the
					// two-byte column field at offset+5; bit 7 marks the row and bit 6 the column
					// as needing resolution.
					data[offset] &= 247;
					flags = data[offset + 6];
					if (IsHighBitSet(flags))
					{
						row = ValueCodec.ResolveSharedRow(data, offset + 1, baseRow, flags);
						ValueCodec.WriteIntOffset(data, offset + 1, row, baseRow, false, false);
					}
					if (IsBit6Set(flags))
					{
						column = ValueCodec.ResolveSharedColumn(data, offset + 5, baseColumn, flags);
						ValueCodec.WriteShortOffset(data, offset + 5, column, baseColumn, false, false);
					}
					offset += 7;
					break;
				case 45:
					data[offset] &= 247;
					// Two rows at +1 and +5 and two columns at +9 and +11, each column's upper
					// byte holding the flags for the row and column at the same position.
					flags = data[offset + 10];
					if (IsHighBitSet(flags))
					{
						row = ValueCodec.ResolveSharedRow(data, offset + 1, baseRow, flags);
						ValueCodec.WriteIntOffset(data, offset + 1, row, baseRow, false, false);
					}
					if (IsBit6Set(flags))
					{
						column = ValueCodec.ResolveSharedColumn(data, offset + 9, baseColumn, flags);
						ValueCodec.WriteShortOffset(data, offset + 9, column, baseColumn, false, false);
					}
					flags = data[offset + 12];
					if (IsHighBitSet(flags))
					{
						row = ValueCodec.ResolveSharedRow(data, offset + 5, baseRow, flags);
						ValueCodec.WriteIntOffset(data, offset + 5, row, baseRow, false, false);
					}
					if (IsBit6Set(flags))
					{
						column = ValueCodec.ResolveSharedColumn(data, offset + 11, baseColumn, flags);
						ValueCodec.WriteShortOffset(data, offset + 11, column, baseColumn, false, false);
					}
					offset += 13;
					break;
				// An unknown code ends the walk, since its size cannot be known.
				default:
					return;
			}
		}
	}

	/// <summary>
	/// Does nothing when rowDelta is zero.
	/// </summary>
	internal static void ValidateRecords(CellBounds bounds, int rowDelta, Worksheet2 sheet, bool isSameSheet, byte[] data, int offset, int end)
	{
		if (rowDelta == 0)
			return;

		if (offset == -1)
		{
			offset = 4;
			// This header length is read as four bytes.
			end = BitConverter.ToInt32(data, 0) + offset;
		}

		while (offset < end)
		{
			byte token = data[offset];
			if (token >= 3 && token <= 22)
			{
				offset++;
				continue;
			}
			if (token >= 64 && token < 128)
			{
				token = (byte)((token & 0x1F) | 0x20);
			}

			int row;
			int column;
			int lastColumn;
			int refIndex;
			switch (token)
			{
				case 1:
					row = BitConverter.ToInt32(data, offset + 1);
					column = ValueCodec.ReadShortRef(data, offset + 5);
					// A single cell moves only if its row is at or past bounds.Left and its column
					// lies between bounds.Right and bounds.Bottom inclusive.
					if (row >= bounds.Left && column >= bounds.Right && column <= bounds.Bottom)
					{
						ValueCodec.WriteIntOffset(data, offset + 1, row + rowDelta, 0, false, false);
					}
					offset += 7;
					break;
				case 2:
				case 40:
				case 42:
				case 44:
				case 57:
					offset += 7;
					break;
				case 23:
					offset += BitConverter.ToUInt16(data, offset + 1) * 2 + 3;
					break;
				case 25:
					if (data[offset + 1] == 4)
						offset += BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
					else
						offset += 4;
					break;
				case 28:
				case 29:
					offset += 2;
					break;
				case 30:
				case 33:
				case 41:
					offset += 3;
					break;
				case 31:
				case 60:
					offset += 9;
					break;
				case 32:
				case 61:
					offset += 15;
					break;
				case 34:
					offset += 4;
					break;
				case 35:
					offset += 5;
					break;
				case 36:
					// This form is shifted only when isSameSheet is true; otherwise it is only
					// skipped.
					if (isSameSheet)
					{
						row = BitConverter.ToInt32(data, offset + 1);
						column = ValueCodec.ReadShortRef(data, offset + 5);
						if (row >= bounds.Left && column >= bounds.Right && column <= bounds.Bottom)
						{
							ValueCodec.WriteIntOffset(data, offset + 1, row + rowDelta, 0, false, false);
						}
					}
					offset += 7;
					break;
				case 37:
					if (isSameSheet)
					{
						column = ValueCodec.ReadShortRef(data, offset + 9);
						lastColumn = ValueCodec.ReadShortRef(data, offset + 11);
						// The whole column span must lie inside the bounds; each row end is then
						// shifted on its own, so a range starting above bounds.Left keeps its
						// first row and only grows.
						if (column >= bounds.Right && lastColumn <= bounds.Bottom)
						{
							row = BitConverter.ToInt32(data, offset + 1);
							if (row >= bounds.Left)
							{
								ValueCodec.WriteIntOffset(data, offset + 1, row + rowDelta, 0, false, false);
							}
							row = BitConverter.ToInt32(data, offset + 5);
							if (row >= bounds.Left)
							{
								row += rowDelta;
								// Only the second row is capped, at 1048575.
								if (row > 1048575)
									row = 1048575;
								ValueCodec.WriteIntOffset(data, offset + 5, row, 0, false, false);
							}
						}
					}
					offset += 13;
					break;
				case 43:
				case 45:
					offset += 13;
					break;
				case 58:
					refIndex = BitConverter.ToUInt16(data, offset + 1);
					// The two-byte index at offset+1 is mapped through the workbook's extern sheet
					// list and compared with this sheet's index, so only references back to this
					// sheet move.
					if (sheet.GetWorkbook().GetExternSheets().GetSheetIndex(refIndex) == sheet.GetIndex())
					{
						row = BitConverter.ToInt32(data, offset + 3);
						column = ValueCodec.ReadShortRef(data, offset + 7);
						if (row >= bounds.Left && column >= bounds.Right && column <= bounds.Bottom)
						{
							ValueCodec.WriteIntOffset(data, offset + 3, row + rowDelta, 0, false, false);
						}
					}
					offset += 9;
					break;
				case 59:
					refIndex = BitConverter.ToUInt16(data, offset + 1);
					if (sheet.GetWorkbook().GetExternSheets().GetSheetIndex(refIndex) == sheet.GetIndex())
					{
						column = ValueCodec.ReadShortRef(data, offset + 11);
						lastColumn = ValueCodec.ReadShortRef(data, offset + 13);
						if (column >= bounds.Right && lastColumn <= bounds.Bottom)
						{
							row = BitConverter.ToInt32(data, offset + 3);
							if (row >= bounds.Left)
							{
								ValueCodec.WriteIntOffset(data, offset + 3, row + rowDelta, 0, false, false);
							}
							row = BitConverter.ToInt32(data, offset + 7);
							if (row >= bounds.Left)
							{
								row += rowDelta;
								if (row > 1048575)
									row = 1048575;
								ValueCodec.WriteIntOffset(data, offset + 7, row, 0, false, false);
							}
						}
					}
					offset += 15;
					break;
				// Stops at the first unknown code, as in PatchRecords.
				default:
					return;
			}
		}
	}
}
