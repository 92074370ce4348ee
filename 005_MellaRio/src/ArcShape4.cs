/*
 * Draws a preset shape from static geometry tables. The draw method takes its bounding rectangle
 * from four Shape values and lets the shape's adjustment list override three default adjustment
 * values. It builds a ShapeGeometry3 from the tables and those values and hands it to a
 * PresetShape5, which is given rotation and flips before drawing onto Canvas.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Collections;

internal class ArcShape4 : ShapeRenderer3
{
    internal const int MinInt = -2147483648;
    private static readonly Point[] vertices = new Point[] { new Point(0, 0), new Point(int.MinValue, 0), new Point(int.MinValue, -2147483647), new Point(-2147483646, -2147483647), new Point(-2147483646, 0x5460), new Point(0x5460, 0x5460) };
    private static readonly ushort[] segments = new ushort[] { 5, 0x8000 };
    private static readonly ShapeGuide[] guides = new ShapeGuide[] { new ShapeGuide(0x2000, 0x147, 0, 0), new ShapeGuide(0x2000, 0x148, 0, 0), new ShapeGuide(0x2000, 0x149, 0, 0) };
    private static readonly Point[] connectionSites = new Point[0];
    /// <summary>
    /// Replaced only when the adjustment list is non-empty, so a later empty list keeps the last
    /// replacement.
    /// </summary>
    private int[] adjustValues = new int[] { 0x2a30, 0x2a30, 0x2a30 };

    internal ArcShape4(RenderContext2 context, float left, float top, ShapeStyle style) : base(context, left, top, style)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        // Casting to int drops fractions before these become the rectangle's X, Y, width and
        // height.
        int num = (int) Shape.autk();
        int num2 = (int) Shape.autm();
        int num3 = (int) Shape.auth();
        int num4 = (int) Shape.autj();
        RectangleF rect = new RectangleF((float) num, (float) num2, (float) num3, (float) num4);
        ArrayList adjustments = Shape.ausx.agtn;
        int num5 = 0x2a30;
        int num6 = 0x2a30;
        int num7 = 0x2a30;
        if (adjustments.Count > 0)
        {
            // Other IDs are ignored, a repeated ID takes its last value, and an absent one keeps
            // 0x2a30.
            foreach (ShapeAdjustment adjustment in adjustments)
            {
                if (adjustment.yaa() == 0x147)
                {
                    num5 = Convert.ToInt32(adjustment.xzz());
                    continue;
                }
                if (adjustment.yaa() == 0x148)
                {
                    num6 = Convert.ToInt32(adjustment.xzz());
                    continue;
                }
                if (adjustment.yaa() == 0x149)
                {
                    num7 = Convert.ToInt32(adjustment.xzz());
                }
            }
            this.adjustValues = new int[] { num5, num6, num7 };
        }
        ShapeGeometry3 shapePath = new ShapeGeometry3(vertices, segments, guides, this.adjustValues, null, 0x5460, 0x5460, -2147483648, -2147483648, connectionSites);
        PresetShape5 preset = new PresetShape5(ShapeKind3.BentConnector5, num, num2, num3, num4, Shape.autt().ayfd(), Shape.autt().ayfh(), Shape.auts().xzv(), shapePath);
        // Rotation and flips are set before Draw so they take effect in it.
        preset.Rotation((float) Shape.autp());
        preset.FlipVertical(Shape.auuk());
        preset.FlipHorizontal(Shape.auuj());
        preset.Draw(Canvas, Shape, rect);
    }
}
