/*
 * Lays out and draws one chart's series as ribbons of per-point segments, plus a data label for
 * each drawn point, with the drawing order set by the chart's rotation angle. LayoutNode walks
 * each series in rotation-dependent order and collects segment anchors and label anchors, then
 * hands them to DrawSegmentList and DrawLabels for that series. DrawLabels centres each measured
 * label box on its anchor. ArcPoint and ArcPointWithSpan shift an x position by rotation octant
 * and pass its doubled distance from the plot centre to ComputeArcVertex. CollectNodes inserts a
 * node into a list kept ordered by a rounded key.
 */
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout3
{
    private static void LayoutNode(RenderContext context, ChartModel2 chart, float depthOffset, double baseValue)
    {
        NodeList seriesList = chart.GetSeriesCollection();
        AxisRange valueAxis = chart.GetValueAxis();
        AxisRange categoryAxis = chart.GetCategoryAxis();
        AxisRange seriesAxis = chart.GetSeriesAxis();
        float depthRatio = chart.GetDepthPercent() / 100f;
        float gapRatio = chart.GetGapDepth() / 100f;
        ArrayList labels = new ArrayList();
        CropMode baseUnit = categoryAxis.GetBaseUnit();
        int minimum = (int)categoryAxis.GetMinimum();
        int maximum = (int)categoryAxis.GetMaximum();
        bool centered = categoryAxis.IsBetweenTickMarks() || chart.HasCenteredCategories();

        int categoryCount;
        if (centered)
        {
            // Centered categories need one slot per value inclusive. If the date difference from 4
            // to 10 is 6, that gives 7 slots here and 6 in the other branch.
            categoryCount = LayoutEngine.GetDateDifference(baseUnit, maximum, minimum, chart.IsDate1904()) + 1;
        }
        else
        {
            categoryCount = LayoutEngine.GetDateDifference(baseUnit, maximum, minimum, chart.IsDate1904());
            if (categoryCount == 0)
            {
                // Minimum equal to maximum gives zero, and a zero count would make the division by
                // categoryCount below fail.
                categoryCount = 1;
            }
        }

        float categoryWidth = chart.GetPlotArea().GetWidth() / categoryCount;
        // With a plot width of 700 and 7 categories, each category is 100 wide. At 100% depth and
        // 150% gap the ribbon depth is 100 * 1 / 2.5 = 40.
        float ribbonDepth = categoryWidth * depthRatio / (1f + gapRatio);
        ArrayList segments = new ArrayList();
        IList series = seriesList.GetSortedNodes();
        ArrayList categories = ListHelper.ToCategoryValues((IList)chart.GetSeriesCollection().GetNodes(), chart.IsDate1904());
        int pointCount = categories.Count;

        int rotation = chart.GetRotation();
        bool keepGaps;
        // Rotation picks whether empty points leave null gaps. Any angle outside 0 to 359 returns
        // before anything is drawn.
        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            keepGaps = true;
        }
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            keepGaps = false;
        }
        else
        {
            return;
        }

        // At rotation 30 the series run back to front, categories run forward and label anchor 0
        // is used. At 200 the series run forward, the categories are reversed and anchor 1 is
        // used.
        bool reverseSeries = rotation < 90 || rotation >= 270;
        bool reverseCategories = rotation >= 180;
        int anchorIndex = (rotation < 90 || rotation >= 270) ? 0 : 1;

        for (int order = 0; order < series.Count; order++)
        {
            int seriesIndex = reverseSeries ? series.Count - 1 - order : order;
            if (seriesAxis.IsReversed())
            {
                // A reversed series axis undoes the rotation order. With 3 series, order 0 maps to
                // index 2 when reversed by rotation, and then back to 0 here.
                seriesIndex = series.Count - 1 - seriesIndex;
            }

            ChartSeries2 current = (ChartSeries2)series[seriesIndex];
            int seriesNumber = current.IndexInParent();
            DataSeries values = current.Values2();

            for (int position = 0; position < pointCount; position++)
            {
                int categoryIndex = reverseCategories ? pointCount - 1 - position : position;

                int period = int.Parse(categories[categoryIndex].ToString());
                period = LayoutEngine.GetPeriodStart(baseUnit, period, chart.IsDate1904());
                int offset = LayoutEngine.GetDateDifference(baseUnit, period, minimum, chart.IsDate1904());
                float left = chart.GetPlotArea().GetLeft() + categoryWidth * offset;
                if (centered)
                {
                    left += categoryWidth / 2f;
                }

                // categoryIndex controls drawing order, while pointIndex is the data point read
                // from the series. A reversed category axis mirrors that index.
                int pointIndex = categoryAxis.IsReversed() ? pointCount - 1 - categoryIndex : categoryIndex;
                DataPoint point = values.GetPoint(pointIndex);
                if (point == null || point.IsEmpty())
                {
                    if (keepGaps)
                    {
                        // A null entry tells DrawSegmentList where a gap falls. In the other
                        // rotation ranges, empty points are simply dropped.
                        segments.Add(null);
                    }
                    continue;
                }

                double scaled = valueAxis.TransformValue(point.GetValue());
                // Height is the value's offset from baseValue scaled to plot height. With base 0,
                // value 50, axis 0 to 100 and plot height 400, it is -200.
                float height = (float)(baseValue - scaled) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetHeight();
                if (valueAxis.IsReversed())
                {
                    height = -height;
                }

                object[] segment = new object[2];
                segment[0] = point;
                // The slot after the index in the series' parent, together with the series count,
                // fixes where this ribbon sits in depth.
                segment[1] = ComputeArcAnchors(context, chart, depthOffset, height, left, ribbonDepth, seriesNumber + 1, series.Count);
                segments.Add(segment);

                object[] label = new object[3];
                label[0] = seriesNumber;
                label[1] = pointIndex;
                // The label anchor is the element picked by anchorIndex from the PointF array
                // returned by ComputeArcAnchors.
                label[2] = ((PointF[])segment[1])[anchorIndex];
                labels.Add(label);
            }

            // Segments and labels are drawn and cleared once per series, so each series finishes
            // painting before the next one starts.
            DrawSegmentList(context, chart, segments);
            segments.Clear();
            DrawLabels(context, chart, labels);
            labels.Clear();
        }
    }

    private static void CollectNodes(double direction, object[] node, ArrayList nodes, AxisRange axis)
    {
        ChartModel2 chart = axis.GetChartData();
        // The key is the rounded sum of elements 2 and 3. For example, 10.3 and 4.4 give (int)15.2
        // = 15.
        int key = (int)((float)node[2] + (float)node[3] + 0.5);
        if (nodes.Count == 0)
        {
            nodes.Add(node);
            return;
        }

        for (int index = 0; index < nodes.Count; index++)
        {
            object[] other = (object[])nodes[index];
            int otherKey = (int)((float)other[2] + (float)other[3] + 0.5);
            bool ascending = chart.GetSortDirection() >= 0;

            // In the ascending direction, a larger key goes before the first smaller one, so the
            // list keeps larger keys first. The descending direction keeps smaller keys first.
            if (ascending ? key > otherKey : key < otherKey)
            {
                nodes.Insert(index, node);
                return;
            }

            if (key == otherKey)
            {
                bool reversed = axis.IsReversed();
                // On a tie, the sign of direction decides whether the node goes before or after
                // the equal entry. Whether ascending differs from the axis reversal flips that
                // choice.
                bool insertBefore = (ascending != reversed) ? direction < 0d : direction > 0d;
                nodes.Insert(insertBefore ? index : index + 1, node);
                return;
            }

            // The node is appended only after it has been compared with the last entry.
            if (index == nodes.Count - 1)
            {
                nodes.Add(node);
                return;
            }
        }
    }

    private static PointF ArcPoint(ChartModel2 chart, float x, float width, float offset, float depth)
    {
        float shift = 0f;
        // Integer division maps the rotation to a 45-degree octant. Most sideways octants halve
        // the depth, and they move x to the right edge or the left edge of the segment.
        switch (chart.GetRotation() / 45)
        {
            case 0:
                shift = width / 2f;
                break;
            case 1:
                shift = width;
                depth /= 2f;
                break;
            case 2:
                shift = width;
                depth /= 2f;
                break;
            case 3:
                shift = width / 2f;
                break;
            case 4:
                shift = width / 2f;
                break;
            case 5:
                shift = 0f;
                depth /= 2f;
                break;
            case 6:
                shift = 0f;
                depth /= 2f;
                break;
            case 7:
                shift = width / 2f;
                break;
            case 8:
                shift = width / 2f;
                break;
        }

        float center = chart.GetPlotArea().GetCenterX();
        x += shift;
        if (x <= center)
        {
            // With a centre of 300, x of 250 and a shift of 25, x becomes 275. That is at or left
            // of the centre, so the distance is 50 and the side is 0.
            return ComputeArcVertex(chart, offset + depth, 2f * (center - x), 0f, 0);
        }
        return ComputeArcVertex(chart, offset + depth, 2f * (x - center), 0f, 1);
    }

    internal static PointF ArcPointWithSpan(ChartModel2 chart, float x, float width, float tilt, float offset, float span)
    {
        float shift = 0f;
        bool raised = false;
        // This variant clears the tilt in the sideways octants instead of halving depth. In
        // octants 3 and 4 it selects side 3 or 2 instead of 0 or 1.
        switch (chart.GetRotation() / 45)
        {
            case 0:
                shift = width / 2f;
                break;
            case 1:
                shift = width;
                tilt = 0f;
                break;
            case 2:
                shift = width;
                tilt = 0f;
                break;
            case 3:
                shift = width / 2f;
                raised = true;
                break;
            case 4:
                shift = width / 2f;
                raised = true;
                break;
            case 5:
                shift = 0f;
                tilt = 0f;
                break;
            case 6:
                shift = 0f;
                tilt = 0f;
                break;
            case 7:
                shift = width / 2f;
                break;
            case 8:
                shift = width / 2f;
                break;
        }

        float center = chart.GetPlotArea().GetCenterX();
        x += shift;
        float distance;
        int side;
        if (x <= center)
        {
            distance = 2f * (center - x);
            side = raised ? 3 : 0;
        }
        else
        {
            distance = 2f * (x - center);
            side = raised ? 2 : 1;
        }
        // Half the span is added to the offset, so the vertex sits at the middle of the span.
        return ComputeArcVertex(chart, offset + span / 2f, distance, tilt, side);
    }

    internal static void DrawLabels(RenderContext context, ChartModel2 chart, ArrayList labels)
    {
        NodeList seriesList = chart.GetSeriesCollection();
        for (int index = 0; index < labels.Count; index++)
        {
            object[] entry = (object[])labels[index];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            PointF anchor = (PointF)entry[2];

            // The SliceLabel is looked up again from the series and point indices stored in the
            // label entry.
            SliceLabel label = seriesList.GetSeries(seriesIndex).Values2().GetPoint(pointIndex).GetLabel();
            SizeF size = TextLayoutHelper.MeasureText(context, chart.GetCategoryAxis(), seriesList, seriesIndex, pointIndex, (int)chart.GetPlotArea().GetWidth());
            // The box is centred on the anchor. An anchor of (100, 50) with a size of 40 x 20
            // gives a left of 80 and a top of 40.
            float left = anchor.X - size.Width / 2f;
            float top = anchor.Y - size.Height / 2f;

            // The position is rounded while the size is rounded up, so the bounds are never
            // smaller than the measured text.
            label.GetTextFrame().Bounds = new Rectangle(GeometryHelper.RoundToInt(left), GeometryHelper.RoundToInt(top), GeometryHelper.CeilToInt(size.Width), GeometryHelper.CeilToInt(size.Height));
            label.GetTextFrame().UpdateLayout();
            // Drawing uses LayoutBounds, which is read after UpdateLayout runs on the newly
            // assigned Bounds.
            TextLayoutHelper.DrawTextBlock(context, chart.GetCategoryAxis(), seriesList, seriesIndex, pointIndex, label.GetTextFrame().LayoutBounds);
        }
    }
}
