/*
 * Builds the outline of an arrow standing on a flat strip as an eleven-point closed polygon sized
 * to the host's frame. The path method reads the frame's width and height and fills four
 * measurements: strip thickness, head inset, head base offset and shaft inset. Each comes either
 * from a default on a 21600-unit scale or from the host's adjust list, with HasIds matching which
 * adjust ids are present and in what order, and one of the three converter helpers scaling the
 * value. The points are then laid out with the apex at the top or the bottom, depending on the
 * host's direction value, and added to a new path returned to the caller.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class NotchedFrameShape2 : ShapeBase2
{
    internal NotchedFrameShape2(RenderContext context, float left, float top, ShapeStyle2 style) : base(context, left, top, style) { }

    /// <summary>
    /// Position comes from hda and hdb, and size comes from ShapeHost.atkw(), which is queried once
    /// for the width and again for the height.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float originX = hda;
        float originY = hdb;
        RectangleF widthFrame = ShapeHost.atkw();
        float width = widthFrame.Width;
        RectangleF heightFrame = ShapeHost.atkw();
        float height = heightFrame.Height;

        // Defaults are fractions of 21600; for a 216 by 216 frame they give a strip of 142.94, a
        // head inset of 52.33, a head base offset of 181.06 and a shaft inset of 79.05.
        float defaultBaseOffset = height * 14294F / 21600F;
        float defaultHeadInset = width * 5233F / 21600F;
        float defaultHeadOffset = height * 18106F / 21600F;
        float defaultShaftInset = width * 7905F / 21600F;

        // These stay zero if the adjust count is 1 to 3 but the ids match none of the orders
        // listed below.
        float baseOffset = 0.0F;
        float headInset = 0.0F;
        float headOffset = 0.0F;
        float shaftInset = 0.0F;

        // The number of adjust entries chooses the branch. Within it, the ids in list order say
        // which measurement each entry overrides: 327 for the strip, 328 for the head inset, 329
        // for the head base offset and 330 for the shaft inset. An entry's list position is the
        // index passed to the converter.
        int adjustCount = ShapeHost.atkf.afrr.Count;
        switch (adjustCount)
        {
            case 1:
                if (HasIds(327))
                {
                    baseOffset = BaseFromAdjust(height, 0);
                    headInset = defaultHeadInset;
                    headOffset = defaultHeadOffset;
                    shaftInset = defaultShaftInset;
                }
                else if (HasIds(328))
                {
                    baseOffset = defaultBaseOffset;
                    headInset = WidthFromAdjust(width, 0);
                    headOffset = defaultHeadOffset;
                    shaftInset = defaultShaftInset;
                }
                else if (HasIds(329))
                {
                    baseOffset = defaultBaseOffset;
                    headInset = defaultHeadInset;
                    headOffset = HeadOffsetFromAdjust(height, 0);
                    shaftInset = defaultShaftInset;
                }
                else if (HasIds(330))
                {
                    baseOffset = defaultBaseOffset;
                    headInset = defaultHeadInset;
                    headOffset = defaultHeadOffset;
                    shaftInset = WidthFromAdjust(width, 0);
                }
                break;
            case 2:
                if (HasIds(327, 328))
                {
                    baseOffset = BaseFromAdjust(height, 0);
                    headInset = WidthFromAdjust(width, 1);
                    headOffset = defaultHeadOffset;
                    shaftInset = defaultShaftInset;
                }
                else if (HasIds(327, 329))
                {
                    baseOffset = BaseFromAdjust(height, 0);
                    headInset = defaultHeadInset;
                    headOffset = HeadOffsetFromAdjust(height, 1);
                    shaftInset = defaultShaftInset;
                }
                else if (HasIds(327, 330))
                {
                    baseOffset = BaseFromAdjust(height, 0);
                    headInset = defaultHeadInset;
                    headOffset = defaultHeadOffset;
                    shaftInset = WidthFromAdjust(width, 1);
                }
                else if (HasIds(328, 329))
                {
                    baseOffset = defaultBaseOffset;
                    headInset = WidthFromAdjust(width, 0);
                    headOffset = HeadOffsetFromAdjust(height, 1);
                    shaftInset = defaultShaftInset;
                }
                else if (HasIds(328, 330))
                {
                    baseOffset = defaultBaseOffset;
                    headInset = WidthFromAdjust(width, 0);
                    headOffset = defaultHeadOffset;
                    shaftInset = WidthFromAdjust(width, 1);
                }
                else if (HasIds(329, 330))
                {
                    baseOffset = defaultBaseOffset;
                    headInset = defaultHeadInset;
                    headOffset = HeadOffsetFromAdjust(height, 0);
                    shaftInset = WidthFromAdjust(width, 1);
                }
                break;
            case 3:
                if (HasIds(327, 328, 329))
                {
                    baseOffset = BaseFromAdjust(height, 0);
                    headInset = WidthFromAdjust(width, 1);
                    headOffset = HeadOffsetFromAdjust(height, 2);
                    shaftInset = defaultShaftInset;
                }
                else if (HasIds(327, 328, 330))
                {
                    baseOffset = BaseFromAdjust(height, 0);
                    headInset = WidthFromAdjust(width, 1);
                    headOffset = defaultHeadOffset;
                    shaftInset = WidthFromAdjust(width, 2);
                }
                else if (HasIds(327, 329, 330))
                {
                    baseOffset = BaseFromAdjust(height, 0);
                    headInset = defaultHeadInset;
                    headOffset = HeadOffsetFromAdjust(height, 1);
                    shaftInset = WidthFromAdjust(width, 2);
                }
                else if (HasIds(328, 329, 330))
                {
                    baseOffset = defaultBaseOffset;
                    headInset = WidthFromAdjust(width, 0);
                    headOffset = HeadOffsetFromAdjust(height, 1);
                    shaftInset = WidthFromAdjust(width, 2);
                }
                break;
            // With four entries the ids are not checked, and positions 0 to 3 are taken as strip,
            // head inset, head base offset and shaft inset, in that order.
            case 4:
                baseOffset = BaseFromAdjust(height, 0);
                headInset = WidthFromAdjust(width, 1);
                headOffset = HeadOffsetFromAdjust(height, 2);
                shaftInset = WidthFromAdjust(width, 3);
                break;
            // Zero entries, or more than four, fall back to all defaults.
            default:
                baseOffset = defaultBaseOffset;
                headInset = defaultHeadInset;
                headOffset = defaultHeadOffset;
                shaftInset = defaultShaftInset;
                break;
        }

        // Because shaftWidth is width minus twice the inset, shaftLeft below works out equal to
        // shaftInset, and likewise headLeft equals headInset. For a 216-wide frame with default
        // insets, the shaft runs from 79.05 to 136.95 and the head from 52.33 to 163.67.
        float shaftWidth = width - 2F * shaftInset;
        float headSpan = width / 2F - headInset;
        // headBase is measured from the top for the upward arrow, while headBaseFromTop, which
        // equals headOffset, serves the downward one.
        float headBase = height - headOffset;
        float boxLevel = baseOffset;
        float boxEdge = boxLevel;
        float headBaseFromTop = height - headBase;
        float headLeft = width / 2F - headSpan;
        float shaftLeft = width / 2F - shaftWidth / 2F;
        PointF[] points = new PointF[11];
        GraphicsPath path = new GraphicsPath();
        // Direction 1 or 4 puts the apex at the top and the strip along the bottom; 2 or 3 mirrors
        // this vertically. The points are listed in order around the outline, so AddPolygon closes
        // it from the last point back to the first.
        int direction = ShapeHost.atjt;
        switch (direction)
        {
            // Traces from the strip's upper left corner across to the shaft, up to the head base,
            // out to the head's left tip and on to the apex at mid-width. It then comes back down
            // the right side to the strip's bottom corners.
            case 1:
            case 4:
                points[0] = new PointF(originX, originY + height - boxEdge);
                points[1] = new PointF(originX + shaftLeft, originY + height - boxEdge);
                points[2] = new PointF(originX + shaftLeft, originY + headBase);
                points[3] = new PointF(originX + headLeft, originY + headBase);
                points[4] = new PointF(originX + width / 2F, originY);
                points[5] = new PointF(originX + width - headLeft, originY + headBase);
                points[6] = new PointF(originX + width - shaftLeft, originY + headBase);
                points[7] = new PointF(originX + width - shaftLeft, originY + height - boxEdge);
                points[8] = new PointF(originX + width, originY + height - boxEdge);
                points[9] = new PointF(originX + width, originY + height);
                points[10] = new PointF(originX, originY + height);
                break;
            // Starts at the top left corner, runs down the strip's left edge, in to the shaft,
            // down to the head base, out to the head and on to the apex at the bottom middle. It
            // then goes back up the right side to the top right corner.
            case 2:
            case 3:
                points[0] = new PointF(originX, originY);
                points[1] = new PointF(originX, originY + boxEdge);
                points[2] = new PointF(originX + shaftLeft, originY + boxEdge);
                points[3] = new PointF(originX + shaftLeft, originY + headBaseFromTop);
                points[4] = new PointF(originX + headLeft, originY + headBaseFromTop);
                points[5] = new PointF(originX + width / 2F, originY + height);
                points[6] = new PointF(originX + width - headLeft, originY + headBaseFromTop);
                points[7] = new PointF(originX + width - shaftLeft, originY + headBaseFromTop);
                points[8] = new PointF(originX + width - shaftLeft, originY + boxEdge);
                points[9] = new PointF(originX + width, originY + boxEdge);
                points[10] = new PointF(originX + width, originY);
                break;
        }
        path.AddPolygon(points);
        return path;
    }

    /// <summary>
    /// True when the first ids.Length adjust entries carry exactly these ids in this order. Entries
    /// beyond that are not compared, and the list is indexed directly, so it must hold at least
    /// that many entries.
    /// </summary>
    private bool HasIds(params int[] ids)
    {
        for (int index = 0; index < ids.Length; index++)
        {
            if (((AdjustValue2)ShapeHost.atkf.afrr[index]).xdo() != ids[index])
                return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the value from xdn of the adjust entry at this list position as a float, which the
    /// helpers below divide by 21600.
    /// </summary>
    private float ReadAdjust(int index)
    {
        return Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[index]).xdn());
    }

    /// <summary>
    /// Takes the complement of the fraction: with height 100 and a value of 5400, 100 - 100 * 0.25
    /// gives 75.
    /// </summary>
    private float BaseFromAdjust(float height, int index)
    {
        return height - height * (ReadAdjust(index) / 21600F);
    }

    /// <summary>
    /// Gives the same result as BaseFromAdjust but divides after multiplying; height 100 and value
    /// 16200 give 100 - 75 = 25.
    /// </summary>
    private float HeadOffsetFromAdjust(float height, int index)
    {
        return height - height * ReadAdjust(index) / 21600F;
    }

    /// <summary>
    /// Scales the width directly: width 216 and value 5400 give 54.
    /// </summary>
    private float WidthFromAdjust(float width, int index)
    {
        return width * ReadAdjust(index) / 21600F;
    }
}
