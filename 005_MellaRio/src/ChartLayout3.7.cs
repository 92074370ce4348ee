/*
 * Lays out horizontal bar charts in a plot area, with categories spread down the height and values
 * measured across the width between the value axis minimum and maximum. LayoutColumns and
 * PlaceItems are the entry points. Each checks whether the category axis has a date scale and, if
 * so, hands off to a date variant with the origin it computed. Every method draws its bars through
 * DrawBar and collects a label anchor per drawn point, then draws all labels in one DrawLabels
 * call at the end. The stacked layouts first buffer each category's segments in an order chosen by
 * InsertLabelEntry, and draw them only after every series of that category is placed.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
    /// <summary>
    /// Draws one bar per series side by side within each date slot. Bar lengths are measured from
    /// baseValue rather than stacked, and each bar's label anchor is kept for drawing after all
    /// bars.
    /// </summary>
    private static void LayoutClusteredDateBars(RenderContext context, PlotArea2 plotArea, float origin, double baseValue)
    {
        SeriesCollection2 seriesCollection = plotArea.GetSeriesCollection();
        Bounds2 bounds = plotArea.GetBounds();
        int seriesCount = seriesCollection.Count;
        Canvas2 valueAxis = plotArea.GetValueAxis();
        Canvas2 categoryAxis = plotArea.GetCategoryAxis();
        ArrayList labels = new ArrayList();
        int maxDate = (int)categoryAxis.GetMaximum();
        int minDate = (int)categoryAxis.GetMinimum();
        ScaleInfo dateScale = categoryAxis.GetDateScale();
        // Slots cover every date unit from the axis minimum to the maximum inclusive, so dates
        // with no data still take space. For example, if the difference comes back as 30, there
        // are 31 slots, and a height of 310 gives each slot 10.
        int slotCount = LabelLayout.CalculateDateDifference(dateScale, maxDate, minDate, plotArea.IsDate1904()) + 1;
        float slotSize = bounds.GetHeight() / slotCount;
        // The series count is passed so one slot is shared by all the bars of the cluster.
        float barThickness = plotArea.GetBounds().GetBarThickness(true, slotCount, seriesCount);
        float depth = plotArea.GetBounds().GetDepth();
        // Gap width is a percentage of bar thickness: 150 with a thickness of 8 gives a gap of 12,
        // half of which is placed before the first bar.
        float gap = barThickness * plotArea.GetGapWidth() / 100f;
        ArrayList categories = LayoutEngine.Flatten(plotArea.GetSeriesCollection().GetCategories(), plotArea.IsDate1904());
        int categoryCount = categories.Count;

        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            // Categories are parsed as integer date serials, so a category whose text is not an
            // integer makes int.Parse throw. When the axis is reversed, the category read here and
            // the point index below are both mirrored, so they stay paired.
            int date = int.Parse(categories[categoryAxis.IsReversed() ? categoryCount - 1 - categoryIndex : categoryIndex].ToString());
            // Truncating to the scale's unit before taking the difference puts every date within
            // one unit into the same slot.
            date = LabelLayout.TruncateDateToUnit(dateScale, date, plotArea.IsDate1904());
            int slot = LabelLayout.CalculateDateDifference(dateScale, date, (int)categoryAxis.GetMinimum(), plotArea.IsDate1904());
            // Mirroring the slot moves the earliest date from the bottom to the top.
            if (categoryAxis.IsReversed())
            {
                slot = slotCount - 1 - slot;
            }
            float offset = (float)(slotSize * slot);
            float position = offset + gap / 2f;
            // Screen y grows downward, so the offset is subtracted from the bottom edge. One
            // thickness is added back because the series loop subtracts it before placing each
            // bar.
            position = plotArea.GetBounds().GetBottom() - position + barThickness;
            IList seriesList = seriesCollection.GetSeriesList();

            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                Series2 series = (Series2)seriesList[seriesIndex];
                int index = series.GetIndex();
                // Each series moves one thickness up, so series 0 sits lowest in the cluster. This
                // step runs before the blank check, so a skipped point still leaves its space
                // empty.
                position -= barThickness;
                DataPointList points = series.GetPoints();
                int pointIndex = categoryIndex;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                DataPoint2 point = points.GetPoint(pointIndex);
                if (point == null || point.IsBlank())
                {
                    continue;
                }

                double value = valueAxis.TransformValue(point.GetValue());
                // Length is the value's distance from baseValue as a share of the axis range. With
                // min 0, max 100, width 200, baseValue 0 and value 25, length is 50; values below
                // baseValue give a negative length.
                float length = (float)(value - baseValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetBounds().GetWidth();
                // A reversed value axis grows bars from right to left, so the sign flips.
                if (valueAxis.IsReversed())
                {
                    length = -length;
                }

                // NaN is passed as the last argument here, where the stacked layouts pass the end
                // of the stack range.
                DrawBar(context, point, plotArea, position, barThickness, depth, origin, length, double.NaN);
                PointF labelPoint = GetArcLabelPoint(plotArea, position, barThickness, depth, origin, length);
                // A label record holds the series index, the point index and the anchor point, in
                // that order. Labels are drawn only after every bar, so a later bar cannot cover
                // an earlier label.
                object[] label = new object[3];
                label[0] = index;
                label[1] = pointIndex;
                label[2] = labelPoint;
                labels.Add(label);
            }
        }

        DrawLabels(context, plotArea, labels);
    }

    /// <summary>
    /// Lays out stacked horizontal bars: all series of a category share one band, and each segment
    /// comes from the range returned by MathHelper.GetStackedRange.
    /// </summary>
    internal static void LayoutColumns(RenderContext context, PlotArea2 plotArea, double baseValue, int categoryCount)
    {
        SeriesCollection2 seriesCollection = plotArea.GetSeriesCollection();
        Canvas2 valueAxis = plotArea.GetValueAxis();
        Canvas2 categoryAxis = plotArea.GetCategoryAxis();
        // Bars start at the left edge, or at the right edge when the value axis is reversed.
        float origin;
        if (plotArea.GetValueAxis().IsReversed())
        {
            origin = plotArea.GetBounds().GetLeft() + plotArea.GetBounds().GetWidth();
        }
        else
        {
            origin = plotArea.GetBounds().GetLeft();
        }

        if (categoryAxis.GetScaleKind() == ScaleKind2.Date)
        {
            LayoutDateColumns(context, plotArea, origin, baseValue);
            return;
        }

        ArrayList labels = new ArrayList();
        // The height is divided evenly among categories; a categoryCount of zero makes slotSize
        // infinite.
        float slotSize = plotArea.GetBounds().GetHeight() / categoryCount;
        // Thickness is computed for a single series because stacked segments share the same band.
        float barThickness = plotArea.GetBounds().GetBarThickness(true, categoryCount, 1);
        float depth = plotArea.GetBounds().GetDepth();
        float gap = barThickness * plotArea.GetGapWidth() / 100f;

        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            ArrayList entries = new ArrayList();
            IList seriesList = seriesCollection.GetSeriesList();

            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                Series2 series = (Series2)seriesList[seriesIndex];
                int index = series.GetIndex();
                // Position depends only on the category, so every segment of a category gets the
                // same y. Unlike the clustered date layout, no thickness is added or subtracted.
                float position = slotSize * categoryIndex + gap / 2f;
                position = plotArea.GetBounds().GetBottom() - position;
                DataPointList points = series.GetPoints();
                int pointIndex = categoryIndex;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                DataPoint2 point = points.GetPoint(pointIndex);
                if (point == null || point.IsBlank())
                {
                    continue;
                }

                double start = point.GetValue();
                double end;
                // GetStackedRange may change start and yields end. When it returns false, the
                // point gets neither a segment nor a label.
                if (!MathHelper.GetStackedRange(ref start, out end, seriesList, seriesIndex, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
                {
                    continue;
                }

                float startLength;
                // Only the first series measures start from the axis minimum; later series use
                // start as it is. With min 0, max 100 and width 200, a start of 30 and end of 50
                // give startLength 60, endLength 100, and a barOrigin 40 pixels right of origin.
                if (seriesIndex != 0)
                {
                    startLength = (float)start / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetBounds().GetWidth();
                }
                else
                {
                    startLength = (float)(start - valueAxis.GetMinimum()) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetBounds().GetWidth();
                }
                float endLength = (float)(end - valueAxis.GetMinimum()) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetBounds().GetWidth();

                float barOrigin;
                // On a reversed axis, barOrigin moves left by the same span and startLength
                // changes sign, mirroring the segment.
                if (valueAxis.IsReversed())
                {
                    barOrigin = origin - (endLength - startLength);
                    startLength = -startLength;
                }
                else
                {
                    barOrigin = origin + (endLength - startLength);
                }

                // The entry layout is fixed as point, position, barOrigin, startLength, end. The
                // draw loop unboxes items 1 to 3 as float and item 4 as double, so storing other
                // types there throws InvalidCastException.
                object[] entry = new object[5];
                entry[0] = point;
                entry[1] = position;
                entry[2] = barOrigin;
                entry[3] = startLength;
                entry[4] = end;
                // InsertLabelEntry places the entry in the list using start and the value axis.
                // That list order is the order in which the segments are drawn below.
                InsertLabelEntry(start, entry, entries, valueAxis);
                PointF labelPoint = GetBarLabelPoint(plotArea, position, barThickness, depth, barOrigin, startLength);
                object[] label = new object[3];
                label[0] = index;
                label[1] = pointIndex;
                label[2] = labelPoint;
                labels.Add(label);
            }

            // Segments are drawn only after every series of the category has been placed, so draw
            // order within a category follows entries, not series order.
            for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
            {
                object[] entry = (object[])entries[entryIndex];
                DataPoint2 entryPoint = (DataPoint2)entry[0];
                DrawBar(context, entryPoint, plotArea, (float)entry[1], barThickness, depth, (float)entry[2], (float)entry[3], (double)entry[4]);
            }
            entries.Clear();
        }

        DrawLabels(context, plotArea, labels);
    }

    /// <summary>
    /// Date-scale form of LayoutColumns. Slots come from date differences as in
    /// LayoutClusteredDateBars, and each slot holds one stacked bar built as in LayoutColumns.
    /// </summary>
    private static void LayoutDateColumns(RenderContext context, PlotArea2 plotArea, float origin, double baseValue)
    {
        SeriesCollection2 seriesCollection = plotArea.GetSeriesCollection();
        Canvas2 valueAxis = plotArea.GetValueAxis();
        Canvas2 categoryAxis = plotArea.GetCategoryAxis();
        ArrayList labels = new ArrayList();
        int maxDate = (int)categoryAxis.GetMaximum();
        int minDate = (int)categoryAxis.GetMinimum();
        ScaleInfo dateScale = categoryAxis.GetDateScale();
        int slotCount = LabelLayout.CalculateDateDifference(dateScale, maxDate, minDate, plotArea.IsDate1904()) + 1;
        float slotSize = plotArea.GetBounds().GetHeight() / slotCount;
        float barThickness = plotArea.GetBounds().GetBarThickness(true, slotCount, 1);
        float depth = plotArea.GetBounds().GetDepth();
        float gap = barThickness * plotArea.GetGapWidth() / 100f;
        ArrayList categories = LayoutEngine.Flatten(plotArea.GetSeriesCollection().GetCategories(), plotArea.IsDate1904());
        int categoryCount = categories.Count;

        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            ArrayList entries = new ArrayList();
            // The same integer date parsing and mirroring as in the clustered date layout.
            int date = int.Parse(categories[categoryAxis.IsReversed() ? categoryCount - 1 - categoryIndex : categoryIndex].ToString());
            date = LabelLayout.TruncateDateToUnit(dateScale, date, plotArea.IsDate1904());
            int slot = LabelLayout.CalculateDateDifference(dateScale, date, (int)categoryAxis.GetMinimum(), plotArea.IsDate1904());
            if (categoryAxis.IsReversed())
            {
                slot = slotCount - 1 - slot;
            }
            float offset = (float)(slotSize * slot);
            float position = offset + gap / 2f;
            // No thickness adjustment here, since all stacked segments share a single band.
            position = plotArea.GetBounds().GetBottom() - position;
            IList seriesList = seriesCollection.GetSeriesList();

            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                Series2 series = (Series2)seriesList[seriesIndex];
                int index = series.GetIndex();
                DataPointList points = series.GetPoints();
                int pointIndex = categoryIndex;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                DataPoint2 point = points.GetPoint(pointIndex);
                if (point == null || point.IsBlank())
                {
                    continue;
                }

                double start = point.GetValue();
                double end;
                if (!MathHelper.GetStackedRange(ref start, out end, seriesList, seriesIndex, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
                {
                    continue;
                }

                // The same start rule as LayoutColumns, written as one expression: only series 0
                // subtracts the axis minimum.
                float startLength = (float)(seriesIndex != 0 ? start : start - valueAxis.GetMinimum()) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetBounds().GetWidth();
                float endLength = (float)(end - valueAxis.GetMinimum()) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetBounds().GetWidth();

                float barOrigin;
                if (valueAxis.IsReversed())
                {
                    barOrigin = origin - (endLength - startLength);
                    startLength = -startLength;
                }
                else
                {
                    barOrigin = origin + (endLength - startLength);
                }

                object[] entry = new object[5];
                entry[0] = point;
                entry[1] = position;
                entry[2] = barOrigin;
                entry[3] = startLength;
                entry[4] = end;
                InsertLabelEntry(start, entry, entries, valueAxis);
                PointF labelPoint = GetBarLabelPoint(plotArea, position, barThickness, depth, barOrigin, startLength);
                object[] label = new object[3];
                label[0] = index;
                label[1] = pointIndex;
                label[2] = labelPoint;
                labels.Add(label);
            }

            for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
            {
                object[] entry = (object[])entries[entryIndex];
                DataPoint2 entryPoint = (DataPoint2)entry[0];
                DrawBar(context, entryPoint, plotArea, (float)entry[1], barThickness, depth, (float)entry[2], (float)entry[3], (double)entry[4]);
            }
            entries.Clear();
        }

        DrawLabels(context, plotArea, labels);
    }

    /// <summary>
    /// Lays out percent-stacked bars, where segment lengths are shares of each category's total.
    /// The origin sits where zero falls on the value axis, and date category axes are handed to
    /// LayoutLabels with that origin.
    /// </summary>
    internal static void PlaceItems(RenderContext context, PlotArea2 plotArea, double baseValue, int categoryCount)
    {
        SeriesCollection2 seriesCollection = plotArea.GetSeriesCollection();
        Canvas2 valueAxis = plotArea.GetValueAxis();
        Canvas2 categoryAxis = plotArea.GetCategoryAxis();
        float origin;
        if (plotArea.GetValueAxis().IsReversed())
        {
            // With min -50, max 50 and width 200, |−50/100| × 200 = 100, so the origin is the
            // middle of the plot; with min 0, max 100 it is the left edge. When reversed, the
            // maximum is used instead, so min 0, max 100 puts the origin at the right edge.
            origin = plotArea.GetBounds().GetLeft() + (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * plotArea.GetBounds().GetWidth();
        }
        else
        {
            origin = plotArea.GetBounds().GetLeft() + (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * plotArea.GetBounds().GetWidth();
        }

        if (categoryAxis.GetScaleKind() == ScaleKind2.Date)
        {
            LayoutLabels(context, plotArea, origin, baseValue);
            return;
        }

        ArrayList labels = new ArrayList();
        float slotSize = plotArea.GetBounds().GetHeight() / categoryCount;
        float barThickness = plotArea.GetBounds().GetBarThickness(true, categoryCount, 1);
        float depth = plotArea.GetBounds().GetDepth();
        float gap = barThickness * plotArea.GetGapWidth() / 100f;

        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            ArrayList entries = new ArrayList();
            IList seriesList = seriesCollection.GetSeriesList();

            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                Series2 series = (Series2)seriesList[seriesIndex];
                int index = series.GetIndex();
                float position = slotSize * categoryIndex + gap / 2f;
                position = plotArea.GetBounds().GetBottom() - position;
                DataPointList points = series.GetPoints();
                int pointIndex = categoryIndex;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                DataPoint2 point = points.GetPoint(pointIndex);
                if (point == null || point.IsBlank())
                {
                    continue;
                }

                // A category whose total is zero has no shares to draw, so its points are skipped,
                // which also avoids dividing by total below.
                double total = MathHelper.GetCategoryTotal(seriesList, pointIndex);
                if (total == 0d)
                {
                    continue;
                }

                double start = point.GetValue();
                double end = start;
                // end starts equal to start, and the call receives the total and the axis; a false
                // result skips the point and its label.
                if (!MathHelper.GetPercentStackedRange(ref start, out end, seriesList, seriesIndex, pointIndex, valueAxis, total))
                {
                    continue;
                }

                // start and end become percentages of total before being scaled by the axis range.
                // With total 50, start 25, range 100 and width 200: 25 × 100 / 50 = 50 percent,
                // which is 100 pixels.
                float startLength = (float)start * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetBounds().GetWidth();
                float endLength = (float)end * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetBounds().GetWidth();

                float barOrigin;
                if (valueAxis.IsReversed())
                {
                    barOrigin = origin - (endLength - startLength);
                    startLength = -startLength;
                }
                else
                {
                    barOrigin = origin + (endLength - startLength);
                }

                object[] entry = new object[5];
                entry[0] = point;
                entry[1] = position;
                entry[2] = barOrigin;
                entry[3] = startLength;
                entry[4] = end;
                InsertLabelEntry(start, entry, entries, valueAxis);
                PointF labelPoint = GetBarLabelPoint(plotArea, position, barThickness, depth, barOrigin, startLength);
                object[] label = new object[3];
                label[0] = index;
                label[1] = pointIndex;
                label[2] = labelPoint;
                labels.Add(label);
            }

            // As in LayoutColumns, segments are drawn in entries order once the category is
            // complete.
            for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
            {
                object[] entry = (object[])entries[entryIndex];
                DataPoint2 entryPoint = (DataPoint2)entry[0];
                DrawBar(context, entryPoint, plotArea, (float)entry[1], barThickness, depth, (float)entry[2], (float)entry[3], (double)entry[4]);
            }
            entries.Clear();
        }

        // Labels for every category are drawn in one call, after all bars.
        DrawLabels(context, plotArea, labels);
    }
}
