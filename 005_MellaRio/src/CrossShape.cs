/*
 * Builds the outline of an upright plus sign inside the bounds, placed at the inherited left and
 * top offsets rather than at bounds.X and bounds.Y. Arm thickness comes from the first hyperlink
 * value when there is one, and otherwise from a default fraction of the shorter side. A thickness
 * of zero or less falls back to two open strokes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CrossShape : ShapeBase
{
	internal CrossShape(IGraphicsCanvas graphics, float offsetX, float offsetY, DrawingShape drawingShape)
		: base(graphics, offsetX, offsetY, drawingShape)
	{
	}

	internal override GraphicsPath CreateCrossPath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] points = new PointF[12];
		float thickness = 0f;
		// The default is 0.24153 times the shorter side, so 200 by 100 gives 24.153. A stored
		// value is multiplied by the shorter side and divided by adjustScale. Zero-size bounds
		// give zero and take the stroke branch.
		thickness = ((shape.hyperlink == null) ? (Math.Min(bounds.Width, bounds.Height) * 0.24153f) : ((shape.hyperlink.values.Count <= 0) ? (Math.Min(bounds.Width, bounds.Height) * 0.24153f) : (Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(shape.hyperlink.values[0]) / adjustScale)));
		if (thickness <= 0f)
		{
			// Each StartFigure keeps the horizontal and vertical strokes as separate figures, so
			// they are not joined into one polyline. Both strokes run from 13.5% to 86.5% of their
			// side.
			points[0] = new PointF(0.135f * bounds.Width + left, bounds.Height / 2f + top);
			points[1] = new PointF(bounds.Width / 2f + left, 0.135f * bounds.Height + top);
			points[2] = new PointF(0.865f * bounds.Width + left, bounds.Height / 2f + top);
			points[3] = new PointF(bounds.Width / 2f + left, 0.865f * bounds.Height + top);
			graphicsPath.AddLine(points[0], points[2]);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(points[1], points[3]);
			graphicsPath.StartFigure();
			return graphicsPath;
		}
		// The twelve corners go clockwise from the top edge of the left arm. For 200 by 100 with
		// thickness 24.153, the horizontal bar spans y 37.92 to 62.08 and x 27 to 173. The
		// vertical bar spans x 87.92 to 112.08 and y 13.5 to 86.5, before left and top are added.
		points[0] = new PointF(0.135f * bounds.Width + left, (bounds.Height - thickness) / 2f + top);
		points[1] = new PointF((bounds.Width - thickness) / 2f + left, (bounds.Height - thickness) / 2f + top);
		points[2] = new PointF((bounds.Width - thickness) / 2f + left, 0.135f * bounds.Height + top);
		points[3] = new PointF((bounds.Width - thickness) / 2f + thickness + left, 0.135f * bounds.Height + top);
		points[4] = new PointF((bounds.Width - thickness) / 2f + thickness + left, (bounds.Height - thickness) / 2f + top);
		points[5] = new PointF(0.865f * bounds.Width + left, (bounds.Height - thickness) / 2f + top);
		points[6] = new PointF(0.865f * bounds.Width + left, (bounds.Height - thickness) / 2f + thickness + top);
		points[7] = new PointF((bounds.Width - thickness) / 2f + thickness + left, (bounds.Height - thickness) / 2f + thickness + top);
		points[8] = new PointF((bounds.Width - thickness) / 2f + thickness + left, 0.865f * bounds.Height + top);
		points[9] = new PointF((bounds.Width - thickness) / 2f + left, 0.865f * bounds.Height + top);
		points[10] = new PointF((bounds.Width - thickness) / 2f + left, (bounds.Height - thickness) / 2f + thickness + top);
		points[11] = new PointF(0.135f * bounds.Width + left, (bounds.Height - thickness) / 2f + thickness + top);
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[7]);
		graphicsPath.AddLine(points[7], points[8]);
		graphicsPath.AddLine(points[8], points[9]);
		graphicsPath.AddLine(points[9], points[10]);
		graphicsPath.AddLine(points[10], points[11]);
		graphicsPath.AddLine(points[11], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
