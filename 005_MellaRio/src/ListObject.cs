/*
 * Adapts an inner table object to the IListObject interface for one worksheet. Most members pass
 * straight through to InnerTable, and styles are mapped with ChartEnumMapper. Cell moves, shifts
 * and inserts go through the owner chain reached from InnerTable. The constructor only stores the
 * worksheet, so InnerTable must be assigned before any other member is used.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ListObject : IListObject
{
	internal ListObject2 InnerTable;

	private XlsWorksheet worksheet;

	private IList<IListObjectColumn> columns;

	private XlsAutoFiltersCollection autoFilters;

	string IListObject.Name
	{
		get
		{
			return this.InnerTable.GetName();
		}
		set
		{
			this.InnerTable.SetName(value);
		}
	}

	IXLSRange IListObject.Location
	{
		set
		{
			// Same size means equal row and column spans. Moving A1:C5 to B2:D6 gives spans of 4
			// and 2 both times, so the cells are moved. Changing to A1:D5 skips the move and only
			// redefines the bounds.
			bool flag = value.LastColumn - value.Column == this.Location.LastColumn - this.Location.Column && value.LastRow - value.Row == this.Location.LastRow - this.Location.Row;
			if (flag)
			{
				// The source area is taken from the current Location before Initialize is called
				// with the new bounds.
				CellArea2 area = new CellArea2
				{
					StartRow = this.Location.Row,
					StartColumn = this.Location.Column,
					EndRow = this.Location.LastRow,
					EndColumn = this.Location.LastColumn
				};
				this.InnerTable.GetOwner().method_14().method_10().method_249(area, value.Row, value.Column);
				// Initialize takes zero-based indices, so the one-based range B2:D6 becomes 1, 1,
				// 5, 3.
				this.InnerTable.Initialize(value.Row - 1, value.Column - 1, value.LastRow - 1, value.LastColumn - 1, true);
			}
			else
			{
				this.InnerTable.Initialize(value.Row - 1, value.Column - 1, value.LastRow - 1, value.LastColumn - 1, true);
			}
		}
	}

	private void SetLocation(IXLSRange range)
	{
		this.Location = range;
	}

	internal void ShiftCells(int index, int count, bool isRow, bool updateFormulas)
	{
		// isRow chooses between the row shift call and the column shift call on the same target;
		// index, count and updateFormulas pass through unchanged.
		if (isRow)
		{
			this.InnerTable.GetOwner().method_14().method_10().method_190(index, count, updateFormulas);
		}
		else
		{
			this.InnerTable.GetOwner().method_14().method_10().method_186(index, count, updateFormulas);
		}
	}

	internal void InsertRange(int index, int count)
	{
		this.InnerTable.GetOwner().method_14().method_10().method_202(index, count);
	}

	internal void DeleteRange(int index, int count)
	{
		this.InnerTable.GetOwner().method_14().method_10().method_194(index, count);
	}

	IList<IListObjectColumn> IListObject.Columns
	{
		get
		{
			// Each read builds a new list of new wrappers and replaces the columns field. Edits to
			// the returned list do not reach the table, but the wrappers share the inner column
			// objects. The wrappers' parentTable is left unset.
			this.columns = new List<IListObjectColumn>(this.InnerTable.GetColumns().Count);
			for (int i = 0; i < this.InnerTable.GetColumns().Count; i++)
			{
				ListObjectColumn column = new ListObjectColumn();
				column.InnerColumn = this.InnerTable.GetColumns().method_2(i);
				this.columns.Add(column);
			}
			return this.columns;
		}
	}

	int IListObject.Index
	{
		get
		{
			return this.InnerTable.Index();
		}
	}

	TableBuiltInStyles IListObject.BuiltInTableStyle
	{
		get
		{
			return ChartEnumMapper.ToTableBuiltInStyles(this.InnerTable.GetNumberFormat());
		}
		set
		{
			this.InnerTable.SetNumberFormat(ChartEnumMapper.FromTableBuiltInStyles(value));
		}
	}

	IWorksheet IListObject.Worksheet
	{
		get
		{
			return this.worksheet;
		}
	}

	string IListObject.DisplayName
	{
		get
		{
			return this.InnerTable.GetDisplayName();
		}
		set
		{
			this.InnerTable.SetDisplayName(value);
		}
	}

	int IListObject.TotalsRowCount
	{
		get
		{
			return this.InnerTable.GetPendingState();
		}
	}

	[SpecialName]
	public bool GetAutoFilterEnabled()
	{
		return this.InnerTable.IsSorted();
	}

	[SpecialName]
	public void SetAutoFilterEnabled(bool value)
	{
		this.InnerTable.SetSorted(value);
	}

	[SpecialName]
	public int GetTableId()
	{
		return this.InnerTable.GetColumnId();
	}

	[SpecialName]
	public void SetTableId(int value)
	{
		this.InnerTable.SetColumnId(value);
	}

	bool IListObject.DisplayTotalRow
	{
		// Each display flag reads and writes one InnerTable flag directly; nothing is cached on
		// this object.
		get
		{
			return this.InnerTable.ShowTotals();
		}
		set
		{
			this.InnerTable.SetShowTotals(value);
		}
	}

	bool IListObject.ShowTableStyleRowStripes
	{
		get
		{
			return this.InnerTable.IsCollapsed();
		}
		set
		{
			this.InnerTable.SetCollapsed(value);
		}
	}

	bool IListObject.ShowTableStyleColumnStripes
	{
		get
		{
			return this.InnerTable.IsProtected();
		}
		set
		{
			this.InnerTable.SetProtected(value);
		}
	}

	bool IListObject.DisplayLastColumn
	{
		get
		{
			return this.InnerTable.IsHighlighted();
		}
		set
		{
			this.InnerTable.SetHighlighted(value);
		}
	}

	bool IListObject.DisplayFirstColumn
	{
		get
		{
			return this.InnerTable.IsReadOnly();
		}
		set
		{
			this.InnerTable.SetReadOnly(value);
		}
	}

	bool IListObject.DisplayHeaderRow
	{
		get
		{
			return this.InnerTable.HasHeaderRow();
		}
		set
		{
			this.InnerTable.SetHasHeaderRow(value);
		}
	}

	public ListObject(XlsWorksheet worksheet)
	{
		this.worksheet = worksheet;
	}

	MellaRio.Collections.AutoFiltersCollection IListObject.AutoFilters
	{
		get
		{
			// The collection is created on first access and reused afterwards; the stored field is
			// cast back to the public collection type on each read.
			bool flag = this.autoFilters == null;
			if (flag)
			{
				this.autoFilters = new MellaRio.Collections.AutoFiltersCollection(this);
			}
			return (MellaRio.Collections.AutoFiltersCollection)this.autoFilters;
		}
	}
}
