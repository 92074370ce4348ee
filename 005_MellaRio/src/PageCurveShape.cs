/*
 * Builds an arrow path in the given bounds, a full-width triangular head plus a centered
 * rectangular stem sized from geometry adjustments or fixed fractions. Degenerate sizes fall back
 * to simpler paths, and the direction picks whether the head points up or down.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

	internal class PageCurveShape : ShapeBase
	{
		internal PageCurveShape(RenderContext context, float width, float height, ShapeStyle style) : base(context, width, height, style)
		{
		}

		internal override GraphicsPath CreatePath(RectangleF bounds)
		{
			float stemWidth;
			float stemHeight;
			PointF[] array = new PointF[7];
			GraphicsPath graphicsPath = new GraphicsPath();
			// One adjustment sets the stem width, or the stem height when its id is 327; two set
			// the height from the first and the width from the second; other counts use fixed
			// fractions for both.
			int count = ShapeHost.Geometry.Adjustments.Count;
			if (count == 1)
			{
				if (((ShapeParameter)ShapeHost.Geometry.Adjustments[0]).GetId() != 327)
				{
					// Bounds 100 wide and value 5400 give 100 - 2 * 0.25 * 100 = 50, leaving a
					// margin of 25 on each side of the stem.
					stemWidth = bounds.Width - 2f * (Convert.ToSingle(((ShapeParameter)ShapeHost.Geometry.Adjustments[0]).GetValue()) / 21600f) * bounds.Width;
					stemHeight = bounds.Height - bounds.Height * 0.24615741f;
				}
				else
				{
					// Bounds 100 high and value 5400 give a stem 75 high, leaving 25 for the head.
					stemHeight = bounds.Height - Convert.ToSingle(((ShapeParameter)ShapeHost.Geometry.Adjustments[0]).GetValue()) / 21600f * bounds.Height;
					stemWidth = bounds.Width - 2f * (bounds.Width * 0.24685185f);
				}
			}
			else if (count == 2)
			{
				stemWidth = bounds.Width - 2f * (Convert.ToSingle(((ShapeParameter)ShapeHost.Geometry.Adjustments[1]).GetValue()) / 21600f) * bounds.Width;
				stemHeight = bounds.Height - Convert.ToSingle(((ShapeParameter)ShapeHost.Geometry.Adjustments[0]).GetValue()) / 21600f * bounds.Height;
			}
			else
			{
				stemHeight = bounds.Height - bounds.Height * 0.24615741f;
				stemWidth = bounds.Width - 2f * (bounds.Width * 0.24685185f);
			}

			// A non-positive stem width with the stem filling the full height returns open lines
			// only, one across the top and one from its midpoint to the bottom center.
			if (stemWidth <= 0f && stemHeight == bounds.Height)
			{
				array[0] = new PointF(OriginX, OriginY);
				array[1] = new PointF(OriginX + bounds.Width / 2f, OriginY);
				array[2] = new PointF(OriginX + bounds.Width, OriginY);
				array[3] = new PointF(OriginX + bounds.Width / 2f, bounds.Height + OriginY);
				graphicsPath.AddLine(array[0], array[1]);
				graphicsPath.AddLine(array[1], array[2]);
				graphicsPath.AddLine(array[1], array[3]);
				return graphicsPath;
			}
			// When both sizes are non-positive, only the head is returned, as a triangle pointing
			// up whatever the direction.
			if (stemWidth <= 0f && stemHeight <= 0f)
			{
				array[0] = new PointF(OriginX + bounds.Width / 2f, OriginY);
				array[1] = new PointF(OriginX + bounds.Width, bounds.Height + OriginY);
				array[2] = new PointF(OriginX, bounds.Height + OriginY);
				graphicsPath.AddLine(array[0], array[1]);
				graphicsPath.AddLine(array[1], array[2]);
				graphicsPath.AddLine(array[2], array[0]);
				return graphicsPath;
			}

			// For 1 and 4 the head's base lies at height minus stem height with the stem below;
			// for 2 and 3 the stem hangs from the top and the head points down.
			switch (ShapeHost.Direction)
			{
			case 1:
			case 4:
				array[0] = new PointF(OriginX, bounds.Height - stemHeight + OriginY);
				array[1] = new PointF(OriginX + bounds.Width / 2f, OriginY);
				array[2] = new PointF(OriginX + bounds.Width, bounds.Height - stemHeight + OriginY);
				array[3] = new PointF(OriginX + (bounds.Width - stemWidth) / 2f + stemWidth, bounds.Height - stemHeight + OriginY);
				array[4] = new PointF(OriginX + (bounds.Width - stemWidth) / 2f + stemWidth, bounds.Height + OriginY);
				array[5] = new PointF(OriginX + (bounds.Width - stemWidth) / 2f, bounds.Height + OriginY);
				array[6] = new PointF(OriginX + (bounds.Width - stemWidth) / 2f, bounds.Height - stemHeight + OriginY);
				break;
			case 2:
			case 3:
				array[0] = new PointF(OriginX + (bounds.Width - stemWidth) / 2f, OriginY);
				array[1] = new PointF(OriginX + (bounds.Width - stemWidth) / 2f + stemWidth, OriginY);
				array[2] = new PointF(OriginX + (bounds.Width - stemWidth) / 2f + stemWidth, stemHeight + OriginY);
				array[3] = new PointF(OriginX + bounds.Width, stemHeight + OriginY);
				array[4] = new PointF(OriginX + bounds.Width / 2f, bounds.Height + OriginY);
				array[5] = new PointF(OriginX, stemHeight + OriginY);
				array[6] = new PointF(OriginX + (bounds.Width - stemWidth) / 2f, stemHeight + OriginY);
				break;
			}
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[3]);
			graphicsPath.AddLine(array[3], array[4]);
			graphicsPath.AddLine(array[4], array[5]);
			graphicsPath.AddLine(array[5], array[6]);
			graphicsPath.AddLine(array[6], array[0]);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
