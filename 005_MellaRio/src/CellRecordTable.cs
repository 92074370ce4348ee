using System.Collections;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Row index comparer.
/// </summary>
internal class RowComparer : IComparer
{
    #region IComparer Members

    /// <summary>
    /// Compares to the rows for sort.
    /// </summary>
    /// <param name="objA">First argument, for compare.</param>
    /// <param name="objB">Second argument, for compare.</param>
    /// <returns>Integer, 0 if args are equal.</returns>
    public int Compare(object objA, object objB)
    {
        MellaRio.Core.Spreadsheet.XlsRange rangeA = objA as XlsRange;
        MellaRio.Core.Spreadsheet.XlsRange rangeB = objB as XlsRange;

        return rangeA.Row - rangeB.Row;
    }

    #endregion
}
/// <summary>
/// Column index comparer.
/// </summary>
internal partial class ColumnComparer : IComparer
{
    #region IComparer Members

    /// <summary>
    /// Compares to the columns for sort.
    /// </summary>
    /// <param name="objA">First argument, for compare.</param>
    /// <param name="objB">Second argument, for compare.</param>
    /// <returns>Integer, 0 if args are equal.</returns>
    public int Compare(object objA, object objB)
    {
        MellaRio.Core.Spreadsheet.XlsRange rangeA = objA as XlsRange;
        MellaRio.Core.Spreadsheet.XlsRange rangeB = objB as XlsRange;

        return rangeA.Column - rangeB.Column;
    }

    #endregion
}
