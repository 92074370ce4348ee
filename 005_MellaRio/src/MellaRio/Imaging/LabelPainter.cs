/*
 * Grows a size block by block while its width is below an area width that halves each step,
 * recursing while that halved width is under minWidth.
 */
namespace MellaRio.Imaging
{
    internal struct LabelPainter
    {
        internal static System.Drawing.Size ArrangeBlocks(System.Drawing.Size area, System.Drawing.Size total, System.Drawing.Size block, int minWidth, int angle)
        {
            if (angle == 90)
            {
                if (total.Width < area.Width)
                {
                    // For angle 90, area 100, total 0, block 30, minWidth 60: total 30, area 50,
                    // recurse; total 60, area 25, recurse; 60 is not below 25, so 60 returns.
                    total.Width += block.Width;
                    area.Width /= 2;
                    if (area.Width < minWidth)
                    {
                        total = ArrangeBlocks(area, total, block, minWidth, angle);
                    }
                }
            }
            else
            {
                if (total.Width < area.Width)
                {
                    // Total width never changes here, so recursion stops only once halving brings
                    // area width down to it.
                    total.Height += block.Height;
                    area.Width /= 2;
                    if (area.Width < minWidth)
                    {
                        total = ArrangeBlocks(area, total, block, minWidth, angle);
                    }
                }
            }
            return total;
        }
    }
}
