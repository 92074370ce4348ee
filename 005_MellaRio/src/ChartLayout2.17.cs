internal partial struct ChartLayout2
{
    /// <summary>
    /// Lays out one shape per data point for every series, with one slot per category along the
    /// axis. Each series is finished before the next one starts: its shapes are drawn and its
    /// labels are placed. Angles below 0 or at 360 and above match neither branch, so nothing is
    /// drawn for them.
    /// </summary>
    private static void PlaceItemsAlongArc(RenderContext2 context, ChartModel4 chart, float size, double referenceValue)
    {
        SeriesCollection seriesCollection = chart.ahcs();
        int seriesCount = seriesCollection.Count;
        ChartSeries2 valueSeries = chart.ahcu();
        ChartSeries2 categorySeries = chart.__n4a44dc15364204a80fe80e90();
        ChartSeries2 seriesAxis = chart.ahcw();
        // Both settings are divided by 100, so they are read as percentages. A setting of 150
        // gives a ratio of 1.5.
        float gapRatio = chart.__nb7a56873cd771f2c446d369b() / 100f;
        float overlapRatio = chart.__n5f9c4ab08cac7457e9111a30() / 100f;
        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        AxisScale2 scale = categorySeries.__nd4735e3a265e16eee03f5971();
        int minimum = (int)categorySeries.__nf5ca38f748a1d6eaf726b8a4();
        int maximum = (int)categorySeries.__nb17ef6d19c7a5b1ee83b907c();
        int slotCount = 0;
        // When this is true, each category gets its own slot and items sit in the middle of the
        // slot. For example, if GetDateDifference returns 4, there are 5 slots here and only 4 in
        // the else branch.
        bool betweenCategories = categorySeries.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a();

        if (betweenCategories)
        {
            slotCount = ChartRenderer4.GetDateDifference(scale, maximum, minimum, chart.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            slotCount = ChartRenderer4.GetDateDifference(scale, maximum, minimum, chart.__n7a61b53701befdae0eeeffae());
            if (slotCount == 0)
            {
                // At least one slot is kept so the division below never uses zero.
                slotCount = 1;
            }
        }

        // Each slot's share of the axis length hmr. For example, a length of 500 split over 5
        // slots gives 100 per slot.
        float slotWidth = chart.ahcy().hmr() / slotCount;
        // With slotWidth 100, a gap ratio of 1.5 and an overlap ratio of 0, each item is 150 wide.
        // With an overlap ratio of 0.5, the width becomes 150 / 1.5 = 100.
        float itemWidth = slotWidth * gapRatio / (1f + overlapRatio);
        System.Collections.ArrayList segments = new System.Collections.ArrayList();
        System.Collections.IList seriesList = seriesCollection.aryt();
        System.Collections.ArrayList categories = AxisTickCalculator.FlattenNestedLists((System.Collections.IList)chart.ahcs().aryk(), chart.__n7a61b53701befdae0eeeffae());
        int categoryCount = categories.Count;
        int angle = chart.__nd029fa3a95e174a19934857f();

        // This branch covers angles 0–89 and 180–269. The else-if branch covers 90–179 and
        // 270–359, which use the opposite starting order for series.
        if ((angle >= 0 && angle < 90) || (angle >= 180 && angle < 270))
        {
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                // Series are walked from the last one to the first. Angles 180–269 flip this back
                // to first-to-last, and the seriesAxis __n44cb730c420480a0477b505a flag flips the
                // order again. Each flip mirrors the index, so two flips cancel each other out.
                int position = seriesList.Count - 1 - seriesIndex;
                if (angle >= 180 && angle < 270)
                {
                    position = seriesList.Count - 1 - position;
                }
                if (seriesAxis.__n44cb730c420480a0477b505a())
                {
                    position = seriesList.Count - 1 - position;
                }
                ChartModel3 series = (ChartModel3)seriesList[position];
                int seriesNumber = series.mwj();
                DataPointCollection2 points = series.mvy();

                for (int item = 0; item < categoryCount; item++)
                {
                    int categoryIndex = item;
                    if (angle >= 180 && angle < 270)
                    {
                        // Angles 180–269 also walk the categories in reverse order.
                        categoryIndex = categoryCount - 1 - categoryIndex;
                    }
                    // Each category value must be text that parses as an integer. Otherwise
                    // int.Parse throws an exception and the whole layout stops.
                    int category = int.Parse(categories[categorySeries.__n44cb730c420480a0477b505a() ? categoryCount - 1 - categoryIndex : categoryIndex].ToString());
                    category = ChartRenderer4.TruncateDatePart(scale, category, chart.__n7a61b53701befdae0eeeffae());
                    int offset = ChartRenderer4.GetDateDifference(scale, category, (int)categorySeries.__nf5ca38f748a1d6eaf726b8a4(), chart.__n7a61b53701befdae0eeeffae());
                    if (categorySeries.__n44cb730c420480a0477b505a())
                    {
                        // This mirrors the slot offset. For example, with 5 between-category
                        // slots, offset 0 becomes 4. Without between-category spacing the result
                        // is slotCount − offset, so with 4 slots, offset 0 becomes 4.
                        offset = (betweenCategories ? slotCount - 1 : slotCount) - offset;
                    }
                    float offsetWidth = (float)(slotWidth * offset);
                    // For example, with axis start hmp at 0, slotWidth 100 and offset 2, the item
                    // sits at 200. Between-category spacing then adds 50, which puts it in the
                    // middle of the slot.
                    float itemPosition = chart.ahcy().hmp() + offsetWidth;
                    if (betweenCategories)
                    {
                        itemPosition += slotWidth / 2f;
                    }
                    int pointIndex = categoryIndex;
                    if (categorySeries.__n44cb730c420480a0477b505a())
                    {
                        // When the category axis is reversed, the data point is read from the
                        // mirrored index, and the x position above from that point's date, mirrored.
                        pointIndex = categoryCount - 1 - categoryIndex;
                    }
                    DataPoint3 point = points.GetAt(pointIndex);
                    // A missing or flagged point still adds a null to segments, so segments keeps
                    // one entry per category. No label is queued for such a point.
                    if (point == null || point.__n5feceb66ffc86f38d952786c())
                    {
                        segments.Add(null);
                        continue;
                    }
                    double value = valueSeries.__ne7f6c011776e8db7cd330b54(point.__n8527a891e224136950ff32ca());
                    // The distance is the gap between the reference value and the point's value,
                    // scaled from the value axis range onto length hmt. For example, with
                    // reference 0, value 25, range 0–100 and hmt 200, the distance is −50. When
                    // the maximum equals the minimum, the float division yields an infinity or
                    // NaN.
                    float distance = (float)(referenceValue - value) / (float)(valueSeries.__nb17ef6d19c7a5b1ee83b907c() - valueSeries.__nf5ca38f748a1d6eaf726b8a4()) * chart.ahcy().hmt();
                    if (valueSeries.__n44cb730c420480a0477b505a())
                    {
                        distance = -distance;
                    }
                    object[] segment = new object[2];
                    segment[0] = point;
                    // The result of bbjd is cast to PointF[] further down, so it must be an array
                    // of points. The series number is passed one-based.
                    segment[1] = bbjd(context, chart, size, distance, itemPosition, itemWidth, seriesNumber + 1, seriesList.Count);
                    segments.Add((object)segment);
                    // The label is anchored at corner 0 for angles below 90 or from 270 up, and at
                    // corner 1 otherwise. In this branch, that means corner 0 for 0–89 and corner
                    // 1 for 180–269.
                    int corner = (angle < 90 || angle >= 270) ? 0 : 1;
                    labels.Add((object)new object[3] { seriesNumber, pointIndex, ((System.Drawing.PointF[])segment[1])[corner] });
                }

                // Both lists are shared by all series. Clearing them after each series stops one
                // series' shapes and labels from being drawn again with the next series.
                DrawSegments(context, chart, (System.Collections.IList)segments);
                segments.Clear();
                PositionLabels(context, chart, labels);
                labels.Clear();
            }
        }
        else if ((angle >= 90 && angle < 180) || (angle >= 270 && angle < 360))
        {
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                // Here the series are walked first to last. Angles 270–359 reverse this order, and
                // the seriesAxis flag reverses it once more.
                int position = seriesIndex;
                if (angle >= 270 && angle < 360)
                {
                    position = seriesList.Count - 1 - position;
                }
                if (seriesAxis.__n44cb730c420480a0477b505a())
                {
                    position = seriesList.Count - 1 - position;
                }
                ChartModel3 series = (ChartModel3)seriesList[position];
                int seriesNumber = series.mwj();
                DataPointCollection2 points = series.mvy();

                for (int item = 0; item < categoryCount; item++)
                {
                    int categoryIndex = item;
                    if (angle >= 270 && angle < 360)
                    {
                        // Angles 270–359 walk the categories in reverse order.
                        categoryIndex = categoryCount - 1 - categoryIndex;
                    }
                    int category = int.Parse(categories[categorySeries.__n44cb730c420480a0477b505a() ? categoryCount - 1 - categoryIndex : categoryIndex].ToString());
                    category = ChartRenderer4.TruncateDatePart(scale, category, chart.__n7a61b53701befdae0eeeffae());
                    int offset = ChartRenderer4.GetDateDifference(scale, category, (int)categorySeries.__nf5ca38f748a1d6eaf726b8a4(), chart.__n7a61b53701befdae0eeeffae());
                    if (categorySeries.__n44cb730c420480a0477b505a())
                    {
                        offset = (betweenCategories ? slotCount - 1 : slotCount) - offset;
                    }
                    float offsetWidth = (float)(slotWidth * offset);
                    float itemPosition = chart.ahcy().hmp() + offsetWidth;
                    if (betweenCategories)
                    {
                        itemPosition += slotWidth / 2f;
                    }
                    int pointIndex = categoryIndex;
                    if (categorySeries.__n44cb730c420480a0477b505a())
                    {
                        pointIndex = categoryCount - 1 - categoryIndex;
                    }
                    DataPoint3 point = points.GetAt(pointIndex);
                    if (point == null || point.__n5feceb66ffc86f38d952786c())
                    {
                        segments.Add(null);
                        continue;
                    }
                    double value = valueSeries.__ne7f6c011776e8db7cd330b54(point.__n8527a891e224136950ff32ca());
                    float distance = (float)(referenceValue - value) / (float)(valueSeries.__nb17ef6d19c7a5b1ee83b907c() - valueSeries.__nf5ca38f748a1d6eaf726b8a4()) * chart.ahcy().hmt();
                    if (valueSeries.__n44cb730c420480a0477b505a())
                    {
                        distance = -distance;
                    }
                    object[] segment = new object[2];
                    segment[0] = point;
                    segment[1] = bbjd(context, chart, size, distance, itemPosition, itemWidth, seriesNumber + 1, seriesList.Count);
                    segments.Add((object)segment);
                    int corner = (angle < 90 || angle >= 270) ? 0 : 1;
                    labels.Add((object)new object[3] { seriesNumber, pointIndex, ((System.Drawing.PointF[])segment[1])[corner] });
                }

                DrawSegments(context, chart, (System.Collections.IList)segments);
                segments.Clear();
                PositionLabels(context, chart, labels);
                labels.Clear();
            }
        }
    }

    /// <summary>
    /// Keeps items sorted by a rounded key. The key is the sum of fields 2 and 3, and both fields
    /// must be boxed floats, or the casts throw. Adding 0.5 and then truncating rounds non-negative
    /// sums half up. For example, 10.2 + 4.4 gives key 15.
    /// </summary>
    private static void InsertItemSorted(double direction, object[] item, System.Collections.ArrayList items, ChartSeries2 series)
    {
        ChartModel4 chart = series.pab();
        int itemKey = (int)((float)item[2] + (float)item[3] + 0.5);
        if (items.Count == 0)
        {
            items.Add((object)item);
            return;
        }
        for (int index = 0; index < items.Count; index++)
        {
            object[] current = (object[])items[index];
            int currentKey = (int)((float)current[2] + (float)current[3] + 0.5);
            // When the chart setting is negative, keys run in ascending order; otherwise they run
            // in descending order. For example, with keys [10, 20] in ascending order, a new key
            // 15 is inserted at index 1.
            if (chart.__n59e19706d51d39f66711c265() < 0)
            {
                if (itemKey < currentKey)
                {
                    items.Insert(index, (object)item);
                    return;
                }
                if (itemKey == currentKey)
                {
                    // When keys are equal, direction and the series flag decide whether the new
                    // item goes before or after the matching one. A direction of zero always
                    // places it after. Inserting at index + 1 puts it right after the first equal
                    // item, which may come before other equal items.
                    bool insertBefore = series.__n44cb730c420480a0477b505a() ? direction < 0d : direction > 0d;
                    items.Insert(insertBefore ? index : index + 1, (object)item);
                    return;
                }
            }
            else
            {
                if (itemKey > currentKey)
                {
                    items.Insert(index, (object)item);
                    return;
                }
                if (itemKey == currentKey)
                {
                    bool insertBefore = series.__n44cb730c420480a0477b505a() ? direction > 0d : direction < 0d;
                    items.Insert(insertBefore ? index : index + 1, (object)item);
                    return;
                }
            }
            // Once the last item has been passed without an insert, the new item belongs at the
            // end.
            if (index == items.Count - 1)
            {
                items.Add((object)item);
                return;
            }
        }
    }

    private static System.Drawing.PointF ComputeArcPoint(ChartModel4 chart, float position, float width, float start, float length)
    {
        // Angle 360 gives octant 8, which is handled the same way as octant 0. Octants outside 0–8
        // keep a shift of 0 and the full length.
        int octant = chart.__nd029fa3a95e174a19934857f() / 45;
        float shift = 0f;
        switch (octant)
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
                length /= 2f;
                break;
            case 5:
            case 6:
                shift = 0f;
                length /= 2f;
                break;
        }
        float center = chart.ahcy().hmu();
        position += shift;
        float distance;
        // The distance is twice the gap from the center. For example, with center 300, position
        // 250, width 40 and octant 0, the position becomes 270, giving distance 60 on side 0.
        if (position <= center)
        {
            distance = 2f * (center - position);
            return bbjd(chart, start + length, distance, 0f, 0);
        }
        distance = 2f * (position - center);
        return bbjd(chart, start + length, distance, 0f, 1);
    }

    /// <summary>
    /// Works like ComputeArcPoint but also passes a depth. The length is always halved here, not
    /// just for some octants.
    /// </summary>
    internal static System.Drawing.PointF ComputeOffsetArcPoint(ChartModel4 chart, float position, float width, float depth, float start, float length)
    {
        int octant = chart.__nd029fa3a95e174a19934857f() / 45;
        float shift = 0f;
        int side = 0;
        int quadrant;
        switch (octant)
        {
            case 0:
            case 7:
            case 8:
                shift = width / 2f;
                break;
            case 1:
            case 2:
                shift = width;
                // Octants 1, 2, 5 and 6 set the depth to zero, so they get no depth offset.
                depth = 0f;
                break;
            case 3:
                shift = width / 2f;
                side = 1;
                break;
            case 4:
                shift = width / 2f;
                side = 2;
                break;
            case 5:
            case 6:
                shift = 0f;
                depth = 0f;
                break;
        }
        float center = chart.ahcy().hmu();
        position += shift;
        float distance;
        if (position <= center)
        {
            distance = 2f * (center - position);
            // Octants 3 and 4 set side, which moves the quadrant from 0/1 to 3/2. For example,
            // octant 3 with a position past the center gives quadrant 2.
            quadrant = side != 0 ? 3 : 0;
        }
        else
        {
            distance = 2f * (position - center);
            quadrant = side != 0 ? 2 : 1;
        }
        return bbjd(chart, start + length / 2f, distance, depth, quadrant);
    }

    /// <summary>
    /// Each entry holds a series number, a point index and an anchor. The series number is used
    /// directly as the index passed to aryl.
    /// </summary>
    internal static void PositionLabels(RenderContext2 context, ChartModel4 chart, System.Collections.ArrayList labels)
    {
        SeriesCollection seriesCollection = chart.ahcs();
        for (int index = 0; index < labels.Count; index++)
        {
            object[] entry = (object[])labels[index];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            System.Drawing.PointF anchor = (System.Drawing.PointF)entry[2];
            LabelInfo label = seriesCollection.aryl(seriesIndex).mvy().GetAt(pointIndex).yeq();
            // The label is measured with the axis length hmr, converted to an int, as the width
            // limit.
            System.Drawing.SizeF labelSize = TextFormatter.bbja(context, chart.__n4a44dc15364204a80fe80e90(), seriesCollection, seriesIndex, pointIndex, (int)chart.ahcy().hmr());
            // Centers the label box on the anchor. For example, anchor (100, 50) with size 40×20
            // gives left 80 and top 40.
            float left = anchor.X - labelSize.Width / 2f;
            float top = anchor.Y - labelSize.Height / 2f;
            label.abnb().agzm = new System.Drawing.Rectangle(MathHelper.ayjp(left), MathHelper.ayjp(top), MathHelper.ayjn(labelSize.Width), MathHelper.ayjn(labelSize.Height));
            // agzm is assigned and ahag called before the second bbja call, which receives agzl.
            label.abnb().ahag();
            TextFormatter.bbja(context, chart.__n4a44dc15364204a80fe80e90(), seriesCollection, seriesIndex, pointIndex, label.abnb().agzl);
        }
    }
}
