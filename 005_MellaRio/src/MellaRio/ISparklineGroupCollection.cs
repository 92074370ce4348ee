using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using MellaRio.Core.Spreadsheet;

namespace MellaRio
{
    /// <summary>
    /// Represents sparkline group collection.
    /// </summary>
    internal interface ISparklineGroupCollection: IList<ISparklineGroup>
    {
        /// <summary>
        /// Adds sparkline group.
        /// </summary>
        /// <param name="group">Sparkline group.</param>
        void Add(SparklineGroup group);
        /// <summary>
        /// Adds empty sparkline group.
        /// </summary>
        /// <returns>Sparkline group.</returns>
        SparklineGroup Add();
    }
}
