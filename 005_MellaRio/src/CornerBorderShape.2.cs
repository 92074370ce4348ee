/*
 * Paints a shape built from five overlapping pieces whose layout depends on which of four corner
 * layouts ShapeData.Corner selects. Draw reads the shape's bounds and creates one brush and one
 * pen. It asks BuildCornerPath for pieces 0 to 4, fills and then strokes them, and finally hands
 * over to the base class for content. BuildCornerPath derives one size unit from the first
 * adjustment value (or a default) and the shorter side, and every coordinate it produces is an
 * offset of that unit from the bounds. Fill and outline are each skipped when ShapeData reports
 * them as none.
 */
using System;
using System.Web;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

/// <summary>
/// Graphics, ShapeData and DrawContent come from the ShapePainter2 base, and the constructor only
/// forwards its arguments to it.
/// </summary>
internal class CornerBorderShape : ShapePainter2
{
	internal CornerBorderShape(RenderContext2 context, float width, float height, ShapeStyle5 style) : base(context, width, height, style)
	{
	}
	/// <summary>
	/// Fills come first, strokes second and content last, so outlines sit above every filled piece
	/// and the content sits above both.
	/// </summary>
	internal override void Draw()
	{
		float x = ShapeData.X();
		float y = ShapeData.Y();
		float width = ShapeData.Width();
		float height = ShapeData.Height();
		RectangleF rectangle = new RectangleF(x, y, width, height);
		// The brush is built against the path of the whole bounding rectangle, not any single
		// piece, and that one brush fills all five pieces.
		GraphicsPath __ = new GraphicsPath();
		__.AddRectangle(rectangle);
		System.Drawing.Brush brush = LabelLayout3.CreatePathBrush(ShapeData.GetFill(), __);
		System.Drawing.Pen pen = LabelLayout3.CreatePen(ShapeData.GetLine());
		// Each call recomputes the size unit from ShapeData. If Corner is outside 1 to 4, all five
		// paths come back empty and nothing is painted here.
		GraphicsPath path0 = this.BuildCornerPath(x, y, width, height, 0);
		GraphicsPath path1 = this.BuildCornerPath(x, y, width, height, 1);
		GraphicsPath path2 = this.BuildCornerPath(x, y, width, height, 2);
		GraphicsPath path3 = this.BuildCornerPath(x, y, width, height, 3);
		GraphicsPath path4 = this.BuildCornerPath(x, y, width, height, 4);
		if (!ShapeData.GetFill().IsNone())
		{
			// Later fills cover earlier ones, so filling piece 2 after piece 3 means piece 2 shows
			// wherever the two overlap.
			Graphics.FillPath(brush, path0);
			Graphics.FillPath(brush, path1);
			Graphics.FillPath(brush, path3);
			Graphics.FillPath(brush, path2);
			Graphics.FillPath(brush, path4);
		}
		if (!ShapeData.GetLine().IsNone())
		{
			// Strokes follow plain index order, and because every fill is already done, no fill
			// can hide an outline.
			Graphics.DrawPath(pen, path0);
			Graphics.DrawPath(pen, path1);
			Graphics.DrawPath(pen, path2);
			Graphics.DrawPath(pen, path3);
			Graphics.DrawPath(pen, path4);
		}
		base.DrawContent();
	}
	/// <summary>
	/// Returns the geometry of one piece for the corner chosen by ShapeData.Corner. Any part value
	/// other than 0 to 3 falls to the last branch. Arc angles follow GDI+ rules: degrees are
	/// measured clockwise from the positive x axis because y grows downward, and a negative sweep
	/// runs counterclockwise.
	/// </summary>
	private GraphicsPath BuildCornerPath(float x, float y, float width, float height, int part)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float single = 0f;
		if (ShapeData.Adjustments != null && ShapeData.Adjustments.Values.Count > 0)
		{
			// The first adjustment is a proportion in 1/100000 units of the shorter side, read
			// from ShapeData rather than from the width and height parameters. Example: for 200 by
			// 100 with adjustment 25000, the unit is 25000 * 100 / 100000 = 25.
			single = Convert.ToSingle(ShapeData.Adjustments.Values[0]) * (ShapeData.Width() <= ShapeData.Height() ? ShapeData.Width() : ShapeData.Height()) / 100000f;
		}
		else
		{
			// With no adjustment, the same 200 by 100 shape gets 13630 * 100 / 100000 = 13.63.
			single = 13630f * (ShapeData.Width() <= ShapeData.Height() ? ShapeData.Width() : ShapeData.Height()) / 100000f;
		}
		float num = single;
		int corner = ShapeData.Corner;
		// Case 1 puts the band along the top and the inner vertical edge near the left. Case 2
		// moves the band to the bottom, case 3 mirrors case 1 to the right, and case 4 mirrors
		// case 2 to the right.
		switch (corner)
		{
			case 1:
				if (part == 0)
				{
					// AddArc joins each new segment to the previous end point with a straight
					// line, so within one figure the arcs and lines form a continuous outline
					// running down the inner edge at x + num.
					graphicsPath.AddArc(x + num, y, num, num, 0f, -180f);
					graphicsPath.AddLine(x + num, y + num / 2f, x + num, y + height - num / 2f);
					graphicsPath.AddArc(x, y + height - num, num, num, 0f, 90f);
					// StartFigure prevents a joining segment, so the bottom edge, the right side
					// at x + width - num and the small curl form a separate open figure.
					graphicsPath.StartFigure();
					graphicsPath.AddLine(x + num / 2f, y + height, x + width - 1.5f * num, y + height);
					graphicsPath.AddArc(x + width - 2f * num, y + height - num, num, num, 90f, -90f);
					graphicsPath.AddLine(x + width - num, y + height - num / 2f, x + width - num, y + num);
					graphicsPath.AddArc(x + 1.25f * num, y + num / 2f, num / 2f, num / 2f, 90f, 180f);
					graphicsPath.AddLine(x + 1.5f * num, y + num / 2f, x + 2f * num, y + num / 2f);
				}
				else if (part == 1)
				{
					// The arc is its own figure, followed by a band num tall along the top, from x
					// + 1.5 * num to the half circle that caps its right end.
					graphicsPath.AddArc(x + num, y, num, num, -90f, 180f);
					graphicsPath.StartFigure();
					graphicsPath.AddLine(x + 1.5f * num, y + num, x + width - num / 2f, y + num);
					graphicsPath.AddArc(x + width - num, y, num, num, 90f, -180f);
					graphicsPath.AddLine(x + width - num / 2f, y, x + 1.5f * num, y);
				}
				else if (part == 2)
				{
					// A quarter of the num circle and half of a num / 2 circle are chained
					// together, and CloseFigure joins the end back to the start so the result is
					// one closed region for filling.
					graphicsPath.AddArc(x + num, y, num, num, 0f, 90f);
					graphicsPath.AddArc(x + 1.25f * num, y + num / 2f, num / 2f, num / 2f, 90f, 180f);
					graphicsPath.CloseFigure();
				}
				else if (part == 3)
				{
					// The small curl near the bottom-left is a half circle of diameter num / 2
					// centred at x + num / 2, plus short edges between x + num / 2 and x + num.
					graphicsPath.AddArc(x + 0.25f * num, y + height - num, num / 2f, num / 2f, -90f, 180f);
					graphicsPath.StartFigure();
					graphicsPath.AddLine(x + num / 2f, y + height - num / 2f, x + num, y + height - num / 2f);
					graphicsPath.AddLine(x + num, y + height - num / 2f, x + num, y + height - num);
					graphicsPath.AddLine(x + num, y + height - num, x + num / 2f, y + height - num);
				}
				else
				{
					graphicsPath.AddArc(x + 0.25f * num, y + height - num, num / 2f, num / 2f, 90f, -180f);
					graphicsPath.StartFigure();
					// Starting at -90 degrees, a sweep of -270 runs counterclockwise through three
					// quarters of the circle.
					graphicsPath.AddArc(x, y + height - num, num, num, -90f, -270f);
					graphicsPath.AddLine(x + num, y + height - num / 2f, x + num / 2f, y + height - num / 2f);
				}
				break;
			case 2:
				if (part == 0)
				{
					// This case repeats case 1 with y reflected, so arcs that lay against the top
					// now lie against the bottom and their sweep signs flip.
					graphicsPath.AddArc(x + num, y + height - num, num, num, 0f, 180f);
					graphicsPath.AddLine(x + num, y + height - num / 2f, x + num, y + num / 2f);
					graphicsPath.AddArc(x, y, num, num, 0f, -90f);
					graphicsPath.StartFigure();
					graphicsPath.AddLine(x + num / 2f, y, x + width - 1.5f * num, y);
					graphicsPath.AddArc(x + width - 2f * num, y, num, num, 270f, 90f);
					graphicsPath.AddLine(x + width - num, y + num / 2f, x + width - num, y + height - num);
					graphicsPath.AddArc(x + 1.25f * num, y + height - num, num / 2f, num / 2f, 270f, -180f);
					graphicsPath.AddLine(x + 1.5f * num, y + height - num / 2f, x + 2f * num, y + height - num / 2f);
				}
				else if (part == 1)
				{
					graphicsPath.AddArc(x + num, y + height - num, num, num, 270f, 180f);
					graphicsPath.StartFigure();
					graphicsPath.AddLine(x + 1.5f * num, y + height, x + width - num / 2f, y + height);
					graphicsPath.AddArc(x + width - num, y + height - num, num, num, 90f, -180f);
					graphicsPath.AddLine(x + width - num / 2f, y + height - num, x + 1.5f * num, y + height - num);
				}
				else if (part == 2)
				{
					graphicsPath.AddArc(x + num, y + height - num, num, num, 0f, -90f);
					graphicsPath.AddArc(x + 1.25f * num, y + height - num, num / 2f, num / 2f, 270f, -180f);
					graphicsPath.CloseFigure();
				}
				else if (part == 3)
				{
					graphicsPath.AddArc(x + 0.25f * num, y + num / 2f, num / 2f, num / 2f, 270f, 180f);
					graphicsPath.StartFigure();
					graphicsPath.AddLine(x + num / 2f, y + num, x + num, y + num);
					graphicsPath.AddLine(x + num, y + num, x + num, y + num / 2f);
					graphicsPath.AddLine(x + num, y + num / 2f, x + num / 2f, y + num / 2f);
				}
				else
				{
					graphicsPath.AddArc(x + 0.25f * num, y + num / 2f, num / 2f, num / 2f, 270f, 180f);
					graphicsPath.StartFigure();
					graphicsPath.AddArc(x, y, num, num, 90f, 270f);
					graphicsPath.AddLine(x + num, y + num / 2f, x + num / 2f, y + num / 2f);
				}
				break;
			case 3:
				if (part == 0)
				{
					// These coordinates are case 1 mirrored across the vertical centre, measured
					// from x + width instead of x.
					graphicsPath.AddArc(x + width - 2f * num, y, num, num, 180f, 180f);
					graphicsPath.AddLine(x + width - num, y + num / 2f, x + width - num, y + height - num / 2f);
					graphicsPath.AddArc(x + width - num, y + height - num, num, num, 180f, -90f);
					graphicsPath.StartFigure();
					graphicsPath.AddLine(x + width - num / 2f, y + height, x + 1.5f * num, y + height);
					graphicsPath.AddArc(x + num, y + height - num, num, num, 90f, 90f);
					graphicsPath.AddLine(x + num, y + height - num / 2f, x + num, y + num);
					graphicsPath.AddArc(x + width - 1.75f * num, y + num / 2f, num / 2f, num / 2f, 90f, -180f);
					graphicsPath.AddLine(x + width - 1.5f * num, y + num / 2f, x + width - 2f * num, y + num / 2f);
				}
				else if (part == 1)
				{
					// Unlike cases 1 and 2, the lines come first and the end arc is added last as
					// a separate figure.
					graphicsPath.AddLine(x + width - 1.5f * num, y, x + num / 2f, y);
					graphicsPath.AddArc(x, y, num, num, 270f, -180f);
					graphicsPath.AddLine(x + num / 2f, y + num, x + width - 1.5f * num, y + num);
					graphicsPath.StartFigure();
					graphicsPath.AddArc(x + width - 2f * num, y, num, num, 90f, 180f);
				}
				else if (part == 2)
				{
					graphicsPath.AddArc(x + width - 2f * num, y, num, num, 180f, -90f);
					graphicsPath.AddArc(x + width - 1.75f * num, y + num / 2f, num / 2f, num / 2f, 90f, -180f);
					graphicsPath.CloseFigure();
				}
				else if (part == 3)
				{
					graphicsPath.AddArc(x + width - 0.75f * num, y + height - num, num / 2f, num / 2f, 90f, 180f);
					graphicsPath.StartFigure();
					graphicsPath.AddLine(x + width - num / 2f, y + height - num, x + width - num, y + height - num);
					graphicsPath.AddLine(x + width - num, y + height - num / 2f, x + width - num / 2f, y + height - num / 2f);
				}
				else
				{
					graphicsPath.AddArc(x + width - 0.75f * num, y + height - num, num / 2f, num / 2f, 90f, 180f);
					graphicsPath.AddArc(x + width - num, y + height - num, num, num, 270f, 270f);
					graphicsPath.StartFigure();
					graphicsPath.AddLine(x + width - num, y + height - num / 2f, x + width - num / 2f, y + height - num / 2f);
				}
				break;
			case 4:
				if (part == 0)
				{
					graphicsPath.AddArc(x + width - 2f * num, y + height - num, num, num, 180f, -180f);
					graphicsPath.AddLine(x + width - num, y + height - num / 2f, x + width - num, y + num / 2f);
					graphicsPath.AddArc(x + width - num, y, num, num, 180f, 90f);
					graphicsPath.StartFigure();
					graphicsPath.AddLine(x + width - num / 2f, y, x + 1.5f * num, y);
					graphicsPath.AddArc(x + num, y, num, num, 270f, -90f);
					graphicsPath.AddLine(x + num, y + num / 2f, x + num, y + height - num);
					// Unlike case 2, this part 0 also runs a line along y + height - num before
					// the small curl.
					graphicsPath.AddLine(x + num, y + height - num, x + width - 1.5f * num, y + height - num);
					graphicsPath.AddArc(x + width - 1.75f * num, y + height - num, num / 2f, num / 2f, 270f, 180f);
					graphicsPath.AddLine(x + width - 1.5f * num, y + height - num / 2f, x + width - 2f * num, y + height - num / 2f);
				}
				else if (part == 1)
				{
					graphicsPath.AddLine(x + width - 1.5f * num, y + height - num, x + num / 2f, y + height - num);
					graphicsPath.AddArc(x, y + height - num, num, num, 270f, -180f);
					graphicsPath.AddLine(x + num / 2f, y + height, x + width - 1.5f * num, y + height);
					graphicsPath.StartFigure();
					graphicsPath.AddArc(x + width - 2f * num, y + height - num, num, num, 90f, 180f);
				}
				else if (part == 2)
				{
					graphicsPath.AddArc(x + width - 2f * num, y + height - num, num, num, 270f, -90f);
					graphicsPath.AddArc(x + width - 1.75f * num, y + height - num, num / 2f, num / 2f, 90f, -180f);
					graphicsPath.CloseFigure();
				}
				else if (part == 3)
				{
					graphicsPath.AddArc(x + width - 0.75f * num, y + num / 2f, num / 2f, num / 2f, 270f, -180f);
					graphicsPath.StartFigure();
					graphicsPath.AddLine(x + width - num / 2f, y + num, x + width - num, y + num);
					graphicsPath.AddLine(x + width - num, y + num, x + width - num, y + num / 2f);
					graphicsPath.AddLine(x + width - num, y + num / 2f, x + width - num / 2f, y + num / 2f);
				}
				else
				{
					graphicsPath.AddArc(x + width - 0.75f * num, y + num / 2f, num / 2f, num / 2f, 270f, -180f);
					graphicsPath.AddArc(x + width - num, y, num, num, 90f, -270f);
					graphicsPath.AddLine(x + width - num, y + num / 2f, x + width - num / 2f, y + num / 2f);
					graphicsPath.StartFigure();
				}
				break;
		}
		// The path is empty when Corner matched none of the cases.
		return graphicsPath;
	}
}
