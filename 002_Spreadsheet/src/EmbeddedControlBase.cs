/*
 * Common base for controls placed in a worksheet cell. It adds display text and an active flag to
 * the cell object, a Draw hook that does nothing until a subclass overrides it, and access to the
 * owning spreadsheet's default font.
 */
using System.Drawing;
using Spire.Spreadsheet.Forms;

#pragma warning disable CS0108

internal abstract class EmbeddedControlBase : CellObjectBase, IOleControl
{
    private string text;
    private bool isActive;

    internal EmbeddedControlBase(Worksheet2 sheet, int row, int column, string text)
        : base(sheet, row, column)
    {
        this.text = text;
    }

    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            text = value;
        }
    }

    internal bool IsActive
    {
        get
        {
            return isActive;
        }
        set
        {
            isActive = value;
        }
    }

    protected internal virtual void Draw(Graphics graphics, Rectangle bounds)
    {
    }

    internal Font GetSheetFont()
    {
        return _worksheet.Spreadsheet.DefaultFont;
    }
}
