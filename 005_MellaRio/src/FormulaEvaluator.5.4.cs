/*
 * Converts formula cell and range references into evaluation values. ReadCellValue reads one cell,
 * but the name reached through the node's ᜅ() chain can select a special case that returns a
 * reference, a row or column number, or a flag. Every cell read goes through FlushPending and then
 * GetOrCreateEntry. ReadDoubleMatrix builds jagged double arrays and ReadObjectMatrix builds
 * jagged object arrays. ReadRangeValue either reduces a multi-row SUM range to one cell read or
 * asks BuildArrayRange for the range's array.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Maps a function name to the case number that ReadCellValue switches on; it is built lazily
	/// on the first lookup and shared by all instances.
	/// </summary>
	private static Dictionary<string, int> functionKinds;

	private object ReadCellValue(FormulaNode node, SheetContext3 sheet, EvaluationContext context, int row, int column)
	{
		EvaluationContext cell;
		object value;
		string name;
		int kind;
		if (node != null && node.ᜅ() != null && (name = node.ᜅ().ᜀ()) != null)
		{
			// The table is assigned to the field only after all 13 entries are added, so another
			// reader never sees a partly filled dictionary through this field.
			if (functionKinds == null)
			{
				Dictionary<string, int> kinds = new Dictionary<string, int>(13);
				kinds.Add(RecordTableEnumerator.b("", 4), 0);
				kinds.Add(RecordTableEnumerator.b("", 4), 1);
				kinds.Add(RecordTableEnumerator.b("", 4), 2);
				kinds.Add(RecordTableEnumerator.b("", 4), 3);
				kinds.Add(RecordTableEnumerator.b("", 4), 4);
				kinds.Add(RecordTableEnumerator.b("", 4), 5);
				kinds.Add(RecordTableEnumerator.b("", 4), 6);
				kinds.Add(RecordTableEnumerator.b("", 4), 7);
				kinds.Add(RecordTableEnumerator.b("", 4), 8);
				kinds.Add(RecordTableEnumerator.b("", 4), 9);
				kinds.Add(RecordTableEnumerator.b("", 4), 10);
				kinds.Add(RecordTableEnumerator.b("", 4), 11);
				kinds.Add(RecordTableEnumerator.b("", 4), 12);
				functionKinds = kinds;
			}
			if (functionKinds.TryGetValue(name, out kind))
			{
				switch (kind)
				{
				case 0:
					// When the node is the argument at index 1 of its owner, a one-cell reference
					// with equal first and last row and column is returned instead of the cell's
					// value.
					if (node.ᜅ().ᜃ()[1] == node)
					{
						LayoutEntry reference = default(LayoutEntry);
						reference.ᜃ.nwh = row;
						reference.ᜃ.ᜁ = row;
						reference.ᜃ.ᜂ = column;
						reference.ᜃ.ᜃ = column;
						reference.ᜁ = sheet.gwu();
						return reference;
					}
					cell = sheet.gvx().ᜄ(row, column, false);
					FlushPending(context, cell);
					if (cell.kcs() == CellKind7.ᜇ)
					{
						return null;
					}
					return GetOrCreateEntry(cell);
				case 1:
					// Converts the zero-based column to one-based, so column 0 yields 1.0.
					return (double)(column + 1);
				case 2:
				case 3:
					return 1.0;
				case 4:
					cell = sheet.gvx().ᜄ(row, column, false);
					FlushPending(context, cell);
					return GetOrCreateEntry(cell);
				case 5:
				case 6:
					// Returns 0.0 for an empty value; otherwise 1.0 when the owner's name matches
					// the given string or the value is a double, and 0.0 for any other type.
					cell = sheet.gvx().ᜄ(row, column, false);
					FlushPending(context, cell);
					value = GetOrCreateEntry(cell);
					if (value == null)
					{
						return 0.0;
					}
					if (node.ᜅ().ᜀ() == RecordTableEnumerator.b("", 4))
					{
						return 1.0;
					}
					if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
					{
						return 1.0;
					}
					return 0.0;
				case 7:
					// Returns a full reference (sheet, engine and owner fields set) only when the
					// node is not the first argument and the grand-owner's name matches; otherwise
					// it reads the value.
					if (node.ᜅ().ᜅ() != null && node.ᜅ().ᜃ()[0] != node && node.ᜅ().ᜅ().ᜀ() == RecordTableEnumerator.b("", 4))
					{
						LayoutEntry reference = default(LayoutEntry);
						reference.ᜃ.nwh = row;
						reference.ᜃ.ᜁ = row;
						reference.ᜃ.ᜂ = column;
						reference.ᜃ.ᜃ = column;
						reference.ᜁ = sheet.gwu();
						reference.ᜀ = Engine.ola().juu();
						reference.ᜂ = sheet;
						return reference;
					}
					// This two-argument overload of ᜄ can return null, and that case is passed on
					// as null before any flush.
					cell = sheet.gvx().ᜄ(row, column);
					if (cell == null)
					{
						return null;
					}
					FlushPending(context, cell);
					return GetOrCreateEntry(cell);
				case 8:
					// Converts the zero-based row to one-based, so row 4 yields 5.0.
					return (double)(row + 1);
				case 9:
					cell = sheet.gvx().ᜄ(row, column, false);
					FlushPending(context, cell);
					if (cell.kcs() == CellKind7.ᜇ)
					{
						return null;
					}
					return GetOrCreateEntry(cell);
				case 10:
				// Both kinds always yield a one-cell reference and never read the cell.
				case 11:
				{
					LayoutEntry reference = default(LayoutEntry);
					reference.ᜃ.nwh = row;
					reference.ᜃ.ᜁ = row;
					reference.ᜃ.ᜂ = column;
					reference.ᜃ.ᜃ = column;
					reference.ᜁ = sheet.gwu();
					reference.ᜀ = Engine.ola().juu();
					reference.ᜂ = sheet;
					return reference;
				}
				case 12:
					if (node.ᜅ().ᜃ()[1] == node)
					{
						LayoutEntry reference = default(LayoutEntry);
						reference.ᜃ.nwh = row;
						reference.ᜃ.ᜁ = row;
						reference.ᜃ.ᜂ = column;
						reference.ᜃ.ᜃ = column;
						reference.ᜁ = sheet.gwu();
						reference.ᜀ = Engine.ola().juu();
						reference.ᜂ = sheet;
						return reference;
					}
					cell = sheet.gvx().ᜄ(row, column, false);
					FlushPending(context, cell);
					if (cell.kcs() == CellKind7.ᜇ)
					{
						return null;
					}
					return GetOrCreateEntry(cell);
				}
			}
		}
		// Fallback path for names that are absent or not in the table: read the cell and return
		// null for kind ᜇ.
		cell = sheet.gvx().ᜄ(row, column, false);
		FlushPending(context, cell);
		if (cell.kcs() == CellKind7.ᜇ)
		{
			return null;
		}
		value = GetOrCreateEntry(cell);
		// While evaluating, a cell that meets the kcq and ᝅ checks and whose context is not yet
		// marked gets a StateSlot keyed by the concatenated sheet and cell text. Setting
		// context.ᜀ(true) marks the context, so this check on context.ᝅ() skips it on later reads.
		if (isEvaluating && cell.kcq() && cell.ᝅ() && context != null && !context.ᝅ())
		{
			string key = string.Concat(context.kco().ouz().ᜮ(), RecordTableEnumerator.b("", 4), context.ᝀ());
			StateSlot slot = new StateSlot();
			FormulaNode formula = Engine.ola().jvb().ᜀ(context);
			slot.Handle = formula;
			slot.Index = 1;
			slot.Payload = context.kdl();
			slot.IsDirty = false;
			// Records the cache size at registration time, which sets the slot's position among
			// cached entries.
			slot.Count = cacheTable.Count;
			slot.Source = context;
			context.ᜀ(true);
			EntryTable()[key] = slot;
			evaluationStack.Add(slot);
		}
		return value;
	}

	private object ReadDoubleMatrix(FormulaNode node, SheetContext3 sheet, EvaluationContext context, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		// The rows are preallocated and left zeroed, so any row with no stored cells stays as
		// zeros in the result.
		double[][] array = new double[lastRow - firstRow + 1][];
		int index = 0;
		while (index <= lastRow - firstRow)
		{
			array[index] = new double[lastColumn - firstColumn + 1];
			index++;
		}
		int row = firstRow;
		while (row <= lastRow)
		{
			sprᴠ cells = sheet.gvx().ᜇ().ᜂ(row);
			if (cells != null)
			{
				int column = firstColumn;
				while (column <= lastColumn)
				{
					// Unlike the overload with ignoreErrors, a missing cell or a null value inside
					// an existing row stops the read with ErrorValue.ᜈ.
					EvaluationContext cell = cells.ᜄ(column);
					if (cell == null)
					{
						return ErrorValue.ᜈ;
					}
					object value = GetOrCreateEntry(cell);
					if (value == null)
					{
						return ErrorValue.ᜈ;
					}
					if (value is ErrorValue)
					{
						return value;
					}
					switch (Type.GetTypeCode(value.GetType()))
					{
					case TypeCode.Double:
						array[row - firstRow][column - firstColumn] = (double)value;
						break;
					case TypeCode.DateTime:
						// Dates are converted to a double through DateConverter, using the
						// engine's mdd() setting.
						array[row - firstRow][column - firstColumn] = DateConverter.ᜀ((DateTime)value, Engine.ᜧ().mdd());
						break;
					default:
						return ErrorValue.ᜈ;
					}
					column++;
				}
			}
			row++;
		}
		return array;
	}

	private object ReadDoubleMatrix(FormulaNode node, SheetContext3 sheet, EvaluationContext context, int firstRow, int lastRow, int firstColumn, int lastColumn, bool ignoreErrors)
	{
		double[][] array = new double[lastRow - firstRow + 1][];
		int index = 0;
		while (index <= lastRow - firstRow)
		{
			array[index] = new double[lastColumn - firstColumn + 1];
			index++;
		}
		int row = firstRow;
		while (row <= lastRow)
		{
			sprᴠ cells = sheet.gvx().ᜇ().ᜂ(row);
			if (cells != null)
			{
				int column = firstColumn;
				while (column <= lastColumn)
				{
					EvaluationContext cell = cells.ᜄ(column);
					if (cell != null)
					{
						object value = GetOrCreateEntry(cell);
						// When ignoreErrors is true, error values fall through and are written as
						// 0.0, like text or any other non-double value.
						if (!ignoreErrors && value is ErrorValue)
						{
							return value;
						}
						if (value is double)
						{
							array[row - firstRow][column - firstColumn] = (double)value;
						}
						else
						{
							array[row - firstRow][column - firstColumn] = 0.0;
						}
					}
					column++;
				}
			}
			row++;
		}
		return array;
	}

	internal object ReadRangeValue(FormulaNode node, SheetContext3 sheet, EvaluationContext context, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		string text;
		// For SUM over several rows, when context.kdi() is false, the range must be one column and
		// contains the current row kcp(). For example, with rows 2..9 of column 3 and kcp 5, cell
		// (5,3) is read, while kcp 12 gives an error.
		if (node.ᜅ() != null && context != null && !context.kdi() && (text = node.ᜅ().ᜀ()) != null && text == "SUM" && firstRow != lastRow)
		{
			if (firstColumn != lastColumn)
			{
				return ErrorValue.ᜈ;
			}
			if (context.kcp() < firstRow || context.kcp() > lastRow)
			{
				return ErrorValue.ᜈ;
			}
			return ReadCellValue(node, sheet, context, context.kcp(), firstColumn);
		}
		// A null range from BuildArrayRange is returned as null; otherwise its ᜅ array is
		// returned.
		ArrayRange range = BuildArrayRange(sheet.gwu(), firstRow, firstColumn, lastRow, lastColumn, true, true, true);
		if (range == null)
		{
			return null;
		}
		return range.ᜅ;
	}

	private object ReadObjectMatrix(FormulaNode node, SheetContext3 sheet, EvaluationContext context, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		// Clamps lastRow to the sheet's last row. For example, rows 5..100 with a maximum of 10
		// read rows 5..10, and rows 20..100 with a maximum of 10 read row 20 only. A value of -1
		// reduces the range to the single row lastRow.
		int maxRow = sheet.gvx().ᜆ();
		if (maxRow != -1)
		{
			if (lastRow > maxRow)
			{
				lastRow = maxRow;
				if (firstRow > lastRow)
				{
					lastRow = firstRow;
				}
			}
		}
		else
		{
			firstRow = lastRow;
		}
		object[][] array = new object[lastRow - firstRow + 1][];
		int index = 0;
		while (index <= lastRow - firstRow)
		{
			array[index] = new object[lastColumn - firstColumn + 1];
			index++;
		}
		int row = firstRow;
		while (row <= lastRow)
		{
			sprᴠ cells = sheet.gvx().ᜇ().ᜂ(row);
			if (cells != null)
			{
				int column = firstColumn;
				while (column <= lastColumn)
				{
					EvaluationContext cell = cells.ᜄ(column);
					if (cell != null)
					{
						try
						{
							object value = GetOrCreateEntry(cell);
							array[row - firstRow][column - firstColumn] = value;
						}
						catch (FormulaException)
						{
							// FormulaExceptions are rethrown as they are; any other exception is
							// wrapped with the cell and sheet text added to its message.
							throw;
						}
						catch (Exception ex)
						{
							throw new FormulaException(ErrorCode2.ᜫ, ex.Message + "; " + cell.ᝀ() + "; " + sheet.ᜮ());
						}
					}
					column++;
				}
			}
			row++;
		}
		return array;
	}

	private object ReadObjectMatrix(FormulaNode node, SheetContext3 sheet, EvaluationContext context, int firstRow, int lastRow, int firstColumn, int lastColumn, bool strict)
	{
		// Passes everything to ResolveCellValue along with strict, adding false as the final
		// argument.
		return ResolveCellValue(node, sheet, context, firstRow, lastRow, firstColumn, lastColumn, strict, false);
	}
}
