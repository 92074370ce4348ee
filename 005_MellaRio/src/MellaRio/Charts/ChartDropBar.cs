/*
 * Public drop bar type; its internal constructor hands the parent straight to the base class.
 */
using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio.Charts
{
	public class ChartDropBar : XlsChartDropBar
	{
		internal ChartDropBar(object parent) : base(parent)
		{
		}
	}
}
