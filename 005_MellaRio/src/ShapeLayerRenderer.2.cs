/*
 * Draws a layered shape by asking a ChartLayout in Layered mode for one path per layer over the
 * shape's rectangle. Each path is filled and outlined in turn, and then the contents are drawn.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

internal class ShapeLayerRenderer : ShapeBase
{
	internal ShapeLayerRenderer(RenderContext context, float left, float top, ShapeStyle style) : base(context, left, top, style)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		ChartLayout layout = new ChartLayout();
		layout.azxt(RenderMode2.Layered);
		RectangleF size = DrawingState.aqfk();
		RectangleF rectangleF = new RectangleF(hce, hcf, size.Width, size.Height);
		// The current smoothing mode is kept so it can be restored after the anti-aliased drawing.
		SmoothingMode smoothingMode = Canvas.__n4ec9599fc203d176a301536c();
		Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		Pen pen = BoundsCalculator.CreatePen(DrawingState.aqfm());
		GraphicsPath[] array = layout.azxt(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
		int num2 = array.Length;
		// When there are no paths, nothing is drawn at all, including the contents.
		if (num2 == 0)
		{
			return;
		}
		for (int num = 0; num < num2; num++)
		{
			if (!DrawingState.aqfl().adfj())
			{
				// Each layer gets a brush built from its own path.
				Brush brush = BoundsCalculator.CreatePathBrush(DrawingState.aqfl(), array[num]);
				Canvas.__n5feceb66ffc86f38d952786c(brush, array[num]);
			}
			if (!DrawingState.aqfm().ajtv())
			{
				Canvas.__n5feceb66ffc86f38d952786c(pen, array[num]);
			}
		}
		base.DrawContents();
		Canvas.__n5feceb66ffc86f38d952786c(smoothingMode);
	}
}
