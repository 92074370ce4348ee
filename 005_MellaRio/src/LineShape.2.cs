/*
 * Draws a single straight segment. A PlotLayout with no adjustments or guides holds one path of a
 * MoveTo and a LineTo and turns it into GraphicsPaths sized to the context frame. The origin is
 * Left/Top when the context uses offsets, otherwise the negated bounds position. The frame
 * rectangle is filled, each path is stroked unless the line is none, base content follows, and the
 * previous smoothing mode is restored.
 */
using System.Drawing;

internal partial class LineShape : ShapeBase
{
	internal LineShape(RenderContext context, float left, float top, ShapeStyle gra)
		: base(context, left, top, gra)
	{
	}

	internal override void Draw()
	{
		// The four path coordinates are exactly the bounds of the two LongRange arguments, pairing
		// the first range's values for the start point and the second range's for the end point.
		PlotLayout layout = new PlotLayout(new ItemArray[0], new AxisRecord[0], null, null, new SeriesRecord[1]
		{
			new SeriesRecord(new PointMarker[2]
			{
				PointMarker.MoveTo,
				PointMarker.LineTo
			}, new long[4]
			{
				-27273042329608L,
				-27273042329609L,
				-27273042329610L,
				-27273042329611L
			}, 0L, 0L, LineStyle4.Default, parentDefault: true, scoped: true)
		}, new LongRange(-27273042329608L, -27273042329609L), new LongRange(-27273042329610L, -27273042329611L));
		layout.Prepare(RenderMode.Default);
		float x = default(float);
		float y = default(float);
		if (Context.UseOffset)
		{
			x = Left;
			y = Top;
		}
		else
		{
			// Negating the bounds position moves the drawing back by it: bounds at (10, 20) give
			// an origin of (-10, -20).
			RectangleF bounds = Context.GetBounds();
			x = 0f - bounds.X;
			RectangleF bounds2 = Context.GetBounds();
			y = 0f - bounds2.Y;
		}
		// The size comes from the frame in both branches; only the origin depends on UseOffset.
		System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(x, y, Context.GetFrame().Width, Context.GetFrame().Height);
		System.Drawing.Drawing2D.SmoothingMode smoothingMode = Canvas.GetSmoothingMode();
		Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath.AddRectangle(rectangle);
		DashConverter.FillPath(Context.GetFill(), graphicsPath);
		System.Drawing.Pen pen = DashConverter.CreatePen(Context.GetLine());
		System.Drawing.Drawing2D.GraphicsPath[] array = layout.CreatePaths(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
		int count = array.Length;
		int index = 0;
		while (index < count)
		{
			if (!Context.GetLine().IsNone())
			{
				Canvas.DrawPath(pen, array[index]);
			}
			index = checked(index + 1);
		}
		base.DrawContent();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
