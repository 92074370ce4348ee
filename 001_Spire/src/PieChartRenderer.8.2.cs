/*
 * Moves pie-chart slice labels vertically so they stop overlapping. ArrangeGroup takes the first
 * pending label index and gathers the labels joined to it. It orders them by angle with
 * SeparateRange, pushes the first one clear of its adjacent slice's label, and stacks the rest one
 * gap apart up or down. It then passes the remaining indexes to LayoutChain. OverlapsWithin, which
 * treats rectangles closer than the gap as overlapping, drives that push and also CollectClusters,
 * which groups overlapping placement-0 labels and drops groups contained in others; only the Y of
 * label bounds is changed.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieChartRenderer
{
	private static void ArrangeGroup(ChartSeries présentation, ArrayList autoShapeIndexes, Rectangle requestScope, Rectangle firstRequestScope,
		ArrayList originAutoShapeIndexes)
	{
		ChartData2 plsa = présentation.Presentation();
		// With no pending index nothing is arranged and LayoutChain is not reached.
		if (autoShapeIndexes.Count < 1)
			return;

		float paddingBetwDistance = LayoutGap;
		DataSeries autoShapes = présentation.Values2();
		int autoShapeIndex = (int)autoShapeIndexes[0];
		SliceLabel firstAutoShape = autoShapes.GetItem(autoShapeIndex).GetLabel();
		// The seed index leaves the pending list before CollectConnected runs, and the group
		// starts with it.
		autoShapeIndexes.RemoveAt(0);
		ArrayList horizontalSelected = new ArrayList();
		horizontalSelected.Add(autoShapeIndex);
		CollectConnected(présentation, horizontalSelected, autoShapeIndexes, firstAutoShape);

		SliceLabel neighbourShape;
		SliceLabel theLast;
		float sizeToOlderPosition;
		float middleSizeToOlderPosition;
		// Positions 1 and 4 move the group upward (smaller Y) and test the top edge, while 2 and 3
		// move it downward and test the chart height. Positions 1 and 3 take the next slice as the
		// adjacent label and 2 and 4 the previous one, both wrapping around the series. Any other
		// position changes nothing before LayoutChain.
		switch (firstAutoShape.GetPosition())
		{
			case 1:
				// Sorting by ascending angle puts the group's first label next to the slice that
				// follows it.
				SeparateRange(présentation, horizontalSelected, 0, horizontalSelected.Count - 1, true);
				firstAutoShape = autoShapes.GetItem((int)horizontalSelected[0]).GetLabel();
				if ((int)horizontalSelected[0] != autoShapes.Count - 1)
					neighbourShape = autoShapes.GetItem((int)horizontalSelected[0] + 1).GetLabel();
				else
					neighbourShape = autoShapes.GetItem(0).GetLabel();

				// Example with a gap of 4: first Bottom 120 and neighbour Y 125 give a distance of
				// 5. Half of 5+4 is 4.5, so the first label goes to Y-4.5 and the neighbour to
				// Y+4.5.
				if (OverlapsWithin(firstAutoShape.Bounds, neighbourShape.Bounds, paddingBetwDistance))
				{
					sizeToOlderPosition = Math.Abs(neighbourShape.Bounds.Y - firstAutoShape.Bounds.Bottom);
					middleSizeToOlderPosition = (sizeToOlderPosition + paddingBetwDistance) / 2f;
					// An immovable neighbour stays put, so the first label takes the whole
					// distance plus the gap.
					if (neighbourShape.IsMovable)
					{
						firstAutoShape.Bounds.Y -= middleSizeToOlderPosition;
						neighbourShape.Bounds.Y += middleSizeToOlderPosition;
					}
					else
						firstAutoShape.Bounds.Y -= sizeToOlderPosition + paddingBetwDistance;
				}

				#region StackUpwards
				// Each label goes directly above the one before it, one gap apart, whether it
				// started above or below.
				for (int i = 1; i < horizontalSelected.Count; i++)
				{
					SliceLabel pnwWithStuff = autoShapes.GetItem((int)horizontalSelected[i]).GetLabel();
					// Example with a gap of 4: previous Y 100 and this label Y 110, Height 20 give
					// an offset of 30. The new Y is 76, so its Bottom of 96 sits 4 above the
					// previous label.
					float offsetToTop = pnwWithStuff.Bounds.Bottom - firstAutoShape.Bounds.Y;
					pnwWithStuff.Bounds.Y -= offsetToTop + paddingBetwDistance;
					firstAutoShape = pnwWithStuff;
				}
				#endregion

				theLast = autoShapes.GetItem((int)horizontalSelected[horizontalSelected.Count - 1]).GetLabel();
				// After stacking, the last label is the highest, so testing it alone tells whether
				// the group left the top.
				if (theLast.Bounds.Y < 0f)
				{
					for (int i = 0; i < horizontalSelected.Count; i++)
						originAutoShapeIndexes.Add((int)horizontalSelected[i]);
				}
				break;

			case 2:
				// A descending-angle order puts the first label beside the preceding slice.
				SeparateRange(présentation, horizontalSelected, 0, horizontalSelected.Count - 1, false);
				firstAutoShape = autoShapes.GetItem((int)horizontalSelected[0]).GetLabel();
				if ((int)horizontalSelected[0] != 0)
					neighbourShape = autoShapes.GetItem((int)horizontalSelected[0] - 1).GetLabel();
				else
					neighbourShape = autoShapes.GetItem(autoShapes.Count - 1).GetLabel();

				if (OverlapsWithin(firstAutoShape.Bounds, neighbourShape.Bounds, paddingBetwDistance))
				{
					sizeToOlderPosition = Math.Abs(neighbourShape.Bounds.Bottom - firstAutoShape.Bounds.Y);
					middleSizeToOlderPosition = (sizeToOlderPosition + paddingBetwDistance) / 2f;
					if (neighbourShape.IsMovable)
					{
						firstAutoShape.Bounds.Y += middleSizeToOlderPosition;
						neighbourShape.Bounds.Y -= middleSizeToOlderPosition;
					}
					else
						firstAutoShape.Bounds.Y += sizeToOlderPosition + paddingBetwDistance;
				}

				#region StackDownwards
				for (int i = 1; i < horizontalSelected.Count; i++)
				{
					SliceLabel pnwWithStuff = autoShapes.GetItem((int)horizontalSelected[i]).GetLabel();
					float offsetToBottom = firstAutoShape.Bounds.Bottom - pnwWithStuff.Bounds.Y;
					pnwWithStuff.Bounds.Y += offsetToBottom + paddingBetwDistance;
					firstAutoShape = pnwWithStuff;
				}
				#endregion

				theLast = autoShapes.GetItem((int)horizontalSelected[horizontalSelected.Count - 1]).GetLabel();
				// The last label is the lowest here; a Y beyond the chart height records the whole
				// group.
				if (theLast.Bounds.Y > plsa.GetHeight())
				{
					for (int i = 0; i < horizontalSelected.Count; i++)
						originAutoShapeIndexes.Add((int)horizontalSelected[i]);
				}
				break;

			case 3:
				SeparateRange(présentation, horizontalSelected, 0, horizontalSelected.Count - 1, true);
				firstAutoShape = autoShapes.GetItem((int)horizontalSelected[0]).GetLabel();
				if ((int)horizontalSelected[0] != autoShapes.Count - 1)
					neighbourShape = autoShapes.GetItem((int)horizontalSelected[0] + 1).GetLabel();
				else
					neighbourShape = autoShapes.GetItem(0).GetLabel();

				if (OverlapsWithin(firstAutoShape.Bounds, neighbourShape.Bounds, paddingBetwDistance))
				{
					sizeToOlderPosition = Math.Abs(neighbourShape.Bounds.Bottom - firstAutoShape.Bounds.Y);
					middleSizeToOlderPosition = (sizeToOlderPosition + paddingBetwDistance) / 2f;
					if (neighbourShape.IsMovable)
					{
						firstAutoShape.Bounds.Y += middleSizeToOlderPosition;
						neighbourShape.Bounds.Y -= middleSizeToOlderPosition;
					}
					else
						firstAutoShape.Bounds.Y += sizeToOlderPosition + paddingBetwDistance;
				}

				#region StackDownwards
				for (int i = 1; i < horizontalSelected.Count; i++)
				{
					SliceLabel pnwWithStuff = autoShapes.GetItem((int)horizontalSelected[i]).GetLabel();
					// Because this distance is an absolute value, a label already below the
					// previous bottom moves further down by that distance plus the gap.
					float offsetToBottom = Math.Abs(firstAutoShape.Bounds.Bottom - pnwWithStuff.Bounds.Y);
					pnwWithStuff.Bounds.Y += offsetToBottom + paddingBetwDistance;
					firstAutoShape = pnwWithStuff;
				}
				#endregion

				theLast = autoShapes.GetItem((int)horizontalSelected[horizontalSelected.Count - 1]).GetLabel();
				if (theLast.Bounds.Y > plsa.GetHeight())
				{
					for (int i = 0; i < horizontalSelected.Count; i++)
						originAutoShapeIndexes.Add((int)horizontalSelected[i]);
				}
				break;

			case 4:
				SeparateRange(présentation, horizontalSelected, 0, horizontalSelected.Count - 1, false);
				firstAutoShape = autoShapes.GetItem((int)horizontalSelected[0]).GetLabel();
				if ((int)horizontalSelected[0] != 0)
					neighbourShape = autoShapes.GetItem((int)horizontalSelected[0] - 1).GetLabel();
				else
					neighbourShape = autoShapes.GetItem(autoShapes.Count - 1).GetLabel();

				if (OverlapsWithin(firstAutoShape.Bounds, neighbourShape.Bounds, paddingBetwDistance))
				{
					sizeToOlderPosition = Math.Abs(neighbourShape.Bounds.Y - firstAutoShape.Bounds.Bottom);
					middleSizeToOlderPosition = (sizeToOlderPosition + paddingBetwDistance) / 2f;
					if (neighbourShape.IsMovable)
					{
						firstAutoShape.Bounds.Y -= middleSizeToOlderPosition;
						neighbourShape.Bounds.Y += middleSizeToOlderPosition;
					}
					else
						firstAutoShape.Bounds.Y -= sizeToOlderPosition + paddingBetwDistance;
				}

				#region StackUpwards
				for (int i = 1; i < horizontalSelected.Count; i++)
				{
					SliceLabel pnwWithStuff = autoShapes.GetItem((int)horizontalSelected[i]).GetLabel();
					// The absolute value means a label already above the previous top rises
					// further by that distance plus the gap.
					float offsetToTop = Math.Abs(firstAutoShape.Bounds.Y - pnwWithStuff.Bounds.Bottom);
					pnwWithStuff.Bounds.Y -= offsetToTop + paddingBetwDistance;
					firstAutoShape = pnwWithStuff;
				}
				#endregion

				theLast = autoShapes.GetItem((int)horizontalSelected[horizontalSelected.Count - 1]).GetLabel();
				if (theLast.Bounds.Y < 0f)
				{
					for (int i = 0; i < horizontalSelected.Count; i++)
						originAutoShapeIndexes.Add((int)horizontalSelected[i]);
				}
				break;
		}

		// The remaining pending indexes, minus everything this group consumed, go on to
		// LayoutChain.
		LayoutChain(présentation, autoShapeIndexes, requestScope, firstRequestScope, originAutoShapeIndexes);
	}

	/// <summary>
	/// Quicksort-style reordering of shapeIndexes[firstToMove..lastToMove] by label Angle,
	/// ascending when bottomToTop and descending otherwise. Example, ascending, angles 30,10,50,20:
	/// pivot 30 gives 20,10,30,50, and the left part then becomes 10,20.
	/// </summary>
	private static void SeparateRange(ChartSeries présentation, ArrayList shapeIndexes,
		int firstToMove, int lastToMove, bool bottomToTop)
	{
		// Ranges of fewer than two items or past the list end are already sorted; this also ends
		// the recursion.
		if (lastToMove >= shapeIndexes.Count)
			return;
		if (firstToMove >= shapeIndexes.Count)
			return;
		if (lastToMove <= firstToMove)
			return;

		DataSeries autoShapes = présentation.Values2();
		SliceLabel pivotShape = autoShapes.GetItem((int)shapeIndexes[firstToMove]).GetLabel();
		int movedCount = 0;
		for (int i = firstToMove + 1; i <= lastToMove; i++)
		{
			SliceLabel currentShape = autoShapes.GetItem((int)shapeIndexes[i]).GetLabel();
			bool moveBefore = bottomToTop
				? currentShape.Angle < pivotShape.Angle
				: currentShape.Angle > pivotShape.Angle;
			if (moveBefore)
			{
				// Inserting at the range start shifts the current item to i+1, so that slot is
				// removed. Items in between shift right, so i still reaches the next unseen item.
				shapeIndexes.Insert(firstToMove, shapeIndexes[i]);
				shapeIndexes.RemoveAt(i + 1);
				movedCount++;
			}
		}

		// The pivot now sits at firstToMove+movedCount, so the two sides are sorted without it.
		// Equal angles stay on its right.
		SeparateRange(présentation, shapeIndexes, firstToMove, firstToMove + movedCount - 1, bottomToTop);
		SeparateRange(présentation, shapeIndexes, firstToMove + movedCount + 1, lastToMove, bottomToTop);
	}

	/// <summary>
	/// Inflating both rectangles by half the gap makes any pair closer than the gap count as
	/// overlapping. Example with a gap of 4: X ranges 0–10 and 12–20 become −2–12 and 10–22, so
	/// they touch. Edges that only meet still count.
	/// </summary>
	private static bool OverlapsWithin(RectangleF rect1, RectangleF rect2, float paddingBetwDistance)
	{
		rect1 = new RectangleF(rect1.X, rect1.Y, rect1.Width, rect1.Height);
		rect2 = new RectangleF(rect2.X, rect2.Y, rect2.Width, rect2.Height);

		// A zero-sized first rectangle never overlaps; the second one gets no such test.
		if (rect1.Width == 0f) return false;
		if (rect1.Height == 0f) return false;

		rect1.Inflate(paddingBetwDistance / 2f, paddingBetwDistance / 2f);
		rect2.Inflate(paddingBetwDistance / 2f, paddingBetwDistance / 2f);

		// Each pass asks whether an edge of one rectangle lies within the other in both
		// directions. The swap lets the second pass test the first rectangle's edges.
		for (int pass = 0; pass < 2; pass++)
		{
			bool horizontal = (rect2.Left >= rect1.Left && rect2.Left <= rect1.Right)
				|| (rect2.Right >= rect1.Left && rect2.Right <= rect1.Right);
			bool vertical = (rect2.Bottom >= rect1.Top && rect2.Bottom <= rect1.Bottom)
				|| (rect2.Top >= rect1.Top && rect2.Top <= rect1.Bottom);
			if (horizontal && vertical)
				return true;

			RectangleF tmp = rect1;
			rect1 = rect2;
			rect2 = tmp;
		}
		return false;
	}

	private static ArrayList CollectClustersFromRect(ChartSeries pnwWithStuff, Rectangle rect)
	{
		return CollectClusters(pnwWithStuff, new RectangleF(rect.X, rect.Y, rect.Width, rect.Height));
	}

	/// <summary>
	/// For each placement-0 label that overlaps any other label, builds the sorted index list of
	/// itself and the placement-0 labels it overlaps. Overlapping labels of other placements
	/// trigger a cluster but are left out of it. The rectf argument plays no part in the result.
	/// </summary>
	private static ArrayList CollectClusters(ChartSeries pnwWithStuff, RectangleF rectf)
	{
		float paddingBetwDistance = LayoutGap;
		DataSeries autoShapes = pnwWithStuff.Values2();
		ArrayList result = new ArrayList();

		for (int i = 0; i < autoShapes.Count; i++)
		{
			if ((int)autoShapes.GetItem(i).GetLabel().GetPlacement() != 0)
				continue;

			ArrayList aes = new ArrayList();
			bool AESSelected = false;
			for (int j = 0; j < autoShapes.Count; j++)
			{
				if (i == j)
					continue;
				if (!OverlapsWithin(autoShapes.GetItem(i).GetLabel().Bounds, autoShapes.GetItem(j).GetLabel().Bounds, paddingBetwDistance))
					continue;

				AESSelected = true;
				if ((int)autoShapes.GetItem(j).GetLabel().GetPlacement() == 0)
					aes.Add(j);
			}

			if (AESSelected)
			{
				aes.Add(i);
				aes.Sort();
				result.Add(aes);
			}
		}

		// Drop clusters that are fully contained in another one
		for (int index = 0; index < result.Count; index++)
		{
			ArrayList cluster = (ArrayList)result[index];
			for (int other = index + 1; other < result.Count; other++)
			{
				ArrayList otherCluster = (ArrayList)result[other];
				// A larger cluster removes a smaller one it contains. Otherwise the current
				// cluster is dropped if the other contains it, so identical clusters collapse to
				// the later one.
				if (cluster.Count > otherCluster.Count)
				{
					if (ContainsAll(otherCluster, cluster))
					{
						result.RemoveAt(other);
						other--;
					}
				}
				else if (ContainsAll(cluster, otherCluster))
				{
					result.RemoveAt(index);
					// After a removal at index, stepping back and breaking restarts the scan at
					// the item that slid into that slot.
					index--;
					break;
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Returns true when every item of the first list occurs in the second list.
	/// </summary>
	private static bool ContainsAll(ArrayList shapeIndexes1, ArrayList shapeIndexes2)
	{
		// An empty first list returns true. Boxed ints compare by value through Contains.
		int index = 0;
		while (index < shapeIndexes1.Count)
		{
			if (!shapeIndexes2.Contains(shapeIndexes1[index]))
				return false;
			index++;
		}

		return true;
	}

	private static void NudgeFromRect(Rectangle baseRect, RectangleF rectf, ref float paddingBetwDistance)
	{
		RectangleF baseRectF = new RectangleF(baseRect.X, baseRect.Y, baseRect.Width, baseRect.Height);

		NudgeToFit(baseRectF, rectf, ref paddingBetwDistance);
	}

	/// <summary>
	/// Raises paddingBetwDistance to the largest distance rectf extends past any side of baseRect;
	/// it is never lowered and rectf is not moved. Example: base 0–100 with a padding of 4, and
	/// rectf left at −7 and bottom at 105, gives 7.
	/// </summary>
	private static void NudgeToFit(RectangleF baseRect, RectangleF rectf, ref float paddingBetwDistance)
	{
		float offsetToLeft;
		float offsetToTop;
		float offsetToRight;
		float offsetToBottome;

		if (rectf.Left < baseRect.Left)
		{
			offsetToLeft = baseRect.Left - rectf.Left;
			if (offsetToLeft > paddingBetwDistance)
				paddingBetwDistance = offsetToLeft;
		}

		if (rectf.Top < baseRect.Top)
		{
			offsetToTop = baseRect.Top - rectf.Top;
			if (offsetToTop > paddingBetwDistance)
				paddingBetwDistance = offsetToTop;
		}

		if (rectf.Right > baseRect.Right)
		{
			offsetToRight = rectf.Right - baseRect.Right;
			if (offsetToRight > paddingBetwDistance)
				paddingBetwDistance = offsetToRight;
		}

		if (rectf.Bottom > baseRect.Bottom)
		{
			offsetToBottome = rectf.Bottom - baseRect.Bottom;
			if (offsetToBottome > paddingBetwDistance)
				paddingBetwDistance = offsetToBottome;
		}
	}

	/// <summary>
	/// Share of a total as degrees. Example: 25 of 100 gives 90. A zero total gives 0 instead of
	/// dividing by zero.
	/// </summary>
	private static double ComputeSweepAngle(double numB, double numE)
	{
		if (numE == 0) return 0;
		return Math.Abs(numB) / numE * 360d;
	}

	/// <summary>
	/// Converts the integer rectangle to floats and returns whatever GetPieBounds produces for it
	/// with the light angle and elevation.
	/// </summary>
	internal static RectangleF ToScaledRectangle(Rectangle rect, double lightAngle, double elevation)
	{
		RectangleF rectf = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
		return GetPieBounds(rectf, lightAngle, elevation);
	}
}
