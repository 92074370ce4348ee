/*
 * Paints a rectangle at the shape's origin, sized from the element's bounds, with its fill, then
 * its outline plus one vertical and one horizontal rule. It then lays out content and restores the
 * previous smoothing mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;


internal class GridFrame : ShapeElement
{
	internal GridFrame(RenderContext context, float originX, float originY, ShapeStyle3 style) : base(context, originX, originY, style)
	{
	}

	internal override void Draw()
	{
		float x = originX;
		float y = originY;
		float width = element.GetBounds().Width;
		float height = element.GetBounds().Height;
		RectangleF rect = new RectangleF(x, y, width, height);

		GraphicsPath path = new GraphicsPath();
		path.AddRectangle(rect);
		Brush brush = ShapeGeometry2.CreatePathBrush(element.GetFill(), path);

		SmoothingMode previousMode = graphics.GetSmoothingMode();
		graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
		Pen pen = ShapeGeometry2.CreatePen(element.GetLine());

		if (!element.GetFill().IsNone())
		{
			graphics.FillRectangle(brush, rect);
		}

		if (!element.GetLine().IsNone())
		{
			graphics.DrawRectangle(pen, x, y, width, height);
			// The rules sit one eighth in from the left and top edges. For example, width 80 puts
			// the vertical rule at x + 10.
			graphics.DrawLine(pen, x + width / 8f, y, x + width / 8f, y + height);
			graphics.DrawLine(pen, x, y + height / 8f, x + width, y + height / 8f);
		}

		base.LayoutContent();
		graphics.SetSmoothingMode(previousMode);
	}
}
