/*
 * Lays out the bars of one series in a chart where each bar's length is its absolute value as a
 * percentage of the summed absolute values of all stacked series at that category, scaled by the
 * value axis span. The category and value axes are picked by the series' axis kind. The zero
 * baseline is then found, the plot width is split into category slots, and each bar is placed in
 * its slot by its series index among the stacked series. Bars are clipped to the plot rectangle,
 * error-bar points are added to the series' error bar object, and ClipBars is called with each
 * point's visible rectangles.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Returns an ArrayList of object[5] entries: axis group, point index, unclipped bar bounds,
    /// category axis and label-above flag. If the series is not found among the stacked series, it
    /// returns only the entries built so far.
    /// </summary>
    private static ArrayList LayOutBars(RenderContext A_0, DataSeries2 A_1, Rectangle A_2)
    {
        ChartArea chartArea = A_1.afvk();
        AxisKind axisKind = A_1.afwd();
        ElementKind2 chartType = ElementKind2.Bar;
        LayoutEngine layoutEngine = chartArea.akaz();
        // Both settings are read as percentages and turned into fractions, so 50 becomes 0.5.
        float overlapRatio = A_1.__n4ec9599fc203d176a301536c() / 100f;
        float gapRatio = A_1.__n4523540f1504cd17100c4835() / 100f;

        AxisRange categoryAxis;
        AxisRange valueAxis;
        int seriesCount;
        ArrayList categoryList;
        if (axisKind != AxisKind.eqi)
        {
            categoryAxis = chartArea.akav();
            valueAxis = chartArea.akbc();
            seriesCount = layoutEngine.oml(AxisKind.eqh, chartType);
            // Each index into this list is also the index of the data point read from the series
            // and from every stacked series.
            categoryList = ListBuilder.awya(chartArea.akaz().omk(), chartArea.__n7a61b53701befdae0eeeffae());
        }
        else
        {
            categoryAxis = chartArea.akau();
            valueAxis = chartArea.akbb();
            seriesCount = layoutEngine.oml(AxisKind.eqi, chartType);
            categoryList = ListBuilder.awya(chartArea.akaz().omi(), chartArea.__n7a61b53701befdae0eeeffae());
        }

        float baseline;
        // The baseline sits max/(max-min) of the height from the top, or from the bottom when the
        // flag is set. With bounds 100 and -50 and a height of 300, it is 200 pixels from that
        // edge.
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            baseline = A_2.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_2.Height;
        }
        else
        {
            baseline = A_2.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_2.Height;
        }

        ArrayList result = new ArrayList();
        int count = categoryList.Count;
        AxisScale scale = categoryAxis.__nd4735e3a265e16eee03f5971();
        int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        int slotCount;
        // With either flag set, the slots count both ends of the range. Otherwise the count is one
        // less, with a minimum of 1 so the width division below never divides by zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chartArea.__ne29c9c180c6279b0b02abd6a())
        {
            slotCount = GridRenderer.DateDifference(scale, maximum, minimum, chartArea.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            slotCount = GridRenderer.DateDifference(scale, maximum, minimum, chartArea.__n7a61b53701befdae0eeeffae());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // For example, a width of 600 over 6 slots gives 100 pixels per slot.
        double slotWidth = (double)A_2.Width / (double)slotCount;
        ArrayList clippedBars = new ArrayList();
        for (int item = 0; item < count; item++)
        {
            DataPoint2 point = A_1.afvs().hgz(item);
            // The bars of all stacked series plus one gap fill the slot. For a 100-pixel slot with
            // 3 series, overlap 0.5 and gap 1, the divisor is 3-1+1=3. That gives a bar width of
            // 33.3, with 2×33.3 for the overlapping bars and 33.3 for the gap.
            float barWidth = (float)(slotWidth / (seriesCount - overlapRatio * (seriesCount - 1) + gapRatio));
            float overlap = barWidth * overlapRatio;
            float gapWidth = barWidth * gapRatio;
            // int.Parse throws if a category's text is not an integer.
            int categoryValue = int.Parse(categoryList[item].ToString());
            categoryValue = GridRenderer.StartOfInterval(scale, categoryValue, chartArea.__n7a61b53701befdae0eeeffae());
            int slotIndex = GridRenderer.DateDifference(scale, categoryValue, minimum, chartArea.__n7a61b53701befdae0eeeffae());
            float slotOffset = (float)(slotWidth * slotIndex);
            // Without either flag, categories sit on slot boundaries, so the slot is shifted back
            // half a slot to center bars there.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chartArea.__ne29c9c180c6279b0b02abd6a())
            {
                slotOffset -= (float)(slotWidth / 2d);
            }

            float left;
            // When the category axis flag is set, the offset is measured leftward from the right
            // edge, mirroring the normal placement.
            if (categoryAxis.__n2c624232cdd221771294dfbb())
            {
                left = A_2.X + A_2.Width - slotOffset - gapWidth / 2f - barWidth - 1f;
            }
            else
            {
                left = A_2.X + slotOffset + gapWidth / 2f + 1f;
            }

            IList stackedSeries = layoutEngine.omj(axisKind, new ElementKind2[] { chartType });
            int seriesIndex = layoutEngine.omj(A_1, axisKind, new ElementKind2[] { chartType });
            if (seriesIndex == -1)
            {
                return result;
            }

            int axisGroup = A_1.afwg();
            // Each later series moves one bar width less the overlap along the category axis, in
            // the same direction the slots run.
            if (categoryAxis.__n2c624232cdd221771294dfbb())
            {
                left -= seriesIndex * (barWidth - overlap);
            }
            else
            {
                left += seriesIndex * (barWidth - overlap);
            }

            ArrayList bars = new ArrayList();
            // A missing point still passes an empty list to ClipBars so that call happens for
            // every such index.
            if (point == null)
            {
                ClipBars(A_0, A_1, ref clippedBars, bars);
                continue;
            }

            double value = point.__n8527a891e224136950ff32ca();
            double stackedValue = value;
            double total = 0d;
            // Positive values stack only on earlier positive values, and other values only on
            // earlier values of zero or less. For example, with earlier values 30 and -5, a value
            // of 10 stacks to 40.
            if (value >= 0d)
            {
                for (int j = 0; j < seriesIndex; j++)
                {
                    DataPoint2 previous = ((DataSeries2)stackedSeries[j]).afvs().hgz(item);
                    if (previous != null)
                    {
                        double previousValue = previous.__n8527a891e224136950ff32ca();
                        if (previousValue > 0d)
                        {
                            stackedValue += previousValue;
                        }
                    }
                }
            }
            else
            {
                for (int j = 0; j < seriesIndex; j++)
                {
                    DataPoint2 previous = ((DataSeries2)stackedSeries[j]).afvs().hgz(item);
                    if (previous != null)
                    {
                        double previousValue = previous.__n8527a891e224136950ff32ca();
                        if (previousValue <= 0d)
                        {
                            stackedValue += previousValue;
                        }
                    }
                }
            }

            // The total includes this series itself, so stacked shares at one category sum to 100.
            for (int j = 0; j < stackedSeries.Count; j++)
            {
                DataPoint2 other = ((DataSeries2)stackedSeries[j]).afvs().hgz(item);
                if (other != null)
                {
                    double otherValue = other.__n8527a891e224136950ff32ca();
                    total += Math.Abs(otherValue);
                }
            }

            // A category whose values are all zero or missing produces no bar.
            if (total == 0d)
            {
                continue;
            }

            // With values 30, 10 and 60, span 100 and height 300, the second bar is 10% of the
            // total, so 30 pixels high. Its far end is 40%, so 120 pixels from the baseline.
            float barHeight = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_2.Height;
            float top = (float)Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_2.Height;
            bool emptyBar = false;
            // This check runs before the one-pixel reduction below, so only a true zero height
            // skips FitCellBounds.
            if (barHeight == 0f)
            {
                emptyBar = true;
            }

            PlotSeries errorBars = A_1.afvm();
            // The error amounts are taken from per-point lists (0 when a list is too short), from
            // a fixed amount, or from a percentage of the point's own absolute value.
            if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != ValueKind4.None)
            {
                PointF anchor = new PointF(left + barWidth / 2f, baseline);
                double minus = 0d;
                double plus = 0d;
                switch (errorBars.Kind)
                {
                    case LabelPosition2.Custom:
                        minus = errorBars.Labels.Count > item ? errorBars.ConvertToDouble(errorBars.Labels[item]) : 0d;
                        plus = errorBars.__nef2d127de37b942baad06145().Count > item ? errorBars.ConvertToDouble(errorBars.__nef2d127de37b942baad06145()[item]) : 0d;
                        break;
                    case LabelPosition2.Fixed:
                        minus = errorBars.Opacity;
                        plus = minus;
                        break;
                    case LabelPosition2.Percentage:
                        minus = errorBars.Opacity * Math.Abs(value) / 100d;
                        plus = minus;
                        break;
                }

                // The amounts are rescaled by the same total as the bars so the error marks match
                // the percentage bar lengths.
                plus = total != 0d ? plus * 100d / total : 0d;
                minus = total != 0d ? minus * 100d / total : 0d;
                float minusHeight = (float)minus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_2.Height;
                float plusHeight = (float)plus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_2.Height;
                // The anchor is moved from the baseline to the bar's far end. The direction
                // depends on the value's sign and on the value axis flag.
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    if (value < 0d)
                    {
                        anchor.Y -= top;
                    }
                    else
                    {
                        anchor.Y += top;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        anchor.Y += top;
                    }
                    else
                    {
                        anchor.Y -= top;
                    }
                }
                errorBars.AddPoint(anchor, minusHeight, plusHeight);
            }

            // Here top changes from a distance to a pixel Y. In the earlier example, without the
            // flag, the 10-value bar spans baseline-120 to baseline-90.
            if (valueAxis.__n2c624232cdd221771294dfbb())
            {
                if (value < 0d)
                {
                    top = baseline - top;
                }
                else
                {
                    top = baseline + top - barHeight;
                }
            }
            else
            {
                if (value < 0d)
                {
                    top = baseline + top - barHeight;
                }
                else
                {
                    top = baseline - top;
                }
            }

            if (point.aqkk().afxg())
            {
                barHeight--;
            }

            RectangleF obj = new RectangleF(left, top, barWidth, barHeight + 1f);
            // This copy keeps the unclipped rectangle for the result entries, while obj is clipped
            // below.
            RectangleF bounds = new RectangleF(obj.X, obj.Y, obj.Width, obj.Height);
            // Vertical clipping lets the bottom reach one pixel past the plot area before
            // trimming.
            if (obj.Y < A_2.Y)
            {
                obj.Height -= A_2.Y - obj.Y;
                obj.Y = A_2.Y;
            }
            if (obj.Bottom > A_2.Bottom + 1)
            {
                obj.Height -= obj.Bottom - A_2.Bottom;
            }

            // Horizontal clipping happens only when the bar overlaps the plot area, and it trims
            // only one side.
            if (obj.Right >= A_2.X && obj.Left <= A_2.Right)
            {
                if (obj.X < A_2.X)
                {
                    obj.Width -= A_2.X - obj.X;
                    obj.X = A_2.X;
                }
                else if (obj.Right > A_2.Right)
                {
                    obj.Width -= obj.Right - A_2.Right;
                }

                // A bar is kept only if about a third of it stays visible. For a 30-pixel bar, the
                // clipped width must be at least 8.67.
                if (obj.Width + 1f >= (barWidth - 1f) / 3f)
                {
                    if (!emptyBar)
                    {
                        FitCellBounds(A_0, point, obj, baseline, valueAxis, A_2);
                    }

                    object[] objA = new object[5];
                    bool labelAbove;
                    // Smaller Y is higher on screen. For a zero value the side follows the value
                    // axis flag, because the bar has no direction.
                    if (obj.Y + obj.Height / 2f < baseline)
                    {
                        labelAbove = true;
                    }
                    else if (value != 0d)
                    {
                        labelAbove = false;
                    }
                    else
                    {
                        labelAbove = !valueAxis.__n2c624232cdd221771294dfbb();
                    }

                    objA[0] = axisGroup;
                    objA[1] = item;
                    objA[2] = bounds;
                    objA[3] = categoryAxis;
                    objA[4] = labelAbove;
                    // Entries are recorded even when the point is not drawn, unless the point's
                    // flag excludes it.
                    if (!point.__n5feceb66ffc86f38d952786c())
                    {
                        result.Add(objA);
                    }
                    // The clipped rectangle and its label flag are added as a pair, so consumers
                    // read the list two items at a time.
                    if (A_1.__nc6f3ac57944a531490cd3990())
                    {
                        bars.Add(obj);
                        bars.Add(labelAbove);
                    }
                }
            }

            // Both the point's bar list and the running clippedBars list are passed on, so each
            // point contributes to the accumulated list.
            ClipBars(A_0, A_1, ref clippedBars, bars);
        }
        return result;
    }
}
