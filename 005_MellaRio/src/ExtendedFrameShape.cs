/*
 * Draws one preset shape on a 21600-unit square grid. The shape's position and size come from
 * PresetCatalog, and stored guides with ids 327 to 334 override eight default adjust values. Those
 * values and the class's static vertex, segment, guide, text-rectangle and connection-site tables
 * go into a PresetShapeGuides object, which a ShapeFrame receives together with the canvas once
 * rotation is set. The static tables are built once and shared by every instance; only
 * adjustValues belongs to each instance.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class ExtendedFrameShape : ShapeBase
{
    #region Constructors (1)

    internal ExtendedFrameShape(ShapeContext context, float x, float y, DiagramNode node)
        : base(context, x, y, node)
    {
    }
    #endregion Constructors

    #region Methods (1)

    internal override void __n5feceb66ffc86f38d952786c()
    {
        // Position and size are truncated to whole units, so a width of 120.9 becomes 120, and
        // rect is built from the truncated values.
        int left = (int)PresetCatalog.X();
        int top = (int)PresetCatalog.Y();
        int width = (int)PresetCatalog.Width();
        int height = (int)PresetCatalog.Height();
        RectangleF rect = new RectangleF((float)left, (float)top,
            (float)width, (float)height);
        // Canvas preparation runs before anti-aliasing is switched on, and both happen before the
        // frame is created.
        ShapeCanvas.__n8527a891e224136950ff32ca();
        ShapeCanvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        ArrayList list = PresetCatalog.Guides.aefs;

        // These defaults match the initial adjustValues field, and they are restored for any id
        // that is absent from a non-empty guide list.
        int adjust1 = 23400, adjust2 = 24400, adjust3 = 25200, adjust4 = 21600, adjust5 = 25200, adjust6 = 4050, adjust7 = 23400, adjust8 = 4050;

        // With an empty list adjustValues is left as it was, so values set by an earlier call stay
        // in effect.
        if (list.Count > 0)
        {
            foreach (ShapeGuide guide in list)
            {
                // Each id from 327 to 334 selects one slot. A repeated id is overwritten, so the
                // last matching guide wins, and guides with other ids are ignored.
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

            // The array is rebuilt rather than updated, and it must be complete before it is
            // passed to PresetShapeGuides below.
            this.adjustValues = new int[8] { adjust1, adjust2, adjust3, adjust4, adjust5, adjust6, adjust7, adjust8 };
        }

        // 21600 is given as both grid extents, the same range the vertex and text-rectangle tables
        // use.
        PresetShapeGuides geometry = new PresetShapeGuides(vertices, segmentInfo, guideDefinitions, this.adjustValues, textRectangles, 21600, 21600, int.MinValue, int.MinValue, connectionSites);

        // When the connector's vsd() check holds, its color is set to white before vsb() reads it
        // back for the frame.
        if (PresetCatalog.Connector().vsd())
        {
            PresetCatalog.Connector().vsb(Color.White);
        }

        ShapeFrame frame = new ShapeFrame(ShapeKind6.AccentBorderCallout3, left, top, width, height,
                                    PresetCatalog.Metrics().avif(),
                                    PresetCatalog.Metrics().avij(),
                                    PresetCatalog.Connector().vsb(),
                                    geometry);
        // Rotation is applied before the frame is handed the canvas, the catalog and rect.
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
    /// Per-instance adjust values, ordered by guide ids 327 to 334; the drawing method replaces
    /// them whenever guides are present.
    /// </summary>
    private int[] adjustValues = new int[8] { 23400, 24400, 25200, 21600, 25200, 4050, 23400, 4050 };

    private static readonly System.Drawing.Point[] connectionSites;

    private static readonly GuideDefinition[] guideDefinitions;

    private static readonly GuideRectangle[] textRectangles;
    #endregion Fields

    #region Static Constructors (1)

    static ExtendedFrameShape()
    {
        // The first five points visit the grid square's corners and return to the origin.
        vertices = new System.Drawing.Point[11]
        {
            new System.Drawing.Point(0, 0),
            new System.Drawing.Point(21600, 0),
            new System.Drawing.Point(21600, 21600),
            new System.Drawing.Point(0, 21600),
            new System.Drawing.Point(0, 0),
            new System.Drawing.Point(int.MinValue, -2147483647),
            new System.Drawing.Point(-2147483646, -2147483645),
            new System.Drawing.Point(-2147483644, -2147483643),
            new System.Drawing.Point(-2147483642, -2147483641),
            new System.Drawing.Point(-2147483642, 0),
            new System.Drawing.Point(-2147483642, 21600)
        };
        segmentInfo = new ushort[9] { 4, 24576, 32768, 3, 43520, 32768, 1, 43520, 32803 };
        // The first four sites are the midpoints of the top, left, bottom and right edges of the
        // grid.
        connectionSites = new System.Drawing.Point[5]
        {
            new System.Drawing.Point(10800, 0),
            new System.Drawing.Point(0, 10800),
            new System.Drawing.Point(10800, 21600),
            new System.Drawing.Point(21600, 10800),
            new System.Drawing.Point(int.MinValue, -2147483647)
        };
        // There is one definition per adjust id from 327 to 334, the same ids the drawing method
        // reads from the guide list.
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
