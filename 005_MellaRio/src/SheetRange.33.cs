/*
 * Row-wise and column-wise views of the multi-sheet range; both properties throw
 * NotImplementedException on access rather than returning arrays.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.CFConditions;

using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a collection of objects.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    IXLSRange[] IXLSRange.Rows { get { throw new NotImplementedException(); } }
    IXLSRange[] IXLSRange.Columns { get { throw new NotImplementedException(); } }
    #endregion
}
