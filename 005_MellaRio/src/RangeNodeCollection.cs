/*
 * Keeps a worksheet's list of CellStyle6 nodes, each holding an ArrayList of CellRange4
 * rectangles, and keeps those ranges in step with edits to the sheet. The copy operations
 * (ApplyInsert, ApplyDelete, ApplyReplace) intersect each source range with a row band, a column
 * band or a rectangle, then move the piece to its destination. The piece becomes a new node here,
 * or, when the source is this same collection, it is merged into the source node's own list.
 * ApplyUpdate re-splits ranges after row or column inserts and deletes, then rewrites formula
 * bytes through UpdateFormulas. The removal methods delete any node left with no ranges.
 */
using System;
using System.Collections;
internal class RangeNodeCollection : CollectionBase
{
	/// <summary>
	/// Supplies row data, formula text and the sorter, and is passed as the sheet when nodes are
	/// copied.
	/// </summary>
	private WorksheetRecord worksheet;
	internal WorksheetRecord Owner
	{
		get
		{
			return worksheet;
		}
	}

	/// <summary>
	/// -1 means unset; HasChanges counts any other value as a change, CopyFrom carries it over and
	/// LoadState resets it.
	/// </summary>
	private int activeIndex = -1;
	internal RangeNodeCollection(WorksheetRecord sheet)
	{
		worksheet = sheet;
	}

	/// <summary>
	/// Appends the node without touching the other nodes, unlike AddFlattened, and returns the new
	/// index.
	/// </summary>
	internal int AddNode(CellStyle6 node)
	{
		InnerList.Add(node);
		return Count - 1;
	}

	public int AddNew()
	{
		CellStyle6 @var = new CellStyle6(this);
		InnerList.Add(@var);
		return Count - 1;
	}

	/// <summary>
	/// Removes each of the node's ranges from every stored node before appending, so afterwards
	/// only the new node covers those cells. Stored nodes emptied by this are deleted. The new node
	/// is not in the list during the removal, so it keeps its own ranges.
	/// </summary>
	public int AddFlattened(CellStyle6 node)
	{
		for (int i = 0; i < node.GetRanges().Count; i++)
		{
			CellRange4 value = (CellRange4)node.GetRanges()[i];
			RemoveRange(value);
		}
		InnerList.Add(node);
		return Count - 1;
	}

	public CellStyle6 this[int index]
	{
		get
		{
			return (CellStyle6)InnerList[index];
		}
	}

