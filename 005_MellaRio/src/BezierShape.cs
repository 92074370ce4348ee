/*
 * Draws a shape made of one move and two cubic Bézier segments inside a rectangle that starts at
 * Left/Top and takes its size from the context frame. It reads one adjustment value from the
 * context and builds guide, handle and path tables from fixed constants. These go to a PlotLayout,
 * which after Prepare produces GraphicsPaths scaled to the rectangle. The rectangle is filled
 * first, then each path is stroked unless the line style is none, then base content is drawn, with
 * antialiasing switched on only for that span.
 */
using System;
using System.Drawing;

internal class BezierShape : ShapeBase
{
	internal BezierShape(RenderContext context, float left, float top, ShapeStyle gra)
		: base(context, left, top, gra)
	{
	}

	internal override void Draw()
	{
		// Only the first context adjustment value is used; a null AdjustValues and an empty list
		// both fall back to 50000.
		long adjustValue = 0L;
		if (Context.AdjustValues != null)
		{
			if (Context.AdjustValues.Values.Count > 0)
			{
				adjustValue = Convert.ToInt64(Context.AdjustValues.Values[0]);
			}
			else
			{
				adjustValue = 50000L;
			}
		}
		else
		{
			adjustValue = 50000L;
		}
		ItemArray[] adjustList = new ItemArray[1]
		{
			new ItemArray("", adjustValue)
		};
		// Five guide entries go to the layout; only the last is built with findRef set.
		AxisRecord[] guideList = new AxisRecord[5]
		{
			new AxisRecord("", AxisKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, findRef: false),
			new AxisRecord("", AxisKind.AddDivide, -27273042329608L, -27273042329612L, 2L, findRef: false),
			new AxisRecord("", AxisKind.AddDivide, -27273042329610L, -27273042329612L, 2L, findRef: false),
			new AxisRecord("", AxisKind.MultiplyDivide, -27273042329603L, 3L, 4L, findRef: false),
			new AxisRecord("", AxisKind.MultiplyDivide, -27273042329603L, 1L, 4L, findRef: true)
		};
		ThrottleOptions[] handleList = new ThrottleOptions[1]
		{
			new ThrottleOptions(fStrict: false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329607L)
		};
		// The three commands consume all 14 coordinates: MoveTo takes one point (2 values) and
		// each CubicBezierTo takes two control points and an end point (6 values), so 2 + 6 + 6 =
		// 14.
		SeriesRecord[] pathList = new SeriesRecord[1]
		{
			new SeriesRecord(new PointMarker[3]
			{
				PointMarker.MoveTo,
				PointMarker.CubicBezierTo,
				PointMarker.CubicBezierTo
			}, new long[14]
			{
				-27273042329608L,
				-27273042329609L,
				-27273042329613L,
				-27273042329609L,
				-27273042329612L,
				-27273042329616L,
				-27273042329612L,
				-27273042329607L,
				-27273042329612L,
				-27273042329615L,
				-27273042329614L,
				-27273042329611L,
				-27273042329610L,
				-27273042329611L
			}, 0L, 0L, LineStyle4.Default, parentDefault: true, scoped: true)
		};
		PlotLayout layout = new PlotLayout(adjustList, guideList, null, handleList, pathList, new LongRange(-27273042329608L, -27273042329609L), new LongRange(-27273042329610L, -27273042329611L));
		layout.Prepare(RenderMode.Default);
		System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(Left, Top, Context.GetFrame().Width, Context.GetFrame().Height);
		// The current smoothing mode is saved here and restored after base content is drawn.
		System.Drawing.Drawing2D.SmoothingMode smoothingMode = Canvas.GetSmoothingMode();
		Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		// The fill covers the whole frame rectangle, not the area bounded by the curves.
		graphicsPath.AddRectangle(rectangle);
		DashConverter.FillPath(Context.GetFill(), graphicsPath);
		System.Drawing.Pen pen = DashConverter.CreatePen(Context.GetLine());
		// Paths are generated in the rectangle's coordinates, so they land at Left/Top and stretch
		// to the frame size.
		System.Drawing.Drawing2D.GraphicsPath[] paths = layout.CreatePaths(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
		int count = paths.Length;
		for (int i = 0; i < count; i = checked(i + 1))
		{
			// When the line style is none, nothing is stroked but the fill still shows.
			if (!Context.GetLine().IsNone())
			{
				Canvas.DrawPath(pen, paths[i]);
			}
		}
		base.DrawContent();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
