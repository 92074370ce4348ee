/*
 * Draws a filled rectangle with a three-segment line that may reach outside it, then a second,
 * adjusted rectangle that goes to DrawingHelper2.otf. The constructor hands the canvas a matrix
 * chosen by arkt before anything is drawn. The draw method scales four points from the model's
 * stored list or from defaults. It shifts the rectangle and line together by any negative extent,
 * fills the rectangle, strokes the line and calls DrawFrame. DrawFrame repeats that point
 * arithmetic, then insets and shifts the rectangle.
 */
using System;
using System.Drawing;

internal class OrientedShape : ShapeBase
{
	/// <summary>
	/// Matrix arguments run m11, m12, m21, m22, dx, dy, so x' = m11*x + m21*y + dx. Any arkt value
	/// other than the three tested passes no matrix.
	/// </summary>
	internal OrientedShape(RenderContext context, float width, float height, ShapeStyle2 style)
		: base(context, width, height, style)
	{
		if (ShapeModel.arkt == ShapeFlipType.eHorizontal)
		{
			// eHorizontal negates both axes and shifts by the armz width and height. With a 100 by
			// 50 size, (10, 5) maps to (90, 45).
			System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, ShapeModel.armz().Width, ShapeModel.armz().Height);
			Canvas.__n6b86b273ff34fce19d6b804e(matrix);
		}
		else if (ShapeModel.arkt == ShapeFlipType.eVertical)
		{
			// eVertical keeps x and maps y to height minus y.
			System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, ShapeModel.armz().Height);
			Canvas.__n6b86b273ff34fce19d6b804e(matrix);
		}
		else if (ShapeModel.arkt == ShapeFlipType.eHV)
		{
			// eHV keeps y and maps x to width minus x.
			System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, ShapeModel.armz().Width, 0f);
			Canvas.__n6b86b273ff34fce19d6b804e(matrix);
		}
	}

	/// <summary>
	/// DrawFrame repeats this point and offset arithmetic so both rectangles land in the same
	/// place, and a change to one copy needs the same change in the other.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c()
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		float outerPositionX = ShapeModel.arlx();
		float outerPositionY = ShapeModel.arly();
		float outerWidth = ShapeModel.arlu();
		float outerHeight = ShapeModel.arlv();
		float x1;
		float y1;
		float x2;
		float y2;
		float x3;
		float y3;
		float x4;
		float y4;
		// Stored values come in y,x pairs, so even indexes scale by height and odd indexes by
		// width. A value of 100000 is the full extent; for example, 50000 with a width of 200
		// gives x = 100. A list of fewer than eight entries takes the defaults.
		if (ShapeModel.arlg != null && ShapeModel.arlg.mld.Count > 7)
		{
			x1 = Convert.ToSingle(ShapeModel.arlg.mld[1]) / 100000f * ShapeModel.arlu();
			y1 = Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f * ShapeModel.arlv();
			x2 = Convert.ToSingle(ShapeModel.arlg.mld[3]) / 100000f * ShapeModel.arlu();
			y2 = Convert.ToSingle(ShapeModel.arlg.mld[2]) / 100000f * ShapeModel.arlv();
			x3 = Convert.ToSingle(ShapeModel.arlg.mld[5]) / 100000f * ShapeModel.arlu();
			y3 = Convert.ToSingle(ShapeModel.arlg.mld[4]) / 100000f * ShapeModel.arlv();
			x4 = Convert.ToSingle(ShapeModel.arlg.mld[7]) / 100000f * ShapeModel.arlu();
			y4 = Convert.ToSingle(ShapeModel.arlg.mld[6]) / 100000f * ShapeModel.arlv();
		}
		else
		{
			// With width 120 and height 80, the defaults give about (-10, 15), (-20, 15), (-20,
			// 80) and (-10, 90.4).
			x1 = -0.08333f * ShapeModel.arlu();
			y1 = 0.1875f * ShapeModel.arlv();
			x2 = -0.16667f * ShapeModel.arlu();
			y2 = 0.1875f * ShapeModel.arlv();
			x3 = -0.16667f * ShapeModel.arlu();
			y3 = 1f * ShapeModel.arlv();
			x4 = -0.08333f * ShapeModel.arlu();
			y4 = 1.12963f * ShapeModel.arlv();
		}

		float minX = Math.Min(Math.Min(Math.Min(x1, x2), x3), x4);
		float maxX = Math.Max(Math.Max(Math.Max(x1, x2), x3), x4);
		float minY = Math.Min(Math.Min(Math.Min(y1, y2), y3), y4);
		float maxY = Math.Max(Math.Max(Math.Max(y1, y2), y3), y4);

		// In the default example minX is -20, so offsetX is 20 and the line's x values land at 0
		// and 10 past outerPositionX.
		float offsetX = (minX < 0f) ? -minX : 0f;
		float overflowX = (maxX > outerWidth) ? (maxX - outerWidth) : 0f;
		float overflowY = (maxY > outerHeight) ? (maxY - outerHeight) : 0f;
		float offsetY = (minY < 0f) ? -minY : 0f;
		// After mirroring, overflow past the far edge becomes the lead-in, so the offset is
		// replaced by the overflow. Each axis is mirrored by its own flag (army across, armx down).
		if (ShapeModel.army())
		{
			x1 = -x1 + outerWidth;
			x2 = -x2 + outerWidth;
			x3 = -x3 + outerWidth;
			x4 = -x4 + outerWidth;
			offsetX = overflowX;
		}
		// In the default example with armx set, y becomes 65, 65, 0 and -10.4, and offsetY takes
		// the 10.4 overflow, moving the top point to 0.
		if (ShapeModel.armx())
		{
			y1 = -y1 + outerHeight;
			y2 = -y2 + outerHeight;
			y3 = -y3 + outerHeight;
			y4 = -y4 + outerHeight;
			offsetY = overflowY;
		}

		RectangleF rect = new RectangleF(outerPositionX + offsetX, outerPositionY + offsetY, outerWidth, outerHeight);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath2 = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath2.AddRectangle(rect);
		// The brush is built against its own rectangle path. The fill happens only when
		// armc().aefp() is false, while the line is drawn either way.
		System.Drawing.Brush brush = DrawingHelper2.otf(ShapeModel.armc(), graphicsPath2);
		System.Drawing.Pen pen = DrawingHelper2.otf(ShapeModel.armd());
		if (!ShapeModel.armc().aefp())
		{
			graphicsPath.AddRectangle(rect);
			Canvas.__n5feceb66ffc86f38d952786c(brush, graphicsPath);
		}
		Canvas.__n6b86b273ff34fce19d6b804e(pen, outerPositionX + x1 + offsetX, outerPositionY + y1 + offsetY, outerPositionX + x2 + offsetX, outerPositionY + y2 + offsetY);
		Canvas.__n6b86b273ff34fce19d6b804e(pen, outerPositionX + x2 + offsetX, outerPositionY + y2 + offsetY, outerPositionX + x3 + offsetX, outerPositionY + y3 + offsetY);
		Canvas.__n6b86b273ff34fce19d6b804e(pen, outerPositionX + x3 + offsetX, outerPositionY + y3 + offsetY, outerPositionX + x4 + offsetX, outerPositionY + y4 + offsetY);
		DrawFrame();
	}

	internal override void DrawFrame()
	{
		float outerPositionX = ShapeModel.arlx();
		float outerPositionY = ShapeModel.arly();
		float outerWidth = ShapeModel.arlu();
		float outerHeight = ShapeModel.arlv();
		float x1;
		float y1;
		float x2;
		float y2;
		float x3;
		float y3;
		float x4;
		float y4;
		if (ShapeModel.arlg != null && ShapeModel.arlg.mld.Count > 7)
		{
			x1 = Convert.ToSingle(ShapeModel.arlg.mld[1]) / 100000f * ShapeModel.arlu();
			y1 = Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f * ShapeModel.arlv();
			x2 = Convert.ToSingle(ShapeModel.arlg.mld[3]) / 100000f * ShapeModel.arlu();
			y2 = Convert.ToSingle(ShapeModel.arlg.mld[2]) / 100000f * ShapeModel.arlv();
			x3 = Convert.ToSingle(ShapeModel.arlg.mld[5]) / 100000f * ShapeModel.arlu();
			y3 = Convert.ToSingle(ShapeModel.arlg.mld[4]) / 100000f * ShapeModel.arlv();
			x4 = Convert.ToSingle(ShapeModel.arlg.mld[7]) / 100000f * ShapeModel.arlu();
			y4 = Convert.ToSingle(ShapeModel.arlg.mld[6]) / 100000f * ShapeModel.arlv();
		}
		else
		{
			x1 = -0.08333f * ShapeModel.arlu();
			y1 = 0.1875f * ShapeModel.arlv();
			x2 = -0.16667f * ShapeModel.arlu();
			y2 = 0.1875f * ShapeModel.arlv();
			x3 = -0.16667f * ShapeModel.arlu();
			y3 = 1f * ShapeModel.arlv();
			x4 = -0.08333f * ShapeModel.arlu();
			y4 = 1.12963f * ShapeModel.arlv();
		}

		float minX = Math.Min(Math.Min(Math.Min(x1, x2), x3), x4);
		float maxX = Math.Max(Math.Max(Math.Max(x1, x2), x3), x4);
		float minY = Math.Min(Math.Min(Math.Min(y1, y2), y3), y4);
		float maxY = Math.Max(Math.Max(Math.Max(y1, y2), y3), y4);

		float offsetX = (minX < 0f) ? -minX : 0f;
		float overflowX = (maxX > outerWidth) ? (maxX - outerWidth) : 0f;
		float overflowY = (maxY > outerHeight) ? (maxY - outerHeight) : 0f;
		float offsetY = (minY < 0f) ? -minY : 0f;
		if (ShapeModel.army())
		{
			x1 = -x1 + outerWidth;
			x2 = -x2 + outerWidth;
			x3 = -x3 + outerWidth;
			x4 = -x4 + outerWidth;
			offsetX = overflowX;
		}
		if (ShapeModel.armx())
		{
			y1 = -y1 + outerHeight;
			y2 = -y2 + outerHeight;
			y3 = -y3 + outerHeight;
			y4 = -y4 + outerHeight;
			offsetY = overflowY;
		}

		// Unless armd().akwo() is true, the frame shrinks by half of akwu on each side. For
		// example, akwu 4 moves each edge in by 2.
		RectangleF frame = new RectangleF(outerPositionX + offsetX, outerPositionY + offsetY, outerWidth, outerHeight);
		if (!ShapeModel.armd().akwo())
		{
			frame.Inflate(-(ShapeModel.armd().akwu() / 2f), -(ShapeModel.armd().akwu() / 2f));
		}
		// Left and Indented move X right by the shift, while Default and Right narrow Width
		// instead. Other armg values leave the frame unchanged.
		float shift = DrawingHelper2.otf(ShapeModel.arme());
		if (ShapeModel.armg() == ShapeKind2.Left || ShapeModel.armg() == ShapeKind2.Indented)
		{
			frame.X += shift;
		}
		else if (ShapeModel.armg() == ShapeKind2.Default || ShapeModel.armg() == ShapeKind2.Right)
		{
			frame.Width -= shift;
		}
		// hdr supplies the shifts only when arkv is set and arkv.arls() is 0. Otherwise they stay
		// 0.
		float shiftX = 0f;
		float shiftY = 0f;
		if (ShapeModel.arkv != null && ShapeModel.arkv.arls() == 0)
		{
			ShapeBase.hdr(ShapeModel, out shiftX, out shiftY);
		}
		frame.X -= shiftX;
		frame.Y -= shiftY;
		DrawingHelper2.otf(Canvas, ShapeModel, frame, ShapeModel.armq(), ShapeModel.armk(), ShapeModel.arme(), ShapeModel.armf(), ShapeModel.armg(), ShapeModel.armi());
	}
}
