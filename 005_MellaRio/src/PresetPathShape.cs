/*
 * Draws a preset shape with one adjustment by passing fixed static geometry tables and a single
 * adjust value to a generic ShapeRenderer. Render reads the bounds, takes the first stored
 * adjustment or the default 2700, builds a ShapeDefinition and sets an empty fill colour to white.
 * It then applies rotation and both flips, draws, and calls the base content rendering.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PresetPathShape : ShapeRenderer6
{
    internal const int MinIntValue = int.MinValue;
    private static readonly Point[] Vertices = { new Point
        (0, 0), new Point(21600, 21600), new Point(int.MinValue, int.MinValue), new
        Point(-2147483647, -2147483647), new Point(-2147483639, -2147483638), new Point(
        -2147483637, -2147483636), new Point(int.MinValue, int.MinValue), new Point(-2147483647
        , -2147483647), new Point(-2147483635, -2147483634), new Point(-2147483633, -2147483632) };
    private static readonly ushort[] Segments = { 41730, 41988, 24576, 41988, 24576, 32768 };
    private static readonly Point[] ConnectionPoints = { new Point
        (10800, 0), new Point(3160, 3160), new Point(0, 10800), new Point(3160, 18440), new
        Point(10800, 21600), new Point(18440, 18440), new Point(21600, 10800), new Point
        (18440, 3160) };
    private static readonly ShapeGuide2[] Formulas = { new ShapeGuide2(8192, 327, 0, 0), new ShapeGuide2(32768, 21600, 0, 327), 
        new ShapeGuide2(32768, 10800, 0, 327), new ShapeGuide2(8193, 327, 1, 2), new ShapeGuide2(41088, 1027, 0, 1026), 
        new ShapeGuide2(32768, 10800, 0, 1027), new ShapeGuide2(16384, 10800, 1027, 0), new ShapeGuide2(32768, 10800, 0, 1028)
        , new ShapeGuide2(16384, 10800, 1028, 0), new ShapeGuide2(24705, 1029, 1031, 450), new ShapeGuide2(24706, 1029, 1031, 450)
        , new ShapeGuide2(24705, 1029, 1032, 450), new ShapeGuide2(24706, 1029, 1032, 450), new ShapeGuide2(24705, 1030, 1032, 
        450), new ShapeGuide2(24706, 1030, 1032, 450), new ShapeGuide2(24705, 1030, 1031, 450), new ShapeGuide2(24706, 1030, 
        1031, 450) };
    private static readonly ShapeGuide[] TextRects = { new ShapeGuide(3200, 3200, 18400, 18400) };
    /// <summary>
    /// Render assigns this on every call, either from the shape or back to 2700, so it never keeps
    /// a value from an earlier render.
    /// </summary>
    private int[] adjustValues = { 2700 };
    internal PresetPathShape(RenderContext2 context, float offsetX, float offsetY, ShapeStyle style)
        : base(context, offsetX, offsetY, style)
    {
    }
    internal override void Render()
    {
        int left = (int)Shape.Left();
        int top = (int)Shape.Top();
        int width = (int)Shape.Width();
        int height = (int)Shape.Height();
        RectangleF bounds = new RectangleF(left, top, width, height);
        SmoothingMode previousMode = Canvas.GetSmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        int adjustValue = 0;
        // Items[0] is taken without checking its Id, so whichever adjustment comes first supplies
        // the value: a first item of 5400 gives adjustValues {5400}, and any further items are
        // ignored.
        if (Shape.Adjustments.Items.Count > 0)
        {
            adjustValue = Convert.ToInt32(((PathCommand2)Shape.Adjustments.Items[0]).Value());
            adjustValues = new int[] { adjustValue };
        }
        else
        {
            adjustValues = new int[] { 2700 };
        }
        ShapeDefinition definition = new ShapeDefinition(Vertices, Segments, Formulas, adjustValues, TextRects, 21600, 21600, int.MinValue, int.MinValue, ConnectionPoints);
        // Writing white into the fill changes the shape itself, so later readers of its fill see
        // white instead of an empty colour.
        if (Shape.Fill().IsColorEmpty())
        {
            Shape.Fill().Color(Color.White);
        }
        ShapeRenderer renderer = new ShapeRenderer(ShapeKind.NoSmoking, left, top, width, height, Shape.Line().Color(), Shape.Line().Width()
            , Shape.Fill().Color(), definition);
        renderer.SetRotation((float)Shape.Rotation());
        // Both flip flags come straight from the shape and must be set before Draw, which is the
        // only call that uses this renderer.
        renderer.SetFlipVertical(Shape.FlipVertical());
        renderer.SetFlipHorizontal(Shape.FlipHorizontal());
        renderer.Draw(Canvas, Shape, bounds);
        // Content rendering runs only after the geometry has been drawn on the canvas.
        base.RenderContent();
    }
}
