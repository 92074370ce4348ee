/*
 * A collection of chart series that can be removed by index or by series name.
 */
using System.Collections.Generic;

namespace MellaRio.Core
{
    public interface IChartSeries : IEnumerable<IChartSerie>, ICollection<IChartSerie>, IExcelApplication
    {
        int Count { get; }

        void RemoveAt(int index);

        void Remove(string serieName);
    }
}
