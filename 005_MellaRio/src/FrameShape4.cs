/*
 * Draws a preset shape with one text rectangle from static geometry tables and six adjustment
 * values. The draw method takes the bounding rectangle from four Shape values and sets
 * anti-aliased smoothing on Canvas. It lets the shape's adjustment list override the six defaults
 * and builds a ShapeGeometry3 from the tables. A PresetShape5 then draws it with the shape's
 * rotation, and base.RenderContent runs only after that Draw call.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Collections;

internal class FrameShape4 : ShapeRenderer3
{
    internal const int MinInt = -2147483648;
    private static readonly Point[] vertices = new Point[] {
        new Point(0, 0), new Point(0x5460, 0), new Point(0x5460, 0x5460), new Point(0, 0x5460), new Point(0, 0), new Point(int.MinValue, -2147483647), new Point(-2147483646, -2147483645), new Point(-2147483644, -2147483643), new Point(-2147483644, 0), new Point(-2147483644, 0x5460)
        };
    private static readonly ushort[] segments = new ushort[] { 4, 0x6000, 0x8000, 2, 0xaa00, 0x8000, 1, 0xaa00, 0x8023 };
    /// <summary>
    /// The first four sites are the edge midpoints of the 0 to 0x5460 square, 0x2a30 being half of
    /// 0x5460.
    /// </summary>
    private static readonly Point[] connectionSites = new Point[] { 
        new Point(0x2a30, 0), new Point(0, 0x2a30), new Point(0x2a30, 0x5460), new Point(0x5460, 0x2a30), new Point(int.MinValue, -2147483647)
     };
    /// <summary>
    /// Eight guides carry IDs 0x147 through 0x14e, while the draw method reads values only for the
    /// first six of them.
    /// </summary>
    private static readonly ShapeGuide[] guides = new ShapeGuide[] { new ShapeGuide(0x2000, 0x147, 0, 0), new ShapeGuide(0x2000, 0x148, 0, 0), new ShapeGuide(0x2000, 0x149, 0, 0), new ShapeGuide(0x2000, 330, 0, 0), new ShapeGuide(0x2000, 0x14b, 0, 0), new ShapeGuide(0x2000, 0x14c, 0, 0), new ShapeGuide(0x2000, 0x14d, 0, 0), new ShapeGuide(0x2000, 0x14e, 0, 0) };
    private static readonly TextRect[] textRects = new TextRect[] { new TextRect(0, 0, 0x5460, 0x5460) };
    /// <summary>
    /// Holds the six defaults until a non-empty adjustment list replaces the whole array; later
    /// empty lists leave the last replacement in place.
    /// </summary>
    private int[] adjustValues = new int[] { -10080, 0x5eec, -3600, 0xfd2, -1800, 0xfd2 };

    internal FrameShape4(RenderContext2 context, float left, float top, ShapeStyle style) : base(context, left, top, style)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        int num = (int) Shape.autk();
        int num2 = (int) Shape.autm();
        int num3 = (int) Shape.auth();
        int num4 = (int) Shape.autj();
        RectangleF rect = new RectangleF((float) num, (float) num2, (float) num3, (float) num4);
        // Both Canvas calls come before the preset draws, so the AntiAlias mode is in effect when
        // it does.
        Canvas.__n8527a891e224136950ff32ca();
        Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        ArrayList adjustments = Shape.ausx.agtn;
        int num5 = -10080;
        int num6 = 0x5eec;
        int num7 = -3600;
        int num8 = 0xfd2;
        int num9 = -1800;
        int num10 = 0xfd2;
        if (adjustments.Count > 0)
        {
            foreach (ShapeAdjustment adjustment in adjustments)
            {
                // Unlisted IDs fall through the switch untouched; a repeated ID takes its last
                // value, and a missing one keeps its default.
                switch (adjustment.yaa())
                {
                    case 0x147:
                        num5 = Convert.ToInt32(adjustment.xzz());
                        break;

                    case 0x148:
                        num6 = Convert.ToInt32(adjustment.xzz());
                        break;

                    case 0x149:
                        num7 = Convert.ToInt32(adjustment.xzz());
                        break;

                    case 330:
                        num8 = Convert.ToInt32(adjustment.xzz());
                        break;

                    case 0x14b:
                        num9 = Convert.ToInt32(adjustment.xzz());
                        break;

                    case 0x14c:
                        num10 = Convert.ToInt32(adjustment.xzz());
                        break;
                }
            }
            this.adjustValues = new int[] { num5, num6, num7, num8, num9, num10 };
        }
        ShapeGeometry3 shapePath = new ShapeGeometry3(vertices, segments, guides, this.adjustValues, textRects, 0x5460, 0x5460, -2147483648, -2147483648, connectionSites);
        // When xzw reports true, xzu receives white before xzv is read as an argument for the
        // preset.
        if (Shape.auts().xzw())
        {
            Shape.auts().xzu(Color.White);
        }
        PresetShape5 preset = new PresetShape5(ShapeKind3.AccentBorderCallout2, num, num2, num3, num4, Shape.autt().ayfd(), Shape.autt().ayfh(), Shape.auts().xzv(), shapePath);
        // Only rotation is set here, with no flips, before Draw.
        preset.Rotation((float) Shape.autp());
        preset.Draw(Canvas, Shape, rect);
        base.RenderContent();
    }
}
