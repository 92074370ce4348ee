/*
 * Works out the geometry for 3D bar shapes. DrawBranch chooses a start and end scale for each
 * point from the bar shape and two series flags, then hands them to FillPolygon or
 * LayoutPieLabels. The ref lastScale keeps the previous point's start scale across calls, so a
 * zero-valued point can reuse it. GetCornerPoint projects a rotated footprint around the plot
 * centre and returns one of its corners. GetArcPoints calls it twice to get the outer and inner
 * edge of a band placed by series index, and DrawCorners sends each shape to a helper with a
 * factor of 1 or 0.
 */
using System;
using System.Drawing;

internal partial struct ChartLayoutEngine
{
	/// <summary>
	/// Scales of 1 mean full size at both ends. Cylinder draws at once with 1 and 1 and leaves
	/// lastScale as it was. Shapes not listed in the switch draw nothing.
	/// </summary>
	private static void DrawBranch(RenderContext3 context, DataPoint2 point, ChartModel2 model, float left, float top, float width, float height, float depth, double baseValue, ref double lastScale)
	{
		ChartSeries2 series = point.ajua().ahyj();
		double startScale = 1d;
		double endScale = 1d;
		double positive = 0d;
		double negative = 0d;
		bool useTotals = false;
		BarType barType = series.__ne629fa6598d732768f7c726b();
		switch (barType)
		{
		case BarType.Cylinder:
			FillPolygon(context, point, model, left, top, width, height, depth, (float)startScale, (float)endScale);
			return;
		case BarType.Box:
			break;
		case BarType.Cone:
		case BarType.Pyramid:
			// Either flag makes the scales come from the signed sums below. Without one, the shape
			// runs from 0 up to full size.
			if (series.axvk() || series.axvm())
			{
				SplitSignedSums(series.axve(), point.__n4e07408562bedb8b60ce05c1(), out positive, out negative);
				useTotals = true;
			}
			else
			{
				startScale = 0d;
			}
			break;
		case BarType.ConeToMax:
		case BarType.PyramidToMax:
			// axvk takes its totals from ComputeExtents and axvm from SplitSignedSums. With
			// neither flag, the start comes from ComputeFraction.
			if (series.axvk())
			{
				ComputeExtents(series.axve(), point.__n4e07408562bedb8b60ce05c1(), out positive, out negative);
				useTotals = true;
			}
			else if (series.axvm())
			{
				SplitSignedSums(series.axve(), point.__n4e07408562bedb8b60ce05c1(), out positive, out negative);
				useTotals = true;
			}
			else
			{
				startScale = (float)ComputeFraction(point);
				endScale = 1d;
			}
			break;
		default:
			return;
		}
		if (useTotals)
		{
			double value = point.__n3fdba35f04dc8c462986c992();
			// A zero value would give equal start and end scales, so the previous point's scale is
			// carried on instead.
			if (value == 0d)
			{
				startScale = lastScale;
				endScale = lastScale;
			}
			else
			{
				// The sign of the value picks the positive or the negative total. For example,
				// total 10, baseValue 4 and value 3 give start (10-4)/10=0.6 and end
				// (10-1)/10=0.9. A zero total falls back to 1 so nothing is divided by zero.
				double total = value > 0d ? positive : negative;
				startScale = total != 0d ? (total - baseValue) / total : 1d;
				endScale = total != 0d ? (total - (baseValue - value)) / total : 1d;
			}
		}
		// The next call reads this back when its own value is zero.
		lastScale = startScale;
		// Cone and ConeToMax go to FillPolygon. Pyramid, PyramidToMax and Box go to
		// LayoutPieLabels.
		if (barType == BarType.Cone || barType == BarType.ConeToMax)
		{
			FillPolygon(context, point, model, left, top, width, height, depth, (float)startScale, (float)endScale);
		}
		else
		{
			LayoutPieLabels(context, point, model, left, top, width, height, depth, (float)startScale, (float)endScale);
		}
	}

