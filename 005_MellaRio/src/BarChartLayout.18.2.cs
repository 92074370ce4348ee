/*
 * Computes how a bar's draw phase shapes its drawn layers and projects plot-area corner points for
 * a rotated, elevated 3D view. DrawBarLayers turns each data point's share of its stacked or
 * accumulated segment totals into a lower and upper ratio, and carries the last lower ratio across
 * calls in a ref parameter. It then hands the ratios to the connector-line or slice drawer.
 * GetArcPoints picks which corner of the footprint GetCornerPoint returns by the point's slot
 * position and its side of the baseline, and DrawBarSeries dispatches per-point plotting with a 1
 * or 0 factor by phase.
 */
using System;
using System.Drawing;

internal partial struct BarChartLayout
{
	/// <summary>
	/// Both ratios start at 1.0, so Clustered keeps full ratios and leaves ratio unchanged, and
	/// SlicedClustered resets ratio to 1. In the other phases a ratio stays 1.0 when the relevant
	/// total (first for positive values, second for negative) is zero.
	/// </summary>
	private static void DrawBarLayers(RenderContext context, DataPoint3 point, ChartModel model, float x, float y, float width, float height, float depth, double offset, ref double ratio)
	{
		DataSeries2 series = point.GetParent().GetSeries();
		double lowerRatio = 1.0;
		double upperRatio = 1.0;
		switch (series.GetDrawPhase())
		{
		case DrawPhase.Clustered:
			DrawConnectorLines(context, point, model, x, y, width, height, depth, (float)lowerRatio, (float)upperRatio);
			break;
		case DrawPhase.Stacked:
		{
			double first = 0.0;
			double second = 0.0;
			// Example with positive value 4, offset 6 and total first 10: lower = (10-6)/10 = 0.4
			// and upper = (10-(6-4))/10 = 0.8. Negative values use second the same way, so second
			// -10, offset -6 and value -4 also give 0.4 and 0.8.
			if (series.IsStacked() || series.IsAccumulated())
			{
				AccumulateSegmentValues(series.GetSegments(), point.GetIndex(), out first, out second);
				if (point.GetValue() != 0.0)
				{
					if (point.GetValue() > 0.0)
					{
						if (first != 0.0)
						{
							lowerRatio = (first - offset) / first;
							upperRatio = (first - (offset - point.GetValue())) / first;
						}
					}
					else if (second != 0.0)
					{
						lowerRatio = (second - offset) / second;
						upperRatio = (second - (offset - point.GetValue())) / second;
					}
				}
				else
				{
					// A zero value reuses the ratio left by the previous call, giving a flat layer
					// at that level; callers must pass ratio in stack order for this to line up.
					lowerRatio = ratio;
					upperRatio = ratio;
				}
			}
			else
			{
				// A series that is neither stacked nor accumulated gets lower 0 and upper 1.
				lowerRatio = 0.0;
			}
			// The lower ratio is written back so the next zero-valued point can reuse it.
			ratio = lowerRatio;
			DrawConnectorLines(context, point, model, x, y, width, height, depth, (float)lowerRatio, (float)upperRatio);
			break;
		}
		case DrawPhase.Overlapped:
		{
			double first = 0.0;
			double second = 0.0;
			bool hasBounds = true;
			// Stacked series take their bounds from ComputeStackedBounds rather than
			// AccumulateSegmentValues, unlike the Stacked phase, which uses the accumulation for
			// both kinds.
			if (series.IsStacked())
			{
				ComputeStackedBounds(series.GetSegments(), point.GetIndex(), out first, out second);
			}
			else if (series.IsAccumulated())
			{
				AccumulateSegmentValues(series.GetSegments(), point.GetIndex(), out first, out second);
			}
			else
			{
				// The overlap ratio passes through float before being stored as a double, so it
				// carries float precision.
				lowerRatio = (float)ComputeOverlapRatio(point);
				upperRatio = 1.0;
				hasBounds = false;
			}
			if (hasBounds)
			{
				if (point.GetValue() != 0.0)
				{
					if (point.GetValue() > 0.0)
					{
						if (first != 0.0)
						{
							lowerRatio = (first - offset) / first;
							upperRatio = (first - (offset - point.GetValue())) / first;
						}
					}
					else if (second != 0.0)
					{
						lowerRatio = (second - offset) / second;
						upperRatio = (second - (offset - point.GetValue())) / second;
					}
				}
				else
				{
					lowerRatio = ratio;
					upperRatio = ratio;
				}
			}
			ratio = lowerRatio;
			DrawConnectorLines(context, point, model, x, y, width, height, depth, (float)lowerRatio, (float)upperRatio);
			break;
		}
		case DrawPhase.SlicedClustered:
			ratio = lowerRatio;
			DrawSlices(context, point, model, x, y, width, height, depth, (float)lowerRatio, (float)upperRatio);
			break;
		// Same ratio derivation as the Stacked case, but drawn as slices.
		case DrawPhase.SlicedStacked:
		{
			double first = 0.0;
			double second = 0.0;
			if (series.IsStacked() || series.IsAccumulated())
			{
				AccumulateSegmentValues(series.GetSegments(), point.GetIndex(), out first, out second);
				if (point.GetValue() != 0.0)
				{
					if (point.GetValue() > 0.0)
					{
						if (first != 0.0)
						{
							lowerRatio = (first - offset) / first;
							upperRatio = (first - (offset - point.GetValue())) / first;
						}
					}
					else if (second != 0.0)
					{
						lowerRatio = (second - offset) / second;
						upperRatio = (second - (offset - point.GetValue())) / second;
					}
				}
				else
				{
					lowerRatio = ratio;
					upperRatio = ratio;
				}
			}
			else
			{
				lowerRatio = 0.0;
			}
			ratio = lowerRatio;
			DrawSlices(context, point, model, x, y, width, height, depth, (float)lowerRatio, (float)upperRatio);
			break;
		}
		// Same ratio derivation as the Overlapped case, but drawn as slices.
		case DrawPhase.SlicedOverlapped:
		{
			double first = 0.0;
			double second = 0.0;
			bool hasBounds = true;
			if (series.IsStacked())
			{
				ComputeStackedBounds(series.GetSegments(), point.GetIndex(), out first, out second);
			}
			else if (series.IsAccumulated())
			{
				AccumulateSegmentValues(series.GetSegments(), point.GetIndex(), out first, out second);
			}
			else
			{
				lowerRatio = (float)ComputeOverlapRatio(point);
				upperRatio = 1.0;
				hasBounds = false;
			}
			if (hasBounds)
			{
				if (point.GetValue() != 0.0)
				{
					if (point.GetValue() > 0.0)
					{
						if (first != 0.0)
						{
							lowerRatio = (first - offset) / first;
							upperRatio = (first - (offset - point.GetValue())) / first;
						}
					}
					else if (second != 0.0)
					{
						lowerRatio = (second - offset) / second;
						upperRatio = (second - (offset - point.GetValue())) / second;
					}
				}
				else
				{
					lowerRatio = ratio;
					upperRatio = ratio;
				}
			}
			ratio = lowerRatio;
			DrawSlices(context, point, model, x, y, width, height, depth, (float)lowerRatio, (float)upperRatio);
			break;
		}
		}
	}

