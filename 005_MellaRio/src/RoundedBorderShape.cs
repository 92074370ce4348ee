/*
 * Draws a scroll-like outline inside the shape's layout rectangle as five separate GDI+ paths, one
 * main body and four curl pieces, then draws the shape's content. Render reads the bounds from
 * Layout2 and asks CreateScrollPath for each of parts 0 to 4. CreateScrollPath picks the geometry
 * from Layout2.CornerRadius, which sets the orientation, and scales every curl from an adjust
 * value. Render fills the parts and then strokes them with one shared brush and pen, and only then
 * calls base.DrawContent.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Shape whose drawing is the curled scroll outline; positioning and style go through the ShapeBase
/// constructor, and Render reads geometry through Layout2.
/// </summary>
internal class RoundedBorderShape : ShapeBase
{
	internal RoundedBorderShape(RenderContext context, float left, float top, ShapeStyle style) : base(context, left, top, style)
	{
	}

	/// <summary>
	/// Builds all five part paths before painting, so each part is filled before any outline is
	/// stroked and strokes stay on top of every fill.
	/// </summary>
	internal override void Render()
	{
		float x = Layout2.X2();
		float y = Layout2.Y2();
		float width = Layout2.Width2();
		float height = Layout2.Height2();
		RectangleF bounds = new RectangleF(x, y, width, height);
		// This path covers the whole bounding rectangle and is used only to build the brush, so
		// all five part fills share one brush sized to the full shape rather than to each part.
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(bounds);
		Brush brush = ShapeRenderer2.CreateBrush(Layout2.FillStyle(), graphicsPath);
		Pen pen = ShapeRenderer2.CreatePen(Layout2.StrokeStyle());
		GraphicsPath graphicsPath2 = this.CreateScrollPath(x, y, width, height, 0);
		GraphicsPath graphicsPath3 = this.CreateScrollPath(x, y, width, height, 1);
		GraphicsPath graphicsPath4 = this.CreateScrollPath(x, y, width, height, 2);
		GraphicsPath graphicsPath5 = this.CreateScrollPath(x, y, width, height, 3);
		GraphicsPath graphicsPath6 = this.CreateScrollPath(x, y, width, height, 4);
		// Later fills paint over earlier ones, so parts 3 and 2 are filled in that order; swapping
		// them changes which curl shows on top where they overlap.
		if (!Layout2.FillStyle().IsEmpty())
		{
			Drawing2.PaintPath(brush, graphicsPath2);
			Drawing2.PaintPath(brush, graphicsPath3);
			Drawing2.PaintPath(brush, graphicsPath5);
			Drawing2.PaintPath(brush, graphicsPath4);
			Drawing2.PaintPath(brush, graphicsPath6);
		}
		// Strokes run in plain part order after all fills; figures opened with StartFigure inside
		// a part are stroked as separate pieces with no joining segment.
		if (!Layout2.StrokeStyle().IsEmpty())
		{
			Drawing2.PaintPath(pen, graphicsPath2);
			Drawing2.PaintPath(pen, graphicsPath3);
			Drawing2.PaintPath(pen, graphicsPath4);
			Drawing2.PaintPath(pen, graphicsPath5);
			Drawing2.PaintPath(pen, graphicsPath6);
		}
		// Content is drawn last so it sits above both the fill and the outline.
		base.DrawContent();
	}

	/// <summary>
	/// Returns one piece of the scroll for the given part, 0 to 4; any part above 3 takes the final
	/// else branch. Coordinates come from the parameters, but the curl size is computed from
	/// Layout2's own width and height, which match the parameters when called from Render.
	/// </summary>
	private GraphicsPath CreateScrollPath(float x, float y, float width, float height, int part)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		// The curl size is adjust × min(width, height) / 100000, with 13630 as the adjust when
		// Segments is null or has no values. Example: width 200, height 100 and no segments gives
		// 13630 × 100 / 100000 = 13.63.
		float num = 0f;
		if (Layout2.Segments == null)
		{
			num = 13630f * (float)((Layout2.Width2() > Layout2.Height2()) ? Layout2.Height2() : Layout2.Width2()) / 100000f;
		}
		else if (Layout2.Segments.Values2.Count <= 0)
		{
			num = 13630f * (float)((Layout2.Width2() > Layout2.Height2()) ? Layout2.Height2() : Layout2.Width2()) / 100000f;
		}
		else
		{
			// Only the first value in Values2 is used as the adjust.
			num = Convert.ToSingle(Layout2.Segments.Values2[0]) * (float)((Layout2.Width2() > Layout2.Height2()) ? Layout2.Height2() : Layout2.Width2()) / 100000f;
		}
		float size = num;
		// CornerRadius selects one of four mirrored layouts. Case 2 flips case 1 top to bottom,
		// case 4 flips it left to right, and case 3 flips both ways. Any other value matches no
		// case and returns an empty path.
		switch (Layout2.CornerRadius)
		{
		// Case 1 puts the rolled band along the top edge, with its curl at the top right and the
		// second roll at the left.
		case 1:
			if (part == 0)
			{
				// Part 0 traces the main body. It starts on the top-right curl, runs across the
				// band at y + size and around the left roll, then along the bottom at y + height −
				// size and up the right side. With x = y = 0, width 200 and size 13.63, the first
				// arc box is (186.37, 0, 13.63, 13.63) and the line runs from x 193.185 back to
				// 6.815.
				graphicsPath.AddArc(x + width - size, y, size, size, 0f, 90f);
				graphicsPath.AddLine(x + width - size / 2f, y + size, x + size / 2f, y + size);
				graphicsPath.AddArc(x, y + size, size, size, 270f, -180f);
				graphicsPath.AddLine(x + size / 2f, y + 2f * size, x + size / 2f, y + 1.5f * size);
				graphicsPath.AddArc(x + 0.5f * size, y + 1.25f * size, size / 2f, size / 2f, 180f, 180f);
				graphicsPath.AddLine(x + size, y + height - size, x + width - size / 2f, y + height - size);
				graphicsPath.AddArc(x + width - size, y + height - 2f * size, size, size, 90f, -90f);
				graphicsPath.AddLine(x + width, y + height - 1.5f * size, x + width, y + size / 2f);
			}
			else if (part == 1)
			{
				// Part 1 is the small half-circle curl of half size. StartFigure keeps the three
				// lines that follow as a separate open figure, so they are not joined to the arc.
				graphicsPath.AddArc(x + width - size, y + 0.25f * size, size / 2f, size / 2f, 180f, -180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + width - size / 2f, y + size / 2f, x + width - size / 2f, y + size);
				graphicsPath.AddLine(x + width - size / 2f, y + size, x + width - size, y + size);
				graphicsPath.AddLine(x + width - size, y + size, x + width - size, y + size / 2f);
			}
			else if (part == 2)
			{
				// Part 2 goes around the other half of the small curl and then 270 degrees of the
				// full-size top-right curl, followed by a separate vertical line.
				graphicsPath.AddArc(x + width - size, y + 0.25f * size, size / 2f, size / 2f, 0f, 180f);
				graphicsPath.AddArc(x + width - size, y, size, size, 180f, 270f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + width - size / 2f, y + size, x + width - size / 2f, y + size / 2f);
			}
			else if (part == 3)
			{
				// Part 3 outlines the left roll down to the bottom and ends with a separate arc
				// figure, mirroring the left end of the band.
				graphicsPath.AddLine(x + size, y + 1.5f * size, x + size, y + height - size / 2f);
				graphicsPath.AddArc(x, y + height - size, size, size, 0f, 180f);
				graphicsPath.AddLine(x, y + height - size / 2f, x, y + 1.5f * size);
				graphicsPath.StartFigure();
				graphicsPath.AddArc(x, y + size, size, size, 180f, -180f);
			}
			else
			{
				// Part 4 joins the small left curl arc to a quarter of the larger arc, and
				// CloseFigure closes it into a filled patch.
				graphicsPath.AddArc(x + 0.5f * size, y + 1.25f * size, size / 2f, size / 2f, 180f, 180f);
				graphicsPath.AddArc(x, y + size, size, size, 0f, 90f);
				graphicsPath.CloseFigure();
			}
			break;
		// Case 2 repeats case 1 with y measured from the bottom, so arcs that sweep positively in
		// case 1 sweep negatively here and the band sits along the bottom edge.
		case 2:
			if (part == 0)
			{
				graphicsPath.AddArc(x + width - size, y + height - size, size, size, 0f, -90f);
				graphicsPath.AddLine(x + width - size / 2f, y + height - size, x + size / 2f, y + height - size);
				graphicsPath.AddArc(x, y + height - 2f * size, size, size, 90f, 180f);
				graphicsPath.AddLine(x + size / 2f, y + height - 2f * size, x + size / 2f, y + height - 1.5f * size);
				graphicsPath.AddArc(x + 0.5f * size, y + height - 1.75f * size, size / 2f, size / 2f, 180f, -180f);
				graphicsPath.AddLine(x + size, y + size, x + width - size / 2f, y + size);
				graphicsPath.AddArc(x + width - size, y + size, size, size, 270f, 90f);
				graphicsPath.AddLine(x + width, y + 1.5f * size, x + width, y + height - size / 2f);
			}
			else if (part == 1)
			{
				graphicsPath.AddArc(x + width - size, y + height - 0.75f * size, size / 2f, size / 2f, 180f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + width - size / 2f, y + height - size / 2f, x + width - size / 2f, y + height - size);
				graphicsPath.AddLine(x + width - size / 2f, y + height - size, x + width - size, y + height - size);
				graphicsPath.AddLine(x + width - size, y + height - size, x + width - size, y + height - size / 2f);
			}
			else if (part == 2)
			{
				graphicsPath.AddArc(x + width - size, y + height - 0.75f * size, size / 2f, size / 2f, 0f, -180f);
				graphicsPath.AddArc(x + width - size, y + height - size, size, size, 180f, -270f);
				graphicsPath.AddLine(x + width - size / 2f, y + height - size, x + width - size / 2f, y + height - size / 2f);
			}
			else if (part == 3)
			{
				graphicsPath.AddLine(x, y + height - 1.5f * size, x, y + size / 2f);
				graphicsPath.AddArc(x, y, size, size, 180f, 180f);
				graphicsPath.AddLine(x + size, y + size / 2f, x + size, y + height - 1.5f * size);
				graphicsPath.StartFigure();
				graphicsPath.AddArc(x, y + height - 2f * size, size, size, 0f, -180f);
			}
			else
			{
				graphicsPath.AddArc(x + 0.5f * size, y + height - 1.75f * size, size / 2f, size / 2f, 180f, -180f);
				graphicsPath.AddArc(x, y + height - 2f * size, size, size, 0f, -90f);
				graphicsPath.CloseFigure();
			}
			break;
		// Case 3 mirrors case 2 left to right: the band runs along the bottom, with its curl at
		// the bottom left and the roll on the right side.
		case 3:
			if (part == 0)
			{
				graphicsPath.AddArc(x, y + height - size, size, size, 180f, 90f);
				graphicsPath.AddLine(x + size / 2f, y + height - size, x + width - size / 2f, y + height - size);
				graphicsPath.AddArc(x + width - size, y + height - 2f * size, size, size, 90f, -180f);
				graphicsPath.AddLine(x + width - size / 2f, y + height - 2f * size, x + width - size / 2f, y + height - 1.5f * size);
				graphicsPath.AddArc(x + width - size, y + height - 1.75f * size, size / 2f, size / 2f, 0f, 180f);
				graphicsPath.AddLine(x + width - size, y + size, x + size / 2f, y + size);
				graphicsPath.AddArc(x, y + size, size, size, 270f, -90f);
				graphicsPath.AddLine(x, y + 1.5f * size, x, y + height - size / 2f);
			}
			else if (part == 1)
			{
				graphicsPath.AddArc(x + 0.5f * size, y + height - 0.75f * size, size / 2f, size / 2f, 180f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + size, y + height - size / 2f, x + size, y + height - size);
				graphicsPath.AddLine(x + size, y + height - size, x + size / 2f, y + height - size);
				graphicsPath.AddLine(x + size / 2f, y + height - size, x + size / 2f, y + height - size / 2f);
			}
			else if (part == 2)
			{
				graphicsPath.AddArc(x + size / 2f, y + height - 0.75f * size, size / 2f, size / 2f, 180f, 180f);
				graphicsPath.AddArc(x, y + height - size, size, size, 0f, 270f);
			}
			else if (part == 3)
			{
				graphicsPath.AddLine(x + width, y + height - 1.5f * size, x + width, y + size / 2f);
				graphicsPath.AddArc(x + width - size, y, size, size, 0f, -180f);
				graphicsPath.AddLine(x + width - size, y + size / 2f, x + width - size, y + height - 1.5f * size);
				graphicsPath.StartFigure();
				graphicsPath.AddArc(x + width - size, y + height - 2f * size, size, size, 180f, 180f);
			}
			else
			{
				graphicsPath.AddArc(x + width - size, y + height - 1.75f * size, size / 2f, size / 2f, 0f, 180f);
				graphicsPath.AddArc(x + width - size, y + height - 2f * size, size, size, 180f, 90f);
				graphicsPath.CloseFigure();
			}
			break;
		// Case 4 mirrors case 1 left to right: the band runs along the top, with its curl at the
		// top left and the roll on the right side.
		case 4:
			if (part == 0)
			{
				graphicsPath.AddArc(x, y, size, size, 180f, -90f);
				graphicsPath.AddLine(x + size / 2f, y + size, x + width - size / 2f, y + size);
				graphicsPath.AddArc(x + width - size, y + size, size, size, 270f, 180f);
				graphicsPath.AddLine(x + width - size / 2f, y + 2f * size, x + width - size / 2f, y + 1.5f * size);
				graphicsPath.AddArc(x + width - size, y + 1.25f * size, size / 2f, size / 2f, 0f, -180f);
				graphicsPath.AddLine(x + width - size, y + height - size, x + size / 2f, y + height - size);
				graphicsPath.AddArc(x, y + height - 2f * size, size, size, 90f, 90f);
				graphicsPath.AddLine(x, y + height - 1.5f * size, x, y + size / 2f);
			}
			else if (part == 1)
			{
				graphicsPath.AddArc(x + 0.5f * size, y + 0.25f * size, size / 2f, size / 2f, 180f, -180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + size, y + size / 2f, x + size, y + size);
				graphicsPath.AddLine(x + size, y + size, x + size / 2f, y + size);
				graphicsPath.AddLine(x + size / 2f, y + size, x + size / 2f, y + size / 2f);
			}
			else if (part == 2)
			{
				graphicsPath.AddArc(x + size / 2f, y + 0.25f * size, size / 2f, size / 2f, 180f, -180f);
				graphicsPath.AddArc(x, y, size, size, 0f, -270f);
			}
			else if (part == 3)
			{
				graphicsPath.AddLine(x + width, y + 1.5f * size, x + width, y + height - size / 2f);
				graphicsPath.AddArc(x + width - size, y + height - size, size, size, 0f, 180f);
				graphicsPath.AddLine(x + width - size, y + height - size / 2f, x + width - size, y + 1.5f * size);
				graphicsPath.StartFigure();
				graphicsPath.AddArc(x + width - size, y + size, size, size, 180f, -180f);
			}
			else
			{
				graphicsPath.AddArc(x + width - size, y + 1.25f * size, size / 2f, size / 2f, 0f, -180f);
				graphicsPath.AddArc(x + width - size, y + size, size, size, 180f, -90f);
				graphicsPath.CloseFigure();
			}
			break;
		}
		// The path is returned unclosed except for part 4; Render draws it as returned.
		return graphicsPath;
	}
}
