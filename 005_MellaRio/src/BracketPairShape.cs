/*
 * Draws a bracket-pair frame and then its text, with anti-aliasing switched on only for this call.
 * The fill pass runs before the outline pass so strokes sit on top, and RenderText runs while
 * anti-aliasing is still set.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BracketPairShape : ShapeBase
{
	internal BracketPairShape(IGraphicsCanvas graphics, float offsetX, float offsetY, DrawingShape drawingShape)
		: base(graphics, offsetX, offsetY, drawingShape)
	{
	}

	internal override void DrawBracketPair()
	{
		float x = left;
		float y = top;
		float width = shape.Frame().Width;
		float height = shape.Frame().Height;
		RectangleF frameRect = new RectangleF(x, y, width, height);
		// The caller's smoothing mode is saved here and restored at the end, so shapes drawn later
		// keep their own setting.
		SmoothingMode smoothingMode = canvas.GetSmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(frameRect);
		// The rectangle path only gives the area the fill brush is created for; the rectangle
		// itself is not filled.
		Brush brush = GraphicsHelper.CreatePathFillBrush(shape.TextBody(), graphicsPath);
		Pen pen = GraphicsHelper.CreateLinePen(shape.Outline());
		if (!shape.TextBody().IsNoFill())
		{
			// Positions use thirds and sixths of the width. With width 300 the right third starts
			// at x+200 and the straight edges run from x+50 to x+250. Each arc starting at 90
			// degrees sweeps 180 degrees clockwise, from bottom through left to top.
			canvas.FillRectFloats(brush, x + 2f * width / 3f, y, width / 3f, height);
			GraphicsPath bracketPath = new GraphicsPath();
			bracketPath.AddArc(x + 2f * width / 3f, y, width / 3f, height, 90f, 180f);
			bracketPath.AddLine(x + 5f * width / 6f, y + height, x + width / 6f, y + height);
			bracketPath.AddArc(x, y, width / 3f, height, 90f, 180f);
			bracketPath.AddLine(x + width / 6f, y, x + 5f * width / 6f, y);
			bracketPath.CloseFigure();
			canvas.FillPath(brush, bracketPath);
		}
		if (!shape.Outline().IsNoLine())
		{
			canvas.DrawRectFloats(pen, x + 2f * width / 3f, y, width / 3f, height);
			canvas.DrawArcFloats(pen, x + 2f * width / 3f, y, width / 3f, height, 90f, 180f);
			canvas.DrawLineFloats(pen, x + 5f * width / 6f, y + height, x + width / 6f, y + height, -1, -1);
			canvas.DrawArcFloats(pen, x, y, width / 3f, height, 90f, 180f);
			canvas.DrawLineFloats(pen, x + width / 6f, y, x + 5f * width / 6f, y, -1, -1);
		}
		base.RenderText();
		canvas.SetSmoothingMode(smoothingMode);
	}
}
