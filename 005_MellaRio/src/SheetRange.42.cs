/*
 * Error value text for the block across all sheets; the getter yields the error string every sheet
 * shares, or null when the collection is empty or sheets differ, and the setter writes each sheet.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties

    string IXLSRange.ErrorValue
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return null;
            string value = GetSheetRange(0).ErrorValue;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).ErrorValue)
                    return null;
            }
            return value;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).ErrorValue = value;
        }
    }
    #endregion
}
