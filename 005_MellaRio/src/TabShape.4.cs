/*
 * Builds a capsule outline inside the bounds: a right half-ellipse, the bottom edge, a left
 * half-ellipse, then the top edge back to where it started.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TabShape : ShapeBase
{
	internal TabShape(RenderContext context, float left, float top, ShapeStyle style)
		: base(context, left, top, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float X = bounds.X;
		float Y = bounds.Y;
		float Width = bounds.Width;
		float Height = bounds.Height;
		GraphicsPath graphicsPath = new GraphicsPath();
		// The arc starts at the top of an ellipse centred at 0.85 of the width and sweeps
		// clockwise through the right side to the bottom.
		graphicsPath.AddArc(X + 0.7f * Width, Y, 0.3f * Width, Height, 270f, 180f);
		graphicsPath.AddLine(X + 0.85f * Width, Y + Height, X + 0.15f * Width, Y + Height);
		graphicsPath.AddArc(X, Y, 0.3f * Width, Height, 90f, 180f);
		graphicsPath.AddLine(X + 0.15f * Width, Y, X + 0.85f * Width, Y);
		return graphicsPath;
	}
}
