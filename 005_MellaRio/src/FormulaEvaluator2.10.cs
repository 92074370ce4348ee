/*
 * Turns one formula token (a BIFF-style Ptg, picked by its first byte) into a value: a string,
 * number, boolean, error, array, single cell value or filled range. Reference tokens are resolved
 * to a sheet and cell bounds, then passed to ReadCellValue for a single cell or FillRangeValues
 * for a rectangle. Names, defined names and references into other workbooks, picked when the book
 * index differs from workbook.tdb(), go through name formulas or RangeEvaluator. The optional
 * formula cell supplies the position for relative references and for picking one cell out of a
 * range.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator2
{
	#region Core_Compute
	/// <summary>
	/// Many branches use cell without a null check (cell.Sheet(), cell.uac()), so those token kinds
	/// need a formula cell; only the string, boolean, number, error, array and name paths handle a
	/// null cell.
	/// </summary>
	private object ReadCellValue(FormulaNode node, CellValue8 cell)
	{
		byte[] data = node.rav();
		var workbook = Context.afnx();

		switch (data[0])
		{
			#region PtgStr (0x17)
			// Text starts at offset 3; bit 0 of the option byte at offset 2 selects two-byte
			// Unicode, otherwise TextDecoder reads the single-byte form.
			case 0x17:
				if ((data[2] & 1) != 0)
					return Encoding.Unicode.GetString(data, 3, data.Length - 3);
				return TextDecoder.alfu(data, 3, data.Length - 3);
			#endregion

			#region Extended tokens (0x18)
			case 0x18:
				// The area from ArrayConstantReader holds sheet ref, first row, column and last
				// row in that order; a null result becomes a #REF error.
				if (data[1] == 0x19)
				{
					int row = 0;
					int column = 0;
					if (cell != null)
					{
						row = cell.uac();
						column = cell.Column();
					}
					int[] array = ArrayConstantReader.baqa(workbook, data, 0, row, column);
					if (array == null)
						return ErrorValue.Ref;

					int sheetIndex = workbook.tcx().meh(array[0]);
					int firstRow = array[1];
					int arrayColumn = array[2];
					int lastRow = array[3];

					// Bit 3 of byte 5 makes FillRangeValues run with its last flag true; otherwise
					// the one-column range is filled unless ValueConverter.amiz accepts the node,
					// in which case only the cell in the formula cell's row is read.
					if ((data[5] & 8) != 0)
						return FillRangeValues(node, workbook.tco(sheetIndex), cell, (ushort)firstRow, (ushort)lastRow, (byte)arrayColumn, (byte)arrayColumn, true);
					if (!ValueConverter.amiz(node))
						return FillRangeValues(node, workbook.tco(sheetIndex), cell, (ushort)firstRow, (ushort)lastRow, (byte)arrayColumn, (byte)arrayColumn, false);
					return ReadCellValue(node, workbook.tco(sheetIndex), cell, (ushort)cell.uac(), arrayColumn);
				}
				if (data[1] == 0x1D)
				{
					// A 32-bit id at offset 2 is handed to the workbook's SheetExporter; without
					// one the result is #REF.
					int id = BitConverter.ToInt32(data, 2);
					if (workbook.tbr() == null)
						return ErrorValue.Ref;
					return ((SheetExporter)workbook.tbr()).BuildResult(id);
				}
				if (data[1] == 0x07)
				{
					// The stored row is zero-based here, so one is added. The range runs from that
					// row down to the row value agqr() gives, in a single column.
					int firstRow = BitConverter.ToUInt16(data, 2) + 1;
					int column = data[4] & 0xFF;
					return FillRangeValues(node, cell.Sheet().agpp(), cell, firstRow, cell.Sheet().agqr(), column, column, false);
				}
				return ErrorValue.Ref;
			#endregion

			#region PtgErr (0x1C)
			case 0x1C:
				// The error code byte is mapped to an error value by RecordCodeLookup.
				return RecordCodeLookup.ByteToRecordKind(data[1]);
			#endregion

			#region PtgBool (0x1D)
			case 0x1D:
				if (data[1] != 0)
					return true;
				return false;
			#endregion

			#region PtgInt (0x1E)
			case 0x1E:
				// The literal is an unsigned 16-bit integer returned as a double, except when
				// node.ras().rau() equals the fixed name from RecordTableEnumerator.b, which
				// yields 1.
				if (node.ras() != null && node.ras().rau() == RecordTableEnumerator.b("", 7))
					return 1d;
				return (double)BitConverter.ToUInt16(data, 1);
			#endregion

			#region PtgNum (0x1F)
			case 0x1F:
				// Same rule as the integer token, but for an eight-byte double at offset 1.
				if (node.ras() != null && node.ras().rau() == RecordTableEnumerator.b("", 7))
					return 1d;
				return BitConverter.ToDouble(data, 1);
			#endregion

			#region PtgArray
			case 0x20:
			case 0x40:
			case 0x60:
				// Array tokens take their value from the first entry of node.rat(); a null or
				// empty list gives null.
				if (node.rat() == null || node.rat().Count == 0)
					return null;
				return node.rat()[0];
			#endregion

			#region PtgName
			case 0x23:
			case 0x43:
			case 0x63:
			{
				// The stored name index is one-based, so index 1 reads entry 0 of workbook.tbx().
				// An empty name table gives null.
				if (workbook.tbx().Count == 0)
					return null;

				ushort nameIndex = BitConverter.ToUInt16(data, 1);
				Formula3 name = workbook.tbx().qpo(nameIndex - 1);
				int[] area;
				if (cell == null)
					area = name.aaea(0, 0, false);
				else
					area = name.aaea(cell.uac(), cell.Column(), false);

				// A null area means the name is not a plain rectangle. A name with no text goes to
				// ResolveToken; otherwise its formula is evaluated, and if that yields a
				// RangeReference the reference is read like a stored area.
				if (area == null)
				{
					string text = name.aaes();
					if (text == null || text == "" || text == RecordTableEnumerator.b("", 7))
						return ResolveToken(name, node, cell, 0);

					try
					{
						object value = aaqy(workbook.tds().mcq(name, cell), null);
						if (!(value is RangeReference))
							return value;

						RangeReference reference = (RangeReference)value;
						int refSheet = reference.bbff;
						int refFirstRow = reference.bbfh.aedv;
						int refFirstColumn = reference.bbfh.aedx;
						int refLastRow = reference.bbfh.aedw;
						int refLastColumn = reference.bbfh.aedy;

						if (refFirstRow == refLastRow && refFirstColumn == refLastColumn)
							return ReadCellValue(node, workbook.tco(refSheet), cell, refFirstRow, refFirstColumn);

						// For the value-class name token (0x43) and a cell without a span, a
						// one-column range gives the cell in the formula cell's row and a one-row
						// range the cell in its column. Example: range rows 5 to 9 in column 2,
						// formula cell in row 7, reads row 7, column 2. Outside the range it falls
						// through to a full fill.
						if (data[0] == 0x43 && cell != null && !cell.HasSpan())
						{
							if (refFirstRow != refLastRow)
							{
								if (refFirstColumn == refLastColumn && cell.uac() <= refLastRow && cell.uac() >= refFirstRow)
									return ReadCellValue(node, workbook.tco(refSheet), cell, cell.uac(), refFirstColumn);
							}
							else if (cell.Column() <= refLastColumn && cell.Column() >= refFirstColumn)
								return ReadCellValue(node, workbook.tco(refSheet), cell, refFirstRow, cell.Column());
						}
						return FillRangeValues(node, workbook.tco(refSheet), cell, refFirstRow, refLastRow, refFirstColumn, refLastColumn, false);
					}
					catch (Exception)
					{
						// Evaluation failures become #NAME only when node.ras().rau() equals the
						// fixed name; any other failure is rethrown.
						if (node.ras() != null && node.ras().rau() == RecordTableEnumerator.b("", 7))
							return ErrorValue.Name;
						throw;
					}
				}

				int sheetRef = area[0];
				int firstRow = area[1];
				int firstColumn = area[2];
				int lastRow = area[3];
				int lastColumn = area[4];
				int bookIndex = workbook.tcx().mef(sheetRef);
				int sheetIndex = workbook.tcx().meh(sheetRef);

				// Sheet indexes outside 0 to 65534 give #REF before any sheet is looked up.
				if (sheetIndex < 0 || sheetIndex >= 65535)
					return ErrorValue.Ref;

				// A reference into another workbook is read through RangeEvaluator: one cell by
				// ExtractBlock, a rectangle by EvaluateArea with cacheTable.
				if (bookIndex != workbook.tdb())
				{
					if (firstRow == lastRow && firstColumn == lastColumn)
						return RangeEvaluator.ExtractBlock(workbook, bookIndex, sheetIndex, firstRow, firstColumn);
					return RangeEvaluator.EvaluateArea(node, bookIndex, workbook, sheetIndex, firstRow, firstColumn, lastRow, lastColumn, cacheTable, (string)null);
				}

				if (firstRow == lastRow && firstColumn == lastColumn)
					return ReadCellValue(node, workbook.tco(sheetIndex), cell, firstRow, firstColumn);

				if (cell != null && !cell.HasSpan() && data[0] == 0x43)
				{
					if (firstRow != lastRow)
					{
						if (firstColumn == lastColumn && cell.uac() <= lastRow && cell.uac() >= firstRow)
							return ReadCellValue(node, workbook.tco(sheetIndex), cell, (ushort)cell.uac(), firstColumn);
					}
					else if (cell.Column() <= lastColumn && cell.Column() >= firstColumn)
						return ReadCellValue(node, workbook.tco(sheetIndex), cell, firstRow, cell.Column());
				}
				return FillRangeValues(node, workbook.tco(sheetIndex), cell, firstRow, lastRow, firstColumn, lastColumn, false);
			}
			#endregion

			#region PtgRef
			case 0x24:
			case 0x44:
			case 0x64:
			{
				// Row is 16 bits at offset 1 and column one byte at offset 3, both taken as they
				// stand, with no relative adjustment.
				int row = BitConverter.ToUInt16(data, 1);
				int column = data[3];
				string function = node.ras() == null ? null : node.ras().rau();
				if (function != null)
				{
					// For the first pair of matching names a RangeReference to this one cell on
					// the formula cell's sheet is returned instead of the cell's value; the second
					// pair returns 1.
					if (function == RecordTableEnumerator.b("", 7) || function == RecordTableEnumerator.b("", 7))
					{
						RangeReference reference = default(RangeReference);
						reference.bbfh.aedv = row;
						reference.bbfh.aedw = row;
						reference.bbfh.aedx = column;
						reference.bbfh.aedy = column;
						reference.bbff = cell.Sheet().agpp().lov();
						return reference;
					}
					if (function == RecordTableEnumerator.b("", 7) || function == RecordTableEnumerator.b("", 7))
						return 1d;
				}
				return ReadCellValue(node, cell.Sheet().agpp(), cell, row, column);
			}
			#endregion

			#region PtgArea
			case 0x25:
			case 0x45:
			case 0x65:
			{
				int firstRow = BitConverter.ToUInt16(data, 1);
				int lastRow = BitConverter.ToUInt16(data, 3);
				int firstColumn = data[5];
				int lastColumn = data[7];
				// Only the array-class area token (0x65) passes true as the last FillRangeValues
				// argument.
				return FillRangeValues(node, cell.Sheet().agpp(), cell, firstRow, lastRow, firstColumn, lastColumn, data[0] == 0x65);
			}
			#endregion

			#region PtgRefErr, PtgAreaErr, PtgRefErr3d, PtgAreaErr3d
			// Every class of the deleted-reference and deleted-area tokens, plain and 3-D,
			// evaluates to #REF.
			case 0x2A:
			case 0x2B:
			case 0x3C:
			case 0x3D:
			case 0x4A:
			case 0x4B:
			case 0x5C:
			case 0x5D:
			case 0x6A:
			case 0x6B:
			case 0x7C:
			case 0x7D:
				return ErrorValue.Ref;
			#endregion

			#region PtgRefN
			case 0x2C:
			case 0x4C:
			case 0x6C:
			{
				// Relative rows and columns are offset from the formula cell's position by
				// ReferenceFormatter, using the flag byte at offset 4.
				int row = ReferenceFormatter.axto(data, 1, cell.uac(), data[4]);
				int column = ReferenceFormatter.axtn(data, 3, cell.Column(), data[4]);
				return ReadCellValue(node, cell.Sheet().agpp(), cell, row, column);
			}
			#endregion

			#region PtgAreaN
			case 0x2D:
			case 0x4D:
			case 0x6D:
			{
				// Each corner uses its own flag byte: offset 6 for the first row and column,
				// offset 8 for the last.
				int firstRow = ReferenceFormatter.axto(data, 1, cell.uac(), data[6]);
				int lastRow = ReferenceFormatter.axto(data, 3, cell.uac(), data[8]);
				int firstColumn = ReferenceFormatter.axtn(data, 5, cell.Column(), data[6]);
				int lastColumn = ReferenceFormatter.axtn(data, 7, cell.Column(), data[8]);
				return FillRangeValues(node, cell.Sheet().agpp(), cell, firstRow, lastRow, firstColumn, lastColumn, false);
			}
			#endregion

			#region PtgNameX
			case 0x39:
			case 0x59:
			case 0x69:
			{
				// Sheet ref is at offset 1 and the one-based name index at offset 3; names in
				// other workbooks go to RangeEvaluator.EvaluateRange with the zero-based index.
				int sheetRef = BitConverter.ToUInt16(data, 1);
				ushort nameIndex = BitConverter.ToUInt16(data, 3);
				int bookIndex = workbook.tcx().mef(sheetRef);
				int sheetIndex = workbook.tcx().meh(sheetRef);

				if (bookIndex != workbook.tdb())
					return RangeEvaluator.EvaluateRange(node, workbook, bookIndex, sheetIndex, nameIndex - 1, false, cacheTable);

				if (sheetIndex == -1)
					return ErrorValue.Ref;

				Formula3 name = workbook.tbx().qpo(nameIndex - 1);
				// The area is taken without the formula cell's position, and unlike the local name
				// token, a name with no text gives #NAME rather than going to ResolveToken.
				int[] area = name.aaea(0, 0, false);
				if (area == null)
				{
					string text = name.aaes();
					if (text == null || text == "" || text == RecordTableEnumerator.b("", 7))
						return ErrorValue.Name;

					object result;
					try
					{
						result = aaqy(workbook.tds().mcq(name, cell), cell);
					}
					catch (Exception)
					{
						if (node.ras() != null && node.ras().rau() == RecordTableEnumerator.b("", 7))
							result = ErrorValue.Name;
						else
							throw;
					}
					return result;
				}

				int areaSheet = workbook.tcx().meh(area[0]);
				int firstRow = area[1];
				int firstColumn = area[2];
				int lastRow = area[3];
				int lastColumn = area[4];

				if (firstRow == lastRow && firstColumn == lastColumn)
					return ReadCellValue(node, workbook.tco(areaSheet), cell, firstRow, firstColumn);
				return FillRangeValues(node, workbook.tco(areaSheet), cell, firstRow, lastRow, firstColumn, lastColumn, false);
			}
			#endregion

			#region PtgRef3d
			case 0x3A:
			case 0x5A:
			case 0x7A:
			{
				int sheetRef = BitConverter.ToUInt16(data, 1);
				// The sheet ref indexes workbook.tcx(), so a value at or beyond its Count gives
				// #REF. The entry's kcr is the book and kcs to kct the sheet span.
				if (sheetRef >= workbook.tcx().Count)
					return ErrorValue.Ref;

				CellAddress sheets = workbook.tcx().meg(sheetRef);
				int bookIndex = sheets.kcr;
				int sheetIndex = sheets.kcs;
				int row = BitConverter.ToUInt16(data, 3);
				int column = data[5];

				if (bookIndex != workbook.tdb())
					return RangeEvaluator.ExtractBlock(workbook, bookIndex, sheetIndex, row, column);

				if (sheetIndex == -1 || sheetIndex >= workbook.Count)
					return ErrorValue.Ref;

				// For a span of sheets and a matching function name, the result is a one-row
				// jagged array with one value per sheet. Example: kcs 2, kct 4 gives three slots,
				// sheet 2 stored in slot 0.
				if (sheets.kcs != sheets.kct && node.ras() != null && node.ras().rau() == RecordTableEnumerator.b("", 7))
				{
					object[][] values = new object[1][];
					values[0] = new object[sheets.kct - sheets.kcs + 1];
					for (int index = sheets.kcs; index <= sheets.kct; index++)
						values[0][index - sheets.kcs] = ReadCellValue(node, workbook.tco(index), cell, row, column);
					return values;
				}
				return ReadCellValue(node, workbook.tco(sheetIndex), cell, row, column);
			}
			#endregion

			#region PtgArea3d
			case 0x3B:
			case 0x5B:
			case 0x7B:
			{
				int sheetRef = BitConverter.ToUInt16(data, 1);
				if (sheetRef >= workbook.tcx().Count)
					return ErrorValue.Ref;

				CellAddress sheets = workbook.tcx().meg(sheetRef);
				int bookIndex = sheets.kcr;
				int sheetIndex = sheets.kcs;
				int firstRow = BitConverter.ToUInt16(data, 3);
				int lastRow = BitConverter.ToUInt16(data, 5);
				int firstColumn = data[7];
				int lastColumn = data[9];

				if (bookIndex != workbook.tdb())
					return RangeEvaluator.EvaluateArea(node, bookIndex, workbook, sheetIndex, firstRow, firstColumn, lastRow, lastColumn, cacheTable, (string)null);

				if (sheetIndex < 0 || sheetIndex >= workbook.Count)
					return ErrorValue.Ref;

				// Same sheet-span rule as the 3-D reference, but each slot holds the filled range
				// for that sheet.
				if (sheets.kcs != sheets.kct && node.ras() != null && node.ras().rau() == RecordTableEnumerator.b("", 7))
				{
					object[][] values = new object[1][];
					values[0] = new object[sheets.kct - sheets.kcs + 1];
					for (int index = sheets.kcs; index <= sheets.kct; index++)
						values[0][index - sheets.kcs] = FillRangeValues(node, workbook.tco(index), cell, firstRow, lastRow, firstColumn, lastColumn, false);
					return values;
				}
				return FillRangeValues(node, workbook.tco(sheetIndex), cell, firstRow, lastRow, firstColumn, lastColumn, false);
			}
			#endregion

			// Token bytes not handled above evaluate to null.
			default:
				return null;
		}
	}
	#endregion
}
