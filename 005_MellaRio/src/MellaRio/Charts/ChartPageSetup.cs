/*
 * Exposes the chart page setup publicly and passes its parent object unchanged to
 * XlsChartPageSetup.
 */
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio.Charts
{
    public class ChartPageSetup : XlsChartPageSetup
	{
        internal ChartPageSetup(object object_1) : base(object_1)
		{
		}
	}
}
