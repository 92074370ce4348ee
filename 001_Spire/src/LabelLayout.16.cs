/*
 * Lays out and draws a label for each data point of a chart, with one pass per series and one step
 * per category. EmitLabelGroups is the entry point. When the category axis value
 * `__nf49f21b85715087a7275ff65()` equals `spr᩻.ᜂ`, it hands the work to PlaceLabels. Otherwise it
 * builds anchor points for each point, draws each series with DrawSeriesPolygons and then passes
 * that series' label entries to PlaceItems. Both methods use the chart's rotation value to choose
 * the visiting order of series and categories. Both read every position from the same chart
 * values: the bounds of the value axis, the plot length given by `chart.ᜬ()` and a spacing derived
 * from `chart.ᜬ().ᜋ()`.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LabelLayout
{
    /// <summary>
    /// For each visible point this calls DrawLayout, then ComputeArcEndpoint with the same
    /// arguments, then PlaceItems with the resulting position. The category spacing comes from the
    /// numeric range of the category axis rather than from a simple point count.
    /// </summary>
    private static void PlaceLabels(RenderContext5 context, ChartData chart, float size, double baseValue)
    {
        AxisScaler scaler = chart.dto();
        AxisRange valueAxis = chart.ᜐ();
        AxisRange categoryAxis = chart.dtm();
        AxisRange seriesAxis = chart.ᜑ();
        // When `valueAxis.ᜋ()` is true, both bounds and the base value go through
        // `ShapeLayoutHelper.ToLog10`. The offset arithmetic further down then works entirely in
        // that converted space.
        double maxValue = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(valueAxis.__n72e339a6c48df2d7f70e5ceb()) : valueAxis.__n72e339a6c48df2d7f70e5ceb();
        double minValue = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(valueAxis.__n9ba8e90e2376b82eff7294a5()) : valueAxis.__n9ba8e90e2376b82eff7294a5();
        if (valueAxis.ᜋ())
        {
            baseValue = ShapeLayoutHelper.ToLog10(baseValue);
        }
        // These three chart values are divided by 100 before use. For example, a stored 50 becomes
        // 0.5.
        float x = chart.__ne22aa5195d3e052c35b9387e() / 100.0f;
        float y = chart.__nb90eea43b1018d208bd0d121() / 100.0f;
        float alpha = chart.__n72e339a6c48df2d7f70e5ceb() / 100.0f;
        ArrayList list = new ArrayList();
        int minAngle = (int)categoryAxis.__n72e339a6c48df2d7f70e5ceb();
        int maxAngle = (int)categoryAxis.__n9ba8e90e2376b82eff7294a5();
        ValueRange startAngleType = categoryAxis.__n7e6de8310002e8a3b1672ab1();
        // The slot count is one more than the value `LabelMetrics.ᜁ` returns for the whole axis
        // range. Each slot gets an equal share `depth` of the length `chart.ᜬ().ᜋ()`.
        int divisions = LabelMetrics.ᜁ(startAngleType, minAngle, maxAngle, chart.ᜰ()) + 1;
        float depth = chart.ᜬ().ᜋ() / divisions;
        // The two parts always add back up to `depth`. With depth 100 and alpha 0.25, innerHeight
        // is 80 and innerDepth is 20.
        float innerHeight = depth / (1.0f + alpha);
        float innerDepth = innerHeight * alpha;
        // With depth 100, x 0.5 and y 1.0, the shift is 100 * 0.5 / 2 = 25.
        float shift = depth * x / (1.0f + y);
        IList list1 = scaler.ᜆ();
        // The category loops run over `countindex` entries of this filtered list. Each entry's
        // text must parse as an integer, or `int.Parse` throws a FormatException.
        ArrayList list2 = ListFilter.ᜀ((IList)chart.dto().ᜅ(), chart.ᜰ());
        int countindex = list2.Count;
        double rotation = chart.__n8e460346e8391531988bbcb9();

        // Rotations in [0,90) or [180,270) make the series loop the outer loop. Rotations in
        // [90,180) or [270,360) make the category loop the outer one. A rotation below 0, at or
        // above 360, or NaN matches neither branch, so nothing is drawn.
        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            for (int current = 0; current < list1.Count; current++)
            {
                // Trace with three series. Current 0 gives index 2 here. A rotation of 200 turns
                // it back into 0, and a true `seriesAxis.ᜎ()` turns it into 2 again. Each flip
                // reverses the order in which the series are visited.
                int seriesIndex = list1.Count - 1 - current;
                if (rotation >= 180 && rotation < 270)
                {
                    seriesIndex = list1.Count - 1 - seriesIndex;
                }
                if (seriesAxis.ᜎ())
                {
                    seriesIndex = list1.Count - 1 - seriesIndex;
                }

                DataSeries member = (DataSeries)list1[seriesIndex];
                int markIndex = member.ablu();
                BeamGroup categories = member.ᜐ();

                for (int config = 0; config < countindex; config++)
                {
                    int categoryIndex = config;
                    // In [180,270) the categories are walked from last to first. Below 90 they are
                    // walked from first to last.
                    if (rotation >= 180 && rotation < 270)
                    {
                        categoryIndex = countindex - 1 - categoryIndex;
                    }

                    int currentAngle = int.Parse(list2[categoryIndex].ToString());
                    currentAngle = LabelMetrics.ᜀ(startAngleType, currentAngle, chart.ᜰ());
                    int points = LabelMetrics.ᜁ(startAngleType, currentAngle, (int)categoryAxis.__n9ba8e90e2376b82eff7294a5(), chart.ᜰ());
                    float angle = (float)(depth * points);
                    // The angle is the start value `chart.ᜬ().ᜂ()`, plus the slot offset, plus
                    // half of innerDepth. With depth 100, points 2, innerDepth 20 and start 0, the
                    // angle is 210.
                    float rotateAngle = chart.ᜬ().ᜂ() + angle + innerDepth / 2.0f;

                    int pointIndex = categoryIndex;
                    // When `categoryAxis.ᜎ()` is true, the point is fetched mirrored: index 0 of
                    // five reads point 4. The angle above is still computed from the unmirrored
                    // categoryIndex.
                    if (categoryAxis.ᜎ())
                    {
                        pointIndex = countindex - 1 - categoryIndex;
                    }

                    DataPoint2 point = categories.ᜁ(pointIndex);
                    // A null point, or one whose `ᜁ()` returns true, is skipped. It gets no
                    // drawing and no label entry.
                    if (point == null || point.ᜁ())
                    {
                        continue;
                    }

                    double pointValue = valueAxis.ᜁ(point.__ne22aa5195d3e052c35b9387e());
                    // The offset is the signed distance from the base value to the point value, as
                    // a fraction of the axis span, scaled to the axis length. With base 0, value
                    // 50, axis 0–100 and length 200, it is (0 - 50) / (100 - 0) * 200 = -100. An
                    // axis whose two bounds are equal divides by zero and yields infinity or NaN.
                    // As in EmitLabelGroups, the bounds and the base value are converted to log
                    // on a log axis.
                    float offset = (float)(baseValue - pointValue) / (float)(maxValue - minValue) * chart.ᜬ().ᜀ();
                    if (valueAxis.ᜎ())
                    {
                        offset = -offset;
                    }

                    DrawLayout(context, point, chart, size, offset, rotateAngle, innerHeight, shift, markIndex + 1, list1.Count);
                    PointF xy = ComputeArcEndpoint(chart, size, offset, rotateAngle, innerHeight, shift, markIndex + 1, list1.Count);
                    // The list is cleared before each add, so each PlaceItems call receives
                    // exactly one entry of mark index, point index and position.
                    list.Clear();
                    object[] array1 = new object[] { markIndex, pointIndex, xy };
                    list.Add(array1);
                    PlaceItems(context, chart, list);
                }
            }
        }
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            // In this branch the category loop is outer. The angle is computed once per category
            // and shared by every series at that category. Rotations in [270,360) reverse both
            // loops; rotations in [90,180) leave both forward.
            for (int config = 0; config < countindex; config++)
            {
                int categoryIndex = config;
                if (rotation >= 270 && rotation < 360)
                {
                    categoryIndex = countindex - 1 - categoryIndex;
                }

                int currentAngle = int.Parse(list2[categoryIndex].ToString());
                currentAngle = LabelMetrics.ᜀ(startAngleType, currentAngle, chart.ᜰ());
                int points = LabelMetrics.ᜁ(startAngleType, currentAngle, (int)categoryAxis.__n9ba8e90e2376b82eff7294a5(), chart.ᜰ());
                float angle = (float)(depth * points);
                float rotateAngle = chart.ᜬ().ᜂ() + angle + innerDepth / 2.0f;

                for (int current = 0; current < list1.Count; current++)
                {
                    int seriesIndex = current;
                    if (rotation >= 270 && rotation < 360)
                    {
                        seriesIndex = list1.Count - 1 - seriesIndex;
                    }
                    if (seriesAxis.ᜎ())
                    {
                        seriesIndex = list1.Count - 1 - seriesIndex;
                    }

                    DataSeries member = (DataSeries)list1[seriesIndex];
                    int markIndex = member.ablu();
                    BeamGroup categories = member.ᜐ();

                    int pointIndex = categoryIndex;
                    if (categoryAxis.ᜎ())
                    {
                        pointIndex = countindex - 1 - categoryIndex;
                    }

                    DataPoint2 point = categories.ᜁ(pointIndex);
                    if (point == null || point.ᜁ())
                    {
                        continue;
                    }

                    double pointValue = valueAxis.ᜁ(point.__ne22aa5195d3e052c35b9387e());
                    float offset = (float)(baseValue - pointValue) / (float)(maxValue - minValue) * chart.ᜬ().ᜀ();
                    if (valueAxis.ᜎ())
                    {
                        offset = -offset;
                    }

                    DrawLayout(context, point, chart, size, offset, rotateAngle, innerHeight, shift, markIndex + 1, list1.Count);
                    PointF xy = ComputeArcEndpoint(chart, size, offset, rotateAngle, innerHeight, shift, markIndex + 1, list1.Count);
                    list.Clear();
                    object[] array1 = new object[] { markIndex, pointIndex, xy };
                    list.Add(array1);
                    PlaceItems(context, chart, list);
                }
            }
        }
    }

    /// <summary>
    /// The `count` argument sets the number of category slots and the bound of the inner loop. The
    /// label entries and the polygon groups are gathered per series and flushed at the end of each
    /// series.
    /// </summary>
    internal static void EmitLabelGroups(RenderContext5 context, ChartData chart, float size, double baseValue, int count)
    {
        AxisScaler scaler = chart.dto();
        AxisRange valueAxis = chart.ᜐ();
        AxisRange categoryAxis = chart.dtm();

        // The method returns right after delegating, so none of the slot logic below applies in
        // that case.
        if (categoryAxis.__nf49f21b85715087a7275ff65() == spr᩻.ᜂ)
        {
            PlaceLabels(context, chart, size, baseValue);
            return;
        }

        float x = chart.__ne22aa5195d3e052c35b9387e() / 100.0f;
        float y = chart.__nb90eea43b1018d208bd0d121() / 100.0f;
        ArrayList list = new ArrayList();
        double maxValue = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(valueAxis.__n72e339a6c48df2d7f70e5ceb()) : valueAxis.__n72e339a6c48df2d7f70e5ceb();
        double minValue = valueAxis.ᜋ() ? ShapeLayoutHelper.ToLog10(valueAxis.__n9ba8e90e2376b82eff7294a5()) : valueAxis.__n9ba8e90e2376b82eff7294a5();
        if (valueAxis.ᜋ())
        {
            baseValue = ShapeLayoutHelper.ToLog10(baseValue);
        }

        // Centered layouts give each of the `count` categories its own slot. Otherwise there are
        // `count` - 1 gaps. A single category would yield 0, which is raised to 1 to keep the
        // division below finite; with count 5, not centered, divisions is 4.
        bool centered = categoryAxis.ᜌ() || chart.__n7e6de8310002e8a3b1672ab1();
        int divisions;
        if (centered)
        {
            divisions = count;
        }
        else
        {
            divisions = count - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        float depth = chart.ᜬ().ᜋ() / divisions;
        // With chart length 400 over four divisions, depth is 100. With x 0.5 and y 1.0, the shift
        // is then 25.
        float shift = depth * x / (1.0f + y);
        ArrayList groups = new ArrayList();
        var itemCollection = scaler.ᜆ();
        double rotation = chart.__n8e460346e8391531988bbcb9();

        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            for (int current = 0; current < itemCollection.Count; current++)
            {
                // The series order follows the same flips as in PlaceLabels. Here the flag is read
                // directly from `chart.ᜑ()` instead of from a local.
                int seriesIndex = itemCollection.Count - 1 - current;
                if (rotation >= 180 && rotation < 270)
                {
                    seriesIndex = itemCollection.Count - 1 - seriesIndex;
                }
                if (chart.ᜑ().ᜎ())
                {
                    seriesIndex = itemCollection.Count - 1 - seriesIndex;
                }

                var currentRow = (DataSeries)itemCollection[seriesIndex];
                var markIndex = currentRow.ablu();
                var category = currentRow.ᜐ();

                for (int config = 0; config < count; config++)
                {
                    int position = config;
                    if (rotation >= 180 && rotation < 270)
                    {
                        position = count - 1 - position;
                    }

                    // With depth 100, position 2 and start 0, the angle is 200, or 250 when
                    // centered, which places it mid-slot.
                    float angle = depth * position;
                    angle = chart.ᜬ().ᜂ() + angle;
                    if (centered)
                    {
                        angle += depth / 2.0f;
                    }

                    int pointIndex = position;
                    if (categoryAxis.ᜎ())
                    {
                        pointIndex = count - 1 - position;
                    }

                    DataPoint2 point = category.ᜁ(pointIndex);
                    if (point == null || point.ᜁ())
                    {
                        // A null is added so that groups keeps one slot per category, in visiting
                        // order. DrawSeriesPolygons therefore sees the gaps. No label entry is
                        // added for these points.
                        groups.Add(null);
                        continue;
                    }

                    double pointValue = valueAxis.ᜁ(point.__ne22aa5195d3e052c35b9387e());
                    float line = (float)(baseValue - pointValue) / (float)(maxValue - minValue) * chart.ᜬ().ᜀ();
                    if (valueAxis.ᜎ())
                    {
                        line = -line;
                    }

                    object[] group = new object[2];
                    group[0] = point;
                    group[1] = CreateAnchorPoints(context, chart, size, line, angle, shift, markIndex + 1, itemCollection.Count);
                    groups.Add(group);

                    // Index 1 of the anchor array is chosen when the rotation is in [90,270);
                    // otherwise index 0. For example, 200 picks 1 and 45 picks 0. The array from
                    // CreateAnchorPoints must therefore hold at least two points in that range.
                    int anchorIndex = 0;
                    if (rotation >= 90 && rotation < 270)
                    {
                        anchorIndex = 1;
                    }

                    object[] entry = new object[] { markIndex, pointIndex, ((PointF[])group[1])[anchorIndex] };
                    list.Add(entry);
                }

                // A series' polygons are drawn before its labels are placed. Both collections are
                // emptied afterwards, so the next series starts fresh.
                DrawSeriesPolygons(context, chart, (IList)groups);
                groups.Clear();
                PlaceItems(context, chart, list);
                list.Clear();
            }
        }
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            // Here the series run forward for [90,180) and backward for [270,360), before the
            // `ᜑ().ᜎ()` flip. The categories stay the inner loop, unlike in PlaceLabels.
            for (int current = 0; current < itemCollection.Count; current++)
            {
                int seriesIndex = current;
                if (rotation >= 270 && rotation < 360)
                {
                    seriesIndex = itemCollection.Count - 1 - seriesIndex;
                }
                if (chart.ᜑ().ᜎ())
                {
                    seriesIndex = itemCollection.Count - 1 - seriesIndex;
                }

                var currentRow = (DataSeries)itemCollection[seriesIndex];
                var markIndex = currentRow.ablu();
                var category = currentRow.ᜐ();

                for (int config = 0; config < count; config++)
                {
                    int position = config;
                    if (rotation >= 270 && rotation < 360)
                    {
                        position = count - 1 - position;
                    }

                    float angle = depth * position;
                    angle = chart.ᜬ().ᜂ() + angle;
                    if (centered)
                    {
                        angle += depth / 2.0f;
                    }

                    int pointIndex = position;
                    if (categoryAxis.ᜎ())
                    {
                        pointIndex = count - 1 - position;
                    }

                    DataPoint2 point = category.ᜁ(pointIndex);
                    if (point == null || point.ᜁ())
                    {
                        groups.Add(null);
                        continue;
                    }

                    double pointValue = valueAxis.ᜁ(point.__ne22aa5195d3e052c35b9387e());
                    float line = (float)(baseValue - pointValue) / (float)(maxValue - minValue) * chart.ᜬ().ᜀ();
                    if (valueAxis.ᜎ())
                    {
                        line = -line;
                    }

                    object[] group = new object[2];
                    group[0] = point;
                    group[1] = CreateAnchorPoints(context, chart, size, line, angle, shift, markIndex + 1, itemCollection.Count);
                    groups.Add(group);

                    int anchorIndex = 0;
                    if (rotation >= 90 && rotation < 270)
                    {
                        anchorIndex = 1;
                    }

                    object[] entry = new object[] { markIndex, pointIndex, ((PointF[])group[1])[anchorIndex] };
                    list.Add(entry);
                }

                DrawSeriesPolygons(context, chart, (IList)groups);
                groups.Clear();
                PlaceItems(context, chart, list);
                list.Clear();
            }
        }
    }
}
