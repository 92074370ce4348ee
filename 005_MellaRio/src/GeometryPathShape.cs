/*
 * Builds a closed block-arrow outline as a GraphicsPath from a shaft thickness and a head size,
 * taken from up to two adjustment values or from defaults tied to the bounds. All points are
 * offset by the inherited originX and originY, not by bounds.X or bounds.Y. Zero-thickness cases
 * return simpler open or triangular paths early, and otherwise ArrowDirection picks which end
 * carries the tip.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GeometryPathShape : ShapeElement
{
		internal GeometryPathShape(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style)
		{
		}

		/// <summary>
		/// num is the shaft thickness and num3 the shaft length measured from the flat end, so the
		/// head spans bounds.Width - num3 along x.
		/// </summary>
		internal override GraphicsPath CreatePath(RectangleF bounds)
		{
			float num;
			float num3;
			PointF[] points = new PointF[7];
			GraphicsPath graphicsPath = new GraphicsPath();
			if (element.Adjustments == null || element.Adjustments.Values.Count <= 0)
			{
				// With no adjustments the shaft is half the height; for W=200, H=100, num2=2 and
				// num3=200*(1-0.25)=150, leaving a 50-unit head.
				num = bounds.Height * 0.5f;
				float num2 = bounds.Width / bounds.Height;
				// Tall or square bounds pin the ratio to 1, so num3 becomes half the width and the
				// head takes the other half.
				if (bounds.Width < bounds.Height)
				{
					num2 = 1f;
				}
				num3 = bounds.Width * (1f - 50000f / (100000f * num2));
			}
			else
			{
				// Adjustment 0 is a share of the height in 100000ths, so 50000 gives half the
				// height.
				num = bounds.Height * Convert.ToSingle(element.Adjustments.Values[0]) / 100000f;
				float num2 = 1f;
				// num2 is the width-to-height ratio, at least 1, which makes adjustment 1 a head
				// length against the height: W=300, H=100, adj1=50000 gives num3=250 and a 50-unit
				// head.
				if (bounds.Width > bounds.Height)
				{
					num2 = bounds.Width / bounds.Height;
				}
				num3 = bounds.Width * (1f - (element.Adjustments.Values.Count > 1 ? Convert.ToSingle(element.Adjustments.Values[1]) : 50000f) / (100000f * num2));
			}
			// Zero thickness with no head draws an open horizontal midline plus the right edge,
			// without CloseFigure.
			if (num <= 0f && num3 == bounds.Width)
			{
				points[0] = new PointF(originX, bounds.Height / 2f + originY);
				points[1] = new PointF(bounds.Width + originX, originY);
				points[2] = new PointF(bounds.Width + originX, bounds.Height / 2f + originY);
				points[3] = new PointF(bounds.Width + originX, bounds.Height + originY);
				graphicsPath.AddLine(points[0], points[2]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[2], points[3]);
				return graphicsPath;
			}
			// Zero thickness with num3 at or below zero leaves only a triangle pointing right,
			// whatever ArrowDirection holds.
			if (num <= 0f && num3 <= 0f)
			{
				points[0] = new PointF(originX, originY);
				points[1] = new PointF(bounds.Width + originX, bounds.Height / 2f + originY);
				points[2] = new PointF(originX, bounds.Height + originY);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[2], points[0]);
				return graphicsPath;
			}
			switch (element.ArrowDirection)
			{
			// Directions 1 and 2 put the tip at the left edge's midpoint, with the shaft running
			// to the right edge.
			case 1:
			case 2:
			{
				points[0] = new PointF(originX, bounds.Height / 2f + originY);
				points[1] = new PointF(bounds.Width - num3 + originX, originY);
				points[2] = new PointF(bounds.Width - num3 + originX, (bounds.Height - num) / 2f + originY);
				points[3] = new PointF(bounds.Width + originX, (bounds.Height - num) / 2f + originY);
				points[4] = new PointF(bounds.Width + originX, (bounds.Height - num) / 2f + num + originY);
				points[5] = new PointF(bounds.Width - num3 + originX, bounds.Height - (bounds.Height - num) / 2f + originY);
				points[6] = new PointF(bounds.Width - num3 + originX, bounds.Height + originY);
				break;
			}
			// Directions 3 and 4 put the tip on the right; W=200, H=100, num=50, num3=150 gives
			// (0,25), (150,25), (150,0), (200,50), (150,100), (150,75), (0,75) before the origin
			// offset.
			case 3:
			case 4:
			{
				points[0] = new PointF(originX, (bounds.Height - num) / 2f + originY);
				points[1] = new PointF(num3 + originX, (bounds.Height - num) / 2f + originY);
				points[2] = new PointF(num3 + originX, originY);
				points[3] = new PointF(bounds.Width + originX, bounds.Height / 2f + originY);
				points[4] = new PointF(num3 + originX, bounds.Height + originY);
				points[5] = new PointF(num3 + originX, bounds.Height - (bounds.Height - num) / 2f + originY);
				points[6] = new PointF(originX, bounds.Height - (bounds.Height - num) / 2f + originY);
				break;
			}
			}
			// The seven edges follow array order and the last joins points[6] back to points[0].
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
