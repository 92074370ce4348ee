/*
 * Sets a mirroring transform on the shared canvas when the shape is constructed, then builds one
 * closed outline. The outline is two parallel horizontal bands crossed by a slanted band whose
 * lean, thickness and gap come from the hyperlink values. The transform is set in the constructor,
 * so it affects everything drawn on that canvas afterwards, including this path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FlippedArrowShape : ShapeBase
{
	internal FlippedArrowShape(IGraphicsCanvas graphics, float offsetX, float offsetY, DrawingShape drawingShape)
		: base(graphics, offsetX, offsetY, drawingShape)
	{
		// Each Matrix maps (x, y) to (m11·x + m21·y + dx, m12·x + m22·y + dy), where W and H are
		// the layout-bounds size. So 2 gives (x, H − y), 3 gives (W − x, H − y) and 4 gives (W −
		// x, y). A flipType of 1 or any other value leaves the canvas transform untouched.
		switch (shape.flipType)
		{
		case 2:
		{
			Matrix flipVertical = new Matrix(1f, 0f, 0f, -1f, 0f, shape.LayoutBounds().Height);
			canvas.SetTransform(flipVertical);
			break;
		}
		case 3:
		{
			Matrix flipBoth = new Matrix(-1f, 0f, 0f, -1f, shape.LayoutBounds().Width, shape.LayoutBounds().Height);
			canvas.SetTransform(flipBoth);
			break;
		}
		case 4:
		{
			Matrix flipHorizontal = new Matrix(-1f, 0f, 0f, 1f, shape.LayoutBounds().Width, 0f);
			canvas.SetTransform(flipHorizontal);
			break;
		}
		}
	}

	internal override GraphicsPath CreateFlippedArrowPath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float thickness = 0f;
		float angleDegrees = 0f;
		float gap = 0f;
		// All three values are needed together. values[0] and values[2] become thickness and gap
		// as fractions of shape height through adjustScale, and values[1] over 60000 gives
		// degrees. Fewer values, or no hyperlink, use 23520, 110 degrees and 11759.
		if (shape.hyperlink != null)
		{
			if (shape.hyperlink.values.Count > 2)
			{
				thickness = shape.Height() * Convert.ToSingle(shape.hyperlink.values[0]) / adjustScale;
				angleDegrees = Convert.ToSingle(shape.hyperlink.values[1]) / 60000f;
				gap = shape.Height() * Convert.ToSingle(shape.hyperlink.values[2]) / adjustScale;
			}
			else
			{
				thickness = shape.Height() * 23520f / adjustScale;
				angleDegrees = 110f;
				gap = shape.Height() * 11759f / adjustScale;
			}
		}
		else
		{
			thickness = shape.Height() * 23520f / adjustScale;
			angleDegrees = 110f;
			gap = shape.Height() * 11759f / adjustScale;
		}
		float angle = 0f;
		// An angle of 90 or more is folded to its supplement, so the default 110 becomes 70
		// degrees. The two branches below lean the slanted band opposite ways. An angle of 0 or
		// 180 makes Math.Tan zero, so later divisions give infinite or NaN coordinates instead of
		// throwing.
		angle = ((!(angleDegrees < 90f)) ? ((float)AngleConverter.DegreesToRadians(180f - angleDegrees)) : ((float)AngleConverter.DegreesToRadians(angleDegrees)));
		float leftX = 0.135f * bounds.Width;
		float rightX = bounds.Width - leftX;
		// topY centres the two bands and the gap vertically, and margin centres the slanted band
		// horizontally. With height 100, width 200, thickness 20, gap 10 and 70 degrees: topY 25,
		// bottomY 75, cosOffset 6.84, sinOffset 18.79, riseHeight 18.16, slantOffset 6.61,
		// slantRun 27.30, margin 76.96.
		float topY = (bounds.Height - thickness * 2f - gap) / 2f;
		float bottomY = bounds.Height - topY;
		float cosOffset = 0f;
		float sinOffset = 0f;
		float radius = 0f;
		radius = thickness;
		cosOffset = (float)((double)radius * Math.Cos(angle));
		sinOffset = (float)((double)radius * Math.Sin(angle));
		float slantOffset = 0f;
		float riseHeight = 0f;
		riseHeight = topY - cosOffset;
		slantOffset = (float)((double)riseHeight / Math.Tan(angle));
		float slantRun = (float)((double)(bounds.Height - topY) / Math.Tan(angle));
		float margin = (bounds.Width - sinOffset - slantRun) / 2f;
		float edge1 = 0f;
		float edge2 = 0f;
		float edge3 = 0f;
		float edge4 = 0f;
		float edge5 = 0f;
		float edge6 = 0f;
		float edge7 = 0f;
		float edge8 = 0f;
		float edge9 = 0f;
		// Each edge value is the x position where a side of the slanted band crosses a band
		// boundary at topY, topY+thickness, topY+thickness+gap or topY+2·thickness+gap. Each is a
		// height divided by tan(angle), measured from margin.
		if (angleDegrees < 90f)
		{
			edge1 = bounds.Width - margin - (thickness * 2f + gap + riseHeight) / (float)Math.Tan(angle);
			edge2 = bounds.Width - margin - (riseHeight + thickness + gap) / (float)Math.Tan(angle);
			edge3 = bounds.Width - margin - (riseHeight + thickness) / (float)Math.Tan(angle);
			edge4 = bounds.Width - margin - riseHeight / (float)Math.Tan(angle);
			edge5 = bounds.Width - margin;
			edge9 = (riseHeight + 2f * thickness + gap) / (float)Math.Tan(angle) + margin;
			edge6 = (riseHeight + thickness * 2f + gap) / (float)Math.Tan(angle) + margin;
			edge7 = (riseHeight + thickness + gap) / (float)Math.Tan(angle) + margin;
			edge8 = (riseHeight + thickness) / (float)Math.Tan(angle) + margin;
		}
		else
		{
			edge1 = bounds.Width - margin - slantOffset;
			edge2 = bounds.Width - margin - (riseHeight + thickness) / (float)Math.Tan(angle);
			edge3 = bounds.Width - margin - (riseHeight + thickness + gap) / (float)Math.Tan(angle);
			edge4 = bounds.Width - margin - (riseHeight + thickness * 2f + gap) / (float)Math.Tan(angle);
			edge5 = bounds.Width - margin - (riseHeight + thickness * 2f + gap + topY) / (float)Math.Tan(angle);
			edge6 = (riseHeight + thickness * 2f + gap) / (float)Math.Tan(angle) + margin;
			edge7 = (riseHeight + thickness) / (float)Math.Tan(angle) + margin;
			edge8 = (riseHeight + thickness + gap) / (float)Math.Tan(angle) + margin;
		}
		PointF[] points = new PointF[20];
		// With thickness zero or less no points are added, and the path comes back empty.
		// Otherwise the outline starts at the upper band's left end and rises over the slanted
		// band's top tip. It goes out to the right ends through the gap, passes the bottom tip and
		// returns along the left ends.
		if (!(thickness <= 0f))
		{
			if (angleDegrees < 90f)
			{
				points[0] = new PointF(left + leftX, top + topY);
				points[1] = new PointF(left + margin + slantOffset, top + topY);
				points[2] = new PointF(left + margin, top + cosOffset);
				points[3] = new PointF(left + margin + sinOffset, top);
				points[4] = new PointF(left + edge1 + slantOffset, top + topY);
				points[5] = new PointF(left + rightX, top + topY);
				points[6] = new PointF(left + rightX, top + topY + thickness);
				points[7] = new PointF(left + edge2 + slantOffset, top + topY + thickness);
				points[8] = new PointF(left + edge3 + slantOffset, top + topY + thickness + gap);
				points[9] = new PointF(left + rightX, top + topY + thickness + gap);
				points[10] = new PointF(left + rightX, top + topY + 2f * thickness + gap);
				points[11] = new PointF(left + edge4 + slantOffset, top + topY + 2f * thickness + gap);
				points[12] = new PointF(left + edge5 + slantOffset, top + bounds.Height - cosOffset);
				points[13] = new PointF(left + bounds.Width - margin - sinOffset + slantOffset, top + bounds.Height);
				points[14] = new PointF(left + edge9, top + bottomY);
				points[15] = new PointF(left + leftX, top + bottomY);
				points[16] = new PointF(left + leftX, top + topY + thickness + gap);
				points[17] = new PointF(left + edge7, top + topY + thickness + gap);
				points[18] = new PointF(left + edge8, top + topY + thickness);
				points[19] = new PointF(left + leftX, top + topY + thickness);
			}
			else
			{
				points[0] = new PointF(left + leftX, top + topY);
				points[1] = new PointF(left + edge6 - slantOffset, top + topY);
				points[2] = new PointF(left + margin + slantRun, top);
				points[3] = new PointF(left + margin + slantRun + sinOffset, top + cosOffset);
				points[4] = new PointF(left + edge1, top + topY);
				points[5] = new PointF(left + rightX, top + topY);
				points[6] = new PointF(left + rightX, top + topY + thickness);
				points[7] = new PointF(left + edge2, top + topY + thickness);
				points[8] = new PointF(left + edge3, top + topY + thickness + gap);
				points[9] = new PointF(left + rightX, top + topY + thickness + gap);
				points[10] = new PointF(left + rightX, top + topY + 2f * thickness + gap);
				points[11] = new PointF(left + edge4, top + topY + 2f * thickness + gap);
				points[12] = new PointF(left + edge5, top + bounds.Height);
				points[13] = new PointF(left + margin - slantOffset, top + bounds.Height - cosOffset);
				points[14] = new PointF(left + margin, top + bottomY);
				points[15] = new PointF(left + leftX, top + bottomY);
				points[16] = new PointF(left + leftX, top + topY + thickness + gap);
				points[17] = new PointF(left + edge7 - slantOffset, top + topY + thickness + gap);
				points[18] = new PointF(left + edge8 - slantOffset, top + topY + thickness);
				points[19] = new PointF(left + leftX, top + topY + thickness);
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
			// This segment still connects from points[14], because consecutive AddLine calls in
			// one figure are joined.
			graphicsPath.AddLine(points[15], points[16]);
			graphicsPath.AddLine(points[16], points[17]);
			graphicsPath.AddLine(points[17], points[18]);
			graphicsPath.AddLine(points[18], points[19]);
			graphicsPath.AddLine(points[19], points[0]);
			graphicsPath.CloseFigure();
		}
		return graphicsPath;
	}
}
