/*
 * Draws a border callout from a fixed preset geometry on a 21600-unit grid. The render method
 * reads the shape's position and size and turns on anti-aliasing. It then replaces the four
 * default adjustment values with any the shape supplies. These tables go to ShapeGeometry3 and
 * PresetShape5, which rotate and draw the outline before the base content is rendered.
 */
using System;
using System.Drawing;

internal class CalloutShape : ShapeRenderer3
{
    /// <summary>
    /// These defaults match the locals set on each call. Because this is an instance field, values
    /// replaced by one call remain for later calls whose shape has no adjustments.
    /// </summary>
    private int[] adjustValues = new int[] { -1800, 24300, -1800, 4050 };
    internal const int UnboundedValue = -2147483648;

    private static readonly System.Drawing.Point[] vertices = new Point[]{
			new Point(0,0),
			new Point(21600,0),
			new Point(21600,21600),
			new Point(0,21600),
			new Point(0,0),
			new System.Drawing.Point(int.MinValue,-2147483647),
			new System.Drawing.Point(-2147483646,-2147483645)};

    private static readonly System.UInt16[] segmentInfo = new System.UInt16[]{
			4, 0x6000,0x8000,1,0xaa00,0x8000};

    private static readonly System.Drawing.Point[] connectionPoints = new Point[]{
			new System.Drawing.Point(10800,0),
			new System.Drawing.Point(0,10800),
			new System.Drawing.Point(10800,21600),
			new System.Drawing.Point(21600,10800),
			new System.Drawing.Point(int.MinValue,-2147483647)};

    private static readonly ShapeGuide[] guides = new ShapeGuide[]{
			new ShapeGuide(0x2000,327,0,0),
			new ShapeGuide(0x2000,328,0,0),
			new ShapeGuide(0x2000,329,0,0),
			new ShapeGuide(0x2000,330,0,0),
			new ShapeGuide(0x2000,331,0,0),
			new ShapeGuide(0x2000,332,0,0),
			new ShapeGuide(0x2000,333,0,0),
			new ShapeGuide(0x2000,334,0,0)};

    private static readonly TextRect[] textRects = new TextRect[]{
			new TextRect(0,0,21600,21600)};

    internal CalloutShape(RenderContext2 context, float originLeft, float originTop, ShapeStyle style)
        : base(context, originLeft, originTop, style)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        // Casting truncates, so a left of 10.7 becomes 10; both the rectangle and PresetShape5 get
        // these truncated values.
        var left = (int)(Shape.autk());
        var top = (int)(Shape.autm());
        var width = (int)(Shape.auth());
        var height = (int)(Shape.autj());
        var rectangle = new RectangleF(left, top, width, height);

        Canvas.__n8527a891e224136950ff32ca();
        Canvas.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

        var adjustments = Shape.ausx.agtn;
        int adjust1 = -1800, adjust2 = 24300, adjust3 = -1800, adjust4 = 4050;
        if (Shape.ausx.agtn.Count > 0)
        {
            // Adjustments are matched by yaa() rather than by position; unknown values are
            // ignored, and when a value repeats, the last one read wins.
            foreach (ShapeAdjustment adjustment in adjustments)
            {
                if (adjustment.yaa() == 327)
                {
                    adjust1 = System.Convert.ToInt32(adjustment.xzz());
                }
                else if (adjustment.yaa() == 328)
                {
                    adjust2 = System.Convert.ToInt32(adjustment.xzz());
                }
                else if (adjustment.yaa() == 329)
                {
                    adjust3 = System.Convert.ToInt32(adjustment.xzz());
                }
                else if (adjustment.yaa() == 330)
                {
                    adjust4 = System.Convert.ToInt32(adjustment.xzz());
                }
            }
            // A non-empty list with no matching values still rebuilds the array, filled from the
            // defaults.
            adjustValues = new int[4] { adjust1, adjust2, adjust3, adjust4 };
        }

        ShapeGeometry3 path = new ShapeGeometry3(vertices, segmentInfo, guides, adjustValues, textRects, 21600, 21600, int.MinValue, int.MinValue, connectionPoints);

        // When xzw() returns true, Color.White is passed to xzu before xzv() is read for
        // PresetShape5.
        if (Shape.auts().xzw())
        {
            Shape.auts().xzu(Color.White);
        }

        var ss = new PresetShape5(ShapeKind3.msoShapeTypeBorderCallout90, left, top, width, height, Shape.autt().ayfd(), Shape.autt().ayfh(), Shape.auts().xzv(), path);
        ss.Rotation((float)Shape.autp());
        ss.Draw(Canvas, Shape, rectangle);

        // This runs only after the outline has been drawn.
        base.RenderContent();
    }
}
