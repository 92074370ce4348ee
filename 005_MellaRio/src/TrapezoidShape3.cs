/*
 * Builds a slanted four-sided outline and lays out its title. CreatePath shifts the top and bottom
 * edges in opposite directions by an inset, and element.zoom picks which way the shape leans. The
 * inset comes from the first shape parameter scaled by adjustScale, or is 0.25444445 of the width.
 * LayoutText narrows or shifts the text box by the font indent plus a quarter of the bounds width,
 * then calls DrawingHelper.DrawText.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core;

internal class TrapezoidShape3 : ShapeBase2
{
	internal TrapezoidShape3(IGraphicsCanvas canvas, float left, float top, DiagramElement element)
		: base(canvas, left, top, element)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		// Example: a width of 90 with no parameter gives an inset of about 22.9.
		float inset = ((element.Controller.Parameters.Count <= 0) ? (rect.Width * 0.25444445f) : (rect.Width * System.Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[0]).GetValue()) / adjustScale));
		if (inset <= 0f)
		{
			graphicsPath.AddRectangle(rect);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		PointF[] points = new PointF[4];
		switch (element.zoom)
		{
		// Cases 1 and 3 give the same points. The top edge runs from the inset to the full width
		// and the bottom edge from 0 to the width minus the inset, so both edges are that same
		// length and the sides are parallel. Cases 2 and 4 mirror this, and other zoom values
		// leave all four points at (0, 0).
		case 1:
			points[0] = new PointF(inset + offsetX, offsetY);
			points[1] = new PointF(rect.Width + offsetX, offsetY);
			points[2] = new PointF(rect.Width - inset + offsetX, rect.Height + offsetY);
			points[3] = new PointF(offsetX, rect.Height + offsetY);
			break;
		case 2:
			points[0] = new PointF(offsetX, offsetY);
			points[1] = new PointF(rect.Width - inset + offsetX, offsetY);
			points[2] = new PointF(rect.Width + offsetX, rect.Height + offsetY);
			points[3] = new PointF(inset + offsetX, rect.Height + offsetY);
			break;
		case 3:
			points[0] = new PointF(inset + offsetX, offsetY);
			points[1] = new PointF(rect.Width + offsetX, offsetY);
			points[2] = new PointF(rect.Width - inset + offsetX, rect.Height + offsetY);
			points[3] = new PointF(offsetX, rect.Height + offsetY);
			break;
		case 4:
			points[0] = new PointF(offsetX, offsetY);
			points[1] = new PointF(rect.Width - inset + offsetX, offsetY);
			points[2] = new PointF(rect.Width + offsetX, rect.Height + offsetY);
			points[3] = new PointF(inset + offsetX, rect.Height + offsetY);
			break;
		}
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	internal override void LayoutText()
	{
		// Clears any clip region on the canvas so the text is not cut to an earlier clip.
		canvas.ResetClip();
		RectangleF textRect = element.Bounds();
		if (!element.Spacer().IsEmpty())
		{
			textRect.Inflate(-(element.Spacer().GetWidth() / 2f), -(element.Spacer().GetWidth() / 2f));
		}
		// A quarter of the bounds width, so at width 120 the text box loses 30 plus the font
		// indent on one side.
		float arrowSide = element.Bounds().Width / 4f;
		float fontIndent = DrawingHelper.GetTextIndent(element.TextFont());
		if (element.PrimaryAlignment() != TextAlignment2.Value7 && element.PrimaryAlignment() != TextAlignment2.Value9)
		{
			if (element.PrimaryAlignment() == TextAlignment2.Value0 || element.PrimaryAlignment() == TextAlignment2.Value8)
			{
				textRect.Width -= fontIndent + arrowSide;
			}
		}
		else
		{
			textRect.X += fontIndent + arrowSide;
		}
		textRect.X += element.Background().GetOffsetX();
		textRect.Y += element.Background().GetOffsetY();
		DrawingHelper.DrawText(canvas, element, textRect, element.Title(), element.Mode(), element.TextFont(), element.TextColor(), element.PrimaryAlignment(), element.SecondaryAlignment());
	}
}
