/*
 * Draws a filled and outlined horizontal bar centered in the shape, with a mark above and below
 * it, all sized from the shorter of aqfd() and aqff(). The canvas smoothing mode is saved first
 * and restored last, after the base drawing call, so that call also runs with antialiasing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Draws a horizontal bar with a mark above and below it.
/// </summary>
internal class ShadowedBox : ShapeBase
{
	internal ShadowedBox(RenderContext context, float left, float top, ShapeStyle style) : base(context, left, top, style)
	{
	}

	/// <summary>
	/// Customize shape drawing.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c()
	{
		// Turn on antialiasing. 
		System.Drawing.Drawing2D.SmoothingMode smooth = Canvas.__n4ec9599fc203d176a301536c();
		Canvas.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

		float blockHeight = 0;
		float ringWidth = 0;
		float blockWidth = 0;
		float ratio = 1f;
		if (DrawingState.aqep != null)
		{
			// The adjustment values are used only when there are at least three. With one or two,
			// all three sizes fall back to 23520, 2930 and 11760 per 100000. A shorter side of 100
			// gives blockHeight 23.52, ringWidth 2.93 and blockWidth 11.76.
			if (DrawingState.aqep.mdr.Count > 2)
			{
				blockHeight = System.Math.Min(DrawingState.aqfd(), DrawingState.aqff()) * System.Convert.ToSingle(DrawingState.aqep.mdr[0]) / 100000;
				ringWidth = System.Math.Min(DrawingState.aqfd(), DrawingState.aqff()) * System.Convert.ToSingle(DrawingState.aqep.mdr[1]) / 100000 * ratio;
				blockWidth = System.Math.Min(DrawingState.aqfd(), DrawingState.aqff()) * System.Convert.ToSingle(DrawingState.aqep.mdr[2]) / 100000;
			}
			else
			{
				blockHeight = System.Math.Min(DrawingState.aqfd(), DrawingState.aqff()) * 23520 / 100000;
				ringWidth = System.Math.Min(DrawingState.aqfd(), DrawingState.aqff()) * 2930 / 100000;
				blockWidth = System.Math.Min(DrawingState.aqfd(), DrawingState.aqff()) * 11760 / 100000;
			}
		}
		else
		{
			blockHeight = System.Math.Min(DrawingState.aqfd(), DrawingState.aqff()) * 23520 / 100000;
			ringWidth = System.Math.Min(DrawingState.aqfd(), DrawingState.aqff()) * 2930 / 100000;
			blockWidth = System.Math.Min(DrawingState.aqfd(), DrawingState.aqff()) * 11760 / 100000;
		}

		float spaceSize = blockWidth * 2;
		float x4 = blockHeight;
		float x5 = ringWidth;
		float x6 = blockWidth;

		// The bar starts 13.5% in from the left and spans 73% of the width, which leaves equal
		// 13.5% margins, and it is centered vertically with height x4.
		RectangleF rectangle = new RectangleF(hce + DrawingState.aqfk().Width * 0.135f, hcf + (DrawingState.aqfk().Height - x4) / 2, 0.73f * DrawingState.aqfk().Width, x4);

		GraphicsPath myPath = new GraphicsPath();
		myPath.AddRectangle(rectangle);

		Brush brush = BoundsCalculator.CreatePathBrush(DrawingState.aqfl(), myPath);

		Pen pen1 = BoundsCalculator.CreatePen(DrawingState.aqfm());

		Canvas.__n6b86b273ff34fce19d6b804e(brush, rectangle);
		Canvas.__nd4735e3a265e16eee03f5971(pen1, hce + DrawingState.aqfk().Width * 0.135f, hcf + (DrawingState.aqfk().Height - x4) / 2, 0.73f * DrawingState.aqfk().Width, x4);

		// Each mark box is spaceSize square and starts x6 left of center, so it is centered
		// horizontally. Its top is half the height left after stacking mark, gap x5, bar, gap x5
		// and mark. If the height and the shorter side are both 100, the stack is 76.42, so the
		// top mark runs from 11.79 to 35.31, which is 2.93 above the bar at 38.24.
		Canvas.__n5feceb66ffc86f38d952786c(brush, hce + DrawingState.aqfk().Width / 2 - x6, hcf + (DrawingState.aqfk().Height - (x4 + spaceSize * 2 + x5 * 2)) / 2, spaceSize, spaceSize);
		Canvas.__n5feceb66ffc86f38d952786c(pen1, hce + DrawingState.aqfk().Width / 2 - x6, hcf + (DrawingState.aqfk().Height - (x4 + spaceSize * 2 + x5 * 2)) / 2, spaceSize, spaceSize);

		// The bottom mark mirrors the top one and ends the same distance above the bottom edge.
		Canvas.__n5feceb66ffc86f38d952786c(brush, hce + DrawingState.aqfk().Width / 2 - x6, hcf + DrawingState.aqfk().Height - spaceSize - (DrawingState.aqfk().Height - (x4 + spaceSize * 2 + x5 * 2)) / 2, spaceSize, spaceSize);
		Canvas.__n5feceb66ffc86f38d952786c(pen1, hce + DrawingState.aqfk().Width / 2 - x6, hcf + DrawingState.aqfk().Height - spaceSize - (DrawingState.aqfk().Height - (x4 + spaceSize * 2 + x5 * 2)) / 2, spaceSize, spaceSize);

		base.__n6b86b273ff34fce19d6b804e();
		Canvas.__n5feceb66ffc86f38d952786c(smooth);
	}
}
