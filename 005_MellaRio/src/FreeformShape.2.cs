/*
 * Draws a fixed four-vertex path, defined in a 21600 by 21600 space, into a box read from GameApi.
 * The static constructor fills the vertex, segment and handle arrays once. Each draw wraps them in
 * a ShapeGeometry3 and hands that, with style values from GameApi, to a ShapeRenderer2 of kind
 * CurvedConnector3. It then runs the renderer's algk and algn calls; the last one receives the
 * graphics context and the bounds.
 */
using System.Drawing;

internal class FreeformShape : AdjustableShapeBase {
    /// <summary>
    /// Equals int.MinValue, the value passed twice to ShapeGeometry3 below.
    /// </summary>
    internal const int UnsetAdjustValue = -2147483648;
    private static readonly System.Drawing.Point[] PathVertices;
    private static readonly ushort[] PathSegmentInfo;
    private static readonly System.Drawing.Point[] HandlePoints;
    internal FreeformShape(RenderContext3 context, float left, float top, ShapeStyle3 style) : base(context, left, top, style) {
    }
    internal override void __n5feceb66ffc86f38d952786c() {
        // Position and size are truncated to whole numbers before the bounds are built, so any
        // fractions are dropped.
        int x = (int)GameApi.asvk();
        int y = (int)GameApi.asvm();
        int width = (int)GameApi.asvh();
        int height = (int)GameApi.asvj();
        RectangleF bounds = new RectangleF((float)x, (float)y, (float)width, (float)height);
        ShapeGeometry3 geometry = new ShapeGeometry3(PathVertices, PathSegmentInfo, (PathSegment[])null, (int[])null, (TextRectangle[])null, 21600, 21600, int.MinValue, int.MinValue, HandlePoints);
        ShapeRenderer2 renderer = new ShapeRenderer2(ShapeKind2.CurvedConnector3, x, y, width, height, GameApi.asvs().awfz(), GameApi.asvs().awgd(), GameApi.asvr().wqu(), geometry);
        renderer.algk((float)GameApi.asvo());
        renderer.algk(GameApi.aswj());
        renderer.algn(GameApi.aswi());
        renderer.algk(GraphicsContext, GameApi, bounds);
    }
    static FreeformShape() {
        // Vertices run from the top-left corner through the top midpoint and the midpoint of the
        // right edge to the bottom-right corner; no handle points are defined.
        PathVertices = new System.Drawing.Point[]{new System.Drawing.Point(0, 0), new System.Drawing.Point(10800, 0), new System.Drawing.Point(21600, 10800), new System.Drawing.Point(21600, 21600)};
        PathSegmentInfo = new ushort[]{8193, 32768};
        HandlePoints = new System.Drawing.Point[0];
    }
}
