/*
 * Draws a callout shape by turning the shape's stored adjustments into an eight-value array and
 * passing it, with fixed static geometry tables, to a generic ShapeRenderer. Render reads the
 * bounds and up to eight adjustments keyed by id, builds a ShapeDefinition from the static tables
 * and the current adjustValues, and sets an empty fill colour to white. It then draws with
 * rotation and finally calls the base content rendering. The adjustValues field is the only
 * per-instance state, and it carries over between Render calls.
 */
using System;
using System.Drawing.Imaging;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class AccentCalloutShape : ShapeRenderer6
{
    internal const int MinIntValue = int.MinValue;
    private static readonly Point[] Vertices = new Point[] { new Point(0, 0), new Point(21600, 0), new Point(
        21600, 21600), new Point(0, 21600), new Point(0, 0), new Point(int.MinValue,
        -2147483647), new Point(-2147483646, -2147483645), new Point(-2147483644, -2147483643), new Point
        (-2147483642, -2147483641), new Point(-2147483642, 0), new Point(-2147483642,
        21600)};
    private static readonly ushort[] Segments = new ushort[] { 4, 24576, 32768, 3, 43520, 32768, 1, 43520,
        32803};
    private static readonly Point[] ConnectionPoints = new Point[] { new Point(10800, 0), new Point(0, 10800), new Point(
        10800, 21600), new Point(21600, 10800), new Point(int.MinValue, -2147483647)};
    /// <summary>
    /// The eight formula entries share the same first and trailing arguments and carry 327 to 334,
    /// the same numbers the Render switch accepts as adjustment ids.
    /// </summary>
    private static readonly ShapeGuide2[] Formulas = new ShapeGuide2[] { new ShapeGuide2(8192, 327, 0, 0), new ShapeGuide2(8192, 328, 0, 0), new
        ShapeGuide2(8192, 329, 0, 0), new ShapeGuide2(8192, 330, 0, 0), new ShapeGuide2(8192, 331, 0, 0), new ShapeGuide2(8192,
        332, 0, 0), new ShapeGuide2(8192, 333, 0, 0), new ShapeGuide2(8192, 334, 0, 0)};
    private static readonly ShapeGuide[] TextRects = new ShapeGuide[] { new ShapeGuide(0, 0, 21600, 21600)};
    /// <summary>
    /// These match the adjust1 to adjust8 defaults in Render, and the field is replaced only when
    /// the shape has at least one adjustment, so with none it keeps whatever a previous call
    /// stored.
    /// </summary>
    private int[] adjustValues = new int[] { 23400, 24400, 25200, 21600, 25200, 4050, 23400, 4050 };
    internal AccentCalloutShape(RenderContext2 context, float offsetX, float offsetY, ShapeStyle style)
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
        ArrayList adjustments = null;
        int adjust1 = 23400;
        int adjust2 = 24400;
        int adjust3 = 25200;
        int adjust4 = 21600;
        int adjust5 = 25200;
        int adjust6 = 4050;
        int adjust7 = 23400;
        int adjust8 = 4050;
        // Ids outside 327 to 334 are skipped, and a repeated id lets the last one win; any of the
        // eight not present keeps its default, so a shape carrying only id 330 = 20000 yields
        // {23400, 24400, 25200, 20000, 25200, 4050, 23400, 4050}.
        if (Shape.Adjustments.Items.Count > 0)
        {
            adjustments = Shape.Adjustments.Items;
            foreach (PathCommand2 adjustment in adjustments)
            {
                switch (adjustment.Id())
                {
                case 327:
                    adjust1 = Convert.ToInt32(adjustment.Value());
                    break;
                case 328:
                    adjust2 = Convert.ToInt32(adjustment.Value());
                    break;
                case 329:
                    adjust3 = Convert.ToInt32(adjustment.Value());
                    break;
                case 330:
                    adjust4 = Convert.ToInt32(adjustment.Value());
                    break;
                case 331:
                    adjust5 = Convert.ToInt32(adjustment.Value());
                    break;
                case 332:
                    adjust6 = Convert.ToInt32(adjustment.Value());
                    break;
                case 333:
                    adjust7 = Convert.ToInt32(adjustment.Value());
                    break;
                case 334:
                    adjust8 = Convert.ToInt32(adjustment.Value());
                    break;
                default:
                    continue;
                }
            }
            adjustValues = new int[] { adjust1, adjust2, adjust3, adjust4, adjust5, adjust6, adjust7, adjust8 };
        }
        ShapeDefinition definition = new ShapeDefinition(Vertices, Segments, Formulas, adjustValues, TextRects, 21600, 21600, int.MinValue, int.MinValue, ConnectionPoints);
        // This writes white back into the shape's own fill, so later readers of Shape.Fill() see
        // white instead of an empty colour.
        if (Shape.Fill().IsColorEmpty())
        {
            Shape.Fill().Color(Color.White);
        }
        ShapeRenderer renderer = new ShapeRenderer(ShapeKind.AccentBorderCallout3, left, top, width, height, Shape.Line().Color(), Shape.Line().Width(), Shape.Fill().Color()
            , definition);
        // Only rotation is passed to the renderer; no flip settings are applied for this shape.
        renderer.SetRotation((float)Shape.Rotation());
        renderer.Draw(Canvas, Shape, bounds);
        base.RenderContent();
    }
}