	/// <summary>
	/// Centres a footprint on the plot area's horizontal middle at centerY and returns corner 0–3.
	/// Any other corner index throws.
	/// </summary>
	internal static PointF GetCornerPoint(ChartModel2 model, float centerY, float width, float depth, int corner)
	{
		PointF center = new PointF(model.cxr().axsm() + model.cxr().axsq() / 2f, centerY);
		// Folds the rotation into 0..45 degrees. For example, 60 becomes 30 and 130 stays 40.
		int angle = model.__n785f3ec7eb32f30b90cd0fcf() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		// Each 45 degrees of rotation is one octant, so 360 gives octant 8, which is handled like
		// 0. Octants 0, 3, 4, 7 and 8 show width in front, and the others show depth.
		int octant = model.__n785f3ec7eb32f30b90cd0fcf() / 45;
		float front;
		float side;
		switch (octant)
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
		// The side edge is foreshortened by the sine of the folded rotation across and by the sine
		// of the elevation vertically.
		float shiftX = side * (float)Math.Sin(angle * Math.PI / 180d);
		float shiftY = side * (float)Math.Sin(model.__n5f9c4ab08cac7457e9111a30() * Math.PI / 180d);
		PointF[] points = new PointF[4];
		// Each octant fills the four corners in its own order, so a given corner index always
		// means the same visual corner. Octants outside 0–8 leave all points at zero.
		switch (octant)
		{
		case 0:
		case 8:
			points[0].X = center.X - (front + shiftX) / 2f;
			points[1].X = points[0].X + front;
			points[2].X = points[1].X + shiftX;
			points[3].X = points[0].X + shiftX;
			points[0].Y = center.Y + shiftY / 2f;
			points[1].Y = points[0].Y;
			points[2].Y = points[1].Y - shiftY;
			points[3].Y = points[2].Y;
			break;
		case 1:
			points[0].X = center.X - (front + shiftX) / 2f;
			points[1].X = points[0].X + shiftX;
			points[2].X = points[1].X + front;
			points[3].X = points[0].X + front;
			points[0].Y = center.Y - shiftY / 2f;
			points[1].Y = points[0].Y + shiftY;
			points[2].Y = points[1].Y;
			points[3].Y = points[0].Y;
			break;
		case 2:
			points[1].X = center.X - (front + shiftX) / 2f;
			points[0].X = points[1].X + shiftX;
			points[2].X = points[1].X + front;
			points[3].X = points[0].X + front;
			points[0].Y = center.Y - shiftY / 2f;
			points[1].Y = points[0].Y + shiftY;
			points[2].Y = points[1].Y;
			points[3].Y = points[0].Y;
			break;
		case 3:
			points[1].X = center.X - (front + shiftX) / 2f;
			points[0].X = points[1].X + front;
			points[2].X = points[1].X + shiftX;
			points[3].X = points[2].X + front;
			points[0].Y = center.Y - shiftY / 2f;
			points[1].Y = points[0].Y;
			points[2].Y = points[1].Y + shiftY;
			points[3].Y = points[2].Y;
			break;
		case 4:
			points[0].X = center.X + (front + shiftX) / 2f;
			points[1].X = points[0].X - front;
			points[2].X = points[1].X - shiftX;
			points[3].X = points[2].X + front;
			points[0].Y = center.Y - shiftY / 2f;
			points[1].Y = points[0].Y;
			points[2].Y = points[1].Y + shiftY;
			points[3].Y = points[2].Y;
			break;
		case 5:
			points[0].X = center.X + (front + shiftX) / 2f;
			points[1].X = points[0].X - shiftX;
			points[2].X = points[1].X - front;
			points[3].X = points[0].X - front;
			points[0].Y = center.Y + shiftY / 2f;
			points[1].Y = points[0].Y - shiftY;
			points[2].Y = points[1].Y;
			points[3].Y = points[0].Y;
			break;
		case 6:
			points[1].X = center.X + (front + shiftX) / 2f;
			points[0].X = points[1].X - shiftX;
			points[2].X = points[1].X - front;
			points[3].X = points[0].X - front;
			points[0].Y = center.Y + shiftY / 2f;
			points[1].Y = points[0].Y - shiftY;
			points[2].Y = points[1].Y;
			points[3].Y = points[0].Y;
			break;
		case 7:
			points[1].X = center.X + (front + shiftX) / 2f;
			points[0].X = points[1].X - front;
			points[2].X = points[1].X - shiftX;
			points[3].X = points[2].X - front;
			points[0].Y = center.Y + shiftY / 2f;
			points[1].Y = points[0].Y;
			points[2].Y = points[1].Y - shiftY;
			points[3].Y = points[2].Y;
			break;
		}
		return points[corner];
	}

