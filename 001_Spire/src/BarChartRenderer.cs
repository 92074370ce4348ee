/*
 * Lays out and draws the segments and data labels of a bar chart whose categories are spaced
 * upward from the bottom of the plot area. ArrangeLayout walks each category column and turns
 * every series value into a block holding its position and span. It sorts each column's blocks
 * with InsertBlock and draws them through ProcessSegment, which picks a band or arc shape from the
 * series alignment. Label positions collect across all columns in one shared list, and DrawBlocks
 * draws them only after every segment is drawn.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartRenderer
{
    /// <summary>
    /// baseline is where each block starts along the value direction, and top is moved away from it
    /// by the block's scaled span.
    /// </summary>
    private static void ArrangeLayout(LayoutContext context, DataSource source, float baseline, double ratio)
    {
        ChartSeriesCollection seriesCollection = source.GetSeriesCollection();
        Axis2 valueAxis = source.GetValueAxis();
        Axis2 categoryAxis = source.GetCategoryAxis();
        ArrayList items = new ArrayList();
        // Both category axis bounds are truncated to int before counting slots.
        int max = (int)categoryAxis.GetMaximum();
        int min = (int)categoryAxis.GetMinimum();
        Cursor cursor = categoryAxis.GetCursor();
        // The +1 counts both ends of the span, so a span of 3 gives 4 category slots.
        int count = LayoutMath.GetSpan(cursor, max, min, source.GetLayoutMode()) + 1;
        // Each slot gets an equal share of the plot width; a width of 400 with 4 slots gives a
        // step of 100.
        float step = source.GetPlotArea().GetWidth() / count;
        float segmentWidth = source.GetPlotArea().GetSegmentWidth(true, count, 1);
        float height = source.GetPlotArea().GetHeight();
        // Gap width is a percentage of the segment width: a segment of 60 with a gap width of 150
        // gives a gap of 90.
        float gap = segmentWidth * source.GetGapWidth() / 100f;
        ArrayList columns = ColumnCollector.Collect(source.GetSeriesCollection().GetCategories(), source.GetLayoutMode());
        int columnCount = columns.Count;
        for (int column = 0; column < columnCount; column++)
        {
            ArrayList blocks = new ArrayList();
            // Categories are read through their string form, so an entry that is not an integer
            // throws FormatException here.
            int category = int.Parse(columns[column].ToString());
            category = LayoutMath.Align(cursor, category, source.GetLayoutMode());
            // The slot offset is taken from the axis minimum, and center is then measured up from
            // the plot bottom. For example, offset 2, step 100 and gap 90 give left 200 and center
            // bottom - 245.
            int offset = LayoutMath.GetSpan(cursor, category, (int)categoryAxis.GetMinimum(), source.GetLayoutMode());
            float left = (float)(step * offset);
            float center = left + gap / 2f;
            center = source.GetPlotArea().GetBottom() - center;
            IList seriesList = seriesCollection.GetList();
            for (int index = 0; index < seriesList.Count; index++)
            {
                ChartSeries2 series = (ChartSeries2)seriesList[index];
                int seriesIndex = series.GetIndex();
                CellRow row = series.GetRow();
                int pointIndex = column;
                // A reversed category axis reads points from the far end: with 5 columns, column 0
                // reads point 4.
                if (categoryAxis.IsReversed())
                {
                    pointIndex = columnCount - 1 - pointIndex;
                }
                DataPoint point = row.GetItem(pointIndex);
                if (point == null || point.IsEmpty())
                {
                    continue;
                }
                double total = BarGeometry.GetTotal(seriesList, pointIndex);
                // Skipping a zero total keeps the division by total in the offset formulas below
                // from producing infinities or NaN.
                if (total == 0d)
                {
                    continue;
                }
                double start = point.GetValue();
                double end = start;
                // TryGetRange may move start and sets end; a false result leaves this point out of
                // both the blocks and the labels.
                if (!BarGeometry.TryGetRange(ref start, out end, seriesList, index, pointIndex, valueAxis, total))
                {
                    continue;
                }
                // A value becomes a share of the total, is divided by the value axis range and is
                // scaled to the plot. For example, start 20, total 200, axis 0..100 and scale 300
                // give 20*100/200 = 10, then 10/100*300 = 30.
                float startOffset = (float)start * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * source.GetPlotArea().GetScale();
                float endOffset = (float)end * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * source.GetPlotArea().GetScale();
                float top;
                // On a reversed value axis the block grows the other way from baseline, and
                // startOffset is negated to match.
                if (!valueAxis.IsReversed())
                {
                    top = baseline + (endOffset - startOffset);
                }
                else
                {
                    top = baseline - (endOffset - startOffset);
                    startOffset = -startOffset;
                }
                // The slots are point, center, top, startOffset and end; InsertBlock and the
                // drawing loop below read them by index, so the layout must stay in step with
                // both.
                object[] block = new object[5];
                block[0] = point;
                block[1] = center;
                block[2] = top;
                block[3] = startOffset;
                block[4] = end;
                InsertBlock(start, block, blocks, valueAxis);
                // Label positions are only stored here and drawn in DrawBlocks after every
                // column's segments.
                PointF labelPosition = ComputeCenteredPosition(source, center, segmentWidth, height, top, startOffset);
                object[] item = new object[3];
                item[0] = seriesIndex;
                item[1] = pointIndex;
                item[2] = labelPosition;
                items.Add(item);
            }
            // Blocks are drawn in the order InsertBlock sorted them, so a block with a higher key
            // is drawn after one with a lower key.
            for (int k = 0; k < blocks.Count; k++)
            {
                object[] block = (object[])blocks[k];
                DataPoint blockPoint = (DataPoint)block[0];
                ProcessSegment(context, blockPoint, source, (float)block[1], segmentWidth, height, (float)block[2], (float)block[3], (double)block[4]);
            }
            blocks.Clear();
        }
        // Drawing all labels in one pass after every segment means no later segment is drawn over
        // a label.
        DrawBlocks(context, source, items);
    }

    private static void InsertBlock(double value, object[] block, ArrayList blocks, Axis2 axis)
    {
        axis.Refresh();
        // The sort key is top plus the stored startOffset, and the list is kept in ascending key
        // order.
        float key = (float)block[2] + (float)block[3];
        if (blocks.Count == 0)
        {
            blocks.Add(block);
            return;
        }
        for (int index = 0; index < blocks.Count; index++)
        {
            object[] current = (object[])blocks[index];
            float currentKey = (float)current[2] + (float)current[3];
            if (key < currentKey)
            {
                blocks.Insert(index, block);
                return;
            }
            if (key == currentKey)
            {
                // On equal keys, a negative value goes before the existing block and any other
                // value goes after it; a reversed axis flips this test. With keys [10, 30], a new
                // key 30 with value -5 is inserted at index 1.
                bool before = axis.IsReversed() ? value > 0d : value < 0d;
                blocks.Insert(before ? index : index + 1, block);
                return;
            }
            // Reaching the last element without finding a smaller or equal key means the new key
            // is the largest, so it is appended.
            if (index == blocks.Count - 1)
            {
                blocks.Add(block);
                return;
            }
        }
    }

    private static PointF ComputeLabelPosition(DataSource source, float x, float width, float height, float top, float length)
    {
        // The block's far end is top + length, and the distance passed on is twice that end's
        // offset from the plot's center Y. For example, centerY 200, top 150 and length -30 give
        // bottom 120, distance 160 and quadrant 0 because top > bottom.
        float bottom = top + length;
        float centerY = source.GetPlotArea().GetCenterY();
        float distance;
        int quadrant;
        if (bottom <= centerY)
        {
            distance = 2f * (centerY - bottom);
            quadrant = top > bottom ? 0 : 3;
        }
        else
        {
            distance = 2f * (bottom - centerY);
            quadrant = top > bottom ? 1 : 2;
        }
        PointF point = ArcPointFactory.GetPoint(source, x, distance, height, quadrant);
        PointF origin = ArcPointFactory.GetPoint(source, x, 1f, height, 0);
        // Tilt is the height projected through the chart rotation: height 20 at 30 degrees gives
        // 10, which moves the returned Y up by half of width plus tilt.
        float tilt = height * (float)Math.Sin(source.GetRotation() * Math.PI / 180d);
        return new PointF(point.X, origin.Y - (width + tilt) / 2f);
    }

    private static PointF ComputeCenteredPosition(DataSource source, float x, float width, float height, float top, float length)
    {
        // The label anchors at the middle of the block: top 100 with length 40 gives 120. That
        // point's side of center Y selects quadrant 0 or 1, and x is shifted left by half the
        // segment width.
        top += length / 2f;
        float distance;
        float centerY = source.GetPlotArea().GetCenterY();
        if (top <= centerY)
        {
            distance = 2f * (centerY - top);
            return ArcPointFactory.GetPoint(source, x - width / 2f, distance, height, 0);
        }
        distance = 2f * (top - centerY);
        return ArcPointFactory.GetPoint(source, x - width / 2f, distance, height, 1);
    }

    private static void DrawBlocks(LayoutContext context, DataSource source, ArrayList items)
    {
        ChartSeriesCollection seriesCollection = source.GetSeriesCollection();
        for (int index = 0; index < items.Count; index++)
        {
            object[] item = (object[])items[index];
            int seriesIndex = (int)item[0];
            int pointIndex = (int)item[1];
            PointF position = (PointF)item[2];
            seriesCollection.GetItem(seriesIndex).Prepare();
            // The plot scale is truncated to int before measuring.
            SizeF size = Measure.GetLabelSize(context, source.GetCategoryAxis(), seriesCollection, seriesIndex, pointIndex, (int)source.GetPlotArea().GetScale());
            // The label rectangle is centered on the stored position: position (50, 80) with size
            // 20x10 gives bounds (40, 75, 20, 10).
            RectangleF bounds = new RectangleF(position.X - size.Width / 2f, position.Y - size.Height / 2f, size.Width, size.Height);
            Measure.DrawLabel(context, source.GetCategoryAxis(), seriesCollection, seriesIndex, pointIndex, bounds);
        }
    }

    private static void ProcessSegment(LayoutContext context, DataPoint point, DataSource source, float x, float width, float height, float top, float length, double end)
    {
        ChartSeries2 series = point.GetOwner().GetSeries();
        // Both ratios default to 1, so Box, Cylinder and any stacked case with a zero limit are
        // drawn with equal ratios at both ends.
        double startRatio = 1d;
        double endRatio = 1d;
        double upper;
        double lower;
        double limit;
        // An alignment not listed here falls out of the switch and draws nothing for this point.
        switch (series.GetAlignment())
        {
            case BlockAlignment.Box:
                DrawBandSegment(context, point, source, x, width, height, top, length, (float)startRatio, (float)endRatio);
                return;
            case BlockAlignment.Pyramid:
                if (series.IsStacked() || series.IsPercentStacked())
                {
                    ArcPointFactory.GetStackLimits(series.GetChart(), point.GetIndex(), out upper, out lower);
                    // A positive value uses the upper stack limit and any other value uses the
                    // lower one. The ratios give the fraction of that limit left beyond each end
                    // of the block. For example, limit 100, end 60 and value 20 give startRatio
                    // 0.4 and endRatio 0.6.
                    limit = point.GetValue() > 0d ? upper : lower;
                    startRatio = limit == 0d ? 1d : (limit - end) / limit;
                    endRatio = limit == 0d ? 1d : (limit - (end - point.GetValue())) / limit;
                }
                else
                {
                    // Without stacking, the start ratio is 0 while the end ratio stays 1.
                    startRatio = 0d;
                }
                DrawBandSegment(context, point, source, x, width, height, top, length, (float)startRatio, (float)endRatio);
                return;
            case BlockAlignment.PyramidToMax:
                // Plain stacking takes GetMaxLimits, while percent stacking below takes
                // GetStackLimits; both then use the same ratio formula.
                if (series.IsStacked())
                {
                    ArcPointFactory.GetMaxLimits(series.GetChart(), point.GetIndex(), out upper, out lower);
                    limit = point.GetValue() > 0d ? upper : lower;
                    startRatio = limit == 0d ? 1d : (limit - end) / limit;
                    endRatio = limit == 0d ? 1d : (limit - (end - point.GetValue())) / limit;
                }
                else if (series.IsPercentStacked())
                {
                    ArcPointFactory.GetStackLimits(series.GetChart(), point.GetIndex(), out upper, out lower);
                    limit = point.GetValue() > 0d ? upper : lower;
                    startRatio = limit == 0d ? 1d : (limit - end) / limit;
                    endRatio = limit == 0d ? 1d : (limit - (end - point.GetValue())) / limit;
                }
                else
                {
                    // Without stacking, the start ratio comes from GetDefaultRatio, passed through
                    // float, and the end stays at 1.
                    startRatio = (float)ArcPointFactory.GetDefaultRatio(point);
                    endRatio = 1d;
                }
                DrawBandSegment(context, point, source, x, width, height, top, length, (float)startRatio, (float)endRatio);
                return;
            case BlockAlignment.Cylinder:
                DrawArcSurface(context, point, source, x, width, height, top, length, (float)startRatio, (float)endRatio);
                return;
            case BlockAlignment.Cone:
                if (series.IsStacked() || series.IsPercentStacked())
                {
                    // Cone uses the same stacked ratio rule as Pyramid but draws through
                    // DrawArcSurface.
                    ArcPointFactory.GetStackLimits(series.GetChart(), point.GetIndex(), out upper, out lower);
                    limit = point.GetValue() > 0d ? upper : lower;
                    startRatio = limit == 0d ? 1d : (limit - end) / limit;
                    endRatio = limit == 0d ? 1d : (limit - (end - point.GetValue())) / limit;
                }
                else
                {
                    startRatio = 0d;
                }
                DrawArcSurface(context, point, source, x, width, height, top, length, (float)startRatio, (float)endRatio);
                return;
            case BlockAlignment.ConeToMax:
                if (series.IsStacked())
                {
                    // ConeToMax follows the same three-way choice of limits as PyramidToMax, drawn
                    // as an arc surface.
                    ArcPointFactory.GetMaxLimits(series.GetChart(), point.GetIndex(), out upper, out lower);
                    limit = point.GetValue() > 0d ? upper : lower;
                    startRatio = limit == 0d ? 1d : (limit - end) / limit;
                    endRatio = limit == 0d ? 1d : (limit - (end - point.GetValue())) / limit;
                }
                else if (series.IsPercentStacked())
                {
                    ArcPointFactory.GetStackLimits(series.GetChart(), point.GetIndex(), out upper, out lower);
                    limit = point.GetValue() > 0d ? upper : lower;
                    startRatio = limit == 0d ? 1d : (limit - end) / limit;
                    endRatio = limit == 0d ? 1d : (limit - (end - point.GetValue())) / limit;
                }
                else
                {
                    startRatio = (float)ArcPointFactory.GetDefaultRatio(point);
                    endRatio = 1d;
                }
                DrawArcSurface(context, point, source, x, width, height, top, length, (float)startRatio, (float)endRatio);
                return;
        }
    }
}
