/*
 * Lays out the horizontal bars of one bar series and returns one entry per drawn point. It picks
 * the primary or secondary axes, divides the plot height into category bands, and turns each value
 * into a bar length measured from crossValue. Each non-empty point gets a rectangle clipped to the
 * plot area. Each rectangle may also add a plus/minus extent to the series' PlotSeries and be
 * passed to ArrangeCell. Each entry is an object array of series number, point index, rectangle
 * and a positive flag.
 */
using System;
using System.Drawing;
using System.Collections;
internal partial struct SeriesLayout
{
    static ArrayList LayoutColumns(RenderContext context, ChartArea area, DataSeries2 series, Rectangle plotArea, float originX, double crossValue)
    {
        // The axis kind decides which axis pair, series count and category list are used for the
        // rest of the layout.
        AxisKind axisKind = series.GetAxisKind();
        ElementKind2 elementKind = ElementKind2.Bar;
        LayoutEngine engine = area.GetLayoutEngine();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        int seriesCount;
        ArrayList categories;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = area.GetPrimaryCategoryAxis();
            valueAxis = area.GetPrimaryValueAxis();
            seriesCount = engine.CountSeries(AxisKind.Primary, elementKind);
            categories = ListBuilder.Build(area.GetLayoutEngine().GetPrimaryCategories(), area.IsDate1904());
        }
        else
        {
            categoryAxis = area.GetSecondaryCategoryAxis();
            valueAxis = area.GetSecondaryValueAxis();
            seriesCount = engine.CountSeries(AxisKind.Secondary, elementKind);
            categories = ListBuilder.Build(area.GetLayoutEngine().GetSecondaryCategories(), area.IsDate1904());
        }

        double maximum;
        if (valueAxis.IsLogarithmic())
        {
            maximum = valueAxis.ToLogScale(valueAxis.GetMaximum());
        }
        else
        {
            maximum = valueAxis.GetMaximum();
        }
        double minimum;
        if (valueAxis.IsLogarithmic())
        {
            minimum = valueAxis.ToLogScale(valueAxis.GetMinimum());
        }
        else
        {
            minimum = valueAxis.GetMinimum();
        }
        if (valueAxis.IsLogarithmic())
        {
            crossValue = valueAxis.ToLogScale(crossValue);
        }

        // Overlap and gap width are percentages, so a gap width of 150 becomes 1.5 bar heights.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList entries = new ArrayList();
        int count = categories.Count;
        AxisScale scale = categoryAxis.GetBaseUnit();
        int minCategory = (int)categoryAxis.GetMinimum();
        int maxCategory = (int)categoryAxis.GetMaximum();
        int intervals;
        if (categoryAxis.IsCrossBetween() || area.IsBetweenCategories())
        {
            intervals = GridRenderer.DateDifference(scale, maxCategory, minCategory, area.IsDate1904()) + 1;
        }
        else
        {
            intervals = GridRenderer.DateDifference(scale, maxCategory, minCategory, area.IsDate1904());
            if (intervals == 0)
            {
                intervals = 1;
            }
        }

