/*
 * Merged-cell flag for the block across all sheets, true only when every sheet reports true.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    bool IXLSRange.HasMerged
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool value = GetSheetRange(0).HasMerged;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                // A mismatch returns false, as does an empty collection, so false does not prove
                // that no sheet is merged.
                if (value != GetSheetRange(i).HasMerged)
                    return false;
            }
            return value;
        }
    }
    #endregion
}
