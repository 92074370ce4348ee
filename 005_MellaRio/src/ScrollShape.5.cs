/*
 * Draws a scroll-like shape as five GraphicsPaths that CreatePath builds from a part number. Draw
 * reads the bounds, fill and line from GameApi and builds each path with its brush from
 * BrushFactory2. It fills all five paths when there is a fill, outlines them with one pen when
 * there is a line, and then draws the text. Each CreatePath call first recomputes halfWidth and
 * rollHeight from the shape guides, as fractions of 21600. Those sizes come from GameApi's
 * dimensions rather than from the width and height arguments, so the parts line up only when the
 * caller passes the same values, as Draw does.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ScrollShape : AdjustableShapeBase
{
	/// <summary>
	/// Distance from the horizontal centre to each vertical edge of part 0. With no usable guide it
	/// is width / 3 × 18753 / 21600; for a width of 300 that is about 86.82.
	/// </summary>
	private float halfWidth;

	/// <summary>
	/// Guide fraction of the height; with no usable guide, height × 5452 / 21600, which is about
	/// 25.24 for a height of 100.
	/// </summary>
	private float rollHeight;

	internal ScrollShape(RenderContext3 context, float left, float top, ShapeStyle3 style)
		: base(context, left, top, style)
	{
	}

	internal override void Draw()
	{
		float left = GameApi.Left();
		float top = GameApi.Top();
		float width = GameApi.Width();
		float height = GameApi.Height();
		Pen pen = BrushFactory2.Create(GameApi.Line());
		GraphicsPath bodyPath = CreatePath(left, top, width, height, 0);
		Brush bodyBrush = BrushFactory2.Create(GameApi.Fill(), bodyPath);
		GraphicsPath leftEndPath = CreatePath(left, top, width, height, 1);
		Brush leftEndBrush = BrushFactory2.Create(GameApi.Fill(), leftEndPath);
		GraphicsPath rightEndPath = CreatePath(left, top, width, height, 2);
		Brush rightEndBrush = BrushFactory2.Create(GameApi.Fill(), rightEndPath);
		GraphicsPath leftCurlPath = CreatePath(left, top, width, height, 3);
		Brush leftCurlBrush = BrushFactory2.Create(GameApi.Fill(), leftCurlPath, 0.8f, 0f);
		GraphicsPath rightCurlPath = CreatePath(left, top, width, height, 4);
		Brush rightCurlBrush = BrushFactory2.Create(GameApi.Fill(), rightCurlPath, 0.8f, 0f);
		// Fills are painted before outlines, so the pen strokes stay visible on top of every
		// filled part.
		if (!GameApi.Fill().IsNoFill())
		{
			GraphicsContext.Paint(bodyBrush, bodyPath);
			GraphicsContext.Paint(leftEndBrush, leftEndPath);
			GraphicsContext.Paint(rightEndBrush, rightEndPath);
			GraphicsContext.Paint(leftCurlBrush, leftCurlPath);
			GraphicsContext.Paint(rightCurlBrush, rightCurlPath);
		}
		if (!GameApi.Line().IsNoLine())
		{
			GraphicsContext.Paint(pen, bodyPath);
			GraphicsContext.Paint(pen, leftEndPath);
			GraphicsContext.Paint(pen, rightEndPath);
			GraphicsContext.Paint(pen, leftCurlPath);
			GraphicsContext.Paint(pen, rightCurlPath);
		}
		// Text is drawn last, over both the fills and the outlines.
		base.DrawText();
	}

	internal GraphicsPath CreatePath(float left, float top, float width, float height, int part)
	{
		float inset = default(float);
		float rollTop = default(float);
		float rollSize = default(float);
		GraphicsPath graphicsPath = new GraphicsPath();
		// With two guides, the first sets rollHeight and the second halfWidth. With one guide, its
		// Kind decides which of the two it sets (327 for rollHeight, 328 for halfWidth), and the
		// other falls back to its default. With none or more than two, both use defaults.
		if (GameApi.ShapeGuides.Entries.Count == 2)
		{
			rollHeight = GameApi.Height() * Convert.ToSingle(((GuideEntry)GameApi.ShapeGuides.Entries[0]).Value()) / 21600f;
			halfWidth = GameApi.Width() / 3f * Convert.ToSingle(((GuideEntry)GameApi.ShapeGuides.Entries[1]).Value()) / 21600f;
		}
		else if (GameApi.ShapeGuides.Entries.Count != 1)
		{
			rollHeight = GameApi.Height() * 5452f / 21600f;
			halfWidth = GameApi.Width() / 3f * 18753f / 21600f;
		}
		else
		{
			if (((GuideEntry)GameApi.ShapeGuides.Entries[0]).Kind() == 327)
			{
				rollHeight = GameApi.Height() * Convert.ToSingle(((GuideEntry)GameApi.ShapeGuides.Entries[0]).Value()) / 21600f;
			}
			else
			{
				rollHeight = GameApi.Height() * 5452f / 21600f;
			}
			if (((GuideEntry)GameApi.ShapeGuides.Entries[0]).Kind() == 328)
			{
				halfWidth = GameApi.Width() / 3f * Convert.ToSingle(((GuideEntry)GameApi.ShapeGuides.Entries[0]).Value()) / 21600f;
			}
			else
			{
				halfWidth = GameApi.Width() / 3f * 18753f / 21600f;
			}
		}
		// With the defaults, width 300 and height 100 give inset 150 - 86.82 = 63.18. A halfWidth
		// greater than width / 2 makes inset negative.
		inset = width / 2f - halfWidth;
		rollTop = height - rollHeight;
		// This always equals rollHeight: 100 - 74.76 = 25.24 in the example.
		rollSize = height - rollTop;
		switch (part)
		{
		case 0:
			// 0.0277 × width is half of the 0.0555 × width ellipse, so each straight line meets
			// its arc at the arc's end point.
			graphicsPath.AddArc(left + inset, top + rollTop, 0.0555f * width, rollSize / 2f, 180f, 90f);
			graphicsPath.AddLine(left + inset + 0.0277f * width, top + rollTop, left + width - 0.0277f * width - inset, top + rollTop);
			graphicsPath.AddArc(left + width - 0.0555f * width - inset, top + rollTop, 0.0555f * width, rollSize / 2f, -90f, 90f);
			// Starting a new figure keeps GDI+ from joining the end of the first arc to the start
			// of the next line.
			graphicsPath.StartFigure();
			graphicsPath.AddLine(left + width - inset, top + height - 3f * rollSize / 4f, left + width - inset, top + rollSize / 4f);
			graphicsPath.AddArc(left + width - 0.0555f * width - inset, top, 0.0555f * width, rollSize / 2f, 0f, -90f);
			graphicsPath.AddLine(left + width - inset - 0.0277f * width, top, left + inset + 0.0277f * width, top);
			graphicsPath.AddArc(left + inset, top, 0.0555f * width, rollSize / 2f, 270f, -90f);
			graphicsPath.AddLine(left + inset, top + rollSize / 4f, left + inset, top + height - 3f * rollSize / 4f);
			break;
		case 1:
			// The closed piece between the shape's left edge and inset. Its notch point sits at
			// 0.125 × width, at rollSize + rollTop / 2 (62.62 in the example).
			graphicsPath.AddLine(left, top + rollSize, left + inset, top + rollSize);
			graphicsPath.AddLine(left + inset, top + rollSize, left + inset, top + height - 3f * rollSize / 4f);
			graphicsPath.AddArc(left + inset, top + rollTop, 0.0555f * width, rollSize / 2f, 180f, -90f);
			graphicsPath.AddLine(left + inset + 0.0277f * width, top + height - rollSize / 2f, left + inset + 0.1f * width, top + height - rollSize / 2f);
			graphicsPath.AddArc(left + inset + 0.0722f * width, top + rollTop + rollSize / 2f, 0.0555f * width, rollSize / 2f, 270f, 180f);
			graphicsPath.AddLine(left, top + height, left + 0.125f * width, top + rollSize + rollTop / 2f);
			graphicsPath.AddLine(left + 0.125f * width, top + rollSize + rollTop / 2f, left, top + rollSize);
			graphicsPath.CloseFigure();
			break;
		case 2:
			// Mirrors part 1 across the vertical centre: 0.875 is 1 - 0.125, and 0.1277 is 0.0722
			// + 0.0555.
			graphicsPath.AddLine(left + width, top + rollSize, left + width - inset, top + rollSize);
			graphicsPath.AddLine(left + width - inset, top + rollSize, left + width - inset, top + height - 3f * rollSize / 4f);
			graphicsPath.AddArc(left + width - 0.0555f * width - inset, top + rollTop, 0.0555f * width, rollSize / 2f, 0f, 90f);
			graphicsPath.AddArc(left + width - inset - 0.1277f * width, top + rollTop + rollSize / 2f, 0.0555f * width, rollSize / 2f, 270f, -180f);
			graphicsPath.AddLine(left + width, top + height, left + 0.875f * width, top + rollSize + rollTop / 2f);
			graphicsPath.AddLine(left + 0.875f * width, top + rollSize + rollTop / 2f, left + width, top + rollSize);
			graphicsPath.CloseFigure();
			break;
		case 3:
			// Parts 3 and 4 are left open; filling closes each figure implicitly, while the pen
			// draws only the traced segments.
			graphicsPath.AddArc(left + inset, top + rollTop, 0.0555f * width, rollSize / 2f, 270f, -180f);
			graphicsPath.AddArc(left + inset + 0.0722f * width, top + rollTop + rollSize / 2f, 0.0555f * width, rollSize / 2f, 270f, 90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(left + inset + 0.1277f * width, top + height - rollSize / 4f, left + inset + 0.1277f * width, top + rollTop);
			graphicsPath.AddLine(left + inset + 0.1277f * width, top + rollTop, left + inset + 0.0277f * width, top + rollTop);
			break;
		default:
			// Any part number other than 0 to 3 gives this mirror of part 3.
			graphicsPath.AddArc(left + width - 0.0555f * width - inset, top + rollTop, 0.0555f * width, rollSize / 2f, 270f, 180f);
			graphicsPath.AddArc(left + width - inset - 0.1277f * width, top + rollTop + rollSize / 2f, 0.0555f * width, rollSize / 2f, 270f, -90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(left + width - inset - 0.1277f * width, top + height - rollSize / 4f, left + width - inset - 0.1277f * width, top + rollTop);
			graphicsPath.AddLine(left + width - inset - 0.1277f * width, top + rollTop, left + width - inset - 0.0277f * width, top + rollTop);
			break;
		}
		return graphicsPath;
	}
}
