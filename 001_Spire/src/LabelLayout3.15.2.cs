/*
 * Lays out and draws one shape and one label for each data point that is not skipped. Each point
 * is placed along the category axis by its date-difference slot and sized by its value against the
 * value axis range. The width from data.msh().flw() is split into equal slots, one per unit from
 * the category axis minimum to its maximum. The value of data.__n785f3ec7eb32f30b90cd0fcf() falls
 * in one of four 90-wide ranges, which picks the outer loop and the walk direction. Each shape and
 * its label are drawn as soon as they are reached, so this choice sets the draw order.
 */
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout3 {
    /// <summary>
    /// offset and baseValue are passed through unchanged; baseValue is the value that yields zero
    /// height.
    /// </summary>
    private static void ArrangeItems(RenderContext context, ChartModel2 data, float offset, double baseValue) {
        NodeList nodes = data.msc();

        AxisRange valueAxis = data.mse(); // value axis
        AxisRange categoryAxis = data.mrw(); // category axis
        AxisRange seriesAxis = data.msf(); // series axis

        // Each of the three settings is read as a percentage, so 150 becomes 1.5.
        float widthRatio = data.__n535fa30d7e25dd8a49f15367() / 100f;
        float gapRatio = data.__nc2356069e9d1e79ca9243781() / 100f;
        float spacingRatio = data.__nb7a56873cd771f2c446d369b() / 100f;

        ArrayList labels = new ArrayList();

        int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();

        CropMode baseUnit = categoryAxis.__n624b60c58c9d8bfb6ff1886c();

        // The slot count includes both ends: a date difference of 4 gives 5 slots, and a width of
        // 500 then gives a categoryWidth of 100.
        int categorySlots = LayoutEngine.GetDateDifference(baseUnit, maxCategory, minCategory, data.__n9f14025af0065b30e47e23eb()) + 1;
        float categoryWidth = data.msh().flw() / categorySlots;

        // With categoryWidth 100 and spacingRatio 0.5, itemWidth is about 66.7 and spacing is
        // about 33.3, so item plus spacing fill exactly one slot.
        float itemWidth = categoryWidth / (1f + spacingRatio);
        float spacing = itemWidth * spacingRatio;
        // With categoryWidth 100, widthRatio 1.5 and gapRatio 0.5, itemDepth is 100.
        float itemDepth = categoryWidth * widthRatio / (1f + gapRatio);

        IList series = nodes.GetSortedNodes();
        ArrayList categories = ListHelper.usd((IList)data.msc().GetNodes(), data.__n9f14025af0065b30e47e23eb());
        int categoryCount = categories.Count;

        // Values from 0 up to 90 and from 180 up to 270 take this branch; values outside 0 to 360
        // match neither branch and draw nothing.
        if ((data.__n785f3ec7eb32f30b90cd0fcf() >= 0 && data.__n785f3ec7eb32f30b90cd0fcf() < 90)
            || (data.__n785f3ec7eb32f30b90cd0fcf() >= 180 && data.__n785f3ec7eb32f30b90cd0fcf() < 270)) {
            for (int s = 0; s < series.Count; s++) {
                // Series are walked last to first here, for example 2, 1, 0 with three series.
                int seriesIndex = series.Count - 1 - s;
                // In the 180 to 270 range the second reversal restores first-to-last order.
                if (data.__n785f3ec7eb32f30b90cd0fcf() >= 180 && data.__n785f3ec7eb32f30b90cd0fcf() < 270) {
                    seriesIndex = series.Count - 1 - seriesIndex;
                }
                // A reversed series axis flips whichever order was chosen above.
                if (seriesAxis.__n2c624232cdd221771294dfbb()) {
                    seriesIndex = series.Count - 1 - seriesIndex;
                }

                ChartSeries2 item = (ChartSeries2)series[seriesIndex];
                int index = item.IndexInParent();
                DataSeries values = item.Values2();

                for (int k = 0; k < categoryCount; k++) {
                    int categoryIndex = k;
                    // Categories are walked backwards in the 180 to 270 range.
                    if (data.__n785f3ec7eb32f30b90cd0fcf() >= 180 && data.__n785f3ec7eb32f30b90cd0fcf() < 270) {
                        categoryIndex = categoryCount - 1 - categoryIndex;
                    }

                    // int.Parse throws if a category's text is not an integer.
                    int category = int.Parse(categories[categoryAxis.__n2c624232cdd221771294dfbb() ? categoryCount - 1 - categoryIndex : categoryIndex].ToString());
                    // The category is snapped to its period start before its offset from the axis
                    // minimum is counted in baseUnit steps.
                    category = LayoutEngine.GetPeriodStart(baseUnit, category, data.__n9f14025af0065b30e47e23eb());
                    int units = LayoutEngine.GetDateDifference(baseUnit, category, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), data.__n9f14025af0065b30e47e23eb());
                    if (categoryAxis.__n2c624232cdd221771294dfbb()) {
                        // With 5 slots, a point 1 unit from the minimum lands in slot 3 when the
                        // category axis is reversed.
                        units = categorySlots - 1 - units;
                    }
                    float categoryOffset = (float)(categoryWidth * units);
                    // The half spacing centres the item within its slot.
                    float position = data.msh().flt() + categoryOffset + spacing / 2f;

                    // The data row is mirrored when the category axis is reversed, and the drawing
                    // position above follows that row's date, mirrored.
                    int row = categoryIndex;
                    if (categoryAxis.__n2c624232cdd221771294dfbb()) {
                        row = categoryCount - 1 - categoryIndex;
                    }

                    DataPoint point = values.hvu(row);
                    // Null points and points whose __n5feceb66ffc86f38d952786c() is true get no
                    // shape and no label.
                    if (point == null || point.__n5feceb66ffc86f38d952786c()) {
                        continue;
                    }

                    double value = valueAxis.__n6b86b273ff34fce19d6b804e(point.__n3fdba35f04dc8c462986c992());
                    // Height is negative when the value is above baseValue: base 0, value 50, axis
                    // 0 to 100 and flv() 200 give -100. If the axis maximum equals its minimum,
                    // the float division yields infinity or NaN rather than throwing.
                    float height = (float)(baseValue - value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * data.msh().flv();
                    if (valueAxis.__n2c624232cdd221771294dfbb()) {
                        height = -height;
                    }

                    // The series position is passed 1-based alongside the series count.
                    RenderArcSegments(context, point, data, offset, height, position, itemWidth, itemDepth, index + 1, series.Count);
                    PointF labelPoint = ComputePoint(data, offset, height, position, itemWidth, itemDepth, index + 1, series.Count);
                    // The list holds only the current point's label, given as series index, data
                    // row and anchor point, so each label is drawn right after its own shape.
                    labels.Clear();
                    object[] label = new object[3];
                    label[0] = index;
                    label[1] = row;
                    label[2] = labelPoint;
                    labels.Add(label);

                    DrawLabels(context, data, labels);
                }
            }
        } else if ((data.__n785f3ec7eb32f30b90cd0fcf() >= 90 && data.__n785f3ec7eb32f30b90cd0fcf() < 180)
            || (data.__n785f3ec7eb32f30b90cd0fcf() >= 270 && data.__n785f3ec7eb32f30b90cd0fcf() < 360)) {
            // Here categories form the outer loop, walked backwards in the 270 to 360 range. Each
            // category's slot position is computed once and shared by all series.
            for (int k = 0; k < categoryCount; k++) {
                int categoryIndex = k;
                if (data.__n785f3ec7eb32f30b90cd0fcf() >= 270 && data.__n785f3ec7eb32f30b90cd0fcf() < 360) {
                    categoryIndex = categoryCount - 1 - categoryIndex;
                }

                int category = int.Parse(categories[categoryAxis.__n2c624232cdd221771294dfbb() ? categoryCount - 1 - categoryIndex : categoryIndex].ToString());
                category = LayoutEngine.GetPeriodStart(baseUnit, category, data.__n9f14025af0065b30e47e23eb());
                int units = LayoutEngine.GetDateDifference(baseUnit, category, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), data.__n9f14025af0065b30e47e23eb());
                if (categoryAxis.__n2c624232cdd221771294dfbb()) {
                    units = categorySlots - 1 - units;
                }
                float categoryOffset = (float)(categoryWidth * units);
                float position = data.msh().flt() + categoryOffset + spacing / 2f;

                for (int s = 0; s < series.Count; s++) {
                    // Series are walked first to last, reversed in the 270 to 360 range, and
                    // flipped again when the series axis is reversed.
                    int seriesIndex = s;
                    if (data.__n785f3ec7eb32f30b90cd0fcf() >= 270 && data.__n785f3ec7eb32f30b90cd0fcf() < 360) {
                        seriesIndex = series.Count - 1 - seriesIndex;
                    }
                    if (seriesAxis.__n2c624232cdd221771294dfbb()) {
                        seriesIndex = series.Count - 1 - seriesIndex;
                    }

                    ChartSeries2 item = (ChartSeries2)series[seriesIndex];
                    int index = item.IndexInParent();
                    DataSeries values = item.Values2();

                    // The row mirrors under a reversed category axis, as in the first branch, so
                    // it matches the category whose date placed the slot.
                    int row = categoryIndex;
                    if (categoryAxis.__n2c624232cdd221771294dfbb()) {
                        row = categoryCount - 1 - categoryIndex;
                    }

                    DataPoint point = values.hvu(row);
                    if (point == null || point.__n5feceb66ffc86f38d952786c()) {
                        continue;
                    }

                    double value = valueAxis.__n6b86b273ff34fce19d6b804e(point.__n3fdba35f04dc8c462986c992());
                    float height = (float)(baseValue - value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * data.msh().flv();
                    if (valueAxis.__n2c624232cdd221771294dfbb()) {
                        height = -height;
                    }

                    RenderArcSegments(context, point, data, offset, height, position, itemWidth, itemDepth, index + 1, series.Count);
                    PointF labelPoint = ComputePoint(data, offset, height, position, itemWidth, itemDepth, index + 1, series.Count);
                    labels.Clear();
                    object[] label = new object[3];
                    label[0] = index;
                    label[1] = row;
                    label[2] = labelPoint;
                    labels.Add(label);

                    // This list-and-draw step is identical to the first branch, so the two
                    // branches differ only in loop order.
                    DrawLabels(context, data, labels);
                }
            }
        }
    }
}
