/*
 * Spreads out overlapping label-like rectangles of a series' data points, one group at a time.
 * LayoutItems and ArrangeItems each take the first pending index and use MoveMatchingIndices to
 * pull every pending index with the same GetRotationCategory value into a group. They sort the
 * group and clear its first item from its ring neighbour in the point list. Each later item is
 * then stacked a gap away from the one before, upward for categories 1 and 4 and downward for 2
 * and 3. A group whose last item leaves the plot area is added to overflow, and ArrangeItems
 * recurses until pending is empty. PartitionByKind splits an index list into the same four
 * categories without moving anything.
 */
#pragma warning disable 1591

internal partial struct PieChartRenderer
{
	/// <summary>
	/// Consumes pending destructively: each call removes one whole category group, so the recursion
	/// ends after at most as many calls as there are distinct categories left. A category outside 1
	/// to 4 still removes its group from pending, but those bounds are not changed and nothing is
	/// added to overflow.
	/// </summary>
	private static void ArrangeItems(Series2 series, System.Collections.ArrayList pending, System.Drawing.Rectangle outerBounds, System.Drawing.Rectangle innerBounds, System.Collections.ArrayList overflow)
	{
		PlotArea2 plotArea = series.agwj();
		// An empty pending list is the base case of the recursion.
		if (pending.Count < 1)
		{
			return;
		}
		float gap = defaultGap;
		DataPointList points = series.agwr();
		// The first pending index picks the category for this round, and it is removed before
		// matching so it is not added to the group twice.
		int firstIndex = (int)pending[0];
		DocumentRenderer first = points.hiz(firstIndex).arrr();
		pending.RemoveAt(0);
		System.Collections.ArrayList group = new System.Collections.ArrayList();
		group.Add(firstIndex);
		MoveMatchingIndices(series, group, pending, first);
		switch (first.GetRotationCategory())
		{
			case 1:
			{
				// Cases 1 and 3 sort with true, cases 2 and 4 with false, so the group order
				// differs by category before stacking.
				SortRange(series, group, 0, group.Count - 1, true);
				DocumentRenderer current = series.agwr().hiz((int)group[0]).arrr();
				DocumentRenderer neighbour;
				// The neighbour is the next point in series order, wrapping from the last index to
				// 0. With a single point, the neighbour is the item itself.
				if ((int)group[0] != points.Count - 1)
				{
					neighbour = points.hiz((int)group[0] + 1).arrr();
				}
				else
				{
					neighbour = points.hiz(0).arrr();
				}
				// Only the group's first item is cleared from its neighbour. Later items are
				// placed relative to it in the loop below.
				if (RectanglesTouch(current.bounds, neighbour.bounds, gap))
				{
					float overlap = System.Math.Abs(neighbour.bounds.Y - current.bounds.Bottom);
					// With neighbour.Y = 50, current.Bottom = 56 and gap 2: overlap is 6 and half
					// is 4. A rotated neighbour shares the move, with current going up 4 (bottom
					// 52) and neighbour going down 4 (top 54). Otherwise current alone goes up 8,
					// leaving its bottom at 48, two units above the neighbour.
					float half = (overlap + gap) / 2f;
					if (neighbour.isRotated)
					{
						current.bounds.Y -= half;
						neighbour.bounds.Y += half;
					}
					else
					{
						current.bounds.Y -= overlap + gap;
					}
				}
				// Chains each item above the previous one, so every move depends on the item
				// before it having already been placed.
				for (int k = 1; k < group.Count; k++)
				{
					DocumentRenderer next = series.agwr().hiz((int)group[k]).arrr();
					// Because the distance is absolute, the move is the same size whichever side
					// next lies on. With current.Y = 100, next.Bottom = 110 and gap 2, next goes
					// up 12, leaving its bottom at 98.
					float distance = System.Math.Abs(current.bounds.Y - next.bounds.Bottom);
					next.bounds.Y -= distance + gap;
					current = next;
				}
				DocumentRenderer last = series.agwr().hiz((int)group[group.Count - 1]).arrr();
				// A negative top on the last stacked item means the chain was pushed past the top
				// edge, so every index of the group goes to overflow, not just the ones outside.
				if (last.bounds.Y < 0f)
				{
					for (int k = 0; k < group.Count; k++)
					{
						overflow.Add((int)group[k]);
					}
				}
				break;
			}
			case 2:
			{
				SortRange(series, group, 0, group.Count - 1, false);
				DocumentRenderer current = series.agwr().hiz((int)group[0]).arrr();
				DocumentRenderer neighbour;
				// Categories 2 and 4 use the previous point as the neighbour, wrapping from index
				// 0 to the last index.
				if ((int)group[0] != 0)
				{
					neighbour = points.hiz((int)group[0] - 1).arrr();
				}
				else
				{
					neighbour = points.hiz(points.Count - 1).arrr();
				}
				if (RectanglesTouch(current.bounds, neighbour.bounds, gap))
				{
					// This mirrors case 1 downward. The gap is measured from the neighbour's
					// bottom to the current top, and current moves down by overlap plus gap, or by
					// half of that when the neighbour is rotated.
					float overlap = System.Math.Abs(neighbour.bounds.Bottom - current.bounds.Y);
					float half = (overlap + gap) / 2f;
					if (neighbour.isRotated)
					{
						current.bounds.Y += half;
						neighbour.bounds.Y -= half;
					}
					else
					{
						current.bounds.Y += overlap + gap;
					}
				}
				// Each next item is pushed below the previous one so its top sits one gap under
				// the previous bottom.
				for (int k = 1; k < group.Count; k++)
				{
					DocumentRenderer next = series.agwr().hiz((int)group[k]).arrr();
					float distance = System.Math.Abs(current.bounds.Bottom - next.bounds.Y);
					next.bounds.Y += distance + gap;
					current = next;
				}
				DocumentRenderer last = series.agwr().hiz((int)group[group.Count - 1]).arrr();
				// The downward chain overflows when its last top lies beyond the value returned by
				// the plot area member, and then the whole group is reported.
				if (last.bounds.Y > plotArea.__n4e07408562bedb8b60ce05c1())
				{
					for (int k = 0; k < group.Count; k++)
					{
						overflow.Add((int)group[k]);
					}
				}
				break;
			}
			case 3:
			{
				// Category 3 takes the next-index neighbour and sort flag of case 1 but moves
				// downward like case 2.
				SortRange(series, group, 0, group.Count - 1, true);
				DocumentRenderer current = series.agwr().hiz((int)group[0]).arrr();
				DocumentRenderer neighbour;
				if ((int)group[0] != points.Count - 1)
				{
					neighbour = points.hiz((int)group[0] + 1).arrr();
				}
				else
				{
					neighbour = points.hiz(0).arrr();
				}
				if (RectanglesTouch(current.bounds, neighbour.bounds, gap))
				{
					float overlap = System.Math.Abs(neighbour.bounds.Bottom - current.bounds.Y);
					float half = (overlap + gap) / 2f;
					if (neighbour.isRotated)
					{
						current.bounds.Y += half;
						neighbour.bounds.Y -= half;
					}
					else
					{
						current.bounds.Y += overlap + gap;
					}
				}
				for (int k = 1; k < group.Count; k++)
				{
					DocumentRenderer next = series.agwr().hiz((int)group[k]).arrr();
					float distance = System.Math.Abs(current.bounds.Bottom - next.bounds.Y);
					next.bounds.Y += distance + gap;
					current = next;
				}
				DocumentRenderer last = series.agwr().hiz((int)group[group.Count - 1]).arrr();
				if (last.bounds.Y > plotArea.__n4e07408562bedb8b60ce05c1())
				{
					for (int k = 0; k < group.Count; k++)
					{
						overflow.Add((int)group[k]);
					}
				}
				break;
			}
			case 4:
			{
				// Category 4 takes the previous-index neighbour and sort flag of case 2 but moves
				// upward like case 1, with the same check against a negative top.
				SortRange(series, group, 0, group.Count - 1, false);
				DocumentRenderer current = series.agwr().hiz((int)group[0]).arrr();
				DocumentRenderer neighbour;
				if ((int)group[0] != 0)
				{
					neighbour = points.hiz((int)group[0] - 1).arrr();
				}
				else
				{
					neighbour = points.hiz(points.Count - 1).arrr();
				}
				if (RectanglesTouch(current.bounds, neighbour.bounds, gap))
				{
					float overlap = System.Math.Abs(neighbour.bounds.Y - current.bounds.Bottom);
					float half = (overlap + gap) / 2f;
					if (neighbour.isRotated)
					{
						current.bounds.Y -= half;
						neighbour.bounds.Y += half;
					}
					else
					{
						current.bounds.Y -= overlap + gap;
					}
				}
				for (int k = 1; k < group.Count; k++)
				{
					DocumentRenderer next = series.agwr().hiz((int)group[k]).arrr();
					float distance = System.Math.Abs(current.bounds.Y - next.bounds.Bottom);
					next.bounds.Y -= distance + gap;
					current = next;
				}
				DocumentRenderer last = series.agwr().hiz((int)group[group.Count - 1]).arrr();
				if (last.bounds.Y < 0f)
				{
					for (int k = 0; k < group.Count; k++)
					{
						overflow.Add((int)group[k]);
					}
				}
				break;
			}
		}
		// Whatever categories are left in pending are handled by the next call, and overflow
		// gathers the indices from every round.
		ArrangeItems(series, pending, outerBounds, innerBounds, overflow);
	}