	/// <summary>
	/// The four corners come from a footprint of sideA by sideB, centred horizontally on the plot
	/// area at height y, with corner selecting one (it must be 0 to 3). Rotations whose octant
	/// falls outside 0 to 8, such as negative values below -44 or 405 and above, leave every corner
	/// at (0,0).
	/// </summary>
	internal static PointF GetCornerPoint(ChartModel model, float y, float width, float depth, int corner)
	{
		PointF center = new PointF(model.GetPlotArea().GetLeft() + model.GetPlotArea().GetWidth() / 2f, y);
		// The angle is folded into 0 to 45: rotation 30 stays 30, and rotation 60 gives 60 % 90 =
		// 60, folded to 30.
		int angle = model.GetRotation() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		int octant = model.GetRotation() / 45;
		float sideA = width;
		float sideB = depth;
		// Octants 1, 2, 5 and 6 swap width and depth; rotation 60 is octant 1, so sideA becomes
		// depth.
		if (octant != 0 && octant != 3 && octant != 4 && octant != 7 && octant != 8)
		{
			sideA = depth;
			sideB = width;
		}
		// The horizontal skew comes from the folded rotation and the vertical skew from the
		// elevation, and both scale sideB; the total horizontal span is sideA + shiftX.
		float shiftX = sideB * (float)Math.Sin(angle * Math.PI / 180.0);
		float shiftY = sideB * (float)Math.Sin(model.GetElevation() * Math.PI / 180.0);
		PointF[] corners = new PointF[4];
		switch (octant)
		{
		case 0:
		// Octant 8 only occurs at rotation 360 to 404 and is laid out like octant 0.
		case 8:
			corners[0].X = center.X - (sideA + shiftX) / 2f;
			corners[1].X = corners[0].X + sideA;
			corners[2].X = corners[1].X + shiftX;
			corners[3].X = corners[0].X + shiftX;
			corners[0].Y = center.Y + shiftY / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y - shiftY;
			corners[3].Y = corners[2].Y;
			break;
		case 1:
			corners[0].X = center.X - (sideA + shiftX) / 2f;
			corners[1].X = corners[0].X + shiftX;
			corners[2].X = corners[1].X + sideA;
			corners[3].X = corners[0].X + sideA;
			corners[0].Y = center.Y - shiftY / 2f;
			corners[1].Y = corners[0].Y + shiftY;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 2:
			corners[1].X = center.X - (sideA + shiftX) / 2f;
			corners[0].X = corners[1].X + shiftX;
			corners[2].X = corners[1].X + sideA;
			corners[3].X = corners[0].X + sideA;
			corners[0].Y = center.Y - shiftY / 2f;
			corners[1].Y = corners[0].Y + shiftY;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 3:
			corners[1].X = center.X - (sideA + shiftX) / 2f;
			corners[0].X = corners[1].X + sideA;
			corners[2].X = corners[1].X + shiftX;
			corners[3].X = corners[2].X + sideA;
			corners[0].Y = center.Y - shiftY / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y + shiftY;
			corners[3].Y = corners[2].Y;
			break;
		case 4:
			corners[0].X = center.X + (sideA + shiftX) / 2f;
			corners[1].X = corners[0].X - sideA;
			corners[2].X = corners[1].X - shiftX;
			corners[3].X = corners[2].X + sideA;
			corners[0].Y = center.Y - shiftY / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y + shiftY;
			corners[3].Y = corners[2].Y;
			break;
		case 5:
			corners[0].X = center.X + (sideA + shiftX) / 2f;
			corners[1].X = corners[0].X - shiftX;
			corners[2].X = corners[1].X - sideA;
			corners[3].X = corners[0].X - sideA;
			corners[0].Y = center.Y + shiftY / 2f;
			corners[1].Y = corners[0].Y - shiftY;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 6:
			corners[1].X = center.X + (sideA + shiftX) / 2f;
			corners[0].X = corners[1].X - shiftX;
			corners[2].X = corners[1].X - sideA;
			corners[3].X = corners[0].X - sideA;
			corners[0].Y = center.Y + shiftY / 2f;
			corners[1].Y = corners[0].Y - shiftY;
			corners[2].Y = corners[1].Y;
			corners[3].Y = corners[0].Y;
			break;
		case 7:
			corners[1].X = center.X + (sideA + shiftX) / 2f;
			corners[0].X = corners[1].X - sideA;
			corners[2].X = corners[1].X - shiftX;
			corners[3].X = corners[2].X - sideA;
			corners[0].Y = center.Y + shiftY / 2f;
			corners[1].Y = corners[0].Y;
			corners[2].Y = corners[1].Y - shiftY;
			corners[3].Y = corners[2].Y;
			break;
		}
		return corners[corner];
	}

