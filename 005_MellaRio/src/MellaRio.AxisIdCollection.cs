/*
 * Pairs a chart type with a list of integer item IDs, both read and written through
 * SpecialName-marked get_/set_ methods.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class AxisIdCollection
{
    MellaRio.ExcelChartType chartType;
    [SpecialName]
    internal MellaRio.ExcelChartType get_ChartType()
    {
        return this.chartType;
    }

    [SpecialName]
    internal void set_ChartType(MellaRio.ExcelChartType value)
    {
        this.chartType = value;
    }

    /// <summary>
    /// Starts empty rather than null; the getter returns this same list, so callers' edits change
    /// the stored IDs.
    /// </summary>
    List<int> itemIds = new List<int>();
    [SpecialName]
    internal List<int> get_ItemIds()
    {
        return this.itemIds;
    }

    [SpecialName]
    internal void set_ItemIds(List<int> value)
    {
        this.itemIds = value;
    }
}
