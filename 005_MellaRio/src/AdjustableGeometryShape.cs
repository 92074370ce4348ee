/*
 * Draws a shape from a fixed custom geometry laid out in a 21600 by 21600 unit space. The static
 * constructor fills the shared point, segment, guide, connection-site and text-range tables once.
 * Each draw call reads the frame and the first adjust value from ArcConstants and wraps the tables
 * and that value in a new CustomGeometry. It then hands that geometry to a ShapeDrawer, which
 * renders onto Canvas within the frame rectangle.
 */
using System;
using System.Linq;

internal class AdjustableGeometryShape : ShapeBase
{
    internal const int NoLimit = -2147483648;
    private static readonly System.Drawing.Point[] pathPoints;
    private static readonly ushort[] pathSegments;
    private static readonly System.Drawing.Point[] connectionSites;
    private static readonly GuideDefinition[] guides;
    private static readonly PathRange[] textRanges;
    /// <summary>
    /// Default adjust value of 1800 in the 21600 unit space; the draw method replaces this array on
    /// every call.
    /// </summary>
    private int[] adjustValues = new int[] { 1800 };

    internal AdjustableGeometryShape(RenderContext context, float x, float y, ShapeFormat format)
      : base(context, x, y, format)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        int left = (int)ArcConstants.avre();
        int top = (int)ArcConstants.avrg();
        int width = (int)ArcConstants.avrb();
        int height = (int)ArcConstants.avrd();
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF((float)left, (float)top, (float)width, (float)height);
        Canvas.__n4ec9599fc203d176a301536c();
        Canvas.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        // With no adjust entries the default 1800 is restored; otherwise only the first entry is
        // used and any others are ignored.
        if (ArcConstants.avqr.asyt.Count <= 0)
        {
            adjustValues = new int[1] { 1800 };
        }
        else
        {
            // The cast throws InvalidCastException for an entry of another type; if jur() yields a
            // fractional number, Convert.ToInt32 rounds ties to even, so 1800.5 gives 1800.
            int adjust = Convert.ToInt32(((AdjustValue)ArcConstants.avqr.asyt[0]).jur());
            adjustValues = new int[1] { adjust };
        }

        // The geometry is rebuilt on each draw so it carries the adjust value just read; the two
        // 21600 arguments match the coordinate range of the static tables.
        CustomGeometry geometry = new CustomGeometry(pathPoints, pathSegments, guides, adjustValues, textRanges, 21600, 21600, NoLimit, NoLimit, connectionSites);
        if (ArcConstants.avrl().aksp())
            ArcConstants.avrl().aksn(System.Drawing.Color.White);
        ShapeDrawer drawer = new ShapeDrawer(ShapeKind2.LeftBracket, left, top, width, height, ArcConstants.avrm().asyj(), ArcConstants.avrm().asyn(), ArcConstants.avrl().akso(), geometry);
        drawer.ayzl((float)ArcConstants.avri());
        drawer.ayzl(Canvas, ArcConstants, bounds);
    }

    static AdjustableGeometryShape()
    {
        pathPoints = new System.Drawing.Point[]
        {
            new System.Drawing.Point(21600, 0), new System.Drawing.Point(10800, 0), new System.Drawing.Point(0, -2147483645),
            new System.Drawing.Point(0, -2147483647), new System.Drawing.Point(0, -2147483646), new System.Drawing.Point(0, -2147483644),
            new System.Drawing.Point(10800, 21600), new System.Drawing.Point(21600, 21600), new System.Drawing.Point(21600, 0),
            new System.Drawing.Point(21600, 0), new System.Drawing.Point(10800, 0), new System.Drawing.Point(0, -2147483645),
            new System.Drawing.Point(0, -2147483647), new System.Drawing.Point(0, -2147483646), new System.Drawing.Point(0, -2147483644),
            new System.Drawing.Point(10800, 21600), new System.Drawing.Point(21600, 21600)
        };
        pathSegments = new ushort[]
        {
            (ushort) 8193, (ushort) 1, (ushort) 8193, (ushort) 1, (ushort) 24576,
            (ushort) 32788, (ushort) 8193, (ushort) 1, (ushort) 8193, (ushort) 32768
        };
        // Three connection sites in the 21600 unit box: the top-right corner, the middle of the
        // left edge and the bottom-right corner.
        connectionSites = new System.Drawing.Point[]
        {
            new System.Drawing.Point(21600, 0),
            new System.Drawing.Point(0, 10800),
            new System.Drawing.Point(21600, 21600)
        };
        guides = new GuideDefinition[]
        {
            new GuideDefinition(8193, 327, 1, 2),
            new GuideDefinition(8192, 327, 0, 0),
            new GuideDefinition(32768, 21600, 0, 327),
            new GuideDefinition(8192, 1024, 0, 0),
            new GuideDefinition(32768, 21600, 0, 1024)
        };
        textRanges = new PathRange[]
        {
            new PathRange(new System.Drawing.Point(6350, -2147483645), new System.Drawing.Point(21600, -2147483644))
        };
    }
}
