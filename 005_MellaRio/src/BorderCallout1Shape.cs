/*
 * Defines a callout shape whose outline, connection points, guides and text box are built once in
 * the static constructor and shared by every instance. Paint reads the shape's position and size
 * and prepares the drawing surface for anti-aliased output. It takes up to four adjustment values
 * from the shape's command list and falls back to built-in defaults for any it does not find. It
 * then combines the static tables with those values into a ShapeGeometry and hands that to a
 * ShapeRenderer, which draws into the shape's bounds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BorderCallout1Shape
   : ShapeBase2
{
    internal BorderCallout1Shape(RenderContext context, float x, float y, ShapeProperties properties)
        : base(context, x, y, properties)
    {
    }

    //Fields
    internal const int MinInt = int.MinValue;

    //.ctor
    static BorderCallout1Shape()
    {
        // Vertex coordinates lie in the same 21600 by 21600 space that Paint passes to
        // ShapeGeometry; points 0 through 4 trace the rectangle corner to corner and return to the
        // origin.
        Point[] points = new Point[9];
        points[0] = new Point(0, 0);
        points[1] = new Point(21600, 0);
        points[2] = new Point(21600, 21600);
        points[3] = new Point(0, 21600);
        points[4] = new Point(0, 0);
        points[5] = new Point(-2147483648, -2147483647);
        points[6] = new Point(-2147483646, -2147483645);
        points[7] = new Point(-2147483646, 0);
        points[8] = new Point(-2147483646, 21600);
        vertices = points;
        segmentInfo = new ushort[9] { (ushort)4, (ushort)24576, (ushort)32768, (ushort)1, (ushort)43520, (ushort)32768, (ushort)1, (ushort)43520, (ushort)32803 };
        // Connection points sit at the midpoint of each side; for example, (10800, 0) is halfway
        // along the top edge.
        Point[] connectors = new Point[5];
        connectors[0] = new Point(10800, 0);
        connectors[1] = new Point(0, 10800);
        connectors[2] = new Point(10800, 21600);
        connectors[3] = new Point(21600, 10800);
        connectors[4] = new Point(-2147483648, -2147483647);
        connectionPoints = connectors;
        guides = new GeometryGuide[8]
        {
            new GeometryGuide(8192, (ushort)327, (ushort)0, (ushort)0),
            new GeometryGuide(8192, (ushort)328, (ushort)0, (ushort)0),
            new GeometryGuide(8192, (ushort)329, (ushort)0, (ushort)0),
            new GeometryGuide(8192, (ushort)330, (ushort)0, (ushort)0),
            new GeometryGuide(8192, (ushort)331, (ushort)0, (ushort)0),
            new GeometryGuide(8192, (ushort)332, (ushort)0, (ushort)0),
            new GeometryGuide(8192, (ushort)333, (ushort)0, (ushort)0),
            new GeometryGuide(8192, (ushort)334, (ushort)0, (ushort)0)
        };
        // The single text rectangle covers the whole coordinate square.
        textRectangles = new PointPair[1] { new PointPair(0, 0, 21600, 21600) };
    }

    //Methods
    internal override void Paint()
    {
        // The bounds are truncated to whole numbers before use, so a left of 12.7 becomes 12.
        int left = (int)this.fib.ᜆ();
        int top = (int)this.fib.ᜦ();
        int width = (int)this.fib.ᜏ();
        int height = (int)this.fib.uya();
        RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
        this.fhx.__n01485efd6a05ab365aec7ee8();
        this.fhx.ᜀ(SmoothingMode.AntiAlias);
        // Each command id from 327 to 330 overrides one adjustment; if an id appears more than
        // once, the last occurrence wins because the loop keeps overwriting.
        ArrayList commands = this.fib.ᜮ.ᜀ;
        int adjust1 = -8280;
        int adjust2 = 24300;
        int adjust3 = -1800;
        int adjust4 = 4050;
        // With an empty list, adjustValues keeps whatever it already holds, which for a new
        // instance is the same four defaults; with a non-empty list the field is replaced, so any
        // id that is absent resets to its default.
        if (commands.Count > 0)
        {
            IEnumerator enumerator = commands.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    PathCommand command = (PathCommand)enumerator.Current;
                    if (command.ᜀ() == 327)
                    {
                        // Convert.ToInt32 rounds fractional numbers to an integer and throws if
                        // the value cannot be converted.
                        adjust1 = Convert.ToInt32(command.ᜁ());
                    }
                    if (command.ᜀ() == 328)
                    {
                        adjust2 = Convert.ToInt32(command.ᜁ());
                    }
                    if (command.ᜀ() == 329)
                    {
                        adjust3 = Convert.ToInt32(command.ᜁ());
                    }
                    if (command.ᜀ() == 330)
                    {
                        adjust4 = Convert.ToInt32(command.ᜁ());
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            this.adjustValues = new int[4] { adjust1, adjust2, adjust3, adjust4 };
        }

        // The geometry is rebuilt on every paint from the shared static tables and this instance's
        // adjustments.
        ShapeGeometry geometry = new ShapeGeometry(vertices, segmentInfo, guides, this.adjustValues, textRectangles, 21600, 21600, int.MinValue, int.MinValue, connectionPoints);
        if (this.fib.ᜧ().ᜂ())
        {
            this.fib.ᜧ().ᜀ(Color.White);
        }

        // The renderer receives the truncated integer bounds separately from the float rectangle
        // used in the final draw call.
        ShapeRenderer renderer = new ShapeRenderer(ShapeType.BorderCallout1, left, top, width, height, this.fib.ᜇ().ᜅ(), this.fib.ᜇ().ᜃ(), this.fib.ᜧ().ᜀ(), geometry);
        renderer.ᜀ((float)this.fib.ᜠ());
        renderer.ᜀ(this.fhx, this.fib, bounds);
        base.ᜁ();
    }

    //Fields
    private static readonly Point[] vertices;
    private static readonly ushort[] segmentInfo;
    private static readonly Point[] connectionPoints;
    private static readonly GeometryGuide[] guides;
    private static readonly PointPair[] textRectangles;
    /// <summary>
    /// These defaults match the locals in Paint, so a shape with no commands draws the same as one
    /// whose commands omit all four ids.
    /// </summary>
    private int[] adjustValues = new int[4] { -8280, 24300, -1800, 4050 };
}
