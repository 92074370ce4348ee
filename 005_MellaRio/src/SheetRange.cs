/*
 * Merges the same cell block on every sheet in collection order; the overload's boolean is
 * forwarded unchanged to each sheet's Merge, and an empty collection does nothing.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet.CFConditions;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.AutoShapes;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Methods
    public void Merge()
    {
        for (int i = 0; i < m_worksheets.Count; i++)
        {
            GetSheetRange(i).Merge();
        }
    }

    public void Merge(bool value)
    {
        for (int i = 0; i < m_worksheets.Count; i++)
        {
            GetSheetRange(i).Merge(value);
        }
    }
    #endregion
}
