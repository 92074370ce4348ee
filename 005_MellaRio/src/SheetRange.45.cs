/*
 * Top-left corner of the block: Column and Row return the first column and first row fixed at
 * construction, identical on every sheet.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.CFConditions;

using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    int IXLSRange.Column
    {
        get
        {
            return FirstColumn;
        }
    }

    int IXLSRange.Row
    {
        get
        {
            return FirstRow;
        }
    }
    #endregion
}
