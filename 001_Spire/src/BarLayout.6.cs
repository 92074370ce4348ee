/*
 * Computes horizontal bar geometry, draws the bars and collects where their labels go. LayoutRows
 * handles one series on a date-based category axis. It splits the bounds height into date slots
 * and places each point's bar by slot, series position and overlap. Each bar's width is its share
 * of the category's absolute total, so bars stack to percentages. It draws error bars and bar
 * cells and returns label anchors. LayoutBars walks every category and sorted series for non-date
 * axes, measures each bar from the cross value, draws it through LayoutSlice and hands the label
 * points to PlaceLabels, but passes date axes to BuildLayout instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarLayout
{
    /// <summary>
    /// Lays out the bars of one series as rows, draws them with their error bars
    /// and returns the label anchors of the drawn bars.
    /// </summary>
    private static ArrayList LayoutRows(RenderContext context, ChartModel2 chart, ChartSeries2 series, Rectangle bounds, float baseline)
    {
        // The series group decides whether the primary or secondary axes, series count and
        // category list are used below.
        ArrowType2 group = series.Mode();
        SymbolSet template = SymbolSet.Bar;
        NodeList seriesList = chart.SeriesNodes();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        int seriesCount;
        ArrayList categories;

        if (group == ArrowType2.Primary)
        {
            categoryAxis = chart.PrimaryCategoryAxis();
            valueAxis = chart.PrimaryValueAxis();
            // Only series of this group that use the bar template are counted, because only they
            // share a slot.
            seriesCount = seriesList.CountByKindAndTemplate(ArrowType2.Primary, template);
            categories = ListHelper.ToCategoryValues(chart.SeriesNodes().GetNodes(), chart.Uses1904Dates());
        }
        else
        {
            categoryAxis = chart.SecondaryCategoryAxis();
            valueAxis = chart.SecondaryValueAxis();
            seriesCount = seriesList.CountByKindAndTemplate(ArrowType2.Secondary, template);
            categories = ListHelper.ToCategoryValues(chart.SeriesNodes().GetLinks(), chart.Uses1904Dates());
        }

        // Rotation and Duration are read as percentages and turned into fractions of one bar
        // height, so 50 becomes an overlap of 0.5.
        float overlap = series.Rotation() / 100f;
        float gapWidth = series.Duration() / 100f;
        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        CropMode baseUnit = categoryAxis.BaseUnit();
        int minCategory = (int)categoryAxis.Minimum();
        int maxCategory = (int)categoryAxis.Maximum();
        int slotCount;

        // Between ticks, each end needs a full slot, so a 0..4 range gives 5 slots. On ticks it
        // gives 4 slots, and the count is raised to 1 so slotHeight never divides by zero.
        if (categoryAxis.IsBetweenTicks() || chart.IsBetweenCategories())
        {
            slotCount = LayoutEngine.GetDateDifference(baseUnit, maxCategory, minCategory, chart.Uses1904Dates()) + 1;
        }
        else
        {
            slotCount = LayoutEngine.GetDateDifference(baseUnit, maxCategory, minCategory, chart.Uses1904Dates());
            if (slotCount == 0)
                slotCount = 1;
        }

        double slotHeight = (double)bounds.Height / (double)slotCount;
        ArrayList connectorPoints = new ArrayList();

        for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
        {
            DataPoint point = series.Values2().GetPoint(pointIndex);
            // Worked example: slot 60, 3 series, overlap 0.5 and gap 1.5 give 60 / (3 - 0.5*2 +
            // 1.5) = 60 / 3.5, about 17.14 per bar.
            float barHeight = (float)(slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // The category text must parse as an integer. GetPeriodStart adjusts it, and its date
            // difference from the axis minimum gives the slot index.
            int category = int.Parse(categories[pointIndex].ToString());
            category = LayoutEngine.GetPeriodStart(baseUnit, category, chart.Uses1904Dates());
            int slot = LayoutEngine.GetDateDifference(baseUnit, category, minCategory, chart.Uses1904Dates());
            float offset = (float)(slotHeight * slot);

            // On ticks, bars are centred on the tick mark, so the slot start moves back half a
            // slot.
            if (!categoryAxis.IsBetweenTicks() && !chart.IsBetweenCategories())
                offset -= (float)(slotHeight / 2d);

            float top;
            // On a normal axis, slots count upward from the bottom of the bounds; on a reversed
            // axis they count down from the top.
            if (!categoryAxis.IsReversed())
                top = bounds.Y + bounds.Height - barHeight - offset - gapHeight / 2f;
            else
                top = bounds.Y + offset + gapHeight / 2f;

            IList sameGroup = seriesList.GetNodesByKindAndTemplates(group, new SymbolSet[] { template });
            int seriesIndex = seriesList.IndexOfNodeByKindAndTemplates(series, group, new SymbolSet[] { template });
            // A series missing from its own group ends the layout early and returns the anchors
            // gathered so far.
            if (seriesIndex == -1)
                return result;

            int seriesId = series.IndexInParent();
            if (!categoryAxis.IsReversed())
                top -= seriesIndex * (barHeight - overlapHeight);
            else
                top += seriesIndex * (barHeight - overlapHeight);

            ArrayList connectorRects = new ArrayList();

            if (point != null)
            {
                double value = point.Value();
                double stacked = value;
                double total = 0d;

                // sum the values of the series stacked below this one
                if (value >= 0d)
                {
                    for (int k = 0; k < seriesIndex; k++)
                    {
                        DataPoint other = ((ChartSeries2)sameGroup[k]).Values2().GetPoint(pointIndex);
                        if (other == null)
                            continue;
                        double otherValue = other.Value();
                        if (otherValue > 0d)
                            stacked += otherValue;
                    }
                }
                else
                {
                    for (int k = 0; k < seriesIndex; k++)
                    {
                        DataPoint other = ((ChartSeries2)sameGroup[k]).Values2().GetPoint(pointIndex);
                        if (other == null)
                            continue;
                        double otherValue = other.Value();
                        if (otherValue <= 0d)
                            stacked += otherValue;
                    }
                }

                // total sums the absolute values of every series in the group at this point. Width
                // and stacked end are measured as a percentage of it.
                for (int k = 0; k < sameGroup.Count; k++)
                {
                    DataPoint other = ((ChartSeries2)sameGroup[k]).Values2().GetPoint(pointIndex);
                    if (other != null)
                        total += Math.Abs(other.Value());
                }

                float width = 0f;
                float left = 0f;
                if (total != 0d)
                {
                    // Worked example: value 20, stacked 30, total 40, axis 0..100, bounds width
                    // 200 give width 20*100/40/100*200 = 100 and left 150.
                    width = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Width;
                    left = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Width;
                }

                // A zero-width bar gets no cell drawn but can still produce a label anchor.
                bool emptyBar = width == 0f;

                // error bars
                ValueSeries errorBars = series.Path();
                // The error bar anchor starts on the baseline at the bar's vertical centre and
                // later moves to the bar's far end.
                PointF anchor = new PointF(baseline, top + barHeight / 2f);
                double plus = 0d;
                double minus = 0d;
                float plusLength = 0f;
                float minusLength = 0f;

                if (errorBars != null)
                {
                    switch (errorBars.Mode())
                    {
                        case LabelMode.Custom:
                            {
                                double custom = 0d;
                                try
                                {
                                    // An index past the end of the list gives 0. A conversion
                                    // error is logged and not rethrown.
                                    custom = errorBars.PlusValues().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.PlusValues()[pointIndex]);
                                }
                                catch (Exception ex)
                                {
                                    GraphicsUtils.LogException(ex);
                                }
                                plus = custom;

                                try
                                {
                                    custom = errorBars.MinusValues().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.MinusValues()[pointIndex]);
                                }
                                catch (Exception ex)
                                {
                                    GraphicsUtils.LogException(ex);
                                }
                                minus = custom;
                                break;
                            }
                        case LabelMode.Fixed:
                            plus = errorBars.Amount();
                            minus = plus;
                            break;
                        case LabelMode.Percentage:
                            // In percentage mode, the error amount is relative to the point's
                            // absolute value.
                            plus = errorBars.Amount() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    // Error amounts are turned into the same percent-of-total units as the bar
                    // width before being converted to pixels.
                    minus = total != 0d ? minus * 100d / total : 0d;
                    plus = total != 0d ? plus * 100d / total : 0d;
                    plusLength = (float)plus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Width;
                    minusLength = (float)minus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Width;

                    // left still holds the stacked end distance, so the anchor moves to the bar's
                    // outer end, in the direction the value and axis orientation call for.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                            anchor.X += left;
                        else
                            anchor.X -= left;
                    }
                    else
                    {
                        if (value < 0d)
                            anchor.X -= left;
                        else
                            anchor.X += left;
                    }

                    errorBars.Draw(anchor, plusLength, minusLength);
                }

                // position of the bar relative to the baseline
                if (valueAxis.IsReversed())
                    left = value >= 0d ? baseline - left : baseline + left - width;
                else
                    left = value >= 0d ? baseline + left - width : baseline - left;

                RectangleF rect = new RectangleF(left, top, width, barHeight);

                // The bar is clipped to the bounds vertically; the bottom edge allows one pixel of
                // tolerance.
                if (rect.Y < bounds.Y)
                {
                    rect.Height -= bounds.Y - rect.Y;
                    rect.Y = bounds.Y;
                }

                if (rect.Bottom > bounds.Bottom + 1)
                    rect.Height -= rect.Bottom - bounds.Bottom;

                // Only bars that overlap the bounds horizontally are clipped and drawn. Others are
                // skipped with no label anchor.
                if (rect.Right >= bounds.X && rect.Left <= bounds.Right)
                {
                    if (rect.X < bounds.X)
                    {
                        rect.Width -= bounds.X - rect.X;
                        rect.X = bounds.X;
                    }
                    else if (rect.Right > bounds.Right)
                    {
                        rect.Width -= rect.Right - bounds.Right;
                    }

                    // A bar clipped below about a third of its height is dropped. With barHeight
                    // 13 the threshold is 4, so a clipped height of at least 3 survives.
                    if (rect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!emptyBar)
                            DrawCellBorder(context, point, rect, chart.GetColorScheme(series.Marked()).GetColor(seriesId), baseline, valueAxis);

                        object[] info = new object[4];
                        bool labelRight;
                        // The label sits left when the bar's centre is left of the baseline. A
                        // zero value follows the axis direction.
                        if (rect.X + rect.Width / 2f < baseline)
                            labelRight = false;
                        else if (value != 0d)
                            labelRight = true;
                        else
                            labelRight = !valueAxis.IsReversed();

                        // Anchor layout: series index in its parent, point index, clipped
                        // rectangle and label side.
                        info[0] = seriesId;
                        info[1] = pointIndex;
                        info[2] = rect;
                        info[3] = labelRight;

                        // A hidden point is still drawn but adds no label anchor.
                        if (!point.IsHidden())
                            result.Add(info);

                        // For AutoPlay series, rectangle and side are stored as consecutive pairs
                        // for DrawConnectors.
                        if (series.AutoPlay())
                        {
                            connectorRects.Add(rect);
                            connectorRects.Add(labelRight);
                        }
                    }
                }
            }

            // connectorPoints lives across all points and is passed by reference, so
            // DrawConnectors can carry state from one point to the next.
            DrawConnectors(context, series, ref connectorPoints, connectorRects);
        }

        return result;
    }

    /// <summary>
    /// Lays out the bars of all series category by category and places their labels.
    /// </summary>
    internal static void LayoutBars(RenderContext context, ChartModel2 chart, float depth, double crossValue, int categoryCount)
    {
        NodeList seriesList = chart.SeriesNodes();
        int seriesCount = seriesList.Count;
        AxisRange valueAxis = chart.PrimaryValueAxis();
        AxisRange categoryAxis = chart.PrimaryCategoryAxis();

        // Date category axes use BuildLayout instead of the evenly spaced layout below.
        if (categoryAxis.Kind() == AxisKind.Date)
        {
            BuildLayout(context, chart, depth, crossValue);
            return;
        }

        ArrayList labels = new ArrayList();
        float categoryHeight = chart.PlotArea().AxisLength() / categoryCount;
        float barHeight = chart.PlotArea().BarThickness(true, categoryCount, seriesCount);
        float plotDepth = chart.PlotArea().Depth();
        // The gap is a percentage of one bar height, split evenly on both sides of each category's
        // group of bars.
        float gap = barHeight * chart.GapWidth() / 100f;

        for (int category = 0; category < categoryCount; category++)
        {
            ArrayList sorted = seriesList.GetSortedNodes();
            for (int k = 0; k < sorted.Count; k++)
            {
                ChartSeries2 current = (ChartSeries2)sorted[k];
                int seriesId = current.IndexInParent();
                float shift = k * barHeight;
                // top is measured up from the bottom: category offset, half gap and series shift,
                // then flipped against the plot height.
                float top = categoryHeight * category + gap / 2f + shift;
                top = chart.PlotArea().Height() - top;
                DataSeries values = current.Values2();
                int pointIndex = category;

                // On a reversed category axis, categories are read from the last point backwards.
                if (categoryAxis.IsReversed())
                    pointIndex = categoryCount - 1 - pointIndex;

                DataPoint point = values.GetPoint(pointIndex);
                // Null, hidden or blank points are neither drawn nor labelled.
                if (point == null || point.IsHidden() || point.IsBlank())
                    continue;

                double scaled = valueAxis.ScaleValue(point.Value());
                // Worked example: scaled 50, cross value 0, axis 0..100, plot width 400 give a
                // length of 200. A negative length extends the other way.
                float length = (float)(scaled - crossValue) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * chart.PlotArea().Width();

                // On a reversed value axis, the direction is flipped by negating the length.
                if (valueAxis.IsReversed())
                    length = -length;

                LayoutSlice(context, point, chart, top, barHeight, plotDepth, depth, length, double.NaN);
                PointF labelPoint = ComputeLabelPoint(chart, top, barHeight, plotDepth, depth, length);

                // Label entries are series index, point index and label point. They are placed
                // together once all categories are laid out.
                object[] label = new object[3];
                label[0] = seriesId;
                label[1] = pointIndex;
                label[2] = labelPoint;
                labels.Add(label);
            }
        }

        PlaceLabels(context, chart, labels);
    }
}
