/*
 * Lays out horizontal bar charts: each category gets a slot measured up from the anchor's bottom
 * edge, and each point's value becomes a length measured from a horizontal origin across the
 * anchor's extent. The entry methods work out that origin from the value axis and hand date
 * category axes to a date-keyed variant, so category slots follow calendar periods rather than
 * plain indexes. Every method walks categories, then series, and skips points that are null or
 * empty. Stacked layouts buffer one category's segments and draw them after its series loop. Each
 * method queues one label entry per drawn point and calls PlaceLabels once at the end.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
    /// <summary>
    /// Side-by-side bars on a date category axis: each key is mapped to its base-unit period, and
    /// each series gets its own band inside that period's slot.
    /// </summary>
    private static void LayoutSeries(RenderContext context, ChartArea area, float origin, double minValue)
    {
        Calendar calendar = area.GetCalendar();
        AnchorInfo anchor = area.GetAnchorInfo();
        // The band size is divided among this many series, because each series takes its own band
        // within a period.
        int seriesCount = calendar.Count;
        CellContext2 valueAxis = area.GetValueAxis();
        CellContext2 categoryAxis = area.GetCategoryAxis();
        ArrayList labels = new ArrayList();
        int maxCategory = (int)categoryAxis.GetMaximum();
        int minCategory = (int)categoryAxis.GetMinimum();
        DateUnit unit = categoryAxis.GetBaseUnit();
        // Counts periods inclusively. For example, a monthly unit with minimum and maximum one
        // month apart gives a difference of 1, so periodCount is 2 and the total length is split
        // into two slots.
        int periodCount = CellTextRenderer.GetDateDifference(unit, maxCategory, minCategory, area.IsDate1904()) + 1;
        float periodLength = anchor.GetTotalLength() / periodCount;
        float bandSize = area.GetAnchorInfo().GetBandSize(true, periodCount, seriesCount);
        float gap = area.GetAnchorInfo().GetGap();
        // bandSize is the space given to one series' bar, while bandWidth is the share of it set
        // by the band percent; only half of bandWidth is used, to centre the slot.
        float bandWidth = bandSize * area.GetBandPercent() / 100f;
        ArrayList keysList = SeriesFactory.GetCategoryKeys(area.GetCalendar().GetCategories(), area.IsDate1904());
        int keyCount = keysList.Count;
        for (int k = 0; k < keyCount; k++)
        {
            // int.Parse throws on any key whose text is not a whole number, so category keys must
            // be numeric date serials. On a reversed axis the keys are read from the last one
            // backwards.
            int period = int.Parse(keysList[categoryAxis.IsReversed() ? keyCount - 1 - k : k].ToString());
            period = CellTextRenderer.GetPeriodStart(unit, period, area.IsDate1904());
            // The key is first snapped to the start of its period, so keys inside the same month
            // (or other unit) land on the same slot offset from the axis minimum.
            int offset = CellTextRenderer.GetDateDifference(unit, period, (int)categoryAxis.GetMinimum(), area.IsDate1904());
            if (categoryAxis.IsReversed())
            {
                // Mirrors the slot: with 5 periods, offset 0 becomes 4 and offset 4 becomes 0.
                offset = periodCount - 1 - offset;
            }
            float start = periodLength * offset;
            float position = start + bandWidth / 2f;
            // One extra bandSize is added here because each series subtracts a bandSize before it
            // is used. With bottom 300, start 0, bandWidth 10 and bandSize 20, the value is 315,
            // so series 0 sits at 295 and series 1 at 275.
            position = area.GetAnchorInfo().GetBottom() - position + bandSize;
            IList seriesList = calendar.GetSeriesList();
            for (int j = 0; j < seriesList.Count; j++)
            {
                CellFormat3 series = (CellFormat3)seriesList[j];
                int seriesIndex = series.GetIndex();
                // The step comes before the empty-point check, so a skipped point still uses up
                // its band and later series keep their places.
                position -= bandSize;
                ItemGroup points = series.GetPoints();
                int pointIndex = k;
                if (categoryAxis.IsReversed())
                {
                    // A reversed category axis reads points from the far end, and the slot above
                    // is taken from the same point's date, mirrored.
                    pointIndex = keyCount - 1 - pointIndex;
                }
                DataPoint point = points.GetPoint(pointIndex);
                if (point == null || point.IsEmpty())
                {
                    continue;
                }
                double value = valueAxis.ScaleValue(point.GetValue());
                // The scaled value is measured from minValue and mapped onto the extent. With
                // minValue 0, an axis range of 0..100, value 25 and extent 400, the length is 100.
                float length = (float)(value - minValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.GetAnchorInfo().GetExtent();
                if (valueAxis.IsReversed())
                {
                    // A reversed value axis draws the bar in the opposite direction from the
                    // origin.
                    length = -length;
                }
                // NaN is passed as the stack end, because unstacked bars have no running total.
                RenderRibbonSegments(context, point, area, position, bandSize, gap, origin, length, double.NaN);
                PointF anchorPoint = ComputeLabelAnchor(area, position, bandSize, gap, origin, length);
                // A label entry holds the series' own index from GetIndex (not the loop position),
                // the point index and the anchor; PlaceLabels reads these three slots.
                object[] label = new object[3];
                label[0] = seriesIndex;
                label[1] = pointIndex;
                label[2] = anchorPoint;
                labels.Add(label);
            }
        }
        PlaceLabels(context, area, labels);
    }

    /// <summary>
    /// Stacked horizontal bars: every series in a category shares one band, and each point's
    /// segment is placed by the stack range from MathHelper.TryGetStackRange.
    /// </summary>
    internal static void LayoutRows(RenderContext context, ChartArea area, double minValue, int categoryCount)
    {
        Calendar calendar = area.GetCalendar();
        CellContext2 valueAxis = area.GetValueAxis();
        CellContext2 categoryAxis = area.GetCategoryAxis();
        float origin;
        if (area.GetValueAxis().IsReversed())
        {
            // When the value axis is reversed, values grow leftwards from the right edge of the
            // extent, so the origin moves there.
            origin = area.GetAnchorInfo().GetLeft() + area.GetAnchorInfo().GetExtent();
        }
        else
        {
            origin = area.GetAnchorInfo().GetLeft();
        }
        if (categoryAxis.GetAxisType() == Orientation3.Date)
        {
            // Date category axes take the date-keyed stacked path with the same origin; minValue
            // is only passed on to it.
            LayoutColumns(context, area, origin, minValue);
            return;
        }
        ArrayList labels = new ArrayList();
        float periodLength = area.GetAnchorInfo().GetTotalLength() / categoryCount;
        // The band size is asked for with one series, since stacked series draw over a single
        // shared band.
        float bandSize = area.GetAnchorInfo().GetBandSize(true, categoryCount, 1);
        float gap = area.GetAnchorInfo().GetGap();
        float bandWidth = bandSize * area.GetBandPercent() / 100f;
        for (int category = 0; category < categoryCount; category++)
        {
            ArrayList segments = new ArrayList();
            IList seriesList = calendar.GetSeriesList();
            for (int s = 0; s < seriesList.Count; s++)
            {
                CellFormat3 series = (CellFormat3)seriesList[s];
                int seriesIndex = series.GetIndex();
                // The position depends only on the category, so every series in a category gets
                // the same vertical slot.
                float position = periodLength * category + bandWidth / 2f;
                position = area.GetAnchorInfo().GetBottom() - position;
                ItemGroup points = series.GetPoints();
                int pointIndex = category;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint point = points.GetPoint(pointIndex);
                if (point == null || point.IsEmpty())
                {
                    continue;
                }
                double value = point.GetValue();
                double end;
                // TryGetStackRange can change value through ref and gives the stack end. When it
                // returns false, the point is neither drawn nor labelled.
                if (!MathHelper.TryGetStackRange(ref value, out end, seriesList, s, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
                {
                    continue;
                }
                float length;
                // Only the first series has the axis minimum subtracted from its value, while
                // later series are scaled as plain amounts over the axis range.
                if (s != 0)
                {
                    length = (float)value / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.GetAnchorInfo().GetExtent();
                }
                else
                {
                    length = (float)(value - valueAxis.GetMinimum()) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.GetAnchorInfo().GetExtent();
                }
                // The segment ends at endLength and starts length before it. With a range of
                // 0..100, extent 400, value 30 and end 70, length is 120, endLength is 280, and
                // the segment starts at origin+160.
                float endLength = (float)(end - valueAxis.GetMinimum()) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.GetAnchorInfo().GetExtent();
                float segmentStart;
                if (valueAxis.IsReversed())
                {
                    segmentStart = origin - (endLength - length);
                    // In reverse, the start is mirrored to the left of the origin and the length
                    // is negated, so the bar extends leftward.
                    length = -length;
                }
                else
                {
                    segmentStart = origin + (endLength - length);
                }
                // Segment slots are the point, the position, the start, the length and the end.
                // The render loop unboxes them as float, float, float and double, so these stored
                // types must not change or the casts will throw.
                object[] segment = new object[5];
                segment[0] = point;
                segment[1] = position;
                segment[2] = segmentStart;
                segment[3] = length;
                segment[4] = end;
                // InsertLabel receives the segment together with the category's segment list, and
                // the drawing loop below renders whatever that list holds, in its order.
                InsertLabel(value, segment, segments, valueAxis);
                PointF anchorPoint = GetSegmentAnchor(area, position, bandSize, gap, segmentStart, length);
                object[] label = new object[3];
                label[0] = seriesIndex;
                label[1] = pointIndex;
                label[2] = anchorPoint;
                labels.Add(label);
            }
            // Drawing waits until every series of the category has been processed, so the order in
            // which segments are painted comes from the list and not from the series order.
            for (int k = 0; k < segments.Count; k++)
            {
                object[] segment = (object[])segments[k];
                DataPoint segmentPoint = (DataPoint)segment[0];
                RenderRibbonSegments(context, segmentPoint, area, (float)segment[1], bandSize, gap, (float)segment[2], (float)segment[3], (double)segment[4]);
            }
            segments.Clear();
        }
        PlaceLabels(context, area, labels);
    }

    /// <summary>
    /// The date-keyed form of the stacked layout: each key's period decides the slot, and all
    /// series share one band in it.
    /// </summary>
    private static void LayoutColumns(RenderContext context, ChartArea area, float origin, double minValue)
    {
        Calendar calendar = area.GetCalendar();
        CellContext2 valueAxis = area.GetValueAxis();
        CellContext2 categoryAxis = area.GetCategoryAxis();
        ArrayList labels = new ArrayList();
        int maxCategory = (int)categoryAxis.GetMaximum();
        int minCategory = (int)categoryAxis.GetMinimum();
        DateUnit unit = categoryAxis.GetBaseUnit();
        int periodCount = CellTextRenderer.GetDateDifference(unit, maxCategory, minCategory, area.IsDate1904()) + 1;
        float periodLength = area.GetAnchorInfo().GetTotalLength() / periodCount;
        // Asked for with one series, so the stack fills a single band per period.
        float bandSize = area.GetAnchorInfo().GetBandSize(true, periodCount, 1);
        float gap = area.GetAnchorInfo().GetGap();
        float bandWidth = bandSize * area.GetBandPercent() / 100f;
        ArrayList keysList = SeriesFactory.GetCategoryKeys(area.GetCalendar().GetCategories(), area.IsDate1904());
        int keyCount = keysList.Count;
        for (int k = 0; k < keyCount; k++)
        {
            ArrayList segments = new ArrayList();
            int period = int.Parse(keysList[categoryAxis.IsReversed() ? keyCount - 1 - k : k].ToString());
            period = CellTextRenderer.GetPeriodStart(unit, period, area.IsDate1904());
            int offset = CellTextRenderer.GetDateDifference(unit, period, (int)categoryAxis.GetMinimum(), area.IsDate1904());
            if (categoryAxis.IsReversed())
            {
                offset = periodCount - 1 - offset;
            }
            float start = periodLength * offset;
            float position = start + bandWidth / 2f;
            // Unlike the side-by-side date layout, no per-series band offset is applied, because
            // all segments of a period share this position.
            position = area.GetAnchorInfo().GetBottom() - position;
            IList seriesList = calendar.GetSeriesList();
            for (int j = 0; j < seriesList.Count; j++)
            {
                CellFormat3 series = (CellFormat3)seriesList[j];
                int seriesIndex = series.GetIndex();
                ItemGroup points = series.GetPoints();
                int pointIndex = k;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = keyCount - 1 - pointIndex;
                }
                DataPoint point = points.GetPoint(pointIndex);
                if (point == null || point.IsEmpty())
                {
                    continue;
                }
                double value = point.GetValue();
                double end;
                if (!MathHelper.TryGetStackRange(ref value, out end, seriesList, j, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
                {
                    continue;
                }
                // Uses the same rule as the index-based stacked layout: only the first series is
                // measured from the axis minimum.
                float length = (float)(j != 0 ? value : value - valueAxis.GetMinimum()) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.GetAnchorInfo().GetExtent();
                float endLength = (float)(end - valueAxis.GetMinimum()) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.GetAnchorInfo().GetExtent();
                float segmentStart;
                if (valueAxis.IsReversed())
                {
                    segmentStart = origin - (endLength - length);
                    length = -length;
                }
                else
                {
                    segmentStart = origin + (endLength - length);
                }
                object[] segment = new object[5];
                segment[0] = point;
                segment[1] = position;
                segment[2] = segmentStart;
                segment[3] = length;
                segment[4] = end;
                InsertLabel(value, segment, segments, valueAxis);
                PointF anchorPoint = GetSegmentAnchor(area, position, bandSize, gap, segmentStart, length);
                object[] label = new object[3];
                label[0] = seriesIndex;
                label[1] = pointIndex;
                label[2] = anchorPoint;
                labels.Add(label);
            }
            for (int n = 0; n < segments.Count; n++)
            {
                object[] segment = (object[])segments[n];
                DataPoint segmentPoint = (DataPoint)segment[0];
                RenderRibbonSegments(context, segmentPoint, area, (float)segment[1], bandSize, gap, (float)segment[2], (float)segment[3], (double)segment[4]);
            }
            segments.Clear();
        }
        PlaceLabels(context, area, labels);
    }

    /// <summary>
    /// Percent-stacked horizontal bars: each point is scaled by its share of the category total,
    /// and the origin sits where zero falls on the value axis.
    /// </summary>
    internal static void RenderSeries(RenderContext context, ChartArea area, double minValue, int categoryCount)
    {
        Calendar calendar = area.GetCalendar();
        CellContext2 valueAxis = area.GetValueAxis();
        CellContext2 categoryAxis = area.GetCategoryAxis();
        float origin;
        if (area.GetValueAxis().IsReversed())
        {
            origin = area.GetAnchorInfo().GetLeft() + (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * area.GetAnchorInfo().GetExtent();
        }
        else
        {
            // The origin is placed at the axis zero. With a minimum of -50, a maximum of 50 and
            // extent 400, |−50/100|·400 = 200, so the origin is left+200. When the axis is
            // reversed, the maximum is used instead.
            origin = area.GetAnchorInfo().GetLeft() + (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * area.GetAnchorInfo().GetExtent();
        }
        if (categoryAxis.GetAxisType() == Orientation3.Date)
        {
            // Date category axes are handed to LayoutLabels with the computed origin.
            LayoutLabels(context, area, origin, minValue);
            return;
        }
        ArrayList labels = new ArrayList();
        float periodLength = area.GetAnchorInfo().GetTotalLength() / categoryCount;
        float bandSize = area.GetAnchorInfo().GetBandSize(true, categoryCount, 1);
        float gap = area.GetAnchorInfo().GetGap();
        float bandWidth = bandSize * area.GetBandPercent() / 100f;
        for (int category = 0; category < categoryCount; category++)
        {
            ArrayList segments = new ArrayList();
            IList seriesList = calendar.GetSeriesList();
            for (int s = 0; s < seriesList.Count; s++)
            {
                CellFormat3 series = (CellFormat3)seriesList[s];
                int seriesIndex = series.GetIndex();
                float position = periodLength * category + bandWidth / 2f;
                position = area.GetAnchorInfo().GetBottom() - position;
                ItemGroup points = series.GetPoints();
                int pointIndex = category;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint point = points.GetPoint(pointIndex);
                if (point == null || point.IsEmpty())
                {
                    continue;
                }
                double total = MathHelper.GetCategoryTotal(seriesList, pointIndex);
                // A category whose total is zero is skipped, which keeps the percentage arithmetic
                // below from dividing by zero.
                if (total == 0d)
                {
                    continue;
                }
                double value = point.GetValue();
                double end;
                // This overload is given the value axis and the category total rather than the
                // axis bounds.
                if (!MathHelper.TryGetStackRange(ref value, out end, seriesList, s, pointIndex, valueAxis, total))
                {
                    continue;
                }
                // The value is turned into a percentage of the total and then into a length. With
                // total 200 and value 50 that is 25; over an axis range of 100 and extent 400, the
                // length is 100.
                float length = (float)value * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.GetAnchorInfo().GetExtent();
                float endLength = (float)end * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.GetAnchorInfo().GetExtent();
                float segmentStart;
                if (valueAxis.IsReversed())
                {
                    segmentStart = origin - (endLength - length);
                    length = -length;
                }
                else
                {
                    segmentStart = origin + (endLength - length);
                }
                object[] segment = new object[5];
                segment[0] = point;
                segment[1] = position;
                segment[2] = segmentStart;
                segment[3] = length;
                segment[4] = end;
                InsertLabel(value, segment, segments, valueAxis);
                PointF anchorPoint = GetSegmentAnchor(area, position, bandSize, gap, segmentStart, length);
                object[] label = new object[3];
                label[0] = seriesIndex;
                label[1] = pointIndex;
                label[2] = anchorPoint;
                labels.Add(label);
            }
            // As in the other stacked layouts, segments are drawn only after the whole category
            // has been gathered.
            for (int k = 0; k < segments.Count; k++)
            {
                object[] segment = (object[])segments[k];
                DataPoint segmentPoint = (DataPoint)segment[0];
                RenderRibbonSegments(context, segmentPoint, area, (float)segment[1], bandSize, gap, (float)segment[2], (float)segment[3], (double)segment[4]);
            }
            segments.Clear();
        }
        // All label anchors are placed together once every category has been drawn.
        PlaceLabels(context, area, labels);
    }
}
