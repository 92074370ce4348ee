/*
 * Lays out one band per series across a date-based category axis. The axis date range is split
 * into equal-width slots, and each category's date picks a slot. Each data value becomes a height,
 * and ChartLayoutEngine.GetArcPoints gives a base outline and a top outline for that slot. One
 * series' outlines build up in the shared segments list and its label anchors in placements. After
 * each series both lists go to RenderCurveList and ChartLayoutEngine.ApplyPlacements and are then
 * cleared, so every call sees a single series. The model value tested against 0, 90, 180, 270 and
 * 360 picks one of two loops, which differ only in the order they visit series and categories.
 */
using System.Collections;

internal partial struct ChartAreaLayout
{
    /// <summary>
    /// baseValue is the value that maps to height zero. depth is only passed on to GetArcPoints.
    /// </summary>
    private static void LayoutNodes(RenderContext3 context, ChartModel2 model, float depth, double baseValue)
    {
        ChartBuilder seriesCollection = model.cxl();
        var seriesCount = seriesCollection.Count;
        ValueAxis valueAxis = model.cxn();
        ValueAxis categoryAxis = model.cxf();
        // Both model values are divided by 100, so a raw 150 becomes 1.5; bandWidth below uses
        // them as fractions.
        float gapWidth = model.__n535fa30d7e25dd8a49f15367() / 100.0f;
        float gapDepth = model.__nc2356069e9d1e79ca9243781() / 100.0f;
        // Each entry is an object[3] holding seriesOrder, pointIndex and the label PointF, in that
        // order.
        System.Collections.ArrayList placements = new System.Collections.ArrayList();
        PairedIndex dateUnit = categoryAxis.__n4523540f1504cd17100c4835();
        int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int categorySlots = 0;
        bool betweenCategories;
        // A true flag on the category axis forces the between-categories layout, whatever the
        // model setting says.
        if (categoryAxis.__n5feceb66ffc86f38d952786c())
        {
            betweenCategories = true;
        }
        else
        {
            betweenCategories = model.__n624b60c58c9d8bfb6ff1886c();
        }
        // With a date difference of 4, the between layout gets 5 slots and the other layout 4. A
        // difference of 0 becomes 1 so the division below never divides by zero.
        if (betweenCategories)
        {
            categorySlots = ChartLabelLayout3.CalculateDateDifference(dateUnit, maximum, minimum, model.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            categorySlots = ChartLabelLayout3.CalculateDateDifference(dateUnit, maximum, minimum, model.__n9f14025af0065b30e47e23eb());
            if (categorySlots == 0)
            {
                categorySlots = 1;
            }
        }
        // With axsq() at 400 and 5 slots, each category is 80 wide.
        float categoryWidth = model.cxr().axsq() / categorySlots;
        // With width 80 and both fractions at 1.5, the band is 80 * 1.5 / 2.5 = 48 wide.
        float bandWidth = categoryWidth * gapWidth / (1f + gapDepth);
        System.Collections.ArrayList segments = new System.Collections.ArrayList();
        IList seriesList = seriesCollection.atjl();
        System.Collections.ArrayList categories = ChartLayoutHelper.BuildNestedList((IList)model.cxl().atjc(), model.__n9f14025af0065b30e47e23eb());
        int categoryCount = categories.Count;

        // Values in [0,90) or [180,270) take this loop. Values outside [0,360) match neither loop,
        // and nothing is laid out.
        if ((model.__n785f3ec7eb32f30b90cd0fcf() >= 0 && model.__n785f3ec7eb32f30b90cd0fcf() < 90)
            || (model.__n785f3ec7eb32f30b90cd0fcf() >= 180 && model.__n785f3ec7eb32f30b90cd0fcf() < 270))
        {
            for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++)
            {
                // With 3 series, step 0 gives index 2 here, so series run back to front. In
                // [180,270) the next flip restores front to back.
                int seriesIndex = seriesList.Count - 1 - seriesStep;
                if (model.__n785f3ec7eb32f30b90cd0fcf() >= 180 && model.__n785f3ec7eb32f30b90cd0fcf() < 270)
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                // A true flag on cxp() reverses the series order once more, on top of the
                // angle-based order.
                if (model.cxp().__n2c624232cdd221771294dfbb())
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
                int seriesOrder = series.axvf();
                PointCollection dataPoints = series.axuv();
                // Holds the last point that had a real value; it stays null if the series had
                // none. It is passed to RenderCurveList.
                DataPoint2 lastPoint = null;
                for (int categoryStep = 0; categoryStep < categoryCount; categoryStep++)
                {
                    int categoryIndex = categoryStep;
                    // In [180,270) categories are visited from last to first.
                    if (model.__n785f3ec7eb32f30b90cd0fcf() >= 180 && model.__n785f3ec7eb32f30b90cd0fcf() < 270)
                    {
                        categoryIndex = categoryCount - 1 - categoryIndex;
                    }
                    // Each category entry must parse as an int, or int.Parse throws.
                    int dateValue = int.Parse(categories[categoryAxis.__n2c624232cdd221771294dfbb() ? categoryCount - 1 - categoryIndex : categoryIndex].ToString());
                    dateValue = ChartLabelLayout3.TruncateDateToUnit(dateUnit, dateValue, model.__n9f14025af0065b30e47e23eb());
                    // The date is truncated to the axis unit, then counted in unit steps from the
                    // axis minimum to give its slot.
                    int slotOffset = ChartLabelLayout3.CalculateDateDifference(dateUnit, dateValue, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), model.__n9f14025af0065b30e47e23eb());
                    if (categoryAxis.__n2c624232cdd221771294dfbb())
                    {
                        // With 5 between-category slots, offset 1 mirrors to 3. Without between
                        // layout the base is the full slot count.
                        slotOffset = (betweenCategories ? categorySlots - 1 : categorySlots) - slotOffset;
                    }
                    // With width 80 and offset 2, the slot starts 160 past axsm(). The between
                    // layout adds 40 to centre it at 200.
                    float slotLeft = (float)(categoryWidth * slotOffset);
                    float position = model.cxr().axsm() + slotLeft;
                    if (betweenCategories)
                    {
                        position += categoryWidth / 2f;
                    }
                    int pointIndex = categoryIndex;
                    if (categoryAxis.__n2c624232cdd221771294dfbb())
                    {
                        // A reversed category axis reads data points from the other end, and the
                        // slot position follows that point's date, mirrored.
                        pointIndex = categoryCount - 1 - categoryIndex;
                    }
                    DataPoint2 point = dataPoints.ahyk(pointIndex);
                    double value = 0d;
                    // A missing or flagged point keeps value 0, so its band still has a base and a
                    // top at this slot.
                    if (point != null && !point.__n5feceb66ffc86f38d952786c())
                    {
                        value = point.__n3fdba35f04dc8c462986c992();
                        lastPoint = point;
                    }
                    // With baseValue 0, value 25, an axis from 0 to 100 and axss() at 200, the
                    // height is -50. A reversed value axis gives 50.
                    float height = (float)(baseValue - value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.cxr().axss();
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        height = -height;
                    }
                    // The base outline at height 0 and the top outline at the computed height are
                    // always added as a pair, base first.
                    System.Drawing.PointF[] basePoints = ChartLayoutEngine.GetArcPoints(context, model, depth, 0f, position, bandWidth, seriesOrder + 1, seriesList.Count);
                    segments.Add(basePoints);
                    System.Drawing.PointF[] topPoints = ChartLayoutEngine.GetArcPoints(context, model, depth, height, position, bandWidth, seriesOrder + 1, seriesList.Count);
                    segments.Add(topPoints);
                    if (point != null && !point.__n5feceb66ffc86f38d952786c())
                    {
                        System.Drawing.PointF labelPoint = new System.Drawing.PointF(0f, 0f);
                        // For values below 90 or from 270 up, the label sits halfway between the
                        // first points of the two outlines; otherwise it uses their second points.
                        if (model.__n785f3ec7eb32f30b90cd0fcf() < 90 || model.__n785f3ec7eb32f30b90cd0fcf() >= 270)
                        {
                            labelPoint.X = (basePoints[0].X + topPoints[0].X) / 2f;
                            labelPoint.Y = (basePoints[0].Y + topPoints[0].Y) / 2f;
                        }
                        else
                        {
                            labelPoint.X = (basePoints[1].X + topPoints[1].X) / 2f;
                            labelPoint.Y = (basePoints[1].Y + topPoints[1].Y) / 2f;
                        }
                        object[] placement = new object[3];
                        placement[0] = seriesOrder;
                        placement[1] = pointIndex;
                        placement[2] = labelPoint;
                        placements.Add(placement);
                    }
                    else
                    {
                        // A point with no value gets no label and instead leaves a null in
                        // segments after its pair. That null is the only marker RenderCurveList
                        // gets for a gap.
                        segments.Add(null);
                    }
                }
                // Clearing both lists after handing them on keeps the next series from repeating
                // this one's outlines and labels.
                RenderCurveList(context, model, lastPoint, (IList)segments);
                segments.Clear();
                ChartLayoutEngine.ApplyPlacements(context, model, placements);
                placements.Clear();
            }
            return;
        }

