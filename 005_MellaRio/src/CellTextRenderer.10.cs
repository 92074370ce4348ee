internal partial struct CellTextRenderer
{
    /// <summary>
    /// Adds one block per call, widthwise when angle is 90, otherwise heightwise; stops once total
    /// is at least as wide as area.
    /// </summary>
    internal static System.Drawing.Size LayoutBlocks(System.Drawing.Size area, System.Drawing.Size total, System.Drawing.Size block, int minWidth, int angle)
    {
        if (total.Width >= area.Width)
            return total;
        if (angle == 90)
            total.Width += block.Width;
        else
            total.Height += block.Height;
        // Example: width 40 with minWidth 30 halves to 20, below 30, so recursion continues with
        // 20.
        area.Width = area.Width / 2;
        if (area.Width >= minWidth)
            return total;
        return LayoutBlocks(area, total, block, minWidth, angle);
    }
}
