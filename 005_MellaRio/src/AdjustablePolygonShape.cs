/*
 * Builds the outline of a shape that is symmetric left to right and top to bottom: a horizontal
 * double-headed arrow whose shaft is crossed at its centre by a vertical bar that spans the full
 * height. The single override reads up to four adjust entries from ShapeContext.aurl.agsc and maps
 * each one, by its xyq() code, to one of four inset measurements. Any inset that no entry supplies
 * takes a default, and the method then derives sizes and lays out 18 vertices as one closed
 * GraphicsPath polygon. Every measurement is given in parts of 21600, scaled to the width or
 * height of the passed rectangle.
 */
using System;
/// <summary>
/// Inherits construction from ShapeBase2 and adds only the path geometry below.
/// </summary>
internal class AdjustablePolygonShape : ShapeBase2
{
    internal AdjustablePolygonShape(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
    {
    }
    /// <summary>
    /// Returns a new GraphicsPath for the rectangle A_0 on every call. The result depends on the
    /// count and codes of the agsc entries at the moment of the call.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF A_0)
    {
        System.Drawing.Drawing2D.GraphicsPath result = new System.Drawing.Drawing2D.GraphicsPath();
        // The four derived sizes are always recomputed after the switch. The four insets below
        // keep their 0 only when no branch of the switch assigns them.
        float shaftHeight = 0f;
        float headHalfHeight = 0f;
        float headLength = 0f;
        float barWidth = 0f;
        float barInset = 0f;
        float headInset = 0f;
        float headDepth = 0f;
        float shaftInset = 0f;
        // Holds 18 vertices: the left tip, the upper half running right across the bar to the
        // right tip, and then the lower half running back.
        System.Drawing.PointF[] array = new System.Drawing.PointF[18];
        // The entry count picks the case. Each entry is cast to AdjustValue, so an entry of any
        // other type throws InvalidCastException.
        int count = ShapeContext.aurl.agsc.Count;
        switch (count)
        {
            case 1:
            {
                // Code 327 sets barInset, 328 sets headInset, 329 sets headDepth and 330 sets
                // shaftInset. The xyp() value is read as parts of 21600, so a value of 5400 on a
                // rectangle 200 wide gives 50.
                int kind0 = ((AdjustValue)ShapeContext.aurl.agsc[0]).xyq();
                if (kind0 == 327)
                {
                    barInset = A_0.Width * (System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) / 21600f);
                    headInset = A_0.Height * 5200f / 21600f;
                    headDepth = A_0.Width * 2630f / 21600f;
                    shaftInset = A_0.Height * 8193f / 21600f;
                }
                else if (kind0 == 328)
                {
                    // 0.25462964 equals 5500/21600, which puts this default on the same scale as
                    // the other defaults.
                    barInset = A_0.Width * 0.25462964f;
                    headInset = A_0.Height * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) / 21600f;
                    headDepth = A_0.Width * 2630f / 21600f;
                    shaftInset = A_0.Height * 8193f / 21600f;
                }
                else if (kind0 == 329)
                {
                    barInset = A_0.Width * 0.25462964f;
                    headInset = A_0.Height * 5200f / 21600f;
                    headDepth = A_0.Width * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) / 21600f;
                    shaftInset = A_0.Height * 8193f / 21600f;
                }
                else
                {
                    // Any other code, not only 330, applies the value to shaftInset.
                    barInset = A_0.Width * 0.25462964f;
                    headInset = A_0.Height * 5200f / 21600f;
                    headDepth = A_0.Width * 2630f / 21600f;
                    shaftInset = A_0.Height * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) / 21600f;
                }
                break;
            }
            case 2:
            {
                int kind0 = ((AdjustValue)ShapeContext.aurl.agsc[0]).xyq();
                int kind1 = ((AdjustValue)ShapeContext.aurl.agsc[1]).xyq();
                // A pair must appear in ascending code order. A reversed pair, a repeated code or
                // an unknown code matches no branch and leaves all four insets at 0. That gives a
                // full-width bar, a full-height shaft and heads of zero length.
                if (kind0 == 327 && kind1 == 328)
                {
                    barInset = A_0.Width * (System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) / 21600f);
                    headInset = A_0.Height * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[1]).xyp()) / 21600f;
                    headDepth = A_0.Width * 2630f / 21600f;
                    shaftInset = A_0.Height * 8193f / 21600f;
                }
                else if (kind0 == 327 && kind1 == 329)
                {
                    barInset = A_0.Width * (System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) / 21600f);
                    headInset = A_0.Height * 5200f / 21600f;
                    headDepth = A_0.Width * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[1]).xyp()) / 21600f;
                    shaftInset = A_0.Height * 8193f / 21600f;
                }
                else if (kind0 == 327 && kind1 == 330)
                {
                    barInset = A_0.Width * (System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) / 21600f);
                    headInset = A_0.Height * 5200f / 21600f;
                    headDepth = A_0.Width * 2630f / 21600f;
                    shaftInset = A_0.Height * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[1]).xyp()) / 21600f;
                }
                else if (kind0 == 328 && kind1 == 329)
                {
                    barInset = A_0.Width * 0.25462964f;
                    headInset = A_0.Height * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) / 21600f;
                    headDepth = A_0.Width * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[1]).xyp()) / 21600f;
                    shaftInset = A_0.Height * 8193f / 21600f;
                }
                else if (kind0 == 328 && kind1 == 330)
                {
                    barInset = A_0.Width * 0.25462964f;
                    headInset = A_0.Height * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) / 21600f;
                    headDepth = A_0.Width * 2630f / 21600f;
                    shaftInset = A_0.Height * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[1]).xyp()) / 21600f;
                }
                else if (kind0 == 329 && kind1 == 330)
                {
                    barInset = A_0.Width * 0.25462964f;
                    headInset = A_0.Height * 5200f / 21600f;
                    headDepth = A_0.Width * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) / 21600f;
                    shaftInset = A_0.Height * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[1]).xyp()) / 21600f;
                }
                break;
            }
            case 3:
            {
                int kind0 = ((AdjustValue)ShapeContext.aurl.agsc[0]).xyq();
                int kind1 = ((AdjustValue)ShapeContext.aurl.agsc[1]).xyq();
                int kind2 = ((AdjustValue)ShapeContext.aurl.agsc[2]).xyq();
                // The same rule holds as for pairs: only the four ascending triples listed here
                // set the insets.
                if (kind0 == 327 && kind1 == 328 && kind2 == 329)
                {
                    barInset = A_0.Width * (System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) / 21600f);
                    headInset = A_0.Height * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[1]).xyp()) / 21600f;
                    headDepth = A_0.Width * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[2]).xyp()) / 21600f;
                    shaftInset = A_0.Height * 8193f / 21600f;
                }
                else if (kind0 == 327 && kind1 == 329 && kind2 == 330)
                {
                    barInset = A_0.Width * (System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) / 21600f);
                    headInset = A_0.Height * 5200f / 21600f;
                    headDepth = A_0.Width * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[1]).xyp()) / 21600f;
                    shaftInset = A_0.Height * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[2]).xyp()) / 21600f;
                }
                else if (kind0 == 328 && kind1 == 329 && kind2 == 330)
                {
                    barInset = A_0.Width * 0.25462964f;
                    headInset = A_0.Height * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) / 21600f;
                    headDepth = A_0.Width * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[1]).xyp()) / 21600f;
                    shaftInset = A_0.Height * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[2]).xyp()) / 21600f;
                }
                else if (kind0 == 327 && kind1 == 328 && kind2 == 330)
                {
                    barInset = A_0.Width * (System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) / 21600f);
                    headInset = A_0.Height * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[1]).xyp()) / 21600f;
                    headDepth = A_0.Width * 2630f / 21600f;
                    shaftInset = A_0.Height * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[2]).xyp()) / 21600f;
                }
                break;
            }
            case 4:
                // With four entries the codes are ignored and position alone decides: bar, head
                // inset, head depth, then shaft inset.
                barInset = A_0.Width * (System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) / 21600f);
                headInset = A_0.Height * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[1]).xyp()) / 21600f;
                headDepth = A_0.Width * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[2]).xyp()) / 21600f;
                shaftInset = A_0.Height * System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[3]).xyp()) / 21600f;
                break;
            default:
                // Applies when there are no entries or more than four.
                barInset = A_0.Width * 0.25462964f;
                headInset = A_0.Height * 5200f / 21600f;
                headDepth = A_0.Width * 2630f / 21600f;
                shaftInset = A_0.Height * 8193f / 21600f;
                break;
        }
        // shaftInset is the gap from the top edge, and again from the bottom edge, to the shaft,
        // so the shaft fills what remains. With the defaults on a 216x216 rectangle, shaftInset is
        // 81.93 and shaftHeight is 52.14.
        shaftHeight = A_0.Height - (shaftInset * 2f);
        // headInset is the gap from the top edge to the outer corner of a head. A rectangle 216
        // tall with an inset of 52 gives a half height of 56, which puts the corners at y 52 and
        // 164.
        headHalfHeight = (A_0.Height / 2f) - headInset;
        headLength = headDepth;
        // barInset trims both sides. A rectangle 216 wide with the default gives an inset of 55
        // and a bar 106 wide, from x 55 to 161. Nothing clamps the insets, so an inset above half
        // the size makes these sizes negative and mirrors the affected points across the centre.
        barWidth = A_0.Width - (barInset * 2f);
        // Point 0 is the left tip on the horizontal centre line. Points 1 to 9 trace the upper
        // half, left to right.
        array[0] = new System.Drawing.PointF(A_0.X, A_0.Y + (A_0.Height / 2f));
        array[1] = new System.Drawing.PointF(A_0.X + headLength, A_0.Y + (A_0.Height / 2f) - headHalfHeight);
        array[2] = new System.Drawing.PointF(A_0.X + headLength, A_0.Y + (A_0.Height / 2f) - (shaftHeight / 2f));
        // (Width - barWidth) / 2 equals barInset, which is the left edge of the bar.
        array[3] = new System.Drawing.PointF(A_0.X + ((A_0.Width - barWidth) / 2f), A_0.Y + (A_0.Height / 2f) - (shaftHeight / 2f));
        array[4] = new System.Drawing.PointF(A_0.X + ((A_0.Width - barWidth) / 2f), A_0.Y);
        array[5] = new System.Drawing.PointF(A_0.X + ((A_0.Width - barWidth) / 2f) + barWidth, A_0.Y);
        array[6] = new System.Drawing.PointF(A_0.X + ((A_0.Width - barWidth) / 2f) + barWidth, A_0.Y + (A_0.Height / 2f) - (shaftHeight / 2f));
        array[7] = new System.Drawing.PointF(A_0.X + A_0.Width - headLength, A_0.Y + (A_0.Height / 2f) - (shaftHeight / 2f));
        array[8] = new System.Drawing.PointF(A_0.X + A_0.Width - headLength, A_0.Y + (A_0.Height / 2f) - headHalfHeight);
        // Point 9 is the right tip. Points 10 to 17 mirror points 8 back to 1 below the centre
        // line and run back toward the left.
        array[9] = new System.Drawing.PointF(A_0.X + A_0.Width, A_0.Y + (A_0.Height / 2f));
        array[10] = new System.Drawing.PointF(A_0.X + A_0.Width - headLength, A_0.Y + (A_0.Height / 2f) + headHalfHeight);
        // mid - shaftHeight/2 + shaftHeight is the bottom edge of the shaft, that is mid +
        // shaftHeight/2.
        array[11] = new System.Drawing.PointF(A_0.X + A_0.Width - headLength, A_0.Y + (A_0.Height / 2f) - (shaftHeight / 2f) + shaftHeight);
        array[12] = new System.Drawing.PointF(A_0.X + ((A_0.Width - barWidth) / 2f) + barWidth, A_0.Y + (A_0.Height / 2f) - (shaftHeight / 2f) + shaftHeight);
        array[13] = new System.Drawing.PointF(A_0.X + ((A_0.Width - barWidth) / 2f) + barWidth, A_0.Y + A_0.Height);
        array[14] = new System.Drawing.PointF(A_0.X + ((A_0.Width - barWidth) / 2f), A_0.Y + A_0.Height);
        array[15] = new System.Drawing.PointF(A_0.X + ((A_0.Width - barWidth) / 2f), A_0.Y + (A_0.Height / 2f) - (shaftHeight / 2f) + shaftHeight);
        array[16] = new System.Drawing.PointF(A_0.X + headLength, A_0.Y + (A_0.Height / 2f) - (shaftHeight / 2f) + shaftHeight);
        array[17] = new System.Drawing.PointF(A_0.X + headLength, A_0.Y + (A_0.Height / 2f) + headHalfHeight);
        // AddPolygon closes the figure from point 17 back to point 0.
        result.AddPolygon(array);
        return result;
    }
}
