/*
 * Draws a curved up-arrow preset by combining three adjustment values with fixed geometry tables
 * and handing the result to a general preset drawer. The render method reads the shape's bounds
 * and up to three adjustments, matches them by their codes 327, 328 and 329 onto fixed slots, and
 * stores them in adjustValues. It then builds a ShapeGeometry3 from the static tables, draws it
 * rotated, and finally runs the base content rendering on top. The tables are built once per type
 * in the static constructor and are shared by every instance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PresetShape3 : ShapeRenderer3
{
    /// <summary>
    /// Default adjustments for the three slots, used whenever the shape carries no adjustments;
    /// because render reassigns this field, a later render with no adjustments reuses the last
    /// values set.
    /// </summary>
    int[] adjustValues = new int[3] { 13000, 19400, 7200 };
    /// <summary>
    /// Equal to int.MinValue; the same value is passed twice to the ShapeGeometry3 constructor
    /// below.
    /// </summary>
    internal const int UnsetValue = -2147483648;
    private static readonly Point[] vertices;
    private static readonly ushort[] segments;
    private static readonly Point[] connectionSites;
    private static readonly ShapeGuide[] guides;
    private static readonly TextRect[] textRects;

    internal PresetShape3(RenderContext2 context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }

    /// <summary>
    /// Converts the bounds to whole numbers, so fractional positions and sizes are truncated toward
    /// zero before both the geometry and the clip rectangle use them.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c()
    {
        ShapeGeometry3 geometry = null;
        int left = (int)Shape.autk();
        int top = (int)Shape.autm();
        int width = (int)Shape.auth();
        int height = (int)Shape.autj();
        RectangleF rectangleF = new RectangleF((float)left, (float)top, (float)width, (float)height);
        Canvas.__n8527a891e224136950ff32ca();
        Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        int num2 = 0;
        int num3 = 0;
        int num4 = 0;
        // With no adjustments, adjustValues is left as it stands and the switch is skipped.
        if (Shape.ausx.agtn.Count > 0)
        {
            int count = Shape.ausx.agtn.Count;
            switch (count)
            {
                // A single adjustment fills the slot its code names and the other two take their
                // defaults; any code other than 327 or 328 goes to the third slot, so 329 with
                // value 9000 gives {13000, 19400, 9000}.
                case 1:
                    if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327)
                    {
                        num2 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz());
                        num3 = 19400;
                        num4 = 7200;
                    }
                    else if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 328)
                    {
                        num2 = 13000;
                        num3 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz());
                        num4 = 7200;
                    }
                    else
                    {
                        num2 = 13000;
                        num3 = 19400;
                        num4 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz());
                    }
                    break;
                // Two adjustments must come in ascending code order to be matched, first code
                // lower than second.
                case 2:
                    if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327 && ((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 328)
                    {
                        num2 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz());
                        num3 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz());
                        num4 = 7200;
                    }
                    else if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327 && ((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 329)
                    {
                        num2 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz());
                        num3 = 19400;
                        num4 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz());
                    }
                    else if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 328 && ((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 329)
                    {
                        num2 = 13000;
                        num3 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz());
                        num4 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz());
                    }
                    break;
                // Three adjustments are taken by position, with no check of their codes.
                case 3:
                    num2 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz());
                    num3 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz());
                    num4 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[2]).xzz());
                    break;
                // Four or more adjustments fall back to the default values.
                default:
                    num2 = 13000;
                    num3 = 19400;
                    num4 = 7200;
                    break;
            }
            adjustValues = new int[3] { num2, num3, num4 };
        }
        // The two 21600 arguments match the largest coordinate used in the vertex table.
        geometry = new ShapeGeometry3(vertices, segments, guides, adjustValues, textRects, 21600, 21600, int.MinValue, int.MinValue, connectionSites);
        if (Shape.auts().xzw())
            Shape.auts().xzu(Color.White);
        // Draws at the truncated integer bounds, with line settings read from autt() and the fill
        // colour from auts(), after the white override just above.
        PresetShape5 presetShape = new PresetShape5(ShapeKind3.CurvedUpArrow, left, top, width, height, Shape.autt().ayfd(), Shape.autt().ayfh(), Shape.auts().xzv(), geometry);
        presetShape.Rotation((float)Shape.autp());
        presetShape.Draw(Canvas, Shape, rectangleF);
        // Runs after the outline is drawn, so whatever the base renders lands over the arrow.
        base.RenderContent();
    }

    /// <summary>
    /// Shared tables for every instance; the guide entries refer to the same codes 327, 328 and 329
    /// that the adjustment switch matches, which ties each slot in adjustValues to these formulas.
    /// </summary>
    static PresetShape3()
    {
        vertices = new Point[]
        {
            new Point(0, -21600), new Point(-2147483643, 21600), new Point(0, 0),
            new Point(-2147483639, 21600), new Point(-2147483640, 21600), new Point(-2147483642, -21600),
            new Point(-2147483634, 21600), new Point(-2147483640, 21600), new Point(-2147483642, 0),
            new Point(0, 0), new Point(0, -21600), new Point(-2147483643, 21600),
            new Point(-2147483633, -2147483636), new Point(-2147483637, -2147483646), new Point(-2147483631, -2147483646),
            new Point(-2147483629, 0), new Point(-2147483630, -2147483646), new Point(-2147483632, -2147483646),
            new Point(-2147483642, -21600), new Point(-2147483634, 21600), new Point(-2147483632, -2147483646),
            new Point(-2147483633, -2147483636)
        };
        segments = new ushort[] { 41732, 1, 42244, 1, 24576, 32770, 41732, 4, 42244, 24576, 32768 };
        connectionSites = new Point[]
        {
            new Point(-2147483629, 0), new Point(-2147483631, -2147483646), new Point(-2147483626, 0),
            new Point(-2147483633, 21600), new Point(-2147483630, -2147483646)
        };
        guides = new ShapeGuide[]
        {
            new ShapeGuide(8192, 327, 0, 0),
            new ShapeGuide(8192, 328, 0, 0),
            new ShapeGuide(8192, 329, 0, 0),
            new ShapeGuide(32768, 21600, 0, 328),
            new ShapeGuide(8192, 329, 0, 0),
            new ShapeGuide(24576, 327, 1027, 0),
            new ShapeGuide(57344, 328, 328, 1031),
            new ShapeGuide(8192, 327, 21600, 0),
            new ShapeGuide(24576, 1033, 1030, 0),
            new ShapeGuide(8193, 1029, 1, 2),
            new ShapeGuide(40975, 1028, 21600, 1033),
            new ShapeGuide(24576, 1034, 1033, 0),
            new ShapeGuide(24591, 1030, 1029, 21600),
            new ShapeGuide(32768, 21600, 0, 1036),
            new ShapeGuide(24576, 1029, 1030, 0),
            new ShapeGuide(8193, 1038, 1, 2),
            new ShapeGuide(24576, 1035, 1030, 0),
            new ShapeGuide(40960, 1035, 0, 1027),
            new ShapeGuide(24576, 1040, 1027, 0),
            new ShapeGuide(24576, 1039, 1033, 0),
            new ShapeGuide(8193, 327, 2, 7),
            new ShapeGuide(40960, 328, 0, 1044),
            new ShapeGuide(8193, 1030, 1, 2)
        };
        textRects = new TextRect[] { new TextRect(-2147483628, 2900, -2147483627, 18700) };
    }
}
