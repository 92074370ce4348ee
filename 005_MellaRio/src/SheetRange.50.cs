/*
 * Row group level and row height for the block across the sheet collection. Both getters return
 * the common value, or a MinValue sentinel when the collection is empty or the sheets differ; only
 * the height can be set, and it is written to every sheet.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    int IXLSRange.RowGroupLevel
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return int.MinValue;
            int level = GetSheetRange(0).RowGroupLevel;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (level != GetSheetRange(i).RowGroupLevel)
                    return int.MinValue;
            }
            return level;
        }
    }

    double IXLSRange.RowHeight
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return double.MinValue;
            double height = GetSheetRange(0).RowHeight;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                // Heights compare exactly, so 15 and 15.0 match but 15 and 15.75 return
                // double.MinValue.
                if (height != GetSheetRange(i).RowHeight)
                    return double.MinValue;
            }
            return height;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).RowHeight = value;
        }
    }
    #endregion
}
