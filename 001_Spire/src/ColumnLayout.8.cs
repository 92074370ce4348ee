/*
 * Helpers for laying out chart labels: sorting point indices by a label key, grouping label
 * rectangles that overlap within a tolerance, measuring how far a rectangle spills past bounds,
 * and turning values and pie slices into angles and boxes. CollectRanges reorders an index list in
 * place, keyed on each point's label dmy. GetRectangleClusters uses IntersectsWithTolerance for
 * each pair and ContainsAll to drop nested clusters. MeasureEdgeGaps only raises a maximum held by
 * the caller, so one variable can collect the worst overflow across many rectangles.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial struct ColumnLayout
{
	/// <summary>
	/// In-place quicksort of the index range start..end inclusive; out-of-range or empty ranges end
	/// the recursion.
	/// </summary>
	private static void CollectRanges(ChartSeries2 series, ArrayList indices, int start, int end, bool ascending)
	{
		if (end >= indices.Count)
			return;
		if (start >= indices.Count)
			return;
		if (end <= start)
			return;
		// The first entry is the pivot; entries whose key belongs before it are moved in front of
		// it.
		SliceLabel2 pivot = series.oeq().GetEntry((int)indices[start]).dok();
		int movedCount = 0;
		for (int index = start + 1; index <= end; index++)
		{
			SliceLabel2 current = series.oeq().GetEntry((int)indices[index]).dok();
			// Entries with keys equal to the pivot's stay on its right.
			bool move = ascending ? current.dmy < pivot.dmy : current.dmy > pivot.dmy;
			if (move)
			{
				// Inserting at start shifts the pivot and everything after it right by one, so the
				// copied entry now sits at index+1, and the pivot ends at start+movedCount.
				indices.Insert(start, indices[index]);
				indices.RemoveAt(index + 1);
				movedCount++;
			}
		}
		CollectRanges(series, indices, start, start + movedCount - 1, ascending);
		CollectRanges(series, indices, start + movedCount + 1, end, ascending);
	}

	private static bool IntersectsWithTolerance(RectangleF first, RectangleF second, float tolerance)
	{
		first = new RectangleF(first.X, first.Y, first.Width, first.Height);
		second = new RectangleF(second.X, second.Y, second.Width, second.Height);
		// A zero-sized first rectangle never counts as overlapping, even after inflation.
		if (first.Width == 0 || first.Height == 0)
			return false;
		// Each side grows by tolerance/2, so with tolerance 4 two rectangles 3 apart now overlap
		// by 1.
		first.Inflate(tolerance / 2, tolerance / 2);
		second.Inflate(tolerance / 2, tolerance / 2);
		// The second pass swaps roles, so the case where first's edges fall inside second is also
		// tested.
		for (int pass = 0; pass < 2; pass++)
		{
			bool horizontal = (second.Left >= first.Left && second.Left <= first.Right) || (second.Right >= first.Left && second.Right <= first.Right);
			if (horizontal)
			{
				if ((second.Bottom >= first.Top && second.Bottom <= first.Bottom) || (second.Top >= first.Top && second.Top <= first.Bottom))
					return true;
			}
			RectangleF rect = first;
			first = second;
			second = rect;
		}
		return false;
	}

	private static ArrayList GetRectangleGroups(ChartSeries2 series, Rectangle bounds)
	{
		return GetRectangleClusters(series, ShapeLayoutHelper.ToRectangleF(bounds));
	}

	private static ArrayList GetRectangleClusters(ChartSeries2 series, RectangleF bounds)
	{
		float tolerance = OffsetScale;
		PointCollection points = series.oeq();
		ArrayList clusters = new ArrayList();
		for (int index = 0; index < points.Count; index++)
		{
			// Points whose value here is nonzero never start a cluster and are never added to one.
			if ((int)points.__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__n7902699be42c8a8e46fbbb45() != 0)
				continue;
			ArrayList group = new ArrayList();
			bool overlaps = false;
			for (int other = 0; other < points.Count; other++)
			{
				if (index == other)
					continue;
				if (!IntersectsWithTolerance(points.GetEntry(index).dok().dmt, points.GetEntry(other).dok().dmt, tolerance))
					continue;
				// Set before the filter below, so a point overlapping only excluded points still
				// yields a group holding just itself.
				overlaps = true;
				if ((int)points.__n5feceb66ffc86f38d952786c(other).__n2c624232cdd221771294dfbb().__n7902699be42c8a8e46fbbb45() != 0)
					continue;
				group.Add(other);
			}
			if (overlaps)
			{
				group.Add(index);
				group.Sort();
				clusters.Add(group);
			}
		}
		// Drops any cluster contained in another; with {1,2} and {1,2,3} only the latter survives,
		// and of two equal clusters the later is kept.
		for (int outer = 0; outer < clusters.Count; outer++)
		{
			ArrayList current = (ArrayList)clusters[outer];
			for (int inner = outer + 1; inner < clusters.Count; inner++)
			{
				ArrayList candidate = (ArrayList)clusters[inner];
				if (current.Count > candidate.Count)
				{
					if (ContainsAll(candidate, current))
					{
						clusters.RemoveAt(inner);
						inner--;
					}
				}
				else if (ContainsAll(current, candidate))
				{
					clusters.RemoveAt(outer);
					outer--;
					break;
				}
			}
		}
		return clusters;
	}

	/// <summary>
	/// Returns true when items is empty.
	/// </summary>
	private static bool ContainsAll(ArrayList items, ArrayList container)
	{
		for (int index = 0; index < items.Count; index++)
		{
			if (container.Contains(items[index]))
				continue;
			return false;
		}
		return true;
	}

	private static void MeasureEdgeGap(Rectangle bounds, RectangleF rect, ref float maxGap)
	{
		MeasureEdgeGaps(ShapeLayoutHelper.ToRectangleF(bounds), rect, ref maxGap);
	}

	/// <summary>
	/// Each side that rect passes beyond bounds is measured, and maxGap is raised to the largest;
	/// it is never lowered.
	/// </summary>
	private static void MeasureEdgeGaps(RectangleF bounds, RectangleF rect, ref float maxGap)
	{
		if (rect.Left < bounds.Left)
		{
			float leftGap = bounds.Left - rect.Left;
			if (leftGap > maxGap)
				maxGap = leftGap;
		}

		if (rect.Right > bounds.Right)
		{
			float rightGap = rect.Right - bounds.Right;
			if (rightGap > maxGap)
				maxGap = rightGap;
		}

		if (rect.Top < bounds.Top)
		{
			float topGap = bounds.Top - rect.Top;
			if (topGap > maxGap)
				maxGap = topGap;
		}

		if (rect.Bottom > bounds.Bottom)
		{
			float bottomGap = rect.Bottom - bounds.Bottom;
			if (bottomGap > maxGap)
				maxGap = bottomGap;
		}
	}

	private static double ComputeAngle(double value, double total)
	{
		if (total == 0.0)
			return 0;
		// For value -25 and total 100 this gives 90 degrees.
		return (System.Math.Abs(value) / total) * 360;
	}

	internal static RectangleF CreatePieBounds(Rectangle bounds, double startAngle, double sweepAngle)
	{
		RectangleF re = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		return GetPieBounds(re, startAngle, sweepAngle);
	}

	internal static RectangleF GetPieBounds(RectangleF bounds, double startAngle, double sweepAngle)
	{
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		path.AddPie(bounds.X, bounds.Y, bounds.Width, bounds.Height, (float)startAngle, (float)sweepAngle);
		// Widening with a one-unit pen makes the bounds include the outline stroke.
		path.Widen(new Pen(Color.Black));
		return GeometryConverter.GetPathBounds(path);
	}
}
