/*
 * Builds the outline of a curved connector as a GDI+ path made of two consecutive quarter-ellipse
 * arcs, with the bend placed by the first adjustment value. The override that takes a rectangle
 * turns that value into a signed offset from the middle and flips its sign for some flip and
 * aspect combinations. It then hands the offset, the position fields and the line width to
 * BuildPath. BuildPath asks GetArrowSize for arrowhead sizes so it can move the curve's edge in by
 * the arrow width, then picks one arc pair from the orientation, the flips and the offset's range.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CurvedConnectorShape : sprⰏ
{
    internal CurvedConnectorShape(hh parent, float x, float y, bom shapeData) : base(parent, x, y, shapeData)
    {
    }

    internal override GraphicsPath ᜀ(RectangleF bounds)
    {
        // The offset scales with the longer side, so a 200 by 100 bounds uses 200 in both
        // orientations.
        float size = bounds.Width > bounds.Height ? bounds.Width : bounds.Height;
        float offset;
        if (fgs.ᜮ == null)
        {
            // With no adjustment values the default of 10800 applies, so the offset is 0 and the
            // bend sits in the middle.
            offset = 0f;
        }
        else
        {
            // The value is measured from 10800 in units of 1/21600 of size: with 16200 and size
            // 200, offset = 200 * 5400 / 21600 = 50, and 5400 gives -50.
            offset = size * (Convert.ToSingle(((ago)fgs.ᜮ.ᜀ[0]).ᜁ()) - 10800f) / 21600f;
        }

        // The two conditions test opposite aspects, so at most one sign change happens, and only
        // the flag that matches the current orientation counts.
        if (fgs.ᜑ() && bounds.Width <= bounds.Height)
        {
            offset = -offset;
        }
        else if (fgs.ᜢ() && bounds.Width > bounds.Height)
        {
            offset = -offset;
        }

        // The fields fgu and ᜈ serve as the path's x and y origin, and the line width is the same
        // value that GetArrowSize later reads from fgs.ᜇ().
        return BuildPath(fgu, ᜈ, offset, bounds.Width, bounds.Height, fgs.ᜇ().ᜃ());
    }

    private GraphicsPath BuildPath(float x, float y, float offset, float width, float height, float lineWidth)
    {
        var path = new GraphicsPath();
        float startArrowWidth = 0f;
        float endArrowWidth = 0f;
        float arrowLength = 0f;

        // Both calls share arrowLength by ref, so when both ends have arrows the end arrow's
        // length replaces the start arrow's; each width has its own variable.
        if (fgs.ᜇ().ᜆ() != bos.ᜀ)
        {
            GetArrowSize(fgs.ᜇ().ᜆ(), fgs.ᜇ().ᜌ(), fgs.ᜇ().ᜇ(), fgs.ᜇ(), ref arrowLength, ref startArrowWidth);
        }
        if (fgs.ᜇ().ᜄ() != bos.ᜀ)
        {
            GetArrowSize(fgs.ᜇ().ᜄ(), fgs.ᜇ().ᜋ(), fgs.ᜇ().ᜀ(), fgs.ᜇ(), ref arrowLength, ref endArrowWidth);
        }

        // Half the stroke width is added to the starting edge so the rectangles begin inside the
        // bounds by that amount.
        float half = lineWidth / 2f;
        bool flipV = fgs.ᜢ();
        bool flipH = fgs.ᜑ();

        // Wider than tall means the arcs are laid out across the width and each ellipse rectangle
        // is the full height; otherwise the roles of width and height swap.
        if (width > height)
        {
            // The top edge moves down by the arrow width of whichever end the horizontal flip puts
            // there (end arrow when flipped, start arrow otherwise), plus half the stroke.
            float top = y + (flipH ? endArrowWidth : startArrowWidth) + half;
            if (!flipH && !flipV)
            {
                // The three ranges keep every rectangle width positive: the middle case uses width
                // + 2*offset and width - 2*offset, which are both at least 0 only while offset is
                // between -width/2 and width/2. The outer cases swap in -width - 2*offset or
                // 2*offset - width instead.
                if (offset < -width / 2f)
                {
                    // With width 200 and offset -150, the two rectangles start at x + half and are
                    // 100 and 500 wide.
                    path.AddArc(x + half, top, -width - 2f * offset, height, -90f, -90f);
                    path.AddArc(x + half, top, width - 2f * offset, height, -180f, -90f);
                }
                else if (offset >= -width / 2f && offset <= width / 2f)
                {
                    // With width 200 and offset 50, the first rectangle spans x - 150 to x + 150
                    // and the second spans x + 150 to x + 250. The arcs therefore meet at x + 150,
                    // which is width/2 + offset from x.
                    path.AddArc(x - width / 2f - offset, top, width + 2f * offset, height, -90f, 90f);
                    path.AddArc(x + width / 2f + offset, top, width - 2f * offset, height, -180f, -90f);
                }
                else
                {
                    path.AddArc(x - width / 2f - offset, top, width + 2f * offset, height, -90f, 90f);
                    // With width 200 and offset 150, the second rectangle starts at x + 150 and is
                    // 100 wide, so it sits inside the 500-wide first rectangle.
                    path.AddArc(x + 3f * width / 2f - offset, top, 2f * offset - width, height, 0f, 90f);
                }
            }
            else if (flipH && !flipV)
            {
                if (offset < -width / 2f)
                {
                    path.AddArc(x + half, top, -width - 2f * offset, height, -270f, 90f);
                    path.AddArc(x + half, top, width - 2f * offset, height, -180f, 90f);
                }
                else if (offset >= -width / 2f && offset <= width / 2f)
                {
                    path.AddArc(x - width / 2f - offset, top, width + 2f * offset, height, -270f, -90f);
                    path.AddArc(x + width / 2f + offset, top, width - 2f * offset, height, -180f, 90f);
                }
                else
                {
                    path.AddArc(x - width / 2f - offset, top, width + 2f * offset, height, -270f, -90f);
                    path.AddArc(x + 3f * width / 2f - offset, top, 2f * offset - width, height, 0f, -90f);
                }
            }
            else if (!flipH && flipV)
            {
                if (offset < -width / 2f)
                {
                    path.AddArc(x + half, top, width - 2f * offset, height, -90f, -90f);
                    path.AddArc(x + half, top, -width - 2f * offset, height, -180f, -90f);
                }
                else if (offset >= -width / 2f && offset <= width / 2f)
                {
                    path.AddArc(x + width / 2f + offset, top, width - 2f * offset, height, -90f, -90f);
                    path.AddArc(x - width / 2f - offset, top, width + 2f * offset, height, 0f, 90f);
                }
                else
                {
                    path.AddArc(x + 3f * width / 2f - offset, top, 2f * offset - width, height, -90f, 90f);
                    path.AddArc(x - width / 2f - offset, top, width + 2f * offset, height, 0f, 90f);
                }
            }
            else
            {
                if (offset < -width / 2f)
                {
                    path.AddArc(x + half, top, width - 2f * offset, height, -270f, 90f);
                    path.AddArc(x + half, top, -width - 2f * offset, height, -180f, 90f);
                }
                else if (offset >= -width / 2f && offset <= width / 2f)
                {
                    path.AddArc(x + width / 2f + offset, top, width - 2f * offset, height, -270f, 90f);
                    path.AddArc(x - width / 2f - offset, top, width + 2f * offset, height, 0f, -90f);
                }
                else
                {
                    path.AddArc(x + 3f * width / 2f - offset, top, 2f * offset - width, height, -270f, -90f);
                    path.AddArc(x - width / 2f - offset, top, width + 2f * offset, height, 0f, -90f);
                }
            }
        }
        else
        {
            // The left edge moves right by the arrow width chosen by the vertical flip, plus half
            // the stroke, the counterpart of the top edge above.
            float left = x + (flipV ? endArrowWidth : startArrowWidth) + half;
            if (!flipH && !flipV)
            {
                // These are the same three offset ranges as above, measured against height, so
                // every rectangle height stays positive.
                if (offset < -height / 2f)
                {
                    path.AddArc(left, y + half, width, -2f * offset - height, -180f, 90f);
                    path.AddArc(left, y + half, width, height - 2f * offset, -90f, 90f);
                }
                else if (offset >= -height / 2f && offset <= height / 2f)
                {
                    // With height 200 and offset 50, the rectangles span y - 150 to y + 150 and y
                    // + 150 to y + 250, so the bend sits at y + 150.
                    path.AddArc(left, y - height / 2f - offset, width, height + 2f * offset, -180f, -90f);
                    path.AddArc(left, y + height / 2f + offset, width, height - 2f * offset, -90f, 90f);
                }
                else
                {
                    path.AddArc(left, y - height / 2f - offset, width, height + 2f * offset, -180f, -90f);
                    path.AddArc(left, y + 3f * height / 2f - offset, width, 2f * offset - height, -270f, -90f);
                }
            }
            else if (flipH && !flipV)
            {
                if (offset < -height / 2f)
                {
                    path.AddArc(left, y + half, width, -2f * offset + height, -180f, 90f);
                    path.AddArc(left, y + half, width, -height - 2f * offset, -90f, 90f);
                }
                else if (offset >= -height / 2f && offset <= height / 2f)
                {
                    path.AddArc(left, y + height / 2f + offset, width, height - 2f * offset, -180f, 90f);
                    path.AddArc(left, y - height / 2f - offset, width, height + 2f * offset, -270f, -90f);
                }
                else
                {
                    path.AddArc(left, y + 3f * height / 2f - offset, width, -height + 2f * offset, -180f, -90f);
                    path.AddArc(left, y - height / 2f - offset, width, 2f * offset + height, -270f, -90f);
                }
            }
            else if (!flipH && flipV)
            {
                if (offset < -height / 2f)
                {
                    path.AddArc(left, y + half, width, -2f * offset - height, 0f, -90f);
                    path.AddArc(left, y + half, width, height - 2f * offset, -90f, -90f);
                }
                else if (offset >= -height / 2f && offset <= height / 2f)
                {
                    path.AddArc(left, y - height / 2f - offset, width, height + 2f * offset, 0f, 90f);
                    path.AddArc(left, y + height / 2f + offset, width, height - 2f * offset, -90f, -90f);
                }
                else
                {
                    path.AddArc(left, y - height / 2f - offset, width, height + 2f * offset, 0f, 90f);
                    path.AddArc(left, y + 3f * height / 2f - offset, width, 2f * offset - height, -270f, 90f);
                }
            }
            else
            {
                if (offset < -height / 2f)
                {
                    path.AddArc(left, y + half, width, -2f * offset + height, 0f, -90f);
                    path.AddArc(left, y + half, width, -height - 2f * offset, -90f, -90f);
                }
                else if (offset >= -height / 2f && offset <= height / 2f)
                {
                    path.AddArc(left, y + height / 2f + offset, width, height - 2f * offset, 0f, -90f);
                    path.AddArc(left, y - height / 2f - offset, width, height + 2f * offset, -270f, 90f);
                }
                else
                {
                    path.AddArc(left, y + 3f * height / 2f - offset, width, -height + 2f * offset, 0f, 90f);
                    path.AddArc(left, y - height / 2f - offset, width, 2f * offset + height, -270f, 90f);
                }
            }
        }

        // The caller owns the returned path and is responsible for disposing it.
        return path;
    }

    /// <summary>
    /// Writes through ref only for the arrow types listed in the switches; any other type leaves
    /// length and width as the caller passed them.
    /// </summary>
    private static void GetArrowSize(bos arrowType, sprᰁ lengthKind, sprᴆ widthKind, bsz line, ref float length, ref float width)
    {
        // At a line width of 1 or less the sizes are fixed per arrow type. Thicker lines take the
        // lower branch.
        if (line.ᜃ() <= 1f)
        {
            // When lengthKind is neither ᜀ nor ᜁ, this block writes width rather than length, and
            // for the listed types the widthKind block below then sets width again.
            if (lengthKind == sprᰁ.ᜀ || lengthKind == sprᰁ.ᜁ)
            {
                switch (arrowType)
                {
                    case bos.ᜁ:
                    case bos.ᜂ:
                    case bos.ᜃ:
                    case bos.ᜄ:
                        length = 4f;
                        break;
                    case bos.ᜅ:
                        length = 8f;
                        break;
                }
            }
            else
            {
                switch (arrowType)
                {
                    case bos.ᜁ:
                    case bos.ᜂ:
                    case bos.ᜃ:
                    case bos.ᜄ:
                        width = 4f;
                        break;
                    case bos.ᜅ:
                        width = 8f;
                        break;
                }
            }

            // This block decides the final width for a thin line: for example, type ᜅ gives 8 with
            // ᜀ and 10 with ᜁ or any other kind.
            if (widthKind == sprᴆ.ᜀ)
            {
                switch (arrowType)
                {
                    case bos.ᜁ:
                    case bos.ᜂ:
                    case bos.ᜃ:
                    case bos.ᜄ:
                        width = 4f;
                        break;
                    case bos.ᜅ:
                        width = 8f;
                        break;
                }
            }
            else if (widthKind == sprᴆ.ᜁ)
            {
                switch (arrowType)
                {
                    case bos.ᜁ:
                        width = 6f;
                        break;
                    case bos.ᜂ:
                    case bos.ᜃ:
                    case bos.ᜄ:
                        width = 4f;
                        break;
                    case bos.ᜅ:
                        width = 10f;
                        break;
                }
            }
            else
            {
                switch (arrowType)
                {
                    case bos.ᜁ:
                    case bos.ᜂ:
                    case bos.ᜃ:
                    case bos.ᜄ:
                        width = 6f;
                        break;
                    case bos.ᜅ:
                        width = 10f;
                        break;
                }
            }
            return;
        }

        // For thicker lines, each size is 3 for the first two kinds and 5 otherwise, and the arrow
        // type is ignored.
        length = (lengthKind == sprᰁ.ᜀ || lengthKind == sprᰁ.ᜁ) ? 3f : 5f;
        width = (widthKind == sprᴆ.ᜀ || widthKind == sprᴆ.ᜁ) ? 3f : 5f;
    }

    /// <summary>
    /// Sets the two fgs flags ᜁ and ᜂ from the rotation and the two flips for rotations of 0, 90,
    /// 180 and 270. Any other rotation, or a flip combination not listed under a rotation, leaves
    /// both flags unchanged.
    /// </summary>
    private void ApplyRotationFlip()
    {
        var rotation = fgs.ᜠ();
        bool flipV = fgs.ᜢ();
        bool flipH = fgs.ᜑ();

        // With rotation 0, the flag ᜂ copies the horizontal flip when there is no vertical flip.
        if (rotation == 0)
        {
            if (!flipV && !flipH)
            {
                fgs.ᜁ(false);
                fgs.ᜂ(false);
            }
            else if (!flipV && flipH)
            {
                fgs.ᜁ(false);
                fgs.ᜂ(true);
            }
        }
        else if (rotation == 180)
        {
            if (!flipV && flipH)
            {
                fgs.ᜁ(true);
                fgs.ᜂ(false);
            }
            else if (!flipV && !flipH)
            {
                fgs.ᜁ(true);
                fgs.ᜂ(true);
            }
        }
        else if (rotation == 270)
        {
            if (flipV && !flipH)
            {
                fgs.ᜁ(false);
                fgs.ᜂ(false);
            }
            else if (!flipV && flipH)
            {
                fgs.ᜁ(true);
                fgs.ᜂ(true);
            }
        }
        else if (rotation == 90)
        {
            if (flipV && flipH)
            {
                fgs.ᜁ(false);
                fgs.ᜂ(true);
            }
            else if (!flipV && !flipH)
            {
                fgs.ᜁ(true);
                fgs.ᜂ(false);
            }
        }
    }

    /// <summary>
    /// Returns early when fgs.ᜇ().ᜊ() is true. Otherwise it passes the fgs.ᜊ() rectangle's width
    /// and height, along with three fields, to the five-argument overload.
    /// </summary>
    internal override void ᜀ()
    {
        if (fgs.ᜇ().ᜊ())
        {
            return;
        }
        RectangleF rectangleF = fgs.ᜊ();
        float width = rectangleF.Width;
        rectangleF = fgs.ᜊ();
        this.ᜀ(fgo, fgq, fgr, width, rectangleF.Height);
    }
}
