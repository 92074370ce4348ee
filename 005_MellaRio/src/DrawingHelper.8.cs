/*
 * Geometry helpers that work only from the ShapeStyle passed in and share no state. GetShapeBounds
 * builds a fixed set of parameter, guide, line and fill records around two adjust values. It lays
 * them over the style's rectangle and returns the bounds of the first path, widened by a
 * style-supplied amount. GetRotatedBounds computes the size of the box around the style's
 * rectangle after rotation. CreateTransform builds a mirror-and-rotate matrix about the
 * rectangle's centre.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct DrawingHelper
{
    internal static RectangleF GetShapeBounds(ShapeStyle style)
    {
        // Both adjust values default to 50000 when the style has no appw; when appw is present,
        // lsm must hold at least one entry, and the second value falls back to 50000 when lsm
        // holds only one.
        long adjust1;
        long adjust2;
        if (style.appw == null)
        {
            adjust1 = 50000L;
            adjust2 = 50000L;
        }
        else
        {
            adjust1 = Convert.ToInt64(style.appw.lsm[0]);
            adjust2 = (style.appw.lsm.Count > 1) ? Convert.ToInt64(style.appw.lsm[1]) : 50000L;
        }
        int nameKey = 15;
        // The two parameter records carry the adjust values into the geometry; the same long
        // constants recur across the guide, line and fill tables below, so keep them consistent
        // when editing any one table.
        RecordGroup[] pars = new RecordGroup[2];
        pars[0] = new RecordGroup(RecordTableEnumerator.b("", nameKey), adjust1);
        pars[1] = new RecordGroup(RecordTableEnumerator.b("", nameKey), adjust2);
        Formula2[] contours = new Formula2[4];
        contours[0] = new Formula2(RecordTableEnumerator.b("", nameKey), GuideOperation.atra, -27273042329602L, 27273042316901L, 100000L, false);
        contours[1] = new Formula2(RecordTableEnumerator.b("", nameKey), GuideOperation.attw, -27273042329612L, -27273042329610L, 2L, false);
        contours[2] = new Formula2(RecordTableEnumerator.b("", nameKey), GuideOperation.atra, -27273042329603L, 27273042316902L, 100000L, false);
        contours[3] = new Formula2(RecordTableEnumerator.b("", nameKey), GuideOperation.attw, -27273042329609L, -27273042329614L, 2L, false);
        GeometryRecord[] lines = new GeometryRecord[2];
        lines[0] = new GeometryRecord(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329615L);
        lines[1] = new GeometryRecord(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329613L, -27273042329614L);
        FillRecord[] segments = new FillRecord[1];
        segments[0] = new FillRecord(new LineStyle5[]
        {
            LineStyle5.attz,
            LineStyle5.attx,
            LineStyle5.attx,
            LineStyle5.attx,
            LineStyle5.attx
        }, new long[]
        {
            -27273042329608L,
            -27273042329609L,
            -27273042329612L,
            -27273042329609L,
            -27273042329612L,
            -27273042329614L,
            -27273042329610L,
            -27273042329614L,
            -27273042329610L,
            -27273042329611L
        }, 0L, 0L, default(FillMode3), true, true);
        ShapeGeometry geometry = new ShapeGeometry(pars, contours, null, lines, segments, new Dimensions(-27273042329608L, -27273042329609L), new Dimensions(-27273042329610L, -27273042329611L));
        geometry.azih(default(LayoutMode));
        float left = style.apqn();
        float top = style.apqo();
        float width = style.apqr().Width;
        float height = style.apqr().Height;
        RectangleF rectangleF = new RectangleF(left, top, width, height);
        // BuildPaths receives the style's own position and size, so the paths share its
        // coordinates; only the first path's bounds are used, and Inflate adds the ajfw amount on
        // every side, so a value of 2 grows both width and height by 4.
        GraphicsPath[] array = geometry.BuildPaths(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        RectangleF r = PathConverter.acdv(array[0]);
        r.Inflate(style.apqt().ajfw(), style.apqt().ajfw());
        return new RectangleF(r.X, r.Y, r.Width, r.Height);
    }

    internal static RectangleF GetRotatedBounds(ShapeStyle style)
    {
        RectangleF rectangleF = style.apqr();
        float f = style.apqq();
        float width = rectangleF.Width;
        float height = rectangleF.Height;
        // Because angle below works out to 90 - quadrantLimit + f, this diagonal angle cancels and
        // has no effect on the result; only f and the branch it falls into matter.
        double diagonalAngle = AngleConverter2.afdv(Math.Atan((double)rectangleF.Height / (double)rectangleF.Width));
        double rotation = (double)f;
        double totalAngle = diagonalAngle + rotation;
        float right;
        float topRight;
        // For f above 90 up to 180, or above 270, width and height swap roles; any f at or below
        // 90, negative values included, takes the first branch.
        if (f <= 90f)
        {
            right = width;
            topRight = height;
        }
        else if (f <= 180f)
        {
            right = height;
            topRight = width;
        }
        else if (f <= 270f)
        {
            right = width;
            topRight = height;
        }
        else
        {
            right = height;
            topRight = width;
        }
        double quadrantLimit;
        if (f <= 90f)
        {
            quadrantLimit = 90.0;
        }
        else if (f <= 180f)
        {
            quadrantLimit = 180.0;
        }
        else if (f <= 270f)
        {
            quadrantLimit = 270.0;
        }
        else
        {
            quadrantLimit = 360.0;
        }
        // Example: f = 120 gives quadrantLimit 180 and angle 30, with right = height and topRight
        // = width; f = 45 gives angle 45 with no swap.
        double remaining = quadrantLimit - totalAngle;
        double angle = 90.0 - diagonalAngle - remaining;
        // Each side of the box is the sum of both projected sides of the reduced angle, and the
        // box is returned at the origin rather than at the shape's position.
        float boundsHeight = (float)((double)right * Math.Sin(AngleConverter2.afdu(angle)) + (double)topRight * Math.Cos(AngleConverter2.afdu(angle)));
        float boundsWidth = (float)((double)right * Math.Cos(AngleConverter2.afdu(angle)) + (double)topRight * Math.Sin(AngleConverter2.afdu(angle)));
        return new RectangleF(0f, 0f, boundsWidth, boundsHeight);
    }

    private static Matrix CreateTransform(ShapeStyle style)
    {
        float x = style.apqn() + style.apqr().Width / 2f;
        float y = style.apqo() + style.apqr().Height / 2f;
        // A -1 scale with a translation of twice the centre mirrors about the centre, so a point
        // at centre + d moves to centre - d; apro drives the horizontal flip and aprn the vertical
        // one.
        Matrix result = new Matrix(style.apro() ? -1f : 1f, 0f, 0f, (!style.aprn()) ? 1f : -1f, (!style.apro()) ? 0f : (x * 2f), (!style.aprn()) ? 0f : (y * 2f));
        // RotateAt prepends by default, so points are rotated about the centre before being
        // mirrored; with exactly one flip active the angle is negated, because a single mirror
        // reverses the turning direction, while two flips leave it unchanged.
        result.RotateAt((style.apro() ^ style.aprn()) ? (-style.apqq()) : style.apqq(), new PointF(x, y));
        return result;
    }
}
