/*
 * Builds the outline of a bent, L-shaped arrow as one nine-point polygon inside the given
 * rectangle. Up to three adjustment values, read on every call, set the shaft and head sizes as
 * fractions of width or height on a 21600-unit scale. Missing values fall back to fixed defaults,
 * and the shape's Direction picks one of four mirrored layouts.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BentArrowShape : ShapeBase2
{
    internal BentArrowShape(RenderContext A_0, float A_1, float A_2, ShapeStyle2 A_3)
        : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF A_0)
    {
        float x = A_0.X;
        float y = A_0.Y;
        float width = A_0.Width;
        float height = A_0.Height;
        float val;
        float val2;
        float val3;
        float val6;
        float num13;
        float num14;
        PointF[] array;
        GraphicsPath graphicsPath;
        int num;
        int count = this.GaugeMetrics.Adjustments.Items.Count;
        if (count == 3)
        {
            // Each stored value is divided by 21600, so 10800 gives half the width.
            val = width * (Convert.ToSingle(((AdjustValue)this.GaugeMetrics.Adjustments.Items[0]).GetValue()) / 21600f);
            val2 = width * Convert.ToSingle(((AdjustValue)this.GaugeMetrics.Adjustments.Items[1]).GetValue()) / 21600f;
            val3 = height * Convert.ToSingle(((AdjustValue)this.GaugeMetrics.Adjustments.Items[2]).GetValue()) / 21600f;
        }
        else if (count == 2)
        {
            // With two items, the first is the shaft value (val) and the second the head position
            // (val2); only the head depth takes its default.
            val = width * (Convert.ToSingle(((AdjustValue)this.GaugeMetrics.Adjustments.Items[0]).GetValue()) / 21600f);
            val2 = width * Convert.ToSingle(((AdjustValue)this.GaugeMetrics.Adjustments.Items[1]).GetValue()) / 21600f;
            val3 = height * 0.33185184f;
        }
        else if (count == 1)
        {
            val = width * (Convert.ToSingle(((AdjustValue)this.GaugeMetrics.Adjustments.Items[0]).GetValue()) / 21600f);
            val2 = width * 0.8565278f;
            val3 = height * 0.33185184f;
        }
        else
        {
            // Any other count, zero or more than three alike, ignores stored values and uses all
            // three defaults.
            val = width * 0.41351852f;
            val2 = width * 0.8565278f;
            val3 = height * 0.33185184f;
        }
        // Thickness of both legs. With the defaults and width 100, val is about 41.35 and val2
        // about 85.65, so val6 = 100 - 41.35 - 2 × 14.35 ≈ 29.95.
        val6 = width - val - 2f * (width - val2);
        // Half the head width: the gap beside the shaft plus half the shaft, about 14.35 + 14.97 ≈
        // 29.32, so the head spans about 58.65.
        num14 = width - val2 + val6 / 2f;
        graphicsPath = new GraphicsPath();
        // This reduces to width - val2, the distance from the outer edge to the shaft's outer
        // side, about 14.35 in that example.
        num13 = num14 - val6 / 2f;
        array = new PointF[9];
        num = this.GaugeMetrics.Direction;
        // Direction 1 to 4 maps to cases 0 to 3; any other value matches no case and leaves all
        // nine points at (0,0).
        switch (num - 1)
        {
            case 0:
                // Head at top right pointing up, vertical leg down the right, horizontal leg along
                // the bottom to the left edge; points run clockwise from the head's left barb.
                array[0] = new PointF(x + (width - 2f * num14), y + val3);
                array[1] = new PointF(x + (width - num14), y);
                array[2] = new PointF(x + width, y + val3);
                array[3] = new PointF(x + (width - num13), y + val3);
                array[4] = new PointF(x + (width - num13), y + height);
                array[5] = new PointF(x, y + height);
                array[6] = new PointF(x, y + (height - val6));
                array[7] = new PointF(x + (width - val6 - num13), y + (height - val6));
                array[8] = new PointF(x + (width - val6 - num13), y + val3);
                break;
            case 1:
                // Flipped top to bottom: head points down at the bottom edge, horizontal leg along
                // the top.
                array[0] = new PointF(x + (width - 2f * num14), y + height - val3);
                array[1] = new PointF(x + (width - num14), y + height);
                array[2] = new PointF(x + width, y + height - val3);
                array[3] = new PointF(x + (width - num13), y + height - val3);
                array[4] = new PointF(x + (width - num13), y);
                array[5] = new PointF(x, y);
                array[6] = new PointF(x, y + val6);
                array[7] = new PointF(x + (width - val6 - num13), y + val6);
                array[8] = new PointF(x + (width - val6 - num13), y + height - val3);
                break;
            case 2:
                // Flipped both ways: head at bottom left pointing down, horizontal leg along the
                // top to the right edge.
                array[0] = new PointF(x + 2f * num14, y + height - val3);
                array[1] = new PointF(x + num14, y + height);
                array[2] = new PointF(x, y + height - val3);
                array[3] = new PointF(x + num13, y + height - val3);
                array[4] = new PointF(x + num13, y);
                array[5] = new PointF(x + width, y);
                array[6] = new PointF(x + width, y + val6);
                array[7] = new PointF(x + val6 + num13, y + val6);
                array[8] = new PointF(x + val6 + num13, y + height - val3);
                break;
            case 3:
                // Flipped left to right from case 0: head at top left pointing up, leg along the
                // bottom to the right.
                array[0] = new PointF(x + 2f * num14, y + val3);
                array[1] = new PointF(x + num14, y);
                array[2] = new PointF(x, y + val3);
                array[3] = new PointF(x + num13, y + val3);
                array[4] = new PointF(x + num13, y + height);
                array[5] = new PointF(x + width, y + height);
                array[6] = new PointF(x + width, y + height - val6);
                array[7] = new PointF(x + val6 + num13, y + height - val6);
                array[8] = new PointF(x + val6 + num13, y + val3);
                break;
        }
        graphicsPath.AddPolygon(array);
        return graphicsPath;
    }
}
