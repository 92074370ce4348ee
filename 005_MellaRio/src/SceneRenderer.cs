/*
 * Builds and renders one preset shape from fixed geometry tables, adjusted by up to three values
 * taken from the catalog's guide list. A static constructor fills the shared tables once. The
 * render method reads the bounds, prepares the canvas, picks the adjust triple, and wraps
 * everything in a PresetShapeGuides. That object goes into a ShapeFrame, which gets the rotation
 * and then the canvas, catalog and rectangle, before the base method runs last.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SceneRenderer : ShapeBase
{
    internal const int MinSentinel = -2147483648;

    private static readonly Point[] Handles;
    private static readonly GuideRectangle[] TextRectangles;
    private static readonly GuideDefinition[] Formulas;
    private static readonly ushort[] Segments;
    private static readonly Point[] Vertices;
    /// <summary>
    /// Per-instance adjust triple, starting at the defaults. It is only replaced when guides exist,
    /// so with an empty guide list the last triple set on this instance is reused.
    /// </summary>
    private int[] adjustValues = new int[]
    {
        13000,
        19400,
        7200
    };

    internal SceneRenderer(ShapeContext context, float width, float height, DiagramNode node)
        : base(context, width, height, node)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        // Each bound is truncated to int before building the rectangle, so for example an X of
        // 10.7 becomes 10.
        int num = (int)PresetCatalog.X();
        int num2 = (int)PresetCatalog.Y();
        int num3 = (int)PresetCatalog.Width();
        int num4 = (int)PresetCatalog.Height();
        RectangleF rectangle = new RectangleF(num, num2, num3, num4);
        // Canvas preparation and anti-aliasing are applied before any frame is built or drawn.
        ShapeCanvas.__n8527a891e224136950ff32ca();
        ShapeCanvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);

        // These zeros survive into adjustValues when two guides match none of the accepted id
        // pairs.
        int num5 = 0;
        int num6 = 0;
        int num7 = 0;
        if (PresetCatalog.Guides.aefs.Count > 0)
        {
            switch (PresetCatalog.Guides.aefs.Count)
            {
                // One guide fills the slot its id selects and keeps defaults for the rest. For
                // example, id 328 with value 15000 gives {13000, 15000, 7200}.
                case 1:
                    if (((ShapeGuide)PresetCatalog.Guides.aefs[0]).vsh() == 327)
                    {
                        num5 = Convert.ToInt32(((ShapeGuide)PresetCatalog.Guides.aefs[0]).vsg());
                        num6 = 19400;
                        num7 = 7200;
                    }
                    else if (((ShapeGuide)PresetCatalog.Guides.aefs[0]).vsh() == 328)
                    {
                        num5 = 13000;
                        num6 = Convert.ToInt32(((ShapeGuide)PresetCatalog.Guides.aefs[0]).vsg());
                        num7 = 7200;
                    }
                    else
                    {
                        // Any id other than 327 or 328, not only 329, lands in the third slot.
                        num5 = 13000;
                        num6 = 19400;
                        num7 = Convert.ToInt32(((ShapeGuide)PresetCatalog.Guides.aefs[0]).vsg());
                    }
                    break;
                // Only the ordered pairs (327,328), (327,329) and (328,329) are recognized. For
                // example, 328 followed by 327 leaves the triple at {0, 0, 0}.
                case 2:
                    if (((ShapeGuide)PresetCatalog.Guides.aefs[0]).vsh() == 327 && ((ShapeGuide)PresetCatalog.Guides.aefs[1]).vsh() == 328)
                    {
                        num5 = Convert.ToInt32(((ShapeGuide)PresetCatalog.Guides.aefs[0]).vsg());
                        num6 = Convert.ToInt32(((ShapeGuide)PresetCatalog.Guides.aefs[1]).vsg());
                        num7 = 7200;
                    }
                    else if (((ShapeGuide)PresetCatalog.Guides.aefs[0]).vsh() == 327 && ((ShapeGuide)PresetCatalog.Guides.aefs[1]).vsh() == 329)
                    {
                        num5 = Convert.ToInt32(((ShapeGuide)PresetCatalog.Guides.aefs[0]).vsg());
                        num6 = 19400;
                        num7 = Convert.ToInt32(((ShapeGuide)PresetCatalog.Guides.aefs[1]).vsg());
                    }
                    else if (((ShapeGuide)PresetCatalog.Guides.aefs[0]).vsh() == 328 && ((ShapeGuide)PresetCatalog.Guides.aefs[1]).vsh() == 329)
                    {
                        num5 = 13000;
                        num6 = Convert.ToInt32(((ShapeGuide)PresetCatalog.Guides.aefs[0]).vsg());
                        num7 = Convert.ToInt32(((ShapeGuide)PresetCatalog.Guides.aefs[1]).vsg());
                    }
                    break;
                // With three guides the values are taken by position and the ids are not checked.
                case 3:
                    num5 = Convert.ToInt32(((ShapeGuide)PresetCatalog.Guides.aefs[0]).vsg());
                    num6 = Convert.ToInt32(((ShapeGuide)PresetCatalog.Guides.aefs[1]).vsg());
                    num7 = Convert.ToInt32(((ShapeGuide)PresetCatalog.Guides.aefs[2]).vsg());
                    break;
                // Four or more guides fall back to the full default triple.
                default:
                    num5 = 13000;
                    num6 = 19400;
                    num7 = 7200;
                    break;
            }
            adjustValues = new int[]
            {
                num5,
                num6,
                num7
            };
        }

        // The geometry uses a 21600 by 21600 coordinate space. The static tables are handed over
        // as they are, so every instance works from the same arrays.
        PresetShapeGuides guides = new PresetShapeGuides(Vertices, Segments, Formulas, adjustValues, TextRectangles, 21600, 21600, -2147483648, -2147483648, Handles);

        if (PresetCatalog.Connector().vsd())
        {
            PresetCatalog.Connector().vsb(Color.White);
        }

        ShapeFrame frame = new ShapeFrame((ShapeKind6)103, num, num2, num3, num4, PresetCatalog.Metrics().avif(), PresetCatalog.Metrics().avij(), PresetCatalog.Connector().vsb(), guides);
        // Rotation is set on the frame before the call that receives the canvas, catalog and
        // rectangle.
        frame.akid((float)PresetCatalog.Rotation());
        frame.akid(ShapeCanvas, PresetCatalog, rectangle);

        // The base routine runs only after the frame has been handled.
        base.__n6b86b273ff34fce19d6b804e();
    }

    /// <summary>
    /// Runs once per type, so the tables are built a single time and shared by all instances.
    /// </summary>
    static SceneRenderer()
    {
        // Five handle points. Coordinates near int.MinValue are offsets from MinSentinel rather
        // than plain positions.
        Handles = new Point[]
        {
            new Point(0, -2147483626),
            new Point(-2147483646, -2147483631),
            new Point(0, -2147483629),
            new Point(-2147483646, -2147483630),
            new Point(21600, -2147483633)
        };
        TextRectangles = new GuideRectangle[]
        {
            new GuideRectangle(2900, -2147483628, 18700, -2147483627)
        };
        // Twenty-three guide entries. The first three take ids 327, 328 and 329 as operands, which
        // are the same ids the render method matches against the catalog's guides.
        Formulas = new GuideDefinition[]
        {
            new GuideDefinition(8192, 327, 0, 0),
            new GuideDefinition(8192, 328, 0, 0),
            new GuideDefinition(8192, 329, 0, 0),
            new GuideDefinition(32768, 21600, 0, 328),
            new GuideDefinition(8192, 329, 0, 0),
            new GuideDefinition(24576, 327, 1027, 0),
            new GuideDefinition(57344, 328, 328, 1031),
            new GuideDefinition(8192, 327, 21600, 0),
            new GuideDefinition(24576, 1033, 1030, 0),
            new GuideDefinition(8193, 1029, 1, 2),
            new GuideDefinition(40975, 1028, 21600, 1033),
            new GuideDefinition(24576, 1034, 1033, 0),
            new GuideDefinition(24591, 1030, 1029, 21600),
            new GuideDefinition(32768, 21600, 0, 1036),
            new GuideDefinition(24576, 1029, 1030, 0),
            new GuideDefinition(8193, 1038, 1, 2),
            new GuideDefinition(24576, 1035, 1030, 0),
            new GuideDefinition(40960, 1035, 0, 1027),
            new GuideDefinition(24576, 1040, 1027, 0),
            new GuideDefinition(24576, 1039, 1033, 0),
            new GuideDefinition(8193, 327, 2, 7),
            new GuideDefinition(40960, 328, 0, 1044),
            new GuideDefinition(8193, 1030, 1, 2)
        };
        // Eleven path-command values, consumed together with Vertices by PresetShapeGuides.
        Segments = new ushort[]
        {
            42244,
            1,
            41732,
            1,
            24576,
            32770,
            42244,
            4,
            41732,
            24576,
            32768
        };
        // Twenty-two vertices mixing plain coordinates, including ±21600, with near-int.MinValue
        // entries.
        Vertices = new Point[]
        {
            new Point(-21600, 0),
            new Point(21600, -2147483643),
            new Point(0, 0),
            new Point(21600, -2147483639),
            new Point(21600, -2147483640),
            new Point(-21600, -2147483642),
            new Point(21600, -2147483634),
            new Point(21600, -2147483640),
            new Point(0, -2147483642),
            new Point(0, 0),
            new Point(-21600, 0),
            new Point(21600, -2147483643),
            new Point(-2147483636, -2147483633),
            new Point(-2147483646, -2147483637),
            new Point(-2147483646, -2147483631),
            new Point(0, -2147483629),
            new Point(-2147483646, -2147483630),
            new Point(-2147483646, -2147483632),
            new Point(-21600, -2147483642),
            new Point(21600, -2147483634),
            new Point(-2147483646, -2147483632),
            new Point(-2147483636, -2147483633)
        };
    }
}
