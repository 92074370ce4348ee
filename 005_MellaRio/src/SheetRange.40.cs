/*
 * Exposes the owning worksheet collection itself as the range's worksheet, not any single member
 * sheet.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents the worksheet object
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    IWorksheet IXLSRange.Worksheet
    {
        get
        {
            return m_worksheets;
        }
    }
    #endregion
}
