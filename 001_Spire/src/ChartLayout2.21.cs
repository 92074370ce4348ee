/*
 * Builds 3D chart faces and the numbers behind their shape. The drawing code turns plot positions
 * into corner points through GetCornerPoint and builds polygons from front and back edges. It then
 * picks either a plain brush or one made with the factor 0.6666667, so that faces at different
 * angles look different. The value code walks the series collection by category index. It finds
 * the largest reach above and below the axis cross value, or the per-category stacked totals of
 * positive and negative values, and turns these into ratios or extents.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout2
{
	private static void DrawPathSegment(RenderContext3 context, ChartModel model, DataPoint point, PointF[] front, PointF[] back)
	{
		// Returns without drawing when any input is null; otherwise front and back must each hold
		// at least two points.
		if (front == null || back == null || point == null)
		{
			return;
		}
		PathStyle style = point.GetFillStyle();
		GraphicsPath path = new GraphicsPath();
		// The order front0, back0, back1, front1 walks around the face so that the polygon edges
		// do not cross.
		PointF[] points = new PointF[4];
		points[0] = front[0];
		points[1] = back[0];
		points[2] = back[1];
		points[3] = front[1];
		path.AddPolygon(points);
		path.CloseAllFigures();
		// This brush is kept only when no branch below applies, such as an odd angle where
		// front[1] and back[1] share an X or a Y.
		Brush brush = style.CreateBrush(path);
		int rotation = model.GetRotation();
		if (rotation == 0 || rotation == 360 || rotation == 180)
		{
			// At 0 or 360 degrees, a face whose back edge runs downward (back[1].Y greater than
			// back[0].Y) gets the 0.6666667 brush; at 180 degrees the choice is reversed.
			bool level = rotation == 0 || rotation == 360;
			if (back[1].Y > back[0].Y)
			{
				brush = level ? style.CreateBrush(path, 0.6666667f) : style.CreateBrush(path);
			}
			else
			{
				brush = level ? style.CreateBrush(path) : style.CreateBrush(path, 0.6666667f);
			}
		}
		else if (rotation == 90 || rotation == 270)
		{
			if (back[0].Y > front[0].Y)
			{
				brush = style.CreateBrush(path);
			}
			else
			{
				brush = style.CreateBrush(path, 0.6666667f);
			}
		}
		else if (front[1].X != back[1].X && front[1].Y != back[1].Y)
		{
			float origin = 0f;
			// Computes the line through front[1] and back[1] with Y negated so that up is
			// positive; the guard above keeps this division defined.
			float slope = (origin - front[1].Y - (origin - back[1].Y)) / (front[1].X - back[1].X);
			float intercept = origin - back[1].Y - slope * back[1].X;
			float pointY = origin - back[0].Y;
			// Example: front1=(0,0) and back1=(10,-10) give slope 1 and intercept 0; back0=(5,-10)
			// gives pointY 10 and lineY 5, so back0 lies above the line.
			float lineY = slope * back[0].X + intercept;
			// For rotations in (0,90) or (270,360), a point above the line is shaded; for (90,270)
			// the test is reversed.
			if ((rotation > 0 && rotation < 90) || (rotation > 270 && rotation < 360))
			{
				if (pointY > lineY)
				{
					brush = style.CreateBrush(path, 0.6666667f);
				}
				else
				{
					brush = style.CreateBrush(path);
				}
			}
			else if (rotation > 90 && rotation < 270)
			{
				if (pointY < lineY)
				{
					brush = style.CreateBrush(path, 0.6666667f);
				}
				else
				{
					brush = style.CreateBrush(path);
				}
			}
		}
		// The fill comes before the four edges so the outline is drawn on top of it.
		context.FillPath(brush, path);
		Pen pen = point.GetLineStyle().CreatePen(path);
		context.DrawLine(pen, front[0], back[0]);
		context.DrawLine(pen, back[0], back[1]);
		context.DrawLine(pen, back[1], front[1]);
		context.DrawLine(pen, front[1], front[0]);
	}

	private static PointF GetArcPoint(ChartModel model, float offset, float position, float x, float width, float height, int index, int count, bool reverse)
	{
		float offsetX = 0f;
		float offsetY = 0f;
		// Integer division sorts the rotation into 45-degree octants, e.g. 100 gives 2, so the
		// offset is full width and half height; a result above 8 matches no case and leaves both
		// offsets at zero.
		switch (model.GetRotation() / 45)
		{
			case 0:
			case 8:
				offsetX = width / 2f;
				break;
			case 1:
			case 2:
				offsetX = width;
				offsetY = height / 2f;
				break;
			case 3:
			case 4:
				offsetX = width / 2f;
				offsetY = height;
				break;
			case 5:
			case 6:
				offsetX = 0f;
				offsetY = height / 2f;
				break;
			case 7:
				offsetX = width / 2f;
				break;
		}
		float center = model.GetPlotBounds().GetCenter();
		x += offsetX;
		float shift = LayoutMetrics.DepthShift;
		if (reverse)
		{
			position -= shift;
		}
		else
		{
			position += shift;
		}
		AxisScale2 scale = model.GetAxisScale();
		float depth = height * model.GetDepthPercent() / 100f;
		float step = model.GetPlotBounds().GetDepth() / count;
		float middle = count / 2f;
		if (scale.IsReversed())
		{
			// Mirrors the index on a reversed scale, e.g. count 4 turns index 1 into 4.
			index = count + 1 - index;
		}
		float span;
		PointF result;
		// Indexes past the middle, and every index on a reversed scale, use corners 2 and 3; the
		// rest use corners 0 and 1. Whether x is left or right of center picks the side, and the
		// size is twice the distance to center.
		if (index > middle || scale.IsReversed())
		{
			span = ((index - middle) * step - depth / 2f - height + offsetY) * 2f;
			if (x <= center)
			{
				result = GetCornerPoint(model, offset + position, 2f * (center - x), span, 3);
			}
			else
			{
				result = GetCornerPoint(model, offset + position, 2f * (x - center), span, 2);
			}
		}
		else
		{
			span = ((middle - index) * step + depth / 2f + height - offsetY) * 2f;
			if (x <= center)
			{
				result = GetCornerPoint(model, offset + position, 2f * (center - x), span, 0);
			}
			else
			{
				result = GetCornerPoint(model, offset + position, 2f * (x - center), span, 1);
			}
		}
		return result;
	}

	internal static double GetSweepRatio(DataPoint point)
	{
		double positive = 0d;
		double negative = 0d;
		AxisScale2 scale = point.GetChart().GetValueAxis();
		double baseValue = scale.GetCrossValue();
		ChartBuilder seriesList = point.GetChart().GetSeriesCollection();
		seriesList.GetCategoryCount();
		// For each category index, records the largest distance above and below the cross value
		// across all series, skipping missing points.
		for (int i = 0; i < point.GetPoints().Count; i++)
		{
			for (int j = 0; j < seriesList.Count; j++)
			{
				DataPoint other = seriesList.GetSeries(j).GetDataPoints().GetPoint(i);
				if (other == null)
				{
					continue;
				}
				double value = other.GetValue();
				if (value > baseValue && positive < value - baseValue)
				{
					positive = value - baseValue;
				}
				if (value < baseValue && negative < baseValue - value)
				{
					negative = baseValue - value;
				}
			}
		}
		// Gives the share of headroom left, e.g. base 0, largest positive 10 and axis value 4 give
		// (10-4)/10 = 0.6; a zero extent returns 1.
		double axisValue = scale.ToAxisValue(point.GetValue());
		if (point.GetValue() >= baseValue)
		{
			if (positive == 0d)
			{
				return 1d;
			}
			return (positive - (axisValue - baseValue)) / positive;
		}
		if (negative == 0d)
		{
			return 1d;
		}
		return (negative - (baseValue - axisValue)) / negative;
	}

	/// <summary>
	/// Zero values fall in neither total.
	/// </summary>
	internal static void SumComponents(ChartBuilder seriesList, int index, out double positive, out double negative)
	{
		positive = 0d;
		negative = 0d;
		for (int i = 0; i < seriesList.Count; i++)
		{
			ChartSeries2 series = seriesList.GetSeries(i);
			double value = series.GetDataPoints().GetItem(index).GetValue();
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

	internal static void ComputeExtents(ChartBuilder seriesList, int index, out double maximum, out double minimum)
	{
		// Starting at zero keeps the maximum at or above 0 and the minimum at or below 0; category
		// totals (5,-2) and (3,-7) give 5 and -7.
		maximum = 0d;
		minimum = 0d;
		int count = seriesList.GetCategoryCount();
		for (int i = 0; i < count; i++)
		{
			double positive;
			double negative;
			SumComponents(seriesList, i, out positive, out negative);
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

	private static void DrawBarOutline(RenderContext3 context, DataPoint point, ChartModel model, float left, float width, float height, float offset, float depth, float topRatio, float bottomRatio)
	{
		// Points 0 to 3 are the bottom ring and points 4 to 7 the top ring, raised by depth.
		PointF[] points = new PointF[8];
		float center = model.GetPlotBounds().GetCenter();
		point.GetPoints().Prepare();
		// The first pass writes slots 0 and 3, and after step becomes 1 the second pass writes
		// slots 1 and 2, so the corners go around in order.
		int step = 3;
		PointF corner = PointF.Empty;
		// Centers the narrowed width, e.g. left 0, width 10 and ratio 0.5 give 2.5; the loop then
		// adds 5, giving 7.5.
		float topX = left + width * (1f - topRatio) / 2f;
		float bottomX = left + width * (1f - bottomRatio) / 2f;
		for (int i = 0; i < 2; i++)
		{
			float size;
			if (bottomX <= center)
			{
				size = 2f * (center - bottomX);
				points[i] = GetCornerPoint(model, offset, size, height * bottomRatio, 0);
				points[i + step] = GetCornerPoint(model, offset, size, height * bottomRatio, 3);
			}
			else
			{
				size = 2f * (bottomX - center);
				points[i] = GetCornerPoint(model, offset, size, height * bottomRatio, 1);
				points[i + step] = GetCornerPoint(model, offset, size, height * bottomRatio, 2);
			}
			if (topX <= center)
			{
				size = 2f * (center - topX);
				corner = GetCornerPoint(model, offset, size, height * topRatio, 0);
				points[i + 4].X = corner.X;
				points[i + 4].Y = corner.Y + depth;
				corner = GetCornerPoint(model, offset, size, height * topRatio, 3);
				points[i + step + 4].X = corner.X;
				points[i + step + 4].Y = corner.Y + depth;
			}
			else
			{
				size = 2f * (topX - center);
				corner = GetCornerPoint(model, offset, size, height * topRatio, 1);
				points[i + 4].X = corner.X;
				points[i + 4].Y = corner.Y + depth;
				corner = GetCornerPoint(model, offset, size, height * topRatio, 2);
				points[i + step + 4].X = corner.X;
				points[i + step + 4].Y = corner.Y + depth;
			}
			step = 1;
			bottomX += width * bottomRatio;
			topX += width * topRatio;
		}
		DrawSphereFaces(context, model, point, points, depth);
	}
}
