/*
 * Time span value of the block across all sheets, written to each sheet and read back as the
 * common value.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Gets or sets time span value for the cell.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    TimeSpan IXLSRange.TimeSpanValue
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return TimeSpan.MinValue;
            TimeSpan result = GetSheetRange(0).TimeSpanValue;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                // TimeSpan.MinValue marks an empty collection or a mismatch, for example 01:00 on
                // one sheet and 02:00 on another.
                if (result != GetSheetRange(i).TimeSpanValue)
                    return TimeSpan.MinValue;
            }
            return result;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).TimeSpanValue = value;
        }
    }
    #endregion
}
