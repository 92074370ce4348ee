/*
 * Builds a path geometry with one adjustment from static vertex, segment and formula tables. It
 * passes that geometry, together with the shape's box, line, fill, rotation and flips, to
 * ShapeRenderer2. The static constructor fills the tables once, and Draw rebuilds the instance
 * adjustment array on every call.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class ArcSpanShape : ShapeBase2
{
    /// <summary>
    /// Equals int.MinValue, which is the value passed twice to PathGeometry below and the first
    /// large negative vertex coordinate.
    /// </summary>
    internal const int UnsetValue = -2147483648;
    private static readonly Point[] Vertices;
    private static readonly ushort[] Segments;
    private static readonly FormulaEntry[] Formulas;
    private static readonly Point[] ConnectionSites;
    private int[] adjustValues = new int[1];

    internal ArcSpanShape(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override void Draw()
    {
        // Casting truncates toward zero, so a box at X 10.7 with width 99.9 is drawn at 10 with
        // width 99.
        int x = (int)ShapeContext.GetX();
        int y = (int)ShapeContext.GetY();
        int width = (int)ShapeContext.GetWidth();
        int height = (int)ShapeContext.GetHeight();
        RectangleF bounds = new RectangleF(x, y, width, height);
        ArrayList adjustments = this.ShapeContext.Shape.AdjustValues;
        int adjustValue = 0;
        // Only the first adjustment is checked. If its id is not 327, or the id 327 entry comes
        // later in the list, adjustValue stays 0.
        if (adjustments.Count > 0 && ((AdjustValue)adjustments[0]).GetId() == 327)
        {
            adjustValue = Convert.ToInt32(((AdjustValue)adjustments[0]).GetValue());
        }
        checked
        {
            this.adjustValues = new int[]
            {
                adjustValue
            };
            // The null takes the text-rectangle slot that GroupedShape fills. The two 21600
            // arguments match the 0..21600 range of the vertices.
            PathGeometry geometry = new PathGeometry(ArcSpanShape.Vertices, ArcSpanShape.Segments, ArcSpanShape.Formulas, this.adjustValues, null, 21600, 21600, -2147483648, -2147483648, ArcSpanShape.ConnectionSites);
            ShapeRenderer2 renderer = new ShapeRenderer2(ShapeType3.CurvedConnector3, x, y, width, height, this.ShapeContext.GetLine().GetColor(), this.ShapeContext.GetLine().GetWeight(), this.ShapeContext.GetFill().GetColor(), geometry);
            renderer.Rotation = (float)this.ShapeContext.GetRotation();
            renderer.FlipHorizontal = this.ShapeContext.GetFlipHorizontal();
            renderer.FlipVertical = this.ShapeContext.GetFlipVertical();
            renderer.Draw(this.Canvas2, this.ShapeContext, bounds);
        }
    }

    static ArcSpanShape()
    {
        // The first and last points are opposite corners of the square, and the middle y values
        // step by quarters of 21600.
        ArcSpanShape.Vertices = new Point[]
        {
            new Point(0, 0),
            new Point(-2147483648, 0),
            new Point(-2147483647, 5400),
            new Point(-2147483647, 10800),
            new Point(-2147483647, 16200),
            new Point(-2147483646, 21600),
            new Point(21600, 21600)
        };
        ArcSpanShape.Segments = new ushort[]
        {
            8194,
            32768
        };
        ArcSpanShape.Formulas = new FormulaEntry[]
        {
            new FormulaEntry(8193, 327, 1, 2),
            new FormulaEntry(8192, 327, 0, 0),
            new FormulaEntry(8193, 1027, 1, 2),
            new FormulaEntry(8192, 327, 21600, 0)
        };
        ArcSpanShape.ConnectionSites = new Point[0];
    }
}
