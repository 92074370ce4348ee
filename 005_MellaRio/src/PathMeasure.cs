/*
 * Measures how far a GraphicsPath's points extend, subtracts the caller's incoming width and
 * height, and converts the difference into device units through ConvertToDeviceUnits.
 * MeasureFromOrigin measures from the origin and counts negative coordinates as extra extent,
 * while MeasureBounds uses maximum minus minimum. Both return false for a path with no points, and
 * the conversion returns false for World or any unit it does not handle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
internal class PathMeasure
{
    public static bool MeasureFromOrigin(RenderContext context, GraphicsPath path, ref float width, ref float height)
    {
        float maxX, maxY, minX, minY;
        int count;
        PointF[] points;
        int i;

        // An empty path returns false and leaves width and height unchanged.
        if (path.PathData.Points.Length <= 0)
            return false;

        maxX = path.PathData.Points[0].X;
        maxY = path.PathData.Points[0].Y;
        minX = path.PathData.Points[0].X;
        minY = path.PathData.Points[0].Y;

        count = path.PathData.Points.Length;
        points = path.PathData.Points;

        // The loop starts at index 1 because point 0 already seeded all four extremes.
        for (i = 1; i < count; i++)
        {
            if (points[i].X > maxX)
                maxX = points[i].X;
            if (points[i].X < minX)
                minX = points[i].X;

            if (points[i].Y > maxY)
                maxY = points[i].Y;
            if (points[i].Y < minY)
                minY = points[i].Y;
        }

        // A negative minimum becomes its magnitude and a non-negative one becomes 0, so x from -5
        // to 20 gives 25, but x from 5 to 20 gives 20 because it is measured from the origin.
        if (minX < 0)
            minX = -minX;
        else
            minX = 0;
        if (minY < 0)
            minY = -minY;
        else
            minY = 0;

        // width and height are overwritten only when the conversion succeeds.
        return ConvertToDeviceUnits(context, minX + maxX - width, minY + maxY - height, ref width, ref height);
    }

    public static bool MeasureBounds(RenderContext context, GraphicsPath path, ref float width, ref float height)
    {
        PointF[] points;
        float maxX, maxY, minX, minY;
        int count, i;

        if (path.PathData.Points.Length <= 0)
            return false;

        points = path.PathData.Points;

        maxX = path.PathData.Points[0].X;
        maxY = path.PathData.Points[0].Y;
        minX = path.PathData.Points[0].X;
        minY = path.PathData.Points[0].Y;

        count = path.PathData.Points.Length;

        // Unlike MeasureFromOrigin, the extent here ignores the origin, so x from 5 to 20 gives
        // 15.
        for (i = 1; i < count; i++)
        {
            if (points[i].X > maxX)
                maxX = points[i].X;

            if (points[i].Y > maxY)
                maxY = points[i].Y;

            if (points[i].X < minX)
                minX = points[i].X;

            if (points[i].Y < minY)
                minY = points[i].Y;
        }

        // The minimum is subtracted from the maximum, and the incoming width and
        // height are taken off.
        return ConvertToDeviceUnits(context, maxX - minX - width, maxY - minY - height, ref width, ref height);
    }

    public static bool ConvertToDeviceUnits(RenderContext context, float sizeX, float sizeY, ref float resultX, ref float resultY)
    {
        // For Millimeter with scaleX 96, a size of 25.4 becomes 0.03937008 * 96 * 25.4 ≈ 96.
        GraphicsUnit unit = context.__ne629fa6598d732768f7c726b();

        float scaleX = context.__n7902699be42c8a8e46fbbb45();
        float scaleY = context.__n2c624232cdd221771294dfbb();

        // For World, and for any unit that no branch handles, the method returns false and leaves
        // resultX and resultY untouched.
        if (unit != GraphicsUnit.World)
        {
            // 1 inch == 72 points.
            // 1.0/72 = 0.013888888888 inch per point.

            if (unit == GraphicsUnit.Inch)
            {
                resultX = scaleX * sizeX;
                resultY = scaleY * sizeY;
                return true;
            }
            else if (unit == GraphicsUnit.Document)
            {
                resultX = 0.0033333334f * scaleX * sizeX; // 1 document unit == 1/300 inch.
                resultY = 0.0033333334f * scaleY * sizeY;
                return true;
            }
            else if (unit == GraphicsUnit.Pixel || unit == GraphicsUnit.Display)
            {
                // Pixel and Display pass the size through without applying either scale.
                resultX = sizeX;
                resultY = sizeY;
                return true;
            }
            else if (unit == GraphicsUnit.Millimeter)
            {
                resultX = 0.03937008f * scaleX * sizeX; // 1 mm == 1.0/25.4 inch.
                resultY = 0.03937008f * scaleY * sizeY;
                return true;
            }
            else if (unit == GraphicsUnit.Point)
            {
                resultX = 0.013888889f * scaleX * sizeX;
                resultY = 0.013888889f * scaleY * sizeY;
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }
}
