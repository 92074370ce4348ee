/*
 * Draws the value labels and the tick marks along a vertical chart axis. RenderLabels finds a
 * horizontal crossing offset from the model's range and draws vertical lines at the crossing and
 * at corners[0]. It then centers each label in an equal-height value slot and passes the crossing
 * offset to RenderSeriesBars. RenderAxisTicks and RenderSeriesBars follow one pattern: they turn
 * the major and minor FillKind3 settings into inside and outside flags, then walk between
 * corners[0] and the point agen() above it, using IsOnSegment as the stop test. When given a
 * positive shift, each repeats its pass once at corners[0].X plus that shift.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout
{
    /// <summary>
    /// Labels are placed by value slot, not by list position: pac maps each value to a slot index
    /// from the minimum, and the label is centered in that slot.
    /// </summary>
    private static void RenderLabels(RenderContext3 context, AxisScale2 axis)
    {
        ChartModel model = axis.ahxq();
        ChartLayout4 layout = model.aghe();
        PointF[] corners = GeometryHelper2.avic(model);
        GeometryHelper2.avie(model);

        // The offset is measured from the range end that the reversed flag selects, then scaled by
        // agel(). Example: range 0..100, offset 25 and agel() 400 give 25 / 100 * 400 = 100
        // pixels.
        double crossOffset;
        if (model.agha().__n2c624232cdd221771294dfbb())
        {
            crossOffset = model.agha().__nb17ef6d19c7a5b1ee83b907c() - model.agha().__n4b227777d4dd1fc61c6f884f();
        }
        else
        {
            crossOffset = model.agha().__n4b227777d4dd1fc61c6f884f() - model.agha().__nf5ca38f748a1d6eaf726b8a4();
        }
        // Equal max and min give 0 directly; otherwise the double division would produce infinity
        // or NaN before the int cast.
        int crossPosition = model.agha().__nb17ef6d19c7a5b1ee83b907c() == model.agha().__nf5ca38f748a1d6eaf726b8a4() ? 0 : (int)(crossOffset / (model.agha().__nb17ef6d19c7a5b1ee83b907c() - model.agha().__nf5ca38f748a1d6eaf726b8a4()) * model.aghe().agel());

        // A crossing line is drawn only when the offset is non-zero, so it never overlaps the edge
        // line at corners[0].X.
        if (crossPosition != 0)
        {
            axis.ahxs().__n5feceb66ffc86f38d952786c(corners[0].X + crossPosition, corners[0].Y, corners[0].X + crossPosition, corners[0].Y - model.aghe().agen());
        }
        if (model.__n5f9c4ab08cac7457e9111a30() >= 0)
        {
            axis.ahxs().__n5feceb66ffc86f38d952786c(corners[0].X, corners[0].Y, corners[0].X, corners[0].Y - model.aghe().agen());
        }
        // Only Value axes move their labels with the crossing; this changes the local corners
        // array, so labelX below uses the shifted X.
        if (axis.__n6f4b6612125fb3a0daecd279() == ChartKind.Value)
        {
            corners[0].X += crossPosition;
        }

        ArrayList values = axis.ahxb;
        float borderWidth = axis.ahxw().tcl();
        float halfHeight = axis.ahww / 2f;
        TextAlignment horizontalAlignment = TextAlignment.Right;
        // The label box is ahwv wide and ends borderWidth left of the axis; right alignment keeps
        // the text against the axis.
        float labelX = corners[0].X - axis.ahwv - borderWidth;
        TextStyle3 style = axis.ahxw();
        ArrayList items = axis.ahxq().aggy().avlq();
        // Per-item formats apply only when the style flag is set and the item list is non-empty.
        bool useItems = false;
        if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0)
        {
            useItems = true;
        }

        int maxValue = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
        int minValue = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
        PairedIndex index = axis.__n4523540f1504cd17100c4835();
        // The +1 makes the slots include both range ends. Example: if pac gives 4 for the maximum,
        // that makes 5 slots, and agen() 200 gives 40 per slot.
        int slotCount = pac(index, maxValue, minValue, axis.ahxq().__n9f14025af0065b30e47e23eb()) + 1;
        float slotHeight = layout.agen() / slotCount;

        for (int labelIndex = 0; labelIndex < values.Count; labelIndex++)
        {
            int value = Convert.ToInt32(axis.ahxb[labelIndex]);
            int slot = pac(index, value, minValue, axis.ahxq().__n9f14025af0065b30e47e23eb());
            // Centers the label in its slot: slot 2 with 40-pixel slots gives 80 + 20 = 100.
            float offset = slotHeight * slot;
            offset += slotHeight / 2f;

            float labelY;
            // Reversed axes count the offset down from the top end; otherwise it is counted up
            // from corners[0].Y.
            if (axis.__n2c624232cdd221771294dfbb())
            {
                labelY = (float)(corners[0].Y - model.aghe().agen() + offset);
            }
            else
            {
                labelY = (float)(corners[0].Y - offset);
            }

            // Hidden axes draw no labels, and only every n-th label is drawn, where n is the
            // interval value. That interval must be non-zero, because % by zero throws.
            if (axis.__n6f4b6612125fb3a0daecd279() == ChartKind.Hidden
                || labelIndex % axis.__n535fa30d7e25dd8a49f15367() != 0
                || labelIndex >= axis.ahxb.Count)
            {
                continue;
            }

            string text = "";
            Color color = style.__n6b86b273ff34fce19d6b804e();
            if (useItems)
            {
                // Labels beyond the item list fall back to an empty format and a false flag, so a
                // short list never indexes out of range.
                string format = labelIndex < items.Count ? ((ListItem)items[labelIndex]).__nd4735e3a265e16eee03f5971() : "";
                bool flag = labelIndex < items.Count && ((ListItem)items[labelIndex]).__n6b86b273ff34fce19d6b804e();
                text = TextLayoutHelper.FormatValue(axis.ahxb[labelIndex], format, flag);
                color = TextLayoutHelper.ResolveColor(axis.ahxb[labelIndex], format, color);
            }
            else
            {
                // Without items, the text comes from pad and the color from the style's own
                // format.
                text = pad(axis, axis.ahxb[labelIndex]);
                color = TextLayoutHelper.ResolveColor(axis.ahxb[labelIndex], style.__nd4735e3a265e16eee03f5971(), color);
            }

            // Subtracting halfHeight centers the box vertically on labelY.
            RectangleF bounds = new RectangleF(labelX, labelY - halfHeight, axis.ahwv, axis.ahww);
            DrawText(context, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, horizontalAlignment, TextAlignment.Middle);
        }

        // Ticks are drawn after the labels, shifted by the same crossing offset.
        RenderSeriesBars(context, crossPosition, axis);
    }

    /// <summary>
    /// Divides the axis into `divisions` equal steps. It returns early when both tick kinds are
    /// None or when ahxs().tcy() is false.
    /// </summary>
    private static void RenderAxisTicks(RenderContext3 context, AxisScale2 axis, int shift, int divisions)
    {
        ChartModel model = axis.ahxq();
        ChartLayout4 layout = model.aghe();
        if (axis.__n3fdba35f04dc8c462986c992() == FillKind3.None && axis.__n4523540f1504cd17100c4835() == FillKind3.None)
        {
            return;
        }
        if (!axis.ahxs().tcy())
        {
            return;
        }
        PointF[] corners = GeometryHelper2.avic(model);

        // Runs once, or twice when shift is positive; the second pass happens at the shifted X
        // with shift cleared.
        while (true)
        {
            bool majorInside = false;
            bool majorOutside = false;
            // Cross sets both flags, while Inside or Outside sets one; None leaves both false.
            switch (axis.__n3fdba35f04dc8c462986c992())
            {
                case FillKind3.Cross:
                    majorInside = true;
                    majorOutside = true;
                    break;
                case FillKind3.Inside:
                    majorInside = true;
                    break;
                case FillKind3.Outside:
                    majorOutside = true;
                    break;
            }

            bool minorInside = false;
            bool minorOutside = false;
            switch (axis.__n4523540f1504cd17100c4835())
            {
                case FillKind3.Cross:
                    minorInside = true;
                    minorOutside = true;
                    break;
                case FillKind3.Inside:
                    minorInside = true;
                    break;
                case FillKind3.Outside:
                    minorOutside = true;
                    break;
            }

            PointF start;
            PointF end;
            // The walk direction decides the sign of step: end.Y - start.Y is negative when
            // walking up from corners[0].Y.
            if (axis.__n2c624232cdd221771294dfbb())
            {
                start = new PointF(corners[0].X, corners[0].Y - layout.agen());
                end = new PointF(corners[0].X, corners[0].Y);
            }
            else
            {
                start = new PointF(corners[0].X, corners[0].Y);
                end = new PointF(corners[0].X, corners[0].Y - layout.agen());
            }

            // Example: agen() 200, divisions 4, not reversed: start.Y is corners[0].Y, end.Y is
            // 200 above it, and step is -50.
            float step = (end.Y - start.Y) / divisions;
            float tickX = start.X;
            float position = start.Y;
            float tickLength = pac(axis.ahxw().__n5feceb66ffc86f38d952786c().Size);

            while (IsOnSegment(position, start.Y, end.Y))
            {
                if (majorInside)
                {
                    // Inside ticks extend to the right of the axis (+X) and outside ticks to the
                    // left.
                    axis.ahxs().__n5feceb66ffc86f38d952786c(tickX, position, tickX + tickLength, position);
                }
                if (majorOutside)
                {
                    axis.ahxs().__n5feceb66ffc86f38d952786c(tickX - tickLength, position, tickX, position);
                }

                // The minor tick sits halfway back toward the previous major tick. With interval 1
                // and step -50, a major tick at Y-50 puts its minor tick at Y-25. At the first
                // major tick this midpoint falls off the segment and is skipped.
                float minorPosition = position - axis.__nb7a56873cd771f2c446d369b() * step / 2f;
                if (IsOnSegment(minorPosition, start.Y, end.Y))
                {
                    if (minorInside)
                    {
                        axis.ahxs().__n5feceb66ffc86f38d952786c(tickX, minorPosition, tickX + tickLength, minorPosition);
                    }
                    if (minorOutside)
                    {
                        axis.ahxs().__n5feceb66ffc86f38d952786c(tickX - tickLength, minorPosition, tickX, minorPosition);
                    }
                }

                // The interval value and divisions must be non-zero; otherwise position never
                // moves or step is not finite.
                position += axis.__nb7a56873cd771f2c446d369b() * step;
            }

            // After the loop, position is one interval past the last major tick, so the midpoint
            // back from there is checked for one more minor tick.
            if (axis.__nb7a56873cd771f2c446d369b() * step > end.Y - start.Y)
            {
                float lastMinorPosition = position - axis.__nb7a56873cd771f2c446d369b() * step / 2f;
                if (IsOnSegment(lastMinorPosition, start.Y, end.Y))
                {
                    if (minorInside)
                    {
                        axis.ahxs().__n5feceb66ffc86f38d952786c(tickX, lastMinorPosition, tickX + tickLength, lastMinorPosition);
                    }
                    if (minorOutside)
                    {
                        axis.ahxs().__n5feceb66ffc86f38d952786c(tickX - tickLength, lastMinorPosition, tickX, lastMinorPosition);
                    }
                }
            }

            // The second pass clears shift, so it always ends the loop.
            if (shift <= 0)
            {
                return;
            }
            corners[0].X += shift;
            shift = 0;
        }
    }

    /// <summary>
    /// Uses the same frame as RenderAxisTicks, but derives step from a value count. Major and minor
    /// ticks are then walked in two separate loops, each advancing by its own pac/pad spacing.
    /// </summary>
    private static void RenderSeriesBars(RenderContext3 context, int shift, AxisScale2 axis)
    {
        ChartModel model = axis.ahxq();
        ChartLayout4 layout = model.aghe();
        if (axis.__n3fdba35f04dc8c462986c992() == FillKind3.None && axis.__n4523540f1504cd17100c4835() == FillKind3.None)
        {
            return;
        }
        if (!axis.ahxs().tcy())
        {
            return;
        }
        PointF[] corners = GeometryHelper2.avic(model);

        while (true)
        {
            bool majorInside = false;
            bool majorOutside = false;
            switch (axis.__n3fdba35f04dc8c462986c992())
            {
                case FillKind3.Cross:
                    majorInside = true;
                    majorOutside = true;
                    break;
                case FillKind3.Inside:
                    majorInside = true;
                    break;
                case FillKind3.Outside:
                    majorOutside = true;
                    break;
            }

            PointF start;
            PointF end;
            if (axis.__n2c624232cdd221771294dfbb())
            {
                start = new PointF(corners[0].X, corners[0].Y - layout.agen());
                end = new PointF(corners[0].X, corners[0].Y);
            }
            else
            {
                start = new PointF(corners[0].X, corners[0].Y);
                end = new PointF(corners[0].X, corners[0].Y - layout.agen());
            }

            PairedIndex index = axis.__n4523540f1504cd17100c4835();
            double count;
            // With ahxr() 0 and NextTo labels, count matches the label slot count in RenderLabels;
            // otherwise it is the raw range, such as 10 for 0..10.
            if (axis.ahxr() == 0 && axis.__n4e07408562bedb8b60ce05c1() == LabelPosition.NextTo)
            {
                count = pac(index, (int)axis.__nb17ef6d19c7a5b1ee83b907c(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.ahxq().__n9f14025af0065b30e47e23eb()) + 1;
            }
            else
            {
                count = axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4();
            }

            // step is the pixel distance of one count unit, signed by the walk direction.
            float step = (float)((end.Y - start.Y) / count);
            float tickX = start.X;
            float position = start.Y;
            float majorLength = pac(axis.ahxw().__n5feceb66ffc86f38d952786c().Size);

            while (IsOnSegment(position, start.Y, end.Y))
            {
                if (majorInside)
                {
                    axis.ahxs().__n5feceb66ffc86f38d952786c(tickX, position, tickX + majorLength, position);
                }
                if (majorOutside)
                {
                    axis.ahxs().__n5feceb66ffc86f38d952786c(tickX - majorLength, position, tickX, position);
                }
                // The major advance is step times pac applied to a pad spacing for the major
                // settings. The advance must be non-zero or the loop does not end.
                position += step * pac(index, pad(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.ahxq().__n9f14025af0065b30e47e23eb()), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.ahxq().__n9f14025af0065b30e47e23eb());
            }

            bool minorInside = false;
            bool minorOutside = false;
            switch (axis.__n4523540f1504cd17100c4835())
            {
                case FillKind3.Cross:
                    minorInside = true;
                    minorOutside = true;
                    break;
                case FillKind3.Inside:
                    minorInside = true;
                    break;
                case FillKind3.Outside:
                    minorOutside = true;
                    break;
            }

            // The minor walk restarts from the same start point.
            tickX = start.X;
            position = start.Y;
            // Minor tick length comes from pad, while the major length came from pac.
            float minorLength = pad(axis.ahxw().__n5feceb66ffc86f38d952786c().Size);

            while (IsOnSegment(position, start.Y, end.Y))
            {
                if (minorInside)
                {
                    axis.ahxs().__n5feceb66ffc86f38d952786c(tickX, position, tickX + minorLength, position);
                }
                if (minorOutside)
                {
                    axis.ahxs().__n5feceb66ffc86f38d952786c(tickX - minorLength, position, tickX, position);
                }
                // The minor advance uses the same formula as the major one, with the minor spacing
                // arguments.
                position += step * pac(index, pad(axis.__n4523540f1504cd17100c4835(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.ahxq().__n9f14025af0065b30e47e23eb()), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.ahxq().__n9f14025af0065b30e47e23eb());
            }

            if (shift <= 0)
            {
                return;
            }
            corners[0].X += shift;
            shift = 0;
        }
    }

    /// <summary>
    /// True when value lies between start and end in either order, or rounds to the same integer as
    /// either end. Example: start 300, end 100, value 99.6 rounds to 100, so float drift in the
    /// accumulated steps does not drop the last tick.
    /// </summary>
    private static bool IsOnSegment(float value, float start, float end)
    {
        return (start <= value && value <= end)
            || (start >= value && value >= end)
            || Math.Round((double)value) == Math.Round((double)start)
            || Math.Round((double)value) == Math.Round((double)end);
    }
}
