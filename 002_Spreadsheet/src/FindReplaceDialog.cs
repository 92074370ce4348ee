/*
 * Implements a modeless-style Find and Replace window over a Spreadsheet control's active
 * Worksheet2, in a compact find layout or an expanded replace layout. Each button reads the
 * checkboxes, the Row/Column combo and the find text, calls one of the worksheet's Find overloads
 * starting at the active cell, then makes the hit the active cell, scrolls to it and repaints.
 * MoveToShowCurrentDialog then moves the window off the found cell. The sheet's IsDesignMode is
 * set true on Load and false on Closed, so the flag stays true while the dialog is open.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms;

internal class FindReplaceDialog : System.Windows.Forms.Form
{
	/// <summary>
	/// Vertical shift in pixels for the option controls and the form height when the replace row is
	/// hidden or shown; it equals the 24-pixel gap between the find and replace rows.
	/// </summary>
	private const int m_dy = 24;
	private const string STR_NOT_INPUT_TEXT = "Please input what will be searched!";
	private const string STR_NOT_FOUND_TEXT = "The specified text was not found!";
	private const string STR_FINISHED = "The search has been completed.";
	private const string STR_NOT_FOUND_TEXT1 = "The specified text was not found or the cell is read only!";
	private const string STR_NOT_FOUND_TEXT2 = "The specified text was not found or the cells are read only!";
	private const string STR_FINISHED1 = "The search has been completed and {0} replacement has been made.";
	private const string STR_FINISHED2 = "The search has been completed and {0} replacements have been made.";
	private const string STR_FINISHED3 = " And there are some cells can not be replaced!";
	private System.Windows.Forms.Button btnNext;
	private System.Windows.Forms.Button btnPrevious;
	private System.Windows.Forms.Button btnReplace;
	private System.Windows.Forms.Button btnCancel;
	private System.Windows.Forms.TextBox txtFind;
	private System.Windows.Forms.CheckBox cbxMatchCase;
	private System.Windows.Forms.CheckBox cbxMatchCell;
	private System.Windows.Forms.CheckBox cbxRegex;
	private System.Windows.Forms.CheckBox cbxFormula;
	private System.Windows.Forms.ComboBox cmbSearch;
	private System.Windows.Forms.Label lblReplace;
	private System.Windows.Forms.TextBox txtReplace;
	private System.Windows.Forms.Label lblFind;
	private Spire.Spreadsheet.Forms.Spreadsheet m_sheet;
	/// <summary>
	/// Search text of the last successful Next search; when the text changes, m_strCellAddressIn is
	/// reset to the new hit.
	/// </summary>
	private string m_ss;
	/// <summary>
	/// Address of the first hit recorded for m_ss, compared in btnNext_Click against later hits of
	/// the same text.
	/// </summary>
	private CellAdressInfo m_strCellAddressIn;
	private System.ComponentModel.Container components = null;
	/// <summary>
	/// True for the compact layout; the value passed to the constructor is applied in
	/// SearchDialog_OnLoad, and btnPrevious_Click clears it when it expands the form.
	/// </summary>
	internal bool isFindMode = true;

	public FindReplaceDialog( Spire.Spreadsheet.Forms.Spreadsheet sheet, bool isFindMode )
	{
		//
		// Windows 窗体设计器支持所必需的
		//
		InitializeComponent();

		m_sheet = sheet;
		this.isFindMode = isFindMode;
	}


	/// <summary>
	/// 清理所有正在使用的资源。
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (components != null) 
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#region Windows 窗体设计器生成的代码
	/// <summary>
	/// 设计器支持所需的方法 - 不要使用代码编辑器修改
	/// 此方法的内容。
	/// </summary>
	private void InitializeComponent()
	{
		this.btnNext = new System.Windows.Forms.Button();
		this.btnPrevious = new System.Windows.Forms.Button();
		this.btnReplace = new System.Windows.Forms.Button();
		this.btnCancel = new System.Windows.Forms.Button();
		this.lblFind = new System.Windows.Forms.Label();
		this.txtFind = new System.Windows.Forms.TextBox();
		this.cbxMatchCase = new System.Windows.Forms.CheckBox();
		this.cbxMatchCell = new System.Windows.Forms.CheckBox();
		this.cbxRegex = new System.Windows.Forms.CheckBox();
		this.cbxFormula = new System.Windows.Forms.CheckBox();
		this.cmbSearch = new System.Windows.Forms.ComboBox();
		this.lblReplace = new System.Windows.Forms.Label();
		this.txtReplace = new System.Windows.Forms.TextBox();
		this.SuspendLayout();
		// 
		// btnNext
		// 
		this.btnNext.Location = new System.Drawing.Point(350, 8);
		this.btnNext.Name = "btnNext";
		this.btnNext.Size = new System.Drawing.Size(80, 24);
		this.btnNext.TabIndex = 10;
		this.btnNext.Text = "Next";
		this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
		// 
		// btnPrevious
		// 
		this.btnPrevious.Location = new System.Drawing.Point(350, 40);
		this.btnPrevious.Name = "btnPrevious";
		this.btnPrevious.Size = new System.Drawing.Size(80, 24);
		this.btnPrevious.TabIndex = 11;
		this.btnPrevious.Text = "Previous";
		this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
		// 
		// btnReplace
		// 
		this.btnReplace.Location = new System.Drawing.Point(350, 72);
		this.btnReplace.Name = "btnReplace";
		this.btnReplace.Size = new System.Drawing.Size(80, 24);
		this.btnReplace.TabIndex = 12;
		this.btnReplace.Text = "Replace All";
		this.btnReplace.Click += new System.EventHandler(this.btnReplace_Click);
		// 
		// btnCancel
		// 
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Location = new System.Drawing.Point(350, 104);
		this.btnCancel.Name = "btnCancel";
		this.btnCancel.Size = new System.Drawing.Size(80, 24);
		this.btnCancel.TabIndex = 13;
		this.btnCancel.Text = "Close";
		this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
		// 
		// lblFind
		// 
		this.lblFind.AccessibleName = "";
		this.lblFind.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.lblFind.Location = new System.Drawing.Point(8, 8);
		this.lblFind.Name = "lblFind";
		this.lblFind.Size = new System.Drawing.Size(72, 23);
		this.lblFind.TabIndex = 0;
		this.lblFind.Text = "Find What:";
		// 
		// txtFind
		// 
		this.txtFind.AccessibleDescription = "";
		this.txtFind.Location = new System.Drawing.Point(97, 8);
		this.txtFind.Name = "txtFind";
		this.txtFind.Size = new System.Drawing.Size(240, 20);
		this.txtFind.TabIndex = 1;
		// 
		// cbxMatchCase
		// 
		this.cbxMatchCase.Location = new System.Drawing.Point(11, 58);
		this.cbxMatchCase.Name = "cbxMatchCase";
		this.cbxMatchCase.Size = new System.Drawing.Size(144, 24);
		this.cbxMatchCase.TabIndex = 4;
		this.cbxMatchCase.Text = "Match Case";
		// 
		// cbxMatchCell
		// 
		this.cbxMatchCell.Location = new System.Drawing.Point(11, 88);
		this.cbxMatchCell.Name = "cbxMatchCell";
		this.cbxMatchCell.Size = new System.Drawing.Size(144, 24);
		this.cbxMatchCell.TabIndex = 5;
		this.cbxMatchCell.Text = "Match Entire Cell Entents";
		// 
		// cbxRegex
		// 
		this.cbxRegex.Location = new System.Drawing.Point(193, 58);
		this.cbxRegex.Name = "cbxRegex";
		this.cbxRegex.Size = new System.Drawing.Size(144, 24);
		this.cbxRegex.TabIndex = 6;
		this.cbxRegex.Text = "Regex";
		// 
		// cbxFormula
		// 
		this.cbxFormula.Location = new System.Drawing.Point(12, 88);
		this.cbxFormula.Name = "cbxFormula";
		this.cbxFormula.Size = new System.Drawing.Size(123, 24);
		this.cbxFormula.TabIndex = 7;
		this.cbxFormula.Text = "Formula";
		this.cbxFormula.Visible = false;
		// 
		// cmbSearch
		// 
		this.cmbSearch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cmbSearch.Items.AddRange(new object[] {
													   "Row",
													   "Column"});
		this.cmbSearch.Location = new System.Drawing.Point(193, 91);
		this.cmbSearch.Name = "cmbSearch";
		this.cmbSearch.Size = new System.Drawing.Size(144, 21);
		this.cmbSearch.TabIndex = 9;
		// 
		// lblReplace
		// 
		this.lblReplace.Location = new System.Drawing.Point(8, 32);
		this.lblReplace.Name = "lblReplace";
		this.lblReplace.Size = new System.Drawing.Size(96, 23);
		this.lblReplace.TabIndex = 2;
		this.lblReplace.Text = "Replace With:";
		// 
		// txtReplace
		// 
		this.txtReplace.Location = new System.Drawing.Point(97, 32);
		this.txtReplace.Name = "txtReplace";
		this.txtReplace.Size = new System.Drawing.Size(240, 20);
		this.txtReplace.TabIndex = 3;
		// 
		// FindReplaceDialog
		// 
		this.AcceptButton = this.btnNext;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.CancelButton = this.btnCancel;
		this.ClientSize = new System.Drawing.Size(434, 145);
		this.Controls.Add( this.txtReplace );
		this.Controls.Add( this.lblReplace );
		this.Controls.Add( this.cmbSearch );
		this.Controls.Add( this.cbxRegex );
		this.Controls.Add( this.cbxMatchCell );
		this.Controls.Add( this.cbxMatchCase );
		this.Controls.Add( this.txtFind );
		this.Controls.Add( this.lblFind );
		this.Controls.Add( this.btnCancel );
		this.Controls.Add( this.btnReplace );
		this.Controls.Add( this.btnPrevious );
		this.Controls.Add( this.btnNext );
		this.Controls.Add( this.cbxFormula );
		this.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "SearchDialog";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
		this.Text = "Find and Replace";
		this.Closed += new System.EventHandler(this.SearchDialog_Closed);
		this.Load += new System.EventHandler(this.SearchDialog_OnLoad);
		this.ResumeLayout(false);
		this.PerformLayout();

	}
	#endregion

	/// <summary>
	/// Runs once before first display, so the layout shift here happens only if the dialog was
	/// opened in find mode.
	/// </summary>
	private void SearchDialog_OnLoad(object sender, System.EventArgs e)
	{
		m_sheet.IsDesignMode = true;

		if( isFindMode )
		{
			lblReplace.Visible = false;
			btnReplace.Visible = false;
			txtReplace.Visible = false;
			// The option controls move up into the space freed by the hidden replace row;
			// btnPrevious_Click undoes exactly these offsets, so both places must change together.
			cbxMatchCase.Top -= m_dy;
			cbxMatchCell.Top -= m_dy;
			cbxRegex.Top -= m_dy;
			cbxFormula.Top -= m_dy;
			cmbSearch.Top -= m_dy;
		
			// Moves Close up by 32, the spacing between button rows, from 104 to 72, into the
			// hidden Replace All slot.
			btnCancel.Top -= 32;

			Height -= m_dy;
		}
		
		
		// Selects "Row", so by default the search goes by row unless the user picks "Column".
		cmbSearch.SelectedIndex = 0;
	}

	/// <summary>
	/// Clears the flag set on Load.
	/// </summary>
	private void SearchDialog_Closed(object sender, System.EventArgs e)
	{
		m_sheet.IsDesignMode = false;
	}

	private void btnCancel_Click(object sender, System.EventArgs e)
	{
		Close();
	}

	private void btnNext_Click(object sender, System.EventArgs e)
	{
		bool IsMatchCase = cbxMatchCase.Checked;
		bool IsMath = cbxMatchCell.Checked;
		bool IsRegex = cbxRegex.Checked;
		bool IsFormulas = cbxFormula.Checked;
		// Equals compares the string with the selected item, so this is true only when "Row" is
		// selected.
		bool IsBySearch = "Row".Equals( cmbSearch.SelectedItem );
		string strText = txtFind.Text;

		bool IsFound = false;
		SheetCell strCellAddressOut;
		if(strText.Length !=0)
		{
			Worksheet2 worksheet = m_sheet.GetActiveWorksheet() as Worksheet2;
			CellAdressInfo strCellAddressIn = worksheet.GetActiveCellAddress();

			strCellAddressOut = null;

			// The search starts at the current active cell. The out cell is cleared first so that
			// a stale value is never used.
			IsFound = worksheet.Find( strCellAddressIn, strText, IsMatchCase, IsMath, IsRegex, 
				IsFormulas, IsBySearch, ref strCellAddressOut );
			
			if( IsFound && strCellAddressOut != null )
			{
				int nRow = strCellAddressOut.GetRow();
				int nColumn = strCellAddressOut.GetColumn();
				// New text starts a new round and records the first hit. For the same text, a hit
				// equal under == to that recorded address is reported as not found, and the round
				// resets so the next click starts over.
				if( m_ss != strText )
				{
					m_ss = strText;
					m_strCellAddressIn = new CellAdressInfo( nRow, nColumn );
				}
				else if( m_strCellAddressIn == new CellAdressInfo( nRow, nColumn ) )
				{
					MessageBox.Show( STR_NOT_FOUND_TEXT, STR_NOT_FOUND_TEXT, 
						MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
					m_strCellAddressIn = null;
					m_ss = string.Empty;
					txtFind.Focus();
					return;
				}
				worksheet.SetActiveCell( nRow, nColumn );
				m_sheet.ScrollToCell( nRow, nColumn );
				m_sheet.Invalidate();
				// Called after ScrollToCell so that GetCellBounds reflects the scrolled position.
				MoveToShowCurrentDialog( nRow, nColumn );
			}
			else
			{
				MessageBox.Show( STR_NOT_FOUND_TEXT, STR_NOT_FOUND_TEXT, 
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
				txtFind.Focus();
			}
		}
		else
		{
			MessageBox.Show( STR_NOT_INPUT_TEXT, STR_NOT_INPUT_TEXT, 
				MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
			
			txtFind.Focus();
			return;
		}
	}

	private void btnPrevious_Click(object sender, System.EventArgs e)
	{
		// In find mode this button does not search: it switches to the replace layout by reversing
		// the offsets from SearchDialog_OnLoad, and the next click runs the search path below.
		if( isFindMode )
		{
			isFindMode = false;

			lblReplace.Visible = true;
			btnReplace.Visible = true;
			txtReplace.Visible = true;
			txtReplace.Focus();

			cbxMatchCase.Top += m_dy;
			cbxMatchCell.Top += m_dy;
			cbxRegex.Top += m_dy;
			cbxFormula.Top += m_dy;
			cmbSearch.Top += m_dy;
			
			btnCancel.Top += 32;

			Height += m_dy;
			return;
		}

		bool IsMatchCase = cbxMatchCase.Checked;
		bool IsMath =cbxMatchCell.Checked;
		bool IsRegex =cbxRegex.Checked;
		bool IsFormulas =cbxFormula.Checked;
		bool IsBySearch = "Row".Equals( cmbSearch.SelectedItem );
		string strText = txtFind.Text;

		bool IsFound = false;
		if(strText.Length !=0)
		{
			Worksheet2 worksheet = m_sheet.GetActiveWorksheet() as Worksheet2;
			SheetCell strCellAddressOut = null;
			CellAdressInfo strCellAddressIn = worksheet.GetActiveCellAddress();

			// This overload also receives the replace text. A second Find from the same start cell
			// then looks for the cell to activate. If that second search finds nothing, the cell
			// returned by the first call is used.
			IsFound = worksheet.Find( strCellAddressIn, strText, txtReplace.Text,
				IsMatchCase, IsMath, IsRegex, IsFormulas,
				IsBySearch, ref strCellAddressOut );
			
			if( IsFound && strCellAddressOut != null )
			{
				SheetCell nextCell = null;
				IsFound = worksheet.Find( strCellAddressIn, strText, IsMatchCase, IsMath, IsRegex,
					IsFormulas, IsBySearch, ref nextCell );
				if( IsFound && nextCell != null )
				{
					strCellAddressOut = nextCell;
				}

				int nRow = strCellAddressOut.GetRow();
				int nColumn = strCellAddressOut.GetColumn();
				worksheet.SetActiveCell( nRow, nColumn );
				m_sheet.ScrollToCell( nRow, nColumn );
				m_sheet.Invalidate();
				MoveToShowCurrentDialog( nRow, nColumn );
			}
			else
			{
				MessageBox.Show( STR_NOT_FOUND_TEXT1, STR_NOT_FOUND_TEXT1, 
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
				txtFind.Focus();
			}
		}
		else
		{
			MessageBox.Show( STR_NOT_INPUT_TEXT, STR_NOT_INPUT_TEXT, 
				MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
			txtFind.Focus();
			return;
		}	
	}

	/// <summary>
	/// Passes the find and replace text to the list-filling Find overload. The Regex box is not
	/// read here, because this overload takes no regex flag.
	/// </summary>
	private void btnReplace_Click(object sender, System.EventArgs e)
	{
		bool IsMatchCase = cbxMatchCase.Checked;
		bool IsMath =cbxMatchCell.Checked;
		bool IsFormulas =cbxFormula.Checked;
		bool IsBySearch = "Row".Equals( cmbSearch.SelectedItem );
		string strText = txtFind.Text;

		bool IsFound = false;
		if(strText.Length !=0)
		{
			Worksheet2 worksheet = m_sheet.GetActiveWorksheet() as Worksheet2;
			ArrayList aList = new ArrayList();
			CellAdressInfo strCellAddressIn = worksheet.GetActiveCellAddress();
			IsFound = worksheet.Find( strCellAddressIn, strText, txtReplace.Text,
				IsMatchCase, IsMath, IsFormulas,
				IsBySearch, aList );
			
			string strResult = "";

			// An empty list is reported as nothing found or read-only, whatever Find returned.
			if( aList.Count == 0)
			{
				MessageBox.Show( STR_NOT_FOUND_TEXT2, STR_NOT_FOUND_TEXT2, 
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
				txtFind.Focus();
			}
			else
			{
				// Reactivates the cell that was active before the replace, rather than any
				// replaced cell.
				int nRow = strCellAddressIn.Row;
				int nColumn = strCellAddressIn.Column;
				worksheet.SetActiveCell( nRow, nColumn );
				m_sheet.ScrollToCell( nRow, nColumn );
				m_sheet.Invalidate();
				// Picks the plural message and overrides it with the singular one when the count
				// is 1.
				strResult = string.Format( STR_FINISHED2, aList.Count );
				if(aList.Count == 1)
				{
					strResult = string.Format( STR_FINISHED1, aList.Count );
				}

				// A false result with a non-empty list adds the note that some cells could not be
				// replaced.
				if( IsFound )
				{
					MessageBox.Show( strResult, STR_FINISHED, 
						MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
				}
				else
				{
					strResult += STR_FINISHED3;
					MessageBox.Show( strResult, STR_FINISHED, 
						MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
				}
			}
		}
		else
		{
			MessageBox.Show( STR_NOT_INPUT_TEXT, STR_NOT_INPUT_TEXT,
				MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
			txtFind.Focus();
			return;
		}	
	}

	/// <summary>
	/// True when either end of a span lies strictly inside (nMin, nMax). For example, start 100,
	/// end 150, min 120, max 400 gives true, because 150 is inside. A span that exactly matches or
	/// fully covers the range gives false, and so does one that only touches its edges.
	/// </summary>
	private static bool IsEdgeInside( int nStart, int nEnd, int nMin, int nMax )
	{
		return ( nStart > nMin && nStart < nMax ) || ( nEnd > nMin && nEnd < nMax );
	}

	/// <summary>
	/// Both rectangles are in screen coordinates. SearchDialogRect holds the bounds from before any
	/// move, and the vertical step still tests against them. If the horizontal move already clears
	/// the cell, the vertical step is skipped.
	/// </summary>
	private void MoveToShowCurrentDialog( int nRow, int nColumn )
	{
		Rectangle cellVisbleRect = m_sheet.GetCellBounds( nRow, nColumn );
		cellVisbleRect = m_sheet.RectangleToScreen(cellVisbleRect);

		Rectangle SearchDialogRect = this.Bounds;
		if( !cellVisbleRect.IntersectsWith( SearchDialogRect ) )
		{
			return;
		}

		int nScreenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
		int nScreenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

		if( IsEdgeInside( cellVisbleRect.Left, cellVisbleRect.Right, SearchDialogRect.Left, SearchDialogRect.Right ) )
		{
			// Prefers placing the dialog left of the cell, then right of it when that fits on the
			// primary screen, else whichever side overflows less. For example, with cell left 300,
			// right 364, dialog width 440 and screen width 1024, nLeft is -140 and nRight is 804,
			// so Left becomes 366.
			int nLeft = cellVisbleRect.Left - SearchDialogRect.Width;
			int nRight = cellVisbleRect.Right + SearchDialogRect.Width;

			if( nLeft >= 0 )
			{
				this.Left = nLeft - 2;
			}
			else if( nRight >= 0 && nRight <= nScreenWidth )
			{
				this.Left = cellVisbleRect.Right + 2;
			}
			else if( Math.Abs( nLeft ) >= Math.Abs( nScreenWidth - nRight ) )
			{
				this.Left = cellVisbleRect.Right + 2;
			}
			else
			{
				this.Left = nLeft - 2;
			}

			if( !this.Bounds.IntersectsWith( cellVisbleRect ) )
			{
				return;
			}
		}

		// Same choice on the vertical axis: above the cell if it fits, otherwise below if that
		// fits, else the side that overflows less. The 2-pixel margin keeps the window off the
		// cell edge.
		if( IsEdgeInside( cellVisbleRect.Top, cellVisbleRect.Bottom, SearchDialogRect.Top, SearchDialogRect.Bottom ) )
		{
			int nTop = cellVisbleRect.Top - SearchDialogRect.Height;
			int nBottom = cellVisbleRect.Bottom + SearchDialogRect.Height;

			if( nTop >= 0 )
			{
				this.Top = nTop - 2;
			}
			else if( nBottom >= 0 && nBottom <= nScreenHeight )
			{
				this.Top = cellVisbleRect.Bottom + 2;
			}
			else if( Math.Abs( nTop ) >= Math.Abs( nScreenHeight - nBottom ) )
			{
				this.Top = cellVisbleRect.Bottom + 2;
			}
			else
			{
				this.Top = nTop - 2;
			}
		}
	}
}
