/*
 * Stores a chart type and a list of series indices behind getter and setter pairs, sharing the
 * list by reference with callers rather than copying it.
 */
using System.Collections.Generic;
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Functions;
using System.Windows.Forms;

internal class ChartSettings
{
    private ExcelChartType _ChartType;

    internal ExcelChartType GetChartType()
    {
        return _ChartType;
    }

    internal void SetChartType(ExcelChartType value)
    {
        _ChartType = value;
    }

    /// <summary>
    /// Starts as an empty list, so reads before any set return no indices rather than null.
    /// </summary>
    private List<Int32> _TICs = new List<Int32>();

    internal List<Int32> GetSeriesIndices()
    {
        return _TICs;
    }

    internal void SetSeriesIndices(List<Int32> value)
    {
        _TICs = value;
    }
}
