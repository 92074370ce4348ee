/*
 * Builds a 17-point closed polygon for a banner-like outline inside the given bounds. Up to three
 * adjustment values, each matched by its reference code, set three proportions, and defaults fill
 * in the rest. The proportions become offsets that place the points. The shape's flip mode then
 * picks which of two vertically mirrored point sets is used. Coordinates start at the bounds' own
 * X and Y.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal class BannerShapeGeometry : ShapeRenderer6
{
	internal BannerShapeGeometry(RenderContext2 context, float x, float y, ShapeStyle style)
		: base(context, x, y, style)
	{
	}

	/// <summary>
	/// Returns a new path each call; the caller owns it. Points are offset from bounds.X and
	/// bounds.Y, unlike sibling geometries that offset from OriginX and OriginY.
	/// </summary>
	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(RectangleF bounds)
	{
		float num = bounds.X;
		float num2 = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		// Three proportions are chosen here: num6 and num7 as fractions of width, num8 as a
		// fraction of height. An adjustment value v becomes v / 21600 of the dimension, and any
		// proportion without a matching adjustment keeps its fixed default.
		switch (Shape.Adjustments.Items.Count)
		{
		case 1:
			// With one adjustment, its reference code (327, 328 or anything else) decides which of
			// the three proportions it replaces.
			if (((PathCommand2)Shape.Adjustments.Items[0]).GetReference() == 327)
			{
				num6 = width * (Convert.ToSingle(((PathCommand2)Shape.Adjustments.Items[0]).GetValue()) / 21600f);
				num7 = width * 0.40097222f;
				num8 = height * 0.28800926f;
			}
			else if (((PathCommand2)Shape.Adjustments.Items[0]).GetReference() == 328)
			{
				num6 = width * 0.29833335f;
				num7 = width * Convert.ToSingle(((PathCommand2)Shape.Adjustments.Items[0]).GetValue()) / 21600f;
				num8 = height * 0.28800926f;
			}
			else
			{
				num6 = width * 0.29833335f;
				num7 = width * 0.40097222f;
				num8 = height * Convert.ToSingle(((PathCommand2)Shape.Adjustments.Items[0]).GetValue()) / 21600f;
			}
			break;
		case 2:
			// With two adjustments, only the code pairs 327+328, 327+329 and 328+329 assign values
			// here; any other pair leaves all three proportions at zero.
			if (((PathCommand2)Shape.Adjustments.Items[0]).GetReference() == 327)
			{
				if (((PathCommand2)Shape.Adjustments.Items[1]).GetReference() == 328)
				{
					num6 = width * (Convert.ToSingle(((PathCommand2)Shape.Adjustments.Items[0]).GetValue()) / 21600f);
					num7 = width * Convert.ToSingle(((PathCommand2)Shape.Adjustments.Items[1]).GetValue()) / 21600f;
					num8 = height * 0.28800926f;
				}
				else if (((PathCommand2)Shape.Adjustments.Items[1]).GetReference() == 329)
				{
					num6 = width * (Convert.ToSingle(((PathCommand2)Shape.Adjustments.Items[0]).GetValue()) / 21600f);
					num7 = width * 0.40097222f;
					num8 = height * Convert.ToSingle(((PathCommand2)Shape.Adjustments.Items[1]).GetValue()) / 21600f;
				}
			}
			else if (((PathCommand2)Shape.Adjustments.Items[0]).GetReference() == 328 && ((PathCommand2)Shape.Adjustments.Items[1]).GetReference() == 329)
			{
				num6 = width * 0.29833335f;
				num7 = width * Convert.ToSingle(((PathCommand2)Shape.Adjustments.Items[0]).GetValue()) / 21600f;
				num8 = height * Convert.ToSingle(((PathCommand2)Shape.Adjustments.Items[1]).GetValue()) / 21600f;
			}
			break;
		case 3:
			// With three adjustments, position alone maps them to num6, num7 and num8, and
			// reference codes are not checked.
			num6 = width * (Convert.ToSingle(((PathCommand2)Shape.Adjustments.Items[0]).GetValue()) / 21600f);
			num7 = width * Convert.ToSingle(((PathCommand2)Shape.Adjustments.Items[1]).GetValue()) / 21600f;
			num8 = height * Convert.ToSingle(((PathCommand2)Shape.Adjustments.Items[2]).GetValue()) / 21600f;
			break;
		default:
			num6 = width * 0.29833335f;
			num7 = width * 0.40097222f;
			num8 = height * 0.28800926f;
			break;
		}
		// Worked defaults for a 100 by 100 box: num6 29.83, num7 40.10, num8 28.80. That gives
		// num4 19.81, num5 28.80, num3 20.17, starty 21.20, num9 9.90, xend 18.90 and yend 40.10.
		num4 = width - num7 * 2f;
		num5 = num8;
		num3 = (width - num6 * 2f) / 2f;
		float starty = width / 2f - num5;
		float startx = num3;
		float num9 = num4 / 2f;
		float xend = num5 - num4 / 2f;
		// Since num9 is half of (width - 2 * num7), yend always works out equal to num7.
		float yend = width / 2f - num9;
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] points = new PointF[17];
		// FlipMode 1 and 4 place the apex (point 1) at the top edge; 2 and 3 mirror the same
		// outline vertically, with the apex on the bottom edge.
		switch (Shape.FlipMode)
		{
		case 1:
		case 4:
			points[0] = new PointF(num + starty, num2 + startx);
			points[1] = new PointF(num + width / 2f, num2);
			points[2] = new PointF(num + width - starty, num2 + startx);
			points[3] = new PointF(num + width - yend, num2 + startx);
			points[4] = new PointF(num + width - yend, num2 + height - xend - 2f * num9);
			points[5] = new PointF(num + width - startx, num2 + height - xend - 2f * num9);
			points[6] = new PointF(num + width - startx, num2 + height - 2f * xend - 2f * num9);
			points[7] = new PointF(num + width, num2 + height - xend - num9);
			points[8] = new PointF(num + width - startx, num2 + height);
			points[9] = new PointF(num + width - startx, num2 + height - xend);
			points[10] = new PointF(num + startx, num2 + height - xend);
			points[11] = new PointF(num + startx, num2 + height);
			points[12] = new PointF(num, num2 + height - xend - num9);
			points[13] = new PointF(num + startx, num2 + height - 2f * xend - 2f * num9);
			points[14] = new PointF(num + startx, num2 + height - xend - 2f * num9);
			points[15] = new PointF(num + yend, num2 + height - xend - 2f * num9);
			points[16] = new PointF(num + yend, num2 + startx);
			break;
		case 2:
		case 3:
			points[0] = new PointF(num + starty, num2 + height - startx);
			points[1] = new PointF(num + width / 2f, num2 + height);
			points[2] = new PointF(num + width - starty, num2 + height - startx);
			points[3] = new PointF(num + width - yend, num2 + height - startx);
			points[4] = new PointF(num + width - yend, num2 + xend + num4);
			points[5] = new PointF(num + width - startx, num2 + xend + num4);
			points[6] = new PointF(num + width - startx, num2 + 2f * num5);
			points[7] = new PointF(num + width, num2 + num5);
			points[8] = new PointF(num + width - startx, num2);
			points[9] = new PointF(num + width - startx, num2 + xend);
			points[10] = new PointF(num + startx, num2 + xend);
			points[11] = new PointF(num + startx, num2);
			points[12] = new PointF(num, num2 + num5);
			points[13] = new PointF(num + startx, num2 + 2f * num5);
			points[14] = new PointF(num + startx, num2 + 2f * num5 - xend);
			points[15] = new PointF(num + yend, num2 + 2f * num5 - xend);
			points[16] = new PointF(num + yend, num2 + height - startx);
			break;
		}
		// AddPolygon closes the figure by itself, so no separate CloseFigure call is made here.
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
