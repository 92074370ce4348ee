/*
 * Draws an outline border around the same cell block on every sheet in the collection. The
 * overloads funnel into the explicit interface version: no arguments means a thin line, no colour
 * means black, and a System.Drawing.Color is first mapped to the workbook's nearest ExcelColors
 * value before forwarding.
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
    #region Methods
    public void BorderAround()
    {
        BorderAround(LineStyleType.Thin);
    }

    public void BorderAround(LineStyleType lineStyle)
    {
        ((IXLSRange)this).BorderAround(lineStyle, ExcelColors.Black);
    }

    public void BorderAround(LineStyleType lineStyle, System.Drawing.Color color)
    {
        ExcelColors clr = GetWorkbook().GetNearestColor(color);
        ((IXLSRange)this).BorderAround(lineStyle, clr);
    }

    void IXLSRange.BorderAround(LineStyleType lineStyle, ExcelColors color)
    {
        for (int i = 0; i < m_worksheets.Count; i++)
            GetSheetRange(i).BorderAround(lineStyle, color);
    }
    #endregion
}
