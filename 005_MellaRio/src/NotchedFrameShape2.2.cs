/*
 * Builds a closed polygon outline of a full-height box with an arrow running out of it, scaled to
 * the current shape bounds. Four lengths (box width, head inset, neck position, shaft inset) each
 * start as a fixed fraction of the bounds. Stored adjustment entries replace some or all of them,
 * chosen by how many entries there are and the order of their type codes. Stored values use a
 * 0–21600 scale and become lengths relative to width or height. The initial state then picks one
 * of two outlines: box on the left with the tip pointing right, or the mirror image.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class NotchedFrameShape2 : ShapeBase2
{
    internal NotchedFrameShape2(RenderContext M__0, float M__1, float M__2, ShapeStyle M__3)
    : base(M__0, M__1, M__2, M__3)
    { }

    /// <summary>
    /// The path's origin comes from hel and hem, and its size comes from ShapeContext.ause().
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF M__0)
    {
        float x = hel;
        float y = hem;
        // ause() is called twice: width is read from the first result and height from the second.
        RectangleF cr = ShapeContext.ause();
        float width = cr.Width;
        RectangleF @do = ShapeContext.ause();
        float height = @do.Height;

        // Defaults are fixed fractions of a 21600 unit grid; for width 216 and height 100, box ≈
        // 142.94, head ≈ 24.23, neck ≈ 181.06, shaft ≈ 36.60.
        float defaultBox = width * 14294f / 21600f;
        float defaultHead = height * 5233f / 21600f;
        float defaultNeck = width * 18106f / 21600f;
        float defaultShaft = height * 7905f / 21600f;

        // These zeros reach the geometry unchanged when the entry count is 1 to 3 but no branch
        // below matches the sequence of type codes.
        float boxAdjust = 0f;
        float headAdjust = 0f;
        float neckAdjust = 0f;
        float shaftAdjust = 0f;

        // Type codes 327, 328, 329 and 330 stand for box, head, neck and shaft. With one to three
        // entries, the branches match only codes listed in that ascending order.
        int count = ShapeContext.aurl.agsc.Count;
        if (count == 1)
        {
            ushort first = AdjustTypeAt(0);
            if (first == 327)
            {
                // Box and neck scale by width, and head and shaft by height; for example, a stored
                // 10800 with width 216 gives a box width of 108.
                boxAdjust = width * (AdjustAt(0) / 21600f);
                headAdjust = defaultHead;
                neckAdjust = defaultNeck;
                shaftAdjust = defaultShaft;
            }
            else if (first == 328)
            {
                boxAdjust = defaultBox;
                headAdjust = height * AdjustAt(0) / 21600f;
                neckAdjust = defaultNeck;
                shaftAdjust = defaultShaft;
            }
            else if (first == 329)
            {
                boxAdjust = defaultBox;
                headAdjust = defaultHead;
                neckAdjust = width * AdjustAt(0) / 21600f;
                shaftAdjust = defaultShaft;
            }
            else if (first == 330)
            {
                boxAdjust = defaultBox;
                headAdjust = defaultHead;
                neckAdjust = defaultNeck;
                shaftAdjust = height * AdjustAt(0) / 21600f;
            }
        }
        else if (count == 2)
        {
            // A two-entry list is matched on the first code and then the second, so a pair such as
            // 328 followed by 327 matches nothing.
            ushort first = AdjustTypeAt(0);
            if (first == 327)
            {
                ushort second = AdjustTypeAt(1);
                if (second == 328)
                {
                    boxAdjust = width * (AdjustAt(0) / 21600f);
                    headAdjust = height * AdjustAt(1) / 21600f;
                    neckAdjust = defaultNeck;
                    shaftAdjust = defaultShaft;
                }
                else if (second == 329)
                {
                    boxAdjust = width * (AdjustAt(0) / 21600f);
                    headAdjust = defaultHead;
                    neckAdjust = width * AdjustAt(1) / 21600f;
                    shaftAdjust = defaultShaft;
                }
                else if (second == 330)
                {
                    boxAdjust = width * (AdjustAt(0) / 21600f);
                    headAdjust = defaultHead;
                    neckAdjust = defaultNeck;
                    shaftAdjust = height * AdjustAt(1) / 21600f;
                }
            }
            else if (first == 328)
            {
                ushort second = AdjustTypeAt(1);
                if (second == 329)
                {
                    boxAdjust = defaultBox;
                    headAdjust = height * AdjustAt(0) / 21600f;
                    neckAdjust = width * AdjustAt(1) / 21600f;
                    shaftAdjust = defaultShaft;
                }
                else if (second == 330)
                {
                    boxAdjust = defaultBox;
                    headAdjust = height * AdjustAt(0) / 21600f;
                    neckAdjust = defaultNeck;
                    shaftAdjust = height * AdjustAt(1) / 21600f;
                }
            }
            else if (first == 329 && AdjustTypeAt(1) == 330)
            {
                boxAdjust = defaultBox;
                headAdjust = defaultHead;
                neckAdjust = width * AdjustAt(0) / 21600f;
                shaftAdjust = height * AdjustAt(1) / 21600f;
            }
        }
        else if (count == 3)
        {
            // Three entries must carry three distinct codes in ascending order; entry i supplies
            // the value for the i-th listed code.
            ushort first = AdjustTypeAt(0);
            if (first == 327)
            {
                ushort second = AdjustTypeAt(1);
                if (second == 328)
                {
                    ushort third = AdjustTypeAt(2);
                    if (third == 329)
                    {
                        boxAdjust = width * (AdjustAt(0) / 21600f);
                        headAdjust = height * AdjustAt(1) / 21600f;
                        neckAdjust = width * AdjustAt(2) / 21600f;
                        shaftAdjust = defaultShaft;
                    }
                    else if (third == 330)
                    {
                        boxAdjust = width * (AdjustAt(0) / 21600f);
                        headAdjust = height * AdjustAt(1) / 21600f;
                        neckAdjust = defaultNeck;
                        shaftAdjust = height * AdjustAt(2) / 21600f;
                    }
                }
                else if (second == 329 && AdjustTypeAt(2) == 330)
                {
                    boxAdjust = width * (AdjustAt(0) / 21600f);
                    headAdjust = defaultHead;
                    neckAdjust = width * AdjustAt(1) / 21600f;
                    shaftAdjust = height * AdjustAt(2) / 21600f;
                }
            }
            else if (first == 328 && AdjustTypeAt(1) == 329 && AdjustTypeAt(2) == 330)
            {
                boxAdjust = defaultBox;
                headAdjust = height * AdjustAt(0) / 21600f;
                neckAdjust = width * AdjustAt(1) / 21600f;
                shaftAdjust = height * AdjustAt(2) / 21600f;
            }
        }
        else if (count == 4)
        {
            // With four entries, values are taken by position as box, head, neck and shaft, and
            // the type codes are not checked.
            boxAdjust = width * (AdjustAt(0) / 21600f);
            headAdjust = height * AdjustAt(1) / 21600f;
            neckAdjust = width * AdjustAt(2) / 21600f;
            shaftAdjust = height * AdjustAt(3) / 21600f;
        }
        else
        {
            // An empty list, or one with more than four entries, falls back to all four defaults.
            boxAdjust = defaultBox;
            headAdjust = defaultHead;
            neckAdjust = defaultNeck;
            shaftAdjust = defaultShaft;
        }

        // Because of how these are derived, shaftTop equals shaftAdjust, headTop equals headAdjust
        // and neckX equals neckAdjust; for example, height 100 and shaft 36.6 give shaftHeight
        // 26.8 and shaftTop 36.6.
        float shaftHeight = height - 2f * shaftAdjust;
        float headHalfHeight = height / 2f - headAdjust;
        float headLength = width - neckAdjust;
        float boxSize = boxAdjust;
        float boxWidth = boxSize;
        float neckX = width - headLength;
        float headTop = height / 2f - headHalfHeight;
        float shaftTop = height / 2f - shaftHeight / 2f;

        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] pointFs = new PointF[11];
        // States 1 and 2 put the box at the left, and states 3 and 4 mirror it horizontally; any
        // other state returns an empty path.
        int num = ShapeContext.InitialState;
        switch (num)
        {
            case 1:
            case 2:
                // The points trace the box's top edge, step in to the shaft's upper edge, run to
                // the neck, flare out to the head and reach the tip at mid-height on the right
                // edge. They then return symmetrically along the lower half to the box's
                // bottom-left corner.
                pointFs[0] = new PointF(x, y);
                pointFs[1] = new PointF(x + boxWidth, y);
                pointFs[2] = new PointF(x + boxWidth, y + shaftTop);
                pointFs[3] = new PointF(x + neckX, y + shaftTop);
                pointFs[4] = new PointF(x + neckX, y + headTop);
                pointFs[5] = new PointF(x + width, y + height / 2f);
                pointFs[6] = new PointF(x + neckX, y + height - headTop);
                pointFs[7] = new PointF(x + neckX, y + height - shaftTop);
                pointFs[8] = new PointF(x + boxWidth, y + height - shaftTop);
                pointFs[9] = new PointF(x + boxWidth, y + height);
                pointFs[10] = new PointF(x, y + height);
                // AddPolygon closes the figure, joining the last point back to the first.
                graphicsPath.AddPolygon(pointFs);
                break;
            case 3:
            case 4:
                // In the mirrored outline the box hugs the right edge and the head base sits at
                // headLength, which is width minus neckAdjust, so the tip lands at x on
                // mid-height.
                pointFs[0] = new PointF(x + width - boxWidth, y);
                pointFs[1] = new PointF(x + width, y);
                pointFs[2] = new PointF(x + width, y + height);
                pointFs[3] = new PointF(x + width - boxWidth, y + height);
                pointFs[4] = new PointF(x + width - boxWidth, y + height - shaftTop);
                pointFs[5] = new PointF(x + headLength, y + height - shaftTop);
                pointFs[6] = new PointF(x + headLength, y + height - headTop);
                pointFs[7] = new PointF(x, y + height / 2f);
                pointFs[8] = new PointF(x + headLength, y + headTop);
                pointFs[9] = new PointF(x + headLength, y + shaftTop);
                pointFs[10] = new PointF(x + width - boxWidth, y + shaftTop);
                graphicsPath.AddPolygon(pointFs);
                break;
        }
        return graphicsPath;
    }

    /// <summary>
    /// Reads the type code of the entry at index; an index beyond the list fails, which the count
    /// checks above are there to prevent.
    /// </summary>
    private ushort AdjustTypeAt(int index)
    {
        return ((AdjustValue)ShapeContext.aurl.agsc[index]).xyq();
    }

    /// <summary>
    /// Reads the stored value of the entry at index as a float; callers divide it by 21600 to get a
    /// fraction of the bounds.
    /// </summary>
    private float AdjustAt(int index)
    {
        return System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[index]).xyp());
    }
}
