/*
 * Horizontal alignment for the block on every sheet: the setter writes each sheet, while the
 * getter returns the shared alignment or falls back to General when the collection is empty or the
 * sheets disagree.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.CFConditions;

using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    HorizontalAlignType IXLSRange.HorizontalAlignment
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return HorizontalAlignType.General;
            HorizontalAlignType alignment = GetSheetRange(0).HorizontalAlignment;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                // Because General is also the fallback, a General result can mean the sheets
                // differ, not that they are all General.
                if (alignment != GetSheetRange(i).HorizontalAlignment)
                    return HorizontalAlignType.General;
            }
            return alignment;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).HorizontalAlignment = value;
        }
    }
    #endregion
}
