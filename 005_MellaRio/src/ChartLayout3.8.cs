using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
    // Methods
    private static void LayoutLabels(RenderContext context, PlotArea2 plot, float origin, double offset)
    {
        SeriesCollection2 seriesCollection;
        Canvas2 valueAxis;
        Canvas2 categoryAxis;
        ArrayList labelPoints;
        int maximum;
        int minimum;
        ScaleInfo baseUnit;
        int categoryCount;
        float categoryHeight;
        float barThickness;
        float depth;
        float gap;
        ArrayList categories;
        int count;
        seriesCollection = plot.GetSeriesCollection();
        valueAxis = plot.GetValueAxis();
        categoryAxis = plot.GetCategoryAxis();
        labelPoints = new ArrayList();
        maximum = ((int) categoryAxis.GetMaximum());
        minimum = ((int) categoryAxis.GetMinimum());
        baseUnit = categoryAxis.GetBaseUnit();
        // Category slots are counted in base units of the axis span, not by data points, so
        // missing dates still take space: minimum 3 and maximum 7 on a plain axis give 5 slots, if
        // the difference is a plain subtraction.
        categoryCount = (LabelLayout.CalculateDateDifference(baseUnit, maximum, minimum, plot.UsesDateAxis()) + 1);
        categoryHeight = (plot.GetLayout().GetCategoryExtent() / ((float) categoryCount));
        barThickness = plot.GetLayout().GetBarThickness(true, categoryCount, 1);
        depth = plot.GetLayout().GetDepth();
        // The gap width is a percentage of the bar thickness, so 20 px bars at 150 give a 30 px
        // gap, half of which is applied below each bar.
        gap = ((barThickness * plot.GetGapWidth()) / 100f);
        categories = LayoutEngine.Flatten(plot.GetSeriesCollection().GetCategories(), plot.UsesDateAxis());
        count = categories.Count;
        for (int categoryIndex = 0; categoryIndex < count; categoryIndex++)
        {
            ArrayList segments = new ArrayList();
            int date = int.Parse(categories[categoryIndex].ToString());
            date = LabelLayout.TruncateDateToUnit(baseUnit, date, plot.UsesDateAxis());
            // The slot is found from the category's own value, so a category that skips units
            // lands at its true position rather than at its list index.
            int offsetUnits = LabelLayout.CalculateDateDifference(baseUnit, date, ((int) categoryAxis.GetMinimum()), plot.UsesDateAxis());
            float categoryOffset = (categoryHeight * offsetUnits);
            float y = (categoryOffset + (gap / 2f));
            y = (plot.GetLayout().GetBottom() - y);
            IList seriesList = seriesCollection.GetVisibleSeries();
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                Series2 series = ((Series2) seriesList[seriesIndex]);
                int seriesNumber = series.GetIndex();
                DataPointList points = series.GetPoints();
                int pointIndex = categoryIndex;
                if (categoryAxis.IsReversed())
                {
                    // On a reversed category axis the slot order stays the same but the point is
                    // read from the mirrored index, so with 4 categories, slot 0 takes point 3.
                    pointIndex = ((count - 1) - pointIndex);
                }
                DataPoint2 point = points.GetPoint(pointIndex);
                if ((point == null) || point.IsEmpty())
                {
                    continue;
                }
                // A zero total would divide by zero in the percentage below, so such categories
                // get neither a segment nor a label.
                double total = MathHelper.GetCategoryTotal(seriesList, pointIndex);
                if (total == 0.0)
                {
                    continue;
                }
                double value = point.GetValue();
                double cumulative = value;
                if (!MathHelper.TryGetStackedValue(ref value, out cumulative, seriesList, seriesIndex, pointIndex, valueAxis, total))
                {
                    continue;
                }
                // Converts the value to a percentage of the category total, then to a fraction of
                // the value-axis span, then to pixels: 25 of 100 on a 0 to 100 axis with a 400 px
                // extent gives 100 px. end does the same for the cumulative value, so end minus
                // length is where this segment begins.
                float length = (((((float) value) * 100f) / ((float) total)) / ((float) (valueAxis.GetMaximum() - valueAxis.GetMinimum()))) * plot.GetLayout().GetValueExtent();
                float end = (((((float) cumulative) * 100f) / ((float) total)) / ((float) (valueAxis.GetMaximum() - valueAxis.GetMinimum()))) * plot.GetLayout().GetValueExtent();
                float start;
                if (!valueAxis.IsReversed())
                {
                    start = (origin + (end - length));
                }
                else
                {
                    // A reversed value axis stacks toward smaller coordinates, so the start is
                    // mirrored about origin and the length becomes negative.
                    start = (origin - (end - length));
                    length = -length;
                }
                object[] segment = new object[] { point, y, start, length, cumulative };
                // Segments are kept sorted by far edge so the drawing loop below walks them in
                // that order, not in series order.
                InsertLabelEntry(value, segment, segments, valueAxis);
                PointF anchor = GetBarLabelPoint(plot, y, barThickness, depth, start, length);
                object[] labelPoint = new object[] { seriesNumber, pointIndex, anchor };
                // Labels are only collected here; drawing them after every bar keeps later bars
                // from covering earlier labels.
                labelPoints.Add(labelPoint);
            }
            for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
            {
                object[] segment = ((object[]) segments[segmentIndex]);
                DataPoint2 segmentPoint = ((DataPoint2) segment[0]);
                DrawBarSegment(context, segmentPoint, plot, ((float) segment[1]), barThickness, depth, ((float) segment[2]), ((float) segment[3]), ((double) segment[4]));
            }
            // Starts each category with an empty segment list, so segments never carry across
            // categories.
            segments.Clear();
        }
        DrawLabels(context, plot, labelPoints);
    }

    /// <summary>
    /// Inserts entry so entries stay sorted ascending by start plus length. Ends of 10 and 30 with
    /// a new end of 20 put the new entry at index 1. On equal ends, negative values go first on a
    /// normal axis and positive values go first on a reversed one; otherwise the entry goes after
    /// the match.
    /// </summary>
    private static void InsertLabelEntry(double value, object[] entry, ArrayList entries, Canvas2 valueAxis)
    {
        float end;
        valueAxis.UpdateScale();
        end = (((float) entry[2]) + ((float) entry[3]));
        if (entries.Count == 0)
        {
            entries.Add(entry);
            return;
        }
        for (int index = 0; index < entries.Count; index++)
        {
            object[] current = ((object[]) entries[index]);
            float currentEnd = (((float) current[2]) + ((float) current[3]));
            if (end < currentEnd)
            {
                entries.Insert(index, entry);
                return;
            }
            if (end == currentEnd)
            {
                if (valueAxis.IsReversed())
                {
                    if (value > 0.0)
                    {
                        entries.Insert(index, entry);
                    }
                    else
                    {
                        entries.Insert(index + 1, entry);
                    }
                }
                else if (value < 0.0)
                {
                    entries.Insert(index, entry);
                }
                else
                {
                    entries.Insert(index + 1, entry);
                }
                return;
            }
            // Reached only when the entry's end is beyond the last element, so it is appended.
            if (index == (entries.Count - 1))
            {
                entries.Add(entry);
                return;
            }
        }
    }

    /// <summary>
    /// Finds a label point on an arc from the segment end's horizontal distance to the plot centre.
    /// With a centre of 200 and an end of 150 the radius is 100. The quadrant depends on the side
    /// of the centre and on whether the segment runs backwards.
    /// </summary>
    private static PointF GetArcLabelPoint(PlotArea2 plot, float y, float height, float depth, float start, float length)
    {
        float radius;
        int quadrant;
        float end;
        float center;
        PointF point;
        PointF top;
        float tilt;
        end = (start + length);
        center = plot.GetLayout().GetCenterX();
        if (end <= center)
        {
            radius = (2f * (center - end));
            quadrant = (start > end) ? 0 : 3;
            point = ArcPainter.GetArcPoint(plot, y, radius, depth, quadrant);
        }
        else
        {
            quadrant = (start > end) ? 1 : 2;
            radius = (2f * (end - center));
            point = ArcPainter.GetArcPoint(plot, y, radius, depth, quadrant);
        }
        top = ArcPainter.GetArcPoint(plot, y, 1f, depth, 0);
        // Converts the rotation from degrees to radians and scales depth by its sine, so a flat
        // 0-degree view adds no vertical tilt.
        tilt = (depth * ((float) Math.Sin((plot.GetRotationAngle() * 3.1415926535897931) / 180.0)));
        return new PointF(point.X, (top.Y - ((height + tilt) / 2f)));
    }

    /// <summary>
    /// Anchors the label at the segment midpoint, mapped onto an arc whose radius is twice the
    /// midpoint's distance from the centre. Start 100 and length 60 give a midpoint of 130, and
    /// with a centre of 200 that is radius 140 in quadrant 0. The y passed to the arc is raised by
    /// half the bar thickness.
    /// </summary>
    private static PointF GetBarLabelPoint(PlotArea2 plot, float y, float thickness, float depth, float start, float length)
    {
        float radius;
        start += (length / 2f);
        float center = plot.GetLayout().GetCenterX();
        if (start <= center)
        {
            radius = (2f * (center - start));
            return ArcPainter.GetArcPoint(plot, y - (thickness / 2f), radius, depth, 0);
        }
        radius = (2f * (start - center));
        return ArcPainter.GetArcPoint(plot, y - (thickness / 2f), radius, depth, 1);
    }

    /// <summary>
    /// Draws each collected label in the order it was added, sizing its text frame from the
    /// measured label and placing it around the anchor before drawing.
    /// </summary>
    private static void DrawLabels(RenderContext context, PlotArea2 plot, ArrayList labelPoints)
    {
        int seriesNumber;
        int pointIndex;
        PointF anchor;
        DocumentRenderer label;
        SizeF size;
        float offsetX;
        SeriesCollection2 seriesCollection;
        int index;
        object[] entry;
        seriesCollection = plot.GetSeriesCollection();
        index = 0;
        while (index < labelPoints.Count)
        {
            entry = ((object[]) labelPoints[index]);
            seriesNumber = ((int) entry[0]);
            pointIndex = ((int) entry[1]);
            anchor = ((PointF) entry[2]);
            label = seriesCollection.GetSeries(seriesNumber).GetPoints().GetPoint(pointIndex).GetLabelRenderer();
            size = TextFormatter2.MeasureDataLabel(context, plot.GetCategoryAxis(), seriesCollection, seriesNumber, pointIndex, ((int) plot.GetLayout().GetValueExtent()));
            // By default the label is centred horizontally on the anchor; for the four 100 percent
            // stacked bar kinds below, the anchor becomes the label's left edge instead.
            offsetX = (-size.Width / 2f);
            if ((plot.GetChartKind() == TokenKind.Bar3DStacked100)
                || (plot.GetChartKind() == TokenKind.PyramidBarStacked100)
                || (plot.GetChartKind() == TokenKind.CylinderBarStacked100)
                || (plot.GetChartKind() == TokenKind.ConeBarStacked100))
            {
                offsetX = 0f;
            }
            // The box is centred vertically on the anchor, and every coordinate and size is
            // truncated to whole pixels by the int casts.
            label.GetSource().Bounds = new Rectangle(((int) (anchor.X + offsetX)), ((int) (anchor.Y - (size.Height / 2f))), ((int) size.Width), ((int) size.Height));
            // Recalculate runs after Bounds is set, before the frame is handed to DrawDataLabel.
            label.GetSource().Recalculate();
            TextFormatter2.DrawDataLabel(context, plot.GetCategoryAxis(), seriesCollection, seriesNumber, pointIndex, label.GetSource().TextFrame);
            index++;
        }
    }
}