	/// <summary>
	/// Removes matches from pending and appends them to group in their pending order. The returned
	/// list is the same group instance that was passed in.
	/// </summary>
	private static System.Collections.ArrayList MoveMatchingIndices(Series2 series, System.Collections.ArrayList group, System.Collections.ArrayList pending, DocumentRenderer reference)
	{
		for (int i = 0; i < pending.Count; i++)
		{
			DocumentRenderer item = series.agwr().hiz((int)pending[i]).arrr();
			if (item.GetRotationCategory() != reference.GetRotationCategory())
			{
				continue;
			}
			group.Add(pending[i]);
			// Stepping i back after the removal re-examines the element that shifted into slot i.
			// Without it, every item right after a match would be skipped.
			pending.RemoveAt(i);
			i--;
		}
		return group;
	}

	/// <summary>
	/// Bucket 0 to 3 holds the indices of categories 1 to 4, each in input order. Indices of any
	/// other category appear in no bucket, and the input list is left unchanged.
	/// </summary>
	private static object[] PartitionByKind(Series2 series, System.Collections.ArrayList indices)
	{
		// The buckets are typed as object, so callers must cast each one back to ArrayList.
		object[] buckets = new object[4];
		buckets[0] = new System.Collections.ArrayList();
		buckets[1] = new System.Collections.ArrayList();
		buckets[2] = new System.Collections.ArrayList();
		buckets[3] = new System.Collections.ArrayList();
		for (int i = 0; i < indices.Count; i++)
		{
			DocumentRenderer item = series.agwr().hiz((int)indices[i]).arrr();
			int kind = item.GetRotationCategory();
			switch (kind)
			{
				case 1: ((System.Collections.ArrayList)buckets[0]).Add(indices[i]); break;
				case 2: ((System.Collections.ArrayList)buckets[1]).Add(indices[i]); break;
				case 3: ((System.Collections.ArrayList)buckets[2]).Add(indices[i]); break;
				case 4: ((System.Collections.ArrayList)buckets[3]).Add(indices[i]); break;
			}
		}
		return buckets;
	}

