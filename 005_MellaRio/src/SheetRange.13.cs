/*
 * Copying from another range and finding intersections with one, in plain, flagged and
 * option-driven forms. Every member here throws NotImplementedException, so no call reaches the
 * per-sheet ranges, and callers of the IXLSRange contract get an exception rather than a result
 * for a range that spans a worksheet collection.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.CFConditions;

using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Methods
    public void CopyFrom(IXLSRange range)
    {
        throw new NotImplementedException();
    }

    public void CopyFromWithFlag(IXLSRange range, bool flag)
    {
        throw new NotImplementedException();
    }

    public IXLSRange FindIntersection(IXLSRange range)
    {
        throw new NotImplementedException();
    }

    public IXLSRange FindIntersectionWithFlag(IXLSRange range, bool flag)
    {
        throw new NotImplementedException();
    }

    public IXLSRange FindIntersectionWithOptions(IXLSRange range, RangeOptions options)
    {
        throw new NotImplementedException();
    }
    #endregion
}
