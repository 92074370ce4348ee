/*
 * Draws a rectangular line-callout shape. Render reads the element's bounds and any shape
 * parameters, then builds a CustomGeometry from the static vertex, segment, formula, connection
 * and text-rectangle tables plus the current adjust values. It hands that geometry to a
 * ShapeRenderer2 along with the element's line and fill settings. Adjust values persist in an
 * instance field, so a render without parameters reuses the last set.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class LineCalloutShape : ShapeBase2
{
    internal const int UnsetValue = -2147483648;
    /// <summary>
    /// Six adjust values in parameter order 327 to 332; they match the defaults Render starts from,
    /// so an instance that never receives parameters draws with these.
    /// </summary>
    private int[] adjustValues = new int[]{-10080, 24300, -3600, 4050, -1800, 4050};
    /// <summary>
    /// Coordinates lie in the 21600 by 21600 space passed to CustomGeometry, and the first five
    /// points trace the closed rectangle.
    /// </summary>
    private static readonly Point[] vertices = new Point[]
        {
            new Point(0, 0),
            new Point(21600, 0),
            new Point(21600, 21600),
            new Point(0, 21600),
            new Point(0, 0),
            new Point(-2147483648, -2147483647),
            new Point(-2147483646, -2147483645),
            new Point(-2147483644, -2147483643)
        };
    private static readonly ushort[] segmentInfo = new ushort[]
    {
            4,
            24576,
            32768,
            2,
            43520,
            32768
        };
    /// <summary>
    /// The first four points are the midpoints of the top, left, bottom and right edges of that
    /// space.
    /// </summary>
    private static readonly Point[] connectionPoints = new Point[]
    {
            new Point(10800, 0),
            new Point(0, 10800),
            new Point(10800, 21600),
            new Point(21600, 10800),
            new Point(-2147483648, -2147483647)
    };
    private static readonly PathCommand2[] formulas = new PathCommand2[]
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
    private static readonly PathGuide[] textRectangles = new PathGuide[]
    {
            new PathGuide(0, 0, 21600, 21600)
    };

    internal LineCalloutShape(IGraphicsCanvas canvas, float width, float height, DiagramElement element)
        : base(canvas, width, height, element)
    {
    }

    internal override void Render()
    {
        // Bounds are truncated to whole units for both the rectangle and the renderer.
        int x = (int)element.X();
        int y = (int)element.Y();
        int width = (int)element.Width();
        int height = (int)element.Height();
        RectangleF rectangle = new RectangleF((float)x, (float)y, (float)width, (float)height);
        canvas.GetSmoothingMode();
        canvas.SetSmoothingMode(SmoothingMode.HighQuality);

        ArrayList arrayList = element.Controller.Parameters;
        // Defaults are reset on every call, so when parameters exist, any id from 327 to 332 that
        // they lack falls back to its default rather than to the previously stored value.
        int num = -10080;
        int num2 = 24300;
        int num3 = -3600;
        int num4 = 4050;
        int num5 = -1800;
        int num6 = 4050;
        var customData = (ShapeParameter parameter) =>
        {
            switch (parameter.Id())
            {
                case 327:
                    // Convert.ToInt32 throws on a value it can't convert, which aborts the render
                    // before any drawing.
                    num = Convert.ToInt32(parameter.Value());
                    break;
                case 328:
                    num2 = Convert.ToInt32(parameter.Value());
                    break;
                case 329:
                    num3 = Convert.ToInt32(parameter.Value());
                    break;
                case 330:
                    num4 = Convert.ToInt32(parameter.Value());
                    break;
                case 331:
                    num5 = Convert.ToInt32(parameter.Value());
                    break;
                case 332:
                    num6 = Convert.ToInt32(parameter.Value());
                    break;
                // Ids outside 327 to 332 are ignored.
                default:
                    break;
            }
        };
        if (element.Controller.Parameters.Count > 0)
        {
            // Each item is cast to ShapeParameter, so an entry of another type throws.
            foreach (ShapeParameter item in arrayList)
                customData?.Invoke(item);

            // Replaced only when parameters exist; with an empty list the field keeps whatever an
            // earlier render stored.
            adjustValues = new int[]
            {
                    num,
                    num2,
                    num3,
                    num4,
                    num5,
                    num6
            };
        }
        CustomGeometry shapePath = new CustomGeometry(vertices, segmentInfo, formulas, adjustValues, textRectangles,
            21600, 21600, -2147483648, -2147483648, connectionPoints);
        // An empty fill is set to white before its color is read for the renderer.
        if (element.Sizer().IsEmpty())
            element.Sizer().SetColor(Color.White);

        ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value109, x, y, width, height,
            element.Spacer().LineColor(), element.Spacer().LineWidth(),
            element.Sizer().Color(), shapePath);
        renderer.SetRotation(element.Rotation());
        renderer.Draw(canvas, element, rectangle);
        CompleteRender();
    }
}
