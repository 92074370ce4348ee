/*
 * Public commands of the spreadsheet control: BeginUpdate saves the active cell's style and format
 * and marks a selection in progress, and EndUpdate resets that state. Find and replace share one
 * dialog opener, and copy and cut share one clipboard routine.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms.Utility;

namespace Spire.Spreadsheet.Forms
{
	public partial class Spreadsheet : System.Windows.Forms.UserControl
	{
		public void BeginUpdate()
		{
			CaptureSelection(true);
		}
		/// <summary>
		/// Saves the style and format only when the active cell lies within the sheet's row and
		/// column counts; otherwise the selection flag stays false.
		/// </summary>
		private void CaptureSelection(bool editable)
		{
			isRangeSelecting = false;
			CellAdressInfo address = sheet.GetActiveCellAddress();
			if (address.Row > sheet.GetRowCount() - 1)
			{
				return;
			}
			if (address.Column <= sheet.GetColumnCount() - 1)
			{
				activeStyle = sheet.GetCellStyle(address.Row, address.Column);
				activeRange = sheet.GetCellFormat(address.Row, address.Column);
				isRangeSelecting = true;
				allowEdit = editable;
			}
		}
		public void EndUpdate()
		{
			activeStyle = null;
			activeRange = null;
			isRangeSelecting = false;
			allowEdit = true;
		}
		/// <summary>
		/// Displays the Find Form.
		/// </summary>
		public void ShowFindDialog()
		{
			OpenFindDialog(true);
		}
		/// <summary>
		/// Displays the Replace Form.
		/// </summary>
		public void ShowReplaceDialog()
		{
			OpenFindDialog(false);
		}
		/// <summary>
		/// Does nothing if the cell edit cannot be ended; when IsDesignMode is set, focuses an
		/// existing dialog in the same mode or closes one in the other mode.
		/// </summary>
		private void OpenFindDialog(bool findMode)
		{
			if (!TryEndCellEdit())
			{
				return;
			}
			if (IsDesignMode)
			{
				if (displayScaler.isFindMode == findMode)
				{
					displayScaler.Focus();
					return;
				}
				displayScaler.Close();
			}
			displayScaler = new FindReplaceDialog(this, findMode);
			Control control = this;
			// Walks up the parents to the nearest Form, which becomes the dialog's owner, or null
			// if there is none.
			do
			{
				control = control.Parent;
			}
			while (!(control is Form) && control != null);
			int left = this.Left + (Width - displayScaler.Width) / 2;
			int top = Top + (Height - displayScaler.Height) / 2;
			Point point = PointToScreen(new Point(left, top));
			displayScaler.Owner = control as Form;
			displayScaler.Left = point.X;
			displayScaler.Top = point.Y;
			displayScaler.Show();
			displayScaler.Focus();
		}
		/// <summary>
		/// Copies the active range of cells in the worksheet to the Clipboard.
		/// </summary>
		public void Copy()
		{
			CopySelection(true);
		}
		/// <summary>
		/// Moves the active range of cells in the worksheet to the Clipboard.
		/// </summary>
		public void Cut()
		{
			CopySelection(false);
		}
	}
}
