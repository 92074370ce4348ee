/*
 * Carries the cells, style, font and color of a style change to event handlers.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using Spire.Spreadsheet.Forms.Utility;

internal class StyleChangedEventArgs : EventArgs
{
    private ArrayList cellList;

    private CellStyle cellStyle;

    private System.Drawing.Font textFont;

    private Color textColor;

    /// <summary>
    /// The style and font are stored as their Clone() results, while the cell list keeps the
    /// caller's ArrayList reference, so later edits to that list are visible to handlers.
    /// </summary>
    internal StyleChangedEventArgs(ArrayList cells, CellStyle style, System.Drawing.Font font, Color color)
    {
        cellList = cells;
        cellStyle = (CellStyle)style.Clone();
        textFont = (System.Drawing.Font)font.Clone();
        textColor = color;
    }

    [SpecialName]
    public ArrayList Cells()
    {
        return cellList;
    }

    [SpecialName]
    public CellStyle Style()
    {
        return cellStyle;
    }

    [SpecialName]
    public System.Drawing.Font Font()
    {
        return textFont;
    }

    [SpecialName]
    public Color Color()
    {
        return textColor;
    }
}
