/*
 * Renders a preset shape from fixed geometry tables in a 21600 by 21600 coordinate space, with two
 * adjustment values taken from the element. Render truncates the element's position and size to
 * whole numbers, turns on anti-aliasing and resolves the adjustments into adjustValues. It then
 * builds a CustomGeometry from the static tables and passes it to ShapeRenderer2 with the
 * element's rotation before calling the base DrawShape.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PresetShape : ShapeBase2
{
    /// <summary>
    /// Equal to int.MinValue; passed twice to CustomGeometry.
    /// </summary>
    internal const int UnsetValue = -2147483648;

    /// <summary>
    /// Defaults for the two adjustments. The field keeps whatever Render last stored, so a later
    /// call with an empty list reuses those values rather than these.
    /// </summary>
    private int[] adjustValues = new int[] { 15100, 2900 };

    internal PresetShape(IGraphicsCanvas canvas, float originX, float originY, DiagramElement element)
        : base(canvas, originX, originY, element)
    {
    }

    internal override void Render()
    {
        // The casts truncate toward zero, so a width of 10.9 becomes 10 and the drawn bounds can
        // be up to a unit narrower or shorter than the element.
        int left = (int)Element.X();
        int top = (int)Element.Y();
        int width = (int)Element.Width();
        int height = (int)Element.Height();
        RectangleF bounds = new RectangleF(left, top, width, height);
        Canvas.GetSmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

        int firstAdjust = 0;
        int secondAdjust = 0;
        ArrayList adjustments = Element.Controller.Adjustments;
        if (adjustments.Count > 0)
        {
            int count = adjustments.Count;
            // A single parameter fills its own slot and the other keeps its default: id 327 with
            // value 5000 gives {5000, 2900}.
            if (count == 1)
            {
                ShapeParameter only = (ShapeParameter)adjustments[0];
                if (only.GetId() == 327)
                {
                    firstAdjust = Convert.ToInt32(only.GetValue());
                    secondAdjust = 2900;
                }
                else if (only.GetId() == 328)
                {
                    firstAdjust = 15100;
                    secondAdjust = Convert.ToInt32(only.GetValue());
                }
            }
            else if (count == 2)
            {
                ShapeParameter first = (ShapeParameter)adjustments[0];
                ShapeParameter second = (ShapeParameter)adjustments[1];
                if (first.GetId() == 327 && second.GetId() == 328)
                {
                    firstAdjust = Convert.ToInt32(first.GetValue());
                    secondAdjust = Convert.ToInt32(second.GetValue());
                }
                else if (first.GetId() == 327 && second.GetId() == 329)
                {
                    // The 329 entry's value is not read; the second slot keeps its default.
                    firstAdjust = Convert.ToInt32(first.GetValue());
                    secondAdjust = 2900;
                }
                else if (first.GetId() == 328 && second.GetId() == 329)
                {
                    firstAdjust = 15100;
                    // The 328 value is first in the list here, so it is read from first but goes
                    // into the second slot.
                    secondAdjust = Convert.ToInt32(first.GetValue());
                }
            }
            else
            {
                // Three or more entries fall back to both defaults.
                firstAdjust = 15100;
                secondAdjust = 2900;
            }
            adjustValues = new int[] { firstAdjust, secondAdjust };
        }

        CustomGeometry geometry = new CustomGeometry(Vertices, Segments, Formulas, adjustValues, TextRectangles, 21600, 21600, UnsetValue, UnsetValue, ConnectionSites, ConnectionDirections);
        // An automatic sizer has its colour set to white before that colour is passed to the
        // renderer.
        if (Element.Sizer().IsAutomatic())
        {
            Element.Sizer().SetColor(Color.White);
        }

        ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value39, left, top, width, height, Element.Spacer().GetColor(), Element.Spacer().GetWeight(), Element.Sizer().GetColor(), geometry);
        renderer.SetRotation(Element.Rotation());
        renderer.Draw(Canvas, Element, bounds);
        base.DrawShape();
    }

    /// <summary>
    /// Static tables shared by every instance and used only when Render builds the CustomGeometry.
    /// </summary>
    private static readonly Point[] Vertices = new Point[]
    {
        new Point(0, 21600),
        new Point(0, 12160),
        new Point(12427, -2147483647),
        new Point(-2147483648, -2147483647),
        new Point(-2147483648, 0),
        new Point(21600, 6079),
        new Point(-2147483648, 12158),
        new Point(-2147483648, -2147483646),
        new Point(12427, -2147483646),
        new Point(-2147483644, 12160),
        new Point(-2147483644, 21600)
    };

    private static readonly ushort[] Segments = new ushort[] { 1, 43009, 6, 42753, 1, 24576, 32768 };

    private static readonly Point[] ConnectionSites = new Point[]
    {
        new Point(-2147483648, 0),
        new Point(-2147483648, 12158),
        new Point(-2147483645, 21600),
        new Point(21600, 6079)
    };

    private static readonly PathCommand2[] Formulas = new PathCommand2[]
    {
        new PathCommand2(8192, 327, 0, 0),
        new PathCommand2(8192, 328, 0, 0),
        new PathCommand2(32768, 12158, 0, 328),
        new PathCommand2(32768, 6079, 0, 328),
        new PathCommand2(8193, 1027, 2, 1),
        new PathCommand2(32768, 21600, 0, 1030),
        new PathCommand2(24576, 1032, 1031, 6079),
        new PathCommand2(32768, 6079, 0, 328),
        new PathCommand2(32768, 21600, 0, 327)
    };

    private static readonly PathGuide[] TextRectangles = new PathGuide[]
    {
        new PathGuide(12427, -2147483647, -2147483643, -2147483646)
    };

    private static readonly JobStatus[] ConnectionDirections = new JobStatus[]
    {
        JobStatus.Value2,
        JobStatus.Value4,
        JobStatus.Value4,
        JobStatus.Value1
    };
}
