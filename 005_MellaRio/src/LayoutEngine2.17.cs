/*
 * Decides whether a chart's category axis should be treated as a date axis, then builds date-based
 * category values, bounds and tick marks for it. MatchesCellFilter and IsRangeCriteriaMet each
 * read the axis group's category labels and levels, and then the first label's number format and
 * the runtime types of the label values. FillAggregateCells then converts labels to integer
 * serials (via ConvertToInt), writes them into every series point, sets any automatic minimum,
 * maximum and base unit, calls ArrangeTiles, and only then rebuilds the tick list from the final
 * bounds.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class LayoutEngine2
{
    private static bool MatchesCellFilter(ValueAxis axis)
    {
        // An explicit category type decides the answer outright, and only Date passes; label
        // inspection below runs only for Automatic.
        if (axis.GetCategoryType() != Orientation3.Automatic)
        {
            return axis.GetCategoryType() == Orientation3.Date;
        }

        ChartModel chart = axis.GetChart();
        ArrayList labels;
        ArrayList[] levels;
        if (axis.GetAxisGroup() != 0)
        {
            labels = chart.GetCategoryData().GetSecondaryLabels();
            levels = chart.GetCategoryData().GetSecondaryLevels();
        }
        else
        {
            labels = chart.GetCategoryData().GetPrimaryLabels();
            levels = chart.GetCategoryData().GetPrimaryLevels();
        }

        // Multi-level categories are never accepted here.
        if (levels != null)
        {
            return false;
        }
        if (labels.Count <= 0)
        {
            return false;
        }

        // Only the first label's number format is checked, so the loop below starts at index 1 and
        // checks only the value types of the remaining labels.
        LabelItem2 first = (LabelItem2)labels[0];
        if (!first.HasNumberFormat())
        {
            return false;
        }
        if (!ContainsWildcardText(first.GetNumberFormat()))
        {
            return false;
        }

        bool allValid = true;
        bool allHidden = true;
        // With a single label the loop never runs, allHidden stays true and the result is false;
        // at least one visible label after the first is required.
        for (int i = 1; i < labels.Count; i++)
        {
            LabelItem2 label = (LabelItem2)labels[i];
            if (label.IsHidden())
            {
                continue;
            }

            // An empty string counts as missing, so a blank visible label rejects the whole axis
            // rather than being skipped like a hidden one.
            bool isEmpty = label.GetValue() == null || label.GetValue().Equals("");
            allHidden = false;
            if (isEmpty)
            {
                allValid = false;
                break;
            }

            bool isNumeric = false;
            // Only these four runtime types are accepted; a numeric string such as "45000" fails
            // even if it would parse.
            switch (Type.GetTypeCode(label.GetValue().GetType()))
            {
                case TypeCode.Boolean:
                case TypeCode.Int32:
                case TypeCode.Double:
                case TypeCode.DateTime:
                    isNumeric = true;
                    break;
            }
            if (!isNumeric)
            {
                allValid = false;
                break;
            }
        }

        if (!allValid)
        {
            return false;
        }
        if (allHidden)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Lower-cases the format so the substring tests ignore case, then applies them in order: a hit
    /// on either of the first two lookups gives true, a miss on the third gives false, a hit on the
    /// fourth or fifth gives false, and otherwise the result is true.
    /// </summary>
    private static bool ContainsWildcardText(string text)
    {
        if (text == null)
        {
            return false;
        }

        text = text.ToLower();
        if (text.IndexOf(RecordTableEnumerator.GetString("", 4)) != -1)
        {
            return true;
        }
        if (text.IndexOf(RecordTableEnumerator.GetString("", 4)) != -1)
        {
            return true;
        }
        if (text.IndexOf(RecordTableEnumerator.GetString("", 4)) == -1)
        {
            return false;
        }
        if (text.IndexOf(RecordTableEnumerator.GetString("", 4)) != -1)
        {
            return false;
        }
        if (text.IndexOf(RecordTableEnumerator.GetString("", 4)) != -1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Unlike MatchesCellFilter, this rejects only Text, so Date and other explicit types fall
    /// through to the label checks.
    /// </summary>
    private static bool IsRangeCriteriaMet(ValueAxis axis)
    {
        if (axis.GetCategoryType() == Orientation3.Text)
        {
            return false;
        }

        ChartModel chart = axis.GetChart();
        ArrayList labels;
        ArrayList[] levels;
        if (axis.GetAxisGroup() != 0)
        {
            labels = chart.GetCategoryData().GetSecondaryLabels();
            levels = chart.GetCategoryData().GetSecondaryLevels();
        }
        else
        {
            labels = chart.GetCategoryData().GetPrimaryLabels();
            levels = chart.GetCategoryData().GetPrimaryLevels();
        }

        if (levels != null)
        {
            return false;
        }

        bool isDate = ValueListContains(labels, axis.GetCategoryType());
        // With an explicit (non-Text) category type, an axis with no labels is still accepted;
        // under Automatic the label check alone decides.
        if (axis.GetCategoryType() != Orientation3.Automatic)
        {
            if (isDate)
            {
                return true;
            }
            return labels.Count <= 0;
        }
        return isDate;
    }

    /// <summary>
    /// The first label's format gates the check unless the caller already forces Date; an empty
    /// list is always false, even when categoryType is Date.
    /// </summary>
    private static bool ValueListContains(ArrayList labels, Orientation3 categoryType)
    {
        if (labels.Count <= 0)
        {
            return false;
        }

        LabelItem2 first = (LabelItem2)labels[0];
        bool hasDateFormat = first.HasNumberFormat() && ContainsWildcardText(first.GetNumberFormat());
        if (!hasDateFormat && categoryType != Orientation3.Date)
        {
            return false;
        }

        bool result = true;
        // Unlike MatchesCellFilter this loop starts at index 0, and if every label is hidden or
        // skipped, result stays true.
        for (int i = 0; i < labels.Count; i++)
        {
            LabelItem2 label = (LabelItem2)labels[i];
            if (label.IsHidden())
            {
                continue;
            }
            // Labels whose text equals this lookup string are skipped like hidden ones instead of
            // failing the check.
            if (label.GetValue() != null && label.GetValue().ToString().Equals(RecordTableEnumerator.GetString("", 8)))
            {
                continue;
            }

            bool isEmpty = label.GetValue() == null || label.GetValue().Equals("");
            if (isEmpty)
            {
                result = false;
                break;
            }

            bool isNumeric = false;
            switch (Type.GetTypeCode(label.GetValue().GetType()))
            {
                case TypeCode.Boolean:
                case TypeCode.Int32:
                case TypeCode.Double:
                case TypeCode.DateTime:
                    isNumeric = true;
                    break;
            }
            if (!isNumeric)
            {
                result = false;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns true only for the six line kinds listed, with or without markers, stacked or 100%
    /// stacked.
    /// </summary>
    private static bool IsSpecialValueKind(ElementKind2 kind)
    {
        switch (kind)
        {
            case ElementKind2.Line:
            case ElementKind2.LineStacked:
            case ElementKind2.LineStacked100:
            case ElementKind2.LineMarkers:
            case ElementKind2.LineMarkersStacked:
            case ElementKind2.LineMarkersStacked100:
                return true;
        }
        return false;
    }

    private static void FillAggregateCells(RenderContext context, ValueAxis axis, Rectangle bounds, ElementKind2 kind, SeriesCollection seriesCollection, bool flag)
    {
        ChartModel chart = axis.GetChart();
        ArrayList ticks = axis.TickValues;
        ArrayList labels;
        if (axis.GetAxisGroup() != 0)
        {
            labels = chart.GetCategoryData().GetSecondaryLabels();
        }
        else
        {
            labels = chart.GetCategoryData().GetPrimaryLabels();
        }

        // Labels beyond the largest category group are removed from the returned list itself, so
        // later index j lines up with point positions.
        int maxCount = GetMaxGroupSize(seriesCollection.GetCategoryGroups());
        bool useIndices = false;
        if (labels.Count == 0)
        {
            useIndices = true;
        }

        ArrayList serials = new ArrayList();
        if (labels.Count > 0)
        {
            if (maxCount < labels.Count)
            {
                labels.RemoveRange(maxCount, labels.Count - maxCount);
            }

            // Iterates over a clone because the loop may clear the list it reads.
            ArrayList copy = (ArrayList)labels.Clone();
            for (int i = 0; i < copy.Count; i++)
            {
                LabelItem2 label = (LabelItem2)copy[i];
                int serial = ConvertToInt(label.GetValue(), axis.GetChart().IsDate1904());
                // ConvertToInt signals failure with -10000, so any negative serial is treated as
                // unconvertible. A hidden label with such a value is left out of serials but stays
                // in labels; a visible one discards all real labels in favour of index labels.
                if (serial < 0)
                {
                    if (label.IsHidden())
                    {
                        continue;
                    }
                    useIndices = true;
                    serials.Clear();
                    labels.Clear();
                    break;
                }
                serials.Add(serial);
            }
        }

        if (useIndices)
        {
            string text;
            if (axis.GetBaseUnit() == AxisScale.Days)
            {
                text = RecordTableEnumerator.GetString("", 12);
            }
            else if (axis.GetBaseUnit() == AxisScale.Months)
            {
                text = RecordTableEnumerator.GetString("", 12);
            }
            else
            {
                text = RecordTableEnumerator.GetString("", 12);
            }

            // Synthetic labels run 1..maxCount, so with maxCount 3 the serials become 1, 2, 3 and
            // each label gets the text chosen above.
            for (int index = 1; index <= maxCount; index++)
            {
                LabelItem2 label = new LabelItem2(null, (object)index);
                label.SetSourceLinked(false);
                label.SetValue(text);
                labels.Add(label);
                serials.Add(index);
            }
        }

        for (int i = 0; i < seriesCollection.Count; i++)
        {
            DataSeries series = seriesCollection.GetSeries(i);
            for (int j = 0; j < labels.Count; j++)
            {
                // Points missing at index j are skipped, so series shorter than the label list
                // keep their remaining points untouched.
                DataPoint3 point = series.GetPoints().GetPointAt(j);
                if (point == null)
                {
                    continue;
                }
                LabelItem2 label = (LabelItem2)labels[j];
                int serial = ConvertToInt(label.GetValue(), axis.GetChart().IsDate1904());
                point.SetCategoryValue(serial);
            }
        }

        // Sorting gives the extremes at the ends and gives GetDatePeriodKind the ascending order
        // it compares consecutive entries in.
        ArrayList sorted = new ArrayList();
        sorted.AddRange(serials);
        sorted.Sort();

        if (axis.IsAutoMaximum())
        {
            // Automatic bounds are snapped with DashPainter.GetPeriodStart for the current base
            // unit; this happens before the base unit itself may be recomputed below.
            axis.SetMaximum(DashPainter.GetPeriodStart(axis.GetBaseUnit(), (int)sorted[sorted.Count - 1], chart.IsDate1904()));
        }
        if (axis.IsAutoMinimum())
        {
            axis.SetMinimum(DashPainter.GetPeriodStart(axis.GetBaseUnit(), (int)sorted[0], chart.IsDate1904()));
        }
        if (axis.IsAutoBaseUnit())
        {
            AxisScale baseUnit = GetDatePeriodKind(sorted, chart.IsDate1904());
            axis.SetBaseUnit(baseUnit);
        }

        // Bounds and base unit must be final before ArrangeTiles runs and before the ticks are
        // rebuilt from GetMinimum and GetMaximum.
        ArrangeTiles(context, axis, bounds, kind, flag, useIndices);

        int minimum = (int)axis.GetMinimum();
        int maximum = (int)axis.GetMaximum();
        int current = minimum;
        ticks.Clear();
        ticks.Add(minimum);
        current = DashPainter.AddDateUnits(axis.GetBaseUnit(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), current, chart.IsDate1904());
        // Ticks include the maximum when a step lands exactly on it: if each step adds 10, a
        // minimum of 100 and a maximum of 130 give 100, 110, 120, 130.
        while (maximum - current >= 0)
        {
            ticks.Add(current);
            current = DashPainter.AddDateUnits(axis.GetBaseUnit(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), current, chart.IsDate1904());
        }
    }

    /// <summary>
    /// Scans consecutive pairs: any gap under 28 days gives Days, and a gap under one year gives
    /// Months only while the result is still Years. For example, 1 Jan, 1 Feb and 1 Mar (31- and
    /// 29-day gaps) give Months. Once Days is set it stays, and fewer than two serials give Years.
    /// </summary>
    private static AxisScale GetDatePeriodKind(IList serials, bool date1904)
    {
        AxisScale result = AxisScale.Years;
        int dayLimit = 28;
        for (int i = 0; i < serials.Count - 1; i++)
        {
            DateTime current = DashPainter.ToDateTime((int)serials[i], date1904);
            DateTime next = DashPainter.ToDateTime((int)serials[i + 1], date1904);
            if (current.AddDays(dayLimit) > next)
            {
                result = AxisScale.Days;
            }
            else if (current.AddYears(1) > next && result == AxisScale.Years)
            {
                result = AxisScale.Months;
            }
        }
        return result;
    }

    internal static int ConvertToInt(object value, bool date1904)
    {
        // -10000 is both the null result and the fallback handed to MathUtil.ParseInt, which
        // callers detect as a negative serial.
        int invalid = -10000;
        if (value == null)
        {
            return invalid;
        }

        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Boolean:
            case TypeCode.Int32:
            case TypeCode.Double:
                // Convert.ToInt32 maps true to 1 and rounds doubles to the nearest integer, with
                // ties going to the even one, so 2.5 becomes 2 and 3.5 becomes 4.
                return Convert.ToInt32(value);
            case TypeCode.DateTime:
                DateTime date = Convert.ToDateTime(value);
                // DateTime values become serial day numbers under the chart's 1900 or 1904 date
                // system.
                return DashPainter.ToSerialNumber(date, date1904);
            default:
                return MathUtil.ParseInt(value, invalid);
        }
    }
}
