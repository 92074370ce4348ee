/*
 * Indent level for the block across the sheet collection, written to every sheet and read back as
 * the common level.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Gets or sets indent level for cell contents.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    int IXLSRange.IndentLevel
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return int.MinValue;
            int indent = GetSheetRange(0).IndentLevel;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                // int.MinValue marks disagreement or an empty collection; for example, levels 2
                // and 3 on two sheets give int.MinValue.
                if (indent != GetSheetRange(i).IndentLevel)
                    return int.MinValue;
            }
            return indent;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).IndentLevel = value;
        }
    }
    #endregion
}
