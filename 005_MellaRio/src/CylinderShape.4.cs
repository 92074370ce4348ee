/*
 * Draws a cylinder in the box at (ᜇ, ᜈ) sized by ᜅ.ᜏ(): a filled top ellipse one third of the
 * height tall, then a body outlined by two half-arcs and two side lines, then the same outline in
 * ink. The fill step runs only when ᜅ.ᜮ().ᜂ() is false, and the stroke step only when ᜅ.ᜊ().ᜊ() is
 * false. The canvas smoothing mode is saved first and put back after base.ᜁ(). For height 90, the
 * ellipses are 30 tall, the sides run from y+15 to y+75, and the bottom arc starts at y+60.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CylinderShape : ShapeBase
{
	internal CylinderShape(RenderContext A_0, float A_1, float A_2, spr៍ A_3) : base(A_0, A_1, A_2, A_3)
	{
	}

	internal override void Paint()
	{
		float x = ᜇ;
		float y = ᜈ;
		float width = ᜅ.ᜏ().Width;
		float height = ᜅ.ᜏ().Height;
		RectangleF bounds = new RectangleF(x, y, width, height);
		SmoothingMode smoothingMode = GraphicsCanvas.__n01485efd6a05ab365aec7ee8();
		GraphicsCanvas.ᜀ(SmoothingMode.AntiAlias);
		GraphicsPath path = new GraphicsPath();
		path.AddRectangle(bounds);
		// The brush is built against a rectangle path covering the whole bounding box, not the
		// cylinder outline.
		Brush brush = BrushFactory2.ᜀ(ᜅ.ᜮ(), path);
		Pen pen = BrushFactory2.ᜀ(ᜅ.ᜊ());
		if (!ᜅ.ᜮ().ᜂ())
		{
			GraphicsCanvas.ᜀ(brush, x, y, width, height / 3f);
			GraphicsPath graphicsPath = new GraphicsPath();
			// Lower half of the top ellipse, sweeping from 0 to 180 degrees, so the body's top
			// edge curves down like the near rim.
			graphicsPath.AddArc(x, y, width, height / 3f, 0f, 180f);
			graphicsPath.AddLine(x, y + height / 6f, x, y + 5f * height / 6f);
			// Negative sweep traces the bottom ellipse's lower half from left to right, joining
			// the left side line to the right one.
			graphicsPath.AddArc(x, y + 2f * height / 3f, width, height / 3f, 180f, -180f);
			graphicsPath.AddLine(x + width, y + 5f * height / 6f, x + width, y + height / 6f);
			graphicsPath.CloseFigure();
			GraphicsCanvas.ᜀ(brush, graphicsPath);
		}
		if (!ᜅ.ᜊ().ᜊ())
		{
			GraphicsCanvas.ᜀ(pen, x, y, width, height / 3f);
			GraphicsCanvas.ᜀ(pen, x, y, width, height / 3f, 0f, 180f);
			GraphicsCanvas.ᜁ(pen, x, y + height / 6f, x, y + 5f * height / 6f);
			GraphicsCanvas.ᜀ(pen, x, y + 2f * height / 3f, width, height / 3f, 180f, -180f);
			GraphicsCanvas.ᜁ(pen, x + width, y + 5f * height / 6f, x + width, y + height / 6f);
		}
		base.ᜁ();
		GraphicsCanvas.ᜀ(smoothingMode);
	}
}
