using System;

using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core
{
    /// <summary>
    /// IPivotCache interface.
    /// </summary>
    [CLSCompliant(false)]
    public interface IPivotCache
    {
        /// <summary>
        /// Gets index in PivotCaches.
        /// </summary>
        int Index{ get;}

        /// <summary>
        /// Gets the kind of data source the cache was built from. SourceRange is meaningful only
        /// when the source is a worksheet range.
        /// </summary>
        DataSourceType SourceType { get; }

        /// <summary>
        /// Gets the worksheet range the cache reads its data from; for a cache made by
        /// IPivotCaches.Add this is the range passed to that call.
        /// </summary>
        IXLSRange SourceRange { get; }
    }

    /// <summary>
    /// IPivotCaches interface.
    /// </summary>
    [CLSCompliant(false)]
    public interface IPivotCaches
    {
        #region Properties
        #region Public
        /// <summary>
        /// Gets a count of pivot caches.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets a pivot cache with a specific index.
        /// </summary>
        IPivotCache this[int index] { get; }
        #endregion
        #endregion

        #region Methods
        #region Public
        /// <summary>
        /// Adds a new pivot cache for the range.
        /// </summary>
        /// <param name="range">Source range.</param>
        /// <returns>New pivot cache.</returns>
        PivotCache Add(CellRange range);
        #endregion
        #endregion
    }
}
