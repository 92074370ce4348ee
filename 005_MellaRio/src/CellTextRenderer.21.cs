/*
 * Works out where to draw one text label per item in aqmn along an axis line, then draws the
 * labels. Geometry.ajxf gives the line's two endpoints. The crossing value of the other axis is
 * scaled into a pixel offset; the line is drawn shifted by that offset, unshifted, or both. The
 * segment is split into one equal step per item. Each label rectangle is then built for a
 * horizontal, shallow or steep line. DrawHatching ends the call with the same offset and item
 * count.
 */
using System;
using System.Drawing;

internal partial struct CellTextRenderer
{
    internal static void PlaceLabels(RenderContext renderContext, CellContext2 cellContext)
    {
        // When this check is true, the method draws nothing, and DrawHatching is skipped too.
        if (cellContext.aqni().akbf().his())
        {
            return;
        }

        ChartArea area = cellContext.aqni();
        area.akbk();
        PointF[] points = Geometry.ajxf(area);
        CellContext2 crossContext = area.akbg();
        double maximum = crossContext.aqno();
        double minimum = crossContext.aqnp();
        double crossValue = crossContext.aqnm();
        bool crossesAtEnd = false;
        // When these two values are equal, crossesAtEnd later blocks the second label layout.
        if (crossContext.__nf5ca38f748a1d6eaf726b8a4() == crossContext.__n5f9c4ab08cac7457e9111a30())
        {
            crossesAtEnd = true;
        }

        // Under this flag the crossing is measured down from the maximum instead of up from the
        // minimum. For a range of 0..100 and a crossing of 25, this gives 75 here and 25
        // otherwise.
        if (crossContext.__n2c624232cdd221771294dfbb())
        {
            crossValue = maximum - crossValue;
        }
        else
        {
            crossValue -= minimum;
        }

        // Crossing position scaled to pixels, e.g. range 0..100, crossing 25, axis length 200
        // gives 50; a zero-width range gives zero.
        int crossOffset = (maximum == minimum) ? 0 : (int)(crossValue / (maximum - minimum) * area.akbk().afti());
        // The shifted copy moves up the screen, because Y is reduced by crossOffset; a zero offset
        // draws no copy.
        if (crossOffset != 0)
        {
            cellContext.aqnk().afxi(points[0].X, points[0].Y - crossOffset, points[1].X, points[1].Y - crossOffset);
        }

        // The same test on the area also picks the first label layout in the loop.
        if (area.__n59e19706d51d39f66711c265() >= 0)
        {
            cellContext.aqnk().afxi(points[0].X, points[0].Y, points[1].X, points[1].Y);
        }

        // This comes after both draws, so the drawn lines use the unshifted points while
        // NextToAxis labels follow the shifted ones.
        if (cellContext.__n6f4b6612125fb3a0daecd279() == AxisKind2.NextToAxis)
        {
            points[0].Y -= crossOffset;
            points[1].Y -= crossOffset;
        }

        area.akbe();
        LabelStyle labelStyle = cellContext.__ne7f6c011776e8db7cd330b54();
        area.akbe().omk();
        float labelOffset = cellContext.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();

        // angle is the line's slope in radians, from 0 to π/2. A vertical line is set to π/2
        // directly to avoid dividing by zero. For example, dx 100 and dy -100 give π/4, which uses
        // the shallow branch.
        double angle;
        if (points[1].X == points[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }

        // For example, X from 0 to 300 with three items gives stepX 100. With no items the loop
        // never runs, so these unused quotients do no harm.
        float stepX = (float)(points[1].X - points[0].X) / cellContext.aqmn.Count;
        float stepY = (float)(points[1].Y - points[0].Y) / cellContext.aqmn.Count;

        for (int index = 0; index < cellContext.aqmn.Count; index++)
        {
            int itemIndex = index;
            // Under the reversed flag, slots still run forward while items are read from last to
            // first.
            if (cellContext.__n2c624232cdd221771294dfbb())
            {
                itemIndex = cellContext.aqmn.Count - 1 - index;
            }

            string text = "";
            text = FormatCellValue(cellContext, cellContext.aqmn[itemIndex]);

            if (cellContext.__n6f4b6612125fb3a0daecd279() == AxisKind2.None)
            {
                continue;
            }

            // Only every Nth item by itemIndex gets a label; an interval of 2 labels items 0, 2
            // and 4. The interval must be nonzero.
            if (itemIndex % cellContext.__n535fa30d7e25dd8a49f15367() != 0)
            {
                continue;
            }

            RectangleF labelBounds = new RectangleF(0f, 0f, 0f, 0f);
            if (area.__n59e19706d51d39f66711c265() >= 0)
            {
                if (points[0].Y == points[1].Y)
                {
                    // A negative step means the line runs right to left, so the slot's left edge
                    // is one step further along. With X starting at 300 and stepX -100, index 0
                    // covers 200..300.
                    labelBounds.X = stepX < 0f ? points[0].X + (index + 1) * stepX : points[0].X + index * stepX;
                    labelBounds.Y = points[0].Y + labelOffset;
                    labelBounds.Width = Math.Abs(stepX);
                    labelBounds.Height = cellContext.aqmi;
                }
                else if (angle <= Math.PI / 4)
                {
                    labelBounds.X = stepX < 0f ? points[0].X + (index + 1) * stepX : points[0].X + index * stepX;
                    labelBounds.Y = stepY > 0f ? points[0].Y + (index + 1) * stepY : points[0].Y + index * stepY;
                    labelBounds.Width = Math.Abs(stepX);
                    labelBounds.Height = cellContext.aqmi;
                }
                else
                {
                    // In the steep case the box is aqmh wide and sits beside the line. The sign of
                    // stepX*stepY picks the side, and the gap is labelOffset scaled by sin(angle).
                    labelBounds.X = stepY > 0f ? points[0].X + index * stepX : points[0].X + (index + 1) * stepX;
                    labelBounds.X = stepX * stepY <= 0f
                        ? labelBounds.X + labelOffset * (float)Math.Sin(angle)
                        : labelBounds.X - labelOffset * (float)Math.Sin(angle) - cellContext.aqmh;
                    labelBounds.Y = stepY > 0f ? points[0].Y + index * stepY : points[0].Y + (index + 1) * stepY;
                    // This centres the box in its step: it moves by half of the slack between the
                    // step height and aqmi.
                    labelBounds.Y += (Math.Abs(stepY) - cellContext.aqmi) * (float)Math.Sin(angle) / 2f;
                    labelBounds.Width = cellContext.aqmh;
                    labelBounds.Height = cellContext.aqmi;
                }
            }
            else if (!crossesAtEnd && cellContext.__n6f4b6612125fb3a0daecd279() == AxisKind2.NextToAxis)
            {
                // This layout mirrors the first one above the line: aqmi and labelOffset are
                // subtracted rather than added.
                if (points[0].Y == points[1].Y)
                {
                    labelBounds.X = stepX > 0f ? points[0].X + index * stepX : points[0].X + (index + 1) * stepX;
                    labelBounds.Y = points[0].Y - cellContext.aqmi - labelOffset;
                    labelBounds.Width = Math.Abs(stepX);
                    labelBounds.Height = cellContext.aqmi;
                }
                else if (angle <= Math.PI / 4)
                {
                    labelBounds.X = stepX < 0f ? points[0].X + (index + 1) * stepX : points[0].X + index * stepX;
                    labelBounds.Y = stepY < 0f ? points[0].Y + (index + 1) * stepY : points[0].Y + index * stepY;
                    labelBounds.Y -= cellContext.aqmi;
                    labelBounds.Width = Math.Abs(stepX);
                    labelBounds.Height = cellContext.aqmi;
                }
                else
                {
                    labelBounds.X = stepY < 0f ? points[0].X + index * stepX : points[0].X + (index + 1) * stepX;
                    labelBounds.X = stepX * stepY >= 0f
                        ? labelBounds.X + labelOffset * (float)Math.Sin(angle)
                        : labelBounds.X - labelOffset * (float)Math.Sin(angle) - cellContext.aqmh;
                    labelBounds.Y = stepY < 0f ? points[0].Y + index * stepY : points[0].Y + (index + 1) * stepY;
                    labelBounds.Y -= (Math.Abs(stepY) - cellContext.aqmi) * (float)Math.Sin(angle) / 2f;
                    labelBounds.Y -= cellContext.aqmi;
                    labelBounds.Width = cellContext.aqmh;
                    labelBounds.Height = cellContext.aqmi;
                }
            }
            else
            {
                // Any other combination draws no label for this item.
                continue;
            }
            // The rectangle is rounded to whole pixels, and the text is centred both ways.
            DrawRotatedText(
                renderContext,
                Rectangle.Round(labelBounds),
                text,
                labelStyle.__nef2d127de37b942baad06145(),
                labelStyle.__n19581e27de7ced00ff1ce50b(),
                labelStyle.__n6b86b273ff34fce19d6b804e(),
                Alignment4.Center,
                Alignment4.Center);
        }

        DrawHatching(renderContext, cellContext, crossOffset, cellContext.aqmn.Count);
    }
}
