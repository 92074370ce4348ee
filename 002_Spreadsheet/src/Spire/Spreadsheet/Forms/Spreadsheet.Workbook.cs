/*
 * Workbook-level members of the Spreadsheet control: internal events whose add and remove
 * accessors keep subscribers in private delegate fields, helpers that raise the row and column
 * insertion events, and public methods that reach worksheets through the collection held by
 * SheetTabs. Refresh brings the view back in line with that collection after sheets change by
 * selecting a valid tab, clearing the sheet's selection, marking recalculation pending and
 * repainting.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
#pragma warning disable 1591

namespace Spire.Spreadsheet.Forms
{
    public partial class Spreadsheet : UserControl
	{

		#region Workbook

		internal event ColumnChangedHandler AfterInsertRows
		{
			add { afterInsertRowsHandler += value; }
			remove { afterInsertRowsHandler -= value; }
		}
		/// <summary>
		/// The event arguments are built only when a handler is attached, and rowIndex is passed to
		/// them unchanged.
		/// </summary>
		internal void OnRowsInserted(int rowIndex)
		{
			if (afterInsertRowsHandler != null)
			{
				WorksheetIndexEventArgs args = new WorksheetIndexEventArgs(WorksheetEvents.RowInserted, rowIndex);
				afterInsertRowsHandler(this, args);
			}
		}
		internal event ColumnChangedHandler AfterInsertColumns
		{
			add { afterInsertColumnsHandler += value; }
			remove { afterInsertColumnsHandler -= value; }
		}
		/// <summary>
		/// Same pattern as OnRowsInserted, tagged as a column insertion and carrying columnIndex.
		/// </summary>
		internal void OnColumnsInserted(int columnIndex)
		{
			if (afterInsertColumnsHandler != null)
			{
				WorksheetIndexEventArgs args = new WorksheetIndexEventArgs(WorksheetEvents.ColumnInserted, columnIndex);
				afterInsertColumnsHandler(this, args);
			}
		}

		internal event WorksheetChangedHandler CellButtonClick
		{
			add { cellButtonClickHandler += value; }
			remove { cellButtonClickHandler -= value; }
		}
		internal event WorksheetChangedHandler CellCheckedChanged
		{
			add { cellCheckedChangedHandler += value; }
			remove { cellCheckedChangedHandler -= value; }
		}
		internal event CellValueChangedHandler CellSelectedIndexChanged
		{
			add { beforeCellEdit += value; }
			remove { beforeCellEdit -= value; }
		}
		internal event ToolBarActionHandler CommentDataChanged
		{
			add { cellFormat += value; }
			remove { cellFormat -= value; }
		}
		internal event SelectionChangedHandler SelectedCellRangeChanged
		{
			add { keyboardRouter += value; }
			remove { keyboardRouter -= value; }
		}
		internal event RangeChangedHandler CellFormatChanged
		{
			add { cellFormatChangedHandler += value; }
			remove { cellFormatChangedHandler -= value; }
		}
		internal event ColumnChangedHandler RowColumnHiddenChanged
		{
			add { rowColumnHiddenChangedHandler += value; }
			remove { rowColumnHiddenChangedHandler -= value; }
		}
		internal event EventHandler CellTextBoxChanging
		{
			add { activeSheetChanged2 += value; }
			remove { activeSheetChanged2 -= value; }
		}

		/// <summary>
		/// Exposes the raw delegate behind SelectedCellRangeChanged so internal code can invoke it
		/// directly; it is null while nothing is subscribed.
		/// </summary>
		internal SelectionChangedHandler SelectedCellRangeChangedEvent
		{
			get { return keyboardRouter; }
		}

		internal CellDataEventHandler FocusedCellChangedEvent
		{
			get { return cellDeselectedRelay; }
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the <see cref="IWorksheet"/> collection associated with the workbook
		/// control.
		/// </summary>
		/// <value><see cref="IWorksheet"/> collection</value>
		[
		Browsable(false)
		]
		public Spire.Spreadsheet.Forms.Collections.WorksheetCollection Worksheets
		{
			get
			{
				// Every access asks SheetTabs for its collection, so the methods below all work on
				// whatever sheets the tab strip holds.
				return SheetTabs.GetWorksheets();
			}
		}

		#endregion

		#region Methods
		/// <summary>
		/// Adds a new worksheet to the spreeadsheet workbook control instance.
		/// </summary>
		public void AddWorksheet()
		{
			Worksheets.Add();
		}
		public void AddWorksheet(string worksheetName)
		{
			Worksheets.Add(worksheetName);
		}

		public IWorksheet GetWorksheet(string name)
		{
			return Worksheets[name];
		}
		public IWorksheet GetWorksheet(int index)
		{
			return Worksheets[index];
		}
		public int GetWorksheetIndex(IWorksheet sheet)
		{
			return Worksheets.IndexOf(sheet);
		}
		public void Refresh()
		{
			// Clamp the selected tab: with three sheets and index 5, index becomes 2 and the tab
			// strip is moved to it; a negative index ends the refresh early.
			int index = SheetTabs.GetSelectedIndex();
			if (index >= Worksheets.Count)
			{
				index = Worksheets.Count - 1;
				SheetTabs.SetSelectedIndex(index);
			}
			else if (index < 0)
			{
				return;
			}
			// Stores the selected sheet in the sheet field before clearing its selection.
			sheet = SheetTabs.GetWorksheets()[index] as Worksheet2;
			sheet.ClearSelection();
			MarkRecalcPending();
			// Scroll positions return to zero so the view starts from the top-left of the sheet.
			horizontalScroll.Value = 0;
			verticalScroll.Value = 0;
			// The tab strip is repainted as well because its selected tab may have changed.
			this.Invalidate();
			SheetTabs.Invalidate();
		}

		#endregion





	}
}
