internal partial class LineShape : ShapeBase
{
	internal LineShape(IGraphicsCanvas canvas, float x, float y, DrawingShape drawingShape)
		: base(canvas, x, y, drawingShape)
	{
	}

	/// <summary>
	/// Builds a one-segment path, or an empty path when the outline is hidden; the segment's start
	/// and end points follow lineDirection.
	/// </summary>
	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		if (!shape.Outline().IsHidden())
		{
			// A shape no wider than its outline weight becomes a vertical segment at the bounds'
			// horizontal midpoint; for example, width 1 with weight 2 takes this branch.
			if (shape.Width() <= shape.Outline().Weight())
			{
				System.Drawing.PointF point = new System.Drawing.PointF(shape.Left() + bounds.Right / 2f, shape.Top());
				System.Drawing.PointF point2 = new System.Drawing.PointF(shape.Left() + bounds.Right / 2f, shape.Top() + shape.Height());
				// Directions 1 and 4 run top to bottom; any other value runs bottom to top.
				if (shape.lineDirection != 1 && shape.lineDirection != 4)
				{
					graphicsPath.AddLine(point2, point);
				}
				else
				{
					graphicsPath.AddLine(point, point2);
				}
			}
			else if (shape.Height() <= shape.Outline().Weight())
			{
				System.Drawing.PointF point3 = new System.Drawing.PointF(shape.Left(), shape.Top() + bounds.Bottom / 2f);
				System.Drawing.PointF point4 = new System.Drawing.PointF(shape.Left() + shape.Width(), shape.Top() + bounds.Bottom / 2f);
				// Directions 1 and 2 run left to right; others run right to left.
				if (shape.lineDirection != 1 && shape.lineDirection != 2)
				{
					graphicsPath.AddLine(point4, point3);
				}
				else
				{
					graphicsPath.AddLine(point3, point4);
				}
			}
			else
			{
				System.Drawing.PointF point5 = new System.Drawing.PointF(bounds.X, bounds.Y);
				System.Drawing.PointF point6 = new System.Drawing.PointF(bounds.X, bounds.Height);
				System.Drawing.PointF point7 = new System.Drawing.PointF(bounds.Width, bounds.Height);
				System.Drawing.PointF point8 = new System.Drawing.PointF(bounds.Width, bounds.Y);
				// Diagonals: 1 runs top-left to bottom-right, 2 runs bottom-left to top-right, and
				// 3 and 4 reverse them. Any other value leaves the path empty.
				switch (shape.lineDirection)
				{
				case 1:
					graphicsPath.AddLine(point5, point7);
					break;
				case 2:
					graphicsPath.AddLine(point6, point8);
					break;
				case 3:
					graphicsPath.AddLine(point7, point5);
					break;
				case 4:
					graphicsPath.AddLine(point8, point6);
					break;
				}
			}
		}
		return graphicsPath;
	}

	internal override void RenderContent()
	{
		if (!shape.Outline().IsHidden())
		{
			// Draws the body 18 units below y, sized by the layout bounds.
			DrawBody(canvas, x, y + 18f, shape.LayoutBounds().Width, shape.LayoutBounds().Height);
		}
	}
}
