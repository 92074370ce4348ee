/*
 * Draws a shape of kind Callout90 through the generic geometry renderer. Draw reads up to four
 * adjustment values from the host's format and packs them with the static vertex, segment,
 * formula, text-rectangle and connection-point tables into a ShapeGeometry. It then hands that
 * geometry to a ShapeRenderer6 along with the host's position, size, rotation, line and fill. The
 * static constructor builds the tables once for the type, so every instance shares them and only
 * adjustValues differs per instance. The host's text is rendered after the shape itself.
 */
using System;
using System.Drawing;
using System.Data;
using System.Drawing.Drawing2D;
using System.Collections;

internal class CellPart131 : ShapeBase
{
    /// <summary>
    /// Equals int.MinValue, the same value that appears in the static tables and is passed twice to
    /// the ShapeGeometry constructor.
    /// </summary>
    internal const int UndefinedValue = int.MinValue;

    private static readonly Point[] Vertices;
    private static readonly ushort[] SegmentInfo;
    private static readonly Point[] ConnectionPoints;
    private static readonly PathCommand2[] Formulas;
    private static readonly PointPair[] TextRectangles;

    /// <summary>
    /// Adjustment values in ID order 327 to 330. The array starts at the defaults and is replaced
    /// only when the host has adjustments, so a later Draw with an empty list reuses whatever the
    /// last non-empty list produced.
    /// </summary>
    private int[] adjustValues = new int[4] { -1800, 24300, -1800, 4050 };

    internal CellPart131(RenderContext context, float originX, float originY, ShapeStyle style)
        : base(context, originX, originY, style)
    {
    }

    internal override void Draw()
    {
        // Position and size are truncated to int before use, so a left of 10.7 becomes 10. The
        // same truncated values build rect and are passed to the renderer.
        int left = (int)ShapeHost.GetLeft();
        int top = (int)ShapeHost.GetTop();
        int width = (int)ShapeHost.GetWidth();
        int height = (int)ShapeHost.GetHeight();
        RectangleF rect = new RectangleF(left, top, width, height);
        Canvas.GetSmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        ArrayList adjustments = ShapeHost.Format.Adjustments;
        // These locals restart at the defaults on every call, so an ID missing from a non-empty
        // adjustment list falls back to its default rather than to a previous value.
        int adjust1 = -1800;
        int adjust2 = 24300;
        int adjust3 = -1800;
        int adjust4 = 4050;
        if (ShapeHost.Format.Adjustments.Count > 0)
        {
            IEnumerator enumerator = adjustments.GetEnumerator();
            try
            {
                // Entries with any other ID are ignored. If an ID appears more than once, the last
                // entry wins because each match overwrites the local.
                while (enumerator.MoveNext())
                {
                    ShapeParameter parameter = (ShapeParameter)enumerator.Current;
                    if (parameter.GetId() == 327)
                    {
                        adjust1 = Convert.ToInt32(parameter.GetValue());
                    }
                    if (parameter.GetId() == 328)
                    {
                        adjust2 = Convert.ToInt32(parameter.GetValue());
                    }
                    if (parameter.GetId() == 329)
                    {
                        adjust3 = Convert.ToInt32(parameter.GetValue());
                    }
                    if (parameter.GetId() == 330)
                    {
                        adjust4 = Convert.ToInt32(parameter.GetValue());
                    }
                }
            }
            finally
            {
                if (enumerator is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }
            adjustValues = new int[4] { adjust1, adjust2, adjust3, adjust4 };
        }
        // The geometry is rebuilt on every call from the shared static tables plus the current
        // adjustValues.
        ShapeGeometry geometry = new ShapeGeometry(Vertices, SegmentInfo, Formulas, adjustValues, TextRectangles, 21600, 21600, int.MinValue, int.MinValue, ConnectionPoints);
        // A default fill is set to white on the host itself, so the change persists after this
        // call returns.
        if (ShapeHost.GetFill().IsDefault())
        {
            ShapeHost.GetFill().SetColor(Color.White);
        }
        ShapeRenderer6 renderer = new ShapeRenderer6(ShapeKind3.Callout90, left, top, width, height, ShapeHost.GetLine().GetColor(),
            ShapeHost.GetLine().GetWidth(), ShapeHost.GetFill().GetColor(), geometry);
        renderer.SetRotation((float)ShapeHost.GetRotation());
        renderer.Draw(Canvas, ShapeHost, rect);
        base.RenderText();
    }

    /// <summary>
    /// Runs once for the type, and the tables it builds are shared by all instances. Nothing else
    /// in this class writes to them.
    /// </summary>
    static CellPart131()
    {
        Vertices = new Point[7]
        {
            new Point(0, 0),
            new Point(21600, 0),
            new Point(21600, 21600),
            new Point(0, 21600),
            new Point(0, 0),
            new Point(int.MinValue, -2147483647),
            new Point(-2147483646, -2147483645)
        };
        SegmentInfo = new ushort[6] { 4, 24576, 32784, 1, 43520, 32768 };
        ConnectionPoints = new Point[5]
        {
            new Point(10800, 0),
            new Point(0, 10800),
            new Point(10800, 21600),
            new Point(21600, 10800),
            new Point(int.MinValue, -2147483647)
        };
        // There is one entry for each ID from 327 through 334, and the first four match the
        // adjustment IDs read in Draw.
        Formulas = new PathCommand2[8]
        {
            new PathCommand2(8192, 327, 0, 0),
            new PathCommand2(8192, 328, 0, 0),
            new PathCommand2(8192, 329, 0, 0),
            new PathCommand2(8192, 330, 0, 0),
            new PathCommand2(8192, 331, 0, 0),
            new PathCommand2(8192, 332, 0, 0),
            new PathCommand2(8192, 333, 0, 0),
            new PathCommand2(8192, 334, 0, 0)
        };
        TextRectangles = new PointPair[1]
        {
            new PointPair(0, 0, 21600, 21600)
        };
    }
}
