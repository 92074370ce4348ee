/*
 * Event data holding a row and column index, fixed at construction and readable only through
 * properties.
 */
using System;



using System.Windows.Forms;


class CellIndexEventArgs : EventArgs
{
    private int rowNumber;
    private int colNumber;

    /// <summary>
    /// Takes the row first, then the column.
    /// </summary>
    internal CellIndexEventArgs(int rowNum, int colNum)
    {
        this.colNumber = colNum;
        this.rowNumber = rowNum;
    }

    public int ColumnIndex
    {
        get
        {
            return colNumber;
        }
    }

    public int RowIndex
    {
        get
        {
            return rowNumber;
        }
    }
}
