/*
 * Text of the block across all sheets: the getter returns the text every sheet shares, compared
 * ordinally, and null for an empty collection or any difference; the setter writes the same text
 * to each sheet.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Gets or sets text that represents cell contents.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    string IXLSRange.Text
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return null;
            string text = GetSheetRange(0).Text;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (text != GetSheetRange(i).Text)
                    return null;
            }
            return text;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).Text = value;
        }
    }
    #endregion
}
