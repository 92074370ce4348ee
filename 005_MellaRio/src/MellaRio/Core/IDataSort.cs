using System;
using MellaRio.Core.Spreadsheet.Sorting;

namespace MellaRio.Core
{
    /// <summary>
    /// Represents class for sorting data.
    /// </summary>
    [CLSCompliant(false)]
    public interface IDataSort
    {
        /// <summary>
        /// Gets/Sets a value indicating if sorting should be case sensitive.
        /// </summary>
        bool IsCaseSensitive { get; set; }

        /// <summary>
        ///Gets/Sets a value indicating does sort needs to include header or not.
        /// </summary>
        bool IsIncludeTitle { get; set; }

        /// <summary>
        /// Gets/Sets sort orientation.
        /// </summary>
        SortOrientationType Orientation { get; set; }

        /// <summary>
        /// Gets the columns to be sorted.
        /// </summary>
        SortColumns SortColumns { get; set; }

        /// <summary>
        /// Sorts range.
        /// </summary>
        /// <param name="range">Range to sort.</param>
        void Sort(CellRange range);
    }
}
