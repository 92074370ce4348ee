/*
 * Computes a start and end ratio for one 3D data point from its series' branch kind and stacking
 * mode, then passes them to either the flat-faced or the ring-faced drawing helper. DrawBranch
 * chooses the formula for each case; ComputeSpanRatios holds the formula shared by the stacked and
 * percent-stacked cases, and the stacked pyramid uses its own variant with an axis base value.
 * GetBranchCorners is separate from the ratio code and uses only the plot area and the model's X
 * and Y rotation to place one of four rotated base corners.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout2
{
	private static void DrawBranch(RenderContext2 context, DataPoint3 point, ChartModel2 model, float x, float y, float width, float height, float depth, double stackValue, ref double defaultRatio)
	{
		ChartSeries3 series = point.GetParent().GetSeries();
		// Box and Cylinder draw with these defaults of 1 and 1, and the non-stacked Pyramid and
		// Cone paths keep an end ratio of 1.
		double startRatio = 1d;
		double endRatio = 1d;
		double upper;
		double lower;
		double value;
		switch (series.GetBranchKind())
		{
			case BranchKind.Box:
				DrawFlatFaces(context, point, model, x, y, width, height, depth, (float)startRatio, (float)endRatio);
				return;
			case BranchKind.Pyramid:
				if (series.IsStacked())
				{
					ChartBuilder builder = model.GetBuilder();
					ArrayList seriesList = builder.GetSeriesList();
					ChartSeries3 firstSeries = (ChartSeries3)seriesList[0];
					// A classification of 1 takes the primary axis crossing and 2 takes the
					// secondary; any other result keeps a base of 0.
					int axisGroup = ChartLayoutHelper2.ClassifySeries(seriesList);
					double baseValue = 0d;
					if (axisGroup == 1)
					{
						baseValue = model.GetAxisCrossing().GetPrimary();
					}
					else if (axisGroup == 2)
					{
						baseValue = model.GetAxisCrossing().GetSecondary();
					}
					GetValueRange(series.GetPoints(), point.GetIndex(), out upper, out lower);
					value = point.GetValue();
					// A zero value uses defaultRatio for both ends, and that ref parameter is only
					// read here, never written.
					if (value == 0d)
					{
						startRatio = defaultRatio;
						endRatio = defaultRatio;
					}
					else
					{
						double extent = value > 0d ? upper : lower;
						double offset = value;
						// The offset is reduced by the base only when this series is the same
						// object as the first entry in the builder's list.
						if (ReferenceEquals(series, firstSeries))
						{
							offset -= baseValue;
						}
						// Example: extent 10, base 2, stackValue 6, value 4 on the first series
						// gives offset 2, start (10-6)/8 = 0.5 and end (10-4)/8 = 0.75. An extent
						// of 0 forces both ratios to 1.
						startRatio = extent == 0d ? 1d : (extent - stackValue) / (extent - baseValue);
						endRatio = extent == 0d ? 1d : (extent - (stackValue - offset)) / (extent - baseValue);
					}
				}
				else if (series.IsPercentStacked())
				{
					GetValueRange(series.GetPoints(), point.GetIndex(), out upper, out lower);
					ComputeSpanRatios(upper, lower, point.GetValue(), stackValue, defaultRatio, out startRatio, out endRatio);
				}
				else
				{
					// A non-stacked pyramid runs from 0 to the default end ratio of 1.
					startRatio = 0d;
				}
				DrawFlatFaces(context, point, model, x, y, width, height, depth, (float)startRatio, (float)endRatio);
				return;
			case BranchKind.PyramidToMax:
				if (series.IsStacked())
				{
					// Stacked "to max" shapes take their range from GetTotalRange, while every
					// other stacked path uses GetValueRange.
					GetTotalRange(series.GetPoints(), point.GetIndex(), out upper, out lower);
					ComputeSpanRatios(upper, lower, point.GetValue(), stackValue, defaultRatio, out startRatio, out endRatio);
				}
				else if (series.IsPercentStacked())
				{
					GetValueRange(series.GetPoints(), point.GetIndex(), out upper, out lower);
					ComputeSpanRatios(upper, lower, point.GetValue(), stackValue, defaultRatio, out startRatio, out endRatio);
				}
				else
				{
					// The point ratio is narrowed to float before it is stored in the double, so
					// precision is cut to single precision here.
					startRatio = (float)GetPointRatio(point);
					endRatio = 1d;
				}
				DrawFlatFaces(context, point, model, x, y, width, height, depth, (float)startRatio, (float)endRatio);
				return;
			case BranchKind.Cylinder:
				DrawRingFaces(context, point, model, x, y, width, height, depth, (float)startRatio, (float)endRatio);
				return;
			case BranchKind.Cone:
				if (series.IsStacked() || series.IsPercentStacked())
				{
					GetValueRange(series.GetPoints(), point.GetIndex(), out upper, out lower);
					ComputeSpanRatios(upper, lower, point.GetValue(), stackValue, defaultRatio, out startRatio, out endRatio);
				}
				else
				{
					startRatio = 0d;
				}
				DrawRingFaces(context, point, model, x, y, width, height, depth, (float)startRatio, (float)endRatio);
				return;
			case BranchKind.ConeToMax:
				if (series.IsStacked())
				{
					GetTotalRange(series.GetPoints(), point.GetIndex(), out upper, out lower);
					ComputeSpanRatios(upper, lower, point.GetValue(), stackValue, defaultRatio, out startRatio, out endRatio);
				}
				else if (series.IsPercentStacked())
				{
					GetValueRange(series.GetPoints(), point.GetIndex(), out upper, out lower);
					ComputeSpanRatios(upper, lower, point.GetValue(), stackValue, defaultRatio, out startRatio, out endRatio);
				}
				else
				{
					startRatio = (float)GetPointRatio(point);
					endRatio = 1d;
				}
				DrawRingFaces(context, point, model, x, y, width, height, depth, (float)startRatio, (float)endRatio);
				return;
			default:
				return;
		}
	}

	/// <summary>
	/// Same formula as the stacked pyramid but with no base value. Example: upper 10, value 4,
	/// stackValue 6 gives start (10-6)/10 = 0.4 and end (10-2)/10 = 0.8. A negative value measures
	/// against lower instead, and an extent of 0 gives 1 for both.
	/// </summary>
	private static void ComputeSpanRatios(double upper, double lower, double value, double stackValue, double defaultRatio, out double startRatio, out double endRatio)
	{
		if (value == 0d)
		{
			startRatio = defaultRatio;
			endRatio = defaultRatio;
			return;
		}
		double extent = value > 0d ? upper : lower;
		startRatio = extent == 0d ? 1d : (extent - stackValue) / extent;
		endRatio = extent == 0d ? 1d : (extent - (stackValue - value)) / extent;
	}

	internal static PointF GetBranchCorners(ChartModel2 model, float centerY, float width, float depth, int index)
	{
		PointF center = new PointF(model.GetPlotArea().GetLeft() + model.GetPlotArea().GetWidth() / 2f, centerY);
		// The angle is folded into the range 0 to 45, so a rotation of 60 gives 30.
		int angle = model.GetRotationX() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		// Integer division gives the 45-degree sector, so a rotation of 100 is sector 2. Values
		// from 0 to 359 give sectors 0 to 7, and exactly 360 gives 8.
		int quadrant = model.GetRotationX() / 45;
		float front;
		float side;
		// In sectors 1, 2, 5 and 6 width and depth trade roles, so depth becomes the front edge.
		switch (quadrant)
		{
			case 0:
			case 3:
			case 4:
			case 7:
			case 8:
				front = width;
				side = depth;
				break;
			default:
				front = depth;
				side = width;
				break;
		}
		// The side edge is projected by the folded X angle horizontally and by the Y rotation
		// vertically.
		float shiftX = side * (float)Math.Sin(angle * Math.PI / 180d);
		float shiftY = side * (float)Math.Sin(model.GetRotationY() * Math.PI / 180d);
		PointF[] array = new PointF[4];
		switch (quadrant)
		{
			case 0:
			case 8:
				// Example: center (100, 50), width 20, depth 10, angle 30 and Y rotation 30 give
				// shiftX = shiftY = 5 and corners (87.5, 52.5), (107.5, 52.5), (112.5, 47.5),
				// (92.5, 47.5).
				array[0].X = center.X - (front + shiftX) / 2f;
				array[1].X = array[0].X + front;
				array[2].X = array[1].X + shiftX;
				array[3].X = array[0].X + shiftX;
				array[0].Y = center.Y + shiftY / 2f;
				array[1].Y = array[0].Y;
				array[2].Y = array[1].Y - shiftY;
				array[3].Y = array[2].Y;
				break;
			case 1:
				array[0].X = center.X - (front + shiftX) / 2f;
				array[1].X = array[0].X + shiftX;
				array[2].X = array[1].X + front;
				array[3].X = array[0].X + front;
				array[0].Y = center.Y - shiftY / 2f;
				array[1].Y = array[0].Y + shiftY;
				array[2].Y = array[1].Y;
				array[3].Y = array[0].Y;
				break;
			case 2:
				array[1].X = center.X - (front + shiftX) / 2f;
				array[0].X = array[1].X + shiftX;
				array[2].X = array[1].X + front;
				array[3].X = array[0].X + front;
				array[0].Y = center.Y - shiftY / 2f;
				array[1].Y = array[0].Y + shiftY;
				array[2].Y = array[1].Y;
				array[3].Y = array[0].Y;
				break;
			case 3:
				array[1].X = center.X - (front + shiftX) / 2f;
				array[0].X = array[1].X + front;
				array[2].X = array[1].X + shiftX;
				array[3].X = array[2].X + front;
				array[0].Y = center.Y - shiftY / 2f;
				array[1].Y = array[0].Y;
				array[2].Y = array[1].Y + shiftY;
				array[3].Y = array[2].Y;
				break;
			case 4:
				array[0].X = center.X + (front + shiftX) / 2f;
				array[1].X = array[0].X - front;
				array[2].X = array[1].X - shiftX;
				array[3].X = array[2].X + front;
				array[0].Y = center.Y - shiftY / 2f;
				array[1].Y = array[0].Y;
				array[2].Y = array[1].Y + shiftY;
				array[3].Y = array[2].Y;
				break;
			case 5:
				array[0].X = center.X + (front + shiftX) / 2f;
				array[1].X = array[0].X - shiftX;
				array[2].X = array[1].X - front;
				array[3].X = array[0].X - front;
				array[0].Y = center.Y + shiftY / 2f;
				array[1].Y = array[0].Y - shiftY;
				array[2].Y = array[1].Y;
				array[3].Y = array[0].Y;
				break;
			case 6:
				array[1].X = center.X + (front + shiftX) / 2f;
				array[0].X = array[1].X - shiftX;
				array[2].X = array[1].X - front;
				array[3].X = array[0].X - front;
				array[0].Y = center.Y + shiftY / 2f;
				array[1].Y = array[0].Y - shiftY;
				array[2].Y = array[1].Y;
				array[3].Y = array[0].Y;
				break;
			case 7:
				array[1].X = center.X + (front + shiftX) / 2f;
				array[0].X = array[1].X - front;
				array[2].X = array[1].X - shiftX;
				array[3].X = array[2].X - front;
				array[0].Y = center.Y + shiftY / 2f;
				array[1].Y = array[0].Y;
				array[2].Y = array[1].Y - shiftY;
				array[3].Y = array[2].Y;
				break;
		}
		// If the sector is not 0 to 8, no case fills the array and (0, 0) is returned. An index
		// outside 0 to 3 throws IndexOutOfRangeException.
		return array[index];
	}
}
