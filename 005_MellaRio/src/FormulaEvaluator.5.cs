/*
 * Turns one parsed formula token into a value. The first byte of the node's token data picks the
 * layout, and the code reads indexes, rows and columns from fixed offsets. Sheets and names are
 * resolved through Context.Sheets(). Single cells are read by EvaluateReferenceFunction and areas
 * by EvaluateWithFlag; targets in another book (book index differs from method_52()) go to
 * RangeFormatter instead. Names that do not reduce to an area are re-parsed and passed back
 * through Evaluate. Literal tokens are decoded directly from their bytes.
 */
using System;
using System.Text;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Each group of three codes shares one byte layout. The result can be a value, a one-row
	/// object[][] for SUM over several sheets, a FormulaError constant, or null for any unlisted
	/// code.
	/// </summary>
	private object EvaluateToken(FormulaNode node, Cell cell)
	{
		int sheetIndex;
		byte[] tokenData = node.method_10();
		switch (tokenData[0])
		{
		case 58:
		case 90:
		case 122:
		{
			// Layout: bytes 1-2 index the method_45 reference list, bytes 3-4 the row, byte 5 the
			// column. An index past the list's end gives const_6 before any lookup.
			int refIndex = BitConverter.ToUInt16(node.method_10(), 1);
			if (refIndex >= Context.Sheets().method_45().Count)
			{
				return FormulaError.const_6;
			}
			SheetReference sheetRef = Context.Sheets().method_45().method_2(refIndex);
			ushort bookIndex = sheetRef.ushort_0;
			int firstSheet = sheetRef.ushort_1;
			int row = BitConverter.ToUInt16(node.method_10(), 3);
			int column = node.method_10()[5];
			// A reference into another book is formatted by RangeFormatter rather than read from a
			// local sheet.
			if (bookIndex != Context.Sheets().method_52())
			{
				return RangeFormatter.smethod_3(Context.Sheets(), bookIndex, firstSheet, row, column);
			}
			if (firstSheet != -1 && firstSheet < Context.Sheets().Count)
			{
				// Only when the span covers several sheets and the parent function is SUM is each
				// sheet read separately. For example, sheets 2..4 fill slots 0..2; every other
				// parent reads only firstSheet.
				if (sheetRef.ushort_1 != sheetRef.ushort_2 && node.method_6() != null && node.method_6().method_4() == "SUM")
				{
					object[][] values = new object[1][];
					values[0] = new object[sheetRef.ushort_2 - sheetRef.ushort_1 + 1];
					for (int i = sheetRef.ushort_1; i <= sheetRef.ushort_2; i++)
					{
						values[0][i - sheetRef.ushort_1] = EvaluateReferenceFunction(node, Context.Sheets().method_35(i), cell, row, column);
					}
					return values;
				}
				return EvaluateReferenceFunction(node, Context.Sheets().method_35(firstSheet), cell, row, column);
			}
			return FormulaError.const_6;
		}
		case 59:
		case 91:
		case 123:
		{
			ushort refIndex = BitConverter.ToUInt16(node.method_10(), 1);
			if (refIndex >= Context.Sheets().method_45().Count)
			{
				return FormulaError.const_6;
			}
			SheetReference sheetRef = Context.Sheets().method_45().method_2(refIndex);
			ushort bookIndex = sheetRef.ushort_0;
			int firstSheet = sheetRef.ushort_1;
			// Area layout: first and last rows at bytes 3 and 5, first and last columns as single
			// bytes at 7 and 9.
			int firstRow = BitConverter.ToUInt16(node.method_10(), 3);
			int lastRow = BitConverter.ToUInt16(node.method_10(), 5);
			int firstColumn = node.method_10()[7];
			int lastColumn = node.method_10()[9];
			if (bookIndex != Context.Sheets().method_52())
			{
				return RangeFormatter.smethod_2(node, bookIndex, Context.Sheets(), firstSheet, firstRow, firstColumn, lastRow, lastColumn, evaluationCache, null);
			}
			if (firstSheet >= 0 && firstSheet < Context.Sheets().Count)
			{
				if (sheetRef.ushort_1 != sheetRef.ushort_2 && node.method_6() != null && node.method_6().method_4() == "SUM")
				{
					object[][] values = new object[1][];
					values[0] = new object[sheetRef.ushort_2 - sheetRef.ushort_1 + 1];
					for (int i = sheetRef.ushort_1; i <= sheetRef.ushort_2; i++)
					{
						values[0][i - sheetRef.ushort_1] = EvaluateWithFlag(node, Context.Sheets().method_35(i), cell, firstRow, lastRow, firstColumn, lastColumn, false);
					}
					return values;
				}
				return EvaluateWithFlag(node, Context.Sheets().method_35(firstSheet), cell, firstRow, lastRow, firstColumn, lastColumn, false);
			}
			return FormulaError.const_6;
		}
		case 57:
		case 89:
		case 105:
		{
			// The name index at byte 3 is one-based, so it is reduced by one before every name
			// lookup.
			int refIndex = BitConverter.ToUInt16(node.method_10(), 1);
			ushort nameIndex = BitConverter.ToUInt16(node.method_10(), 3);
			int bookIndex = Context.Sheets().method_45().method_15(refIndex);
			sheetIndex = Context.Sheets().method_45().method_16(refIndex);
			if (bookIndex != Context.Sheets().method_52())
			{
				return RangeFormatter.smethod_1(node, Context.Sheets(), bookIndex, sheetIndex, nameIndex - 1, false, evaluationCache);
			}
			if (sheetIndex == -1)
			{
				return FormulaError.const_6;
			}
			CellFormula2 formula = Context.Sheets().method_13().method_9(nameIndex - 1);
			int firstRow = 0;
			int lastRow = 0;
			int firstColumn = 0;
			int lastColumn = 0;
			// When method_60 returns an area, its slots are [reference index, first row, first
			// column, last row, last column]. Note that the order differs from the
			// lastRow/firstColumn argument order used below.
			int[] area = formula.method_60(0, 0, false);
			if (area != null)
			{
				refIndex = area[0];
				firstRow = area[1];
				firstColumn = area[2];
				lastRow = area[3];
				lastColumn = area[4];
				sheetIndex = Context.Sheets().method_45().method_16(refIndex);
				// A one-cell area is read as a single cell rather than as an area.
				if (firstRow == lastRow && firstColumn == lastColumn)
				{
					return EvaluateReferenceFunction(node, Context.Sheets().method_35(sheetIndex), cell, firstRow, firstColumn);
				}
				return EvaluateWithFlag(node, Context.Sheets().method_35(sheetIndex), cell, firstRow, lastRow, firstColumn, lastColumn, false);
			}
			// Without an area, a name whose text is neither empty nor just "=" is re-parsed and
			// evaluated against the current cell.
			if (formula.method_24() != null && !(formula.method_24() == "") && !(formula.method_24() == "="))
			{
				try
				{
					FormulaNode parsed = Context.Sheets().method_92().method_9(formula, cell);
					object result = Evaluate(parsed, cell);
					return result;
				}
				catch (Exception ex)
				{
					// Under ISERROR a failure becomes the const_2 error value so the test can see
					// it. Under any other parent the exception propagates.
					if (node.method_6() != null && node.method_6().method_4() == "ISERROR")
					{
						return FormulaError.const_2;
					}
					throw ex;
				}
			}
			return FormulaError.const_2;
		}
		case 35:
		case 67:
		case 99:
		{
			// With no names defined there is nothing to resolve, so the token yields null.
			if (Context.Sheets().method_13().Count == 0)
			{
				return null;
			}
			ushort nameIndex = BitConverter.ToUInt16(node.method_10(), 1);
			CellFormula2 formula = Context.Sheets().method_13().method_9(nameIndex - 1);
			int refIndex = 0;
			int firstRow = 0;
			int firstColumn = 0;
			int lastRow = 0;
			int lastColumn = 0;
			int[] area = null;
			// The name's area is resolved relative to the calling cell's row and column when there
			// is one, otherwise relative to (0,0).
			area = ((cell == null) ? formula.method_60(0, 0, false) : formula.method_60(cell.GetRow(), cell.GetColumn(), false));
			if (area != null)
			{
				refIndex = area[0];
				firstRow = area[1];
				firstColumn = area[2];
				lastRow = area[3];
				lastColumn = area[4];
				int bookIndex = Context.Sheets().method_45().method_15(refIndex);
				int targetSheet = Context.Sheets().method_45().method_16(refIndex);
				// The resolved sheet index must lie in 0..65534; anything else gives const_6.
				if (targetSheet >= 0 && targetSheet < 65535)
				{
					if (bookIndex == Context.Sheets().method_52())
					{
						if (firstRow == lastRow && firstColumn == lastColumn)
						{
							return EvaluateReferenceFunction(node, Context.Sheets().method_35(targetSheet), cell, firstRow, firstColumn);
						}
						// Only code 67 with a caller that is not a shared-formula master gets this
						// reduction. A one-row area picks the caller's column, so row 5, columns
						// 2..6, with a caller in column 4 reads (5,4). A one-column area picks the
						// caller's row. A caller outside the span falls through to the whole area.
						if (cell != null && !cell.IsSharedFormulaMaster() && node.method_10()[0] == 67)
						{
							if (firstRow == lastRow)
							{
								if (cell.GetColumn() <= lastColumn && cell.GetColumn() >= firstColumn)
								{
									return EvaluateReferenceFunction(node, Context.Sheets().method_35(targetSheet), cell, firstRow, cell.GetColumn());
								}
							}
							else if (firstColumn == lastColumn && cell.GetRow() <= lastRow && cell.GetRow() >= firstRow)
							{
								return EvaluateReferenceFunction(node, Context.Sheets().method_35(targetSheet), cell, (ushort)cell.GetRow(), firstColumn);
							}
						}
						return EvaluateWithFlag(node, Context.Sheets().method_35(targetSheet), cell, firstRow, lastRow, firstColumn, lastColumn, false);
					}
					// A reference into another book uses smethod_3 for one cell and smethod_2 for
					// an area.
					if (firstRow == lastRow && firstColumn == lastColumn)
					{
						return RangeFormatter.smethod_3(Context.Sheets(), bookIndex, targetSheet, firstRow, firstColumn);
					}
					return RangeFormatter.smethod_2(node, bookIndex, Context.Sheets(), targetSheet, firstRow, firstColumn, lastRow, lastColumn, evaluationCache, null);
				}
				return FormulaError.const_6;
			}
			if (formula.method_24() != null && !(formula.method_24() == "") && !(formula.method_24() == "="))
			{
				try
				{
					FormulaNode parsed = Context.Sheets().method_92().method_9(formula, cell);
					// The re-parsed name is evaluated with a null cell here, unlike the named-area
					// case above.
					object value = Evaluate(parsed, null);
					if (value is ViewState2)
					{
						// The range stores its sheet in Y, rows in int_0/int_1 and columns in
						// int_2/int_3.
						ViewState2 range = (ViewState2)value;
						sheetIndex = range.Y;
						firstRow = range.struct80_0.int_0;
						firstColumn = range.struct80_0.int_2;
						lastRow = range.struct80_0.int_1;
						lastColumn = range.struct80_0.int_3;
						if (firstRow == lastRow && firstColumn == lastColumn)
						{
							return EvaluateReferenceFunction(node, Context.Sheets().method_35(sheetIndex), cell, firstRow, firstColumn);
						}
						if (node.method_10()[0] == 67 && cell != null && !cell.IsSharedFormulaMaster())
						{
							if (firstRow == lastRow)
							{
								// A caller outside the row's column span gets the whole area
								// instead of one cell.
								if (cell.GetColumn() > lastColumn || cell.GetColumn() < firstColumn)
								{
									return EvaluateWithFlag(node, Context.Sheets().method_35(sheetIndex), cell, firstRow, lastRow, firstColumn, lastColumn, false);
								}
								return EvaluateReferenceFunction(node, Context.Sheets().method_35(sheetIndex), cell, firstRow, cell.GetColumn());
							}
							if (firstColumn == lastColumn && cell.GetRow() <= lastRow && cell.GetRow() >= firstRow)
							{
								return EvaluateReferenceFunction(node, Context.Sheets().method_35(sheetIndex), cell, cell.GetRow(), firstColumn);
							}
						}
						return EvaluateWithFlag(node, Context.Sheets().method_35(sheetIndex), cell, firstRow, lastRow, firstColumn, lastColumn, false);
					}
					// A result that is not a range is returned unchanged.
					return value;
				}
				catch (Exception ex2)
				{
					if (node.method_6() != null && node.method_6().method_4() == "ISERROR")
					{
						return FormulaError.const_2;
					}
					throw ex2;
				}
			}
			// Reached only when the name has no area and no usable text; refIndex is still 0 here.
			return EvaluateNamedReference(formula, node, cell, refIndex);
		}
		case 36:
		case 68:
		case 100:
		{
			// Row at bytes 1-2 and column at byte 3, read on the caller's own sheet, so cell must
			// not be null.
			ushort row = BitConverter.ToUInt16(node.method_10(), 1);
			int column = node.method_10()[3];
			if (node.method_6() != null)
			{
				switch (node.method_6().method_4())
				{
				// Under OFFSET or ":" the parent needs the reference itself, so a one-cell
				// ViewState2 range is returned instead of the cell's value.
				case "OFFSET":
				case ":":
				{
					ViewState2 range = default(ViewState2);
					range.struct80_0.int_0 = row;
					range.struct80_0.int_1 = row;
					range.struct80_0.int_2 = column;
					range.struct80_0.int_3 = column;
					range.Y = cell.GetWorksheet().method_8().method_56();
					return range;
				}
				case "ROWS":
				// A single cell always spans one row and one column.
				case "COLUMNS":
					return 1.0;
				}
			}
			return EvaluateReferenceFunction(node, cell.GetWorksheet().method_8(), cell, row, column);
		}
		case 37:
		case 69:
		case 101:
		{
			ushort firstRow = BitConverter.ToUInt16(node.method_10(), 1);
			ushort lastRow = BitConverter.ToUInt16(node.method_10(), 3);
			int firstColumn = node.method_10()[5];
			int lastColumn = node.method_10()[7];
			// The flag passed to EvaluateWithFlag is true only for code 101.
			return EvaluateWithFlag(node, cell.GetWorksheet().method_8(), cell, firstRow, lastRow, firstColumn, lastColumn, node.method_10()[0] == 101);
		}
		case 24:
			// Code 24 is split further by its second byte.
			if (tokenData[1] == 25)
			{
				int offset = 0;
				byte[] data = node.method_10();
				int baseRow = 0;
				int baseColumn = 0;
				if (cell != null)
				{
					baseRow = cell.GetRow();
					baseColumn = cell.GetColumn();
				}
				// ArrayLookup resolves the reference relative to the caller's position; a null
				// result means it could not be resolved. The area has one column, area[2], used as
				// both first and last column.
				int[] area = ArrayLookup.smethod_2(Context.Sheets(), data, offset, baseRow, baseColumn);
				if (area == null)
				{
					return FormulaError.const_6;
				}
				int refIndex = area[0];
				int firstRow = area[1];
				int column = area[2];
				int lastRow = area[3];
				sheetIndex = Context.Sheets().method_45().method_16(refIndex);
				// With bit 0x8 of byte 5 set, the area is read with the flag on.
				if ((data[offset + 5] & 8) != 0)
				{
					return EvaluateWithFlag(node, Context.Sheets().method_35(sheetIndex), cell, (ushort)firstRow, (ushort)lastRow, (byte)column, (byte)column, true);
				}
				if (ValueConverter.smethod_10(node))
				{
					// When smethod_10 holds, only the caller's row in that column is read, which
					// needs a non-null cell.
					return EvaluateReferenceFunction(node, Context.Sheets().method_35(sheetIndex), cell, (ushort)cell.GetRow(), column);
				}
				return EvaluateWithFlag(node, Context.Sheets().method_35(sheetIndex), cell, (ushort)firstRow, (ushort)lastRow, (byte)column, (byte)column, false);
			}
			if (tokenData[1] == 29)
			{
				// A four-byte key at byte 2 is looked up through the NameResolver; without a
				// method_6 object the token falls through to const_6.
				int key = BitConverter.ToInt32(node.method_10(), 2);
				if (Context.Sheets().method_6() != null)
				{
					return ((NameResolver)Context.Sheets().method_6()).method_150(key);
				}
			}
			else if (tokenData[1] == 7)
			{
				byte[] data = node.method_10();
				// Byte 2-3 row plus one, column at byte 4. The area runs down from that row to the
				// row given by method_140() within one column.
				int row = BitConverter.ToUInt16(data, 2) + 1;
				int column = data[4] & 0xFF;
				return EvaluateWithFlag(node, cell.GetWorksheet().method_8(), cell, row, cell.GetWorksheet().method_140(), column, column, false);
			}
			return FormulaError.const_6;
		case 28:
			// Byte 1 holds an error code that ErrorCodeConverter maps to a value.
			return ErrorCodeConverter.smethod_6(node.method_10()[1]);
		case 29:
			// Any nonzero byte 1 means true.
			if (node.method_10()[1] != 0)
			{
				return true;
			}
			return false;
		case 30:
			// An unsigned 16-bit integer from byte 1, returned as a double. Under COUNT it counts
			// as 1.0 whatever its value.
			if (node.method_6() == null)
			{
				return (double)BitConverter.ToUInt16(node.method_10(), 1);
			}
			if (node.method_6().method_4() == "COUNT")
			{
				return 1.0;
			}
			return (double)BitConverter.ToUInt16(node.method_10(), 1);
		case 31:
			// An eight-byte double from byte 1, with the same COUNT rule as the integer case.
			if (node.method_6() == null)
			{
				return BitConverter.ToDouble(node.method_10(), 1);
			}
			if (node.method_6().method_4() == "COUNT")
			{
				return 1.0;
			}
			return BitConverter.ToDouble(node.method_10(), 1);
		case 32:
		case 64:
		case 96:
			// The node's first stored item is returned, or null when there is none.
			if (node.method_8() != null && node.method_8().Count != 0)
			{
				return node.method_8()[0];
			}
			return null;
		case 23:
		{
			// When bit 0 of byte 2 is clear, BlobReader decodes the bytes after offset 3. When it
			// is set, they are read as UTF-16 little-endian.
			if ((node.method_10()[2] & 1) == 0)
			{
				return BlobReader.smethod_3(node.method_10(), 3, node.method_10().Length - 3);
			}
			return Encoding.Unicode.GetString(node.method_10(), 3, node.method_10().Length - 3);
		}
		default:
			return null;
		case 42:
		case 43:
		case 60:
		case 61:
		case 74:
		case 75:
		case 92:
		case 93:
		case 106:
		case 107:
		case 124:
		case 125:
			// Every code in this group evaluates to const_6.
			return FormulaError.const_6;
		case 44:
		case 76:
		case 108:
		{
			// Row and column are decoded against the caller's position using the flag byte at 4,
			// so cell must not be null.
			int row = ReferenceFormatter.DecodeIndex(node.method_10(), 1, cell.GetRow(), node.method_10()[4]);
			int column = ReferenceFormatter.DecodeByteIndex(node.method_10(), 3, cell.GetColumn(), node.method_10()[4]);
			return EvaluateReferenceFunction(node, cell.GetWorksheet().method_8(), cell, row, column);
		}
		case 45:
		case 77:
		case 109:
		{
			// The first corner uses the flag byte at 6 and the second corner the one at 8, each
			// applied to the caller's row and column.
			int firstRow = ReferenceFormatter.DecodeIndex(node.method_10(), 1, cell.GetRow(), node.method_10()[6]);
			int lastRow = ReferenceFormatter.DecodeIndex(node.method_10(), 3, cell.GetRow(), node.method_10()[8]);
			int firstColumn = ReferenceFormatter.DecodeByteIndex(node.method_10(), 5, cell.GetColumn(), node.method_10()[6]);
			int lastColumn = ReferenceFormatter.DecodeByteIndex(node.method_10(), 7, cell.GetColumn(), node.method_10()[8]);
			return EvaluateWithFlag(node, cell.GetWorksheet().method_8(), cell, firstRow, lastRow, firstColumn, lastColumn, false);
		}
		}
	}
}
