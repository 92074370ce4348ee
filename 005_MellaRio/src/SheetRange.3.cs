/*
 * Clearing and shifting operations applied to the same block on every sheet in collection order.
 * ClearContents and Clear(options) go through the IXLSRange interface, while ClearFormats,
 * ClearDirectional and ApplyMove cast each per-sheet range to XlsRange to reach its Clear
 * overloads and ApplyMove.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.CFConditions;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Clears range contents.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Methods
    public void ClearContents()
    {
        for (int i = 0; i < m_worksheets.Count; i++)
            GetSheetRange(i).ClearContents();
    }

    /// <summary>
    /// The clearStyle flag is passed unchanged to each sheet's XlsRange.Clear overload.
    /// </summary>
    public void ClearFormats(bool clearStyle)
    {
        for (int i = 0; i < m_worksheets.Count; i++)
            (GetSheetRange(i) as XlsRange).Clear(clearStyle);
    }

    public void ClearDirectional(MoveDirectionType directionType)
    {
        for (int i = 0; i < m_worksheets.Count; i++)
            (GetSheetRange(i) as XlsRange).Clear(directionType);
    }

    public void Clear(ExcelClearOptions options)
    {
        for (int i = 0; i < m_worksheets.Count; i++)
            GetSheetRange(i).Clear(options);
    }

    public void ApplyMove(MoveDirectionType directionType, RangeOptions options)
    {
        for (int i = 0; i < m_worksheets.Count; i++)
            (GetSheetRange(i) as XlsRange).ApplyMove(directionType, options);
    }
    #endregion
}
