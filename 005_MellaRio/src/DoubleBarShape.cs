/*
 * Builds the outline of two horizontal bars, stacked and centred vertically in the given bounds,
 * for a shape drawn on an IGraphicsCanvas. The bars run from 13.5% to 86.5% of the width and are
 * moved by the offsets float_4 and float_5. Bar height and gap scale with the shorter side of the
 * bounds. They come from the parent's adjustment list when it has entries, and from fixed
 * fractions otherwise. Degenerate sizes produce lines instead of filled rectangles.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

internal class DoubleBarShape : ShapeBase
	{
		internal DoubleBarShape(IGraphicsCanvas canvas, float left, float top, DrawingShape shape) : base(canvas, left, top, shape)
		{
		}

		/// <summary>
		/// Returns a new path on each call. The caller gets two rectangle figures in the normal
		/// case, or line-only figures when the bar height or gap collapses.
		/// </summary>
		internal override System.Drawing.Drawing2D.GraphicsPath BuildPath(System.Drawing.RectangleF bounds)
		{
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			System.Drawing.PointF[] points = new System.Drawing.PointF[8];
			float barHeight = 0f;
			float gap = 0f;
			// With no hyperlink object, or an empty adjustment list, the bar height is 0.24562 of
			// the shorter side and the gap is 0.1176 of it.
			if (parent.hyperlink != null)
			{
				if (parent.hyperlink.arrayList_0.Count > 0)
				{
					// Adjustment values are scaled by float_2 against the shorter side; a list
					// holding only one entry keeps the default gap.
					barHeight = System.Math.Min(bounds.Width, bounds.Height) * global::System.Convert.ToSingle(parent.hyperlink.arrayList_0[0]) / float_2;
					gap = (parent.hyperlink.arrayList_0.Count > 1) ? (System.Math.Min(bounds.Width, bounds.Height) * global::System.Convert.ToSingle(parent.hyperlink.arrayList_0[1]) / float_2) : (System.Math.Min(bounds.Width, bounds.Height) * 0.1176f);
				}
				else
				{
					barHeight = System.Math.Min(bounds.Width, bounds.Height) * 0.24562f;
					gap = System.Math.Min(bounds.Width, bounds.Height) * 0.1176f;
				}
			}
			else
			{
				barHeight = System.Math.Min(bounds.Width, bounds.Height) * 0.24562f;
				gap = System.Math.Min(bounds.Width, bounds.Height) * 0.1176f;
			}
			// A non-positive bar height with a nonzero gap gives two open lines one gap apart,
			// centred on the middle of the bounds. StartFigure keeps the lines from being joined,
			// so there is no area to fill.
			if ((barHeight <= 0f) && (gap != 0f))
			{
				points[0] = new System.Drawing.PointF(0.135f * bounds.Width + float_4, (bounds.Height - gap) / 2f + float_5);
				points[1] = new System.Drawing.PointF(0.865f * bounds.Width + float_4, (bounds.Height - gap) / 2f + float_5);
				points[2] = new System.Drawing.PointF(0.135f * bounds.Width + float_4, (bounds.Height - gap) / 2f + gap + float_5);
				points[3] = new System.Drawing.PointF(0.865f * bounds.Width + float_4, (bounds.Height - gap) / 2f + gap + float_5);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(points[2], points[3]);
				graphicsPath.StartFigure();
				return graphicsPath;
			}
			// When both values are zero, one line is traced out and back and then closed. This
			// gives a zero-area figure at mid-height.
			if ((barHeight == 0f) && (gap == 0f))
			{
				points[0] = new System.Drawing.PointF(0.135f * bounds.Width + float_4, bounds.Height / 2f + float_5);
				points[1] = new System.Drawing.PointF(0.865f * bounds.Width + float_4, bounds.Height / 2f + float_5);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[0]);
				graphicsPath.CloseFigure();
			}
			else
			{
				// For 100x50 bounds with the defaults, the shorter side is 50, so the bar height
				// is 12.281 and the gap is 5.88. The top edge is (50 - 24.562 - 5.88) / 2 = 9.779,
				// so the bars span 9.779–22.06 and 27.94–40.221, leaving equal margins.
				points[0] = new System.Drawing.PointF(0.135f * bounds.Width + float_4, (bounds.Height - 2f * barHeight - gap) / 2f + float_5);
				points[1] = new System.Drawing.PointF(0.865f * bounds.Width + float_4, (bounds.Height - 2f * barHeight - gap) / 2f + float_5);
				points[2] = new System.Drawing.PointF(0.865f * bounds.Width + float_4, (bounds.Height - 2f * barHeight - gap) / 2f + barHeight + float_5);
				points[3] = new System.Drawing.PointF(0.135f * bounds.Width + float_4, (bounds.Height - 2f * barHeight - gap) / 2f + barHeight + float_5);
				points[4] = new System.Drawing.PointF(0.135f * bounds.Width + float_4, (bounds.Height - 2f * barHeight - gap) / 2f + barHeight + gap + float_5);
				points[5] = new System.Drawing.PointF(0.865f * bounds.Width + float_4, (bounds.Height - 2f * barHeight - gap) / 2f + barHeight + gap + float_5);
				points[6] = new System.Drawing.PointF(0.865f * bounds.Width + float_4, (bounds.Height - 2f * barHeight - gap) / 2f + barHeight + gap + barHeight + float_5);
				points[7] = new System.Drawing.PointF(0.135f * bounds.Width + float_4, (bounds.Height - 2f * barHeight - gap) / 2f + barHeight + gap + barHeight + float_5);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[2], points[3]);
				graphicsPath.AddLine(points[3], points[0]);
				// StartFigure here keeps the second rectangle from being connected to the first by
				// a stray edge.
				graphicsPath.StartFigure();
				graphicsPath.AddLine(points[4], points[5]);
				graphicsPath.AddLine(points[5], points[6]);
				graphicsPath.AddLine(points[6], points[7]);
				graphicsPath.AddLine(points[7], points[4]);
				graphicsPath.CloseFigure();
			}
			return graphicsPath;
		}
	}
