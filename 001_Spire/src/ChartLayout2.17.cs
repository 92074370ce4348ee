/*
 * Lays out and draws a chart with depth, placing each series' data points along category slots.
 * Layout either hands the whole job to LayoutEntries, or computes slot width, depth and the value
 * range, then walks series and categories in an order chosen by the chart rotation. Each non-empty
 * point gets a height from its value, and ComputeArcPoints builds its shape points, one of which
 * is kept in a box record. After each series, RenderSeriesPoints draws its entries and LayoutBoxes
 * receives its boxes, and both lists are cleared before the next series.
 */
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
    /// <summary>
    /// Rotation is expected in [0, 360); a value outside that range matches neither branch below,
    /// so nothing is drawn.
    /// </summary>
    internal static void Layout(RenderContext3 context, ChartModel model, float offset, double origin, int categoryCount)
    {
        ChartBuilder builder = model.GetBuilder();
        AxisScale2 valueAxis = model.GetValueAxis();
        AxisScale2 categoryAxis = model.GetCategoryAxis();
        // With centered labels the rest of this method is skipped entirely.
        if (categoryAxis.GetLabelPosition() == LabelPosition.Center)
        {
            LayoutEntries(context, model, offset, origin);
            return;
        }

        // Both settings are percents, so depth 100 and gap 150 become 1 and 1.5.
        float depthPercent = model.GetDepthPercent() / 100f;
        float gapDepth = model.GetGapDepth() / 100f;
        ArrayList boxes = new ArrayList();

        // On a logarithmic axis the bounds and the origin all move into log scale, so the height
        // ratio below compares values on one scale.
        double maxValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double minValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        origin = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(origin) : origin;

        // Between-categories placement gives each category its own slot; otherwise points sit on
        // slot edges, so n categories span n - 1 slots, with a minimum of one slot so a single
        // category does not divide by zero.
        bool betweenCategories = categoryAxis.IsEmpty() || model.IsBetweenCategories();
        int slotCount;
        if (betweenCategories)
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // With plot width 400 and 5 categories between slots, slotWidth is 80; with depth 1 and
        // gap 1.5, depth is 80 * 1 / 2.5 = 32.
        float slotWidth = model.GetPlotArea().GetWidth() / slotCount;
        float depth = slotWidth * depthPercent / (1f + gapDepth);
        ArrayList entries = new ArrayList();
        IList seriesList = builder.GetSeriesList();
        var rotation = model.GetRotation();

        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++)
            {
                // Series run from last to first here, e.g. 2, 1, 0 for three series at 45 degrees;
                // between 180 and 270 the next flip restores 0, 1, 2, and a reversed series axis
                // flips the order once more.
                int seriesIndex = seriesList.Count - 1 - seriesStep;
                if (rotation >= 180 && rotation < 270)
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                if (model.GetSeriesAxis().IsReversed())
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
                int seriesOrder = series.GetIndex();
                DataPointCollection2 points = series.GetPoints();

                for (int categoryStep = 0; categoryStep < categoryCount; categoryStep++)
                {
                    // Between 180 and 270 the categories also run from the last slot down to the
                    // first.
                    int slot = categoryStep;
                    if (rotation >= 180 && rotation < 270)
                    {
                        slot = categoryCount - 1 - slot;
                    }
                    float left = model.GetPlotArea().GetLeft() + slotWidth * slot;
                    if (betweenCategories)
                    {
                        // Moves the point to the middle of its slot, e.g. slot 1 of width 80
                        // starts at left + 80 and is centred at left + 120.
                        left += slotWidth / 2f;
                    }
                    // A reversed category axis reads points from the far end, so slot 0 shows the
                    // last point while the position still follows the slot.
                    int pointIndex = categoryAxis.IsReversed() ? categoryCount - 1 - slot : slot;
                    DataPoint point = points.GetItem(pointIndex);
                    if (point == null || point.IsEmpty())
                    {
                        // A null placeholder keeps this list aligned with its slots.
                        entries.Add(null);
                        continue;
                    }

                    double scaled = valueAxis.ScaleValue(point.GetValue());
                    // Distance from the origin as a fraction of the axis range, times the plot
                    // height: origin 0, value 50, range 0..100 and height 200 give -100.
                    float height = (float)(origin - scaled) / (float)(maxValue - minValue) * model.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }

                    object[] entry = new object[2];
                    entry[0] = point;
                    entry[1] = ComputeArcPoints(context, model, offset, height, left, depth, seriesOrder + 1, seriesList.Count);
                    entries.Add(entry);

                    // Index 0 of the computed points is kept when rotation is below 90 or at least
                    // 270, index 1 between 90 and 270.
                    int corner = (rotation < 90 || rotation >= 270) ? 0 : 1;
                    object[] box = new object[3];
                    // Empty points add no box, so a series can have fewer boxes than entries.
                    box[0] = seriesOrder;
                    box[1] = pointIndex;
                    box[2] = ((PointF[])entry[1])[corner];
                    boxes.Add(box);
                }

                // Drawing and clearing per series means each call sees only the current series.
                RenderSeriesPoints(context, model, entries);
                entries.Clear();
                LayoutBoxes(context, model, boxes);
                boxes.Clear();
            }
        }
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            // Same per-point steps as the first branch, but series run first to last, e.g. 0, 1,
            // 2; between 270 and 360 series and categories are both walked in reverse, and a
            // reversed series axis flips the series order again.
            for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++)
            {
                int seriesIndex = seriesStep;
                if (rotation >= 270 && rotation < 360)
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                if (model.GetSeriesAxis().IsReversed())
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
                int seriesOrder = series.GetIndex();
                DataPointCollection2 points = series.GetPoints();

                for (int categoryStep = 0; categoryStep < categoryCount; categoryStep++)
                {
                    int slot = categoryStep;
                    if (rotation >= 270 && rotation < 360)
                    {
                        slot = categoryCount - 1 - slot;
                    }
                    float left = model.GetPlotArea().GetLeft() + slotWidth * slot;
                    if (betweenCategories)
                    {
                        left += slotWidth / 2f;
                    }
                    int pointIndex = categoryAxis.IsReversed() ? categoryCount - 1 - slot : slot;
                    DataPoint point = points.GetItem(pointIndex);
                    if (point == null || point.IsEmpty())
                    {
                        entries.Add(null);
                        continue;
                    }

                    double scaled = valueAxis.ScaleValue(point.GetValue());
                    float height = (float)(origin - scaled) / (float)(maxValue - minValue) * model.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }

                    object[] entry = new object[2];
                    entry[0] = point;
                    entry[1] = ComputeArcPoints(context, model, offset, height, left, depth, seriesOrder + 1, seriesList.Count);
                    entries.Add(entry);

                    int corner = (rotation < 90 || rotation >= 270) ? 0 : 1;
                    object[] box = new object[3];
                    box[0] = seriesOrder;
                    box[1] = pointIndex;
                    box[2] = ((PointF[])entry[1])[corner];
                    boxes.Add(box);
                }

                RenderSeriesPoints(context, model, entries);
                entries.Clear();
                LayoutBoxes(context, model, boxes);
                boxes.Clear();
            }
        }
    }
}
