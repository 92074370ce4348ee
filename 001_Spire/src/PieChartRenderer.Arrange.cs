/*
 * Pushes apart the rectangles (amgq) of a series' chart elements so that elements sharing one
 * amhc() value stack with a fixed spacing. ArrangeItems takes the first pending index and uses
 * CollectConnected to pull every other pending index with the same amhc() value into one group. It
 * sorts the group with SortRange, separates the group's first element from its neighbouring point,
 * then places each later member a spacing away from the one before. For values 1 and 4 the stack
 * grows upward (Y decreasing); for 2 and 3 it grows downward. Any group whose last member passes 0
 * or the limit from model.__nc6f3ac57944a531490cd3990() has all its indices appended to overflow,
 * and the method recurses on the pending indices that remain.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieChartRenderer
{
	/// <summary>
	/// Consumes items: each call removes one group's indices and recurses on the rest, so the
	/// caller's list is empty on return. Indices whose amhc() is not 1 to 4 are removed too,
	/// without being moved.
	/// </summary>
	private static void ArrangeItems(ChartSeries3 series, ArrayList items, Rectangle bounds, Rectangle plotArea, ArrayList overflow)
	{
		ChartModel2 model = series.avkg();
		// Ends the recursion; every call removes at least the first index, so the list shrinks to
		// empty.
		if (items.Count < 1)
		{
			return;
		}
		float spacing = MaxRatio;
		PointCollection points = series.avko();
		// The first pending index picks the amhc() value for this round's group.
		int first = (int)items[0];
		ChartElement element = points.aeog(first).amig();
		items.RemoveAt(0);
		ArrayList group = new ArrayList();
		group.Add(first);
		// Moves every remaining index with the same amhc() value out of items and into group,
		// after first.
		CollectConnected(series, group, items, element);
		switch (element.amhc())
		{
		case 1:
		{
			// Values 1 and 3 sort with true; values 2 and 4 sort with false. The first sorted
			// member is the anchor that is checked against a neighbour.
			SortRange(series, group, 0, group.Count - 1, true);
			ChartElement current = series.avko().aeog((int)group[0]).amig();
			ChartElement neighbour;
			// The neighbour is the next point index, wrapping to point 0 when the anchor is the
			// last point.
			if ((int)group[0] != points.Count - 1)
			{
				neighbour = points.aeog((int)group[0] + 1).amig();
			}
			else
			{
				neighbour = points.aeog(0).amig();
			}
			// Moves the anchor up by the gap plus spacing. Example with spacing 4: anchor Bottom
			// 100 and neighbour Y 98 give gap 2, so the anchor moves up 6 and its Bottom 94 sits 4
			// above the neighbour. When neighbour.amgx is set, each moves 3 instead, in opposite
			// directions.
			if (IsOverlapping(current.amgq, neighbour.amgq, spacing))
			{
				float gap = Math.Abs(neighbour.amgq.Y - current.amgq.Bottom);
				float half = (gap + spacing) / 2f;
				if (!neighbour.amgx)
				{
					current.amgq.Y -= gap + spacing;
				}
				else
				{
					current.amgq.Y -= half;
					neighbour.amgq.Y += half;
				}
			}
			// The anchor's final position is the base that every later member chains from, in
			// sorted order.
			for (int k = 1; k < group.Count; k++)
			{
				ChartElement next = series.avko().aeog((int)group[k]).amig();
				// Next ends spacing above current, whichever side of current it started on.
				// Example: current Y 50, next Bottom 60, spacing 4 gives a 14 move, so next's
				// Bottom becomes 46, 4 above current's top.
				float distance = next.amgq.Bottom - current.amgq.Y;
				next.amgq.Y -= distance + spacing;
				current = next;
			}
			// Only the last member is tested, because in this case the stack grows upward and the
			// last member ends highest.
			ChartElement last = series.avko().aeog((int)group[group.Count - 1]).amig();
			// If the stack runs past the top edge, every index of the group is reported, not just
			// the ones beyond 0.
			if (last.amgq.Y < 0f)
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
			ChartElement current = series.avko().aeog((int)group[0]).amig();
			ChartElement neighbour;
			// The neighbour here is the previous point index, wrapping to the last point when the
			// anchor is point 0.
			if ((int)group[0] != 0)
			{
				neighbour = points.aeog((int)group[0] - 1).amig();
			}
			else
			{
				neighbour = points.aeog(points.Count - 1).amig();
			}
			// The anchor moves down until its top is spacing below the neighbour's Bottom.
			// Example: neighbour Bottom 50, anchor Y 47 and spacing 4 give gap 3, so the anchor
			// moves 7 to Y 54. When neighbour.amgx is set, both share the move.
			if (IsOverlapping(current.amgq, neighbour.amgq, spacing))
			{
				float gap = Math.Abs(neighbour.amgq.Bottom - current.amgq.Y);
				float half = (gap + spacing) / 2f;
				if (!neighbour.amgx)
				{
					current.amgq.Y += gap + spacing;
				}
				else
				{
					current.amgq.Y += half;
					neighbour.amgq.Y -= half;
				}
			}
			for (int k = 1; k < group.Count; k++)
			{
				ChartElement next = series.avko().aeog((int)group[k]).amig();
				// Each member's top lands spacing below the previous member's Bottom. Example:
				// Bottom 80, next Y 70, spacing 4 moves next by 14 to Y 84.
				float distance = current.amgq.Bottom - next.amgq.Y;
				next.amgq.Y += distance + spacing;
				current = next;
			}
			ChartElement last = series.avko().aeog((int)group[group.Count - 1]).amig();
			// The stack grows downward, so the last member is compared with the model's lower
			// limit.
			if (last.amgq.Y > model.__nc6f3ac57944a531490cd3990())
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
			// Same neighbour and overlap handling as value 1, but the anchor is pushed down rather
			// than up.
			SortRange(series, group, 0, group.Count - 1, true);
			ChartElement current = series.avko().aeog((int)group[0]).amig();
			ChartElement neighbour;
			if ((int)group[0] != points.Count - 1)
			{
				neighbour = points.aeog((int)group[0] + 1).amig();
			}
			else
			{
				neighbour = points.aeog(0).amig();
			}
			if (IsOverlapping(current.amgq, neighbour.amgq, spacing))
			{
				float gap = Math.Abs(neighbour.amgq.Bottom - current.amgq.Y);
				float half = (gap + spacing) / 2f;
				if (!neighbour.amgx)
				{
					current.amgq.Y += gap + spacing;
				}
				else
				{
					current.amgq.Y += half;
					neighbour.amgq.Y -= half;
				}
			}
			for (int k = 1; k < group.Count; k++)
			{
				ChartElement next = series.avko().aeog((int)group[k]).amig();
				// The distance is taken as an absolute value. This matches value 2's result only
				// when next starts above current's Bottom; otherwise next moves further than
				// spacing past it.
				float distance = Math.Abs(current.amgq.Bottom - next.amgq.Y);
				next.amgq.Y += distance + spacing;
				current = next;
			}
			ChartElement last = series.avko().aeog((int)group[group.Count - 1]).amig();
			if (last.amgq.Y > model.__nc6f3ac57944a531490cd3990())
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
			// Neighbour selection follows value 2, and the movement follows value 1: the anchor
			// and the chain are pushed upward.
			SortRange(series, group, 0, group.Count - 1, false);
			ChartElement current = series.avko().aeog((int)group[0]).amig();
			ChartElement neighbour;
			if ((int)group[0] != 0)
			{
				neighbour = points.aeog((int)group[0] - 1).amig();
			}
			else
			{
				neighbour = points.aeog(points.Count - 1).amig();
			}
			if (IsOverlapping(current.amgq, neighbour.amgq, spacing))
			{
				float gap = Math.Abs(neighbour.amgq.Y - current.amgq.Bottom);
				float half = (gap + spacing) / 2f;
				if (!neighbour.amgx)
				{
					current.amgq.Y -= gap + spacing;
				}
				else
				{
					current.amgq.Y -= half;
					neighbour.amgq.Y += half;
				}
			}
			for (int k = 1; k < group.Count; k++)
			{
				ChartElement next = series.avko().aeog((int)group[k]).amig();
				// The distance is absolute, so next ends spacing above current only when its
				// Bottom starts at or below current's top.
				float distance = Math.Abs(current.amgq.Y - next.amgq.Bottom);
				next.amgq.Y -= distance + spacing;
				current = next;
			}
			ChartElement last = series.avko().aeog((int)group[group.Count - 1]).amig();
			// The overflow check uses the top edge, as in value 1.
			if (last.amgq.Y < 0f)
			{
				for (int k = 0; k < group.Count; k++)
				{
					overflow.Add((int)group[k]);
				}
			}
			break;
		}
		}
		// Recurses on the indices not yet grouped; after this round they hold only other amhc()
		// values.
		ArrangeItems(series, items, bounds, plotArea, overflow);
	}

	/// <summary>
	/// Mutates both lists in place and returns group so the call can be chained. Any reference
	/// value, including the one whose element is passed in, decides membership by amhc() equality
	/// only.
	/// </summary>
	private static ArrayList CollectConnected(ChartSeries3 series, ArrayList group, ArrayList remaining, ChartElement reference)
	{
		for (int index = 0; index < remaining.Count; index++)
		{
			ChartElement element = series.avko().aeog((int)remaining[index]).amig();
			if (element.amhc() == reference.amhc())
			{
				group.Add(remaining[index]);
				remaining.RemoveAt(index);
				// Steps back so the element shifted into the vacated slot is also tested. Example:
				// removing index 2 of [a,b,c,d] moves d into slot 2, which is checked next.
				index--;
			}
		}
		return group;
	}

	/// <summary>
	/// Four lists are always created, one per amhc() value 1 to 4, and each item goes into the
	/// list for its value. Other values are dropped.
	/// </summary>
	private static object[] PartitionByLevel(ChartSeries3 series, ArrayList items)
	{
		object[] groups = new object[4];
		groups[0] = new ArrayList();
		groups[1] = new ArrayList();
		groups[2] = new ArrayList();
		groups[3] = new ArrayList();
		for (int index = 0; index < items.Count; index++)
		{
			ChartElement element = series.avko().aeog((int)items[index]).amig();
			switch (element.amhc())
			{
			case 1:
			case 2:
			case 3:
			case 4:
				((ArrayList)groups[element.amhc() - 1]).Add(items[index]);
				break;
			}
		}
		return groups;
	}

	/// <summary>
	/// Handles the first group exactly as ArrangeItems does. Only the recursion differs: the
	/// remaining groups go to ArrangeItems, not back to this method.
	/// </summary>
	private static void ArrangeItemsFromRow(ChartSeries3 series, ArrayList items, Rectangle bounds, Rectangle plotArea, ArrayList overflow)
	{
		ChartModel2 model = series.avkg();
		if (items.Count < 1)
		{
			return;
		}
		float spacing = MaxRatio;
		PointCollection points = series.avko();
		int first = (int)items[0];
		ChartElement element = points.aeog(first).amig();
		items.RemoveAt(0);
		ArrayList group = new ArrayList();
		group.Add(first);
		CollectConnected(series, group, items, element);
		switch (element.amhc())
		{
		case 1:
		{
			SortRange(series, group, 0, group.Count - 1, true);
			ChartElement current = series.avko().aeog((int)group[0]).amig();
			ChartElement neighbour;
			if ((int)group[0] != points.Count - 1)
			{
				neighbour = points.aeog((int)group[0] + 1).amig();
			}
			else
			{
				neighbour = points.aeog(0).amig();
			}
			if (IsOverlapping(current.amgq, neighbour.amgq, spacing))
			{
				float gap = Math.Abs(neighbour.amgq.Y - current.amgq.Bottom);
				float half = (gap + spacing) / 2f;
				if (!neighbour.amgx)
				{
					current.amgq.Y -= gap + spacing;
				}
				else
				{
					current.amgq.Y -= half;
					neighbour.amgq.Y += half;
				}
			}
			for (int k = 1; k < group.Count; k++)
			{
				ChartElement next = series.avko().aeog((int)group[k]).amig();
				float distance = next.amgq.Bottom - current.amgq.Y;
				next.amgq.Y -= distance + spacing;
				current = next;
			}
			ChartElement last = series.avko().aeog((int)group[group.Count - 1]).amig();
			if (last.amgq.Y < 0f)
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
			ChartElement current = series.avko().aeog((int)group[0]).amig();
			ChartElement neighbour;
			if ((int)group[0] != 0)
			{
				neighbour = points.aeog((int)group[0] - 1).amig();
			}
			else
			{
				neighbour = points.aeog(points.Count - 1).amig();
			}
			if (IsOverlapping(current.amgq, neighbour.amgq, spacing))
			{
				float gap = Math.Abs(neighbour.amgq.Bottom - current.amgq.Y);
				float half = (gap + spacing) / 2f;
				if (!neighbour.amgx)
				{
					current.amgq.Y += gap + spacing;
				}
				else
				{
					current.amgq.Y += half;
					neighbour.amgq.Y -= half;
				}
			}
			for (int k = 1; k < group.Count; k++)
			{
				ChartElement next = series.avko().aeog((int)group[k]).amig();
				float distance = current.amgq.Bottom - next.amgq.Y;
				next.amgq.Y += distance + spacing;
				current = next;
			}
			ChartElement last = series.avko().aeog((int)group[group.Count - 1]).amig();
			if (last.amgq.Y > model.__nc6f3ac57944a531490cd3990())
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
			ChartElement current = series.avko().aeog((int)group[0]).amig();
			ChartElement neighbour;
			if ((int)group[0] != points.Count - 1)
			{
				neighbour = points.aeog((int)group[0] + 1).amig();
			}
			else
			{
				neighbour = points.aeog(0).amig();
			}
			if (IsOverlapping(current.amgq, neighbour.amgq, spacing))
			{
				float gap = Math.Abs(neighbour.amgq.Bottom - current.amgq.Y);
				float half = (gap + spacing) / 2f;
				if (!neighbour.amgx)
				{
					current.amgq.Y += gap + spacing;
				}
				else
				{
					current.amgq.Y += half;
					neighbour.amgq.Y -= half;
				}
			}
			for (int k = 1; k < group.Count; k++)
			{
				ChartElement next = series.avko().aeog((int)group[k]).amig();
				float distance = Math.Abs(current.amgq.Bottom - next.amgq.Y);
				next.amgq.Y += distance + spacing;
				current = next;
			}
			ChartElement last = series.avko().aeog((int)group[group.Count - 1]).amig();
			if (last.amgq.Y > model.__nc6f3ac57944a531490cd3990())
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
			ChartElement current = series.avko().aeog((int)group[0]).amig();
			ChartElement neighbour;
			if ((int)group[0] != 0)
			{
				neighbour = points.aeog((int)group[0] - 1).amig();
			}
			else
			{
				neighbour = points.aeog(points.Count - 1).amig();
			}
			if (IsOverlapping(current.amgq, neighbour.amgq, spacing))
			{
				float gap = Math.Abs(neighbour.amgq.Y - current.amgq.Bottom);
				float half = (gap + spacing) / 2f;
				if (!neighbour.amgx)
				{
					current.amgq.Y -= gap + spacing;
				}
				else
				{
					current.amgq.Y -= half;
					neighbour.amgq.Y += half;
				}
			}
			for (int k = 1; k < group.Count; k++)
			{
				ChartElement next = series.avko().aeog((int)group[k]).amig();
				float distance = Math.Abs(current.amgq.Y - next.amgq.Bottom);
				next.amgq.Y -= distance + spacing;
				current = next;
			}
			ChartElement last = series.avko().aeog((int)group[group.Count - 1]).amig();
			if (last.amgq.Y < 0f)
			{
				for (int k = 0; k < group.Count; k++)
				{
					overflow.Add((int)group[k]);
				}
			}
			break;
		}
		}
		// The rest of items is handled by ArrangeItems, so after this call the caller's list is
		// empty as well.
		ArrangeItems(series, items, bounds, plotArea, overflow);
	}
}
