/*
 * Cell object that stores a checked flag and exposes it, together with the owning worksheet and
 * its row and column, through the ICheckBoxControl interface. DrawBox paints a box of fixed size
 * centred in a cell rectangle, using the static BoxWidth and BoxHeight that the static constructor
 * sets to 20.
 */
using System.Drawing;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms;

internal class CheckBoxCellObject : TextCellObject, ICheckBoxControl
{
    internal static int BoxWidth;
    internal static int BoxHeight;
    private bool checkedValue;

    internal CheckBoxCellObject(Worksheet2 sheet, int row, int col)
        : base(sheet, row, col, "")
    {

    }

    #region IControl

    Spire.Spreadsheet.Forms.IWorksheet ICheckBoxControl.Worksheet
    {
        get
        {
            return worksheet;
        }
    }

    Spire.Spreadsheet.Forms.CellAdressInfo ICheckBoxControl.Position
    {
        get
        {
            return new Spire.Spreadsheet.Forms.CellAdressInfo(Row, Column);
        }
    }

    bool ICheckBoxControl.Checked
    {
        get
        {
            return checkedValue;
        }
        set
        {
            checkedValue = value;
        }
    }

    /// <summary>
    /// Only an int other than zero gives true, so 5 yields true and 0 yields false; null and every
    /// non-int value, a bool included, yield false.
    /// </summary>
    internal bool ParseChecked(object value)
    {
        if (value is int)
        {
            //我们只是认为只有0是False
            int ival = (int)value;
            if (ival == 0)
                return false;
            else
                return true;
        }
        else if (value == null)
        {
            return false;
        }

        return false;
    }

    #endregion

    #region 

    internal static void DrawBox(Graphics graphics, Rectangle bounds, bool isChecked)
    {
        // Centres the box in the cell: for bounds at (0,0) sized 100x30 the box starts at
        // ((100-20)/2, (30-20)/2) = (40, 5).
        Rectangle box = new Rectangle(bounds.Left + (bounds.Width - BoxWidth) / 2, bounds.Top + (bounds.Height - BoxHeight) / 2, BoxWidth, BoxHeight);
        // Trims the box to the cell when the cell is smaller than 20x20, so nothing is drawn
        // outside it.
        box.Intersect(bounds);

        ButtonState state = ButtonState.Normal;

        if (isChecked)
            state = ButtonState.Checked;

        ControlPaint.DrawCheckBox(graphics, box, state);
    }

    protected internal override CellObjectBase Clone()
    {
        CheckBoxCellObject copy = new CheckBoxCellObject(_worksheet as Worksheet2, _row, _col);
        copy.checkedValue = checkedValue;

        return copy;
    }

    static CheckBoxCellObject()
    {
        BoxWidth = 20;
        BoxHeight = 20;
    }

    #endregion
}
