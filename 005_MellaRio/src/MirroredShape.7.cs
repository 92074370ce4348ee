/*
 * Draws a shape described by a ChartFrame whose tables are fixed except for one value taken from
 * the first adjust value in ShapeContext. The constructor can install a horizontal page mirror on
 * GraphicsCanvas before any drawing happens. Draw builds the frame, applies the standard color
 * scheme and turns the frame into GraphicsPaths sized to the shape bounds. It then fills and
 * strokes the second path and renders text, with anti-aliasing on while it works.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MirroredShape : ShapeBase
{
	internal MirroredShape(RenderContext context, float x, float y, ShapeInfo info)
		: base(context, x, y, info)
	{
		// When FlipMode is 4, the matrix maps x to pageWidth minus x and leaves y unchanged. With
		// a page width of 800, a point at x 100 lands at x 700. Because the transform is set in
		// the constructor, it is already in place when Draw runs.
		if (ShapeContext.FlipMode == 4)
		{
			Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, ShapeContext.GetPageSize().Width, 0f);
			GraphicsCanvas.SetTransform(matrix);
		}
	}

	internal override void Draw()
	{
		// If AdjustValues is null or empty, 8333 is used. Otherwise only the first item is read,
		// and Convert.ToInt64 throws if it is not numeric or overflows a long.
		long adjustValue = 0L;
		if (ShapeContext.AdjustValues == null || ShapeContext.AdjustValues.Items.Count <= 0)
		{
			adjustValue = 8333L;
		}
		else
		{
			adjustValue = Convert.ToInt64(ShapeContext.AdjustValues.Items[0]);
		}
		// The adjust value enters the frame as its only NamedValue, with an empty name. The two
		// LabelSets share the same twelve values and the same first four commands (MoveTo, ArcTo,
		// LineTo, ArcTo). They differ in fill mode and in their two trailing flags, and the first
		// has an extra default entry.
		ChartFrame frame = new ChartFrame(new NamedValue[1]
		{
				new NamedValue("", adjustValue)
		}, new ColorStop[12]
		{
				new ColorStop("", GuideOperator.MultiplyDivide, 50000, -27273042329603L, -27273042329604L, false),
				new ColorStop("", GuideOperator.Pin, 0, 27273042316901L, -27273042329612L, false),
				new ColorStop("", GuideOperator.MultiplyDivide, -27273042329604L, -27273042329613L, 100000, false),
				new ColorStop("", GuideOperator.AddSubtract, -27273042329611L, 0L, -27273042329614L, false),
				new ColorStop("", GuideOperator.Cos, -27273042329602L, 2700000, 0L, false),
				new ColorStop("", GuideOperator.Sin, -27273042329614L, 2700000, 0L, false),
				new ColorStop("", GuideOperator.AddSubtract, -27273042329608L, -27273042329616L, 0L, false),
				new ColorStop("", GuideOperator.AddSubtract, -27273042329614L, 0L, -27273042329617L, false),
				new ColorStop("", GuideOperator.AddSubtract, -27273042329611L, -27273042329617L, -27273042329614L, false),
				new ColorStop("", GuideOperator.MultiplyDivide, -27273042329601L, 1L, 4L, true),
				new ColorStop("", GuideOperator.MultiplyDivide, -27273042329601L, 3L, 4L, true),
				new ColorStop("", GuideOperator.MultiplyDivide, -27273042329601L, 1L, 2L, true)
		}, new DataSeriesList[3]
		{
				new DataSeriesList(-27273042329608L, -27273042329609L, -27273042329621L),
				new DataSeriesList(-27273042329608L, -27273042329611L, -27273042329622L),
				new DataSeriesList(-27273042329610L, -27273042329607L, -27273042329623L)
		}, new AdjustHandle[1]
		{
				new AdjustHandle(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329612L, -27273042329610L, -27273042329614L)
		}, new LabelSet[2]
		{new LabelSet(new Alignment[5]
		{
				Alignment.MoveTo,
				Alignment.ArcTo,
				Alignment.LineTo,
				Alignment.ArcTo,
				default(Alignment)
		}, new long[12]
		{
				-27273042329608L,
				-27273042329609L,
				-27273042329602L,
				-27273042329614L,
				-27273042329622L,
				-27273042329621L,
				-27273042329610L,
				-27273042329615L,
				-27273042329602L,
				-27273042329614L,
				0L,
				-27273042329621L
		}, 0L, 0L, FillMode.Normal, false, false),
			new LabelSet(new Alignment[4]
			{
				Alignment.MoveTo,
				Alignment.ArcTo,
				Alignment.LineTo,
				Alignment.ArcTo
			}, new long[12]
			{
				-27273042329608L,
				-27273042329609L,
				-27273042329602L,
				-27273042329614L,
				-27273042329622L,
				-27273042329621L,
				-27273042329610L,
				-27273042329615L,
				-27273042329602L,
				-27273042329614L,
				0L,
				-27273042329621L
			}, 0L, 0L, FillMode.None, true, true)
		}, new GridPoint(-27273042329608L, -27273042329619L), new GridPoint(-27273042329618L, -27273042329620L));
		frame.Apply(ColorScheme.Standard);
		float left = OffsetX;
		float top = OffsetY;
		float width = ShapeContext.GetBounds().Width;
		float height = ShapeContext.GetBounds().Height;
		RectangleF rect = new RectangleF(left, top, width, height);
		// The previous smoothing mode is saved here and restored after the text is drawn.
		SmoothingMode previousMode = GraphicsCanvas.GetSmoothingMode();
		GraphicsCanvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		Pen pen = BrushFactory2.CreatePen(ShapeContext.GetLine());
		// Paths are created in the rectangle formed by OffsetX, OffsetY and the context's bounds
		// width and height. An empty result ends the draw with nothing painted.
		GraphicsPath[] paths = frame.CreatePaths(rect.X, rect.Y, rect.Width, rect.Height);
		int pathCount = paths.Length;
		if (pathCount == 0)
		{
			return;
		}
		// Only the second path is painted, and the brush is built from that same path. The path is
		// filled first and then outlined, so the line lies over the fill. Each step is skipped
		// when the fill or line is set to none.
		Brush brush = BrushFactory2.CreateBrush(ShapeContext.GetFill(), paths[1]);
		if (!ShapeContext.GetFill().IsNoFill())
		{
			GraphicsCanvas.FillPath(brush, paths[1]);
		}
		if (!ShapeContext.GetLine().IsNoLine())
		{
			GraphicsCanvas.DrawPath(pen, paths[1]);
		}
		// Text is drawn over the painted path, and then the saved smoothing mode is put back.
		base.RenderText();
		GraphicsCanvas.SetSmoothingMode(previousMode);
	}
}
