/*
 * Builds a chevron outline as a GraphicsPath and draws its title in a narrowed rectangle.
 * CreatePath takes the indent from the first adjustment parameter, or from a fixed ratio, and
 * element.zoom selects a right- or left-pointing outline. DrawWithTextInset shrinks the text area
 * by a third of the element width plus one font height, on a side chosen by the primary alignment.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChevronShape : ShapeBase2
{
	internal ChevronShape(IGraphicsCanvas canvas, float x, float y, DiagramElement element) : base(canvas, x, y, element)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float num = bounds.X;
		float num2 = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float num3 = 0f;
		if (element.Controller.Adjustments.Count > 0)
		{
			// num3 is the horizontal indent: width minus the parameter's fraction of width. A
			// parameter equal to scale gives 0, which collapses the outline into a plain
			// rectangle.
			num3 = width - width * (Convert.ToSingle(((ShapeParameter)element.Controller.Adjustments[0]).GetValue()) / scale);
		}
		else
		{
			// With the default ratio, a width of 100 gives num3 = 100 - 73.43981 ≈ 26.56, so the
			// right-pointing slope begins at x + 73.44.
			num3 = width - width * 0.7343981f;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[6];
		int num4 = element.zoom;
		// Zoom 1 or 2 skips this block and builds the right-pointing polygon below, 3 or 4 build
		// the left-pointing outline, and any other value returns an empty path.
		if (num4 != 1 && num4 != 2)
		{
			if (num4 == 3 || num4 == 4)
			{
				array[0] = new PointF(num + width, num2);
				array[1] = new PointF(num + num3, num2);
				array[2] = new PointF(num, num2 + height / 2f);
				array[3] = new PointF(num + num3, num2 + height);
				array[4] = new PointF(num + width, num2 + height);
				array[5] = new PointF(num + width - num3, num2 + height / 2f);
				// The six lines join into one figure, and the last line runs from array[5] back to
				// array[0].
				graphicsPath.AddLine(array[0], array[1]);
				graphicsPath.AddLine(array[1], array[2]);
				graphicsPath.AddLine(array[2], array[3]);
				graphicsPath.AddLine(array[3], array[4]);
				graphicsPath.AddLine(array[4], array[5]);
				graphicsPath.AddLine(array[5], array[0]);
			}
			return graphicsPath;
		}
		array[0] = new PointF(num, num2);
		array[1] = new PointF(num + width - num3, num2);
		array[2] = new PointF(num + width, num2 + height / 2f);
		array[3] = new PointF(num + width - num3, num2 + height);
		array[4] = new PointF(num, num2 + height);
		array[5] = new PointF(num + num3, num2 + height / 2f);
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}

	internal override void DrawWithTextInset()
	{
		RectangleF rectangle = element.Bounds();
		if (!element.Spacer().IsHidden())
		{
			rectangle.Inflate(-(element.Spacer().GetWidth() / 2f), -(element.Spacer().GetWidth() / 2f));
		}
		// One third of the full element width, taken from Bounds rather than from the already
		// inset rectangle.
		float num = element.Bounds().Width / 3f;
		float num2 = DrawingHelper.GetFontHeight(element.TextFont());
		// Value7 and Value9 move the left edge right and narrow the box; Value0 and Value8 only
		// narrow it, trimming the right side. Other alignments keep the inset rectangle. For
		// example, a width of 90 and a font height of 12 remove 30 + 12 = 42 units.
		switch (element.PrimaryAlignment())
		{
			case TextAlignment2.Value7:
			case TextAlignment2.Value9:
				rectangle.X += num2 + num;
				rectangle.Width -= num2 + num;
				break;
			case TextAlignment2.Value0:
			case TextAlignment2.Value8:
				rectangle.Width -= num2 + num;
				break;
		}
		DrawingHelper.DrawText(canvas, element, rectangle, element.Title(), element.Mode(), element.TextFont(), element.TextColor(), element.PrimaryAlignment(), element.SecondaryAlignment());
	}
}
