/*
 * Number value, number format and formatted number text for the block across all sheets. Each
 * getter returns the value all sheets share, or a sentinel when the collection is empty or any
 * sheet differs; the value and format setters write to each sheet.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Constants;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Gets or sets numeric value to cell in worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    double IXLSRange.NumberValue
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return double.MinValue;
            double result = GetSheetRange(0).NumberValue;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                // double.MinValue is the mismatch marker, so a stored double.MinValue reads the
                // same as disagreement; comparison is exact, so 0.1 and 0.10000001 differ.
                if (result != GetSheetRange(i).NumberValue)
                    return double.MinValue;
            }
            return result;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).NumberValue = value;
        }
    }

    string IXLSRange.NumberFormat
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return null;
            string format = GetSheetRange(0).NumberFormat;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                // String inequality is ordinal, so formats differing only in letter case count as
                // a mismatch and yield null.
                if (format != GetSheetRange(i).NumberFormat)
                    return null;
            }
            return format;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).NumberFormat = value;
        }
    }

    string IXLSRange.NumberText
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return null;
            string text = GetSheetRange(0).NumberText;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (text != GetSheetRange(i).NumberText)
                    return null;
            }
            return text;
        }
    }
    #endregion
}
