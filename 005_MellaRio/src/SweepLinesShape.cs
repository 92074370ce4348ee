/*
 * Builds a twelve-pointed star outline and places text near its middle. CreatePath walks the
 * ellipse filling the bounds in 30-degree steps, joining each outer point to a point on an inner
 * ellipse at the half step. Adjustment 0 sets the size of that inner ellipse. LayoutContent
 * replaces the base text layout with a box about half the shape's size.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SweepLinesShape : ShapeElement
{
	internal SweepLinesShape(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float inset = 0f;
		// Every branch here multiplies by the height: when width > height, Min is the height, and
		// otherwise Max is. So inset is the height times adjustment 0 in hundred-thousandths, or
		// times 38541/100000 when there are no adjustments.
		if (this.element.Adjustments != null && this.element.Adjustments.Values.Count > 0)
		{
			if (width > height)
			{
				inset = Math.Min(width, height) * Convert.ToSingle(this.element.Adjustments.Values[0]) / 100000f;
			}
			else
			{
				inset = Math.Max(width, height) * Convert.ToSingle(this.element.Adjustments.Values[0]) / 100000f;
			}
		}
		else
		{
			if (width > height)
			{
				inset = Math.Min(width, height) * 38541f / 100000f;
			}
			else
			{
				inset = Math.Max(width, height) * 38541f / 100000f;
			}
		}
		// These two lines reduce to innerHeight = 2 * inset, and innerWidth keeps the bounds'
		// aspect ratio. For a 200 by 100 box with the default, inset is 38.541, margin is 11.459,
		// and the inner ellipse is 154.164 by 77.082.
		float margin = bounds.Height / 2f - inset;
		float innerHeight = height - 2f * margin;
		float innerWidth = innerHeight * width / height;
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] points = new PointF[3];
		// Outer points sit at i*30 degrees and inner points at i*30+15. Sine is negated because
		// screen Y grows downward, and every coordinate is truncated to a whole number. Step 12
		// ends at 360 degrees, where step 1 began, and the path is not closed explicitly.
		for (int i = 0; i < 12; i++)
		{
			points[0] = new PointF((float)((int)(left + width / 2f + Math.Cos(AngleMath.ToRadians((double)(i * 30))) * (double)(width / 2f))), (float)((int)(top + height / 2f + -Math.Sin(AngleMath.ToRadians((double)(i * 30))) * (double)(height / 2f))));
			points[2] = new PointF((float)((int)(left + width / 2f + Math.Cos(AngleMath.ToRadians((double)((i + 1) * 30))) * (double)(width / 2f))), (float)((int)(top + height / 2f + -Math.Sin(AngleMath.ToRadians((double)((i + 1) * 30))) * (double)(height / 2f))));
			points[1] = new PointF((float)((int)(left + width / 2f + Math.Cos(AngleMath.ToRadians((double)(15 + i * 30))) * (double)(innerWidth / 2f))), (float)((int)(top + height / 2f + -Math.Sin(AngleMath.ToRadians((double)(15 + i * 30))) * (double)(innerHeight / 2f))));
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
		}
		return graphicsPath;
	}

	internal override void LayoutContent()
	{
		// The text box starts 26% across and 27% down and spans 48% of each side. When an outline
		// is drawn, it shrinks by half the line width on every side.
		RectangleF rect = this.element.GetBounds();
		rect.X += rect.Width * 0.26f;
		rect.Y += rect.Height * 0.27f;
		rect.Width *= 0.48f;
		rect.Height *= 0.48f;
		if (!this.element.GetLine().IsNone())
		{
			rect.Inflate(-(this.element.GetLine().GetWidth() / 2f), -(this.element.GetLine().GetWidth() / 2f));
		}
		// Font padding shifts the box right for Left and Distributed alignment and narrows it for
		// General and Right; other alignments get none. The text margins then move the box without
		// narrowing it.
		float padding = ShapeGeometry2.GetFontPadding(this.element.GetFont());
		if (this.element.GetHorizontalAlignment() == ShapeKind2.Left || this.element.GetHorizontalAlignment() == ShapeKind2.Distributed)
		{
			rect.X += padding;
		}
		else if (this.element.GetHorizontalAlignment() == ShapeKind2.General || this.element.GetHorizontalAlignment() == ShapeKind2.Right)
		{
			rect.Width -= padding;
		}
		rect.X += (float)this.element.GetTextMargin().GetLeft();
		rect.Y += (float)this.element.GetTextMargin().GetTop();
		ShapeGeometry2.DrawRotatedText(this.graphics, this.element, rect, this.element.GetText(), this.element.GetTextFormat(), this.element.GetFont(), this.element.GetFontColor(), this.element.GetHorizontalAlignment(), this.element.GetVerticalAlignment());
	}
}
