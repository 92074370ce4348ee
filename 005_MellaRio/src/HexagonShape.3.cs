/*
 * Builds a closed hexagon path inside the given bounds. The left and right points are cut in by an
 * inset equal to the shorter side times the first shape parameter divided by 21600, or 0.24 of the
 * shorter side if there is no parameter.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

#pragma warning disable
internal class HexagonShape : ShapeBase {
	#region tre

		internal HexagonShape(RenderContext context, float offsetX, float offsetY, ShapeStyle style) : base(context, offsetX, offsetY, style) {
		}

	#endregion

	internal override GraphicsPath __n5feceb66ffc86f38d952786c( RectangleF bounds)
	{
		GraphicsPath graphicsPath;
		float inset;
		PointF[] pointF;
		graphicsPath = new GraphicsPath();
		inset = 0f;
		if (ShapeHost.ausc.agss.Count > 0) {
			// Example: for 100x50 bounds and a parameter of 5400, the inset is 50*5400/21600 =
			// 12.5.
			inset = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle( ((ShapeParameter)ShapeHost.ausc.agss[0]).xze()) / 21600.0f;
		} else {
			inset = Math.Min(bounds.Width, bounds.Height) * 0.24f;
		}

		// A zero or negative inset falls back to a plain rectangle, which uses the bounds' own X
		// and Y.
		if (inset <= 0) {
			graphicsPath.AddRectangle(bounds);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}

		pointF = new PointF[6];
		// The hexagon's points are offset by hfa and hfb, not by bounds.X and bounds.Y.
		pointF[0] = new PointF(inset + hfa, hfb);
		pointF[1] = new PointF(bounds.Width - inset + hfa, hfb);
		pointF[2] = new PointF(bounds.Width + hfa, bounds.Height / 2 + hfb);
		pointF[3] = new PointF(bounds.Width - inset + hfa, bounds.Height + hfb);
		pointF[4] = new PointF(inset + hfa, bounds.Height + hfb);
		pointF[5] = new PointF(hfa, bounds.Height / 2 + hfb);
		graphicsPath.AddLine(pointF[0], pointF[1]);
		graphicsPath.AddLine(pointF[1], pointF[2]);
		graphicsPath.AddLine(pointF[2], pointF[3]);
		graphicsPath.AddLine(pointF[3], pointF[4]);
		graphicsPath.AddLine(pointF[4], pointF[5]);
		graphicsPath.AddLine(pointF[5], pointF[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
