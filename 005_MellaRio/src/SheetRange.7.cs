/*
 * Applies inside borders to the same block on every sheet. Overloads default to a thin black line
 * and map a System.Drawing.Color to the workbook's nearest ExcelColors value, and all of them end
 * in the explicit interface method that forwards to each sheet's range.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Methods

    public void BorderInside()
    {
        BorderInside(LineStyleType.Thin);
    }

    public void BorderInside(LineStyleType lineStyle)
    {
        ((IXLSRange)this).BorderInside(lineStyle, ExcelColors.Black);
    }

    public void BorderInside(LineStyleType lineStyle, System.Drawing.Color color)
    {
        ExcelColors clr = GetWorkbook().GetNearestColor(color);
        ((IXLSRange)this).BorderInside(lineStyle, clr);
    }

    void IXLSRange.BorderInside(LineStyleType lineStyle, ExcelColors color)
    {
        for (int i = 0; i < m_worksheets.Count; i++)
            GetSheetRange(i).BorderInside(lineStyle, color);
    }
    #endregion
}
