/*
 * Outlines an 18-point symmetric polygon made of three parts: a full-width middle band, a narrower
 * centered stem above and below it, and a pointed head at each end whose tips touch the top and
 * bottom centers. Four sizes drive it, each a fraction of the bounds counted out of 21600: the
 * band's distance from the top and bottom, the heads' inset from the sides, the heads' base height
 * from the ends, and the stem's inset from the sides. CreatePath takes these sizes from the host's
 * adjustment list by matching ids 327 to 330. Any size not supplied uses a fixed default, and then
 * the points are placed.
 */
#region Using

using System;
using System.Drawing.Drawing2D;
using System.Drawing;

#endregion

internal class MultiAdjustPolygonShape : ShapeBase2
{
    internal MultiAdjustPolygonShape(RenderContext context, float x, float y, ShapeStyle2 style)
        : base(context, x, y, style)
    {
    }
    /// <summary>
    /// Each matched adjustment value is read as a count out of 21600 and scaled by the bounds
    /// height or width. For example, a value of 5400 for id 327 on a box 200 high gives
    /// verticalOffset = 200 * 0.25 = 50. Elements of the adjustment list are cast to AdjustValue2,
    /// so an element of any other type throws.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        // stemWidth, halfHead, shoulder and middleHeight are derived after the switch; the four
        // offsets below are the inputs that the switch fills.
        float stemWidth = 0f;
        float halfHead = 0f;
        float shoulder = 0f;
        float middleHeight = 0f;
        float verticalOffset = 0f;
        float headInset = 0f;
        float shoulderOffset = 0f;
        float stemInset = 0f;
        PointF[] array = new PointF[18];
        // A branch is chosen only by how many adjustments there are and which id sits at each
        // position. For counts 2 and 3, the ids are matched in ascending order.
        int count = ShapeHost.ShapeData.Adjustments.Count;
        switch (count)
        {
            // With a single adjustment, ids 327, 328 and 329 each replace one size, and any other
            // id is taken as the stem inset. The remaining three sizes keep their defaults.
            case 1:
                if (((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetId() == 327)
                {
                    verticalOffset = bounds.Height * (Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetValue()) / 21600f);
                    headInset = bounds.Width * 5200f / 21600f;
                    shoulderOffset = bounds.Height * 2630f / 21600f;
                    stemInset = bounds.Width * 8193f / 21600f;
                }
                else if (((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetId() == 328)
                {
                    // This is the same ratio as the default verticalOffset used in every other
                    // branch; on a box 216 high it gives 55.
                    verticalOffset = bounds.Height * 0.25462964f;
                    headInset = bounds.Width * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetValue()) / 21600f;
                    shoulderOffset = bounds.Height * 2630f / 21600f;
                    stemInset = bounds.Width * 8193f / 21600f;
                }
                else if (((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetId() == 329)
                {
                    verticalOffset = bounds.Height * 0.25462964f;
                    headInset = bounds.Width * 5200f / 21600f;
                    shoulderOffset = bounds.Height * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetValue()) / 21600f;
                    stemInset = bounds.Width * 8193f / 21600f;
                }
                else
                {
                    verticalOffset = bounds.Height * 0.25462964f;
                    headInset = bounds.Width * 5200f / 21600f;
                    shoulderOffset = bounds.Height * 2630f / 21600f;
                    stemInset = bounds.Width * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetValue()) / 21600f;
                }
                break;
            // Each branch covers one ascending pair of ids from 327 to 330. The first value goes
            // to the lower id's size and the second value to the higher id's size. A pair in any
            // other order, or with other ids, matches nothing, so all four sizes stay at their
            // initial 0.
            case 2:
                if (((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetId() == 327 && ((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetId() == 328)
                {
                    verticalOffset = bounds.Height * (Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetValue()) / 21600f);
                    headInset = bounds.Width * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetValue()) / 21600f;
                    shoulderOffset = bounds.Height * 2630f / 21600f;
                    stemInset = bounds.Width * 8193f / 21600f;
                }
                else if (((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetId() == 327 && ((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetId() == 329)
                {
                    verticalOffset = bounds.Height * (Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetValue()) / 21600f);
                    headInset = bounds.Width * 5200f / 21600f;
                    shoulderOffset = bounds.Height * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetValue()) / 21600f;
                    stemInset = bounds.Width * 8193f / 21600f;
                }
                else if (((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetId() == 327 && ((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetId() == 330)
                {
                    verticalOffset = bounds.Height * (Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetValue()) / 21600f);
                    headInset = bounds.Width * 5200f / 21600f;
                    shoulderOffset = bounds.Height * 2630f / 21600f;
                    stemInset = bounds.Width * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetValue()) / 21600f;
                }
                else if (((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetId() == 328 && ((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetId() == 329)
                {
                    verticalOffset = bounds.Height * 0.25462964f;
                    headInset = bounds.Width * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetValue()) / 21600f;
                    shoulderOffset = bounds.Height * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetValue()) / 21600f;
                    stemInset = bounds.Width * 8193f / 21600f;
                }
                else if (((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetId() == 328 && ((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetId() == 330)
                {
                    verticalOffset = bounds.Height * 0.25462964f;
                    headInset = bounds.Width * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetValue()) / 21600f;
                    shoulderOffset = bounds.Height * 2630f / 21600f;
                    stemInset = bounds.Width * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetValue()) / 21600f;
                }
                else if (((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetId() == 329 && ((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetId() == 330)
                {
                    verticalOffset = bounds.Height * 0.25462964f;
                    headInset = bounds.Width * 5200f / 21600f;
                    shoulderOffset = bounds.Height * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetValue()) / 21600f;
                    stemInset = bounds.Width * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetValue()) / 21600f;
                }
                break;
            // Each branch covers one ascending triple drawn from ids 327 to 330. As with pairs, a
            // triple that matches none of them leaves all four sizes at 0.
            case 3:
                if (((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetId() == 327 && ((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetId() == 328 && ((AdjustValue2)ShapeHost.ShapeData.Adjustments[2]).GetId() == 329)
                {
                    verticalOffset = bounds.Height * (Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetValue()) / 21600f);
                    headInset = bounds.Width * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetValue()) / 21600f;
                    shoulderOffset = bounds.Height * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[2]).GetValue()) / 21600f;
                    stemInset = bounds.Width * 8193f / 21600f;
                }
                else if (((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetId() == 327 && ((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetId() == 329 && ((AdjustValue2)ShapeHost.ShapeData.Adjustments[2]).GetId() == 330)
                {
                    verticalOffset = bounds.Height * (Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetValue()) / 21600f);
                    headInset = bounds.Width * 5200f / 21600f;
                    shoulderOffset = bounds.Height * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetValue()) / 21600f;
                    stemInset = bounds.Width * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[2]).GetValue()) / 21600f;
                }
                else if (((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetId() == 328 && ((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetId() == 329 && ((AdjustValue2)ShapeHost.ShapeData.Adjustments[2]).GetId() == 330)
                {
                    verticalOffset = bounds.Height * 0.25462964f;
                    headInset = bounds.Width * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetValue()) / 21600f;
                    shoulderOffset = bounds.Height * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetValue()) / 21600f;
                    stemInset = bounds.Width * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[2]).GetValue()) / 21600f;
                }
                else if (((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetId() == 327 && ((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetId() == 328 && ((AdjustValue2)ShapeHost.ShapeData.Adjustments[2]).GetId() == 330)
                {
                    verticalOffset = bounds.Height * (Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetValue()) / 21600f);
                    headInset = bounds.Width * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetValue()) / 21600f;
                    shoulderOffset = bounds.Height * 2630f / 21600f;
                    stemInset = bounds.Width * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[2]).GetValue()) / 21600f;
                }
                break;
            // With four adjustments the ids are not checked. Values are taken by position as
            // vertical offset, head inset, shoulder offset and stem inset.
            case 4:
                verticalOffset = bounds.Height * (Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetValue()) / 21600f);
                headInset = bounds.Width * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[1]).GetValue()) / 21600f;
                shoulderOffset = bounds.Height * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[2]).GetValue()) / 21600f;
                stemInset = bounds.Width * Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[3]).GetValue()) / 21600f;
                break;
            // No adjustments, or more than four, fall back to every default. On a 216 by 216 box
            // the defaults give verticalOffset 55, headInset 52, shoulderOffset 26.3 and stemInset
            // 81.93.
            default:
                verticalOffset = bounds.Height * 0.25462964f;
                headInset = bounds.Width * 5200f / 21600f;
                shoulderOffset = bounds.Height * 2630f / 21600f;
                stemInset = bounds.Width * 8193f / 21600f;
                break;
        }
        // The stem is centered, so its half-width is Width/2 - stemInset and its edges sit
        // stemInset in from each side. With the 216 defaults, stemWidth is 216 - 163.86 = 52.14.
        stemWidth = bounds.Width - stemInset * 2f;
        // halfHead is used only for point 11. There, headInset + halfHead - stemWidth/2 reduces to
        // stemInset, which matches the stem's left edge at point 16.
        halfHead = bounds.Width / 2f - headInset;
        shoulder = shoulderOffset;
        // The band runs from verticalOffset down to Height - verticalOffset. If verticalOffset is
        // more than half the height, this value goes negative and the band's top and bottom swap.
        middleHeight = bounds.Height - verticalOffset * 2f;
        // Points go clockwise from the top tip. They cover the right half of the upper head and
        // stem, the right side of the band, and the lower stem and head down to the bottom tip at
        // point 9. The left side is then traced upward as a mirror image.
        array[0] = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
        array[1] = new PointF(bounds.X + bounds.Width - headInset, bounds.Y + shoulder);
        array[2] = new PointF(bounds.X + bounds.Width / 2f + stemWidth / 2f, bounds.Y + shoulder);
        array[3] = new PointF(bounds.X + bounds.Width / 2f + stemWidth / 2f, bounds.Y + verticalOffset);
        array[4] = new PointF(bounds.X + bounds.Width, bounds.Y + verticalOffset);
        array[5] = new PointF(bounds.X + bounds.Width, bounds.Y + verticalOffset + middleHeight);
        array[6] = new PointF(bounds.X + bounds.Width / 2f + stemWidth / 2f, bounds.Y + verticalOffset + middleHeight);
        // verticalOffset + middleHeight + verticalOffset equals Height, so this y is Height -
        // shoulder. It mirrors point 2's y of shoulder about the middle.
        array[7] = new PointF(bounds.X + bounds.Width / 2f + stemWidth / 2f, bounds.Y + verticalOffset + middleHeight + verticalOffset - shoulder);
        array[8] = new PointF(bounds.X + bounds.Width - headInset, bounds.Y + verticalOffset + middleHeight + verticalOffset - shoulder);
        array[9] = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height);
        array[10] = new PointF(bounds.X + headInset, bounds.Y + verticalOffset + middleHeight + verticalOffset - shoulder);
        array[11] = new PointF(bounds.X + headInset + halfHead - stemWidth / 2f, bounds.Y + verticalOffset + middleHeight + verticalOffset - shoulder);
        array[12] = new PointF(bounds.X + headInset + halfHead - stemWidth / 2f, bounds.Y + verticalOffset + middleHeight);
        array[13] = new PointF(bounds.X, bounds.Y + verticalOffset + middleHeight);
        array[14] = new PointF(bounds.X, bounds.Y + verticalOffset);
        array[15] = new PointF(bounds.X + stemInset, bounds.Y + verticalOffset);
        array[16] = new PointF(bounds.X + stemInset, bounds.Y + shoulder);
        array[17] = new PointF(bounds.X + headInset, bounds.Y + shoulder);
        // AddPolygon closes the figure from point 17 back to point 0, which completes the upper
        // head's left edge.
        graphicsPath.AddPolygon(array);
        return graphicsPath;
    }
}
