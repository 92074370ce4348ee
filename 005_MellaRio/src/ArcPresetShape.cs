/*
 * Draws a preset shape by pairing fixed, class-wide vertex, segment, guide and handle tables with
 * two per-shape adjustment values. The static constructor fills the tables once, and the
 * constructor seeds both adjustments at 10800. Each draw call reads the shape's position, size and
 * adjustment list, and rebuilds the adjustment pair when that list has entries. It then wraps
 * everything in a ShapeGeometry3 and hands it to a PresetShape5, which gets rotation and both
 * flips before drawing onto the canvas.
 */
using System;
using System.Drawing;
using System.Collections;

internal class ArcPresetShape : ShapeRenderer3
{
    /// <summary>
    /// Equals int.MinValue, the same value written out in the vertex table and passed twice to
    /// ShapeGeometry3.
    /// </summary>
    internal const int UnsetCoordinate = -2147483648;

    private static readonly Point[] Vertices;

    private static readonly ushort[] Segments;

    private static readonly Point[] Handles;

    private static readonly ShapeGuide[] Guides;

    /// <summary>
    /// First entry is fed by id 327, second by 328; the field persists between draw calls.
    /// </summary>
    private int[] adjustValues;

    static ArcPresetShape()
    {
        Point[] vertices = new Point[5];
        vertices[0] = new Point(0, 0);
        vertices[1] = new Point(-2147483648, 0);
        vertices[2] = new Point(-2147483648, -2147483647);
        vertices[3] = new Point(21600, -2147483647);
        vertices[4] = new Point(21600, 21600);
        ArcPresetShape.Vertices = vertices;
        ushort[] segments = new ushort[2];
        segments[0] = 4;
        segments[1] = 32768;
        ArcPresetShape.Segments = segments;
        ArcPresetShape.Handles = new Point[0];
        ShapeGuide[] guides = new ShapeGuide[2];
        guides[0] = new ShapeGuide(8192, 327, 0, 0);
        guides[1] = new ShapeGuide(8192, 328, 0, 0);
        ArcPresetShape.Guides = guides;
    }

    internal ArcPresetShape(RenderContext2 context, float originX, float originY, ShapeStyle style) : base(context, originX, originY, style)
    {
        this.adjustValues = new int[] { 10800, 10800 };
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        int left = (int)Shape.autk();
        int top = (int)Shape.autm();
        int width = (int)Shape.auth();
        int height = (int)Shape.autj();
        RectangleF rectangleF = new RectangleF((float)left, (float)top, (float)width, (float)height);
        ArrayList adjustments = Shape.ausx.agtn;
        int adjust1 = 10800;
        int adjust2 = 10800;
        // An empty list leaves adjustValues as it was, so values from an earlier call survive; a
        // non-empty list with neither id resets both to 10800.
        if (adjustments.Count > 0)
        {
            // If an id repeats, the last matching entry wins.
            foreach (ShapeAdjustment adjustment in adjustments)
            {
                if (adjustment.yaa() == 327)
                {
                    adjust1 = Convert.ToInt32(adjustment.xzz());
                }
                if (adjustment.yaa() != 328)
                {
                    continue;
                }
                adjust2 = Convert.ToInt32(adjustment.xzz());
            }
            this.adjustValues = new int[] { adjust1, adjust2 };
        }
        // The static tables are shared by every instance; only adjustValues differs per shape.
        ShapeGeometry3 geometry = new ShapeGeometry3(ArcPresetShape.Vertices, ArcPresetShape.Segments, ArcPresetShape.Guides, this.adjustValues, null, 21600, 21600, -2147483648, -2147483648, ArcPresetShape.Handles);
        PresetShape5 presetShape = new PresetShape5(ShapeKind3.amzu, left, top, width, height, Shape.autt().ayfd(), Shape.autt().ayfh(), Shape.auts().xzv(), geometry);
        presetShape.Rotation((float)Shape.autp());
        presetShape.FlipVertical(Shape.auuk());
        presetShape.FlipHorizontal(Shape.auuj());
        presetShape.Draw(Canvas, Shape, rectangleF);
    }
}
