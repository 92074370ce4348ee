/*
 * Renders a preset outline on a 21600-unit grid. Position and size come from PresetCatalog, and
 * eight adjust values are defaulted, then optionally overridden by guides whose vsh() id is 327 to
 * 334. These values and the static vertex, segment, guide, text and connection tables form a
 * PresetShapeGuides. A ShapeFrame of kind Callout3 receives it together with the canvas after
 * rotation is set. The tables are initialised once per type, while adjustValues belongs to each
 * instance.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class RoundedFrameShape : ShapeBase
{
    #region Constructors (1)

    internal RoundedFrameShape(ShapeContext context, float x, float y, DiagramNode node)
        : base(context, x, y, node)
    {
    }
    #endregion Constructors

    #region Methods (1)

    internal override void __n5feceb66ffc86f38d952786c()
    {
        // Casting to int drops the fraction, so a top of 33.6 becomes 33, and rect uses these
        // whole values.
        int left = (int)PresetCatalog.X();
        int top = (int)PresetCatalog.Y();
        int width = (int)PresetCatalog.Width();
        int height = (int)PresetCatalog.Height();
        RectangleF rect = new RectangleF((float)left, (float)top,
            (float)width, (float)height);
        // The canvas call and the anti-alias setting both come before the frame is built.
        ShapeCanvas.__n8527a891e224136950ff32ca();
        ShapeCanvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        ArrayList list = PresetCatalog.Guides.aefs;

        // The locals start at the same defaults as the field. On a non-empty list, any id that is
        // not found therefore reverts to its default instead of keeping an earlier value.
        int adjust1 = 23400, adjust2 = 24400, adjust3 = 25200, adjust4 = 21600, adjust5 = 25200, adjust6 = 4050, adjust7 = 23400, adjust8 = 4050;

        // With no guides, adjustValues keeps the values it had from construction or from the
        // previous call.
        if (list.Count > 0)
        {
            foreach (ShapeGuide guide in list)
            {
                // Ids outside 327 to 334 fall through every branch. For a duplicate id, the later
                // guide overwrites the earlier one.
                if (guide.vsh() == 327)
                {
                    adjust1 = Convert.ToInt32(guide.vsg());
                }
                else if (guide.vsh() == 328)
                {
                    adjust2 = Convert.ToInt32(guide.vsg());
                }
                else if (guide.vsh() == 329)
                {
                    adjust3 = Convert.ToInt32(guide.vsg());
                }
                else if (guide.vsh() == 330)
                {
                    adjust4 = Convert.ToInt32(guide.vsg());
                }
                else if (guide.vsh() == 331)
                {

                    adjust5 = Convert.ToInt32(guide.vsg());
                }
                else if (guide.vsh() == 332)
                {
                    adjust6 = Convert.ToInt32(guide.vsg());
                }
                else if (guide.vsh() == 333)
                {
                    adjust7 = Convert.ToInt32(guide.vsg());
                }
                else if (guide.vsh() == 334)
                {
                    adjust8 = Convert.ToInt32(guide.vsg());
                }
            }

            // This is assigned before the geometry is built, because the array is passed directly
            // to PresetShapeGuides.
            this.adjustValues = new int[8] { adjust1, adjust2, adjust3, adjust4, adjust5, adjust6, adjust7, adjust8 };
        }

        // Both grid extents are 21600, matching the coordinate range of the tables.
        PresetShapeGuides geometry = new PresetShapeGuides(vertices, segmentInfo, guideDefinitions, this.adjustValues, textRectangles, 21600, 21600, int.MinValue, int.MinValue, connectionSites);

        // Under the vsd() condition the connector color becomes white, and the frame then reads
        // that color through vsb().
        if (PresetCatalog.Connector().vsd())
        {
            PresetCatalog.Connector().vsb(Color.White);
        }

        ShapeFrame frame = new ShapeFrame(ShapeKind6.Callout3, left, top, width, height,
                                    PresetCatalog.Metrics().avif(),
                                    PresetCatalog.Metrics().avij(),
                                    PresetCatalog.Connector().vsb(),
                                    geometry);
        frame.akid((float)PresetCatalog.Rotation());
        frame.akid(ShapeCanvas, PresetCatalog, rect);
        base.__n6b86b273ff34fce19d6b804e();
    }

    #endregion Methods

    #region Fields (7)

    internal const int MinIntValue = -2147483648;
    private static readonly System.Drawing.Point[] vertices;

    private static readonly ushort[] segmentInfo;

    /// <summary>
    /// Holds the eight adjust values, ordered by guide ids 327 to 334.
    /// </summary>
    private int[] adjustValues = new int[8] { 23400, 24400, 25200, 21600, 25200, 4050, 23400, 4050 };

    private static readonly System.Drawing.Point[] connectionSites;

    private static readonly GuideDefinition[] guideDefinitions;

    private static readonly GuideRectangle[] textRectangles;
    #endregion Fields

    #region Static Constructors (1)

    static RoundedFrameShape()
    {
        // The grid square's corners come first, and the fifth point returns to the origin.
        vertices = new System.Drawing.Point[9]
        {
            new System.Drawing.Point(0, 0),
            new System.Drawing.Point(21600, 0),
            new System.Drawing.Point(21600, 21600),
            new System.Drawing.Point(0, 21600),
            new System.Drawing.Point(0, 0),
            new System.Drawing.Point(int.MinValue, -2147483647),
            new System.Drawing.Point(-2147483646, -2147483645),
            new System.Drawing.Point(-2147483644, -2147483643),
            new System.Drawing.Point(-2147483642, -2147483641)
        };
        segmentInfo = new ushort[6] { 4, 24576, 32784, 3, 43520, 32768 };
        // The first four entries sit at the centres of the grid's four edges.
        connectionSites = new System.Drawing.Point[5]
        {
            new System.Drawing.Point(10800, 0),
            new System.Drawing.Point(0, 10800),
            new System.Drawing.Point(10800, 21600),
            new System.Drawing.Point(21600, 10800),
            new System.Drawing.Point(int.MinValue, -2147483647)
        };
        // Ids 327 to 334 here match the ids checked in the drawing method.
        guideDefinitions = new GuideDefinition[8]
        {
            new GuideDefinition(8192, 327, 0, 0),
            new GuideDefinition(8192, 328, 0, 0),
            new GuideDefinition(8192, 329, 0, 0),
            new GuideDefinition(8192, 330, 0, 0),
            new GuideDefinition(8192, 331, 0, 0),
            new GuideDefinition(8192, 332, 0, 0),
            new GuideDefinition(8192, 333, 0, 0),
            new GuideDefinition(8192, 334, 0, 0)
        };
        textRectangles = new GuideRectangle[1] { new GuideRectangle(0, 0, 21600, 21600) };
    }


    #endregion Static Constructors
}
