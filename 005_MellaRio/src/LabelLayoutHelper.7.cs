/*
 * Lays out and draws the segments of one stacked column series whose category axis is measured in
 * date periods, and returns the label entries for its visible segments. BuildRows divides the plot
 * width into one slot per base-unit period and places the series' bar in each category's slot. For
 * each point it stacks the point's value on the same-sign values of the series before it and draws
 * the segment and its painter marks. It then records where labels go and passes each point's
 * rectangles to MergeRectangleRuns through the shared runs list.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayoutHelper
{
    /// <summary>
    /// Returns one object[5] per drawn, non-hidden point: series index, point index, clipped
    /// bounds, category axis and whether the label sits above the baseline. If the series is not in
    /// its axis group's list of stacked columns, it returns an empty list.
    /// </summary>
    private static ArrayList BuildRows(RenderContext context, DataSeries series, Rectangle plotArea)
    {
        ChartModel chart = series.GetChart();
        AxisKind axisKind = series.GetAxisKind();
        ElementKind2 elementKind = ElementKind2.ColumnStacked;
        SeriesCollection allSeries = chart.GetSeries();
        float gapRatio = series.GetGapWidth() / 100f;
        float overlapRatio = series.GetOverlap() / 100f;

        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        int seriesCount;
        ArrayList categories;
        // The axis kind decides which axes, which series count and which category list are used,
        // so a secondary series is laid out on its own scales.
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
            seriesCount = allSeries.CountSeries(AxisKind.Primary, elementKind);
            categories = LayoutEngine2.FlattenItems(chart.GetSeries().GetPrimaryCategories(), series.GetChart().Uses1904DateSystem());
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            seriesCount = allSeries.CountSeries(AxisKind.Secondary, elementKind);
            categories = LayoutEngine2.FlattenItems(chart.GetSeries().GetSecondaryCategories(), series.GetChart().Uses1904DateSystem());
        }

        // Pixel position of the zero line of the value axis.
        float baseline = 0f;
        if (valueAxis.IsReversed())
        {
            // The ratio max / (max - min) places zero on the value scale. With min -50, max 150
            // and height 200, zero lies 150 px from the top on a normal axis or 150 px above the
            // bottom on a reversed one.
            baseline = plotArea.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;
        }
        else
        {
            baseline = plotArea.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;
        }

        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        AxisScale baseUnit = categoryAxis.GetBaseUnit();
        int minCategory = (int)categoryAxis.GetMinimum();
        int maxCategory = (int)categoryAxis.GetMaximum();
        int slotCount = 0;
        // With padding, each period gets a whole slot: days 10 to 14 give 5 slots. Without it the
        // span gives 4 slots, and each bar is later shifted half a slot left to sit on the tick.
        if (categoryAxis.HasCategoryPadding() || series.GetChart().PadsCategoryAxis())
        {
            slotCount = DashPainter.CalculateDateDifference(baseUnit, maxCategory, minCategory, series.GetChart().Uses1904DateSystem()) + 1;
        }
        else
        {
            slotCount = DashPainter.CalculateDateDifference(baseUnit, maxCategory, minCategory, series.GetChart().Uses1904DateSystem());
            // A single-date range has zero difference, so the slot count is kept at 1 to avoid
            // dividing by zero below.
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)plotArea.Width / (double)slotCount;
        ArrayList runs = new ArrayList();

        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint3 point = series.GetPoints().GetPoint(index);
            // With slotWidth 100, 3 series, gap ratio 0.5 and overlap ratio 1.5, the divisor is 3
            // - 1 + 1.5 = 3.5, so each bar is about 28.6 px wide.
            float barWidth = (float)(slotWidth / (seriesCount - gapRatio * (seriesCount - 1) + overlapRatio));
            float gapWidth = barWidth * gapRatio;
            float overlapWidth = barWidth * overlapRatio;

            // Each category is parsed as an integer date serial and moved to the start of its
            // period. Its slot is the number of periods after the axis minimum.
            int category = int.Parse(categories[index].ToString());
            category = DashPainter.GetPeriodStart(baseUnit, category, series.GetChart().Uses1904DateSystem());
            int slot = DashPainter.CalculateDateDifference(baseUnit, category, minCategory, series.GetChart().Uses1904DateSystem());
            float offset = (float)(slotWidth * slot);
            if (!categoryAxis.HasCategoryPadding() && !chart.PadsCategoryAxis())
            {
                offset -= (float)(slotWidth / 2d);
            }

            float left = 0f;
            if (!categoryAxis.IsReversed())
            {
                left = plotArea.X + offset + overlapWidth / 2f + 1f;
            }
            else
            {
                // On a reversed axis, positions are measured from the right edge, so the bar's
                // width is subtracted to keep the rectangle's left side correct.
                left = plotArea.X + plotArea.Width - offset - overlapWidth / 2f - barWidth - 1f;
            }

            IList stackSeries = allSeries.FindSeries(axisKind, new ElementKind2[] { elementKind });
            int stackIndex = allSeries.IndexOfSeries(series, axisKind, new ElementKind2[] { elementKind });
            // The series' position does not depend on the point, so a series missing from the list
            // ends the method on the first pass.
            if (stackIndex == -1)
            {
                return result;
            }

            int seriesIndex = series.GetIndex();
            if (!categoryAxis.IsReversed())
            {
                // Each series before this one in the list moves the bar by barWidth - gapWidth
                // across the slot.
                left += stackIndex * (barWidth - gapWidth);
            }
            else
            {
                left -= stackIndex * (barWidth - gapWidth);
            }

            ArrayList labelRuns = new ArrayList();
            if (point != null)
            {
                double value = point.GetValue();
                double stackedValue = value;

                // Sum the values of the series stacked below, on the same side of zero.
                if (value >= 0d)
                {
                    for (int k = 0; k < stackIndex; k++)
                    {
                        DataPoint3 other = ((DataSeries)stackSeries[k]).GetPoints().GetPoint(index);
                        if (other != null)
                        {
                            double otherValue = other.GetValue();
                            if (otherValue > 0d)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < stackIndex; k++)
                    {
                        DataPoint3 other = ((DataSeries)stackSeries[k]).GetPoints().GetPoint(index);
                        if (other != null)
                        {
                            double otherValue = other.GetValue();
                            if (otherValue <= 0d)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }

                // Both lengths are turned into pixels with the same scale. height is this segment
                // alone, and stackTop is the distance from zero to the outer end of the whole
                // stack.
                float height = (float)Math.Abs(value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;
                float stackTop = (float)Math.Abs(stackedValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;
                bool isFlat = false;
                if (height == 0f)
                {
                    isFlat = true;
                }

                LabelPainter painter = series.GetLabelPainter();
                // The painter draws only when it exists and its value kind is not Horizontal. Its
                // plus and minus amounts are turned into pixel lengths on the value scale.
                if (painter != null && painter.GetValueKind() != ValueKind4.Horizontal)
                {
                    PointF anchor = new PointF(left + barWidth / 2f, baseline);
                    double plus = 0d;
                    double minus = 0d;
                    switch (painter.GetLabelPosition())
                    {
                        case LabelPosition2.Custom:
                            // Custom amounts are looked up by point index, and an index past the
                            // end of either list counts as 0.
                            if (painter.GetPlusValues().Count > index)
                            {
                                plus = painter.ToDouble(painter.GetPlusValues()[index]);
                            }
                            else
                            {
                                plus = 0d;
                            }
                            if (painter.GetMinusValues().Count > index)
                            {
                                minus = painter.ToDouble(painter.GetMinusValues()[index]);
                            }
                            else
                            {
                                minus = 0d;
                            }
                            break;
                        case LabelPosition2.Fixed:
                            plus = painter.GetAmount();
                            minus = plus;
                            break;
                        case LabelPosition2.Percentage:
                            // The percentage applies to this point's own value, not the stack
                            // total: 10 percent of 15 gives 1.5 each way.
                            plus = painter.GetAmount() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    float plusLength = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;
                    float minusLength = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;

                    // The error bar anchors at the outer end of the stack.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            anchor.Y -= stackTop;
                        }
                        else
                        {
                            anchor.Y += stackTop;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.Y += stackTop;
                        }
                        else
                        {
                            anchor.Y -= stackTop;
                        }
                    }

                    painter.Draw(anchor, plusLength, minusLength);
                }

                // stackTop now becomes the segment's top y. At 1 px per unit with baseline 150,
                // value 15 and stack total 65, the top is at 85 and the segment spans 85 to 100. A
                // negative value's segment instead ends at baseline + 65.
                if (valueAxis.IsReversed())
                {
                    if (value < 0d)
                    {
                        stackTop = baseline - stackTop;
                    }
                    else
                    {
                        stackTop = baseline + stackTop - height;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        stackTop = baseline + stackTop - height;
                    }
                    else
                    {
                        stackTop = baseline - stackTop;
                    }
                }

                // With a border the rectangle's height is exactly the segment height; without one,
                // the +1 below adds a pixel.
                if (point.GetFormat().HasBorder())
                {
                    height--;
                }

                RectangleF bounds = new RectangleF(left, stackTop, barWidth, height + 1f);

                // Clip the segment to the plot area.
                if (bounds.Y < plotArea.Y)
                {
                    bounds.Height -= plotArea.Y - bounds.Y;
                    bounds.Y = plotArea.Y;
                }
                // Overrun at the bottom is allowed up to one pixel; beyond that the height is cut
                // back to the plot bottom.
                if (bounds.Bottom > plotArea.Bottom + 1)
                {
                    bounds.Height -= bounds.Bottom - plotArea.Bottom;
                }

                // Segments wholly outside the plot horizontally are skipped. Otherwise only one
                // side is trimmed, the left side first.
                if (bounds.Right >= plotArea.X && bounds.Left <= plotArea.Right)
                {
                    if (bounds.X < plotArea.X)
                    {
                        bounds.Width -= plotArea.X - bounds.X;
                        bounds.X = plotArea.X;
                    }
                    else if (bounds.Right > plotArea.Right)
                    {
                        bounds.Width -= bounds.Right - plotArea.Right;
                    }

                    // Segments clipped below about a third of the bar width are dropped: with
                    // barWidth 28, the threshold is 9, so the width must be at least 8.
                    if (bounds.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        // Zero-height segments are not painted but still get a label entry.
                        if (!isFlat)
                        {
                            DrawCellBox(context, point, bounds, chart.GetPalette(series.GetPaletteIndex()).GetColor(seriesIndex), baseline, valueAxis);
                        }

                        object[] entry = new object[5];
                        bool isAbove;
                        // Placement is judged by the segment's centre against the baseline. A zero
                        // value follows the axis direction.
                        if (bounds.Y + bounds.Height / 2f < baseline)
                        {
                            isAbove = true;
                        }
                        else if (value == 0d)
                        {
                            isAbove = !valueAxis.IsReversed();
                        }
                        else
                        {
                            isAbove = false;
                        }

                        entry[0] = seriesIndex;
                        entry[1] = index;
                        entry[2] = bounds;
                        entry[3] = categoryAxis;
                        entry[4] = isAbove;
                        // Hidden points are left out of the result, but their rectangles can still
                        // go to the label runs.
                        if (!point.IsHidden())
                        {
                            result.Add(entry);
                        }

                        if (series.HasDataLabels())
                        {
                            // The runs hold bounds and isAbove pairs, in that order.
                            labelRuns.Add(bounds);
                            labelRuns.Add(isAbove);
                        }
                    }
                }
            }

            // This runs for every category, even when the point is null or nothing was added, so
            // the runs list carries across iterations.
            MergeRectangleRuns(context, series, ref runs, labelRuns);
        }

        return result;
    }
}
