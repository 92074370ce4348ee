/*
 * Replays a list of path commands into a GDI+ GraphicsPath. Each coordinate is resolved through
 * the workbook model from the supplied values and flags. BuildPath reads Coordinates strictly in
 * order: MoveTo and LineTo take two entries, ArcTo and the quadratic curve take four, the cubic
 * curve takes six, and ClosePath takes none. Points are mapped from the Width by Height coordinate
 * space onto the target rectangle by scaling and then offsetting. The out flag reports whether any
 * ClosePath occurred.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapePath
{
	/// <summary>
	/// Flat sequence that is shared across all commands, so the order of entries must match the
	/// order of Commands exactly.
	/// </summary>
	internal long[] Coordinates;

	internal SegmentKind2[] Commands;

	/// <summary>
	/// Size of the coordinate space. GetWidth treats a value of zero or less as 1.
	/// </summary>
	internal long Width;

	internal long Height;

	internal FillMode2 angleAdjustMode = FillMode2.Angle90to90;

	internal bool ScaleWidth = true;

	internal bool ScaleHeight = true;

	internal ShapePath(SegmentKind2[] commands, long[] coordinates, long width, long height, FillMode2 adjustMode, bool scaleWidth, bool scaleHeight)
	{
		Width = width;
		Height = height;
		Commands = commands;
		Coordinates = coordinates;
		angleAdjustMode = adjustMode;
		ScaleWidth = scaleWidth;
		ScaleHeight = scaleHeight;
	}

	public GraphicsPath BuildPath(WorkbookModel model, double[] values, CellFlags2[] flags, float offsetX, float offsetY, float width, float height, out bool closed)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		int index = 0;
		float currentX = 0f;
		float currentY = 0f;
		long rangeX = GetWidth();
		long rangeY = GetHeight();
		float scaleX = 1f;
		float scaleY = 1f;
		// The target size is divided by the coordinate range only when a width is given, so with
		// Width 21600 and a target width of 216, scaleX is 0.01. Otherwise raw coordinates are
		// used unscaled.
		if (Width > 0)
		{
			scaleX = width / rangeX;
		}
		if (Height > 0)
		{
			scaleY = height / rangeY;
		}
		// The flag stays false unless a ClosePath command is seen.
		closed = false;
		SegmentKind2[] commands = Commands;
		for (int i = 0; i < commands.Length; i++)
		{
			switch (commands[i])
			{
			case SegmentKind2.ClosePath:
				graphicsPath.CloseFigure();
				closed = true;
				break;
			case SegmentKind2.MoveTo:
				// MoveTo only starts a new figure and sets the current point. The next segment is
				// drawn from that point.
				graphicsPath.StartFigure();
				currentX = model.ResolveSingle(values, flags, Coordinates[index++]) * scaleX + offsetX;
				currentY = model.ResolveSingle(values, flags, Coordinates[index++]) * scaleY + offsetY;
				break;
			case SegmentKind2.LineTo:
			{
				float endX = model.ResolveSingle(values, flags, Coordinates[index++]) * scaleX + offsetX;
				float endY = model.ResolveSingle(values, flags, Coordinates[index++]) * scaleY + offsetY;
				graphicsPath.AddLine(currentX, currentY, endX, endY);
				currentX = endX;
				currentY = endY;
				break;
			}
			case SegmentKind2.ArcTo:
			{
				// Radii are lengths, so they are scaled but not offset.
				float radiusX = model.ResolveSingle(values, flags, Coordinates[index++]) * scaleX;
				float radiusY = model.ResolveSingle(values, flags, Coordinates[index++]) * scaleY;
				// Angles are in degrees and are resolved with ResolveScaled, without the shape's
				// size scaling.
				float startAngle = model.ResolveScaled(values, flags, Coordinates[index++]);
				float sweepAngle = model.ResolveScaled(values, flags, Coordinates[index++]);
				// A degenerate arc is skipped, but its four coordinates have already been
				// consumed, so later commands stay aligned.
				if (Math.Abs(radiusX) + Math.Abs(radiusY) < 0.005)
				{
					break;
				}
				double startRadians = startAngle / 180f * Math.PI;
				// When the axes are scaled unequally, each angle is pushed through the stretch.
				// With scaleX 2, scaleY 1 and a start of 45°, atan2(0.707, 1.414) gives about
				// 26.57°.
				if (scaleX / scaleY < 0.9999 || scaleX / scaleY > 1.0001)
				{
					double endRadians = (startAngle + sweepAngle) / 180f * Math.PI;
					double cosValue = Math.Cos(startRadians) * scaleX;
					double sinValue = Math.Sin(startRadians) * scaleY;
					startRadians = Math.Atan2(sinValue, cosValue);
					startAngle = (float)(startRadians * 180.0 / Math.PI);
					cosValue = Math.Cos(endRadians) * scaleX;
					sinValue = Math.Sin(endRadians) * scaleY;
					endRadians = Math.Atan2(sinValue, cosValue);
					float adjustedSweep = (float)(endRadians * 180.0 / Math.PI) - startAngle;
					// Atan2 wraps results into (-180°, 180°], so the new sweep is corrected to
					// keep the original direction. For example, a start of 0° with a sweep of 270°
					// gives an adjusted sweep of -90°, which becomes 270° again. A sweep of 360°
					// or more with a matching sign is kept as it was.
					if (sweepAngle < 0f && adjustedSweep > 0f)
					{
						sweepAngle = adjustedSweep - 360f;
					}
					else if (sweepAngle > 0f && adjustedSweep < 0f)
					{
						sweepAngle = adjustedSweep + 360f;
					}
					else if (Math.Abs(sweepAngle) < 360f)
					{
						sweepAngle = adjustedSweep;
					}
				}
				double cos = Math.Cos(startRadians);
				double sin = Math.Sin(startRadians);
				// The polar radius of the ellipse at the start angle is 1/sqrt(cos²/rx² +
				// sin²/ry²). Since the current point lies on the ellipse at that angle, the centre
				// is found by stepping back along that vector.
				double radius = Math.Sqrt(1.0 / (cos * cos / radiusX / radiusX + sin * sin / radiusY / radiusY));
				float centerX = (float)(currentX - cos * radius);
				float centerY = (float)(currentY - sin * radius);
				graphicsPath.AddArc(centerX - radiusX, centerY - radiusY, radiusX * 2f, radiusY * 2f, startAngle, sweepAngle);
				// The current point is taken from the path's last point so the next segment joins
				// the arc's actual end. With fewer than two points, it resets to the origin.
				if (graphicsPath.PointCount >= 2)
				{
					PointF lastPoint = graphicsPath.PathPoints[graphicsPath.PointCount - 1];
					currentX = lastPoint.X;
					currentY = lastPoint.Y;
				}
				else
				{
					currentX = (currentY = 0f);
				}
				break;
			}
			case SegmentKind2.QuadraticBezierCurveTo:
			{
				float controlX = model.ResolveSingle(values, flags, Coordinates[index++]) * scaleX + offsetX;
				float controlY = model.ResolveSingle(values, flags, Coordinates[index++]) * scaleY + offsetY;
				float endX = model.ResolveSingle(values, flags, Coordinates[index++]) * scaleX + offsetX;
				float endY = model.ResolveSingle(values, flags, Coordinates[index++]) * scaleY + offsetY;
				// The quadratic curve becomes a cubic by placing each control point two thirds of
				// the way toward the quadratic control. For example, (0,0), (3,0), (3,3) gives
				// controls at (2,0) and (3,1).
				graphicsPath.AddBezier(currentX, currentY, currentX + (controlX - currentX) * 2f / 3f, currentY + (controlY - currentY) * 2f / 3f, endX + (controlX - endX) * 2f / 3f, endY + (controlY - endY) * 2f / 3f, endX, endY);
				currentX = endX;
				currentY = endY;
				break;
			}
			case SegmentKind2.CubicBezierCurveTo:
			{
				float control1X = model.ResolveSingle(values, flags, Coordinates[index++]) * scaleX + offsetX;
				float control1Y = model.ResolveSingle(values, flags, Coordinates[index++]) * scaleY + offsetY;
				float control2X = model.ResolveSingle(values, flags, Coordinates[index++]) * scaleX + offsetX;
				float control2Y = model.ResolveSingle(values, flags, Coordinates[index++]) * scaleY + offsetY;
				float endX = model.ResolveSingle(values, flags, Coordinates[index++]) * scaleX + offsetX;
				float endY = model.ResolveSingle(values, flags, Coordinates[index++]) * scaleY + offsetY;
				graphicsPath.AddBezier(currentX, currentY, control1X, control1Y, control2X, control2Y, endX, endY);
				currentX = endX;
				currentY = endY;
				break;
			}
			}
		}
		return graphicsPath;
	}

	internal long GetWidth()
	{
		// A value of 1 is returned instead of zero or a negative, so callers dividing by the range
		// never divide by zero.
		if (Width <= 0)
		{
			return 1L;
		}
		return Width;
	}

	internal long GetHeight()
	{
		if (Height <= 0)
		{
			return 1L;
		}
		return Height;
	}
}
