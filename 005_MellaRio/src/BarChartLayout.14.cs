/*
 * Places per-point label anchors for a bar-style chart area, and hands radial category axes off to
 * LayoutItems. PlaceLabels divides the plot width into category slots. It turns each point's value
 * into a signed offset from the base value, scaled to the plot's extent, and asks
 * BuildRadialPoints for that point's corner coordinates. The area's angle decides the order in
 * which series and categories are visited. Each series is flushed through ConnectSeriesPoints and
 * then PlaceRows before the next starts, because the shared points and labels lists are cleared
 * after every series.
 */
using System;
using System.Drawing;
using System.Collections; 
using System.Windows.Forms;
using System.Drawing.Imaging;

internal partial struct BarChartLayout
{
    /// <summary>
    /// categoryCount sets how many points are read from each series. depth is passed through
    /// unchanged, and baseValue goes unchanged to the radial path.
    /// </summary>
    internal static void PlaceLabels(RenderContext context, ChartArea area, float depth, double baseValue, int categoryCount)
    {
        LayoutEngine engine = area.akaz();
        AxisRange valueAxis = area.akbb();
        AxisRange categoryAxis = area.akau();

        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation3.Radial)
        {
            LayoutItems(context, area, depth, baseValue);
            return;
        }

        // Both settings are percentages, so 80 becomes 0.8.
        float widthRatio = area.__nb7a56873cd771f2c446d369b() / 100f;
        float gapRatio = area.__n5f9c4ab08cac7457e9111a30() / 100f;
        ArrayList labels = new ArrayList();

        // When the value axis flag is set, the axis bounds go through aqng so they share a scale
        // with the mapped point values. baseValue must be mapped the same way just below, or
        // offsets would mix two scales.
        double maxValue = valueAxis.__n3fdba35f04dc8c462986c992()
            ? valueAxis.aqng(valueAxis.__nb17ef6d19c7a5b1ee83b907c())
            : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        double minValue = valueAxis.__n3fdba35f04dc8c462986c992()
            ? valueAxis.aqng(valueAxis.__nf5ca38f748a1d6eaf726b8a4())
            : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        if (valueAxis.__n3fdba35f04dc8c462986c992())
        {
            baseValue = valueAxis.aqng(baseValue);
        }

        // bars sit between tick marks or on them
        bool between = categoryAxis.__n5feceb66ffc86f38d952786c() || area.__ne29c9c180c6279b0b02abd6a();
        int slots;
        // Between ticks, each category owns a whole slot. On ticks, n categories span n-1 gaps, so
        // 4 categories give 3 slots.
        if (between)
        {
            slots = categoryCount;
        }
        else
        {
            slots = categoryCount - 1;
            // A single category on ticks would give zero slots and a division by zero below, so it
            // is treated as one slot.
            if (slots == 0)
            {
                slots = 1;
            }
        }

        float slotWidth = area.akbf().aftd() / slots;
        // For example, an extent of 300 across 3 slots gives slotWidth 100, and width 80 with gap
        // 50 gives barWidth 100 × 0.8 / 1.5 ≈ 53.3.
        float barWidth = slotWidth * widthRatio / (1f + gapRatio);
        ArrayList points = new ArrayList();
        IList seriesList = engine.omr();

