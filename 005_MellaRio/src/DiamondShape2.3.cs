/*
 * Draws a diamond whose corners sit at the midpoints of the bounds edges, offset by hce and hcf,
 * and lays its label out in a smaller central box. DrawContents derives that box from
 * DrawingState, adjusts it for outline and alignment, and hands it to
 * BoundsCalculator.DrawRotatedLabel.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

internal class DiamondShape2 : ShapeBase
{
	internal DiamondShape2(RenderContext context, float left, float top, ShapeStyle style) : base(context, left, top, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[4];
		array[0] = new PointF(bounds.Width / 2f + hce, hcf);
		array[1] = new PointF(bounds.Width + hce, bounds.Height / 2f + hcf);
		array[2] = new PointF(bounds.Width / 2f + hce, bounds.Height + hcf);
		array[3] = new PointF(hce, bounds.Height / 2f + hcf);
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	internal override void DrawContents()
	{
		RectangleF bounds = DrawingState.aqgh();
		// The text box is the middle 40% on each axis; for example, 100x50 bounds at (0,0) give a
		// box at (30,15) sized 40x20.
		RectangleF rectangleF = new RectangleF(bounds.X + bounds.Width * 0.3f, bounds.Y + bounds.Height * 0.3f, bounds.Width * 0.4f, bounds.Height * 0.4f);
		if (!DrawingState.aqfm().ajtv())
		{
			// When aqfm().ajtv() is false, this shrinks the box on every side by half of
			// aqfm().ajub().
			rectangleF.Inflate(-(DrawingState.aqfm().ajub() / 2f), -(DrawingState.aqfm().ajub() / 2f));
		}
		float padding = BoundsCalculator.GetFontPadding(DrawingState.aqfn());
		ShapeKind3 alignment = DrawingState.aqfp();
		// Font padding moves the left edge in for left alignments and trims the width for right
		// ones; any other alignment leaves the box unchanged.
		if (alignment == ShapeKind3.Left || alignment == ShapeKind3.LeftIndent)
		{
			rectangleF.X += padding;
		}
		else if (alignment == ShapeKind3.Right || alignment == ShapeKind3.RightIndent)
		{
			rectangleF.Width -= padding;
		}
		rectangleF.X += (float)DrawingState.aqex().adey();
		rectangleF.Y += (float)DrawingState.aqex().adfa();
		BoundsCalculator.DrawRotatedLabel(Canvas, DrawingState, rectangleF, DrawingState.aqfy(), DrawingState.aqft(), DrawingState.aqfn(), DrawingState.aqfo(), DrawingState.aqfp(), DrawingState.aqfq());
	}
}
