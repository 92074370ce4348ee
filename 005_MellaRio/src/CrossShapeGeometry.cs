/*
 * Builds a closed outline for a cross-like shape: a vertical bar running the full height of the
 * bounds, crossed by a horizontal bar that ends in a pointed head at the left edge and at the
 * right edge. BuildCrossOutline first sets four sizing values (insetX, headInsetY, headDepth and
 * insetY) from the parameter list on Parent.Controller or from built-in amounts. It then derives
 * the bar and head sizes from them and places 18 vertices. Each entry of the list is cast to
 * ShapeParameter: its method_2() code decides which value it replaces, and its method_0() value
 * divided by float_2 gives the amount.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CrossShapeGeometry : ShapeBase2
{
	internal CrossShapeGeometry(IGraphicsCanvas canvas, float x, float y, DiagramElement parent)
		: base(canvas, x, y, parent)
	{
	}

	/// <summary>
	/// Returns a new GraphicsPath holding one polygon. Every vertex is offset by bounds.X and
	/// bounds.Y, so the outline lands where the rectangle sits.
	/// </summary>
	internal override GraphicsPath BuildCrossOutline(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float barThickness = 0f;
		float headHalf = 0f;
		float arrowDepth = 0f;
		float stemWidth = 0f;
		float insetX = 0f;
		float headInsetY = 0f;
		float headDepth = 0f;
		float insetY = 0f;
		// Eighteen vertices, in this order: the left tip, the upper side of the left head, the top
		// of the vertical bar, the right head, the bottom of the vertical bar, and the lower side
		// of the left head.
		PointF[] points = new PointF[18];
		// The number of parameters picks the branch. Counts other than 1 to 4 keep every built-in
		// amount. One to three parameters replace only the values their codes name, for the code
		// combinations listed. Four parameters are read by position alone.
		switch (Parent.Controller.arrayList_0.Count)
		{
		default:
			// insetX is the gap from each side edge to the vertical bar. The built-in 0.25462964
			// of the width gives 50.93 on a 200-wide box, leaving a bar 98.15 wide.
			insetX = bounds.Width * 0.25462964f;
			// The other built-in amounts are fixed numbers divided by float_2, scaled by the
			// height or the width in the same way as parameter values.
			headInsetY = bounds.Height * 5200f / float_2;
			headDepth = bounds.Width * 2630f / float_2;
			insetY = bounds.Height * 8193f / float_2;
			break;
		case 1:
			// With a single parameter, codes 327, 328 and 329 replace insetX, headInsetY and
			// headDepth. Any other code reaches the last assignment and replaces insetY.
			if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327)
			{
				// Convert.ToSingle needs method_0() to hold something convertible to float.
				// Dividing the result by float_2 turns it into a fraction of the width.
				insetX = bounds.Width * (Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
				headInsetY = bounds.Height * 5200f / float_2;
				headDepth = bounds.Width * 2630f / float_2;
				insetY = bounds.Height * 8193f / float_2;
				break;
			}
			if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 328)
			{
				insetX = bounds.Width * 0.25462964f;
				headInsetY = bounds.Height * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2;
				headDepth = bounds.Width * 2630f / float_2;
				insetY = bounds.Height * 8193f / float_2;
				break;
			}
			if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 329)
			{
				insetX = bounds.Width * 0.25462964f;
				headInsetY = bounds.Height * 5200f / float_2;
				headDepth = bounds.Width * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2;
				insetY = bounds.Height * 8193f / float_2;
				break;
			}
			insetX = bounds.Width * 0.25462964f;
			headInsetY = bounds.Height * 5200f / float_2;
			headDepth = bounds.Width * 2630f / float_2;
			insetY = bounds.Height * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2;
			break;
		case 2:
			// The six pairs cover every ascending pair of codes 327 to 330. The first parameter
			// supplies the value for the lower code, and the second supplies the value for the
			// higher code.
			if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327 && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 328)
			{
				insetX = bounds.Width * (Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
				headInsetY = bounds.Height * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
				headDepth = bounds.Width * 2630f / float_2;
				insetY = bounds.Height * 8193f / float_2;
			}
			else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327 && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 329)
			{
				insetX = bounds.Width * (Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
				headInsetY = bounds.Height * 5200f / float_2;
				headDepth = bounds.Width * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
				insetY = bounds.Height * 8193f / float_2;
			}
			else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327 && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 330)
			{
				insetX = bounds.Width * (Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
				headInsetY = bounds.Height * 5200f / float_2;
				headDepth = bounds.Width * 2630f / float_2;
				insetY = bounds.Height * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
			}
			else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 328 && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 329)
			{
				insetX = bounds.Width * 0.25462964f;
				headInsetY = bounds.Height * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2;
				headDepth = bounds.Width * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
				insetY = bounds.Height * 8193f / float_2;
			}
			else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 328 && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 330)
			{
				insetX = bounds.Width * 0.25462964f;
				headInsetY = bounds.Height * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2;
				headDepth = bounds.Width * 2630f / float_2;
				insetY = bounds.Height * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
			}
			else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 329 && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 330)
			{
				insetX = bounds.Width * 0.25462964f;
				headInsetY = bounds.Height * 5200f / float_2;
				headDepth = bounds.Width * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2;
				insetY = bounds.Height * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
			}
			break;
		case 3:
			// Three parameters are matched against the four ascending triples. The value whose
			// code is absent keeps its built-in amount.
			if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327 && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 328 && ((ShapeParameter)Parent.Controller.arrayList_0[2]).method_2() == 329)
			{
				insetX = bounds.Width * (Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
				headInsetY = bounds.Height * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
				headDepth = bounds.Width * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[2]).method_0()) / float_2;
				insetY = bounds.Height * 8193f / float_2;
			}
			else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327 && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 329 && ((ShapeParameter)Parent.Controller.arrayList_0[2]).method_2() == 330)
			{
				insetX = bounds.Width * (Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
				headInsetY = bounds.Height * 5200f / float_2;
				headDepth = bounds.Width * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
				insetY = bounds.Height * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[2]).method_0()) / float_2;
			}
			else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 328 && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 329 && ((ShapeParameter)Parent.Controller.arrayList_0[2]).method_2() == 330)
			{
				insetX = bounds.Width * 0.25462964f;
				headInsetY = bounds.Height * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2;
				headDepth = bounds.Width * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
				insetY = bounds.Height * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[2]).method_0()) / float_2;
			}
			else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327 && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 328 && ((ShapeParameter)Parent.Controller.arrayList_0[2]).method_2() == 330)
			{
				insetX = bounds.Width * (Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
				headInsetY = bounds.Height * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
				headDepth = bounds.Width * 2630f / float_2;
				insetY = bounds.Height * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[2]).method_0()) / float_2;
			}
			break;
		case 4:
			// With four parameters no codes are checked: slot 0 gives insetX, slot 1 headInsetY,
			// slot 2 headDepth and slot 3 insetY.
			insetX = bounds.Width * (Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
			headInsetY = bounds.Height * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
			headDepth = bounds.Width * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[2]).method_0()) / float_2;
			insetY = bounds.Height * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[3]).method_0()) / float_2;
			break;
		}
		// barThickness is the height left after removing insetY above and below the bar. For
		// example, height 100 with insetY 35 gives a bar 30 thick.
		barThickness = bounds.Height - insetY * 2f;
		// headHalf is the distance from the middle line to each head's outer corner. With height
		// 100 and headInsetY 20, the heads reach 30 above and 30 below the middle.
		headHalf = bounds.Height / 2f - headInsetY;
		// The horizontal position of each head's base is arrowDepth in from its side edge, taken
		// directly from headDepth.
		arrowDepth = headDepth;
		// stemWidth is the vertical bar's width. The expression (Width - stemWidth) / 2 used below
		// equals insetX again, so the bar is centered horizontally.
		stemWidth = bounds.Width - insetX * 2f;
		// Left tip at mid-height. Points 1 to 3 trace the upper edge of the left head, then the
		// top of the horizontal bar up to the vertical bar.
		points[0] = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
		points[1] = new PointF(bounds.X + arrowDepth, bounds.Y + bounds.Height / 2f - headHalf);
		points[2] = new PointF(bounds.X + arrowDepth, bounds.Y + bounds.Height / 2f - barThickness / 2f);
		points[3] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f, bounds.Y + bounds.Height / 2f - barThickness / 2f);
		// Points 4 and 5 are the top corners of the vertical bar, which reaches the top edge
		// without a head.
		points[4] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f, bounds.Y);
		points[5] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f + stemWidth, bounds.Y);
		points[6] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f + stemWidth, bounds.Y + bounds.Height / 2f - barThickness / 2f);
		points[7] = new PointF(bounds.X + bounds.Width - arrowDepth, bounds.Y + bounds.Height / 2f - barThickness / 2f);
		points[8] = new PointF(bounds.X + bounds.Width - arrowDepth, bounds.Y + bounds.Height / 2f - headHalf);
		// Right tip at mid-height. Points 7 to 11 mirror the left head, with x measured arrowDepth
		// in from the right edge.
		points[9] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
		points[10] = new PointF(bounds.X + bounds.Width - arrowDepth, bounds.Y + bounds.Height / 2f + headHalf);
		// Subtracting half the thickness and then adding the whole of it puts this point on the
		// bar's lower edge, at mid-height plus barThickness / 2.
		points[11] = new PointF(bounds.X + bounds.Width - arrowDepth, bounds.Y + bounds.Height / 2f - barThickness / 2f + barThickness);
		points[12] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f + stemWidth, bounds.Y + bounds.Height / 2f - barThickness / 2f + barThickness);
		// Points 13 and 14 are the vertical bar's bottom corners, lying on the bottom edge.
		points[13] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f + stemWidth, bounds.Y + bounds.Height);
		points[14] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f, bounds.Y + bounds.Height);
		points[15] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f, bounds.Y + bounds.Height / 2f - barThickness / 2f + barThickness);
		points[16] = new PointF(bounds.X + arrowDepth, bounds.Y + bounds.Height / 2f - barThickness / 2f + barThickness);
		points[17] = new PointF(bounds.X + arrowDepth, bounds.Y + bounds.Height / 2f + headHalf);
		// AddPolygon joins point 17 back to point 0, so no closing segment is added by hand.
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
