/*
 * Column group level shared by the block on all sheets; int.MinValue is returned for an empty
 * collection or when, say, one sheet reports level 1 and another level 2.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Gets the column group level.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    int IXLSRange.ColumnGroupLevel
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return int.MinValue;
            int level = GetSheetRange(0).ColumnGroupLevel;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (level != GetSheetRange(i).ColumnGroupLevel)
                    return int.MinValue;
            }
            return level;
        }
    }
    #endregion
}
