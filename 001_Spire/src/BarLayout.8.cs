/*
 * Lays out and draws horizontal bars whose lengths are scaled against the total of absolute values
 * at each category, then draws their labels. ArrangeSlices walks the categories. For each category
 * it measures every series' slice against the value axis and sorts the slices with InsertLabel. It
 * then draws them through LayoutSlice. Each slice's label anchor from ComputeSliceAnchor goes into
 * a list shared across all categories, and PlaceLabels draws that list only after every category's
 * slices are drawn.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarLayout
{
    private static void ArrangeSlices(RenderContext context, ChartModel2 chart, float origin, double scale)
    {
        NodeList nodes = chart.msc();
        AxisRange valueAxis = chart.mse();
        AxisRange categoryAxis = chart.mrw();
        ArrayList labels = new ArrayList();
        int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        CropMode unit = categoryAxis.__n624b60c58c9d8bfb6ff1886c();
        // Slot count is inclusive of both ends: if GetDateDifference returns 7 between the values
        // read into maximum and minimum, there are 8 category slots.
        int categoryCount = LayoutEngine.GetDateDifference(unit, maximum, minimum, chart.__n9f14025af0065b30e47e23eb()) + 1;
        // Each slot gets an equal share of flv(); for example 400 over 8 slots gives 50 per slot.
        float categorySize = chart.msh().flv() / categoryCount;
        float barSize = chart.msh().flv(true, categoryCount, 1);
        float depth = chart.msh().flz();
        // The gap is a percentage of the bar size: a bar size of 30 with a setting of 50 gives a
        // gap of 15, split half above and half below the bar.
        float gap = barSize * chart.__nb7a56873cd771f2c446d369b() / 100f;
        ArrayList categories = ListHelper.usd((IList)chart.msc().GetNodes(), chart.__n9f14025af0065b30e47e23eb());
        int count = categories.Count;
        for (int categoryIndex = 0; categoryIndex < count; categoryIndex++)
        {
            ArrayList slices = new ArrayList();
            // When the category axis flag is set, categories are read from the end of the list so
            // the order is mirrored.
            int categorySlot = categoryAxis.__n2c624232cdd221771294dfbb() ? count - 1 - categoryIndex : categoryIndex;
            int category = int.Parse(categories[categorySlot].ToString());
            category = LayoutEngine.GetPeriodStart(unit, category, chart.__n9f14025af0065b30e47e23eb());
            int offset = LayoutEngine.GetDateDifference(unit, category, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.__n9f14025af0065b30e47e23eb());
            if (categoryAxis.__n2c624232cdd221771294dfbb())
            {
                // Mirrors the slot offset under the same flag so the positions match the reversed
                // reading order.
                offset = categoryCount - 1 - offset;
            }
            float position = (float)(categorySize * offset);
            float top = position + gap / 2f;
            // Rows are measured down from flu(): with a slot size of 50, offset 2, gap 15 and
            // flu() of 400, top is 400 - (100 + 7.5) = 292.5.
            top = chart.msh().flu() - top;
            IList seriesList = nodes.GetSortedNodes();
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
                int seriesPosition = series.IndexInParent();
                DataSeries values = series.Values2();
                int pointIndex = categoryIndex;
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    // The point index is mirrored the same way as categorySlot, so series values
                    // line up with the category being drawn.
                    pointIndex = count - 1 - pointIndex;
                }
                DataPoint point = values.hvu(pointIndex);
                if (point == null || point.__n5feceb66ffc86f38d952786c() || point.cma())
                {
                    continue;
                }
                // A zero total would make the scaling below divide by zero, so such categories
                // draw nothing for this series.
                double total = GeometryHelper.SumAbsoluteDeltas(seriesList, pointIndex);
                if (total == 0d)
                {
                    continue;
                }
                double start = point.__n3fdba35f04dc8c462986c992();
                double end;
                // TryAdjustSpacingByPercent may rewrite start and supplies end; a false result
                // skips the point entirely.
                bool adjusted = GeometryHelper.TryAdjustSpacingByPercent(ref start, out end, seriesList, seriesIndex, pointIndex, valueAxis, total);
                if (!adjusted)
                {
                    continue;
                }
                // Converts a value into pixels: start 20, total 80, axis span 100 and flw() 300
                // give 20*100/80 = 25, then 25/100*300 = 75.
                float size = (float)start * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.msh().flw();
                float endSize = (float)end * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.msh().flw();
                float left;
                if (!valueAxis.__n2c624232cdd221771294dfbb())
                {
                    // The slice begins past the origin by the distance covered by the values
                    // before it (endSize minus size).
                    left = origin + (endSize - size);
                }
                else
                {
                    left = origin - (endSize - size);
                    // On a reversed value axis the slice grows leftwards, so size is negated and
                    // left + size still gives the far edge.
                    size = -size;
                }
                // Slot order 0 point, 1 top, 2 left, 3 size, 4 end is relied on by InsertLabel and
                // by the drawing loop below.
                object[] slice = new object[5];
                slice[0] = point;
                slice[1] = top;
                slice[2] = left;
                slice[3] = size;
                slice[4] = end;
                // Keeps this category's slices ordered by their far edge before any of them are
                // drawn.
                InsertLabel(start, slice, slices, valueAxis);
                PointF anchor = ComputeSliceAnchor(chart, top, barSize, depth, left, size);
                object[] label = new object[3];
                label[0] = seriesPosition;
                label[1] = pointIndex;
                label[2] = anchor;
                labels.Add(label);
            }
            // Slices are drawn in that sorted order, with smaller far edges first.
            for (int sliceIndex = 0; sliceIndex < slices.Count; sliceIndex++)
            {
                object[] slice = (object[])slices[sliceIndex];
                DataPoint slicePoint = (DataPoint)slice[0];
                LayoutSlice(context, slicePoint, chart, (float)slice[1], barSize, depth, (float)slice[2], (float)slice[3], (double)slice[4]);
            }
            slices.Clear();
        }
        // Labels from all categories are drawn last.
        PlaceLabels(context, chart, labels);
    }

    /// <summary>
    /// Inserts label into labels so the list stays sorted by left + size: with far edges [10, 30],
    /// a new far edge of 20 goes in at index 1.
    /// </summary>
    private static void InsertLabel(double value, object[] label, ArrayList labels, AxisRange axis)
    {
        axis.txb();
        float end = (float)label[2] + (float)label[3];
        if (labels.Count == 0)
        {
            labels.Add(label);
            return;
        }
        for (int index = 0; index < labels.Count; index++)
        {
            object[] other = (object[])labels[index];
            float otherEnd = (float)other[2] + (float)other[3];
            if (end < otherEnd)
            {
                labels.Insert(index, label);
                return;
            }
            // Ties are broken by the sign of value. On a reversed axis a non-negative value goes
            // before the equal entry. Otherwise a negative value goes before it. In every other
            // case it goes after.
            if (end == otherEnd)
            {
                if (axis.__n2c624232cdd221771294dfbb())
                {
                    labels.Insert(value >= 0d ? index : index + 1, label);
                }
                else
                {
                    labels.Insert(value < 0d ? index : index + 1, label);
                }
                return;
            }
            // Reaching the last entry without finding a larger far edge means the new entry
            // belongs at the end.
            if (index == labels.Count - 1)
            {
                labels.Add(label);
                return;
            }
        }
    }

    private static PointF ComputeLabelPoint(ChartModel2 chart, float x, float height, float depth, float start, float size)
    {
        float end = start + size;
        float center = chart.msh().fly();
        int quadrant;
        float radius;
        // The far edge is compared with the center from fly(), and the radius is twice its
        // distance from it. Quadrants 0 and 3 are used left of the center, and 1 and 2 to the
        // right. Within a side, the bar's direction (start > end) picks the quadrant.
        if (end <= center)
        {
            radius = 2f * (center - end);
            quadrant = start > end ? 0 : 3;
        }
        else
        {
            radius = 2f * (end - center);
            quadrant = start > end ? 1 : 2;
        }
        PointF point = LabelLayout3.ComputeArcVertex(chart, x, radius, depth, quadrant);
        PointF basePoint = LabelLayout3.ComputeArcVertex(chart, x, 1f, depth, 0);
        // The lift is depth times the sine of an angle in degrees: depth 20 at 30 degrees gives
        // 10, and the label Y sits (height + 10) / 2 above the base vertex.
        float lift = depth * (float)Math.Sin(chart.__n5f9c4ab08cac7457e9111a30() * Math.PI / 180.0);
        return new PointF(point.X, basePoint.Y - (height + lift) / 2f);
    }

    private static PointF ComputeSliceAnchor(ChartModel2 chart, float top, float width, float depth, float left, float size)
    {
        // The anchor is taken at the slice's midpoint along the value direction, which handles
        // negative sizes as well.
        left += size / 2f;
        float radius;
        float center = chart.msh().fly();
        // Midpoints at or left of the center use quadrant 0 and the rest quadrant 1, with the
        // radius twice the distance to the center.
        if (left <= center)
        {
            radius = 2f * (center - left);
            return LabelLayout3.ComputeArcVertex(chart, top - width / 2f, radius, depth, 0);
        }
        radius = 2f * (left - center);
        return LabelLayout3.ComputeArcVertex(chart, top - width / 2f, radius, depth, 1);
    }

    private static void PlaceLabels(RenderContext context, ChartModel2 chart, ArrayList labels)
    {
        NodeList nodes = chart.msc();
        for (int index = 0; index < labels.Count; index++)
        {
            object[] label = (object[])labels[index];
            int seriesIndex = (int)label[0];
            int pointIndex = (int)label[1];
            PointF anchor = (PointF)label[2];
            nodes.rdu(seriesIndex).Timing();
            SizeF textSize = TextLayoutHelper.MeasureText(context, chart.mrw(), nodes, seriesIndex, pointIndex, (int)chart.msh().flw());
            // Centers the measured text on the anchor: a 40 by 12 text at (100, 50) gets the
            // rectangle (80, 44, 40, 12).
            RectangleF bounds = new RectangleF(anchor.X - textSize.Width / 2f, anchor.Y - textSize.Height / 2f, textSize.Width, textSize.Height);
            TextLayoutHelper.DrawTextBlock(context, chart.mrw(), nodes, seriesIndex, pointIndex, bounds);
        }
    }

    private static void LayoutSlice(RenderContext context, DataPoint point, ChartModel2 chart, float top, float width, float depth, float left, float size, double end)
    {
        ChartSeries2 series = point.cls().hvu();
        // Both ratios start at 1, which is what the clustered phases pass unchanged.
        double startRatio = 1d;
        double endRatio = 1d;
        double firstTotal;
        double secondTotal;
        LayoutPhase phase = series.__ne629fa6598d732768f7c726b();
        switch (phase)
        {
            case LayoutPhase.Clustered:
                DrawSegment(context, point, chart, top, width, depth, left, size, (float)startRatio, (float)endRatio);
                return;
            case LayoutPhase.Clustered3D:
                DrawTree(context, point, chart, top, width, depth, left, size, (float)startRatio, (float)endRatio);
                return;
            case LayoutPhase.Stacked:
            case LayoutPhase.Stacked3D:
                // For shape or group series, the ratios place the slice within the point's
                // positive or negative total. With total 100, end 60 and value 20, startRatio is
                // 0.4 and endRatio 0.6.
                if (series.IsShapeKind() || series.IsGroupKind())
                {
                    LabelLayout3.SumSeriesValues(series.Parent(), point.clz(), out firstTotal, out secondTotal);
                    double value = point.__n3fdba35f04dc8c462986c992();
                    double total = value > 0d ? firstTotal : secondTotal;
                    // A zero total leaves the earlier ratios in place instead of dividing by zero.
                    if (total != 0d)
                    {
                        startRatio = (total - end) / total;
                        endRatio = (total - (end - point.__n3fdba35f04dc8c462986c992())) / total;
                    }
                }
                else
                {
                    // Other series kinds in stacked phases start at ratio 0 with endRatio left at
                    // 1.
                    startRatio = 0d;
                }
                break;
            case LayoutPhase.PercentStacked:
            case LayoutPhase.PercentStacked3D:
                bool isShape = series.IsShapeKind();
                if (isShape || series.IsGroupKind())
                {
                    // Shape series take their totals from GetValueRange, while group series take
                    // them from SumSeriesValues as in the stacked case.
                    if (isShape)
                    {
                        LabelLayout3.GetValueRange(series.Parent(), point.clz(), out firstTotal, out secondTotal);
                    }
                    else
                    {
                        LabelLayout3.SumSeriesValues(series.Parent(), point.clz(), out firstTotal, out secondTotal);
                    }
                    double value = point.__n3fdba35f04dc8c462986c992();
                    double total = value > 0d ? firstTotal : secondTotal;
                    if (total != 0d)
                    {
                        startRatio = (total - end) / total;
                        endRatio = (total - (end - point.__n3fdba35f04dc8c462986c992())) / total;
                    }
                }
                else
                {
                    // Other series kinds take their start ratio from ComputeOverlap and end at 1.
                    startRatio = (float)LabelLayout3.ComputeOverlap(point);
                    endRatio = 1d;
                }
                break;
            default:
                // Phases not listed above draw nothing.
                return;
        }
        // The non-3D stacked phases use DrawSegment, and the 3D ones use DrawTree, matching the
        // clustered cases.
        if (phase == LayoutPhase.Stacked || phase == LayoutPhase.PercentStacked)
        {
            DrawSegment(context, point, chart, top, width, depth, left, size, (float)startRatio, (float)endRatio);
        }
        else
        {
            DrawTree(context, point, chart, top, width, depth, left, size, (float)startRatio, (float)endRatio);
        }
    }
}
