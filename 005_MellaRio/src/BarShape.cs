/*
 * Draws a horizontal bar centred in the armr() bounds, with an equal-sized figure drawn above it
 * and another below it, using the same brush and pen. Three sizes come from element.arlw.mls or
 * from defaults, and each is scaled by the smaller of armk() and arml(). Anti-aliasing is on for
 * all drawing, and the earlier smoothing mode is put back at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BarShape : ShapeElement
{
    internal BarShape(RenderContext A_0, float A_1, float A_2, ShapeStyle3 A_3)
        : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        SmoothingMode smoothingMode = graphics.__n8527a891e224136950ff32ca();
        graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        float num = 0f;
        float num2 = 0f;
        float num3 = 0f;
        float num4 = 1f;
        // The stored values are used only when mls holds more than two entries; with a null arlw
        // or fewer entries, all three sizes take the defaults. Values are in units of 1/100000 of
        // min(armk(), arml()), so with that minimum at 100 the defaults give 23.52, 2.93 and
        // 11.76.
        if (element.arlw != null)
        {
            if (element.arlw.mls.Count > 2)
            {
                num = Math.Min(element.armk(), element.arml()) * Convert.ToSingle(element.arlw.mls[0]) / 100000f;
                num2 = Math.Min(element.armk(), element.arml()) * Convert.ToSingle(element.arlw.mls[1]) / 100000f * num4;
                num3 = Math.Min(element.armk(), element.arml()) * Convert.ToSingle(element.arlw.mls[2]) / 100000f;
            }
            else
            {
                num = Math.Min(element.armk(), element.arml()) * 23520f / 100000f;
                num2 = Math.Min(element.armk(), element.arml()) * 2.93E+03f / 100000f;
                num3 = Math.Min(element.armk(), element.arml()) * 11760f / 100000f;
            }
        }
        else
        {
            num = Math.Min(element.armk(), element.arml()) * 23520f / 100000f;
            num2 = Math.Min(element.armk(), element.arml()) * 2.93E+03f / 100000f;
            num3 = Math.Min(element.armk(), element.arml()) * 11760f / 100000f;
        }
        // num5 is the side of both end figures, and num8, half of it, centres them on the bar's
        // horizontal middle.
        float num5 = 2f * num3;
        float num6 = num;
        float num7 = num2;
        float num8 = num3;
        // The bar starts 13.5% in from the left and spans 73% of the width, so it is centred
        // across; its height num6 is centred vertically.
        float x = originX + 0.135f * element.armr().Width;
        float num9 = originY + (element.armr().Height - num6) / 2f;
        float num10 = 0.73f;
        RectangleF rect = new RectangleF(x, num9, num10 * element.armr().Width, num6);
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath.AddRectangle(rect);
        System.Drawing.Brush brush = ShapeGeometry2.CreatePathBrush(element.arms(), graphicsPath);
        System.Drawing.Pen pen = ShapeGeometry2.CreatePen(element.armt());
        graphics.__n6b86b273ff34fce19d6b804e(brush, rect);
        graphics.__nd4735e3a265e16eee03f5971(pen, originX + 0.135f * element.armr().Width, originY + (element.armr().Height - num6) / 2f, num10 * element.armr().Width, num6);
        // The bar, both figures and two num7 gaps form one stack of height num6 + 2*num5 + 2*num7,
        // centred vertically. Example: height 200 with the defaults gives a stack of 76.42, so the
        // top figure spans 61.79 to 85.31, which is 2.93 above the bar at 88.24.
        graphics.__n5feceb66ffc86f38d952786c(brush, originX + element.armr().Width / 2f - num8, originY + (element.armr().Height - (num6 + num5 * 2f + num7 * 2f)) / 2f, num5, num5);
        graphics.__n5feceb66ffc86f38d952786c(pen, originX + element.armr().Width / 2f - num8, originY + (element.armr().Height - (num6 + num5 * 2f + num7 * 2f)) / 2f, num5, num5);
        // The lower figure mirrors the upper one from the stack's bottom edge.
        graphics.__n5feceb66ffc86f38d952786c(brush, originX + element.armr().Width / 2f - num8, originY + element.armr().Height - num5 - (element.armr().Height - (num6 + num5 * 2f + num7 * 2f)) / 2f, num5, num5);
        graphics.__n5feceb66ffc86f38d952786c(pen, originX + element.armr().Width / 2f - num8, originY + element.armr().Height - num5 - (element.armr().Height - (num6 + num5 * 2f + num7 * 2f)) / 2f, num5, num5);
        base.LayoutContent();
        graphics.__n5feceb66ffc86f38d952786c(smoothingMode);
    }
}
