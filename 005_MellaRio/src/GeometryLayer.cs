/*
 * Draws a shape built from a group of paths. CreatePaths turns each path's segments into a
 * GraphicsPath, scaling the points from that path's own coordinate extents into the shape's
 * bounds. Draw then fills and strokes each resulting path with anti-aliasing, calls RenderContent
 * and restores the earlier smoothing mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GeometryLayer : ShapeRenderer3
{
	internal GeometryLayer(RenderContext2 parCanvas, float parX, float parY, ShapeStyle parShapeBean)
		: base(parCanvas, parX, parY, parShapeBean)
	{
	}

	/// <summary>
	/// Returns null when the shape has no group; otherwise it returns one GraphicsPath per path
	/// element, in the group's order.
	/// </summary>
	private GraphicsPath[] CreatePaths(RectangleF parRect)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		if (Shape.GetGroup() == null)
		{
			return null;
		}
		ShapeGroup group = Shape.GetGroup();
		int count = group.GetPaths().Count;
		GraphicsPath[] array = new GraphicsPath[count];
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		int num4 = 0;
		int num5 = 0;
		int num6 = 0;
		int num7 = 0;
		int num8 = 0;
		int num9 = 0;
		int num10 = 0;
		int x = (int)parRect.X;
		int y = (int)parRect.Y;
		int num11 = (int)parRect.Width;
		int num12 = (int)parRect.Height;
		for (int i = 0; i < count; i++)
		{
			graphicsPath = new GraphicsPath();
			// The path's width and height are the source extents for scaling, so a zero value
			// throws DivideByZeroException in the integer division below.
			num = (int)((PathElement)group.GetPaths()[i]).GetWidth();
			num2 = (int)((PathElement)group.GetPaths()[i]).GetHeight();
			foreach (ShapeData2 item in ((PathElement)group.GetPaths()[i]).GetSegments())
			{
				// Points are copied by position from the segment's items. Any count other than 1,
				// 2 or 4 leaves the points at (0,0).
				System.Drawing.Point[] array2 = new System.Drawing.Point[4];
				switch (item.Items.Count)
				{
				case 1:
					array2[0] = (System.Drawing.Point)item.Items[0];
					break;
				case 2:
					array2[0] = (System.Drawing.Point)item.Items[0];
					array2[1] = (System.Drawing.Point)item.Items[1];
					break;
				case 4:
					array2[0] = (System.Drawing.Point)item.Items[0];
					array2[1] = (System.Drawing.Point)item.Items[1];
					array2[2] = (System.Drawing.Point)item.Items[2];
					array2[3] = (System.Drawing.Point)item.Items[3];
					break;
				}
				switch (item.Shape)
				{
				case LineStyle2.LineTo:
					// Scaling example: item X 500 in a path 1000 wide, drawn into a rect at x 10
					// and 200 wide, gives 500*200/1000+10 = 110, truncated by integer division.
					num3 = array2[1].X * num11 / num + x;
					num4 = array2[1].Y * num12 / num2 + y;
					// The line starts at the current point in num5/num6. These are not reset per
					// path, so before a MoveTo they hold (0,0) or the previous path's last point.
					graphicsPath.AddLine(num5, num6, num3, num4);
					num5 = num3;
					num6 = num4;
					break;
				case LineStyle2.MoveTo:
					// StartFigure keeps the new figure unjoined from the previous one; MoveTo
					// takes its point from item 0, not item 1.
					graphicsPath.StartFigure();
					num5 = array2[0].X * num11 / num + x;
					num6 = array2[0].Y * num12 / num2 + y;
					break;
				case LineStyle2.Close:
					graphicsPath.CloseFigure();
					break;
				case LineStyle2.CurveTo:
					num3 = array2[1].X * num11 / num + x;
					num4 = array2[1].Y * num12 / num2 + y;
					num7 = array2[2].X * num11 / num + x;
					num8 = array2[2].Y * num12 / num2 + y;
					num9 = array2[3].X * num11 / num + x;
					num10 = array2[3].Y * num12 / num2 + y;
					// The Bezier runs from the current point, with items 1 and 2 as the control
					// points and item 3 as the end point, which becomes the new current point.
					graphicsPath.AddBezier(num5, num6, num3, num4, num7, num8, num9, num10);
					num5 = num9;
					num6 = num10;
					break;
				}
			}
			// Each slot holds its own GraphicsPath with this path's figures.
			array[i] = graphicsPath;
		}
		return array;
	}

	internal override void Draw()
	{
		RectangleF rectangleF = Shape.GetBounds();
		float x = rectangleF.X;
		RectangleF rectangleF2 = Shape.GetBounds();
		float y = rectangleF2.Y;
		RectangleF rectangleF3 = Shape.GetBounds();
		float width = rectangleF3.Width;
		RectangleF rectangleF4 = Shape.GetBounds();
		float height = rectangleF4.Height;
		RectangleF arg = new RectangleF(x, y, width, height);
		// The old mode is saved here and restored after RenderContent.
		SmoothingMode smoothingMode = Canvas.GetSmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		Pen pen = DrawingStyles.CreatePen(Shape.GetLine());
		GraphicsPath[] array = CreatePaths(arg);
		Brush brush = null;
		int num = 0;
		int num2 = 0;
		// With no group, or a group with no paths, nothing is drawn and the method returns before
		// RenderContent and the smoothing reset.
		if (array == null)
		{
			return;
		}
		num = array.Length;
		if (num == 0)
		{
			return;
		}
		for (num2 = 0; num2 < num; num2++)
		{
			// Each path is filled before it is stroked so the outline sits on top, and the brush
			// is built from that path's own shape.
			if (!Shape.GetFill().IsNone())
			{
				brush = DrawingStyles.CreatePathBrush(Shape.GetFill(), array[num2]);
				Canvas.FillPath(brush, array[num2]);
			}
			if (!Shape.GetLine().IsNone())
			{
				Canvas.DrawPath(pen, array[num2]);
			}
		}
		RenderContent();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
