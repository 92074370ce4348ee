/*
 * Public chart wall-or-floor type that adds nothing to XlsChartWallOrFloor; only this assembly can
 * construct it.
 */
using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio.Charts
{
    public class ChartWallOrFloor : XlsChartWallOrFloor
    {
        internal ChartWallOrFloor(object parent, bool isWall)
            : base(parent, isWall)
        {

        }
    }
}
