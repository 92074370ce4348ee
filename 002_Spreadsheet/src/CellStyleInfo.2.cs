/*
 * Holds a cell style's index, its border styles and its bounding rectangle.
 */
using System;
using Spire.Spreadsheet.Forms.Utility;
using System.Drawing;

internal class CellStyleInfo
{
    public int Index;
    public BorderStyle[] Borders;
    public System.Drawing.Rectangle Bounds = Rectangle.Empty;

}
