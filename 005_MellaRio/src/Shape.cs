/*
 * Provides bounding-box helpers for shape styles and two ShapeBase subclasses. BoundsCalculator
 * measures a shape outline by evaluating a table-driven path, computes the axis-aligned size of a
 * rotated rectangle, and builds a flip-and-rotate matrix about the shape centre.
 * CrossBarShapeGeometry returns a path of two horizontal bars or lines, while CylinderRenderer
 * paints a cylinder straight onto the Canvas with anti-aliasing, draws the shape's text over it,
 * and restores the previous smoothing mode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BoundsCalculator
{
    /// <summary>
    /// Builds a geometry description from two adjustment guides, four formulas, two handles and one
    /// path, lets ChartLayout evaluate it on the shape's rectangle, and returns the first path's
    /// bounds grown by the line width.
    /// </summary>
    internal static RectangleF GetInflatedRotatedBounds(ShapeStyle style)
    {
        long adjust1, adjust2;
        // Without custom geometry both adjustments are 50000; with it the first is read from avLst
        // and the second falls back to 50000 when only one value exists.
        if (style.custGeom == null)
        {
            adjust1 = 50000L;
            adjust2 = 50000L;
        }
        else
        {
            adjust1 = Convert.ToInt64(style.custGeom.avLst[0]);
            adjust2 = (style.custGeom.avLst.Count > 1) ? Convert.ToInt64(style.custGeom.avLst[1]) : 50000L;
        }

        NamedValue[] guides = new NamedValue[]
        {
            new NamedValue("", adjust1),
            new NamedValue("", adjust2)
        };
        RangeRule[] formulas = new RangeRule[]
        {
            new RangeRule("", CodeKind2.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
            new RangeRule("", CodeKind2.AddDivide, -27273042329612L, -27273042329610L, 2L, false),
            new RangeRule("", CodeKind2.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
            new RangeRule("", CodeKind2.AddDivide, -27273042329609L, -27273042329614L, 2L, false)
        };
        BoundsRule[] handles = new BoundsRule[]
        {
            new BoundsRule(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329615L),
            new BoundsRule(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329613L, -27273042329614L)
        };
        // One MoveTo and four LineTo commands consume the ten coordinate entries below as five x,y
        // pairs.
        TagKind[] commands = new TagKind[]
        {
            TagKind.MoveTo,
            TagKind.LineTo,
            TagKind.LineTo,
            TagKind.LineTo,
            TagKind.LineTo
        };
        DataTable[] paths = new DataTable[]
        {
            new DataTable(commands, new long[] { -27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329614L, -27273042329610L, -27273042329614L, -27273042329610L, -27273042329611L }, 0L, 0L, AxisType2.None, true, true)
        };

        ChartLayout geometry = new ChartLayout(guides, formulas, null, handles, paths, new AdjustPoint(-27273042329608L, -27273042329609L), new AdjustPoint(-27273042329610L, -27273042329611L));
        geometry.SetRenderMode(RenderMode2.Normal);

        float left = style.GetLeft();
        float top = style.GetTop();
        float width = style.GetBounds().Width;
        float height = style.GetBounds().Height;
        RectangleF rect = new RectangleF(left, top, width, height);

        // Only shapePaths[0] is measured, matching the single path table passed in.
        GraphicsPath[] shapePaths = geometry.GetPaths(rect.X, rect.Y, rect.Width, rect.Height);
        RectangleF bounds = PathConverter.GetBounds(shapePaths[0]);
        // RectangleF.Inflate grows every side by the amount, so a 100 by 50 box with a 2-unit line
        // becomes 104 by 54.
        bounds.Inflate(style.GetLine().GetWidth(), style.GetLine().GetWidth());
        return new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
    }

    /// <summary>
    /// Returns, placed at (0,0), the width and height of the axis-aligned box enclosing the shape's
    /// bounds turned by GetRotation degrees.
    /// </summary>
    internal static RectangleF GetRotatedBoundingBox(ShapeStyle shape)
    {
        RectangleF originalBounds = shape.GetBounds();
        float rotation = shape.GetRotation();

        double width, height, alpha, phi;

        width = originalBounds.Width;
        height = originalBounds.Height;
        // alpha cancels out below, since horizontalPhi = 90 - alpha - (maxRotation - alpha -
        // rotation) = rotation + 90 - maxRotation.
        alpha = AngleConverter3.RadianToDegree(Math.Atan((double)originalBounds.Height / (double)originalBounds.Width));

        phi = alpha + rotation;
        double maxRotation;
        double firstSide, secondSide;
        // Each 90-degree band reduces the angle into 0..90 and, in the second and fourth bands,
        // swaps which side is first, so one pair of sine and cosine formulas serves every band.
        if (rotation <= 90)
        {
            maxRotation = 90;
            firstSide = width;
            secondSide = height;
        }
        else if (rotation <= 180)
        {
            maxRotation = 180;
            firstSide = height;
            secondSide = width;
        }
        else if (rotation <= 270)
        {
            maxRotation = 270;
            firstSide = width;
            secondSide = height;
        }
        else
        {
            maxRotation = 360;
            firstSide = height;
            secondSide = width;
        }
        double beta = maxRotation - phi;
        double horizontalPhi = 90 - alpha - beta;
        // With width 100, height 50 and rotation 30, horizontalPhi is 30, height 100·sin30 +
        // 50·cos30 ≈ 93.3 and width 100·cos30 + 50·sin30 ≈ 111.6; rotation 120 gives the same
        // horizontalPhi with sides swapped, so width ≈ 93.3 and height ≈ 111.6.
        double myhip1 = firstSide * Math.Sin(AngleConverter3.DegreeToRadian(horizontalPhi));
        double myhip2 = secondSide * Math.Cos(AngleConverter3.DegreeToRadian(horizontalPhi));
        double vertical2 = myhip1 + myhip2;

        double myhip3 = firstSide * Math.Cos(AngleConverter3.DegreeToRadian(horizontalPhi));
        double myhip4 = secondSide * Math.Sin(AngleConverter3.DegreeToRadian(horizontalPhi));
        double horizontal2 = myhip3 + myhip4;
        RectangleF newRect = new RectangleF(0, 0, (float)horizontal2, (float)vertical2);

        return newRect;
    }

    /// <summary>
    /// 增加旋转矩阵的变化。
    ///     shape 的 旋转变化 与 水平垂直翻转
    /// </summary>
    private static Matrix CreateRotationMatrix(ShapeStyle shape)
    {
        float xCenter = shape.GetLeft() + shape.GetBounds().Width / 2f;
        float yCenter = shape.GetTop() + shape.GetBounds().Height / 2f;

        int sx = shape.IsFlipHorizontal() ? -1 : 1;
        int sy = shape.IsFlipVertical() ? -1 : 1;

        // Translating by twice the centre turns x to -x into a mirror about the centre: with
        // xCenter 60, x 10 maps to -10 + 120 = 110.
        float px = shape.IsFlipHorizontal() ? xCenter * 2 : 0;
        float py = shape.IsFlipVertical() ? yCenter * 2 : 0;

        Matrix tempMatrix = new Matrix(sx, 0, 0, sy, px, py);

        // RotateAt prepends by default, so points are rotated about the centre before being
        // mirrored; a single mirror reverses the turn, so negating the angle makes the result
        // equal to mirroring first and then rotating by the shape's angle, while two mirrors
        // cancel and keep the angle.
        if (shape.IsFlipHorizontal() ^ shape.IsFlipVertical())
            tempMatrix.RotateAt(-shape.GetRotation(), new PointF(xCenter, yCenter));
        else
            tempMatrix.RotateAt(shape.GetRotation(), new PointF(xCenter, yCenter));
        return tempMatrix;
    }
}

internal class CrossBarShapeGeometry : ShapeBase
{
    internal CrossBarShapeGeometry(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style)
    {
    }

    /// <summary>
    /// r is each bar's thickness and rData the gap between bars, both taken over 100000 of the
    /// shorter side; bars span 13.5% to 86.5% of rect's width and are offset by curX, curY rather
    /// than rect's position.
    /// </summary>
    internal override GraphicsPath getPath(RectangleF rect)
    {
        GraphicsPath pt = new GraphicsPath();
        PointF[] pts = new PointF[8];

        float r = 0;
        float rData = 0;
        if (DrawingState.custGeom != null && DrawingState.custGeom.avLst.Count > 0)
        {
            r = Math.Min(rect.Width, rect.Height) * Convert.ToSingle(DrawingState.custGeom.avLst[0]) / 100000;
            // The second adjustment is optional; without it the gap uses the same 0.1176 default
            // as a shape with no custom geometry.
            rData = DrawingState.custGeom.avLst.Count > 1 ? Math.Min(rect.Width, rect.Height) * Convert.ToSingle(DrawingState.custGeom.avLst[1]) / 100000 : Math.Min(rect.Width, rect.Height) * 0.1176f;
        }
        else
        {
            r = Math.Min(rect.Width, rect.Height) * 0.24562f;
            rData = Math.Min(rect.Width, rect.Height) * 0.1176f;
        }

        // Zero or negative thickness with a gap leaves two open lines, rData apart and centred
        // vertically.
        if (r <= 0 && rData != 0)
        {
            pts[0] = new PointF(0.135f * rect.Width + curX, (rect.Height - rData) / 2 + curY);
            pts[1] = new PointF(0.865f * rect.Width + curX, (rect.Height - rData) / 2 + curY);
            pts[2] = new PointF(0.135f * rect.Width + curX, (rect.Height - rData) / 2 + rData + curY);
            pts[3] = new PointF(0.865f * rect.Width + curX, (rect.Height - rData) / 2 + rData + curY);

            pt.AddLine(pts[0], pts[1]);
            pt.StartFigure();
            pt.AddLine(pts[2], pts[3]);
            pt.StartFigure();
            return pt;
        }

        // With neither thickness nor gap, one centre line is drawn there and back and closed,
        // giving a closed figure of zero area.
        if (r == 0 && rData == 0)
        {
            pts[0] = new PointF(0.135f * rect.Width + curX, rect.Height / 2 + curY);
            pts[1] = new PointF(0.865f * rect.Width + curX, rect.Height / 2 + curY);

            pt.AddLine(pts[0], pts[1]);
            pt.AddLine(pts[1], pts[0]);
            pt.CloseFigure();
            return pt;
        }

        // The 2r + rData stack is centred vertically: for a 100 by 100 rect with defaults, r ≈
        // 24.56 and rData ≈ 11.76, so the bars span y ≈ 19.56 to 44.12 and 55.88 to 80.44.
        pts[0] = new PointF(0.135f * rect.Width + curX, (rect.Height - 2 * r - rData) / 2 + curY);
        pts[1] = new PointF(0.865f * rect.Width + curX, (rect.Height - 2 * r - rData) / 2 + curY);
        pts[2] = new PointF(0.865f * rect.Width + curX, (rect.Height - 2 * r - rData) / 2 + r + curY);
        pts[3] = new PointF(0.135f * rect.Width + curX, (rect.Height - 2 * r - rData) / 2 + r + curY);
        pts[4] = new PointF(0.135f * rect.Width + curX, (rect.Height - 2 * r - rData) / 2 + r + rData + curY);
        pts[5] = new PointF(0.865f * rect.Width + curX, (rect.Height - 2 * r - rData) / 2 + r + rData + curY);
        pts[6] = new PointF(0.865f * rect.Width + curX, (rect.Height - 2 * r - rData) / 2 + r + rData + r + curY);
        pts[7] = new PointF(0.135f * rect.Width + curX, (rect.Height - 2 * r - rData) / 2 + r + rData + r + curY);

        pt.AddLine(pts[0], pts[1]);
        pt.AddLine(pts[1], pts[2]);
        pt.AddLine(pts[2], pts[3]);
        pt.AddLine(pts[3], pts[0]);
        // StartFigure keeps the second bar a separate rectangle rather than joining it to the
        // first with a connecting edge.
        pt.StartFigure();
        pt.AddLine(pts[4], pts[5]);
        pt.AddLine(pts[5], pts[6]);
        pt.AddLine(pts[6], pts[7]);
        pt.AddLine(pts[7], pts[4]);
        pt.CloseFigure();
        return pt;
    }
}

internal class CylinderRenderer : ShapeBase
{
    internal CylinderRenderer(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style)
    {
    }

    /// <summary>
    /// Draws a lid ellipse one third of the height tall at the top, sides from the lid's centre
    /// line at Height/6 to the base's centre line at 5·Height/6, and the front half of a base
    /// ellipse in the bottom third.
    /// </summary>
    internal override void DrawThree()
    {
        float left = curX;
        float top = curY;
        float width = DrawingState.GetBounds().Width;
        float Height = DrawingState.GetBounds().Height;
        RectangleF srcRect = new RectangleF(left, top, width, Height);

        //Set the previous Graphics.SmoothingMode 
        SmoothingMode smoothMode = Canvas.GetSmoothingMode();
        //Draw shape
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

        GraphicsPath shape = new GraphicsPath();
        // The brush is built over the full bounding rectangle, so a gradient fill spans the whole
        // cylinder rather than each piece.
        shape.AddRectangle(srcRect);
        Brush fillBrush = BoundsCalculator.CreatePathBrush(DrawingState.GetFill(), shape);
        Pen line = BoundsCalculator.CreatePen(DrawingState.GetLine());

        if (!DrawingState.GetFill().IsNone())
        {
            Canvas.FillEllipse(fillBrush, left, top, width, Height / 3f);

            GraphicsPath sideLine = new GraphicsPath();
            // GDI+ sweeps clockwise on screen, so 0 to 180 traces the lid's lower half right to
            // left and the base arc from 180 with sweep -180 traces its lower half left to right,
            // closing a body outline that sits below the filled lid.
            sideLine.AddArc(left, top, width, Height / 3f, 0, 180);
            sideLine.AddLine(left, top + Height / 6, left, top + Height * 5 / 6);
            sideLine.AddArc(left, top + Height * 2 / 3, width, Height / 3f, 180, -180);
            sideLine.AddLine(left + width, top + Height * 5 / 6, left + width, top + Height / 6);
            sideLine.CloseFigure();
            Canvas.FillPath(fillBrush, sideLine);
        }

        if (!DrawingState.GetLine().IsNone())
        {
            // The outline draws the whole lid but only the front half of the base, so the base's
            // back edge stays hidden.
            Canvas.DrawEllipse(line, left, top, width, Height / 3f);
            Canvas.DrawArc(line, left, top, width, Height / 3f, 0, 180);
            Canvas.DrawLine(line, left, top + Height / 6, left, top + Height * 5 / 6);
            Canvas.DrawArc(line, left, top + Height * 2 / 3, width, Height / 3f, 180, -180);
            Canvas.DrawLine(line, left + width, top + 5 * Height / 6, left + width, top + Height / 6);
        }

        //draw inner text 
        base.DrawText();

        //reset Graphics.SmoothingMode 
        Canvas.SetSmoothingMode(smoothMode);
    }
}
