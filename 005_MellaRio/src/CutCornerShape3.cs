/*
 * Builds the outline of a rectangle with some corners cut off diagonally and returns it as a
 * closed GraphicsPath. The painter's base class supplies ShapeData. The cut sizes come from the
 * adjust list in ShapeData.armr, scaled against the shorter side of the bounds, or from a fixed
 * default when armr is null. ShapeData.arme picks which corners are cut. Zero, one or two cut
 * sizes give a plain rectangle, a hexagon or an octagon.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CutCornerShape3 : ShapePainter2
{
    /// <summary>
    /// Passes all four arguments straight to the base painter; this class adds only path geometry.
    /// </summary>
    internal CutCornerShape3(RenderContext2 A_0, float A_1, float A_2, ShapeStyle5 A_3)
        : base(A_0, A_1, A_2, A_3)
    {
    }

	/// <summary>
	/// Returns a new path each call, joining the corner points in order around the box and closing
	/// the figure at the end.
	/// </summary>
	override internal GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
    {
		// Cut length from the first adjust value; stays zero unless the list has at least one
		// entry.
		float num1 = 0.0f;
		// Cut length from the second adjust value, and also holds the default cut when there is no
		// adjust data.
		float num2 = 0.0f;
		GraphicsPath graphicsPath = new GraphicsPath();
		// Six points serve the hexagon (two corners cut) and eight serve the octagon (all four
		// cut); an arme value outside the handled cases leaves the entries at the origin.
		PointF[] points1 = new PointF[6];
		PointF[] points2 = new PointF[8];
		if (ShapeData.armr == null)
		{
			// With no adjust data the cut is 16% of the shorter side, so a 100 by 50 box gives 8.
			num2 = Math.Min(A_0.Width, A_0.Height) * 0.16f;
			// Values 1 and 3 cut the top-right and bottom-left corners; 2 and 4 cut the top-left
			// and bottom-right.
			switch (ShapeData.arme)
			{
				case 1:
				case 3:
					points1[0] = new PointF(A_0.X, A_0.Y);
					points1[1] = new PointF(A_0.Right - num2, A_0.Y);
					points1[2] = new PointF(A_0.Right, num2 + A_0.Y);
					points1[3] = new PointF(A_0.Right, A_0.Bottom);
					points1[4] = new PointF(num2 + A_0.X, A_0.Bottom);
					points1[5] = new PointF(A_0.X, A_0.Bottom - num2);
					break;
				case 2:
				case 4:
					points1[0] = new PointF(num2 + A_0.X, A_0.Y);
					points1[1] = new PointF(A_0.Right, A_0.Y);
					points1[2] = new PointF(A_0.Right, A_0.Bottom - num2);
					points1[3] = new PointF(A_0.Right - num2, A_0.Bottom);
					points1[4] = new PointF(A_0.X, A_0.Bottom);
					points1[5] = new PointF(A_0.X, num2 + A_0.Y);
					break;
			}
			graphicsPath.AddLine(points1[0], points1[1]);
			graphicsPath.AddLine(points1[1], points1[2]);
			graphicsPath.AddLine(points1[2], points1[3]);
			graphicsPath.AddLine(points1[3], points1[4]);
			graphicsPath.AddLine(points1[4], points1[5]);
			graphicsPath.AddLine(points1[5], points1[0]);
		}
		else
		{
			if (ShapeData.armr.mmn.Count > 0)
			{
				// Adjust values are in units of 1/100000 of the shorter side, so 20000 on a 100 by
				// 50 box gives a cut of 10.
				num1 = Math.Min(A_0.Width, A_0.Height) * Convert.ToSingle((ShapeData.armr.mmn[0])) / 100000f;
				// A list holding a single value keeps the second cut at zero.
				num2 = Math.Min(A_0.Width, A_0.Height) * (ShapeData.armr.mmn.Count > 1 ? Convert.ToSingle((ShapeData.armr.mmn[1])) : 0f) / 100000f;
			}
			// An empty list, or both values zero, gives the bare rectangle.
			if (num1 == 0f && num2 == 0f)
			{
				graphicsPath.AddRectangle(A_0);
			}
			else if (num1 != 0f && num2 != 0f)
			{
				// For 1 and 3 the first cut goes on the top-left and bottom-right corners and the
				// second on the other two; 2 and 4 swap them.
				switch (ShapeData.arme)
				{
					case 1:
					case 3:
						points2[0] = new PointF(num1 + A_0.X, A_0.Y);
						points2[1] = new PointF(A_0.Right - num2, A_0.Y);
						points2[2] = new PointF(A_0.Right, num2 + A_0.Y);
						points2[3] = new PointF(A_0.Right, A_0.Bottom - num1);
						points2[4] = new PointF(A_0.Right - num1, A_0.Bottom);
						points2[5] = new PointF(num2 + A_0.X, A_0.Bottom);
						points2[6] = new PointF(A_0.X, A_0.Bottom - num2);
						points2[7] = new PointF(A_0.X, num1 + A_0.Y);
						break;
					case 2:
					case 4:
						points2[0] = new PointF(num2 + A_0.X, A_0.Y);
						points2[1] = new PointF(A_0.Right - num1, A_0.Y);
						points2[2] = new PointF(A_0.Right, num1 + A_0.Y);
						points2[3] = new PointF(A_0.Right, A_0.Bottom - num2);
						points2[4] = new PointF(A_0.Right - num2, A_0.Bottom);
						points2[5] = new PointF(num1 + A_0.X, A_0.Bottom);
						points2[6] = new PointF(A_0.X, A_0.Bottom - num1);
						points2[7] = new PointF(A_0.X, num2 + A_0.Y);
						break;
				}
				graphicsPath.AddLine(points2[0], points2[1]);
				graphicsPath.AddLine(points2[1], points2[2]);
				graphicsPath.AddLine(points2[2], points2[3]);
				graphicsPath.AddLine(points2[3], points2[4]);
				graphicsPath.AddLine(points2[4], points2[5]);
				graphicsPath.AddLine(points2[5], points2[6]);
				graphicsPath.AddLine(points2[6], points2[7]);
				graphicsPath.AddLine(points2[7], points2[0]);
			}
			else
			{
				// Only the first value is set here. Case 1 cuts just the bottom-right corner, case
				// 3 the top-left and bottom-right, and 2 and 4 the top-right and bottom-left.
				if (num2 == 0f)
				{
					switch (ShapeData.arme)
					{
						case 1:
							points1[0] = new PointF(A_0.X, A_0.Y);
							points1[1] = new PointF(A_0.Right, A_0.Y);
							points1[2] = new PointF(A_0.Right, A_0.Bottom - num1);
							points1[3] = new PointF(A_0.Right - num1, A_0.Bottom);
							points1[4] = new PointF(A_0.X, A_0.Bottom);
							points1[5] = new PointF(A_0.X, num1 + A_0.Y);
							break;
						case 2:
						case 4:
							points1[0] = new PointF(A_0.X, A_0.Y);
							points1[1] = new PointF(A_0.Right - num1, A_0.Y);
							points1[2] = new PointF(A_0.Right, num1 + A_0.Y);
							points1[3] = new PointF(A_0.Right, A_0.Bottom);
							points1[4] = new PointF(num1 + A_0.X, A_0.Bottom);
							points1[5] = new PointF(A_0.X, A_0.Bottom - num1);
							break;
						case 3:
							points1[0] = new PointF(num1 + A_0.X, A_0.Y);
							points1[1] = new PointF(A_0.Right, A_0.Y);
							points1[2] = new PointF(A_0.Right, A_0.Bottom - num1);
							points1[3] = new PointF(A_0.Right - num1, A_0.Bottom);
							points1[4] = new PointF(A_0.X, A_0.Bottom);
							points1[5] = new PointF(A_0.X, num1 + A_0.Y);
							break;
					}
				}
				else
				{
					// Only the second value is set, so the same corners as the default branch are
					// cut, by num2.
					switch (ShapeData.arme)
					{
						case 1:
						case 3:
							points1[0] = new PointF(A_0.X, A_0.Y);
							points1[1] = new PointF(A_0.Right - num2, A_0.Y);
							points1[2] = new PointF(A_0.Right, num2 + A_0.Y);
							points1[3] = new PointF(A_0.Right, A_0.Bottom);
							points1[4] = new PointF(num2 + A_0.X, A_0.Bottom);
							points1[5] = new PointF(A_0.X, A_0.Bottom - num2);
							break;
						case 2:
						case 4:
							points1[0] = new PointF(num2 + A_0.X, A_0.Y);
							points1[1] = new PointF(A_0.Right, A_0.Y);
							points1[2] = new PointF(A_0.Right, A_0.Bottom - num2);
							points1[3] = new PointF(A_0.Right - num2, A_0.Bottom);
							points1[4] = new PointF(A_0.X, A_0.Bottom);
							points1[5] = new PointF(A_0.X, num2 + A_0.Y);
							break;
					}
				}
				// Joins the six points edge by edge, with the last line returning to the first
				// point.
				graphicsPath.AddLine(points1[0], points1[1]);
				graphicsPath.AddLine(points1[1], points1[2]);
				graphicsPath.AddLine(points1[2], points1[3]);
				graphicsPath.AddLine(points1[3], points1[4]);
				graphicsPath.AddLine(points1[4], points1[5]);
				graphicsPath.AddLine(points1[5], points1[0]);
			}
		}
		// Closes the figure so fills and outlines treat it as one shape; the rectangle branch is
		// already closed by AddRectangle.
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
