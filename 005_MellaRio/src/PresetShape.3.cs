/*
 * Draws one preset outline whose geometry comes from fixed static tables on a 21600 by 21600 grid
 * and is driven by one adjust value. Render opens a shape on Canvas, takes the value from the
 * first adjustment or 10800, and builds a ShapeGeometry from the tables. A ShapeRenderer6 of kind
 * Moon then draws it with the host's line, fill and rotation before the shape is closed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PresetShape : ShapeBase
{
    private static readonly Point[] Vertices;
    private static readonly ushort[] Segments;
    private static readonly Point[] ConnectionPoints;
    private static readonly PathCommand2[] Formulas;
    /// <summary>
    /// Equals int.MinValue, the value that appears in several table entries and is passed twice to
    /// ShapeGeometry.
    /// </summary>
    internal const int NoValue = -2147483648;
    private int[] adjustValues;
    private static readonly PointPair[] TextRects;
    private static readonly AdjustHandle[] Handles;

    internal PresetShape(RenderContext shapes, float x, float y, ShapeStyle model)
        : base(shapes, x, y, model)
    {
        // Stays in place only until Render, which replaces the array on every call.
        adjustValues = new int[] { 10800 };
    }

    internal override void Render()
    {
        // The int casts drop any fractional part of the host's position and size.
        int left = (int)ShapeHost.GetLeft();
        int top = (int)ShapeHost.GetTop();
        int width = (int)ShapeHost.GetWidth();
        int height = (int)ShapeHost.GetHeight();
        RectangleF item = new RectangleF(left, top, width, height);
        Canvas.BeginShape();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        // Only the first adjustment is read; any later ones are ignored.
        if (ShapeHost.Adjustments.Items.Count > 0)
        {
            int adjust = Convert.ToInt32(((ShapeParameter)ShapeHost.Adjustments.Items[0]).GetValue());
            this.adjustValues = new int[] { adjust };
        }
        else
        {
            // The reset is needed because adjustValues persists between calls, so a shape whose
            // adjustments were removed falls back to 10800 and does not keep an earlier value.
            this.adjustValues = new int[] { 10800 };
        }
        ShapeGeometry definition = new ShapeGeometry(Vertices, Segments, Formulas, this.adjustValues, TextRects, 21600, 21600, int.MinValue, int.MinValue, ConnectionPoints, Handles);
        // A default fill is changed to white on the host itself before its color is read for the
        // renderer.
        if (ShapeHost.GetFill().IsDefault())
        {
            ShapeHost.GetFill().SetColor(Color.White);
        }
        ShapeRenderer6 renderer = new ShapeRenderer6(ShapeKind3.Moon, left, top, width, height, ShapeHost.GetLine().GetColor(), ShapeHost.GetLine().GetWidth(), ShapeHost.GetFill().GetColor(), definition);
        renderer.SetRotation((float)ShapeHost.GetRotation());
        renderer.Draw(Canvas, ShapeHost, item);
        // Closes the shape opened by Canvas.BeginShape at the start of Render.
        base.CloseShape();
    }

    /// <summary>
    /// Runs once for the type, so all instances share the same tables; only adjustValues differs
    /// between them.
    /// </summary>
    static PresetShape()
    {
        Vertices = new Point[] {
            new Point(21600, 0), new Point(-2147483645, -2147483644), new Point(int.MinValue, 5080), new Point(int.MinValue, 10800), new Point(int.MinValue, 16520), new Point(-2147483645, -2147483643), new Point(21600, 21600), new Point(9740, 21600), new Point(0, 16730), new Point(0, 10800), new Point(0, 4870), new Point(9740, 0), new Point(21600, 0)
         };
        Segments = new ushort[] { 8196, 24576, 32768 };
        ConnectionPoints = new Point[] {
            new Point(21600, 0), new Point(0, 10800), new Point(21600, 21600), new Point(int.MinValue, 10800)
         };
        Formulas = new PathCommand2[] {
            new PathCommand2(8192, 327, 0, 0), new PathCommand2(32768, 21600, 0, 327), new PathCommand2(8193, 1025, 1, 2), new PathCommand2(24576, 1026, 327, 0), new PathCommand2(8193, 327, 1794, 10000), new PathCommand2(32768, 21600, 0, 1028), new PathCommand2(8193, 327, 4000, 18900), new PathCommand2(32897, 0, 10800, 1030), new PathCommand2(32898, 0, 10800, 1030), new PathCommand2(24576, 1031, 1031, 0), new PathCommand2(32768, 21600, 0, 1032)
         };
        TextRects = new PointPair[] { new PointPair(
        new Point(-2147483639, -2147483640), new Point(int.MinValue, -2147483638)) };
        Handles = new AdjustHandle[]
         {
            AdjustHandle.Top, 
            AdjustHandle.Left, 
            AdjustHandle.Bottom, 
            AdjustHandle.Right
         };
    }
}
