/*
 * Holds the LayoutBox segments of one ChartSeries and orders them for layout. GroupSegments and
 * GroupSegmentsWith split the boxes into four lists: primary bars, secondary bars, primary lines
 * and secondary lines. They may reverse those lists, then join them into one new list. Bars are
 * reversed only within runs that share a group index, through ReverseGroups, while line lists are
 * reversed as a whole. The series given to the constructor supplies the owner for new boxes, the
 * axes and the data range.
 */
using System.Collections;

internal partial class SegmentList : CollectionBase, ISegmentList
{
	/// <summary>
	/// Set only by the constructor, and dereferenced by Add and both grouping methods.
	/// </summary>
	private ChartSeries series;

	public LayoutBox this[int index]
	{
		get
		{
			return (LayoutBox)base.List[index];
		}
	}

	public ElementBase Add(int index)
	{
		LayoutBox box = new LayoutBox(series, series.GetOwner(), index);
		// Writing to InnerList skips the CollectionBase OnInsert and OnValidate hooks.
		base.InnerList.Add(box);
		return box;
	}

	public int AppendSegment(LayoutBox box)
	{
		// Returns the zero-based position at which the box was stored.
		return base.InnerList.Add(box);
	}

	internal SegmentList(ChartSeries series)
	{
		this.series = series;
	}

	/// <summary>
	/// Counts boxes whose IsEnabled is true; an empty list gives 0.
	/// </summary>
	internal int ActiveCount
	{
		get
		{
			int num = 0;
			foreach (LayoutBox item in this)
			{
				if (item.IsEnabled())
				{
					num++;
				}
			}
			return num;
		}
	}

	internal int EnabledCount
	{
		get
		{
			int num = 0;
			foreach (LayoutBox item in this)
			{
				if (item.IsEnabled())
				{
					num++;
				}
			}
			return num;
		}
	}

	internal ArrayList GroupSegments(bool reverse, bool byAxis)
	{
		ArrayList barBoxes = GetByKind(BoxKind.Bar, false);
		ArrayList secondaryBarBoxes = GetByKind(BoxKind.Bar, true);
		ArrayList lineBoxes = GetByKind(BoxKind.Line, false);
		ArrayList secondaryLineBoxes = GetByKind(BoxKind.Line, true);
		bool firstReversed = series.GetFirstAxis().IsReversed();
		bool secondReversed = series.GetSecondAxis().IsReversed();
		bool primaryFirst = true;
		ArrayList cells = series.GetDataRange().GetCells();
		// Only the first cell of the data range decides the order; an empty range keeps primary
		// boxes first.
		if (cells.Count > 0 && ((CellItem)cells[0]).IsSecondary())
		{
			primaryFirst = false;
		}
		// Set when the first box of either bar list is stacked or clustered.
		bool stacked = false;
		if (barBoxes.Count > 0)
		{
			CellItem cell = ((LayoutBox)barBoxes[0]).GetCell();
			if (cell.IsStacked() || cell.IsClustered())
			{
				stacked = true;
			}
		}
		if (secondaryBarBoxes.Count > 0)
		{
			CellItem secondaryCell = ((LayoutBox)secondaryBarBoxes[0]).GetCell();
			if (secondaryCell.IsStacked() || secondaryCell.IsClustered())
			{
				stacked = true;
			}
		}
		// For example, with byAxis true, no stacked bars and a first axis that is not reversed,
		// reorder is true; with byAxis false, reorder simply equals stacked.
		bool reorder = byAxis ? (stacked ? secondReversed : !firstReversed) : stacked;
		if (reverse && reorder)
		{
			barBoxes = ReverseGroups(barBoxes);
			secondaryBarBoxes = ReverseGroups(secondaryBarBoxes);
			lineBoxes.Reverse();
			secondaryLineBoxes.Reverse();
		}
		ArrayList result = new ArrayList();
		// Whichever side comes first goes first among the bars and again among the lines.
		if (primaryFirst)
		{
			result.AddRange(barBoxes);
			result.AddRange(secondaryBarBoxes);
			result.AddRange(lineBoxes);
			result.AddRange(secondaryLineBoxes);
		}
		else
		{
			result.AddRange(secondaryBarBoxes);
			result.AddRange(barBoxes);
			result.AddRange(secondaryLineBoxes);
			result.AddRange(lineBoxes);
		}
		return result;
	}

	private ArrayList GetByKind(BoxKind kind)
	{
		ArrayList arrayList = new ArrayList();
		int num = 0;
		while (true)
		{
			if (num < base.Count)
			{
				LayoutBox item = this[num];
				if (item.GetKind() == kind)
				{
					arrayList.Add(item);
				}
				num++;
				continue;
			}
			return arrayList;
		}
	}

