/*
 * Builds two concentric elliptical outlines for a data point, one scaled by outerScale at value
 * and one scaled by innerScale at value plus depth. Each outline is held as a degree-keyed table
 * of points, and the highest and lowest point of each is found. When depth is non-zero,
 * quadrilateral wall segments between the two outlines are shaded along the arc from 90 to 270
 * degrees, shifted by the area's rotation. Both outlines are then turned into spline paths, and
 * what reaches the plot area depends on a mode value from the area and on the sign of depth.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct SeriesLayout
{
	private static void DrawRing(RenderContext context, DataPoint2 point, ChartArea area, float originY, float height, float width, float value, float depth, float innerScale, float outerScale)
	{
		CellBackground background = point.aqkj();
		float level = value;
		float baseline = area.akbf().afth();
		Hashtable outerPoints = new Hashtable();
		Hashtable innerPoints = new Hashtable();
		// The ellipse is centred half a height above originY, so the upper and lower Y values are
		// mirrored around centerY.
		float centerY = originY - height / 2f;
		// Only one quadrant is sampled (0 to 90 degrees). Each sample is mirrored to keys 180-i,
		// 180+i, i and 360-i, which fills keys 0 through 360, 361 entries in all.
		for (int index = 0; index <= 90; index++)
		{
			double angle = index * Math.PI / 180.0;
			float outerX = (float)(width * outerScale * Math.Cos(angle));
			float upperY = (float)(centerY - height * outerScale / 2f * Math.Sin(angle));
			float lowerY = (float)(centerY + height * outerScale / 2f * Math.Sin(angle));
			// The corner code given to GetLabelCorner depends on which side of the axis baseline
			// the level lies, and on whether the key falls in 90..270 (codes 0 or 1) or in the
			// other half (codes 3 or 2). The extent is twice the distance from the baseline.
			if (level <= baseline)
			{
				float extent = 2f * (baseline - level);
				// Mirrored keys collide at the ends: i=0 yields 180 twice, and i=90 yields 90 and
				// 270 twice. Hashtable.Add throws on a duplicate key, so each Add is guarded.
				if (!outerPoints.ContainsKey(180 - index))
				{
					outerPoints.Add(180 - index, BarChartLayout.GetLabelCorner(area, upperY, extent, outerX, 0));
				}
				if (!outerPoints.ContainsKey(180 + index))
				{
					outerPoints.Add(180 + index, BarChartLayout.GetLabelCorner(area, lowerY, extent, outerX, 0));
				}
				if (!outerPoints.ContainsKey(index))
				{
					outerPoints.Add(index, BarChartLayout.GetLabelCorner(area, upperY, extent, outerX, 3));
				}
				if (!outerPoints.ContainsKey(360 - index))
				{
					outerPoints.Add(360 - index, BarChartLayout.GetLabelCorner(area, lowerY, extent, outerX, 3));
				}
			}
			else
			{
				float extent = 2f * (level - baseline);
				if (!outerPoints.ContainsKey(180 - index))
				{
					outerPoints.Add(180 - index, BarChartLayout.GetLabelCorner(area, upperY, extent, outerX, 1));
				}
				if (!outerPoints.ContainsKey(180 + index))
				{
					outerPoints.Add(180 + index, BarChartLayout.GetLabelCorner(area, lowerY, extent, outerX, 1));
				}
				if (!outerPoints.ContainsKey(index))
				{
					outerPoints.Add(index, BarChartLayout.GetLabelCorner(area, upperY, extent, outerX, 2));
				}
				if (!outerPoints.ContainsKey(360 - index))
				{
					outerPoints.Add(360 - index, BarChartLayout.GetLabelCorner(area, lowerY, extent, outerX, 2));
				}
			}
			// The inner outline is placed at level plus depth, so a non-zero depth separates the
			// two outlines vertically as well as by scale.
			float shiftedLevel = level + depth;
			float innerX = (float)(width * innerScale * Math.Cos(angle));
			upperY = (float)(centerY - height * innerScale / 2f * Math.Sin(angle));
			lowerY = (float)(centerY + height * innerScale / 2f * Math.Sin(angle));
			if (shiftedLevel <= baseline)
			{
				float extent = 2f * (baseline - shiftedLevel);
				if (!innerPoints.ContainsKey(180 - index))
				{
					innerPoints.Add(180 - index, BarChartLayout.GetLabelCorner(area, upperY, extent, innerX, 0));
				}
				if (!innerPoints.ContainsKey(180 + index))
				{
					innerPoints.Add(180 + index, BarChartLayout.GetLabelCorner(area, lowerY, extent, innerX, 0));
				}
				if (!innerPoints.ContainsKey(index))
				{
					innerPoints.Add(index, BarChartLayout.GetLabelCorner(area, upperY, extent, innerX, 3));
				}
				if (!innerPoints.ContainsKey(360 - index))
				{
					innerPoints.Add(360 - index, BarChartLayout.GetLabelCorner(area, lowerY, extent, innerX, 3));
				}
			}
			else
			{
				float extent = 2f * (shiftedLevel - baseline);
				if (!innerPoints.ContainsKey(180 - index))
				{
					innerPoints.Add(180 - index, BarChartLayout.GetLabelCorner(area, upperY, extent, innerX, 1));
				}
				if (!innerPoints.ContainsKey(180 + index))
				{
					innerPoints.Add(180 + index, BarChartLayout.GetLabelCorner(area, lowerY, extent, innerX, 1));
				}
				if (!innerPoints.ContainsKey(index))
				{
					innerPoints.Add(index, BarChartLayout.GetLabelCorner(area, upperY, extent, innerX, 2));
				}
				if (!innerPoints.ContainsKey(360 - index))
				{
					innerPoints.Add(360 - index, BarChartLayout.GetLabelCorner(area, lowerY, extent, innerX, 2));
				}
			}
		}
		PointF outerBottom;
		PointF outerTop;
		int outerBottomKey;
		int outerTopKey;
		// Bottom is the point with the largest Y and top the one with the smallest. The keys are
		// kept so the arc between them can be drawn later.
		FindVerticalExtremes(outerPoints, out outerBottom, out outerTop, out outerBottomKey, out outerTopKey);
		PointF innerBottom;
		PointF innerTop;
		int innerBottomKey;
		int innerTopKey;
		FindVerticalExtremes(innerPoints, out innerBottom, out innerTop, out innerBottomKey, out innerTopKey);
		if (depth != 0f)
		{
			int startAngle = 90;
			int endAngle = 270;
			int rotation = area.__n59e19706d51d39f66711c265();
			float step = 7.5f;
			// The walk starts at 90 minus rotation and ends at 270 minus rotation. The table keys
			// are whole degrees, so the fractional angles are truncated when looked up, for
			// example 97.5 reads key 97.
			float angle = startAngle - rotation;
			while (angle <= endAngle - rotation)
			{
				int segmentKey = (int)(angle % 360f);
				PointF segmentStartOuter = (PointF)outerPoints[segmentKey];
				PointF segmentStartInner = (PointF)innerPoints[segmentKey];
				// The first segment starts at the true top points, and a segment reaching the end
				// finishes at the true bottom points, so the walls meet the extremes exactly.
				if (angle == startAngle - rotation)
				{
					segmentStartOuter = outerTop;
					segmentStartInner = innerTop;
				}
				float span = step;
				// Segments are normally 7.5 degrees wide. At certain offsets from 90 a
				// double-width 15-degree segment is used instead, and which offsets apply depends
				// on whether rotation is above 30.
				if ((angle - startAngle == 30f && rotation <= 30) || angle - startAngle == 75f || (angle - startAngle == 120f && rotation > 30))
				{
					span = 2f * step;
				}
				// When rotation is not a multiple of 7.5, the first segment covers only the
				// remainder. For example, rotation 10 gives a first span of 2.5, and later
				// segments then fall back onto multiples of 7.5.
				if (angle == startAngle - rotation && rotation % step != 0f)
				{
					span = rotation % step;
				}
				// Past the end angle, the key is clamped to the end angle itself rather than the
				// overshoot.
				int endKey = angle + span > endAngle - rotation ? (endAngle - rotation) % 360 : (int)((angle + span) % 360f);
				PointF segmentEndOuter = (PointF)outerPoints[endKey];
				PointF segmentEndInner = (PointF)innerPoints[endKey];
				if (angle + span >= endAngle - rotation)
				{
					segmentEndOuter = outerBottom;
					segmentEndInner = innerBottom;
				}
				GraphicsPath segmentPath = new GraphicsPath();
				segmentPath.AddLine(segmentStartOuter, segmentEndOuter);
				segmentPath.AddLine(segmentEndOuter, segmentEndInner);
				segmentPath.AddLine(segmentEndInner, segmentStartInner);
				segmentPath.AddLine(segmentStartInner, segmentStartOuter);
				float brightness;
				// Brightness rises linearly with the offset from 90 and then falls. It peaks at
				// exactly 1 at offset 120, or at offset 30 when rotation is between 0 and 30. For
				// example, 0.9166667 plus 30/360 gives 1.
				if (rotation < 0 || rotation > 30)
				{
					if (angle - startAngle <= 120f)
					{
						brightness = 0.6666667f + 0.5f * ((angle - startAngle) / 180f);
					}
					else
					{
						brightness = 1.3333334f - 0.5f * ((angle - startAngle) / 180f);
					}
				}
				else if (angle - startAngle <= 30f)
				{
					brightness = 0.9166667f + 0.5f * ((angle - startAngle) / 180f);
				}
				else
				{
					brightness = 1.0833334f - 0.5f * ((angle - startAngle) / 180f);
				}
				// An exact 1 is nudged down by 1/90 before it is passed to the background.
				if (brightness == 1f)
				{
					brightness -= 0.011111111f;
				}
				background.__n5feceb66ffc86f38d952786c(segmentPath, brightness);
				// These two steps together advance angle by span.
				angle += span - step;
				angle += step;
			}
		}
		PlotArea plotArea = point.aqkk();
		// Both tables hold 361 entries (keys 0 to 360), so the copy loop fills each array
		// completely.
		PointF[] outerCurve = new PointF[outerPoints.Count];
		PointF[] innerCurve = new PointF[innerPoints.Count];
		for (int index = 0; index <= 360; index++)
		{
			outerCurve[index] = (PointF)outerPoints[index];
			innerCurve[index] = (PointF)innerPoints[index];
		}
		GraphicsPath outerPath = new GraphicsPath();
		outerPath.AddCurve(outerCurve);
		GraphicsPath innerPath = new GraphicsPath();
		innerPath.AddCurve(innerCurve);
		// In mode 0 only straight chords from top to bottom are passed to the plot area.
		if (area.__nc2356069e9d1e79ca9243781() == 0)
		{
			plotArea.afxf(outerTop.X, outerTop.Y, outerBottom.X, outerBottom.Y);
			plotArea.afxf(innerTop.X, innerTop.Y, innerBottom.X, innerBottom.Y);
		}
		else if (depth > 0f)
		{
			// With positive depth the inner outline is shaded at 0.7 and the outer outline's arc,
			// between its extremes, goes to DrawArcCurve. Negative depth reverses the roles and
			// shades at 0.
			background.__n5feceb66ffc86f38d952786c(innerPath, 0.7f);
			plotArea.afxf(innerPath);
			BarChartLayout.DrawArcCurve(context, point, outerBottomKey, outerTopKey, outerPoints);
		}
		else if (depth < 0f)
		{
			background.__n5feceb66ffc86f38d952786c(outerPath, 0f);
			plotArea.afxf(outerPath);
			BarChartLayout.DrawArcCurve(context, point, innerBottomKey, innerTopKey, innerPoints);
		}
		else
		{
			background.__n5feceb66ffc86f38d952786c(outerPath, 0.7f);
			plotArea.afxf(outerPath);
		}
		// With depth, the tops and bottoms of the two outlines are also joined by lines.
		if (depth != 0f)
		{
			plotArea.afxf(outerTop.X, outerTop.Y, innerTop.X, innerTop.Y);
			plotArea.afxf(outerBottom.X, outerBottom.Y, innerBottom.X, innerBottom.Y);
		}
	}

	/// <summary>
	/// Scans every entry for the largest and smallest Y. An out value left at PointF.Empty means no
	/// entry has been seen yet.
	/// </summary>
	private static void FindVerticalExtremes(Hashtable points, out PointF bottom, out PointF top, out int bottomKey, out int topKey)
	{
		bottom = PointF.Empty;
		top = PointF.Empty;
		bottomKey = 0;
		topKey = 0;
		foreach (object obj in points)
		{
			DictionaryEntry dictionaryEntry = (DictionaryEntry)obj;
			PointF pointF = (PointF)dictionaryEntry.Value;
			// Comparisons are strict, so on a tie the entry enumerated first is kept; Hashtable
			// enumeration order is not defined.
			if (bottom == PointF.Empty || pointF.Y > bottom.Y)
			{
				bottom = pointF;
				bottomKey = (int)dictionaryEntry.Key;
			}
			if (top == PointF.Empty || pointF.Y < top.Y)
			{
				top = pointF;
				topKey = (int)dictionaryEntry.Key;
			}
		}
	}
}
