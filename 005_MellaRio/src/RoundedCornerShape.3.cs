/*
 * Builds the outline of a bent arrow. A leg of fixed thickness runs along one side of the
 * rectangle, curves through a quarter turn and continues as a shaft that ends in a triangular head
 * at the opposite side. Four sizes control it, each scaled by the shorter side: shaft thickness,
 * head half-height, head length and outer bend radius. They are read from element.arlw.mls as
 * fractions out of 100000, or taken from fixed defaults. The arlj value picks one of four mirror
 * images of the same outline, and any other value yields an empty path.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class RoundedCornerShape : ShapeElement
{
    internal RoundedCornerShape(RenderContext A_0, float A_1, float A_2, ShapeStyle3 A_3) : base( A_0, A_1, A_2, A_3)
    {

    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
    {
        float num = A_0.X;
        float num2 = A_0.Y;
        float num3 = A_0.Width;
        float num4 = A_0.Height;
        float num5 = 0f;
        float num6 = 0f;
        float num7 = 0f;
        float num8 = 0f;
        float num9 = Math.Min(num3, num4);
        if (element.arlw != null && element.arlw.mls.Count > 3)
        {
            num5 = num9 * (Convert.ToSingle(element.arlw.mls[0]) / 100000f);
            // Indexes 0 to 3 are read only when the list holds at least four entries.
            num6 = num9 * Convert.ToSingle(element.arlw.mls[1]) / 100000f;
            num7 = num9 * Convert.ToSingle(element.arlw.mls[2]) / 100000f;
            num8 = num9 * Convert.ToSingle(element.arlw.mls[3]) / 100000f;
        }
        else
        {
            // With a shorter side of 100, the defaults give thickness 23.83, head half-height 25,
            // head length 25 and outer bend radius 43.75.
            num5 = num9 * 0.2383f;
            num6 = num9 * 0.25f;
            num7 = num9 * 0.25f;
            num8 = num9 * 0.4375f;
        }
        float num10 = num5;
        float num11 = num8;
        float num12 = num7;
        float num13 = num6;
        float num14 = num11;
        // num15 is the inner bend radius: the outer radius less the thickness, 43.75 - 23.83 =
        // 19.92 with the defaults.
        float num15 = num11 - num10;
        // num16 puts the shaft's outer edge half a thickness above the head's middle at num13, so
        // the shaft is centred on the head: 25 - 11.915 = 13.085.
        float num16 = num13 - num10 / 2f;
        GraphicsPath graphicsPath = new GraphicsPath();
        switch (element.arlj)
        {
            // In case 1 the head points right near the top and the leg runs down the left edge to
            // the bottom. Case 2 flips this top to bottom, and cases 3 and 4 mirror cases 2 and 1
            // left to right.
            case 1:
                graphicsPath.AddArc(num, num2 + num16, 2f * num14, 2f * num14, 180f, 90f);
                graphicsPath.AddLine(num + num11, num2 + num16, num + (num3 - num12), num2 + num16);
                graphicsPath.AddLine(num + (num3 - num12), num2 + num16, num + (num3 - num12), num2);
                graphicsPath.AddLine(num + (num3 - num12), num2, num + num3, num2 + num13);
                graphicsPath.AddLine(num + num3, num2 + num13, num + (num3 - num12), num2 + 2f * num13);
                // This segment starts at the shaft's inner edge rather than at the head's last
                // point. The path therefore adds a joining line back along the head's base between
                // the two.
                graphicsPath.AddLine(num + (num3 - num12), num2 + num13 + num10 / 2f, num + num11, num2 + 2f * num13 - num16);
                // The negative sweep runs the inner arc backwards, so the outline returns from the
                // shaft through the bend toward the leg.
                graphicsPath.AddArc(num + num10, num2 + num13 + num10 / 2f, 2f * num15, 2f * num15, 270f, -90f);
                graphicsPath.AddLine(num + num10, num2 + num4, num, num2 + num4);
                break;
            case 2:
                graphicsPath.AddArc(num, num2 + num4 - num16 - 2f * num14, 2f * num14, 2f * num14, 180f, -90f);
                graphicsPath.AddLine(num + num11, num2 + num4 - num16, num + (num3 - num12), num2 + num4 - num16);
                graphicsPath.AddLine(num + (num3 - num12), num2 + num4 - num16, num + (num3 - num12), num2 + num4);
                graphicsPath.AddLine(num + (num3 - num12), num2 + num4, num + num3, num2 + num4 - num13);
                graphicsPath.AddLine(num + num3, num2 + num4 - num13, num + (num3 - num12), num2 + num4 - 2f * num13);
                graphicsPath.AddLine(num + (num3 - num12), num2 + num4 - num5 - num16, num + num11, num2 + num4 - num5 - num16);
                // The inner arc's box is placed above the shaft's inner edge so that, as in case
                // 1, the curve turns from the shaft into the leg running up to the top.
                graphicsPath.AddArc(num + num10, num2 + num4 - num5 - num16 - 2f * num15, 2f * num15, 2f * num15, 90f, 90f);
                graphicsPath.AddLine(num + num10, num2, num, num2);
                break;
            case 3:
                graphicsPath.AddArc(num + num3 - 2f * num14, num2 + num4 - num16 - 2f * num14, 2f * num14, 2f * num14, 0f, 90f);
                graphicsPath.AddLine(num + num3 - num11, num2 + num4 - num16, num + num12, num2 + num4 - num16);
                graphicsPath.AddLine(num + num12, num2 + num4 - num16, num + num12, num2 + num4);
                graphicsPath.AddLine(num + num12, num2 + num4, num, num2 + num4 - num13);
                graphicsPath.AddLine(num, num2 + num4 - num13, num + num12, num2 + num4 - 2f * num13);
                graphicsPath.AddLine(num + num12, num2 + num4 - num5 - num16, num + num3 - num11, num2 + num4 - num5 - num16);
                graphicsPath.AddArc(num + num3 - num10 - 2f * num15, num2 + num4 - num5 - num16 - 2f * num15, 2f * num15, 2f * num15, 90f, -90f);
                graphicsPath.AddLine(num + num3 - num10, num2, num + num3, num2);
                break;
            case 4:
                graphicsPath.AddArc(num + num3 - 2f * num14, num2 + num16, 2f * num14, 2f * num14, 0f, -90f);
                graphicsPath.AddLine(num + num3 - num11, num2 + num16, num + num12, num2 + num16);
                graphicsPath.AddLine(num + num12, num2 + num16, num + num12, num2);
                graphicsPath.AddLine(num + num12, num2, num, num2 + num13);
                graphicsPath.AddLine(num, num2 + num13, num + num12, num2 + 2f * num13);
                graphicsPath.AddLine(num + num12, num2 + num5 + num16, num + num3 - num11, num2 + num5 + num16);
                graphicsPath.AddArc(num + num3 - num10 - 2f * num15, num2 + num5 + num16, 2f * num15, 2f * num15, 270f, 90f);
                graphicsPath.AddLine(num + num3 - num10, num2 + num4, num + num3, num2 + num4);
                break;
        }
        // Closing the figure adds the edge from the last point back to the start of the first arc,
        // along the leg's outer side.
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