	/// <summary>
	/// Returns the earliest box on that side, or null when none matches.
	/// </summary>
	internal LayoutBox FindFirstOfSide(int side)
	{
		foreach (LayoutBox item in base.InnerList)
		{
			if (item.GetSide() == side)
			{
				return item;
			}
		}
		return null;
	}

	internal ArrayList GroupSegmentsWith(bool reverse, bool byAxis, CellItem cell)
	{
		ArrayList barBoxes = GetByKind(BoxKind.Bar, false);
		ArrayList secondaryBarBoxes = GetByKind(BoxKind.Bar, true);
		ArrayList lineBoxes = GetByKind(BoxKind.Line, false);
		ArrayList secondaryLineBoxes = GetByKind(BoxKind.Line, true);
		bool firstReversed = series.GetFirstAxis().IsReversed();
		bool secondReversed = series.GetSecondAxis().IsReversed();
		// The given cell is used only when there are no primary bars, so it must then be non-null.
		if (barBoxes.Count > 0)
		{
			cell = ((LayoutBox)barBoxes[0]).GetCell();
		}
		bool stacked = cell.IsStacked() || cell.IsClustered();
		bool reorder = byAxis ? (stacked ? secondReversed : !firstReversed) : stacked;
		if (reverse && reorder)
		{
			barBoxes = ReverseGroups(barBoxes);
			secondaryBarBoxes = ReverseGroups(secondaryBarBoxes);
			lineBoxes.Reverse();
			secondaryLineBoxes.Reverse();
		}
		ArrayList result = new ArrayList();
		// Unlike GroupSegments, this method always places primary boxes before secondary ones.
		result.AddRange(barBoxes);
		result.AddRange(secondaryBarBoxes);
		result.AddRange(lineBoxes);
		result.AddRange(secondaryLineBoxes);
		return result;
	}

	private ArrayList ReverseGroups(ArrayList boxes)
	{
		if (boxes.Count <= 0)
		{
			// An empty input is returned as the same list, not as a copy.
			return boxes;
		}
		CellItem current = null;
		ArrayList result = new ArrayList();
		ArrayList groups = new ArrayList();
		current = ((LayoutBox)boxes[0]).GetCell();
		ArrayList group = new ArrayList();
		group.Add(boxes[0]);
		groups.Add(group);
		// Splits the boxes into runs of consecutive boxes with the same group index. Boxes
		// A,B,C,D,E with indices 0,0,1,1,1 come out as B,A,E,D,C, because the order of the runs is
		// kept.
		for (int i = 1; i < boxes.Count; i++)
		{
			LayoutBox box = (LayoutBox)boxes[i];
			if (box.GetCell().GetGroupIndex() != current.GetGroupIndex())
			{
				current = box.GetCell();
				group = new ArrayList();
				group.Add(boxes[i]);
				groups.Add(group);
			}
			else
			{
				ArrayList lastGroup = (ArrayList)groups[groups.Count - 1];
				lastGroup.Add(boxes[i]);
			}
		}
		for (int j = 0; j < groups.Count; j++)
		{
			ArrayList reversedGroup = (ArrayList)groups[j];
			reversedGroup.Reverse();
			result.AddRange(reversedGroup);
		}
		return result;
	}

	private ArrayList GetByKind(BoxKind kind, bool secondary)
	{
		ArrayList arrayList = new ArrayList();
		int num = 0;
		while (true)
		{
			if (num < base.Count)
			{
				LayoutBox item = this[num];
				// The secondary flag must match exactly, so each box falls into exactly one of the
				// four lists built per kind.
				if (item.GetKind() == kind && item.GetCell().IsSecondary() == secondary)
				{
					arrayList.Add(item);
				}
				num++;
				continue;
			}
			return arrayList;
		}
	}

	public void InsertSegment(int index, LayoutBox box)
	{
		base.InnerList.Insert(index, box);
	}

	/// <summary>
	/// Any line box, or any bar whose cell is visible, makes this true; an empty list gives false.
	/// </summary>
	internal bool AnyMatch
	{
		get
		{
			if (base.InnerList == null)
			{
				return false;
			}
			foreach (LayoutBox box in base.InnerList)
			{
				if (box.GetKind() == BoxKind.Line)
				{
					return true;
				}
				if (box.GetKind() == BoxKind.Bar && box.GetCell().IsVisible())
				{
					return true;
				}
			}
			return false;
		}
	}
}
