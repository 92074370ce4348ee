/*
 * Draws a shape whose outline comes from a formula-driven model rather than a CreatePath override.
 * DrawShape feeds the first adjustment into a WorkbookModel along with formula tokens, arc
 * anchors, one arc definition and two paths. It asks the model for GraphicsPaths sized to the draw
 * bounds, fills and strokes one of them, then runs the base text layout. Variant 4 is drawn
 * flipped left to right by a transform that the constructor sets up.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MirroredShape : ShapeElement
{
	internal MirroredShape(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style)
	{
		// The base constructor has already run, and its element and graphics are used here. The
		// matrix maps x to width minus x, which mirrors everything later drawn on this graphics
		// across the shape's width. The transform is not undone in this class.
		if (this.element.Variant == 4)
		{
			Matrix mx = new Matrix(-1f, 0f, 0f, 1f, this.element.GetBounds().Width, 0f);
			this.graphics.MultiplyTransform(mx);
		}
	}

	internal override void DrawShape()
	{
		// When there are no adjustments, or the list is empty, the model gets 8333 as its single
		// named input. Otherwise, adjustment 0 is converted to a whole number.
		long adjustment = 0L;
		if (this.element.Adjustments == null)
		{
			adjustment = 8333L;
		}
		else if (this.element.Adjustments.Values.Count <= 0)
		{
			adjustment = 8333L;
		}
		else
		{
			adjustment = Convert.ToInt64(this.element.Adjustments.Values[0]);
		}
		SegmentKind2[] fillSegments = new SegmentKind2[5];
		fillSegments[0] = SegmentKind2.MoveTo;
		fillSegments[1] = SegmentKind2.ArcTo;
		fillSegments[2] = SegmentKind2.LineTo;
		fillSegments[3] = SegmentKind2.ArcTo;
		SegmentKind2[] strokeSegments = new SegmentKind2[4];
		strokeSegments[0] = SegmentKind2.MoveTo;
		strokeSegments[1] = SegmentKind2.ArcTo;
		strokeSegments[2] = SegmentKind2.LineTo;
		strokeSegments[3] = SegmentKind2.ArcTo;
		// Both ShapePath entries use MoveTo, ArcTo, LineTo, ArcTo and the same twelve values. They
		// differ only in fill mode (Normal versus None) and in the two trailing flags.
		WorkbookModel model = new WorkbookModel(new NamedValue[]
		{
			new NamedValue("", adjustment)
		}, new FormulaToken3[]
		{
			new FormulaToken3("", PathCommandKind.MultiplyDivide, 50000L, -27273042329603L, -27273042329604L, false),
			new FormulaToken3("", PathCommandKind.Pin, 0L, 27273042316901L, -27273042329612L, false),
			new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
			new FormulaToken3("", PathCommandKind.AddSubtract, -27273042329611L, 0L, -27273042329614L, false),
			new FormulaToken3("", PathCommandKind.Cosine, -27273042329602L, 2700000L, 0L, false),
			new FormulaToken3("", PathCommandKind.Sine, -27273042329614L, 2700000L, 0L, false),
			new FormulaToken3("", PathCommandKind.AddSubtract, -27273042329610L, 0L, -27273042329616L, false),
			new FormulaToken3("", PathCommandKind.AddSubtract, -27273042329614L, 0L, -27273042329617L, false),
			new FormulaToken3("", PathCommandKind.AddSubtract, -27273042329611L, -27273042329617L, -27273042329614L, false),
			new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
		}, new ArcAnchor[]
		{
			new ArcAnchor(-27273042329610L, -27273042329609L, -27273042329621L),
			new ArcAnchor(-27273042329608L, -27273042329607L, -27273042329622L),
			new ArcAnchor(-27273042329610L, -27273042329611L, -27273042329623L)
		}, new ArcDefinition[]
		{
			new ArcDefinition(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316901L, 0L, -27273042329612L, -27273042329608L, -27273042329614L)
		}, new ShapePath[]
		{
			new ShapePath(fillSegments, new long[]
			{
				-27273042329610L,
				-27273042329611L,
				-27273042329602L,
				-27273042329614L,
				-27273042329621L,
				-27273042329621L,
				-27273042329608L,
				-27273042329614L,
				-27273042329602L,
				-27273042329614L,
				-27273042329622L,
				-27273042329621L
			}, 0L, 0L, FillMode2.Normal, false, false),
			new ShapePath(strokeSegments, new long[]
			{
				-27273042329610L,
				-27273042329611L,
				-27273042329602L,
				-27273042329614L,
				-27273042329621L,
				-27273042329621L,
				-27273042329608L,
				-27273042329614L,
				-27273042329602L,
				-27273042329614L,
				-27273042329622L,
				-27273042329621L
			}, 0L, 0L, FillMode2.None, true, true)
		}, new FieldPair(-27273042329618L, -27273042329619L), new FieldPair(-27273042329610L, -27273042329620L));
		// The render kind is set before BuildPaths is called.
		model.Kind(RenderMode2.Default);
		float left = originX;
		float top = originY;
		// The model is laid out at the inherited origin using the size of the draw bounds. This is
		// not GetBounds, which the constructor used for the flip.
		RectangleF rectangleF = new RectangleF(left, top, this.element.GetDrawBounds().Width, this.element.GetDrawBounds().Height);
		// Anti-aliasing is switched on for the curved outline. The previous mode is put back at
		// the end so that later drawing on this graphics keeps it.
		SmoothingMode smoothingMode = this.graphics.GetSmoothingMode();
		this.graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
		Pen pen = ShapeGeometry2.CreatePen(this.element.GetLine());
		// An empty result ends drawing here, with no fill, stroke or text.
		GraphicsPath[] paths = model.BuildPaths(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
		if (paths.Length == 0)
		{
			return;
		}
		// The fill and the outline both use paths[1]. Each is skipped when its style reports none,
		// but the brush is created either way.
		Brush brush = ShapeGeometry2.CreatePathBrush(this.element.GetFill(), paths[1]);
		if (!this.element.GetFill().IsNone())
		{
			this.graphics.FillPath(brush, paths[1]);
		}
		if (!this.element.GetLine().IsNone())
		{
			this.graphics.DrawPath(pen, paths[1]);
		}
		// Text layout runs after the fill and stroke, while anti-aliasing is still active.
		base.LayoutContent();
		this.graphics.SetSmoothingMode(smoothingMode);
	}
}
