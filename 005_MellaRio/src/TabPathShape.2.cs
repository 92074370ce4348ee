/*
 * Builds and draws a curved line made of two quarter-ellipse arcs. CreatePath turns the shape's
 * first adjust value into a signed offset along the longer side of the bounding rectangle, negates
 * it for some flip states, and passes it with the line weight to BuildPath. BuildPath gets
 * arrowhead sizes from GetArrowOffsets, shifts the arcs along the shorter axis by those sizes,
 * then adds two arcs chosen by orientation, flip flags and the range of the offset. Draw does
 * nothing for a shape with no line and otherwise hands the canvas, position and bounds size to
 * RenderShape.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Adds no state of its own; its behaviour comes from overriding CreatePath and Draw of ShapeBase.
/// </summary>
class TabPathShape : ShapeBase
{
    internal TabPathShape(RenderContext dsp, float l, float t, ShapeStyle ExcelShape) : base(dsp, l, t, ExcelShape) 
    {
    }
    /// <summary>
    /// Only the width and height of rc are used, because the path is placed at OriginX and OriginY;
    /// num becomes the signed distance of the curve's turning point from the middle of the longer
    /// side.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF rc)
    {
        float num = 0.0f;

        if (ShapeHost.AdjustValues != null)
        {
            // Adjust values use a 21600 scale whose midpoint is 10800, so the result is signed
            // around the centre: for a 200 by 100 rc and an adjust value of 16200, num = 200 *
            // 5400 / 21600 = 50. Only Items[0] is read, and Convert.ToSingle throws on a value it
            // cannot convert.
            if (rc.Width > rc.Height)
                num += rc.Width * (Convert.ToSingle(((ShapeParameter)ShapeHost.AdjustValues.Items[0]).GetValue()) - 10800.0f) / 21600.0f;
            else
                num += rc.Height * (Convert.ToSingle(((ShapeParameter)ShapeHost.AdjustValues.Items[0]).GetValue()) - 10800.0f) / 21600.0f;
        }
        else
        {
            // Without adjust values num is half the longer side, 100 for a 200 by 100 rc, which in
            // the unflipped wide case puts the turning point at baseX + width rather than at the
            // middle.
            if (rc.Width > rc.Height)
                num += rc.Width * 10800.0f / 21600.0f;
            else
                num += rc.Height * 10800.0f / 21600.0f;
        }

        // A tall or square rc flipped horizontally, or a wide rc flipped vertically, gets the
        // opposite sign; the other flip for each orientation keeps the sign and is handled by the
        // arc choices in BuildPath.
        if ((ShapeHost.IsFlippedHorizontal() && rc.Width <= rc.Height) || (ShapeHost.IsFlippedVertical() && rc.Width > rc.Height))
            num = -num;
        // The line weight arrives as num2 so BuildPath can inset the arcs by half the stroke.
        return BuildPath(OriginX, OriginY, num, rc.Width, rc.Height, ShapeHost.GetLineFormat().GetWeight());
    }
	/// <summary>
	/// num3 and num4 receive the head and tail arrow offsets and start at 0, so a missing arrowhead
	/// adds nothing; num5 takes GetArrowOffsets' other output.
	/// </summary>
	private GraphicsPath BuildPath(float baseX, float baseY, float num1, float width, float height, float num2)
	{
		GraphicsPath path = new GraphicsPath();
		float num3 = 0.0f;
		float num4 = 0.0f;
		float num5 = 0.0f;
		// The head's length class ends up in num3 and the tail's in num4, both through the x
		// output of GetArrowOffsets.
		if (ShapeHost.GetLineFormat().GetHeadStyle() != BorderStyle4.None)
		{
			GetArrowOffsets(ShapeHost.GetLineFormat().GetHeadStyle(), ShapeHost.GetLineFormat().GetHeadWidth(), ShapeHost.GetLineFormat().GetHeadLength(), ShapeHost.GetLineFormat(), ref num5, ref num3);
		}
		if (ShapeHost.GetLineFormat().GetTailStyle() != BorderStyle4.None)
		{
			GetArrowOffsets(ShapeHost.GetLineFormat().GetTailStyle(), ShapeHost.GetLineFormat().GetTailWidth(), ShapeHost.GetLineFormat().GetTailLength(), ShapeHost.GetLineFormat(), ref num5, ref num4);
		}
		// Wide shapes: each ellipse spans the full height and the turning point moves along the
		// width; the arcs move down by half the line weight plus the tail offset when flipped
		// horizontally, otherwise plus the head offset.
		if (width > height)
		{
			if (ShapeHost.IsFlippedVertical())
			{
				if (ShapeHost.IsFlippedHorizontal())
				{
					// The three num1 ranges, below -width/2, between -width/2 and width/2, and
					// above width/2, keep every arc rectangle's width non-negative: width 200 with
					// num1 150 gives widths 500 and 100 in the last branch, where width - 2*num1
					// would be -100.
					if (num1 < -width / 2f)
					{
						path.AddArc(baseX + num2 / 2f, baseY + num4 + num2 / 2f, width - 2f * num1, height, -270f, 90f);
						path.AddArc(baseX + num2 / 2f, baseY + num4 + num2 / 2f, -width - 2f * num1, height, -180f, 90f);
					}
					else if (num1 >= -width / 2f && num1 <= width / 2f)
					{
						path.AddArc(baseX + width / 2f + num1, baseY + num4 + num2 / 2f, width - 2f * num1, height, -270f, 90f);
						path.AddArc(baseX - width / 2f - num1, baseY + num4 + num2 / 2f, width + 2f * num1, height, 0f, -90f);
					}
					else
					{
						path.AddArc(baseX + 3f * width / 2f - num1, baseY + num4 + num2 / 2f, 2f * num1 - width, height, -270f, -90f);
						path.AddArc(baseX - width / 2f - num1, baseY + num4 + num2 / 2f, width + 2f * num1, height, 0f, -90f);
					}
				}
				else
				{
					if (num1 < -width / 2f)
					{
						path.AddArc(baseX + num2 / 2f, baseY + num3 + num2 / 2f, width - 2f * num1, height, -90f, -90f);
						path.AddArc(baseX + num2 / 2f, baseY + num3 + num2 / 2f, -width - 2f * num1, height, -180f, -90f);
					}
					else if (num1 >= -width / 2f && num1 <= width / 2f)
					{
						path.AddArc(baseX + width / 2f + num1, baseY + num3 + num2 / 2f, width - 2f * num1, height, -90f, -90f);
						path.AddArc(baseX - width / 2f - num1, baseY + num3 + num2 / 2f, width + 2f * num1, height, 0f, 90f);
					}
					else
					{
						path.AddArc(baseX + 3f * width / 2f - num1, baseY + num3 + num2 / 2f, 2f * num1 - width, height, -90f, 90f);
						path.AddArc(baseX - width / 2f - num1, baseY + num3 + num2 / 2f, width + 2f * num1, height, 0f, 90f);
					}
				}
			}
			else if (ShapeHost.IsFlippedHorizontal())
			{
				if (num1 < -width / 2f)
				{
					path.AddArc(baseX + num2 / 2f, baseY + num4 + num2 / 2f, -width - 2f * num1, height, -270f, 90f);
					path.AddArc(baseX + num2 / 2f, baseY + num4 + num2 / 2f, width - 2f * num1, height, -180f, 90f);
				}
				else if (num1 >= -width / 2f && num1 <= width / 2f)
				{
					path.AddArc(baseX - width / 2f - num1, baseY + num4 + num2 / 2f, width + 2f * num1, height, -270f, -90f);
					path.AddArc(baseX + width / 2f + num1, baseY + num4 + num2 / 2f, width - 2f * num1, height, -180f, 90f);
				}
				else
				{
					path.AddArc(baseX - width / 2f - num1, baseY + num4 + num2 / 2f, width + 2f * num1, height, -270f, -90f);
					path.AddArc(baseX + 3f * width / 2f - num1, baseY + num4 + num2 / 2f, 2f * num1 - width, height, 0f, -90f);
				}
			}
			else
			{
				if (num1 < -width / 2f)
				{
					path.AddArc(baseX + num2 / 2f, baseY + num3 + num2 / 2f, -width - 2f * num1, height, -90f, -90f);
					path.AddArc(baseX + num2 / 2f, baseY + num3 + num2 / 2f, width - 2f * num1, height, -180f, -90f);
				}
				else if (num1 >= -width / 2f && num1 <= width / 2f)
				{
					// Traced with width 200 and num1 50: the first ellipse spans baseX-150 to
					// baseX+150 and its arc runs from its top at baseX to its right side at
					// baseX+150; the second spans baseX+150 to baseX+250 and runs from that left
					// side down to its bottom at baseX+200. The curve goes from the top edge at
					// baseX to the bottom edge at baseX + width, turning at baseX + width/2 +
					// num1.
					path.AddArc(baseX - width / 2f - num1, baseY + num3 + num2 / 2f, width + 2f * num1, height, -90f, 90f);
					path.AddArc(baseX + width / 2f + num1, baseY + num3 + num2 / 2f, width - 2f * num1, height, -180f, -90f);
				}
				else
				{
					path.AddArc(baseX - width / 2f - num1, baseY + num3 + num2 / 2f, width + 2f * num1, height, -90f, 90f);
					path.AddArc(baseX + 3f * width / 2f - num1, baseY + num3 + num2 / 2f, 2f * num1 - width, height, 0f, 90f);
				}
			}
			return path;
		}
		// Tall or square shapes repeat the wide case with the axes swapped: each ellipse spans the
		// full width, the turning point moves along the height, and x shifts by the tail offset
		// when flipped vertically, otherwise by the head offset.
		if (ShapeHost.IsFlippedVertical())
		{
			if (ShapeHost.IsFlippedHorizontal())
			{
				if (num1 < -height / 2f)
				{
					path.AddArc(baseX + num4 + num2 / 2f, baseY + num2 / 2f, width, -2f * num1 + height, 0f, -90f);
					path.AddArc(baseX + num4 + num2 / 2f, baseY + num2 / 2f, width, -height - 2f * num1, -90f, -90f);
				}
				else if (num1 >= -height / 2f && num1 <= height / 2f)
				{
					path.AddArc(baseX + num4 + num2 / 2f, baseY + height / 2f + num1, width, height - 2f * num1, 0f, -90f);
					path.AddArc(baseX + num4 + num2 / 2f, baseY - height / 2f - num1, width, height + 2f * num1, -270f, 90f);
				}
				else
				{
					path.AddArc(baseX + num4 + num2 / 2f, baseY + 3f * height / 2f - num1, width, -height + 2f * num1, 0f, 90f);
					path.AddArc(baseX + num4 + num2 / 2f, baseY - height / 2f - num1, width, 2f * num1 + height, -270f, 90f);
				}
			}
			else
			{
				if (num1 < -height / 2f)
				{
					path.AddArc(baseX + num4 + num2 / 2f, baseY + num2 / 2f, width, -2f * num1 - height, 0f, -90f);
					path.AddArc(baseX + num4 + num2 / 2f, baseY + num2 / 2f, width, height - 2f * num1, -90f, -90f);
				}
				else if (num1 >= -height / 2f && num1 <= height / 2f)
				{
					path.AddArc(baseX + num4 + num2 / 2f, baseY - height / 2f - num1, width, height + 2f * num1, 0f, 90f);
					path.AddArc(baseX + num4 + num2 / 2f, baseY + height / 2f + num1, width, height - 2f * num1, -90f, -90f);
				}
				else
				{
					path.AddArc(baseX + num4 + num2 / 2f, baseY - height / 2f - num1, width, height + 2f * num1, 0f, 90f);
					path.AddArc(baseX + num4 + num2 / 2f, baseY + 3f * height / 2f - num1, width, 2f * num1 - height, -270f, 90f);
				}
			}
		}
		else if (ShapeHost.IsFlippedHorizontal())
		{
			if (num1 < -height / 2f)
			{
				path.AddArc(baseX + num3 + num2 / 2f, baseY + num2 / 2f, width, -2f * num1 + height, -180f, 90f);
				path.AddArc(baseX + num3 + num2 / 2f, baseY + num2 / 2f, width, -height - 2f * num1, -90f, 90f);
			}
			else if (num1 >= -height / 2f && num1 <= height / 2f)
			{
				path.AddArc(baseX + num3 + num2 / 2f, baseY + height / 2f + num1, width, height - 2f * num1, -180f, 90f);
				path.AddArc(baseX + num3 + num2 / 2f, baseY - height / 2f - num1, width, height + 2f * num1, -270f, -90f);
			}
			else
			{
				path.AddArc(baseX + num3 + num2 / 2f, baseY + 3f * height / 2f - num1, width, -height + 2f * num1, -180f, -90f);
				path.AddArc(baseX + num3 + num2 / 2f, baseY - height / 2f - num1, width, 2f * num1 + height, -270f, -90f);
			}
		}
		else
		{
			if (num1 < -height / 2f)
			{
				path.AddArc(baseX + num3 + num2 / 2f, baseY + num2 / 2f, width, -2f * num1 - height, -180f, 90f);
				path.AddArc(baseX + num3 + num2 / 2f, baseY + num2 / 2f, width, height - 2f * num1, -90f, 90f);
			}
			else if (num1 >= -height / 2f && num1 <= height / 2f)
			{
				// With height 100 and num1 -20 the first ellipse covers baseY-30 to baseY+30 and
				// the second baseY+30 to baseY+170, so the curve runs from the left edge at baseY
				// to the right edge at baseY+100 and turns at baseY + height/2 + num1 = baseY+30.
				path.AddArc(baseX + num3 + num2 / 2f, baseY - height / 2f - num1, width, height + 2f * num1, -180f, -90f);
				path.AddArc(baseX + num3 + num2 / 2f, baseY + height / 2f + num1, width, height - 2f * num1, -90f, 90f);
			}
			else
			{
				path.AddArc(baseX + num3 + num2 / 2f, baseY - height / 2f - num1, width, height + 2f * num1, -180f, -90f);
				path.AddArc(baseX + num3 + num2 / 2f, baseY + 3f * height / 2f - num1, width, 2f * num1 - height, -270f, -90f);
			}
		}
		return path;
	}
	/// <summary>
	/// Looks up fixed arrowhead sizes: y from the width class yLocation and x from the length class
	/// xLocation. Both are ref outputs written only for the cases listed, so a style not listed
	/// leaves them at whatever the caller preset, 0 in BuildPath.
	/// </summary>
	private static void GetArrowOffsets(BorderStyle4 shape, SideMode yLocation, ArcMode xLocation, SizeInfo a, ref float y, ref float x)
	{
        // At a weight of 1 or less the size depends on the arrowhead style, with Arrow larger than
        // Triangle, Stealth, Diamond and Oval.
        if (a.GetWeight() <= 1.0f)
        {
            if (yLocation == SideMode.Narrow || yLocation == SideMode.Medium)
            {
                switch (shape)
                {
                    case BorderStyle4.Triangle:
                    case BorderStyle4.Stealth:
                    case BorderStyle4.Diamond:
                    case BorderStyle4.Oval:
                        y = 4;
                        break;
                    case BorderStyle4.Arrow:
                        y = 8;
                        break;
                }
            }
            else
            {
                switch (shape)
                {
                    case BorderStyle4.Triangle:
                    case BorderStyle4.Stealth:
                    case BorderStyle4.Diamond:
                    case BorderStyle4.Oval:
                        x = 4;
                        break;
                    case BorderStyle4.Arrow:
                        x = 8;
                        break;
                }
            }

            // The length class sets x last and so replaces any x set above: Short gives 4, or 8
            // for Arrow; Medium gives 6 for Triangle, 4 for Stealth, Diamond and Oval and 10 for
            // Arrow; any other length gives 6, or 10 for Arrow. A Medium-length Arrow head thus
            // yields x = 10.
            if (xLocation == ArcMode.Short)
            {
                switch (shape)
                {
                    case BorderStyle4.Triangle:
                    case BorderStyle4.Stealth:
                    case BorderStyle4.Diamond:
                    case BorderStyle4.Oval:
                        x = 4;
                        break;
                    case BorderStyle4.Arrow:
                        x = 8;
                        break;
                }
            }
            else if (xLocation == ArcMode.Medium)
            {
                switch (shape)
                {
                    case BorderStyle4.Triangle:
                        x = 6;
                        break;
                    case BorderStyle4.Stealth:
                    case BorderStyle4.Diamond:
                    case BorderStyle4.Oval:
                        x = 4;
                        break;
                    case BorderStyle4.Arrow:
                        x = 10;
                        break;
                }
            }
            else
            {
                switch (shape)
                {
                    case BorderStyle4.Triangle:
                    case BorderStyle4.Stealth:
                    case BorderStyle4.Diamond:
                    case BorderStyle4.Oval:
                        x = 6;
                        break;
                    case BorderStyle4.Arrow:
                        x = 10;
                        break;
                }
            }
        }
        else
        {
            // Heavier lines use one size for every style: 3 for a Narrow or Medium width and a
            // Short or Medium length, 5 otherwise.
            if (yLocation == SideMode.Narrow || yLocation == SideMode.Medium)
                y = 3;
            else
                y = 5;

            if (xLocation == ArcMode.Short || xLocation == ArcMode.Medium)
                x = 3;
            else
                x = 5;
        }
    }
    /// <summary>
    /// Renders at Left and Top with the width and height of the host's current bounds.
    /// </summary>
    internal override void Draw()
    {
        // A shape whose line format has no line draws nothing at all.
        if (ShapeHost.GetLineFormat().IsNoLine())
            return;
        TabPathShape shape = this;
        RenderContext context = Canvas;
        float left = Left;
        float top = Top;
        RectangleF bounds = ShapeHost.GetBounds();
        float width = bounds.Width;
        RectangleF bounds2 = ShapeHost.GetBounds();
        shape.RenderShape(context, left, top, width, bounds2.Height);
    }
}
