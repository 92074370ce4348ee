/*
 * Evaluates parsed formula node trees against sheet data and turns range references into
 * two-dimensional value grids. Evaluate first sends span cells to their master cell, then
 * dispatches on node kind, and EvaluateOperator dispatches on the first operator byte to a
 * handler. GetRange keeps a small list of up to ten ranges whose values are loaded lazily from the
 * sheet's row blocks. GetRowOffset caches a per-sheet row limit that GetRange can use to clip tall
 * ranges. Reset clears the range list, cache table, parsed formulas and row limits, but keeps
 * Context.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator2
{
	internal PageData CurrentRecord;
	internal bool IsDirty;
	private bool IsReadOnly;
	/// <summary>
	/// Cache of CellRange11 entries, searched linearly by exact bounds in GetRange and capped at
	/// ten, with the oldest evicted first.
	/// </summary>
	private ArrayList records;
	private Hashtable cacheTable;
	/// <summary>
	/// Per-sheet row limits filled by GetRowOffset; null until first use and again after Reset.
	/// </summary>
	private int[] rowOffsets;
	private CellContext currentContext;
	private int blockCount;
	private ArrayList pendingCells = new ArrayList();
	internal EvaluationContext Context;
	private bool isCalculating;
	private Hashtable ParsedFormulas;
	private int iterations;

	internal FormulaEvaluator2(EvaluationContext context)
	{
		this.Context = context;
		this.records = new ArrayList();
		this.cacheTable = new Hashtable();
		// Read once from the context here; Reset does not touch it.
		this.iterations = context.afnp().zra();
	}

	internal void SetContext(bool readOnly, CellContext cellContext)
	{
		this.IsReadOnly = readOnly;
		this.currentContext = cellContext;
	}

	/// <summary>
	/// ParsedFormulas is null-checked because the constructor does not create it.
	/// </summary>
	internal void Reset()
	{
		this.records.Clear();
		this.cacheTable.Clear();
		this.currentContext = null;
		if (this.ParsedFormulas != null)
		{
			this.ParsedFormulas.Clear();
		}
		this.blockCount = 0;
		this.rowOffsets = null;
	}

	/// <summary>
	/// The whole array is rebuilt only when its length differs from the current sheet count, so a
	/// changed limit on an existing sheet keeps its old entry until Reset. Negative limits become
	/// 0, e.g. {-1, 40} becomes {0, 40}.
	/// </summary>
	internal int GetRowOffset(int sheetIndex)
	{
		int count = this.Context.afnx().Count;
		if (this.rowOffsets == null || this.rowOffsets.Length != count)
		{
			this.rowOffsets = new int[count];
			for (int i = 0; i < count; i++)
			{
				this.rowOffsets[i] = this.Context.afnx().tco(i).lnm().agqq();
				if (this.rowOffsets[i] < 0)
				{
					this.rowOffsets[i] = 0;
				}
			}
		}
		return this.rowOffsets[sheetIndex];
	}

	/// <summary>
	/// Rows are swapped so the first is not above the last; columns are passed through unchanged.
	/// </summary>
	internal CellRange11 GetRange(RangeReference reference, bool create, bool loadValues, bool useRowOffset)
	{
		int sheetIndex = reference.bbff;
		int firstRow = reference.bbfh.aedv;
		int firstColumn = reference.bbfh.aedx;
		int lastRow = reference.bbfh.aedw;
		int lastColumn = reference.bbfh.aedy;
		if (firstRow > lastRow)
		{
			int temp = firstRow;
			firstRow = lastRow;
			lastRow = temp;
		}
		int limit;
		if (useRowOffset)
		{
			limit = this.GetRowOffset(sheetIndex);
		}
		else
		{
			limit = this.Context.afnx().tco(sheetIndex).lnm().agpo(0);
		}
		// Clips only when the limit falls strictly inside the row span: rows 5..1000 with limit
		// 200 become 5..200, while a limit of 3 or 2000 leaves them as they are.
		if (lastRow > limit && limit > firstRow)
		{
			lastRow = limit;
		}
		return this.GetRange(sheetIndex, firstRow, firstColumn, lastRow, lastColumn, create, loadValues);
	}

	/// <summary>
	/// A cached entry matches only when all five bounds are equal. A hit forces loadValues to true,
	/// so a cached range missing its values gets them filled on this call.
	/// </summary>
	internal CellRange11 GetRange(int sheetIndex, int firstRow, int firstColumn, int lastRow, int lastColumn, bool create, bool loadValues)
	{
		CellRange11 range = null;
		bool found = false;
		for (int i = 0; i < this.records.Count; i++)
		{
			range = (CellRange11)this.records[i];
			if (range.aaxw == sheetIndex && range.aaxx == firstRow && range.aaxy == firstColumn && range.aaxz == lastRow && range.aaya == lastColumn)
			{
				found = true;
				loadValues = true;
				break;
			}
		}
		if (!found)
		{
			range = null;
			if (create)
			{
				range = new CellRange11();
				range.aaxw = sheetIndex;
				range.aaxx = firstRow;
				range.aaxy = firstColumn;
				range.aaxz = lastRow;
				range.aaya = lastColumn;
				// At ten entries the oldest (index 0) is dropped before the new range is added.
				if (this.records.Count >= 10)
				{
					this.records.RemoveAt(0);
				}
				this.records.Add(range);
			}
		}
		// Values load only once per range; a non-null aayb skips this block. Rows with no block
		// stay null, except row 0, which starts as an empty array.
		if (loadValues && range.aayb == null)
		{
			int rowCount = lastRow - firstRow + 1;
			int columnCount = lastColumn - firstColumn + 1;
			object[][] values = new object[rowCount][];
			values[0] = new object[columnCount];
			range.aayb = values;
			CellBlockCollection blocks = this.Context.afnx().tco(sheetIndex).lnm().agpo();
			// Returns -1 when no block lies in the row span, leaving the grid with only the empty
			// first row.
			int index = blocks.FindFirstAtOrAfter(firstRow, lastRow);
			if (index != -1)
			{
				for (; index < blocks.Count; index++)
				{
					CellInfo4 row = blocks.FetchBlock(index);
					int rowIndex = row.akcp();
					// The loop relies on blocks being ordered by row and stops at the first one
					// past lastRow.
					if (rowIndex > lastRow)
					{
						break;
					}
					// With firstRow 10, a block at row 12 fills values[2].
					int offset = rowIndex - firstRow;
					values[offset] = new object[columnCount];
					for (int column = 0; column < columnCount; column++)
					{
						CellValue8 cell = row.akct(firstColumn + column);
						if (cell == null)
						{
							continue;
						}
						// Plain values, and formula cells whose ucg() is 2, store their stored
						// value; other formula cells store the cell itself.
						if (!cell.HasFormula() || cell.ucg() == 2)
						{
							values[offset][column] = cell.ucf();
						}
						else
						{
							values[offset][column] = cell;
						}
					}
				}
			}
		}
		return range;
	}

	internal object Evaluate(FormulaNode node, CellValue8 cell)
	{
		object result = null;
		bool hasSpan = cell != null && cell.HasSpan();
		if (hasSpan)
		{
			byte[] data = cell.GetRawBytes();
			// Reads the master position from the raw bytes: a 16-bit row at offset 3 and the
			// column at offset 5. If it equals this cell's own position, the cell is the master
			// and is evaluated normally.
			ushort row = BitConverter.ToUInt16(data, 3);
			byte column = data[5];
			if (row != cell.uac() || column != cell.Column())
			{
				CellValue8 master = cell.Sheet().agqe((int)row, (int)column, false);
				// Case 0 evaluates the master's formula, writes the result back into the master,
				// then returns this cell's stored value. Case 1 gives a spill error, and case 2
				// returns the stored value. Other codes fall through to normal evaluation.
				switch (master.ucg())
				{
				case 0:
				{
					FormulaNode masterNode = this.Context.afnx().tds().mcq(master);
					if (masterNode != null)
					{
						result = this.Evaluate(masterNode, master);
						BinaryEncoder.mcq(result, master);
						return cell.ucf();
					}
					break;
				}
				case 1:
					return ErrorValue.Spill;
				case 2:
					return cell.ucf();
				}
			}
		}
		if (node == null)
		{
			return null;
		}
		// Node kinds not listed here give null.
		switch (node.rax())
		{
		case NodeKind.Reference:
			result = this.ReadCellValue(node, cell);
			break;
		case NodeKind.Operator:
			result = this.EvaluateOperator(node, cell);
			break;
		case NodeKind.Constant:
		case NodeKind.Name:
			result = this.aasd(node, cell);
			break;
		}
		return result;
	}

	private object EvaluateOperator(FormulaNode node, CellValue8 cell)
	{
		// Codes grouped together share one handler; unknown codes return null.
		byte code = node.rav()[0];
		switch (code)
		{
		case 3:
		case 18:
			return this.EvaluateCondition(node, cell);
		case 4:
		case 19:
			return this.EvaluateArray2(node, cell);
		case 5:
			return this.EvaluateMultiply(node, cell);
		case 6:
			return this.EvaluateAggregate(node, cell);
		case 7:
			return this.EvaluateSum(node, cell);
		case 8:
			return this.EvaluateTextJoin(node, cell);
		case 9:
		case 10:
		case 11:
		case 12:
		case 13:
		case 14:
			return this.EvaluateArray(node, cell);
		case 15:
			return this.EvaluateIntersection(node, cell);
		case 16:
			return this.EvaluateUnion(node, cell);
		case 17:
			return this.EvaluateRangeOperator(node, cell);
		case 20:
			return this.EvaluatePercent(node, cell);
		case 21:
		{
			// Code 21 evaluates its single child with the same cell.
			FormulaNode inner = (FormulaNode)node.rat()[0];
			return this.Evaluate(inner, cell);
		}
		case 36:
		case 68:
		case 100:
			return this.ReadCellValue(node, cell);
		default:
			return null;
		}
	}

	/// <summary>
	/// The operand is evaluated by kind directly, not through Evaluate, so no span redirect happens
	/// and a Name operand gives null.
	/// </summary>
	private object EvaluatePercent(FormulaNode node, CellValue8 cell)
	{
		FormulaNode operand = (FormulaNode)node.rat()[0];
		object value;
		switch (operand.rax())
		{
		case NodeKind.Reference:
			value = this.ReadCellValue(operand, cell);
			break;
		case NodeKind.Operator:
			value = this.EvaluateOperator(operand, cell);
			break;
		case NodeKind.Constant:
			value = this.aasd(operand, cell);
			break;
		default:
			value = null;
			break;
		}
		value = ValueConverter.amix(value, this.Context.afnp().zqe());
		// A null value becomes 0.0 and a double is divided by 100 (50 becomes 0.5); anything else
		// is a value error.
		if (value == null)
		{
			return 0.0;
		}
		if (value is double)
		{
			return (double)value / 100.0;
		}
		return ErrorValue.Value;
	}

	/// <summary>
	/// Both operands are evaluated left to right and the first error is returned. Both results are
	/// flattened into one row, e.g. 2 and 3 items give a 1x5 array.
	/// </summary>
	private object EvaluateUnion(FormulaNode node, CellValue8 cell)
	{
		FormulaNode left = (FormulaNode)node.rat()[0];
		FormulaNode right = (FormulaNode)node.rat()[1];
		object first = this.Evaluate(left, cell);
		if (first is ErrorValue)
		{
			return first;
		}
		object second = this.Evaluate(right, cell);
		if (second is ErrorValue)
		{
			return second;
		}
		ArrayList arrayList = new ArrayList();
		ValueConverter.amiz(arrayList, first);
		ValueConverter.amiz(arrayList, second);
		object[][] array = new object[1][];
		array[0] = new object[arrayList.Count];
		int i = 0;
		while (i < arrayList.Count)
		{
			array[0][i] = arrayList[i];
			i++;
		}
		return array;
	}

	private object EvaluateRangeOperator(FormulaNode node, CellValue8 cell)
	{
		FormulaNode left = (FormulaNode)node.rat()[0];
		FormulaNode right = (FormulaNode)node.rat()[1];
		object first = this.Evaluate(left, cell);
		if (first is ErrorValue)
		{
			return first;
		}
		object second = this.Evaluate(right, cell);
		if (second is ErrorValue)
		{
			return second;
		}
		// Cell values are loaded when there is no cell or the cell has a span.
		bool loadValues = cell == null || cell.HasSpan();
		// String operands must both pass qzz. They are parsed into row and column pairs, then each
		// axis is sorted before the cell's own sheet is filled.
		if (first is string)
		{
			if (!(second is string))
			{
				return null;
			}
			if (!StringHelper.qzz((string)first))
			{
				return null;
			}
			if (!StringHelper.qzz((string)second))
			{
				return null;
			}
			int startRow;
			int startColumn;
			int endRow;
			int endColumn;
			DateConverter.avft((string)first, out startRow, out startColumn);
			DateConverter.avft((string)second, out endRow, out endColumn);
			if (startRow > endRow)
			{
				int temp = endRow;
				endRow = startRow;
				startRow = temp;
			}
			if (startColumn > endColumn)
			{
				int temp = endColumn;
				endColumn = startColumn;
				startColumn = temp;
			}
			return this.FillRangeValues(node, cell.Sheet().agpp(), cell, startRow, endRow, startColumn, endColumn, loadValues);
		}
		if (!(first is RangeReference))
		{
			return null;
		}
		if (!(second is RangeReference))
		{
			return null;
		}
		RangeReference firstRange = (RangeReference)first;
		RangeReference secondRange = (RangeReference)second;
		// Operands on different sheets give a value error.
		if (firstRange.bbff != secondRange.bbff)
		{
			return ErrorValue.Value;
		}
		// Takes the bounding box of both ranges, e.g. rows 1-2 and 3-5 give rows 1-5.
		int firstRow = Math.Min(firstRange.bbfh.aedv, secondRange.bbfh.aedv);
		int firstColumn = Math.Min(firstRange.bbfh.aedx, secondRange.bbfh.aedx);
		int lastRow = Math.Max(firstRange.bbfh.aedw, secondRange.bbfh.aedw);
		int lastColumn = Math.Max(firstRange.bbfh.aedy, secondRange.bbfh.aedy);
		// When ras() is set and rau() matches this value, only 1.0 or a null error is returned
		// instead of cell values.
		if (node.ras() != null && node.rau() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
		{
			if (lastColumn < firstColumn)
			{
				return ErrorValue.Null;
			}
			if (lastRow >= firstRow)
			{
				return 1.0;
			}
			return ErrorValue.Null;
		}
		// Without a cell, a new RangeReference for the bounding box is returned instead of values.
		if (cell != null)
		{
			return this.FillRangeValues(node, this.Context.afnx().tco(firstRange.bbff), cell, firstRow, lastRow, firstColumn, lastColumn, loadValues);
		}
		RangeReference reference = default(RangeReference);
		reference.bbff = firstRange.bbff;
		reference.bbfh.aedv = firstRow;
		reference.bbfh.aedx = firstColumn;
		reference.bbfh.aedw = lastRow;
		reference.bbfh.aedy = lastColumn;
		return reference;
	}

	private object EvaluateIntersection(FormulaNode node, CellValue8 cell)
	{
		FormulaNode left = (FormulaNode)node.rat()[0];
		FormulaNode right = (FormulaNode)node.rat()[1];
		object first = this.Evaluate(left, cell);
		if (first is ErrorValue)
		{
			return first;
		}
		object second = this.Evaluate(right, cell);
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
		RangeReference firstRange = (RangeReference)first;
		RangeReference secondRange = (RangeReference)second;
		if (firstRange.bbff != secondRange.bbff)
		{
			return ErrorValue.Value;
		}
		// FindOverlap returns null for disjoint ranges, which gives a null error.
		object overlap = SheetRangeHelper.FindOverlap(firstRange.bbfh, secondRange.bbfh);
		if (overlap == null)
		{
			return ErrorValue.Null;
		}
		if (node.ras() != null && node.rau() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
		{
			return 1.0;
		}
		CellRange4 range = (CellRange4)overlap;
		// Unlike the range operator, the overlap is filled with loadValues set to false.
		return this.FillRangeValues(node, this.Context.afnx().tco(firstRange.bbff), cell, range.aedv, range.aedw, range.aedx, range.aedy, false);
	}
}
