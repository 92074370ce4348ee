/// <summary>
/// Builds a path of two axis-aligned rectangles, one the size of bounds and one inset on every
/// side, or just bounds when the inset is not positive. The inset is the first entry of
/// ShapeModel.arlg.mld taken as parts of 100000 of the smaller side, or 13% of the height when arlg
/// is null or the list is empty.
/// </summary>
internal class RoundedFrameShape : ShapeBase
{
	internal RoundedFrameShape(RenderContext context, float offsetX, float offsetY, ShapeStyle2 style)
		: base(context, offsetX, offsetY, style)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] points = new System.Drawing.PointF[8];
		float inset = 0f;
		if (ShapeModel.arlg == null || ShapeModel.arlg.mld.Count <= 0)
		{
			inset = bounds.Height * 0.13f;
		}
		else
		{
			// For bounds 200 by 100 and an entry of 12500 the inset is 100 * 12500 / 100000 =
			// 12.5.
			inset = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f;
		}
		if (!(inset <= 0f))
		{
			// Corners come from hdp and hdq plus the width and height of bounds; bounds.X and
			// bounds.Y are not read here.
			points[0] = new System.Drawing.PointF(hdp, hdq);
			points[1] = new System.Drawing.PointF(bounds.Width + hdp, hdq);
			points[2] = new System.Drawing.PointF(bounds.Width + hdp, bounds.Height + hdq);
			points[3] = new System.Drawing.PointF(hdp, bounds.Height + hdq);
			points[4] = new System.Drawing.PointF(inset + hdp, inset + hdq);
			points[5] = new System.Drawing.PointF(bounds.Width - inset + hdp, inset + hdq);
			points[6] = new System.Drawing.PointF(bounds.Width - inset + hdp, bounds.Height - inset + hdq);
			points[7] = new System.Drawing.PointF(inset + hdp, bounds.Height - inset + hdq);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[3]);
			graphicsPath.AddLine(points[3], points[0]);
			// Two separate closed figures, so under GraphicsPath's default alternate fill mode the
			// inner rectangle forms a hole.
			graphicsPath.CloseFigure();
			graphicsPath.AddLine(points[4], points[5]);
			graphicsPath.AddLine(points[5], points[6]);
			graphicsPath.AddLine(points[6], points[7]);
			graphicsPath.AddLine(points[7], points[4]);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// With a zero or negative inset the path is just bounds as given.
		graphicsPath.AddRectangle(bounds);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
