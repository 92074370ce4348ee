/*
 * Draws leader lines from labels to target points and nudges an angular segment's bounds back
 * inside the canvas. The leader-line path classifies where the target lies relative to the label
 * and builds a two-segment route from one label edge. It widens that route by the pen and checks
 * it against obstacle paths, and only draws if the check passes. If the first route fails, four of
 * the eight outside positions try a second edge. The remaining static helpers supply the geometry
 * for both jobs: side classification, a point on a circle, and rectangle containment.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct spr᪵
{
	/// <summary>
	/// Draws at most one leader line. The route runs horizontally or vertically from a label anchor
	/// for leaderLength, then straight to target. It is drawn only when its widened outline passes
	/// IsClearOfObstacles and the first leg does not reach past the target. A target inside the
	/// label (position 0) draws nothing.
	/// </summary>
	private static void DrawLeaderLine(hh graphics, RectangleF plotArea, ArrayList obstacles, aui lineFormat, RectangleF labelBounds, PointF target, float leaderLength)
	{
		PointF center = new PointF(plotArea.X + plotArea.Width / 2f, plotArea.Y + plotArea.Height / 2f);
		// The tested route ends one unit beyond the target, pushed away from the plot centre on
		// each axis, while the drawn line stops exactly at target. For example, with centre
		// (100,100) and target (40,150), the test end is (39,151).
		PointF end = target;
		if (target.X < center.X)
		{
			end.X -= 1f;
		}
		else
		{
			end.X += 1f;
		}
		if (target.Y < center.Y)
		{
			end.Y -= 1f;
		}
		else
		{
			end.Y += 1f;
		}
		// Anchors sit one third of the way along an edge: a third of the height down on the left
		// and right edges, and a third of the width across on the top and bottom edges.
		PointF leftAnchor = new PointF(labelBounds.Left, labelBounds.Top + labelBounds.Height / 3f);
		PointF topAnchor = new PointF(labelBounds.Left + labelBounds.Width / 3f, labelBounds.Top);
		PointF rightAnchor = new PointF(labelBounds.Right, labelBounds.Top + labelBounds.Height / 3f);
		PointF bottomAnchor = new PointF(labelBounds.Left + labelBounds.Width / 3f, labelBounds.Bottom);
		// Strict comparisons decide the position, so a target lying exactly on an edge line counts
		// as level with the label.
		int position = GetRelativePosition(target, labelBounds);
		GraphicsPath path = new GraphicsPath();
		PointF bend = PointF.Empty;
		Pen pen = null;
		switch (position)
		{
		case 1:
			bend = new PointF(rightAnchor.X + leaderLength, rightAnchor.Y);
			path.AddLine(rightAnchor, bend);
			path.AddLine(bend, end);
			pen = lineFormat.ᜁ(path);
			// Widening turns the thin line into the area the pen actually covers, so obstacle
			// overlap accounts for line thickness.
			path.Widen(pen);
			// The bend must not pass the target horizontally; otherwise the second leg would
			// double back toward the label.
			if (IsClearOfObstacles(graphics, path, obstacles) && bend.X <= target.X)
			{
				GraphicsPath line = new GraphicsPath();
				line.AddLine(rightAnchor, bend);
				line.AddLine(bend, target);
				graphics.ᜀ(pen, line);
				line.Dispose();
			}
			break;
		case 2:
			bend = new PointF(rightAnchor.X + leaderLength, rightAnchor.Y);
			path.AddLine(rightAnchor, bend);
			path.AddLine(bend, end);
			pen = lineFormat.ᜁ(path);
			path.Widen(pen);
			if (IsClearOfObstacles(graphics, path, obstacles) && bend.X <= target.X)
			{
				GraphicsPath line = new GraphicsPath();
				line.AddLine(rightAnchor, bend);
				line.AddLine(bend, target);
				graphics.ᜀ(pen, line);
				line.Dispose();
				break;
			}
			// Fallback for a right-and-below target: try a vertical leg down from the bottom
			// anchor, which must not pass the target vertically.
			path = new GraphicsPath();
			bend = new PointF(bottomAnchor.X, bottomAnchor.Y + leaderLength);
			path.AddLine(bottomAnchor, bend);
			path.AddLine(bend, end);
			if (pen != null)
			{
				pen.Dispose();
			}
			pen = lineFormat.ᜁ(path);
			path.Widen(pen);
			if (IsClearOfObstacles(graphics, path, obstacles) && bend.Y <= target.Y)
			{
				GraphicsPath line = new GraphicsPath();
				line.AddLine(bottomAnchor, bend);
				line.AddLine(bend, target);
				graphics.ᜀ(pen, line);
				line.Dispose();
			}
			break;
		case 3:
			bend = new PointF(bottomAnchor.X, bottomAnchor.Y + leaderLength);
			path.AddLine(bottomAnchor, bend);
			path.AddLine(bend, end);
			pen = lineFormat.ᜁ(path);
			path.Widen(pen);
			if (IsClearOfObstacles(graphics, path, obstacles) && bend.Y <= target.Y)
			{
				GraphicsPath line = new GraphicsPath();
				line.AddLine(bottomAnchor, bend);
				line.AddLine(bend, target);
				graphics.ᜀ(pen, line);
				line.Dispose();
			}
			break;
		case 4:
			bend = new PointF(leftAnchor.X - leaderLength, leftAnchor.Y);
			path.AddLine(leftAnchor, bend);
			path.AddLine(bend, end);
			pen = lineFormat.ᜁ(path);
			path.Widen(pen);
			if (IsClearOfObstacles(graphics, path, obstacles) && bend.X >= target.X)
			{
				GraphicsPath line = new GraphicsPath();
				line.AddLine(leftAnchor, bend);
				line.AddLine(bend, target);
				graphics.ᜀ(pen, line);
				line.Dispose();
				break;
			}
			// Same fallback for a left-and-below target, again leaving from the bottom anchor.
			path = new GraphicsPath();
			bend = new PointF(bottomAnchor.X, bottomAnchor.Y + leaderLength);
			path.AddLine(bottomAnchor, bend);
			path.AddLine(bend, end);
			if (pen != null)
			{
				pen.Dispose();
			}
			pen = lineFormat.ᜁ(path);
			path.Widen(pen);
			if (IsClearOfObstacles(graphics, path, obstacles) && bend.Y <= target.Y)
			{
				GraphicsPath line = new GraphicsPath();
				line.AddLine(bottomAnchor, bend);
				line.AddLine(bend, target);
				graphics.ᜀ(pen, line);
				line.Dispose();
			}
			break;
		case 5:
			bend = new PointF(leftAnchor.X - leaderLength, leftAnchor.Y);
			path.AddLine(leftAnchor, bend);
			path.AddLine(bend, end);
			pen = lineFormat.ᜁ(path);
			path.Widen(pen);
			if (IsClearOfObstacles(graphics, path, obstacles) && bend.X >= target.X)
			{
				GraphicsPath line = new GraphicsPath();
				line.AddLine(leftAnchor, bend);
				line.AddLine(bend, target);
				graphics.ᜀ(pen, line);
				line.Dispose();
			}
			break;
		case 6:
			bend = new PointF(leftAnchor.X - leaderLength, leftAnchor.Y);
			path.AddLine(leftAnchor, bend);
			path.AddLine(bend, end);
			pen = lineFormat.ᜁ(path);
			path.Widen(pen);
			if (IsClearOfObstacles(graphics, path, obstacles) && bend.X >= target.X)
			{
				GraphicsPath line = new GraphicsPath();
				line.AddLine(leftAnchor, bend);
				line.AddLine(bend, target);
				graphics.ᜀ(pen, line);
				line.Dispose();
				break;
			}
			// Fallback for a left-and-above target: go up from the top anchor instead.
			path = new GraphicsPath();
			bend = new PointF(topAnchor.X, topAnchor.Y - leaderLength);
			path.AddLine(topAnchor, bend);
			path.AddLine(bend, end);
			if (pen != null)
			{
				pen.Dispose();
			}
			pen = lineFormat.ᜁ(path);
			path.Widen(pen);
			if (IsClearOfObstacles(graphics, path, obstacles) && bend.Y >= target.Y)
			{
				GraphicsPath line = new GraphicsPath();
				line.AddLine(topAnchor, bend);
				line.AddLine(bend, target);
				graphics.ᜀ(pen, line);
				line.Dispose();
			}
			break;
		case 7:
			bend = new PointF(topAnchor.X, topAnchor.Y - leaderLength);
			path.AddLine(topAnchor, bend);
			path.AddLine(bend, end);
			pen = lineFormat.ᜁ(path);
			path.Widen(pen);
			if (IsClearOfObstacles(graphics, path, obstacles) && bend.Y >= target.Y)
			{
				GraphicsPath line = new GraphicsPath();
				line.AddLine(topAnchor, bend);
				line.AddLine(bend, target);
				graphics.ᜀ(pen, line);
				line.Dispose();
			}
			break;
		case 8:
			bend = new PointF(rightAnchor.X + leaderLength, rightAnchor.Y);
			path.AddLine(rightAnchor, bend);
			path.AddLine(bend, end);
			pen = lineFormat.ᜁ(path);
			path.Widen(pen);
			if (IsClearOfObstacles(graphics, path, obstacles) && bend.X <= target.X)
			{
				GraphicsPath line = new GraphicsPath();
				line.AddLine(rightAnchor, bend);
				line.AddLine(bend, target);
				graphics.ᜀ(pen, line);
				line.Dispose();
				break;
			}
			// Fallback for a right-and-above target, also via the top anchor.
			path = new GraphicsPath();
			bend = new PointF(topAnchor.X, topAnchor.Y - leaderLength);
			path.AddLine(topAnchor, bend);
			path.AddLine(bend, end);
			if (pen != null)
			{
				pen.Dispose();
			}
			pen = lineFormat.ᜁ(path);
			path.Widen(pen);
			if (IsClearOfObstacles(graphics, path, obstacles) && bend.Y >= target.Y)
			{
				GraphicsPath line = new GraphicsPath();
				line.AddLine(topAnchor, bend);
				line.AddLine(bend, target);
				graphics.ᜀ(pen, line);
				line.Dispose();
			}
			break;
		}
		// Only the last pen created is still undisposed here. Each fallback disposes the first pen
		// before creating its own.
		if (pen != null)
		{
			pen.Dispose();
		}
	}

	/// <summary>
	/// Returns true for an empty obstacle list. Otherwise it builds, for each obstacle, the region
	/// where the path overlaps it, and returns false at the first one for which the graphics check
	/// fails. Every item in obstacles must be a GraphicsPath, or the foreach cast throws.
	/// </summary>
	private static bool IsClearOfObstacles(hh graphics, GraphicsPath path, ArrayList obstacles)
	{
		foreach (GraphicsPath item in obstacles)
		{
			// A fresh region is built per obstacle because Intersect changes the region in place.
			using (Region region = new Region(path))
			{
				region.Intersect(item);
				if (!graphics.ᜀ().ᜁ(region))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Codes the point's side of bounds in screen coordinates, where Y grows downward. 1 is right,
	/// 2 right-below, 3 below, 4 left-below, 5 left, 6 left-above, 7 above, 8 right-above, and 0
	/// inside or on the border. Example: with bounds (0,0,10,10) and point (15,20), Right 10 &lt;
	/// 15 and Bottom 10 &lt; 20 give 2.
	/// </summary>
	private static int GetRelativePosition(PointF point, RectangleF bounds)
	{
		if (bounds.Right < point.X)
		{
			if (bounds.Bottom < point.Y)
			{
				return 2;
			}
			if (bounds.Top > point.Y)
			{
				return 8;
			}
			return 1;
		}
		if (bounds.Left > point.X)
		{
			if (bounds.Bottom < point.Y)
			{
				return 4;
			}
			if (bounds.Top > point.Y)
			{
				return 6;
			}
			return 5;
		}
		// Reached only when the point is horizontally within the bounds, edges included.
		if (bounds.Bottom < point.Y)
		{
			return 3;
		}
		if (bounds.Top > point.Y)
		{
			return 7;
		}
		return 0;
	}

	/// <summary>
	/// Converts angle from degrees, wrapping it into one turn, and returns the point at radius from
	/// the centre. Angles run counterclockwise on screen.
	/// </summary>
	private static PointF GetPointOnCircle(double centerX, double centerY, double angle, double radius)
	{
		double radians = angle * Math.PI / 180.0 % (Math.PI * 2.0);
		double x = radius * Math.Cos(radians);
		double y = radius * Math.Sin(radians);
		x = centerX + x;
		// Y is subtracted because screen Y grows downward. Angle 90 with radius 10 around (0,0)
		// gives about (0,-10), directly above.
		y = centerY - y;
		return new PointF((float)x, (float)y);
	}

	/// <summary>
	/// Converts the integer rectangle so both overloads share one edge test.
	/// </summary>
	private static bool IsInside(RectangleF inner, Rectangle outer)
	{
		RectangleF outerF = new RectangleF(outer.X, outer.Y, outer.Width, outer.Height);
		return IsInside(inner, outerF);
	}

	private static bool IsInside(RectangleF inner, RectangleF outer)
	{
		// Touching edges still count as inside.
		return inner.Left >= outer.Left && inner.Right <= outer.Right && inner.Top >= outer.Top && inner.Bottom <= outer.Bottom;
	}

	/// <summary>
	/// Moves the segment's centre outward along the mid-angle (endAngle minus half the sweep) by
	/// explosion percent of half the width. The offset shrinks in steps of one percent until the
	/// bounds from ᜀ fit the canvas or the percentage reaches zero. The resulting shift is then
	/// handed to the graphics as a translation.
	/// </summary>
	private static void ApplyExplosionOffset(bkf dataPoint, RectangleF bounds, double startAngle, double sweepAngle, double endAngle)
	{
		ayk chart = dataPoint.ᜊ();
		hh graphics = chart.ᝅ();
		Rectangle canvas = new Rectangle(0, 0, chart.ᜢ(), chart.__n353581f5e56762bc03effb33());
		float explosion = dataPoint.__n8e460346e8391531988bbcb9();
		double centerX = bounds.X + bounds.Width / 2.0;
		double centerY = bounds.Y + bounds.Height / 2.0;
		double radius = bounds.Width / 2.0;
		// Example: width 200 gives radius 100, so explosion 20 gives offset 20. A mid-angle of 0
		// then moves the centre 20 units to the right.
		double offset = radius * explosion / 100.0;
		PointF shiftedCenter = GetPointOnCircle(centerX, centerY, endAngle - sweepAngle / 2.0, offset);
		RectangleF shifted = new RectangleF((float)(shiftedCenter.X - radius), (float)(shiftedCenter.Y - radius), bounds.Width, bounds.Height);
		RectangleF sliceBounds = ᜀ(shifted, startAngle, sweepAngle);
		if (explosion > 0f)
		{
			while (!IsInside(sliceBounds, canvas) && explosion > 0f)
			{
				explosion -= 1f;
				offset = radius * explosion / 100.0;
				shiftedCenter = GetPointOnCircle(centerX, centerY, endAngle - sweepAngle / 2.0, offset);
				shifted = new RectangleF((float)(shiftedCenter.X - radius), (float)(shiftedCenter.Y - radius), bounds.Width, bounds.Height);
				sliceBounds = ᜀ(shifted, startAngle, sweepAngle);
			}
		}
		else
		{
			// A negative explosion moves the centre the opposite way along the mid-angle, so it is
			// stepped up toward zero instead.
			while (!IsInside(sliceBounds, canvas) && explosion < 0f)
			{
				explosion += 1f;
				offset = radius * explosion / 100.0;
				shiftedCenter = GetPointOnCircle(centerX, centerY, endAngle - sweepAngle / 2.0, offset);
				shifted = new RectangleF((float)(shiftedCenter.X - radius), (float)(shiftedCenter.Y - radius), bounds.Width, bounds.Height);
				sliceBounds = ᜀ(shifted, startAngle, sweepAngle);
			}
		}
		// The translation is the final centre minus the original centre, so it is (0,0) when the
		// explosion was zero from the start.
		Matrix matrix = new Matrix();
		matrix.Translate((float)(shiftedCenter.X - centerX), (float)(shiftedCenter.Y - centerY));
		graphics.ᜁ(matrix);
	}
}