	internal static PointF[] GetArcPoints(RenderContext context, ChartModel model, float top, float offset, float position, float size, int index, int count)
	{
		// Gap width is a percentage of size; for example, size 3 and gap width 200 give a gap of
		// 6.
		float gap = size * model.GetGapWidth() / 100f;
		PointF[] points = new PointF[2];
		float baseline = model.GetPlotArea().GetBaseline();
		AxisScale axisScale = model.GetCategoryAxis();
		float slotDepth = model.GetPlotArea().GetDepth() / (float)count;
		float middle = (float)count / 2f;
		float shift;
		float extent;
		if (axisScale.IsReversed())
		{
			// On a reversed axis, index is mirrored as count + 1 - index, so with count 4 an index
			// of 1 becomes 4.
			index = count + 1 - index;
		}
		// A reversed axis always takes this branch, whatever the mirrored index is.
		if (index > middle || axisScale.IsReversed())
		{
			// Example: count 4 gives middle 2; with index 3, slot depth 10, gap 2 and size 3,
			// shift = ((1*10) - 1 - 3) * 2 = 12, and the second point uses 12 + 6 = 18.
			shift = ((index - middle) * slotDepth - gap / 2f - size) * 2f;
			// Points above the baseline use corner 2 and those at or below it use corner 3, with
			// width twice the distance from the baseline.
			if (position > baseline)
			{
				extent = 2f * (position - baseline);
				points[0] = GetCornerPoint(model, top + offset, extent, shift, 2);
				shift += size * 2f;
				points[1] = GetCornerPoint(model, top + offset, extent, shift, 2);
			}
			else
			{
				extent = 2f * (baseline - position);
				points[0] = GetCornerPoint(model, top + offset, extent, shift, 3);
				shift += size * 2f;
				points[1] = GetCornerPoint(model, top + offset, extent, shift, 3);
			}
		}
		else
		{
			// Slots at or before the middle measure from the other side and step the shift down by
			// twice the size, using corner 1 above the baseline and corner 0 at or below it.
			shift = ((middle - index) * slotDepth + gap / 2f + size) * 2f;
			if (position > baseline)
			{
				extent = 2f * (position - baseline);
				points[0] = GetCornerPoint(model, top + offset, extent, shift, 1);
				shift -= size * 2f;
				points[1] = GetCornerPoint(model, top + offset, extent, shift, 1);
			}
			else
			{
				extent = 2f * (baseline - position);
				points[0] = GetCornerPoint(model, top + offset, extent, shift, 0);
				shift -= size * 2f;
				points[1] = GetCornerPoint(model, top + offset, extent, shift, 0);
			}
		}
		return points;
	}

	/// <summary>
	/// Clustered phases pass factor 1 and stacked phases pass factor 0; Overlapped and
	/// SlicedOverlapped reach no branch, so nothing is plotted for them here.
	/// </summary>
	private static void DrawBarSeries(RenderContext context, DataPoint3 point, ChartModel model, float x, float y, float width, float height, float depth, int index, int count)
	{
		switch (point.GetParent().GetSeries().GetDrawPhase())
		{
		case DrawPhase.Clustered:
			PlotSlicePoints(context, point, model, x, y, width, height, depth, index, count, 1f);
			break;
		case DrawPhase.Stacked:
			PlotSlicePoints(context, point, model, x, y, width, height, depth, index, count, 0f);
			break;
		case DrawPhase.SlicedClustered:
			CollectSidePoints(context, point, model, x, y, width, height, depth, index, count, 1f);
			break;
		case DrawPhase.SlicedStacked:
			CollectSidePoints(context, point, model, x, y, width, height, depth, index, count, 0f);
			break;
		}
	}
}
