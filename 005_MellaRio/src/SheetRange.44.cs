using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    IBorders IXLSRange.Borders
    {
        get { return ((IXLSRange)this).Style.Borders; }
    }
    #endregion
}
