/*
 * Computes a padded bounding rectangle for a shape from three, four or two control points taken
 * from style.appw.lsm, or from built-in fractions when that list is null or too short. Each point
 * is a fraction of the apqk() extent on x and of the apql() extent on y. Any overhang past 0 or
 * past those extents is added to the size. The rectangle keeps its origin at (apqn(), apqo()) and
 * is then grown on every side by half of apqt().ajfw().
 */
using System;
using System.Drawing;

internal partial struct DrawingHelper
{
    /// <summary>
    /// Uses three points, with lsm pairs (5,4), (1,0) and (3,2) as (x, y). The odd index gives x
    /// and the even index gives y.
    /// </summary>
    internal static RectangleF CalculateBorderRect(ShapeStyle style)
    {
        float x1 = 0f;
        float y1 = 0f;
        float x2 = 0f;
        float y2 = 0f;
        float x3 = 0f;
        float y3 = 0f;

        // Index 5 is read below, so the list needs at least six entries; with five or fewer, or no
        // appw at all, the fixed defaults are used instead.
        if (style.appw == null || style.appw.lsm.Count <= 5)
        {
            x1 = -0.46667f * style.apqk();
            y1 = 1.125f * style.apql();
            x2 = -0.08333f * style.apqk();
            y2 = 0.1875f * style.apql();
            x3 = -0.16667f * style.apqk();
            y3 = 0.1875f * style.apql();
        }
        else
        {
            // Each list value is divided by 100000 and scaled, so 50000 on an extent of 80 gives
            // 40. Convert.ToSingle throws if an entry cannot be converted to a number.
            x1 = Convert.ToSingle(style.appw.lsm[5]) / 100000f * style.apqk();
            y1 = Convert.ToSingle(style.appw.lsm[4]) / 100000f * style.apql();
            x2 = Convert.ToSingle(style.appw.lsm[1]) / 100000f * style.apqk();
            y2 = Convert.ToSingle(style.appw.lsm[0]) / 100000f * style.apql();
            x3 = Convert.ToSingle(style.appw.lsm[3]) / 100000f * style.apqk();
            y3 = Convert.ToSingle(style.appw.lsm[2]) / 100000f * style.apql();
        }

        float extraWidth = 0f;
        float minX = Math.Min(x1, Math.Min(x2, x3));
        float maxX = Math.Max(x1, Math.Max(x2, x3));
        // Default trace with apqk() = 60: the x values are about -28, -5 and -10. minX is about
        // -28, so extraWidth is about 28, and maxX stays below 60, so nothing is added on that
        // side.
        if (minX < 0f)
        {
            extraWidth += -minX;
        }
        if (maxX > style.apqk())
        {
            extraWidth += maxX - style.apqk();
        }

        float extraHeight = 0f;
        float minY = Math.Min(y1, Math.Min(y2, y3));
        float maxY = Math.Max(y1, Math.Max(y2, y3));
        if (minY < 0f)
        {
            extraHeight += -minY;
        }
        // Default trace with apql() = 80: maxY is 1.125 * 80 = 90, which exceeds 80 by 10. minY is
        // 15 and positive, so extraHeight is 10.
        if (maxY > style.apql())
        {
            extraHeight += maxY - style.apql();
        }

        // A negative overhang widens the rectangle without moving x or y to the left; both
        // overhang amounts end up in width and height only.
        RectangleF rect = new RectangleF(style.apqn(), style.apqo(), style.apqk() + extraWidth, style.apql() + extraHeight);
        // Inflate moves the origin out by half of ajfw() and grows each dimension by the full
        // ajfw(). With ajfw() = 2, x drops by 1 and the width rises by 2.
        rect.Inflate(style.apqt().ajfw() / 2f, style.apqt().ajfw() / 2f);
        return rect;
    }

    /// <summary>
    /// Same bounding steps with four points: lsm pairs (1,0), (3,2), (5,4) and (7,6) as (x, y).
    /// </summary>
    internal static RectangleF CalculateDetailedRect(ShapeStyle style)
    {
        float x1 = 0f;
        float y1 = 0f;
        float x2 = 0f;
        float y2 = 0f;
        float x3 = 0f;
        float y3 = 0f;
        float x4 = 0f;
        float y4 = 0f;

        // Index 7 is read, so at least eight entries are required before the list replaces the
        // defaults.
        if (style.appw == null || style.appw.lsm.Count <= 7)
        {
            x1 = -0.08333f * style.apqk();
            y1 = 0.1875f * style.apql();
            x2 = -0.16667f * style.apqk();
            y2 = 0.1875f * style.apql();
            x3 = -0.16667f * style.apqk();
            y3 = 1f * style.apql();
            x4 = -0.08333f * style.apqk();
            y4 = 1.12963f * style.apql();
        }
        else
        {
            x1 = Convert.ToSingle(style.appw.lsm[1]) / 100000f * style.apqk();
            y1 = Convert.ToSingle(style.appw.lsm[0]) / 100000f * style.apql();
            x2 = Convert.ToSingle(style.appw.lsm[3]) / 100000f * style.apqk();
            y2 = Convert.ToSingle(style.appw.lsm[2]) / 100000f * style.apql();
            x3 = Convert.ToSingle(style.appw.lsm[5]) / 100000f * style.apqk();
            y3 = Convert.ToSingle(style.appw.lsm[4]) / 100000f * style.apql();
            x4 = Convert.ToSingle(style.appw.lsm[7]) / 100000f * style.apqk();
            y4 = Convert.ToSingle(style.appw.lsm[6]) / 100000f * style.apql();
        }

        float extraWidth = 0f;
        // With the defaults, minX is -0.16667 * apqk(), giving that much extra width. maxY is
        // 1.12963 * apql(), giving 0.12963 * apql() extra height.
        float minX = Math.Min(x4, Math.Min(x1, Math.Min(x2, x3)));
        float maxX = Math.Max(x4, Math.Max(x1, Math.Max(x2, x3)));
        if (minX < 0f)
        {
            extraWidth += -minX;
        }
        if (maxX > style.apqk())
        {
            extraWidth += maxX - style.apqk();
        }

        float extraHeight = 0f;
        float minY = Math.Min(y4, Math.Min(y1, Math.Min(y2, y3)));
        float maxY = Math.Max(y4, Math.Max(y1, Math.Max(y2, y3)));
        if (minY < 0f)
        {
            extraHeight += -minY;
        }
        if (maxY > style.apql())
        {
            extraHeight += maxY - style.apql();
        }

        RectangleF rect = new RectangleF(style.apqn(), style.apqo(), style.apqk() + extraWidth, style.apql() + extraHeight);
        rect.Inflate(style.apqt().ajfw() / 2f, style.apqt().ajfw() / 2f);
        return rect;
    }

