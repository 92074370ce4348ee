/*
 * A cell object that exposes its worksheet, cell address and checked state through
 * ICheckBoxControl. It always starts with empty text. A static helper draws a fixed-size check box
 * centred in a cell rectangle, and Clone makes a new instance at the same worksheet and position
 * with the same checked flag.
 */
using System.Windows.Forms;
using System.Drawing;
using Spire.Spreadsheet.Forms;

internal class CheckBoxCellObject : TextCellObject, Spire.Spreadsheet.Forms.ICheckBoxControl
{
	internal static int CheckWidth = 20;
	internal static int CheckHeight = 20;

	private bool _checked = false;

	internal CheckBoxCellObject(Worksheet2 A_0, int A_1, int A_2) : base(A_0, A_1, A_2, "")
	{
	}

	Spire.Spreadsheet.Forms.IWorksheet Spire.Spreadsheet.Forms.ICheckBoxControl.Worksheet
	{
		get
		{
			return worksheet;
		}
	}
	Spire.Spreadsheet.Forms.CellAdressInfo Spire.Spreadsheet.Forms.ICheckBoxControl.Position
	{
		get
		{
			return new CellAdressInfo(Row, Column);
		}
	}
	bool Spire.Spreadsheet.Forms.ICheckBoxControl.Checked
	{
		get
		{
			return this._checked;
		}
	}

	/// <summary>
	/// Only a boxed non-zero int counts as checked, while null, zero and any other type, including
	/// a bool true or a long, give false.
	/// </summary>
	internal bool IsCheckedValue(object A_0)
	{
		if (A_0 == null)
			return false;
		if (A_0 is int)
		{
			if ((int)A_0 == 0)
			{
				return false;
			}
			return true;
		}
		return false;
	}

	internal static void DrawCheckBox(Graphics A_0, Rectangle A_1, bool A_2)
	{
		// For a 100x30 rectangle at (0,0), the box starts at (40,5) and is 20x20. In a cell
		// smaller than 20 pixels the offset goes negative, and Intersect clips the box back to the
		// cell bounds.
		Rectangle box = new Rectangle(A_1.Left + (A_1.Width - CheckWidth) / 2, A_1.Top + (A_1.Height - CheckHeight) / 2, CheckWidth, CheckHeight);
		box.Intersect(A_1);
		System.Windows.Forms.ButtonState state = ButtonState.Normal;
		if (A_2)
		{
			state = ButtonState.Checked;
		}
		ControlPaint.DrawCheckBox(A_0, box, state);
	}

	protected internal override Spire.Spreadsheet.Forms.CellObjectBase Clone()
	{
		var copy = new CheckBoxCellObject(_worksheet as Worksheet2, _row, _col);
		// The text and the hidden flag are not carried over, so the copy has empty text and is not
		// hidden.
		copy._checked = this._checked;
		return copy;
	}
}
