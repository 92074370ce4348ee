/*
 * Cell style name, string preservation and built-in style for the block across all sheets. Name
 * and built-in style return the shared value or null and write every sheet, while string
 * preservation is delegated entirely to the collection's StringsPreserved overloads, passing this
 * range.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Gets or sets the cell style for the range.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    string IXLSRange.CellStyleName
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return null;
            string name = GetSheetRange(0).CellStyleName;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (name != GetSheetRange(i).CellStyleName)
                    return null;
            }
            return name;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).CellStyleName = value;
        }
    }

    bool? IXLSRange.IsStringsPreserved
    {
        get
        {
            return m_worksheets.StringsPreserved(this);
        }
        set
        {
            m_worksheets.StringsPreserved(this, value);
        }
    }

    BuiltInStyles? IXLSRange.BuiltInStyle
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return null;
            BuiltInStyles? style = GetSheetRange(0).BuiltInStyle;
            // If the first sheet has no built-in style, the loop is skipped and null returns at
            // once; otherwise a later sheet with a different or absent style yields null.
            for (int i = 1; i < m_worksheets.Count && style.HasValue; i++)
            {
                if (GetSheetRange(i).BuiltInStyle != style)
                    return null;
            }
            return style;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).BuiltInStyle = value;
        }
    }
    #endregion
}