        // Values in [90,180) or [270,360) visit series front to back, unlike the first loop.
        if ((model.__n785f3ec7eb32f30b90cd0fcf() >= 90 && model.__n785f3ec7eb32f30b90cd0fcf() < 180)
            || (model.__n785f3ec7eb32f30b90cd0fcf() >= 270 && model.__n785f3ec7eb32f30b90cd0fcf() < 360))
        {
            for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++)
            {
                int seriesIndex = seriesStep;
                // In [270,360) series run back to front, and cxp()'s flag can reverse them again.
                if (model.__n785f3ec7eb32f30b90cd0fcf() >= 270 && model.__n785f3ec7eb32f30b90cd0fcf() < 360)
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                if (model.cxp().__n2c624232cdd221771294dfbb())
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
                int seriesOrder = series.axvf();
                PointCollection dataPoints = series.axuv();
                DataPoint2 lastPoint = null;
                for (int categoryStep = 0; categoryStep < categoryCount; categoryStep++)
                {
                    int categoryIndex = categoryStep;
                    // In [270,360) categories are visited from last to first; otherwise the steps
                    // match the first loop.
                    if (model.__n785f3ec7eb32f30b90cd0fcf() >= 270 && model.__n785f3ec7eb32f30b90cd0fcf() < 360)
                    {
                        categoryIndex = categoryCount - 1 - categoryIndex;
                    }
                    int dateValue = int.Parse(categories[categoryAxis.__n2c624232cdd221771294dfbb() ? categoryCount - 1 - categoryIndex : categoryIndex].ToString());
                    dateValue = ChartLabelLayout3.TruncateDateToUnit(dateUnit, dateValue, model.__n9f14025af0065b30e47e23eb());
                    int slotOffset = ChartLabelLayout3.CalculateDateDifference(dateUnit, dateValue, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), model.__n9f14025af0065b30e47e23eb());
                    if (categoryAxis.__n2c624232cdd221771294dfbb())
                    {
                        slotOffset = (betweenCategories ? categorySlots - 1 : categorySlots) - slotOffset;
                    }
                    float slotLeft = (float)(categoryWidth * slotOffset);
                    float position = model.cxr().axsm() + slotLeft;
                    if (betweenCategories)
                    {
                        position += categoryWidth / 2f;
                    }
                    int pointIndex = categoryIndex;
                    if (categoryAxis.__n2c624232cdd221771294dfbb())
                    {
                        pointIndex = categoryCount - 1 - categoryIndex;
                    }
                    DataPoint2 point = dataPoints.ahyk(pointIndex);
                    // As in the first branch, a null or flagged point contributes height 0, so
                    // the band still has a base and a top at this slot.
                    double value = 0d;
                    if (point != null && !point.__n5feceb66ffc86f38d952786c())
                    {
                        value = point.__n3fdba35f04dc8c462986c992();
                        lastPoint = point;
                    }
                    // Same scaling as the first loop: the distance from baseValue over the
                    // value-axis span, times axss().
                    float height = (float)(baseValue - value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.cxr().axss();
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        height = -height;
                    }
                    System.Drawing.PointF[] basePoints = ChartLayoutEngine.GetArcPoints(context, model, depth, 0f, position, bandWidth, seriesOrder + 1, seriesList.Count);
                    segments.Add(basePoints);
                    System.Drawing.PointF[] topPoints = ChartLayoutEngine.GetArcPoints(context, model, depth, height, position, bandWidth, seriesOrder + 1, seriesList.Count);
                    segments.Add(topPoints);
                    // As in the first loop, a missing point leaves a null gap marker, and a valued
                    // point gets a label anchor.
                    if (point != null && !point.__n5feceb66ffc86f38d952786c())
                    {
                        System.Drawing.PointF labelPoint = new System.Drawing.PointF(0f, 0f);
                        if (model.__n785f3ec7eb32f30b90cd0fcf() < 90 || model.__n785f3ec7eb32f30b90cd0fcf() >= 270)
                        {
                            labelPoint.X = (basePoints[0].X + topPoints[0].X) / 2f;
                            labelPoint.Y = (basePoints[0].Y + topPoints[0].Y) / 2f;
                        }
                        else
                        {
                            labelPoint.X = (basePoints[1].X + topPoints[1].X) / 2f;
                            labelPoint.Y = (basePoints[1].Y + topPoints[1].Y) / 2f;
                        }
                        object[] placement = new object[3];
                        placement[0] = seriesOrder;
                        placement[1] = pointIndex;
                        placement[2] = labelPoint;
                        placements.Add(placement);
                    }
                    else
                    {
                        segments.Add(null);
                    }
                }
                // Each series is rendered and labelled before the next starts, so later series are
                // drawn over earlier ones.
                RenderCurveList(context, model, lastPoint, (IList)segments);
                segments.Clear();
                ChartLayoutEngine.ApplyPlacements(context, model, placements);
                placements.Clear();
            }
        }
    }
}
