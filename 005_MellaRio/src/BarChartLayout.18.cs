/*
 * Builds the geometry for 3D bar pieces and the numbers that size them. DrawSlice fills and
 * outlines one quadrilateral face, and DrawSliceWithLeader assembles an eight-corner prism that it
 * hands to DrawShadedCube. The corner and label positions come from GetLabelCorner, chosen by the
 * area's rotation and by which side of the plot origin a coordinate falls on. SumSeriesValues
 * gives positive and negative stack totals, and ComputeValueRange takes their extremes over every
 * category.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarChartLayout
{
	/// <summary>
	/// Returns without drawing if front, back or point is null; front and back each need at least
	/// two points.
	/// </summary>
	private static void DrawSlice(RenderContext context, ChartArea area, DataPoint2 point, PointF[] front, PointF[] back)
	{
		if (front == null)
		{
			return;
		}
		if (back == null)
		{
			return;
		}
		if (point == null)
		{
			return;
		}
		CellBackground background = point.GetBackground();
		GraphicsPath path = new GraphicsPath();
		// The order front0, back0, back1, front1 walks around the face so the polygon does not
		// cross itself.
		PointF[] outline = new PointF[4];
		outline[0] = front[0];
		outline[1] = back[0];
		outline[2] = back[1];
		outline[3] = front[1];
		path.AddPolygon(outline);
		path.CloseAllFigures();
		bool shaded = false;
		int rotation = area.GetRotation();
		// At 0 or 360 the face is shaded when back[1] lies lower on screen than back[0]; at 180
		// the test is inverted.
		if (rotation == 0 || rotation == 360 || rotation == 180)
		{
			bool flat = rotation == 0 || rotation == 360;
			shaded = (back[1].Y > back[0].Y) == flat;
		}
		else if (rotation == 90 || rotation == 270)
		{
			shaded = !(back[0].Y > front[0].Y);
		}
		else if (front[1].X != back[1].X && front[1].Y != back[1].Y)
		{
			float slope = (back[1].Y - front[1].Y) / (front[1].X - back[1].X);
			float intercept = -back[1].Y - slope * back[1].X;
			float edgeY = -back[0].Y;
			float lineY = slope * back[0].X + intercept;
			if ((rotation > 0 && rotation < 90) || (rotation > 270 && rotation < 360))
			{
				shaded = edgeY > lineY;
			}
			else if (rotation > 90 && rotation < 270)
			{
				shaded = edgeY < lineY;
			}
		}
		// Shaded faces get a brush scaled by a factor of two thirds; the others get the plain path
		// brush.
		Brush brush = shaded ? background.CreateScaledBrush(path, 0.6666667f) : background.CreatePathBrush(path);
		context.FillPath(brush, path);
		Pen pen = point.GetBorder().CreatePen(path);
		context.DrawLine(pen, front[0], back[0]);
		context.DrawLine(pen, back[0], back[1]);
		context.DrawLine(pen, back[1], front[1]);
		context.DrawLine(pen, front[1], front[0]);
		brush.Dispose();
		pen.Dispose();
	}

	/// <summary>
	/// Returns a label anchor for one bar, offset by the bar's width and depth according to
	/// rotation, then moved by a margin.
	/// </summary>
	private static PointF GetLabelPoint(ChartArea area, float x, float offsetX, float position, float width, float depth, int index, int count, bool above)
	{
		float shift = 0f;
		float lift = 0f;
		// Buckets of 45 degrees: rotation 100 gives bucket 2, so shift is the full width and lift
		// is half the depth.
		switch (area.GetRotation() / 45)
		{
		case 0:
		case 7:
		case 8:
			shift = width / 2f;
			break;
		case 1:
		case 2:
			shift = width;
			lift = depth / 2f;
			break;
		case 3:
		case 4:
			shift = width / 2f;
			lift = depth;
			break;
		case 5:
		case 6:
			lift = depth / 2f;
			break;
		}
		float origin = area.GetPlotLayout().GetOrigin();
		position += shift;
		AxisRange axis = area.GetCategoryAxis();
		float gap = depth * area.GetGapWidth() / 100f;
		float slot = area.GetPlotLayout().GetSpan() / count;
		float middle = count / 2f;
		// Reversal mirrors the index, so count 4 turns index 1 into 4; reversed axes always take
		// the second branch.
		if (axis.IsReversed())
		{
			index = count + 1 - index;
		}
		PointF result;
		// Example: count 4, index 1, slot 10, gap 0, depth 5, lift 0 gives offset ((2-1)*10+5)*2 =
		// 30.
		if (index <= middle && !axis.IsReversed())
		{
			float offset = ((middle - index) * slot + gap / 2f + depth - lift) * 2f;
			if (position <= origin)
			{
				result = GetLabelCorner(area, x + offsetX, 2f * (origin - position), offset, 0);
			}
			else
			{
				result = GetLabelCorner(area, x + offsetX, 2f * (position - origin), offset, 1);
			}
		}
		else
		{
			float offset = ((index - middle) * slot - gap / 2f - depth + lift) * 2f;
			if (position <= origin)
			{
				result = GetLabelCorner(area, x + offsetX, 2f * (origin - position), offset, 3);
			}
			else
			{
				result = GetLabelCorner(area, x + offsetX, 2f * (position - origin), offset, 2);
			}
		}
		// Above moves the point up by twice the label margin plus one; otherwise it moves down by
		// the same amount.
		float margin = 2 * TextFormatter2.LabelMargin + 1;
		if (above)
		{
			result.Y -= margin;
		}
		else
		{
			result.Y += margin;
		}
		return result;
	}

	/// <summary>
	/// Compares the point with the largest distance from the crossing value on its own side, across
	/// every series and category.
	/// </summary>
	internal static double ComputeOffsetRatio(DataPoint2 point)
	{
		double maxAbove = 0d;
		double maxBelow = 0d;
		AxisRange axis = point.GetArea().GetValueAxis();
		double crossing = axis.GetCrossesAt();
		LayoutEngine engine = point.GetArea().GetLayoutEngine();
		engine.GetPointCount();
		for (int pointIndex = 0; pointIndex < point.GetSeriesPoints().Count; pointIndex++)
		{
			for (int seriesIndex = 0; seriesIndex < engine.Count; seriesIndex++)
			{
				DataPoint2 other = engine.GetSeries(seriesIndex).GetPoints().GetPoint(pointIndex);
				if (other == null)
				{
					continue;
				}
				double value = other.GetValue();
				if (value > crossing && maxAbove < value - crossing)
				{
					maxAbove = value - crossing;
				}
				if (value < crossing && maxBelow < crossing - value)
				{
					maxBelow = crossing - value;
				}
			}
		}
		double scaled = axis.Transform(point.GetValue());
		// Example: crossing 0, maxAbove 10, transformed value 4 gives (10-4)/10 = 0.6.
		if (point.GetValue() >= crossing)
		{
			// Returns 1 when no value lies strictly on that side of the crossing, which avoids
			// dividing by zero.
			if (maxAbove == 0d)
			{
				return 1d;
			}
			return (maxAbove - (scaled - crossing)) / maxAbove;
		}
		if (maxBelow == 0d)
		{
			return 1d;
		}
		return (maxBelow - (crossing - scaled)) / maxBelow;
	}

	/// <summary>
	/// Totals one category across all series, keeping positive and negative sums apart; a zero
	/// value adds to neither.
	/// </summary>
	internal static void SumSeriesValues(LayoutEngine engine, int pointIndex, out double positive, out double negative)
	{
		positive = 0d;
		negative = 0d;
		for (int i = 0; i < engine.Count; i++)
		{
			DataSeries2 series = engine.GetSeries(i);
			double value = series.GetPoints().GetItem(pointIndex).GetValue();
			if (value > 0d)
			{
				positive = positive + value;
			}
			if (value < 0d)
			{
				negative = negative + value;
			}
		}
	}

	/// <summary>
	/// Both bounds start at 0, so the range always includes zero. Example: totals of 8 and -2 give
	/// a maximum of 8 and a minimum of -2.
	/// </summary>
	internal static void ComputeValueRange(LayoutEngine engine, int seriesIndex, out double maximum, out double minimum)
	{
		maximum = 0d;
		minimum = 0d;
		int pointCount = engine.GetPointCount();
		for (int i = 0; i < pointCount; i++)
		{
			double positive;
			double negative;
			SumSeriesValues(engine, i, out positive, out negative);
			if (positive > maximum)
			{
				maximum = positive;
			}
			if (negative < minimum)
			{
				minimum = negative;
			}
		}
	}

	/// <summary>
	/// Indices 0 to 3 form the bottom ring and 4 to 7 the top ring, which is raised by height.
	/// </summary>
	private static void DrawSliceWithLeader(RenderContext context, DataPoint2 point, ChartArea area, float start, float width, float depth, float x, float height, float upperScale, float lowerScale)
	{
		PointF[] corners = new PointF[8];
		float origin = area.GetPlotLayout().GetOrigin();
		point.GetSeriesPoints().GetPoint();
		// Pass one fills corners 0 and 3 and pass two fills 1 and 2, so each ring runs in drawing
		// order.
		int step = 3;
		PointF corner = PointF.Empty;
		// Centers each scaled width in the slot: with width 20 and scale 0.5 the bottom starts 5
		// in, and pass two moves it to 15.
		float upper = start + width * (1f - upperScale) / 2f;
		float lower = start + width * (1f - lowerScale) / 2f;
		for (int i = 0; i < 2; i++)
		{
			float distance;
			if (lower <= origin)
			{
				distance = 2f * (origin - lower);
				corners[i] = GetLabelCorner(area, x, distance, depth * lowerScale, 0);
				corners[i + step] = GetLabelCorner(area, x, distance, depth * lowerScale, 3);
			}
			else
			{
				distance = 2f * (lower - origin);
				corners[i] = GetLabelCorner(area, x, distance, depth * lowerScale, 1);
				corners[i + step] = GetLabelCorner(area, x, distance, depth * lowerScale, 2);
			}
			if (upper <= origin)
			{
				distance = 2f * (origin - upper);
				corner = GetLabelCorner(area, x, distance, depth * upperScale, 0);
				corners[i + 4].X = corner.X;
				corners[i + 4].Y = corner.Y + height;
				corner = GetLabelCorner(area, x, distance, depth * upperScale, 3);
				corners[i + step + 4].X = corner.X;
				corners[i + step + 4].Y = corner.Y + height;
			}
			else
			{
				distance = 2f * (upper - origin);
				corner = GetLabelCorner(area, x, distance, depth * upperScale, 1);
				corners[i + 4].X = corner.X;
				corners[i + 4].Y = corner.Y + height;
				corner = GetLabelCorner(area, x, distance, depth * upperScale, 2);
				corners[i + step + 4].X = corner.X;
				corners[i + step + 4].Y = corner.Y + height;
			}
			step = 1;
			lower += width * lowerScale;
			upper += width * upperScale;
		}
		DrawShadedCube(context, area, point, corners, height);
	}
}
