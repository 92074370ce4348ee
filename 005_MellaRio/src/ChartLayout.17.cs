/*
 * Lays out 3D columns for each data point of a chart model that is present and not skipped: for
 * each one it calls AddArcSegments, then ComputeArcPoint for an anchor, then PlaceItems for that
 * point alone. Slot, column and depth sizes come once from the category axis span and the model's
 * percentages and are reused for every point. The rotation value picks a traversal: series first
 * for 0–89 and 180–269, category first for 90–179 and 270–359. Index reversals in each branch set
 * the order in which columns are emitted. A rotation below 0 or at 360 and above matches neither
 * branch, so nothing is drawn.
 */
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout {
    /// <summary>
    /// depth is passed unchanged to the geometry helpers, and baseValue is the value from which
    /// each column's height is measured.
    /// </summary>
    private static void DrawSeriesColumns(RenderContext2 context, ChartModel model, float depth, double baseValue) {
        SeriesCollection2 seriesCollection = model.alfb();
        AxisScale valueAxis = model.alfd();
        AxisScale categoryAxis = model.__n3fdba35f04dc8c462986c992();
        AxisScale seriesAxis = model.alff();
        float depthPercent = model.__nb7a56873cd771f2c446d369b() / 100f;
        float depthGapPercent = model.__n5f9c4ab08cac7457e9111a30() / 100f;
        float gapPercent = model.__n670671cd97404156226e5079() / 100f;
        ArrayList items = new ArrayList();
        int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        AxisScale2 dateScale = categoryAxis.__nd4735e3a265e16eee03f5971();
        // Adding one gives both ends of the span a slot, so if DateDifference reports 9 steps,
        // slotCount is 10.
        int slotCount = LabelLayout2.DateDifference(dateScale, maxCategory, minCategory, model.__n7a61b53701befdae0eeeffae()) + 1;
        float slotWidth = model.alfh().aguy() / slotCount;
        // Each slot holds one column plus a gap of gapPercent times its width, e.g. slotWidth 30
        // and gapPercent 0.5 give columnWidth 20 and gap 10.
        float columnWidth = slotWidth / (1f + gapPercent);
        float gap = columnWidth * gapPercent;
        // Depth uses the same shape of rule as width, so with slotWidth 30, depthPercent 0.6 and
        // depthGapPercent 0.5 the result is 12.
        float columnDepth = slotWidth * depthPercent / (1f + depthGapPercent);
        IList seriesList = seriesCollection.owv();
        ArrayList categories = AxisLabelLayout.CollectDescendants(model.alfb().owm(), model.__n7a61b53701befdae0eeeffae());
        int categoryCount = categories.Count;
        var rotation = model.__nc2356069e9d1e79ca9243781();

        // Both loops share one scratch list and the size values above, and differ only in which
        // index runs outermost.
        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270)) {
            for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++) {
                // With 3 series this visits list indexes 2, 1, 0; the rotation test and the series
                // axis flag each flip the order again.
                int listIndex = seriesList.Count - 1 - seriesPosition;
                if (rotation >= 180 && rotation < 270) {
                    listIndex = seriesList.Count - 1 - listIndex;
                }
                if (seriesAxis.__n73475cb40a568e8da8a045ce()) {
                    listIndex = seriesList.Count - 1 - listIndex;
                }
                DataSeries series = (DataSeries)seriesList[listIndex];
                int seriesOrder = series.agxx();
                DataPointCollection points = series.agxm();
                for (int categoryPosition = 0; categoryPosition < categoryCount; categoryPosition++) {
                    int categoryIndex = categoryPosition;
                    if (rotation >= 180 && rotation < 270) {
                        categoryIndex = categoryCount - 1 - categoryIndex;
                    }
                    // int.Parse throws a FormatException if a category's text is not an integer.
                    int category = int.Parse(categories[categoryIndex].ToString());
                    category = LabelLayout2.ResolveDatePeriodStart(dateScale, category, model.__n7a61b53701befdae0eeeffae());
                    // The horizontal slot comes from the category's date offset from the axis
                    // minimum, not from its loop position, so gaps in the dates leave empty slots.
                    int slotOffset = LabelLayout2.DateDifference(dateScale, category, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), model.__n7a61b53701befdae0eeeffae());
                    float offsetWidth = slotWidth * slotOffset;
                    // Half the gap on the left centres the column in its slot, e.g. slot 2 of
                    // width 30 with gap 10 starts 65 past aguw().
                    float left = model.alfh().aguw() + offsetWidth + gap / 2f;
                    int pointIndex = categoryIndex;
                    // When the category axis flag is set, data is read from the mirrored point
                    // while the column stays at this category's slot.
                    if (categoryAxis.__n73475cb40a568e8da8a045ce()) {
                        pointIndex = categoryCount - 1 - categoryIndex;
                    }
                    DataPoint2 point = points.GetPoint(pointIndex);
                    // Points that are missing or for which the check returns true get no column
                    // and no PlaceItems call.
                    if (point == null || point.__n5feceb66ffc86f38d952786c()) {
                        continue;
                    }
                    double value = valueAxis.__n2c624232cdd221771294dfbb(point.__n8527a891e224136950ff32ca());
                    // Height is the rounded difference as a share of the value axis span, scaled
                    // by agva(); a difference of 25 on a 0–100 span with agva() 200 gives 50.
                    float height = (float)ShapeGeometry2.SubtractRounded(baseValue, value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.alfh().agva();
                    if (valueAxis.__n73475cb40a568e8da8a045ce()) {
                        height = -height;
                    }
                    AddArcSegments(context, point, model, depth, height, left, columnWidth, columnDepth, seriesOrder + 1, seriesList.Count);
                    // The sign of the height decides which end of the column receives the anchor.
                    bool isNegative = ShapeGeometry2.SubtractRounded(height, 0d) < 0d;
                    PointF anchor = ComputeArcPoint(model, depth, height, left, columnWidth, columnDepth, seriesOrder + 1, seriesList.Count, isNegative);
                    // Clearing first means PlaceItems sees exactly one entry: series order, point
                    // index, anchor and sign.
                    items.Clear();
                    items.Add(new object[] { seriesOrder, pointIndex, anchor, isNegative });
                    PlaceItems(context, model, items);
                }
            }
        } else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360)) {
            // Here each category is placed once and all its series are drawn before the next
            // category.
            for (int categoryPosition = 0; categoryPosition < categoryCount; categoryPosition++) {
                int categoryIndex = categoryPosition;
                if (rotation >= 270 && rotation < 360) {
                    categoryIndex = categoryCount - 1 - categoryIndex;
                }
                int category = int.Parse(categories[categoryIndex].ToString());
                category = LabelLayout2.ResolveDatePeriodStart(dateScale, category, model.__n7a61b53701befdae0eeeffae());
                int slotOffset = LabelLayout2.DateDifference(dateScale, category, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), model.__n7a61b53701befdae0eeeffae());
                float offsetWidth = slotWidth * slotOffset;
                float left = model.alfh().aguw() + offsetWidth + gap / 2f;
                for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++) {
                    int listIndex = seriesPosition;
                    // Only the 270–359 range reverses both categories and series; the series axis
                    // flag then flips the series order again.
                    if (rotation >= 270 && rotation < 360) {
                        listIndex = seriesList.Count - 1 - listIndex;
                    }
                    if (seriesAxis.__n73475cb40a568e8da8a045ce()) {
                        listIndex = seriesList.Count - 1 - listIndex;
                    }
                    DataSeries series = (DataSeries)seriesList[listIndex];
                    int seriesOrder = series.agxx();
                    DataPointCollection points = series.agxm();
                    int pointIndex = categoryIndex;
                    if (categoryAxis.__n73475cb40a568e8da8a045ce()) {
                        pointIndex = categoryCount - 1 - categoryIndex;
                    }
                    DataPoint2 point = points.GetPoint(pointIndex);
                    if (point == null || point.__n5feceb66ffc86f38d952786c()) {
                        continue;
                    }
                    double value = valueAxis.__n2c624232cdd221771294dfbb(point.__n8527a891e224136950ff32ca());
                    // Same height rule as in the series-first branch, so both traversals give
                    // identical geometry and differ only in drawing order.
                    float height = (float)ShapeGeometry2.SubtractRounded(baseValue, value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.alfh().agva();
                    if (valueAxis.__n73475cb40a568e8da8a045ce()) {
                        height = -height;
                    }
                    AddArcSegments(context, point, model, depth, height, left, columnWidth, columnDepth, seriesOrder + 1, seriesList.Count);
                    bool isNegative = ShapeGeometry2.SubtractRounded(height, 0d) < 0d;
                    PointF anchor = ComputeArcPoint(model, depth, height, left, columnWidth, columnDepth, seriesOrder + 1, seriesList.Count, isNegative);
                    items.Clear();
                    items.Add(new object[] { seriesOrder, pointIndex, anchor, isNegative });
                    PlaceItems(context, model, items);
                }
            }
        }
    }
}
