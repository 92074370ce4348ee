/*
 * Builds a seven-point block arrow inside rect, with shaft width and shaft length taken from up to
 * two controller parameters or fixed default fractions. Before the normal outline, two degenerate
 * cases return early: a zero-width shaft running the full height, and a zero-width, zero-length
 * shaft that collapses to a triangle. Otherwise Parent.zoom picks the direction: 1 and 4 draw the
 * shaft at the top and the tip at the bottom centre, while 2 and 3 draw the tip at the top centre
 * and the shaft at the bottom.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DownNotchShape : ShapeBase2
{
	internal DownNotchShape(IGraphicsCanvas canvas, float x, float y, DiagramElement parent)
		: base(canvas, x, y, parent)
	{
	}

	internal override GraphicsPath BuildPath(RectangleF rect)
	{
		// Both lengths start at 1, but every branch of the switch below replaces them.
		float shaftWidth = 1f;
		float shaftLength = 1f;
		PointF[] points = new PointF[7];
		GraphicsPath graphicsPath = new GraphicsPath();
		switch (Parent.Controller.Parameters.Count)
		{
		case 1:
			// With a single value, id 327 sets the shaft length (measured from the top) and
			// any other id sets the side inset; the missing one takes its default fraction.
			if (((ShapeParameter)Parent.Controller.Parameters[0]).GetId() == 327)
			{
				// Example: a value of three quarters of geometryScale on a height of 100 gives
				// shaftLength 75.
				shaftLength = System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale * rect.Height;
				shaftWidth = rect.Width - 2f * (rect.Width * 0.24842593f);
			}
			else
			{
				shaftLength = rect.Height * 0.74819446f;
				// Any id other than 327 is read as the inset on each side: a quarter of
				// geometryScale on width 80 removes 20 from each side, leaving shaftWidth 40.
				shaftWidth = rect.Width - 2f * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale * rect.Width);
			}
			break;
		case 2:
			// Two parameters are used by position, not by id: index 0 gives the length and index 1
			// the inset.
			shaftWidth = rect.Width - 2f * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[1]).GetValue()) / geometryScale * rect.Width);
			// As in the single-value branch, this length is measured from the top, not subtracted
			// from the height.
			shaftLength = System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale * rect.Height;
			break;
		// No parameters, or more than two, use the default fractions on both axes.
		default:
			shaftLength = rect.Height * 0.74819446f;
			shaftWidth = rect.Width - 2f * (rect.Width * 0.24842593f);
			break;
		}
		// This test uses exact float equality. A value equal to geometryScale gives value /
		// geometryScale = 1, so shaftLength equals rect.Height exactly.
		if (shaftWidth <= 0f && shaftLength == rect.Height)
		{
			points[0] = new PointF(rect.X, rect.Y);
			points[1] = new PointF(rect.X + rect.Width / 2f, rect.Y);
			points[2] = new PointF(rect.Width + rect.X, rect.Y);
			points[3] = new PointF(rect.Width / 2f + rect.X, rect.Height + rect.Y);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			// No CloseFigure is called, so the result draws as lines: the top edge and a stem from
			// its midpoint to the bottom centre.
			graphicsPath.AddLine(points[1], points[3]);
			return graphicsPath;
		}
		// With no shaft width and no length, only the head remains, drawn as a triangle from the
		// top centre to both bottom corners.
		if (shaftWidth <= 0f && shaftLength <= 0f)
		{
			points[0] = new PointF(rect.Width / 2f + rect.X, rect.Y);
			points[1] = new PointF(rect.Width + rect.X, rect.Height + rect.Y);
			points[2] = new PointF(rect.X, rect.Height + rect.Y);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[0]);
			return graphicsPath;
		}
		// The shaft is centred: its left edge sits (rect.Width - shaftWidth) / 2 from rect.X, so
		// with width 80 and shaftWidth 40 it spans x 20 to 60.
		switch (Parent.zoom)
		{
		case 1:
			points[0] = new PointF((rect.Width - shaftWidth) / 2f + rect.X, rect.Y);
			points[1] = new PointF((rect.Width - shaftWidth) / 2f + shaftWidth + rect.X, rect.Y);
			points[2] = new PointF((rect.Width - shaftWidth) / 2f + shaftWidth + rect.X, shaftLength + rect.Y);
			points[3] = new PointF(rect.Width + rect.X, shaftLength + rect.Y);
			points[4] = new PointF(rect.Width / 2f + rect.X, rect.Height + rect.Y);
			points[5] = new PointF(rect.X, shaftLength + rect.Y);
			points[6] = new PointF((rect.Width - shaftWidth) / 2f + rect.X, shaftLength + rect.Y);
			break;
		// Zoom 2 and 3 flip vertically: the head base sits at rect.Height - shaftLength, so
		// shaftLength is then measured up from the bottom.
		case 2:
			points[0] = new PointF(rect.X, rect.Height - shaftLength + rect.Y);
			points[1] = new PointF(rect.Width / 2f + rect.X, rect.Y);
			points[2] = new PointF(rect.Width + rect.X, rect.Height - shaftLength + rect.Y);
			points[3] = new PointF((rect.Width - shaftWidth) / 2f + shaftWidth + rect.X, rect.Height - shaftLength + rect.Y);
			points[4] = new PointF((rect.Width - shaftWidth) / 2f + shaftWidth + rect.X, rect.Height + rect.Y);
			points[5] = new PointF((rect.Width - shaftWidth) / 2f + rect.X, rect.Height + rect.Y);
			points[6] = new PointF((rect.Width - shaftWidth) / 2f + rect.X, rect.Height - shaftLength + rect.Y);
			break;
		case 3:
			points[0] = new PointF(rect.X, rect.Height - shaftLength + rect.Y);
			points[1] = new PointF(rect.Width / 2f + rect.X, rect.Y);
			points[2] = new PointF(rect.Width + rect.X, rect.Height - shaftLength + rect.Y);
			points[3] = new PointF((rect.Width - shaftWidth) / 2f + shaftWidth + rect.X, rect.Height - shaftLength + rect.Y);
			points[4] = new PointF((rect.Width - shaftWidth) / 2f + shaftWidth + rect.X, rect.Height + rect.Y);
			points[5] = new PointF((rect.Width - shaftWidth) / 2f + rect.X, rect.Height + rect.Y);
			points[6] = new PointF((rect.Width - shaftWidth) / 2f + rect.X, rect.Height - shaftLength + rect.Y);
			break;
		case 4:
			points[0] = new PointF((rect.Width - shaftWidth) / 2f + rect.X, rect.Y);
			points[1] = new PointF((rect.Width - shaftWidth) / 2f + shaftWidth + rect.X, rect.Y);
			points[2] = new PointF((rect.Width - shaftWidth) / 2f + shaftWidth + rect.X, shaftLength + rect.Y);
			points[3] = new PointF(rect.Width + rect.X, shaftLength + rect.Y);
			points[4] = new PointF(rect.Width / 2f + rect.X, rect.Height + rect.Y);
			points[5] = new PointF(rect.X, shaftLength + rect.Y);
			points[6] = new PointF((rect.Width - shaftWidth) / 2f + rect.X, shaftLength + rect.Y);
			break;
		}
		// Any zoom other than 1 to 4 leaves all seven points at (0, 0).
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[0]);
		// The seven segments already return to points[0]; CloseFigure marks the figure as closed.
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
