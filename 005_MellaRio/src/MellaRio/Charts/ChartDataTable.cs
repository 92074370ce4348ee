/*
 * Public chart data table type; only code in this assembly can construct it, passing the parent
 * on.
 */
using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio.Charts
{
	public class ChartDataTable : XlsChartDataTable
	{
		internal ChartDataTable(object parent) : base(parent)
		{
		}
	}
}
