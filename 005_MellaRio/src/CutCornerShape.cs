/*
 * Builds the closed outline of a rectangle with cut corners, inside the bounds passed to
 * CreatePath. The cut depths come from the entries of class1065_0.hyperlink.arrayList_0. Each
 * entry is scaled by the shorter side of bounds and divided by float_2. When hyperlink is null, a
 * fixed depth of 16% of the shorter side is used instead. class1065_0.int_3 picks which pair of
 * corners each depth applies to, and the chosen points are joined in order into one figure that
 * CreatePath returns.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
internal class CutCornerShape : ShapeBase
{
	internal CutCornerShape(IGraphicsCanvas canvas, float offsetX, float offsetY, DrawingShape shape)
		: base(canvas, offsetX, offsetY, shape)
	{
	}

	/// <summary>
	/// Returns a six-point outline when one pair of corners is cut and an eight-point outline when
	/// both pairs are cut. It returns the plain rectangle when both depths are zero or the list is
	/// empty, and a new GraphicsPath is built on each call.
	/// </summary>
	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		// num and num2 are distances measured inward along each edge from a corner, so a cut of
		// num removes a right triangle with both legs num.
		float num = 0f;
		float num2 = 0f;
		// array holds the six points of a shape with two cut corners and array2 the eight points
		// of one with four; each call fills at most one of them.
		PointF[] array = new PointF[6];
		PointF[] array2 = new PointF[8];
		GraphicsPath graphicsPath = new GraphicsPath();
		if (class1065_0.hyperlink != null)
		{
			if (class1065_0.hyperlink.arrayList_0.Count > 0)
			{
				// For example, bounds of 200 by 80 use 80 as the base, so an entry equal to
				// float_2 gives a depth of 80 and an entry of half of float_2 gives 40.
				num = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2;
				// This reads a second adjustment entry only when the list has one, so a
				// one-entry list leaves the second cut at zero.
				num2 = (class1065_0.hyperlink.arrayList_0.Count > 1) ? Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]) / float_2 : 0f;
			}
			else
			{
				num = 0f;
				num2 = 0f;
			}
			// With only the first depth set, int_3 of 1 or 4 cuts the two top corners and 2 or 3
			// cuts the two bottom corners, while the other two corners stay square.
			if (num != 0f && num2 == 0f)
			{
				switch (class1065_0.int_3)
				{
				case 1:
					array[0] = new PointF(num + bounds.X, bounds.Y);
					array[1] = new PointF(bounds.Right - num, bounds.Y);
					array[2] = new PointF(bounds.Right, num + bounds.Y);
					array[3] = new PointF(bounds.Right, bounds.Bottom);
					array[4] = new PointF(bounds.X, bounds.Bottom);
					array[5] = new PointF(bounds.X, num + bounds.Y);
					break;
				case 2:
					array[0] = new PointF(bounds.X, bounds.Y);
					array[1] = new PointF(bounds.Right, bounds.Y);
					array[2] = new PointF(bounds.Right, bounds.Bottom - num);
					array[3] = new PointF(bounds.Right - num, bounds.Bottom);
					array[4] = new PointF(num + bounds.X, bounds.Bottom);
					array[5] = new PointF(bounds.X, bounds.Bottom - num);
					break;
				case 3:
					array[0] = new PointF(bounds.X, bounds.Y);
					array[1] = new PointF(bounds.Right, bounds.Y);
					array[2] = new PointF(bounds.Right, bounds.Bottom - num);
					array[3] = new PointF(bounds.Right - num, bounds.Bottom);
					array[4] = new PointF(num + bounds.X, bounds.Bottom);
					array[5] = new PointF(bounds.X, bounds.Bottom - num);
					break;
				case 4:
					array[0] = new PointF(num + bounds.X, bounds.Y);
					array[1] = new PointF(bounds.Right - num, bounds.Y);
					array[2] = new PointF(bounds.Right, num + bounds.Y);
					array[3] = new PointF(bounds.Right, bounds.Bottom);
					array[4] = new PointF(bounds.X, bounds.Bottom);
					array[5] = new PointF(bounds.X, num + bounds.Y);
					break;
				}
				// The points run clockwise on screen starting from the top edge, and the last line
				// returns to array[0], so the lines meet up before CloseFigure.
				graphicsPath.AddLine(array[0], array[1]);
				graphicsPath.AddLine(array[1], array[2]);
				graphicsPath.AddLine(array[2], array[3]);
				graphicsPath.AddLine(array[3], array[4]);
				graphicsPath.AddLine(array[4], array[5]);
				graphicsPath.AddLine(array[5], array[0]);
			}
			else if (num == 0f && num2 != 0f)
			{
				// With only the second depth set, the corner pairs swap: int_3 of 1 or 4 cuts the
				// bottom corners and 2 or 3 cuts the top ones.
				switch (class1065_0.int_3)
				{
				case 1:
					array[0] = new PointF(bounds.X, bounds.Y);
					array[1] = new PointF(bounds.Right, bounds.Y);
					array[2] = new PointF(bounds.Right, bounds.Bottom - num2);
					array[3] = new PointF(bounds.Right - num2, bounds.Bottom);
					array[4] = new PointF(num2 + bounds.X, bounds.Bottom);
					array[5] = new PointF(bounds.X, bounds.Bottom - num2);
					break;
				case 2:
					array[0] = new PointF(num2 + bounds.X, bounds.Y);
					array[1] = new PointF(bounds.Right - num2, bounds.Y);
					array[2] = new PointF(bounds.Right, num2 + bounds.Y);
					array[3] = new PointF(bounds.Right, bounds.Bottom);
					array[4] = new PointF(bounds.X, bounds.Bottom);
					array[5] = new PointF(bounds.X, num2 + bounds.Y);
					break;
				case 3:
					array[0] = new PointF(num2 + bounds.X, bounds.Y);
					array[1] = new PointF(bounds.Right - num2, bounds.Y);
					array[2] = new PointF(bounds.Right, num2 + bounds.Y);
					array[3] = new PointF(bounds.Right, bounds.Bottom);
					array[4] = new PointF(bounds.X, bounds.Bottom);
					array[5] = new PointF(bounds.X, num2 + bounds.Y);
					break;
				case 4:
					array[0] = new PointF(bounds.X, bounds.Y);
					array[1] = new PointF(bounds.Right, bounds.Y);
					array[2] = new PointF(bounds.Right, bounds.Bottom - num2);
					array[3] = new PointF(bounds.Right - num2, bounds.Bottom);
					array[4] = new PointF(num2 + bounds.X, bounds.Bottom);
					array[5] = new PointF(bounds.X, bounds.Bottom - num2);
					break;
				}
				graphicsPath.AddLine(array[0], array[1]);
				graphicsPath.AddLine(array[1], array[2]);
				graphicsPath.AddLine(array[2], array[3]);
				graphicsPath.AddLine(array[3], array[4]);
				graphicsPath.AddLine(array[4], array[5]);
				graphicsPath.AddLine(array[5], array[0]);
			}
			else if (num != 0f && num2 != 0f)
			{
				// With both depths set, int_3 of 1 or 4 cuts the top corners by num and the bottom
				// ones by num2, while 2 or 3 put num2 at the top and num at the bottom. Example:
				// bounds at (0,0) sized 100 by 60 with num 10 and num2 5 under case 1 give (10,0),
				// (90,0), (100,10), (100,55), (95,60), (5,60), (0,55), (0,10).
				switch (class1065_0.int_3)
				{
				case 1:
					array2[0] = new PointF(num + bounds.X, bounds.Y);
					array2[1] = new PointF(bounds.Right - num, bounds.Y);
					array2[2] = new PointF(bounds.Right, num + bounds.Y);
					array2[3] = new PointF(bounds.Right, bounds.Bottom - num2);
					array2[4] = new PointF(bounds.Right - num2, bounds.Bottom);
					array2[5] = new PointF(num2 + bounds.X, bounds.Bottom);
					array2[6] = new PointF(bounds.X, bounds.Bottom - num2);
					array2[7] = new PointF(bounds.X, num + bounds.Y);
					break;
				case 2:
					array2[0] = new PointF(num2 + bounds.X, bounds.Y);
					array2[1] = new PointF(bounds.Right - num2, bounds.Y);
					array2[2] = new PointF(bounds.Right, num2 + bounds.Y);
					array2[3] = new PointF(bounds.Right, bounds.Bottom - num);
					array2[4] = new PointF(bounds.Right - num, bounds.Bottom);
					array2[5] = new PointF(num + bounds.X, bounds.Bottom);
					array2[6] = new PointF(bounds.X, bounds.Bottom - num);
					array2[7] = new PointF(bounds.X, num2 + bounds.Y);
					break;
				case 3:
					array2[0] = new PointF(num2 + bounds.X, bounds.Y);
					array2[1] = new PointF(bounds.Right - num2, bounds.Y);
					array2[2] = new PointF(bounds.Right, num2 + bounds.Y);
					array2[3] = new PointF(bounds.Right, bounds.Bottom - num);
					array2[4] = new PointF(bounds.Right - num, bounds.Bottom);
					array2[5] = new PointF(num + bounds.X, bounds.Bottom);
					array2[6] = new PointF(bounds.X, bounds.Bottom - num);
					array2[7] = new PointF(bounds.X, num2 + bounds.Y);
					break;
				case 4:
					array2[0] = new PointF(num + bounds.X, bounds.Y);
					array2[1] = new PointF(bounds.Right - num, bounds.Y);
					array2[2] = new PointF(bounds.Right, num + bounds.Y);
					array2[3] = new PointF(bounds.Right, bounds.Bottom - num2);
					array2[4] = new PointF(bounds.Right - num2, bounds.Bottom);
					array2[5] = new PointF(num2 + bounds.X, bounds.Bottom);
					array2[6] = new PointF(bounds.X, bounds.Bottom - num2);
					array2[7] = new PointF(bounds.X, num + bounds.Y);
					break;
				}
				graphicsPath.AddLine(array2[0], array2[1]);
				graphicsPath.AddLine(array2[1], array2[2]);
				graphicsPath.AddLine(array2[2], array2[3]);
				graphicsPath.AddLine(array2[3], array2[4]);
				graphicsPath.AddLine(array2[4], array2[5]);
				graphicsPath.AddLine(array2[5], array2[6]);
				graphicsPath.AddLine(array2[6], array2[7]);
				graphicsPath.AddLine(array2[7], array2[0]);
			}
			else
			{
				// This branch is reached when both depths are zero, including when arrayList_0 is
				// empty, so the outline falls back to the full bounds.
				graphicsPath.AddRectangle(bounds);
			}
		}
		else
		{
			// Without hyperlink, the depth is fixed and applied as in the one-depth case. For
			// example, bounds of 100 by 50 give num 8, so case 1 starts at (X+8, Y) and ends at
			// (X, Y+8).
			num = Math.Min(bounds.Width, bounds.Height) * 0.16f;
			switch (class1065_0.int_3)
			{
			case 1:
				array[0] = new PointF(num + bounds.X, bounds.Y);
				array[1] = new PointF(bounds.Right - num, bounds.Y);
				array[2] = new PointF(bounds.Right, num + bounds.Y);
				array[3] = new PointF(bounds.Right, bounds.Bottom);
				array[4] = new PointF(bounds.X, bounds.Bottom);
				array[5] = new PointF(bounds.X, num + bounds.Y);
				break;
			case 2:
				array[0] = new PointF(bounds.X, bounds.Y);
				array[1] = new PointF(bounds.Right, bounds.Y);
				array[2] = new PointF(bounds.Right, bounds.Bottom - num);
				array[3] = new PointF(bounds.Right - num, bounds.Bottom);
				array[4] = new PointF(num + bounds.X, bounds.Bottom);
				array[5] = new PointF(bounds.X, bounds.Bottom - num);
				break;
			case 3:
				array[0] = new PointF(bounds.X, bounds.Y);
				array[1] = new PointF(bounds.Right, bounds.Y);
				array[2] = new PointF(bounds.Right, bounds.Bottom - num);
				array[3] = new PointF(bounds.Right - num, bounds.Bottom);
				array[4] = new PointF(num + bounds.X, bounds.Bottom);
				array[5] = new PointF(bounds.X, bounds.Bottom - num);
				break;
			case 4:
				array[0] = new PointF(num + bounds.X, bounds.Y);
				array[1] = new PointF(bounds.Right - num, bounds.Y);
				array[2] = new PointF(bounds.Right, num + bounds.Y);
				array[3] = new PointF(bounds.Right, bounds.Bottom);
				array[4] = new PointF(bounds.X, bounds.Bottom);
				array[5] = new PointF(bounds.X, num + bounds.Y);
				break;
			}
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[3]);
			graphicsPath.AddLine(array[3], array[4]);
			graphicsPath.AddLine(array[4], array[5]);
			graphicsPath.AddLine(array[5], array[0]);
		}
		// Every branch above either ends its lines at the first point or adds a whole rectangle,
		// and CloseFigure then marks the figure closed so the start and end join as one vertex
		// when stroked.
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
