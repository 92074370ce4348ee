/*
 * Walks a byte stream of variable-length tokens, each beginning with a one-byte code that decides
 * how many bytes to skip or read. ParseRanges and ShiftRangeIndices step over the stream with the
 * same per-code sizes. ParseRanges builds CellRange3 objects from the row and column fields of
 * cell and area tokens. ShiftRangeIndices rewrites 1-based 16-bit index fields in place through a
 * lookup map. Either walk stops at the first code it has no case for.
 */
using System;
using System.Collections;

internal partial class InstructionPatcher
{
	/// <summary>
	/// Tokens 36/68/100 give one-cell ranges and 37/69/101 give areas, both on the given table. The
	/// 58- and 59-families give the same ranges on another sheet's table, resolved through
	/// workbook. Every other listed code is only skipped.
	/// </summary>
	internal static ArrayList ParseRanges( byte[] data, int offset, int end, Workbook2 workbook, RecordTable3 table )
	{
		// An offset of -1 means the data opens with a 16-bit length: tokens start at byte 2 and
		// end at length + 2, so a length of 10 scans bytes 2 through 11.
		if( offset == -1 )
		{
			offset = 2;
			end = BitConverter.ToUInt16( data, 0 ) + offset;
		}
		ArrayList ranges = new ArrayList();
		CellRange3 range = null;

		// Each case advances by the token's full size including its code byte. One wrong size
		// misaligns every token after it.
		while( offset < end )
		{
			byte token = data[ offset ];
			switch( token )
			{
				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
				case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
					offset++;
					break;
				// A length byte is followed by a flag byte. A nonzero flag means two bytes per
				// character, so a length of 5 advances 13 bytes with the flag set and 8 without.
				case 23:
				{
					byte length = data[ offset + 1 ];
					if( data[ offset + 2 ] != 0 )
						offset += length * 2 + 3;
					else
						offset += length + 3;
					break;
				}
				// When the next byte is 4, a 16-bit count at offset + 2 adds count * 2 bytes to a
				// base of 6, so a count of 3 advances 12. Otherwise the token takes 4 bytes.
				case 25:
					if( data[ offset + 1 ] == 4 )
						offset += BitConverter.ToUInt16( data, offset + 2 ) * 2 + 6;
					else
						offset += 4;
					break;
				case 28: case 29:
					offset += 2;
					break;
				case 30: case 33: case 65: case 97:
					offset += 3;
					break;
				case 31:
					offset += 9;
					break;
				case 32: case 64: case 96:
					offset += 8;
					break;
				case 34: case 66: case 98:
					offset += 4;
					break;
				case 35: case 67: case 99:
					offset += 5;
					break;
				case 36: case 68: case 100:
				{
					// The row is 16 bits at offset + 1 and the column a single byte at offset + 3.
					int row = BitConverter.ToUInt16( data, offset + 1 );
					int column = data[ offset + 3 ];
					range = new CellRange3( row, column, 1, 1, table );
					ranges.Add( range );
					offset += 5;
					break;
				}
				case 37: case 69: case 101:
				{
					int firstRow = BitConverter.ToUInt16( data, offset + 1 );
					int lastRow = BitConverter.ToUInt16( data, offset + 3 );
					int firstColumn = data[ offset + 5 ];
					int lastColumn = data[ offset + 7 ];
					// Bounds are inclusive: rows 2 to 5 give a height of 4.
					range = new CellRange3( firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, table );
					ranges.Add( range );
					offset += 9;
					break;
				}
				case 38: case 70: case 102:
				case 39: case 71: case 103:
				case 40: case 72: case 104:
					offset += 7;
					break;
				case 41: case 73: case 105:
					offset += 3;
					break;
				case 42: case 74: case 106:
					offset += 5;
					break;
				case 43: case 75: case 107:
					offset += 9;
					break;
				case 44: case 76: case 108:
					offset += 5;
					break;
				case 45: case 77: case 109:
					offset += 9;
					break;
				case 57: case 89: case 121:
					offset += 7;
					break;
				case 58: case 90: case 122:
				{
					// When the resolved sheet index falls outside 0 to workbook.Count - 1, no
					// range is added. The 7-byte advance still happens, so the walk stays aligned.
					int externIndex = BitConverter.ToUInt16( data, offset + 1 );
					int sheetIndex = workbook.tds().mfa( workbook, externIndex );
					if( sheetIndex >= 0 && sheetIndex < workbook.Count )
					{
						int row = BitConverter.ToUInt16( data, offset + 3 );
						int column = data[ offset + 5 ];
						range = new CellRange3( row, column, 1, 1, workbook.tdj( sheetIndex ).loi() );
						ranges.Add( range );
					}
					offset += 7;
					break;
				}
				case 59: case 91: case 123:
				{
					int externIndex = BitConverter.ToUInt16( data, offset + 1 );
					int sheetIndex = workbook.tds().mfa( workbook, externIndex );
					if( sheetIndex >= 0 && sheetIndex < workbook.Count )
					{
						int firstRow = BitConverter.ToUInt16( data, offset + 3 );
						int lastRow = BitConverter.ToUInt16( data, offset + 5 );
						int firstColumn = data[ offset + 7 ];
						int lastColumn = data[ offset + 9 ];
						range = new CellRange3( firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, workbook.tdj( sheetIndex ).loi() );
						ranges.Add( range );
					}
					offset += 11;
					break;
				}
				case 60: case 92: case 124:
					offset += 7;
					break;
				case 61: case 93: case 125:
					offset += 11;
					break;
				// Any code without a case ends the walk and returns the ranges gathered so far.
				default:
					return ranges;
			}
		}
		return ranges;
	}