        // For example, a height of 300 with 3 intervals gives bands 100 pixels tall.
        double intervalHeight = (double)plotArea.Height / (double)intervals;
        for (int index = 0; index < count; index++)
        {
            DataPoint2 point = series.GetDataPoints().GetPoint(index);
            // The band holds every series' bar, minus the overlapped parts, plus one gap. With 2
            // series, overlap 0 and gap 1.5, a 100-pixel band gives 100 / 3.5 ≈ 28.6 pixels.
            float barHeight = (float)(intervalHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Category entries must print as integers, because int.Parse throws on anything else.
            int category = int.Parse(categories[index].ToString());
            category = GridRenderer.StartOfInterval(scale, category, area.IsDate1904());
            int offset = GridRenderer.DateDifference(scale, category, minCategory, area.IsDate1904());
            float position = (float)(intervalHeight * offset);
            // With categories on tick marks, the band is moved back half an interval so it centres
            // on the tick.
            if (!categoryAxis.IsCrossBetween() && !area.IsBetweenCategories())
            {
                position -= (float)(intervalHeight / 2d);
            }

            float top;
            // On a reversed axis bars are placed downward from the top edge; otherwise upward from
            // the bottom edge.
            if (categoryAxis.IsReversed())
            {
                top = (float)(plotArea.Y + position + gapHeight / 2f);
            }
            else
            {
                top = plotArea.Y + plotArea.Height - barHeight - position - gapHeight / 2f;
            }

            // A series not found among the bar series on its axis makes the method return an empty
            // list, dropping any entries already built.
            int seriesIndex = engine.IndexOfSeries(series, axisKind, new ElementKind2[] { elementKind });
            if (seriesIndex == -1)
            {
                return new ArrayList();
            }
            int seriesNumber = series.GetIndex();
            if (categoryAxis.IsReversed())
            {
                // Each later series moves one bar height less its overlapped part, so series bars
                // sit side by side within the band.
                top += seriesIndex * (barHeight - overlapHeight);
            }
            else
            {
                top -= seriesIndex * (barHeight - overlapHeight);
            }

            // Empty points still reach this point but produce no bar and no entry.
            if (point == null || point.IsEmpty())
            {
                continue;
            }

            double value = point.GetValue();
            // The length is negative when the value lies past crossValue. With crossValue 0, value
            // 50, a range of 100 and a width of 400, this gives -200.
            float width = (float)(crossValue - value) / (float)(maximum - minimum) * plotArea.Width;
            bool isZero = false;
            if (width == 0f)
            {
                isZero = true;
            }

            float left = originX;
            PlotSeries plotSeries = series.GetPlotSeries();
            PointF anchor = new PointF(originX, top + barHeight / 2f);
            if (plotSeries != null)
            {
                double plus = 0d;
                double minus = 0d;
                // Custom reads per-point amounts from the Labels and Values lists, using 0 when a
                // list is too short. Fixed uses Opacity for both sides. Percentage takes Opacity
                // percent of the value's magnitude, so 10 with a value of -50 gives 5.
                switch (plotSeries.Kind())
                {
                    case LabelPosition2.Custom:
                        if (plotSeries.Labels().Count > index)
                        {
                            plus = plotSeries.ConvertToDouble(plotSeries.Labels()[index]);
                        }
                        else
                        {
                            plus = 0d;
                        }
                        if (plotSeries.Values().Count > index)
                        {
                            minus = plotSeries.ConvertToDouble(plotSeries.Values()[index]);
                        }
                        else
                        {
                            minus = 0d;
                        }
                        break;
                    case LabelPosition2.Fixed:
                        plus = plotSeries.Opacity();
                        minus = plus;
                        break;
                    case LabelPosition2.Percentage:
                        plus = plotSeries.Opacity() * Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                }

                float plusLength = (float)plus / (float)(maximum - minimum) * plotArea.Width;
                float minusLength = (float)minus / (float)(maximum - minimum) * plotArea.Width;
                // This moves the anchor to the bar's far end: with width -200 and no reversal, the
                // anchor lands at originX + 200.
                if (valueAxis.IsReversed())
                {
                    anchor.X += width;
                }
                else
                {
                    anchor.X -= width;
                }
                plotSeries.AddPoint(anchor, plusLength, minusLength);
            }

            // This makes the width positive and moves left to the bar's left edge. Which side of
            // originX the bar grows on depends on the sign and on axis reversal.
            if (valueAxis.IsReversed())
            {
                if (width < 0f)
                {
                    width = -width;
                    left -= width;
                }
            }
            else
            {
                if (width < 0f)
                {
                    width = -width;
                }
                else
                {
                    left -= width;
                }
            }

            RectangleF rect = new RectangleF(left, top, width + 1f, barHeight);
            // The vertical clipping allows one pixel of overflow at the bottom before trimming.
            if (rect.Y < plotArea.Y)
            {
                rect.Height -= plotArea.Y - rect.Y;
                rect.Y = plotArea.Y;
            }
            if (rect.Bottom > plotArea.Bottom + 1)
            {
                rect.Height -= rect.Bottom - plotArea.Bottom;
            }
            // A bar that lies wholly outside the plot's horizontal span is skipped.
            if (rect.Right < plotArea.X || rect.Left > plotArea.Right)
            {
                continue;
            }
            if (rect.X < plotArea.X)
            {
                rect.Width -= plotArea.X - rect.X;
                rect.X = plotArea.X;
            }
            else if (rect.Right > plotArea.Right)
            {
                rect.Width -= rect.Right - plotArea.Right;
            }
            // Bars clipped to under about a third of their height are dropped. A 28-pixel bar must
            // keep at least 8 pixels.
            if (rect.Height + 1f < (barHeight - 1f) / 3f)
            {
                continue;
            }

            // Zero-length bars skip ArrangeCell but are still listed.
            if (!isZero)
            {
                ArrangeCell(context, point, rect, originX, valueAxis);
            }

            object[] entry = new object[4];
            bool positive;
            // A bar starting left of the origin counts as negative. A zero value counts as
            // positive only when the value axis is not reversed.
            if (rect.X < originX)
            {
                positive = false;
            }
            else if (value != 0d)
            {
                positive = true;
            }
            else
            {
                positive = !valueAxis.IsReversed();
            }
            entry[0] = seriesNumber;
            entry[1] = index;
            entry[2] = rect;
            entry[3] = positive;
            entries.Add(entry);
        }
        return entries;
    }
}
