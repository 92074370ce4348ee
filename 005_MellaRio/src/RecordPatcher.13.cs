/*
 * Walks a byte buffer of tagged entries in which the first byte of each entry decides how many
 * bytes the entry takes. ParseRecords collects the cell ranges that some entries describe, and
 * RenumberRecords rewrites 16-bit index fields in place through a map. Both methods list the same
 * tags with the same sizes, so a size changed in one should be changed in the other to keep the
 * two walks aligned. An offset of -1 means the buffer starts with a 4-byte length, and an unknown
 * tag ends either walk early.
 */
using System;
using System.Collections;

internal partial class RecordPatcher
{
	/// <summary>
	/// Returns a CellRange3 for each single-cell or rectangular entry, with height and width taken
	/// from inclusive bounds. For example, rows 2 to 5 and columns 1 to 3 give height 4 and width
	/// 3.
	/// </summary>
	internal static ArrayList ParseRecords ( byte[] data, int offset, int end, Workbook2 workbook, RecordTable3 table )
	{
		int sheetIndex, firstRow, lastRow, firstColumn, lastColumn;
		byte attribute;

		// With the -1 convention, an Int32 prefix of 20 means the entries occupy bytes 4 through
		// 23.
		if ( offset == -1 )
		{
			offset = 4;
			end = BitConverter . ToInt32 ( data, 0 ) + offset;
		}

		ArrayList ranges = new ArrayList ( ) ;
		CellRange3 range = null;

		while ( offset < end )
		{
			switch ( data [ offset ] )
			{
				case 1:
				case 2:
					offset += 7;
					break;

				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
				case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
					offset++;
					break;

				case 23:
					// The 16-bit count at +1 counts 2-byte units after a 3-byte head, so a count
					// of 5 skips 13 bytes.
					int length = BitConverter . ToUInt16 ( data, offset + 1 );
					offset += length * 2 + 3;
					break;

				case 25:
					attribute = data [ offset + 1 ];
					// Only attribute 4 carries a variable-size payload; its 16-bit count gives 2 * count
					// + 6 bytes to skip, and every other attribute is a fixed 4 bytes.
					if ( attribute == 4 )
					{
						ushort size = BitConverter . ToUInt16 ( data, offset + 2 );
						offset += 2 * size + 6;
					}
					else
					{
						offset += 4;
					}
					break;

				case 28:
				case 29:
					offset += 2;
					break;

				case 30:
				case 33:
				case 65:
				case 97:
				case 41:
				case 73:
				case 105:
					offset += 3;
					break;

				case 31:
				case 60:
				case 92:
				case 124:
					offset += 9;
					break;

				case 32:
				case 64:
				case 96:
				case 61:
				case 93:
				case 125:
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
					// Single-cell layout: an Int32 row at +1, then a column read by
					// ValueCodec.ReadShortRef at +5, for 7 bytes in all.
					firstRow = BitConverter . ToInt32 ( data, offset + 1 );
					firstColumn = ValueCodec . ReadShortRef ( data, offset + 5 );
					range = new CellRange3 ( firstRow, firstColumn, 1, 1, table );
					ranges . Add ( range );
					offset += 7;
					break;

				case 37:
				case 69:
				case 101:
					// Area layout: first and last Int32 rows at +1 and +5, then first and last
					// columns at +9 and +11, for 13 bytes.
					firstRow = BitConverter . ToInt32 ( data, offset + 1 );
					lastRow = BitConverter . ToInt32 ( data, offset + 5 );
					firstColumn = ValueCodec . ReadShortRef ( data, offset + 9 );
					lastColumn = ValueCodec . ReadShortRef ( data, offset + 11 );
					range = new CellRange3 ( firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, table );
					ranges . Add ( range );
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
				case 42:
				case 74:
				case 106:
				case 44:
				case 76:
				case 108:
				case 57:
				case 89:
				case 121:
					offset += 7;
					break;

				case 43:
				case 75:
				case 107:
				case 45:
				case 77:
				case 109:
					offset += 13;
					break;

				case 58:
				case 90:
				case 122:
					// The 16-bit index at +1 is resolved to a sheet through the workbook's extern
					// sheets, and the range is bound to that sheet's record table instead of the
					// table argument. When the result is -1, no range is added, but the offset
					// still advances so the walk stays aligned.
					sheetIndex = workbook . GetExternSheets ( ) . GetSheetIndex ( workbook, BitConverter . ToUInt16 ( data, offset + 1 ) );
					if ( sheetIndex != -1 )
					{
						firstRow = BitConverter . ToInt32 ( data, offset + 3 );
						firstColumn = ValueCodec . ReadShortRef ( data, offset + 7 );
						range = new CellRange3 ( firstRow, firstColumn, 1, 1, workbook . GetSheet ( sheetIndex ) . GetRecordTable ( ) );
						ranges . Add ( range );
					}
					offset += 9;
					break;

				case 59:
				case 91:
				case 123:
					// Same sheet lookup as the single-cell case above, followed by area bounds
					// shifted 2 bytes further than the plain area layout.
					sheetIndex = workbook . GetExternSheets ( ) . GetSheetIndex ( workbook, BitConverter . ToUInt16 ( data, offset + 1 ) );
					if ( sheetIndex != -1 )
					{
						firstRow = BitConverter . ToInt32 ( data, offset + 3 );
						lastRow = BitConverter . ToInt32 ( data, offset + 7 );
						firstColumn = ValueCodec . ReadShortRef ( data, offset + 11 );
						lastColumn = ValueCodec . ReadShortRef ( data, offset + 13 );
						range = new CellRange3 ( firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, workbook . GetSheet ( sheetIndex ) . GetRecordTable ( ) );
						ranges . Add ( range );
					}
					offset += 15;
					break;

				// The size of an unknown tag cannot be known, so the ranges found so far are
				// returned.
				default:
					return ranges;
			}
		}
		return ranges;
	}

