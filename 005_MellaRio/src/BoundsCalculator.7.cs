/*
 * Computes drawing rectangles and endpoint positions for shapes. Adjustment values from aqep.mdr
 * are scaled by 1/100000 of the shape's aqfd() width or aqff() height, with fixed fractions as
 * fallbacks, to place points relative to the box at aqfh()/aqfi(). Any overhang past that box
 * widens the returned rectangle, which is then inflated by half of aqfm().ajub(). Other helpers
 * bound a point array, flatten an ArrayList of points, and write start and end points into the
 * shape's aqek and aqel fields.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal partial struct BoundsCalculator
{
	internal static RectangleF GetShapeBounds2(ShapeStyle shape)
	{
		float pointX1;
		float pointY1;
		float pointX2;
		float pointY2;
		float pointX3;
		float pointY3;
		float pointX4;
		float pointY4;
		// Needs at least eight adjustment values: odd indexes hold X fractions and even indexes
		// hold Y fractions, each in units of 1/100000 of the size.
		if (shape.aqep != null && shape.aqep.mdr.Count > 7)
		{
			pointX1 = Convert.ToSingle(shape.aqep.mdr[1]) / 100000f * shape.aqfd();
			pointY1 = Convert.ToSingle(shape.aqep.mdr[0]) / 100000f * shape.aqff();
			pointX2 = Convert.ToSingle(shape.aqep.mdr[3]) / 100000f * shape.aqfd();
			pointY2 = Convert.ToSingle(shape.aqep.mdr[2]) / 100000f * shape.aqff();
			pointX3 = Convert.ToSingle(shape.aqep.mdr[5]) / 100000f * shape.aqfd();
			pointY3 = Convert.ToSingle(shape.aqep.mdr[4]) / 100000f * shape.aqff();
			pointX4 = Convert.ToSingle(shape.aqep.mdr[7]) / 100000f * shape.aqfd();
			pointY4 = Convert.ToSingle(shape.aqep.mdr[6]) / 100000f * shape.aqff();
		}
		else
		{
			pointX1 = -0.08333f * shape.aqfd();
			pointY1 = 0.1875f * shape.aqff();
			pointX2 = -0.08333f * shape.aqfd();
			pointY2 = 0.1875f * shape.aqff();
			pointX3 = -0.16667f * shape.aqfd();
			pointY3 = 1f * shape.aqff();
			pointX4 = -0.08918f * shape.aqfd();
			pointY4 = 1.12963f * shape.aqff();
		}
		// Overhang is measured on each side and added to the size only. The origin stays at
		// aqfh()/aqfi(). With defaults and width 120, the X values are -10, -10, -20 and -10.7.
		// minX is -20, so extraWidth is 20. maxX is -10, which is below 120, so nothing is added
		// for the right side.
		float extraWidth = 0f;
		float minX = pointX1 > pointX2 ? pointX2 : pointX1;
		minX = pointX3 > minX ? minX : pointX3;
		minX = pointX4 > minX ? minX : pointX4;
		float maxX = pointX1 < pointX2 ? pointX2 : pointX1;
		maxX = pointX3 < maxX ? maxX : pointX3;
		maxX = pointX4 < maxX ? maxX : pointX4;
		if (minX < 0f)
		{
			extraWidth -= minX;
		}
		if (maxX > shape.aqfd())
		{
			extraWidth += maxX - shape.aqfd();
		}
		float extraHeight = 0f;
		float minY = pointY1 > pointY2 ? pointY2 : pointY1;
		minY = pointY3 > minY ? minY : pointY3;
		minY = pointY4 > minY ? minY : pointY4;
		float maxY = pointY1 < pointY2 ? pointY2 : pointY1;
		maxY = pointY3 < maxY ? maxY : pointY3;
		maxY = pointY4 < maxY ? maxY : pointY4;
		if (minY < 0f)
		{
			extraHeight -= minY;
		}
		if (maxY > shape.aqff())
		{
			extraHeight += maxY - shape.aqff();
		}
		RectangleF result = new RectangleF(shape.aqfh(), shape.aqfi(), shape.aqfd() + extraWidth, shape.aqff() + extraHeight);
		// Inflate grows each side by half the line width, so the total width and height grow by
		// one full line width.
		result.Inflate(shape.aqfm().ajub() / 2f, shape.aqfm().ajub() / 2f);
		return result;
	}

	internal static RectangleF GetCapBounds(ShapeStyle shape)
	{
		float width = shape.aqfd();
		float height = shape.aqff();
		float offsetX;
		float offsetY;
		// Two values are enough here: mdr[0] is the X offset and mdr[1] is the Y offset.
		if (shape.aqep != null && shape.aqep.mdr.Count > 1)
		{
			offsetX = Convert.ToSingle(shape.aqep.mdr[0]) / 100000f * width;
			offsetY = Convert.ToSingle(shape.aqep.mdr[1]) / 100000f * height;
		}
		else
		{
			offsetX = -0.20833f * width;
			offsetY = 0.625f * height;
		}
		float extraWidth;
		float extraHeight;
		// An offset reaching past half the size adds its excess plus a 1/36 margin. For height 80,
		// the default Y offset is 50, which exceeds 40, so extraHeight = 10 + 80/36 ≈ 12.22.
		if (Math.Abs(offsetX) > width / 2f)
		{
			extraWidth = Math.Abs(offsetX) - width / 2f + width / 36f;
		}
		else
		{
			extraWidth = 0f;
		}
		if (Math.Abs(offsetY) > height / 2f)
		{
			extraHeight = Math.Abs(offsetY) - height / 2f + height / 36f;
		}
		else
		{
			extraHeight = 0f;
		}
		RectangleF result = new RectangleF(shape.aqfh(), shape.aqfi(), shape.aqfd() + extraWidth, shape.aqff() + extraHeight);
		result.Inflate(shape.aqfm().ajub() / 2f, shape.aqfm().ajub() / 2f);
		return result;
	}

	/// <summary>
	/// Returns the two points at distance length/2 from the center, on the line through the center
	/// perpendicular to start→end. Horizontal and vertical start→end lines are handled first, which
	/// avoids dividing by a zero run or a zero slope.
	/// </summary>
	private static PointF[] ComputeLineCircleIntersections(double startX, double startY, double centerX, double centerY, double length, double endX, double endY)
	{
		if (endY == startY)
		{
			return new PointF[2]
			{
				new PointF((float)centerX, (float)(centerY - length / 2.0)),
				new PointF((float)centerX, (float)(centerY + length / 2.0))
			};
		}
		if (endX == startX)
		{
			return new PointF[2]
			{
				new PointF((float)(centerX - length / 2.0), (float)centerY),
				new PointF((float)(centerX + length / 2.0), (float)centerY)
			};
		}
		double slope = (endY - startY) / (endX - startX);
		double perpendicular = -1.0 / slope;
		double intercept = centerY - perpendicular * centerX;
		// These are the coefficients of the quadratic from substituting y = perpendicular·x +
		// intercept into the circle of radius length/2. The line passes through the center, so the
		// discriminant is not negative. For start (0,0), end (2,2), center (1,1) and length 2, the
		// result is about (0.293, 1.707) and (1.707, 0.293).
		double quadA = 1.0 + perpendicular * perpendicular;
		double quadB = 2.0 * perpendicular * intercept - 2.0 * centerX - 2.0 * centerY * perpendicular;
		double quadC = centerX * centerX + centerY * centerY + intercept * intercept - length / 2.0 * length / 2.0 - 2.0 * centerY * intercept;
		double x1 = (-quadB - Math.Sqrt(quadB * quadB - 4.0 * quadA * quadC)) / (2.0 * quadA);
		double x2 = (-quadB + Math.Sqrt(quadB * quadB - 4.0 * quadA * quadC)) / (2.0 * quadA);
		double y1 = perpendicular * x1 + intercept;
		double y2 = perpendicular * x2 + intercept;
		return new PointF[2]
		{
			new PointF((float)x1, (float)y1),
			new PointF((float)x2, (float)y2)
		};
	}

	internal static RectangleF GetPointsBounds(PointF[] points)
	{
		float minX = 0f;
		float maxX = 0f;
		float minY = 0f;
		float maxY = 0f;
		// An empty array leaves all extremes at 0 and yields (0, 0, 1, 1) through the zero-size
		// fallbacks below.
		if (points.Length > 0)
		{
			minX = points[0].X;
			maxX = points[0].X;
			minY = points[0].Y;
			maxY = points[0].Y;
		}
		for (int index = 1; index < points.Length; index++)
		{
			PointF point = points[index];
			// Points equal to (0,0) are skipped from index 1 on. The first point always counts,
			// even if it is (0,0).
			if (point == PointF.Empty)
			{
				continue;
			}
			if (point.X < minX)
			{
				minX = point.X;
			}
			if (point.X > maxX)
			{
				maxX = point.X;
			}
			if (point.Y < minY)
			{
				minY = point.Y;
			}
			if (point.Y > maxY)
			{
				maxY = point.Y;
			}
		}
		// The edges are cast to int, which truncates toward zero, and the sizes are rounded up.
		// Points (1.5,2.2) and (4.1,3) give left 1, top 2, width ceil(3.1) = 4 and height
		// ceil(0.8) = 1.
		float left = (int)minX;
		float top = (int)minY;
		float width = (int)Math.Ceiling((double)(maxX - left));
		if (width == 0f)
		{
			width = 1f;
		}
		float height = (int)Math.Ceiling((double)(maxY - top));
		if (height == 0f)
		{
			height = 1f;
		}
		return new RectangleF(left, top, width, height);
	}

	internal static PointF[] ToPointArray(ArrayList points)
	{
		// Null entries are removed from the caller's list itself. Decrementing index re-checks the
		// element that shifted into the removed slot.
		for (int index = 0; index < points.Count; index++)
		{
			if (points[index] == null)
			{
				points.RemoveAt(index);
				index--;
			}
		}
		PointF[] result = new PointF[points.Count];
		for (int index = 0; index < points.Count; index++)
		{
			// The unboxing cast throws InvalidCastException for any element that is not a PointF.
			result[index] = (PointF)points[index];
		}
		return result;
	}

	internal static void UpdateConnectionPoints(ShapeStyle shape)
	{
		LabelStyle style = shape.aqfm();
		// When ajtv() is true, aqek and aqel keep their previous values.
		if (style.ajtv())
		{
			return;
		}
		float lineWidth = style.ajub();
		double angle = Math.Atan(shape.aqgh().Height / shape.aqgh().Width);
		double diagonal = Math.Sqrt(Math.Pow(shape.aqgh().Width, 2.0) + Math.Pow(shape.aqgh().Height, 2.0));
		// Shifts the endpoint by half the line width, split across the axes by the diagonal's
		// angle. For a 30×40 box and width 10, sin is 0.8 and cos is 0.6, so offsetX = 4 and
		// offsetY = 3.
		double offsetX = lineWidth / 2f * Math.Sin(angle);
		double offsetY = lineWidth / 2f * Math.Cos(angle);
		double startCapLength = 0.0;
		// Arrow-like and oval caps reserve one line width and diamonds reserve √2 widths. Any
		// other cap type reserves nothing.
		switch (style.ajuc())
		{
			case CapType.Triangle:
			case CapType.Stealth:
			case CapType.Arrow:
				startCapLength = lineWidth;
				break;
			case CapType.Oval:
				startCapLength = lineWidth;
				break;
			case CapType.Diamond:
				startCapLength = Math.Sqrt(2.0) * lineWidth;
				break;
		}
		// Projects the cap length onto the diagonal. With a 30×40 box (diagonal 50) and cap length
		// 10, this gives 6 in X and 8 in Y.
		double startCapX = shape.aqgh().Width * startCapLength / diagonal;
		double startCapY = shape.aqgh().Height * startCapLength / diagonal;
		double startX;
		double startCapEndX;
		// aqec picks the start corner: 1 is top-left, 2 is bottom-left, 4 is top-right, and any
		// other value is bottom-right. The end tests below always pick the opposite corner.
		if (shape.aqec == 1 || shape.aqec == 2)
		{
			startX = shape.aqgh().X + offsetX;
			startCapEndX = shape.aqgh().X + startCapX;
		}
		else
		{
			startX = shape.aqgh().Right - offsetX;
			startCapEndX = shape.aqgh().Right - startCapX;
		}
		double startY;
		double startCapEndY;
		if (shape.aqec == 1 || shape.aqec == 4)
		{
			startY = shape.aqgh().Y + offsetY;
			startCapEndY = shape.aqgh().Y + startCapY;
		}
		else
		{
			startY = shape.aqgh().Bottom - offsetY;
			startCapEndY = shape.aqgh().Bottom - startCapY;
		}
		// With a cap, the point is pulled in along the diagonal by the cap length. Without one,
		// only the half-width offset is applied.
		if (style.ajuc() != CapType.None)
		{
			shape.aqek = new PointF((float)startCapEndX, (float)startCapEndY);
		}
		else
		{
			shape.aqek = new PointF((float)startX, (float)startY);
		}
		double endCapLength = 0.0;
		switch (style.ajuf())
		{
			case CapType.Triangle:
			case CapType.Stealth:
			case CapType.Arrow:
				endCapLength = lineWidth;
				break;
			case CapType.Oval:
				endCapLength = lineWidth;
				break;
			case CapType.Diamond:
				endCapLength = Math.Sqrt(2.0) * lineWidth;
				break;
		}
		double endCapX = shape.aqgh().Width * endCapLength / diagonal;
		double endCapY = shape.aqgh().Height * endCapLength / diagonal;
		double endX;
		double endCapEndX;
		// These conditions mirror the start tests, so for aqec 1 the end lands at the bottom-right
		// corner.
		if (shape.aqec == 3 || shape.aqec == 4)
		{
			endX = shape.aqgh().X + offsetX;
			endCapEndX = shape.aqgh().X + endCapX;
		}
		else
		{
			endX = shape.aqgh().Right - offsetX;
			endCapEndX = shape.aqgh().Right - endCapX;
		}
		double endY;
		double endCapEndY;
		if (shape.aqec == 3 || shape.aqec == 2)
		{
			endY = shape.aqgh().Y + offsetY;
			endCapEndY = shape.aqgh().Y + endCapY;
		}
		else
		{
			endY = shape.aqgh().Bottom - offsetY;
			endCapEndY = shape.aqgh().Bottom - endCapY;
		}
		if (style.ajuf() != CapType.None)
		{
			shape.aqel = new PointF((float)endCapEndX, (float)endCapEndY);
		}
		else
		{
			shape.aqel = new PointF((float)endX, (float)endY);
		}
	}

	internal static RectangleF BuildDefaultGeometryBounds(ShapeStyle shape)
	{
		long adjustValue;
		// Without adjustment values, 50000 is used. Otherwise only mdr[0] is read, as an Int64.
		if (shape.aqep == null)
		{
			adjustValue = 50000L;
		}
		else
		{
			adjustValue = Convert.ToInt64(shape.aqep.mdr[0]);
		}
		NamedValue[] guides = new NamedValue[1]
		{
			new NamedValue(RecordTableEnumerator.b(string.Empty, 15), adjustValue)
		};
		RangeRule[] formulas = new RangeRule[1]
		{
			new RangeRule(RecordTableEnumerator.b(string.Empty, 15), default(CodeKind2), -27273042329602L, 27273042316901L, 100000L, false)
		};
		BoundsRule[] handles = new BoundsRule[1]
		{
			new BoundsRule(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329607L)
		};
		DataTable[] paths = new DataTable[1];
		// One MoveTo followed by three LineTo commands consumes the eight coordinates as four
		// points.
		TagKind[] commands = new TagKind[4]
		{
			TagKind.MoveTo,
			TagKind.LineTo,
			TagKind.LineTo,
			TagKind.LineTo
		};
		paths[0] = new DataTable(commands, new long[8]
		{
			-27273042329608L,
			-27273042329609L,
			-27273042329612L,
			-27273042329609L,
			-27273042329612L,
			-27273042329611L,
			-27273042329610L,
			-27273042329611L
		}, 0L, 0L, default(AxisType2), true, true);
		ChartLayout layout = new ChartLayout(guides, formulas, null, handles, paths, new AdjustPoint(-27273042329608L, -27273042329609L), new AdjustPoint(-27273042329610L, -27273042329611L));
		// This call runs on the layout before its geometry is evaluated for the shape's
		// aqfh()/aqfi() position and aqfk() size.
		layout.azxt(default(RenderMode2));
		float left = shape.aqfh();
		float top = shape.aqfi();
		float width = shape.aqfk().Width;
		float height = shape.aqfk().Height;
		RectangleF bounds = new RectangleF(left, top, width, height);
		GraphicsPath[] geometry = layout.azxt(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		// Only the first of the returned paths is converted into the result rectangle.
		return PathConverter.acrl(geometry[0]);
	}
}
