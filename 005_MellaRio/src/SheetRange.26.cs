using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Returns true if all cells of the object are blank, false else.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    bool IXLSRange.IsBlank
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool value = GetSheetRange(0).IsBlank;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).IsBlank)
                    return false;
            }
            return value;
        }
    }
    #endregion
}
