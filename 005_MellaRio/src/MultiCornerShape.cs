/*
 * Builds a GraphicsPath outline for a rectangle with one rounded corner and a diagonal cut at the
 * other corner of the same horizontal edge; ShapeData.arme chooses which pair. The override first
 * derives two sizes from the shorter side of the bounds: the arc radius (first) and the cut length
 * (second). When ShapeData.armr is null, both sizes default to 16 percent. Otherwise they come
 * from the first two entries of its mmn list, read as parts of 100000. Depending on which sizes
 * are zero, it draws the round-and-cut outline, only the cut, only the rounded corner, or a plain
 * rectangle, and then closes the figure.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MultiCornerShape : ShapePainter2
{
	internal MultiCornerShape(RenderContext2 context, float firstValue, float secondValue, ShapeStyle5 style)
		: base(context, firstValue, secondValue, style)
	{
	}

	/// <summary>
	/// GraphicsPath joins consecutive arcs and lines in one figure with straight segments. Each
	/// case therefore adds only the arc and the edges that do not start where the previous segment
	/// ended. CloseFigure then draws the last edge back to the start.
	/// </summary>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float first = 0f;
		float second = 0f;
		float diameter = 0f;
		PointF[] points = new PointF[6];
		GraphicsPath graphicsPath = new GraphicsPath();
		// With no adjustment data, both sizes are 16 percent of the shorter side, so a 200 by 100
		// box gets a corner radius of 16 and a cut of 16.
		if (ShapeData.armr == null)
		{
			first = Math.Min(bounds.Width, bounds.Height) * 0.16f;
			second = Math.Min(bounds.Width, bounds.Height) * 0.16f;
			diameter = first * 2f;
			// The arc is drawn inside a square twice the radius wide, placed at the top-left and
			// moved by the cases below to the corner being rounded.
			SizeF defaultSize = new SizeF(diameter, diameter);
			RectangleF defaultRect = new RectangleF(bounds.Location, defaultSize);
			int defaultCorner = ShapeData.arme;
			// arme 1 rounds top-left and cuts top-right, 2 rounds bottom-left and cuts
			// bottom-right, 3 rounds bottom-right and cuts bottom-left, and 4 rounds top-right and
			// cuts top-left. Any other value matches no case, so the path is returned empty.
			switch (defaultCorner)
			{
			case 1:
				points[0] = new PointF(first + bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Right - second, bounds.Y);
				points[2] = new PointF(bounds.Right, second + bounds.Y);
				points[3] = new PointF(bounds.Right, bounds.Bottom);
				points[4] = new PointF(bounds.X, bounds.Bottom);
				points[5] = new PointF(bounds.X, first + bounds.Y);
				// Sweeping 90 degrees from 180 runs from the left side of the square to its top.
				// The join to points[1] forms the top edge, and CloseFigure later draws the left
				// edge from the bottom-left corner up to the arc start.
				graphicsPath.AddArc(defaultRect, 180f, 90f);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[2], points[3]);
				graphicsPath.AddLine(points[3], points[4]);
				break;
			case 2:
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Right, bounds.Y);
				points[2] = new PointF(bounds.Right, bounds.Bottom - second);
				points[3] = new PointF(bounds.Right - second, bounds.Bottom);
				points[4] = new PointF(first + bounds.X, bounds.Bottom);
				points[5] = new PointF(bounds.X, bounds.Bottom - first);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[2], points[3]);
				// Moving the square down by one diameter puts the 90-to-180 sweep on the
				// bottom-left corner, running from the bottom edge up to the left edge.
				defaultRect.Y = bounds.Bottom - diameter;
				graphicsPath.AddArc(defaultRect, 90f, 90f);
				break;
			case 3:
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Right, bounds.Y);
				points[2] = new PointF(bounds.Right, bounds.Bottom - first);
				points[3] = new PointF(bounds.Right - first, bounds.Bottom);
				points[4] = new PointF(second + bounds.X, bounds.Bottom);
				points[5] = new PointF(bounds.X, bounds.Bottom - second);
				graphicsPath.AddLine(points[0], points[1]);
				// With the square in the bottom-right corner, the 0-to-90 sweep runs from the
				// right edge to the bottom edge. The join to points[4] then forms the bottom edge
				// before the diagonal cut at bottom-left.
				defaultRect.X = bounds.Right - diameter;
				defaultRect.Y = bounds.Bottom - diameter;
				graphicsPath.AddArc(defaultRect, 0f, 90f);
				graphicsPath.AddLine(points[4], points[5]);
				graphicsPath.AddLine(points[5], points[0]);
				break;
			case 4:
				points[0] = new PointF(second + bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Right - first, bounds.Y);
				points[2] = new PointF(bounds.Right, first + bounds.Y);
				points[3] = new PointF(bounds.Right, bounds.Bottom);
				points[4] = new PointF(bounds.X, bounds.Bottom);
				points[5] = new PointF(bounds.X, second + bounds.Y);
				// The 270-to-360 sweep in the top-right square rounds that corner, and the last
				// line, from points[5] to points[0], is the diagonal cut at top-left.
				defaultRect.X = bounds.Right - diameter;
				graphicsPath.AddArc(defaultRect, 270f, 90f);
				graphicsPath.AddLine(points[3], points[4]);
				graphicsPath.AddLine(points[4], points[5]);
				graphicsPath.AddLine(points[5], points[0]);
				break;
			}
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// An empty mmn list gives zero for both sizes, which leads to the plain rectangle below.
		if (ShapeData.armr.mmn.Count <= 0)
		{
			first = 0f;
			second = 0f;
		}
		else
		{
			// For example, bounds of 200 by 100 with mmn[0] of 25000 give first = 100 * 25000 /
			// 100000 = 25, a corner square 50 wide.
			first = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(ShapeData.armr.mmn[0]) / 100000f;
			// A list with a single entry keeps the second size at zero.
			second = Math.Min(bounds.Width, bounds.Height) * (ShapeData.armr.mmn.Count > 1 ? Convert.ToSingle(ShapeData.armr.mmn[1]) : 0f) / 100000f;
		}
		diameter = first * 2f;
		SizeF size = new SizeF(diameter, diameter);
		RectangleF rect = new RectangleF(bounds.Location, size);
		// With both sizes set, the drawn segments follow the same corner layout as the default
		// branch, only with sizes taken from the list.
		if (first != 0f && second != 0f)
		{
			int corner = ShapeData.arme;
			switch (corner)
			{
			case 1:
				points[0] = new PointF(first + bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Right - second, bounds.Y);
				points[2] = new PointF(bounds.Right, second + bounds.Y);
				points[3] = new PointF(bounds.Right, bounds.Bottom);
				points[4] = new PointF(bounds.X, bounds.Bottom);
				points[5] = new PointF(bounds.X, first + bounds.Y);
				graphicsPath.AddArc(rect, 180f, 90f);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[2], points[3]);
				graphicsPath.AddLine(points[3], points[4]);
				break;
			case 2:
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Right, bounds.Y);
				points[2] = new PointF(bounds.Right, bounds.Bottom - second);
				points[3] = new PointF(bounds.Right - second, bounds.Bottom);
				points[4] = new PointF(first + bounds.X, bounds.Bottom);
				points[5] = new PointF(bounds.X, bounds.Bottom - first);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[2], points[3]);
				rect.Y = bounds.Bottom - diameter;
				graphicsPath.AddArc(rect, 90f, 90f);
				break;
			case 3:
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Right, bounds.Y);
				points[2] = new PointF(bounds.Right, bounds.Bottom - first);
				points[3] = new PointF(bounds.Right - first, bounds.Bottom);
				points[4] = new PointF(second + bounds.X, bounds.Bottom);
				points[5] = new PointF(bounds.X, bounds.Bottom - second);
				graphicsPath.AddLine(points[0], points[1]);
				rect.X = bounds.Right - diameter;
				rect.Y = bounds.Bottom - diameter;
				graphicsPath.AddArc(rect, 0f, 90f);
				graphicsPath.AddLine(points[4], points[5]);
				graphicsPath.AddLine(points[5], points[0]);
				break;
			case 4:
				points[0] = new PointF(second + bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Right - first, bounds.Y);
				points[2] = new PointF(bounds.Right, first);
				points[3] = new PointF(bounds.Right, bounds.Bottom);
				points[4] = new PointF(bounds.X, bounds.Bottom);
				points[5] = new PointF(bounds.X, second + bounds.Y);
				rect.X = bounds.Right - diameter;
				graphicsPath.AddArc(rect, 270f, 90f);
				graphicsPath.AddLine(points[3], points[4]);
				graphicsPath.AddLine(points[4], points[5]);
				graphicsPath.AddLine(points[5], points[0]);
				break;
			}
		}
		else if (first == 0f && second != 0f)
		{
			// With only the cut set, the outline is a five-point polygon with the cut at the same
			// corner as in the round-and-cut case and all other corners square. For an arme value
			// outside 1 to 4, the points stay at (0, 0) and every line collapses to that point.
			int corner = ShapeData.arme;
			switch (corner)
			{
			case 1:
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Right - second, bounds.Y);
				points[2] = new PointF(bounds.Right, second + bounds.Y);
				points[3] = new PointF(bounds.Right, bounds.Bottom);
				points[4] = new PointF(bounds.X, bounds.Bottom);
				break;
			case 2:
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Right, bounds.Y);
				points[2] = new PointF(bounds.Right, bounds.Bottom - second);
				points[3] = new PointF(bounds.Right - second, bounds.Bottom);
				points[4] = new PointF(bounds.X, bounds.Bottom);
				break;
			case 3:
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Right, bounds.Y);
				points[2] = new PointF(bounds.Right, bounds.Bottom);
				points[3] = new PointF(second + bounds.X, bounds.Bottom);
				points[4] = new PointF(bounds.X, bounds.Bottom - second);
				break;
			case 4:
				points[0] = new PointF(second + bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Right, bounds.Y);
				points[2] = new PointF(bounds.Right, bounds.Bottom);
				points[3] = new PointF(bounds.X, bounds.Bottom);
				points[4] = new PointF(bounds.X, second + bounds.Y);
				break;
			}
			// Lines are added around all five points, so this outline is already complete before
			// CloseFigure.
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[3]);
			graphicsPath.AddLine(points[3], points[4]);
			graphicsPath.AddLine(points[4], points[0]);
		}
		else if (first != 0f)
		{
			// With only the radius set, the rounded corner sits where it does in the round-and-cut
			// case, and the corner that would have been cut stays square.
			int corner = ShapeData.arme;
			switch (corner)
			{
			case 1:
				points[0] = new PointF(first + bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Right, bounds.Y);
				points[2] = new PointF(bounds.Right, bounds.Bottom);
				points[3] = new PointF(bounds.X, bounds.Bottom);
				points[4] = new PointF(bounds.X, first + bounds.Y);
				graphicsPath.AddArc(rect, 180f, 90f);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[2], points[3]);
				break;
			case 2:
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Right, bounds.Y);
				points[2] = new PointF(bounds.Right, bounds.Bottom);
				points[3] = new PointF(first + bounds.X, bounds.Bottom);
				points[4] = new PointF(bounds.X, bounds.Bottom - first);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				rect.Y = bounds.Bottom - diameter;
				graphicsPath.AddArc(rect, 90f, 90f);
				break;
			case 3:
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Right, bounds.Y);
				points[2] = new PointF(bounds.Right, bounds.Bottom - first);
				points[3] = new PointF(bounds.Right - first, bounds.Bottom);
				points[4] = new PointF(bounds.X, bounds.Bottom);
				graphicsPath.AddLine(points[0], points[1]);
				rect.X = bounds.Right - diameter;
				rect.Y = bounds.Bottom - diameter;
				graphicsPath.AddArc(rect, 0f, 90f);
				graphicsPath.AddLine(points[3], points[4]);
				break;
			case 4:
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Right - first, bounds.Y);
				points[2] = new PointF(bounds.Right, first + bounds.Y);
				points[3] = new PointF(bounds.Right, bounds.Bottom);
				points[4] = new PointF(bounds.X, bounds.Bottom);
				rect.X = bounds.Right - diameter;
				graphicsPath.AddArc(rect, 270f, 90f);
				graphicsPath.AddLine(points[3], points[4]);
				graphicsPath.AddLine(points[4], points[0]);
				break;
			}
		}
		else
		{
			// Both sizes zero, whether from an empty list or from zero entries, gives a plain
			// rectangle.
			graphicsPath.AddRectangle(bounds);
		}
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
