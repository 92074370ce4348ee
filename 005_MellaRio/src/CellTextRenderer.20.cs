/*
 * Draws the vertical date axis of a chart cell. MeasureDepth draws the axis lines and places each
 * date label in the middle of an equal-height slot between the cell's minimum and maximum, then
 * passes its horizontal offset to DrawDateTicks. DrawDateTicks and DrawRows draw major and minor
 * tick marks along the same vertical line from the area's origin. DrawDateTicks steps by date
 * intervals and DrawRows by a fixed division count, and both repeat once at a shifted origin when
 * given a positive shift. IsWithin is the bounds test that ends every tick walk.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellTextRenderer
{
    /// <summary>
    /// Draws the axis lines, then one right-aligned label per shown value, then the ticks through
    /// DrawDateTicks using the same offset.
    /// </summary>
    private static void MeasureDepth(RenderContext context, CellContext2 cell)
    {
        ChartArea area = cell.aqni();
        AnchorInfo anchor = area.akbk();
        PointF[] origin = Geometry.ajxe(area);
        Geometry.ajxg(area);

        // The span is measured from whichever end the flag selects. When the flag is set it is
        // maximum minus the middle value, otherwise the middle value minus minimum.
        double span;
        if (area.akbg().__n2c624232cdd221771294dfbb())
        {
            span = area.akbg().__nb17ef6d19c7a5b1ee83b907c() - area.akbg().__n5f9c4ab08cac7457e9111a30();
        }
        else
        {
            span = area.akbg().__n5f9c4ab08cac7457e9111a30() - area.akbg().__nf5ca38f748a1d6eaf726b8a4();
        }

        // Converts the span to pixels as a fraction of the full range times anchor.aftg().
        // Example: minimum 0, maximum 10, middle value 4 with the flag off gives span 4, and 4 /
        // 10 * 200 = 80 pixels. The cast truncates toward zero.
        int offset = (int)(span / (area.akbg().__nb17ef6d19c7a5b1ee83b907c() - area.akbg().__nf5ca38f748a1d6eaf726b8a4()) * anchor.aftg());
        if (offset != 0)
        {
            // A second vertical line is drawn at the offset only when the offset is non-zero, so
            // it never lies on top of the line at the origin.
            cell.aqnk().afxi(origin[0].X + offset, origin[0].Y, origin[0].X + offset, origin[0].Y - anchor.afti());
        }
        if (area.__n59e19706d51d39f66711c265() >= 0)
        {
            cell.aqnk().afxi(origin[0].X, origin[0].Y, origin[0].X, origin[0].Y - anchor.afti());
        }
        // Shifting the origin here moves the label column computed below, so labels follow the
        // offset line instead of the origin.
        if (cell.__n6f4b6612125fb3a0daecd279() == AxisKind2.NextToAxis)
        {
            origin[0].X += offset;
        }

        ArrayList values = cell.aqmn;
        LabelStyle style = cell.__ne7f6c011776e8db7cd330b54();
        float margin = style.__n5feceb66ffc86f38d952786c();
        float halfHeight = cell.aqmi / 2f;
        Alignment4 alignment = Alignment4.Right;
        // Labels are right-aligned in a box of width aqmh that ends margin pixels to the left of
        // the axis.
        float x = origin[0].X - cell.aqmh - margin;
        ArrayList formats = cell.aqni().akbe().omk();
        // Per-item formats are used only when the style enables them and at least one format
        // exists. Otherwise FormatCellValue and the style's own format are used.
        bool useFormats = style.__n4e07408562bedb8b60ce05c1() && formats.Count > 0;

        int maximum = (int)cell.__nb17ef6d19c7a5b1ee83b907c();
        int minimum = (int)cell.__nf5ca38f748a1d6eaf726b8a4();
        DateUnit unit = cell.__nd4735e3a265e16eee03f5971();
        // One slot per date unit, inclusive of both ends. If GetDateDifference gives 4 from
        // minimum to maximum, there are 5 slots, and a height of 100 makes each slot 20 high.
        int slots = GetDateDifference(unit, maximum, minimum, area.__n7a61b53701befdae0eeeffae()) + 1;
        float slotHeight = anchor.afti() / slots;

        for (int index = 0; index < values.Count; index++)
        {
            int value = Convert.ToInt32(cell.aqmn[index]);
            int position = GetDateDifference(unit, value, minimum, area.__n7a61b53701befdae0eeeffae());
            // Centres the label in its slot. With 20-high slots, a value 2 units after the minimum
            // gets center = 20 * 2 + 10 = 50.
            float center = slotHeight * position;
            center += slotHeight / 2f;

            float y;
            // With the flag set, values run downward from the top of the axis. Otherwise they run
            // upward from the origin, so the center of 50 above lands at origin.Y - 50.
            if (cell.__n2c624232cdd221771294dfbb())
            {
                y = origin[0].Y - anchor.afti() + center;
            }
            else
            {
                y = origin[0].Y - center;
            }

            // Only every nth value gets a label, where n is __n535fa30d7e25dd8a49f15367(). No
            // labels are drawn when the axis kind is None.
            if (cell.__n6f4b6612125fb3a0daecd279() == AxisKind2.None
                || index % cell.__n535fa30d7e25dd8a49f15367() != 0
                || index >= cell.aqmn.Count)
            {
                continue;
            }

            string text;
            Color color = style.__n6b86b273ff34fce19d6b804e();
            if (useFormats)
            {
                // Values beyond the end of the format list fall back to an empty format and
                // unlinked text.
                string format = index < formats.Count ? ((Item)formats[index]).__nd4735e3a265e16eee03f5971() : "";
                bool linked = index < formats.Count && ((Item)formats[index]).__n6b86b273ff34fce19d6b804e();
                text = TextFormatter3.xfy(area.__n3d914f9348c9cc0ff8a79716(), cell.aqmn[index], format, linked);
                color = TextFormatter3.xfy(cell.aqmn[index], format, color);
            }
            else
            {
                text = FormatCellValue(cell, cell.aqmn[index]);
                color = TextFormatter3.xfy(cell.aqmn[index], style.__nd4735e3a265e16eee03f5971(), color);
            }

            // The label box is vertically centred on y by subtracting half its height.
            RectangleF bounds = new RectangleF(x, y - halfHeight, cell.aqmh, cell.aqmi);
            DrawRotatedText(context, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, alignment, Alignment4.Center);
        }

        DrawDateTicks(context, offset, cell);
    }

    /// <summary>
    /// Draws evenly spaced tick marks along the vertical axis. The axis length is split into
    /// divisions steps, a major tick is placed every __nb7a56873cd771f2c446d369b() steps, and a
    /// minor tick is placed halfway between major ticks.
    /// </summary>
    private static void DrawRows(RenderContext context, CellContext2 cell, int shift, int divisions)
    {
        ChartArea area = cell.aqni();
        AnchorInfo anchor = area.akbk();
        // Nothing is drawn when both tick kinds are None or when aqnk().afxj() is false.
        if (cell.__n3fdba35f04dc8c462986c992() == EdgeKind.None && cell.__n4523540f1504cd17100c4835() == EdgeKind.None)
        {
            return;
        }
        if (!cell.aqnk().afxj())
        {
            return;
        }

        PointF[] origin = Geometry.ajxe(area);
        // Runs at most twice: once at the origin, and again at origin plus shift when shift is
        // positive.
        while (true)
        {
            bool majorRight = false;
            bool majorLeft = false;
            // Cross draws on both sides of the axis, Inside draws to the right only, and Outside
            // draws to the left only.
            switch (cell.__n3fdba35f04dc8c462986c992())
            {
                case EdgeKind.Cross:
                    majorRight = true;
                    majorLeft = true;
                    break;
                case EdgeKind.Inside:
                    majorRight = true;
                    break;
                case EdgeKind.Outside:
                    majorLeft = true;
                    break;
            }

            bool minorRight = false;
            bool minorLeft = false;
            switch (cell.__n4523540f1504cd17100c4835())
            {
                case EdgeKind.Cross:
                    minorRight = true;
                    minorLeft = true;
                    break;
                case EdgeKind.Inside:
                    minorRight = true;
                    break;
                case EdgeKind.Outside:
                    minorLeft = true;
                    break;
            }

            PointF start;
            PointF end;
            // The walk direction follows the flag. Either way, start and end cover the full axis
            // height, so step may be negative; IsWithin accepts either order.
            if (cell.__n2c624232cdd221771294dfbb())
            {
                start = new PointF(origin[0].X, origin[0].Y - anchor.afti());
                end = new PointF(origin[0].X, origin[0].Y);
            }
            else
            {
                start = new PointF(origin[0].X, origin[0].Y);
                end = new PointF(origin[0].X, origin[0].Y - anchor.afti());
            }

            float step = (end.Y - start.Y) / divisions;
            float x = start.X;
            float y = start.Y;
            while (IsWithin(y, start.Y, end.Y))
            {
                if (majorRight)
                {
                    cell.aqnk().afxi(x, y, x + cell.aqnl(), y);
                }
                if (majorLeft)
                {
                    cell.aqnk().afxi(x - cell.aqnl(), y, x, y);
                }

                // The minor tick sits half a major interval back from the current major tick and
                // is skipped if that falls outside the axis.
                float middle = y - cell.__nb7a56873cd771f2c446d369b() * step / 2f;
                if (IsWithin(middle, start.Y, end.Y))
                {
                    if (minorRight)
                    {
                        cell.aqnk().afxi(x, middle, x + cell.aqnl(), middle);
                    }
                    if (minorLeft)
                    {
                        cell.aqnk().afxi(x - cell.aqnl(), middle, x, middle);
                    }
                }

                y += cell.__nb7a56873cd771f2c446d369b() * step;
            }

            // Handles a major interval longer than the whole axis, where the loop above draws only
            // the first major tick. One more minor tick is tried at the half-interval point past
            // the last major tick.
            if (cell.__nb7a56873cd771f2c446d369b() * step > end.Y - start.Y)
            {
                float last = y - cell.__nb7a56873cd771f2c446d369b() * step / 2f;
                if (IsWithin(last, start.Y, end.Y))
                {
                    if (minorRight)
                    {
                        cell.aqnk().afxi(x, last, x + cell.aqnl(), last);
                    }
                    if (minorLeft)
                    {
                        cell.aqnk().afxi(x - cell.aqnl(), last, x, last);
                    }
                }
            }

            if (shift <= 0)
            {
                return;
            }
            origin[0].X += shift;
            shift = 0;
        }
    }

    /// <summary>
    /// Draws date-based ticks. The pixel scale comes from the axis height over the range, and each
    /// major or minor step is one interval added to the minimum and measured back in date units.
    /// </summary>
    private static void DrawDateTicks(RenderContext context, int shift, CellContext2 cell)
    {
        ChartArea area = cell.aqni();
        AnchorInfo anchor = area.akbk();
        if (cell.__n3fdba35f04dc8c462986c992() == EdgeKind.None && cell.__n4523540f1504cd17100c4835() == EdgeKind.None)
        {
            return;
        }
        if (!cell.aqnk().afxj())
        {
            return;
        }

        PointF[] origin = Geometry.ajxe(area);
        while (true)
        {
            bool majorRight = false;
            bool majorLeft = false;
            switch (cell.__n3fdba35f04dc8c462986c992())
            {
                case EdgeKind.Cross:
                    majorRight = true;
                    majorLeft = true;
                    break;
                case EdgeKind.Inside:
                    majorRight = true;
                    break;
                case EdgeKind.Outside:
                    majorLeft = true;
                    break;
            }

            PointF start;
            PointF end;
            if (cell.__n2c624232cdd221771294dfbb())
            {
                start = new PointF(origin[0].X, origin[0].Y - anchor.afti());
                end = new PointF(origin[0].X, origin[0].Y);
            }
            else
            {
                start = new PointF(origin[0].X, origin[0].Y);
                end = new PointF(origin[0].X, origin[0].Y - anchor.afti());
            }

            DateUnit unit = cell.__nd4735e3a265e16eee03f5971();
            double range;
            // An inclusive date-unit count is used only when aqnj() is 0 and the orientation is
            // Date; otherwise the plain numeric difference of maximum and minimum is used.
            if (cell.aqnj() == 0 && cell.__n4e07408562bedb8b60ce05c1() == Orientation3.Date)
            {
                range = GetDateDifference(unit, (int)cell.__nb17ef6d19c7a5b1ee83b907c(), (int)cell.__nf5ca38f748a1d6eaf726b8a4(), area.__n7a61b53701befdae0eeeffae()) + 1;
            }
            else
            {
                range = cell.__nb17ef6d19c7a5b1ee83b907c() - cell.__nf5ca38f748a1d6eaf726b8a4();
            }

            // Pixels per unit, signed like the walk direction. Example: 5 units over a height of
            // 100 give a magnitude of 20 per unit.
            float scale = (float)((end.Y - start.Y) / range);
            float x = start.X;
            float y = start.Y;
            while (IsWithin(y, start.Y, end.Y))
            {
                if (majorRight)
                {
                    cell.aqnk().afxi(x, y, x + cell.aqnl(), y);
                }
                if (majorLeft)
                {
                    cell.aqnk().afxi(x - cell.aqnl(), y, x, y);
                }
                // The step is the number of units between the minimum and the minimum advanced by
                // one major interval. Its arguments do not change inside the loop, so every major
                // step is the same.
                int majorSpan = GetDateDifference(unit, AddDateInterval(unit, cell.__ne629fa6598d732768f7c726b(), (int)cell.__n8527a891e224136950ff32ca(), (int)cell.__nf5ca38f748a1d6eaf726b8a4(), area.__n7a61b53701befdae0eeeffae()), (int)cell.__nf5ca38f748a1d6eaf726b8a4(), area.__n7a61b53701befdae0eeeffae());
                // A zero or negative step would never leave the axis, so the walk stops after the
                // first tick.
                if (majorSpan <= 0)
                {
                    break;
                }
                y += scale * majorSpan;
            }

            bool minorRight = false;
            bool minorLeft = false;
            switch (cell.__n4523540f1504cd17100c4835())
            {
                case EdgeKind.Cross:
                    minorRight = true;
                    minorLeft = true;
                    break;
                case EdgeKind.Inside:
                    minorRight = true;
                    break;
                case EdgeKind.Outside:
                    minorLeft = true;
                    break;
            }

            // The minor pass restarts from the axis start and draws ticks of length aqns() rather
            // than the major length aqnl().
            x = start.X;
            y = start.Y;
            while (IsWithin(y, start.Y, end.Y))
            {
                if (minorRight)
                {
                    cell.aqnk().afxi(x, y, x + cell.aqns(), y);
                }
                if (minorLeft)
                {
                    cell.aqnk().afxi(x - cell.aqns(), y, x, y);
                }
                int minorSpan = GetDateDifference(unit, AddDateInterval(unit, cell.__n9400f1b21cb527d7fa3d3eab(), (int)cell.__n4ec9599fc203d176a301536c(), (int)cell.__nf5ca38f748a1d6eaf726b8a4(), area.__n7a61b53701befdae0eeeffae()), (int)cell.__nf5ca38f748a1d6eaf726b8a4(), area.__n7a61b53701befdae0eeeffae());
                if (minorSpan <= 0)
                {
                    break;
                }
                y += scale * minorSpan;
            }

            // Repeats both passes once at the offset line, matching the extra axis line drawn by
            // MeasureDepth.
            if (shift <= 0)
            {
                return;
            }
            origin[0].X += shift;
            shift = 0;
        }
    }

    /// <summary>
    /// Returns true when value lies between start and end in either order, inclusive, or rounds to
    /// the same whole number as either end. Example: with start 100 and end 0, a drifted -0.4
    /// rounds to 0 and still counts, so the final tick survives float error.
    /// </summary>
    private static bool IsWithin(float value, float start, float end)
    {
        return (start <= value && value <= end)
            || (start >= value && value >= end)
            || Math.Round((double)value) == Math.Round((double)start)
            || Math.Round((double)value) == Math.Round((double)end);
    }
}
