/*
 * Event data carrying a cell and a value fixed at construction, plus a Cancel flag that stays
 * false until a handler sets it.
 */
using System;

class CellEventArgs : EventArgs
{
    private SheetCell cell;
    private object value;
    
    private bool cancel;

    /// <summary>
    /// Internal, so only this assembly builds these arguments; Cell and Value stay read-only
    /// afterwards.
    /// </summary>
    internal CellEventArgs(object value, SheetCell cell)
    {
        this.value = value;
        this.cell = cell;
    }

    public SheetCell Cell
    {
        get
        {
            return cell;
        }
    }

    public object Value
    {
        get
        {
            return value;
        }
    }

    public bool Cancel
    {
        get
        {
            return cancel;
        }
        set
        {
            cancel = value;
        }
    }
}