	/// <summary>
	/// indexMap maps old 0-based int indexes to new ones. A null or empty map leaves the data
	/// untouched.
	/// </summary>
	internal static void ShiftRangeIndices( byte[] data, int offset, int end, Hashtable indexMap, Workbook2 workbook )
	{
		if( indexMap == null || indexMap.Count == 0 )
			return;
		if( offset == -1 )
		{
			offset = 2;
			end = BitConverter.ToUInt16( data, 0 ) + offset;
		}

		while( offset < end )
		{
			byte token = data[ offset ];
			switch( token )
			{
				case 1: case 2:
					offset += 5;
					break;
				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
				case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
					offset++;
					break;
				case 23:
				{
					byte length = data[ offset + 1 ];
					if( data[ offset + 2 ] != 0 )
						offset += length * 2 + 3;
					else
						offset += length + 3;
					break;
				}
				case 25:
					if( data[ offset + 1 ] == 4 )
						offset += BitConverter.ToUInt16( data, offset + 2 ) * 2 + 6;
					else
						offset += 4;
					break;
				case 28: case 29:
					offset += 2;
					break;
				case 30: case 33: case 65: case 97:
					offset += 3;
					break;
				case 31:
					offset += 9;
					break;
				case 32: case 64: case 96:
					offset += 8;
					break;
				case 34: case 66: case 98:
					offset += 4;
					break;
				case 35: case 67: case 99:
				{
					// The stored value is 1-based. A stored 4 looks up key 3, and if the map gives
					// 7, the bytes become 8. A key missing from the Hashtable reads as null and is
					// skipped, and unchanged or negative targets are not written.
					int oldIndex = BitConverter.ToUInt16( data, offset + 1 ) - 1;
					if( indexMap[ oldIndex ] != null )
					{
						int newIndex = (int)indexMap[ oldIndex ];
						if( newIndex != oldIndex && newIndex >= 0 )
							Array.Copy( BitConverter.GetBytes( (ushort)( newIndex + 1 ) ), 0, data, offset + 1, 2 );
					}
					offset += 5;
					break;
				}
				case 36: case 68: case 100:
					offset += 5;
					break;
				case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
					offset += 9;
					break;
				case 38: case 70: case 102:
				case 39: case 71: case 103:
				case 40: case 72: case 104:
					offset += 7;
					break;
				case 41: case 73: case 105:
					offset += 3;
					break;
				case 42: case 44: case 74: case 76: case 106: case 108:
					offset += 5;
					break;
				case 57: case 89: case 121:
				{
					// Here the index sits at offset + 3 and the extern index at offset + 1. The
					// index is remapped only when the extern index resolves to workbook.tdw().
					int oldIndex = BitConverter.ToUInt16( data, offset + 3 ) - 1;
					int externIndex = BitConverter.ToUInt16( data, offset + 1 );
					if( indexMap[ oldIndex ] != null && workbook.tds().mfa( externIndex ) == workbook.tdw() )
					{
						int newIndex = (int)indexMap[ oldIndex ];
						if( newIndex != oldIndex && newIndex >= 0 )
							Array.Copy( BitConverter.GetBytes( (ushort)( newIndex + 1 ) ), 0, data, offset + 3, 2 );
					}
					offset += 7;
					break;
				}
				case 58: case 60: case 90: case 92: case 122: case 124:
					offset += 7;
					break;
				case 59: case 61: case 91: case 93: case 123: case 125:
					offset += 11;
					break;
				// An unlisted code stops rewriting and leaves the remaining bytes as they were.
				default:
					return;
			}
		}
	}
}
