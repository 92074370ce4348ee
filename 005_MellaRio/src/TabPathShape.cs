/*
 * Draws a banded shape in five parts. Part 0 is a central panel, parts 1 and 2 are notched pieces
 * at the left and right ends, and parts 3 and 4 are small shaded curls where the ends meet the
 * panel. The constructor may set a mirroring transform on the canvas, chosen by element.zoom.
 * DrawShape builds each part with BuildTabPath, which recomputes the tab height and inset from the
 * controller's adjustment parameters on every call. DrawShape then fills all parts, strokes all
 * parts and finally draws the text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
internal class TabPathShape : ShapeBase2
{
	/// <summary>
	/// Scratch values rewritten by every BuildTabPath call; they carry nothing between calls.
	/// </summary>
	private float tabOffset;

	private float tabHeight;

	internal TabPathShape(IGraphicsCanvas graphicsCanvas, float originX, float originY, DiagramElement shapeElement)
		: base(graphicsCanvas, originX, originY, shapeElement)
	{
		// Zoom 1 flips the shape vertically, 4 flips it horizontally and 3 flips it both ways. Any
		// other value leaves the canvas transform untouched.
		switch (element.zoom)
		{
		case 1:
		{
			// Maps (x, y) to (x, H - y). With a display height of 100, y = 10 lands at 90.
			Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, element.DisplayBounds().Height);
			canvas.SetTransform(matrix);
			break;
		}
		case 4:
		{
			// Maps (x, y) to (W - x, y).
			Matrix matrix3 = new Matrix(-1f, 0f, 0f, 1f, element.DisplayBounds().Width, 0f);
			canvas.SetTransform(matrix3);
			break;
		}
		case 3:
		{
			// Maps (x, y) to (W - x, H - y), a half-turn about the display rectangle's centre.
			Matrix matrix2 = new Matrix(-1f, 0f, 0f, -1f, element.DisplayBounds().Width, element.DisplayBounds().Height);
			canvas.SetTransform(matrix2);
			break;
		}
		default:
			break;
		}
	}

	internal override void DrawShape()
	{
		float num = element.X();
		float num2 = element.Y();
		float num3 = element.Width();
		float num4 = element.Height();
		RectangleF bounds = new RectangleF(num, num2, num3, num4);
		GraphicsPath boundsPath = new GraphicsPath();
		boundsPath.AddRectangle(bounds);
		DrawingHelper.CreateBrush(element.Sizer(), boundsPath);
		Pen pen = DrawingHelper.CreatePen(element.Spacer());
		// Each part gets its own brush, built from its own path. Parts 3 and 4 use the shaded
		// variant with factors 0.8 and 0.
		GraphicsPath graphicsPath = BuildTabPath(num, num2, num3, num4, 0);
		Brush brush = DrawingHelper.CreateBrush(element.Sizer(), graphicsPath);
		GraphicsPath graphicsPath2 = BuildTabPath(num, num2, num3, num4, 1);
		Brush brush2 = DrawingHelper.CreateBrush(element.Sizer(), graphicsPath2);
		GraphicsPath graphicsPath3 = BuildTabPath(num, num2, num3, num4, 2);
		Brush brush3 = DrawingHelper.CreateBrush(element.Sizer(), graphicsPath3);
		GraphicsPath graphicsPath4 = BuildTabPath(num, num2, num3, num4, 3);
		Brush brush4 = DrawingHelper.CreateShadedBrush(element.Sizer(), graphicsPath4, 0.8f, 0f);
		GraphicsPath graphicsPath5 = BuildTabPath(num, num2, num3, num4, 4);
		Brush brush5 = DrawingHelper.CreateShadedBrush(element.Sizer(), graphicsPath5, 0.8f, 0f);
		// Every fill runs before any outline, so a later part's fill cannot cover an earlier
		// part's edge. Parts 3 and 4 are filled last, so they sit over the panel and the end
		// pieces. An empty fill or line setting skips that whole pass.
		if (!element.Sizer().IsEmpty())
		{
			canvas.FillPath(brush, graphicsPath);
			canvas.FillPath(brush2, graphicsPath2);
			canvas.FillPath(brush3, graphicsPath3);
			canvas.FillPath(brush4, graphicsPath4);
			canvas.FillPath(brush5, graphicsPath5);
		}
		if (!element.Spacer().IsEmpty())
		{
			canvas.DrawPathSimple(pen, graphicsPath);
			canvas.DrawPathSimple(pen, graphicsPath2);
			canvas.DrawPathSimple(pen, graphicsPath3);
			canvas.DrawPathSimple(pen, graphicsPath4);
			canvas.DrawPathSimple(pen, graphicsPath5);
		}
		// Text is drawn last, so it sits above both fills and outlines.
		base.DrawText();
	}

	internal GraphicsPath BuildTabPath(float x, float y, float width, float height, int part)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		// These size values come from element.Height() and element.Width(), not from the x, y,
		// width and height arguments. With two parameters, the first sets the tab height and the
		// second sets the inset. The inset is width/3 * (adjustScale - value) / adjustScale.
		if (element.Controller.Parameters.Count == 2)
		{
			tabHeight = element.Height() * Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[0]).Value()) / adjustScale;
			tabOffset = element.Width() / 3f * Convert.ToSingle(adjustScale - ((ShapeParameter)element.Controller.Parameters[1]).Value()) / adjustScale;
		}
		else if (element.Controller.Parameters.Count == 1)
		{
			// With a single parameter, Id 327 marks it as the height and Id 328 as the inset. The
			// other value falls back to its default, 5452 or 18753. Any other Id leaves both
			// values at their defaults.
			tabHeight = ((((ShapeParameter)element.Controller.Parameters[0]).Id() == 327) ? (element.Height() * Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[0]).Value()) / adjustScale) : (element.Height() * 5452f / adjustScale));
			tabOffset = ((((ShapeParameter)element.Controller.Parameters[0]).Id() == 328) ? (element.Width() / 3f * Convert.ToSingle(adjustScale - ((ShapeParameter)element.Controller.Parameters[0]).Value()) / adjustScale) : (element.Width() / 3f * 18753f / adjustScale));
		}
		else
		{
			tabHeight = element.Height() * 5452f / adjustScale;
			tabOffset = element.Width() / 3f * 18753f / adjustScale;
		}
		// num is the inset of the panel's sides from each outer edge, and num2 is where the lower
		// strip begins. num3 therefore equals tabHeight. With width 300, height 100, tabOffset 100
		// and tabHeight 20, this gives num = 50, num2 = 80 and num3 = 20. num turns negative when
		// tabOffset exceeds width/2.
		float num = width / 2f - tabOffset;
		float num2 = height - tabHeight;
		float num3 = height - num2;
		// Part 0 holds two open figures: the curled top edge of the lower strip at y + num2, and
		// the panel's right side, top and left side. Filling closes each figure implicitly, while
		// stroking leaves them open.
		if (part == 0)
		{
			graphicsPath.AddArc(x + num, y + num2, 0.0555f * width, num3 / 2f, 180f, 90f);
			graphicsPath.AddLine(x + num + 0.0277f * width, y + num2, x + width - 0.0277f * width - num, y + num2);
			graphicsPath.AddArc(x + width - 0.0555f * width - num, y + num2, 0.0555f * width, num3 / 2f, -90f, 90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(x + width - num, y + height - 3f * num3 / 4f, x + width - num, y + num3 / 4f);
			graphicsPath.AddArc(x + width - 0.0555f * width - num, y, 0.0555f * width, num3 / 2f, 0f, -90f);
			graphicsPath.AddLine(x + width - num - 0.0277f * width, y, x + num + 0.0277f * width, y);
			graphicsPath.AddArc(x + num, y, 0.0555f * width, num3 / 2f, 270f, -90f);
			graphicsPath.AddLine(x + num, y + num3 / 4f, x + num, y + height - 3f * num3 / 4f);
			return graphicsPath;
		}
		// Part 1 runs from the outer left edge at y + num3 to the panel side, down into the bottom
		// curl and out to the bottom-left corner. A notch point at x + 0.125*width sits halfway
		// between y + num3 and y + height, because num2 = height - num3.
		if (part == 1)
		{
			graphicsPath.AddLine(x, y + num3, x + num, y + num3);
			graphicsPath.AddLine(x + num, y + num3, x + num, y + height - 3f * num3 / 4f);
			graphicsPath.AddArc(x + num, y + num2, 0.0555f * width, num3 / 2f, 180f, -90f);
			graphicsPath.AddLine(x + num + 0.0277f * width, y + height - num3 / 2f, x + num + 0.1f * width, y + height - num3 / 2f);
			graphicsPath.AddArc(x + num + 0.0722f * width, y + num2 + num3 / 2f, 0.0555f * width, num3 / 2f, 270f, 180f);
			graphicsPath.AddLine(x, y + height, x + 0.125f * width, y + num3 + num2 / 2f);
			graphicsPath.AddLine(x + 0.125f * width, y + num3 + num2 / 2f, x, y + num3);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// Part 2 is part 1 mirrored onto the right edge, with its notch point at 0.875 of the
		// width.
		if (part == 2)
		{
			graphicsPath.AddLine(x + width, y + num3, x + width - num, y + num3);
			graphicsPath.AddLine(x + width - num, y + num3, x + width - num, y + height - 3f * num3 / 4f);
			graphicsPath.AddArc(x + width - 0.0555f * width - num, y + num2, 0.0555f * width, num3 / 2f, 0f, 90f);
			graphicsPath.AddArc(x + width - num - 0.1277f * width, y + num2 + num3 / 2f, 0.0555f * width, num3 / 2f, 270f, -180f);
			graphicsPath.AddLine(x + width, y + height, x + 0.875f * width, y + num3 + num2 / 2f);
			graphicsPath.AddLine(x + 0.875f * width, y + num3 + num2 / 2f, x + width, y + num3);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// Part 3 is the left curl. Its two arcs and the separate inner fold line stay open
		// figures.
		if (part == 3)
		{
			graphicsPath.AddArc(x + num, y + num2, 0.0555f * width, num3 / 2f, 270f, -180f);
			graphicsPath.AddArc(x + num + 0.0722f * width, y + num2 + num3 / 2f, 0.0555f * width, num3 / 2f, 270f, 90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(x + num + 0.1277f * width, y + height - num3 / 4f, x + num + 0.1277f * width, y + num2);
			graphicsPath.AddLine(x + num + 0.1277f * width, y + num2, x + num + 0.0277f * width, y + num2);
			return graphicsPath;
		}
		// Any part value other than 0 to 3 produces the right curl, the mirror of part 3.
		graphicsPath.AddArc(x + width - 0.0555f * width - num, y + num2, 0.0555f * width, num3 / 2f, 270f, 180f);
		graphicsPath.AddArc(x + width - num - 0.1277f * width, y + num2 + num3 / 2f, 0.0555f * width, num3 / 2f, 270f, -90f);
		graphicsPath.StartFigure();
		graphicsPath.AddLine(x + width - num - 0.1277f * width, y + height - num3 / 4f, x + width - num - 0.1277f * width, y + num2);
		graphicsPath.AddLine(x + width - num - 0.1277f * width, y + num2, x + width - num - 0.0277f * width, y + num2);
		return graphicsPath;
	}
}
