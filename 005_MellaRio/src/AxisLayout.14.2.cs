/*
 * Builds the category labels and the axis scale for a chart axis before it is drawn. ExportRange
 * is the entry point. For bracket chart types without combined series, it computes a numeric range
 * and hands it to LayoutRow. For combined axes, it splits the series and may lay out only the
 * combined range. For date axes, it hands off to FillSheetRegion. Otherwise, it fills labels from
 * category values or 1-based positions and numbers each series' category points. AssignColumnType
 * and IsUniformType can change the axis's category kind, which ExportRange reads straight
 * afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct AxisLayout
{
    /// <summary>
    /// Clears and refills labels, then leaves the axis scaled to whole-number categories: minimum
    /// 1, major unit 1. It returns early on the bracket, combined-format and date-category paths.
    /// </summary>
    internal static void ExportRange(RenderContext renderContext, ChartAxis axis, ArrayList labels, Rectangle bounds, ChartType chartType, SeriesCollection seriesCollection, bool fitToBounds)
    {
        labels.Clear();
        LayoutContext context = axis.GetContext();
        // The largest child count across all points; it caps how many category labels are emitted
        // and sets the axis maximum.
        int maxCount = MaxChildCount(seriesCollection.GetAllPoints());
        if (IsBracketChar(chartType) && !axis.HasCombinedSeries)
        {
            double minimum;
            double maximum;
            // This first range is used only to detect an all-zero line chart, which gets a major
            // unit of 1.
            ComputeRange(seriesCollection.GetAllPoints(), out minimum, out maximum, axis);
            if (chartType == ChartType.Line && minimum == 0 && maximum == 0)
            {
                axis.SetMajorUnit(1);
            }
            for (int i = 0; i < seriesCollection.Count; i++)
            {
                DataSeries series = seriesCollection.GetSeries(i);
                double seriesMinimum = 0;
                double seriesMaximum = 0;
                SeriesCollection single = new SeriesCollection(context);
                single.Add(series);
                ComputeRange(single.GetAllPoints(), out seriesMinimum, out seriesMaximum, axis);
                // A series whose values span only 0..0 gets 1-based X positions instead, so three
                // points become 1, 2, 3 before the final range is computed.
                if (seriesMinimum == 0 && seriesMaximum == 0)
                {
                    DataPointList points = series.GetPoints();
                    for (int j = 0; j < points.Count; j++)
                    {
                        points.GetValuePoint(j).SetXValue(j + 1);
                    }
                }
            }
            // Limits are cleared so the range below is taken from the possibly rewritten X values.
            axis.ClearMinimum();
            axis.ClearMaximum();
            bool hasRange = ComputeRange(seriesCollection.GetAllPoints(), out minimum, out maximum, axis);
            LayoutRow(renderContext, axis, maximum, minimum, hasRange, labels, chartType, bounds, true, seriesCollection.GetSeries(0));
            return;
        }

        SeriesCollection combinedSeries = new SeriesCollection(context);
        SeriesCollection otherSeries = new SeriesCollection(context);
        double combinedMaximum = 0;
        if (!axis.HasCombinedSeries)
        {
            // Without combined series, every series is treated as a regular series, and the two
            // new collections go unused.
            otherSeries = seriesCollection;
        }
        else
        {
            foreach (DataSeries series in seriesCollection)
            {
                if (series.GetChartType() == ChartType.Combined)
                {
                    combinedSeries.Add(series);
                }
                else
                {
                    otherSeries.Add(series);
                }
            }
            axis.ClearMinimum();
            axis.ClearMaximum();
            double combinedMinimum;
            bool hasCombinedRange = ComputeRange(combinedSeries.GetAllPoints(), out combinedMinimum, out combinedMaximum, axis);
            // Rounded up so it can bound the integer label loop further down; 4.2 becomes 5.
            combinedMaximum = Math.Ceiling(combinedMaximum);
            if (axis.GetFormatCode() == RecordTableEnumerator.Decode("", 1))
            {
                LayoutRow(renderContext, axis, combinedMaximum, combinedMinimum, hasCombinedRange, labels, ChartType.Combined, bounds, true, combinedSeries.GetSeries(0));
                return;
            }
        }

        // Must run before the date check, because it may switch the axis's category kind to Date
        // or Text.
        AssignColumnType(axis);
        if (axis.GetCategoryKind() == NodeKind.Date)
        {
            FillSheetRegion(renderContext, axis, bounds, chartType, otherSeries, fitToBounds);
            return;
        }

        ArrayList categories;
        // A nonzero axis group reads the secondary category set.
        if (axis.GetAxisGroup() != 0)
        {
            categories = context.GetChartData().GetSecondaryCategoryValues();
        }
        else
        {
            categories = context.GetChartData().GetCategoryValues();
        }

        if (categories.Count > 0)
        {
            // Computed once for the whole list: a date-valued point is formatted as text only when
            // some category holds a string; otherwise its raw value is the label.
            bool hasText = ContainsStringValue(categories);
            // Categories beyond maxCount get no label.
            for (int i = 0; i < categories.Count && i < maxCount; i++)
            {
                DataPoint point = (DataPoint)categories[i];
                if (point.IsDateValue() && hasText)
                {
                    DateTime date = RenderDefaults.ConvertFromExcelDate(Convert.ToDouble(point.GetValue()), context.Is1904DateSystem());
                    string text = CellValueFormatter.Format(context.GetFormatSettings(), date, point.GetNumberFormat());
                    labels.Add(text);
                }
                else
                {
                    labels.Add(point.GetValue());
                }
            }
            // Category indexes are 1-based and follow point order within each series.
            for (int i = 0; i < otherSeries.Count; i++)
            {
                DataPointList points = otherSeries.GetSeries(i).GetPoints();
                for (int j = 0; j < points.Count; j++)
                {
                    points.GetCategoryPoint(j).SetCategoryIndex(j + 1);
                }
            }
        }
        else if (chartType != ChartType.Bar)
        {
            // With no category values, labels are 1..maxCount as doubles, and placeholder points
            // are appended to the category list returned by the chart data.
            for (int value = 1; value <= maxCount; value++)
            {
                labels.Add(Convert.ToDouble(value));
                categories.Add(new DataPoint(null, value));
            }
            if (axis.HasCombinedSeries)
            {
                // Extends numbering to the combined maximum; with maxCount 3 and combinedMaximum
                // 5, labels 4 and 5 are added.
                for (int value = maxCount + 1; value <= combinedMaximum; value++)
                {
                    labels.Add(Convert.ToDouble(value));
                    categories.Add(new DataPoint(null, value));
                }
            }
            for (int i = 0; i < otherSeries.Count; i++)
            {
                DataPointList points = otherSeries.GetSeries(i).GetPoints();
                for (int j = 0; j < points.Count; j++)
                {
                    points.GetCategoryPoint(j).SetCategoryIndex(j + 1);
                }
            }
        }
        else
        {
            // Bar charts take their label count from the first regular series' categories instead
            // of maxCount.
            for (int value = 1; value <= otherSeries.GetItem(0).GetCategories().Count; value++)
            {
                labels.Add(Convert.ToDouble(value));
                categories.Add(new DataPoint(null, value));
            }
        }

        if (!axis.HasCombinedSeries)
        {
            axis.SetMinimum(1);
            axis.SetMaximum(maxCount);
        }
        else
        {
            axis.SetMinimum(1);
            // A combined axis spans whichever is larger, the point count or the rounded combined
            // maximum.
            axis.SetMaximum(maxCount > combinedMaximum ? maxCount : combinedMaximum);
        }
        axis.SetMajorUnit(1);
        // Halves whatever minor unit the axis currently holds, so repeated calls keep halving it.
        axis.SetMinorUnit(axis.GetMinorUnit() / 2);
    }

    /// <summary>
    /// Returns true at the first category whose value is a string.
    /// </summary>
    private static bool ContainsStringValue(ArrayList values)
    {
        for (int i = 0; i < values.Count; i++)
        {
            DataPoint point = (DataPoint)values[i];
            TypeCode typeCode = Type.GetTypeCode(point.GetValue().GetType());
            if (typeCode == TypeCode.String)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Leaves the kind untouched when category groups exist or there are no values. An explicit
    /// kind falls back to Text if the values are not uniform, and Automatic becomes Date when they
    /// are.
    /// </summary>
    private static void AssignColumnType(ChartAxis axis)
    {
        LayoutContext context = axis.GetContext();
        ArrayList values;
        ArrayList[] groups;
        if (axis.GetAxisGroup() != 0)
        {
            values = context.GetChartData().GetSecondaryCategoryValues();
            groups = context.GetChartData().GetSecondaryCategoryGroups();
        }
        else
        {
            values = context.GetChartData().GetCategoryValues();
            groups = context.GetChartData().GetCategoryGroups();
        }
        if (groups != null || values.Count == 0)
        {
            return;
        }
        bool uniform = IsUniformType(values, axis.GetCategoryKind());
        if (axis.GetCategoryKind() != NodeKind.Automatic)
        {
            if (!uniform)
            {
                axis.SetCategoryKind(NodeKind.Text);
            }
        }
        else if (uniform)
        {
            axis.SetCategoryKind(NodeKind.Date);
        }
    }

    /// <summary>
    /// Null gives false; the text is lowercased before substring tests against decoded markers.
    /// </summary>
    private static bool ContainsMarkerText(string text)
    {
        if (text == null)
        {
            return false;
        }
        text = text.ToLower();
        if (text.IndexOf(RecordTableEnumerator.Decode("", 14)) != -1)
        {
            return true;
        }
        if (text.IndexOf(RecordTableEnumerator.Decode("", 14)) != -1)
        {
            return true;
        }
        if (text.IndexOf(RecordTableEnumerator.Decode("", 14)) == -1)
        {
            return false;
        }
        if (text.IndexOf(RecordTableEnumerator.Decode("", 14)) != -1)
        {
            return false;
        }
        if (text.IndexOf(RecordTableEnumerator.Decode("", 14)) != -1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Text kind and grouped categories always give false. With an explicit kind, an empty value
    /// list also counts as exportable.
    /// </summary>
    private static bool CanExportAsText(ChartAxis axis)
    {
        if (axis.GetCategoryKind() == NodeKind.Text)
        {
            return false;
        }
        LayoutContext context = axis.GetContext();
        ArrayList values;
        ArrayList[] groups;
        if (axis.GetAxisGroup() != 0)
        {
            values = context.GetChartData().GetSecondaryCategoryValues();
            groups = context.GetChartData().GetSecondaryCategoryGroups();
        }
        else
        {
            values = context.GetChartData().GetCategoryValues();
            groups = context.GetChartData().GetCategoryGroups();
        }
        if (groups != null)
        {
            return false;
        }
        bool uniform = IsUniformType(values, axis.GetCategoryKind());
        if (axis.GetCategoryKind() != NodeKind.Automatic)
        {
            return uniform || values.Count <= 0;
        }
        return uniform;
    }

    /// <summary>
    /// False for an empty list. Unless the kind is already Date, the first point must be
    /// date-valued with a number format accepted by ContainsMarkerText.
    /// </summary>
    private static bool IsUniformType(ArrayList values, NodeKind kind)
    {
        if (values.Count <= 0)
        {
            return false;
        }
        DataPoint first = (DataPoint)values[0];
        bool dateFormatted = first.IsDateValue() && ContainsMarkerText(first.GetNumberFormat());
        if (!dateFormatted && kind != NodeKind.Date)
        {
            return false;
        }
        bool allSkipped = true;
        for (int i = 0; i < values.Count; i++)
        {
            DataPoint point = (DataPoint)values[i];
            // Empty points and values matching the decoded marker are skipped and do not count
            // toward the result.
            if (point.IsEmpty())
            {
                continue;
            }
            object value = point.GetValue();
            if (value != null && value.ToString().Equals(RecordTableEnumerator.Decode("", 4)))
            {
                continue;
            }
            allSkipped = false;
            // Any null or empty-string value that is not skipped makes the whole set non-uniform.
            if (value == null || value.Equals(""))
            {
                return false;
            }
            // Only Boolean, Int32, Double and DateTime values pass; a string such as "Q1" returns
            // false.
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                case TypeCode.Int32:
                case TypeCode.Double:
                case TypeCode.DateTime:
                    break;
                default:
                    return false;
            }
        }
        // A list made only of skipped entries is not uniform; for example, [empty, 45000.0]
        // passes, while [empty, empty] does not.
        return !allSkipped;
    }

    /// <summary>
    /// Returns true for the six area chart types, flat and 3D, stacked or not, and false for all
    /// others.
    /// </summary>
    private static bool IsCurrencyFormat(ChartType chartType)
    {
        switch (chartType)
        {
            case ChartType.Area:
            case ChartType.AreaStacked:
            case ChartType.AreaPercentStacked:
            case ChartType.Area3D:
            case ChartType.AreaStacked3D:
            case ChartType.AreaPercentStacked3D:
                return true;
        }
        return false;
    }
}
