/// <summary>
/// Builds a closed four-point polygon path that fills bounds. One horizontal edge spans the full
/// width, and the opposite edge is inset by 20 percent of the width on each side.
/// ShapeContext.InitialState 1 or 4 puts the full edge on top, and 2 or 3 puts it at the bottom.
/// </summary>
internal class TrapezoidShape : ShapeBase2
	{
		internal TrapezoidShape(RenderContext context, float width, float height, ShapeStyle style)
			: base(context, width, height, style)
		{
		}

		internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
		{
			float x = bounds.X;
			float y = bounds.Y;
			float width = bounds.Width;
			float height = bounds.Height;
			System.Drawing.PointF[] points = new System.Drawing.PointF[4];
			// Any other state leaves all four points at (0,0), which gives a degenerate polygon.
			// Example: bounds (0,0,100,50) in state 1 gives (0,0), (100,0), (80,50), (20,50).
			switch (ShapeContext.InitialState)
			{
			case 1:
			case 4:
				points[0] = new System.Drawing.PointF(x, y);
				points[1] = new System.Drawing.PointF(x + width, y);
				points[2] = new System.Drawing.PointF(x + 0.8f * width, y + height);
				points[3] = new System.Drawing.PointF(x + 0.2f * width, y + height);
				break;
			case 2:
			case 3:
				points[0] = new System.Drawing.PointF(x + bounds.Width * 0.2f, y);
				points[1] = new System.Drawing.PointF(x + width * 0.8f, y);
				points[2] = new System.Drawing.PointF(x + width, y + height);
				points[3] = new System.Drawing.PointF(x, y + height);
				break;
			}
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			graphicsPath.AddPolygon(points);
			return graphicsPath;
		}
	}