	/// <summary>
	/// Returns two points, the outer edge and the inner edge of a band thickness wide, for series
	/// index out of count.
	/// </summary>
	internal static PointF[] GetArcPoints(RenderContext3 context, ChartModel2 model, float top, float offset, float position, float thickness, int index, int count)
	{
		// The gap is a percentage of the thickness taken from the model.
		float gap = thickness * model.__nc2356069e9d1e79ca9243781() / 100f;
		PointF[] points = new PointF[2];
		float origin = model.cxr().axsp();
		ValueAxis axis = model.cxp();
		float step = model.cxr().axsr() / count;
		float half = count / 2f;
		// On a flagged axis the index is mirrored, so 1 of 4 becomes 4, and the else branch is
		// always used.
		if (axis.__n2c624232cdd221771294dfbb())
		{
			index = count + 1 - index;
		}
		float length;
		float span;
		if (index <= half && !axis.__n2c624232cdd221771294dfbb())
		{
			// For example, half 2, index 1, step 10, gap 2 and thickness 3 give span
			// ((1)*10+1+3)*2=28. The inner span is then 28-6=22.
			span = ((half - index) * step + gap / 2f + thickness) * 2f;
			// Positions at or before the origin take corner 0, and those after it take corner 1.
			// The length is twice the distance from the origin.
			if (position <= origin)
			{
				length = 2f * (origin - position);
				points[0] = GetCornerPoint(model, top + offset, length, span, 0);
				span -= thickness * 2f;
				points[1] = GetCornerPoint(model, top + offset, length, span, 0);
			}
			else
			{
				length = 2f * (position - origin);
				points[0] = GetCornerPoint(model, top + offset, length, span, 1);
				span -= thickness * 2f;
				points[1] = GetCornerPoint(model, top + offset, length, span, 1);
			}
		}
		else
		{
			// Past the middle, the gap and thickness are subtracted and the second span is widened
			// by twice the thickness. Corners 3 and 2 are used instead.
			span = ((index - half) * step - gap / 2f - thickness) * 2f;
			if (position <= origin)
			{
				length = 2f * (origin - position);
				points[0] = GetCornerPoint(model, top + offset, length, span, 3);
				span += thickness * 2f;
				points[1] = GetCornerPoint(model, top + offset, length, span, 3);
			}
			else
			{
				length = 2f * (position - origin);
				points[0] = GetCornerPoint(model, top + offset, length, span, 2);
				span += thickness * 2f;
				points[1] = GetCornerPoint(model, top + offset, length, span, 2);
			}
		}
		return points;
	}

	/// <summary>
	/// Cylinder and Cone go to BuildLeaderPoints, and Box and Pyramid go to LayoutLabelGroups. In
	/// each pair the first passes 1 and the second passes 0. The ToMax shapes draw nothing here.
	/// </summary>
	private static void DrawCorners(RenderContext3 context, DataPoint2 point, ChartModel2 model, float left, float top, float width, float height, float depth, int index, int count)
	{
		ChartSeries2 series = point.ajua().ahyj();
		switch (series.__ne629fa6598d732768f7c726b())
		{
		case BarType.Cylinder:
			BuildLeaderPoints(context, point, model, left, top, width, height, depth, index, count, 1f);
			return;
		case BarType.Cone:
			BuildLeaderPoints(context, point, model, left, top, width, height, depth, index, count, 0f);
			return;
		case BarType.Box:
			LayoutLabelGroups(context, point, model, left, top, width, height, depth, index, count, 1f);
			return;
		case BarType.Pyramid:
			LayoutLabelGroups(context, point, model, left, top, width, height, depth, index, count, 0f);
			return;
		default:
			return;
		}
	}
}
