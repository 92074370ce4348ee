/*
 * Exposes the parts of an XlsChart as concrete chart types by reading base properties and casting
 * them, while SetSourceRange writes the data range back. The class keeps no state of its own;
 * every value lives in the base chart.
 */
using MellaRio;
using MellaRio.Charts;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using System;
using System.Collections;

internal class ChartPartsView : XlsChart
{
	public ChartPartsView(ExcelObjectFactory A_0, object A_1)
		: base(A_0, A_1)
	{
	}

	/// <summary>
	/// Passes every argument to the base; because A_3 is passed by ref, any change the base makes
	/// to it reaches the caller.
	/// </summary>
	[CLSCompliant(false)]
	public ChartPartsView(ExcelObjectFactory A_0, object A_1, IList A_2, ref int A_3, ExcelParseOptions A_4)
		: base(A_0, A_1, A_2, ref A_3, A_4)
	{
	}

	public ChartSeries SeriesItem()
	{
		// Uses as, so a series of another runtime type yields null instead of throwing.
		return base.Series as ChartSeries;
	}

	public ChartTextArea TitleTextArea()
	{
		// This cast, like those below, throws InvalidCastException for a non-null value of another
		// type, while null passes through as null.
		return (ChartTextArea)(object)base.ChartTitleArea;
	}

	public ChartArea BackgroundArea()
	{
		return (ChartArea)(object)base.ChartArea;
	}

	public CellRange SourceRange()
	{
		return (CellRange)(object)base.DataRange;
	}

	public void SetSourceRange(CellRange value)
	{
		// Writes straight to the base property, with no check here.
		base.DataRange = value;
	}

	public ChartDataTable DataTableItem()
	{
		return (ChartDataTable)(object)base.DataTable;
	}

	public ChartWallOrFloor WallOrFloorItem()
	{
		// Returns only the base Floor property.
		return (ChartWallOrFloor)(object)base.Floor;
	}

	public ChartLegend LegendItem()
	{
		return (ChartLegend)(object)base.Legend;
	}

	public ChartPageSetup PageSetupItem()
	{
		return (ChartPageSetup)(object)base.PageSetup;
	}

	public ChartPlotArea PlotAreaItem()
	{
		return (ChartPlotArea)(object)base.PlotArea;
	}

	public ChartCategoryAxis PrimaryCategoryAxisItem()
	{
		return (ChartCategoryAxis)(object)base.PrimaryCategoryAxis;
	}

	public ChartValueAxis PrimaryValueAxisItem()
	{
		return (ChartValueAxis)(object)base.PrimaryValueAxis;
	}

	public ChartSeriesAxis PrimarySeriesAxisItem()
	{
		return (ChartSeriesAxis)(object)base.PrimarySerieAxis;
	}

	public ChartCategoryAxis SecondaryCategoryAxisItem()
	{
		return (ChartCategoryAxis)(object)base.SecondaryCategoryAxis;
	}

	public ChartValueAxis SecondaryValueAxisItem()
	{
		return (ChartValueAxis)(object)base.SecondaryValueAxis;
	}

	public Workbook WorkbookItem()
	{
		// If base.Workbook is null, the cast yields null and reading InnerWorkBook throws
		// NullReferenceException.
		return ((XlsWorkbook)(object)base.Workbook).InnerWorkBook;
	}
}
