/*
 * An enumerable set of chart data points, indexed by position, plus a default point.
 */
using System.Collections;
using System.Collections.Generic;

namespace MellaRio.Core
{
    public interface IChartDataPoints : IEnumerable, IExcelApplication
    {
        IChartDataPoint DefaultDataPoint { get; }

        IChartDataPoint this[int index] { get; }
    }
}
