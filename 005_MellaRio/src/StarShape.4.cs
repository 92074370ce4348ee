/// <summary>
/// Produces a fixed, irregular twelve-point burst outline that is stretched to fill whatever
/// rectangle it receives. CreatePath maps 24 fractional coordinates into the rectangle and adds
/// them as one polygon.
/// </summary>
internal class StarShape : ShapeBase
{
	internal StarShape(RenderContext opt, float margin1, float margin2, ShapeStyle style)
		: base(opt, margin1, margin2, style)
	{
	}

	/// <summary>
	/// Every point is left + fx*width, top + fy*height, so the shape scales separately on each axis
	/// and does not keep its aspect ratio.
	/// </summary>
	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF rect)
	{
		float left = rect.X;
		float top = rect.Y;
		float width = rect.Width;
		float height = rect.Height;
		// Entries alternate between outer tips at even indices and inner notches at odd indices,
		// running clockwise on screen from the upper-left tip.
		System.Drawing.PointF[] cc = new System.Drawing.PointF[24];
		// For a 100x80 rect at (10,20), this tip lands at (10+1.5, 20+8.4) = (11.5, 28.4).
		cc[0] = new System.Drawing.PointF(left + 0.015f * width, top + 0.105f * height);
		cc[1] = new System.Drawing.PointF(left + 0.3369f * width, top + 0.2916f * height);
		cc[2] = new System.Drawing.PointF(left + 0.3841f * width, top + 0.105f * height);
		cc[3] = new System.Drawing.PointF(left + 0.5f * width, top + 0.2682f * height);
		// This tip touches the top edge, and cc[10], cc[16] and cc[22] touch the right, bottom and
		// left edges, so the outline spans the full rectangle.
		cc[4] = new System.Drawing.PointF(left + 0.6717f * width, top + 0f * height);
		cc[5] = new System.Drawing.PointF(left + 0.6545f * width, top + 0.2478f * height);
		cc[6] = new System.Drawing.PointF(left + 0.8519f * width, top + 0.207f * height);
		cc[7] = new System.Drawing.PointF(left + 0.7725f * width, top + 0.3382f * height);
		cc[8] = new System.Drawing.PointF(left + 0.9742f * width, top + 0.3761f * height);
		cc[9] = new System.Drawing.PointF(left + 0.8155f * width, top + 0.484f * height);
		cc[10] = new System.Drawing.PointF(left + 1f * width, top + 0.6152f * height);
		cc[11] = new System.Drawing.PointF(left + 0.779f * width, top + 0.6006f * height);
		cc[12] = new System.Drawing.PointF(left + 0.8412f * width, top + 0.8367f * height);
		cc[13] = new System.Drawing.PointF(left + 0.6502f * width, top + 0.6706f * height);
		cc[14] = new System.Drawing.PointF(left + 0.6137f * width, top + 0.9155f * height);
		cc[15] = new System.Drawing.PointF(left + 0.4871f * width, top + 0.691f * height);
		cc[16] = new System.Drawing.PointF(left + 0.3927f * width, top + 1f * height);
		cc[17] = new System.Drawing.PointF(left + 0.3562f * width, top + 0.7201f * height);
		cc[18] = new System.Drawing.PointF(left + 0.221f * width, top + 0.8192f * height);
		cc[19] = new System.Drawing.PointF(left + 0.2618f * width, top + 0.6443f * height);
		cc[20] = new System.Drawing.PointF(left + 0.0064f * width, top + 0.6764f * height);
		cc[21] = new System.Drawing.PointF(left + 0.1695f * width, top + 0.5481f * height);
		cc[22] = new System.Drawing.PointF(left + 0f * width, top + 0.3994f * height);
		cc[23] = new System.Drawing.PointF(left + 0.2124f * width, top + 0.3557f * height);
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		// AddPolygon closes the figure itself, joining cc[23] back to cc[0].
		path.AddPolygon(cc);
		return path;
	}
}
