/*
 * Paints a shape as a filled, bordered rectangle and then draws its text. abhi first calls
 * DrawFrame, then works out a text rectangle from the bounds, border width, alignment kind,
 * offsets and font height, and passes it to DrawingStyles.DrawTextInRect.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

class ShapeRenderer5 : ShapeRenderer3 {
	internal ShapeRenderer5(RenderContext2 context, float left, float top, ShapeStyle style):base(context, left, top, style) {
	}
	static void DrawFrame(RenderContext2 context, ShapeStyle style) {
		if(!style.auts().xzt()) {
			GraphicsPath fillPath = new GraphicsPath();
			fillPath.AddRectangle(style.autr());
			Brush fillBrush = DrawingStyles.CreatePathBrush(style.auts(), fillPath);
			context.__n6b86b273ff34fce19d6b804e(fillBrush, style.autr());
		}
		if(!style.autt().ayfa()) {
			BorderState savedFirst = style.autt().ayfi();
			BorderState savedSecond = style.autt().ayfk();
			// Both states are cleared before CreatePen so the pen leaves them out, then restored
			// so the shared style ends up unchanged.
			style.autt().ayfd(BorderState.None);
			style.autt().ayfb(BorderState.None);
			Pen borderPen = DrawingStyles.CreatePen(style.autt());
			context.__nd4735e3a265e16eee03f5971(borderPen, style.autk(), style.autm(),
				style.auth(), style.autj());
			style.autt().ayfd(savedFirst);
			style.autt().ayfb(savedSecond);
		}
	}
	internal override void abhi()
	{
		DrawFrame(Canvas, Shape);
		RectangleF textBounds = Shape.autr();
		if(!Shape.autt().ayfa()) {
			// Half the border width is trimmed from each side; a width of 2 removes 1 unit per
			// side.
			textBounds.Inflate(-(Shape.autt().ayfh() / 2f), -(Shape.autt().ayfh() / 2f));
		}
		float spacing = DrawingStyles.GetFontSpacing(Shape.autu());
		switch(Shape.autw()) {
			case ShapeKind2.HorizontalLeft :
			case ShapeKind2.BottomLeft :
				textBounds.X += spacing;
				break;
			case ShapeKind2.HorizontalRight :
			case ShapeKind2.BottomRight :
				textBounds.Width -= spacing + 5;
				break;
		}
		textBounds.X += (float)Shape.aute().aenp();
		textBounds.Y += (float)Shape.aute().aenr();
		// A box shorter than the font grows to the font height about its centre: height 10 with
		// font 16 gives a shift of 3.
		if(textBounds.Height < Shape.autu().Height) {
			float shift = (Shape.autu().Height - textBounds.Height) / 2;
			textBounds = new RectangleF(textBounds.X, textBounds.Y - shift, textBounds.Width, (float)Shape.autu().
				Height);
		}
		DrawingStyles.DrawTextInRect(Canvas, Shape, textBounds, Shape.auti(), Shape.autz(), Shape.autu(), Shape.autv(),
			Shape.autw(), Shape.autx());
	}
}
