/*
 * Resolves a formula node that refers to a cell range into the value the evaluator uses. The value
 * is either a single cell, a plain range read, a computed number or boolean, or a LayoutEntry
 * describing the area. ResolveCellValue first handles the single-cell case, then puts the bounds
 * in order and may record a dependency. It then branches on the name of the enclosing function
 * node, looked up in the shared functionIndexes table. ModeFlags gates both dependency
 * registration and FlushPending.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Built lazily on first lookup from keys produced by RecordTableEnumerator.b, mapping each to
	/// a case index from 0 to 46 in the ResolveCellValue switch; being static, it is shared by
	/// every evaluator.
	/// </summary>
	private static Dictionary<string, int> functionIndexes;

	/// <summary>
	/// Bounds are zero-based; the range keeps its own order only for the single-cell path, and is
	/// sorted before any other use.
	/// </summary>
	private object ResolveCellValue(FormulaNode node, SheetContext3 sheet, EvaluationContext context, int firstRow,
		int lastRow, int firstColumn, int lastColumn, bool isArray, bool matchName)
	{
		bool matched = false;
		// An array flag from the caller wins; otherwise the context's array-formula state decides,
		// and array evaluation never takes the single-cell path.
		if (!isArray)
			isArray = context != null && context.IsArrayFormula();
		if (!isArray)
			matched = CellWalker.MatchesNode(node, matchName);

		if (matched)
		{
			// In read-only mode the first row and column are read directly; otherwise ClipRange
			// picks the cell, and a null result means no cell applies, giving a value error.
			if (IsReadOnly)
				return ReadCellValue(node, sheet, context, firstRow, firstColumn);
			int[] clipped = CellWalker.ClipRange(context, firstRow, firstColumn, lastRow, lastColumn);
			if (clipped == null)
				return ErrorValue.ValueError;
			// clipped[0] is passed as the row and clipped[1] as the column.
			return ReadCellValue(node, sheet, context, clipped[0], clipped[1]);
		}

		bool allEmpty = true;
		// Kept before sorting because case 11 passes the last bounds exactly as the caller gave
		// them.
		int originalLastRow = lastRow;
		int originalLastColumn = lastColumn;
		// Sorting lets every loop and count below assume first is not above last, e.g. rows 8 to 3
		// become 3 to 8.
		if (firstRow > lastRow)
		{
			int swap = firstRow;
			firstRow = lastRow;
			lastRow = swap;
		}
		if (firstColumn > lastColumn)
		{
			int swap = firstColumn;
			firstColumn = lastColumn;
			lastColumn = swap;
		}
		// Registered only when ModeFlags is zero, after sorting, so the dependency table always
		// receives an ordered area.
		if (ModeFlags == 0)
			sheet.GetBook().DependencyTable.Register(context, sheet, firstColumn, firstRow, lastColumn, lastRow);

		// Without a named parent function there is nothing to specialise, so the range is read
		// as-is.
		FormulaNode parent = node.GetParent();
		if (parent == null)
			return ReadRangeValue(node, sheet, context, firstRow, lastRow, firstColumn, lastColumn);
		string name = parent.GetName();
		if (name == null)
			return ReadRangeValue(node, sheet, context, firstRow, lastRow, firstColumn, lastColumn);

		if (functionIndexes == null)
		{
			functionIndexes = new Dictionary<string, int>(47)
			{
				{ RecordTableEnumerator.b("", 3), 0 },
				{ RecordTableEnumerator.b("", 3), 1 },
				{ RecordTableEnumerator.b("", 3), 2 },
				{ RecordTableEnumerator.b("", 3), 3 },
				{ RecordTableEnumerator.b("", 3), 4 },
				{ RecordTableEnumerator.b("", 3), 5 },
				{ RecordTableEnumerator.b("", 3), 6 },
				{ RecordTableEnumerator.b("", 3), 7 },
				{ RecordTableEnumerator.b("", 3), 8 },
				{ RecordTableEnumerator.b("", 3), 9 },
				{ RecordTableEnumerator.b("", 3), 10 },
				{ RecordTableEnumerator.b("", 3), 11 },
				{ RecordTableEnumerator.b("", 3), 12 },
				{ RecordTableEnumerator.b("", 3), 13 },
				{ RecordTableEnumerator.b("", 3), 14 },
				{ RecordTableEnumerator.b("", 3), 15 },
				{ RecordTableEnumerator.b("", 3), 16 },
				{ RecordTableEnumerator.b("", 3), 17 },
				{ RecordTableEnumerator.b("", 3), 18 },
				{ RecordTableEnumerator.b("", 3), 19 },
				{ RecordTableEnumerator.b("", 3), 20 },
				{ RecordTableEnumerator.b("", 3), 21 },
				{ RecordTableEnumerator.b("", 3), 22 },
				{ RecordTableEnumerator.b("", 3), 23 },
				{ RecordTableEnumerator.b("", 3), 24 },
				{ RecordTableEnumerator.b("", 3), 25 },
				{ RecordTableEnumerator.b("", 3), 26 },
				{ RecordTableEnumerator.b("", 3), 27 },
				{ RecordTableEnumerator.b("", 3), 28 },
				{ RecordTableEnumerator.b("", 3), 29 },
				{ RecordTableEnumerator.b("", 3), 30 },
				{ RecordTableEnumerator.b("", 3), 31 },
				{ RecordTableEnumerator.b("", 3), 32 },
				{ RecordTableEnumerator.b("", 3), 33 },
				{ RecordTableEnumerator.b("", 3), 34 },
				{ RecordTableEnumerator.b("", 3), 35 },
				{ RecordTableEnumerator.b("", 3), 36 },
				{ RecordTableEnumerator.b("", 3), 37 },
				{ RecordTableEnumerator.b("", 3), 38 },
				{ RecordTableEnumerator.b("", 3), 39 },
				{ RecordTableEnumerator.b("", 3), 40 },
				{ RecordTableEnumerator.b("", 3), 41 },
				{ RecordTableEnumerator.b("", 3), 42 },
				{ RecordTableEnumerator.b("", 3), 43 },
				{ RecordTableEnumerator.b("", 3), 44 },
				{ RecordTableEnumerator.b("", 3), 45 },
				{ RecordTableEnumerator.b("", 3), 46 }
			};
		}

		int index;
		// A parent name missing from the table falls back to a plain range read.
		if (!functionIndexes.TryGetValue(name, out index))
			return ReadRangeValue(node, sheet, context, firstRow, lastRow, firstColumn, lastColumn);

		switch (index)
		{
			case 0:
				// One-based first column: a zero-based firstColumn of 2 gives 3.0.
				return (double)(firstColumn + 1);
			case 1:
				// Column count, e.g. columns 2 to 4 give 3.0.
				return (double)(lastColumn - firstColumn + 1);
			case 2:
			case 3:
				return ErrorValue.ValueError;
			case 4:
				{
					if (isArray || (context != null && context.IsArrayFormula()))
						return ReadRangeValue(node, sheet, context, firstRow, lastRow, firstColumn, lastColumn);
					// Outside array evaluation the parent's first token must be 34 and its own
					// parent must carry the name checked below, or the result is a value error.
					if (parent.GetTokens()[0] != 34)
						return ErrorValue.ValueError;
					FormulaNode outer = parent.GetParent();
					if (outer == null)
						return ErrorValue.ValueError;
					string outerName = outer.GetName();
					if (outerName == null || outerName != RecordTableEnumerator.b("", 3))
						return ErrorValue.ValueError;
					// As the outer node's second argument the range is read; otherwise its last
					// row is cut to GetMaxRow(0) and it becomes a layout entry.
					if (outer.GetArguments()[1] == node)
						return ReadRangeValue(node, sheet, context, firstRow, lastRow, firstColumn, lastColumn);
					if (sheet.GetCells().GetMaxRow(0) < lastRow)
						lastRow = sheet.GetCells().GetMaxRow(0);
					return CreateLayoutEntry(sheet, firstRow, lastRow, firstColumn, lastColumn);
				}
			case 5:
				{
					// Scans every cell in the range, skipping missing cells and null values; the
					// first exact-zero number or false boolean returns false at once.
					for (int row = firstRow; row <= lastRow; row++)
					{
						for (int column = firstColumn; column <= lastColumn; column++)
						{
							EvaluationContext cell = sheet.GetCells().GetCell(row, column);
							if (cell == null)
								continue;
							object value = GetOrCreateEntry(cell);
							if (value == null)
								continue;
							if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
							{
								double number = (double)value;
								// Math.Abs below double.Epsilon holds only for zero itself, so
								// tiny non-zero numbers count as true.
								if (Math.Abs(number) < double.Epsilon)
									return false;
								allEmpty = false;
							}
							if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
							{
								if (!(bool)value)
									return false;
								allEmpty = false;
							}
						}
					}
					// Null means no number or boolean was seen; text-only or empty ranges land
					// here. Cells 1, TRUE, 5 return true.
					if (allEmpty)
						return null;
					return true;
				}
			case 6:
				{
					// Mirror of case 5: the first non-zero number or true boolean returns true;
					// all-zero or all-false ranges return false, and null means nothing countable
					// was found.
					for (int row = firstRow; row <= lastRow; row++)
					{
						for (int column = firstColumn; column <= lastColumn; column++)
						{
							EvaluationContext cell = sheet.GetCells().GetCell(row, column);
							if (cell == null)
								continue;
							object value = GetOrCreateEntry(cell);
							if (value == null)
								continue;
							if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
							{
								double number = (double)value;
								if (!(Math.Abs(number) < double.Epsilon))
									return true;
								allEmpty = false;
							}
							if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
							{
								if ((bool)value)
									return true;
								allEmpty = false;
							}
						}
					}
					if (allEmpty)
						return null;
					return false;
				}
			case 7:
				// Only the first argument becomes a layout entry; any other position is read as a
				// value.
				if (parent.GetArguments()[0] != node)
					return ReadRangeValue(node, sheet, context, firstRow, lastRow, firstColumn, lastColumn);
				return CreateLayoutEntry(sheet, firstRow, lastRow, firstColumn, lastColumn);
			case 8:
			case 9:
			case 10:
				// Here the second argument becomes a layout entry.
				if (parent.GetArguments()[1] != node)
					return ReadRangeValue(node, sheet, context, firstRow, lastRow, firstColumn, lastColumn);
				return CreateLayoutEntry(sheet, firstRow, lastRow, firstColumn, lastColumn);
			case 11:
				// The argument count is checked because a two-argument call has no third slot to
				// compare.
				if (parent.GetArguments().Count <= 2 || parent.GetArguments()[2] != node)
					return ReadRangeValue(node, sheet, context, firstRow, lastRow, firstColumn, lastColumn);
				// Uses the sorted first bounds with the last bounds as passed in.
				return CreateLayoutEntry(sheet, firstRow, originalLastRow, firstColumn, originalLastColumn);
			case 12:
				{
					LayoutEntry entry = CreateLayoutEntry(sheet, firstRow, lastRow, firstColumn, lastColumn);
					// Stamps the entry with the engine's current state object.
					entry.Owner = Engine.GetState().GetCurrent();
					return entry;
				}
			case 13:
			case 14:
			case 15:
				// The reverse of cases 8 to 10: the second argument is read, anything else becomes
				// an entry cut to GetMaxRow(0).
				if (parent.GetArguments()[1] == node)
					return ReadRangeValue(node, sheet, context, firstRow, lastRow, firstColumn, lastColumn);
				if (sheet.GetCells().GetMaxRow(0) < lastRow)
					lastRow = sheet.GetCells().GetMaxRow(0);
				return CreateLayoutEntry(sheet, firstRow, lastRow, firstColumn, lastColumn);
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
			case 21:
				{
					// Cut to GetMaxRow(0) whatever the argument position, e.g. rows 0 to 1000 with
					// max row 40 become 0 to 40.
					int clippedLastRow = sheet.GetCells().GetMaxRow(0) < lastRow ? sheet.GetCells().GetMaxRow(0) : lastRow;
					return CreateLayoutEntry(sheet, firstRow, clippedLastRow, firstColumn, lastColumn);
				}
			case 22:
				{
					// Outside array formulas only the one-based first row is returned; inside, one
					// single-value row per range row, so rows 4 to 6 give {5}, {6}, {7}.
					if (context == null || !context.IsArrayFormula())
						return (double)(firstRow + 1);
					object[][] rows = new object[lastRow - firstRow + 1][];
					for (int i = 0; i < rows.Length; i++)
						rows[i] = new object[] { (double)(firstRow + i + 1) };
					return rows;
				}
			case 23:
				// Row count after sorting, e.g. rows 3 to 8 give 6.0.
				return (double)(lastRow - firstRow + 1);
			case 24:
				// Unlike case 7, the first argument is read and other positions become layout
				// entries.
				if (parent.GetArguments()[0] == node)
					return ReadRangeValue(node, sheet, context, firstRow, lastRow, firstColumn, lastColumn);
				return CreateLayoutEntry(sheet, firstRow, lastRow, firstColumn, lastColumn);
			case 25:
				// Cases 25 to 32 read the area as a numeric matrix; only the flag passed differs,
				// and case 32 uses the overload without it.
				return ReadDoubleMatrix(node, sheet, context, firstRow, lastRow, firstColumn, lastColumn, false);
			case 26:
			case 27:
			case 28:
			case 29:
			case 30:
				return ReadDoubleMatrix(node, sheet, context, firstRow, lastRow, firstColumn, lastColumn, true);
			case 31:
				// The last row is capped at the sheet's segment length; if that falls below the
				// first row, both collapse to it, e.g. rows 10 to 100 with length 5 become 5 to 5.
				if (lastRow > GetSegmentLength(sheet.GetSheetIndex()))
				{
					lastRow = GetSegmentLength(sheet.GetSheetIndex());
					if (lastRow < firstRow)
						firstRow = lastRow;
				}
				return ReadDoubleMatrix(node, sheet, context, firstRow, lastRow, firstColumn, lastColumn, true);
			case 32:
				return ReadDoubleMatrix(node, sheet, context, firstRow, lastRow, firstColumn, lastColumn);
			case 33:
			case 34:
			case 35:
			case 36:
			case 37:
			case 38:
			case 39:
			case 40:
			case 41:
				// Same segment-length cap as case 31, followed by a plain range read.
				if (lastRow > GetSegmentLength(sheet.GetSheetIndex()))
				{
					lastRow = GetSegmentLength(sheet.GetSheetIndex());
					if (lastRow < firstRow)
						firstRow = lastRow;
				}
				return ReadRangeValue(node, sheet, context, firstRow, lastRow, firstColumn, lastColumn);
			case 42:
			case 43:
			case 44:
			case 45:
				{
					// Besides the area and sheet index, these entries carry the sheet itself.
					LayoutEntry entry = CreateLayoutEntry(sheet, firstRow, lastRow, firstColumn, lastColumn);
					entry.Sheet = sheet;
					return entry;
				}
			case 46:
				{
					// Only the second argument becomes an entry with its sheet attached.
					if (parent.GetArguments()[1] != node)
						return ReadRangeValue(node, sheet, context, firstRow, lastRow, firstColumn, lastColumn);
					LayoutEntry entry = CreateLayoutEntry(sheet, firstRow, lastRow, firstColumn, lastColumn);
					entry.Sheet = sheet;
					return entry;
				}
			default:
				return ReadRangeValue(node, sheet, context, firstRow, lastRow, firstColumn, lastColumn);
		}
	}

	/// <summary>
	/// Copies the bounds unchanged, so callers must clamp or sort them first; the sheet index comes
	/// from the sheet, and callers add Owner or Sheet themselves.
	/// </summary>
	private static LayoutEntry CreateLayoutEntry(SheetContext3 sheet, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		LayoutEntry entry = default(LayoutEntry);
		entry.Area.FirstRow = firstRow;
		entry.Area.LastRow = lastRow;
		entry.Area.FirstColumn = firstColumn;
		entry.Area.LastColumn = lastColumn;
		entry.SheetIndex = sheet.GetSheetIndex();
		return entry;
	}

	/// <summary>
	/// Appends pending to target only when ModeFlags is zero, the same condition that gates
	/// dependency registration.
	/// </summary>
	internal void FlushPending(EvaluationContext pending, EvaluationContext target)
	{
		if (ModeFlags != 0)
			return;
		target.Append(pending);
	}
}
