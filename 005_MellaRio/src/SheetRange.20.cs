/*
 * Wrap-text flag for the block across all sheets: the getter reports true only if every sheet
 * agrees on true, and the setter writes the value to each sheet.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    bool IXLSRange.IsWrapText
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool value = GetSheetRange(0).IsWrapText;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                // A single mismatch returns false even though some sheets do wrap.
                if (value != GetSheetRange(i).IsWrapText)
                    return false;
            }
            return value;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).IsWrapText = value;
        }
    }
    #endregion
}
