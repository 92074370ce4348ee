using System;


namespace MellaRio.Core
{
    /// <summary>
    /// Represents an interior for charts
    /// </summary>
    [CLSCompliant(false)]
    public interface IInterior
	{
		#region Properties
		#region Public
        /// <summary>
        /// Gets known color type for the interior pattern.
        /// </summary>
        ExcelColors PatternKnownColor { get; set; }
        /// <summary>
        /// Gets color for the interior pattern.
        /// </summary>
        System.Drawing.Color PatternColor { get; set;  }
        /// <summary>
        /// Gets known color type for the interior.
        /// </summary>
        ExcelColors KnownColor { get; set;}
        /// <summary>
        /// Gets color for the interior.
        /// </summary>
        System.Drawing.Color Color { get; set;}
        /// <summary>
        /// Gets gradient type for range.
        /// </summary>
        ExcelGradient Gradient { get;}
        /// <summary>
        /// Gets/Sets pattern type for the interior.
        /// </summary>
        ExcelPatternType FillPattern { get; set;}
		#endregion
		#endregion
	}
}
