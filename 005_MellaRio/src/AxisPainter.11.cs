/*
 * Grows a region by whole steps, widening it at a 90 angle and heightening it otherwise, while its
 * width stays below a repeatedly halved area width.
 */
using System.Drawing;

internal partial struct AxisPainter
{
    internal static Size ArrangeRegion(Size area, Size current, Size step, int minWidth, int angle)
    {
        if (angle == 90)
        {
            if (current.Width < area.Width)
            {
                current.Width += step.Width;
                // Size is a value type, so this halving only affects this call and its recursion.
                // Example at 90 with area 100, current 30, step 10 and minWidth 60: width 40, area
                // 50, recurse, width 50, area 25, stop.
                area.Width /= 2;

                if (area.Width < minWidth)
                {
                    current = ArrangeRegion(area, current, step, minWidth, angle);
                }
            }
        }
        else
        {
            if (current.Width < area.Width)
            {
                current.Height += step.Height;
                area.Width /= 2;

                if (area.Width < minWidth)
                {
                    current = ArrangeRegion(area, current, step, minWidth, angle);
                }
            }
        }

        return current;
    }
}
