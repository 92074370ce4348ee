/*
 * Column width for the block across every sheet: the setter applies one width to each sheet, and
 * the getter returns the shared width, compared exactly, or double.MinValue when the collection is
 * empty or any width differs.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Gets or sets column width in the region.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    double IXLSRange.ColumnWidth
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return double.MinValue;
            double width = GetSheetRange(0).ColumnWidth;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (width != GetSheetRange(i).ColumnWidth)
                    return double.MinValue;
            }

            return width;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).ColumnWidth = value;
        }
    }
    #endregion
}
