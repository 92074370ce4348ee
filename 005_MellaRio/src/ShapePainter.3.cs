/*
 * Draws a shape by describing its geometry as data and letting ChartLayout turn it into paths. Two
 * adjust values feed guide rules, bounds rules and one path table; these go into a ChartLayout,
 * which yields GraphicsPaths for the target rectangle. Those paths are stroked with anti-aliasing,
 * then the base step runs and the caller's smoothing mode is put back.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapePainter : ShapeBase
{
	internal ShapePainter(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		long firstAdjust;
		long secondAdjust;
		// With no source list, or an empty one, both adjust values default to 50000; otherwise the
		// first two entries of mdr are used.
		if (DrawingState.aqep == null || DrawingState.aqep.mdr.Count <= 0)
		{
			firstAdjust = 50000L;
			secondAdjust = 50000L;
		}
		else
		{
			firstAdjust = Convert.ToInt64(DrawingState.aqep.mdr[0]);
			secondAdjust = Convert.ToInt64(DrawingState.aqep.mdr[1]);
		}

		NamedValue[] adjustValues = new NamedValue[2]
		{
			new NamedValue(__n3fe81a788d2d41c2bb646f4a(string.Empty), firstAdjust),
			new NamedValue(__n3fe81a788d2d41c2bb646f4a(string.Empty), secondAdjust)
		};
		// Ten rules: the two MultiplyDivide entries pass 100000 as their last number and the eight
		// AddDivide entries pass 2.
		RangeRule[] guides = new RangeRule[10]
		{
			new RangeRule(__n3fe81a788d2d41c2bb646f4a(string.Empty), CodeKind2.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
			new RangeRule(__n3fe81a788d2d41c2bb646f4a(string.Empty), CodeKind2.AddDivide, -27273042329608L, -27273042329612L, 2L, false),
			new RangeRule(__n3fe81a788d2d41c2bb646f4a(string.Empty), CodeKind2.AddDivide, -27273042329610L, -27273042329612L, 2L, false),
			new RangeRule(__n3fe81a788d2d41c2bb646f4a(string.Empty), CodeKind2.AddDivide, -27273042329612L, -27273042329614L, 2L, false),
			new RangeRule(__n3fe81a788d2d41c2bb646f4a(string.Empty), CodeKind2.AddDivide, -27273042329614L, -27273042329610L, 2L, false),
			new RangeRule(__n3fe81a788d2d41c2bb646f4a(string.Empty), CodeKind2.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
			new RangeRule(__n3fe81a788d2d41c2bb646f4a(string.Empty), CodeKind2.AddDivide, -27273042329609L, -27273042329617L, 2L, false),
			new RangeRule(__n3fe81a788d2d41c2bb646f4a(string.Empty), CodeKind2.AddDivide, -27273042329609L, -27273042329618L, 2L, false),
			new RangeRule(__n3fe81a788d2d41c2bb646f4a(string.Empty), CodeKind2.AddDivide, -27273042329618L, -27273042329617L, 2L, false),
			new RangeRule(__n3fe81a788d2d41c2bb646f4a(string.Empty), CodeKind2.AddDivide, -27273042329611L, -27273042329617L, 2L, false)
		};
		// Each rule fills one axis set and leaves the other axis at long.MaxValue: the first sets
		// the first three values, the second the next three.
		BoundsRule[] boundsRules = new BoundsRule[2]
		{
			new BoundsRule(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329618L),
			new BoundsRule(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329617L)
		};
		TagKind[] commands = new TagKind[4]
		{
			TagKind.MoveTo,
			TagKind.CubicBezierTo,
			TagKind.CubicBezierTo,
			TagKind.CubicBezierTo
		};
		// One path: a MoveTo and three cubic Bezier segments, taking 2 + 3 × 6 = 20 values in the
		// long array.
		DataTable[] pathData = new DataTable[1]
		{
			new DataTable(commands, new long[20]
			{
				-27273042329608L, -27273042329609L, -27273042329613L, -27273042329609L, -27273042329612L, -27273042329619L, -27273042329612L, -27273042329618L, -27273042329612L, -27273042329620L,
				-27273042329615L, -27273042329617L, -27273042329614L, -27273042329617L, -27273042329616L, -27273042329617L, -27273042329610L, -27273042329621L, -27273042329610L, -27273042329611L
			}, 0L, 0L, AxisType2.Normal, true, true)
		};
		// No arc segments are passed; the two AdjustPoint arguments reuse values that also appear
		// in the guides and the path data.
		ChartLayout layout = new ChartLayout(adjustValues, guides, (ArcSegment[])null, boundsRules, pathData, new AdjustPoint(-27273042329608L, -27273042329609L), new AdjustPoint(-27273042329610L, -27273042329611L));
		layout.azxt(RenderMode2.Default);
		float left = hce;
		float top = hcf;
		float width = DrawingState.aqfk().Width;
		float height = DrawingState.aqfk().Height;
		// Takes its origin from hce and hcf and its size from DrawingState.aqfk().
		RectangleF rectangleF = new RectangleF(left, top, width, height);
		// The current smoothing mode is saved so that it can be set back once anti-aliased drawing
		// is done.
		SmoothingMode smoothingMode = Canvas.__n4ec9599fc203d176a301536c();
		Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rectangleF);
		BoundsCalculator.CreatePathBrush(DrawingState.aqfl(), graphicsPath);
		Pen pen = BoundsCalculator.CreatePen(DrawingState.aqfm());
		// The layout maps its shape onto the rectangle's position and size.
		GraphicsPath[] paths = layout.azxt(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
		// With no paths there is nothing to stroke, and the method ends here.
		if (paths.Length == 0)
		{
			return;
		}
		for (int i = 0; i < paths.Length; i++)
		{
			// Stroking is skipped while DrawingState.aqfm().ajtv() returns true; the call is made
			// again for each path.
			if (!DrawingState.aqfm().ajtv())
			{
				Canvas.__n5feceb66ffc86f38d952786c(pen, paths[i]);
			}
		}
		base.__n6b86b273ff34fce19d6b804e();
		Canvas.__n5feceb66ffc86f38d952786c(smoothingMode);
	}
}
