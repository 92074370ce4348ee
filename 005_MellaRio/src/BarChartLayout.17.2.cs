/*
 * Turns each series' data points into vertical shapes and then places their labels. PlaceItems
 * sizes each shape from its value relative to baseValue, builds its outline through GetArcPoints,
 * and draws one series at a time through DrawPolygonSequence. After each series it hands a list of
 * anchor points to ApplyLabelBounds. The chart rotation and the axis reversal flags set the order
 * in which series and categories are visited. InsertItemByRange keeps a list ordered by a rounded
 * key, and the two Find methods map a horizontal position to a corner point for the current
 * rotation octant.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// The shapes and lowerArr lists are reused for every series and cleared after each pass, so
    /// each draw and label call sees only the current series. The baseValue parameter is reassigned
    /// to its log10 value on a logarithmic axis.
    /// </summary>
    private static void PlaceItems(RenderContext context, ChartModel chart, float depth, double baseValue)
    {
        DataSeries lvm = chart.GetSeries();

        AxisScale slm = chart.GetValueAxis();
        AxisScale ylm = chart.GetCategoryAxis();
        AxisScale klm = chart.GetSeriesAxis();

        // Both ratios arrive as percentages, so a width ratio of 80 becomes 0.8 and a gap ratio of
        // 25 becomes 0.25.
        float widthRatio = chart.GetWidthRatio() / 100f;
        float gapRatio = chart.GetGapRatio() / 100f;

        ArrayList lowerArr = new ArrayList();
        // On a logarithmic value axis the bounds and the base are moved into log10 space, so
        // heights stay linear against the value returned by TransformValue.
        double maxValue = slm.IsLogarithmic() ? MathUtil2.Log10(slm.GetMaximum()) : slm.GetMaximum();
        double minValue = slm.IsLogarithmic() ? MathUtil2.Log10(slm.GetMinimum()) : slm.GetMinimum();
        baseValue = slm.IsLogarithmic() ? MathUtil2.Log10(baseValue) : baseValue;

        ValueRange range = ylm.GetRange();
        int minimum = (int)ylm.GetMinimum();
        int maximum = (int)ylm.GetMaximum();

        // When true, each shape is centred in its slot and one extra slot is reserved so the last
        // category still fits.
        bool sinalos = ylm.HasOffset() || chart.IsBetweenCategories();

        int slotCount;
        if (sinalos)
        {
            // The offset between maximum and minimum counts gaps between categories, so one is
            // added to count slots instead, for example 0 to 4 giving 5 slots.
            slotCount = ScaleMath.GetSlotOffset(range, maximum, minimum, chart.IsIndexBased()) + 1;
        }
        else
        {
            slotCount = ScaleMath.GetSlotOffset(range, maximum, minimum, chart.IsIndexBased());
            // A zero offset would make the slot width at the next step a division by zero, so at
            // least one slot is kept.
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // Worked example: a plot width of 400 over 4 slots gives 100 per slot, and a width ratio
        // of 0.8 with a gap ratio of 0.25 gives a shape width of 100 × 0.8 / 1.25 = 64.
        float timwid = chart.GetPlotArea().GetWidth() / slotCount;
        float lowwid = timwid * widthRatio / (1f + gapRatio);

        ArrayList shapes = new ArrayList();
        IList days = lvm.GetSeriesList();
        // Labels are read back with int.Parse below, so a category label that is not an integer
        // throws FormatException there.
        ArrayList labels = ListHelper.ToLabelList((IList)chart.GetSeries().GetCategories(), chart.IsIndexBased());
        int elements = labels.Count;

        // Any rotation outside 0–359 matches neither branch, and nothing is drawn or labelled.
        if ((chart.GetRotation() >= 0 && chart.GetRotation() < 90)
            || (chart.GetRotation() >= 180 && chart.GetRotation() < 270))
        {
            for (int cr = 0; cr < days.Count; cr++)
            {
                // Series are visited from last to first, flipped back for rotations 180–269, and
                // flipped again when the series axis is reversed. With 3 series and cr 0, dayDex
                // is 2, becomes 0 at 180–269, and returns to 2 if that axis is also reversed.
                int dayDex = days.Count - 1 - cr;
                if (chart.GetRotation() >= 180 && chart.GetRotation() < 270)
                {
                    dayDex = days.Count - 1 - dayDex;
                }
                if (klm.IsReversed())
                {
                    dayDex = days.Count - 1 - dayDex;
                }

                DataSeries2 step = (DataSeries2)days[dayDex];
                int seriesIndex = step.GetIndex();
                ItemCollection kstep = step.GetPoints();

                for (int i = 0; i < elements; i++)
                {
                    int labelDex = i;
                    // For rotations 180–269 the categories are walked in reverse as well.
                    if (chart.GetRotation() >= 180 && chart.GetRotation() < 270)
                    {
                        labelDex = elements - 1 - labelDex;
                    }

                    int lab_num = int.Parse(labels[labelDex].ToString());
                    // The label number becomes a category index and then a slot count from the
                    // axis minimum, which fixes the left edge at left plus slot width × that
                    // count.
                    lab_num = ScaleMath.ToCategoryIndex(range, lab_num, chart.IsIndexBased());
                    int lab_wid = ScaleMath.GetSlotOffset(range, lab_num, (int)ylm.GetMinimum(), chart.IsIndexBased());
                    float columnOffset = (float)(timwid * lab_wid);
                    float position = chart.GetPlotArea().GetLeft() + columnOffset;
                    if (sinalos)
                    {
                        position += timwid / 2f;
                    }

                    int pointDex = labelDex;
                    // Reversing the category axis changes which point is read but not where it is
                    // drawn. With 5 elements, labelDex 1 reads point 3.
                    if (ylm.IsReversed())
                    {
                        pointDex = elements - 1 - labelDex;
                    }

                    DataPoint3 lab = kstep.GetPoint(pointDex);
                    if (lab == null || lab.IsEmpty())
                    {
                        // No label anchor is recorded for an empty point, so lowerArr can hold
                        // fewer entries than shapes.
                        shapes.Add(null);
                        continue;
                    }

                    double scaled = slm.TransformValue(lab.GetValue());
                    // The height is the base minus the value, as a fraction of the axis span,
                    // times the plot height. With base 0, value 50, span 0–100 and height 200, the
                    // result is −100. A reversed value axis flips the sign.
                    float height = (float)(baseValue - scaled) / (float)(maxValue - minValue) * chart.GetPlotArea().GetHeight();
                    if (slm.IsReversed())
                    {
                        height = -height;
                    }

                    object[] obj = new object[2];
                    obj[0] = lab;
                    // GetArcPoints is given a 1-based series position together with the total
                    // series count.
                    obj[1] = GetArcPoints(context, chart, depth, height, position, lowwid, seriesIndex + 1, days.Count);
                    shapes.Add(obj);

                    // The chosen outline point anchors the label: index 1 for rotations 90–269,
                    // otherwise index 0.
                    int corner = 0;
                    if (chart.GetRotation() >= 90 && chart.GetRotation() < 270)
                    {
                        corner = 1;
                    }

                    // Each entry holds the series index, point index and anchor point, in the
                    // order ApplyLabelBounds unpacks them.
                    lowerArr.Add(new object[] { seriesIndex, pointDex, ((PointF[])obj[1])[corner] });
                }

                // Each series is drawn and labelled before the next series is built, and the lists
                // are emptied between series.
                DrawPolygonSequence(context, chart, shapes);
                shapes.Clear();
                ApplyLabelBounds(context, chart, lowerArr);
                lowerArr.Clear();
            }
        }
        else if ((chart.GetRotation() >= 90 && chart.GetRotation() < 180)
            || (chart.GetRotation() >= 270 && chart.GetRotation() < 360))
        {
            // For this rotation range, series run from first to last, reversed for 270–359, and
            // reversed again when the series axis is reversed.
            for (int day = 0; day < days.Count; day++)
            {
                int dayDex = day;
                if (chart.GetRotation() >= 270 && chart.GetRotation() < 360)
                {
                    dayDex = days.Count - 1 - dayDex;
                }
                if (klm.IsReversed())
                {
                    dayDex = days.Count - 1 - dayDex;
                }

                DataSeries2 step = (DataSeries2)days[dayDex];
                int seriesIndex = step.GetIndex();
                ItemCollection kstep = step.GetPoints();

                for (int i = 0; i < elements; i++)
                {
                    int labelDex = i;
                    // For rotations 270–359 the categories are also walked in reverse.
                    if (chart.GetRotation() >= 270 && chart.GetRotation() < 360)
                    {
                        labelDex = elements - 1 - labelDex;
                    }

                    int lab_num = int.Parse(labels[labelDex].ToString());
                    lab_num = ScaleMath.ToCategoryIndex(range, lab_num, chart.IsIndexBased());
                    int lab_wid = ScaleMath.GetSlotOffset(range, lab_num, (int)ylm.GetMinimum(), chart.IsIndexBased());
                    float columnOffset = (float)(timwid * lab_wid);
                    float position = chart.GetPlotArea().GetLeft() + columnOffset;
                    if (sinalos)
                    {
                        position += timwid / 2f;
                    }

                    int pointDex = labelDex;
                    if (ylm.IsReversed())
                    {
                        pointDex = elements - 1 - labelDex;
                    }

                    DataPoint3 lab = kstep.GetPoint(pointDex);
                    if (lab == null || lab.IsEmpty())
                    {
                        // Empty points keep a null placeholder here too, so the shape list keeps
                        // one entry per category slot.
                        shapes.Add(null);
                        continue;
                    }

                    double scaled = slm.TransformValue(lab.GetValue());
                    float height = (float)(baseValue - scaled) / (float)(maxValue - minValue) * chart.GetPlotArea().GetHeight();
                    if (slm.IsReversed())
                    {
                        height = -height;
                    }

                    object[] obj = new object[2];
                    obj[0] = lab;
                    obj[1] = GetArcPoints(context, chart, depth, height, position, lowwid, seriesIndex + 1, days.Count);
                    shapes.Add(obj);

                    // Within this branch, rotations 90–179 pick outline point 1 and rotations
                    // 270–359 pick point 0.
                    int corner = 0;
                    if (chart.GetRotation() >= 90 && chart.GetRotation() < 270)
                    {
                        corner = 1;
                    }

                    lowerArr.Add(new object[] { seriesIndex, pointDex, ((PointF[])obj[1])[corner] });
                }

                DrawPolygonSequence(context, chart, shapes);
                shapes.Clear();
                ApplyLabelBounds(context, chart, lowerArr);
                lowerArr.Clear();
            }
        }
    }

    /// <summary>
    /// Items carry floats at indexes 2 and 3, whose sum is rounded half up to an integer key. For
    /// example, 10.2 + 3.4 + 0.5 truncates to 14. A negative chart direction keeps keys ascending,
    /// otherwise descending, and an empty list just takes the item.
    /// </summary>
    private static void InsertItemByRange(double value, object[] item, ArrayList items, AxisScale scale)
    {
        ChartModel owner = scale.GetChart();
        int key = (int)((float)item[2] + (float)item[3] + 0.5);

        if (items.Count == 0)
        {
            items.Add(item);
            return;
        }

        for (int r = 0; r < items.Count; r++)
        {
            object[] other = (object[])items[r];
            int otherKey = (int)((float)other[2] + (float)other[3] + 0.5);

            if (owner.GetDirection() < 0)
            {
                if (key < otherKey)
                {
                    items.Insert(r, item);
                    return;
                }
                if (key == otherKey)
                {
                    // On a key tie, the sign of value decides whether the item goes before or
                    // after the match, and a reversed scale inverts that choice.
                    bool before = scale.IsReversed() ? value < 0d : value > 0d;
                    items.Insert(before ? r : r + 1, item);
                    return;
                }
            }
            else
            {
                if (key > otherKey)
                {
                    items.Insert(r, item);
                    return;
                }
                if (key == otherKey)
                {
                    bool before = scale.IsReversed() ? value > 0d : value < 0d;
                    items.Insert(before ? r : r + 1, item);
                    return;
                }
            }

            // Reaching the last element without an earlier insert means the item belongs at the
            // end.
            if (r == items.Count - 1)
            {
                items.Add(item);
                return;
            }
        }
    }

    /// <summary>
    /// The rotation is split into 45-degree octants, which choose how far across the width to shift
    /// the position. Octants 1, 2, 5 and 6 also halve the gap. Rotations outside 0–404 match no
    /// case, so the shift is 0 and the gap is unchanged.
    /// </summary>
    private static PointF FindFreePosition(ChartModel chart, float position, float width, float start, float gap)
    {
        float angle;
        float fpos;
        int pos = chart.GetRotation() / 45;
        float ret = 0f;
        switch (pos)
        {
            case 0:
                ret = width / 2f;
                break;
            case 1:
                ret = width;
                gap /= 2f;
                break;
            case 2:
                ret = width;
                gap /= 2f;
                break;
            case 3:
                ret = width / 2f;
                break;
            case 4:
                ret = width / 2f;
                break;
            case 5:
                ret = 0f;
                gap /= 2f;
                break;
            case 6:
                ret = 0f;
                gap /= 2f;
                break;
            case 7:
                ret = width / 2f;
                break;
            case 8:
                ret = width / 2f;
                break;
        }
        // The distance from the plot centre, doubled, is passed as the angle, and the side of the
        // centre selects corner 0 or 1. With centre 200, position 150 and width 50, the shifted
        // position is 175, giving angle 50 and corner 0.
        fpos = chart.GetPlotArea().GetCenter();
        position = position + ret;
        if (position <= fpos)
        {
            angle = 2f * (fpos - position);
            return GetCornerPoint(chart, start + gap, angle, 0f, 0);
        }
        angle = 2f * (position - fpos);
        return GetCornerPoint(chart, start + gap, angle, 0f, 1);
    }

    /// <summary>
    /// This follows the same octant scheme as FindFreePosition. Octants 1, 2, 5 and 6 drop the
    /// offset, and octants 3 and 4 move the result to corners 3 and 2 instead of 0 and 1.
    /// </summary>
    internal static PointF FindPositionWithGap(ChartModel chart, float position, float width, float offset, float start, float gap)
    {
        float shift = 0f;
        int side = 0;
        float fpos;
        float angle;
        int corner;
        int pos = chart.GetRotation() / 45;
        switch (pos)
        {
            case 0:
                shift = width / 2f;
                break;
            case 1:
                shift = width;
                offset = 0f;
                break;
            case 2:
                shift = width;
                offset = 0f;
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
                shift = 0f;
                offset = 0f;
                break;
            case 6:
                shift = 0f;
                offset = 0f;
                break;
            case 7:
                shift = width / 2f;
                break;
            case 8:
                shift = width / 2f;
                break;
        }
        fpos = chart.GetPlotArea().GetCenter();
        position = position + shift;
        if (position <= fpos)
        {
            angle = 2f * (fpos - position);
            corner = side != 0 ? 3 : 0;
        }
        else
        {
            angle = 2f * (position - fpos);
            corner = side != 0 ? 2 : 1;
        }

        // Unlike FindFreePosition, the gap is halved here for every rotation.
        return GetCornerPoint(chart, start + gap / 2f, angle, offset, corner);
    }

    /// <summary>
    /// Each entry's point becomes the label's centre. The label is measured, a rectangle of that
    /// size is centred on the point, and its frame is refreshed before the resulting layout bounds
    /// are passed to UpdateLabel.
    /// </summary>
    internal static void ApplyLabelBounds(RenderContext context, ChartModel chart, ArrayList items)
    {
        DataSeries series = chart.GetSeries();
        for (int index = 0; index < items.Count; index++)
        {
            object[] entry = (object[])items[index];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            PointF center = (PointF)entry[2];
            LabelItem label = series.GetSeriesAt(seriesIndex).GetPoints().GetPoint(pointIndex).GetLabel();
            // The plot width is truncated to an int before it is passed as the measuring limit.
            SizeF size = LabelLayout.MeasureLabel(context, chart.GetCategoryAxis(), series, seriesIndex, pointIndex, (int)chart.GetPlotArea().GetWidth());
            // For example, a centre of (100, 50) and a size of 40 × 20 give a top-left corner of
            // (80, 40).
            float left = center.X - size.Width / 2f;
            float top = center.Y - size.Height / 2f;
            label.GetFrame().Bounds = new Rectangle(MathUtil2.ToCoordinate(left), MathUtil2.ToCoordinate(top), MathUtil2.ToExtent(size.Width), MathUtil2.ToExtent(size.Height));
            label.GetFrame().Refresh();
            LabelLayout.UpdateLabel(context, chart.GetCategoryAxis(), series, seriesIndex, pointIndex, label.GetFrame().LayoutBounds);
        }
    }
}
