/*
 * Draws a curly brace inside the shape's frame. Its two ends sit on one vertical edge and its
 * pointed tip sits on the opposite edge, at offset middle from the top. The ends and tip are
 * joined by quarter-ellipse arcs of height curveHeight and by straight vertical runs down the
 * frame's centre line. An int_3 of 1 or 2 puts the tip on the left; 3 or 4 mirrors the brace so
 * the tip is on the right; any other value draws only the caption. Fill and outline are built
 * separately. Smoothing stays antialiased for the whole call, caption included, and is then
 * restored.
 */
using System;

internal class BraceShape2 : ShapeBase
{
	internal BraceShape2(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
		: base(canvas, x, y, shape)
	{
	}

	internal override void Draw()
	{
		float left = float_0;
		float top = float_1;
		float width = class1065_0.Frame().Width;
		float height = class1065_0.Frame().Height;
		System.Drawing.Drawing2D.SmoothingMode previousMode = interface83_0.GetSmoothingMode();
		interface83_0.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(float_0, float_1, width, height);
		System.Drawing.Drawing2D.GraphicsPath boundsPath = new System.Drawing.Drawing2D.GraphicsPath();
		boundsPath.AddRectangle(bounds);
		System.Drawing.Brush brush = GraphicsHelper.CreatePathFillBrush(class1065_0.TextBody(), boundsPath);
		System.Drawing.Pen pen = GraphicsHelper.CreateLinePen(class1065_0.Outline());
		// curveHeight is how far each arc reaches vertically, and middle is the tip's offset from
		// top; e.g. a height of 70 with no entries gives curveHeight 2 and middle 35.
		float curveHeight = 0f;
		float middle = 0f;
		if (class1065_0.hyperlink != null)
		{
			if (class1065_0.hyperlink.arrayList_0.Count > 0)
			{
				// Entry 0 scales height by a fixed divisor, while entry 1 is divided by float_2;
				// when entry 1 is absent the tip stays at half height.
				curveHeight = height * Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / 209999.98f;
				middle = class1065_0.hyperlink.arrayList_0.Count > 1 ? height * Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]) / float_2 : 3f * height / 6f;
			}
			else
			{
				curveHeight = height / 35f;
				middle = 3f * height / 6f;
			}
		}
		else
		{
			curveHeight = height / 35f;
			middle = 3f * height / 6f;
		}
		switch (class1065_0.int_3)
		{
		case 1:
		case 2:
		{
			if (!class1065_0.TextBody().method_1())
			{
				System.Drawing.Drawing2D.GraphicsPath bracePath = new System.Drawing.Drawing2D.GraphicsPath();
				// Traced for case 1: this arc runs counterclockwise from the top end at
				// (left+width, top) to (left+width/2, top+curveHeight); the next two arcs meet at
				// (left, top+middle), which is the tip.
				bracePath.AddArc(left + width / 2f, top, width, 2f * curveHeight, 270f, -90f);
				bracePath.AddLine(left + width / 2f, top + curveHeight, left + width / 2f, top + middle - curveHeight);
				bracePath.AddArc(left - width / 2f, top + middle - 2f * curveHeight, width, 2f * curveHeight, 0f, 90f);
				bracePath.AddArc(left - width / 2f, top + middle, width, 2f * curveHeight, 270f, 90f);
				bracePath.AddLine(left + width / 2f, top + middle + curveHeight, left + width / 2f, top + height - curveHeight);
				bracePath.AddArc(left + width / 2f, top + height - 2f * curveHeight, width, 2f * curveHeight, 180f, -90f);
				// Closing the figure adds the chord from the bottom end back to the top end along
				// the right edge, so the fill covers the area between the brace and that edge.
				bracePath.CloseFigure();
				interface83_0.FillPath(brush, bracePath);
			}
			if (!class1065_0.Outline().method_3())
			{
				// The outline repeats the fill's four arcs and two lines as separate strokes, so
				// the closing chord is never stroked.
				interface83_0.DrawArcFloats(pen, left + width / 2f, top, width, 2f * curveHeight, 270f, -90f);
				interface83_0.DrawArcFloats(pen, left - width / 2f, top + middle - 2f * curveHeight, width, 2f * curveHeight, 0f, 90f);
				interface83_0.DrawArcFloats(pen, left - width / 2f, top + middle, width, 2f * curveHeight, 270f, 90f);
				interface83_0.DrawArcFloats(pen, left + width / 2f, top + height - 2f * curveHeight, width, 2f * curveHeight, 180f, -90f);
				interface83_0.DrawLineFloats(pen, left + width / 2f, top + curveHeight, left + width / 2f, top + middle - curveHeight, -1, -1);
				interface83_0.DrawLineFloats(pen, left + width / 2f, top + middle + curveHeight, left + width / 2f, top + height - curveHeight, -1, -1);
			}
			break;
		}
		case 3:
		case 4:
		{
			if (!class1065_0.TextBody().method_1())
			{
				System.Drawing.Drawing2D.GraphicsPath bracePath = new System.Drawing.Drawing2D.GraphicsPath();
				// Mirror of the case 1 path: the ends sit at x=left, the tip at x=left+width, and
				// the closing chord runs along the left edge.
				bracePath.AddArc(left - width / 2f, top, width, 2f * curveHeight, 270f, 90f);
				bracePath.AddLine(left + width / 2f, top + curveHeight, left + width / 2f, top + middle - curveHeight);
				bracePath.AddArc(left + width / 2f, top + middle - 2f * curveHeight, width, 2f * curveHeight, 180f, -90f);
				bracePath.AddArc(left + width / 2f, top + middle, width, 2f * curveHeight, 270f, -90f);
				bracePath.AddLine(left + width / 2f, top + middle + curveHeight, left + width / 2f, top + height - curveHeight);
				bracePath.AddArc(left - width / 2f, top + height - 2f * curveHeight, width, 2f * curveHeight, 0f, 90f);
				bracePath.CloseFigure();
				interface83_0.FillPath(brush, bracePath);
			}
			if (!class1065_0.Outline().method_3())
			{
				interface83_0.DrawArcFloats(pen, left - width / 2f, top, width, 2f * curveHeight, 270f, 90f);
				interface83_0.DrawArcFloats(pen, left + width / 2f, top + middle - 2f * curveHeight, width, 2f * curveHeight, 180f, -90f);
				interface83_0.DrawArcFloats(pen, left + width / 2f, top + middle, width, 2f * curveHeight, 270f, -90f);
				interface83_0.DrawArcFloats(pen, left - width / 2f, top + height - 2f * curveHeight, width, 2f * curveHeight, 0f, 90f);
				interface83_0.DrawLineFloats(pen, left + width / 2f, top + curveHeight, left + width / 2f, top + middle - curveHeight, -1, -1);
				interface83_0.DrawLineFloats(pen, left + width / 2f, top + middle + curveHeight, left + width / 2f, top + height - curveHeight, -1, -1);
			}
			break;
		}
		}
		base.DrawCaption();
		interface83_0.SetSmoothingMode(previousMode);
	}
}
