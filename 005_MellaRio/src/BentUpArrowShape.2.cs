/// <summary>
/// Builds the outline of an arrow with a vertical head and shaft whose shaft bends into a bar along
/// the top or bottom edge, as one nine-point polygon fitted to the given bounds. GetPath first sets
/// three values from the host geometry's adjustments, read as fractions of 21600, or from fixed
/// default fractions. It then derives the shaft thickness and head position from those values.
/// Finally it places the points according to the host's FlipMode.
/// </summary>
internal class BentUpArrowShape : ShapeBase2
{
	internal BentUpArrowShape(RenderContext context, float width, float height, ShapeStyle2 style) : base(context, width, height, style)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath GetPath(System.Drawing.RectangleF bounds)
	{
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float shaftThickness = 0f;
		float headCenter = 0f;
		float headHeight = 0f;
		float adjust1 = 0f;
		float adjust2 = 0f;
		float adjust3 = 0f;
		System.Drawing.Drawing2D.GraphicsPath path;
		float headMargin;
		System.Drawing.PointF[] points;
		int direction;
		// The number of adjustments decides which values come from the geometry: one sets only
		// adjust1, two set adjust2 and adjust3, three set all of them, and any other count uses
		// only the defaults.
		if (ShapeHost.Geometry.Adjustments.Count == 1)
		{
			adjust1 = width * (System.Convert.ToSingle(((AdjustValue2)ShapeHost.Geometry.Adjustments[0]).GetValue()) / 21600f);
			adjust2 = width * 0.8565278f;
			adjust3 = height * 0.33185184f;
		}
		else if (ShapeHost.Geometry.Adjustments.Count == 2)
		{
			adjust1 = width * 0.41351852f;
			adjust2 = width * System.Convert.ToSingle(((AdjustValue2)ShapeHost.Geometry.Adjustments[0]).GetValue()) / 21600f;
			adjust3 = height * System.Convert.ToSingle(((AdjustValue2)ShapeHost.Geometry.Adjustments[1]).GetValue()) / 21600f;
		}
		else if (ShapeHost.Geometry.Adjustments.Count == 3)
		{
			adjust1 = width * (System.Convert.ToSingle(((AdjustValue2)ShapeHost.Geometry.Adjustments[0]).GetValue()) / 21600f);
			adjust2 = width * System.Convert.ToSingle(((AdjustValue2)ShapeHost.Geometry.Adjustments[1]).GetValue()) / 21600f;
			adjust3 = height * System.Convert.ToSingle(((AdjustValue2)ShapeHost.Geometry.Adjustments[2]).GetValue()) / 21600f;
		}
		else
		{
			adjust1 = width * 0.41351852f;
			adjust2 = width * 0.8565278f;
			adjust3 = height * 0.33185184f;
		}
		// With the defaults and width 100: width - adjust2 is 14.35, so shaftThickness = 100 -
		// 41.35 - 28.69 = 29.95 and headCenter = 14.35 + 14.98 = 29.32, which makes the head 58.65
		// wide.
		shaftThickness = width - adjust1 - 2f * (width - adjust2);
		headCenter = width - adjust2 + shaftThickness / 2f;
		headHeight = adjust3;
		path = new System.Drawing.Drawing2D.GraphicsPath();
		// This reduces to width - adjust2, the overhang of the head past each side of the shaft;
		// 14.35 in the example above.
		headMargin = headCenter - shaftThickness / 2f;
		points = new System.Drawing.PointF[9];
		direction = ShapeHost.FlipMode;
		// Points 0 to 2 are the head's base corner, tip and other base corner, 3 and 4 run down
		// the outer shaft edge, 5 and 6 close the bar's far end, and 7 and 8 go back up the inner
		// edge. In mode 1 the head sits at the right edge pointing up and the bar runs along the
		// bottom to the left edge.
		if (direction == 1)
		{
			points[0] = new System.Drawing.PointF(left + (width - 2f * headCenter), top + headHeight);
			points[1] = new System.Drawing.PointF(left + (width - headCenter), top);
			points[2] = new System.Drawing.PointF(left + width, top + headHeight);
			points[3] = new System.Drawing.PointF(left + (width - headMargin), top + headHeight);
			points[4] = new System.Drawing.PointF(left + (width - headMargin), top + height);
			points[5] = new System.Drawing.PointF(left, top + height);
			points[6] = new System.Drawing.PointF(left, top + (height - shaftThickness));
			points[7] = new System.Drawing.PointF(left + (width - shaftThickness - headMargin), top + (height - shaftThickness));
			points[8] = new System.Drawing.PointF(left + (width - shaftThickness - headMargin), top + headHeight);
		}
		else if (direction == 2)
		{
			points[0] = new System.Drawing.PointF(left + (width - 2f * headCenter), top + height - headHeight);
			points[1] = new System.Drawing.PointF(left + (width - headCenter), top + height);
			points[2] = new System.Drawing.PointF(left + width, top + height - headHeight);
			points[3] = new System.Drawing.PointF(left + (width - headMargin), top + height - headHeight);
			points[4] = new System.Drawing.PointF(left + (width - headMargin), top);
			points[5] = new System.Drawing.PointF(left, top);
			points[6] = new System.Drawing.PointF(left, top + shaftThickness);
			points[7] = new System.Drawing.PointF(left + (width - shaftThickness - headMargin), top + shaftThickness);
			points[8] = new System.Drawing.PointF(left + (width - shaftThickness - headMargin), top + height - headHeight);
		}
		else if (direction == 3)
		{
			points[0] = new System.Drawing.PointF(left + 2f * headCenter, top + height - headHeight);
			points[1] = new System.Drawing.PointF(left + headCenter, top + height);
			points[2] = new System.Drawing.PointF(left, top + height - headHeight);
			points[3] = new System.Drawing.PointF(left + headMargin, top + height - headHeight);
			points[4] = new System.Drawing.PointF(left + headMargin, top);
			points[5] = new System.Drawing.PointF(left + width, top);
			points[6] = new System.Drawing.PointF(left + width, top + shaftThickness);
			points[7] = new System.Drawing.PointF(left + shaftThickness + headMargin, top + shaftThickness);
			points[8] = new System.Drawing.PointF(left + shaftThickness + headMargin, top + height - headHeight);
		}
		else if (direction == 4)
		{
			points[0] = new System.Drawing.PointF(left + 2f * headCenter, top + headHeight);
			points[1] = new System.Drawing.PointF(left + headCenter, top);
			points[2] = new System.Drawing.PointF(left, top + headHeight);
			points[3] = new System.Drawing.PointF(left + headMargin, top + headHeight);
			points[4] = new System.Drawing.PointF(left + headMargin, top + height);
			points[5] = new System.Drawing.PointF(left + width, top + height);
			points[6] = new System.Drawing.PointF(left + width, top + height - shaftThickness);
			points[7] = new System.Drawing.PointF(left + shaftThickness + headMargin, top + height - shaftThickness);
			points[8] = new System.Drawing.PointF(left + shaftThickness + headMargin, top + headHeight);
		}
		// AddPolygon closes the figure from point 8 back to point 0, so the ninth point needs no
		// repeat of the first.
		path.AddPolygon(points);
		return path;
	}
}
