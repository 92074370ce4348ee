/*
 * Paints two kinds of chart axis. PaintColumn draws a vertical axis whose values are integers
 * spaced in interval units through CalculateDateDifference and AddDateInterval.
 * PaintColumnDetailed draws a horizontal axis whose numbers are placed in proportion between a
 * minimum and a maximum. Both first pass the axis segment's end points to range.apyk(), choose a
 * label band from range.apxo, and then walk range.apxn to draw labels plus tick or connector
 * marks. A flag on the range (__n73475cb40a568e8da8a045ce) makes both measure from the top or
 * right edge instead of the bottom or left. Label text comes from an item or cell number format,
 * or else from FormatCellText, and TextFormatter2.wtg picks its colour.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisPainter
{
    /// <summary>
    /// Works in three passes over one vertical axis: the axis line, then one label and major tick
    /// per value in range.apxn, then a do-loop of minor marks that is stepped independently from
    /// the minimum.
    /// </summary>
    private static void PaintColumn(RenderContext3 context, AxisRange range, bool isOpposite, float axisPosition, Rectangle plotArea)
    {
        ArrayList values = range.apxn;
        TextMetrics metrics = range.apyi();
        // The segment runs at x = axisPosition from the top to the bottom of the plot area.
        range.apyk().__n5feceb66ffc86f38d952786c(axisPosition, (float)plotArea.Y, axisPosition, (float)plotArea.Bottom);
        float labelX = 0f;
        // The style's gap separates labels from the plot edge or from the axis. Alignment defaults
        // to Right because most placements put labels to the left.
        float offset = range.apyn().aaar();
        TextAlignment alignment = TextAlignment.Right;
        // apxo picks the label column: 1 outside left, 2 outside right, 3 beside the axis. Any
        // other value leaves labelX at 0, and 0 also turns label drawing off further down.
        if (range.apxo == 1)
        {
            // Example: plot X 100, label width apxh 40 and offset 5 give a box from 55 to 95 that
            // is right-aligned against the plot.
            labelX = plotArea.X - range.apxh - offset;
        }
        else if (range.apxo == 2)
        {
            labelX = plotArea.Right + offset;
            alignment = TextAlignment.Left;
        }
        else if (range.apxo == 3)
        {
            if (isOpposite)
            {
                labelX = axisPosition + offset;
                alignment = TextAlignment.Left;
            }
            else
            {
                labelX = axisPosition - offset - range.apxh;
            }
        }

        LabelStyle style = range.apyn();
        ArrayList items;
        ArrayList[] groups;
        // A nonzero range.apyj() switches to the other pair of item and group lists held by
        // metrics.ajms().
        if ((int)range.apyj() != 0)
        {
            items = metrics.ajms().oaz();
            groups = metrics.ajms().obc();
        }
        else
        {
            items = metrics.ajms().oax();
            groups = metrics.ajms().obb();
        }

        // Per-item formats are used when the style flag or a nonempty group array asks for them,
        // and only if at least one item exists.
        bool useItemLabels = false;
        if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0)
        {
            useItemLabels = true;
        }
        if (groups != null && groups.Length > 0 && items.Count > 0)
        {
            useItemLabels = true;
        }

        int intervalCount;
        int maximum = (int)range.__nb17ef6d19c7a5b1ee83b907c();
        int minimum = (int)range.__nf5ca38f748a1d6eaf726b8a4();
        Affine2D baseDate = range.__nd4735e3a265e16eee03f5971();
        if (metrics.__n3fdba35f04dc8c462986c992().__n5feceb66ffc86f38d952786c() || metrics.__ne29c9c180c6279b0b02abd6a())
        {
            // With either flag set, both ends count as slots. Example: a difference of 4 gives 5
            // slots, so a plot height of 300 gives unitHeight 60.
            intervalCount = CalculateDateDifference(baseDate, maximum, minimum, range.apyi().__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            intervalCount = CalculateDateDifference(baseDate, maximum, minimum, range.apyi().__n7a61b53701befdae0eeeffae());
            if (intervalCount == 0)
            {
                // Forcing at least one interval keeps the height division below from dividing by
                // zero.
                intervalCount = 1;
            }
        }

        double unitHeight = (double)plotArea.Height / (double)intervalCount;
        float step = 0f;
        float labelY = 0f;
        float tickPosition;
        // Tick marks start from the edge that stands for the minimum: the top when the range is
        // reversed, otherwise the bottom.
        if (range.__n73475cb40a568e8da8a045ce())
        {
            tickPosition = plotArea.Y;
        }
        else
        {
            tickPosition = plotArea.Y + plotArea.Height;
        }

        for (int index = 0; index < values.Count; index++)
        {
            int value = Convert.ToInt32(range.apxn[index]);
            // elapsed is the number of units from the minimum to this value. It fixes the label's
            // distance from the starting edge.
            int elapsed = CalculateDateDifference(baseDate, value, minimum, range.apyi().__n7a61b53701befdae0eeeffae());
            float distance = (float)(unitHeight * elapsed);
            // nextValue lies one major interval after value. The step is the height of that slot,
            // so each tick marks the far end of its value's slot.
            int nextValue = AddDateInterval(range.__nd4735e3a265e16eee03f5971(), range.__ne629fa6598d732768f7c726b(), (int)range.__n8527a891e224136950ff32ca(), value, range.apyi().__n7a61b53701befdae0eeeffae());
            step = (float)(unitHeight * CalculateDateDifference(baseDate, nextValue, value, range.apyi().__n7a61b53701befdae0eeeffae()));
            // The half-unit shift centres the label in its slot. Example: unitHeight 60 and
            // elapsed 2 give distance 150 instead of 120.
            if (range.__n5feceb66ffc86f38d952786c() || metrics.__ne29c9c180c6279b0b02abd6a())
            {
                distance += (float)(unitHeight / 2d);
            }

            if (range.__n73475cb40a568e8da8a045ce())
            {
                // The tick advances before it is drawn, so the first tick sits one step in from
                // the starting edge rather than on it.
                tickPosition += step;
                labelY = plotArea.Y + distance;
            }
            else
            {
                tickPosition -= step;
                labelY = plotArea.Y + plotArea.Height - distance;
            }
            // Subtracting half the label height (apxi) centres the label box vertically on the
            // computed position.
            labelY -= range.apxi / 2f;

            // Only every Nth value gets a label, counted from index 0. No labels are drawn when
            // apxo is 0.
            if (range.apxo != 0 && index % range.__n535fa30d7e25dd8a49f15367() == 0)
            {
                string text = "";
                Color color = style.__n6b86b273ff34fce19d6b804e();
                if (useItemLabels)
                {
                    string itemFormat;
                    // When there are fewer items than values, the extra values get an empty format
                    // and are treated as not linked.
                    if (index < items.Count)
                    {
                        itemFormat = ((LabelItem2)items[index]).__nd4735e3a265e16eee03f5971();
                    }
                    else
                    {
                        itemFormat = "";
                    }
                    bool itemLinked;
                    if (index < items.Count)
                    {
                        itemLinked = ((LabelItem2)items[index]).__n6b86b273ff34fce19d6b804e();
                    }
                    else
                    {
                        itemLinked = false;
                    }
                    text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), range.apxn[index], itemFormat, itemLinked);
                    color = TextFormatter2.wtg(range.apxn[index], itemFormat, color);
                }
                else
                {
                    text = FormatCellText(range, range.apxn[index]);
                    color = TextFormatter2.wtg(range.apxn[index], style.__nd4735e3a265e16eee03f5971(), color);
                }
                RectangleF labelBounds = new RectangleF(labelX, labelY, range.apxh, range.apxi);
                DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
            }

            // Ticks are drawn on every Mth index, and only while the advanced position is still
            // within the plot's vertical span.
            if (index % range.__nb7a56873cd771f2c446d369b() == 0 && tickPosition >= plotArea.Y && tickPosition <= plotArea.Y + plotArea.Height)
            {
                DrawUnderline(context, range, isOpposite, axisPosition, tickPosition);
            }
        }

        float minorPosition;
        if (range.__n73475cb40a568e8da8a045ce())
        {
            minorPosition = plotArea.Y;
        }
        else
        {
            minorPosition = plotArea.Y + plotArea.Height;
        }

        // boundary tracks the next major value, so minor steps that land on it are not drawn
        // twice.
        int previous = minimum;
        int boundary = AddDateInterval(range.__nd4735e3a265e16eee03f5971(), range.__ne629fa6598d732768f7c726b(), (int)range.__n8527a891e224136950ff32ca(), minimum, range.apyi().__n7a61b53701befdae0eeeffae());
        // The loop runs at least once and ends when the position leaves the plot area or a step
        // comes out as zero.
        do
        {
            bool isMinor = true;
            int next = AddDateInterval(range.__nd4735e3a265e16eee03f5971(), range.__n9400f1b21cb527d7fa3d3eab(), (int)range.__n4ec9599fc203d176a301536c(), previous, range.apyi().__n7a61b53701befdae0eeeffae());
            // A minor step that lands exactly on a major value was already ticked in the first
            // loop. It is marked not minor, and the boundary moves one major interval on.
            if (next == boundary)
            {
                isMinor = false;
                boundary = AddDateInterval(range.__nd4735e3a265e16eee03f5971(), range.__ne629fa6598d732768f7c726b(), (int)range.__n8527a891e224136950ff32ca(), boundary, range.apyi().__n7a61b53701befdae0eeeffae());
            }
            // A minor step that jumps past the boundary moves the boundary on by one major
            // interval, so later coincidences are still caught.
            if (next >= boundary)
            {
                boundary = AddDateInterval(range.__nd4735e3a265e16eee03f5971(), range.__ne629fa6598d732768f7c726b(), (int)range.__n8527a891e224136950ff32ca(), boundary, range.apyi().__n7a61b53701befdae0eeeffae());
            }

            float minorStep = (float)(unitHeight * CalculateDateDifference(baseDate, next, previous, range.apyi().__n7a61b53701befdae0eeeffae()));
            // A zero-height step would never move the position out of the plot area, so the loop
            // stops here.
            if (minorStep == 0f)
            {
                break;
            }
            if (range.__n73475cb40a568e8da8a045ce())
            {
                minorPosition += minorStep;
            }
            else
            {
                minorPosition -= minorStep;
            }

            if (isMinor && minorPosition >= plotArea.Y && minorPosition <= plotArea.Y + plotArea.Height)
            {
                DrawLabelBlock(context, range, isOpposite, axisPosition, minorPosition, plotArea);
            }
            previous = next;
        }
        while (minorPosition >= plotArea.Y && minorPosition <= plotArea.Y + plotArea.Height);
    }

    /// <summary>
    /// Draws a horizontal numeric axis. Values in range.apxn are placed linearly between the
    /// minimum and maximum across the plot width, and a label and connector are drawn only for
    /// values that are a major unit from a neighbour.
    /// </summary>
    internal static void PaintColumnDetailed(RenderContext3 context, AxisRange range, bool isOpposite, float axisPosition, Rectangle plotArea, CellFormat4 format)
    {
        if (MathUtil.adhg(plotArea))
        {
            return;
        }

        // The axis line runs across the full plot width at y = axisPosition.
        range.apyk().__n5feceb66ffc86f38d952786c((float)plotArea.X, axisPosition, (float)plotArea.Right, axisPosition);
        TextMetrics metrics = range.apyi();
        PlotLayout layout = range.apyc();
        float labelY = 0f;
        float offset = range.apyn().aaar();
        // Each placement also moves the layout rectangle gzw just beyond the label row: below the
        // labels when they sit under the axis, and above them (by its own height) when they sit
        // over it.
        if (range.apxo == 1)
        {
            labelY = plotArea.Bottom + offset;
            // Example: plot Bottom 400, offset 5 and label height apxi 20 put labels at y 405 and
            // gzw at y 425.
            layout.apue().gzw.Y = (int)(labelY + range.apxi);
        }
        else if (range.apxo == 2)
        {
            labelY = plotArea.Y - offset - range.apxi;
            layout.apue().gzw.Y = (int)labelY - layout.apue().gzw.Height;
        }
        else if (range.apxo == 3)
        {
            if (isOpposite)
            {
                labelY = axisPosition - offset - range.apxi;
                layout.apue().gzw.Y = (int)labelY - layout.apue().gzw.Height;
            }
            else
            {
                labelY = axisPosition + offset;
                layout.apue().gzw.Y = (int)(labelY + range.apxi);
            }
        }

        layout.apue().gzw.X = plotArea.Right - layout.apue().gzw.Width;
        LabelStyle style = range.apyn();
        // Only the first cell style is consulted. If it is absent, the format is empty, linking is
        // off, and the cell format is never used.
        CellStyle cellStyle = format.afib().gzj(0);
        string numberFormat = cellStyle != null ? cellStyle.__n6b51d431df5d7f141cbececc() : "";
        bool sourceLinked = cellStyle != null && cellStyle.__n3fdba35f04dc8c462986c992();
        bool useCellFormat = false;
        if (style.__n4e07408562bedb8b60ce05c1() && cellStyle != null)
        {
            useCellFormat = true;
        }

        ArrayList values = range.apxn;
        double maximum;
        // When this range flag is set, the maximum, minimum and major unit all pass through apyh,
        // so they share a space with the values compared against them.
        if (range.__ne7f6c011776e8db7cd330b54())
        {
            maximum = range.apyh(range.__nb17ef6d19c7a5b1ee83b907c());
        }
        else
        {
            maximum = range.__nb17ef6d19c7a5b1ee83b907c();
        }
        double minimum;
        if (range.__ne7f6c011776e8db7cd330b54())
        {
            minimum = range.apyh(range.__nf5ca38f748a1d6eaf726b8a4());
        }
        else
        {
            minimum = range.__nf5ca38f748a1d6eaf726b8a4();
        }
        double majorUnit;
        if (range.__ne7f6c011776e8db7cd330b54())
        {
            majorUnit = range.apyh(range.__n8527a891e224136950ff32ca());
        }
        else
        {
            majorUnit = range.__n8527a891e224136950ff32ca();
        }

        // In reversed mode the values are walked from last to first, and positions are measured
        // from the maximum so that larger values sit further left.
        if (range.__n73475cb40a568e8da8a045ce())
        {
            for (int index = values.Count - 1; index >= 0; index--)
            {
                double value = Convert.ToDouble(values[index]);
                double labelValue;
                if (range.__ne7f6c011776e8db7cd330b54())
                {
                    // With the flag set, the label shows apyc(value) while the position still uses
                    // the raw value.
                    labelValue = range.apyc(value);
                }
                else
                {
                    labelValue = value;
                }

                bool isMajor;
                // From index 2 on, a value is major when MathUtil.adhh with its predecessor has
                // magnitude exactly majorUnit. Indexes 0 and 1 compare with the next value
                // instead, and a value with no successor counts as major.
                if (index - 1 > 0)
                {
                    isMajor = Math.Abs(MathUtil.adhh(value, Convert.ToDouble(values[index - 1]))) == majorUnit;
                }
                else
                {
                    isMajor = index + 1 >= values.Count || Math.Abs(MathUtil.adhh(value, Convert.ToDouble(values[index + 1]))) == majorUnit;
                }
                if (!isMajor)
                {
                    continue;
                }

                // Example: minimum 0, maximum 100, width 400 and value 25 put the position at X +
                // 300 here, against X + 100 in normal order.
                float position = (float)(plotArea.X + (maximum - value) / (maximum - minimum) * plotArea.Width);
                if (range.apxo != 0)
                {
                    string text = "";
                    Color color = style.__n6b86b273ff34fce19d6b804e();
                    if (!range.__ne7f6c011776e8db7cd330b54())
                    {
                        // Without the flag, the label value is scaled by a power of ten taken from
                        // the layout. Example: an exponent of 3 turns 2.5 into 2500.
                        labelValue = labelValue * Math.Pow(10d, (double)(int)range.apyc().__n6b86b273ff34fce19d6b804e());
                    }
                    if (useCellFormat)
                    {
                        text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), (object)labelValue, numberFormat, sourceLinked);
                        color = TextFormatter2.wtg((object)labelValue, numberFormat, color);
                    }
                    else
                    {
                        text = FormatCellText(range, (object)labelValue);
                        color = TextFormatter2.wtg((object)labelValue, style.__nd4735e3a265e16eee03f5971(), color);
                    }
                    // The label box is centred horizontally on the value's position and uses the
                    // row's y found above.
                    RectangleF labelBounds = new RectangleF(position - range.apxh / 2f, labelY, range.apxh, range.apxi);
                    DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
                }
                // Connectors are drawn for every major value, even when apxo is 0 and no label was
                // drawn.
                DrawConnectors(context, range, isOpposite, position, axisPosition, plotArea);
            }
        }
        else
        {
            for (int index = 0; index < values.Count; index++)
            {
                double value = Convert.ToDouble(values[index]);
                double labelValue;
                if (range.__ne7f6c011776e8db7cd330b54())
                {
                    labelValue = range.apyc(value);
                }
                else
                {
                    labelValue = value;
                }

                bool isMajor;
                if (index - 1 > 0)
                {
                    isMajor = Math.Abs(MathUtil.adhh(value, Convert.ToDouble(values[index - 1]))) == majorUnit;
                }
                else
                {
                    isMajor = index + 1 >= values.Count || Math.Abs(MathUtil.adhh(value, Convert.ToDouble(values[index + 1]))) == majorUnit;
                }
                if (!isMajor)
                {
                    continue;
                }

                // Example: minimum 0, maximum 100, width 400 and value 25 put the position at X +
                // 100.
                float position = (float)(plotArea.X + (value - minimum) / (maximum - minimum) * plotArea.Width);
                if (range.apxo != 0)
                {
                    string text = "";
                    Color color = style.__n6b86b273ff34fce19d6b804e();
                    if (!range.__ne7f6c011776e8db7cd330b54())
                    {
                        labelValue = labelValue * Math.Pow(10d, (double)(int)range.apyc().__n6b86b273ff34fce19d6b804e());
                    }
                    if (useCellFormat)
                    {
                        text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), (object)labelValue, numberFormat, sourceLinked);
                        color = TextFormatter2.wtg((object)labelValue, numberFormat, color);
                    }
                    else
                    {
                        text = FormatCellText(range, (object)labelValue);
                        color = TextFormatter2.wtg((object)labelValue, style.__nd4735e3a265e16eee03f5971(), color);
                    }
                    RectangleF labelBounds = new RectangleF(position - range.apxh / 2f, labelY, range.apxh, range.apxi);
                    DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
                }
                DrawConnectors(context, range, isOpposite, position, axisPosition, plotArea);
            }
        }

        // The label row is placed across the full plot width after all values are drawn, and the
        // layout call on the next line is made last.
        PlaceLabelRow(context, range, isOpposite, axisPosition, (float)plotArea.X, (float)plotArea.Right, plotArea);
        layout.__n5feceb66ffc86f38d952786c();
    }
}
