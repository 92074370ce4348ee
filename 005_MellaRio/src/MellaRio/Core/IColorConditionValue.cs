using System;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using System.Drawing;

namespace MellaRio.Core
{
    /// <summary>
    /// Represents a conditionl value
    /// </summary>
    [CLSCompliant(false)]
    public interface IColorConditionValue : IConditionValue
    {
        /// <summary>
        /// Gets/Sets the format color of conditional value
        /// </summary>
        Color FormatColor { get; set; }
    }
}