    /// <summary>
    /// Two-point variant that needs at least four list entries, since index 3 is the highest one
    /// read.
    /// </summary>
    internal static RectangleF CalculateCompactRect(ShapeStyle style)
    {
        float x1 = 0f;
        float x2 = 0f;
        float y1 = 0f;
        float y2 = 0f;

        if (style.appw == null || style.appw.lsm.Count <= 3)
        {
            x1 = -0.08333f * style.apqk();
            x2 = -0.38333f * style.apqk();
            y1 = 0.1875f * style.apql();
            y2 = 1.125f * style.apql();
        }
        else
        {
            // lsm[1] and lsm[3] give the x values, lsm[0] and lsm[2] the y values.
            x1 = Convert.ToSingle(style.appw.lsm[1]) / 100000f * style.apqk();
            x2 = Convert.ToSingle(style.appw.lsm[3]) / 100000f * style.apqk();
            y1 = Convert.ToSingle(style.appw.lsm[0]) / 100000f * style.apql();
            y2 = Convert.ToSingle(style.appw.lsm[2]) / 100000f * style.apql();
        }

        float extraWidth = 0f;
        float minX = Math.Min(x1, x2);
        float maxX = Math.Max(x1, x2);
        // With the defaults, x2 = -0.38333 * apqk() is the minimum, so the width grows by 0.38333
        // * apqk(). y2 = 1.125 * apql() adds 0.125 * apql() to the height.
        if (minX < 0f)
        {
            extraWidth += -minX;
        }
        if (maxX > style.apqk())
        {
            extraWidth += maxX - style.apqk();
        }

        float extraHeight = 0f;
        float minY = Math.Min(y2, y1);
        float maxY = Math.Max(y2, y1);
        if (minY < 0f)
        {
            extraHeight += -minY;
        }
        if (maxY > style.apql())
        {
            extraHeight += maxY - style.apql();
        }

        RectangleF rect = new RectangleF(style.apqn(), style.apqo(), style.apqk() + extraWidth, style.apql() + extraHeight);
        rect.Inflate(style.apqt().ajfw() / 2f, style.apqt().ajfw() / 2f);
        return rect;
    }

    /// <summary>
    /// Performs exactly the computation of CalculateBorderRect, with the same point order, the same
    /// defaults and the same six-entry threshold. Both must be changed together if they are meant
    /// to stay equal.
    /// </summary>
    internal static RectangleF CalculateStandardRect(ShapeStyle style)
    {
        float x1 = 0f;
        float y1 = 0f;
        float x2 = 0f;
        float y2 = 0f;
        float x3 = 0f;
        float y3 = 0f;

        if (style.appw == null || style.appw.lsm.Count <= 5)
        {
            x1 = -0.46667f * style.apqk();
            y1 = 1.125f * style.apql();
            x2 = -0.08333f * style.apqk();
            y2 = 0.1875f * style.apql();
            x3 = -0.16667f * style.apqk();
            y3 = 0.1875f * style.apql();
        }
        else
        {
            x1 = Convert.ToSingle(style.appw.lsm[5]) / 100000f * style.apqk();
            y1 = Convert.ToSingle(style.appw.lsm[4]) / 100000f * style.apql();
            x2 = Convert.ToSingle(style.appw.lsm[1]) / 100000f * style.apqk();
            y2 = Convert.ToSingle(style.appw.lsm[0]) / 100000f * style.apql();
            x3 = Convert.ToSingle(style.appw.lsm[3]) / 100000f * style.apqk();
            y3 = Convert.ToSingle(style.appw.lsm[2]) / 100000f * style.apql();
        }

        // Overhang on both sides adds up. For example, x values of -10 and 70 against an extent of
        // 60 give 10 + 10 = 20 extra width.
        float extraWidth = 0f;
        float minX = Math.Min(x1, Math.Min(x2, x3));
        float maxX = Math.Max(x1, Math.Max(x2, x3));
        if (minX < 0f)
        {
            extraWidth += -minX;
        }
        if (maxX > style.apqk())
        {
            extraWidth += maxX - style.apqk();
        }

        float extraHeight = 0f;
        float minY = Math.Min(y1, Math.Min(y2, y3));
        float maxY = Math.Max(y1, Math.Max(y2, y3));
        if (minY < 0f)
        {
            extraHeight += -minY;
        }
        if (maxY > style.apql())
        {
            extraHeight += maxY - style.apql();
        }

        RectangleF rect = new RectangleF(style.apqn(), style.apqo(), style.apqk() + extraWidth, style.apql() + extraHeight);
        rect.Inflate(style.apqt().ajfw() / 2f, style.apqt().ajfw() / 2f);
        return rect;
    }
}