        // The angle picks the visiting order. Angles outside 0 to 360 match neither branch, so no
        // labels are placed.
        if ((area.__nc2356069e9d1e79ca9243781() >= 0 && area.__nc2356069e9d1e79ca9243781() < 90)
            || (area.__nc2356069e9d1e79ca9243781() >= 180 && area.__nc2356069e9d1e79ca9243781() < 270))
        {
            for (int i = 0; i < seriesList.Count; i++)
            {
                // This branch runs series from last to first. For angles from 180 to 270 the flip
                // is undone, and the akbd flag reverses the order once more, so two flips cancel.
                int seriesIndex = seriesList.Count - 1 - i;
                if (area.__nc2356069e9d1e79ca9243781() >= 180 && area.__nc2356069e9d1e79ca9243781() < 270)
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                if (area.akbd().__n2c624232cdd221771294dfbb())
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }

                DataSeries2 series = (DataSeries2)seriesList[seriesIndex];
                int seriesOrder = series.afwg();
                ValueList values = series.afvs();

                for (int j = 0; j < categoryCount; j++)
                {
                    // From 180 to 270, categories are also visited from the last slot to the
                    // first.
                    int slot = j;
                    if (area.__nc2356069e9d1e79ca9243781() >= 180 && area.__nc2356069e9d1e79ca9243781() < 270)
                    {
                        slot = categoryCount - 1 - slot;
                    }

                    float position = slotWidth * slot;
                    position = area.akbf().aftb() + position;
                    // Between ticks the anchor moves to the slot centre, so slot 2 of width 100
                    // from origin 0 lands at 250.
                    if (between)
                    {
                        position += slotWidth / 2f;
                    }

                    // pointIndex chooses the data point while slot stays the screen position, so a
                    // reversed category axis reads the data backwards without moving the slots.
                    int pointIndex = slot;
                    if (categoryAxis.__n2c624232cdd221771294dfbb())
                    {
                        pointIndex = categoryCount - 1 - slot;
                    }

                    DataPoint2 point = values.hgz(pointIndex);
                    // A missing or flagged point adds a placeholder to points but no entry to
                    // labels.
                    if (point == null || point.__n5feceb66ffc86f38d952786c())
                    {
                        points.Add(null);
                        continue;
                    }

                    double value = valueAxis.__n4e07408562bedb8b60ce05c1(point.__n8527a891e224136950ff32ca());
                    // Offset is the bar's length in plot units. Base 0, value 50, a range of 0 to
                    // 100 and an extent of 200 give -100, so values above the base come out
                    // negative. The sign flips when the value axis flag is set.
                    float offset = (float)(baseValue - value) / (float)(maxValue - minValue) * area.akbf().aftf();
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        offset = -offset;
                    }

                    // entry pairs the point with the PointF array from BuildRadialPoints, which
                    // receives the 1-based series order and the series count.
                    object[] entry = new object[2];
                    entry[0] = point;
                    entry[1] = BuildRadialPoints(context, area, depth, offset, position, barWidth, seriesOrder + 1, seriesList.Count);
                    points.Add(entry);

                    // Labels anchor at the first returned corner, or at the second when the angle
                    // is from 90 to 270.
                    int corner = 0;
                    if (area.__nc2356069e9d1e79ca9243781() >= 90 && area.__nc2356069e9d1e79ca9243781() < 270)
                    {
                        corner = 1;
                    }
                    // Each label records the series order, the data index rather than the slot,
                    // and the anchor point.
                    labels.Add(new object[] { seriesOrder, pointIndex, ((PointF[])entry[1])[corner] });
                }

                // Points and labels are flushed per series and then cleared, so the next series
                // starts empty.
                ConnectSeriesPoints(context, area, points);
                points.Clear();
                PlaceRows(context, area, labels);
                labels.Clear();
            }
        }
        else if ((area.__nc2356069e9d1e79ca9243781() >= 90 && area.__nc2356069e9d1e79ca9243781() < 180)
            || (area.__nc2356069e9d1e79ca9243781() >= 270 && area.__nc2356069e9d1e79ca9243781() < 360))
        {
            // This branch visits series from first to last. The order reverses for angles from 270
            // to 360 and again under the akbd flag, and categories reverse in that same angle
            // range.
            for (int i = 0; i < seriesList.Count; i++)
            {
                int seriesIndex = i;
                if (area.__nc2356069e9d1e79ca9243781() >= 270 && area.__nc2356069e9d1e79ca9243781() < 360)
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                if (area.akbd().__n2c624232cdd221771294dfbb())
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }

                DataSeries2 series = (DataSeries2)seriesList[seriesIndex];
                int seriesOrder = series.afwg();
                ValueList values = series.afvs();

                for (int j = 0; j < categoryCount; j++)
                {
                    int slot = j;
                    if (area.__nc2356069e9d1e79ca9243781() >= 270 && area.__nc2356069e9d1e79ca9243781() < 360)
                    {
                        slot = categoryCount - 1 - slot;
                    }

                    float position = slotWidth * slot;
                    position = area.akbf().aftb() + position;
                    if (between)
                    {
                        position += slotWidth / 2f;
                    }

                    int pointIndex = slot;
                    if (categoryAxis.__n2c624232cdd221771294dfbb())
                    {
                        pointIndex = categoryCount - 1 - slot;
                    }

                    DataPoint2 point = values.hgz(pointIndex);
                    if (point == null || point.__n5feceb66ffc86f38d952786c())
                    {
                        // The null keeps one entry per category, as in the other branch.
                        points.Add(null);
                        continue;
                    }

                    double value = valueAxis.__n4e07408562bedb8b60ce05c1(point.__n8527a891e224136950ff32ca());
                    float offset = (float)(baseValue - value) / (float)(maxValue - minValue) * area.akbf().aftf();
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        offset = -offset;
                    }

                    object[] entry = new object[2];
                    entry[0] = point;
                    entry[1] = BuildRadialPoints(context, area, depth, offset, position, barWidth, seriesOrder + 1, seriesList.Count);
                    points.Add(entry);

                    int corner = 0;
                    if (area.__nc2356069e9d1e79ca9243781() >= 90 && area.__nc2356069e9d1e79ca9243781() < 270)
                    {
                        corner = 1;
                    }
                    labels.Add(new object[] { seriesOrder, pointIndex, ((PointF[])entry[1])[corner] });
                }

                ConnectSeriesPoints(context, area, points);
                points.Clear();
                PlaceRows(context, area, labels);
                labels.Clear();
            }
        }
    }
}
