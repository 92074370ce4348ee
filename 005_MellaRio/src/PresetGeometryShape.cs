/*
 * Draws a preset of kind ShapeKind3.BracketPair. It hands fixed geometry tables to ShapeGeometry3,
 * then lets PresetShape5 rotate and paint the result inside the shape's rectangle. Only the first
 * adjustment value comes from the shape. Everything else comes from static tables that the static
 * constructor fills once and every instance shares. RenderContent runs after the shape itself has
 * been painted.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PresetGeometryShape : ShapeRenderer3
{
    internal const int MinimumCoordinate = -2147483648;
    private static readonly System.Drawing.Point[] Vertices;
    private static readonly ushort[] SegmentInfo;
    private static readonly System.Drawing.Point[] ConnectionSites;
    private static readonly ShapeGuide[] Guides;
    private static readonly TextRect[] TextRectangles;

    /// <summary>
    /// This is replaced on every draw, so a value from one call never carries into the next.
    /// </summary>
    private int[] AdjustValues = new int[] { 3600 };

    internal PresetGeometryShape(RenderContext2 canvas, float left, float top, ShapeStyle shape) : base(canvas, left, top, shape)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        ShapeGeometry3 geometry;
        int left;
        int top;
        int width;
        int height;
        RectangleF rect;
        int num;

        left = (int)Shape.autk();
        top = (int)Shape.autm();
        width = (int)Shape.auth();
        height = (int)Shape.autj();
        rect = new RectangleF(left, top, width, height);
        Canvas.__n8527a891e224136950ff32ca();
        Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);

        if (Shape.ausx.ShapeAdjustments.Count > 0)
        {
            // Only the first adjustment is read, converted to an integer in the geometry's
            // 21600-unit space.
            num = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.ShapeAdjustments[0]).xzz());
            AdjustValues = new int[] { num };
        }
        else
        {
            // Default used when the shape carries no adjustments, e.g. 3600 of 21600 is one
            // sixth of the smaller side.
            AdjustValues = new int[] { 3600 };
        }

        // The tables and the single adjust value are handed to ShapeGeometry3 together with a
        // 21600 by 21600 coordinate space.
        geometry = new ShapeGeometry3(Vertices, SegmentInfo, Guides, AdjustValues, TextRectangles, 21600, 21600, int.MinValue, int.MinValue, ConnectionSites);
        // This runs before xzv() is read for PresetShape5, so PresetShape5 receives the colour
        // after this step.
        if (Shape.auts().xzw())
        {
            Shape.auts().xzu(Color.White);
        }

        PresetShape5 presetShape = new PresetShape5(ShapeKind3.BracketPair, left, top, width, height, Shape.autt().ayfd(), Shape.autt().ayfh(), Shape.auts().xzv(), geometry);
        // Rotation is set before Draw, so the painted outline already carries the angle from
        // autp().
        presetShape.Rotation((float)Shape.autp());

        presetShape.Draw(Canvas, Shape, rect);
        RenderContent();
    }

    /// <summary>
    /// Runs once before the first instance is built; all PresetGeometryShape objects read the same
    /// arrays.
    /// </summary>
    static PresetGeometryShape()
    {
        // 0x5460 is 21600, the geometry's full width and height, so coordinates of 0 and 0x5460
        // lie on its edges.
        Vertices = new Point[]
        {
            new Point(int.MinValue, 0),
            new Point(0, -2147483647),
            new Point(0, -2147483646),
            new Point(int.MinValue, 0x5460),
            new Point(-2147483645, 0x5460),
            new Point(0x5460, -2147483646),
            new Point(0x5460, -2147483647),
            new Point(-2147483645, 0),
            new Point(int.MinValue, 0),
            new Point(int.MinValue, 0),
            new Point(0, -2147483647),
            new Point(0, -2147483646),
            new Point(int.MinValue, 0x5460),
            new Point(-2147483645, 0x5460),
            new Point(0x5460, -2147483646),
            new Point(0x5460, -2147483647),
            new Point(-2147483645, 0)
        };
        // The segment and guide entries are passed unchanged to ShapeGeometry3, which decides how
        // they are read.
        SegmentInfo = new ushort[] { 0xa701, 1, 0xa801, 1, 0xa701, 1, 0xa801, 1, 0x6000, 0x8114, 0xa701, 1, 0xa801, 0x8000, 0xa701, 1, 0xa801, 0x8000 };
        // 0x2a30 is 10800, half of 21600, so the four sites are the midpoints of the top, left,
        // bottom and right edges.
        ConnectionSites = new Point[] { new Point(0x2a30, 0), new Point(0, 0x2a30), new Point(0x2a30, 0x5460), new Point(0x5460, 0x2a30) };

        Guides = new ShapeGuide[]
        {
            new ShapeGuide(0x6000, 320, 0x147, 0),
            new ShapeGuide(0x6000, 0x141, 0x147, 0),
            new ShapeGuide(0xa000, 0x143, 0, 0x147),
            new ShapeGuide(0xa000, 0x142, 0, 0x147),
            new ShapeGuide(0x2082, 0x147, 0, 450),
            new ShapeGuide(0x2000, 0x404, 0, 0x2a30),
            new ShapeGuide(0x8000, 0, 0, 0x147),
            new ShapeGuide(0xa000, 0x406, 0, 0x405),
            new ShapeGuide(0xa000, 320, 0, 0x407),
            new ShapeGuide(0xa000, 0x141, 0, 0x407),
            new ShapeGuide(0x6000, 0x142, 0x407, 0),
            new ShapeGuide(0x6000, 0x143, 0x407, 0),
            new ShapeGuide(0xa000, 320, 0, 0x405),
            new ShapeGuide(0xa000, 0x141, 0, 0x405),
            new ShapeGuide(0x6000, 0x142, 0x405, 0),
            new ShapeGuide(0x6000, 0x143, 0x405, 0)
        };
        TextRectangles = new TextRect[] { new TextRect(new Point(-2147483640, -2147483639), new Point(-2147483638, -2147483637)) };
    }
}
