/*
 * Builds the outline of a not-equal sign: two horizontal bars separated by a gap, crossed by a
 * slanted slash, traced as one 20-vertex polygon inside the bounds at originalLeft and
 * originalTop. Bar height and gap scale with transform.ᜡ(), and the angle sets the slash's lean;
 * angles under 90 and those of 90 or more take separate branches that lean the slash opposite
 * ways. The constructor may set a flip matrix on the canvas from transform.tmy, and a bar height
 * of zero or less yields an empty path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class NotEqualShape : ShapeBase2
	{
		internal NotEqualShape(RenderContext2 context, float left, float top, spr័ shape)
			: base(context, left, top, shape)
		{
			// Each matrix mirrors within the ᜣ() size: 3 maps (x, y) to (W - x, H - y), 2 to (x, H
			// - y), and 4 to (W - x, y); other values leave the canvas as is.
			switch (transform.tmy)
			{
			case 3:
				canvas.ᜁ(new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, transform.ᜣ().Width, transform.ᜣ().Height));
				break;
			case 2:
			{
				Matrix flip = new Matrix(1f, 0f, 0f, -1f, 0f, transform.ᜣ().Height);
				canvas.ᜁ(flip);
				break;
			}
			case 4:
				canvas.ᜁ(new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, transform.ᜣ().Width, 0f));
				break;
			}
		}

		internal override GraphicsPath CreateOutline(RectangleF bounds)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			float barHeight = 0f;
			float angle = 0f;
			float gap = 0f;
			// Adjustment values are in thousandths of a percent for lengths (100000 = 100%) and
			// 60000ths of a degree for the angle. A list with fewer than three entries uses the
			// defaults.
			if (transform.tnk != null && transform.tnk.ᜀ.Count > 2)
			{
				barHeight = transform.ᜡ() * Convert.ToSingle(transform.tnk.ᜀ[0]) / 100000f;
				angle = Convert.ToSingle(transform.tnk.ᜀ[1]) / 60000f;
				gap = transform.ᜡ() * Convert.ToSingle(transform.tnk.ᜀ[2]) / 100000f;
			}
			else
			{
				// Defaults: bars 23.52% and the gap 11.759% of ᜡ(), with a 110° angle.
				barHeight = transform.ᜡ() * 23520f / 100000f;
				angle = 110f;
				gap = transform.ᜡ() * 11759f / 100000f;
			}
			float radians = 0f;
			// Angles of 90 or more use their supplement, so the default 110 passes 70 to aty.ᜁ;
			// the result then feeds Math.Cos, Sin and Tan, which take radians.
			if (angle < 90f)
			{
				radians = (float)aty.ᜁ(angle);
			}
			else
			{
				radians = (float)aty.ᜁ(180f - angle);
			}
			// Bars leave 13.5% of the width at each end: a width of 200 gives inset 27 and rightX
			// 173.
			float inset = 0.135f * bounds.Width;
			float rightX = bounds.Width - inset;
			// topBarY centers bars and gap vertically: height 100, bars 20 and gap 10 give (100 -
			// 40 - 10) / 2 = 25, and bottomY = 75 is the lower bar's bottom edge.
			float topBarY = (bounds.Height - barHeight * 2f - gap) / 2f;
			float bottomY = bounds.Height - topBarY;
			// The slash is as thick as a bar; slashDx and slashDy are its end cap's horizontal and
			// vertical extents at the slash angle.
			float slashLength = barHeight;
			float slashDy = (float)(slashLength * Math.Cos((double)radians));
			float slashDx = (float)(slashLength * Math.Sin((double)radians));
			// A vertical rise divided by the angle's tangent gives the horizontal run along the
			// slash: topShift covers the rise from slashDy down to the top bar, lowerShift the
			// rise from the top bar to the bottom of the bounds.
			float upperRise = topBarY - slashDy;
			float topShift = (float)(upperRise / Math.Tan((double)radians));
			float lowerRise = bounds.Height - topBarY;
			float lowerShift = (float)(lowerRise / Math.Tan((double)radians));
			// slashStart splits the width left after slashDx and lowerShift evenly, centering the
			// slash horizontally.
			float slashStart = (bounds.Width - slashDx - lowerShift) / 2f;
			float pointX1 = 0f;
			float pointX4 = 0f;
			float pointX7 = 0f;
			float pointX8 = 0f;
			float pointX11 = 0f;
			float pointX12 = 0f;
			float pointX14 = 0f;
			float pointX17 = 0f;
			float pointX18 = 0f;
			// Each pointX is where a slash edge crosses a bar edge, found by passing the
			// cumulative rise from the slash cap to that bar edge through the tangent; the
			// right-hand set is measured back from bounds.Width - slashStart.
			if (angle < 90f)
			{
				pointX4 = bounds.Width - slashStart - (barHeight * 2f + gap + upperRise) / (float)Math.Tan((double)radians);
				pointX7 = bounds.Width - slashStart - (upperRise + barHeight + gap) / (float)Math.Tan((double)radians);
				pointX8 = bounds.Width - slashStart - (upperRise + barHeight) / (float)Math.Tan((double)radians);
				pointX11 = bounds.Width - slashStart - upperRise / (float)Math.Tan((double)radians);
				pointX12 = bounds.Width - slashStart;
				pointX14 = (upperRise + 2f * barHeight + gap) / (float)Math.Tan((double)radians) + slashStart;
				pointX1 = (upperRise + barHeight * 2f + gap) / (float)Math.Tan((double)radians) + slashStart;
				pointX17 = (upperRise + barHeight + gap) / (float)Math.Tan((double)radians) + slashStart;
				pointX18 = (upperRise + barHeight) / (float)Math.Tan((double)radians) + slashStart;
			}
			else
			{
				pointX4 = bounds.Width - slashStart - topShift;
				pointX7 = bounds.Width - slashStart - (upperRise + barHeight) / (float)Math.Tan((double)radians);
				pointX8 = bounds.Width - slashStart - (upperRise + barHeight + gap) / (float)Math.Tan((double)radians);
				pointX11 = bounds.Width - slashStart - (upperRise + barHeight * 2f + gap) / (float)Math.Tan((double)radians);
				pointX12 = bounds.Width - slashStart - (upperRise + barHeight * 2f + gap + topBarY) / (float)Math.Tan((double)radians);
				pointX1 = (upperRise + barHeight * 2f + gap) / (float)Math.Tan((double)radians) + slashStart;
				pointX17 = (upperRise + barHeight) / (float)Math.Tan((double)radians) + slashStart;
				pointX18 = (upperRise + barHeight + gap) / (float)Math.Tan((double)radians) + slashStart;
			}
			PointF[] points = new PointF[20];
			// With no bar height there is nothing to trace, so the empty path is returned.
			if (barHeight <= 0f)
			{
				return graphicsPath;
			}
			if (angle < 90f)
			{
				// Vertices run in order: along the top bar's upper edge to the slash, up to the
				// top cap (2, 3), on to the right end (5, 6), back to the slash and across the gap
				// (7, 8), to the lower bar's right end (9, 10), down the slash to the bottom cap
				// (12, 13), along the lower bar (14, 15), up into the gap (16 to 18) and back to
				// the top bar's left end (19).
				points[0] = new PointF(originalLeft + inset, originalTop + topBarY);
				points[1] = new PointF(originalLeft + slashStart + topShift, originalTop + topBarY);
				points[2] = new PointF(originalLeft + slashStart, originalTop + slashDy);
				points[3] = new PointF(originalLeft + slashStart + slashDx, originalTop);
				points[4] = new PointF(originalLeft + pointX4 + topShift, originalTop + topBarY);
				points[5] = new PointF(originalLeft + rightX, originalTop + topBarY);
				points[6] = new PointF(originalLeft + rightX, originalTop + topBarY + barHeight);
				points[7] = new PointF(originalLeft + pointX7 + topShift, originalTop + topBarY + barHeight);
				points[8] = new PointF(originalLeft + pointX8 + topShift, originalTop + topBarY + barHeight + gap);
				points[9] = new PointF(originalLeft + rightX, originalTop + topBarY + barHeight + gap);
				points[10] = new PointF(originalLeft + rightX, originalTop + topBarY + 2f * barHeight + gap);
				points[11] = new PointF(originalLeft + pointX11 + topShift, originalTop + topBarY + 2f * barHeight + gap);
				points[12] = new PointF(originalLeft + pointX12 + topShift, originalTop + bounds.Height - slashDy);
				points[13] = new PointF(originalLeft + bounds.Width - slashStart - slashDx + topShift, originalTop + bounds.Height);
				points[14] = new PointF(originalLeft + pointX14, originalTop + bottomY);
				points[15] = new PointF(originalLeft + inset, originalTop + bottomY);
				points[16] = new PointF(originalLeft + inset, originalTop + topBarY + barHeight + gap);
				points[17] = new PointF(originalLeft + pointX17, originalTop + topBarY + barHeight + gap);
				points[18] = new PointF(originalLeft + pointX18, originalTop + topBarY + barHeight);
				points[19] = new PointF(originalLeft + inset, originalTop + topBarY + barHeight);
			}
			else
			{
				// For 90° and over the slash leans the other way: its top cap sits at slashStart +
				// lowerShift and its lower end meets the lower bar at slashStart, with the
				// crossings shifted by topShift in the opposite direction.
				points[0] = new PointF(originalLeft + inset, originalTop + topBarY);
				points[1] = new PointF(originalLeft + pointX1 - topShift, originalTop + topBarY);
				points[2] = new PointF(originalLeft + slashStart + lowerShift, originalTop);
				points[3] = new PointF(originalLeft + slashStart + lowerShift + slashDx, originalTop + slashDy);
				points[4] = new PointF(originalLeft + pointX4, originalTop + topBarY);
				points[5] = new PointF(originalLeft + rightX, originalTop + topBarY);
				points[6] = new PointF(originalLeft + rightX, originalTop + topBarY + barHeight);
				points[7] = new PointF(originalLeft + pointX7, originalTop + topBarY + barHeight);
				points[8] = new PointF(originalLeft + pointX8, originalTop + topBarY + barHeight + gap);
				points[9] = new PointF(originalLeft + rightX, originalTop + topBarY + barHeight + gap);
				points[10] = new PointF(originalLeft + rightX, originalTop + topBarY + 2f * barHeight + gap);
				points[11] = new PointF(originalLeft + pointX11, originalTop + topBarY + 2f * barHeight + gap);
				points[12] = new PointF(originalLeft + pointX12, originalTop + bounds.Height);
				points[13] = new PointF(originalLeft + slashStart - topShift, originalTop + bounds.Height - slashDy);
				points[14] = new PointF(originalLeft + slashStart, originalTop + bottomY);
				points[15] = new PointF(originalLeft + inset, originalTop + bottomY);
				points[16] = new PointF(originalLeft + inset, originalTop + topBarY + barHeight + gap);
				points[17] = new PointF(originalLeft + pointX17 - topShift, originalTop + topBarY + barHeight + gap);
				points[18] = new PointF(originalLeft + pointX18 - topShift, originalTop + topBarY + barHeight);
				points[19] = new PointF(originalLeft + inset, originalTop + topBarY + barHeight);
			}
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[3]);
			graphicsPath.AddLine(points[3], points[4]);
			graphicsPath.AddLine(points[4], points[5]);
			graphicsPath.AddLine(points[5], points[6]);
			graphicsPath.AddLine(points[6], points[7]);
			graphicsPath.AddLine(points[7], points[8]);
			graphicsPath.AddLine(points[8], points[9]);
			graphicsPath.AddLine(points[9], points[10]);
			graphicsPath.AddLine(points[10], points[11]);
			graphicsPath.AddLine(points[11], points[12]);
			graphicsPath.AddLine(points[12], points[13]);
			graphicsPath.AddLine(points[13], points[14]);
			// GraphicsPath joins each added line to the previous end point, so the edge from
			// points[14] to points[15] is still part of the figure.
			graphicsPath.AddLine(points[15], points[16]);
			graphicsPath.AddLine(points[16], points[17]);
			graphicsPath.AddLine(points[17], points[18]);
			graphicsPath.AddLine(points[18], points[19]);
			graphicsPath.AddLine(points[19], points[0]);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
