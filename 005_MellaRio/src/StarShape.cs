/// <summary>
/// Returns a closed seven-vertex polygon spanning the bounds size, placed at float_4 and float_5,
/// with every vertex given as a fixed fraction of width and height. An int_3 of 2 or 3 puts a flat
/// edge on top, from 0.28 to 0.72 of the width, and a vertex at bottom centre. An int_3 of 1 or 4
/// flips it vertically, with a vertex at top centre and the flat edge at the bottom. E.g. width 100
/// and height 50 in case 1 give a top vertex at (50,0) and side vertices at y 32. For any other
/// int_3, all seven points stay at (0,0).
/// </summary>
internal class StarShape : ShapeBase
{
	internal StarShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
		: base(canvas, x, y, shape)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		float left = float_4;
		float top = float_5;
		float width = bounds.Width;
		float height = bounds.Height;
		System.Drawing.PointF[] points = new System.Drawing.PointF[7];
		switch (class1065_0.int_3)
		{
		case 2:
		case 3:
			points[0] = new System.Drawing.PointF(left + 0.28f * width, top);
			points[1] = new System.Drawing.PointF(left + 0.72f * width, top);
			points[2] = new System.Drawing.PointF(left + width, top + 0.36f * height);
			points[3] = new System.Drawing.PointF(left + 0.9f * width, top + 0.8f * height);
			points[4] = new System.Drawing.PointF(left + 0.5f * width, top + height);
			points[5] = new System.Drawing.PointF(left + 0.1f * width, top + 0.8f * height);
			points[6] = new System.Drawing.PointF(left, top + 0.36f * height);
			break;
		case 1:
		case 4:
			points[0] = new System.Drawing.PointF(left + 0.5f * width, top);
			points[1] = new System.Drawing.PointF(left + 0.9f * width, top + 0.2f * height);
			points[2] = new System.Drawing.PointF(left + width, top + 0.64f * height);
			points[3] = new System.Drawing.PointF(left + 0.72f * width, top + height);
			points[4] = new System.Drawing.PointF(left + 0.28f * width, top + height);
			points[5] = new System.Drawing.PointF(left, top + 0.64f * height);
			points[6] = new System.Drawing.PointF(left + 0.1f * width, top + 0.2f * height);
			break;
		}
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
