/*
 * Date-time value of the block across all sheets, written to each sheet on set.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties

    System.DateTime IXLSRange.DateTimeValue
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return System.DateTime.MinValue;
            System.DateTime value = GetSheetRange(0).DateTimeValue;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                // Any differing date, even by one tick, returns DateTime.MinValue, which is also
                // the result for an empty collection.
                if (value != GetSheetRange(i).DateTimeValue)
                    return System.DateTime.MinValue;
            }
            return value;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).DateTimeValue = value;
        }
    }
    #endregion
}
