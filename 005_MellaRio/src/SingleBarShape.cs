/*
 * Builds the outline of a single horizontal bar, centred vertically in the given bounds. The bar
 * runs from 13.5% to 86.5% of the width and is moved by the offsets float_4 and float_5. Its
 * height scales with the shorter side, using the first adjustment value or a fixed default.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

internal class SingleBarShape : ShapeBase
	{
		internal SingleBarShape(IGraphicsCanvas canvas, float left, float top, DrawingShape shape) : base(canvas, left, top, shape)
		{
		}

		internal override GraphicsPath BuildPath(System.Drawing.RectangleF bounds)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			System.Drawing.PointF[] points = new System.Drawing.PointF[12];
			float barHeight = 0f;
			// With no hyperlink object or an empty adjustment list, the bar is 0.24153 of the
			// shorter side.
			if (parent.hyperlink != null)
			{
				if (parent.hyperlink.arrayList_0.Count > 0)
				{
					barHeight = System.Math.Min(bounds.Width, bounds.Height) * global::System.Convert.ToSingle(parent.hyperlink.arrayList_0[0]) / float_2;
				}
				else
				{
					barHeight = System.Math.Min(bounds.Width, bounds.Height) * 0.24153f;
				}
			}
			else
			{
				barHeight = System.Math.Min(bounds.Width, bounds.Height) * 0.24153f;
			}
			// A zero or negative height yields a single open line at mid-height instead of a
			// rectangle.
			if (barHeight <= 0f)
			{
				points[0] = new System.Drawing.PointF(0.135f * bounds.Width + float_4, bounds.Height / 2f + float_5);
				points[2] = new System.Drawing.PointF(0.865f * bounds.Width + float_4, bounds.Height / 2f + float_5);
				graphicsPath.AddLine(points[0], points[2]);
				graphicsPath.StartFigure();
				return graphicsPath;
			}
			// For 100x50 bounds with the default, the bar is 12.0765 high and its top is (50 -
			// 12.0765) / 2 = 18.96.
			points[0] = new System.Drawing.PointF(0.135f * bounds.Width + float_4, (bounds.Height - barHeight) / 2f + float_5);
			points[5] = new System.Drawing.PointF(0.865f * bounds.Width + float_4, (bounds.Height - barHeight) / 2f + float_5);
			points[6] = new System.Drawing.PointF(0.865f * bounds.Width + float_4, (bounds.Height - barHeight) / 2f + barHeight + float_5);
			points[11] = new System.Drawing.PointF(0.135f * bounds.Width + float_4, (bounds.Height - barHeight) / 2f + barHeight + float_5);
			graphicsPath.AddLine(points[0], points[5]);
			graphicsPath.AddLine(points[5], points[6]);
			graphicsPath.AddLine(points[6], points[11]);
			graphicsPath.AddLine(points[11], points[0]);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
