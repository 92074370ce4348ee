/*
 * Event data holding one CellRangeInfo, set at construction and returned unchanged by CellRange().
 */
using Spire.Spreadsheet.Forms;
using System;

internal class CellRangeEventArgs : EventArgs
{
    private CellRangeInfo cellRange;

    internal CellRangeEventArgs(CellRangeInfo range)
    {
        this.cellRange = range;
    }

    public CellRangeInfo CellRange()
    {
        return this.cellRange;
    }
}
