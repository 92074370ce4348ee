using System;
using System.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

// The series lookups of ChartBuilder: the series of one axis group or grouping whose type is one of the given
// types, in order. Its callers ask for them under many names (see ChartBuilder.cs).
internal partial class ChartBuilder
{
    private ArrayList Select(AxisGroup group, params ChartType_Chart[] chartTypes)
    {
        ArrayList result = new ArrayList();
        foreach (ChartSeries2 series in items)
        {
            if (series.GetAxisGroup() == group && IsOfType(series, chartTypes))
                result.Add(series);
        }
        return result;
    }

    private ArrayList Select(ChartGrouping grouping, params ChartType_Chart[] chartTypes)
    {
        ArrayList result = new ArrayList();
        foreach (ChartSeries2 series in items)
        {
            if (series.GetGrouping() == grouping && IsOfType(series, chartTypes))
                result.Add(series);
        }
        return result;
    }

    private static bool IsOfType(ChartSeries2 series, ChartType_Chart[] chartTypes)
    {
        return chartTypes == null || chartTypes.Length == 0 || Array.IndexOf(chartTypes, series.GetChartType()) >= 0;
    }

    private static ChartSeries2 First(IList series)
    {
        return series.Count > 0 ? (ChartSeries2)series[0] : null;
    }

    private static ChartSeries2 At(IList series, int index)
    {
        return index >= 0 && index < series.Count ? (ChartSeries2)series[index] : null;
    }
}
