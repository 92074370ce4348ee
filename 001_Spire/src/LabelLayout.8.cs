/*
 * Computes the on-screen rectangles for one series of stacked columns and returns one label record
 * per visible data point. The method first derives the value axis's zero line and the width of
 * each category slot. It then places each point's bar inside its slot by series position and
 * stacks it on the same-sign values of earlier series of the same kind. Each bar is clipped to the
 * plot frame, error bars are positioned at the stack end, and the leader frame is drawn. Every
 * iteration then hands its rectangles to ResolveEdges through the edges list shared across the
 * loop.
 */
using System;

internal partial class LabelLayout
{
    private static System.Collections.ArrayList LayoutPoints(RenderContext5 context, DataSeries series, System.Drawing.Rectangle frameRect)
    {
        ChartData chart = series.GetChartData();
        SeriesKind kind = series.GetSeriesKind();
        AxisKind axisKind = AxisKind.Standard;
        AxisScaler seriesCollection = chart.GetSeriesCollection();
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        AxisRange categoryAxis;
        AxisRange valueAxis;
        int seriesCount;
        System.Collections.IList categories;
        // Primary series read the primary axes and categories, and everything else reads the
        // secondary ones. Both category lists pass through ListFilter with the chart direction, so
        // indexes into categories follow that filtered order.
        if (kind == SeriesKind.Primary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
            seriesCount = seriesCollection.CountSeries(SeriesKind.Primary, axisKind);
            categories = ListFilter.Filter((System.Collections.IList)chart.GetSeriesCollection().GetPrimaryCategories(), series.GetChartData().GetDirection());
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            seriesCount = seriesCollection.CountSeries(SeriesKind.Unspecified2, axisKind);
            categories = ListFilter.Filter((System.Collections.IList)chart.GetSeriesCollection().GetSecondaryCategories(), series.GetChartData().GetDirection());
        }

        float baseLine = 0f;
        if (valueAxis.IsReversed())
            baseLine = frameRect.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * frameRect.Height;
        else
            baseLine = frameRect.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * frameRect.Height;

        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        int categoryTotal = categories.Count;
        ValueRange range = categoryAxis.GetRange();
        int minCategory = (int)categoryAxis.GetMinimum();
        int maxCategory = (int)categoryAxis.GetMaximum();
        int slotCount = 0;
        // When categories sit between tick marks, one extra slot is added. Otherwise the offset is
        // used as is but forced to at least 1, so slotWidth never divides by zero.
        if (categoryAxis.CrossesBetween() || chart.HasOffsetCategories())
        {
            slotCount = LabelMetrics.GetOffset(range, maxCategory, minCategory, series.GetChartData().GetDirection()) + 1;
        }
        else
        {
            slotCount = LabelMetrics.GetOffset(range, maxCategory, minCategory, series.GetChartData().GetDirection());
            if (slotCount == 0)
                slotCount = 1;
        }

        double slotWidth = (double)frameRect.Width / (double)slotCount;
        System.Collections.ArrayList edges = new System.Collections.ArrayList();
        for (int pointIndex = 0; pointIndex < categoryTotal; pointIndex++)
        {
            DataPoint2 point = series.GetDataPoints().GetPoint(pointIndex);
            // The slot holds seriesCount bars minus the overlapped parts plus one gap. With
            // slotWidth 100, three series, 100% overlap and 150% gap, the divisor is 3 - 2 + 1.5 =
            // 2.5, so each bar is 40 wide and the gap is 60.
            float barWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapWidth = barWidth * overlap;
            float gapSize = barWidth * gapWidth;
            // int.Parse throws if a category entry does not print as an integer.
            int category = int.Parse(categories[pointIndex].ToString());
            category = LabelMetrics.ResolveIndex(range, category, series.GetChartData().GetDirection());
            int categoryOffset = LabelMetrics.GetOffset(range, category, minCategory, series.GetChartData().GetDirection());
            float slotOffset = (float)(slotWidth * categoryOffset);
            // When categories sit on the ticks, the slot is centred on the tick by shifting back
            // half a slot.
            if (!categoryAxis.CrossesBetween() && !chart.HasOffsetCategories())
                slotOffset -= (float)(slotWidth / 2d);

            float left = 0f;
            // The extra 1 pixel and half the gap pad the bar inside its slot. On a reversed
            // category axis the same offset is measured from the right edge, so the bar's own
            // width is also subtracted.
            if (!categoryAxis.IsReversed())
                left = frameRect.X + slotOffset + gapSize / 2f + 1f;
            else
                left = frameRect.X + frameRect.Width - slotOffset - gapSize / 2f - barWidth - 1f;

            System.Collections.IList sameKindSeries = seriesCollection.GetSeries(kind, new AxisKind[] { axisKind });
            int seriesIndex = seriesCollection.IndexOfSeries(series, kind, new AxisKind[] { axisKind });
            // A series that the collection does not list under this kind ends the whole layout
            // early, returning only the labels gathered so far.
            if (seriesIndex == -1)
                return labels;

            int rowIndex = series.GetIndex();
            // Each earlier series shifts this bar by its width less the overlap, so at 100%
            // overlap every series lands at the same x.
            if (!categoryAxis.IsReversed())
                left += seriesIndex * (barWidth - overlapWidth);
            else
                left -= seriesIndex * (barWidth - overlapWidth);

            System.Collections.ArrayList edgeRects = new System.Collections.ArrayList();
            if (point != null)
            {
                double value = point.GetValue();
                double stackedValue = value;
                // Stacking follows the sign of this value. A positive value adds only earlier
                // positive values, and a negative one adds earlier zero or negative values, so
                // both stacks grow away from zero independently.
                if (value >= 0d)
                {
                    for (int previous = 0; previous < seriesIndex; previous++)
                    {
                        DataPoint2 previousPoint = ((DataSeries)sameKindSeries[previous]).GetDataPoints().GetPoint(pointIndex);
                        if (previousPoint != null)
                        {
                            double previousValue = previousPoint.GetValue();
                            if (previousValue > 0d)
                                stackedValue += previousValue;
                        }
                    }
                }
                else
                {
                    for (int previous = 0; previous < seriesIndex; previous++)
                    {
                        DataPoint2 previousPoint = ((DataSeries)sameKindSeries[previous]).GetDataPoints().GetPoint(pointIndex);
                        if (previousPoint != null)
                        {
                            double previousValue = previousPoint.GetValue();
                            if (previousValue <= 0d)
                                stackedValue += previousValue;
                        }
                    }
                }

                // barHeight is this point's own height in pixels, and top is the pixel distance
                // from zero to the far end of the whole stack so far.
                float barHeight = (float)Math.Abs(value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * frameRect.Height;
                float top = (float)Math.Abs(stackedValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * frameRect.Height;
                bool isFlat = false;
                if (barHeight == 0f)
                    isFlat = true;

                ValueSeries errorBars = series.GetErrorBars();
                System.Drawing.PointF anchor = new System.Drawing.PointF(left + barWidth / 2f, baseLine);
                double plusError = 0d;
                double minusError = 0d;
                float plusHeight = 0f;
                float minusHeight = 0f;
                if (errorBars != null)
                {
                    switch (errorBars.GetValueType())
                    {
                        // With per-point lists, an index past the end of a list gives 0 and a
                        // conversion failure is logged rather than thrown.
                        case Layout.Option0:
                        {
                            double errorValue = 0d;
                            try
                            {
                                if (errorBars.GetPlusValues().Count <= pointIndex)
                                    errorValue = 0d;
                                else
                                    errorValue = Convert.ToDouble(errorBars.GetPlusValues()[pointIndex]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            plusError = errorValue;
                            try
                            {
                                if (errorBars.GetMinusValues().Count > pointIndex)
                                    errorValue = Convert.ToDouble(errorBars.GetMinusValues()[pointIndex]);
                                else
                                    errorValue = 0d;
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            minusError = errorValue;
                            break;
                        }
                        case Layout.Option1:
                            plusError = errorBars.GetValue();
                            minusError = plusError;
                            break;
                        case Layout.Option2:
                            // The percentage option scales by the point's magnitude: a 10% setting
                            // on a value of 80 gives an error of 8 on both sides.
                            plusError = errorBars.GetValue() * Math.Abs(value) / 100d;
                            minusError = plusError;
                            break;
                    }

                    plusHeight = (float)plusError / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * frameRect.Height;
                    minusHeight = (float)minusError / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * frameRect.Height;
                    // The anchor moves from the baseline to the stack end.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                            anchor.Y -= top;
                        else
                            anchor.Y += top;
                    }
                    else
                    {
                        if (value < 0d)
                            anchor.Y += top;
                        else
                            anchor.Y -= top;
                    }
                    errorBars.SetPosition(anchor, plusHeight, minusHeight);
                }

                // This converts top from a stack height into the bar's upper pixel edge. On a
                // normal axis, a positive bar with stack height 60 over a zero line at y=150
                // starts at 90. A negative bar of height 20 in a stack of 60 starts at 150 + 60 -
                // 20 = 190.
                if (valueAxis.IsReversed())
                {
                    if (value < 0d)
                        top = baseLine - top;
                    else
                        top = baseLine + top - barHeight;
                }
                else
                {
                    if (value < 0d)
                        top = baseLine + top - barHeight;
                    else
                        top = baseLine - top;
                }

                // A bar with an outline loses a pixel here, and the rectangle below adds one back.
                if (point.GetFormat().HasLine())
                    barHeight--;

                System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(left, top, barWidth, barHeight + 1f);
                // The rectangle is clipped to the frame vertically in every case, but horizontally
                // only when it overlaps the frame at all.
                if (labelRect.Y < frameRect.Y)
                {
                    labelRect.Height -= frameRect.Y - labelRect.Y;
                    labelRect.Y = (float)frameRect.Y;
                }
                if (labelRect.Bottom > frameRect.Bottom + 1)
                    labelRect.Height -= labelRect.Bottom - frameRect.Bottom;

                if (labelRect.Right >= frameRect.X && labelRect.Left <= frameRect.Right)
                {
                    if (labelRect.X < frameRect.X)
                    {
                        labelRect.Width -= frameRect.X - labelRect.X;
                        labelRect.X = (float)frameRect.X;
                    }
                    else if (labelRect.Right > frameRect.Right)
                    {
                        labelRect.Width -= labelRect.Right - frameRect.Right;
                    }

                    // Bars left narrower than about a third of their width after clipping get no
                    // frame, label or edge entry.
                    if (labelRect.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        // Zero-height bars skip the leader frame but can still receive a label.
                        if (!isFlat)
                            DrawLeaderFrame(context, point, labelRect, chart.GetPalette(series.GetOverlap()).GetColor(rowIndex), baseLine, valueAxis);

                        object[] labelInfo = new object[5];
                        bool above;
                        // A bar whose centre lies above the zero line counts as above. A zero
                        // value, whose centre sits on the line, counts as above unless the value
                        // axis is reversed.
                        if (labelRect.Y + labelRect.Height / 2f < baseLine)
                            above = true;
                        else if (value != 0d)
                            above = false;
                        else
                            above = !valueAxis.IsReversed();

                        labelInfo[0] = rowIndex;
                        labelInfo[1] = pointIndex;
                        labelInfo[2] = labelRect;
                        labelInfo[3] = categoryAxis;
                        labelInfo[4] = above;
                        // Hidden points produce no label record, but their rectangle still enters
                        // edgeRects when the series shows data labels.
                        if (!point.IsHidden())
                            labels.Add(labelInfo);

                        if (series.HasDataLabels())
                        {
                            // edgeRects holds alternating rectangle and above-flag pairs.
                            edgeRects.Add(labelRect);
                            edgeRects.Add(above);
                        }
                    }
                }
            }
            // ResolveEdges runs once per category, even when the point is null and edgeRects is
            // empty, and it can replace the shared edges list through the ref argument.
            ResolveEdges(context, series, ref edges, edgeRects);
        }
        return labels;
    }
}
