/*
 * Turns a rectangle, two colours, a PrintMode and a weight into an ArrayList of BitmapSurface
 * shapes that together cover the rectangle with gradient fills. Each case builds GradientEdge
 * objects whose start and end points set the direction of the colour change, attaches them to
 * surfaces with SetFill and appends the surfaces in order. Weights 1 and 2 give one filled
 * rectangle with opposite directions, and weight 3 splits the area into two mirrored pieces, with
 * a dividing line for the diagonal modes. FromCenter ignores the weight, and any other mode or
 * weight yields an empty list.
 */
using System;
using System.Drawing;
using System.Collections;

internal class ShapeBorderBuilder
{
	/// <summary>
	/// Returns a new list on each call. The gradient and shape variables are reused for every piece
	/// built within one case.
	/// </summary>
	internal static ArrayList BuildShapes(Color colorBegin, Color colorEnd, RectangleF rectF, PrintMode geoTextureType, int weight)
	{
		ArrayList shapes = new ArrayList();
		GradientEdge gradient = null;
		BitmapSurface shape = null;
		switch (geoTextureType)
		{
		case PrintMode.DiagonalDown:
			switch (weight)
			{
			// Colour runs from colorBegin at the top-right corner to colorEnd at the bottom-left
			// corner; case 2 swaps the ends.
			case 1:
				gradient = new GradientEdge(new PointF(rectF.Right, rectF.Top), new PointF(rectF.Left, rectF.Bottom), colorBegin, colorEnd, 1f);
				shape = BitmapSurface.FromRectangle(rectF);
				shape.SetFill(gradient);
				shapes.Add(shape);
				break;
			case 2:
				gradient = new GradientEdge(new PointF(rectF.Left, rectF.Bottom), new PointF(rectF.Right, rectF.Top), colorBegin, colorEnd, 1f);
				shape = BitmapSurface.FromRectangle(rectF);
				shape.SetFill(gradient);
				shapes.Add(shape);
				break;
			case 3:
			{
				// offsetX and offsetY, measured back from a corner, locate the foot of the
				// perpendicular from the opposite corner onto the top-left to bottom-right
				// diagonal: offsetX = w·sin²θ and offsetY = offsetX·tanθ = h·sin²θ. For w=200 and
				// h=100, tanθ=0.5 and sin²θ=0.2, so offsetX=40 and offsetY=20, and the first
				// gradient ends at (Right−40, Bottom−20), a point on the diagonal.
				double angle = Math.Atan2(rectF.Height, rectF.Width);
				float offsetX = (float)((double)rectF.Width * Math.Sin(angle) * Math.Sin(angle));
				float offsetY = (float)((double)offsetX * Math.Tan(angle));
				gradient = new GradientEdge(new PointF(rectF.Right, rectF.Top), new PointF(rectF.Right - offsetX, rectF.Bottom - offsetY), colorBegin, colorEnd, 1f);
				// The upper-right triangle is coloured from colorBegin at the top-right corner to
				// colorEnd on the diagonal, so the gradient runs at right angles to the diagonal.
				shape = BitmapSurface.FromTriangle(rectF.Location, new PointF(rectF.Right, rectF.Top), new PointF(rectF.Right, rectF.Bottom));
				shape.SetFill(gradient);
				shapes.Add(shape);
				// The diagonal itself is stroked in colorEnd, the colour that both triangle
				// gradients reach along it.
				shape = BitmapSurface.FromLine(new PointF(rectF.Right, rectF.Bottom), new PointF(rectF.Left, rectF.Top));
				shape.SetPen(new PenStyle(colorEnd));
				shapes.Add(shape);
				gradient = new GradientEdge(new PointF(rectF.Left, rectF.Bottom), new PointF(rectF.Left + offsetX, rectF.Top + offsetY), colorBegin, colorEnd, 1f);
				// The lower-left triangle mirrors the first one: colorBegin at the bottom-left
				// corner and colorEnd at the foot point (Left+offsetX, Top+offsetY), which is
				// (Left+40, Top+20) in the example above.
				shape = BitmapSurface.FromTriangle(new PointF(rectF.Right, rectF.Bottom), new PointF(rectF.Left, rectF.Bottom), rectF.Location);
				shape.SetFill(gradient);
				shapes.Add(shape);
				break;
			}
			}
			break;
		case PrintMode.DiagonalUp:
			switch (weight)
			{
			case 1:
				// Colour runs from the top-left corner to the bottom-right corner; case 2 reverses
				// the direction.
				gradient = new GradientEdge(rectF.Location, new PointF(rectF.Right, rectF.Bottom), colorBegin, colorEnd, 1f);
				shape = BitmapSurface.FromRectangle(rectF);
				shape.SetFill(gradient);
				shapes.Add(shape);
				break;
			case 2:
				gradient = new GradientEdge(new PointF(rectF.Right, rectF.Bottom), rectF.Location, colorBegin, colorEnd, 1f);
				shape = BitmapSurface.FromRectangle(rectF);
				shape.SetFill(gradient);
				shapes.Add(shape);
				break;
			case 3:
			{
				// These are the same offsets as in DiagonalDown, here measured against the
				// bottom-left to top-right diagonal: (Left+offsetX, Bottom−offsetY) is the foot of
				// the perpendicular from the top-left corner onto that diagonal.
				double angle = Math.Atan2(rectF.Height, rectF.Width);
				float offsetX = (float)((double)rectF.Width * Math.Sin(angle) * Math.Sin(angle));
				float offsetY = (float)((double)offsetX * Math.Tan(angle));
				gradient = new GradientEdge(rectF.Location, new PointF(rectF.Left + offsetX, rectF.Bottom - offsetY), colorBegin, colorEnd, 1f);
				shape = BitmapSurface.FromTriangle(rectF.Location, new PointF(rectF.Right, rectF.Top), new PointF(rectF.Left, rectF.Bottom));
				shape.SetFill(gradient);
				shapes.Add(shape);
				// This dividing line runs along the bottom-left to top-right diagonal, in
				// colorEnd, where both triangle gradients end.
				shape = BitmapSurface.FromLine(new PointF(rectF.Left, rectF.Bottom), new PointF(rectF.Right, rectF.Top));
				shape.SetPen(new PenStyle(colorEnd));
				shapes.Add(shape);
				// The lower-right triangle runs from colorBegin at the bottom-right corner to
				// colorEnd at its foot point on the diagonal.
				gradient = new GradientEdge(new PointF(rectF.Right, rectF.Bottom), new PointF(rectF.Right - offsetX, rectF.Top + offsetY), colorBegin, colorEnd, 1f);
				shape = BitmapSurface.FromTriangle(new PointF(rectF.Right, rectF.Bottom), new PointF(rectF.Right, rectF.Top), new PointF(rectF.Left, rectF.Bottom));
				shape.SetFill(gradient);
				shapes.Add(shape);
				break;
			}
			}
			break;
		case PrintMode.FromCenter:
		{
			// Four triangles meet at the centre. Each gradient starts with colorEnd at an outer
			// edge and reaches colorBegin at the centre's x or y, so the colours run in the
			// reverse order to the other modes, and the weight is not consulted.
			PointF center = new PointF((rectF.Left + rectF.Right) / 2f, (rectF.Top + rectF.Bottom) / 2f);
			PointF topLeft = new PointF(rectF.Left, rectF.Top);
			PointF topRight = new PointF(rectF.Right, rectF.Top);
			PointF bottomRight = new PointF(rectF.Right, rectF.Bottom);
			PointF bottomLeft = new PointF(rectF.Left, rectF.Bottom);
			// Left triangle: a horizontal gradient from the left edge to the centre column.
			gradient = new GradientEdge(new PointF(rectF.Left, rectF.Top), new PointF(center.X, rectF.Top), colorEnd, colorBegin, 1f);
			shape = BitmapSurface.FromTriangle(topLeft, center, bottomLeft);
			shape.SetFill(gradient);
			shapes.Add(shape);
			// Top triangle: a vertical gradient from the top edge to the centre row.
			gradient = new GradientEdge(new PointF(rectF.Left, rectF.Top), new PointF(rectF.Left, center.Y), colorEnd, colorBegin, 1f);
			shape = BitmapSurface.FromTriangle(topLeft, center, topRight);
			shape.SetFill(gradient);
			shapes.Add(shape);
			// Right triangle: a horizontal gradient from the right edge back to the centre column.
			gradient = new GradientEdge(new PointF(rectF.Right, rectF.Top), new PointF(center.X, rectF.Top), colorEnd, colorBegin, 1f);
			shape = BitmapSurface.FromTriangle(topRight, center, bottomRight);
			shape.SetFill(gradient);
			shapes.Add(shape);
			// Bottom triangle: a vertical gradient from the bottom edge up to the centre row.
			gradient = new GradientEdge(new PointF(rectF.Right, rectF.Bottom), new PointF(rectF.Right, center.Y), colorEnd, colorBegin, 1f);
			shape = BitmapSurface.FromTriangle(bottomRight, center, bottomLeft);
			shape.SetFill(gradient);
			shapes.Add(shape);
			break;
		}
		case PrintMode.Horizontal:
			switch (weight)
			{
			case 1:
				// Colour changes from the top edge to the bottom edge; case 2 reverses the
				// direction.
				gradient = new GradientEdge(rectF.Location, new PointF(rectF.Left, rectF.Bottom), colorBegin, colorEnd, 1f);
				shape = BitmapSurface.FromRectangle(rectF);
				shape.SetFill(gradient);
				shapes.Add(shape);
				break;
			case 2:
				gradient = new GradientEdge(new PointF(rectF.Left, rectF.Bottom), rectF.Location, colorBegin, colorEnd, 1f);
				shape = BitmapSurface.FromRectangle(rectF);
				shape.SetFill(gradient);
				shapes.Add(shape);
				break;
			case 3:
				// This builds two half-height bands that meet at the midline. The top band runs
				// from colorBegin at the top to colorEnd at the midline, and the bottom band from
				// colorBegin at the bottom to colorEnd at the same midline, so for Top=0 and
				// Height=100 both end at y=50.
				gradient = new GradientEdge(rectF.Location, new PointF(rectF.Left, rectF.Top + rectF.Height / 2f), colorBegin, colorEnd, 1f);
				shape = BitmapSurface.FromRectangle(new RectangleF(rectF.Location, new SizeF(rectF.Width, rectF.Height / 2f)));
				shape.SetFill(gradient);
				shapes.Add(shape);
				gradient = new GradientEdge(new PointF(rectF.Left, rectF.Bottom), new PointF(rectF.Left, rectF.Top + rectF.Height / 2f), colorBegin, colorEnd, 1f);
				shape = BitmapSurface.FromRectangle(new RectangleF(rectF.Left, rectF.Top + rectF.Height / 2f, rectF.Width, rectF.Height / 2f));
				shape.SetFill(gradient);
				shapes.Add(shape);
				break;
			}
			break;
		case PrintMode.Vertical:
			switch (weight)
			{
			case 1:
				// Colour changes from the left edge to the right edge; case 2 reverses the
				// direction.
				gradient = new GradientEdge(rectF.Location, new PointF(rectF.Right, rectF.Top), colorBegin, colorEnd, 1f);
				shape = BitmapSurface.FromRectangle(rectF);
				shape.SetFill(gradient);
				shapes.Add(shape);
				break;
			case 2:
				gradient = new GradientEdge(new PointF(rectF.Right, rectF.Top), rectF.Location, colorBegin, colorEnd, 1f);
				shape = BitmapSurface.FromRectangle(rectF);
				shape.SetFill(gradient);
				shapes.Add(shape);
				break;
			case 3:
				// Right − Width/2 is the centre column. The left and right halves both run from
				// colorBegin at their outer edge to colorEnd there.
				gradient = new GradientEdge(rectF.Location, new PointF(rectF.Right - rectF.Width / 2f, rectF.Top), colorBegin, colorEnd, 1f);
				shape = BitmapSurface.FromRectangle(new RectangleF(rectF.Left, rectF.Top, rectF.Width / 2f, rectF.Height));
				shape.SetFill(gradient);
				shapes.Add(shape);
				gradient = new GradientEdge(new PointF(rectF.Right, rectF.Top), new PointF(rectF.Right - rectF.Width / 2f, rectF.Top), colorBegin, colorEnd, 1f);
				shape = BitmapSurface.FromRectangle(new RectangleF(rectF.Left + rectF.Width / 2f, rectF.Top, rectF.Width / 2f, rectF.Height));
				shape.SetFill(gradient);
				shapes.Add(shape);
				break;
			}
			break;
		}
		// The list is empty when the mode or weight matched no case.
		return shapes;
	}
}
