/*
 * Holds a chart type and a list of series indexes; GetSeriesIndexes returns the stored list
 * itself, so edits to that list change this state.
 */
using MellaRio;
using System.Collections.Generic;

internal class ChartState
{
	private ExcelChartType chartType;

	private List<int> seriesIndexes = new List<int>();

	internal ExcelChartType GetChartType()
	{
		return chartType;
	}

	internal void SetChartType(ExcelChartType value)
	{
		chartType = value;
	}

	internal List<int> GetSeriesIndexes()
	{
		return seriesIndexes;
	}

	internal void SetSeriesIndexes(List<int> value)
	{
		seriesIndexes = value;
	}
}
