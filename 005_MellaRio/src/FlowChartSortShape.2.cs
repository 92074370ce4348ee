/// <summary>
/// Builds the path for a given rectangle as a diamond with corners at the midpoints of its edges,
/// plus a horizontal line joining the left and right corners; a 100 by 60 rectangle at the origin
/// gives (50,0), (100,30), (50,60), (0,30) and a line along y=30.
/// </summary>
internal class FlowChartSortShape : dj
{
	internal FlowChartSortShape(hk A_0, float A_1, float A_2, spr៍ A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath ᜀ(System.Drawing.RectangleF A_0)
	{
		float x = A_0.X;
		float y = A_0.Y;
		float width = A_0.Width;
		float height = A_0.Height;
		System.Drawing.PointF[] polygon = new System.Drawing.PointF[4]
		{
			new System.Drawing.PointF(x + width / 2f, y),
			new System.Drawing.PointF(x + width, y + height / 2f),
			new System.Drawing.PointF(x + width / 2f, y + height),
			new System.Drawing.PointF(x, y + height / 2f)
		};
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath.AddPolygon(polygon);
		graphicsPath.AddLine(x, y + height / 2f, x + width, y + height / 2f);
		return graphicsPath;
	}
}
