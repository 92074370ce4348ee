/*
 * Draws a front panel with a curved bottom edge and two stepped L-shaped strips above and to its
 * right, then lays out and renders the shape's content inside it. DrawShape sets the two inset
 * fields from the bounds in ᜅ.ᜏ(), and PaintContent reads them to place the content box, so
 * DrawShape must run first. The fill and the outline are each skipped when their style's flag says
 * so. The canvas smoothing mode is saved at the start and restored after the content is painted.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TabButtonShape : ShapeBase
{
	/// <summary>
	/// Horizontal step between the front panel and each strip, 7.4% of the bounds width; DrawShape
	/// sets it and PaintContent reuses it.
	/// </summary>
	private float insetX;

	private float insetY;

	internal TabButtonShape(ShapeContext context, float left, float top, spr៌ style) : base(context, left, top, style)
	{
	}

	internal override void DrawShape()
	{
		// Example: bounds of 100 by 50 give insetX 7.4 and insetY 4.6, so the front panel is 85.2
		// by 40.8 and its top sits 9.2 below ᜈ.
		this.insetX = 0.074f * this.ᜅ.ᜏ().Width;
		this.insetY = 0.092f * this.ᜅ.ᜏ().Height;
		// The previous mode is kept so it can be restored at the end; antialiasing smooths the
		// Bezier edge and the content painted later.
		SmoothingMode smoothingMode = this.GraphicsCanvas.__n01485efd6a05ab365aec7ee8();
		this.GraphicsCanvas.ᜀ(SmoothingMode.AntiAlias);
		RectangleF rectangleF = new RectangleF(this.ᜇ, this.ᜈ + 2f * this.insetY, this.ᜅ.ᜏ().Width - 2f * this.insetX, this.ᜅ.ᜏ().Height - 2f * this.insetY);
		Pen pen = ShapeRenderer.ᜀ(this.ᜅ.ᜊ());
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rectangleF);
		// The brush is created from the plain rectangle path of the front panel, not from the
		// curved figures it later fills.
		Brush brush2 = ShapeRenderer.ᜀ(this.ᜅ.ᜮ(), graphicsPath);
		// Fill pass, skipped when the fill style's ᜂ() is true; the curved panel is filled first,
		// then the two strips.
		if (!this.ᜅ.ᜮ().ᜂ())
		{
			GraphicsPath graphicsPath2 = new GraphicsPath();
			PointF[] array = new PointF[4];
			array[0] = new PointF(rectangleF.X, rectangleF.Y);
			array[1] = new PointF(rectangleF.X + rectangleF.Width, rectangleF.Y);
			// Bottom edge: the right side stops at 80% of the height and the left at 93%, and the
			// Bezier pulls through mid-width toward 113%, so the curve bulges below the rectangle.
			array[2] = new PointF(rectangleF.X + rectangleF.Width, rectangleF.Y + 0.8f * rectangleF.Height);
			array[3] = new PointF(rectangleF.X, rectangleF.Y + 0.93f * rectangleF.Height);
			PointF end = new PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Y + rectangleF.Height * 1.13f);
			PointF control = new PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Y + 0.8f * rectangleF.Height);
			graphicsPath2.AddLine(array[0], array[1]);
			graphicsPath2.AddLine(array[1], array[2]);
			graphicsPath2.AddBezier(array[2], control, end, array[3]);
			graphicsPath2.AddLine(array[3], array[0]);
			graphicsPath2.CloseFigure();
			this.GraphicsCanvas.ᜀ(brush2, graphicsPath2);
			GraphicsPath graphicsPath3 = new GraphicsPath();
			// First strip, one inset up and one inset left of the bounds' right edge, hugs the
			// panel's top and right side down to 0.66 times ᜅ.ᜡ().
			PointF[] points = new PointF[]
			{
				new PointF(this.ᜇ + this.insetX, this.ᜈ + 2f * this.insetY),
				new PointF(this.ᜇ + this.insetX, this.ᜈ + this.insetY),
				new PointF(this.ᜇ + this.ᜅ.tni() - this.insetX, this.ᜈ + this.insetY),
				new PointF(this.ᜇ + this.ᜅ.tni() - this.insetX, this.ᜈ + this.insetY + 0.66f * this.ᜅ.ᜡ()),
				new PointF(this.ᜇ + this.ᜅ.tni() - 2f * this.insetX, this.ᜈ + this.insetY + 0.66f * this.ᜅ.ᜡ()),
				new PointF(this.ᜇ + this.ᜅ.tni() - 2f * this.insetX, this.ᜈ + 2f * this.insetY)
			};
			graphicsPath3.AddPolygon(points);
			this.GraphicsCanvas.ᜀ(brush2, graphicsPath3);
			GraphicsPath graphicsPath4 = new GraphicsPath();
			// Second strip repeats the L shape one more inset out, reaching ᜈ and the full width
			// tni().
			PointF[] points2 = new PointF[]
			{
				new PointF(this.ᜇ + 2f * this.insetX, this.ᜈ + this.insetY),
				new PointF(this.ᜇ + 2f * this.insetX, this.ᜈ),
				new PointF(this.ᜇ + this.ᜅ.tni(), this.ᜈ),
				new PointF(this.ᜇ + this.ᜅ.tni(), this.ᜈ + 0.66f * this.ᜅ.ᜡ()),
				new PointF(this.ᜇ + this.ᜅ.tni() - this.insetX, this.ᜈ + 0.66f * this.ᜅ.ᜡ()),
				new PointF(this.ᜇ + this.ᜅ.tni() - this.insetX, this.ᜈ + this.insetY)
			};
			graphicsPath4.AddPolygon(points2);
			this.GraphicsCanvas.ᜀ(brush2, graphicsPath4);
		}
		// Outline pass traces the same three figures with the pen after the fills, so the lines
		// stay on top; it is skipped when the pen style's ᜊ() is true.
		if (!this.ᜅ.ᜊ().ᜊ())
		{
			GraphicsPath graphicsPath5 = new GraphicsPath();
			PointF[] array2 = new PointF[4];
			array2[0] = new PointF(rectangleF.X, rectangleF.Y);
			array2[1] = new PointF(rectangleF.X + rectangleF.Width, rectangleF.Y);
			array2[2] = new PointF(rectangleF.X + rectangleF.Width, rectangleF.Y + 0.8f * rectangleF.Height);
			array2[3] = new PointF(rectangleF.X, rectangleF.Y + 0.93f * rectangleF.Height);
			PointF end2 = new PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Y + rectangleF.Height * 1.13f);
			PointF control2 = new PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Y + 0.8f * rectangleF.Height);
			graphicsPath5.AddLine(array2[0], array2[1]);
			graphicsPath5.AddLine(array2[1], array2[2]);
			graphicsPath5.AddBezier(array2[2], control2, end2, array2[3]);
			graphicsPath5.AddLine(array2[3], array2[0]);
			graphicsPath5.CloseFigure();
			this.GraphicsCanvas.ᜀ(pen, graphicsPath5);
			GraphicsPath graphicsPath6 = new GraphicsPath();
			PointF[] points3 = new PointF[]
			{
				new PointF(this.ᜇ + this.insetX, this.ᜈ + 2f * this.insetY),
				new PointF(this.ᜇ + this.insetX, this.ᜈ + this.insetY),
				new PointF(this.ᜇ + this.ᜅ.tni() - this.insetX, this.ᜈ + this.insetY),
				new PointF(this.ᜇ + this.ᜅ.tni() - this.insetX, this.ᜈ + this.insetY + 0.66f * this.ᜅ.ᜡ()),
				new PointF(this.ᜇ + this.ᜅ.tni() - 2f * this.insetX, this.ᜈ + this.insetY + 0.66f * this.ᜅ.ᜡ()),
				new PointF(this.ᜇ + this.ᜅ.tni() - 2f * this.insetX, this.ᜈ + 2f * this.insetY)
			};
			graphicsPath6.AddPolygon(points3);
			this.GraphicsCanvas.ᜀ(pen, graphicsPath6);
			GraphicsPath graphicsPath7 = new GraphicsPath();
			PointF[] points4 = new PointF[]
			{
				new PointF(this.ᜇ + 2f * this.insetX, this.ᜈ + this.insetY),
				new PointF(this.ᜇ + 2f * this.insetX, this.ᜈ),
				new PointF(this.ᜇ + this.ᜅ.tni(), this.ᜈ),
				new PointF(this.ᜇ + this.ᜅ.tni(), this.ᜈ + 0.66f * this.ᜅ.ᜡ()),
				new PointF(this.ᜇ + this.ᜅ.tni() - this.insetX, this.ᜈ + 0.66f * this.ᜅ.ᜡ()),
				new PointF(this.ᜇ + this.ᜅ.tni() - this.insetX, this.ᜈ + this.insetY)
			};
			graphicsPath7.AddPolygon(points4);
			this.GraphicsCanvas.ᜀ(pen, graphicsPath7);
		}
		// Content is painted before the smoothing mode is restored, so it is drawn antialiased
		// too.
		this.PaintContent();
		this.GraphicsCanvas.ᜀ(smoothingMode);
	}

	internal override void PaintContent()
	{
		// The content box starts from the full bounds and shrinks by half the pen width on every
		// side when an outline is drawn, keeping content inside the stroke.
		RectangleF rectangleF = this.ᜅ.ᜏ();
		if (!this.ᜅ.ᜊ().ᜊ())
		{
			rectangleF.Inflate(-(this.ᜅ.ᜊ().ᜃ() / 2f), -(this.ᜅ.ᜊ().ᜃ() / 2f));
		}
		// num is reserved width: kinds ᜇ and ᜉ add it on the left, the default kind and ᜈ take it
		// off the right, and other kinds keep the full width.
		float num = ShapeRenderer.ᜀ(this.ᜅ.ᜨ());
		if (this.ᜅ.tnj() == ShapeKind.ᜇ || this.ᜅ.tnj() == ShapeKind.ᜉ)
		{
			rectangleF.X += num;
		}
		else if (this.ᜅ.tnj() == default(ShapeKind) || this.ᜅ.tnj() == ShapeKind.ᜈ)
		{
			rectangleF.Width -= num;
		}
		rectangleF.X += (float)this.ᜅ.ᜅ().ᜂ();
		// The extra 2 × insetY lines the top up with the front panel, and removing three insets of
		// width keeps the box left of the strips.
		rectangleF.Y += (float)this.ᜅ.ᜅ().ᜀ() + this.insetY * 2f;
		rectangleF.Width -= this.insetX * 3f;
		// A box shorter than ᜨ().Height is grown to that height and moved up by half the
		// difference to stay centred; for example, a 20-high box that needs 30 moves up 5.
		if (rectangleF.Height < (float)this.ᜅ.ᜨ().Height)
		{
			float num2 = ((float)this.ᜅ.ᜨ().Height - rectangleF.Height) / 2f;
			rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - num2, rectangleF.Width, (float)this.ᜅ.ᜨ().Height);
		}
		ShapeRenderer.ᜀ(this.GraphicsCanvas, this.ᜅ, rectangleF, this.ᜅ.tnn(), this.ᜅ.tnl(), this.ᜅ.ᜨ(), this.ᜅ.ᜐ(), this.ᜅ.tnj(), this.ᜅ.ᜢ());
	}
}
