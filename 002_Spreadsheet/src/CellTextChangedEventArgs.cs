/*
 * Event data recording a cell's row and column together with its text before and after a change,
 * all fixed at construction and exposed only through read-only properties.
 */
using System;

class CellTextChangedEventArgs : EventArgs
{
    private int row;
    private int column;
    private string oldText;
    private string newText;

    /// <summary>
    /// The name parameter becomes OldText and new_name becomes NewText.
    /// </summary>
    internal CellTextChangedEventArgs(int rowIndex, int columnIndex, string name,string new_name)
    {
        row = rowIndex;
        column = columnIndex;
        oldText = name;
        newText = new_name;
    }

    public int Row
    {
        get
        {
            return row;
        }
    }

    public int Column
    {
        get
        {
            return column;
        }
    }

    public string OldText
    {
        get
        {
            return oldText;
        }
    }

    public string NewText
    {
        get
        {
            return newText;
        }
    }
}
