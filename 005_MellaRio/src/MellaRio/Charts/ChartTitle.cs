/*
 * Public chart title type that can only be built internally and passes its parent straight to
 * XlsChartTitleArea.
 */
using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio.Charts
{
	public class ChartTitle : XlsChartTitleArea
	{
		internal ChartTitle(object parent) : base(parent)
		{
		}
	}
}
