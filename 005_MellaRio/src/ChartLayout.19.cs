/*
 * Lays out rows of bars for each series across the category axis, then hands the results to the
 * label code. LayoutRows builds two kinds of record for each series: segment records holding a
 * point and its arc points, and label records holding a series id, point index and anchor. After
 * each series it passes these to JoinPointLists and PlaceItems, then clears them. InsertItem keeps
 * item records sorted by their rounded end coordinate. FindAnchor and FindOffset turn a position
 * along the axis into a point through aplu, depending on which side of a center value it falls.
 */
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
    private static void LayoutRows(RenderContext2 context, ChartModel model, float thickness, double originValue)
    {
        SeriesCollection2 seriesCollection = model.alfb();
        AxisScale valueAxis = model.alfd();
        AxisScale categoryAxis = model.__n3fdba35f04dc8c462986c992();
        AxisScale seriesAxis = model.alff();
        // Both settings are percentages, so 80 becomes 0.8.
        float widthRatio = model.__nb7a56873cd771f2c446d369b() / 100f;
        float gapRatio = model.__n5f9c4ab08cac7457e9111a30() / 100f;
        ArrayList labels = new ArrayList();
        AxisScale2 dateAxis = categoryAxis.__nd4735e3a265e16eee03f5971();
        int minDay = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maxDay = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        // In this mode there is one extra period slot, and every position is later shifted by half
        // a step so bars sit inside a slot rather than on a boundary.
        bool betweenCategories = categoryAxis.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a();
        int periodCount;
        if (betweenCategories)
        {
            periodCount = LabelLayout2.DateDifference(dateAxis, maxDay, minDay, model.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            periodCount = LabelLayout2.DateDifference(dateAxis, maxDay, minDay, model.__n7a61b53701befdae0eeeffae());
            // When the minimum and maximum give the same period, the count is clamped to 1 so the
            // step division below never divides by zero.
            if (periodCount == 0)
            {
                periodCount = 1;
            }
        }

        // For example, a length of 400 over 4 periods gives a step of 100. With ratios 0.8 and 0.6
        // the bar width is 100 * 0.8 / 1.6 = 50.
        float step = model.alfh().aguy() / periodCount;
        float barWidth = step * widthRatio / (1f + gapRatio);
        ArrayList segments = new ArrayList();
        IList seriesList = seriesCollection.owv();
        ArrayList categories = AxisLabelLayout.CollectDescendants(model.alfb().owm(), model.__n7a61b53701befdae0eeeffae());
        int categoryCount = categories.Count;

        // The quadrant of the rotation sets four things: the order of series, the order of
        // categories, which arc point anchors labels, and whether empty points leave gaps. A
        // rotation outside 0 to 359 lays out nothing.
        int rotation = model.__nc2356069e9d1e79ca9243781();
        bool seriesDescending;
        bool categoriesReversed;
        int corner;
        bool keepEmptyPoints;
        if (rotation >= 0 && rotation < 90)
        {
            seriesDescending = true;
            categoriesReversed = false;
            corner = 0;
            keepEmptyPoints = true;
        }
        else if (rotation >= 90 && rotation < 180)
        {
            seriesDescending = false;
            categoriesReversed = false;
            corner = 1;
            keepEmptyPoints = false;
        }
        else if (rotation >= 180 && rotation < 270)
        {
            seriesDescending = false;
            categoriesReversed = true;
            corner = 1;
            keepEmptyPoints = true;
        }
        else if (rotation >= 270 && rotation < 360)
        {
            seriesDescending = true;
            categoriesReversed = true;
            corner = 0;
            keepEmptyPoints = false;
        }
        else
        {
            return;
        }

        for (int row = 0; row < seriesList.Count; row++)
        {
            // When the series axis is also reversed, the two flips cancel and the natural order
            // returns.
            int seriesIndex = seriesDescending ? seriesList.Count - 1 - row : row;
            if (seriesAxis.__n73475cb40a568e8da8a045ce())
            {
                seriesIndex = seriesList.Count - 1 - seriesIndex;
            }

            DataSeries series = (DataSeries)seriesList[seriesIndex];
            int seriesId = series.agxx();
            DataPointCollection points = series.agxm();

            for (int column = 0; column < categoryCount; column++)
            {
                int categoryIndex = categoriesReversed ? categoryCount - 1 - column : column;

                // Category entries must convert to integer strings, otherwise int.Parse throws.
                int day = int.Parse(categories[categoryIndex].ToString());
                day = LabelLayout2.ResolveDatePeriodStart(dateAxis, day, model.__n7a61b53701befdae0eeeffae());
                // Offset counts periods from the axis minimum, so position grows by one step per
                // period from the axis start.
                int offset = LabelLayout2.DateDifference(dateAxis, day, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), model.__n7a61b53701befdae0eeeffae());
                float position = model.alfh().aguw() + step * offset;
                if (betweenCategories)
                {
                    position += step / 2f;
                }

                // The data lookup index follows the category axis direction, independent of the
                // visual column order chosen by rotation.
                int pointIndex = categoryIndex;
                if (categoryAxis.__n73475cb40a568e8da8a045ce())
                {
                    pointIndex = categoryCount - 1 - categoryIndex;
                }

                DataPoint2 point = points.GetPoint(pointIndex);
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    // A null placeholder keeps the gap visible to JoinPointLists. In the other
                    // quadrants the point is simply skipped.
                    if (keepEmptyPoints)
                    {
                        segments.Add(null);
                    }
                    continue;
                }

                double value = valueAxis.__n2c624232cdd221771294dfbb(point.__n8527a891e224136950ff32ca());
                // For example, an origin of 0, a value of 50, an axis from 0 to 100 and an extent
                // of 200 give -100. A reversed value axis flips the sign.
                float height = (float)(originValue - value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.alfh().agva();
                if (valueAxis.__n73475cb40a568e8da8a045ce())
                {
                    height = -height;
                }

                // Segment layout: [0] is the point and [1] is the PointF array from GetArcPoints.
                // The label entry reuses that array, taking vertex 0 or 1 depending on the
                // quadrant.
                object[] segment = new object[2];
                segment[0] = point;
                segment[1] = GetArcPoints(context, model, thickness, height, position, barWidth, seriesId + 1, seriesList.Count);
                segments.Add(segment);

                object[] label = new object[3];
                label[0] = seriesId;
                label[1] = pointIndex;
                label[2] = ((PointF[])segment[1])[corner];
                labels.Add(label);
            }

            // Segments and labels are flushed per series, so each list holds only one series when
            // joined or placed.
            JoinPointLists(context, model, segments);
            segments.Clear();
            PlaceItems(context, model, labels);
            labels.Clear();
        }
    }

    /// <summary>
    /// Items are object arrays whose floats at [2] and [3] are a start and a length. Their end is
    /// rounded with +0.5 and truncation, so 10.3 + 4.4 = 14.7 becomes 15.
    /// </summary>
    private static void InsertItem(double direction, object[] item, ArrayList items, AxisScale axis)
    {
        ChartModel model = axis.arvd();
        int itemEnd = (int)((float)item[2] + (float)item[3] + 0.5);

        if (items.Count == 0)
        {
            items.Add(item);
            return;
        }

        for (int index = 0; index < items.Count; index++)
        {
            object[] current = (object[])items[index];
            int currentEnd = (int)((float)current[2] + (float)current[3] + 0.5);
            // A negative model setting sorts by descending end instead of ascending end.
            bool descending = model.__n6208ef0f7750c111548cf90b() < 0;

            if (descending ? itemEnd < currentEnd : itemEnd > currentEnd)
            {
                items.Insert(index, item);
                return;
            }

            // On equal ends, the sign of direction, combined with the sort order and whether the
            // axis is reversed, decides whether the new item goes before or after the existing
            // one.
            if (itemEnd == currentEnd)
            {
                bool before;
                if (descending)
                {
                    before = axis.__n73475cb40a568e8da8a045ce() ? direction < 0d : direction > 0d;
                }
                else
                {
                    before = axis.__n73475cb40a568e8da8a045ce() ? direction > 0d : direction < 0d;
                }
                items.Insert(before ? index : index + 1, item);
                return;
            }

            // Reaching the last item without inserting means the new item belongs at the end.
            if (index == items.Count - 1)
            {
                items.Add(item);
                return;
            }
        }
    }

    /// <summary>
    /// The position is moved to the middle of the width, and twice its distance from the center is
    /// passed to aplu. Edge 0 is used when the position is at or before the center, and edge 1
    /// otherwise, measured at the far end of start plus length.
    /// </summary>
    private static PointF FindOffset(ChartModel model, float position, float width, float depth, float start, float length, bool above)
    {
        float halfWidth = width / 2f;
        float center = model.alfh().agvb();
        position += halfWidth;

        PointF point;
        if (position <= center)
        {
            float distance = 2f * (center - position);
            point = aplu(model, start + length, distance, depth, 0);
        }
        else
        {
            float distance = 2f * (position - center);
            point = aplu(model, start + length, distance, depth, 1);
        }

        // The point is pushed one margin away, up or down, so the label clears the shape.
        float margin = 2 * CellRenderer3.Gap + 1;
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

    internal static PointF FindAnchor(ChartModel model, float position, float width, float depth, float start, float length)
    {
        // Sectors run from 0 to 8, with 360 giving 8. Any other value keeps a zero shift and no
        // mirroring. Sectors 1, 2, 5 and 6 also drop the depth.
        int sector = model.__nc2356069e9d1e79ca9243781() / 45;
        float shift = 0f;
        bool mirrored = false;

        switch (sector)
        {
            case 0:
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
                mirrored = true;
                break;
            case 5:
            case 6:
                shift = 0f;
                depth = 0f;
                break;
            case 7:
                shift = width / 2f;
                break;
        }

        float center = model.alfh().agvb();
        position += shift;

        float distance;
        int edge;
        if (position <= center)
        {
            distance = 2f * (center - position);
            // Mirrored sectors use edges 3 and 2 in place of 0 and 1.
            edge = mirrored ? 3 : 0;
        }
        else
        {
            distance = 2f * (position - center);
            edge = mirrored ? 2 : 1;
        }
        // The anchor is taken at the midpoint of the span rather than its end.
        return aplu(model, start + length / 2f, distance, depth, edge);
    }

    internal static void PlaceItems(RenderContext2 context, ChartModel model, ArrayList items)
    {
        SeriesCollection2 seriesCollection = model.alfb();
        for (int index = 0; index < items.Count; index++)
        {
            object[] item = (object[])items[index];
            int seriesId = (int)item[0];
            int pointIndex = (int)item[1];
            PointF anchor = (PointF)item[2];
            bool hasPlacement = false;
            bool above = false;
            // A fourth entry means the record carries an above or below flag. Without it, the
            // label is centred on the anchor.
            if (item.Length == 4)
            {
                hasPlacement = true;
                above = (bool)item[3];
            }

            SliceLabel label = seriesCollection.own(seriesId).agxm().GetPoint(pointIndex).arsm();
            SizeF size = CellRenderer3.MeasureText(context, model.__n3fdba35f04dc8c462986c992(), seriesCollection, seriesId, pointIndex, (int)model.alfh().aguy());
            // For example, an anchor of (50,40) and a size of (20,10) give left 40 and top 35.
            // With the above flag set, top becomes 30, and with the flag set but false, top is 40.
            float left = anchor.X - size.Width / 2f;
            float top = anchor.Y - size.Height / 2f;
            if (hasPlacement)
            {
                top = above ? anchor.Y - size.Height : anchor.Y;
            }

            // The position is rounded while the size is rounded up, so the rectangle never ends up
            // smaller than the measured text.
            label.avax().hkh = new Rectangle(ShapeGeometry2.RoundToInt(left), ShapeGeometry2.RoundToInt(top), ShapeGeometry2.CeilingToInt(size.Width), ShapeGeometry2.CeilingToInt(size.Height));
            // hld runs after the rectangle is set and before rendering, which draws into hkg.
            label.avax().hld();
            CellRenderer3.RenderCell(context, model.__n3fdba35f04dc8c462986c992(), seriesCollection, seriesId, pointIndex, label.avax().hkg);
        }
    }
}
