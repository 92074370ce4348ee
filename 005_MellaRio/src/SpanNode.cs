/*
 * Records one rectangular cell span with its sheet location and keeps one NodeSlot per sheet it
 * covers. The first BuildNode for a slot loads its cells, from the sheet's block table on the
 * current sheet or cell by cell otherwise. Later calls reuse the loaded cells and only position
 * them inside the requested range. ClassifyPosition compares the span with another rectangle.
 * ToString renders the span as start:end cell names.
 */
using System.Text;

internal partial class SpanNode
{
	internal CellLocation Location;

	internal int StartRow;

	internal int EndRow;

	internal short StartColumn;

	internal short EndColumn;

	/// <summary>
	/// Holds a single NodeSlot, or a NodeSlot[] for a multi-sheet span built from a
	/// PartitionedSequence.
	/// </summary>
	private object slots;

	/// <summary>
	/// Starts at 1 and grows by one on each BuildNode.
	/// </summary>
	internal int VisitCount = 1;

	public SpanNode(CellRange7 range, CellLocation location, ArgumentEvaluator evaluator)
	{
		Location = location;
		StartRow = range.FirstRow();
		StartColumn = (short)range.FirstColumn();
		EndRow = range.LastRow();
		EndColumn = (short)range.LastColumn();
		// A multi-sheet span whose evaluator is not a PartitionedSequence still gets a single
		// slot, which BuildNode resolves like a single-sheet slot.
		if (location.FirstSheet != location.LastSheet)
		{
			if (!(evaluator is PartitionedSequence))
			{
				slots = (new NodeSlot(evaluator));
				return;
			}
			// Child i becomes the slot that BuildNode reads from sheet FirstSheet + i.
			ArgumentEvaluator[] array = ((PartitionedSequence)evaluator).Children();
			NodeSlot[] array2 = new NodeSlot[array.Length];
			slots = array2;
			for (int i = 0; i < array2.Length; i++)
			{
				array2[i] = (new NodeSlot(array[i]));
			}
		}
		else
		{
			slots = (new NodeSlot(evaluator));
		}
	}

	/// <summary>
	/// Returns 0 for disjoint rectangles, 1 for a partial overlap, 2 when the span lies inside the
	/// given rectangle, 3 when they are equal, and 4 when the span contains it. For example, span
	/// rows 2..4, cols 1..3 against rows 1..5, cols 0..3 returns 2.
	/// </summary>
	internal int ClassifyPosition(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		if (EndRow < firstRow || StartRow > lastRow || EndColumn < firstColumn || StartColumn > lastColumn)
		{
			return 0;
		}
		if (StartRow < firstRow)
		{
			if (EndRow < lastRow || StartColumn > firstColumn || EndColumn < lastColumn)
			{
				return 1;
			}
			return 4;
		}
		if (StartRow > firstRow)
		{
			if (EndRow > lastRow || StartColumn < firstColumn || EndColumn > lastColumn)
			{
				return 1;
			}
			return 2;
		}
		if (EndRow < lastRow)
		{
			if (StartColumn < firstColumn || EndColumn > lastColumn)
			{
				return 1;
			}
			return 2;
		}
		if (EndRow > lastRow)
		{
			if (StartColumn > firstColumn || EndColumn < lastColumn)
			{
				return 1;
			}
			return 4;
		}
		if (StartColumn < firstColumn)
		{
			if (EndColumn < lastColumn)
			{
				return 1;
			}
			return 4;
		}
		if (StartColumn > firstColumn)
		{
			if (EndColumn > lastColumn)
			{
				return 1;
			}
			return 2;
		}
		if (EndColumn < lastColumn)
		{
			return 2;
		}
		if (EndColumn != lastColumn)
		{
			return 4;
		}
		return 3;
	}

	public ArgumentEvaluator BuildNode(CellRange7 range, ParseContext context)
	{
		VisitCount++;
		// When the span belongs to a sheet other than the current one, its cells are read with
		// StoreAt rather than from that sheet's block table.
		bool flag = Location.SheetIndex != context.CurrentSheetIndex();
		if (Location.FirstSheet == Location.LastSheet || slots is NodeSlot)
		{
			NodeSlot slot = (NodeSlot)slots;
			if (slot.IsLeaf())
			{
				if (!flag)
				{
					slot.FillCells(this, context.GetWorkbook().GetSheet(Location.FirstSheet).GetBlockTable(), context);
				}
				else
				{
					slot.StoreAt(this, Location.FirstSheet, context);
				}
			}
			return slot.Resolve(this, range, context);
		}
		NodeSlot[] array = (NodeSlot[])slots;
		ArgumentEvaluator[] array2 = new ArgumentEvaluator[array.Length];
		for (int num = 0; num < array2.Length; num++)
		{
			if (array[num].IsLeaf())
			{
				if (!flag)
				{
					array[num].FillCells(this, context.GetWorkbook().GetSheet(Location.FirstSheet + num).GetBlockTable(), context);
				}
				else
				{
					array[num].StoreAt(this, Location.FirstSheet + num, context);
				}
			}
			array2[num] = array[num].Resolve(this, range, context);
		}
		// The per-sheet evaluators are combined, sized to the requested range.
		return new PartitionedSequence(array2, range.RowCount(), range.ColumnCount());
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(DateConverter.GetCellName(StartRow, StartColumn));
		stringBuilder.Append(':');
		stringBuilder.Append(DateConverter.GetCellName(EndRow, EndColumn));
		return stringBuilder.ToString();
	}
}
