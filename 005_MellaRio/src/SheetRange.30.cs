using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Returns true if range object was initialized with a range object corresponds
//     to the real Microsoft Excel range.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    bool IXLSRange.IsInitialized
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool value = GetSheetRange(0).IsInitialized;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).IsInitialized)
                    return false;
            }
            return value;
        }
    }
    #endregion
}
