/*
 * Builds a closed seven-sided outline whose vertices are fixed fractions of the bounds' width and
 * height, offset from originalLeft and originalTop rather than from the bounds' own position.
 * transform.tmy picks the orientation; any value other than 1 to 4 leaves every point at (0,0),
 * giving a degenerate figure.
 */
using System.Drawing;
using System.Drawing.Drawing2D;


internal class HeptagonShape : ShapeBase2
	{
		internal HeptagonShape(RenderContext2 context, float left, float top, spr័ shape)
			: base(context, left, top, shape)
		{
		}

		internal override GraphicsPath CreateOutline(RectangleF bounds)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			float left = originalLeft;
			float top = originalTop;
			float width = bounds.Width;
			float height = bounds.Height;
			PointF[] points = new PointF[7];
			// Values 2 and 3 give a flat top edge and a bottom vertex; 1 and 4 give a top vertex
			// and a flat bottom edge, the first layout turned upside down.
			switch (transform.tmy)
			{
			case 2:
			case 3:
				// With a width of 100 the top edge runs from left + 28 to left + 72.
				points[0] = new PointF(left + 0.28f * width, top);
				points[1] = new PointF(left + 0.72f * width, top);
				points[2] = new PointF(left + width, top + 0.36f * height);
				points[3] = new PointF(left + 0.9f * width, top + 0.8f * height);
				points[4] = new PointF(left + 0.5f * width, top + height);
				points[5] = new PointF(left + 0.1f * width, top + 0.8f * height);
				points[6] = new PointF(left, top + 0.36f * height);
				break;
			case 1:
			case 4:
				points[0] = new PointF(left + 0.5f * width, top);
				points[1] = new PointF(left + 0.9f * width, top + 0.2f * height);
				points[2] = new PointF(left + width, top + 0.64f * height);
				points[3] = new PointF(left + 0.72f * width, top + height);
				points[4] = new PointF(left + 0.28f * width, top + height);
				points[5] = new PointF(left, top + 0.64f * height);
				points[6] = new PointF(left + 0.1f * width, top + 0.2f * height);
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
