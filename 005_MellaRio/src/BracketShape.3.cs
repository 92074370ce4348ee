/*
 * Builds a closed outline inside the bounds that is flat on one side and half an ellipse on the
 * other, with ShapeHost.aurq choosing which side is rounded.
 */
using MellaRio.Core;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BracketShape : ShapeBase
{
	internal BracketShape(RenderContext context, float width, float height, ShapeStyle style) : base(context, width, height, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		GraphicsPath graphicsPath = new GraphicsPath();
		switch (ShapeHost.aurq)
		{
		case 1:
		case 2:
			// Values 1 and 2 keep the left edge straight and sweep the right half of the ellipse
			// from top to bottom, values 3 and 4 round the left side instead, and any other value
			// adds no segments.
			graphicsPath.AddLine(x, y, x + 0.5f * width, y);
			graphicsPath.AddArc(x, y, width, height, 270f, 180f);
			graphicsPath.AddLine(x + width / 2f, y + height, x, y + height);
			graphicsPath.AddLine(x, y + height, x, y);
			break;
		case 3:
		case 4:
			graphicsPath.AddArc(x, y, width, height, 90f, 180f);
			graphicsPath.AddLine(x + width / 2f, y, x + width, y);
			graphicsPath.AddLine(x + width, y, x + width, y + height);
			graphicsPath.AddLine(x + width, y + height, x + width / 2f, y + height);
			break;
		}
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
