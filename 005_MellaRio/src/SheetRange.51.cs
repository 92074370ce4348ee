/*
 * Boolean cell value of the block across all sheets: the setter stores it on each sheet, and the
 * getter returns true only when every sheet holds true, so mixed values read as false.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    bool IXLSRange.BooleanValue
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool value = GetSheetRange(0).BooleanValue;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).BooleanValue)
                    return false;
            }
            return value;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).BooleanValue = value;
        }
    }
    #endregion
}
