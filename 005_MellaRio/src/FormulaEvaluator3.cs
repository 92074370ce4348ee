/*
 * Evaluates parsed formula record trees against workbook cells and keeps small caches of range
 * snapshots. EvaluateOperand is the entry point: it first redirects a shared-formula cell to its
 * master cell, then dispatches on node kind to cell reads, function evaluation keyed by the node's
 * first data byte, or reference evaluation. The range operators take two RangeReference operands
 * on the same sheet, combine them into their bounding box or their intersection, and read the
 * covered rows through ReadRangeRows. FindRanges and BuildRangeMatch normalize a range, clamp its
 * last row to a sheet limit and return a cached SheetState whose Tag is filled lazily with a
 * jagged array of cell values. ClearCache resets the caches and drops the expression evaluator, so
 * ApplySort must supply a new one before it is used again.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
	internal VisibilityKind visibility;

	internal bool IsDirty;

	private bool sortEnabled;

	/// <summary>
	/// Holds at most 10 SheetState entries; BuildRangeMatch evicts the oldest, at index 0, before
	/// adding a new one, and finds entries by linear search.
	/// </summary>
	private ArrayList resultCache;

	private Hashtable rangeCache;

	/// <summary>
	/// Per-sheet maximum widths, built on first use by GetColumnWidth and cleared by ClearCache.
	/// </summary>
	private int[] widths;

	private IExpressionEvaluator evaluator;

	private int cachedCount;

	internal WorkbookContext3 ApplicationContext;

	private bool suspended;

	/// <summary>
	/// Never created here, so ClearCache checks it for null before clearing it.
	/// </summary>
	private Hashtable nameCache;

	private int maxRowCount;

	private ArrayList pendingCells = new ArrayList();

	internal FormulaEvaluator3(WorkbookContext3 context)
	{
		this.ApplicationContext = context;
		this.resultCache = new ArrayList();
		this.rangeCache = new Hashtable();
		// Read once at construction, so later changes to the setting are not picked up by this
		// instance.
		this.maxRowCount = context.GetSettings().GetMaxRowCount();
	}

	internal void ApplySort(bool enabled, IExpressionEvaluator expressionEvaluator)
	{
		this.sortEnabled = enabled;
		this.evaluator = expressionEvaluator;
	}

	internal void ClearCache()
	{
		this.resultCache.Clear();
		this.rangeCache.Clear();
		this.evaluator = null;
		if (this.nameCache != null)
		{
			this.nameCache.Clear();
		}
		this.cachedCount = 0;
		this.widths = null;
	}

	/// <summary>
	/// Rebuilds the whole array whenever it is null or the sheet count has changed, and clamps
	/// negative widths to 0. Each sheet is therefore scanned once per rebuild rather than on every
	/// call. sheetIndex must be below the current sheet count.
	/// </summary>
	internal int GetColumnWidth(int sheetIndex)
	{
		int count = this.ApplicationContext.GetSheets().Count;
		if (this.widths == null || count != this.widths.Length)
		{
			this.widths = new int[count];
			for (int i = 0; i < count; i++)
			{
				this.widths[i] = this.ApplicationContext.GetSheets().GetSheet(i).GetCells().GetMaxWidth();
				if (this.widths[i] < 0)
				{
					this.widths[i] = 0;
				}
			}
		}
		return this.widths[sheetIndex];
	}

	internal SheetState FindRanges(RangeReference range, bool create, bool load, bool useWidth)
	{
		int sheetIndex = range.SheetIndex;
		// Bounds.Left and Right are treated as row bounds and Top and Bottom as column bounds, and
		// the other range methods follow the same mapping.
		int firstRow = range.Bounds.Left;
		int firstColumn = range.Bounds.Top;
		int lastRow = range.Bounds.Right;
		int lastColumn = range.Bounds.Bottom;
		// Only the row bounds are reordered; reversed column bounds pass through unchanged.
		if (firstRow > lastRow)
		{
			int swap = lastRow;
			lastRow = firstRow;
			firstRow = swap;
		}
		int limit;
		if (useWidth)
		{
			limit = this.GetColumnWidth(sheetIndex);
		}
		else
		{
			limit = this.ApplicationContext.GetSheets().GetSheet(sheetIndex).GetCells().GetMaxIndex(0);
		}
		// The last row is clamped only when the limit lies above the first row, so a range that
		// starts at or beyond the limit keeps its own bounds. For example, rows 2 to 500 with a
		// limit of 40 become rows 2 to 40, while rows 50 to 500 stay unchanged.
		if (lastRow > limit && limit > firstRow)
		{
			lastRow = limit;
		}
		return this.BuildRangeMatch(sheetIndex, firstRow, firstColumn, lastRow, lastColumn, create, load);
	}

	internal SheetState BuildRangeMatch(int sheetIndex, int firstRow, int firstColumn, int lastRow, int lastColumn, bool create, bool load)
	{
		SheetState state = null;
		bool found = false;
		int i = 0;
		while (i < this.resultCache.Count)
		{
			state = (SheetState)this.resultCache[i];
			// The comparison matches the field assignment used when a state is created below, so
			// each argument is checked against the field that stored it.
			if (state.RowLimit == sheetIndex && state.FirstRow == firstColumn && state.Origin == firstRow && state.FirstColumn == lastRow && state.Depth == lastColumn)
			{
				found = true;
				// A cache hit always triggers the load step, which does nothing if the Tag is
				// already filled.
				load = true;
				break;
			}
			i++;
		}
		if (!found)
		{
			state = null;
			if (create)
			{
				state = new SheetState
				{
					RowLimit = sheetIndex,
					Origin = firstRow,
					FirstRow = firstColumn,
					FirstColumn = lastRow,
					Depth = lastColumn
				};
				if (this.resultCache.Count >= 10)
				{
					this.resultCache.RemoveAt(0);
				}
				this.resultCache.Add(state);
			}
		}
		// Allocates one slot per row but creates only row 0 up front, so rows with no record stay
		// null. For example, rows 3 to 7 give 5 slots, and a record for row 5 fills slot 2.
		if (load && state.Tag == null)
		{
			int rowCount = lastRow - firstRow + 1;
			int columnCount = lastColumn - firstColumn + 1;
			object[][] values = new object[rowCount][];
			values[0] = new object[columnCount];
			state.Tag = values;
			RecordList3 rows = this.ApplicationContext.GetSheets().GetSheet(sheetIndex).GetCells().GetRows();
			// The scan begins at the first row record inside the range (-1 when there is none) and
			// walks forward until a record's index passes lastRow, which relies on the records
			// being in row order.
			int index = rows.FindFirstInRange(firstRow, lastRow);
			if (index != -1)
			{
				while (index < rows.Count)
				{
					CellRow row = rows.GetRow(index);
					int rowIndex = row.GetIndex();
					if (rowIndex > lastRow)
					{
						break;
					}
					int offset = rowIndex - firstRow;
					values[offset] = new object[columnCount];
					for (int j = 0; j < columnCount; j++)
					{
						Cell4 cell = row.GetCell(firstColumn + j);
						if (cell == null)
						{
							continue;
						}
						// Cells with no stored value, or of category 2, are stored as converted
						// values; all other cells are stored as the Cell4 objects themselves.
						if (!cell.HasCellValue() || cell.Category() == 2)
						{
							values[offset][j] = cell.ConvertValue();
						}
						else
						{
							values[offset][j] = cell;
						}
					}
					index++;
				}
			}
		}
		return state;
	}

	internal object EvaluateOperand(RecordNode node, Cell4 cell)
	{
		object result = null;
		// For a flagged cell, a UInt16 at byte offset 3 and a byte at offset 5 of its record give
		// the position of the master cell. Redirection happens only when that position differs
		// from the cell's own.
		bool isShared = cell != null && cell.HasStyleFlag();
		if (isShared)
		{
			byte[] bytes = cell.GetRecordBytes();
			ushort row = BitConverter.ToUInt16(bytes, 3);
			byte column = bytes[5];
			if (row != cell.GetRowIndex() || column != cell.GetColumnIndex())
			{
				Cell4 master = cell.GetTable().GetCell((int)row, (int)column, false);
				switch (master.Category())
				{
				case 0:
				{
					RecordNode formula = this.ApplicationContext.GetSheets().GetVisibility().FindFormula(master);
					if (formula != null)
					{
						// The master's formula is evaluated and its result assigned to the master;
						// the dependent cell's converted value is then returned.
						result = this.EvaluateOperand(formula, master);
						ArrayHelper.Assign(result, master);
						return cell.ConvertValue();
					}
					break;
				}
				case 1:
					return ErrorValue.Ref;
				case 2:
					return cell.ConvertValue();
				}
			}
		}
		if (node == null)
		{
			return null;
		}
		// Node kinds other than the four listed leave the result null.
		switch (node.Kind)
		{
		case OperandKind2.Cell:
			result = this.ReadCellValue(node, cell);
			break;
		case OperandKind2.Function:
			result = this.EvaluateFunction(node, cell);
			break;
		case OperandKind2.Reference:
		case OperandKind2.Name:
			result = this.EvaluateReferenceNode(node, cell);
			break;
		}
		return result;
	}

	private object EvaluateFunction(RecordNode node, Cell4 cell)
	{
		// The first data byte selects the handler. Codes 22 to 35, and any code not listed, yield
		// null, and code 21 simply evaluates the first child.
		byte code = node.Data[0];
		switch (code)
		{
		case 3:
		case 18:
			return this.EvaluateOperand3(node, cell);
		case 4:
		case 19:
			return this.EvaluateNode(node, cell);
		case 5:
			return this.EvaluateMultiply(node, cell);
		case 6:
			return this.EvaluateBinary2(node, cell);
		case 7:
			return this.EvaluateSum2(node, cell);
		case 8:
			return this.EvaluateValue(node, cell);
		case 9:
		case 10:
		case 11:
		case 12:
		case 13:
		case 14:
			return this.EvaluateArray2(node, cell);
		case 15:
			return this.EvaluateBinary(node, cell);
		case 16:
			return this.EvaluateArray(node, cell);
		case 17:
			return this.EvaluateComparison(node, cell);
		case 20:
			return this.EvaluateSum(node, cell);
		case 21:
			return this.EvaluateOperand((RecordNode)node.Children[0], cell);
		case 22:
		case 23:
		case 24:
		case 25:
		case 26:
		case 27:
		case 28:
		case 29:
		case 30:
		case 31:
		case 32:
		case 33:
		case 34:
		case 35:
			return null;
		case 36:
		case 68:
		case 100:
			return this.ReadCellValue(node, cell);
		}
		return null;
	}

	private object EvaluateSum(RecordNode node, Cell4 cell)
	{
		object value = null;
		RecordNode child = (RecordNode)node.Children[0];
		// Name nodes are not handled here, so a Name child leaves the value null before
		// conversion.
		switch (child.Kind)
		{
		case OperandKind2.Cell:
			value = this.ReadCellValue(child, cell);
			break;
		case OperandKind2.Function:
			value = this.EvaluateFunction(child, cell);
			break;
		case OperandKind2.Reference:
			value = this.EvaluateReferenceNode(child, cell);
			break;
		}
		// A null number becomes 0.0, a non-double becomes a #VALUE error, and a double is divided
		// by 100, so 50 gives 0.5.
		value = ValueConverter.ToNumber(value, this.ApplicationContext.GetSettings().GetDateSystem());
		if (value == null)
		{
			return 0.0;
		}
		if (Type.GetTypeCode(value.GetType()) != TypeCode.Double)
		{
			return ErrorValue.Value;
		}
		return (double)value / 100.0;
	}

	/// <summary>
	/// Evaluates both children left to right and returns the first error it meets. Otherwise it
	/// flattens both values into a single-row array of 1 by n.
	/// </summary>
	private object EvaluateArray(RecordNode node, Cell4 cell)
	{
		RecordNode left = (RecordNode)node.Children[0];
		RecordNode right = (RecordNode)node.Children[1];
		object first = this.EvaluateOperand(left, cell);
		if (first is ErrorValue)
		{
			return first;
		}
		object second = this.EvaluateOperand(right, cell);
		if (second is ErrorValue)
		{
			return second;
		}
		ArrayList values = new ArrayList();
		ValueConverter.AddValue(values, first);
		ValueConverter.AddValue(values, second);
		object[][] array = new object[1][];
		array[0] = new object[values.Count];
		for (int i = 0; i < values.Count; i++)
		{
			array[0][i] = values[i];
		}
		return array;
	}

	private object EvaluateComparison(RecordNode node, Cell4 cell)
	{
		RecordNode left = (RecordNode)node.Children[0];
		RecordNode right = (RecordNode)node.Children[1];
		object first = this.EvaluateOperand(left, cell);
		if (first is ErrorValue)
		{
			return first;
		}
		object second = this.EvaluateOperand(right, cell);
		if (second is ErrorValue)
		{
			return second;
		}
		bool isShared = cell == null || cell.HasStyleFlag();
		if (first is string)
		{
			if (!(second is string))
			{
				return null;
			}
			if (!FormulaReferenceParser.IsValidReference((string)first))
			{
				return null;
			}
			if (!FormulaReferenceParser.IsValidReference((string)second))
			{
				return null;
			}
			int firstRow;
			int firstColumn;
			int lastRow;
			int lastColumn;
			// Both reference strings are parsed to row and column positions, then each axis is
			// ordered so the first value is not greater than the last.
			DateConverter.ParseReference((string)first, out firstRow, out firstColumn);
			DateConverter.ParseReference((string)second, out lastRow, out lastColumn);
			if (firstRow > lastRow)
			{
				int swap = lastRow;
				lastRow = firstRow;
				firstRow = swap;
			}
			if (firstColumn > lastColumn)
			{
				int swap = lastColumn;
				lastColumn = firstColumn;
				firstColumn = swap;
			}
			return this.ReadRangeRows(node, cell.GetTable().GetSheet(), cell, firstRow, lastRow, firstColumn, lastColumn, isShared);
		}
		if (!(first is RangeReference))
		{
			return null;
		}
		if (!(second is RangeReference))
		{
			return null;
		}
		RangeReference range1 = (RangeReference)first;
		RangeReference range2 = (RangeReference)second;
		if (range1.SheetIndex != range2.SheetIndex)
		{
			return ErrorValue.Value;
		}
		// Takes the bounding box of both ranges: the smallest Left and Top and the largest Right
		// and Bottom.
		int left1 = Math.Min(range1.Bounds.Left, range2.Bounds.Left);
		int top = Math.Min(range1.Bounds.Top, range2.Bounds.Top);
		int right1 = Math.Max(range1.Bounds.Right, range2.Bounds.Right);
		int bottom = Math.Max(range1.Bounds.Bottom, range2.Bounds.Bottom);
		// For a node with a parent whose name equals the decoded constant, the result is only a
		// check: 1.0 when both axes are non-empty, otherwise a #NULL error.
		if (node.Parent != null && node.Name == RecordTableEnumerator.Decode(string.Empty, 4))
		{
			if (bottom < top)
			{
				return ErrorValue.Null;
			}
			if (right1 >= left1)
			{
				return 1.0;
			}
			return ErrorValue.Null;
		}
		if (cell != null)
		{
			return this.ReadRangeRows(node, this.ApplicationContext.GetSheets().GetSheet(range1.SheetIndex), cell, left1, right1, top, bottom, isShared);
		}
		// With no cell to read into, the bounding box itself is returned as a RangeReference.
		RangeReference union = default(RangeReference);
		union.SheetIndex = range1.SheetIndex;
		union.Bounds.Left = left1;
		union.Bounds.Top = top;
		union.Bounds.Right = right1;
		union.Bounds.Bottom = bottom;
		return union;
	}

	private object EvaluateBinary(RecordNode node, Cell4 cell)
	{
		RecordNode left = (RecordNode)node.Children[0];
		RecordNode right = (RecordNode)node.Children[1];
		object first = this.EvaluateOperand(left, cell);
		if (first is ErrorValue)
		{
			return first;
		}
		object second = this.EvaluateOperand(right, cell);
		if (second is ErrorValue)
		{
			return second;
		}
		if (!(first is RangeReference))
		{
			return null;
		}
		if (!(second is RangeReference))
		{
			return null;
		}
		RangeReference range1 = (RangeReference)first;
		RangeReference range2 = (RangeReference)second;
		if (range1.SheetIndex != range2.SheetIndex)
		{
			return ErrorValue.Value;
		}
		// A null intersection means the ranges share no cells, which gives a #NULL error before
		// any rows are read.
		object intersection = CellRangeZalnenor.IntersectRangesOrNull(range1.Bounds, range2.Bounds);
		if (intersection == null)
		{
			return ErrorValue.Null;
		}
		if (node.Parent != null && node.Name == RecordTableEnumerator.Decode(string.Empty, 2))
		{
			return 1.0;
		}
		CellBounds bounds = (CellBounds)intersection;
		return this.ReadRangeRows(node, this.ApplicationContext.GetSheets().GetSheet(range1.SheetIndex), cell, bounds.Left, bounds.Right, bounds.Top, bounds.Bottom, false);
	}
}
