/*
 * Draws a rectangle with one corner cut diagonally and a small triangle folded over the cut,
 * choosing the corner from the element's ShapeType (1 bottom-right, 2 top-right, 3 top-left, 4
 * bottom-left). The cut length is a ratio of the shorter side. The body and the fold are filled
 * with one brush, then outlined. Content is laid out afterwards, and the smoothing mode is
 * restored at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Implements a rectangle with one corner cut off and folded over
/// </summary>
internal class CutCornerShape2 : ShapeElement
{
	#region CTor
	/// <summary>
	/// Initializes a new instance of the <c>CutCornerShape2</c> class
	/// </summary>
	/// <param name="context">Render context</param>
	/// <param name="x">X origin of the shape</param>
	/// <param name="y">Y origin of the shape</param>
	/// <param name="style">Shape style</param>
	internal CutCornerShape2(RenderContext context, float x,
		float y, ShapeStyle3 style) : base(context, x, y, style) {}

	#endregion

	#region Methods
	/// <summary>
	/// Draw cut corner MSO shape
	/// </summary>
	internal override void DrawShape()
	{
		float dX = originX;
		float dY = originY;
		float dWidth = element.GetBounds().Width;
		float dHeight = element.GetBounds().Height;
		float ratio = 0f;
		// The ratio defaults to 0.17 when there are no adjustment values; otherwise the first
		// value is divided by 100000, so 25000 gives 0.25.
		if (element.Adjustments == null)
		{
			ratio = 0.17f;
		}
		else if (element.Adjustments.Values.Count <= 0)
		{
			ratio = 0.17f;
		}
		else
		{
			ratio = Convert.ToSingle(element.Adjustments.Values[0]) / 100000f;
		}
		RectangleF rcf = new RectangleF(dX, dY, dWidth, dHeight);
		Pen pen = ShapeGeometry2.CreatePen(element.GetLine());
		// The cut is measured along the shorter side. For example, a width of 200, a height of 100
		// and a ratio of 0.25 give a side of 100 and a ddX of 25.
		float side = dWidth > dHeight ? dHeight : dWidth;
		float ddX = ratio * side;
		SmoothingMode saveMode = graphics.GetSmoothingMode();
		graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
		// ptm is the five-point outline with the corner removed, and ptmFill2 is the fold
		// triangle. For a ShapeType other than 1 to 4, both keep their default (0,0) points.
		PointF[] ptm = new PointF[5];
		PointF[] ptmFill2 = new PointF[3];
		int shapeTye = element.ShapeType;
		PointF tl, tr, br, bottomX, bl, inner;
		switch (shapeTye)
		{
			// bottom-right corner cut off
			case 1:
				tl = new PointF(dX, dY);
				tr = new PointF(dX + dWidth, dY);
				br = new PointF(dX + dWidth, dY + dHeight - ddX);
				bottomX = new PointF(dX + dWidth - ddX, dY + dHeight);
				bl = new PointF(dX, dY + dHeight);
				// The fold tip sits at 0.8 of the cut inward from the corner on both axes. With
				// ddX 25 in case 1, this is (x+180, y+80).
				inner = new PointF(dX + dWidth - 0.8f * ddX, dY + dHeight
					- 0.8f * ddX);
				ptm[0] = tl;
				ptm[1] = tr;
				ptm[2] = br;
				ptm[3] = bottomX;
				ptm[4] = bl;

				ptmFill2[0] = br;
				ptmFill2[1] = bottomX;
				ptmFill2[2] = inner;
				break;
			// top-right corner cut off
			case 2:
				tl = new PointF(dX, dY);
				tr = new PointF(dX + dWidth - ddX, dY);
				br = new PointF(dX + dWidth, dY + ddX);
				bottomX = new PointF(dX + dWidth, dY + dHeight);
				bl = new PointF(dX, dY + dHeight);
				inner = new PointF(dX + dWidth - 0.8f * ddX, dY + 0.8f * ddX);

				ptm[0] = tl;
				ptm[1] = tr;
				ptm[2] = br;
				ptm[3] = bottomX;
				ptm[4] = bl;

				ptmFill2[0] = tr;
				ptmFill2[1] = br;
				ptmFill2[2] = inner;
				break;
			// top-left corner cut off
			case 3:
				tl = new PointF(dX + ddX, dY);
				tr = new PointF(dX + dWidth, dY);
				br = new PointF(dX + dWidth, dY + dHeight);
				bottomX = new PointF(dX, dY + dHeight);
				bl = new PointF(dX, dY + ddX);
				inner = new PointF(dX + 0.8f * ddX, dY + 0.8f * ddX);

				ptm[0] = tl;
				ptm[1] = tr;
				ptm[2] = br;
				ptm[3] = bottomX;
				ptm[4] = bl;

				ptmFill2[0] = tl;
				ptmFill2[1] = bl;
				ptmFill2[2] = inner;
				break;
			// bottom-left corner cut off
			case 4:
				tl = new PointF(dX, dY);
				tr = new PointF(dX + dWidth, dY);
				br = new PointF(dX + dWidth, dY + dHeight);
				bottomX = new PointF(dX + ddX, dY + dHeight);
				bl = new PointF(dX, dY + dHeight - ddX);
				inner = new PointF(dX + 0.8f * ddX, dY + dHeight - 0.8f * ddX);

				ptm[0] = tl;
				ptm[1] = tr;
				ptm[2] = br;
				ptm[3] = bottomX;
				ptm[4] = bl;

				ptmFill2[0] = bottomX;
				ptmFill2[1] = bl;
				ptmFill2[2] = inner;
				break;
		}
		if (!element.GetFill().IsEmpty())
		{
			// The brush is built over the full bounding rectangle, so gradients span the whole
			// shape and not just the clipped polygon.
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(rcf);
			Brush brush = ShapeGeometry2.CreatePathBrush(element.GetFill(), path);
			graphics.FillPolygon(brush, ptm);
			graphics.FillPolygon(brush, ptmFill2);
		}
		if (!element.GetLine().IsEmpty())
		{
			// Outlines are drawn after both fills so that the fill does not cover them.
			graphics.DrawPolygon(pen, ptm);
			graphics.DrawPolygon(pen, ptmFill2);
		}
		base.LayoutContent();

		// The smoothing mode captured before drawing is put back for later drawing on the same
		// graphics object.
		graphics.SetSmoothingMode(saveMode);
	}
	#endregion
}
