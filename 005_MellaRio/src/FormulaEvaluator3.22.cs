/*
 * Resolves a reference that arrives as text into a value. The operand is evaluated and, in R1C1
 * mode, converted to A1 notation. It is then tried in turn as a sheet-qualified address, range or
 * name, as a plain cell address, as a range on the calling cell's sheet, and finally as a workbook
 * named range. At each stage the enclosing function node's name decides whether to return a
 * RangeReference, a computed number or the referenced cell values. A second method evaluates one
 * operand and converts it with the application's options.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections.Generic;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Only the first child of node is read, and node.Parent is what selects the result shape, so
	/// the same text can yield different kinds of results under different parents.
	/// </summary>
	private object EvaluateIndirect(RecordNode node, Cell4 cell, bool isA1Style)
	{
		// Set only when a cell exists and reports the style flag; it later makes the named-range
		// path skip the parent-function checks and is passed to ReadRangeRows.
		bool flag = cell != null && cell.HasStyleFlag();
		RecordNode argument = (RecordNode)node.Children[0];
		object obj = EvaluateOperand(argument, cell);
		// Errors from the argument pass through unchanged so the original error kind survives.
		if (obj is ErrorValue)
		{
			return obj;
		}
		// Any non-string operand, such as a number, yields ErrorValue.Reference.
		if (!(obj is string))
		{
			return ErrorValue.Reference;
		}
		string text = ((string)obj).Trim();
		if (!isA1Style)
		{
			// Text with neither an uppercase R nor an uppercase C cannot be R1C1 notation; the
			// conversion uses the calling cell's row and column for relative parts.
			if (text.IndexOf('R') == -1 && text.IndexOf('C') == -1)
			{
				return ErrorValue.Reference;
			}
			text = TokenSplitter.ConvertR1C1ToA1(text, cell.GetRow(), cell.GetColumn());
		}
		if (text.IndexOf(RecordTableEnumerator.b("", 7)) != -1)
		{
			// Splitting on '!' must give exactly two non-empty-sheet parts: "!A1" fails the first
			// check, and text with two '!' fails the second.
			string[] parts = text.Split('!');
			if (parts[0] == null || parts[0] == "")
			{
				return ErrorValue.Reference;
			}
			if (parts.Length != 2)
			{
				return ErrorValue.Reference;
			}
			string sheetName = parts[0];
			// A quoted sheet name loses its first and last characters, so "'My Sheet'" becomes "My
			// Sheet".
			if (sheetName[0] == '\'')
			{
				sheetName = sheetName.Substring(1, sheetName.Length - 2);
			}
			int sheetIndex = aarm.GetWorkbook().GetSheetIndex(sheetName);
			if (sheetIndex == -1)
			{
				return ErrorValue.Reference;
			}
			Worksheet2 sheet = aarm.GetWorkbook().GetSheet(sheetIndex);
			// Uppercasing lets lowercase addresses parse and match names.
			parts[1] = parts[1].ToUpper();
			if (parts[1].IndexOf(RecordTableEnumerator.b("", 7)) != -1)
			{
				string[] corners = parts[1].Split(':');
				bool firstRowAbsolute = false;
				bool firstColumnAbsolute = false;
				bool firstMissingColumn = false;
				bool firstMissingRow = false;
				bool lastRowAbsolute = false;
				bool lastColumnAbsolute = false;
				bool lastMissingColumn = false;
				bool lastMissingRow = false;
				int firstRow;
				int firstColumn;
				int lastRow;
				int lastColumn;
				// Both corners must parse, and the missing-row and missing-column flags must
				// agree: a corner with both parts cannot pair with one lacking its row.
				bool firstParsed = CellAddressParser.TryParseCellAddress(corners[0], out firstRow, out firstColumn, true, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstMissingColumn, ref firstMissingRow);
				bool lastParsed = CellAddressParser.TryParseCellAddress(corners[1], out lastRow, out lastColumn, true, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastMissingColumn, ref lastMissingRow);
				if (!firstParsed || !lastParsed)
				{
					return ErrorValue.Reference;
				}
				if (firstMissingColumn != lastMissingColumn || firstMissingRow != lastMissingRow)
				{
					return ErrorValue.Reference;
				}
				// A missing part means a whole row or column, so the end is pushed to the largest
				// value that fits the byte or ushort casts made below.
				if (lastMissingColumn)
				{
					lastColumn = 255;
				}
				if (lastMissingRow)
				{
					lastRow = 65535;
				}
				// Clamping to the row GetLastRow(0) reports keeps whole-column ranges from reading
				// every row up to 65535.
				if (lastRow > sheet.GetRecords().GetLastRow(0))
				{
					lastRow = sheet.GetRecords().GetLastRow(0);
				}
				// For certain parent functions the range is returned as a reference instead of
				// being read.
				if (node.Parent != null)
				{
					string functionName = node.Parent.Name;
					if (functionName == RecordTableEnumerator.b("", 7) || functionName == RecordTableEnumerator.b("", 7) || functionName == RecordTableEnumerator.b("", 7) || functionName == RecordTableEnumerator.b("", 7))
					{
						return new RangeReference
						{
							Bounds = new CellBounds
							{
								Left = firstRow,
								Top = lastRow,
								Right = firstColumn,
								Bottom = lastColumn
							},
							SheetIndex = sheet.GetIndex()
						};
					}
				}
				return ReadRangeRows(node, sheet, cell, (ushort)firstRow, (ushort)lastRow, (byte)firstColumn, (byte)lastColumn, true);
			}
			// A single-cell address after the sheet prefix; parsed indexes are zero-based, as the
			// +1 results below show.
			if (FormulaReferenceParser.IsValidReference(parts[1]))
			{
				int row;
				int column;
				DateConverter.ParseCellName(parts[1].Replace(RecordTableEnumerator.b("", 7), ""), out row, out column);
				if (node.Parent != null)
				{
					string functionName = node.Parent.Name;
					if (functionName == RecordTableEnumerator.b("", 7) || functionName == RecordTableEnumerator.b("", 7))
					{
						return new RangeReference
						{
							Bounds = new CellBounds
							{
								Left = row,
								Top = row,
								Right = column,
								Bottom = column
							},
							SheetIndex = sheet.GetIndex()
						};
					}
					// Row or column position is reported one-based: parsed row 4 returns 5.
					if (functionName == RecordTableEnumerator.b("", 7))
					{
						return row + 1d;
					}
					if (functionName == RecordTableEnumerator.b("", 7))
					{
						return column + 1d;
					}
					// A single cell always counts as one for these parent functions.
					if (functionName == RecordTableEnumerator.b("", 7) || functionName == RecordTableEnumerator.b("", 7))
					{
						return 1d;
					}
				}
				return ReadCellValue(null, sheet, cell, row, column);
			}
			// FindName's second element is the name's index, -1 when no name of that text is
			// scoped to the sheet.
			int[] nameInfo = aarm.GetWorkbook().GetNames().FindName(sheetIndex, parts[1], false, false);
			int nameIndex = nameInfo[1];
			if (nameIndex == -1)
			{
				return ErrorValue.Reference;
			}
			CellReference4 reference = aarm.GetWorkbook().GetNames().GetName(nameIndex);
			// Names defined as constants or formulas, not areas, cannot be resolved.
			if (!reference.IsReference())
			{
				return ErrorValue.Reference;
			}
			// The area array holds the extern index, then first row, first column, last row and
			// last column.
			int[] area = reference.GetArea(0, 0, false);
			int externIndex = area[0];
			int areaFirstRow = area[1];
			int areaFirstColumn = area[2];
			int areaLastRow = area[3];
			int areaLastColumn = area[4];
			// The extern index maps to both a book and a sheet, so a name may point into another
			// workbook.
			int bookIndex = aarm.GetWorkbook().GetExternSheets().GetBookIndex(externIndex);
			int targetSheetIndex = aarm.GetWorkbook().GetExternSheets().GetSheetIndex(externIndex);
			if (node.Parent != null)
			{
				string functionName = node.Parent.Name;
				if (functionName == RecordTableEnumerator.b("", 7))
				{
					return new RangeReference
					{
						Bounds = new CellBounds
						{
							Left = areaFirstRow,
							Top = areaLastRow,
							Right = areaFirstColumn,
							Bottom = areaLastColumn
						},
						SheetIndex = targetSheetIndex
					};
				}
				if (functionName == RecordTableEnumerator.b("", 7))
				{
					return areaFirstRow + 1d;
				}
				if (functionName == RecordTableEnumerator.b("", 7))
				{
					return areaFirstColumn + 1d;
				}
				if (functionName == RecordTableEnumerator.b("", 7))
				{
					// Counts are inclusive: rows 2 through 5 give 5 - 2 + 1 = 4.
					return (double)areaLastRow - (double)areaFirstRow + 1d;
				}
				if (functionName == RecordTableEnumerator.b("", 7))
				{
					return (double)areaLastColumn - (double)areaFirstColumn + 1d;
				}
			}
			// A one-cell area returns that cell's value; areas in another book are resolved
			// through RangeValueResolver rather than a local sheet.
			if (areaFirstRow == areaLastRow && areaFirstColumn == areaLastColumn)
			{
				if (bookIndex != aarm.GetWorkbook().GetCurrentBookIndex())
				{
					return RangeValueResolver.ResolveDataRange(aarm.GetWorkbook(), bookIndex, targetSheetIndex, areaFirstRow, areaFirstColumn);
				}
				return ReadCellValue(node, aarm.GetWorkbook().GetSheet(targetSheetIndex), cell, areaFirstRow, areaFirstColumn);
			}
			if (bookIndex != aarm.GetWorkbook().GetCurrentBookIndex())
			{
				return RangeValueResolver.EvaluateNamedRange(node, bookIndex, aarm.GetWorkbook(), targetSheetIndex, areaFirstRow, areaFirstColumn, areaLastRow, areaLastColumn, aari, null);
			}
			// Multi-cell local areas pass the style flag through to ReadRangeRows.
			return ReadRangeRows(node, aarm.GetWorkbook().GetSheet(targetSheetIndex), cell, (ushort)areaFirstRow, (ushort)areaLastRow, (byte)areaFirstColumn, (byte)areaLastColumn, flag, true);
		}
		// No sheet prefix: the address is taken relative to the calling cell's own worksheet.
		if (FormulaReferenceParser.IsValidReference(text))
		{
			int row;
			int column;
			DateConverter.ParseCellName(text.Replace(RecordTableEnumerator.b("", 7), ""), out row, out column);
			if (node.Parent != null)
			{
				string functionName = node.Parent.Name;
				if (functionName == RecordTableEnumerator.b("", 7))
				{
					return new RangeReference
					{
						Bounds = new CellBounds
						{
							Left = row,
							Top = row,
							Right = column,
							Bottom = column
						},
						SheetIndex = cell.GetOwner().GetWorksheet().GetIndex()
					};
				}
				if (functionName == RecordTableEnumerator.b("", 7))
				{
					return row + 1d;
				}
				if (functionName == RecordTableEnumerator.b("", 7))
				{
					return column + 1d;
				}
			}
			return ReadCellValue(null, cell.GetOwner().GetWorksheet(), cell, row, column);
		}
		// Range without a sheet prefix, handled like the prefixed case but against the calling
		// cell's sheet.
		if (text.IndexOf(RecordTableEnumerator.b("", 7)) != -1)
		{
			string[] corners = text.Split(':');
			bool firstRowAbsolute = false;
			bool firstColumnAbsolute = false;
			bool firstMissingColumn = false;
			bool firstMissingRow = false;
			bool lastRowAbsolute = false;
			bool lastColumnAbsolute = false;
			bool lastMissingColumn = false;
			bool lastMissingRow = false;
			int firstRow;
			int firstColumn;
			int lastRow;
			int lastColumn;
			bool firstParsed = CellAddressParser.TryParseCellAddress(corners[0], out firstRow, out firstColumn, true, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstMissingColumn, ref firstMissingRow);
			bool lastParsed = CellAddressParser.TryParseCellAddress(corners[1], out lastRow, out lastColumn, true, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastMissingColumn, ref lastMissingRow);
			if (!firstParsed || !lastParsed)
			{
				return ErrorValue.Reference;
			}
			if (firstMissingColumn != lastMissingColumn || firstMissingRow != lastMissingRow)
			{
				return ErrorValue.Reference;
			}
			if (lastMissingColumn)
			{
				lastColumn = 255;
			}
			if (lastMissingRow)
			{
				lastRow = 65535;
			}
			Worksheet2 ownSheet = cell.GetOwner().GetWorksheet();
			if (lastRow > ownSheet.GetRecords().GetLastRow(0))
			{
				lastRow = ownSheet.GetRecords().GetLastRow(0);
			}
			if (node.Parent != null)
			{
				string functionName = node.Parent.Name;
				if (functionName == RecordTableEnumerator.b("", 7) || functionName == RecordTableEnumerator.b("", 7) || functionName == RecordTableEnumerator.b("", 7) || functionName == RecordTableEnumerator.b("", 7))
				{
					return new RangeReference
					{
						Bounds = new CellBounds
						{
							Left = firstRow,
							Top = lastRow,
							Right = firstColumn,
							Bottom = lastColumn
						},
						SheetIndex = cell.GetOwner().GetWorksheet().GetIndex()
					};
				}
				// Some parents get the flat values of ReadRangeValues instead of the
				// row-structured ReadRangeRows result.
				if (functionName == RecordTableEnumerator.b("", 7) || functionName == RecordTableEnumerator.b("", 7))
				{
					return ReadRangeValues(node, cell.GetOwner().GetWorksheet(), cell, (ushort)firstRow, (ushort)lastRow, (byte)firstColumn, (byte)lastColumn);
				}
			}
			return ReadRangeRows(node, cell.GetOwner().GetWorksheet(), cell, (ushort)firstRow, (ushort)lastRow, (byte)firstColumn, (byte)lastColumn, true);
		}
		// Last resort: a workbook-level named range; an unknown name is a reference error.
		CellRange3 range = aarm.GetWorkbook().FindNamedRange(text);
		if (range == null)
		{
			return ErrorValue.Reference;
		}
		// Decides between reading only the range's top-left cell and reading the whole range.
		bool useFirstCell = false;
		if (!flag)
		{
			// With no parent function name, only the first cell is used.
			if (node.Parent == null || node.Parent.Name == null)
			{
				useFirstCell = true;
			}
			else
			{
				string functionName = node.Parent.Name;
				// Built once on first use and kept in a static field, so every later call reuses
				// the same name-to-case table.
				if (LookupTables.ReferenceFunctions == null)
				{
					LookupTables.ReferenceFunctions = new Dictionary<string, int>(11)
					{
						{
							RecordTableEnumerator.b("", 7),
							0
						},
						{
							RecordTableEnumerator.b("", 7),
							1
						},
						{
							RecordTableEnumerator.b("", 7),
							2
						},
						{
							RecordTableEnumerator.b("", 7),
							3
						},
						{
							RecordTableEnumerator.b("", 7),
							4
						},
						{
							RecordTableEnumerator.b("", 7),
							5
						},
						{
							RecordTableEnumerator.b("", 7),
							6
						},
						{
							RecordTableEnumerator.b("", 7),
							7
						},
						{
							RecordTableEnumerator.b("", 7),
							8
						},
						{
							RecordTableEnumerator.b("", 7),
							9
						},
						{
							RecordTableEnumerator.b("", 7),
							10
						}
					};
				}
				int value;
				// Names outside the table, like the default case, defer to ReferenceScanner to
				// decide whether the first cell is used.
				if (!LookupTables.ReferenceFunctions.TryGetValue(functionName, out value))
				{
					useFirstCell = ReferenceScanner.IsStructuredReference(node, true);
				}
				else
				{
					switch (value)
					{
					// These cases leave useFirstCell false, so the whole range is read at the end.
					case 0:
					case 1:
					case 2:
					case 3:
						break;
					case 4:
					case 5:
						return new RangeReference
						{
							Bounds = range.Bounds(),
							SheetIndex = range.Workbook().GetIndex()
						};
					// A reference is returned only when this node is the parent's first argument;
					// in any other position only the first cell is read.
					case 6:
						if (node.Parent.Children[0] != node)
						{
							useFirstCell = true;
							break;
						}
						return new RangeReference
						{
							Bounds = range.Bounds(),
							SheetIndex = range.Workbook().GetIndex()
						};
					// Position results are one-based and size results are the range's width or
					// height.
					case 7:
						return (double)(range.Left() + 1);
					case 8:
						return (double)(range.Top() + 1);
					case 9:
						return (double)range.Width();
					case 10:
						return (double)range.Height();
					default:
						useFirstCell = ReferenceScanner.IsStructuredReference(node, true);
						break;
					}
				}
			}
		}
		// The first cell is read from its own owner's worksheet, not the calling cell's.
		if (useFirstCell)
		{
			Cell4 firstCell = range.GetCell(0, 0);
			return ReadCellValue(null, firstCell.GetOwner().GetWorksheet(), cell, firstCell.GetRow(), firstCell.GetColumn());
		}
		// End indexes are inclusive: Left 3 with Width 2 spans 3 to 4, and likewise for Top and
		// Height.
		return ReadRangeValues(node, range.Workbook(), cell, range.Left(), range.Left() + range.Width() - 1, range.Top(), range.Top() + range.Height() - 1);
	}

	/// <summary>
	/// Evaluates the node's first child and converts the result according to the application's
	/// options, so error values and others go through the same conversion.
	/// </summary>
	private object EvaluateConvertedOperand(RecordNode node, Cell4 cell)
	{
		RecordNode argument = (RecordNode)node.Children[0];
		object obj = EvaluateOperand(argument, cell);
		return ValueConverter.ToValue(obj, aarm.GetApplication().GetOptions());
	}
}
