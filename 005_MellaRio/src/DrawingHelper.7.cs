/*
 * Static helpers that turn a ShapeStyle's position, size, adjust values and border width into
 * drawing rectangles and line endpoints. Adjust values are read as fractions of the shape's width
 * or height in units of 1/100000, and built-in defaults are used when too few are present. The
 * bounds methods add any overhang of those points past the shape box to its size, then grow the
 * box by half the border width on every side. UpdateAnchorPoints writes StartPoint and EndPoint
 * back onto the ShapeStyle, and the point-array helpers only reshape or measure the points they
 * are given.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

using MellaRio.Core.Spreadsheet.Collections;

internal partial struct DrawingHelper
{
	/// <summary>
	/// Reads four points from adjust values 0–7, stored Y before X (so X of the first point is
	/// Values[1]), and grows the shape size by how far they fall outside 0..width and 0..height.
	/// The origin stays at XValue/YValue. Default shape 120x80: the X values are -10, -10, -20 and
	/// about -10.7, so the width grows by 20; the largest Y is about 90.4, so the height grows by
	/// about 10.4.
	/// </summary>
	internal static RectangleF ComputeRotatedBounds(ShapeStyle renderInfo)
	{
		float firstX, firstY, secondX, secondY, thirdX, thirdY, fourthX, fourthY;

		// Fewer than eight values, or none at all, selects the built-in point set. In that set the
		// first and second points are equal.
		if (renderInfo.AdjustValueContainer == null || renderInfo.AdjustValueContainer.Values.Count <= 7)
		{
			firstX = -0.08333f * renderInfo.ShapeWidth;
			firstY = 0.1875f * renderInfo.ShapeHeight;

			secondX = -0.08333f * renderInfo.ShapeWidth;
			secondY = 0.1875f * renderInfo.ShapeHeight;

			thirdX = -0.16667f * renderInfo.ShapeWidth;
			thirdY = 1f * renderInfo.ShapeHeight;

			fourthX = -0.08918f * renderInfo.ShapeWidth;
			fourthY = 1.12963f * renderInfo.ShapeHeight;
		}
		else
		{
			firstX = Convert.ToSingle(renderInfo.AdjustValueContainer.Values[1]) / 100000f * renderInfo.ShapeWidth;
			firstY = Convert.ToSingle(renderInfo.AdjustValueContainer.Values[0]) / 100000f * renderInfo.ShapeHeight;

			secondX = Convert.ToSingle(renderInfo.AdjustValueContainer.Values[3]) / 100000f * renderInfo.ShapeWidth;
			secondY = Convert.ToSingle(renderInfo.AdjustValueContainer.Values[2]) / 100000f * renderInfo.ShapeHeight;

			thirdX = Convert.ToSingle(renderInfo.AdjustValueContainer.Values[5]) / 100000f * renderInfo.ShapeWidth;
			thirdY = Convert.ToSingle(renderInfo.AdjustValueContainer.Values[4]) / 100000f * renderInfo.ShapeHeight;

			fourthX = Convert.ToSingle(renderInfo.AdjustValueContainer.Values[7]) / 100000f * renderInfo.ShapeWidth;
			fourthY = Convert.ToSingle(renderInfo.AdjustValueContainer.Values[6]) / 100000f * renderInfo.ShapeHeight;
		}

		float widthOffset = 0f;

		// Nested ternaries pick the smallest and largest of the four coordinates without
		// allocating an array.
		float minPairX = firstX > secondX ? secondX : firstX;
		float minX = thirdX > minPairX ? minPairX : thirdX;
		minX = fourthX > minX ? minX : fourthX;

		float maxPairX = firstX < secondX ? secondX : firstX;
		float maxX = thirdX < maxPairX ? maxPairX : thirdX;
		maxX = fourthX < maxX ? maxX : fourthX;

		// Overhang on the low side and on the high side add up, so points spread past both edges
		// widen the box by both amounts.
		if (minX < 0f)
		{
			widthOffset += -minX;
		}
		if (maxX > renderInfo.ShapeWidth)
		{
			widthOffset += maxX - renderInfo.ShapeWidth;
		}

		float heightOffset = 0f;

		float minPairY = firstY > secondY ? secondY : firstY;
		float minY = thirdY > minPairY ? minPairY : thirdY;
		minY = fourthY > minY ? minY : fourthY;

		float maxPairY = firstY < secondY ? secondY : firstY;
		float maxY = thirdY < maxPairY ? maxPairY : thirdY;
		maxY = fourthY < maxY ? maxY : fourthY;

		if (minY < 0f)
		{
			heightOffset += -minY;
		}
		if (maxY > renderInfo.ShapeHeight)
		{
			heightOffset += maxY - renderInfo.ShapeHeight;
		}

		RectangleF originRect = new RectangleF(renderInfo.XValue, renderInfo.YValue, renderInfo.ShapeWidth + widthOffset, renderInfo.ShapeHeight + heightOffset);

		// Inflate moves each edge outward by this amount, so the width and height grow by the full
		// LineWidth and X/Y shift back by half of it.
		float reduceSize = (float)renderInfo.BorderStyle.LineWidth / 2f;

		originRect.Inflate(reduceSize, reduceSize);

		return originRect;
	}

	/// <summary>
	/// Grows the shape by one offset point (adjust value 0 is X, value 1 is Y) when the point lies
	/// more than half the shape size from zero. The growth is the excess over that half plus 1/36
	/// of the size. Default 72x48: X offset -15 stays within 36, so no growth; Y offset 30 exceeds
	/// 24, so the height grows by 6 + 1.33.
	/// </summary>
	internal static RectangleF ComputeSimpleBounds(ShapeStyle renderInfo)
	{
		float shapeWidth = renderInfo.ShapeWidth;
		float shapeHeight = renderInfo.ShapeHeight;
		float offsetX = 0f;
		float offsetY = 0f;
		float width = 0f;
		float height = 0f;

		// Two values are needed; with one or none the default offsets apply.
		if (renderInfo.AdjustValueContainer == null || renderInfo.AdjustValueContainer.Values.Count <= 1)
		{
			offsetX = -0.20833f * shapeWidth;
			offsetY = 0.625f * shapeHeight;
		}
		else
		{
			offsetX = Convert.ToSingle(renderInfo.AdjustValueContainer.Values[0]) / 100000f * shapeWidth;
			offsetY = Convert.ToSingle(renderInfo.AdjustValueContainer.Values[1]) / 100000f * shapeHeight;
		}

		if (Math.Abs(offsetX) > shapeWidth / 2f)
		{
			width = Math.Abs(offsetX) - shapeWidth / 2f + shapeWidth / 36f;
		}
		else
		{
			width = 0f;
		}

		if (Math.Abs(offsetY) > shapeHeight / 2f)
		{
			height = Math.Abs(offsetY) - shapeHeight / 2f + shapeHeight / 36f;
		}
		else
		{
			height = 0f;
		}

		RectangleF originRect = new RectangleF(renderInfo.XValue, renderInfo.YValue, renderInfo.ShapeWidth + width, renderInfo.ShapeHeight + height);

		float reduceSize = (float)renderInfo.BorderStyle.LineWidth / 2f;

		originRect.Inflate(reduceSize, reduceSize);

		return originRect;
	}

	/// <summary>
	/// Returns the two points at distance length/2 from the center on the line through it that is
	/// perpendicular to start→end. Horizontal and vertical directions are handled first because the
	/// slope would be zero or divide by zero.
	/// </summary>
	private static PointF[] ComputeIntersectionPoints(double startX, double startY, double centerX, double centerY, double length, double endX, double endY)
	{
		PointF[] points;

		if (endY == startY)
		{
			points = new PointF[2];
			points[0] = new PointF((float)centerX, (float)(centerY - length / 2d));
			points[1] = new PointF((float)centerX, (float)(centerY + length / 2d));
			return points;
		}

		if (endX == startX)
		{
			points = new PointF[2];
			points[0] = new PointF((float)(centerX - length / 2d), (float)centerY);
			points[1] = new PointF((float)(centerX + length / 2d), (float)centerY);
			return points;
		}

		// Solves the line through the center with slope a2, combined with a circle of radius
		// length/2, as a quadratic in x. Start (0,0), end (2,2), center (1,1), length 2: a2 = -1,
		// b = 2, a = 2, d0 = -4, c = 1, giving (0.293, 1.707) and (1.707, 0.293).
		double a1 = (endY - startY) / (endX - startX);
		double a2 = -1d / a1;
		double b = centerY - a2 * centerX;
		double a = 1d + a2 * a2;
		double d0 = 2d * a2 * b - 2d * centerX - 2d * centerY * a2;
		double c = centerX * centerX + centerY * centerY + b * b - length / 2d * length / 2d - 2d * centerY * b;
		// The discriminant is positive whenever length is non-zero, so the two roots give the two
		// points on either side of the center.
		double a11 = (-d0 - Math.Sqrt(d0 * d0 - 4d * a * c)) / (2d * a);
		double a21 = (-d0 + Math.Sqrt(d0 * d0 - 4d * a * c)) / (2d * a);
		double a12 = a2 * a11 + b;
		double a22 = a2 * a21 + b;
		points = new PointF[2];

		points[0] = new PointF((float)a11, (float)a12);
		points[1] = new PointF((float)a21, (float)a22);
		return points;
	}

	/// <summary>
	/// The first point seeds the extents even when it is (0,0). An empty array gives 0,0 with size
	/// 1x1.
	/// </summary>
	internal static RectangleF ComputeBoundingBox(PointF[] pointList)
	{
		float minX = 0f;
		float maxX = 0f;
		float minY = 0f;
		float maxY = 0f;

		if (pointList.Length > 0)
		{
			minX = pointList[0].X;
			maxX = pointList[0].X;
			minY = pointList[0].Y;
			maxY = pointList[0].Y;
		}

		for (int i = 1; i < pointList.Length; i++)
		{
			PointF p = pointList[i];
			// Later points equal to (0,0) are skipped, so they never widen the box.
			if (p == PointF.Empty)
			{
				continue;
			}
			if (p.X < minX)
			{
				minX = p.X;
			}
			if (p.X > maxX)
			{
				maxX = p.X;
			}
			if (p.Y < minY)
			{
				minY = p.Y;
			}
			if (p.Y > maxY)
			{
				maxY = p.Y;
			}
		}

		// The minimum is truncated toward zero and the size rounded up from it. Points (1.6, 2.2)
		// and (5.1, 3.9) give x = 1, y = 2, width ceil(4.1) = 5 and height ceil(1.9) = 2. A zero
		// size becomes 1 so the rectangle is never empty.
		float x = (int)minX;
		float y = (int)minY;
		float width = (int)Math.Ceiling((double)(maxX - x));
		if (width == 0f)
		{
			width = 1f;
		}
		float height = (int)Math.Ceiling((double)(maxY - y));
		if (height == 0f)
		{
			height = 1f;
		}

		return new RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Removes null entries from the caller's list in place, then copies the rest. Any entry that
	/// is not a PointF throws InvalidCastException on the cast.
	/// </summary>
	internal static PointF[] ToPointArray(ArrayList list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] == null)
			{
				list.RemoveAt(i);
				// Stepping back re-checks the index that the next element just shifted into, so
				// consecutive nulls are all removed.
				i--;
			}
		}

		PointF[] pf = new PointF[list.Count];
		for (int k = 0; k < list.Count; k++)
		{
			pf[k] = (PointF)list[k];
		}
		return pf;
	}

	/// <summary>
	/// Places a line's start and end on opposite corners of LineBounds and pulls each end inward,
	/// either by half the pen width or by the length of its end marker. A borderless style leaves
	/// both points unchanged.
	/// </summary>
	internal static void UpdateAnchorPoints(ShapeStyle renderInfo)
	{
		LineStyle6 borderStyle = renderInfo.BorderStyle;
		if (borderStyle.IsNone)
		{
			return;
		}

		float penWidth = (float)borderStyle.LineWidth;
		RectangleF bounds = renderInfo.LineBounds;
		float boundsHeight = bounds.Height;
		// Angle of the diagonal from the horizontal. For 30x40 bounds with pen 2, sin is 0.8 and
		// cos is 0.6, so halfPenX = 0.8, halfPenY = 0.6 and the diagonal is 50.
		double angle = Math.Atan((double)(boundsHeight / renderInfo.LineBounds.Width));
		double widthSquare = Math.Pow((double)renderInfo.LineBounds.Width, 2d);
		double diagonal = Math.Sqrt(widthSquare + Math.Pow((double)renderInfo.LineBounds.Height, 2d));
		double halfPenX = penWidth / 2f * Math.Sin(angle);
		double halfPenY = penWidth / 2f * Math.Cos(angle);

		// Triangle, stealth, diamond and open markers take one pen width, oval takes √2 pen
		// widths, and any other side takes zero.
		double startLength = 0d;
		switch (borderStyle.StartSide)
		{
			case AnchorSide.Triangle:
			case AnchorSide.Stealth:
			case AnchorSide.Diamond:
			case AnchorSide.Open:
				startLength = penWidth;
				break;
			case AnchorSide.Oval:
				startLength = Math.Sqrt(2d) * penWidth;
				break;
		}

		// The marker length is projected onto the diagonal. In the 30x40 example a triangle gives
		// offsets 30·2/50 = 1.2 and 40·2/50 = 1.6.
		double startOffsetX = renderInfo.LineBounds.Width * startLength / diagonal;
		double startOffsetY = renderInfo.LineBounds.Height * startLength / diagonal;

		double startX;
		double startArrowX;
		// ShapeType picks the corner: 1 runs top-left to bottom-right, 2 bottom-left to top-right,
		// 3 bottom-right to top-left and 4 top-right to bottom-left. Every other value puts both
		// ends at bottom-right.
		if (renderInfo.ShapeType == 1 || renderInfo.ShapeType == 2)
		{
			startX = renderInfo.LineBounds.X + halfPenX;
			startArrowX = renderInfo.LineBounds.X + startOffsetX;
		}
		else
		{
			startX = renderInfo.LineBounds.Right - halfPenX;
			startArrowX = renderInfo.LineBounds.Right - startOffsetX;
		}

		double startY;
		double startArrowY;
		if (renderInfo.ShapeType == 1 || renderInfo.ShapeType == 4)
		{
			startY = renderInfo.LineBounds.Y + halfPenY;
			startArrowY = renderInfo.LineBounds.Y + startOffsetY;
		}
		else
		{
			startY = renderInfo.LineBounds.Bottom - halfPenY;
			startArrowY = renderInfo.LineBounds.Bottom - startOffsetY;
		}

		// With a marker the point sits back by the marker offset; without one it sits back by the
		// half-pen inset.
		if (borderStyle.StartSide != AnchorSide.None)
		{
			renderInfo.StartPoint = new PointF((float)startArrowX, (float)startArrowY);
		}
		else
		{
			renderInfo.StartPoint = new PointF((float)startX, (float)startY);
		}

		double endLength = 0d;
		switch (borderStyle.EndSide)
		{
			case AnchorSide.Triangle:
			case AnchorSide.Stealth:
			case AnchorSide.Diamond:
			case AnchorSide.Open:
				endLength = penWidth;
				break;
			case AnchorSide.Oval:
				endLength = Math.Sqrt(2d) * penWidth;
				break;
		}

		double endOffsetX = renderInfo.LineBounds.Width * endLength / diagonal;
		double endOffsetY = renderInfo.LineBounds.Height * endLength / diagonal;

		double endX;
		double endArrowX;
		if (renderInfo.ShapeType == 3 || renderInfo.ShapeType == 4)
		{
			endX = renderInfo.LineBounds.X + halfPenX;
			endArrowX = renderInfo.LineBounds.X + endOffsetX;
		}
		else
		{
			endX = renderInfo.LineBounds.Right - halfPenX;
			endArrowX = renderInfo.LineBounds.Right - endOffsetX;
		}

		double endY;
		double endArrowY;
		if (renderInfo.ShapeType == 3 || renderInfo.ShapeType == 2)
		{
			endY = renderInfo.LineBounds.Y + halfPenY;
			endArrowY = renderInfo.LineBounds.Y + endOffsetY;
		}
		else
		{
			endY = renderInfo.LineBounds.Bottom - halfPenY;
			endArrowY = renderInfo.LineBounds.Bottom - endOffsetY;
		}

		if (borderStyle.EndSide != AnchorSide.None)
		{
			renderInfo.EndPoint = new PointF((float)endArrowX, (float)endArrowY);
		}
		else
		{
			renderInfo.EndPoint = new PointF((float)endX, (float)endY);
		}
	}

	/// <summary>
	/// Builds a one-path geometry driven by a single adjust value, lays it out over XValue/YValue
	/// and ShapeBounds' size, and returns the bounds of the drawn path. ShapeBounds is used here,
	/// not ShapeWidth/ShapeHeight.
	/// </summary>
	internal static RectangleF BuildShapeBounds(ShapeStyle renderInfo)
	{
		int keyIndex = 0;
		long adjustValue;

		// A missing container uses 50000; otherwise Values[0] is converted to long.
		if (renderInfo.AdjustValueContainer == null)
		{
			adjustValue = 50000L;
		}
		else
		{
			adjustValue = Convert.ToInt64(renderInfo.AdjustValueContainer.Values[0]);
		}

		// One group, one formula and one geometry record are built with the key from
		// RecordTableEnumerator.b, followed by a fill of one move and three lines over eight long
		// values.
		RecordGroup[] groups = new RecordGroup[1];
		groups[0] = new RecordGroup(RecordTableEnumerator.b("", keyIndex), adjustValue);

		Formula2[] formulas = new Formula2[1];
		formulas[0] = new Formula2(RecordTableEnumerator.b("", keyIndex), GuideOperation.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false);

		GeometryRecord[] records = new GeometryRecord[1];
		records[0] = new GeometryRecord(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329607L);

		FillRecord[] fills = new FillRecord[1];
		LineStyle5[] commands = new LineStyle5[4];
		commands[0] = LineStyle5.MoveTo;
		commands[1] = LineStyle5.LineTo;
		commands[2] = LineStyle5.LineTo;
		commands[3] = LineStyle5.LineTo;
		fills[0] = new FillRecord(commands, new long[] { -27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329611L, -27273042329610L, -27273042329611L }, 0L, 0L, FillMode3.Normal, true, true);

		ConnectionSite[] sites = null;
		ShapeGeometry geometry = new ShapeGeometry(groups, formulas, sites, records, fills, new Dimensions(-27273042329608L, -27273042329609L), new Dimensions(-27273042329610L, -27273042329611L));
		geometry.SetLayoutMode(LayoutMode.Default);

		float left = renderInfo.XValue;
		float top = renderInfo.YValue;
		float width = renderInfo.ShapeBounds.Width;
		float height = renderInfo.ShapeBounds.Height;
		RectangleF rect = new RectangleF(left, top, width, height);

		// There is only one fill record, so only the first path is measured.
		GraphicsPath[] paths = geometry.BuildPaths(rect.X, rect.Y, rect.Width, rect.Height);
		return PathConverter.GetPathBounds(paths[0]);
	}
}
