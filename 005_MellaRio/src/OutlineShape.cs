/*
 * Draws a shape whose rounded or straight sides are built from the element's bounds and optional
 * first guide value, with antialiasing on for the duration. The fill path joins four corner
 * quarter-arcs into one closed figure. The outline path uses the same arcs but splits them into
 * separate figures, so only the left and right rounded sides are stroked. A non-positive corner
 * radius falls back to two vertical edge lines for both passes. Content layout runs after drawing,
 * and the caller's smoothing mode is restored at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OutlineShape : ShapeElement
{
	internal OutlineShape(RenderContext A_0, float A_1, float A_2, ShapeStyle3 A_3) : base(A_0, A_1, A_2, A_3) { }
	
	
	internal override void Render()
	{
		SmoothingMode smoothingMode_0 = graphics.GetSmoothingMode();
		graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
		Pen pen = ShapeGeometry2.CreatePen(element.GetLine());
		
		
		if (!element.GetFill().IsNone())
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			PointF[] array = new PointF[4];
			float singleHeight = 0f;
			if (element.Guides != null && element.Guides.Values.Count > 0)
			{
				// Guide values are in 1/100000 of the height; e.g. height 100 with guide 16667
				// gives a corner radius of about 16.67 (diameter 33.33), while the default 0.24
				// gives 24.
				singleHeight = element.GetBounds().Height * Convert.ToSingle(element.Guides.Values[0]) / 100000f;
			}
			else
			{
				singleHeight = element.GetBounds().Height * 0.24f;
			}
			// Zero or negative radii skip the arcs, since they would produce a degenerate
			// rectangle.
			if (!(singleHeight <= 0f))
			{
				float float_ = singleHeight * 2f;
				SizeF size = new SizeF(float_, float_);
				PointF location = new PointF(originX, originY);
				RectangleF rect = new RectangleF(location, size);
				// Arcs go clockwise in GDI+ angles: 270 to 360 is the top-right corner, then
				// bottom-right, bottom-left and top-left. GraphicsPath joins consecutive arcs with
				// straight segments.
				rect.X = (element.GetBounds().Width - float_) + originX;
				graphicsPath.AddArc(rect, 270f, 90f);

				rect.Y = (element.GetBounds().Height - float_) + originY;
				graphicsPath.AddArc(rect, 0f, 90f);

				rect.X = originX;
				graphicsPath.AddArc(rect, 90f, 90f);

				rect.Y = originY;
				graphicsPath.AddArc(rect, 180f, 90f);

				// Closing the figure adds the final top edge, making the fill region a full
				// rounded outline.
				graphicsPath.CloseFigure();
			}
			else
			{
				// Both vertical edges are added as separate figures.
				array[0] = new PointF(originX, originY);
				array[1] = new PointF(originX, element.GetBounds().Height + originY);
				array[2] = new PointF(element.GetBounds().Width + originX, originY);
				array[3] = new PointF(element.GetBounds().Width + originX, element.GetBounds().Height + originY);
				graphicsPath.AddLine(array[0], array[1]);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(array[2], array[3]);
			}
			Brush brush = ShapeGeometry2.CreatePathBrush(element.GetFill(), graphicsPath);
			graphics.FillPath(brush, graphicsPath);
		}
		
		if (!element.GetLine().IsNone())
		{
			GraphicsPath graphicsPath3 = new GraphicsPath();
			PointF[] array3 = new PointF[4];
			float single_ = 0f;
			if (element.Guides != null && element.Guides.Values.Count > 0)
			{
				single_ = element.GetBounds().Height * Convert.ToSingle(element.Guides.Values[0]) / 100000f;
			}
			else
			{
				single_ = element.GetBounds().Height * 0.24f;
			}
			if (!(single_ <= 0f))
			{
				float float_ = single_ * 2f;
				SizeF size = new SizeF(float_, float_);
				PointF location = new PointF(originX, originY);
				RectangleF rect = new RectangleF(location, size);
				rect.X = (element.GetBounds().Width - float_) + originX;

				graphicsPath3.AddArc(rect, 270f, 90f);
				rect.Y = (element.GetBounds().Height - float_) + originY;

				graphicsPath3.AddArc(rect, 0f, 90f);
				// Starting a new figure here leaves the bottom edge between the right and left
				// arcs undrawn.
				graphicsPath3.StartFigure();

				rect.X = originX;
				graphicsPath3.AddArc(rect, 90f, 90f);

				rect.Y = originY;
				graphicsPath3.AddArc(rect, 180f, 90f);

				// No figure is closed, so the top edge is not stroked; only the two curved sides
				// appear.
				graphicsPath3.StartFigure();
			}
			else
			{
				array3[0] = new PointF(originX, originY);
				array3[1] = new PointF(originX, element.GetBounds().Height + originY);
				array3[2] = new PointF(element.GetBounds().Width + originX, originY);
				array3[3] = new PointF(element.GetBounds().Width + originX, element.GetBounds().Height + originY);
				graphicsPath3.AddLine(array3[0], array3[1]);
				graphicsPath3.StartFigure();
				graphicsPath3.AddLine(array3[2], array3[3]);
			}
			graphics.DrawPath(pen, graphicsPath3);
		}
		
		base.LayoutContent();
		// Restored after layout so the caller's graphics state is unchanged on return.
		graphics.SetSmoothingMode(smoothingMode_0);
	}
}
