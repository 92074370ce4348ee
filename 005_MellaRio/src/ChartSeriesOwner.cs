/*
 * Exposes the parts of an inherited XlsChart through typed getters, each reading a base property
 * and casting it to a concrete chart type. Most casts are direct, so a part of another runtime
 * type throws InvalidCastException. Only GetChartSeries tests the type and returns null instead.
 */
using MellaRio;
using MellaRio.Charts;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using System;
using System.Collections;

internal class ChartSeriesOwner : XlsChart
{
	public ChartSeriesOwner(ExcelObjectFactory A_0, object A_1)
		: base(A_0, A_1)
	{
	}
	/// <summary>
	/// Passes every argument unchanged to the base constructor, with A_3 by reference.
	/// </summary>
	[CLSCompliant(false)]
	public ChartSeriesOwner(ExcelObjectFactory A_0, object A_1, IList A_2, ref int A_3, ExcelParseOptions A_4)
		: base(A_0, A_1, A_2, ref A_3, A_4)
	{
	}
	public ChartSeries GetChartSeries()
	{
		// A Series that is null or of another type yields null.
		return ((Series is ChartSeries) ? ((ChartSeries)Series) : null);
	}
	public ChartTextArea GetTitleArea()
	{
		return (ChartTextArea)ChartTitleArea;
	}
	public ChartArea GetChartArea()
	{
		return (ChartArea)ChartArea;
	}
	public CellRange GetDataRange()
	{
		return (CellRange)DataRange;
	}
	public void SetDataRange(CellRange A_0)
	{
		DataRange = A_0;
	}
	public ChartDataTable GetDataTable()
	{
		return (ChartDataTable)DataTable;
	}
	public ChartWallOrFloor GetFloor()
	{
		return (ChartWallOrFloor)Floor;
	}
	public ChartLegend GetLegend()
	{
		return (ChartLegend)Legend;
	}
	public ChartPageSetup GetPageSetup()
	{
		return (ChartPageSetup)PageSetup;
	}
	public ChartPlotArea GetPlotArea()
	{
		return (ChartPlotArea)PlotArea;
	}
	public ChartCategoryAxis GetPrimaryCategoryAxis()
	{
		return (ChartCategoryAxis)PrimaryCategoryAxis;
	}
	public ChartValueAxis GetPrimaryValueAxis()
	{
		return (ChartValueAxis)PrimaryValueAxis;
	}
	public ChartSeriesAxis GetPrimarySeriesAxis()
	{
		return (ChartSeriesAxis)PrimarySerieAxis;
	}
	public ChartCategoryAxis GetSecondaryCategoryAxis()
	{
		return (ChartCategoryAxis)SecondaryCategoryAxis;
	}
	public ChartValueAxis GetSecondaryValueAxis()
	{
		return (ChartValueAxis)SecondaryValueAxis;
	}
	/// <summary>
	/// A Workbook that is not an XlsWorkbook throws InvalidCastException.
	/// </summary>
	public Workbook GetWorkbook()
	{
		return ((XlsWorkbook)Workbook).InnerWorkBook;
	}
}