	/// <summary>
	/// Rewrites 1-based 16-bit indexes through a map from old zero-based index to new zero-based
	/// index. A null or empty map leaves the data untouched. The map keys must be boxed int values,
	/// because lookups use an int key.
	/// </summary>
	internal static void RenumberRecords ( byte[] data, int offset, int end, Hashtable map, Workbook2 workbook )
	{
		int nameIndex, newIndex, externIndex;
		byte attribute;

		if ( map == null )
		{
			return;
		}
		if ( map . Count == 0 )
		{
			return;
		}

		if ( offset == -1 )
		{
			offset = 4;
			end = BitConverter . ToInt32 ( data, 0 ) + offset;
		}

		while ( offset < end )
		{
			switch ( data [ offset ] )
			{
				case 1:
				case 2:
					offset += 7;
					break;

				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
				case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
					offset++;
					break;

				case 23:
					int length = BitConverter . ToUInt16 ( data, offset + 1 );
					offset += length * 2 + 3;
					break;

				case 25:
					attribute = data [ offset + 1 ];
					if ( attribute == 4 )
					{
						ushort size = BitConverter . ToUInt16 ( data, offset + 2 );
						offset += 2 * size + 6;
					}
					else
					{
						offset += 4;
					}
					break;

				case 28:
				case 29:
					offset += 2;
					break;

				case 30:
				case 33:
				case 65:
				case 97:
				case 41:
				case 73:
				case 105:
					offset += 3;
					break;

				case 31:
				case 58:
				case 60:
				case 90:
				case 92:
				case 122:
				case 124:
					offset += 9;
					break;

				case 32:
				case 64:
				case 96:
				case 59:
				case 61:
				case 91:
				case 93:
				case 123:
				case 125:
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
					// Example: a stored 3 gives key 2, and if map[2] is 5, the bytes become 6. No
					// write happens when the new index equals the old one or is negative.
					nameIndex = BitConverter . ToUInt16 ( data, offset + 1 ) - 1;
					if ( map [ nameIndex ] != null )
					{
						newIndex = ( int ) map [ nameIndex ];
						if ( newIndex != nameIndex && newIndex >= 0 )
						{
							Array . Copy ( BitConverter . GetBytes ( ( ushort ) ( newIndex + 1 ) ), 0, data, offset + 1, 2 );
						}
					}
					offset += 5;
					break;

				case 36:
				case 68:
				case 100:
				case 38:
				case 39:
				case 70:
				case 71:
				case 102:
				case 103:
				case 40:
				case 72:
				case 104:
				case 42:
				case 74:
				case 106:
				case 44:
				case 76:
				case 108:
					offset += 7;
					break;

				case 37:
				case 69:
				case 101:
				case 43:
				case 75:
				case 107:
				case 45:
				case 77:
				case 109:
					offset += 13;
					break;

				case 57:
				case 89:
				case 121:
					// Here the index sits at +3 after a 16-bit extern index at +1. The index is
					// rewritten only when the extern index resolves to the current sheet, so
					// entries tied to other sheets keep their numbers.
					nameIndex = BitConverter . ToUInt16 ( data, offset + 3 ) - 1;
					externIndex = BitConverter . ToUInt16 ( data, offset + 1 );
					if ( map [ nameIndex ] != null && workbook . GetExternSheets ( ) . GetSheetIndex ( externIndex ) == workbook . GetCurrentSheetIndex ( ) )
					{
						newIndex = ( int ) map [ nameIndex ];
						if ( newIndex != nameIndex && newIndex >= 0 )
						{
							Array . Copy ( BitConverter . GetBytes ( ( ushort ) ( newIndex + 1 ) ), 0, data, offset + 3, 2 );
						}
					}
					offset += 7;
					break;

				// An unknown tag stops the rewrite, and any bytes after it are left as they are.
				default:
					return;
			}
		}
	}
}
