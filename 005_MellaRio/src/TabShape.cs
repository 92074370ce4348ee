/*
 * Builds a tab outline selected by Parent.zoom. Values 1 and 2 give a capsule with half-ellipse
 * ends. Values 3 and 4 give a rounded right end and a left side that curves inward, reaching 0.15
 * of the width at mid-height. Other values leave the path empty.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TabShape : ShapeBase2 {
	internal TabShape(IGraphicsCanvas canvas, float x, float y, DiagramElement element) : base(canvas, x, y, element) {
	}

	internal override GraphicsPath BuildPath(System.Drawing.RectangleF bounds) {
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		GraphicsPath path = new GraphicsPath();
		switch (Parent.zoom) {
			case 1:
			case 2:
				path.AddArc(x, y, 0.3f * width, height, 90f, 180f);
				path.AddLine(x + 0.15f * width, y, x + 0.85f * width, y);
				path.AddArc(x + 0.7f * width, y, 0.3f * width, height, 270f, 180f);
				path.AddLine(x + 0.85f * width, y + height, x + 0.15f * width, y + height);
				break;
			case 3:
			case 4:
				path.AddLine(x, y, x + 0.15f * width, y);
				path.AddArc(x + bounds.Width * 0.7f, y, 0.3f * width, height, 270f, 180f);
				path.AddLine(x + 0.85f * width, y + height, x, y + height);
				path.AddArc(x - 0.15f * width, y, 0.3f * width, height, 90f, -180f);
				break;
		}
		return path;
	}
}
