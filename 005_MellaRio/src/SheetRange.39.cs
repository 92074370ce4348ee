/*
 * Vertical alignment for the block across all sheets, written to each sheet on set.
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
    VerticalAlignType IXLSRange.VerticalAlignment
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return VerticalAlignType.Top;
            VerticalAlignType type = GetSheetRange(0).VerticalAlignment;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                // Top doubles as the fallback for an empty collection or disagreeing sheets, so a
                // Top result does not prove every sheet is top-aligned.
                if (type != GetSheetRange(i).VerticalAlignment)
                    return VerticalAlignType.Top;
            }
            return type;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).VerticalAlignment = value;
        }
    }
    #endregion
}
