/// <summary>
/// Builds a tab outline from two straight edges and two half-ellipse arcs, each arc box 0.3 of the
/// width wide, and chooses between two layouts by element.arlj. Any value other than 1 to 4 returns
/// an empty path.
/// </summary>
internal class RoundedTabShape : ShapeElement {
	
	internal RoundedTabShape(RenderContext context, float x, float y, ShapeStyle3 style)
		: base(context, x, y, style) {
	}
	
	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		switch (element.arlj) {
		case 1:
		case 2:
			// Cases 1 and 2 put the left arc box at 0 to 0.3w and the right one at 0.85w to 1.15w,
			// which runs past the right edge.
			path.AddArc(left, top, 0.3f * width, height, 90f, 180f);
			path.AddLine(left + 0.15f * width, top, left + 0.85f * width, top);
			path.AddArc(left + 0.85f * width, top, 0.3f * width, height, 270f, -180f);
			path.AddLine(left + 0.85f * width, top + height, left + 0.15f * width, top + height);
			break;
		case 3:
		case 4:
			// Cases 3 and 4 put the right arc box at 0.7w to w and the left one at -0.15w to
			// 0.15w, which runs past the left edge.
			path.AddLine(left, top, left + 0.15f * width, top);
			path.AddArc(left + bounds.Width * 0.7f, top, 0.3f * width, height, 270f, 180f);
			path.AddLine(left + 0.85f * width, top + height, left, top + height);
			path.AddArc(left - 0.15f * width, top, 0.3f * width, height, 90f, -180f);
			break;
		}
		return path;
	}
}
