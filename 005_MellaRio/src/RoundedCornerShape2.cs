/*
 * Builds a rectangle outline with rounded corners, taking up to two radii from the style's
 * adjustments. When both radii are set, all four corners become arcs and the variant picks which
 * diagonal gets which radius. With only one radius, a static helper rounds one diagonal pair and
 * leaves the other two corners square. The helpers fill the caller's six-slot point array as
 * scratch before adding segments, and BuildPath closes the figure afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedCornerShape2 : ShapePainter2
{
	internal RoundedCornerShape2(RenderContext2 A_0, float A_1, float A_2, ShapeStyle5 A_3) : base(A_0, A_1, A_2, A_3)
	{
	}

	internal override GraphicsPath BuildPath(RectangleF A_0)
	{
		float num = 0f;
		float num2 = 0f;
		PointF[] array = new PointF[6];
		GraphicsPath graphicsPath = new GraphicsPath();
		if (Style.Adjustments != null && Style.Adjustments.Values.Count > 0)
		{
			// Adjustment values are in 1/100000 of the shorter side, so a value of 16667 on a 120
			// by 60 box gives a radius of 10. A single value keeps the second radius at zero.
			num = Math.Min(A_0.Width, A_0.Height) * Convert.ToSingle(Style.Adjustments.Values[0]) / 100000f;
			num2 = Math.Min(A_0.Width, A_0.Height) * (Style.Adjustments.Values.Count > 1 ? Convert.ToSingle(Style.Adjustments.Values[1]) : 0f) / 100000f;
		}
		else
		{
			num = Math.Min(A_0.Width, A_0.Height) * 0.16f;
			num2 = 0f;
		}
		// With no radius at all the shape falls back to an unrounded rectangle.
		if (num <= 0f && num2 == 0f)
		{
			graphicsPath.AddRectangle(A_0);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// Each arc's bounding square is twice the radius, and GraphicsPath joins consecutive arcs
		// in one figure with straight lines, so four arcs alone make the outline. On a 120 by 60
		// box at the origin, a radius of 10 puts the bottom-right square at (100, 40).
		if (num != 0f && num2 != 0f)
		{
			RectangleF rect = new RectangleF(A_0.Location, new SizeF(num * 2f, num * 2f));
			RectangleF rect2 = new RectangleF(A_0.Location, new SizeF(num2 * 2f, num2 * 2f));
			switch (Style.Variant)
			{
			// Variants 1 and 3 give num to the top-left and bottom-right corners and num2 to the
			// other two; variants 2 and 4 swap them.
			case 1:
			case 3:
				graphicsPath.AddArc(rect, 180f, 90f);
				rect2.X = A_0.Right - num2 * 2f;
				graphicsPath.AddArc(rect2, 270f, 90f);
				rect.X = A_0.Right - num * 2f;
				rect.Y = A_0.Bottom - num * 2f;
				graphicsPath.AddArc(rect, 0f, 90f);
				rect2.X = A_0.Left;
				rect2.Y = A_0.Bottom - num2 * 2f;
				graphicsPath.AddArc(rect2, 90f, 90f);
				break;
			case 2:
			case 4:
				graphicsPath.AddArc(rect2, 180f, 90f);
				rect.X = A_0.Right - num * 2f;
				graphicsPath.AddArc(rect, 270f, 90f);
				rect2.X = A_0.Right - num2 * 2f;
				rect2.Y = A_0.Bottom - num2 * 2f;
				graphicsPath.AddArc(rect2, 0f, 90f);
				rect.X = A_0.Left;
				rect.Y = A_0.Bottom - num * 2f;
				graphicsPath.AddArc(rect, 90f, 90f);
				break;
			}
		}
		else if (num != 0f)
		{
			switch (Style.Variant)
			{
			case 1:
			case 3:
				AddTopLeftBottomRightCorners(graphicsPath, array, A_0, num);
				break;
			case 2:
			case 4:
				AddTopRightBottomLeftCorners(graphicsPath, array, A_0, num);
				break;
			}
		}
		else if (num2 != 0f)
		{
			// Under the same variant, a lone second radius rounds the opposite diagonal from a
			// lone first radius.
			switch (Style.Variant)
			{
			case 1:
			case 3:
				AddTopRightBottomLeftCorners(graphicsPath, array, A_0, num2);
				break;
			case 2:
			case 4:
				AddTopLeftBottomRightCorners(graphicsPath, array, A_0, num2);
				break;
			}
		}
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	/// <summary>
	/// Rounds the top-left and bottom-right corners, tracing clockwise; array[5] lands where the
	/// top-left arc starts, so the figure meets itself where it began.
	/// </summary>
	private static void AddTopLeftBottomRightCorners(GraphicsPath graphicsPath, PointF[] array, RectangleF A_0, float radius)
	{
		array[0] = new PointF(radius + A_0.X, A_0.Y);
		array[1] = new PointF(A_0.Right, A_0.Y);
		array[2] = new PointF(A_0.Right, A_0.Bottom - radius);
		array[3] = new PointF(A_0.Right - radius, A_0.Bottom);
		array[4] = new PointF(A_0.X, A_0.Bottom);
		array[5] = new PointF(A_0.X, radius + A_0.Y);
		RectangleF rect = new RectangleF(A_0.Location, new SizeF(radius * 2f, radius * 2f));
		graphicsPath.AddArc(rect, 180f, 90f);
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		rect.X = A_0.Right - radius * 2f;
		rect.Y = A_0.Bottom - radius * 2f;
		graphicsPath.AddArc(rect, 0f, 90f);
		graphicsPath.AddLine(array[3], array[4]);
		graphicsPath.AddLine(array[4], array[5]);
	}

	/// <summary>
	/// Rounds the top-right and bottom-left corners: the top edge leads into the top-right arc, the
	/// right and bottom edges lead into the bottom-left arc, and the last line returns to the
	/// square top-left corner.
	/// </summary>
	private static void AddTopRightBottomLeftCorners(GraphicsPath graphicsPath, PointF[] array, RectangleF A_0, float radius)
	{
		array[0] = new PointF(A_0.X, A_0.Y);
		array[1] = new PointF(A_0.Right - radius, A_0.Y);
		array[2] = new PointF(A_0.Right, radius + A_0.Y);
		array[3] = new PointF(A_0.Right, A_0.Bottom);
		array[4] = new PointF(radius + A_0.X, A_0.Bottom);
		array[5] = new PointF(A_0.X, A_0.Bottom - radius);
		RectangleF rect = new RectangleF(A_0.Location, new SizeF(radius * 2f, radius * 2f));
		graphicsPath.AddLine(array[0], array[1]);
		rect.X = A_0.Right - radius * 2f;
		graphicsPath.AddArc(rect, 270f, 90f);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[4]);
		rect.X = A_0.Left;
		rect.Y = A_0.Bottom - radius * 2f;
		graphicsPath.AddArc(rect, 90f, 90f);
		graphicsPath.AddLine(array[5], array[0]);
	}
}
