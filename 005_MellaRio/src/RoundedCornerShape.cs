/// <summary>
/// Builds the outline of a rectangle whose corners are rounded in diagonal pairs, as a closed
/// GraphicsPath. CreatePath takes one or two radii from parent.hyperlink.arrayList_0, or falls back
/// to one default radius. parent.int_3 then decides which radius goes on which diagonal. Corners
/// with a zero radius stay sharp. When neither radius is set, the result is the plain rectangle.
/// </summary>
internal class RoundedCornerShape : ShapeBase
{
	internal RoundedCornerShape(IGraphicsCanvas canvas, float width, float height, DrawingShape owner)
		: base(canvas, width, height, owner)
	{
	}

	/// <summary>
	/// Radii are scaled by the shorter side of bounds, so the same list values give proportionally
	/// equal corners at any size. Arcs are swept clockwise in GDI+ degrees: 180–270 is top-left,
	/// 270–360 top-right, 0–90 bottom-right and 90–180 bottom-left.
	/// </summary>
	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		float radius = 0f;
		float secondRadius = 0f;
		// The six vertices are filled only in the single-radius branches, where straight edges and
		// sharp corners are drawn explicitly.
		System.Drawing.PointF[] points = new System.Drawing.PointF[6];
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		if (parent.hyperlink != null)
		{
			if (parent.hyperlink.arrayList_0.Count > 0)
			{
				// The first list entry is scaled by the shorter side and divided by float_2. The
				// second entry is optional, and without it only one diagonal is rounded.
				radius = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(parent.hyperlink.arrayList_0[0]) / float_2;
				secondRadius = parent.hyperlink.arrayList_0.Count > 1 ? System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(parent.hyperlink.arrayList_0[1]) / float_2 : 0f;
			}
			else
			{
				// With no list entries, the default is 16% of the shorter side. For example,
				// bounds 100×60 give radius 9.6 and an arc square of 19.2.
				radius = System.Math.Min(bounds.Width, bounds.Height) * 0.16f;
				secondRadius = 0f;
			}
		}
		else
		{
			radius = System.Math.Min(bounds.Width, bounds.Height) * 0.16f;
			secondRadius = 0f;
		}
		// A negative first radius together with a zero second one also lands here, so no arcs with
		// negative size are built.
		if (radius <= 0f && secondRadius == 0f)
		{
			graphicsPath.AddRectangle(bounds);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// Both arc squares start at the top-left corner and are sized to the diameter. Each branch
		// then moves them corner by corner, so a rectangle may be moved only after its previous
		// arc has been added.
		System.Drawing.RectangleF arcRect = new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(radius * 2f, radius * 2f));
		System.Drawing.RectangleF secondArcRect = new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(secondRadius * 2f, secondRadius * 2f));
		// GraphicsPath joins consecutive arcs in one figure with straight lines, so four arcs
		// alone give all four edges. An int_3 value outside 1–4 adds nothing here, and an empty
		// path is returned.
		if (radius != 0f && secondRadius != 0f)
		{
			switch (parent.int_3)
			{
			// Cases 1 and 3 are identical: radius rounds top-left and bottom-right, and
			// secondRadius rounds top-right and bottom-left.
			case 1:
				graphicsPath.AddArc(arcRect, 180f, 90f);
				secondArcRect.X = bounds.Right - secondRadius * 2f;
				graphicsPath.AddArc(secondArcRect, 270f, 90f);
				// arcRect has already been used at top-left, so it can now move to bottom-right.
				// In the 100×60 example this places it at (80.8, 40.8).
				arcRect.X = bounds.Right - radius * 2f;
				arcRect.Y = bounds.Bottom - radius * 2f;
				graphicsPath.AddArc(arcRect, 0f, 90f);
				secondArcRect.X = bounds.Left;
				secondArcRect.Y = bounds.Bottom - secondRadius * 2f;
				graphicsPath.AddArc(secondArcRect, 90f, 90f);
				break;
			// Cases 2 and 4 swap the diagonals: secondRadius is at top-left and bottom-right, and
			// radius is at top-right and bottom-left.
			case 2:
				graphicsPath.AddArc(secondArcRect, 180f, 90f);
				arcRect.X = bounds.Right - radius * 2f;
				graphicsPath.AddArc(arcRect, 270f, 90f);
				secondArcRect.X = bounds.Right - secondRadius * 2f;
				secondArcRect.Y = bounds.Bottom - secondRadius * 2f;
				graphicsPath.AddArc(secondArcRect, 0f, 90f);
				arcRect.X = bounds.Left;
				arcRect.Y = bounds.Bottom - radius * 2f;
				graphicsPath.AddArc(arcRect, 90f, 90f);
				break;
			case 3:
				graphicsPath.AddArc(arcRect, 180f, 90f);
				secondArcRect.X = bounds.Right - secondRadius * 2f;
				graphicsPath.AddArc(secondArcRect, 270f, 90f);
				arcRect.X = bounds.Right - radius * 2f;
				arcRect.Y = bounds.Bottom - radius * 2f;
				graphicsPath.AddArc(arcRect, 0f, 90f);
				secondArcRect.X = bounds.Left;
				secondArcRect.Y = bounds.Bottom - secondRadius * 2f;
				graphicsPath.AddArc(secondArcRect, 90f, 90f);
				break;
			case 4:
				graphicsPath.AddArc(secondArcRect, 180f, 90f);
				arcRect.X = bounds.Right - radius * 2f;
				graphicsPath.AddArc(arcRect, 270f, 90f);
				secondArcRect.X = bounds.Right - secondRadius * 2f;
				secondArcRect.Y = bounds.Bottom - secondRadius * 2f;
				graphicsPath.AddArc(secondArcRect, 0f, 90f);
				arcRect.X = bounds.Left;
				arcRect.Y = bounds.Bottom - radius * 2f;
				graphicsPath.AddArc(arcRect, 90f, 90f);
				break;
			}
		}
		else if (radius != 0f && secondRadius == 0f)
		{
			// Only radius is set, so two corners are rounded and the other two are sharp. Odd
			// cases round top-left and bottom-right, and even cases round top-right and
			// bottom-left.
			switch (parent.int_3)
			{
			case 1:
				// In the 100×60 example, the vertices run (9.6,0), (100,0), (100,50.4), (90.4,60),
				// (0,60) and (0,9.6). These are where the arcs meet the edges and where the sharp
				// corners lie.
				points[0] = new System.Drawing.PointF(radius + bounds.X, bounds.Y);
				points[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
				points[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - radius);
				points[3] = new System.Drawing.PointF(bounds.Right - radius, bounds.Bottom);
				points[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
				points[5] = new System.Drawing.PointF(bounds.X, radius + bounds.Y);
				// The top-left arc comes first and ends at points[0], so the top edge continues
				// from exactly that point.
				graphicsPath.AddArc(arcRect, 180f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				arcRect.X = bounds.Right - radius * 2f;
				arcRect.Y = bounds.Bottom - radius * 2f;
				graphicsPath.AddArc(arcRect, 0f, 90f);
				graphicsPath.AddLine(points[3], points[4]);
				// The last edge ends at points[5], which is the start of the first arc, so
				// CloseFigure adds no visible segment.
				graphicsPath.AddLine(points[4], points[5]);
				break;
			case 2:
				// Here the figure starts at the sharp top-left corner instead of an arc. An
				// explicit line back to points[0] therefore ends it.
				points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
				points[1] = new System.Drawing.PointF(bounds.Right - radius, bounds.Y);
				points[2] = new System.Drawing.PointF(bounds.Right, radius + bounds.Y);
				points[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
				points[4] = new System.Drawing.PointF(radius + bounds.X, bounds.Bottom);
				points[5] = new System.Drawing.PointF(bounds.X, bounds.Bottom - radius);
				graphicsPath.AddLine(points[0], points[1]);
				arcRect.X = bounds.Right - radius * 2f;
				// arcRect keeps its original Y, so after moving only X it sits at the top-right
				// corner.
				graphicsPath.AddArc(arcRect, 270f, 90f);
				graphicsPath.AddLine(points[2], points[3]);
				graphicsPath.AddLine(points[3], points[4]);
				arcRect.X = bounds.Left;
				arcRect.Y = bounds.Bottom - radius * 2f;
				graphicsPath.AddArc(arcRect, 90f, 90f);
				// This line closes the left edge from the bottom-left arc up to the sharp top-left
				// start.
				graphicsPath.AddLine(points[5], points[0]);
				break;
			case 3:
				points[0] = new System.Drawing.PointF(radius + bounds.X, bounds.Y);
				points[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
				points[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - radius);
				points[3] = new System.Drawing.PointF(bounds.Right - radius, bounds.Bottom);
				points[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
				points[5] = new System.Drawing.PointF(bounds.X, radius + bounds.Y);
				graphicsPath.AddArc(arcRect, 180f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				arcRect.X = bounds.Right - radius * 2f;
				arcRect.Y = bounds.Bottom - radius * 2f;
				graphicsPath.AddArc(arcRect, 0f, 90f);
				graphicsPath.AddLine(points[3], points[4]);
				graphicsPath.AddLine(points[4], points[5]);
				break;
			case 4:
				points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
				points[1] = new System.Drawing.PointF(bounds.Right - radius, bounds.Y);
				points[2] = new System.Drawing.PointF(bounds.Right, radius + bounds.Y);
				points[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
				points[4] = new System.Drawing.PointF(radius + bounds.X, bounds.Bottom);
				points[5] = new System.Drawing.PointF(bounds.X, bounds.Bottom - radius);
				graphicsPath.AddLine(points[0], points[1]);
				arcRect.X = bounds.Right - radius * 2f;
				graphicsPath.AddArc(arcRect, 270f, 90f);
				graphicsPath.AddLine(points[2], points[3]);
				graphicsPath.AddLine(points[3], points[4]);
				arcRect.X = bounds.Left;
				arcRect.Y = bounds.Bottom - radius * 2f;
				graphicsPath.AddArc(arcRect, 90f, 90f);
				graphicsPath.AddLine(points[5], points[0]);
				break;
			}
		}
		else if (radius == 0f && secondRadius != 0f)
		{
			// Only secondRadius is set. Its diagonal is the opposite of the one radius takes for
			// the same int_3: odd cases round top-right and bottom-left, and even cases round
			// top-left and bottom-right.
			switch (parent.int_3)
			{
			case 1:
				points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
				// These vertices have the same layout as the even radius-only case, but use
				// secondRadius as the corner size.
				points[1] = new System.Drawing.PointF(bounds.Right - secondRadius, bounds.Y);
				points[2] = new System.Drawing.PointF(bounds.Right, secondRadius + bounds.Y);
				points[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
				points[4] = new System.Drawing.PointF(secondRadius + bounds.X, bounds.Bottom);
				points[5] = new System.Drawing.PointF(bounds.X, bounds.Bottom - secondRadius);
				graphicsPath.AddLine(points[0], points[1]);
				secondArcRect.X = bounds.Right - secondRadius * 2f;
				graphicsPath.AddArc(secondArcRect, 270f, 90f);
				graphicsPath.AddLine(points[2], points[3]);
				graphicsPath.AddLine(points[3], points[4]);
				secondArcRect.X = bounds.Left;
				secondArcRect.Y = bounds.Bottom - secondRadius * 2f;
				graphicsPath.AddArc(secondArcRect, 90f, 90f);
				graphicsPath.AddLine(points[5], points[0]);
				break;
			case 2:
				points[0] = new System.Drawing.PointF(secondRadius + bounds.X, bounds.Y);
				points[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
				points[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - secondRadius);
				points[3] = new System.Drawing.PointF(bounds.Right - secondRadius, bounds.Bottom);
				points[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
				points[5] = new System.Drawing.PointF(bounds.X, secondRadius + bounds.Y);
				// secondArcRect still sits at bounds.Location, which makes this the top-left arc
				// before it is moved to bottom-right.
				graphicsPath.AddArc(secondArcRect, 180f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				secondArcRect.X = bounds.Right - secondRadius * 2f;
				secondArcRect.Y = bounds.Bottom - secondRadius * 2f;
				graphicsPath.AddArc(secondArcRect, 0f, 90f);
				graphicsPath.AddLine(points[3], points[4]);
				graphicsPath.AddLine(points[4], points[5]);
				break;
			case 3:
				points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
				points[1] = new System.Drawing.PointF(bounds.Right - secondRadius, bounds.Y);
				points[2] = new System.Drawing.PointF(bounds.Right, secondRadius + bounds.Y);
				points[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
				points[4] = new System.Drawing.PointF(secondRadius + bounds.X, bounds.Bottom);
				points[5] = new System.Drawing.PointF(bounds.X, bounds.Bottom - secondRadius);
				graphicsPath.AddLine(points[0], points[1]);
				secondArcRect.X = bounds.Right - secondRadius * 2f;
				graphicsPath.AddArc(secondArcRect, 270f, 90f);
				graphicsPath.AddLine(points[2], points[3]);
				graphicsPath.AddLine(points[3], points[4]);
				secondArcRect.X = bounds.Left;
				secondArcRect.Y = bounds.Bottom - secondRadius * 2f;
				graphicsPath.AddArc(secondArcRect, 90f, 90f);
				graphicsPath.AddLine(points[5], points[0]);
				break;
			case 4:
				points[0] = new System.Drawing.PointF(secondRadius + bounds.X, bounds.Y);
				points[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
				points[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - secondRadius);
				points[3] = new System.Drawing.PointF(bounds.Right - secondRadius, bounds.Bottom);
				points[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
				points[5] = new System.Drawing.PointF(bounds.X, secondRadius + bounds.Y);
				graphicsPath.AddArc(secondArcRect, 180f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				secondArcRect.X = bounds.Right - secondRadius * 2f;
				secondArcRect.Y = bounds.Bottom - secondRadius * 2f;
				graphicsPath.AddArc(secondArcRect, 0f, 90f);
				graphicsPath.AddLine(points[3], points[4]);
				graphicsPath.AddLine(points[4], points[5]);
				break;
			}
		}
		// CloseFigure joins the last point back to the figure's start. In the two-radius branch,
		// this supplies the left edge between the bottom-left and top-left arcs.
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
