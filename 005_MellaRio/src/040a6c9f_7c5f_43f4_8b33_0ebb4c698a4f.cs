internal partial struct sprᭁ
{
	/// <summary>
	/// Draws the series from last to first. For each series it builds a closed area polygon. The
	/// polygon's top edge is the series' own points, and its bottom edge is the previous series'
	/// points, or the baseline for series 0. It also appends label entries to labels and, if
	/// requested, draws drop lines afterwards.
	/// </summary>
	private static void ᜀ(hh graphics, System.Collections.IList series, System.Collections.IList seriesPoints, float baseline, bool drawDropLines, aui dropLines, System.Collections.ArrayList labels, sprᤵ labelOwner, System.Drawing.Rectangle plotArea)
	{
		// The clip is shifted one pixel down and is one pixel taller. For example, Y=10 and
		// Height=100 give a clip from 11 to 112 instead of 10 to 110.
		System.Drawing.Rectangle clipArea = new System.Drawing.Rectangle(plotArea.X, plotArea.Y + 1, plotArea.Width, plotArea.Height + 1);
		System.Drawing.Drawing2D.GraphicsState savedState = graphics.ᜆ();
		graphics.ᜊ();
		graphics.ᜃ(clipArea);
		for (int index = seriesPoints.Count - 1; index >= 0; index--)
		{
			System.Collections.ArrayList points = (System.Collections.ArrayList)seriesPoints[index];
			auh serie = (auh)series[index];
			System.Collections.ArrayList basePoints = null;
			if (index > 0)
			{
				// basePoints is indexed by the same pointIndex as points, so the previous series
				// must hold at least as many points.
				basePoints = (System.Collections.ArrayList)seriesPoints[index - 1];
			}
			// A series with fewer than two points gets no area and no labels.
			if (points.Count < 2)
			{
				continue;
			}
			System.Drawing.PointF firstPoint = (System.Drawing.PointF)points[0];
			serie.ᜫ().ᜀ(firstPoint.X, firstPoint.Y, firstPoint.X, baseline);
			// The first half holds the points from left to right, and the second half holds their
			// bottom counterparts in reverse. With 3 points the array has 6 entries: point 0 pairs
			// with entry 5, and point 2 pairs with entry 3.
			System.Drawing.PointF[] polygon = new System.Drawing.PointF[2 * points.Count];
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
			{
				System.Drawing.PointF point = (System.Drawing.PointF)points[pointIndex];
				polygon[pointIndex] = point;
				if (basePoints != null)
				{
					polygon[polygon.Length - 1 - pointIndex] = (System.Drawing.PointF)basePoints[pointIndex];
				}
				else
				{
					polygon[polygon.Length - 1 - pointIndex] = new System.Drawing.PointF(point.X, baseline);
				}
			}
			if (serie.oyx())
			{
				System.Drawing.PointF labelPoint = System.Drawing.PointF.Empty;
				// With 4 points, middle is 2, so points 1 and 2 are averaged. With 5 points, point
				// 2 is used directly.
				int middle = points.Count / 2;
				if (points.Count % 2 == 0)
				{
					System.Drawing.PointF right = (System.Drawing.PointF)points[middle];
					System.Drawing.PointF left = (System.Drawing.PointF)points[middle - 1];
					labelPoint.X = (right.X + left.X) / 2f;
					if (basePoints != null)
					{
						System.Drawing.PointF baseRight = (System.Drawing.PointF)basePoints[middle];
						System.Drawing.PointF baseLeft = (System.Drawing.PointF)basePoints[middle - 1];
						labelPoint.Y = ((right.Y + baseRight.Y) / 2f + (left.Y + baseLeft.Y) / 2f) / 2f;
					}
					else
					{
						labelPoint.Y = ((right.Y + baseline) / 2f + (left.Y + baseline) / 2f) / 2f;
					}
				}
				else
				{
					System.Drawing.PointF center = (System.Drawing.PointF)points[middle];
					if (basePoints != null)
					{
						System.Drawing.PointF baseCenter = (System.Drawing.PointF)basePoints[middle];
						labelPoint = new System.Drawing.PointF(center.X, (center.Y + baseCenter.Y) / 2f);
					}
					else
					{
						labelPoint = new System.Drawing.PointF(center.X, (center.Y + baseline) / 2f);
					}
				}
				if (serie.ᜅ().ᜀ(0) != null)
				{
					// Each label entry holds oys(), a point index, a position and labelOwner. A
					// series-level label always uses index 0.
					object[] label = new object[4]
					{
						serie.oys(),
						0,
						labelPoint,
						labelOwner
					};
					labels.Add((object)label);
				}
			}
			else
			{
				for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
				{
					if (serie.ᜅ().ᜀ(pointIndex) == null)
					{
						continue;
					}
					System.Drawing.PointF point = (System.Drawing.PointF)points[pointIndex];
					object[] label = new object[4]
					{
						serie.oys(),
						pointIndex,
						new System.Drawing.PointF(point.X, (point.Y + polygon[polygon.Length - 1 - pointIndex].Y) / 2f),
						labelOwner
					};
					labels.Add((object)label);
				}
			}
			System.Drawing.Drawing2D.GraphicsPath areaPath = new System.Drawing.Drawing2D.GraphicsPath();
			areaPath.AddPolygon(polygon);
			serie.ᜎ().ᜀ(areaPath);
			serie.ᜫ().ᜀ(areaPath);
		}
		if (drawDropLines)
		{
			for (int index = 0; index < seriesPoints.Count; index++)
			{
				System.Collections.ArrayList points = (System.Collections.ArrayList)seriesPoints[index];
				// Only interior points get drop lines, so a series needs at least three points to
				// produce any.
				for (int pointIndex = 1; pointIndex < points.Count - 1; pointIndex++)
				{
					System.Drawing.PointF point = (System.Drawing.PointF)points[pointIndex];
					dropLines.ᜀ(point.X, point.Y, point.X, baseline);
				}
			}
		}
		// Restores the state saved before clipping.
		graphics.ᜀ(savedState);
	}
}
