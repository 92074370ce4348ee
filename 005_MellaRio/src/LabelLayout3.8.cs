/*
 * Computes layout geometry for a shape described by a ShapeStyle5. GetShapeBounds builds a fixed
 * custom geometry from the shape's first two adjust values and renders it into the shape's own
 * left, top, width and height. It takes the bounds of the first resulting path and pads them by
 * the line width. GetTextRectangle returns the size of the axis-aligned box around the shape's
 * bounds after rotation. GetFlipMatrix builds a mirror-and-rotate transform about the shape's
 * centre.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core;

internal partial struct LabelLayout3
{
    /// <summary>
    /// Runs once, before any static member of the struct is first used, and creates DefaultFont at
    /// size 8.
    /// </summary>
    static LabelLayout3()
    {
        DefaultFont = new Font(StringFormat.GenericTypographic.FormatFlags == StringFormatFlags.NoClip ? String.Empty : String.Empty, 8);
    }

    /// <summary>
    /// Returns the outline's bounding box in the shape's coordinates, grown on every side by the
    /// stroke width.
    /// </summary>
    internal static RectangleF GetShapeBounds(ShapeStyle5 shapeLayout)
    {
        long[] ajValues = { 0, 0 };
        // Both adjust values are used only when at least two exist; with zero or one value, both
        // guides fall back to 50000.
        if (shapeLayout.Geometry != null && shapeLayout.Geometry.AdjustValues.Count > 1)
        {
            ajValues[0] = Convert.ToInt64(shapeLayout.Geometry.AdjustValues[0]);
            ajValues[1] = Convert.ToInt64(shapeLayout.Geometry.AdjustValues[1]);
        }
        else
        {
            ajValues[0] = ajValues[1] = 50000;
        }
        Snapshot[] zalnenor = {
             new Snapshot(StringFormat.GenericTypographic.FormatFlags == StringFormatFlags.NoClip ? String.Empty : String.Empty, ajValues[0]),
             new Snapshot(StringFormat.GenericTypographic.FormatFlags == StringFormatFlags.NoClip ? String.Empty : String.Empty, ajValues[1]),
        };

        // The segment, handle and path tables are fixed, so only the two adjust values and the
        // shape's rectangle change the result.
        SegmentRecord[] segments = {
             new SegmentRecord(String.Empty, ContentKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000, false),
             new SegmentRecord(String.Empty, ContentKind.AddDivide, -27273042329612L, -27273042329610L, 2, false),
             new SegmentRecord(String.Empty, ContentKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000, false),
             new SegmentRecord(String.Empty, ContentKind.AddDivide, -27273042329609L, -27273042329614L, 2, false),
        };

        AxisLayout[] handles = {
             new AxisLayout(false,27273042316901L,-2147483647L ,2147483647L ,long.MaxValue,long.MaxValue ,long.MaxValue,-27273042329612L ,-27273042329615L ),
             new AxisLayout(false,long.MaxValue,long.MaxValue, long.MaxValue,27273042316902L ,-2147483647L ,2147483647L ,-27273042329613L ,-27273042329614L ),
        };

        ChartSeriesData[] paths = {
             new ChartSeriesData(new CommentVisibility[]{
                                    CommentVisibility.MoveTo, CommentVisibility.LineTo, CommentVisibility.LineTo, CommentVisibility.LineTo, CommentVisibility.LineTo},
                        new long[]{
                          -27273042329608L,-27273042329609L, -27273042329612L, -27273042329609L,-27273042329612L, -27273042329614L, -27273042329610L, -27273042329614L,-27273042329610L, -27273042329611L
                        },
                        0,0,FillMode4.Normal,true,true)
        };

        ShapeGeometry custom = new ShapeGeometry(
            zalnenor,
            segments,
            null,
            handles,
            paths,
            new ValueRange(-27273042329608L, -27273042329609L),
            new ValueRange(-27273042329610L, -27273042329611L));

        custom.State(RenderMode.Default);

        float left = shapeLayout.GetLeft(),
            top = shapeLayout.GetTop(),
            width = shapeLayout.GetBounds().Width,
            height = shapeLayout.GetBounds().Height;

        RectangleF input = new RectangleF(left, top, width, height);


        // Only the first path built from the geometry is measured.
        GraphicsPath path = custom.BuildPaths(input.X, input.Y, input.Width, input.Height)[0];

        RectangleF bounds = PathConverter.GetPathBoundsElement(path);
        // Inflate adds the width on each side: bounds 100x50 at (0,0) with a line width of 2
        // become 104x54 at (-2,-2).
        bounds.Inflate(shapeLayout.GetLineFormat().GetWidth(), shapeLayout.GetLineFormat().GetWidth());

        return new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
    }

    /// <summary>
    /// The result always has origin (0,0), so only its size is meaningful. For 200x100 bounds
    /// rotated 30°, beta is 30, c = 200·0.5 + 100·0.866 = 186.6 and d = 200·0.866 + 100·0.5 =
    /// 223.2, giving 223.2 wide and 186.6 high.
    /// </summary>
    internal static RectangleF GetTextRectangle(ShapeStyle5 shapeLayout)
    {
        double left, right;
        double limit;
        RectangleF bounds = shapeLayout.GetBounds();
        float rotation = shapeLayout.GetRotation();
        double w = bounds.Width;
        double h = bounds.Height;
        double a = AngleConversion.RadiansToDegrees(Math.Atan(bounds.Height / (double)bounds.Width));

        double alpa2 = a + rotation;

        // Each 90° band swaps which side pairs with sine or cosine. Since alpha1 = limit − a −
        // rotation, beta simplifies to rotation − (limit − 90), so the angle a cancels out.
        if (rotation <= 90)
        {
            left = w;
            right = h;
            limit = 90;
        }
        else if (rotation <= 180)
        {
            left = h;
            right = w;
            limit = 180;
        }
        else if (rotation <= 270)
        {
            left = w;
            right = h;
            limit = 270;
        }
        else
        {
            left = h;
            right = w;
            limit = 360;
        }

        double alpha1 = limit - alpa2;
        double beta = 90 - a - alpha1;

        double c = left * Math.Sin(AngleConversion.DegreesToRadians(beta)) + right * Math.Cos(AngleConversion.DegreesToRadians(beta));
        double d = left * Math.Cos(AngleConversion.DegreesToRadians(beta)) + right * Math.Sin(AngleConversion.DegreesToRadians(beta));

        RectangleF rectF = new RectangleF(0, 0, (float)d, (float)c);
        return rectF;
    }

    /// <summary>
    /// Mirrors the shape about its centre for each flip axis, then rotates it about that centre.
    /// </summary>
    private static Matrix GetFlipMatrix(ShapeStyle5 shapeLayout)
    {
        float cx, cy;
        cx = shapeLayout.GetLeft() + shapeLayout.GetBounds().Width / 2f;
        cy = shapeLayout.GetTop() + shapeLayout.GetBounds().Height / 2f;

        // A negative scale plus an offset of twice the centre maps x to 2·cx − x: with left 10 and
        // width 20, cx is 20 and x = 10 maps to 30.
        Matrix xForm = new Matrix(shapeLayout.IsFlipHorizontal() ? -1 : 1, 0, 0, shapeLayout.IsFlipVertical() ? -1 : 1, shapeLayout.IsFlipHorizontal() ? cx * 2 : 0, shapeLayout.IsFlipVertical() ? cy * 2 : 0);

        // RotateAt prepends, so points are rotated before they are mirrored. With exactly one flip
        // the angle is negated, because a single mirror reverses the rotation's direction.
        xForm.RotateAt(shapeLayout.IsFlipHorizontal() ^ shapeLayout.IsFlipVertical() ? -shapeLayout.GetRotation() : shapeLayout.GetRotation(), new PointF(cx, cy));
        return xForm;
    }

}
