/*
 * Key event data that also carries the row and column of the cell the key applies to; the key data
 * goes to KeyEventArgs unchanged.
 */
using System.Windows.Forms;

#pragma warning disable CS0108

internal class CellKeyEventArgs : KeyEventArgs
{
    private int rowIndex;
    private int columnIndex;

    internal CellKeyEventArgs(int row, int column, Keys keyData)
        : base(keyData)
    {
        rowIndex = row;
        columnIndex = column;
    }

    public int RowIndex
    {
        get
        {
            return rowIndex;
        }
    }

    public int ColumnIndex
    {
        get
        {
            return columnIndex;
        }
    }
}
