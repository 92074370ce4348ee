using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Returns a range object that represents the merged range where the specified
//     cell is a part of.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    IXLSRange IXLSRange.MergeArea
    {
        get { throw new NotImplementedException(); }
    }
    #endregion
}
