/*
 * Draws one fixed custom shape for a diagram element. It hands static vertex, segment, formula,
 * text-box and connection-point tables, plus three adjustment values, to CustomGeometry and
 * renders the result through ShapeRenderer2. DrawShape reads the element's position and size and
 * resolves the three adjustment values from the controller's adjustment list, filling each missing
 * slot with its default. It then builds the geometry, gives the Sizer a color if it has none,
 * renders with the element's rotation and finishes through the base class. The adjustment array is
 * instance state: once DrawShape replaces it, later calls on the same drawer start from it.
 */
using System;

/// <summary>
/// The canvas and element that DrawShape uses are inherited from ShapeBase2 and set through the
/// base constructor.
/// </summary>
internal class AdjustedShapeDrawer : ShapeBase2
{
    // Fields
    internal const int UnsetValue = -2147483648;
    /// <summary>
    /// Default adjustments, 13000, 19400 and 14400 in decimal. DrawShape falls back to these same
    /// three constants slot by slot and replaces this array whenever the adjustment list is
    /// non-empty.
    /// </summary>
    private int[] adjustValues = new int[] { 0x32c8, 0x4bc8, 0x3840 };

    // Methods
    internal AdjustedShapeDrawer(IGraphicsCanvas canvas, float scaleX, float scaleY, DiagramElement element)
        : base(canvas, scaleX, scaleY, element)
        {
        }

    /// <summary>
    /// Static tables shared by every instance and passed unchanged to CustomGeometry; their
    /// entries, including those close to int.MinValue, are read there rather than in this class.
    /// </summary>
    private static readonly System.Drawing.Point[] vertices = new System.Drawing.Point[]
    {
        new System.Drawing.Point(0, 0),
        new System.Drawing.Point(0xa8c0, -2147483643),
        new System.Drawing.Point(0x5400, 0),
        new System.Drawing.Point(-2147483635, -2147483633),
        new System.Drawing.Point(0, -2147483642),
        new System.Drawing.Point(0xa8c0, -2147483634),
        new System.Drawing.Point(-2147483635, -2147483633),
        new System.Drawing.Point(0x5400, -2147483642),
        new System.Drawing.Point(0x5400, 0),
        new System.Drawing.Point(0, 0),
        new System.Drawing.Point(0xa8c0, -2147483643),
        new System.Drawing.Point(0, -2147483639),
        new System.Drawing.Point(-2147483646, -2147483637),
        new System.Drawing.Point(-2147483646, -2147483631),
        new System.Drawing.Point(0x5400, -2147483629),
        new System.Drawing.Point(-2147483646, -2147483630),
        new System.Drawing.Point(-2147483646, -2147483632),
        new System.Drawing.Point(0, -2147483642),
        new System.Drawing.Point(0xa8c0, -2147483634),
        new System.Drawing.Point(-2147483646, -2147483632),
        new System.Drawing.Point(0, -2147483640),
        new System.Drawing.Point(0, -2147483639)
    };

    private static readonly ushort[] segments = new ushort[]
    {
        0xa304,
        0xa504,
        1,
        0x6000,
        0x8002,
        0xa304,
        4,
        0xa504,
        1,
        0x6000,
        0x8000
    };

    
    /// <summary>
    /// Each entry carries four values. The numbers 0x147, 0x148 and 0x149 here are the same ones
    /// DrawShape compares against adjustment property ids.
    /// </summary>
    private static readonly PathCommand2[] formulas = new PathCommand2[]
    {
        new PathCommand2(0x2000, 0x147, 0, 0),
        new PathCommand2(0x2000, 0x148, 0, 0),
        new PathCommand2(0x2000, 0x149, 0, 0),
        new PathCommand2(0x8000, 0x5400, 0, 0x148),
        new PathCommand2(0x8000, 0x5400, 0, 0x149),
        new PathCommand2(0x6000, 0x147, 0x403, 0),
        new PathCommand2(0xe000, 0x148, 0x148, 0x407),
        new PathCommand2(0x2000, 0x147, 0x5400, 0),
        new PathCommand2(0x6000, 0x409, 0x406, 0),
        new PathCommand2(0x2001, 0x405, 1, 2),
        new PathCommand2(0xa00f, 0x404, 0x5400, 0x409),
        new PathCommand2(0x6000, 0x40a, 0x409, 0),
        new PathCommand2(0x600f, 0x406, 0x405, 0x5400),
        new PathCommand2(0x8000, 0x5400, 0, 0x40c),
        new PathCommand2(0x6000, 0x405, 0x406, 0),
        new PathCommand2(0x2001, 0x40e, 1, 2),
        new PathCommand2(0x6000, 0x40b, 0x406, 0),
        new PathCommand2(0xa000, 0x40b, 0, 0x403),
        new PathCommand2(0x6000, 0x410, 0x403, 0),
        new PathCommand2(0x6000, 0x40f, 0x409, 0),
        new PathCommand2(0x2001, 0x147, 2, 7),
        new PathCommand2(0xa000, 0x148, 0, 0x414),
        new PathCommand2(0x2001, 0x406, 1, 2)
    };

    private static readonly PathGuide[] textBoxes = new PathGuide[]
    {
        new PathGuide(0xb54, -2147483628, 0x490c, -2147483627)
    };

    private static readonly System.Drawing.Point[] connectionPoints = new System.Drawing.Point[]
    {
        new System.Drawing.Point(0, -2147483633),
        new System.Drawing.Point(-2147483646, -2147483630),
        new System.Drawing.Point(0x5400, -2147483629),
        new System.Drawing.Point(-2147483646, -2147483631),
        new System.Drawing.Point(0x5400, -2147483626)
    };
    
