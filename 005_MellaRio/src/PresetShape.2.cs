/*
 * Draws one preset shape, whose geometry is built from static tables on a 21600 by 21600 grid. It
 * reads the shape's position and size as whole numbers, turns on antialiasing, and takes up to
 * four adjustment values by id from the shape's adjustment list. It passes the geometry to a
 * PresetShape5 of kind AccentCallout1, which is rotated, drawn, and followed by base content
 * rendering. The tables are built once in the static constructor and are shared by all instances.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Collections;

class PresetShape : ShapeRenderer3
{
#region 常量

    /// <summary>
    /// Equals int.MinValue, the same value used in Vertices, ConnectionPoints and the geometry
    /// arguments.
    /// </summary>
    internal const int MinCoordinate = -2147483648;
#endregion

#region 静态变量

    private static readonly System.Drawing.Point[] Vertices;
    private static readonly ushort[] PathCommands;
    private static readonly System.Drawing.Point[] ConnectionPoints;
    private static readonly ShapeGuide[] Guides;
    private static readonly TextRect[] TextRects;
#endregion

#region 实例变量

    /// <summary>
    /// These defaults match the locals set in the render method, so with no adjustments the
    /// geometry uses them unchanged.
    /// </summary>
    private int[] adjustValues = new int[] { -8280, 24300, -1800, 4050 };
#endregion

    internal PresetShape(RenderContext2 context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        ShapeGeometry3 geometry;
        IEnumerator enumerator;
        int x;
        int y;
        int width;
        int height;
        RectangleF bounds;
        ArrayList adjustments;
        // The casts truncate toward zero, so a position of 10.7 becomes 10.
        x = (int)Shape.autk();
        y = (int)Shape.autm();
        width = (int)Shape.auth();
        height = (int)Shape.autj();
        bounds = new RectangleF(x, y, width, height);
        Canvas.__n8527a891e224136950ff32ca();
        // Antialiasing is set before any drawing, so the shape's edges are drawn smoothed.
        Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        adjustments = Shape.ausx.ShapeAdjustments;
        int adjx1 = -8280;
        int adjx2 = 24300;
        int adjx3 = -1800;
        int adjx4 = 4050;
        // An empty list leaves adjustValues as it was. A non-empty list rebuilds all four values,
        // so any id it lacks goes back to its default, not to the value from the last render.
        if (adjustments.Count > 0)
        {
            enumerator = adjustments.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ShapeAdjustment adjustment = (ShapeAdjustment)enumerator.Current;
                    // Ids 327 to 330 match the first four Guides entries. The checks are separate
                    // ifs, so a repeated id overwrites the earlier one and the last one wins.
                    if (adjustment.yaa() == 327)
                    {
                        adjx1 = Convert.ToInt32(adjustment.xzz());
                    }
                    if (adjustment.yaa() == 328)
                    {
                        adjx2 = Convert.ToInt32(adjustment.xzz());
                    }
                    if (adjustment.yaa() == 329)
                    {
                        adjx3 = Convert.ToInt32(adjustment.xzz());
                    }
                    if (adjustment.yaa() == 330)
                    {
                        adjx4 = Convert.ToInt32(adjustment.xzz());
                    }
                }
            }
            finally
            {
                // Disposes the enumerator when it supports IDisposable, as a foreach loop would.
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            this.adjustValues = new int[]
            {
                adjx1,
                adjx2,
                adjx3,
                adjx4
            };
        }
        // The 21600 values size the coordinate space that the vertex, connection and text tables
        // use.
        geometry = new ShapeGeometry3(Vertices, PathCommands, Guides, this.adjustValues, TextRects, 21600, 21600, int.MinValue, int.MinValue, ConnectionPoints);
        if (Shape.auts().xzw())
        {
            // This changes the shape's state before the PresetShape5 is built below.
            Shape.auts().xzu(Color.White);
        }
        PresetShape5 shape = new PresetShape5(ShapeKind3.AccentCallout1, x, y, width, height, Shape.autt().ayfd(), Shape.autt().ayfh(), Shape.auts().xzv(), geometry);
        // Rotation is set before Draw so that the drawing uses it.
        shape.Rotation((float)Shape.autp());
        shape.Draw(Canvas, Shape, bounds);
        // Runs only after the shape has been drawn.
        base.RenderContent();
    }

    static PresetShape()
    {
        // The first five points trace the square's corners clockwise and end back at the origin.
        Vertices = new System.Drawing.Point[]
        {
            new System.Drawing.Point(0, 0),
            new System.Drawing.Point(21600, 0),
            new System.Drawing.Point(21600, 21600),
            new System.Drawing.Point(0, 21600),
            new System.Drawing.Point(0, 0),
            new System.Drawing.Point(int.MinValue, -2147483647),
            new System.Drawing.Point(-2147483646, -2147483645),
            new System.Drawing.Point(-2147483646, 0),
            new System.Drawing.Point(-2147483646, 21600)
        };
        PathCommands = new ushort[] { 4, 24576, 32784, 1, 43520, 32768, 1, 43520, 32803 };
        // The first four points are the edge midpoints: top, left, bottom and right.
        ConnectionPoints = new System.Drawing.Point[]
        {
            new System.Drawing.Point(10800, 0),
            new System.Drawing.Point(0, 10800),
            new System.Drawing.Point(10800, 21600),
            new System.Drawing.Point(21600, 10800),
            new System.Drawing.Point(int.MinValue, -2147483647)
        };
        // Eight guides with ids 327 through 334; only the first four are read from adjustments.
        Guides = new ShapeGuide[]
        {
            new ShapeGuide(8192, 327, 0, 0),
            new ShapeGuide(8192, 328, 0, 0),
            new ShapeGuide(8192, 329, 0, 0),
            new ShapeGuide(8192, 330, 0, 0),
            new ShapeGuide(8192, 331, 0, 0),
            new ShapeGuide(8192, 332, 0, 0),
            new ShapeGuide(8192, 333, 0, 0),
            new ShapeGuide(8192, 334, 0, 0)
        };
        // One text rectangle that covers the whole square.
        TextRects = new TextRect[] { new TextRect(0, 0, 21600, 21600) };
    }
}
