/*
 * An enumerable, indexed collection of chart shapes that supports removal by index.
 */
using System.Collections.Generic;

namespace MellaRio.Core
{
    public interface IChartShapes : System.Collections.IEnumerable, IExcelApplication
    {
         int Count { get; }

         IChartShape this[int index] { get; }

         void RemoveAt(int index);
    }
}
