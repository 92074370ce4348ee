/*
 * Lays out bar charts one category at a time. For each data point it turns the value into a pixel
 * left edge and height, passes the bar to DrawBranch, and stores a label anchor that PlaceNodes
 * positions afterwards. LayoutStackedBars and LayoutOffsetBars are the entry points, and each
 * hands off to LayoutGroupedBars or LayoutReversedBars when the category axis is a Date axis;
 * those two place categories into date slots instead of equal-width positions. The first pair
 * gives each series its own bar beside the others, while the second pair draws every series into
 * one bar per category as segments bounded by MathHelper.rce. All four read plot geometry from
 * aghk(), the value axis from aghg() and the category axis from __n6b51d431df5d7f141cbececc(), and
 * reverse their processing order when __n785f3ec7eb32f30b90cd0fcf() exceeds 180.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout2
{
    /// <summary>
    /// Draws one bar per series per category, side by side, with series i offset by i bar widths
    /// inside its category. It gathers every label entry across all categories and places them in a
    /// single PlaceNodes call at the end.
    /// </summary>
    internal static void LayoutStackedBars(RenderContext2 context, ChartModel2 model, float angle, double baseValue, int categoryCount)
    {
        ChartBuilder builder = model.aghe();
        int seriesCount = builder.Count;
        AxisScale valueAxis = model.aghg();
        AxisScale categoryAxis = model.__n6b51d431df5d7f141cbececc();
        // A Date category axis is laid out by calendar slot, so the categoryCount argument is not
        // used on that path.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Date)
        {
            LayoutGroupedBars(context, model, angle, baseValue);
            return;
        }

        ArrayList labels = new ArrayList();
        // Each category gets an equal share of the plot width ager(). With categoryCount 0 the
        // float division gives infinity, but the loop below then never runs.
        float categoryWidth = model.aghk().ager() / categoryCount;
        float barWidth = model.aghk().ageo(false, categoryCount, seriesCount);
        float depth = model.aghk().ageo();
        // The gap is a percentage of the bar width; for example, barWidth 20 and a model value of
        // 50 give gap 10, so the first bar starts 5 pixels into its category.
        float gap = barWidth * model.__nb7a56873cd771f2c446d369b() / 100f;
        for (int category = 0; category < categoryCount; category++)
        {
            int position = category;
            // Above 180 the categories are visited last to first. Because left is computed from
            // position rather than from category, only the drawing order changes, not where the
            // bars land.
            if (model.__n785f3ec7eb32f30b90cd0fcf() > 180)
            {
                position = categoryCount - 1 - category;
            }

            IList seriesList = builder.avme();
            // The scale passes by reference through every DrawBranch call for this category and
            // resets to 1 for the next one.
            double scale = 1d;
            for (int index = 0; index < seriesList.Count; index++)
            {
                int seriesIndex = index;
                // The series order is reversed under the same condition, and the offset still uses
                // seriesIndex, so each series keeps its slot.
                if (model.__n785f3ec7eb32f30b90cd0fcf() > 180)
                {
                    seriesIndex = seriesList.Count - 1 - index;
                }

                ChartSeries3 series = (ChartSeries3)seriesList[seriesIndex];
                int seriesId = series.avky();
                float offset = seriesIndex * barWidth;
                float left = categoryWidth * position + gap / 2f + offset;
                // agen() shifts the in-plot offset into the coordinates that DrawBranch and
                // ComputeOffsetPoint receive.
                left = model.aghk().agen() + left;
                PointCollection points = series.avko();
                int pointIndex = position;
                // When this category-axis flag is set, the point is read from the mirrored index,
                // so with 5 categories position 0 reads point 4.
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    pointIndex = categoryCount - 1 - position;
                }

                DataPoint3 point = points.aeog(pointIndex);
                // A missing point, or one for which __n5feceb66ffc86f38d952786c() is true, gets
                // neither a bar nor a label entry.
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }

                double value = valueAxis.__n19581e27de7ced00ff1ce50b(point.__n3fdba35f04dc8c462986c992());
                // The height is the rci result measured in axis units, divided by the axis span
                // and scaled to the plot height aget(). For example, an rci result of 25 on a span
                // of 100 with aget() 200 gives 50 pixels.
                float height = (float)MathHelper.rci(baseValue, value) /
                               (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() -
                                       valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                               model.aghk().aget();
                // The same flag on the value axis flips the bar to the other side of the base.
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    height = -height;
                }

                DrawBranch(context, point, model, left, barWidth, depth, angle, height, double.NaN, ref scale);
                // Here a zero height counts as negative, whereas LayoutGroupedBars uses a strict
                // comparison.
                bool negative = MathHelper.rci((double)height, 0d) <= 0d;
                PointF labelPoint = ComputeOffsetPoint(model, left, barWidth, angle, height, negative);
                // The entry order is series id, point index, anchor and sign. PlaceNodes receives
                // these arrays as they are built here.
                object[] entry = {seriesId, pointIndex, labelPoint, negative};
                labels.Add(entry);
            }
        }

        PlaceNodes(context, model, labels);
    }

    /// <summary>
    /// This is the Date-axis version of LayoutStackedBars. Bars sit in slots counted from the
    /// category axis minimum, so dates with no data leave empty slots.
    /// </summary>
    private static void LayoutGroupedBars(RenderContext2 context, ChartModel2 model, float angle, double baseValue)
    {
        ArrayList labels = new ArrayList();
        ChartBuilder builder = model.aghe();
        int seriesCount = builder.Count;
        AxisScale valueAxis = model.aghg();
        AxisScale categoryAxis = model.__n6b51d431df5d7f141cbececc();
        // The axis bounds are truncated to int before they are converted to slot counts.
        int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        SeriesRange unit = categoryAxis.__n4523540f1504cd17100c4835();
        // The +1 makes the range inclusive of both ends. For example, if paf returns 6 between the
        // bounds, there are 7 slots.
        int slotCount = AxisLabelLayout.paf(unit, maximum, minimum, model.__n9f14025af0065b30e47e23eb()) + 1;
        float slotWidth = model.aghk().ager() / slotCount;
        float barWidth = model.aghk().ageo(false, slotCount, seriesCount);
        float depth = model.aghk().ageo();
        float gap = barWidth * model.__nb7a56873cd771f2c446d369b() / 100f;
        // These values are the categories actually present; each one's ToString() must parse as an
        // int, or int.Parse throws a FormatException.
        ArrayList categories = ChartLayoutHelper2.CollectDescendants(model.aghe().avlv(),
                                                                     model.__n9f14025af0065b30e47e23eb());
        int categoryCount = categories.Count;
        for (int category = 0; category < categoryCount; category++)
        {
            int position = category;
            if (model.__n785f3ec7eb32f30b90cd0fcf() > 180)
            {
                position = categoryCount - 1 - category;
            }

            // pag adjusts the parsed value using the unit, and paf then turns it into a slot index
            // relative to the axis minimum.
            int date = int.Parse(categories[position].ToString());
            date = AxisLabelLayout.pag(unit, date, model.__n9f14025af0065b30e47e23eb());
            int slot = AxisLabelLayout.paf(unit, date, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), model.__n9f14025af0065b30e47e23eb());
            // The slot's left edge already includes agen() and half the gap, so each series only
            // needs to add its own offset.
            float slotLeft = (float)(slotWidth * slot);
            slotLeft += model.aghk().agen() + gap / 2f;
            IList seriesList = builder.avme();
            double scale = 1d;
            for (int index = 0; index < seriesList.Count; index++)
            {
                int seriesIndex = index;
                if (model.__n785f3ec7eb32f30b90cd0fcf() > 180)
                {
                    seriesIndex = seriesList.Count - 1 - index;
                }

                ChartSeries3 series = (ChartSeries3)seriesList[seriesIndex];
                int seriesId = series.avky();
                float offset = seriesIndex * barWidth;
                float left = slotLeft + offset;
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
                float height = (float)MathHelper.rci(baseValue, value) /
                               (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() -
                                       valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                               model.aghk().aget();
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    height = -height;
                }

                DrawBranch(context, point, model, left, barWidth, depth, angle, height, double.NaN, ref scale);
                // Here a zero height is not counted as negative.
                bool negative = MathHelper.rci((double)height, 0d) < 0d;
                PointF labelPoint = ComputeOffsetPoint(model, left, barWidth, angle, height, negative);
                object[] entry = {seriesId, pointIndex, labelPoint, negative};
                labels.Add(entry);
            }
        }

        // All labels from every slot are placed together once the drawing is done.
        PlaceNodes(context, model, labels);
    }

    /// <summary>
    /// Stacks the series into one bar per category. Each series becomes a segment between the start
    /// and end values that MathHelper.rce gives for it, the segments are drawn once a category is
    /// complete, and labels are placed category by category.
    /// </summary>
    internal static void LayoutOffsetBars(RenderContext2 context, ChartModel2 model, double baseValue, int categoryCount)
    {
        ChartBuilder builder = model.aghe();
        AxisScale valueAxis = model.aghg();
        AxisScale categoryAxis = model.__n6b51d431df5d7f141cbececc();
        ArrayList seriesList = builder.avme();
        // The kind chosen here decides the origin the stack grows from: kind 1 takes
        // __nf5ca38f748a1d6eaf726b8a4(), kind 2 takes __nb17ef6d19c7a5b1ee83b907c(), and any other
        // kind keeps 0.
        int seriesKind = ChartLayoutHelper2.ClassifySeries(seriesList);
        double origin = 0d;
        if (seriesKind == 1)
        {
            origin = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        }
        else if (seriesKind == 2)
        {
            origin = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        }

        // The baseLine is agep() minus the origin's distance from the chosen axis end, scaled to
        // pixels. For example, with bounds 0 and 100, origin 100, agep() 300 and aget() 200, the
        // unreversed branch gives 300 - 200 = 100.
        float baseLine;
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            baseLine = model.aghk().agep() - (float)Math.Abs((valueAxis.__nb17ef6d19c7a5b1ee83b907c() - origin) /
                                                             (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() -
                                                                     valueAxis.__nf5ca38f748a1d6eaf726b8a4())) *
                       model.aghk().aget();
        }
        else
        {
            baseLine = model.aghk().agep() - (float)Math.Abs((valueAxis.__nf5ca38f748a1d6eaf726b8a4() - origin) /
                                                             (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() -
                                                                     valueAxis.__nf5ca38f748a1d6eaf726b8a4())) *
                       model.aghk().aget();
        }

        // A Date axis reuses the computed baseLine but ignores categoryCount and the origin
        // adjustment made inside this loop.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Date)
        {
            LayoutReversedBars(context, model, baseLine, baseValue);
            return;
        }

        ArrayList labels = new ArrayList();
        float categoryWidth = model.aghk().ager() / categoryCount;
        // Only one bar width is reserved per category, because all series share the same left
        // edge.
        float barWidth = model.aghk().ageo(false, categoryCount, 1);
        float depth = model.aghk().ageo();
        float gap = barWidth * model.__nb7a56873cd771f2c446d369b() / 100f;
        for (int category = 0; category < categoryCount; category++)
        {
            int position = category;
            if (model.__n785f3ec7eb32f30b90cd0fcf() > 180)
            {
                position = categoryCount - 1 - category;
            }

            float left = model.aghk().agen() + categoryWidth * position + gap / 2f;
            // The segments are collected per category and ordered by InsertItem, so that
            // DrawBranch runs in that order rather than in series order.
            ArrayList segments = new ArrayList();
            for (int index = 0; index < seriesList.Count; index++)
            {
                ChartSeries3 series = (ChartSeries3)seriesList[index];
                int seriesId = series.avky();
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

                double start = point.__n3fdba35f04dc8c462986c992();
                double end;
                // rce may rewrite start and supplies end for this series at this point. A false
                // result skips the point, with no segment and no label.
                if (!MathHelper.rce(ref start, out end, seriesList, index, pointIndex,
                                    valueAxis.__nb17ef6d19c7a5b1ee83b907c(), valueAxis.__nf5ca38f748a1d6eaf726b8a4()))
                {
                    continue;
                }

                // Only the first series has its start shifted by the origin, while end is shifted
                // for every series through top below.
                if (index == 0 && (seriesKind == 1 || seriesKind == 2))
                {
                    start -= origin;
                }

                // For example, with a span of 100 and aget() 200, a start of 10 becomes a bottom
                // of 20 pixels.
                float bottom = (float)start /
                               (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                               model.aghk().aget();
                float top = (float)(end - origin) /
                            (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                            model.aghk().aget();
                // The segment's pixel height is top - bottom, taken away from baseLine when
                // unreversed or added to it when reversed. The unreversed branch also negates
                // bottom.
                float height;
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    height = baseLine + (top - bottom);
                }
                else
                {
                    height = baseLine - (top - bottom);
                    bottom = -bottom;
                }

                // The segment order is point, left, height, bottom, end. The drawing loop unboxes
                // the elements by position and type, so any change here must match it.
                object[] segment = {point, left, height, bottom, end};
                // InsertItem is keyed on the start value and the value axis, which determines
                // where the segment goes in the list.
                InsertItem(start, segment, segments, valueAxis);
                PointF labelPoint = ComputeArcPoint(model, left, barWidth, depth, height, bottom);
                object[] entry = {seriesId, pointIndex, labelPoint};
                labels.Add(entry);
            }

            // The scale starts at 1 for each category and carries across that category's segment
            // draws.
            double scale = 1d;
            for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
            {
                object[] segment = (object[])segments[segmentIndex];
                DataPoint3 point = (DataPoint3)segment[0];
                // The elements are unboxed as float, float, float and double, exactly as they were
                // boxed; any other type would throw an InvalidCastException.
                DrawBranch(context, point, model, (float)segment[1], barWidth, depth, (float)segment[2], (float)segment[3],
                           (double)segment[4], ref scale);
            }

            segments.Clear();
            // Labels are placed once per category and then cleared, so each PlaceNodes call sees
            // only this category's entries.
            PlaceNodes(context, model, labels);
            labels.Clear();
        }
    }

    /// <summary>
    /// This is the Date-axis version of LayoutOffsetBars. Categories sit in calendar slots, every
    /// series shares one bar per slot, and baseLine comes from the caller.
    /// </summary>
    private static void LayoutReversedBars(RenderContext2 context, ChartModel2 model, float baseLine, double baseValue)
    {
        ChartBuilder builder = model.aghe();
        AxisScale valueAxis = model.aghg();
        AxisScale categoryAxis = model.__n6b51d431df5d7f141cbececc();
        ArrayList labels = new ArrayList();
        int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        SeriesRange unit = categoryAxis.__n4523540f1504cd17100c4835();
        int slotCount = AxisLabelLayout.paf(unit, maximum, minimum, model.__n9f14025af0065b30e47e23eb()) + 1;
        float slotWidth = model.aghk().ager() / slotCount;
        float barWidth = model.aghk().ageo(false, slotCount, 1);
        float depth = model.aghk().ageo();
        float gap = barWidth * model.__nb7a56873cd771f2c446d369b() / 100f;
        ArrayList categories = ChartLayoutHelper2.CollectDescendants(model.aghe().avlv(),
                                                                     model.__n9f14025af0065b30e47e23eb());
        int categoryCount = categories.Count;
        for (int category = 0; category < categoryCount; category++)
        {
            int position = category;
            if (model.__n785f3ec7eb32f30b90cd0fcf() > 180)
            {
                position = categoryCount - 1 - category;
            }

            int date = int.Parse(categories[position].ToString());
            date = AxisLabelLayout.pag(unit, date, model.__n9f14025af0065b30e47e23eb());
            int slot = AxisLabelLayout.paf(unit, date, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), model.__n9f14025af0065b30e47e23eb());
            float slotOffset = (float)(slotWidth * slot);
            // The single shared left edge is used by every series in this slot.
            float left = model.aghk().agen() + gap / 2f + slotOffset;
            ArrayList segments = new ArrayList();
            IList seriesList = builder.avme();
            for (int index = 0; index < seriesList.Count; index++)
            {
                ChartSeries3 series = (ChartSeries3)seriesList[index];
                int seriesId = series.avky();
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

                double start = point.__n3fdba35f04dc8c462986c992();
                double end;
                if (!MathHelper.rce(ref start, out end, seriesList, index, pointIndex,
                                    valueAxis.__nb17ef6d19c7a5b1ee83b907c(), valueAxis.__nf5ca38f748a1d6eaf726b8a4()))
                {
                    continue;
                }

                // Unlike LayoutOffsetBars, neither start nor end is shifted by an origin here; any
                // origin enters only through baseLine.
                float bottom = (float)start /
                               (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                               model.aghk().aget();
                float top = (float)end /
                            (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                            model.aghk().aget();
                float height;
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    height = baseLine + (top - bottom);
                }
                else
                {
                    height = baseLine - (top - bottom);
                    bottom = -bottom;
                }

                // The element order matches LayoutOffsetBars, because the drawing loop below
                // unboxes the elements by the same positions and types.
                object[] segment = {point, left, height, bottom, end};
                InsertItem(start, segment, segments, valueAxis);
                PointF labelPoint = ComputeArcPoint(model, left, barWidth, depth, height, bottom);
                object[] entry = {seriesId, pointIndex, labelPoint};
                labels.Add(entry);
            }

            double scale = 1d;
            for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
            {
                object[] segment = (object[])segments[segmentIndex];
                DataPoint3 point = (DataPoint3)segment[0];
                DrawBranch(context, point, model, (float)segment[1], barWidth, depth, (float)segment[2], (float)segment[3],
                           (double)segment[4], ref scale);
            }

            segments.Clear();
            // As in LayoutOffsetBars, labels are placed and cleared slot by slot rather than all
            // at the end.
            PlaceNodes(context, model, labels);
            labels.Clear();
        }
    }
}