	/// <summary>
	/// Runs the same first-round placement as ArrangeItems on the first pending group, then hands
	/// the remaining pending indices and the shared overflow list to ArrangeItems.
	/// </summary>
	private static void LayoutItems(Series2 series, System.Collections.ArrayList pending, System.Drawing.Rectangle outerBounds, System.Drawing.Rectangle innerBounds, System.Collections.ArrayList overflow)
	{
		PlotArea2 plotArea = series.agwj();
		if (pending.Count < 1)
		{
			return;
		}
		float gap = defaultGap;
		DataPointList points = series.agwr();
		int firstIndex = (int)pending[0];
		DocumentRenderer first = points.hiz(firstIndex).arrr();
		pending.RemoveAt(0);
		System.Collections.ArrayList group = new System.Collections.ArrayList();
		group.Add(firstIndex);
		// Shrinks pending in place, so the caller's list comes back empty once the recursion below
		// finishes.
		MoveMatchingIndices(series, group, pending, first);
		switch (first.GetRotationCategory())
		{
			case 1:
			{
				SortRange(series, group, 0, group.Count - 1, true);
				DocumentRenderer current = series.agwr().hiz((int)group[0]).arrr();
				DocumentRenderer neighbour;
				if ((int)group[0] != points.Count - 1)
				{
					neighbour = points.hiz((int)group[0] + 1).arrr();
				}
				else
				{
					neighbour = points.hiz(0).arrr();
				}
				if (RectanglesTouch(current.bounds, neighbour.bounds, gap))
				{
					float overlap = System.Math.Abs(neighbour.bounds.Y - current.bounds.Bottom);
					float half = (overlap + gap) / 2f;
					if (neighbour.isRotated)
					{
						current.bounds.Y -= half;
						neighbour.bounds.Y += half;
					}
					else
					{
						current.bounds.Y -= overlap + gap;
					}
				}
				for (int k = 1; k < group.Count; k++)
				{
					DocumentRenderer next = series.agwr().hiz((int)group[k]).arrr();
					float distance = System.Math.Abs(current.bounds.Y - next.bounds.Bottom);
					next.bounds.Y -= distance + gap;
					current = next;
				}
				DocumentRenderer last = series.agwr().hiz((int)group[group.Count - 1]).arrr();
				if (last.bounds.Y < 0f)
				{
					for (int k = 0; k < group.Count; k++)
					{
						overflow.Add((int)group[k]);
					}
				}
				break;
			}
			case 2:
			{
				SortRange(series, group, 0, group.Count - 1, false);
				DocumentRenderer current = series.agwr().hiz((int)group[0]).arrr();
				DocumentRenderer neighbour;
				if ((int)group[0] != 0)
				{
					neighbour = points.hiz((int)group[0] - 1).arrr();
				}
				else
				{
					neighbour = points.hiz(points.Count - 1).arrr();
				}
				if (RectanglesTouch(current.bounds, neighbour.bounds, gap))
				{
					float overlap = System.Math.Abs(neighbour.bounds.Bottom - current.bounds.Y);
					float half = (overlap + gap) / 2f;
					if (neighbour.isRotated)
					{
						current.bounds.Y += half;
						neighbour.bounds.Y -= half;
					}
					else
					{
						current.bounds.Y += overlap + gap;
					}
				}
				for (int k = 1; k < group.Count; k++)
				{
					DocumentRenderer next = series.agwr().hiz((int)group[k]).arrr();
					float distance = System.Math.Abs(current.bounds.Bottom - next.bounds.Y);
					next.bounds.Y += distance + gap;
					current = next;
				}
				DocumentRenderer last = series.agwr().hiz((int)group[group.Count - 1]).arrr();
				if (last.bounds.Y > plotArea.__n4e07408562bedb8b60ce05c1())
				{
					for (int k = 0; k < group.Count; k++)
					{
						overflow.Add((int)group[k]);
					}
				}
				break;
			}
			case 3:
			{
				SortRange(series, group, 0, group.Count - 1, true);
				DocumentRenderer current = series.agwr().hiz((int)group[0]).arrr();
				DocumentRenderer neighbour;
				if ((int)group[0] != points.Count - 1)
				{
					neighbour = points.hiz((int)group[0] + 1).arrr();
				}
				else
				{
					neighbour = points.hiz(0).arrr();
				}
				if (RectanglesTouch(current.bounds, neighbour.bounds, gap))
				{
					float overlap = System.Math.Abs(neighbour.bounds.Bottom - current.bounds.Y);
					float half = (overlap + gap) / 2f;
					if (neighbour.isRotated)
					{
						current.bounds.Y += half;
						neighbour.bounds.Y -= half;
					}
					else
					{
						current.bounds.Y += overlap + gap;
					}
				}
				for (int k = 1; k < group.Count; k++)
				{
					DocumentRenderer next = series.agwr().hiz((int)group[k]).arrr();
					float distance = System.Math.Abs(current.bounds.Bottom - next.bounds.Y);
					next.bounds.Y += distance + gap;
					current = next;
				}
				DocumentRenderer last = series.agwr().hiz((int)group[group.Count - 1]).arrr();
				if (last.bounds.Y > plotArea.__n4e07408562bedb8b60ce05c1())
				{
					for (int k = 0; k < group.Count; k++)
					{
						overflow.Add((int)group[k]);
					}
				}
				break;
			}
			case 4:
			{
				SortRange(series, group, 0, group.Count - 1, false);
				DocumentRenderer current = series.agwr().hiz((int)group[0]).arrr();
				DocumentRenderer neighbour;
				if ((int)group[0] != 0)
				{
					neighbour = points.hiz((int)group[0] - 1).arrr();
				}
				else
				{
					neighbour = points.hiz(points.Count - 1).arrr();
				}
				if (RectanglesTouch(current.bounds, neighbour.bounds, gap))
				{
					float overlap = System.Math.Abs(neighbour.bounds.Y - current.bounds.Bottom);
					float half = (overlap + gap) / 2f;
					if (neighbour.isRotated)
					{
						current.bounds.Y -= half;
						neighbour.bounds.Y += half;
					}
					else
					{
						current.bounds.Y -= overlap + gap;
					}
				}
				for (int k = 1; k < group.Count; k++)
				{
					DocumentRenderer next = series.agwr().hiz((int)group[k]).arrr();
					float distance = System.Math.Abs(current.bounds.Y - next.bounds.Bottom);
					next.bounds.Y -= distance + gap;
					current = next;
				}
				DocumentRenderer last = series.agwr().hiz((int)group[group.Count - 1]).arrr();
				if (last.bounds.Y < 0f)
				{
					for (int k = 0; k < group.Count; k++)
					{
						overflow.Add((int)group[k]);
					}
				}
				break;
			}
		}
		// Continues with ArrangeItems rather than LayoutItems, so only the first group is placed
		// here.
		ArrangeItems(series, pending, outerBounds, innerBounds, overflow);
	}
}
