/*
 * Paints a front sheet whose bottom edge is a Bézier curve, plus two stepped L-shaped strips above
 * and to its right, then draws the element's text inside the front sheet. DrawShape sizes the step
 * from the bounds and stores it in waveWidth and waveHeight. It fills all three figures, outlines
 * them, and then calls LayoutContent, which reads the same fields to keep the text clear of the
 * strips. Anti-aliasing covers the whole pass, and the previous smoothing mode is restored
 * afterwards.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BalloonPainter : ShapeElement
{
	/// <summary>
	/// Step between the front sheet and each strip, set by DrawShape; LayoutContent reads it, so it
	/// stays zero until DrawShape has run.
	/// </summary>
	private float waveWidth;
	private float waveHeight;
	#region .ctor
	internal BalloonPainter(RenderContext context, float x, float y, ShapeStyle3 style)
		: base(context, x, y, style)
	{
	}
	#endregion
	#region methods
	internal override void DrawShape()
	{
		// The steps scale with the bounds: a 100 by 50 box gives waveWidth 7.4 and waveHeight 4.6.
		float widthFactor = 0.074F;
		waveWidth = widthFactor * this.element.GetBounds().Width;

		float heightFactor = 0.092F;
		waveHeight = heightFactor * this.element.GetBounds().Height;

		// Saved so the caller's mode returns only after the text has also been drawn with
		// anti-aliasing.
		SmoothingMode oldMode = this.graphics.GetSmoothingMode();
		this.graphics.SetSmoothingMode(SmoothingMode.AntiAlias);

		// Front sheet: pushed down by two wave heights and narrowed by two wave widths, leaving
		// room for the strips; for 100 by 50 it starts 9.2 below the origin and is 85.2 by 40.8.
		RectangleF rect = new RectangleF(this.originX, this.originY + 2 * waveHeight, this.element.GetBounds().Width - 2 * waveWidth, this.element.GetBounds().Height - 2 * waveHeight);

		Pen penA = ShapeGeometry2.CreatePen(this.element.GetLine());

		// The brush is built over the front sheet rectangle, so any path-dependent fill is laid
		// out relative to it and shared by all three figures.
		GraphicsPath path0 = new GraphicsPath();
		path0.AddRectangle(rect);
		Brush brush = ShapeGeometry2.CreatePathBrush(this.element.GetFill(), path0);

		if (!this.element.GetFill().IsNone())
		{
			GraphicsPath path1 = new GraphicsPath();
			PointF[] curvePoint = new PointF[4];
			curvePoint[0] = new PointF(rect.X, rect.Y);
			curvePoint[1] = new PointF(rect.X + rect.Width, rect.Y);
			// The right edge stops at 80% of the rect height and the left edge at 93%, so the
			// curve joins two points at different heights.
			curvePoint[2] = new PointF(rect.X + rect.Width, rect.Y + 0.8f * rect.Height);
			curvePoint[3] = new PointF(rect.X, rect.Y + 0.93f * rect.Height);

			// Both control points sit on the vertical centre line: c at the right end's height and
			// b at 113% of the height, so the bottom edge bulges downward before rising to the
			// left end.
			PointF b = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height * 1.13F);
			PointF c = new PointF(rect.X + rect.Width / 2, rect.Y + 0.8f * rect.Height);

			path1.AddLine(curvePoint[0], curvePoint[1]);
			path1.AddLine(curvePoint[1], curvePoint[2]);
			path1.AddBezier(curvePoint[2], c, b, curvePoint[3]);
			path1.AddLine(curvePoint[3], curvePoint[0]);
			path1.CloseFigure();
			this.graphics.FillPath(brush, path1);

			GraphicsPath path2 = new GraphicsPath();
			PointF[] polygonPoints = new PointF[6];
			// Inverted L one step up and right: a band waveHeight tall along the top and a column
			// waveWidth wide down the right side, ending 0.66 of the element height below it.
			polygonPoints[0] = new PointF(this.originX + waveWidth, this.originY + 2 * waveHeight);
			polygonPoints[1] = new PointF(this.originX + waveWidth, this.originY + waveHeight);
			polygonPoints[2] = new PointF(this.originX + this.element.GetWidth() - waveWidth, this.originY + waveHeight);
			polygonPoints[3] = new PointF(this.originX + this.element.GetWidth() - waveWidth, this.originY + waveHeight + 0.66F * this.element.GetHeight());
			polygonPoints[4] = new PointF(this.originX + this.element.GetWidth() - 2 * waveWidth, this.originY + waveHeight + 0.66F * this.element.GetHeight());
			polygonPoints[5] = new PointF(this.originX + this.element.GetWidth() - 2 * waveWidth, this.originY + 2 * waveHeight);
			path2.AddPolygon(polygonPoints);
			this.graphics.FillPath(brush, path2);

			GraphicsPath path3 = new GraphicsPath();
			PointF[] polygonPoints1 = new PointF[6];
			// Same outline moved one more step, reaching the origin's top edge and the full
			// element width.
			polygonPoints1[0] = new PointF(this.originX + 2 * waveWidth, this.originY + waveHeight);
			polygonPoints1[1] = new PointF(this.originX + 2 * waveWidth, this.originY);
			polygonPoints1[2] = new PointF(this.originX + this.element.GetWidth(), this.originY);
			polygonPoints1[3] = new PointF(this.originX + this.element.GetWidth(), this.originY + 0.66F * this.element.GetHeight());
			polygonPoints1[4] = new PointF(this.originX + this.element.GetWidth() - waveWidth, this.originY + 0.66F * this.element.GetHeight());
			polygonPoints1[5] = new PointF(this.originX + this.element.GetWidth() - waveWidth, this.originY + waveHeight);
			path3.AddPolygon(polygonPoints1);
			this.graphics.FillPath(brush, path3);
		}

		// The outline pass repeats the fill geometry point for point; changing one block without
		// the other makes outline and fill separate.
		if (!this.element.GetLine().IsNone())
		{
			GraphicsPath path1 = new GraphicsPath();
			PointF[] curvePoint = new PointF[4];
			curvePoint[0] = new PointF(rect.X, rect.Y);
			curvePoint[1] = new PointF(rect.X + rect.Width, rect.Y);
			curvePoint[2] = new PointF(rect.X + rect.Width, rect.Y + 0.8f * rect.Height);
			curvePoint[3] = new PointF(rect.X, rect.Y + 0.93f * rect.Height);

			PointF b = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height * 1.13F);
			PointF c = new PointF(rect.X + rect.Width / 2, rect.Y + 0.8f * rect.Height);

			path1.AddLine(curvePoint[0], curvePoint[1]);
			path1.AddLine(curvePoint[1], curvePoint[2]);
			path1.AddBezier(curvePoint[2], c, b, curvePoint[3]);
			path1.AddLine(curvePoint[3], curvePoint[0]);
			path1.CloseFigure();
			this.graphics.DrawPath(penA, path1);

			GraphicsPath path2 = new GraphicsPath();
			PointF[] polygonPoints = new PointF[6];
			polygonPoints[0] = new PointF(this.originX + waveWidth, this.originY + 2 * waveHeight);
			polygonPoints[1] = new PointF(this.originX + waveWidth, this.originY + waveHeight);
			polygonPoints[2] = new PointF(this.originX + this.element.GetWidth() - waveWidth, this.originY + waveHeight);
			polygonPoints[3] = new PointF(this.originX + this.element.GetWidth() - waveWidth, this.originY + waveHeight + 0.66F * this.element.GetHeight());
			polygonPoints[4] = new PointF(this.originX + this.element.GetWidth() - 2 * waveWidth, this.originY + waveHeight + 0.66F * this.element.GetHeight());
			polygonPoints[5] = new PointF(this.originX + this.element.GetWidth() - 2 * waveWidth, this.originY + 2 * waveHeight);
			path2.AddPolygon(polygonPoints);
			this.graphics.DrawPath(penA, path2);

			GraphicsPath path3 = new GraphicsPath();
			PointF[] polygonPoints1 = new PointF[6];
			polygonPoints1[0] = new PointF(this.originX + 2 * waveWidth, this.originY + waveHeight);
			polygonPoints1[1] = new PointF(this.originX + 2 * waveWidth, this.originY);
			polygonPoints1[2] = new PointF(this.originX + this.element.GetWidth(), this.originY);
			polygonPoints1[3] = new PointF(this.originX + this.element.GetWidth(), this.originY + 0.66F * this.element.GetHeight());
			polygonPoints1[4] = new PointF(this.originX + this.element.GetWidth() - waveWidth, this.originY + 0.66F * this.element.GetHeight());
			polygonPoints1[5] = new PointF(this.originX + this.element.GetWidth() - waveWidth, this.originY + waveHeight);
			path3.AddPolygon(polygonPoints1);
			this.graphics.DrawPath(penA, path3);
		}

		// Runs after waveWidth and waveHeight are set, which LayoutContent needs, and while
		// anti-aliasing is still on.
		this.LayoutContent();

		this.graphics.SetSmoothingMode(oldMode);
	}

	internal override void LayoutContent()
	{
		RectangleF textRect = this.element.GetBounds();
		float padding = default(float);

		if (!this.element.GetLine().IsNone())
		{
			// Inset by half the line width, the part of the stroke that falls inside the bounds.
			textRect.Inflate(-(this.element.GetLine().GetWidth() / 2f), -(this.element.GetLine().GetWidth() / 2f));
		}

		padding = ShapeGeometry2.GetFontPadding(this.element.GetFont());

		switch (this.element.GetHorizontalAlignment())
		{
			case ShapeKind2.Left:
			case ShapeKind2.LeftIndent:
				textRect.X += padding;
				break;
			case ShapeKind2.Right:
			case ShapeKind2.RightIndent:
				textRect.Width -= padding;
				break;
		}

		textRect.X += (float)this.element.GetTextMargins().GetLeft();
		// Moves the text below both strips, level with the front sheet's top; the width loses
		// three wave widths, one more than the sheet lost.
		textRect.Y += (float)this.element.GetTextMargins().GetTop() + waveHeight * 2;
		textRect.Width -= waveWidth * 3;

		// A box shorter than one line is grown to the font height around its old centre: height 10
		// with font height 16 gives an offset of 3, so Y moves up 3 and height becomes 16.
		if (textRect.Height < this.element.GetFont().Height)
		{
			float heightOffset = (this.element.GetFont().Height - textRect.Height) / 2;
			textRect = new RectangleF(textRect.X, textRect.Y - heightOffset, textRect.Width, this.element.GetFont().Height);
		}

		ShapeGeometry2.DrawRotatedText(this.graphics, this.element, textRect, this.element.GetText(), this.element.GetTextFormat(), this.element.GetFont(), this.element.GetTextColor(), this.element.GetHorizontalAlignment(), this.element.GetVerticalAlignment());
	}

	#endregion
}
