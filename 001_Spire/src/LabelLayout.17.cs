/*
 * Lays out one value bar and one label for each data point of a rotated chart. LayoutNodes goes
 * through every series and category and works out a horizontal slot position and a vertical offset
 * measured from crossValue. It turns each point into anchor points through CreateAnchorPoints and
 * collects drawing rows and label entries. After each series it passes the rows to
 * DrawSeriesPolygons and the labels to PlaceItems, then clears both lists. InsertItem keeps an
 * item list ordered by rounded position. ComputeOffset and ComputeAnchorOffset choose a shift from
 * the rotation's 45-degree sector before calling GetCornerPoint.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LabelLayout
{
    private static void LayoutNodes(RenderContext5 context, ChartData chart, float depth, double crossValue)
    {
        AxisScaler scaler = chart.dto();
        AxisRange valueAxis = chart.ᜐ();
        AxisRange categoryAxis = chart.dtm();
        AxisRange seriesAxis = chart.ᜑ();
        // Both settings are divided by 100 to become fractions, so a setting of 150 gives 1.5.
        float gapRatio = chart.__ne22aa5195d3e052c35b9387e() / 100f;
        float overlapRatio = chart.__nb90eea43b1018d208bd0d121() / 100f;
        ArrayList labels = new ArrayList();
        ValueRange range = categoryAxis.__n7e6de8310002e8a3b1672ab1();
        int minimum = (int)categoryAxis.__n9ba8e90e2376b82eff7294a5();
        int maximum = (int)categoryAxis.__n72e339a6c48df2d7f70e5ceb();
        bool betweenCategories = categoryAxis.ᜌ() || chart.__n7e6de8310002e8a3b1672ab1();

        // When points sit between categories, one extra slot is added so the half-slot shift stays
        // inside the plot. A count of zero becomes 1, which keeps the division below from dividing
        // by zero.
        int slotCount = LabelMetrics.ᜁ(range, maximum, minimum, chart.ᜰ());
        if (betweenCategories)
            slotCount++;
        else if (slotCount == 0)
            slotCount = 1;

        float slotWidth = chart.ᜬ().ᜋ() / slotCount;
        // Worked example: slotWidth 100, gapRatio 0.5 and overlapRatio 1 give 100 * 0.5 / 2 = 25.
        float barWidth = slotWidth * gapRatio / (1f + overlapRatio);
        ArrayList rows = new ArrayList();
        IList seriesList = scaler.ᜆ();
        ArrayList categories = ListFilter.ᜀ((IList)chart.dto().ᜅ(), chart.ᜰ());
        int categoryCount = categories.Count;

        int rotation = chart.__n8e460346e8391531988bbcb9();
        // A rotation outside 0 to 359 falls in neither band, and the method returns without
        // drawing anything. For example, 100 falls in secondBand.
        bool firstBand = (rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270);
        bool secondBand = (rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360);
        if (!firstBand && !secondBand)
            return;

        // reverseSeries also decides which of the two anchor points each label uses.
        bool reverseSeries = rotation < 90 || rotation >= 270;
        bool reverseCategories = rotation >= 180;
        int anchorIndex = reverseSeries ? 0 : 1;

        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            // When the series-axis flag is set, the index is mirrored a second time, which cancels
            // the rotation reversal.
            int listIndex = reverseSeries ? seriesList.Count - 1 - seriesIndex : seriesIndex;
            if (seriesAxis.ᜎ())
                listIndex = seriesList.Count - 1 - listIndex;

            DataSeries series = (DataSeries)seriesList[listIndex];
            int seriesOrder = series.ablu();
            BeamGroup points = series.ᜐ();

            for (int i = 0; i < categoryCount; i++)
            {
                int categoryIndex = reverseCategories ? categoryCount - 1 - i : i;
                // Each category entry is parsed from its string form, so a non-numeric entry
                // throws a FormatException.
                int category = int.Parse(categories[categoryIndex].ToString());
                category = LabelMetrics.ᜀ(range, category, chart.ᜰ());
                int slot = LabelMetrics.ᜁ(range, category, minimum, chart.ᜰ());
                float position = chart.ᜬ().ᜂ() + (float)(slotWidth * slot);
                if (betweenCategories)
                    position += slotWidth / 2f;

                // The point index is mirrored when the category-axis flag is set, while the slot
                // position stays as computed.
                int pointIndex = categoryAxis.ᜎ() ? categoryCount - 1 - categoryIndex : categoryIndex;
                DataPoint2 point = points.ᜁ(pointIndex);
                // In the first band, a null placeholder keeps rows aligned with categories. In the
                // second band, missing points are left out.
                if (point == null || point.ᜁ())
                {
                    if (firstBand)
                        rows.Add(null);
                    continue;
                }

                double value = valueAxis.ᜁ(point.__ne22aa5195d3e052c35b9387e());
                // The offset is the distance from crossValue to the value, as a share of the axis
                // span, scaled by the chart length. With crossValue 0, value 25, axis 0 to 100 and
                // a length of 200, the offset is -50.
                float offset = (float)(crossValue - value) / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.ᜬ().ᜀ();
                if (valueAxis.ᜎ())
                    offset = -offset;

                object[] row = new object[2];
                row[0] = point;
                row[1] = CreateAnchorPoints(context, chart, depth, offset, position, barWidth, seriesOrder + 1, seriesList.Count);
                rows.Add(row);

                // Each label entry holds the series order, the point index and the chosen anchor.
                labels.Add(new object[] { seriesOrder, pointIndex, ((PointF[])row[1])[anchorIndex] });
            }

            // Both lists are cleared after each series, so each call sees only one series.
            DrawSeriesPolygons(context, chart, rows);
            rows.Clear();
            PlaceItems(context, chart, labels);
            labels.Clear();
        }
    }

    private static void InsertItem(double value, object[] item, ArrayList items, AxisRange axis)
    {
        ChartData owner = axis.ᜈ();
        // Adding 0.5 and then casting rounds non-negative sums half up, so 12.5 becomes 13.
        int position = (int)((float)item[2] + (float)item[3] + 0.5);
        if (items.Count == 0)
        {
            items.Add(item);
            return;
        }

        for (int index = 0; index < items.Count; index++)
        {
            object[] current = (object[])items[index];
            int currentPosition = (int)((float)current[2] + (float)current[3] + 0.5);
            bool descending = owner.__nf49f21b85715087a7275ff65() < 0;

            // When the owner's value is negative, the list is kept in ascending order of position;
            // otherwise it is kept in descending order.
            if (descending ? position < currentPosition : position > currentPosition)
            {
                items.Insert(index, item);
                return;
            }

            // Ties are broken by the sign of the value and the axis flag. For example, in the
            // non-negative case with the flag clear, a value of -3 goes before the equal item.
            if (position == currentPosition)
            {
                bool before;
                if (descending)
                    before = axis.ᜎ() ? value < 0d : value > 0d;
                else
                    before = axis.ᜎ() ? value > 0d : value < 0d;
                items.Insert(before ? index : index + 1, item);
                return;
            }

            // An item that passed every element is appended at the end.
            if (index == items.Count - 1)
            {
                items.Add(item);
                return;
            }
        }
    }

    private static PointF ComputeOffset(ChartData chart, float position, float width, float baseline, float extent)
    {
        float shift = 0f;
        // The sector is rotation / 45, so 100 gives sector 2: a full-width shift and half the
        // extent. Sectors above 8 keep a shift of 0 and the full extent.
        switch (chart.__n8e460346e8391531988bbcb9() / 45)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                shift = width / 2f;
                break;
            case 1:
            case 2:
                shift = width;
                extent /= 2f;
                break;
            case 5:
            case 6:
                shift = 0f;
                extent /= 2f;
                break;
        }

        float center = chart.ᜬ().ᜇ();
        position += shift;
        // The span is twice the distance to the centre. With centre 200 and position 150, the span
        // is 100 and corner 0 is used.
        if (position <= center)
            return GetCornerPoint(chart, baseline + extent, 2f * (center - position), 0f, 0);
        return GetCornerPoint(chart, baseline + extent, 2f * (position - center), 0f, 1);
    }

    internal static PointF ComputeAnchorOffset(ChartData chart, float position, float width, float depth, float top, float height)
    {
        float shift = 0f;
        bool centered = false;
        // Sectors 1, 2, 5 and 6 set depth to zero. Sectors 3 and 4 use corners 3 and 2 instead of
        // 0 and 1.
        switch (chart.__n8e460346e8391531988bbcb9() / 45)
        {
            case 0:
            case 7:
            case 8:
                shift = width / 2f;
                break;
            case 1:
            case 2:
                shift = width;
                depth = 0f;
                break;
            case 3:
            case 4:
                shift = width / 2f;
                centered = true;
                break;
            case 5:
            case 6:
                shift = 0f;
                depth = 0f;
                break;
        }

        float center = chart.ᜬ().ᜇ();
        position += shift;
        float span;
        int corner;
        if (position <= center)
        {
            span = 2f * (center - position);
            corner = centered ? 3 : 0;
        }
        else
        {
            span = 2f * (position - center);
            corner = centered ? 2 : 1;
        }
        // The vertical anchor is the middle of the box at top plus height / 2.
        return GetCornerPoint(chart, top + height / 2f, span, depth, corner);
    }

    internal static void PlaceItems(RenderContext5 context, ChartData chart, ArrayList items)
    {
        AxisScaler scaler = chart.dto();
        for (int index = 0; index < items.Count; index++)
        {
            object[] item = (object[])items[index];
            int seriesIndex = (int)item[0];
            int pointIndex = (int)item[1];
            PointF anchor = (PointF)item[2];

            ShapeState label = scaler.ᜁ(seriesIndex).ᜐ().ᜁ(pointIndex).vrz();
            SizeF size = sprḴ.ᜀ(context, chart.dtm(), scaler, seriesIndex, pointIndex, (int)chart.ᜬ().ᜋ());
            // The measured size is centred on the anchor.
            float left = anchor.X - size.Width / 2f;
            float top = anchor.Y - size.Height / 2f;

            // The origin is rounded and the size is rounded up, so the box is never smaller than
            // the measured size.
            label.Model().yxu = new Rectangle(ShapeLayoutHelper.RoundToInt(left), ShapeLayoutHelper.RoundToInt(top), ShapeLayoutHelper.CeilingToInt(size.Width), ShapeLayoutHelper.CeilingToInt(size.Height));
            label.Model().yyi();
            sprḴ.ᜀ(context, chart.dtm(), scaler, seriesIndex, pointIndex, label.Model().yxt);
        }
    }
}
