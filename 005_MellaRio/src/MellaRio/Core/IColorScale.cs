using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using System.Drawing;

namespace MellaRio.Core
{
    /// <summary>
    /// Represents Color Scale Collection of conditional format
    /// </summary>
    [CLSCompliant(false)]
    public interface IColorScale
    {
        /// <summary>
        /// Set condition count.
        /// </summary>
        /// <param name="count">Number of conditions.</param>
        void SetConditionCount(int count);
        /// <summary>
        /// Get color condition collection
        /// </summary>
        IList<ColorConditionValue> Criteria { get;}
    }
}