    /// <summary>
    /// Resolves the adjustments, builds a CustomGeometry from them and the static tables, renders
    /// it, then calls the base completion step; the order of these steps matters because each feeds
    /// the next.
    /// </summary>
    internal override void DrawShape()
    {
        // Each value is truncated to int, and the bounds rectangle is built from those truncated
        // values, so any fractional position or size is dropped in both.
        int left = (int) this.element.X();
        int top = (int) this.element.Y();
        int width = (int) this.element.Width();
        int height = (int) this.element.Height();
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF((float) left, (float) top, (float) width, (float) height);
        this.canvas.GetSmoothingMode();
        // Anti-aliasing is switched on for the canvas before anything is rendered.
        this.canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        int adjust1 = 0;
        int adjust2 = 0;
        int adjust3 = 0;
        // With an empty adjustment list this block is skipped, so adjustValues keeps the defaults
        // or whatever an earlier call stored.
        if (this.element.Controller.adjustments.Count > 0)
        {
            switch (this.element.Controller.adjustments.Count)
            {
                case 1:
                    // A single adjustment fills one slot chosen by its property id: 0x147 the
                    // first slot, 0x148 the second, any other id the third. The other slots take
                    // their defaults, so id 0x148 with value 20000 gives {13000, 20000, 14400}.
                    if (((ShapeParameter) this.element.Controller.adjustments[0]).GetPropertyId() == 0x147)
                    {
                        adjust1 = System.Convert.ToInt32(((ShapeParameter) this.element.Controller.adjustments[0]).GetValue());
                        adjust2 = 0x4bc8;
                        adjust3 = 0x3840;
                    }
                    else if (((ShapeParameter) this.element.Controller.adjustments[0]).GetPropertyId() == 0x148)
                    {
                        adjust1 = 0x32c8;
                        adjust2 = System.Convert.ToInt32(((ShapeParameter) this.element.Controller.adjustments[0]).GetValue());
                        adjust3 = 0x3840;
                    }
                    else
                    {
                        adjust1 = 0x32c8;
                        adjust2 = 0x4bc8;
                        adjust3 = System.Convert.ToInt32(((ShapeParameter) this.element.Controller.adjustments[0]).GetValue());
                    }
                    break;

                // Two adjustments are matched only as the ordered pairs (0x147, 0x148), (0x147,
                // 0x149) and (0x148, 0x149); the slot not named takes its default.
                case 2:
                    if ((((ShapeParameter) this.element.Controller.adjustments[0]).GetPropertyId() == 0x147) && (((ShapeParameter) this.element.Controller.adjustments[1]).GetPropertyId() == 0x148))
                    {
                        adjust1 = System.Convert.ToInt32(((ShapeParameter) this.element.Controller.adjustments[0]).GetValue());
                        adjust2 = System.Convert.ToInt32(((ShapeParameter) this.element.Controller.adjustments[1]).GetValue());
                        adjust3 = 0x3840;
                    }
                    else if ((((ShapeParameter) this.element.Controller.adjustments[0]).GetPropertyId() == 0x147) && (((ShapeParameter) this.element.Controller.adjustments[1]).GetPropertyId() == 0x149))
                    {
                        adjust1 = System.Convert.ToInt32(((ShapeParameter) this.element.Controller.adjustments[0]).GetValue());
                        adjust2 = 0x4bc8;
                        adjust3 = System.Convert.ToInt32(((ShapeParameter) this.element.Controller.adjustments[1]).GetValue());
                    }
                    else if ((((ShapeParameter) this.element.Controller.adjustments[0]).GetPropertyId() == 0x148) && (((ShapeParameter) this.element.Controller.adjustments[1]).GetPropertyId() == 0x149))
                    {
                        adjust1 = 0x32c8;
                        adjust2 = System.Convert.ToInt32(((ShapeParameter) this.element.Controller.adjustments[0]).GetValue());
                        adjust3 = System.Convert.ToInt32(((ShapeParameter) this.element.Controller.adjustments[1]).GetValue());
                    }
                    break;

                // Three adjustments are taken by position, without checking their property ids.
                case 3:
                    adjust1 = System.Convert.ToInt32(((ShapeParameter) this.element.Controller.adjustments[0]).GetValue());
                    adjust2 = System.Convert.ToInt32(((ShapeParameter) this.element.Controller.adjustments[1]).GetValue());
                    adjust3 = System.Convert.ToInt32(((ShapeParameter) this.element.Controller.adjustments[2]).GetValue());
                    break;

                // Four or more adjustments are not read; all three defaults are used.
                default:
                    adjust1 = 0x32c8;
                    adjust2 = 0x4bc8;
                    adjust3 = 0x3840;
                    break;
            }
            this.adjustValues = new int[] { adjust1, adjust2, adjust3 };
        }
        // Both 0x5400 and UnsetValue are passed twice. Among these arguments, adjustValues is the
        // only one that can differ between calls.
        CustomGeometry geometry = new CustomGeometry(vertices, segments, formulas, this.adjustValues, textBoxes, 0x5400, 0x5400, UnsetValue, UnsetValue, connectionPoints);
        // An empty Sizer is set to White, so the renderer below always receives a Sizer color.
        if (this.element.Sizer().IsEmpty())
        {
            this.element.Sizer().SetColor(System.Drawing.Color.White);
        }
        // Spacer supplies the first color and the width, Sizer the second color. The position and
        // size are the truncated integers read at the start.
        ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value43, left, top, width, height, this.element.Spacer().GetColor(), this.element.Spacer().GetWidth(), this.element.Sizer().GetColor(), geometry);
        // Rotation is set before Render so that the render call draws with it.
        renderer.SetRotation(this.element.Rotation());
        renderer.Render(this.canvas, this.element, bounds);
        // Called last, after the shape has been rendered onto the canvas.
        base.CompleteDrawing();
    }

}
