/*
 * Draws a shape whose outline comes from the path parts in ShapeModel.arln(), each fitted into the
 * shape's bounds. BuildPaths turns each part's segments into one GraphicsPath, mapping part
 * coordinates onto the bounds with integer arithmetic. The draw override switches the canvas to
 * anti-aliasing, then fills and strokes every path with a brush and pen built from the model. It
 * then runs the base draw step and sets the earlier smoothing mode back.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathRenderer : ShapeBase
{
	internal PathRenderer(RenderContext context, float x, float y, ShapeStyle2 style)
		: base(context, x, y, style)
	{
	}

	private GraphicsPath[] BuildPaths(RectangleF bounds)
	{
		// With no definition the method returns null, and the caller then draws nothing.
		if (ShapeModel.arln() == null)
		{
			return null;
		}
		ShapeDefinition definition = ShapeModel.arln();
		int count = definition.aefj().Count;
		GraphicsPath[] paths = new GraphicsPath[count];
		// The current point starts at 0,0 and is kept from one part to the next, so a part that
		// begins with LineTo draws from the previous part's end point.
		long currentX = 0L;
		long currentY = 0L;
		long left = (long)bounds.X;
		long top = (long)bounds.Y;
		long width = (long)bounds.Width;
		long height = (long)bounds.Height;
		for (int index = 0; index < count; index++)
		{
			PathPart part = (PathPart)definition.aefj()[index];
			long pathWidth = (int)part.akxf();
			long pathHeight = (int)part.akxe();
			// A zero extent becomes 1 so that the divisions below do not divide by zero.
			if (pathWidth <= 0L)
			{
				pathWidth++;
			}
			if (pathHeight <= 0L)
			{
				pathHeight++;
			}
			GraphicsPath graphicsPath = new GraphicsPath();
			foreach (PathSegment2 segment in part.akxd())
			{
				// Slots that are not filled stay at 0,0, and so do all four slots when a segment
				// has more than four points.
				Point[] points = new Point[4];
				int pointCount = segment.apjf().Count;
				if (pointCount >= 1 && pointCount <= 4)
				{
					for (int i = 0; i < pointCount; i++)
					{
						points[i] = (Point)segment.apjf()[i];
					}
				}
				switch (segment.apje())
				{
				case SegmentKind.LineTo:
					{
						// Scaling example: x = 500 in a part 1000 wide, with bounds 200 wide at
						// left 10, gives 500 * 200 / 1000 + 10 = 110. The division truncates.
						long endX = points[1].X * width / pathWidth + left;
						long endY = points[1].Y * height / pathHeight + top;
						graphicsPath.AddLine((float)currentX, (float)currentY, (float)endX, (float)endY);
						currentX = endX;
						currentY = endY;
						break;
					}
				case SegmentKind.CurveTo:
					{
						long control1X = points[1].X * width / pathWidth + left;
						long control1Y = points[1].Y * height / pathHeight + top;
						long control2X = points[2].X * width / pathWidth + left;
						long control2Y = points[2].Y * height / pathHeight + top;
						long endX = points[3].X * width / pathWidth + left;
						long endY = points[3].Y * height / pathHeight + top;
						graphicsPath.AddBezier((float)currentX, (float)currentY, (float)control1X, (float)control1Y, (float)control2X, (float)control2Y, (float)endX, (float)endY);
						currentX = endX;
						currentY = endY;
						break;
					}
				case SegmentKind.MoveTo:
					graphicsPath.StartFigure();
					currentX = points[0].X * width / pathWidth + left;
					currentY = points[0].Y * height / pathHeight + top;
					break;
				case SegmentKind.Close:
					graphicsPath.CloseFigure();
					break;
				// The arc's box is anchored at the bounds' top-left corner and is twice the scaled
				// radius in each direction. The start and sweep angles from points[2] go through
				// the same width and height scaling as coordinates.
				case SegmentKind.ArcTo:
					{
						currentX = left;
						currentY = top;
						long radiusX = points[1].X * width / pathWidth;
						long radiusY = points[1].Y * height / pathHeight;
						long startAngle = points[2].X * width / pathWidth;
						long sweepAngle = points[2].Y * height / pathHeight;
						graphicsPath.AddArc((float)currentX, (float)currentY, (float)(radiusX * 2L), (float)(radiusY * 2L), (float)startAngle, (float)sweepAngle);
						break;
					}
				}
			}
			paths[index] = graphicsPath;
		}
		return paths;
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		RectangleF leftBounds = ShapeModel.armb();
		float x = leftBounds.X;
		RectangleF topBounds = ShapeModel.armb();
		float y = topBounds.Y;
		RectangleF widthBounds = ShapeModel.armb();
		float width = widthBounds.Width;
		RectangleF heightBounds = ShapeModel.armb();
		float height = heightBounds.Height;
		RectangleF bounds = new RectangleF(x, y, width, height);
		SmoothingMode smoothingMode = Canvas.__n8527a891e224136950ff32ca();
		Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		GraphicsPath graphicsPath = new GraphicsPath();
		// The brush is built against a rectangle covering the whole bounds, so a gradient spans
		// the full shape and not each path separately.
		graphicsPath.AddRectangle(bounds);
		Brush brush = DrawingHelper2.otf(ShapeModel.armc(), graphicsPath);
		Pen pen = DrawingHelper2.otf(ShapeModel.armd());
		GraphicsPath[] array = BuildPaths(bounds);
		if (array == null)
		{
			return;
		}
		int count = array.Length;
		if (count == 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			// Each path is filled unless the fill's aefp() check is true, and stroked unless the
			// line's akwo() check is true.
			if (!ShapeModel.armc().aefp())
			{
				Canvas.__n5feceb66ffc86f38d952786c(brush, array[i]);
			}
			if (!ShapeModel.armd().akwo())
			{
				Canvas.__n5feceb66ffc86f38d952786c(pen, array[i]);
			}
		}
		base.__n6b86b273ff34fce19d6b804e();
		Canvas.__n5feceb66ffc86f38d952786c(smoothingMode);
	}
}
