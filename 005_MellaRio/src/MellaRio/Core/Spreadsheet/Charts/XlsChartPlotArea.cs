/*
 * Represents a chart plot area by reusing the frame formatting from XlsChartFrameFormat for its
 * parent object.
 */
using MellaRio.Atts;
using MellaRio.Charts;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Escher;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public class XlsChartPlotArea : XlsChartFrameFormat
	{
		internal XlsChartPlotArea(object object_1):base(object_1)
		{
		}
	}
}
