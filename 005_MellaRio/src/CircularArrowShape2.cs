/*
 * Builds a curved arrow in one of four mirrored placements chosen by Parent.zoom. Each placement
 * is an elliptical arc sweeping 300 degrees, followed by three straight segments that form a
 * corner head; the head's last point is the arc's own start point. Values of zoom outside 1 to 4
 * leave the path empty.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CircularArrowShape2 : ShapeBase2 {
	internal CircularArrowShape2(IGraphicsCanvas canvas, float x, float y, DiagramElement element) : base(canvas, x, y, element) {
	}

	internal override GraphicsPath BuildPath(RectangleF bounds) {
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		GraphicsPath path = new GraphicsPath();
		switch (Parent.zoom) {
			case 1:
				path.AddArc(x, y, width, height, 45f, -300f);
				// The tip is the ellipse point at 315. With cos positive and sin negative, it
				// lands at the centre plus 0.707 of each radius. For a 100 by 100 box at the
				// origin that is (85.36, 85.36), which is where the arc beginning at 45 starts.
				double tipX = x + width / 2f + width / 2f * Math.Cos(AngleConverter2.ToRadians(315.0));
				double tipY = y + height / 2f - height / 2f * Math.Sin(AngleConverter2.ToRadians(315.0));
				path.AddLine(x + width / 2f, y + height, x + width, y + height);
				path.AddLine(x + width, y + height, x + width, (float)tipY);
				path.AddLine(x + width, (float)tipY, (float)tipX, (float)tipY);
				break;
			case 2:
				path.AddArc(x, y, width, height, -45f, 300f);
				tipX = x + width / 2f + width / 2f * Math.Cos(AngleConverter2.ToRadians(315.0));
				tipY = y + height / 2f + height / 2f * Math.Sin(AngleConverter2.ToRadians(315.0));
				// This is the vertical mirror of case 1. The sine is added, so the tip sits above
				// the centre and the head is built along the top edge.
				path.AddLine(x + width / 2f, y, x + width, y);
				path.AddLine(x + width, y, x + width, (float)tipY);
				path.AddLine(x + width, (float)tipY, (float)tipX, (float)tipY);
				break;
			case 3:
				path.AddArc(x, y, width, height, 270f, 300f);
				tipX = x + width / 2f - width / 2f * Math.Cos(AngleConverter2.ToRadians(315.0));
				tipY = y + height / 2f + height / 2f * Math.Sin(AngleConverter2.ToRadians(315.0));
				path.AddLine((float)tipX, (float)tipY, x, (float)tipY);
				path.AddLine(x, (float)tipY, x, y);
				path.AddLine(x, y, x + width / 2f, y);
				break;
			case 4:
				path.AddArc(x, y, width, height, 90f, -300f);
				tipX = x + width / 2f - width / 2f * Math.Cos(AngleConverter2.ToRadians(315.0));
				tipY = y + height / 2f - height / 2f * Math.Sin(AngleConverter2.ToRadians(315.0));
				path.AddLine((float)tipX, (float)tipY, x, (float)tipY);
				path.AddLine(x, (float)tipY, x, y + height);
				path.AddLine(x, y + height, x + width / 2f, y + height);
				break;
		}
		return path;
	}
}
