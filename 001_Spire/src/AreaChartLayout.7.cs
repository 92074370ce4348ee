/*
 * Draws the series of a 3D area chart one after another. For each series it walks the categories,
 * finds each point's horizontal slot and its height from a base value, and builds a bottom and a
 * top face with Painter.BuildFace. It also collects a label anchor for each non-empty point. After
 * each series, its faces go to SubdivideSegments and its labels to Painter.DrawDataLabels, and
 * both lists are cleared before the next series. The X rotation and the reversed axes set the
 * drawing order, and a rotation outside 0 to 360 draws nothing.
 */
using System.Collections;
using System.Drawing;

internal partial struct AreaChartLayout
{
    private static void Draw3DAreaSeries(RenderContext2 context, ChartModel2 source, float depth, double baseValue)
    {
        ChartSeriesCollection seriesCollection = source.GetSeries();
        ValueAxis valueAxis = source.GetValueAxis();
        ValueAxis categoryAxis = source.GetCategoryAxis();
        float depthRatio = source.GetDepthPercent() / 100f;
        float gapRatio = source.GetGapDepth() / 100f;
        ArrayList labels = new ArrayList();
        SeriesRange range = categoryAxis.GetRange();
        int minimum = (int)categoryAxis.GetMinimum();
        int maximum = (int)categoryAxis.GetMaximum();

        // An empty category axis counts as between-categories, which reserves one extra slot. For
        // example, 4 counted categories give 5 slots, and a 500-wide plot then gives slotWidth
        // 100.
        bool betweenCategories = categoryAxis.IsEmpty() || source.IsBetweenCategories();

        int slotCount;
        if (betweenCategories)
        {
            slotCount = LabelLayout3.CountCategories(range, maximum, minimum, source.IsDateCategory()) + 1;
        }
        else
        {
            slotCount = LabelLayout3.CountCategories(range, maximum, minimum, source.IsDateCategory());
            if (slotCount == 0)
            {
                // Forcing at least one slot keeps the width division below from dividing by zero.
                slotCount = 1;
            }
        }

        float slotWidth = source.GetPlotArea().GetWidth() / slotCount;
        // With slotWidth 100, depth percent 150 and gap depth 50, seriesDepth is 100 * 1.5 / 1.5 =
        // 100.
        float seriesDepth = slotWidth * depthRatio / (1f + gapRatio);
        ArrayList faces = new ArrayList();
        IList series = seriesCollection.GetSortedCopy();
        ArrayList categories = ListHelper.ToCategoryList((IList)source.GetSeries().Categories(), source.IsDateCategory());
        int categoryCount = categories.Count;

        double rotation = source.GetRotationX();
        if (rotation < 0 || rotation >= 360)
        {
            return;
        }

        // The two flags together draw the series backward only when rotation is below 90 or at
        // least 270. At 200 both flags flip, so the order is forward again. At 300 only
        // reverseOrder flips, so the order is backward.
        bool seriesBackward = rotation < 90 || (rotation >= 180 && rotation < 270);
        bool reverseOrder = rotation >= 180;

        for (int seriesStep = 0; seriesStep < series.Count; seriesStep++)
        {
            int seriesPosition = seriesBackward ? series.Count - 1 - seriesStep : seriesStep;
            if (reverseOrder)
            {
                seriesPosition = series.Count - 1 - seriesPosition;
            }
            // A reversed series axis mirrors the chosen position once more.
            if (source.GetSeriesAxis().IsReversed())
            {
                seriesPosition = series.Count - 1 - seriesPosition;
            }

            ChartSeries2 current = (ChartSeries2)series[seriesPosition];
            int seriesIndex = current.GetIndex();
            DataPointList points = current.GetDataPoints();
            // Keeps the last non-empty point of this series, which is passed to SubdivideSegments.
            DataPoint2 lastPoint = null;

            for (int categoryStep = 0; categoryStep < categoryCount; categoryStep++)
            {
                int categoryPosition = categoryStep;
                if (reverseOrder)
                {
                    categoryPosition = categoryCount - 1 - categoryPosition;
                }

                int category = int.Parse(categories[categoryPosition].ToString());
                // The category is aligned to the axis range before its slot offset from the axis
                // minimum is counted.
                category = LabelLayout3.AlignCategory(range, category, source.IsDateCategory());
                int offset = LabelLayout3.CountCategories(range, category, (int)categoryAxis.GetMinimum(), source.IsDateCategory());
                float left = source.GetPlotArea().GetLeft() + (float)(slotWidth * offset);
                if (betweenCategories)
                {
                    // Between-categories layout centres the point in its slot instead of placing
                    // it on the slot edge.
                    left += slotWidth / 2f;
                }

                int pointIndex = categoryPosition;
                // Mirrors the point index so a reversed category axis reads the data from the
                // other end.
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - categoryPosition;
                }

                DataPoint2 point = points.GetPoint(pointIndex);
                double value = 0d;
                // A missing or empty point keeps value 0, so its top face sits at the height of 0.
                if (point != null && !point.IsEmpty())
                {
                    value = point.GetValue();
                    lastPoint = point;
                }

                // With baseValue 0, value 50, an axis from 0 to 100 and plot height 200, height is
                // (0 - 50) / 100 * 200 = -100.
                float height = (float)(baseValue - value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * source.GetPlotArea().GetHeight();
                if (valueAxis.IsReversed())
                {
                    height = -height;
                }

                PointF[] bottom = Painter.BuildFace(context, source, depth, 0f, left, seriesDepth, seriesIndex + 1, series.Count);
                faces.Add((object)bottom);
                PointF[] top = Painter.BuildFace(context, source, depth, height, left, seriesDepth, seriesIndex + 1, series.Count);
                faces.Add((object)top);

                // Every category adds a bottom face and a top face, and an empty point adds a null
                // after them. SubdivideSegments receives this sequence.
                if (point == null || point.IsEmpty())
                {
                    faces.Add((object)null);
                    continue;
                }

                PointF labelPosition = new PointF(0f, 0f);
                // The label sits halfway between the bottom and top of corner 0 when rotation is
                // below 90 or at least 270, and of corner 1 otherwise.
                if (rotation < 90 || rotation >= 270)
                {
                    labelPosition.X = (bottom[0].X + top[0].X) / 2f;
                    labelPosition.Y = (bottom[0].Y + top[0].Y) / 2f;
                }
                else
                {
                    labelPosition.X = (bottom[1].X + top[1].X) / 2f;
                    labelPosition.Y = (bottom[1].Y + top[1].Y) / 2f;
                }

                // Each label entry holds the series index, the point index and the anchor
                // position, in that order.
                object[] label = new object[3];
                label[0] = (object)seriesIndex;
                label[1] = (object)pointIndex;
                label[2] = (object)labelPosition;
                labels.Add((object)label);
            }

            SubdivideSegments(context, source, lastPoint, (IList)faces);
            faces.Clear();
            Painter.DrawDataLabels(context, source, labels);
            labels.Clear();
        }
    }
}
