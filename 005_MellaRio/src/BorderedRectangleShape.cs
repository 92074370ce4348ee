/*
 * Draws a rectangle element and its title. DrawFrame fills the bounds with the brush built from
 * Sizer() and outlines them with the pen built from Spacer(), each only when that setting is not
 * empty. Render then derives a text rectangle from the same bounds and passes it to
 * DrawingHelper.DrawText.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core;

internal class BorderedRectangleShape : ShapeBase2
{
	internal BorderedRectangleShape(IGraphicsCanvas canvas, float left, float top, DiagramElement element)
		: base(canvas, left, top, element)
	{
	}

	private static void DrawFrame(IGraphicsCanvas graphics, DiagramElement shape)
	{
		if (!shape.Sizer().IsEmpty())
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddRectangle(shape.Bounds());
			Brush brush = DrawingHelper.CreateBrush(shape.Sizer(), graphicsPath);
			graphics.FillRectangleFSpan(brush, shape.Bounds(), -1f);
		}
		if (!shape.Spacer().IsEmpty())
		{
			// Both arrow settings are set to Value0 only while the pen is built and are restored
			// right after, so the outline pen is made without them and Spacer() gets its own
			// values back.
			NetworkProtocol startArrow = shape.Spacer().GetBeginArrow();
			NetworkProtocol endArrow = shape.Spacer().GetEndArrow();
			shape.Spacer().SetBeginArrow(NetworkProtocol.Value0);
			shape.Spacer().SetEndArrow(NetworkProtocol.Value0);
			Pen pen = DrawingHelper.CreatePen(shape.Spacer());
			graphics.DrawRectOutlineFloats(pen, shape.X(), shape.Y(), shape.Width(), shape.Height());
			shape.Spacer().SetBeginArrow(startArrow);
			shape.Spacer().SetEndArrow(endArrow);
		}
	}

	internal override void Render()
	{
		DrawFrame(canvas, element);
		RectangleF textRect = element.Bounds();
		if (!element.Spacer().IsEmpty())
		{
			textRect.Inflate(-(element.Spacer().GetWidth() / 2f), -(element.Spacer().GetWidth() / 2f));
		}
		float fontIndent = DrawingHelper.GetTextIndent(element.TextFont());
		if (element.PrimaryAlignment() != TextAlignment2.Value7 && element.PrimaryAlignment() != TextAlignment2.Value9)
		{
			if (element.PrimaryAlignment() == TextAlignment2.Value0 || element.PrimaryAlignment() == TextAlignment2.Value8)
			{
				textRect.Width -= fontIndent + 5f;
			}
		}
		else
		{
			textRect.X += fontIndent;
		}
		textRect.X += element.Background().GetOffsetX();
		textRect.Y += element.Background().GetOffsetY();
		// A box shorter than the font is grown to the font height around the same centre: height
		// 10 with font height 16 gives a shift of 3, so Y moves up 3 and the height becomes 16.
		if (textRect.Height < (float)element.TextFont().Height)
		{
			float shift = ((float)element.TextFont().Height - textRect.Height) / 2f;
			textRect = new RectangleF(textRect.X, textRect.Y - shift, textRect.Width, element.TextFont().Height);
		}
		DrawingHelper.DrawText(canvas, element, textRect, element.Title(), element.Mode(), element.TextFont(), element.TextColor(), element.PrimaryAlignment(), element.SecondaryAlignment());
	}
}
