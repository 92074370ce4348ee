/*
 * Lays out bars and their label anchors for a chart, one category at a time. LayoutSeries first
 * computes a pixel baseline from the value axis. For each category and series it turns a point's
 * lower and upper values into percentages of that category's total, scales them to pixels, and
 * passes the bar geometry to InsertItem and DrawBranch. It also collects label anchors, which
 * PlaceNodes consumes once per category. When the category axis reports AxisPosition.Date,
 * LayoutSeries hands off to LayoutCategories, which places categories by a slot derived from each
 * category's parsed value, and LayoutAxis hands off to PlaceLabels. Otherwise LayoutAxis measures
 * each point from crossValue and picks its loop nesting and reversal from the angle returned by
 * __n785f3ec7eb32f30b90cd0fcf.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout2
{
    /// <summary>
    /// crossValue is only used when the category axis is a Date axis, where it is forwarded to
    /// LayoutCategories. categoryCount drives both the per-category width and the loop bound.
    /// </summary>
    internal static void LayoutSeries(RenderContext2 context, ChartModel2 model, double crossValue, int categoryCount)
    {
        ChartBuilder builder = model.aghe();
        _ = builder.Count;
        AxisScale valueAxis = model.aghg();
        AxisScale categoryAxis = model.__n6b51d431df5d7f141cbececc();
        float zeroLine;
        // The baseline is aghk().agep() minus the share of the axis span taken by one end, times
        // aget(). With __nb17… = 100, __nf5ca… = -50, aget() = 300 and agep() = 400, the else
        // branch gives 400 - |−50/150|·300 = 300, while this branch gives 400 - |100/150|·300 =
        // 200.
        if (model.aghg().__n2c624232cdd221771294dfbb())
        {
            zeroLine = model.aghk().agep() -
                (float)Math.Abs(valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() -
                    valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * model.aghk().aget();
        }
        else
        {
            zeroLine = model.aghk().agep() -
                (float)Math.Abs(valueAxis.__nf5ca38f748a1d6eaf726b8a4() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() -
                    valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * model.aghk().aget();
        }

        // Date axes are handed off after zeroLine is computed, so LayoutCategories reuses the same
        // baseline.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Date)
        {
            LayoutCategories(context, model, zeroLine, crossValue);
            return;
        }

        ArrayList nodes = new ArrayList();
        float categoryWidth = model.aghk().ager() / categoryCount;
        float groupWidth = model.aghk().ageo(false, categoryCount, 1);
        float gapWidth = model.aghk().ageo();
        // __nb7a… is read as a percentage of groupWidth. Half of it is added to each category's
        // left edge so the bar sits inside its slot.
        float gapSpace = groupWidth * model.__nb7a56873cd771f2c446d369b() / 100f;
        for (int category = 0; category < categoryCount; category++)
        {
            int position = category;
            // The test is strictly greater than 180, so an angle of exactly 180 keeps the natural
            // order. LayoutAxis uses >= for the same check.
            if (model.__n785f3ec7eb32f30b90cd0fcf() > 180)
            {
                position = categoryCount - 1 - category;
            }

            float left = model.aghk().agen() + categoryWidth * position + gapSpace / 2f;
            ArrayList items = new ArrayList();
            IList seriesList = builder.avme();
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                ChartSeries3 series = (ChartSeries3)seriesList[seriesIndex];
                int seriesId = series.avky();
                PointCollection points = series.avko();
                int pointIndex = position;
                // This reversal stacks with the angle reversal. With both in force, position is
                // flipped and then flipped back, so pointIndex equals category.
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    pointIndex = categoryCount - 1 - position;
                }

                DataPoint3 point = points.aeog(pointIndex);
                // Missing points and points flagged by __n5feceb… produce neither a bar nor a
                // label anchor.
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }

                double total = MathHelper.rce(seriesList, pointIndex);
                // A zero total would divide by zero in the percentage conversion below, so such
                // categories are skipped for every series.
                if (total == 0d)
                {
                    continue;
                }

                double lower = point.__n3fdba35f04dc8c462986c992();
                double upper;
                // This MathHelper.rce overload may rewrite lower and supplies upper. When it
                // returns false, the point is dropped before any geometry is built.
                if (!MathHelper.rce(ref lower, out upper, seriesList, seriesIndex, pointIndex, valueAxis, total))
                {
                    continue;
                }

                // Each value becomes a percentage of total, then a fraction of the axis span, then
                // pixels. For example, lower 20, upper 50, total 100, span 100 and aget() 300 give
                // bottom 60 and top 150.
                float bottom = (float)lower * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() -
                    valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghk().aget();
                float top = (float)upper * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() -
                    valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghk().aget();
                float barTop;
                // Continuing that example, the flagged case gives barTop = zeroLine + 90 with
                // bottom staying 60. Otherwise barTop = zeroLine - 90 and bottom becomes -60.
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    barTop = zeroLine + (top - bottom);
                }
                else
                {
                    barTop = zeroLine - (top - bottom);
                    bottom = -bottom;
                }

                // The slots are later unboxed as float, float, float and double, so any type
                // change here will fail the casts in the drawing loop.
                object[] item = new object[5];
                item[0] = point;
                item[1] = left;
                item[2] = barTop;
                item[3] = bottom;
                item[4] = upper;
                // lower is passed separately from the item array, since the array itself only
                // carries upper.
                InsertItem(lower, item, items, valueAxis);
                PointF anchor = ComputeArcPoint(model, left, groupWidth, gapWidth, barTop, bottom);
                object[] node = new object[3];
                node[0] = seriesId;
                node[1] = pointIndex;
                node[2] = anchor;
                nodes.Add(node);
            }

            // scale starts at 1 for every category and is shared by reference across all
            // DrawBranch calls of that category.
            double scale = 1d;
            for (int itemIndex = 0; itemIndex < items.Count; itemIndex++)
            {
                object[] item = (object[])items[itemIndex];
                DataPoint3 itemPoint = (DataPoint3)item[0];
                DrawBranch(context, itemPoint, model, (float)item[1], groupWidth, gapWidth, (float)item[2],
                    (float)item[3], (double)item[4], ref scale);
            }

            items.Clear();
            // Anchors are collected per category, placed once, and cleared so the next category
            // starts with an empty list.
            PlaceNodes(context, model, nodes);
            nodes.Clear();
        }
    }

    /// <summary>
    /// Date-axis variant of LayoutSeries. The bar math is the same, but each category's horizontal
    /// position comes from its parsed value rather than its index.
    /// </summary>
    private static void LayoutCategories(RenderContext2 context, ChartModel2 model, float zeroLine, double crossValue)
    {
        ChartBuilder builder = model.aghe();
        _ = builder.Count;
        AxisScale valueAxis = model.aghg();
        AxisScale categoryAxis = model.__n6b51d431df5d7f141cbececc();
        ArrayList nodes = new ArrayList();
        int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        SeriesRange range = categoryAxis.__n4523540f1504cd17100c4835();
        // The slot count is the paf distance between the axis end values plus one, so both end
        // values get a slot; if paf returns 4, there are 5 slots.
        int slotCount = AxisLabelLayout.paf(range, maxCategory, minCategory,
            model.__n9f14025af0065b30e47e23eb()) + 1;
        float slotWidth = model.aghk().ager() / slotCount;
        float groupWidth = model.aghk().ageo(false, slotCount, 1);
        float gapWidth = model.aghk().ageo();
        float gapSpace = groupWidth * model.__nb7a56873cd771f2c446d369b() / 100f;
        // The categories come from avlv() filtered through __n9f14…, and their count, not
        // slotCount, bounds the loop and the point indexing.
        ArrayList categories = ChartLayoutHelper2.CollectDescendants(model.aghe().avlv(), model.__n9f14025af0065b30e47e23eb());
        int categoryCount = categories.Count;
        for (int category = 0; category < categoryCount; category++)
        {
            int position = category;
            if (model.__n785f3ec7eb32f30b90cd0fcf() > 180)
            {
                position = categoryCount - 1 - category;
            }

            // Each category's text must parse as an int, otherwise int.Parse throws and layout
            // stops.
            int categoryValue = int.Parse(categories[position].ToString());
            categoryValue = AxisLabelLayout.pag(range, categoryValue, model.__n9f14025af0065b30e47e23eb());
            // slot is the paf distance from the axis's __nf5ca… end. With slotWidth 40 and slot 3,
            // the bar starts 120 pixels in, plus half the gap.
            int slot = AxisLabelLayout.paf(range, categoryValue, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(),
                model.__n9f14025af0065b30e47e23eb());
            float offset = (float)(slotWidth * slot);
            float left = model.aghk().agen() + gapSpace / 2f + offset;
            ArrayList items = new ArrayList();
            IList seriesList = builder.avme();
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                ChartSeries3 series = (ChartSeries3)seriesList[seriesIndex];
                int seriesId = series.avky();
                PointCollection points = series.avko();
                // Points are indexed by position in the collected category list, not by slot, so
                // gaps between values leave empty slots without shifting the data.
                int pointIndex = position;
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    pointIndex = categoryCount - 1 - position;
                }

                DataPoint3 point = points.aeog(pointIndex);
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }

                double total = MathHelper.rce(seriesList, pointIndex);
                if (total == 0d)
                {
                    continue;
                }

                double lower = point.__n3fdba35f04dc8c462986c992();
                double upper;
                if (!MathHelper.rce(ref lower, out upper, seriesList, seriesIndex, pointIndex, valueAxis, total))
                {
                    continue;
                }

                float bottom = (float)lower * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() -
                    valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghk().aget();
                float top = (float)upper * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() -
                    valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghk().aget();
                float barTop;
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    barTop = zeroLine + (top - bottom);
                }
                else
                {
                    barTop = zeroLine - (top - bottom);
                    bottom = -bottom;
                }

                object[] item = new object[5];
                item[0] = point;
                item[1] = left;
                item[2] = barTop;
                item[3] = bottom;
                item[4] = upper;
                InsertItem(lower, item, items, valueAxis);
                PointF anchor = ComputeArcPoint(model, left, groupWidth, gapWidth, barTop, bottom);
                object[] node = new object[3];
                node[0] = seriesId;
                node[1] = pointIndex;
                node[2] = anchor;
                nodes.Add(node);
            }

            // As in LayoutSeries, scale is reset per category and threaded through every
            // DrawBranch call of that category.
            double scale = 1d;
            for (int itemIndex = 0; itemIndex < items.Count; itemIndex++)
            {
                object[] item = (object[])items[itemIndex];
                DataPoint3 itemPoint = (DataPoint3)item[0];
                DrawBranch(context, itemPoint, model, (float)item[1], groupWidth, gapWidth, (float)item[2],
                    (float)item[3], (double)item[4], ref scale);
            }

            items.Clear();
            PlaceNodes(context, model, nodes);
            nodes.Clear();
        }
    }

    /// <summary>
    /// Bar layout measured from crossValue. Each drawn point is followed by exactly one PlaceNodes
    /// call carrying a single anchor.
    /// </summary>
    internal static void LayoutAxis(RenderContext2 context, ChartModel2 model, float zeroLine, double crossValue, int categoryCount)
    {
        ChartBuilder builder = model.aghe();
        _ = builder.Count;
        AxisScale valueAxis = model.aghg();
        AxisScale categoryAxis = model.__n6b51d431df5d7f141cbececc();
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Date)
        {
            PlaceLabels(context, model, zeroLine, crossValue);
            return;
        }

        // All three model settings are percentages converted to fractions.
        float overlap = model.__n535fa30d7e25dd8a49f15367() / 100f;
        float seriesGap = model.__nc2356069e9d1e79ca9243781() / 100f;
        float gap = model.__nb7a56873cd771f2c446d369b() / 100f;
        ArrayList nodes = new ArrayList();
        float categoryWidth = model.aghk().ager() / categoryCount;
        // barWidth plus gapSpace equals categoryWidth. With categoryWidth 60 and gap 0.5, the bar
        // is 40 wide with 20 of gap, and it starts 10 in.
        float barWidth = categoryWidth / (1f + gap);
        float gapSpace = barWidth * gap;
        // depth scales with the __n535… fraction and shrinks as the __nc235… fraction grows.
        float depth = categoryWidth * overlap / (1f + seriesGap);
        IList seriesList = builder.avme();
        // In the [0,90) and [180,270) angle ranges, series form the outer loop, so one series is
        // handled across all categories before the next.
        if ((model.__n785f3ec7eb32f30b90cd0fcf() >= 0 && model.__n785f3ec7eb32f30b90cd0fcf() < 90) ||
            (model.__n785f3ec7eb32f30b90cd0fcf() >= 180 && model.__n785f3ec7eb32f30b90cd0fcf() < 270))
        {
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                int seriesPosition = seriesIndex;
                if (model.__n785f3ec7eb32f30b90cd0fcf() < 180)
                {
                    // Below 180 the series order is reversed, and the aghi() flag can reverse it
                    // again. With 3 series at angle 45, index 0 maps to 2, or back to 0 when the
                    // flag is set.
                    seriesPosition = seriesList.Count - 1 - seriesIndex;
                }

                if (model.aghi().__n2c624232cdd221771294dfbb())
                {
                    seriesPosition = seriesList.Count - 1 - seriesPosition;
                }

                ChartSeries3 series = (ChartSeries3)seriesList[seriesPosition];
                int seriesId = series.avky();
                PointCollection points = series.avko();
                for (int category = 0; category < categoryCount; category++)
                {
                    int position = category;
                    // Categories are reversed from 180 upward, inclusive.
                    if (model.__n785f3ec7eb32f30b90cd0fcf() >= 180)
                    {
                        position = categoryCount - 1 - category;
                    }

                    float left = model.aghk().agen() + (categoryWidth * position + gapSpace / 2f);
                    int pointIndex = position;
                    if (categoryAxis.__n2c624232cdd221771294dfbb())
                    {
                        pointIndex = categoryCount - 1 - position;
                    }

                    DataPoint3 point = points.aeog(pointIndex);
                    if (point == null || point.__n5feceb66ffc86f38d952786c())
                    {
                        continue;
                    }

                    double value = valueAxis.__n19581e27de7ced00ff1ce50b(point.__n3fdba35f04dc8c462986c992());
                    // The bar length comes from the MathHelper.rci result of crossValue and the
                    // axis-converted value, scaled from the axis span to pixels.
                    float length = (float)MathHelper.rci(crossValue, value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() -
                        valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghk().aget();
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        // Negating keeps bars pointing the right way when the value axis flag is
                        // set.
                        length = -length;
                    }

                    DrawBranchPair(context, point, model, zeroLine, length, left, barWidth, depth, seriesId + 1, seriesList.Count);
                    // The sign is taken after the negation above, so a flagged axis changes which
                    // bars are treated as negative for label placement.
                    bool isNegative = MathHelper.rci((double)length, 0d) < 0d;
                    PointF anchor = ComputeBarLabelPoint(model, zeroLine, length, left, barWidth, depth, seriesId + 1,
                        seriesList.Count, isNegative);
                    // The list is cleared before each add, so every PlaceNodes call receives only
                    // this point's four-slot node, including the sign.
                    nodes.Clear();
                    object[] node = new object[4];
                    node[0] = seriesId;
                    node[1] = pointIndex;
                    node[2] = anchor;
                    node[3] = isNegative;
                    nodes.Add(node);
                    PlaceNodes(context, model, nodes);
                }
            }

            return;
        }

        // In the [90,180) and [270,360) ranges, categories form the outer loop. An angle outside
        // 0–359 matches neither branch, so nothing is drawn.
        if ((model.__n785f3ec7eb32f30b90cd0fcf() >= 90 && model.__n785f3ec7eb32f30b90cd0fcf() < 180) ||
            (model.__n785f3ec7eb32f30b90cd0fcf() >= 270 && model.__n785f3ec7eb32f30b90cd0fcf() < 360))
        {
            for (int category = 0; category < categoryCount; category++)
            {
                int position = category;
                if (model.__n785f3ec7eb32f30b90cd0fcf() >= 270)
                {
                    position = categoryCount - 1 - category;
                }

                for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
                {
                    int seriesPosition = seriesIndex;
                    // Both the series and the category order reverse from 270 up, and the aghi()
                    // flag can undo the series reversal.
                    if (model.__n785f3ec7eb32f30b90cd0fcf() >= 270)
                    {
                        seriesPosition = seriesList.Count - 1 - seriesIndex;
                    }

                    if (model.aghi().__n2c624232cdd221771294dfbb())
                    {
                        seriesPosition = seriesList.Count - 1 - seriesPosition;
                    }

                    ChartSeries3 series = (ChartSeries3)seriesList[seriesPosition];
                    int seriesId = series.avky();
                    float left = model.aghk().agen() + (categoryWidth * position + gapSpace / 2f);
                    PointCollection points = series.avko();
                    int pointIndex = position;
                    if (categoryAxis.__n2c624232cdd221771294dfbb())
                    {
                        pointIndex = categoryCount - 1 - position;
                    }

                    DataPoint3 point = points.aeog(pointIndex);
                    if (point == null || point.__n5feceb66ffc86f38d952786c())
                    {
                        continue;
                    }

                    double value = valueAxis.__n19581e27de7ced00ff1ce50b(point.__n3fdba35f04dc8c462986c992());
                    float length = (float)MathHelper.rci(crossValue, value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() -
                        valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghk().aget();
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        length = -length;
                    }

                    // The call order here, category then series, sets the order in which bars are
                    // drawn and labels placed for this angle range.
                    DrawBranchPair(context, point, model, zeroLine, length, left, barWidth, depth, seriesId + 1, seriesList.Count);
                    bool isNegative = MathHelper.rci((double)length, 0d) < 0d;
                    PointF anchor = ComputeBarLabelPoint(model, zeroLine, length, left, barWidth, depth, seriesId + 1,
                        seriesList.Count, isNegative);
                    nodes.Clear();
                    object[] node = new object[4];
                    node[0] = seriesId;
                    node[1] = pointIndex;
                    node[2] = anchor;
                    node[3] = isNegative;
                    nodes.Add(node);
                    PlaceNodes(context, model, nodes);
                }
            }
        }
    }
}
