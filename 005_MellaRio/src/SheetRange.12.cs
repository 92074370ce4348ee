/*
 * Combining this multi-sheet range with another range, by intersection or by merge; both members
 * throw NotImplementedException when called.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Methods
    public IXLSRange Intersect(IXLSRange range)
    {
        throw new NotImplementedException();
    }

    IXLSRange IXLSRange.Merge(IXLSRange other)
    {
        throw new NotImplementedException();
    }
    #endregion
}