	/// <summary>
	/// The shifting itself is done by each node's Offset; this only passes start and offset to
	/// every node.
	/// </summary>
	public void ShiftAll(int start, int offset)
	{
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				CellStyle6 @var = (CellStyle6)enumerator.Current;
				@var.Offset(start, offset);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			disposable?.Dispose();
		}
	}

	public void RemoveRange(CellRange4 range)
	{
		CellStyle6 node = null;
		for (int i = 0; i < Count; i++)
		{
			node = this[i];
			node.RemoveRange(range);
			if (node.GetRanges().Count > 0)
			{
				continue;
			}
			// The i-- after RemoveAt keeps the loop on the same index, where the next node has
			// just slid in; without it that node would be skipped.
			RemoveAt(i--);
		}
	}

	/// <summary>
	/// Works like RemoveRange, but the except node, matched by reference, is neither trimmed nor
	/// removed.
	/// </summary>
	internal void RemoveRangeFrom(CellRange4 range, CellStyle6 except)
	{
		CellStyle6 node = null;
		for (int i = 0; i < Count; i++)
		{
			node = this[i];
			if (node == except)
			{
				continue;
			}
			node.RemoveRange(range);
			if (node.GetRanges().Count > 0)
			{
				continue;
			}
			RemoveAt(i--);
		}
	}

	/// <summary>
	/// Finds the node for one cell. A stored node whose matching range is exactly that cell is
	/// returned itself. A larger covering range gives a new copy cut down to the cell. If nothing
	/// covers the cell, a new node holding only that cell is returned. Only the first covering
	/// range found counts, and neither new node is added to the list.
	/// </summary>
	public CellStyle6 GetOrCreateNode(int row, int column)
	{
		CellRange4 cell = default(CellRange4);
		cell.FirstRow = row;
		cell.LastRow = row;
		cell.FirstColumn = column;
		cell.LastColumn = column;
		CellStyle6 spr = null;
		for (int i = 0; i < Count; i++)
		{
			spr = this[i];
			for (int j = 0; j < spr.GetRanges().Count; j++)
			{
				CellRange4 spr2 = (CellRange4)spr.GetRanges()[j];
				if (row < spr2.FirstRow || row > spr2.LastRow || column < spr2.FirstColumn || column > spr2.LastColumn)
				{
					continue;
				}
				if (spr2.FirstRow == spr2.LastRow && spr2.FirstColumn == spr2.LastColumn)
				{
					return spr;
				}
				CellStyle6 spr3 = new CellStyle6(this);
				// The copy is made with a null CopyContext.
				spr3.CopyFrom(spr, cell, Owner, null);
				return spr3;
			}
		}
		CellStyle6 created = new CellStyle6(this);
		created.GetRanges().Add(cell);
		return created;
	}

	/// <summary>
	/// Appends a deep copy of every source node after the existing ones; nodes already here are
	/// kept.
	/// </summary>
	internal void CopyFrom(RangeNodeCollection source)
	{
		for (int i = 0; i < source.Count; i++)
		{
			CellStyle6 extentList = source[i];
			CellStyle6 @var = new CellStyle6(this);
			@var.CopyFrom(extentList);
			AddNode(@var);
		}
		activeIndex = source.activeIndex;
	}

	private void RefreshBounds()
	{
		int outFirstTrackNumber = 0;
		int outLastTrackNumber = 0;
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				CellStyle6 @var = (CellStyle6)enumerator.Current;
				@var.GetBounds(out outFirstTrackNumber, out outLastTrackNumber);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			disposable?.Dispose();
		}
	}

	/// <summary>
	/// Takes rows startRow..endRow of every source range and moves them so that startRow lands on
	/// destinationRow; columns stay the same. Example: with startRow 8, destinationRow 20 and an
	/// intersection covering rows 8-10, FirstRow is 8-8+20=20 and LastRow is 10-8+20=22.
	/// </summary>
	internal void ApplyInsert(RangeNodeCollection source, int startRow, int destinationRow, int endRow, CopyContext context)
	{
		RefreshBounds();
		for (int i = 0; i < source.Count; i++)
		{
			CellStyle6 @var = source[i];
			// The count is read once, so the loop walks only the ranges present at the start, even
			// if MergeRange adds to this same list.
			int count = @var.GetRanges().Count;
			for (int j = 0; j < count; j++)
			{
				CellRange4 spr = (CellRange4)@var.GetRanges()[j];
				object intersection = RangeOperations.IntersectRows(spr, startRow, endRow);
				if (intersection != null)
				{
					CellRange4 value = (CellRange4)intersection;
					CellRange4 value2 = default(CellRange4);
					value2.FirstRow = value.FirstRow - startRow + destinationRow;
					value2.FirstColumn = value.FirstColumn;
					value2.LastRow = value.LastRow - value.FirstRow + value2.FirstRow;
					value2.LastColumn = value.LastColumn;
					// The reference test decides the case: a copy inside one collection grows the
					// existing node rather than adding a node for each piece.
					if ((object)source != this)
					{
						CellStyle6 spr2 = new CellStyle6(this);
						spr2.CopyFrom(@var, value2, worksheet, context);
						InnerList.Add(spr2);
					}
					else
					{
						RangeOperations.MergeRange(@var.GetRanges(), value2);
					}
				}
			}
		}
	}

	/// <summary>
	/// The column counterpart of ApplyInsert: the intersected block keeps its width and its rows,
	/// and keeps its offset from startColumn, measured from destinationColumn.
	/// </summary>
	internal void ApplyDelete(RangeNodeCollection source, int startColumn, int destinationColumn, int endColumn, CopyContext context)
	{
		RefreshBounds();
		for (int i = 0; i < source.Count; i++)
		{
			CellStyle6 @var = source[i];
			int count = @var.GetRanges().Count;
			for (int j = 0; j < count; j++)
			{
				CellRange4 spr = (CellRange4)@var.GetRanges()[j];
				object intersection = RangeOperations.IntersectColumns(spr, startColumn, endColumn);
				if (intersection != null)
				{
					CellRange4 value = (CellRange4)intersection;
					CellRange4 value2 = default(CellRange4);
					value2.FirstRow = value.FirstRow;
					value2.LastRow = value.LastRow;
					// Example: with startColumn 2, destinationColumn 10 and an intersection
					// covering columns 3-4, the new columns are 11-12.
					value2.FirstColumn = value.FirstColumn - startColumn + destinationColumn;
					value2.LastColumn = value.LastColumn - value.FirstColumn + value2.FirstColumn;
					if ((object)source != this)
					{
						CellStyle6 spr2 = new CellStyle6(this);
						spr2.CopyFrom(@var, value2, worksheet, context);
						InnerList.Add(spr2);
					}
					else
					{
						RangeOperations.MergeRange(@var.GetRanges(), value2);
					}
				}
			}
		}
	}

	/// <summary>
	/// Does nothing when skip is true. Otherwise both axes move by the offset between the two
	/// origins. Example: sourceRange starts at (2,3) and destinationRange at (10,1); an
	/// intersection at rows 4-5, columns 3-6 goes to rows 12-13, columns 1-4.
	/// </summary>
	internal void ApplyReplace(RangeNodeCollection source, CellRange4 sourceRange, CellRange4 destinationRange, CopyContext context, bool skip)
	{
		if (skip)
		{
			return;
		}
		RefreshBounds();
		for (int i = 0; i < source.Count; i++)
		{
			CellStyle6 @var = source[i];
			int count = @var.GetRanges().Count;
			for (int j = 0; j < count; j++)
			{
				CellRange4 spr = (CellRange4)@var.GetRanges()[j];
				object intersection = RangeOperations.Intersect(spr, sourceRange);
				if (intersection != null)
				{
					CellRange4 value = (CellRange4)intersection;
					CellRange4 value2 = default(CellRange4);
					value2.FirstRow = value.FirstRow - sourceRange.FirstRow + destinationRange.FirstRow;
					value2.FirstColumn = value.FirstColumn - sourceRange.FirstColumn + destinationRange.FirstColumn;
					value2.LastRow = value.LastRow - value.FirstRow + value2.FirstRow;
					value2.LastColumn = value.LastColumn - value.FirstColumn + value2.FirstColumn;
					if ((object)source != this)
					{
						CellStyle6 spr2 = new CellStyle6(this);
						spr2.CopyFrom(@var, value2, worksheet, context);
						InnerList.Add(spr2);
					}
					else
					{
						RangeOperations.MergeRange(@var.GetRanges(), value2);
					}
				}
			}
		}
	}

	internal void ApplyUpdate(CellRange4 range, int count, Criteria3 action, WorksheetRecord sheet, bool copyMode)
	{
		RowCollection rows = worksheet.GetRows();
		CellStyle6 spr5 = null;
		for (int i = 0; i < Count; i++)
		{
			spr5 = this[i];
			if (spr5.GetRanges() == null || spr5.GetRanges().Count == 0)
			{
				continue;
			}
			// The bounds are read before the split and act as the base position for the formula
			// rewrite.
			spr5.GetBounds(out var startRow, out var startColumn);
			bool flag = spr5.IsShared();
			ArrayList arrayList = new ArrayList();
			ArrayList arrayList2 = new ArrayList();
			switch (action)
			{
			case Criteria3.DeleteRows:
				RangeOperations.SplitForRowDelete(spr5.GetRanges(), rows.GetSheet().GetMaxIndex(), range, count, arrayList, arrayList2);
				break;
			case Criteria3.InsertColumns:
				RangeOperations.SplitForColumnInsert(spr5.GetRanges(), rows.GetSheet().GetMaxIndex(), range, count, arrayList, arrayList2);
				break;
			case Criteria3.DeleteColumns:
				RangeOperations.SplitForColumnDelete(spr5.GetRanges(), rows.GetSheet().GetMaxIndex(), range, count, arrayList, arrayList2);
				break;
			case Criteria3.InsertRows:
				RangeOperations.SplitForRowInsert(spr5.GetRanges(), rows.GetSheet().GetMaxIndex(), range, count, arrayList, arrayList2);
				break;
			}
			// A node that is not shared takes both split lists back and gets one formula rewrite
			// from its old bounds.
			if (!flag)
			{
				spr5.GetRanges().Clear();
				spr5.GetRanges().AddRange(arrayList);
				spr5.GetRanges().AddRange(arrayList2);
				UpdateFormulas(false, spr5, range, count, action, sheet, copyMode, startRow, startColumn);
				continue;
			}
			spr5.GetRanges().Clear();
			if (arrayList.Count != 0)
			{
				spr5.GetRanges().AddRange(arrayList);
				UpdateFormulas(false, spr5, range, count, action, sheet, copyMode, startRow, startColumn);
			}
			if (arrayList2.Count == 0)
			{
				continue;
			}
			// When both lists are non-empty, the clone goes in at index i, ahead of the original.
			// The i++ then moves past the original, so it is not processed again.
			if (arrayList.Count != 0)
			{
				CellStyle6 copy = new CellStyle6(this);
				copy.CloneFrom(spr5);
				spr5 = copy;
				InnerList.Insert(i, spr5);
				i++;
			}
			spr5.GetRanges().AddRange(arrayList2);
			int[] array = spr5.GetAnchor();
			int anchorRow = array[0];
			int anchorColumn = array[1];
			// The second list's ranges are rewritten from the node's anchor, with the base shifted
			// by UpdateFormulas.
			UpdateFormulas(true, spr5, range, count, action, sheet, copyMode, anchorRow, anchorColumn);
		}
	}

	/// <summary>
	/// When adjust is true, the base row or column moves by count in the direction of the action.
	/// Example: InsertRows with count 3 and startRow 10 gives 13, while 10 is still passed as the
	/// original. Formula2 is only rewritten for Between and NotBetween.
	/// </summary>
	private void UpdateFormulas(bool adjust, CellStyle6 node, CellRange4 range, int count, Criteria3 action, WorksheetRecord sheet, bool copyMode, int startRow, int startColumn)
	{
		int num = startRow;
		int num2 = startColumn;
		if (adjust)
		{
			switch (action)
			{
			case Criteria3.DeleteRows:
				num -= count;
				break;
			case Criteria3.InsertColumns:
				num2 += count;
				break;
			case Criteria3.DeleteColumns:
				num2 -= count;
				break;
			case Criteria3.InsertRows:
				num += count;
				break;
			}
		}
		if (node.Formula1 != null)
		{
			byte[] formula1 = node.Formula1;
			CellRecordWriter.UpdateReferences(range, count, action, sheet, copyMode, formula1, 0, formula1.Length - 1, num, num2, startRow, startColumn);
			node.Formula1 = formula1;
		}
		if (node.GetOperator() == CriterionOperator.Between || node.GetOperator() == CriterionOperator.NotBetween)
		{
			if (node.Formula2 != null)
			{
				byte[] formula2 = node.Formula2;
				CellRecordWriter.UpdateReferences(range, count, action, sheet, copyMode, formula2, 0, formula2.Length - 1, num, num2, startRow, startColumn);
				node.Formula2 = formula2;
			}
		}
	}

	internal void ApplyToNodes(int start, int count)
	{
		// A count of 0 does nothing; otherwise each node's ApplyTo gets start, count and the
		// worksheet.
		if (count != 0)
		{
			IEnumerator enumerator = GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					CellStyle6 @var = (CellStyle6)enumerator.Current;
					@var.ApplyTo(start, count, worksheet);
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				disposable?.Dispose();
			}
		}
	}

	internal void RemoveFromNodes(int start, int count)
	{
		// Mirrors ApplyToNodes, but calls each node's RemoveFrom.
		if (count != 0)
		{
			IEnumerator enumerator = GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					CellStyle6 @var = (CellStyle6)enumerator.Current;
					@var.RemoveFrom(start, count, worksheet);
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				disposable?.Dispose();
			}
		}
	}

	internal int ActiveIndex
	{
		get
		{
			return activeIndex;
		}
		set
		{
			activeIndex = value;
		}
	}

	/// <summary>
	/// True when activeIndex is set, and false for an empty list. Otherwise the worksheet's formula
	/// text is parsed as a cell reference. The result is true only if an enabled
	/// Expression-category node has a range containing that cell.
	/// </summary>
	internal bool HasChanges
	{
		get
		{
			if (activeIndex != -1)
			{
				return true;
			}
			if (Count == 0)
			{
				return false;
			}
			string text = worksheet.GetFormulaText();
			int row = 0;
			int column = 0;
			DateConverter3.ParseCellReference(text, out row, out column);
			IEnumerator enumerator = GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					CellStyle6 @var = (CellStyle6)enumerator.Current;
					if (@var.GetCategory() != CategoryKind.Expression || !@var.IsEnabled())
					{
						continue;
					}
					ArrayList arrayList = @var.GetRanges();
					if (arrayList == null || arrayList.Count == 0)
					{
						continue;
					}
					IEnumerator enumerator2 = arrayList.GetEnumerator();
					try
					{
						while (enumerator2.MoveNext())
						{
							CellRange4 spr = (CellRange4)enumerator2.Current;
							if (row >= spr.FirstRow && row <= spr.LastRow && column >= spr.FirstColumn && column <= spr.LastColumn)
							{
								return true;
							}
						}
					}
					finally
					{
						if (enumerator2 is IDisposable disposable)
						{
							disposable.Dispose();
						}
					}
				}
				return false;
			}
			finally
			{
				IDisposable disposable2 = enumerator as IDisposable;
				disposable2?.Dispose();
			}
		}
	}

	internal void LoadState(byte[] data)
	{
		// Reads a 32-bit integer starting at byte 10, so data needs at least 14 bytes or
		// BitConverter throws. A value of -1 leaves the sorter and activeIndex unchanged.
		int num = BitConverter.ToInt32(data, 10);
		if (num != -1)
		{
			worksheet.GetSorter().SetIndex(num);
			activeIndex = -1;
		}
	}

	/// <summary>
	/// Returns true at the first node that reports IsChanged. Each node checked has GetBounds
	/// called on it first.
	/// </summary>
	internal bool IsConsistent()
	{
		for (int i = 0; i < Count; i++)
		{
			this[i].GetBounds(out var _, out var _);
			if (this[i].IsChanged())
			{
				return true;
			}
		}
		return false;
	}
}
