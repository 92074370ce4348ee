/*
 * Holds a cell comment's text, lock and visibility flags and display size, and exposes them
 * through IComment. ChangeText records an undo action only when undo is enabled, the caller asks
 * for it and the text differs. It notifies the spreadsheet whenever the text changes. Width and
 * height are clamped to 20..1000. Clone copies position, text and the locked flag, while size and
 * visibility return to their defaults. GetPlainText and SetPlainText read and write the text with
 * no undo or notification.
 */
using Spire.Spreadsheet.Forms;
using System.Windows.Forms;

internal class CellComment : CellObjectBase, IComment
{
    private string text;

    private bool locked;

    private bool visible;

    private int row;

    private int column;

    internal Worksheet2 Worksheet;

    /// <summary>
    /// A new comment starts at 140 by 120 and visible; Clone does not copy these values.
    /// </summary>
    private int width = 140;

    private int height = 120;

    internal CellComment(Worksheet2 worksheet, int row, int column, string text)
        : base(worksheet, row, column)
    {
        Worksheet = worksheet;
        this.text = text;
        locked=false;
        visible=true;
        this.row = row ;
        this.column = column;
    }

    internal void ChangeText(string newText, bool recordUndo)
    {
        // The old text is kept for the undo action and the change notification. If newText equals
        // it, nothing is recorded and nothing is sent.
        string oldText = text;
        text=newText;
        if(Worksheet.__nf1d07b80994e46a0992108fb().EnableUndo && recordUndo && oldText != newText)
        {
            au action = au.ᜀ(this, newText, oldText);
            Worksheet.__nf1d07b80994e46a0992108fb().UndoManager.ᜀ(action);
        }
        if(oldText != newText)
        {
            _worksheet.Spreadsheet.ᜀ(Row, Column, oldText, newText);
        }
    }
    
    IWorksheet IComment.Worksheet
    {
        get
        {
            return   Worksheet;
        }
    }

    CellAdressInfo  IComment.Position
    {
        get
        {
            return  new CellAdressInfo( row, column);
        }
    }

    string IComment.PlainText
    {
        get
        {
            return text;
        }
        set
        {
            // Assigning through IComment passes UndoManager.iq as the recordUndo flag, so that
            // value decides whether this edit goes on the undo stack.
            ChangeText( value, Worksheet.__nf1d07b80994e46a0992108fb().UndoManager.iq );
        }
    }

    int IComment.Width
    {
        get
        {
            return width;
        }
        set
        {
            // Out-of-range values are clamped, not rejected: 5 becomes 20, 1500 becomes 1000, and
            // 300 is kept.
            if (value < 20)
            {
                width = 20;
                return;
            }
            if (value > 1000)
            {
                width = 1000;
                return;
            }
            width = value;
        }
    }
    int IComment.Height
    {
        get
        {
            return height;
        }
        set
        {
            if (value < 20)
            {
                height = 20;
                return;
            }
            if (value > 1000)
            {
                height = 1000;
                return;
            }
            height = value;
        }
    }

    bool IComment.Visible
    {
        get
        {
            return visible;
        }
        set
        {
            visible = value;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsLocked()
    {
        return  locked;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLocked(bool value)
    {
        locked = value;
    }
    
    protected internal override CellObjectBase  Clone()
    {
        CellComment copy = new CellComment( _worksheet as Worksheet2, _row, _col, text );
        copy.locked = locked;
        return copy;
    }

    internal bool CheckCell()
    {
        return  ((Worksheet2)_worksheet).ᝀ().ᜁ( _row, _col );
    }

    public string GetPlainText()
    {
        return  text;
    }

    /// <summary>
    /// Writes the field directly, skipping the undo record and the spreadsheet notification that
    /// ChangeText performs.
    /// </summary>
    public void SetPlainText( string value )
    {
        text = value;
    }
}
