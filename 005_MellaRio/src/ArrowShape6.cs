/*
 * Draws a preset shape of kind EllipseRibbon. The render method turns the shape's stored
 * adjustments into three adjust values. It builds a ShapeGeometry3 from those values and from
 * static vertex, segment, guide, text-rectangle and connection tables, then hands it to a
 * PresetShape5 that is rotated and drawn on Canvas. The tables are built once in the static
 * constructor and shared by every instance, while the adjust values belong to each instance and
 * persist between renders. The base RenderContent runs last, after the shape is drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape6 : ShapeRenderer3
{
    /// <summary>
    /// Equal to int.MinValue; many entries in the tables below are large negative numbers just
    /// above it.
    /// </summary>
    internal const int MinIntValue = -2147483648;

    /// <summary>
    /// Filled once by the static constructor and passed as the last ShapeGeometry3 argument, so
    /// every instance hands over the same array object.
    /// </summary>
    private static readonly Point[] connectionSites;

    /// <summary>
    /// One text rectangle, shared by all instances; each render passes the array currently held
    /// here to ShapeGeometry3.
    /// </summary>
    private static TextRect[] textRects;

    /// <summary>
    /// Passed to every ShapeGeometry3 together with the adjust values, in the order the static
    /// constructor lists them.
    /// </summary>
    private static readonly ShapeGuide[] guides;

    /// <summary>
    /// Flat list of segment codes given to ShapeGeometry3 alongside the vertices.
    /// </summary>
    private static readonly ushort[] segments;

    /// <summary>
    /// Outline points given to ShapeGeometry3 together with the segment codes.
    /// </summary>
    private static readonly Point[] vertices;

    /// <summary>
    /// Starts at 5400, 5400, 18900, the same defaults the render switch falls back to. The array is
    /// replaced only when the shape has at least one adjustment; otherwise this initial array, or
    /// whatever an earlier render on the same instance stored, goes into the geometry.
    /// </summary>
    private int[] adjustValues = new int[] { 5400, 5400, 18900 };

    /// <summary>
    /// Passes every argument straight to ShapeRenderer3; nothing else is set up here.
    /// </summary>
    internal ArrowShape6(RenderContext2 A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    /// <summary>
    /// Reads integer bounds and turns on anti-aliasing. It then resolves the three adjust values
    /// from Shape.ausx.agtn and builds the geometry and PresetShape5, which it rotates and draws.
    /// base.RenderContent is called last so its output is painted over the shape.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c()
    {
        // The (int) casts drop any fraction toward zero when these values are floating, e.g. 12.9
        // becomes 12; the same whole numbers feed both the RectangleF passed to Draw and the
        // PresetShape5 constructor.
        int left = (int)Shape.autk();
        int top = (int)Shape.autm();
        int width = (int)Shape.auth();
        int height = (int)Shape.autj();
        RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
        Canvas.__n8527a891e224136950ff32ca();
        // Set before Draw, so the curved parts of the outline are smoothed.
        Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        int adjust1 = 0;
        int adjust2 = 0;
        int adjust3 = 0;
        // With no adjustments this whole block is skipped and adjustValues keeps its current
        // contents rather than being reset to the defaults.
        if (Shape.ausx.agtn.Count > 0)
        {
            switch (Shape.ausx.agtn.Count)
            {
                case 1:
                {
                    ShapeAdjustment first = (ShapeAdjustment)Shape.ausx.agtn[0];
                    // A single adjustment fills the slot its yaa() names: 327 the first, 328 the
                    // second. The other two slots take the defaults. For example, yaa() 328 with
                    // xzz() 8000 gives {5400, 8000, 18900}.
                    if (first.yaa() == 327)
                    {
                        adjust1 = Convert.ToInt32(first.xzz());
                        adjust2 = 5400;
                        adjust3 = 18900;
                    }
                    else if (first.yaa() == 328)
                    {
                        adjust1 = 5400;
                        adjust2 = Convert.ToInt32(first.xzz());
                        adjust3 = 18900;
                    }
                    else
                    {
                        // Any identifier other than 327 or 328 lands here, so the lone value goes
                        // into the third slot.
                        adjust1 = 5400;
                        adjust2 = 5400;
                        adjust3 = Convert.ToInt32(first.xzz());
                    }
                    break;
                }
                case 2:
                {
                    ShapeAdjustment first = (ShapeAdjustment)Shape.ausx.agtn[0];
                    ShapeAdjustment second = (ShapeAdjustment)Shape.ausx.agtn[1];
                    // Two adjustments are recognised only as the ordered pairs (327,328),
                    // (327,329) or (328,329); the slot without an adjustment takes its default.
                    // For example, 327 with 3000 and 329 with 20000 give {3000, 5400, 20000}.
                    if (first.yaa() == 327 && second.yaa() == 328)
                    {
                        adjust1 = Convert.ToInt32(first.xzz());
                        adjust2 = Convert.ToInt32(second.xzz());
                        adjust3 = 18900;
                    }
                    else if (first.yaa() == 327 && second.yaa() == 329)
                    {
                        adjust1 = Convert.ToInt32(first.xzz());
                        adjust2 = 5400;
                        adjust3 = Convert.ToInt32(second.xzz());
                    }
                    else if (first.yaa() == 328 && second.yaa() == 329)
                    {
                        adjust1 = 5400;
                        adjust2 = Convert.ToInt32(first.xzz());
                        adjust3 = Convert.ToInt32(second.xzz());
                    }
                    break;
                }
                case 3:
                    // With three adjustments the values are taken by position, first to third, and
                    // yaa() is not checked.
                    adjust1 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz());
                    adjust2 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz());
                    adjust3 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[2]).xzz());
                    break;
                // More than three adjustments: every one is ignored and the three defaults are
                // used.
                default:
                    adjust1 = 5400;
                    adjust2 = 5400;
                    adjust3 = 18900;
                    break;
            }
            // A fresh array is stored instead of writing into the old one, so an array handed to
            // an earlier geometry keeps its values.
            adjustValues = new int[] { adjust1, adjust2, adjust3 };
        }
        // Combines the shared static tables with this instance's adjust values; the 21600, 21600,
        // 10800, 10800 arguments are the same on every render.
        ShapeGeometry3 geometry = new ShapeGeometry3(vertices, segments, guides, adjustValues, textRects, 21600, 21600, 10800, 10800, connectionSites);
        // xzu(Color.White) runs before auts().xzv() is read for the PresetShape5 constructor, so
        // whatever it changes is already in place when the shape is built.
        if (Shape.auts().xzw())
        {
            Shape.auts().xzu(Color.White);
        }
        // The kind is fixed to EllipseRibbon; the integer bounds, two values from autt(), the
        // xzv() value and the geometry are all passed in at construction.
        PresetShape5 presetShape = new PresetShape5(ShapeKind3.EllipseRibbon, left, top, width, height, Shape.autt().ayfd(), Shape.autt().ayfh(), Shape.auts().xzv(), geometry);
        // Rotation from autp() is applied before Draw, so this draw uses it.
        presetShape.Rotation((float)Shape.autp());
        presetShape.Draw(Canvas, Shape, bounds);
        // Runs after Draw, so anything it paints on Canvas appears over the shape.
        base.RenderContent();
    }

    /// <summary>
    /// Runs once, before the type is first used, and fills every shared table; the numbers are
    /// passed as they are to each ShapeGeometry3.
    /// </summary>
    static ArrowShape6()
    {
        connectionSites = new Point[]
        {
            new Point(10800, -2147483552),
            new Point(2700, -2147483560),
            new Point(10800, 21600),
            new Point(18900, -2147483560)
        };
        textRects = new TextRect[]
        {
            new TextRect(-2147483643, -2147483564, -2147483632, -2147483555)
        };
        // Kept in this exact order; the operands also include 327, 328 and 329, the same numbers
        // the render method compares yaa() against.
        guides = new ShapeGuide[]
        {
            new ShapeGuide(24576, 1103, 1061, 0),
            new ShapeGuide(8193, 327, 1, 3),
            new ShapeGuide(24576, 1024, 1063, 0),
            new ShapeGuide(8193, 327, 2, 3),
            new ShapeGuide(40960, 1030, 0, 1072),
            new ShapeGuide(8192, 327, 0, 0),
            new ShapeGuide(24576, 1053, 1061, 0),
            new ShapeGuide(24576, 1053, 1102, 0),
            new ShapeGuide(8192, 327, 2700, 0),
            new ShapeGuide(24576, 1081, 1102, 0),
            new ShapeGuide(40960, 1033, 0, 1082),
            new ShapeGuide(8192, 1063, 21600, 0),
            new ShapeGuide(57345, 1086, 1086, 1071),
            new ShapeGuide(24576, 1042, 1088, 0),
            new ShapeGuide(32768, 21600, 0, 1025),
            new ShapeGuide(32768, 21600, 0, 1027),
            new ShapeGuide(32768, 21600, 0, 327),
            new ShapeGuide(32768, 21600, 0, 1032),
            new ShapeGuide(24576, 1036, 1061, 0),
            new ShapeGuide(8192, 327, 900, 0),
            new ShapeGuide(24576, 1031, 1093, 0),
            new ShapeGuide(8192, 327, 1800, 0),
            new ShapeGuide(24576, 1048, 1100, 0),
            new ShapeGuide(8192, 327, 2700, 0),
            new ShapeGuide(24576, 1097, 1102, 0),
            new ShapeGuide(24576, 1048, 1061, 0),
            new ShapeGuide(32768, 21600, 0, 1043),
            new ShapeGuide(32768, 21600, 0, 1045),
            new ShapeGuide(32768, 21600, 0, 1047),
            new ShapeGuide(57345, 1069, 1069, 1071),
            new ShapeGuide(8193, 1091, 2, 3),
            new ShapeGuide(24576, 1053, 1094, 0),
            new ShapeGuide(8193, 1092, 1, 3),
            new ShapeGuide(32768, 21600, 0, 1056),
            new ShapeGuide(32768, 21600, 0, 1054),
            new ShapeGuide(24576, 1102, 1055, 0),
            new ShapeGuide(8192, 1102, 0, 0),
            new ShapeGuide(32768, 21600, 0, 1062),
            new ShapeGuide(24576, 1102, 1103, 0),
            new ShapeGuide(24577, 1064, 1065, 1),
            new ShapeGuide(16385, 10800, 1066, 1),
            new ShapeGuide(8192, 1067, 0, 1),
            new ShapeGuide(24577, 1103, 1, 5400),
            new ShapeGuide(32768, 1, 0, 1068),
            new ShapeGuide(8193, 1025, 1, 10800),
            new ShapeGuide(32768, 1, 0, 1070),
            new ShapeGuide(8193, 327, 1, 10800),
            new ShapeGuide(32769, 1, 1, 1103),
            new ShapeGuide(24577, 1073, 1074, 1),
            new ShapeGuide(24577, 1075, 1066, 1),
            new ShapeGuide(40960, 1069, 0, 1076),
            new ShapeGuide(32768, 10800, 0, 327),
            new ShapeGuide(32768, 1, 0, 1077),
            new ShapeGuide(8193, 1027, 1, 10800),
            new ShapeGuide(57345, 1079, 1079, 1071),
            new ShapeGuide(32768, 1, 0, 1080),
            new ShapeGuide(8193, 1032, 1, 10800),
            new ShapeGuide(24576, 1078, 1061, 0),
            new ShapeGuide(24577, 1083, 1084, 1),
            new ShapeGuide(24577, 1085, 1066, 1),
            new ShapeGuide(40960, 1079, 0, 1069),
            new ShapeGuide(32768, 10800, 0, 1032),
            new ShapeGuide(32768, 1, 0, 1087),
            new ShapeGuide(1, 2700, 1, 10800),
            new ShapeGuide(8193, 1102, 1, 2),
            new ShapeGuide(32768, 1, 0, 1090),
            new ShapeGuide(8193, 1054, 1, 10800),
            new ShapeGuide(8192, 327, 5400, 0),
            new ShapeGuide(8192, 327, 21600, 0),
            new ShapeGuide(24577, 1073, 1, -12),
            new ShapeGuide(24577, 1073, 1095, 1),
            new ShapeGuide(40960, 1089, 0, 1069),
            new ShapeGuide(8193, 1043, 1, 10800),
            new ShapeGuide(57345, 1098, 1098, 1071),
            new ShapeGuide(32768, 1, 0, 1099),
            new ShapeGuide(8193, 1047, 1, 10800),
            new ShapeGuide(24577, 1101, 1066, -12),
            new ShapeGuide(32768, 10800, 0, 1047),
            new ShapeGuide(32768, 21600, 0, 328),
            new ShapeGuide(32768, 21600, 0, 329),
            new ShapeGuide(32768, 21600, 0, 1024),
            new ShapeGuide(32768, 21600, 0, 1026),
            new ShapeGuide(32768, 21600, 0, 1028),
            new ShapeGuide(32768, 21600, 0, 1030),
            new ShapeGuide(32768, 21600, 0, 1031),
            new ShapeGuide(32768, 21600, 0, 1033),
            new ShapeGuide(32768, 21600, 0, 1034),
            new ShapeGuide(32768, 21600, 0, 1035),
            new ShapeGuide(32768, 21600, 0, 1037),
            new ShapeGuide(32768, 21600, 0, 1044),
            new ShapeGuide(32768, 21600, 0, 1046),
            new ShapeGuide(32768, 21600, 0, 1048),
            new ShapeGuide(32768, 21600, 0, 1049),
            new ShapeGuide(32768, 21600, 0, 1053),
            new ShapeGuide(32768, 21600, 0, 1055),
            new ShapeGuide(32768, 21600, 0, 1059),
            new ShapeGuide(32768, 21600, 0, 1060)
        };
        segments = new ushort[]
        {
            8193, 2, 8193, 2, 24576, 32768, 8193, 2, 8193, 2, 24576, 32768, 8193, 2,
            24576, 32770, 8193, 2, 24576, 32770, 8194, 1, 8194, 1, 24576, 32768
        };
        // Plain coordinates such as 0, 2700, 10800, 18900 and 21600 sit among the large negative
        // entries, and several points repeat.
        vertices = new Point[]
        {
            new Point(0, -2147483568),
            new Point(-2147483647, -2147483567),
            new Point(-2147483645, -2147483566),
            new Point(-2147483643, -2147483565),
            new Point(-2147483643, -2147483564),
            new Point(-2147483640, -2147483563),
            new Point(-2147483643, -2147483562),
            new Point(-2147483647, -2147483561),
            new Point(0, 0),
            new Point(2700, -2147483560),
            new Point(0, -2147483568),
            new Point(21600, -2147483568),
            new Point(-2147483634, -2147483567),
            new Point(-2147483633, -2147483566),
            new Point(-2147483632, -2147483565),
            new Point(-2147483632, -2147483564),
            new Point(-2147483631, -2147483563),
            new Point(-2147483632, -2147483562),
            new Point(-2147483634, -2147483561),
            new Point(21600, 0),
            new Point(18900, -2147483560),
            new Point(21600, -2147483568),
            new Point(-2147483643, -2147483564),
            new Point(-2147483629, -2147483559),
            new Point(-2147483627, -2147483558),
            new Point(-2147483625, -2147483557),
            new Point(-2147483625, -2147483556),
            new Point(-2147483643, -2147483564),
            new Point(-2147483632, -2147483564),
            new Point(-2147483622, -2147483559),
            new Point(-2147483621, -2147483558),
            new Point(-2147483620, -2147483557),
            new Point(-2147483620, -2147483556),
            new Point(-2147483632, -2147483564),
            new Point(-2147483643, -2147483555),
            new Point(-2147483618, -2147483554),
            new Point(-2147483616, 21600),
            new Point(10800, 21600),
            new Point(-2147483615, 21600),
            new Point(-2147483614, -2147483554),
            new Point(-2147483632, -2147483555),
            new Point(-2147483632, -2147483564),
            new Point(-2147483614, -2147483553),
            new Point(-2147483615, -2147483552),
            new Point(10800, -2147483552),
            new Point(-2147483616, -2147483552),
            new Point(-2147483618, -2147483553),
            new Point(-2147483643, -2147483564),
            new Point(-2147483643, -2147483555)
        };
    }
}
