/*
 * Builds the outline path for an L-shaped corner: two arm thicknesses come from the adjustment
 * values in DrawingState.aqep.mdr, and DrawingState.aqec selects which corner the L occupies.
 * Points are placed relative to hce and hcf rather than bounds.X and bounds.Y, so only the size of
 * bounds is used.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Represent an L-shaped corner outline.
/// </summary>
internal class PolygonShape : ShapeBase
{
	internal PolygonShape(RenderContext context, float left, float top, ShapeStyle style) : base(context, left, top, style)
	{
	}

	/// <summary>
	/// Override the base method to get <see cref="GraphicsPath"/>.
	/// </summary>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float cutSize = 0;
		float insideSize = 0;
		GraphicsPath path = new GraphicsPath();
		System.Drawing.PointF[] pointFArray = new System.Drawing.PointF[6];
		if (DrawingState.aqep != null)
		{
			if (DrawingState.aqep.mdr.Count > 0)
			{
				// Each value is in units of 1/100000 of the shorter side: with bounds of 200 by
				// 100 and mdr[0] of 25000, cutSize is 25, and a missing second value gives
				// insideSize half the shorter side, 50.
				cutSize = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(DrawingState.aqep.mdr[0]) / 100000f;
				insideSize = DrawingState.aqep.mdr.Count > 1
					? System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(DrawingState.aqep.mdr[1]) / 100000f
					: System.Math.Min(bounds.Width, bounds.Height) * 0.5f;
			}
			else
			{
				cutSize = System.Math.Min(bounds.Width, bounds.Height) * 0.5f;
				insideSize = System.Math.Min(bounds.Width, bounds.Height) * 0.5f;
			}
		}
		else
		{
			cutSize = System.Math.Min(bounds.Width, bounds.Height) * 0.5f;
			insideSize = System.Math.Min(bounds.Width, bounds.Height) * 0.5f;
		}
		// When both sizes are zero or negative the shape becomes an open path of two lines, down
		// the left edge and along the bottom.
		if (cutSize <= 0 && insideSize <= 0)
		{
			pointFArray[0] = new PointF(hce, hcf);
			pointFArray[1] = new PointF(hce, bounds.Height + hcf);
			pointFArray[2] = new PointF(bounds.Width + hce, bounds.Height + hcf);
			path.AddLine(pointFArray[0], pointFArray[1]);
			path.AddLine(pointFArray[1], pointFArray[2]);
			return path;
		}
		// insideSize is the thickness of the vertical arm and cutSize that of the horizontal arm:
		// case 1 has arms on the left and bottom, case 2 on the top and left, case 3 on the top
		// and right, case 4 on the right and bottom. Other values leave every point at (0,0).
		switch (DrawingState.aqec)
		{
			case 1:
				pointFArray[0] = new PointF(hce, hcf);
				pointFArray[1] = new PointF(insideSize + hce, hcf);
				pointFArray[2] = new PointF(insideSize + hce, bounds.Height - cutSize + hcf);
				pointFArray[3] = new PointF(bounds.Width + hce, bounds.Height - cutSize + hcf);
				pointFArray[4] = new PointF(bounds.Width + hce, bounds.Height + hcf);
				pointFArray[5] = new PointF(hce, bounds.Height + hcf);
				break;
			case 2:
				pointFArray[0] = new PointF(hce, hcf);
				pointFArray[1] = new PointF(bounds.Width + hce, hcf);
				pointFArray[2] = new PointF(bounds.Width + hce, cutSize + hcf);
				pointFArray[3] = new PointF(insideSize + hce, cutSize + hcf);
				pointFArray[4] = new PointF(insideSize + hce, bounds.Height + hcf);
				pointFArray[5] = new PointF(hce, bounds.Height + hcf);
				break;
			case 3:
				pointFArray[0] = new PointF(hce, hcf);
				pointFArray[1] = new PointF(bounds.Width + hce, hcf);
				pointFArray[2] = new PointF(bounds.Width + hce, bounds.Height + hcf);
				pointFArray[3] = new PointF(bounds.Width - insideSize + hce, bounds.Height + hcf);
				pointFArray[4] = new PointF(bounds.Width - insideSize + hce, cutSize + hcf);
				pointFArray[5] = new PointF(hce, cutSize + hcf);
				break;
			case 4:
				pointFArray[0] = new PointF(bounds.Width - insideSize + hce, hcf);
				pointFArray[1] = new PointF(bounds.Width + hce, hcf);
				pointFArray[2] = new PointF(bounds.Width + hce, bounds.Height + hcf);
				pointFArray[3] = new PointF(hce, bounds.Height + hcf);
				pointFArray[4] = new PointF(hce, bounds.Height - cutSize + hcf);
				pointFArray[5] = new PointF(bounds.Width - insideSize + hce, bounds.Height - cutSize + hcf);
				break;
		}
		path.AddLine(pointFArray[0], pointFArray[1]);
		path.AddLine(pointFArray[1], pointFArray[2]);
		path.AddLine(pointFArray[2], pointFArray[3]);
		path.AddLine(pointFArray[3], pointFArray[4]);
		// No line is added from point 4 to point 5, but GraphicsPath joins the end of the previous
		// line to the start of this one within the same figure, so that edge still appears before
		// CloseFigure.
		path.AddLine(pointFArray[5], pointFArray[0]);
		path.CloseFigure();
		return path;
	}
}
