/*
 * Static helpers that derive rectangles and transforms from a shape's style. GetInflatedBounds
 * builds a shape geometry from two adjustment values, renders it at the style's position and size,
 * and widens the bounds of the first resulting path on every side. GetRotatedBounds computes only
 * the width and height of the box around the style's rectangle once it is turned by armq().
 * CreateFlipMatrix mirrors about the shape centre and applies the rotation around that same
 * centre.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ShapeGeometry2
{
    /// <summary>
    /// Sets DefaultFont once, before any static member of the struct is first used.
    /// </summary>
    static ShapeGeometry2()
    {
        DefaultFont = new Font("", 8f);
    }

    internal static RectangleF GetInflatedBounds(ShapeStyle3 style)
    {
        long adjust1;
        long adjust2;
        // With one value the second adjustment falls back to 50000, and with no values both do.
        if (style.arlw != null && style.arlw.mls.Count > 0)
        {
            adjust1 = Convert.ToInt64(style.arlw.mls[0]);
            adjust2 = (style.arlw.mls.Count > 1) ? Convert.ToInt64(style.arlw.mls[1]) : 50000L;
        }
        else
        {
            adjust1 = 50000L;
            adjust2 = 50000L;
        }

        NamedValue[] adjustValues = new NamedValue[]
        {
            new NamedValue("", adjust1),
            new NamedValue("", adjust2)
        };

        FormulaToken3[] guides = new FormulaToken3[]
        {
            new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
            new FormulaToken3("", PathCommandKind.AddDivide, -27273042329612L, -27273042329610L, 2L, false),
            new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
            new FormulaToken3("", PathCommandKind.AddDivide, -27273042329609L, -27273042329614L, 2L, false)
        };

        ArcDefinition[] arcs = new ArcDefinition[]
        {
            new ArcDefinition(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329615L),
            new ArcDefinition(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329613L, -27273042329614L)
        };

        // One move followed by four lines, matching the five coordinate pairs in the path's point
        // list.
        SegmentKind2[] segments = new SegmentKind2[]
        {
            SegmentKind2.MoveTo,
            SegmentKind2.LineTo,
            SegmentKind2.LineTo,
            SegmentKind2.LineTo,
            SegmentKind2.LineTo
        };

        ShapePath[] shapePaths = new ShapePath[1];
        shapePaths[0] = new ShapePath(
            segments,
            new long[]
            {
                -27273042329608L, -27273042329609L,
                -27273042329612L, -27273042329609L,
                -27273042329612L, -27273042329614L,
                -27273042329610L, -27273042329614L,
                -27273042329610L, -27273042329611L
            },
            0L,
            0L,
            FillMode2.Normal,
            true,
            true);

        WorkbookModel geometry = new WorkbookModel(
            adjustValues,
            guides,
            (ArcAnchor[])null,
            arcs,
            shapePaths,
            new FieldPair(-27273042329608L, -27273042329609L),
            new FieldPair(-27273042329610L, -27273042329611L));
        geometry.Kind(RenderMode2.Default);

        float left = style.armn();
        float top = style.armo();
        float width = style.armr().Width;
        float height = style.armr().Height;
        RectangleF rect = new RectangleF(left, top, width, height);

        // Only the first path is measured. Inflate grows each side by the given amount, so width
        // and height each gain twice akxk().
        GraphicsPath[] paths = geometry.BuildPaths(rect.X, rect.Y, rect.Width, rect.Height);
        RectangleF bounds = PathBounds.adsg(paths[0]);
        bounds.Inflate(style.armt().akxk(), style.armt().akxk());
        return new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
    }

    internal static RectangleF GetRotatedBounds(ShapeStyle3 style)
    {
        // Only the size of the result carries meaning, because it is always placed at (0, 0).
        RectangleF rect = style.armr();
        float rotation = style.armq();
        double width = rect.Width;
        double height = rect.Height;
        double diagonalAngle = AngleMath.agsl(Math.Atan((double)rect.Height / (double)rect.Width));
        double angle = diagonalAngle + rotation;

        double quadrantLimit;
        double first;
        double second;
        // Each branch picks the quadrant that holds rotation and swaps width and height on
        // alternate quadrants. Rotations at or below 90, including negative ones, use the first
        // branch, and anything above 270 uses the last.
        if (rotation <= 90f)
        {
            quadrantLimit = 90d;
            first = width;
            second = height;
        }
        else if (rotation > 90f && rotation <= 180f)
        {
            quadrantLimit = 180d;
            first = height;
            second = width;
        }
        else if (rotation > 180f && rotation <= 270f)
        {
            quadrantLimit = 270d;
            first = width;
            second = height;
        }
        else
        {
            quadrantLimit = 360d;
            first = height;
            second = width;
        }

        double remaining = quadrantLimit - angle;
        // Substituting angle and remaining shows that effectiveAngle equals rotation + 90 -
        // quadrantLimit, so diagonalAngle cancels out. Rotation 30 gives 30 with width first, and
        // rotation 120 gives 30 with the sides swapped.
        double effectiveAngle = 90d - diagonalAngle - remaining;

        double heightPart1 = first * Math.Sin(AngleMath.agsk(effectiveAngle));
        double heightPart2 = second * Math.Cos(AngleMath.agsk(effectiveAngle));
        double boundsHeight = heightPart1 + heightPart2;
        double widthPart1 = first * Math.Cos(AngleMath.agsk(effectiveAngle));
        double widthPart2 = second * Math.Sin(AngleMath.agsk(effectiveAngle));
        double boundsWidth = widthPart1 + widthPart2;

        return new RectangleF(0f, 0f, (float)boundsWidth, (float)boundsHeight);
    }

    private static Matrix CreateFlipMatrix(ShapeStyle3 style)
    {
        float centerX = style.armn() + style.armr().Width / 2f;
        float centerY = style.armo() + style.armr().Height / 2f;

        // Each mirrored axis gets scale -1 and an offset of twice the centre, so x maps to
        // 2*centerX - x and the centre stays where it is.
        int scaleX = style.arno() ? -1 : 1;
        Matrix matrix = new Matrix(
            scaleX,
            0f,
            0f,
            style.arnn() ? -1 : 1,
            style.arno() ? centerX * 2f : 0f,
            style.arnn() ? centerY * 2f : 0f);

        // RotateAt prepends by default, so points are rotated about the centre before they are
        // mirrored. When exactly one axis is mirrored the angle is negated, so the visible turn
        // keeps its direction.
        matrix.RotateAt((float)(style.arno() ^ style.arnn() ? -style.armq() : style.armq()), new PointF(centerX, centerY));
        return matrix;
    }
}
