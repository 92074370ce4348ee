/*
 * Builds the list of filled shapes that paint a two-colour gradient across a rectangle, chosen by
 * a style and a numbered variant. The single method creates each gradient axis and the shape it
 * fills, joins them through SetFill, and appends them to the ArrayList in a fixed order. Variants
 * 1 and 2 fill the whole rectangle along opposite directions. Variant 3 splits it into mirrored
 * parts that meet along a diagonal or a centre line. Any style or variant without a case yields an
 * empty list.
 */
using LanvoDex.Tables;
using System;
using System.Collections;
using System.Drawing;

internal class BorderShapeFactory
{
	/// <summary>
	/// Returns a new list for each call. FromCenter ignores variant, and the other styles handle
	/// only variants 1 to 3.
	/// </summary>
	internal static ArrayList BuildBorderShapes(Color startColor, Color endColor, RectangleF bounds, BorderStyle2 style, int variant)
	{
		ArrayList arrayList = new ArrayList();
		// Both locals are reused by every case, each reassigned before its SetFill call.
		Stroke gradient = null;
		GeometryHelper2 shape = null;
		switch (style)
		{
		case BorderStyle2.DiagonalUp:
			switch (variant)
			{
			case 1:
				gradient = new GradientLine(new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right, bounds.Bottom), startColor, endColor, 1f);
				shape = GeometryHelper2.CreateShape(bounds);
				shape.SetFill(gradient);
				arrayList.Add(shape);
				break;
			case 2:
				gradient = new GradientLine(new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Top), startColor, endColor, 1f);
				shape = GeometryHelper2.CreateShape(bounds);
				shape.SetFill(gradient);
				arrayList.Add(shape);
				break;
			case 3:
			{
				// offsetX equals Width·Height²/(Width²+Height²), and offsetY is
				// offsetX·Height/Width. For a 4×3 rectangle at the origin, sin² is 0.36, so
				// offsetX is 1.44 and offsetY is 1.08.
				double angle = Math.Atan2(bounds.Height, bounds.Width);
				float offsetX = (float)((double)bounds.Width * Math.Sin(angle) * Math.Sin(angle));
				float offsetY = (float)((double)offsetX * Math.Tan(angle));
				// The end point is the foot of the perpendicular from the top-right corner to the
				// diagonal from top-left to bottom-right. In the 4×3 example the axis runs from
				// (4,0) to (2.56,1.92), so the gradient runs straight across the triangle's width.
				gradient = new GradientLine(new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right - offsetX, bounds.Bottom - offsetY), startColor, endColor, 1f);
				shape = GeometryHelper2.CreatePolygon(bounds.Location, new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right, bounds.Bottom));
				shape.SetFill(gradient);
				arrayList.Add(shape);
				// The shape built from the two diagonal end points gets the solid endColor, the
				// colour passed second to both triangles' gradients.
				shape = GeometryHelper2.CreateShape(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Left, bounds.Top));
				shape.SetFill(new SolidFill(endColor));
				arrayList.Add(shape);
				// Mirror of the first triangle: in the 4×3 example the axis runs from (0,3) to the
				// diagonal at (1.44,1.08).
				gradient = new GradientLine(new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Left + offsetX, bounds.Top + offsetY), startColor, endColor, 1f);
				shape = GeometryHelper2.CreatePolygon(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Left, bounds.Bottom), bounds.Location);
				shape.SetFill(gradient);
				arrayList.Add(shape);
				break;
			}
			}
			break;
		case BorderStyle2.DiagonalDown:
			switch (variant)
			{
			case 1:
				gradient = new GradientLine(bounds.Location, new PointF(bounds.Right, bounds.Bottom), startColor, endColor, 1f);
				shape = GeometryHelper2.CreateShape(bounds);
				shape.SetFill(gradient);
				arrayList.Add(shape);
				break;
			case 2:
				gradient = new GradientLine(new PointF(bounds.Right, bounds.Bottom), bounds.Location, startColor, endColor, 1f);
				shape = GeometryHelper2.CreateShape(bounds);
				shape.SetFill(gradient);
				arrayList.Add(shape);
				break;
			case 3:
			{
				double angle = Math.Atan2(bounds.Height, bounds.Width);
				float offsetX = (float)((double)bounds.Width * Math.Sin(angle) * Math.Sin(angle));
				float offsetY = (float)((double)offsetX * Math.Tan(angle));
				// The diagonal here joins bottom-left to top-right. In the 4×3 example the axis
				// runs from (0,0) to the perpendicular foot (1.44,1.92).
				gradient = new GradientLine(bounds.Location, new PointF(bounds.Left + offsetX, bounds.Bottom - offsetY), startColor, endColor, 1f);
				shape = GeometryHelper2.CreatePolygon(bounds.Location, new PointF(bounds.Right, bounds.Top), new PointF(bounds.Left, bounds.Bottom));
				shape.SetFill(gradient);
				arrayList.Add(shape);
				shape = GeometryHelper2.CreateShape(new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Top));
				shape.SetFill(new SolidFill(endColor));
				arrayList.Add(shape);
				// From (4,3) to (2.56,1.08) in the 4×3 example, the nearest point on the same
				// diagonal.
				gradient = new GradientLine(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Right - offsetX, bounds.Top + offsetY), startColor, endColor, 1f);
				shape = GeometryHelper2.CreatePolygon(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Right, bounds.Top), new PointF(bounds.Left, bounds.Bottom));
				shape.SetFill(gradient);
				arrayList.Add(shape);
				break;
			}
			}
			break;
		case BorderStyle2.FromCenter:
		{
			// Every triangle below shares this centre as its apex, so the four of them tile the
			// rectangle.
			PointF pointF = new PointF((bounds.Left + bounds.Right) / 2f, (bounds.Top + bounds.Bottom) / 2f);
			PointF point = new PointF(bounds.Left, bounds.Top);
			PointF pointF2 = new PointF(bounds.Right, bounds.Top);
			PointF pointF3 = new PointF(bounds.Right, bounds.Bottom);
			PointF pointF4 = new PointF(bounds.Left, bounds.Bottom);
			// Unlike the other styles, endColor is passed first here, and each axis runs from the
			// outer edge toward the centre. This one is horizontal for the left triangle.
			gradient = new GradientLine(new PointF(bounds.Left, bounds.Top), new PointF(pointF.X, bounds.Top), endColor, startColor, 1f);
			shape = GeometryHelper2.CreatePolygon(point, pointF, pointF4);
			shape.SetFill(gradient);
			arrayList.Add(shape);
			// The top triangle's axis is vertical, from the top edge down to the centre's Y.
			gradient = new GradientLine(new PointF(bounds.Left, bounds.Top), new PointF(bounds.Left, pointF.Y), endColor, startColor, 1f);
			shape = GeometryHelper2.CreatePolygon(point, pointF, pointF2);
			shape.SetFill(gradient);
			arrayList.Add(shape);
			gradient = new GradientLine(new PointF(bounds.Right, bounds.Top), new PointF(pointF.X, bounds.Top), endColor, startColor, 1f);
			shape = GeometryHelper2.CreatePolygon(pointF2, pointF, pointF3);
			shape.SetFill(gradient);
			arrayList.Add(shape);
			// The bottom triangle's axis runs upward from the bottom edge to the centre's Y.
			gradient = new GradientLine(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Right, pointF.Y), endColor, startColor, 1f);
			shape = GeometryHelper2.CreatePolygon(pointF3, pointF, pointF4);
			shape.SetFill(gradient);
			arrayList.Add(shape);
			break;
		}
		case BorderStyle2.Horizontal:
			switch (variant)
			{
			case 1:
				// Despite the style's name, the axis is vertical, running from the top edge to the
				// bottom edge.
				gradient = new GradientLine(bounds.Location, new PointF(bounds.Left, bounds.Bottom), startColor, endColor, 1f);
				shape = GeometryHelper2.CreateShape(bounds);
				shape.SetFill(gradient);
				arrayList.Add(shape);
				break;
			case 2:
				gradient = new GradientLine(new PointF(bounds.Left, bounds.Bottom), bounds.Location, startColor, endColor, 1f);
				shape = GeometryHelper2.CreateShape(bounds);
				shape.SetFill(gradient);
				arrayList.Add(shape);
				break;
			case 3:
				// Two half-height bands, each with an axis from its outer edge to the middle line.
				// With Top 0 and Height 10, the bands cover 0–5 and 5–10 and both axes end at 5.
				gradient = new GradientLine(bounds.Location, new PointF(bounds.Left, bounds.Top + bounds.Height / 2f), startColor, endColor, 1f);
				shape = GeometryHelper2.CreateShape(new RectangleF(bounds.Left, bounds.Top, bounds.Width, bounds.Height / 2f));
				shape.SetFill(gradient);
				arrayList.Add(shape);
				gradient = new GradientLine(new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Left, bounds.Top + bounds.Height / 2f), startColor, endColor, 1f);
				shape = GeometryHelper2.CreateShape(new RectangleF(bounds.Left, bounds.Top + bounds.Height / 2f, bounds.Width, bounds.Height / 2f));
				shape.SetFill(gradient);
				arrayList.Add(shape);
				break;
			}
			break;
		case BorderStyle2.Vertical:
			switch (variant)
			{
			case 1:
				gradient = new GradientLine(bounds.Location, new PointF(bounds.Right, bounds.Top), startColor, endColor, 1f);
				shape = GeometryHelper2.CreateShape(bounds);
				shape.SetFill(gradient);
				arrayList.Add(shape);
				break;
			case 2:
				gradient = new GradientLine(new PointF(bounds.Right, bounds.Top), bounds.Location, startColor, endColor, 1f);
				shape = GeometryHelper2.CreateShape(bounds);
				shape.SetFill(gradient);
				arrayList.Add(shape);
				break;
			case 3:
				// Two half-width bands. Each axis runs from an outer side to the vertical middle
				// line at Right − Width/2.
				gradient = new GradientLine(bounds.Location, new PointF(bounds.Right - bounds.Width / 2f, bounds.Top), startColor, endColor, 1f);
				shape = GeometryHelper2.CreateShape(new RectangleF(bounds.Left, bounds.Top, bounds.Width / 2f, bounds.Height));
				shape.SetFill(gradient);
				arrayList.Add(shape);
				gradient = new GradientLine(new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right - bounds.Width / 2f, bounds.Top), startColor, endColor, 1f);
				shape = GeometryHelper2.CreateShape(new RectangleF(bounds.Left + bounds.Width / 2f, bounds.Top, bounds.Width / 2f, bounds.Height));
				shape.SetFill(gradient);
				arrayList.Add(shape);
				break;
			}
			break;
		}
		return arrayList;
	}
}
