/*
 * Builds the outlines and render calls for a curved band preset shape and a variant of it.
 * CurvedBandGeometry turns a bounding rectangle into a closed GraphicsPath, with one Bezier edge
 * chosen by the shape's CurveType. ShapeRenderer4 and ExtendedShapeRenderer hold static point,
 * segment, guide and text-rectangle tables on a 21600 by 21600 grid. At each Render call they
 * merge the shape's adjustment values into eight slots, wrap the tables in a ShapeGeometry3 and
 * hand it to a PresetShape5. They then draw through the shared Canvas and finally call the base
 * content step.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// CurvedBandGeometry.
/// </summary>
internal class CurvedBandGeometry : ShapeRenderer3
{
    #region Constructor
    /// <summary>
    /// Initialize instance for Curved Band Geometry.
    /// </summary>
    internal CurvedBandGeometry(RenderContext2 context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }
    #endregion

    #region Methods
    /// <summary>
    /// GetShapePath.
    /// </summary>
    internal override GraphicsPath GetShapePath(RectangleF rects)
    {
        // The path is built fresh for each call and owned by the caller. Only geomPoints and the
        // two control points differ between the four cases.
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] geomPoints = new PointF[4];
        PointF curveControl1;
        PointF curveControl2;
        // Any CurveType other than 1 to 4 matches no case, so no segments are added before
        // CloseFigure.
        switch (Shape.CurveType)
        {
            case 1:
                // Case 1 curves the bottom edge, with the right corner higher than the left. For
                // rects (0,0,100,100) the corners are (0,0), (100,0), (100,80) and (0,93), and the
                // control points are (50,113) and (50,80).
                geomPoints[0] = new PointF(rects.X, rects.Y);
                geomPoints[1] = new PointF(rects.X + rects.Width, rects.Y);
                geomPoints[2] = new PointF(rects.X + rects.Width, rects.Y + 0.8F * rects.Height);
                geomPoints[3] = new PointF(rects.X, rects.Y + 0.93F * rects.Height);
                curveControl1 = new PointF(rects.X + rects.Width / 2F, rects.Y + rects.Height * 1.13F);
                curveControl2 = new PointF(rects.X + rects.Width / 2F, rects.Y + 0.8F * rects.Height);
                graphicsPath.AddLine(geomPoints[0], geomPoints[1]);
                graphicsPath.AddLine(geomPoints[1], geomPoints[2]);
                // The Bezier runs right to left from (100,80), passing curveControl2 before
                // curveControl1. The curve leaves flat at height 80 and bends down below the box
                // toward (0,93).
                graphicsPath.AddBezier(geomPoints[2], curveControl2, curveControl1, geomPoints[3]);
                graphicsPath.AddLine(geomPoints[3], geomPoints[0]);
                break;
            case 2:
                // Case 2 curves the top edge instead. With a 100 by 100 box it starts at (0,7) and
                // ends at (100,20). The first control point, (50,-13), lies above the rectangle.
                geomPoints[0] = new PointF(rects.X, rects.Y + rects.Height * 0.07F);
                geomPoints[1] = new PointF(rects.X + rects.Width, rects.Y + rects.Height * 0.2F);
                geomPoints[2] = new PointF(rects.X + rects.Width, rects.Y + rects.Height);
                geomPoints[3] = new PointF(rects.X, rects.Y + rects.Height);
                curveControl1 = new PointF(rects.X + rects.Width / 2F, rects.Y - rects.Height * 0.13F);
                curveControl2 = new PointF(rects.X + rects.Width / 2F, rects.Y + 0.2F * rects.Height);
                // The top edge is drawn first, left to right through curveControl1 and then
                // curveControl2. The three straight edges then run down the right side, across the
                // bottom and back up.
                graphicsPath.AddBezier(geomPoints[0], curveControl1, curveControl2, geomPoints[1]);
                graphicsPath.AddLine(geomPoints[1], geomPoints[2]);
                graphicsPath.AddLine(geomPoints[2], geomPoints[3]);
                graphicsPath.AddLine(geomPoints[3], geomPoints[0]);
                break;
            case 3:
                // Case 3 mirrors case 2: the left end is lower, at (0,20), and the right end is at
                // (100,7).
                geomPoints[0] = new PointF(rects.X, rects.Y + rects.Height * 0.2F);
                geomPoints[1] = new PointF(rects.X + rects.Width, rects.Y + rects.Height * 0.07F);
                geomPoints[2] = new PointF(rects.X + rects.Width, rects.Y + rects.Height);
                geomPoints[3] = new PointF(rects.X, rects.Y + rects.Height);
                curveControl1 = new PointF(rects.X + rects.Width / 2F, rects.Y - rects.Height * 0.13F);
                curveControl2 = new PointF(rects.X + rects.Width / 2F, rects.Y + 0.2F * rects.Height);
                // The control points are passed in the opposite order from case 2, so the flat
                // part of the curve sits at the left end.
                graphicsPath.AddBezier(geomPoints[0], curveControl2, curveControl1, geomPoints[1]);
                graphicsPath.AddLine(geomPoints[1], geomPoints[2]);
                graphicsPath.AddLine(geomPoints[2], geomPoints[3]);
                graphicsPath.AddLine(geomPoints[3], geomPoints[0]);
                break;
            case 4:
                // Case 4 mirrors case 1: the right corner is at 93 percent of the height and the
                // left corner at 80 percent.
                geomPoints[0] = new PointF(rects.X, rects.Y);
                geomPoints[1] = new PointF(rects.X + rects.Width, rects.Y);
                geomPoints[2] = new PointF(rects.X + rects.Width, rects.Y + 0.93F * rects.Height);
                geomPoints[3] = new PointF(rects.X, rects.Y + 0.8F * rects.Height);
                curveControl1 = new PointF(rects.X + rects.Width / 2F, rects.Y + rects.Height * 1.13F);
                curveControl2 = new PointF(rects.X + rects.Width / 2F, rects.Y + 0.8F * rects.Height);
                graphicsPath.AddLine(geomPoints[0], geomPoints[1]);
                graphicsPath.AddLine(geomPoints[1], geomPoints[2]);
                // The order of the control points is swapped relative to case 1 so the curve still
                // bends the same way after the heights of the two ends are reversed.
                graphicsPath.AddBezier(geomPoints[2], curveControl1, curveControl2, geomPoints[3]);
                graphicsPath.AddLine(geomPoints[3], geomPoints[0]);
                break;
        }
        // Every case ends with a line back to geomPoints[0]. CloseFigure still marks the figure as
        // closed, so it is filled and stroked as a closed outline.
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
    #endregion
}

/// <summary>
/// ShapeRenderer4.
/// </summary>
internal class ShapeRenderer4 : ShapeRenderer3
{
    internal const int MinIntValue = int.MinValue;

    /// <summary>
    /// These tables are static and read-only. They are built once by the static constructor and
    /// shared by every instance, so Render must not change them.
    /// </summary>
    private static readonly Point[] Vertices;
    private static readonly ushort[] SegmentInfo;
    private static readonly Point[] ConnectionPoints;
    private static readonly ShapeGuide[] Guides;
    private static readonly TextRect[] TextRects;

    /// <summary>
    /// These are the defaults for the eight adjustment slots, in the order of the guide ids 327 to
    /// 334. Render replaces the array only when the shape has adjustments.
    /// </summary>
    private int[] m_adjustmentValue = new int[] { 23400, 24400, 25200, 21600, 25200, 4050, 23400, 4050 };

    #region Constructor
    static ShapeRenderer4()
    {
        // The first five points trace the square of the 21600 grid and return to the start. The
        // remaining points use large negative values rather than plain grid coordinates.
        Vertices = new Point[]
        {
            new Point(0, 0), new Point(21600, 0), new Point(21600, 21600), new Point(0, 21600), new Point(0, 0),
            new Point(int.MinValue, -2147483647), new Point(-2147483646, -2147483645),
            new Point(-2147483644, -2147483643), new Point(-2147483642, -2147483641)
        };
        // SegmentInfo is passed to ShapeGeometry3 alongside Vertices. Its meaning is decided
        // there.
        SegmentInfo = new ushort[] { 4, 24576, 32768, 3, 43520, 32768 };
        // The first four connection points are the midpoints of the top, left, bottom and right
        // sides of the 21600 grid.
        ConnectionPoints = new Point[]
        {
            new Point(10800, 0), new Point(0, 10800), new Point(10800, 21600), new Point(21600, 10800),
            new Point(int.MinValue, -2147483647)
        };
        // There are eight guides, one for each adjustment slot, with ids 327 to 334. These are the
        // same ids that Render matches against the shape's adjustments.
        Guides = new ShapeGuide[]
        {
            new ShapeGuide(8192, 327, 0, 0), new ShapeGuide(8192, 328, 0, 0), new ShapeGuide(8192, 329, 0, 0),
            new ShapeGuide(8192, 330, 0, 0), new ShapeGuide(8192, 331, 0, 0), new ShapeGuide(8192, 332, 0, 0),
            new ShapeGuide(8192, 333, 0, 0), new ShapeGuide(8192, 334, 0, 0)
        };
        // The single text rectangle covers the whole grid.
        TextRects = new TextRect[] { new TextRect(0, 0, 21600, 21600) };
    }

    /// <summary>
    /// Initialize an instance for ShapeRenderer4.
    /// </summary>
    internal ShapeRenderer4(RenderContext2 context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }
    #endregion

    #region Methods
    /// <summary>
    /// Render.
    /// </summary>
    internal override void Render()
    {
        // The casts to int truncate, so a left of 10.7 becomes 10. The rectangle is then built
        // from these truncated values so it matches the ints given to PresetShape5.
        int x = (int)Shape.GetLeft();
        int y = (int)Shape.GetTop();
        int width = (int)Shape.GetWidth();
        int height = (int)Shape.GetHeight();
        RectangleF rects = new RectangleF((float)x, (float)y, (float)width, (float)height);
        Canvas.Reset();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        ArrayList adjustments = Shape.Properties.ShapeAdjustments;
        // The locals start from the same defaults as m_adjustmentValue. Any slot the shape does
        // not override keeps its default rather than a value from an earlier Render.
        int adjust1 = 23400;
        int adjust2 = 24400;
        int adjust3 = 25200;
        int adjust4 = 21600;
        int adjust5 = 25200;
        int adjust6 = 4050;
        int adjust7 = 23400;
        int adjust8 = 4050;
        if (Shape.Properties.ShapeAdjustments.Count > 0)
        {
            foreach (ShapeAdjustment adjustment in adjustments)
            {
                // Ids outside 327 to 334 are ignored. If an id repeats, the later entry wins.
                // Convert.ToInt32 rounds a fractional value to the nearest even integer, so 2.5
                // becomes 2, and it throws if the value cannot be converted.
                switch (adjustment.GetId())
                {
                    case 327: adjust1 = Convert.ToInt32(adjustment.GetValue()); break;
                    case 328: adjust2 = Convert.ToInt32(adjustment.GetValue()); break;
                    case 329: adjust3 = Convert.ToInt32(adjustment.GetValue()); break;
                    case 330: adjust4 = Convert.ToInt32(adjustment.GetValue()); break;
                    case 331: adjust5 = Convert.ToInt32(adjustment.GetValue()); break;
                    case 332: adjust6 = Convert.ToInt32(adjustment.GetValue()); break;
                    case 333: adjust7 = Convert.ToInt32(adjustment.GetValue()); break;
                    case 334: adjust8 = Convert.ToInt32(adjustment.GetValue()); break;
                }
            }
            this.m_adjustmentValue = new int[] { adjust1, adjust2, adjust3, adjust4, adjust5, adjust6, adjust7, adjust8 };
        }
        // The 21600 width and height match the grid used by the static tables.
        ShapeGeometry3 geometry = new ShapeGeometry3(Vertices, SegmentInfo, Guides, m_adjustmentValue, TextRects, 21600, 21600, int.MinValue, int.MinValue, ConnectionPoints);
        // This changes the shape's own fill, not a copy. It has to run before the PresetShape5 is
        // built, because that constructor reads GetFill().GetColor().
        if (Shape.GetFill().IsDefaultColor())
        {
            Shape.GetFill().SetColor(Color.White);
        }
        PresetShape5 presetShape = new PresetShape5(ShapeKind3.CurvedBand, x, y, width, height, Shape.GetLine().GetColor(), Shape.GetLine().GetWeight(), Shape.GetFill().GetColor(), geometry);
        // Rotation is set before Draw so that the drawing uses it.
        presetShape.Rotation((float)Shape.GetRotation());
        presetShape.Draw(Canvas, Shape, rects);
        // RenderContent runs only after the preset shape has been drawn.
        base.RenderContent();
    }
    #endregion
}

/// <summary>
/// ExtendedShapeRenderer.
/// </summary>
internal class ExtendedShapeRenderer : ShapeRenderer3
{
    internal const int MinIntValue = int.MinValue;

    /// <summary>
    /// These tables have the same layout as those in ShapeRenderer4 but are separate static copies,
    /// so changing one class does not affect the other.
    /// </summary>
    private static readonly Point[] Vertices;
    private static readonly ushort[] SegmentInfo;
    private static readonly Point[] ConnectionPoints;
    private static readonly ShapeGuide[] Guides;
    private static readonly TextRect[] TextRects;

    private int[] m_adjustmentValue = new int[] { 23400, 24400, 25200, 21600, 25200, 4050, 23400, 4050 };

    #region Constructor
    static ExtendedShapeRenderer()
    {
        // There are two more vertices than in ShapeRenderer4. They share an x value with the
        // previous vertex and have y values of 0 and 21600, the top and bottom of the grid.
        Vertices = new Point[]
        {
            new Point(0, 0), new Point(21600, 0), new Point(21600, 21600), new Point(0, 21600), new Point(0, 0),
            new Point(int.MinValue, -2147483647), new Point(-2147483646, -2147483645),
            new Point(-2147483644, -2147483643), new Point(-2147483642, -2147483641),
            new Point(-2147483642, 0), new Point(-2147483642, 21600)
        };
        // This is longer than ShapeRenderer4's segment data and differs from it in two of its
        // entries, to cover the extra vertices.
        SegmentInfo = new ushort[] { 4, 24576, 32784, 3, 43520, 32768, 1, 43520, 32803 };
        ConnectionPoints = new Point[]
        {
            new Point(10800, 0), new Point(0, 10800), new Point(10800, 21600), new Point(21600, 10800),
            new Point(int.MinValue, -2147483647)
        };
        Guides = new ShapeGuide[]
        {
            new ShapeGuide(8192, 327, 0, 0), new ShapeGuide(8192, 328, 0, 0), new ShapeGuide(8192, 329, 0, 0),
            new ShapeGuide(8192, 330, 0, 0), new ShapeGuide(8192, 331, 0, 0), new ShapeGuide(8192, 332, 0, 0),
            new ShapeGuide(8192, 333, 0, 0), new ShapeGuide(8192, 334, 0, 0)
        };
        TextRects = new TextRect[] { new TextRect(0, 0, 21600, 21600) };
    }

    /// <summary>
    /// Initialize an instance for ExtendedShapeRenderer.
    /// </summary>
    internal ExtendedShapeRenderer(RenderContext2 context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }
    #endregion

    #region Methods
    /// <summary>
    /// Render.
    /// </summary>
    internal override void Render()
    {
        int x = (int)Shape.GetLeft();
        int y = (int)Shape.GetTop();
        int width = (int)Shape.GetWidth();
        int height = (int)Shape.GetHeight();
        // The rectangle comes from the truncated integer bounds, as in ShapeRenderer4.Render.
        RectangleF rects = new RectangleF((float)x, (float)y, (float)width, (float)height);
        Canvas.Reset();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        ArrayList adjustments = Shape.Properties.ShapeAdjustments;
        int adjust1 = 23400;
        int adjust2 = 24400;
        int adjust3 = 25200;
        int adjust4 = 21600;
        int adjust5 = 25200;
        int adjust6 = 4050;
        int adjust7 = 23400;
        int adjust8 = 4050;
        // When the shape has no adjustments, m_adjustmentValue is left as it already is.
        if (Shape.Properties.ShapeAdjustments.Count > 0)
        {
            foreach (ShapeAdjustment adjustment in adjustments)
            {
                switch (adjustment.GetId())
                {
                    case 327: adjust1 = Convert.ToInt32(adjustment.GetValue()); break;
                    case 328: adjust2 = Convert.ToInt32(adjustment.GetValue()); break;
                    case 329: adjust3 = Convert.ToInt32(adjustment.GetValue()); break;
                    case 330: adjust4 = Convert.ToInt32(adjustment.GetValue()); break;
                    case 331: adjust5 = Convert.ToInt32(adjustment.GetValue()); break;
                    case 332: adjust6 = Convert.ToInt32(adjustment.GetValue()); break;
                    case 333: adjust7 = Convert.ToInt32(adjustment.GetValue()); break;
                    case 334: adjust8 = Convert.ToInt32(adjustment.GetValue()); break;
                }
            }
            this.m_adjustmentValue = new int[] { adjust1, adjust2, adjust3, adjust4, adjust5, adjust6, adjust7, adjust8 };
        }
        ShapeGeometry3 geometry = new ShapeGeometry3(Vertices, SegmentInfo, Guides, m_adjustmentValue, TextRects, 21600, 21600, int.MinValue, int.MinValue, ConnectionPoints);
        // As in ShapeRenderer4, the fill is set to white in place, before the colour is read
        // below.
        if (Shape.GetFill().IsDefaultColor())
        {
            Shape.GetFill().SetColor(Color.White);
        }
        // Only the ShapeKind3 value and the static tables differ from ShapeRenderer4.Render.
        PresetShape5 presetShape = new PresetShape5(ShapeKind3.CurvedBandWithDivider, x, y, width, height, Shape.GetLine().GetColor(), Shape.GetLine().GetWeight(), Shape.GetFill().GetColor(), geometry);
        presetShape.Rotation((float)Shape.GetRotation());
        presetShape.Draw(Canvas, Shape, rects);
        // The content step again runs after the shape has been drawn.
        base.RenderContent();
    }
    #endregion
}
