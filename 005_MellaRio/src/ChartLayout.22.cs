/*
 * Computes screen geometry for 3D chart shapes and draws them through a RenderContext2.
 * DrawEdgeSegments fills and outlines one four-point face, choosing a translucent brush from the
 * model rotation and the face's orientation. ComputeArcPoint and DrawLoopShape turn plot-area
 * positions into screen points via ProjectPoint, picking the projection index from which side of
 * the plot-area centre z lies on. ComputeOverlapRatio, AccumulateOffsets and FindExtremes scan
 * series values per category to get a ratio against the cross value and positive and negative
 * stacked sums.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout
{
	private static void DrawEdgeSegments(RenderContext2 context, ChartModel model, DataPoint2 point, PointF[] pointsInside, PointF[] pointsAlong)
	{
		if (pointsInside == null || pointsAlong == null || point == null) return;

		StrokeStyle style = point.GetStrokeStyle();
		GraphicsPath path = new GraphicsPath();
		// The polygon runs inside0, along0, along1, inside1, so the two point pairs become
		// opposite sides of one quadrilateral.
		path.AddPolygon(new PointF[] { pointsInside[0], pointsAlong[0], pointsAlong[1], pointsInside[1] });
		path.CloseAllFigures();

		int angle = model.GetRotation();
		bool translucent = false;

		// At 0, 90, 180, 270 and 360 a plain Y comparison decides. At other angles a line is
		// fitted through inside1 and along1, and the test is which side of it along0 lies on.
		if (angle == 0 || angle == 180 || angle == 360)
		{
			bool front = angle == 0 || angle == 360;
			translucent = (pointsAlong[1].Y > pointsAlong[0].Y) == front;
		}
		else if (angle == 90 || angle == 270)
		{
			translucent = !(pointsAlong[0].Y > pointsInside[0].Y);
		}
		else if (pointsInside[1].X != pointsAlong[1].X && pointsInside[1].Y != pointsAlong[1].Y)
		{
			float origin = 0f;
			// Y values are negated so the slope uses upward-positive coordinates. For example,
			// inside1 (0,10) and along1 (10,0) give slope (-10-0)/(0-10)=1 and intercept
			// -0-1*10=-10.
			float slope = (origin - pointsInside[1].Y - (origin - pointsAlong[1].Y)) / (pointsInside[1].X - pointsAlong[1].X);
			float intercept = origin - pointsAlong[1].Y - slope * pointsAlong[1].X;
			float edgeY = origin - pointsAlong[0].Y;
			float lineY = slope * pointsAlong[0].X + intercept;

			if ((angle > 0 && angle < 90) || (angle > 270 && angle < 360))
			{
				translucent = edgeY > lineY;
			}
			else if (angle > 90 && angle < 270)
			{
				translucent = edgeY < lineY;
			}
		}

		Brush brush = translucent ? style.CreateBrush(path, 0.6666667f) : style.CreateBrush(path);

		// render
		context.FillPath(brush, path);
		Pen pen = point.GetLine().CreatePen(path);
		// The outline is drawn as four separate lines in the same order as the polygon's corners.
		context.DrawLine(pen, pointsInside[0], pointsAlong[0]);
		context.DrawLine(pen, pointsAlong[0], pointsAlong[1]);
		context.DrawLine(pen, pointsAlong[1], pointsInside[1]);
		context.DrawLine(pen, pointsInside[1], pointsInside[0]);

		brush.Dispose();
		pen.Dispose();
	}

	private static PointF ComputeArcPoint(ChartModel model, float x, float offset, float z, float width, float depth,
		int position, int count, bool above)
	{
		float shiftZ = 0f;
		float shiftDepth = 0f;
		// Integer division buckets the rotation. For example, 100 gives 2, so shiftZ=width and
		// shiftDepth=depth/2. Rotations below 0 or at 405 and above hit the default, with no
		// shift.
		switch (model.GetRotation() / 45)
		{
			case 0:
			case 8:
				shiftZ = width / 2f;
				break;
			case 1:
			case 2:
				shiftZ = width;
				shiftDepth = depth / 2f;
				break;
			case 3:
			case 4:
				shiftZ = width / 2f;
				shiftDepth = depth;
				break;
			case 5:
			case 6:
				shiftZ = 0f;
				shiftDepth = depth / 2f;
				break;
			case 7:
				shiftZ = width / 2f;
				break;
			default:
				break;
		}

		float center = model.GetPlotArea().GetCenter();
		z += shiftZ;
		AxisScale axis = model.GetSeriesAxis();
		float gapWidth = depth * model.GetGapWidth() / 100f;
		float interval = model.GetPlotArea().GetDepth() / count;
		float middle = count / 2f;
		if (axis.IsReversed())
		{
			// Mirrors the position on a reversed axis. For example, count 4 turns position 1 into
			// 4.
			position = count + 1 - position;
		}

		PointF startPointf;
		float point_z;
		// With a reversed axis this branch is never taken, so every position uses the second
		// formula.
		if (position <= middle && !axis.IsReversed())
		{
			float point_y = ((middle - position) * interval + gapWidth / 2f + depth - shiftDepth) * 2f;
			// Projection index 0 or 1 is used on the first half of the series, and 3 or 2 on the
			// second, depending on whether z is at or past the centre.
			if (z <= center)
			{
				point_z = 2f * (center - z);
				startPointf = ProjectPoint(model, x + offset, point_z, point_y, 0);
			}
			else
			{
				point_z = 2f * (z - center);
				startPointf = ProjectPoint(model, x + offset, point_z, point_y, 1);
			}
		}
		else
		{
			float point_y = ((position - middle) * interval - gapWidth / 2f - depth + shiftDepth) * 2f;
			if (z <= center)
			{
				point_z = 2f * (center - z);
				startPointf = ProjectPoint(model, x + offset, point_z, point_y, 3);
			}
			else
			{
				point_z = 2f * (z - center);
				startPointf = ProjectPoint(model, x + offset, point_z, point_y, 2);
			}
		}

		// The point is moved 2*Gap+1 pixels up when above is true and down otherwise.
		float margin = 2 * CellRenderer3.Gap + 1;
		if (above)
		{
			startPointf.Y -= margin;
		}
		else
		{
			startPointf.Y += margin;
		}
		return startPointf;
	}

	/// <summary>
	/// Takes the largest distance from the cross value, above and below, over all series for
	/// categories below this point's item count. It returns how far the transformed value falls
	/// short of that extreme as a fraction. For example, cross 0, maxAbove 10 and location 4 give
	/// 0.6. It returns 1 when no value lies on that side.
	/// </summary>
	internal static double ComputeOverlapRatio(DataPoint2 point)
	{
		double maxAbove = 0d;
		double maxBelow = 0d;
		AxisScale axis = point.GetChart().GetValueAxis();
		double crossValue = axis.GetCrossValue();
		SeriesCollection2 seriesCollection = point.GetChart().GetSeries();
		seriesCollection.GetCategoryCount();

		for (int category = 0; category < point.GetItems().Count; category++)
		{
			for (int i = 0; i < seriesCollection.Count; i++)
			{
				// A series with no point for this category is skipped.
				DataPoint2 other = seriesCollection.GetItem(i).GetPoints().Find(category);
				if (other == null) continue;

				double value = other.GetValue();
				if (value > crossValue && maxAbove < value - crossValue)
				{
					maxAbove = value - crossValue;
				}
				if (value < crossValue && maxBelow < crossValue - value)
				{
					maxBelow = crossValue - value;
				}
			}
		}

		double location = axis.Transform(point.GetValue());
		if (point.GetValue() >= crossValue)
		{
			if (maxAbove == 0d) return 1d;
			return (maxAbove - (location - crossValue)) / maxAbove;
		}
		if (maxBelow == 0d) return 1d;
		return (maxBelow - (crossValue - location)) / maxBelow;
	}

	/// <summary>
	/// Values of zero count toward neither sum. For example, values 3, -2 and 5 give 8 and -2.
	/// </summary>
	internal static void AccumulateOffsets(SeriesCollection2 seriesCollection, int index, out double positiveSum, out double negativeSum)
	{
		positiveSum = 0d;
		negativeSum = 0d;
		for (int i = 0; i < seriesCollection.Count; i++)
		{
			DataSeries series = seriesCollection.GetItem(i);
			double value = series.GetPoints().Get(index).GetValue();
			if (value > 0d)
			{
				positiveSum = positiveSum + value;
			}
			if (value < 0d)
			{
				negativeSum = negativeSum + value;
			}
		}
	}

	/// <summary>
	/// Both results start at 0, so maxSum is never negative and minSum never positive.
	/// </summary>
	internal static void FindExtremes(SeriesCollection2 seriesCollection, int index, out double maxSum, out double minSum)
	{
		maxSum = 0d;
		minSum = 0d;
		int count = seriesCollection.GetCategoryCount();
		for (int i = 0; i < count; i++)
		{
			double positiveSum;
			double negativeSum;
			AccumulateOffsets(seriesCollection, i, out positiveSum, out negativeSum);
			if (positiveSum > maxSum)
			{
				maxSum = positiveSum;
			}
			if (negativeSum < minSum)
			{
				minSum = negativeSum;
			}
		}
	}

	/// <summary>
	/// Fills eight corners: 0 to 3 on the upper face from upperScale, and 4 to 7 on the lower face
	/// from lowerScale, shifted down by offsetY. DrawCube then draws them.
	/// </summary>
	private static void DrawLoopShape(RenderContext2 context, DataPoint2 point, ChartModel model, float position, float width,
		float depth, float x, float offsetY, float lowerScale, float upperScale)
	{
		PointF[] corners = new PointF[8];
		float center = model.GetPlotArea().GetCenter();
		point.GetItems().Clear();
		int step = 3;
		PointF projected = PointF.Empty;
		// Centres the scaled width inside the slot. For example, position 10, width 20 and scale
		// 0.5 give 15, and the second pass adds 10 to give 25.
		float lowerZ = position + width * (1f - lowerScale) / 2f;
		float upperZ = position + width * (1f - upperScale) / 2f;

		// step is 3 on the first pass and 1 on the second. The first pass therefore fills corners
		// 0 and 3, then 1 and 2, so each face runs in order around its edge.
		for (int i = 0; i < 2; i++)
		{
			float point_z;
			if (upperZ <= center)
			{
				point_z = 2f * (center - upperZ);
				corners[i] = ProjectPoint(model, x, point_z, depth * upperScale, 0);
				corners[i + step] = ProjectPoint(model, x, point_z, depth * upperScale, 3);
			}
			else
			{
				point_z = 2f * (upperZ - center);
				corners[i] = ProjectPoint(model, x, point_z, depth * upperScale, 1);
				corners[i + step] = ProjectPoint(model, x, point_z, depth * upperScale, 2);
			}

			if (lowerZ <= center)
			{
				point_z = 2f * (center - lowerZ);
				projected = ProjectPoint(model, x, point_z, depth * lowerScale, 0);
				corners[i + 4].X = projected.X;
				corners[i + 4].Y = projected.Y + offsetY;
				projected = ProjectPoint(model, x, point_z, depth * lowerScale, 3);
				corners[i + step + 4].X = projected.X;
				corners[i + step + 4].Y = projected.Y + offsetY;
			}
			else
			{
				point_z = 2f * (lowerZ - center);
				projected = ProjectPoint(model, x, point_z, depth * lowerScale, 1);
				corners[i + 4].X = projected.X;
				corners[i + 4].Y = projected.Y + offsetY;
				projected = ProjectPoint(model, x, point_z, depth * lowerScale, 2);
				corners[i + step + 4].X = projected.X;
				corners[i + step + 4].Y = projected.Y + offsetY;
			}

			step = 1;
			upperZ += width * upperScale;
			lowerZ += width * lowerScale;
		}

		DrawCube(context, model, point, corners, offsetY);
	}
}
