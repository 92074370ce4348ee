/*
 * Lays out the bars of a bar chart for one chart area and places their data labels. LayoutItems
 * works out slot and bar widths from the category axis, then walks series and categories in an
 * order set by the area's rotation. For each series it collects bar corner arrays, hands them to
 * ConnectSeriesPoints, and passes label anchors to PlaceRows. InsertByPosition, ComputeLabelOffset
 * and ComputeAnchorPoint are helpers that sort items by horizontal position or turn a bar's
 * geometry into a label point through GetLabelCorner.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Builds one bar per series and category point and places its label. If the rotation falls
    /// outside 0 to 359, neither branch runs and nothing is laid out.
    /// </summary>
    private static void LayoutItems(RenderContext context, ChartArea area, float depth, double crossValue)
    {
        LayoutEngine engine = area.akaz();
        _ = engine.Count;
        AxisRange valueAxis = area.akbb();
        AxisRange categoryAxis = area.akau();
        AxisRange seriesAxis = area.akbd();
        // Both area settings are percentages, so 150 becomes 1.5 and 50 becomes 0.5.
        float gapWidth = area.__nb7a56873cd771f2c446d369b() / 100f;
        float overlap = area.__n5f9c4ab08cac7457e9111a30() / 100f;
        ArrayList labels = new ArrayList();
        // When the value axis flag is set, the axis bounds and crossValue are all passed through
        // aqng. This keeps them in the same space as the point values converted further down.
        double maxValue = valueAxis.__n3fdba35f04dc8c462986c992() ? valueAxis.aqng(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        double minValue = valueAxis.__n3fdba35f04dc8c462986c992() ? valueAxis.aqng(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        crossValue = valueAxis.__n3fdba35f04dc8c462986c992() ? valueAxis.aqng(crossValue) : crossValue;
        AxisScale scale = categoryAxis.__nd4735e3a265e16eee03f5971();
        int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        // Either flag adds one extra slot, and every bar is then shifted right by half a slot.
        bool betweenCategories = categoryAxis.__n5feceb66ffc86f38d952786c() || area.__ne29c9c180c6279b0b02abd6a();

        int slotCount;
        if (betweenCategories)
        {
            slotCount = GridRenderer.DateDifference(scale, maximum, minimum, area.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            slotCount = GridRenderer.DateDifference(scale, maximum, minimum, area.__n7a61b53701befdae0eeeffae());
            // A zero span with the flag off is raised to one slot, so slotWidth is never divided
            // by zero.
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        float slotWidth = area.akbf().aftd() / slotCount;
        // For example, with slotWidth 100, gapWidth 1.5 and overlap 0.5, barWidth is 100 * 1.5 /
        // 1.5 = 100.
        float barWidth = slotWidth * gapWidth / (1f + overlap);
        ArrayList bars = new ArrayList();
        IList seriesList = engine.omr();
        ArrayList categories = ListBuilder.awya(area.akaz().omi(), area.__n7a61b53701befdae0eeeffae());
        int categoryCount = categories.Count;
        int rotation = area.__nc2356069e9d1e79ca9243781();

        // The two branches are identical except for the order in which series and categories are
        // visited, which depends on the rotation quadrant.
        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                // By default the series are visited from last to first. The 180–269 range flips
                // this back to first to last, and the series axis flag flips the order again.
                int position = seriesList.Count - 1 - seriesIndex;
                if (rotation >= 180 && rotation < 270)
                {
                    position = seriesList.Count - 1 - position;
                }
                if (seriesAxis.__n2c624232cdd221771294dfbb())
                {
                    position = seriesList.Count - 1 - position;
                }

                DataSeries2 series = (DataSeries2)seriesList[position];
                int seriesNumber = series.afwg();
                ValueList points = series.afvs();

                for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
                {
                    int category = categoryIndex;
                    // In the 180–269 range the categories are also walked from right to left.
                    if (rotation >= 180 && rotation < 270)
                    {
                        category = categoryCount - 1 - category;
                    }

                    // Each category entry must parse as an int. It is snapped to the start of its
                    // interval, and its slot is counted from the category axis minimum.
                    int start = int.Parse(categories[category].ToString());
                    start = GridRenderer.StartOfInterval(scale, start, area.__n7a61b53701befdae0eeeffae());
                    int slot = GridRenderer.DateDifference(scale, start, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), area.__n7a61b53701befdae0eeeffae());
                    float offset = (float)(slotWidth * slot);
                    float left = area.akbf().aftb() + offset;
                    if (betweenCategories)
                    {
                        left += slotWidth / 2f;
                    }

                    // When the category axis flag is set, the data point is read from the mirrored
                    // index. The slot position is still taken from the unmirrored category.
                    int pointIndex = category;
                    if (categoryAxis.__n2c624232cdd221771294dfbb())
                    {
                        pointIndex = categoryCount - 1 - category;
                    }

                    DataPoint2 point = points.hgz(pointIndex);
                    // A missing or flagged point adds a null placeholder, so bars keeps one entry
                    // per category, but no label is queued for it.
                    if (point == null || point.__n5feceb66ffc86f38d952786c())
                    {
                        bars.Add(null);
                        continue;
                    }

                    double pointValue = valueAxis.__n4e07408562bedb8b60ce05c1(point.__n8527a891e224136950ff32ca());
                    // Height is the distance from the cross value scaled to the plot height. For
                    // example, with cross 0, value 50, range 0 to 100 and plot height 200, the
                    // height is -100. The negative sign raises the bar above the cross line.
                    float height = (float)(crossValue - pointValue) / (float)(maxValue - minValue) * area.akbf().aftf();
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        height = -height;
                    }

                    object[] bar = new object[2];
                    bar[0] = point;
                    // BuildRadialPoints gets a 1-based series number and the series count. Its
                    // PointF array also supplies the label anchor.
                    bar[1] = BuildRadialPoints(context, area, depth, height, left, barWidth, seriesNumber + 1, seriesList.Count);
                    bars.Add(bar);

                    // Corner 0 is used for rotations below 90, and corner 1 for 180–269. The
                    // second branch picks between the same two corners.
                    int corner = (rotation < 90 || rotation >= 270) ? 0 : 1;
                    object[] label = new object[3];
                    label[0] = seriesNumber;
                    label[1] = pointIndex;
                    label[2] = ((PointF[])bar[1])[corner];
                    labels.Add(label);
                }

                // Both lists are flushed after every series, so ConnectSeriesPoints and PlaceRows
                // only ever see one series' entries.
                ConnectSeriesPoints(context, area, bars);
                bars.Clear();
                PlaceRows(context, area, labels);
                labels.Clear();
            }
        }
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                // Here series are visited first to last by default. The 270–359 range reverses
                // them, and the series axis flag flips them again.
                int position = seriesIndex;
                if (rotation >= 270 && rotation < 360)
                {
                    position = seriesList.Count - 1 - position;
                }
                if (seriesAxis.__n2c624232cdd221771294dfbb())
                {
                    position = seriesList.Count - 1 - position;
                }

                DataSeries2 series = (DataSeries2)seriesList[position];
                int seriesNumber = series.afwg();
                ValueList points = series.afvs();

                for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
                {
                    int category = categoryIndex;
                    // In the 270–359 range the categories are walked from right to left.
                    if (rotation >= 270 && rotation < 360)
                    {
                        category = categoryCount - 1 - category;
                    }

                    int start = int.Parse(categories[category].ToString());
                    start = GridRenderer.StartOfInterval(scale, start, area.__n7a61b53701befdae0eeeffae());
                    int slot = GridRenderer.DateDifference(scale, start, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), area.__n7a61b53701befdae0eeeffae());
                    float offset = (float)(slotWidth * slot);
                    float left = area.akbf().aftb() + offset;
                    if (betweenCategories)
                    {
                        left += slotWidth / 2f;
                    }

                    int pointIndex = category;
                    if (categoryAxis.__n2c624232cdd221771294dfbb())
                    {
                        pointIndex = categoryCount - 1 - category;
                    }

                    DataPoint2 point = points.hgz(pointIndex);
                    if (point == null || point.__n5feceb66ffc86f38d952786c())
                    {
                        bars.Add(null);
                        continue;
                    }

                    double pointValue = valueAxis.__n4e07408562bedb8b60ce05c1(point.__n8527a891e224136950ff32ca());
                    float height = (float)(crossValue - pointValue) / (float)(maxValue - minValue) * area.akbf().aftf();
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        height = -height;
                    }

                    object[] bar = new object[2];
                    bar[0] = point;
                    bar[1] = BuildRadialPoints(context, area, depth, height, left, barWidth, seriesNumber + 1, seriesList.Count);
                    bars.Add(bar);

                    int corner = (rotation < 90 || rotation >= 270) ? 0 : 1;
                    object[] label = new object[3];
                    label[0] = seriesNumber;
                    label[1] = pointIndex;
                    label[2] = ((PointF[])bar[1])[corner];
                    labels.Add(label);
                }

                ConnectSeriesPoints(context, area, bars);
                bars.Clear();
                PlaceRows(context, area, labels);
                labels.Clear();
            }
        }
    }

    /// <summary>
    /// Inserts item into list, which is kept ordered by the item's rounded horizontal end. The
    /// order is ascending when the area value is negative and descending otherwise.
    /// </summary>
    private static void InsertByPosition(double value, object[] item, ArrayList list, AxisRange axis)
    {
        ChartArea area = axis.aqnd();
        // Slots 2 and 3 of item must be floats. Their sum plus 0.5 is truncated, so 10.3 + 4.4
        // gives 15.
        int position = (int)((float)item[2] + (float)item[3] + 0.5);

        if (list.Count == 0)
        {
            list.Add(item);
            return;
        }

        for (int index = 0; index < list.Count; index++)
        {
            object[] current = (object[])list[index];
            int currentPosition = (int)((float)current[2] + (float)current[3] + 0.5);

            // Items with a larger end go after this one, and the first smaller end marks the
            // insertion point.
            if (area.__n59e19706d51d39f66711c265() < 0)
            {
                if (position < currentPosition)
                {
                    list.Insert(index, item);
                    return;
                }
                if (position == currentPosition)
                {
                    // On a tie, the sign of value and the axis flag decide whether the item goes
                    // before the first equal item or right after it. It is never placed after
                    // later equal items.
                    bool before = axis.__n2c624232cdd221771294dfbb() ? value < 0d : value > 0d;
                    list.Insert(before ? index : index + 1, item);
                    return;
                }
            }
            else
            {
                if (position > currentPosition)
                {
                    list.Insert(index, item);
                    return;
                }
                if (position == currentPosition)
                {
                    // This tie rule mirrors the one above, with the sign tests swapped.
                    bool before = axis.__n2c624232cdd221771294dfbb() ? value > 0d : value < 0d;
                    list.Insert(before ? index : index + 1, item);
                    return;
                }
            }

            // If no earlier element took the item, it is appended at the end.
            if (index == list.Count - 1)
            {
                list.Add(item);
                return;
            }
        }
    }

    /// <summary>
    /// Returns a label point at the bottom edge (top + height) of a bar, on the side of the plot
    /// centre where the bar's middle lies. The point is then pushed up or down by a text margin.
    /// </summary>
    private static PointF ComputeLabelOffset(ChartArea area, float x, float width, float depth, float top, float height, bool above)
    {
        float halfWidth = width / 2f;
        float center = area.akbf().afth();
        // Measures from the bar's middle. For example, with x 150, width 20 and centre 200, x
        // becomes 160, so distance is 80 and corner 0 is used.
        x += halfWidth;
        PointF point = PointF.Empty;

        if (x <= center)
        {
            float distance = 2f * (center - x);
            point = GetLabelCorner(area, top + height, distance, depth, 0);
        }
        else
        {
            float distance = 2f * (x - center);
            point = GetLabelCorner(area, top + height, distance, depth, 1);
        }

        // The margin is twice TextFormatter2.xfu plus one. It is subtracted when above is set and
        // added otherwise.
        float margin = 2 * TextFormatter2.xfu + 1;
        if (above)
        {
            point.Y -= margin;
        }
        else
        {
            point.Y += margin;
        }
        return point;
    }

    /// <summary>
    /// Returns the label anchor at the vertical middle of a bar. The rotation is split into
    /// 45-degree sectors, and each sector picks a horizontal shift, a depth and a corner family.
    /// </summary>
    internal static PointF ComputeAnchorPoint(ChartArea area, float x, float width, float depth, float top, float height)
    {
        // A rotation of 360 gives sector 8, which is handled like sector 0. Any sector outside 0
        // to 8 keeps a zero shift, side 0 and the given depth.
        int sector = area.__nc2356069e9d1e79ca9243781() / 45;
        float shift = 0f;
        int side = 0;

        switch (sector)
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
                shift = width / 2f;
                side = 1;
                break;
            // Sectors 3 and 4 set side, which later switches the corner from 0/1 to 3/2.
            case 4:
                shift = width / 2f;
                side = 2;
                break;
            // Sectors 1, 2, 5 and 6 drop the depth. For example, rotation 100 gives sector 2, so
            // the shift is the full width and the depth is 0.
            case 5:
            case 6:
                shift = 0f;
                depth = 0f;
                break;
        }

        float center = area.akbf().afth();
        x += shift;

        float distance;
        int corner;
        // The distance is twice the gap from the plot centre. Corner 0 or 3 is used at or left of
        // the centre, and 1 or 2 to the right.
        if (x <= center)
        {
            distance = 2f * (center - x);
            corner = side != 0 ? 3 : 0;
        }
        else
        {
            distance = 2f * (x - center);
            corner = side != 0 ? 2 : 1;
        }
        return GetLabelCorner(area, top + height / 2f, distance, depth, corner);
    }

    /// <summary>
    /// Sizes and positions the label of each entry. An entry holds series number, point index and
    /// anchor, plus an optional fourth bool for above.
    /// </summary>
    internal static void PlaceRows(RenderContext context, ChartArea area, ArrayList labels)
    {
        LayoutEngine engine = area.akaz();

        for (int index = 0; index < labels.Count; index++)
        {
            object[] entry = (object[])labels[index];
            int seriesNumber = (int)entry[0];
            int pointIndex = (int)entry[1];
            PointF anchor = (PointF)entry[2];
            bool hasPlacement = false;
            bool above = false;
            // LayoutItems passes three-element entries, so its labels are centred on the anchor in
            // both directions.
            if (entry.Length == 4)
            {
                hasPlacement = true;
                above = (bool)entry[3];
            }

            LabelInfo label = engine.oml(seriesNumber).afvs().hgz(pointIndex).aqkl();
            // The label is measured with the plot width, cast to int, as its width argument.
            SizeF size = TextFormatter2.xfv(context, area.akau(), engine, seriesNumber, pointIndex, (int)area.akbf().aftd());
            float left = anchor.X - size.Width / 2f;
            float top = anchor.Y - size.Height / 2f;
            // With a placement, the label is still centred horizontally. Its bottom edge sits on
            // the anchor when above is set, and its top edge when not.
            if (hasPlacement)
            {
                if (above)
                {
                    top = anchor.Y - size.Height;
                }
                else
                {
                    top = anchor.Y;
                }
            }

            // The rectangle is stored before hii is called, and xfv is then called again with the
            // label's hhl value.
            label.atse().hhm = new Rectangle(MathHelper.adut(left), MathHelper.adut(top), MathHelper.adur(size.Width), MathHelper.adur(size.Height));
            label.atse().hii();
            TextFormatter2.xfv(context, area.akau(), engine, seriesNumber, pointIndex, label.atse().hhl);
        }
    }
}
