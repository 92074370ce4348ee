/*
 * Measures the bounding box of a GraphicsPath's points and turns the difference between that box
 * and a given width and height into scaled values, written back through the ref parameters. Both
 * path methods scan the points once for their minimum and maximum. They then pass their two
 * differences to TryConvertUnits, which scales them by the context's unit and its dpiX and dpiY
 * values. Width and height are left unchanged, and false is returned, when the path has no points
 * or the unit is World or not handled.
 */
using System.Drawing;

using System.Drawing.Drawing2D;

internal class PathBoundsHelper
{

    /// <summary>
    /// Measures from the origin rather than from minX. A negative minX shifts the box so its left
    /// edge sits at 0, while a positive minX stays as blank space. For points from -2 to 8 and
    /// width 6, offsetX is 2 and the X difference is 2 + 8 - 6 = 4; points from 2 to 8 give 0 + 8 -
    /// 6 = 2.
    /// </summary>
    public static bool TryAlignPathBounds(RenderContext2 context, GraphicsPath path, ref float width, ref float height)
    {

        // An empty path has no first point to seed the bounds, so the method stops before indexing
        // Points[0].
        if (path.PathData.Points.Length <= 0)
        {

            return false;

        }

        // Seeding all four bounds from the first point lets the loop start at index 1 and keeps
        // the bounds correct even when every coordinate is negative.
        float maxX = path.PathData.Points[0].X;

        float maxY = path.PathData.Points[0].Y;

        float minX = path.PathData.Points[0].X;

        float minY = path.PathData.Points[0].Y;

        int length = path.PathData.Points.Length;

        PointF[] points = path.PathData.Points;

        for (int index = 1; index < length; index++)
        {

            if (points[index].X < minX)
            {

                minX = points[index].X;

            }

            if (points[index].Y < minY)
            {

                minY = points[index].Y;

            }

            if (points[index].X > maxX)
            {

                maxX = points[index].X;

            }

            if (points[index].Y > maxY)
            {

                maxY = points[index].Y;

            }

        }

        float offsetX;

        if (minX < 0f)
        {

            offsetX = -minX;

        }
        else
        {

            offsetX = 0f;

        }

        float offsetY;

        if (minY < 0f)
        {

            offsetY = -minY;

        }
        else
        {

            offsetY = 0f;

        }

        // The incoming width and height are subtracted here and then overwritten with the
        // converted result, so callers get back the converted difference, not a size.
        return TryConvertUnits(context, offsetX + maxX - width, offsetY + maxY - height, ref width, ref height);

    }

    public static bool TryOffsetPath(RenderContext2 context, GraphicsPath path, ref float width, ref float height)
    {

        if (path.PathData.Points.Length <= 0)
        {

            return false;

        }

        PointF[] points = path.PathData.Points;

        float maxX = path.PathData.Points[0].X;

        float maxY = path.PathData.Points[0].Y;

        float minX = path.PathData.Points[0].X;

        float minY = path.PathData.Points[0].Y;

        int length = path.PathData.Points.Length;

        for (int index = 1; index < length; index++)
        {

            if (points[index].X < minX)
            {

                minX = points[index].X;

            }

            if (points[index].Y < minY)
            {

                minY = points[index].Y;

            }

            if (points[index].X > maxX)
            {

                maxX = points[index].X;

            }

            if (points[index].Y > maxY)
            {

                maxY = points[index].Y;

            }

        }

        // The extent is max minus min, so points from 2 to 8 with width 6 give 0.
        float deltaX = (maxX - minX) - width;

        float deltaY = (maxY - minY) - height;

        return TryConvertUnits(context, deltaX, deltaY, ref width, ref height);

    }

    /// <summary>
    /// Scales x and y by the context's unit and DPI values; resultX and resultY are written only
    /// when it returns true.
    /// </summary>
    public static bool TryConvertUnits(RenderContext2 context, float x, float y, ref float resultX, ref float resultY)
    {

        GraphicsUnit unit = context.__n4fc82b26aecb47d2868c4efb();

        float dpiX = context.__n7902699be42c8a8e46fbbb45();

        float dpiY = context.__n2c624232cdd221771294dfbb();

        switch (unit)
        {

            // World has no fixed physical size here, so no conversion is made and the results keep
            // their old values.
            case GraphicsUnit.World:
                {

                    return false;

                }

            case GraphicsUnit.Display:
            // Display and Pixel pass the values through unscaled.
            case GraphicsUnit.Pixel:
                {

                    resultX = x;

                    resultY = y;

                    return true;

                }

            case GraphicsUnit.Point:
                {

                    // A point is 1/72 inch, so with dpiX 96 an x of 72 gives 96.
                    resultX = 0.013888889f * dpiX * x;

                    resultY = 0.013888889f * dpiY * y;

                    return true;

                }

            case GraphicsUnit.Inch:
                {

                    resultX = dpiX * x;

                    resultY = dpiY * y;

                    return true;

                }

            case GraphicsUnit.Document:
                {

                    // Document units are 1/300 inch, so with dpiX 96 an x of 300 gives 96.
                    resultX = (0.0033333334f * dpiX) * x;

                    resultY = (0.0033333334f * dpiY) * y;

                    return true;

                }

            case GraphicsUnit.Millimeter:
                {

                    // An inch is 25.4 millimetres, so with dpiX 96 an x of 25.4 gives about 96.
                    resultX = (0.03937008f * dpiX) * x;

                    resultY = (0.03937008f * dpiY) * y;

                    return true;

                }

            // Any other unit value fails without touching the results.
            default:
                {

                    return false;

                }

        }

    }

}
