/// <summary>
/// Draws a diagram element as a custom-geometry shape on a 21600 by 21600 grid. Draw reads the
/// element's bounds and takes four adjust values from the controller's parameters with ids 327 to
/// 330, falling back to built-in defaults. It builds a CustomGeometry from these values and the
/// static vertex, segment, formula, text-rectangle and connection-site tables. A ShapeRenderer2
/// then draws that geometry with the element's colours, width and rotation. The adjustValues field
/// is the only per-instance state.
/// </summary>
internal class AdjustedShapeRenderer : ShapeBase2
{
    internal const int UnsetValue = -2147483648;

    private int[] adjustValues = new int[4]
    {
        -1800,
        24300,
        -1800,
        4050
    };

    private static readonly System.Drawing.Point[] vertices = new System.Drawing.Point[7]
    {
        new System.Drawing.Point(0, 0),
        new System.Drawing.Point(21600, 0),
        new System.Drawing.Point(21600, 21600),
        new System.Drawing.Point(0, 21600),
        new System.Drawing.Point(0, 0),
        new System.Drawing.Point(-2147483648, -2147483647),
        new System.Drawing.Point(-2147483646, -2147483645)
    };

    private static readonly ushort[] segments = new ushort[6] { 4, 24576, 32768, 1, 43520, 32768 };

    private static readonly System.Drawing.Point[] connectionSites = new System.Drawing.Point[5]
    {
        new System.Drawing.Point(10800, 0),
        new System.Drawing.Point(0, 10800),
        new System.Drawing.Point(10800, 21600),
        new System.Drawing.Point(21600, 10800),
        new System.Drawing.Point(-2147483648, -2147483647)
    };

    private static readonly PathCommand2[] formulas = new PathCommand2[8]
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

    private static readonly PathGuide[] textRectangles = new PathGuide[1]
    {
        new PathGuide(0, 0, 21600, 21600)
    };

    internal AdjustedShapeRenderer(IGraphicsCanvas canvas, float x, float y, DiagramElement element)
        : base(canvas, x, y, element)
    {
    }

    internal override void Draw()
    {
        // The int casts truncate the bounds, so an X of 12.7 becomes 12. Both rectangleF and the
        // renderer use the same truncated values.
        int val = (int)Element.X();
        int val2 = (int)Element.Y();
        int val3 = (int)Element.Width();
        int val4 = (int)Element.Height();
        System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(val, val2, val3, val4);
        Canvas.GetSmoothingMode();
        Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        System.Collections.ArrayList parameters = Element.Controller.Parameters;
        // These defaults match adjustValues' initial contents. If the list has entries but none
        // with ids 327 to 330, these defaults are used. If only id 328 is present, with a value of
        // 20000, the result is {-1800, 20000, -1800, 4050}.
        int num = -1800;
        int num2 = 24300;
        int num3 = -1800;
        int num4 = 4050;
        if (Element.Controller.Parameters.Count > 0)
        {
            // Each id is checked on its own, so if an id repeats, its last occurrence wins.
            foreach (ShapeParameter item in parameters)
            {
                if (item.Id() == 327)
                {
                    num = System.Convert.ToInt32(item.Value());
                }

                if (item.Id() == 328)
                {
                    num2 = System.Convert.ToInt32(item.Value());
                }

                if (item.Id() == 329)
                {
                    num3 = System.Convert.ToInt32(item.Value());
                }

                if (item.Id() == 330)
                {
                    num4 = System.Convert.ToInt32(item.Value());
                }
            }

            // The field is replaced only when parameters exist. A later draw with an empty list
            // reuses the last values stored here.
            adjustValues = new int[4] { num, num2, num3, num4 };
        }

        CustomGeometry geometry = new CustomGeometry(vertices, segments, formulas, adjustValues, textRectangles, 21600, 21600, UnsetValue, UnsetValue, connectionSites);
        // This runs before the renderer is built, so the renderer receives white instead of an
        // empty colour.
        if (Element.Sizer().IsEmpty())
        {
            Element.Sizer().SetColor(System.Drawing.Color.White);
        }

        ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value107, val, val2, val3, val4, Element.Spacer().GetColor(), Element.Spacer().GetWidth(), Element.Sizer().GetColor(), geometry);
        renderer.SetRotation(Element.Rotation());
        renderer.Render(Canvas, Element, rectangleF);
        FinishDraw();
    }
}
