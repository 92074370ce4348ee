using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Methods
    public void BorderNone()
    {
        for (int i = 0; i < m_worksheets.Count; i++)
            GetSheetRange(i).BorderNone();
    }
    #endregion
}
