/*
 * Splits grid data into separate pieces by labelling the ranges that link to each other. Ranges
 * are flood-filled level by level outward from the boundary, with contour coordinates leading from
 * one level to the next. The number of fills at odd levels decides the result. When that number is
 * above one, ranges are relabelled by connected component, points are copied into one cell per
 * component and contour coordinates into matching tokens, which gives one CellPair per piece.
 * Labels live on the shared Range objects, and -1 marks a range not yet visited.
 */
using System.Collections.Generic;

internal sealed class GridBuilder
{
	private GridData data;

	public GridBuilder(GridData data)
	{
		this.data = data;
	}

	public CellPairList Build()
	{
		int num;
		// BuildSingle returns null when more than one group exists, so the list is used only when
		// num is -1, 0 or 1.
		CellPairList list = this.BuildSingle(out num);
		bool flag = num > 1;
		CellPairList result;
		if (flag)
		{
			result = this.BuildMany(num);
		}
		else
		{
			result = list;
		}
		return result;
	}

	private CellPairList BuildSingle(out int count)
	{
		count = this.CountGroups();
		bool flag = count == 1 || count == 0 || count == -1;
		CellPairList result;
		if (flag)
		{
			result = new CellPairList(1);
			result.Add(this.data.CreatePair());
		}
		else
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Depth-first fill that gives label to start and to every range reachable through links that
	/// are not closed, entering only ranges still labelled -1. Trace: start pushes two neighbours,
	/// so pending goes 2→1 and one is popped; it pushes none, so 1→0 and the other is popped; it
	/// pushes none, so 0→-1 and the loop ends.
	/// </summary>
	private void FloodFill(Range start, int label)
	{
		// A range is labelled before it is pushed, so it is pushed at most once and the capacity
		// is enough.
		Writer stack = new Writer(this.data.Ranges().Count());
		Range current = start;
		current.SetLabel(label);
		int pending = 0;
		for (;;)
		{
			for (int i = 0; i < 3; i++)
			{
				if (current.Links()[i].IsClosed())
				{
					continue;
				}
				Range next = current.Links()[i].GetOpposite(current);
				if (next != null && next.GetLabel() == -1)
				{
					next.SetLabel(label);
					stack.Push(next);
					pending++;
				}
			}
			pending--;
			if (pending < 0)
			{
				break;
			}
			current = stack.Pop();
		}
		start.SetLabel(label);
	}

	/// <summary>
	/// Resets every label to -1, then numbers the connected components 0, 1, 2 and so on in range
	/// order; these labels index the cells and tokens.
	/// </summary>
	private CellPairList BuildMany(int count)
	{
		int rangeCount = this.data.Ranges().Count();
		for (int i = 0; i < rangeCount; i++)
		{
			this.data.Ranges().Get(i).SetLabel(-1);
		}
		int label = 0;
		for (int i = 0; i < rangeCount; i++)
		{
			if (this.data.Ranges().Get(i).GetLabel() == -1)
			{
				this.FloodFill(this.data.Ranges().Get(i), label);
				label++;
			}
		}
		Column column = this.CreateColumn(count);
		TokenList tokens = this.CreateTokens(count);
		CellPairList result = new CellPairList(count);
		for (int i = 0; i < count; i++)
		{
			CellPair pair = new CellPair(column.GetCell(i), tokens.Get(i));
			// Labels and binds each new piece on its own; the count it returns is not used.
			GridBuilder builder = new GridBuilder(pair);
			builder.CountGroups();
			result.Add(pair);
		}
		return result;
	}

	/// <summary>
	/// Each point gets one PointCopy per distinct label among its ranges. The copy is stored at
	/// that label's index and added to that label's cell, so a point touching components 0 and 2
	/// leaves index 1 null.
	/// </summary>
	private Column CreateColumn(int count)
	{
		Column column = new Column(count);
		for (int i = 0; i < count; i++)
		{
			column.AddCell(new Cell());
		}
		List<int> labels = new List<int>();
		int pointCount = this.data.Points().Count();
		for (int i = 0; i < pointCount; i++)
		{
			labels.Clear();
			int rangeCount = this.data.Points().Get(i).Ranges().Count();
			for (int j = 0; j < rangeCount; j++)
			{
				int label = this.data.Points().Get(i).Ranges().Get(j).GetLabel();
				if (labels.IndexOf(label) == -1)
				{
					labels.Add(label);
				}
			}
			int labelCount = labels.Count;
			this.data.Points().Get(i).SetCopies(new PointCopy[count]);
			for (int j = 0; j < labelCount; j++)
			{
				Cell cell = column.GetCell(labels[j]);
				PointCopy copy;
				this.data.Points().Get(i).Copies()[labels[j]] = copy = new PointCopy(this.data.Points().Get(i));
				cell.AddCopy(copy);
			}
		}
		return column;
	}

	/// <summary>
	/// A contour between components 1 and 3 goes into tokens 1 and 3. One with both sides in
	/// component 2 is added only once.
	/// </summary>
	private TokenList CreateTokens(int count)
	{
		TokenList tokens = new TokenList(count);
		for (int i = 0; i < count; i++)
		{
			tokens.Add(new Token());
		}
		int coordinateCount = this.data.Coordinates().Count();
		for (int i = 0; i < coordinateCount; i++)
		{
			if (!this.data.Coordinates().Get(i).IsContour())
			{
				continue;
			}
			Coordinate coordinate = this.data.Coordinates().Get(i);
			Range first = coordinate.Ranges()[0];
			Range second = coordinate.Ranges()[1];
			if (first != null && second != null)
			{
				if (first.GetLabel() != second.GetLabel())
				{
					this.AddCoordinate(tokens, coordinate, first.GetLabel());
					this.AddCoordinate(tokens, coordinate, second.GetLabel());
				}
				else
				{
					this.AddCoordinate(tokens, coordinate, first.GetLabel());
				}
			}
			else if (first != null)
			{
				this.AddCoordinate(tokens, coordinate, first.GetLabel());
			}
			else if (second != null)
			{
				this.AddCoordinate(tokens, coordinate, second.GetLabel());
			}
		}
		return tokens;
	}

	/// <summary>
	/// Remaps the endpoints to this label's copies and adds nothing when both resolve to the same
	/// copy.
	/// </summary>
	private void AddCoordinate(TokenList tokens, Coordinate coordinate, int label)
	{
		PointCopy start = coordinate.Endpoints()[0].Copies()[label];
		PointCopy end = coordinate.Endpoints()[1].Copies()[label];
		if (!start.SameAs(end))
		{
			tokens.Get(label).Add(new Coordinate(start, end));
		}
	}

	/// <summary>
	/// -1 means there is no boundary, and no labelling or binding is done.
	/// </summary>
	private int CountGroups()
	{
		if (this.data.Boundary() == null)
		{
			return -1;
		}
		int count = this.LabelGroups();
		this.BindCoordinates();
		return count;
	}

	/// <summary>
	/// Level 0 is the boundary's inner range and everything it reaches. Each contour touching level
	/// L leads to an unlabelled range, which is filled as level L+1. No labels are reset first, so
	/// unvisited ranges must already hold -1. Example: an outer region, two level-1 regions and one
	/// level-2 region return 2.
	/// </summary>
	private int LabelGroups()
	{
		Token contour = new Token();
		int coordinateCount = this.data.Coordinates().Count();
		for (int i = 0; i < coordinateCount; i++)
		{
			if (this.data.Coordinates().Get(i).IsContour())
			{
				contour.Add(this.data.Coordinates().Get(i));
			}
		}
		Range range = this.data.Boundary().Segments().Get(0).InnerRange();
		int level = 0;
		int oddCount = 0;
		this.FloodFill(range, level);
		TokenList levels = new TokenList();
		levels.Add(new Token());
		levels.Add(new Token());
		int contourCount = contour.Count();
		for (int i = 0; i < contourCount; i++)
		{
			Coordinate coordinate = contour.Get(i);
			if (coordinate.Ranges()[0].GetLabel() == 0 || coordinate.Ranges()[1].GetLabel() == 0)
			{
				levels.Get(0).Add(coordinate);
			}
			else
			{
				levels.Get(1).Add(coordinate);
			}
		}
		while (levels.Get(level).Count() > 0)
		{
			for (int i = 0; i < levels.Get(level).Count(); i++)
			{
				range = this.FindUnlabeled(levels, level, i);
				if (range != null)
				{
					this.FloodFill(range, level + 1);
					if ((level + 1) % 2 == 1)
					{
						oddCount++;
					}
				}
			}
			// Contours still touching the new level stay in its bucket; the rest move to the
			// bucket for level+2.
			Token pending = levels.Get(level + 1);
			levels.Set(level + 1, new Token());
			levels.Add(new Token());
			for (int i = 0; i < pending.Count(); i++)
			{
				Coordinate coordinate = pending.Get(i);
				if (coordinate.Ranges()[0].GetLabel() == level + 1 || coordinate.Ranges()[1].GetLabel() == level + 1)
				{
					levels.Get(level + 1).Add(coordinate);
				}
				else
				{
					levels.Get(level + 2).Add(coordinate);
				}
			}
			level++;
		}
		return oddCount;
	}

	/// <summary>
	/// When both sides are unlabelled the second one wins; null means the contour leads nowhere
	/// new.
	/// </summary>
	private Range FindUnlabeled(TokenList levels, int level, int index)
	{
		Range result = null;
		if (levels.Get(level).Get(index).Ranges()[0].GetLabel() == -1)
		{
			result = levels.Get(level).Get(index).Ranges()[0];
		}
		if (levels.Get(level).Get(index).Ranges()[1].GetLabel() == -1)
		{
			result = levels.Get(level).Get(index).Ranges()[1];
		}
		return result;
	}

	/// <summary>
	/// The first pass binds non-contour coordinates whose non-null ranges all have even labels. The
	/// second binds the even side of each two-sided contour.
	/// </summary>
	private void BindCoordinates()
	{
		Queue<Coordinate> queue = new Queue<Coordinate>(this.data.Coordinates().Count());
		for (int i = 0; i < this.data.Coordinates().Count(); i++)
		{
			queue.Enqueue(this.data.Coordinates().Get(i));
		}
		// The queue is filled before the loop, so coordinates appended during this pass are
		// skipped; the second pass rereads the count.
		int count = queue.Count;
		for (int i = 0; i < count; i++)
		{
			Coordinate coordinate = queue.Dequeue();
			if (coordinate.IsContour())
			{
				continue;
			}
			Range first = coordinate.Ranges()[0];
			Range second = coordinate.Ranges()[1];
			bool flag = (first != null || second != null)
				&& (first == null || first.GetLabel() % 2 == 0)
				&& (second == null || second.GetLabel() % 2 == 0);
			if (flag)
			{
				Binder.Bind(this.data, coordinate, false);
			}
		}
		count = this.data.Coordinates().Count();
		for (int i = 0; i < count; i++)
		{
			Coordinate coordinate = this.data.Coordinates().Get(i);
			if (!coordinate.IsContour() || coordinate.Ranges()[0] == null || coordinate.Ranges()[1] == null)
			{
				continue;
			}
			if (coordinate.Ranges()[0].GetLabel() % 2 == 0)
			{
				Binder.Bind(this.data, coordinate.Ranges()[0], true);
			}
			else if (coordinate.Ranges()[1].GetLabel() % 2 == 0)
			{
				Binder.Bind(this.data, coordinate.Ranges()[1], true);
			}
		}
	}
}
