/*
 * Reads up to eight adjustment values by id and keeps them in a per-instance array. It combines
 * them with static vertex, segment, formula, text-rectangle and connection-site tables into a
 * PathGeometry, which ShapeRenderer2 draws inside the shape's box. Antialiasing is switched on
 * first, an automatic fill becomes white, and the text is drawn after the shape. Rotation is
 * passed to the renderer but flips are not.
 */
using System.Collections;
using System.Drawing.Drawing2D;
using System;
using System.Drawing;

internal class GroupedShape : ShapeBase2
{
    internal const int UnsetValue = -2147483648;
    private static readonly Point[] Vertices;
    private static readonly ushort[] Segments;
    private static readonly Point[] ConnectionSites;
    private static readonly FormulaEntry[] Formulas;
    /// <summary>
    /// These defaults are in id order, 327 through 334, and stay in use until a Draw call finds
    /// adjustments.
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
    private static readonly PointPair[] TextRectangles;

    internal GroupedShape(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override void Draw()
    {
        // The casts truncate, so fractional positions and sizes are dropped before the bounds and
        // the renderer box are built.
        int x = (int)this.ShapeContext.GetX();
        int y = (int)this.ShapeContext.GetY();
        int width = (int)this.ShapeContext.GetWidth();
        int height = (int)this.ShapeContext.GetHeight();
        RectangleF bounds = new RectangleF(x, y, width, height);
        this.Canvas2.GetSmoothingMode();
        this.Canvas2.SetSmoothingMode(SmoothingMode.AntiAlias);
        ArrayList adjustments = this.ShapeContext.Shape.AdjustValues;
        int adjust1 = 23400;
        int adjust2 = 24400;
        int adjust3 = 25200;
        int adjust4 = 21600;
        int adjust5 = 25200;
        int adjust6 = 4050;
        int adjust7 = 23400;
        int adjust8 = 4050;
        // With an empty list, the array from the initializer, or from an earlier Draw on this
        // instance, is reused unchanged.
        if (adjustments.Count > 0)
        {
            // Every entry is cast to AdjustValue, so any other element type throws. Ids outside
            // 327..334 are skipped, and when an id repeats, the later entry wins.
            foreach (AdjustValue adjustValue in adjustments)
            {
                if (adjustValue.GetId() == 327)
                {
                    adjust1 = Convert.ToInt32(adjustValue.GetValue());
                }
                if (adjustValue.GetId() == 328)
                {
                    adjust2 = Convert.ToInt32(adjustValue.GetValue());
                }
                if (adjustValue.GetId() == 329)
                {
                    adjust3 = Convert.ToInt32(adjustValue.GetValue());
                }
                if (adjustValue.GetId() == 330)
                {
                    adjust4 = Convert.ToInt32(adjustValue.GetValue());
                }
                if (adjustValue.GetId() == 331)
                {
                    adjust5 = Convert.ToInt32(adjustValue.GetValue());
                }
                if (adjustValue.GetId() == 332)
                {
                    adjust6 = Convert.ToInt32(adjustValue.GetValue());
                }
                if (adjustValue.GetId() == 333)
                {
                    adjust7 = Convert.ToInt32(adjustValue.GetValue());
                }
                if (adjustValue.GetId() == 334)
                {
                    adjust8 = Convert.ToInt32(adjustValue.GetValue());
                }
            }
            // Ids missing from the list fall back to the defaults, not to earlier values, because
            // the locals are reset on each call.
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
        PathGeometry geometry = new PathGeometry(GroupedShape.Vertices, GroupedShape.Segments, GroupedShape.Formulas, this.adjustValues, GroupedShape.TextRectangles, 21600, 21600, -2147483648, -2147483648, GroupedShape.ConnectionSites);
        // The color has to be set before GetColor is read for the renderer.
        if (this.ShapeContext.GetFill().IsAutomatic())
        {
            this.ShapeContext.GetFill().SetColor(Color.White);
        }
        ShapeRenderer2 renderer = new ShapeRenderer2(ShapeType3.AccentBorderCallout3, x, y, width, height, this.ShapeContext.GetLine().GetColor(), this.ShapeContext.GetLine().GetWeight(), this.ShapeContext.GetFill().GetColor(), geometry);
        renderer.Rotation = (float)this.ShapeContext.GetRotation();
        renderer.Draw(this.Canvas2, this.ShapeContext, bounds);
        base.DrawText();
    }

    static GroupedShape()
    {
        // The first five points walk the corners of the 0..21600 square and return to the origin.
        GroupedShape.Vertices = new Point[]
        {
            new Point(0, 0),
            new Point(21600, 0),
            new Point(21600, 21600),
            new Point(0, 21600),
            new Point(0, 0),
            new Point(-2147483648, -2147483647),
            new Point(-2147483646, -2147483645),
            new Point(-2147483644, -2147483643),
            new Point(-2147483642, -2147483641),
            new Point(-2147483642, 0),
            new Point(-2147483642, 21600)
        };
        GroupedShape.Segments = new ushort[]
        {
            4,
            24576,
            32768,
            3,
            43520,
            32768,
            1,
            43520,
            32803
        };
        // Four sites lie at the midpoints of the square's edges, such as (10800, 0) on the top
        // edge. The fifth repeats the sixth vertex.
        GroupedShape.ConnectionSites = new Point[]
        {
            new Point(10800, 0),
            new Point(0, 10800),
            new Point(10800, 21600),
            new Point(21600, 10800),
            new Point(-2147483648, -2147483647)
        };
        // There is one entry per adjustment id, 327 through 334 in order, and all entries share
        // the same other arguments.
        GroupedShape.Formulas = new FormulaEntry[]
        {
            new FormulaEntry(8192, 327, 0, 0),
            new FormulaEntry(8192, 328, 0, 0),
            new FormulaEntry(8192, 329, 0, 0),
            new FormulaEntry(8192, 330, 0, 0),
            new FormulaEntry(8192, 331, 0, 0),
            new FormulaEntry(8192, 332, 0, 0),
            new FormulaEntry(8192, 333, 0, 0),
            new FormulaEntry(8192, 334, 0, 0)
        };
        // A single text rectangle spans the whole 0..21600 square.
        GroupedShape.TextRectangles = new PointPair[]
        {
            new PointPair(0, 0, 21600, 21600)
        };
    }
}
