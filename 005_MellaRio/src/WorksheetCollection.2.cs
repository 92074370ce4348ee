/*
 * Makes a group of worksheets from one workbook behave as a single worksheet. Setters and mutating
 * calls (cell values, inserts, deletes, styles, sizes, replaces) loop over the inner list and
 * forward the same call to each member sheet in list order. Aggregate getters read the first
 * sheet, compare every other sheet, and return the shared value or a fallback such as false,
 * int.MinValue, NaN, Visible, None or an empty color when the sheets disagree. Add, Remove and
 * ReplaceWith control membership against the parent workbook found by InitParent, and the
 * added/removing handlers keep that workbook's WindowOne selected-tab count and active tab in
 * step. Page setup, migrant range and the cached used range are created on demand and bound to
 * this group through ReservedHandle.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using MellaRio;
using MellaRio.Calculation;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Represents the collection of worksheets.
/// </summary>
internal partial class WorksheetCollection : CollectionExtended<IWorksheet>, IWorksheetGroup, ICloneParent
{
	#region Fields
	/// <summary>
	/// Owning workbook, filled by InitParent. Add rejects sheets whose Workbook differs from it,
	/// and the handlers and Remove use it to change the active sheet and WindowOne.
	/// </summary>
	private XlsWorkbook m_parentWorkbook;
	/// <summary>
	/// Created on the first read of IWorksheet.PageSetup and reused afterwards.
	/// </summary>
	private WorksheetPageSetup m_pageSetup;
	/// <summary>
	/// Cached range over the first sheet's used area. IWorksheet.Range keeps it while that area's
	/// bounds are unchanged and replaces it when they move.
	/// </summary>
	private IXLSRange m_range;
	/// <summary>
	/// Created on the first GetMigrantRange call through InitMigrantRange, then reused.
	/// </summary>
	private IMigrantRange m_migrantRange;

	/// <summary>
	/// Held only by this group through GetViewMode/SetViewMode and never pushed down to the member
	/// sheets.
	/// </summary>
	private ViewMode _viewMode;

	/// <summary>
	/// Stored and returned as-is by the explicit IWorksheet.FormulaEngine property.
	/// </summary>
	private FormulaEngine m_formulaEngine;

	/// <summary>
	/// Backing delegate for the explicit CellValueChanged event.
	/// </summary>
	private XlsRange.CellValueChangedEventHandler m_CellValueChanged;
	/// <summary>
	/// Backing delegate for CaculateValueChanged, invoked by RaiseCaculateValueChanged.
	/// </summary>
	private ValueChangedEventHandler m_caculateValueChanged;
	#endregion

	/// <summary>
	/// Combining and assigning a delegate field is a read-then-write, so the accessors lock on this
	/// to keep two concurrent subscribers from overwriting each other.
	/// </summary>
	event XlsRange.CellValueChangedEventHandler IWorksheet.CellValueChanged
	{
		add
		{
			lock(this)
				m_CellValueChanged += value;
		}
		remove
		{
			lock(this)
				m_CellValueChanged -= value;
		}
	}

	/// <summary>
	/// Looks up the nearest XlsWorkbook ancestor. With no such ancestor it throws
	/// ArgumentOutOfRangeException, so m_parentWorkbook is never left null after a successful call.
	/// The checks in Add depend on that field.
	/// </summary>
	private void InitParent()
	{
		m_parentWorkbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		if(m_parentWorkbook == null)
			throw new ArgumentOutOfRangeException("", "");
	}

	#region Methods

	/// <summary>
	/// Checks run in order: a null item throws, and an item from another workbook throws
	/// ArgumentOutOfRangeException. An already selected item is refused with -1 unless the workbook
	/// is loading. On success the return is the item's new index, so adding to a group of 2 sheets
	/// returns 2.
	/// </summary>
	public int Add(ITabSheet item)
	{
		if(item == null)
			throw new ArgumentNullException("");

		if(item.Workbook != m_parentWorkbook)
			throw new ArgumentOutOfRangeException("");

		// While the workbook is loading, a sheet that is already selected is still accepted. At
		// any other time it is refused with -1 before any state changes.
		if(item.IsSelected && !m_parentWorkbook.Loading)
			return -1;

		// The direct cast throws InvalidCastException for a tab sheet that is not an
		// XlsWorksheetBase. The active-sheet change happens before the IWorksheet test below, so a
		// non-worksheet tab can become active even though -1 is returned.
		if(((XlsWorksheetBase)item).WindowTwo.SelectedTab)
			m_parentWorkbook.SetActiveWorksheet(item as XlsWorksheetBase);

		if(!(item is IWorksheet))
			return -1;

		base.Add(item as IWorksheet);
		return Count - 1;
	}

	public void SaveToHtml(string filename)
	{
	}

	void IWorksheet.SaveToHtml(Stream output)
	{
	}

	public void SaveToHtml(string filename, HTMLOptions options)
	{
	}

	void IWorksheet.SaveToHtml(Stream output, HTMLOptions options)
	{
	}

	/// <summary>
	/// A null item throws. A group with 0 or 1 sheets is left unchanged without error. Otherwise
	/// the item is removed and the first remaining sheet becomes both the workbook's active sheet
	/// and the application's selected sheet.
	/// </summary>
	public void Remove(ITabSheet item)
	{
		if(item == null)
			throw new ArgumentNullException("item can not be null.");

		if(Count <= 1)
			return;

		base.Remove(item as IWorksheet);

		// List[0] exists here because Count was at least 2 before the removal, so at least one
		// sheet remains.
		XlsWorksheetBase worksheet = this.List[0] as XlsWorksheetBase;
		m_parentWorkbook.SetActiveWorksheet(worksheet);
		AppImplementation.SelectWorksheet(worksheet);
	}

	/// <summary>
	/// Replaces the content of the group with the specified sheet.
	/// </summary>
	/// <param name="sheet"></param>
	public void ReplaceWith(ITabSheet sheet)
	{
		// The null check comes before Clear, so a null argument leaves the current members in
		// place.
		if(sheet == null)
			throw new ArgumentNullException("sheet");
		// Empties the membership only, not the sheets' content. If Add then refuses the sheet
		// (returns -1 or throws), the group stays empty.
		Clear();
		Add(sheet);
	}

	/// <summary>
	/// Builds the movable range against ReservedHandle and this group, so range moves act on the
	/// group rather than on a single sheet.
	/// </summary>
	private void InitMigrantRange()
	{
		m_migrantRange = new MovableRange(ReservedHandle, this);
	}

	bool IWorksheetGroup.IsEmpty
	{
		get { return Count == 0; }
	}

	public XlsWorkbook GetWorkbook()
	{
		return m_parentWorkbook;
	}

	FormulaEngine IWorksheet.FormulaEngine
	{
		get { return m_formulaEngine; }
		set { m_formulaEngine = value; }
	}

	/// <summary>
	/// A cell holding a formula yields its formula text instead of the computed result; other cells
	/// yield their stored value. GetRange(row, column) supplies the single-cell range.
	/// </summary>
	public object GetCaculateValue(int row, int column)
	{
		IXLSRange range = GetRange(row, column);
		if(range.HasFormula)
			return range.Formula;
		return range.Value;
	}

	/// <summary>
	/// A null value is ignored. Any other value is converted with ToString and written through
	/// SetValue to the same cell of every member sheet; for example, the double 3.5 becomes "3.5"
	/// under the current culture.
	/// </summary>
	public void SetCaculateValue(object value, int row, int column)
	{
		if(value != null)
			SetValue(row, column, value.ToString());
	}

	/// <summary>
	/// Locked for the same reason as CellValueChanged: combining delegates is not atomic.
	/// </summary>
	event ValueChangedEventHandler IFormulaEngine.CaculateValueChanged
	{
		add
		{
			lock(this)
				m_caculateValueChanged += value;
		}
		remove
		{
			lock(this)
				m_caculateValueChanged -= value;
		}
	}

	/// <summary>
	/// Does nothing when nobody has subscribed. Otherwise it raises the event with this group as
	/// sender and the row, column and text packed into ValueChangedEventArgs.
	/// </summary>
	public void RaiseCaculateValueChanged(int row, int column, string value)
	{
		if(m_caculateValueChanged != null)
			m_caculateValueChanged(this, new ValueChangedEventArgs(row, column, value));
	}

	IAutoFilters IWorksheet.AutoFilters
	{
		get { throw new NotSupportedException(); }
	}

	IWorkbook ITabSheet.Workbook
	{
		get { return m_parentWorkbook; }
	}

	IXLSRange[] IWorksheet.Cells
	{
		get { return null; }
	}

	public ViewMode GetViewMode()
	{
		return _viewMode;
	}

	public void SetViewMode(ViewMode value)
	{
		_viewMode = value;
	}

	/// <summary>
	/// The getter needs at least one sheet because it reads items[0]. It returns true only when
	/// every sheet shows page breaks; with [true, true, false] it stops at the third sheet and
	/// returns false. The setter writes the value to each sheet.
	/// </summary>
	bool IWorksheet.DisplayPageBreaks
	{
		get
		{
			IList<IWorksheet> items = InnerList;

			bool result = items[0].DisplayPageBreaks;

			for(int i = 1, len = items.Count; i < len; i++)
			{
				IWorksheet item = items[i];

				if(result == item.DisplayPageBreaks)
					continue;

				return false;
			}

			return result;
		}
		set
		{
			IList<IWorksheet> items = InnerList;
			int i = 0, count = items.Count;

			for(; i < count; i++)
				items[i].DisplayPageBreaks = value;
		}
	}

	bool IWorksheet.HasOleObjects
	{
		get { throw new NotSupportedException(); }
	}

	public void SetOleFlag(bool value)
	{
		throw new NotSupportedException();
	}

	int IWorksheet.Index
	{
		get { return -1; }
	}

	int ITabSheet.TabIndex
	{
		get { return -1; }
	}

	bool ITabSheet.ProtectDrawingObjects
	{
		get { return false; }
	}

	bool ITabSheet.ProtectScenarios
	{
		get { return false; }
	}

	IXLSRange[] IWorksheet.MergedCells
	{
		get { return null; }
	}

	string ITabSheet.Name
	{
		get { return null; }
		set { throw new NotSupportedException(); }
	}

	INameRanges IWorksheet.Names
	{
		get { throw new NotSupportedException(); }
	}

	public string GetCodeName()
	{
		return null;
	}

	public void SetCodeName(string value)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Created lazily on first access, so groups that never touch page setup never allocate one.
	/// </summary>
	IPageSetup IWorksheet.PageSetup
	{
		get
		{
			if(m_pageSetup == null)
				m_pageSetup = new WorksheetPageSetup(ReservedHandle, this);
			return m_pageSetup;
		}
	}

	/// <summary>
	/// Gets Allocated Range.
	/// </summary>
	IXLSRange IWorksheet.AllocatedRange
	{
		// Shares the caching of Range below and, like it, yields null for an empty group.
		get { return ((IWorksheet)this).Range; }
	}

	IXLSRange[] IWorksheet.Rows
	{
		get { return null; }
	}

	IXLSRange[] IWorksheet.Columns
	{
		get { return null; }
	}

	double IWorksheet.DefaultRowHeight
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}

	public bool GetUnsupportedFlag()
	{
		return false;
	}

	public void SetUnsupportedFlag(bool value)
	{
	}

	double IWorksheet.DefaultColumnWidth
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}

	/// <summary>
	/// An empty group returns null before InnerList[0] is read. The bounds come from the first
	/// sheet only, and the cached range survives while all four match. For example, rows 1..10 and
	/// columns 1..4 keep the same object, but once LastRow becomes 12 a new RangeBase over 1..12 ×
	/// 1..4 replaces it.
	/// </summary>
	XlsRange IWorksheet.Range
	{
		get
		{
			if(IsEmptyGroup())
				return null;
			XlsWorksheet sheet = InnerList[0] as XlsWorksheet;
			int nFirstRow = sheet.FirstRow;
			int nLastRow = sheet.LastRow;
			int nFirstCol = sheet.FirstColumn;
			int nLastCol = sheet.LastColumn;
			if(m_range == null || m_range.Row != nFirstRow || m_range.Column != nFirstCol ||
				m_range.LastRow != nLastRow || m_range.LastColumn != nLastCol)
				m_range = new RangeBase(ReservedHandle, this, nFirstRow, nFirstCol, nLastRow, nLastCol);
			return m_range as XlsRange;
		}
	}

	/// <summary>
	/// Returns int.MinValue when the sheets disagree; a group at 100 and 75 reports int.MinValue.
	/// The setter applies the new zoom to every sheet.
	/// </summary>
	int IWorksheet.Zoom
	{
		get
		{
			IList<IWorksheet> items = InnerList;

			int result = items[0].Zoom;

			for(int i = 1, len = items.Count; i < len; i++)
			{
				IWorksheet item = items[i];

				if(result == item.Zoom)
					continue;

				return int.MinValue;
			}

			return result;
		}
		set
		{
			IList<IWorksheet> items = InnerList;
			int i = 0, count = items.Count;

			for(; i < count; i++)
				items[i].Zoom = value;
		}
	}

	/// <summary>
	/// A mixed group reports Visible, so from this getter alone a mixed group looks the same as one
	/// where every sheet is visible.
	/// </summary>
	WorksheetVisibility ITabSheet.Visibility
	{
		get
		{
			IList<IWorksheet> items = InnerList;

			WorksheetVisibility result = items[0].Visibility;

			for(int i = 1, len = items.Count; i < len; i++)
			{
				IWorksheet item = items[i];

				if(result == item.Visibility)
					continue;

				return WorksheetVisibility.Visible;
			}

			return result;
		}
		set
		{
			IList<IWorksheet> items = InnerList;
			int i = 0, count = items.Count;

			for(; i < count; i++)
				items[i].Visibility = value;
		}
	}

	int IWorksheet.VerticalSplit
	{
		get
		{
			throw new NotSupportedException();
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	int IWorksheet.HorizontalSplit
	{
		get
		{
			throw new NotSupportedException();
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	int IWorksheet.FirstVisibleRow
	{
		get
		{
			throw new NotSupportedException();
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	int IWorksheet.FirstVisibleColumn
	{
		get
		{
			throw new NotSupportedException();
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	int IWorksheet.ActivePane
	{
		get
		{
			throw new NotSupportedException();
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	bool IWorksheet.IsDisplayZeros
	{
		get
		{
			throw new NotSupportedException();
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// True only when every sheet shows grid lines. A mixed group and an all-hidden group both
	/// report false.
	/// </summary>
	bool IWorksheet.GridLinesVisible
	{
		get
		{
			IList<IWorksheet> items = InnerList;

			bool result = items[0].GridLinesVisible;

			for(int i = 1, len = items.Count; i < len; i++)
			{
				IWorksheet item = items[i];

				if(result == item.GridLinesVisible)
					continue;

				return false;
			}

			return result;
		}
		set
		{
			IList<IWorksheet> items = InnerList;
			int i = 0, count = items.Count;

			for(; i < count; i++)
				items[i].GridLinesVisible = value;
		}
	}

	ExcelColors IWorksheet.GridLineColor
	{
		get
		{
			throw new NotSupportedException();
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Same agreement rule as GridLinesVisible: a mixed group reports false.
	/// </summary>
	bool IWorksheet.RowColumnHeadersVisible
	{
		get
		{
			IList<IWorksheet> items = InnerList;

			bool result = items[0].RowColumnHeadersVisible;

			for(int i = 1, len = items.Count; i < len; i++)
			{
				IWorksheet item = items[i];

				if(result == item.RowColumnHeadersVisible)
					continue;

				return false;
			}

			return result;
		}
		set
		{
			IList<IWorksheet> items = InnerList;
			int i = 0, count = items.Count;

			for(; i < count; i++)
				items[i].RowColumnHeadersVisible = value;
		}
	}

	IVPageBreaks IWorksheet.VPageBreaks
	{
		get { return null; }
	}

	IHPageBreaks IWorksheet.HPageBreaks
	{
		get { return null; }
	}

	/// <summary>
	/// False when the sheets disagree. The setter applies one value to all sheets.
	/// </summary>
	bool IWorksheet.IsStringsPreserved
	{
		get
		{
			IList<IWorksheet> items = InnerList;

			bool result = items[0].IsStringsPreserved;

			for(int i = 1, len = items.Count; i < len; i++)
			{
				IWorksheet item = items[i];

				if(result == item.IsStringsPreserved)
					continue;

				return false;
			}

			return result;
		}
		set
		{
			IList<IWorksheet> items = InnerList;
			int i = 0, count = items.Count;

			for(; i < count; i++)
				items[i].IsStringsPreserved = value;
		}
	}

	/// <summary>
	/// Gets the value indicating whether this worksheet is password protected.
	/// </summary>
	bool ITabSheet.IsPasswordProtected
	{
		get { return false; }
	}

	IComments IWorksheet.Comments
	{
		get { throw new NotSupportedException(); }
	}

	IXLSRange IWorksheet.this[int row, int column]
	{
		get
		{
			return null;
		}
	}

	IXLSRange IWorksheet.this[int row, int column, int lastRow, int lastColumn]
	{
		get
		{
			return null;
		}
	}

	IXLSRange IWorksheet.this[string name]
	{
		get
		{
			return null;
		}
	}

	public IXLSRange GetRange(string name, bool isR1C1Notation)
	{
		return null;
	}

	IHyperLinks IWorksheet.HyperLinks
	{
		get
		{
			throw new NotSupportedException();
		}
	}

	internal IXLSRange[] GetCellsInternal()
	{
		throw new NotSupportedException();
	}

	public IWorksheetCustomProperties GetCustomProperties()
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Get migrant range
	/// </summary>
	/// <returns></returns>
	public IMigrantRange GetMigrantRange()
	{
		if(m_migrantRange == null)
			InitMigrantRange();

		return m_migrantRange;
	}

	/// <summary>
	/// This getter alone among the agreement getters tests Count first, so an empty group returns
	/// false instead of failing on items[0].
	/// </summary>
	bool IWorksheet.UseRangesCache
	{
		get
		{
			if(Count == 0)
				return false;

			IList<IWorksheet> items = InnerList;

			bool result = items[0].UseRangesCache;

			for(int i = 1, len = items.Count; i < len; i++)
			{
				IWorksheet item = items[i];

				if(result == item.UseRangesCache)
					continue;

				return false;
			}

			return result;
		}
		set
		{
			IList<IWorksheet> items = InnerList;
			int i = 0, len = items.Count;

			for(; i < len; i++)
			{
				IWorksheet item = items[i];
				item.UseRangesCache = value;
			}
		}
	}

	SheetProtectionType ITabSheet.Protection
	{
		get { throw new NotSupportedException("Cann't access Protection. Invalid on sheet groups."); }
	}

	bool ITabSheet.ProtectContents
	{
		get { throw new NotSupportedException("Cann't access ProtectContents. Invalid on sheet groups."); }
	}

	int IWorksheet.TopVisibleRow
	{
		get
		{
			throw new NotSupportedException();
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	int IWorksheet.LeftVisibleColumn
	{
		get
		{
			throw new NotSupportedException();
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	bool IWorksheet.AllocatedRangeIncludesFormatting
	{
		get
		{
			throw new NotSupportedException();
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	PivotTablesCollection IWorksheet.PivotTables
	{
		get { throw new NotSupportedException(); }
	}

	IListObjects IWorksheet.ListObjects
	{
		get { throw new NotSupportedException(); }
	}

	IOleObjects IWorksheet.OleObjects
	{
		get { throw new NotSupportedException(); }
	}

	public void Activate()
	{
		throw new NotSupportedException();
	}

	public void CopyToClipboard()
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Clears each member sheet's own content. The group's membership is unchanged, unlike the
	/// collection Clear used by ReplaceWith and Remove().
	/// </summary>
	void IWorksheet.Clear()
	{
		IList<IWorksheet> items = InnerList;
		int i = 0,
			len = items.Count;

		for(; i < len; i++)
		{
			items[i].Clear();
		}
	}

	/// <summary>
	/// Forwards ClearData to each member in list order.
	/// </summary>
	public void ClearData()
	{
		IList<IWorksheet> items = InnerList;
		int i = 0,
			len = items.Count;

		for(; i < len; i++)
		{
			items[i].ClearData();
		}
	}

	/// <summary>
	/// True only if the cell exists in every sheet. A false on the first sheet returns at once, and
	/// after that any later false ends the loop. With sheets answering [true, false, true], the
	/// second sheet makes the result false.
	/// </summary>
	public bool CheckExistence(int row, int column)
	{
		IList<IWorksheet> items = InnerList;

		bool result = items[0].CheckExistence(row, column);

		if(!result)
			return result;

		for(int i = 1, len = items.Count; i < len; i++)
		{
			IWorksheet item = items[i];

			if(result == item.CheckExistence(row, column))
				continue;

			return false;
		}

		return result;
	}

	public IXLSRanges GetXlsRanges()
	{
		return null;
	}

	/// <summary>
	/// The first sheet's answer is kept only if every other sheet agrees, and any mismatch gives
	/// false. As a result, true means the column is visible in all sheets.
	/// </summary>
	public bool IsColumnVisible(int column)
	{
		bool width = InnerList[0].IsColumnVisible(column);

		for(int i = 1; i < Count; i++)
		{
			if(width == InnerList[i].IsColumnVisible(column))
				continue;

			return false;
		}

		return width;
	}

	/// <summary>
	/// The foreach casts each member to XlsWorksheet, so a member of another type raises
	/// InvalidCastException partway through, after the earlier sheets have already changed. The
	/// same holds for each loop below typed as XlsWorksheet.
	/// </summary>
	public void ShowColumn2(int columnIndex, bool bHidden)
	{
		foreach(XlsWorksheet sheet in InnerList)
		{
			sheet.ShowColumn(columnIndex, bHidden);
		}
	}

	public void SetColumnWidthInPixels(int columnIndex, int pixels)
	{
		foreach(XlsWorksheet sheet in InnerList)
		{
			sheet.SetColumnWidthInPixels(columnIndex, pixels);
		}
	}

	public void SetColumnWidthInPixels(int columnIndex, int width, int count)
	{
		foreach(XlsWorksheet sheet in InnerList)
		{
			sheet.SetColumnWidthInPixels(columnIndex, width, count);
		}
	}

	/// <summary>
	/// Same rule as IsColumnVisible: true only when the row is visible in every sheet.
	/// </summary>
	public bool IsRowVisible(int row)
	{
		bool height = InnerList[0].IsRowVisible(row);

		for(int i = 1; i < Count; i++)
		{
			if(height == InnerList[i].IsRowVisible(row))
				continue;

			return false;
		}

		return height;
	}

	/// <summary>
	/// Passes bHidden to each sheet's SetRowVisibleFlag unchanged.
	/// </summary>
	public void SetRowHidden(int rowIndex, bool bHidden)
	{
		foreach(IWorksheet item in InnerList)
		{
			XlsWorksheet sheet = item as XlsWorksheet;
			sheet.SetRowVisibleFlag(rowIndex, bHidden);
		}
	}

	/// <summary>
	/// Inserts at the same row index in every sheet, so the sheets keep the same row layout
	/// relative to each other.
	/// </summary>
	public void InsertRowAt(int rowIndex)
	{
		foreach(XlsWorksheet sheet in InnerList)
		{
			sheet.InsertRow(rowIndex);
		}
	}

	public void InsertRows(int rowIndex, int rowCount)
	{
		foreach(XlsWorksheet sheet in InnerList)
		{
			sheet.InsertRow(rowIndex, rowCount);
		}
	}

	public void InsertRowsWithOptions(int rowIndex, int rowCount, InsertOptionsType options)
	{
		foreach(XlsWorksheet sheet in InnerList)
		{
			sheet.InsertRow(rowIndex, rowCount, options);
		}
	}

	public void InsertColumn(int columnIndex)
	{
		foreach(XlsWorksheet sheet in InnerList)
		{
			sheet.InsertColumn(columnIndex);
		}
	}

	public void InsertColumn(int columnIndex, int columnCount)
	{
		foreach(XlsWorksheet sheet in InnerList)
		{
			sheet.InsertColumn(columnIndex, columnCount);
		}
	}

	public void InsertColumn(int columnIndex, int columnCount, InsertOptionsType options)
	{
		foreach(XlsWorksheet sheet in InnerList)
		{
			sheet.InsertColumn(columnIndex, columnCount, options);
		}
	}

	/// <summary>
	/// Uses the IWorksheet overload, so no cast to XlsWorksheet is needed for this call.
	/// </summary>
	public void DeleteRow(int rowIndex)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.DeleteRow(rowIndex);
		}
	}

	/// <summary>
	/// Goes through XlsWorksheet for the counted overload, so a member of another type makes the
	/// cast yield null here.
	/// </summary>
	public void DeleteRows(int rowIndex, int number)
	{
		foreach(IWorksheet item in InnerList)
		{
			XlsWorksheet sheet = item as XlsWorksheet;
			sheet.DeleteRow(rowIndex, number);
		}
	}

	public void DeleteColumn(int columnIndex)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.DeleteColumn(columnIndex);
		}
	}

	public void DeleteColumns(int first, int count)
	{
		foreach(XlsWorksheet sheet in InnerList)
		{
			sheet.DeleteColumn(first, count);
		}
	}

	/// <summary>
	/// Each sheet's return value overwrites the previous one, so the result is the count reported
	/// by the last sheet in the list, or 0 for an empty group. The other InsertArray,
	/// InsertDataColumn, InsertDataTable and InsertDataView methods below return their results in
	/// the same way.
	/// </summary>
	public int InsertArray(object[] array, int firstRow, int firstColumn, bool isVertical)
	{
		int maxCount = 0;

		foreach(IWorksheet sheet in InnerList)
		{
			maxCount = sheet.InsertArray(array, firstRow, firstColumn, isVertical);
		}

		return maxCount;
	}

	int IWorksheet.InsertArray(string[] array, int firstRow, int firstColumn, bool isVertical)
	{
		int maxCount = 0;

		foreach(IWorksheet sheet in InnerList)
		{
			maxCount = sheet.InsertArray(array, firstRow, firstColumn, isVertical);
		}

		return maxCount;
	}

	int IWorksheet.InsertArray(int[] array, int firstRow, int firstColumn, bool isVertical)
	{
		int maxCount = 0;

		foreach(IWorksheet sheet in InnerList)
		{
			maxCount = sheet.InsertArray(array, firstRow, firstColumn, isVertical);
		}

		return maxCount;
	}

	int IWorksheet.InsertArray(double[] array, int firstRow, int firstColumn, bool isVertical)
	{
		int maxCount = 0;

		foreach(IWorksheet sheet in InnerList)
		{
			maxCount = sheet.InsertArray(array, firstRow, firstColumn, isVertical);
		}

		return maxCount;
	}

	int IWorksheet.InsertArray(DateTime[] array, int firstRow, int firstColumn, bool isVertical)
	{
		int maxCount = 0;

		foreach(IWorksheet sheet in InnerList)
		{
			maxCount = sheet.InsertArray(array, firstRow, firstColumn, isVertical);
		}

		return maxCount;
	}

	public int InsertArray(object[,] arrayData, int firstRow, int firstColumn)
	{
		int maxCount = 0;

		foreach(IWorksheet sheet in InnerList)
		{
			maxCount = sheet.InsertArray(arrayData, firstRow, firstColumn);
		}

		return maxCount;
	}

	public int InsertDataColumn(DataColumn column, bool head, int firstRow, int firstColumn)
	{
		int maxCount = 0;

		foreach(IWorksheet sheet in InnerList)
		{
			maxCount = sheet.InsertDataColumn(column, head, firstRow, firstColumn);
		}

		return maxCount;
	}

	public int InsertDataTable(DataTable table, bool columnHeaders, int rowIndex, int columnIndex)
	{
		int maxCount = 0;

		foreach(IWorksheet sheet in InnerList)
		{
			maxCount = sheet.InsertDataTable(table, columnHeaders, rowIndex, columnIndex);
		}

		return maxCount;
	}

	public int InsertDataTable(DataTable table, bool columnHeaders, int firstRow, int firstColumn, bool isFieldNameShown)
	{
		int maxCount = 0;

		foreach(IWorksheet sheet in InnerList)
		{
			maxCount = sheet.InsertDataTable(table, columnHeaders, firstRow, firstColumn, isFieldNameShown);
		}

		return maxCount;
	}

	public int InsertDataTable(DataTable table, bool columnHeaders, int firstRow, int firstColumn, int rowsNumber, int columnsNumber)
	{
		int maxCount = 0;

		foreach(IWorksheet sheet in InnerList)
		{
			maxCount = sheet.InsertDataTable(table, columnHeaders, firstRow, firstColumn, rowsNumber, columnsNumber);
		}

		return maxCount;
	}

	/// <summary>
	/// This overload is reached through XlsWorksheet rather than IWorksheet, so each member is cast
	/// first.
	/// </summary>
	public int InsertDataTable(DataTable table, bool columnHeaders, int firstRow, int firstColumn, int rowsNumber, int columnsNumber, bool isFieldNameShown)
	{
		int maxCount = 0;

		foreach(IWorksheet item in InnerList)
		{
			maxCount = (item as XlsWorksheet).InsertDataTable(table, columnHeaders, firstRow, firstColumn, rowsNumber, columnsNumber, isFieldNameShown);
		}

		return maxCount;
	}

	public int InsertDataView(DataView dataView, bool columnHeaders, int rowIndex, int columnIndex)
	{
		int maxCount = 0;

		foreach(IWorksheet sheet in InnerList)
		{
			maxCount = sheet.InsertDataView(dataView, columnHeaders, rowIndex, columnIndex);
		}

		return maxCount;
	}

	public int InsertDataView(DataView dataView, bool columnHeaders, int firstRow, int firstColumn, bool isFieldNameShown)
	{
		int maxCount = 0;

		foreach(IWorksheet sheet in InnerList)
		{
			maxCount = sheet.InsertDataView(dataView, columnHeaders, firstRow, firstColumn, isFieldNameShown);
		}

		return maxCount;
	}

	public int InsertDataView(DataView dataView, bool columnHeaders, int firstRow, int firstColumn, int rowsNumber, int columnsNumber)
	{
		int maxCount = 0;

		foreach(IWorksheet sheet in InnerList)
		{
			maxCount = sheet.InsertDataView(dataView, columnHeaders, firstRow, firstColumn, rowsNumber, columnsNumber);
		}

		return maxCount;
	}

	public int InsertDataView(DataView dataView, bool columnHeaders, int firstRow, int firstColumn, int rowsNumber, int columnsNumber, bool isFieldNameShown)
	{
		int maxCount = 0;

		foreach(IWorksheet sheet in InnerList)
		{
			maxCount = sheet.InsertDataView(dataView, columnHeaders, firstRow, firstColumn, rowsNumber, columnsNumber, isFieldNameShown);
		}

		return maxCount;
	}

	public void RemovePanes()
	{
		throw new NotSupportedException();
	}

	public void FreezePanes(string range)
	{
		throw new NotSupportedException();
	}

	public void Protect(string passwords, SheetProtectionType optionType)
	{
		throw new NotSupportedException();
	}

	public void UnprotectSheet(string password)
	{
		throw new NotSupportedException();
	}

	public IXLSRange IntersectRanges(IXLSRange r1, IXLSRange r2)
	{
		return null;
	}

	public IXLSRange Union(IXLSRange first, IXLSRange second)
	{
		return null;
	}

	/// <summary>
	/// Fits the same row number in every sheet. Each sheet measures its own content, so the
	/// resulting heights can differ between sheets.
	/// </summary>
	public void AutoFitRow(int rowNumber)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.AutoFitRow(rowNumber);
		}
	}

	public void AutoFitColumn(int columnIndex)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.AutoFitColumn(columnIndex);
		}
	}

	/// <summary>
	/// Runs the replacement sheet by sheet in list order. Each Replace overload below forwards the
	/// same way.
	/// </summary>
	public void Replace(string oldValue, string newValue)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.Replace(oldValue, newValue);
		}
	}

	void IWorksheet.Replace(string oldValue, double newValue)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.Replace(oldValue, newValue);
		}
	}

	void IWorksheet.Replace(string oldValue, DateTime newValue)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.Replace(oldValue, newValue);
		}
	}

	public void Replace(string oldValue, string[] newValue, bool isVertical)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.Replace(oldValue, newValue, isVertical);
		}
	}

	void IWorksheet.Replace(string oldValue, int[] newValue, bool isVertical)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.Replace(oldValue, newValue, isVertical);
		}
	}

	void IWorksheet.Replace(string oldValue, double[] newValue, bool isVertical)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.Replace(oldValue, newValue, isVertical);
		}
	}

	void IWorksheet.Replace(string oldValue, DataTable table, bool columnHeaders)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.Replace(oldValue, table, columnHeaders);
		}
	}

	void IWorksheet.Replace(string oldValue, DataColumn column, bool columnHeaders)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.Replace(oldValue, column, columnHeaders);
		}
	}

	/// <summary>
	/// Remove worksheet from the collection.
	/// </summary>
	public void Remove()
	{
		// Removes every member sheet from its workbook through the sheet's own Remove, then
		// empties this collection.
		IList<IWorksheet> items = InnerList;
		int i = 0, len = items.Count;

		for(; i < len; i++)
			items[i].Remove();

		Clear();
	}

	public void MoveWorksheet(int index)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Converts using the first sheet's rules only. An empty group fails on List[0].
	/// </summary>
	public int ColumnWidthToPixels(double width)
	{
		IWorksheet sheet = this.List[0];

		return sheet.ColumnWidthToPixels(width);
	}

	/// <summary>
	/// Like ColumnWidthToPixels, uses the first sheet only.
	/// </summary>
	public double PixelsToColumnWidth(double pixels)
	{
		IWorksheet sheet = this.List[0];

		return sheet.PixelsToColumnWidth(pixels);
	}

	public void SetColumnWidth2(int column, double value)
	{
		foreach(XlsWorksheet sheet in InnerList)
		{
			sheet.SetColumnWidth(column, value);
		}
	}

	/// <summary>
	/// Calls each sheet's InnerSetRowHeight rather than its public row-height setter.
	/// </summary>
	public void SetRowHeightInternal(int row, double value)
	{
		foreach(XlsWorksheet sheet in InnerList)
		{
			sheet.InnerSetRowHeight(row, value);
		}
	}

	public void SetRowHeightPixels(int row, double value)
	{
		foreach(XlsWorksheet sheet in InnerList)
		{
			sheet.SetRowHeightInPixels(row, value);
		}
	}

	public void SetRowHeightPixels(int first, int last, double value)
	{
		foreach(XlsWorksheet sheet in InnerList)
		{
			sheet.SetRowHeightInPixels(first, last, value);
		}
	}

	/// <summary>
	/// Returns int.MinValue when any sheet differs from the first; columns at 64 and 80 pixels give
	/// int.MinValue.
	/// </summary>
	public int GetColumnWidthPixels(int column)
	{
		int pixels = (InnerList[0] as XlsWorksheet).GetColumnWidthPixels(column);

		for(int i = 1; i < Count; i++)
		{
			if(pixels != (this.InnerList[i] as XlsWorksheet).GetColumnWidthPixels(column))
				return int.MinValue;
		}
		return pixels;
	}

	/// <summary>
	/// Returns double.NaN on disagreement. Since NaN never equals NaN, callers must test for it
	/// with double.IsNaN rather than ==.
	/// </summary>
	public double GetColumnWidth2(int column)
	{
		double width = ((XlsWorksheet)InnerList[0]).GetColumnWidth(column);

		for(int i = 1; i < Count; i++)
		{
			if(width != ((XlsWorksheet)InnerList[i]).GetColumnWidth(column))
				return double.NaN;
		}
		return width;
	}

	/// <summary>
	/// Same NaN rule as GetColumnWidth2, applied to row heights.
	/// </summary>
	public double GetRowHeight2(int row)
	{
		double height = ((XlsWorksheet)InnerList[0]).GetRowHeight(row);

		for(int i = 1; i < Count; i++)
		{
			if(height != ((XlsWorksheet)InnerList[i]).GetRowHeight(row))
				return double.NaN;
		}
		return height;
	}

	/// <summary>
	/// Same int.MinValue rule as GetColumnWidthPixels, applied to row heights in pixels.
	/// </summary>
	public int GetRowHeightPixels(int row)
	{
		int height = ((XlsWorksheet)InnerList[0]).GetRowHeightPixels(row);

		for(int i = 1; i < Count; i++)
		{
			if(height != ((XlsWorksheet)InnerList[i]).GetRowHeightPixels(row))
				return int.MinValue;
		}
		return height;
	}

	public void SaveToFile(string fileName, string separator)
	{
		throw new NotSupportedException();
	}

	public void SaveToFile(string fileName, string separator, Encoding encoding)
	{
		throw new NotSupportedException();
	}

	public void SaveToStream(Stream stream, string separator)
	{
		throw new NotSupportedException();
	}

	public void SaveToStream(Stream stream, string separator, Encoding encoding)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Applies one style object to the same column in every sheet.
	/// </summary>
	public void SetDefaultColumnStyle(int firstColumn, IStyle style)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.SetDefaultColumnStyle(firstColumn, style);
		}
	}

	public void SetDefaultColumnStyle(int firstColumn, int lastColumn, IStyle style)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.SetDefaultColumnStyle(firstColumn, lastColumn, style);
		}
	}

	public void SetDefaultRowStyle(int firstRow, IStyle style)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.SetDefaultRowStyle(firstRow, style);
		}
	}

	public void SetDefaultRowStyle(int firstRow, int lastRow, IStyle style)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.SetDefaultRowStyle(firstRow, lastRow, style);
		}
	}

	public IStyle GetDefaultRowStyle(int index)
	{
		return null;
	}

	public IStyle GetDefaultColumnStyle(int index)
	{
		return null;
	}

	/// <summary>
	/// Writes the same text to the same cell of every sheet. The SetNumber through
	/// SetFormulaStringValue methods below follow this pattern.
	/// </summary>
	public void SetValue(int row, int column, string value)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.SetValue(row, column, value);
		}
	}

	public void SetNumber(int row, int column, double value)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.SetNumber(row, column, value);
		}
	}

	public void SetBoolean(int row, int column, bool value)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.SetBoolean(row, column, value);
		}
	}

	public void SetText(int row, int column, string value)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.SetText(row, column, value);
		}
	}

	public void SetFormula(int row, int column, string value)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.SetFormula(row, column, value);
		}
	}

	public void SetError(int row, int column, string value)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.SetError(row, column, value);
		}
	}

	public void SetBlank(int row, int column)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.SetBlank(row, column);
		}
	}

	/// <summary>
	/// Stores the cached result of a formula cell in each sheet, leaving the formula text alone.
	/// </summary>
	public void SetFormulaNumberValue(int row, int column, double value)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.SetFormulaNumberValue(row, column, value);
		}
	}

	public void SetFormulaErrorValue(int row, int column, string value)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.SetFormulaErrorValue(row, column, value);
		}
	}

	public void SetFormulaBoolValue(int row, int column, bool value)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.SetFormulaBoolValue(row, column, value);
		}
	}

	public void SetFormulaStringValue(int row, int column, string value)
	{
		foreach(IWorksheet sheet in InnerList)
		{
			sheet.SetFormulaStringValue(row, column, value);
		}
	}

	public string GetText(int row, int column)
	{
		throw new NotSupportedException();
	}

	public double GetNumber(int row, int column)
	{
		throw new NotSupportedException();
	}

	public string GetFormula(int row, int column, bool userDefault)
	{
		throw new NotSupportedException();
	}

	public string GetError(int row, int column)
	{
		throw new NotSupportedException();
	}

	public bool GetBoolean(int row, int column)
	{
		throw new NotSupportedException();
	}

	public string GetFormulaStringValue(int row, int column)
	{
		throw new NotSupportedException();
	}

	public double GetFormulaNumberValue(int row, int column)
	{
		throw new NotSupportedException();
	}

	public string GetFormulaErrorValue(int row, int column)
	{
		throw new NotSupportedException();
	}

	public bool GetFormulaBoolValue(int row, int column)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// True only if every sheet has frozen panes, and false at the first sheet without them. An
	/// empty group returns true because the loop never runs.
	/// </summary>
	public bool AnyFreezePanes()
	{
		IList<IWorksheet> items = InnerList;

		for(int i = 0, len = items.Count; i < len; i++)
		{
			if(!((XlsWorksheet)items[i]).IsFreezePanes)
				return false;
		}

		return true;
	}

	public Image SaveToImage(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		throw new NotSupportedException();
	}

	public Image SaveToImage(Stream stream, int firstRow, int firstColumn, int lastRow, int lastColumn, ImageType imageType)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Reports ExcelColors.None when the sheets' known tab colors differ. The setter assigns the
	/// color to each sheet.
	/// </summary>
	ExcelColors ITabSheet.TabKnownColor
	{
		get
		{
			IList<IWorksheet> items = InnerList;

			ExcelColors result = items[0].TabKnownColor;

			for(int i = 1, len = items.Count; i < len; i++)
			{
				ITabSheet item = items[i];

				if(result == item.TabKnownColor)
					continue;

				return ExcelColors.None;
			}

			return result;
		}
		set
		{
			IList<IWorksheet> items = InnerList;
			int i = 0, count = items.Count;

			for(; i < count; i++)
				items[i].TabKnownColor = value;
		}
	}

	/// <summary>
	/// Returns ColorConverter.EmptyColor when the sheets' tab colors differ, using Color equality
	/// on each comparison.
	/// </summary>
	Color ITabSheet.TabColor
	{
		get
		{
			IList<IWorksheet> items = InnerList;

			Color result = items[0].TabColor;

			for(int i = 1, len = items.Count; i < len; i++)
			{
				ITabSheet item = items[i];

				if(result == item.TabColor)
					continue;

				return ColorConverter.EmptyColor;
			}

			return result;
		}
		set
		{
		}
	}

	public IChartShapes GetChartShapes()
	{
		throw new NotSupportedException();
	}

	IPictures ITabSheet.Pictures
	{
		get { throw new NotSupportedException(); }
	}

	public IShapes GetShapes()
	{
		throw new NotSupportedException();
	}

	public void Select()
	{
	}

	public void Unselect()
	{
	}

	/// <summary>
	/// False when the sheets disagree on direction. The setter applies one direction to all sheets.
	/// </summary>
	bool ITabSheet.IsRightToLeft
	{
		get
		{
			IList<IWorksheet> items = InnerList;

			bool result = items[0].IsRightToLeft;

			for(int i = 1, len = items.Count; i < len; i++)
			{
				ITabSheet item = items[i];

				if(result == item.IsRightToLeft)
					continue;

				return false;
			}

			return result;
		}
		set
		{
			IList<IWorksheet> items = InnerList;
			int i = 0, count = items.Count;

			for(; i < count; i++)
				items[i].IsRightToLeft = value;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this sheet is selected.
	/// </summary>
	bool ITabSheet.IsSelected
	{
		get { return true; }
	}

	ITextBoxes ITabSheet.TextBoxes
	{
		get { throw new NotSupportedException(); }
	}

	ICheckBoxes ITabSheet.CheckBoxes
	{
		get { throw new NotSupportedException(); }
	}

	IRadioButtons ITabSheet.RadioButtons
	{
		get { throw new NotSupportedException(); }
	}

	IComboBoxes ITabSheet.ComboBoxes
	{
		get { throw new NotSupportedException(); }
	}

	#region process worksheetList event

	/// <summary>
	/// Selects the new sheet's tab and sets WindowOne.SelectedTabs to the new group size, truncated
	/// to ushort. Only the first sheet added to an empty group sets ActiveTab to its RealIndex;
	/// adding a third sheet sets SelectedTabs to 3 and leaves ActiveTab unchanged.
	/// </summary>
	private void Worksheets_OnAdded(object sender, CollectionChangeEventArgs<IWorksheet> e)
	{
		XlsWorksheetBase newWorksheet = e.Value as XlsWorksheetBase;
		newWorksheet.SelectTab();
		m_parentWorkbook.WindowOne.SelectedTabs = (ushort)Count;
		if(Count == 1)
			m_parentWorkbook.WindowOne.ActiveTab = (ushort)newWorksheet.RealIndex;
	}

	/// <summary>
	/// Throws ApplicationException while the group holds a single sheet, so the last member cannot
	/// be removed. Otherwise the leaving sheet is unselected first.
	/// </summary>
	private void Worksheets_OnRemoving(object sender, CollectionChangeEventArgs<IWorksheet> e)
	{
		if(Count == 1)
			throw new ApplicationException("Workbook must contain at least one worksheet.");
		ITabSheet sheet = e.Value;
		sheet.Unselect();
	}

	/// <summary>
	/// Unselects each member through Unselect(false) and resets WindowOne.SelectedTabs to 0. The
	/// group's membership is not changed.
	/// </summary>
	private void RefreshWindowOptions()
	{
		for(int i = 0; i < Count; i++)
		{
			XlsWorksheetBase ws = List[i] as XlsWorksheetBase;
			ws.Unselect(false);
		}
		m_parentWorkbook.WindowOne.SelectedTabs = (ushort)0;
	}
	#endregion

	internal bool? GetFpIndicesUsed(RangeBase range)
	{
		throw new Exception("The method or operation is not implemented.");
	}

	internal void SetFpIndicesUsed(RangeBase range, bool? value)
	{
		throw new Exception("The method or operation is not implemented.");
	}

	#endregion
}
