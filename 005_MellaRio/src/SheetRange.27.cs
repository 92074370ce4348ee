/*
 * Error flags for the block across all sheets: HasError reads true only when every sheet does, and
 * IgnoreErrorOptions reads the intersection of the per-sheet ignore flags and writes the same
 * flags to every sheet.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Constants;
using MellaRio.Core.Spreadsheet;

using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a range of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    bool IXLSRange.HasError
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool value = GetSheetRange(0).HasError;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).HasError)
                    return false;
            }
            return value;
        }
    }

    IgnoreErrorType IXLSRange.IgnoreErrorOptions
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return IgnoreErrorType.None;
            // Starting from All and AND-ing each sheet keeps only flags ignored on every sheet;
            // one sheet ignoring two flags and another ignoring just one of them leaves that one
            // flag.
            IgnoreErrorType options = IgnoreErrorType.All;
            // The loop stops once the result is None, since further AND steps cannot restore any
            // flag.
            for (int i = 0; i < m_worksheets.Count && options != IgnoreErrorType.None; i++)
                options &= GetSheetRange(i).IgnoreErrorOptions;
            return options;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).IgnoreErrorOptions = value;
        }
    }
    #endregion
}
