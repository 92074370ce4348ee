/*
 * Evaluates formula trees against workbook cells and caches what it reads: a row count per sheet,
 * the last qualifying row per sheet and column, and up to 20 recently built range arrays.
 * EvaluateOperand2 dispatches on the node kind, and EvaluateBinary then dispatches on the node's
 * first byte code. Ranges go through BuildRange, which normalizes and clamps the bounds, and then
 * through BuildArrayRange, which reuses or creates an ArrayRange and fills a jagged row-by-column
 * array from the sheet's row blocks. Cells left unresolved in that array are swapped for
 * GetOrCreateEntry results later, in place.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator
{
	internal ToggleState ModeFlags;

	internal bool IsReadOnly;

	private bool hasPendingRecords;

	/// <summary>
	/// Recently built ArrayRange objects in insertion order, oldest first. BuildArrayRange searches
	/// them linearly for exact bounds and caps the list at 20.
	/// </summary>
	private ArrayList pendingEntries;

	private Hashtable cachedValues;

	/// <summary>
	/// One row count per sheet, filled by GetSegmentLength. Reset sets it to null so the next call
	/// rebuilds it.
	/// </summary>
	private int[] segmentLengths;

	private ChangeContext currentRange;

	private int cachedCount;

	internal Workbook2 Engine;

	private bool isEvaluating;

	private Hashtable cacheTable;

	/// <summary>
	/// Maps a sheet-and-column key to a row index, or to -1 when nothing matched. Reset does not
	/// clear this table.
	/// </summary>
	private Hashtable cellCache = new Hashtable();

	private ArrayList evaluationStack;

	private int accumulatedSize;

	private ArrayList pending = new ArrayList();

	internal FormulaEvaluator(Workbook2 workbook)
	{
		Engine = workbook;
		pendingEntries = new ArrayList();
		cachedValues = new Hashtable();
		accumulatedSize = workbook.ᜧ().mdl();
	}

	internal void Initialize(bool hasPending, ChangeContext range)
	{
		currentRange = range;
		hasPendingRecords = hasPending;
	}

	/// <summary>
	/// Clears the per-evaluation state. cacheTable is null-checked because nothing in this class
	/// allocates it.
	/// </summary>
	internal void Reset()
	{
		pendingEntries.Clear();
		cachedValues.Clear();
		currentRange = null;
		if (cacheTable != null)
		{
			cacheTable.Clear();
		}
		cachedCount = 0;
		segmentLengths = null;
	}

	/// <summary>
	/// Builds the whole array lazily and rebuilds it only when the sheet count changes, so a sheet
	/// whose length changes while the count stays the same keeps its old value until Reset.
	/// Negative lengths are stored as 0, so [10, -1, 5] becomes [10, 0, 5].
	/// </summary>
	internal int GetSegmentLength(int sheetIndex)
	{
		int count = Engine.ola().Count;
		if (segmentLengths == null || count != segmentLengths.Length)
		{
			segmentLengths = new int[count];
			for (int i = 0; i < count; i++)
			{
				segmentLengths[i] = Engine.ola().ᜊ(i).gvx().ᜆ();
				if (segmentLengths[i] < 0)
				{
					segmentLengths[i] = 0;
				}
			}
		}
		return segmentLengths[sheetIndex];
	}

	/// <summary>
	/// Scans the row blocks from last to first and returns the row index of the first block, which
	/// is the highest such row, whose cell in this column passes the check. A hit is cached, and a
	/// miss is cached as -1. Sheets of length 0 return 0 without touching the cache.
	/// </summary>
	internal int GetCellValue(int sheetIndex, int column)
	{
		int length = GetSegmentLength(sheetIndex);
		if (length == 0)
		{
			return 0;
		}
		string text = sheetIndex + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("桤戦檧槩梫梭殯朱杳槵兗攻戹椻橽梿椁橃樅戇死", 14) + column;
		if (cellCache[text] == null)
		{
			RowBlockCollection blocks = Engine.ola().ᜊ(sheetIndex).gvx().ᜇ();
			for (int index = blocks.Count - 1; index >= 0; index--)
			{
				sprᴠ block = blocks.GetBlockAtIndex(index);
				EvaluationContext cell = block.ᜄ(column);
				if (cell != null && (cell.kcq() || !cell.ᝊ()))
				{
					cellCache[text] = block.qqc();
					return block.qqc();
				}
			}
			cellCache[text] = -1;
			return -1;
		}
		return (int)cellCache[text];
	}

	/// <summary>
	/// Writes the created entry back into the row, so the next access to the same cell gets the
	/// entry rather than the raw cell.
	/// </summary>
	private object ResolveDeferred(object[][] values, int row, int column)
	{
		object obj = values[row];
		object[] array = (object[])obj;
		obj = array[column];
		if (obj != null && obj is EvaluationContext)
		{
			obj = GetOrCreateEntry((EvaluationContext)obj);
			array[column] = obj;
		}
		return obj;
	}

	/// <summary>
	/// Rows are swapped into order, but columns are only clamped. For example, with rows 50..5 and
	/// a maximum of 30, the rows become 5..30. With rows 40..45 and a maximum of 30, lastRow is
	/// clamped to 30 and then raised back to 40, so the range is never empty.
	/// </summary>
	internal ArrayRange BuildRange(LayoutEntry entry, bool createIfMissing, bool loadValues, bool useSegmentLength, bool resolveEntries)
	{
		int sheetIndex = entry.ᜁ;
		Workbook3 sheet = Engine.ola().ᜊ(sheetIndex).gvx();
		int firstRow = entry.ᜃ.nwh;
		int firstColumn = entry.ᜃ.ᜂ;
		int lastRow = entry.ᜃ.ᜁ;
		int lastColumn = entry.ᜃ.ᜃ;
		if (firstRow > lastRow)
		{
			int swap = firstRow;
			firstRow = lastRow;
			lastRow = swap;
		}
		int maxRow;
		if (useSegmentLength)
		{
			maxRow = GetSegmentLength(sheetIndex);
		}
		else
		{
			maxRow = sheet.ᜆ(0);
		}
		if (lastRow > maxRow)
		{
			lastRow = maxRow;
		}
		if (lastRow < firstRow)
		{
			lastRow = firstRow;
		}
		if (lastColumn > sheet.ᜌ())
		{
			lastColumn = sheet.ᜌ();
		}
		if (lastColumn < firstColumn)
		{
			lastColumn = firstColumn;
		}
		return BuildArrayRange(sheetIndex, firstRow, firstColumn, lastRow, lastColumn, createIfMissing, loadValues, resolveEntries);
	}

	/// <summary>
	/// A cached range matches only when all five bounds are equal. A match forces values to load,
	/// and a match flagged by ᜇ has its values dropped so they are rebuilt.
	/// </summary>
	internal ArrayRange BuildArrayRange(int sheetIndex, int firstRow, int firstColumn, int lastRow, int lastColumn, bool createIfMissing, bool loadValues, bool resolveEntries)
	{
		ArrayRange range = null;
		bool found = false;
		for (int i = 0; i < pendingEntries.Count; i++)
		{
			range = (ArrayRange)pendingEntries[i];
			if (range.ᜀ == sheetIndex && range.ᜂ == firstColumn && range.ᜁ == firstRow && range.ᜃ == lastRow && range.ᜄ == lastColumn)
			{
				found = true;
				loadValues = true;
				break;
			}
		}
		if (found)
		{
			if (range.ᜇ)
			{
				range.ᜅ = null;
			}
		}
		else
		{
			range = null;
			if (createIfMissing)
			{
				range = new ArrayRange();
				range.ᜀ = sheetIndex;
				range.ᜁ = firstRow;
				range.ᜂ = firstColumn;
				range.ᜃ = lastRow;
				range.ᜄ = lastColumn;
				// Evicts the oldest entry once 20 are held.
				if (pendingEntries.Count >= 20)
				{
					pendingEntries.RemoveAt(0);
				}
				pendingEntries.Add(range);
			}
		}
		if (!loadValues)
		{
			return range;
		}
		// Values cached without resolution are resolved in place once, and ᜆ records that this has
		// been done.
		if (range.ᜅ != null && resolveEntries && !range.ᜆ)
		{
			range.ᜆ = true;
			object[][] cached = (object[][])range.ᜅ;
			for (int row = 0; row < cached.Length; row++)
			{
				object[] rowValues = cached[row];
				if (rowValues == null)
				{
					continue;
				}
				for (int column = 0; column < rowValues.Length; column++)
				{
					if (rowValues[column] != null && rowValues[column] is EvaluationContext)
					{
						rowValues[column] = GetOrCreateEntry((EvaluationContext)rowValues[column]);
					}
				}
			}
			return range;
		}
		if (range.ᜅ != null)
		{
			return range;
		}
		range.ᜆ = resolveEntries;
		// Sized from the requested bounds, so the offsets stay relative to firstRow: rows 10..14
		// give 5 rows, and a block at row 12 lands at offset 2. Rows without a block stay null,
		// except row 0, which is always allocated.
		int rowCount = lastRow - firstRow + 1;
		int columnCount = lastColumn - firstColumn + 1;
		object[][] array = new object[rowCount][];
		array[0] = new object[columnCount];
		SheetContext3 sheet = Engine.ola().ᜊ(sheetIndex);
		RowBlockCollection blocks = sheet.gvx().ᜇ();
		// This clamp happens after the array is sized, so it limits which blocks are read but not
		// the array size.
		if (lastRow > GetSegmentLength(sheetIndex))
		{
			lastRow = GetSegmentLength(sheetIndex);
		}
		if (lastColumn > sheet.gvx().ᜂ((short)0))
		{
			lastColumn = sheet.gvx().ᜂ((short)0);
		}
		int blockIndex = blocks.FindFirstBlockIndex(firstRow, lastRow);
		if (blockIndex != -1)
		{
			for (; blockIndex < blocks.Count; blockIndex++)
			{
				sprᴠ block = blocks.GetBlockAtIndex(blockIndex);
				int rowIndex = block.qqc();
				// Stops at the first block past lastRow, which relies on the blocks being in row
				// order.
				if (rowIndex > lastRow)
				{
					break;
				}
				int offset = rowIndex - firstRow;
				array[offset] = new object[columnCount];
				for (int column = 0; column < columnCount; column++)
				{
					EvaluationContext cell = block.ᜄ(firstColumn + column);
					if (cell == null)
					{
						continue;
					}
					// With resolveEntries set, each cell is replaced by its entry. Otherwise the
					// value ᜎ() is stored when kcq() is false or ᜋ() is 2, and the cell itself is
					// kept for later resolution.
					if (resolveEntries)
					{
						array[offset][column] = GetOrCreateEntry(cell);
						if (cell.kcq() && cell.ᝅ())
						{
							range.ᜇ = true;
						}
					}
					else if (!cell.kcq() || cell.ᜋ() == 2)
					{
						array[offset][column] = cell.ᜎ();
					}
					else
					{
						array[offset][column] = cell;
					}
				}
			}
		}
		range.ᜅ = array;
		return range;
	}

	/// <summary>
	/// When kdi() is true, the row is read at byte 5 and the column at byte 9 of the context's
	/// bytes. If that position differs from the context's own, the source cell decides the result:
	/// for kind 0 its formula is evaluated, copied onto the source, and the context's own value is
	/// returned. Kind 1 returns an error, and kind 2 returns the context value. Any other kind
	/// falls through to normal evaluation.
	/// </summary>
	internal object EvaluateOperand2(FormulaNode node, EvaluationContext context)
	{
		object result = null;
		bool isShared = context != null && context.kdi();
		if (isShared)
		{
			byte[] array = context.ᜇ();
			int row = BitConverter.ToInt32(array, 5);
			int column = ByteReader.ᜁ(array, 9);
			if (row != context.kcp() || column != context.ᜧ())
			{
				EvaluationContext source = context.kco().ᜄ(row, column, false);
				switch (source.ᜋ())
				{
				case 0:
				{
					FormulaNode sourceNode = Engine.ola().jvb().ᜀ(source);
					if (sourceNode != null)
					{
						result = EvaluateOperand2(sourceNode, source);
						FormulaCopier.ᜀ(result, source);
						return context.ᜎ();
					}
					break;
				}
				case 1:
					return ErrorValue.ᜇ;
				case 2:
					return context.ᜎ();
				}
			}
		}
		if (node == null)
		{
			return null;
		}
		switch (node.ᜄ())
		{
		case spr᫁.ᜁ:
			result = ReadValue(node, context);
			break;
		case spr᫁.ᜂ:
			result = EvaluateBinary(node, context);
			break;
		case spr᫁.ᜃ:
		case spr᫁.ᜅ:
			result = Evaluate2(node, context);
			break;
		}
		return result;
	}

	/// <summary>
	/// Dispatches on the first byte of ᜁ(). Several codes share one handler, and unlisted codes
	/// return null.
	/// </summary>
	private object EvaluateBinary(FormulaNode node, EvaluationContext context)
	{
		byte code = node.ᜁ()[0];
		switch (code)
		{
		case 3:
		case 18:
			return EvaluateCriteriaArgs(node, context);
		case 4:
		case 19:
			return EvaluateArrayFormula(node, context);
		case 5:
			return EvaluateArithmetic(node, context);
		case 6:
			return EvaluateCondition(node, context);
		case 7:
			return EvaluateAggregate2(node, context);
		case 8:
			return EvaluateConcatenation(node, context);
		case 9:
		case 10:
		case 11:
		case 12:
		case 13:
		case 14:
			return EvaluateArrayFormula2(node, context);
		case 15:
			return ResolveOperand(node, context);
		case 16:
			return EvaluatePair(node, context);
		case 17:
			return ResolveRangeOperation(node, context);
		case 20:
			return EvaluateNumeric(node, context);
		case 21:
			return EvaluateFirstChild(node, context);
		case 36:
		case 68:
		case 100:
			return ReadValue(node, context);
		default:
			return null;
		}
	}

	private object EvaluateFirstChild(FormulaNode node, EvaluationContext context)
	{
		FormulaNode child = (FormulaNode)node.ᜃ()[0];
		return EvaluateOperand2(child, context);
	}

	/// <summary>
	/// Unlike EvaluateOperand2, child kind ᜅ is not handled here. After conversion, null gives 0.0,
	/// a double is divided by 100 (25.0 gives 0.25), and any other type gives ErrorValue.ᜈ.
	/// </summary>
	private object EvaluateNumeric(FormulaNode node, EvaluationContext context)
	{
		FormulaNode child = (FormulaNode)node.ᜃ()[0];
		object obj;
		switch (child.ᜄ())
		{
		case spr᫁.ᜁ:
			obj = ReadValue(child, context);
			break;
		case spr᫁.ᜂ:
			obj = EvaluateBinary(child, context);
			break;
		case spr᫁.ᜃ:
			obj = Evaluate2(child, context);
			break;
		default:
			obj = null;
			break;
		}
		obj = ValueConverter.ᜁ(obj, Engine.ᜧ().mdd());
		if (obj == null)
		{
			return 0.0;
		}
		if (System.Type.GetTypeCode(obj.GetType()) == TypeCode.Double)
		{
			return (double)obj / 100.0;
		}
		return ErrorValue.ᜈ;
	}

	/// <summary>
	/// An error on the left is returned before the right side is evaluated. Both values are
	/// flattened into one list, and the result is a single row, so two scalars give a 1×2 array.
	/// </summary>
	private object EvaluatePair(FormulaNode node, EvaluationContext context)
	{
		FormulaNode first = (FormulaNode)node.ᜃ()[0];
		FormulaNode second = (FormulaNode)node.ᜃ()[1];
		object obj2 = EvaluateOperand2(first, context);
		if (obj2 is ErrorValue)
		{
			return obj2;
		}
		object obj3 = EvaluateOperand2(second, context);
		if (obj3 is ErrorValue)
		{
			return obj3;
		}
		ArrayList arrayList = new ArrayList();
		ValueConverter.ᜀ(arrayList, obj2);
		ValueConverter.ᜀ(arrayList, obj3);
		object[][] array = new object[1][]
		{
			new object[arrayList.Count]
		};
		for (int i = 0; i < arrayList.Count; i++)
		{
			array[0][i] = arrayList[i];
		}
		return array;
	}
}
