/*
 * Unmerges the same cell block on every sheet of the collection, one sheet at a time in collection
 * order; an empty collection does nothing.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Gradient;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Unmerges previously merged range.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Methods
    public void UnMerge()
    {
        for (int i = 0; i < m_worksheets.Count; i++)
        {
            GetSheetRange(i).UnMerge();
        }
    }
    #endregion
}
