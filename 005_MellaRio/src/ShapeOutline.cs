/*
 * Builds the outline path for a shape whose rectangle has some corners cut off diagonally. The cut
 * sizes come from the values in DrawingState.aqep.mdr, and DrawingState.aqec chooses which corners
 * each size applies to. With no aqep, a fixed cut of 0.16 of the shorter side is used. Vertices
 * are listed in order around the rectangle, clockwise with y pointing down, and AddClosedLines
 * joins them into one closed figure.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

#pragma warning disable
internal class ShapeOutline : ShapeBase
{
    internal ShapeOutline(RenderContext context, float width, float height, ShapeStyle style)
        : base(context, width, height, style)
    {
    }

    /// <summary>
    /// Returns a new path on every call. Either six or eight vertices are filled in, depending on
    /// how many of the two cut sizes are nonzero, or a plain rectangle is added when both are zero.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        // num2 is the cut from the first adjustment value and num the cut from the second, both in
        // the same units as bounds.
        float num = 0f;
        float num2 = 0f;
        GraphicsPath graphicsPath = new GraphicsPath();
        // The six-point array is used when only one cut size applies and the eight-point array
        // when both do.
        PointF[] array = new PointF[6];
        PointF[] array2 = new PointF[8];
        if (DrawingState.aqep != null)
        {
            if (DrawingState.aqep.mdr.Count > 0)
            {
                // Adjustment values are in hundred-thousandths of the shorter side. For bounds 200
                // by 100 and a value of 25000, num2 = 100 * 25000 / 100000 = 25.
                num2 = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(DrawingState.aqep.mdr[0]) / 100000f;
                // A single adjustment value leaves the second cut at 0, which sends execution to
                // the num2-only branch.
                num = Math.Min(bounds.Width, bounds.Height) * (DrawingState.aqep.mdr.Count > 1 ? Convert.ToSingle(DrawingState.aqep.mdr[1]) : 0f) / 100000f;
            }
            else
            {
                num2 = 0f;
                num = 0f;
            }

            // Only the first cut applies. Each offset vertex pair replaces a corner, for example
            // (Right - num2, Bottom) and (Right, Bottom - num2) replace the bottom-right corner.
            if (num2 != 0f && num == 0f)
            {
                switch (DrawingState.aqec)
                {
                    case 1:
                        array[0] = new PointF(bounds.X, bounds.Y);
                        array[1] = new PointF(bounds.Right, bounds.Y);
                        array[2] = new PointF(bounds.Right, bounds.Bottom - num2);
                        array[3] = new PointF(bounds.Right - num2, bounds.Bottom);
                        array[4] = new PointF(bounds.X, bounds.Bottom);
                        array[5] = new PointF(bounds.X, num2 + bounds.Y);
                        break;
                    case 2:
                        array[0] = new PointF(bounds.X, bounds.Y);
                        array[1] = new PointF(bounds.Right - num2, bounds.Y);
                        array[2] = new PointF(bounds.Right, num2 + bounds.Y);
                        array[3] = new PointF(bounds.Right, bounds.Bottom);
                        array[4] = new PointF(num2 + bounds.X, bounds.Bottom);
                        array[5] = new PointF(bounds.X, bounds.Bottom - num2);
                        break;
                    case 3:
                        array[0] = new PointF(num2 + bounds.X, bounds.Y);
                        array[1] = new PointF(bounds.Right, bounds.Y);
                        array[2] = new PointF(bounds.Right, bounds.Bottom - num2);
                        array[3] = new PointF(bounds.Right - num2, bounds.Bottom);
                        array[4] = new PointF(bounds.X, bounds.Bottom);
                        array[5] = new PointF(bounds.X, num2 + bounds.Y);
                        break;
                    case 4:
                        array[0] = new PointF(bounds.X, bounds.Y);
                        array[1] = new PointF(bounds.Right - num2, bounds.Y);
                        array[2] = new PointF(bounds.Right, num2 + bounds.Y);
                        array[3] = new PointF(bounds.Right, bounds.Bottom);
                        array[4] = new PointF(num2 + bounds.X, bounds.Bottom);
                        array[5] = new PointF(bounds.X, bounds.Bottom - num2);
                        break;
                }
                AddClosedLines(graphicsPath, array);
            }
            else if (num2 == 0f && num != 0f)
            {
                // Only the second cut applies. Cases 1 and 3 cut the top-right and bottom-left
                // corners, and cases 2 and 4 cut the top-left and bottom-right corners.
                switch (DrawingState.aqec)
                {
                    case 1:
                        array[0] = new PointF(bounds.X, bounds.Y);
                        array[1] = new PointF(bounds.Right - num, bounds.Y);
                        array[2] = new PointF(bounds.Right, num + bounds.Y);
                        array[3] = new PointF(bounds.Right, bounds.Bottom);
                        array[4] = new PointF(num + bounds.X, bounds.Bottom);
                        array[5] = new PointF(bounds.X, bounds.Bottom - num);
                        break;
                    case 2:
                        array[0] = new PointF(num + bounds.X, bounds.Y);
                        array[1] = new PointF(bounds.Right, bounds.Y);
                        array[2] = new PointF(bounds.Right, bounds.Bottom - num);
                        array[3] = new PointF(bounds.Right - num, bounds.Bottom);
                        array[4] = new PointF(bounds.X, bounds.Bottom);
                        array[5] = new PointF(bounds.X, num + bounds.Y);
                        break;
                    case 3:
                        array[0] = new PointF(bounds.X, bounds.Y);
                        array[1] = new PointF(bounds.Right - num, bounds.Y);
                        array[2] = new PointF(bounds.Right, num + bounds.Y);
                        array[3] = new PointF(bounds.Right, bounds.Bottom);
                        array[4] = new PointF(num + bounds.X, bounds.Bottom);
                        array[5] = new PointF(bounds.X, bounds.Bottom - num);
                        break;
                    case 4:
                        array[0] = new PointF(num + bounds.X, bounds.Y);
                        array[1] = new PointF(bounds.Right, bounds.Y);
                        array[2] = new PointF(bounds.Right, bounds.Bottom - num);
                        array[3] = new PointF(bounds.Right - num, bounds.Bottom);
                        array[4] = new PointF(bounds.X, bounds.Bottom);
                        array[5] = new PointF(bounds.X, num + bounds.Y);
                        break;
                }
                AddClosedLines(graphicsPath, array);
            }
            else if (num2 != 0f && num != 0f)
            {
                // Both cuts apply, so every corner becomes two vertices. In cases 1 and 3, num2
                // trims the top-left and bottom-right corners and num trims the other two. Cases 2
                // and 4 swap the two sizes.
                switch (DrawingState.aqec)
                {
                    case 1:
                        array2[0] = new PointF(num2 + bounds.X, bounds.Y);
                        array2[1] = new PointF(bounds.Right - num, bounds.Y);
                        array2[2] = new PointF(bounds.Right, num + bounds.Y);
                        array2[3] = new PointF(bounds.Right, bounds.Bottom - num2);
                        array2[4] = new PointF(bounds.Right - num2, bounds.Bottom);
                        array2[5] = new PointF(num + bounds.X, bounds.Bottom);
                        array2[6] = new PointF(bounds.X, bounds.Bottom - num);
                        array2[7] = new PointF(bounds.X, num2 + bounds.Y);
                        break;
                    case 2:
                        array2[0] = new PointF(num + bounds.X, bounds.Y);
                        array2[1] = new PointF(bounds.Right - num2, bounds.Y);
                        array2[2] = new PointF(bounds.Right, num2 + bounds.Y);
                        array2[3] = new PointF(bounds.Right, bounds.Bottom - num);
                        array2[4] = new PointF(bounds.Right - num, bounds.Bottom);
                        array2[5] = new PointF(num2 + bounds.X, bounds.Bottom);
                        array2[6] = new PointF(bounds.X, bounds.Bottom - num2);
                        array2[7] = new PointF(bounds.X, num + bounds.Y);
                        break;
                    case 3:
                        array2[0] = new PointF(num2 + bounds.X, bounds.Y);
                        array2[1] = new PointF(bounds.Right - num, bounds.Y);
                        array2[2] = new PointF(bounds.Right, num + bounds.Y);
                        array2[3] = new PointF(bounds.Right, bounds.Bottom - num2);
                        array2[4] = new PointF(bounds.Right - num2, bounds.Bottom);
                        array2[5] = new PointF(num + bounds.X, bounds.Bottom);
                        array2[6] = new PointF(bounds.X, bounds.Bottom - num);
                        array2[7] = new PointF(bounds.X, num2 + bounds.Y);
                        break;
                    case 4:
                        array2[0] = new PointF(num + bounds.X, bounds.Y);
                        array2[1] = new PointF(bounds.Right - num2, bounds.Y);
                        array2[2] = new PointF(bounds.Right, num2 + bounds.Y);
                        array2[3] = new PointF(bounds.Right, bounds.Bottom - num);
                        array2[4] = new PointF(bounds.Right - num, bounds.Bottom);
                        array2[5] = new PointF(num2 + bounds.X, bounds.Bottom);
                        array2[6] = new PointF(bounds.X, bounds.Bottom - num2);
                        array2[7] = new PointF(bounds.X, num + bounds.Y);
                        break;
                }
                AddClosedLines(graphicsPath, array2);
            }
            else
            {
                // Both cuts are zero, either because mdr is empty or because its values are 0, so
                // the outline is the full rectangle.
                graphicsPath.AddRectangle(bounds);
            }
            // AddClosedLines already drew the segment back to the first vertex. CloseFigure also
            // marks the figure as closed, so GDI+ joins the start and end when stroking.
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
        // Without aqep, one cut of 0.16 of the shorter side is used. For bounds 200 by 100, that
        // gives num = 16.
        num = Math.Min(bounds.Width, bounds.Height) * 0.16f;
        // Cases 1 and 3 cut the top-right and bottom-left corners, and cases 2 and 4 cut the
        // top-left and bottom-right corners.
        switch (DrawingState.aqec)
        {
            case 1:
            case 3:
                array[0] = new PointF(bounds.X, bounds.Y);
                array[1] = new PointF(bounds.Right - num, bounds.Y);
                array[2] = new PointF(bounds.Right, num + bounds.Y);
                array[3] = new PointF(bounds.Right, bounds.Bottom);
                array[4] = new PointF(num + bounds.X, bounds.Bottom);
                array[5] = new PointF(bounds.X, bounds.Bottom - num);
                break;
            case 2:
            case 4:
                array[0] = new PointF(num + bounds.X, bounds.Y);
                array[1] = new PointF(bounds.Right, bounds.Y);
                array[2] = new PointF(bounds.Right, bounds.Bottom - num);
                array[3] = new PointF(bounds.Right - num, bounds.Bottom);
                array[4] = new PointF(bounds.X, bounds.Bottom);
                array[5] = new PointF(bounds.X, num + bounds.Y);
                break;
        }
        AddClosedLines(graphicsPath, array);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }

    /// <summary>
    /// Adds one segment per point, from each point to the next, and the last point wraps back to
    /// index 0. Six points give six segments. Consecutive AddLine calls join into one figure, and
    /// an empty array adds nothing.
    /// </summary>
    private static void AddClosedLines(GraphicsPath graphicsPath, PointF[] points)
    {
        for (int index = 0; index < points.Length; index++)
        {
            graphicsPath.AddLine(points[index], points[(index == points.Length - 1) ? 0 : (index + 1)]);
        }
    }
}
#pragma warning restore
