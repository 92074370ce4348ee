/*
 * Draws a shape of kind 36 from a fixed path in a 21600-by-21600 coordinate space. Its three path
 * segments carry the adjustment ids 327, 328 and 329. The draw method reads the bounds from
 * GameApi and scans the guide entries for those ids to replace the default adjustments. It then
 * builds a ShapeGeometry3 from the static tables plus the adjustments and passes it to a
 * ShapeRenderer2 that draws into GraphicsContext. The static tables are built once and shared by
 * every instance, while adjustValues is per instance and persists between draws.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PanelRenderer : AdjustableShapeBase
{
    internal const int MinIntValue = int.MinValue;

    private static readonly Point[] pathPoints;

    private static readonly ushort[] segmentInfo;

    private static readonly PathSegment[] pathSegments;

    private static readonly Point[] connectionPoints;

    /// <summary>
    /// 10800 is half of the 21600 coordinate range the geometry uses.
    /// </summary>
    private int[] adjustValues = new int[3]
    {
        10800,
        10800,
        10800
    };

    internal PanelRenderer(RenderContext3 context, float x, float y, ShapeStyle3 style)
        : base(context, x, y, style)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        int left = (int)GameApi.asvk();
        int top = (int)GameApi.asvm();
        int width = (int)GameApi.asvh();
        int height = (int)GameApi.asvj();
        RectangleF bounds = new RectangleF(left, top, width, height);
        ArrayList guides = GameApi.asux.afec;
        int firstAdjust = 10800;
        int secondAdjust = 10800;
        int thirdAdjust = 10800;
        // With no guides, adjustValues is left as it was, so values from an earlier draw persist.
        // With any guides, each id that is absent falls back to 10800 rather than to its earlier
        // value.
        if (guides.Count > 0)
        {
            foreach (GuideEntry entry in guides)
            {
                // If an id appears more than once, the last entry wins.
                if (entry.wqz() == 327)
                {
                    firstAdjust = Convert.ToInt32(entry.wqy());
                }
                if (entry.wqz() == 328)
                {
                    secondAdjust = Convert.ToInt32(entry.wqy());
                }
                if (entry.wqz() == 329)
                {
                    thirdAdjust = Convert.ToInt32(entry.wqy());
                }
            }
            adjustValues = new int[3]
            {
                firstAdjust,
                secondAdjust,
                thirdAdjust
            };
        }
        ShapeGeometry3 geometry = new ShapeGeometry3(pathPoints, segmentInfo, pathSegments, adjustValues, (TextRectangle[])null, 21600, 21600, int.MinValue, int.MinValue, connectionPoints);
        ShapeRenderer2 renderer = new ShapeRenderer2((ShapeKind2)36, left, top, width, height, GameApi.asvs().awfz(), GameApi.asvs().awgd(), GameApi.asvr().wqu(), geometry);
        // The renderer is configured by three successive calls before the final call draws it with
        // the graphics context and bounds.
        renderer.algk((float)GameApi.asvo());
        renderer.algk(GameApi.aswj());
        renderer.algn(GameApi.aswi());
        renderer.algk(GraphicsContext, GameApi, bounds);
    }

    static PanelRenderer()
    {
        pathPoints = new Point[6]
        {
            new Point(0, 0),
            new Point(-2147483648, 0),
            new Point(-2147483648, -2147483647),
            new Point(-2147483646, -2147483647),
            new Point(-2147483646, 21600),
            new Point(21600, 21600)
        };
        segmentInfo = new ushort[2]
        {
            5,
            32768
        };
        // Each segment carries one of the ids that the draw method looks up among the guides,
        // which links the path to the entries of adjustValues.
        pathSegments = new PathSegment[3]
        {
            new PathSegment(8192, 327, 0, 0),
            new PathSegment(8192, 328, 0, 0),
            new PathSegment(8192, 329, 0, 0)
        };
        // No connection points are defined, so an empty array is passed rather than null.
        connectionPoints = new Point[0];
    }
}
