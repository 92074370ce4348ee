/*
 * Represents a check box placed in a worksheet cell. It adds only a checked flag to the
 * embedded-control base and exposes that flag, the owning worksheet and the cell position through
 * ICheckBoxControl. A static routine paints a fixed-size box centred in a cell's bounds.
 */
using System.Drawing;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms;

#pragma warning disable CS0108

internal class CheckBoxObject : EmbeddedControlBase, ICheckBoxControl
{
    internal static int DefaultWidth;
    internal static int DefaultHeight;
    private bool isChecked;

    /// <summary>
    /// The text passed to the base is always empty, whichever constructor is used.
    /// </summary>
    internal CheckBoxObject(Worksheet2 sheet, int row, int column, bool isChecked) : this(sheet, row, column)
    {
        this.isChecked = isChecked;
    }

    internal CheckBoxObject(Worksheet2 sheet, int row, int column)
        : base(sheet, row, column, "")
    {
    }

    IWorksheet ICheckBoxControl.Worksheet
    {
        get
        {
            return worksheet;
        }
    }

    CellAdressInfo ICheckBoxControl.Position
    {
        get
        {
            return new CellAdressInfo(Row, Column);
        }
    }

    bool ICheckBoxControl.Checked
    {
        get
        {
            return isChecked;
        }
        set
        {
            isChecked = value;
        }
    }

    /// <summary>
    /// Only a boxed int counts as true, and only when it is non-zero; null and every other type,
    /// including bool, return false.
    /// </summary>
    internal bool IsTrueValue(object value)
    {
        if (value == null)
        {
            return false;
        }
        if (!(value is int))
        {
            return false;
        }
        return (int)value != 0;
    }

    internal static void DrawCheckBox(Graphics graphics, Rectangle bounds, bool isChecked)
    {
        // The box is centred and then clipped to the bounds. For bounds (0,0,60,30) it becomes
        // (20,5,20,20). For a cell 10 pixels wide the left edge works out to -5, and Intersect
        // trims the box to the cell.
        Rectangle rectangle = new Rectangle(bounds.Left + (bounds.Width - DefaultWidth) / 2, bounds.Top + (bounds.Height - DefaultHeight) / 2, DefaultWidth, DefaultHeight);
        rectangle.Intersect(bounds);
        ButtonState buttonState = ButtonState.Normal;
        if (isChecked)
        {
            buttonState = ButtonState.Checked;
        }
        ControlPaint.DrawCheckBox(graphics, rectangle, buttonState);
    }

    /// <summary>
    /// The copy keeps the sheet, the cell and the checked state, and its text starts empty.
    /// </summary>
    protected internal override CellObjectBase Clone()
    {
        CheckBoxObject checkBox = new CheckBoxObject(_worksheet as Worksheet2, _row, _col);
        checkBox.isChecked = isChecked;
        return checkBox;
    }

    static CheckBoxObject()
    {
        DefaultWidth = 20;
        DefaultHeight = 20;
    }

    internal bool GetChecked() { return isChecked; }
}
