/// <summary>
/// Draws a preset geometry shape by combining fixed, shared path tables with eight per-instance
/// adjustment values, then passing the result to a ShapeRenderer. The static constructor builds the
/// vertex, segment, connection-site, formula and text-box tables once, and every instance reads the
/// same arrays. Render reads the shape's rectangle and any stored adjustments keyed 327 to 334,
/// rebuilds adjustValues, builds the geometry in a 21600 by 21600 coordinate space and draws it.
/// Base RenderContent runs last, so it paints over the drawn geometry.
/// </summary>
internal class LineCalloutShape : ShapeRenderer6
{
    internal const int Unset = -2147483648;

    private static readonly System.Drawing.Point[] vertices;
    private static readonly ushort[] segmentInfo;
    private static readonly System.Drawing.Point[] connectionSites;
    private static readonly ShapeGuide2[] formulas;
    private static readonly ShapeGuide[] textBoxes;
    /// <summary>
    /// Per-instance adjustment values, in the same order as the formulas table that refers to keys
    /// 327 to 334. They hold the same defaults as the locals in Render and are replaced as a whole
    /// array, never changed one slot at a time.
    /// </summary>
    private int[] adjustValues = new int[]
    {
        23400,
        24400,
        25200,
        21600,
        25200,
        4050,
        23400,
        4050
    };

    internal LineCalloutShape(RenderContext2 context, float left, float top, ShapeStyle style) : base(context, left, top, style)
    {
    }

    internal override void Render()
    {
        // Each cast truncates, so a shape at 10.7 with width 50.9 is drawn from 10 with width 50,
        // and bounds is built from those whole numbers.
        int left = (int)this.Shape.ᜆ();
        int top = (int)this.Shape.ᜦ();
        int width = (int)this.Shape.ᜏ();
        int height = (int)this.Shape.uwo();
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF((float)left, (float)top, (float)width, (float)height);
        this.Canvas.__n01485efd6a05ab365aec7ee8();
        this.Canvas.ᜀ(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

        // The locals below start at the field defaults, so when the list is not empty, any key it
        // lacks falls back to its default and not to an earlier value.
        System.Collections.ArrayList adjustments = this.Shape.ᜮ.ᜀ;
        int adjust1 = 23400;
        int adjust2 = 24400;
        int adjust3 = 25200;
        int adjust4 = 21600;
        int adjust5 = 25200;
        int adjust6 = 4050;
        int adjust7 = 23400;
        int adjust8 = 4050;
        // An empty list leaves adjustValues as it is, so the defaults or the values set by an
        // earlier Render stay in use.
        if (this.Shape.ᜮ.ᜀ.Count > 0)
        {
            foreach (PathCommand2 command in adjustments)
            {
                // Keys outside 327 to 334 are ignored. If a key appears twice, the later entry
                // wins. Convert.ToInt32 throws if the value cannot be converted.
                switch (command.ᜀ())
                {
                    case 327:
                        adjust1 = System.Convert.ToInt32(command.ᜁ());
                        break;
                    case 328:
                        adjust2 = System.Convert.ToInt32(command.ᜁ());
                        break;
                    case 329:
                        adjust3 = System.Convert.ToInt32(command.ᜁ());
                        break;
                    case 330:
                        adjust4 = System.Convert.ToInt32(command.ᜁ());
                        break;
                    case 331:
                        adjust5 = System.Convert.ToInt32(command.ᜁ());
                        break;
                    case 332:
                        adjust6 = System.Convert.ToInt32(command.ᜁ());
                        break;
                    case 333:
                        adjust7 = System.Convert.ToInt32(command.ᜁ());
                        break;
                    case 334:
                        adjust8 = System.Convert.ToInt32(command.ᜁ());
                        break;
                }
            }
            this.adjustValues = new int[]
            {
                adjust1,
                adjust2,
                adjust3,
                adjust4,
                adjust5,
                adjust6,
                adjust7,
                adjust8
            };
        }

        // The two 21600 arguments match the span of the first vertices, which form a closed square
        // from (0,0) back to (0,0).
        sprᰤ geometry = new sprᰤ(vertices, segmentInfo, formulas, this.adjustValues, textBoxes, 21600, 21600, int.MinValue, int.MinValue, connectionSites);
        // When this check on the ᜧ() object is true, its color is forced to White. This must
        // happen before the renderer below reads ᜧ().ᜀ(), or the renderer would take the old
        // color.
        if (this.Shape.ᜧ().ᜂ())
        {
            this.Shape.ᜧ().ᜀ(System.Drawing.Color.White);
        }

        ShapeRenderer renderer = new ShapeRenderer(ShapeKind.ᝮ, left, top, width, height, this.Shape.ᜇ().ᜅ(), this.Shape.ᜇ().ᜃ(), this.Shape.ᜧ().ᜀ(), geometry);
        renderer.ᜀ((float)this.Shape.ᜠ());
        // Draws the geometry onto the canvas inside the truncated bounds. Base RenderContent
        // follows so its output ends up on top.
        renderer.ᜀ(this.Canvas, this.Shape, bounds);
        base.RenderContent();
    }

    /// <summary>
    /// Runs once per type. The tables are read-only references shared by every instance, so writing
    /// into their elements would change every shape of this kind.
    /// </summary>
    static LineCalloutShape()
    {
        vertices = new[]
        {
            new System.Drawing.Point(0, 0),
            new System.Drawing.Point(21600, 0),
            new System.Drawing.Point(21600, 21600),
            new System.Drawing.Point(0, 21600),
            new System.Drawing.Point(0, 0),
            new System.Drawing.Point(int.MinValue, -2147483647),
            new System.Drawing.Point(-2147483646, -2147483645),
            new System.Drawing.Point(-2147483644, -2147483643),
            new System.Drawing.Point(-2147483642, -2147483641)
        };
        segmentInfo = new ushort[]
        {
            4,
            24576,
            32768,
            3,
            43520,
            32768
        };
        // The first four sites sit at the midpoints of the square's top, left, bottom and right
        // edges (10800 is half of 21600).
        connectionSites = new[]
        {
            new System.Drawing.Point(10800, 0),
            new System.Drawing.Point(0, 10800),
            new System.Drawing.Point(10800, 21600),
            new System.Drawing.Point(21600, 10800),
            new System.Drawing.Point(int.MinValue, -2147483647)
        };
        // Each entry references one adjustment key from 327 to 334 in order, matching the eight
        // slots of adjustValues.
        formulas = new[]
        {
            new ShapeGuide2(8192, 327, 0, 0),
            new ShapeGuide2(8192, 328, 0, 0),
            new ShapeGuide2(8192, 329, 0, 0),
            new ShapeGuide2(8192, 330, 0, 0),
            new ShapeGuide2(8192, 331, 0, 0),
            new ShapeGuide2(8192, 332, 0, 0),
            new ShapeGuide2(8192, 333, 0, 0),
            new ShapeGuide2(8192, 334, 0, 0)
        };
        textBoxes = new[]
        {
            new ShapeGuide(0, 0, 21600, 21600)
        };
    }
}
