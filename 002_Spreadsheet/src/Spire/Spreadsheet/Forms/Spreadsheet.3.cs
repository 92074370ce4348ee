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
			sheet = SheetTabs.GetWorksheets()[index] as Worksheet2;
			sheet.ClearSelection();
			MarkRecalcPending();
			horizontalScroll.Value = 0;
			verticalScroll.Value = 0;
			this.Invalidate();
			SheetTabs.Invalidate();
		}

		#endregion

		internal void GroupColumnsByLevel(Worksheet2 worksheet)
		{
			int cnt = worksheet.GetColumns().Count;
			ArrayList groupRangeList = new ArrayList();
			ArrayList groupInfos = new ArrayList();

			for (int i = 0; i <= cnt; i++)
			{
				SpreadColumn columnDimension = worksheet.GetColumns()[i] as SpreadColumn;
				if (columnDimension.GetOutlineLevel() > 0)
				{
					CellRecord groupInfo = new CellRecord();
					groupInfo.ValueA = i;
					groupInfo.ValueB = columnDimension.GetOutlineLevel();
					groupInfo.ValueC = columnDimension.GetOutlineLevel();
					groupInfos.Add(groupInfo);
				}
			}
			groupRangeList = GroupCellRanges(groupInfos);

			ArrayList groups = new ArrayList();
			for (int a = 0; a < groupRangeList.Count; a++)
			{
				if (!groups.Contains(groupRangeList[a]))
				{
					groups.Add(groupRangeList[a]);
					continue;
				}
			}
			groupRangeList = groups;

			for (int a = 0; a < groupRangeList.Count; a++)
			{
				ColumnGroupRange range = (ColumnGroupRange)groupRangeList[a];
				SpreadColumn firstColumnDefinition = worksheet.GetColumns()[range.ValueD - 1] as SpreadColumn;
				worksheet.GroupColumns(range.ValueD - 1, range.ValueE - 1, firstColumnDefinition.GetOutlineLevel(), firstColumnDefinition.IsCollapsed());
			}
		}

		internal void GroupRowsByLevel(Worksheet2 worksheet)
		{
			int cnt = worksheet.GetRowCount();
			ArrayList groupRangeList = new ArrayList();
			ArrayList groupInfos = new ArrayList();

			for (int i = 0; i <= cnt; i++)
			{
				WorksheetRow rowDimension = worksheet.GetRows()[i] as WorksheetRow;
				if (rowDimension.GetOutlineLevel() > 0)
				{
					CellRecord groupInfo = new CellRecord();
					groupInfo.ValueA = i;
					groupInfo.ValueB = rowDimension.GetOutlineLevel();
					groupInfo.ValueC = rowDimension.GetOutlineLevel();
					groupInfos.Add(groupInfo);
				}
			}
			groupRangeList = GroupCellRanges(groupInfos);

			Hashtable groups = new Hashtable();
			for (int a = 0; a < groupRangeList.Count; a++)
			{
				ColumnGroupRange range = (ColumnGroupRange)groupRangeList[a];
				CellLocation key = new CellLocation();
				key.Row = range.ValueD;
				key.Column = range.ValueE;
				if (!groups.ContainsKey(key))
				{
					groups.Add(key, range.ValueF);
					continue;
				}
				if ((int)groups[key] < range.ValueF)
				{
					groups[key] = range.ValueF;
				}
			}

			foreach (DictionaryEntry entry in groups)
			{
				CellLocation range = (CellLocation)entry.Key;
				int level = (int)entry.Value;
				WorksheetRow firstRowDefinition = worksheet.GetRows()[range.Row - 1] as WorksheetRow;
				worksheet.GroupRows(range.Row - 1, range.Column - 1, level, firstRowDefinition.IsCollapsed());
			}
		}

		public void LoadFromFile(System.IO.Stream stream)
		{
			SheetRenderer wb = new SheetRenderer(stream);
			enableAutoCalculate = true;
			LoadWorkbook(wb, true);
		}
		public void LoadFromFile(System.IO.Stream stream, bool forceRefresh)
		{
			SheetRenderer wb = new SheetRenderer(stream);
			enableAutoCalculate = forceRefresh;
			LoadWorkbook(wb, forceRefresh);
		}


		public void LoadFromFile(string fileName)
		{
			LoadFromFile(fileName, true);
		}
		public void LoadFromFile(string fileName, bool forceFresh)
		{
			SheetRenderer wb;
			if (fileName != null && fileName.ToUpper().LastIndexOf(HeaderClickEventHandler.b("", 12)) == fileName.Length - 3)
				wb = new SheetRenderer(fileName, LoadFormat.Default);
			else
				wb = new SheetRenderer(fileName);
			enableAutoCalculate = forceFresh;
			LoadWorkbook(wb, forceFresh);
		}
	}
}
