/*
 * Paints a cylinder shape into the shape's bounds as a rectangular body closed by ellipses whose
 * height is the cap height. The cap height comes from the first adjustment value, or is 17% of the
 * height by default. The fill pass and the outline pass repeat the same geometry. The fill goes
 * first so the outline lands on top, and then the base class draws the text. The direction picks
 * which end shows the whole cap ellipse: 1 or 4 put it at the top, 2 or 3 at the bottom.
 * Anti-aliasing is switched on while drawing, and the caller's smoothing mode is put back at the
 * end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CanShapePainter : ShapeBase2
{
	internal CanShapePainter(RenderContext2 context, float left, float top, ShapeFrame frame) : base(context, left, top, frame)
	{
	}

	internal override void Draw()
	{
		float x = this.originalLeft;
		float y = this.originalTop;
		// Width and height come from the transform's bounds while the position comes from
		// originalLeft and originalTop, so every point below is offset by those two values.
		float width = this.transform.GetBounds().Width;
		float height = this.transform.GetBounds().Height;
		RectangleF rectangleF = new RectangleF(x, y, width, height);
		// Saved here so it can be restored after the text is drawn.
		SmoothingMode smoothingMode = this.canvas.GetSmoothingMode();
		this.canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rectangleF);
		// The brush is built from the whole bounding rectangle, so a fill that depends on the path
		// spans the entire can rather than each piece separately.
		Brush brush = BrushFactory3.CreateBrush(this.transform.GetFill(), graphicsPath);
		Pen pen = BrushFactory3.CreatePen(this.transform.GetLine());
		float capHeight = 0f;
		// With no adjustments or an empty list, the cap is 17% of the height, e.g. height 100
		// gives 17. Otherwise the first value is scaled by 1/100000 against the shorter side:
		// width 80, height 120 and value 25000 give 80 * 25000 / 100000 = 20.
		if (this.transform.Adjustments == null)
		{
			capHeight = rectangleF.Height * 0.17f;
		}
		else if (this.transform.Adjustments.Values.Count <= 0)
		{
			capHeight = rectangleF.Height * 0.17f;
		}
		else
		{
			capHeight = Math.Min(rectangleF.Width, rectangleF.Height) * Convert.ToSingle(this.transform.Adjustments.Values[0]) / 100000f;
		}
		// These are the ends of the two straight sides, each at the vertical middle of a cap
		// ellipse; both passes refill them.
		PointF[] points = new PointF[4];
		if (!this.transform.GetFill().IsNoFill())
		{
			// A zero cap height, e.g. from an adjustment of 0, falls back to a plain rectangle.
			if (capHeight != 0f)
			{
				// While the cap height is non-zero, a direction outside 1 to 4 fills nothing here.
				int direction = this.transform.Direction;
				// Cap at the top: with top 0, height 100 and cap 17, the side lines run from y 8.5
				// to y 91.5 and the bottom ellipse starts at y 83.
				if (direction == 4 || direction == 1)
				{
					RectangleF capRect = new RectangleF(rectangleF.Location, new SizeF(rectangleF.Width, capHeight));
					RectangleF arcRect = new RectangleF(rectangleF.Location, new SizeF(rectangleF.Width, capHeight));
					points[0] = new PointF(this.originalLeft, capHeight / 2f + this.originalTop);
					points[1] = new PointF(rectangleF.Width + this.originalLeft, capHeight / 2f + this.originalTop);
					points[2] = new PointF(rectangleF.Width + this.originalLeft, capHeight + (rectangleF.Height - 2f * capHeight) + capHeight / 2f + this.originalTop);
					points[3] = new PointF(this.originalLeft, capHeight + (rectangleF.Height - 2f * capHeight) + capHeight / 2f + this.originalTop);
					// The top ellipse is filled whole as the lid, and the body path fills the
					// rest.
					this.canvas.FillEllipse(brush, capRect);
					GraphicsPath bodyPath = new GraphicsPath();
					// In screen coordinates a clockwise sweep from 0° to 180° traces the lower
					// half of the top ellipse, so the body starts just under the lid.
					bodyPath.AddArc(arcRect, 0f, 180f);
					bodyPath.AddLine(points[0], points[3]);
					// This moves the same ellipse down to top + height - capHeight. The negative
					// sweep from 180° back to 0° then traces its lower half, closing the body at
					// the base.
					arcRect.Y = capHeight + (rectangleF.Height - 2f * capHeight + this.originalTop);
					bodyPath.AddArc(arcRect, 180f, -180f);
					bodyPath.AddLine(points[2], points[1]);
					bodyPath.CloseFigure();
					this.canvas.FillPath(brush, bodyPath);
				}
				else if (direction == 3 || direction == 2)
				{
					// Cap at the bottom: the ellipse starts at top + height - capHeight, and the
					// side points swap ends so [0] and [1] sit at the bottom and [2] and [3] at
					// the top.
					RectangleF capRect = new RectangleF(rectangleF.Location.X, rectangleF.Location.Y + rectangleF.Height - capHeight, rectangleF.Width, capHeight);
					RectangleF arcRect = new RectangleF(rectangleF.Location.X, rectangleF.Location.Y + rectangleF.Height - capHeight, rectangleF.Width, capHeight);
					points[0] = new PointF(this.originalLeft, rectangleF.Height - capHeight / 2f + this.originalTop);
					points[1] = new PointF(rectangleF.Width + this.originalLeft, rectangleF.Height - capHeight / 2f + this.originalTop);
					points[2] = new PointF(rectangleF.Width + this.originalLeft, capHeight / 2f + this.originalTop);
					points[3] = new PointF(this.originalLeft, capHeight / 2f + this.originalTop);
					this.canvas.FillEllipse(brush, capRect);
					GraphicsPath bodyPath = new GraphicsPath();
					// The negative sweep from 0° takes the upper half of the bottom ellipse, the
					// edge where the body meets the lid.
					bodyPath.AddArc(arcRect, 0f, -180f);
					bodyPath.AddLine(points[0], points[3]);
					// The second arc uses the upper half of the top ellipse, so the body is closed
					// over the far end.
					arcRect.Y = this.originalTop;
					bodyPath.AddArc(arcRect, 180f, 180f);
					bodyPath.AddLine(points[2], points[1]);
					bodyPath.CloseFigure();
					this.canvas.FillPath(brush, bodyPath);
				}
			}
			else
			{
				this.canvas.FillRectangle(brush, rectangleF);
			}
		}
		// The outline repeats the fill geometry as separate strokes and comes after the fill so it
		// is not covered.
		if (!this.transform.GetLine().IsNoLine())
		{
			if (capHeight != 0f)
			{
				int direction = this.transform.Direction;
				if (direction == 4 || direction == 1)
				{
					RectangleF capRect = new RectangleF(rectangleF.Location, new SizeF(rectangleF.Width, capHeight));
					RectangleF arcRect = new RectangleF(rectangleF.Location, new SizeF(rectangleF.Width, capHeight));
					points[0] = new PointF(this.originalLeft, capHeight / 2f + this.originalTop);
					points[1] = new PointF(rectangleF.Width + this.originalLeft, capHeight / 2f + this.originalTop);
					points[2] = new PointF(rectangleF.Width + this.originalLeft, capHeight + (rectangleF.Height - 2f * capHeight) + capHeight / 2f + this.originalTop);
					points[3] = new PointF(this.originalLeft, capHeight + (rectangleF.Height - 2f * capHeight) + capHeight / 2f + this.originalTop);
					// The lid ellipse is stroked whole, and the two arcs then stroke the lower
					// halves of the top and bottom ellipses.
					this.canvas.DrawEllipse(pen, capRect);
					this.canvas.DrawArc(pen, arcRect, 0f, 180f);
					this.canvas.DrawLine(pen, points[0], points[3]);
					arcRect.Y = capHeight + (rectangleF.Height - 2f * capHeight + this.originalTop);
					this.canvas.DrawArc(pen, arcRect, 180f, -180f);
					this.canvas.DrawLine(pen, points[2], points[1]);
				}
				else if (direction == 3 || direction == 2)
				{
					RectangleF capRect = new RectangleF(rectangleF.Location.X, rectangleF.Location.Y + rectangleF.Height - capHeight, rectangleF.Width, capHeight);
					RectangleF arcRect = new RectangleF(rectangleF.Location.X, rectangleF.Location.Y + rectangleF.Height - capHeight, rectangleF.Width, capHeight);
					points[0] = new PointF(this.originalLeft, rectangleF.Height - capHeight / 2f + this.originalTop);
					points[1] = new PointF(rectangleF.Width + this.originalLeft, rectangleF.Height - capHeight / 2f + this.originalTop);
					points[2] = new PointF(rectangleF.Width + this.originalLeft, capHeight / 2f + this.originalTop);
					points[3] = new PointF(this.originalLeft, capHeight / 2f + this.originalTop);
					this.canvas.DrawEllipse(pen, capRect);
					this.canvas.DrawArc(pen, arcRect, 0f, -180f);
					this.canvas.DrawLine(pen, points[0], points[3]);
					arcRect.Y = this.originalTop;
					this.canvas.DrawArc(pen, arcRect, 180f, 180f);
					this.canvas.DrawLine(pen, points[2], points[1]);
				}
			}
			else
			{
				// Without a cap the outline is the bounding rectangle, with its coordinates
				// truncated to whole pixels by the int casts.
				this.canvas.DrawRectangle(pen, (int)x, (int)y, (int)width, (int)height);
			}
		}
		// The text goes over both fill and outline before the smoothing mode is restored.
		base.DrawText();
		this.canvas.SetSmoothingMode(smoothingMode);
	}
}
