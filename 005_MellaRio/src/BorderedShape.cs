/*
 * Paints a box from a ShapeStyle and then draws its label inside it. DrawContent first calls
 * DrawFrame to fill and outline the box, then shrinks the aqfk() rectangle by the outline, the
 * font padding and the aqex() offsets before passing it to BoundsCalculator.DrawRotatedLabel.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class BorderedShape : ShapeBase
{
	internal BorderedShape(RenderContext context, float left, float top, ShapeStyle style) : base(context, left, top, style)
	{

	}

	/// <summary>
	/// Draw the shape.
	/// </summary>
	private static void DrawFrame(RenderContext context, ShapeStyle style)
	{
		if (!style.aqfl().adfj())
		{
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(style.aqfk());
			Brush brush = BoundsCalculator.CreatePathBrush(style.aqfl(), path);
			context.__n6b86b273ff34fce19d6b804e(brush, style.aqfk());
		}
		if (style.aqfm().ajtv())
		{
			return;
		}
		// The two cap values are saved and reset to default before CreatePen, then put back
		// afterwards, so the pen is built without caps while the style keeps its own values for
		// later users.
		CapType startCap = style.aqfm().ajuc();
		CapType endCap = style.aqfm().ajuf();
		style.aqfm().ajtu(default(CapType));
		style.aqfm().ajtw(default(CapType));
		Pen pen = BoundsCalculator.CreatePen(style.aqfm());
		if (style.aqfm().ajub() > 1)
		{
			context.__nd4735e3a265e16eee03f5971(pen, style.aqfh(), style.aqfi(), style.aqfd(), style.aqff());
		}
		else
		{
			context.__nd4735e3a265e16eee03f5971(pen, style.aqgh().X, style.aqgh().Y, style.aqfd(), style.aqff());
		}
		style.aqfm().ajtu(startCap);
		style.aqfm().ajtw(endCap);
	}

	/// <summary>
	/// Customize shape drawing.
	/// </summary>
	internal override void DrawContent()
	{
		RectangleF dr;
		float dw = 0f;
		
		DrawFrame(Canvas, DrawingState);
		if (DrawingState.aqfe() == 1)
		{
			Canvas.__n4e07408562bedb8b60ce05c1();
		}
		dr = DrawingState.aqfk();
		if (!DrawingState.aqfm().ajtv())
		{
			// Shrinks by half of ajub() on every side, so an ajub() of 4 moves each edge in by 2
			// and cuts width and height by 4 each.
			dr.Inflate(-(DrawingState.aqfm().ajub() / 2f), -(DrawingState.aqfm().ajub() / 2f));
		}
		dw = BoundsCalculator.GetFontPadding(DrawingState.aqfn());

		if (DrawingState.aqfp() == ShapeKind3.rtlAtThisTextLine || DrawingState.aqfp() == ShapeKind3.rtlAtNextTextLine)
		{
			dr.X += dw;
		}
		else if (DrawingState.aqfp() == default(ShapeKind3) || DrawingState.aqfp() == ShapeKind3.ltrAtThisTextLine)
		{
			dr.Width -= dw;
		}

		// Only adez() and adfb() are taken off the size here, so the X and Y shifts move the box
		// without shrinking it.
		dr.X += (float)DrawingState.aqex().adey();
		dr.Y += (float)DrawingState.aqex().adfa();
		dr.Width -= (float)DrawingState.aqex().adez();
		dr.Height -= (float)DrawingState.aqex().adfb();

		// A box shorter than aqfn().Height grows to that height, centered on the old one: a height
		// of 10 against 16 gives dh 3, so Y moves up 3 and the height becomes 16.
		if (dr.Height < DrawingState.aqfn().Height)
		{
			float dh = (DrawingState.aqfn().Height - dr.Height)/2;
			dr = new RectangleF(dr.X, dr.Y - dh, dr.Width,DrawingState.aqfn().Height);
		}
		BoundsCalculator.DrawRotatedLabel(
			Canvas,
			DrawingState,
			dr,
			DrawingState.aqfy(),
			DrawingState.aqft(),
			DrawingState.aqfn(),
			DrawingState.aqfo(),
			DrawingState.aqfp(),
			DrawingState.aqfq());
	}

  }
