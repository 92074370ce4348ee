/// <summary>
/// Builds a record buffer for a workbook and sheet: a ChartSeries5 when the parent workbook
/// calculates automatically, otherwise a ChartSeriesProxy, optionally passing a formula to either.
/// </summary>
internal class CodecFactory
{
	internal static IRecordBuffer Create(Workbook3 workbook, Worksheet4 sheet)
	{
		if (workbook.GetParentWorkbook().IsCalcAutomatic())
		{
			return new ChartSeries5(workbook, sheet);
		}
		return new ChartSeriesProxy(workbook, sheet);
	}

	internal static IRecordBuffer Create(Workbook3 workbook, Worksheet4 sheet, string formula)
	{
		if (workbook.GetParentWorkbook().IsCalcAutomatic())
		{
			return new ChartSeries5(workbook, sheet, formula);
		}
		return new ChartSeriesProxy(workbook, sheet, formula);
	}
}
