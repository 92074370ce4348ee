using System;
using System.Collections;

/// <summary>
/// Represents the ordered list of entries placed on one area of the owner.
/// </summary>
internal class EntryList
{
	/// <summary>
	/// Entries in the list.
	/// </summary>
	internal ArrayList Items;

	/// <summary>
	/// Owner of the list.
	/// </summary>
	internal CellRecord14 Owner;

	/// <summary>
	/// Area the entries of this list are placed on.
	/// </summary>
	internal ContentKind2 Level;

	internal int Version;

	/// <summary>
	/// Initialize an empty list for the given area.
	/// </summary>
	/// <param name="owner">Owner</param>
	/// <param name="level">Area of the list</param>
	internal EntryList(CellRecord14 owner, ContentKind2 level)
	{
		Owner = owner;
		Items = new ArrayList();
		Level = level;
	}

	/// <summary>
	/// Initialize the list with one entry for each field of the context.
	/// </summary>
	/// <param name="owner">Owner</param>
	/// <param name="context">Source context</param>
	internal EntryList(CellRecord14 owner, BindingContext context)
	{
		Owner = owner;
		Items = new ArrayList();
		Level = ContentKind2.None;
		for (int i = 0; i < context.FieldCount; i++)
		{
			CellEntry3 entry = new CellEntry3(this);
			if (i < context.Formats.Count)
			{
				entry.Format = (ChartFormat2)context.Formats[i];
			}
			entry.SetIndex(i);
			Items.Add(entry);
		}
	}

	/// <summary>
	/// Initialize the list with the given number of new entries.
	/// </summary>
	/// <param name="owner">Owner</param>
	/// <param name="context">Source context</param>
	/// <param name="count">Number of entries</param>
	internal EntryList(CellRecord14 owner, BindingContext context, int count)
	{
		Owner = owner;
		Items = new ArrayList();
		Level = ContentKind2.None;
		for (int i = 0; i < count; i++)
		{
			CellEntry3 entry = new CellEntry3(this);
			entry.Format = new ChartFormat2(context);
			entry.SetIndex(i);
			Items.Add(entry);
		}
	}

	/// <summary>
	/// Appends a new entry for the given format.
	/// </summary>
	/// <param name="format">Format</param>
	internal void AppendEntry(ChartFormat2 format)
	{
		CellEntry3 entry = new CellEntry3(this);
		entry.Settings.Flags = 0;
		entry.Extra.Flags = 13328;
		entry.Format = format;
		entry.SetIndex(Count);
		Items.Add(entry);
	}

	/// <summary>
	/// Area of the list.
	/// </summary>
	public ContentKind2 CurrentLevel
	{
		get
		{
			return Level;
		}
	}

	/// <summary>
	/// Number of entries in the list.
	/// </summary>
	public int Count
	{
		get
		{
			return Items.Count;
		}
	}

	/// <summary>
	/// Entry at the given position.
	/// </summary>
	public CellEntry3 this[int index]
	{
		get
		{
			return (CellEntry3)Items[index];
		}
	}

	/// <summary>
	/// Finds an entry by name, ignoring case.
	/// </summary>
	/// <param name="name">Name</param>
	/// <returns>The entry or null</returns>
	public CellEntry3 FindByName(string name)
	{
		foreach (CellEntry3 entry in Items)
		{
			if (entry.GetName() == null)
			{
				continue;
			}
			if (entry.GetName().ToUpper().Equals(name.ToUpper()))
			{
				return entry;
			}
		}
		return null;
	}

	internal void Touch(int index)
	{
	}

	/// <summary>
	/// Counts the visible entries.
	/// </summary>
	/// <returns>Number of visible entries</returns>
	internal int CountVisible()
	{
		int visible = 0;
		for (int i = 0; i < Items.Count; i++)
		{
			CellEntry3 entry = (CellEntry3)Items[i];
			if (entry.IsVisible)
			{
				visible++;
			}
		}
		return visible;
	}

	/// <summary>
	/// Adds the owner's entry at the given position to this list.
	/// </summary>
	/// <param name="index">Position in the owner's entries</param>
	/// <returns>Position in this list</returns>
	public int RegisterAt(int index)
	{
		return AddEntry(Owner.Entries()[index]);
	}

	/// <summary>
	/// Checks that the entry does not hold more items than allowed.
	/// </summary>
	/// <param name="entry">Entry</param>
	/// <param name="limit">Maximum number of items</param>
	private void ValidateEntry(CellEntry3 entry, int limit)
	{
		if (entry.IsCalculated())
		{
			return;
		}
		if (entry.IsVirtual())
		{
			return;
		}
		ChartFormat2 format = entry.Format;
		if (format == null)
		{
			return;
		}
		if (format.SharedItems != null)
		{
			if (format.SharedItems.Count > limit)
			{
				throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 18));
			}
			return;
		}
		if (format.IsOverflow())
		{
			throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 18));
		}
		if (format.GetCache().Loader != null)
		{
			format.GetCache().Loader.Load(format);
		}
		if (format.IsOverflow())
		{
			throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 18));
		}
		if (format.SharedItems != null && format.SharedItems.Count > limit)
		{
			throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 18));
		}
	}

	/// <summary>
	/// Moves the entry to the end of this list.
	/// </summary>
	/// <param name="entry">Entry</param>
	/// <returns>Position of the entry, or -1</returns>
	public int AddEntry(CellEntry3 entry)
	{
		if (entry == null)
		{
			throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 19));
		}
		if (entry.List.Level != ContentKind2.None)
		{
			throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 19));
		}
		ContentKind2 previous = entry.Axis;
		if (Level == previous)
		{
			return IndexOf(entry);
		}
		Owner.Dirty = false;
		switch (Level)
		{
			case ContentKind2.None:
				throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 19));
			case ContentKind2.Row:
			{
				if (!entry.CanBeRow())
				{
					throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 19));
				}
				if (!Owner.Book.Workbook.GetVersion().IsExtended())
				{
					ValidateEntry(entry, 32767);
				}
				if (previous != ContentKind2.None)
				{
					DetachFromIndex(entry);
				}
				else
				{
					entry.ResetItems();
				}
				entry.Axis = Level;
				int position = Items.Add(entry);
				UpdateBoundaries(position);
				return position;
			}
			case ContentKind2.Column:
			{
				if (!entry.CanBeColumn())
				{
					throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 19));
				}
				int limit = Owner.Book.Workbook.GetVersion().IsExtended() ? 16383 : 255;
				ValidateEntry(entry, limit);
				if (previous != ContentKind2.None)
				{
					DetachFromIndex(entry);
				}
				else
				{
					entry.ResetItems();
				}
				entry.Axis = Level;
				Items.Add(entry);
				return Count - 1;
			}
			case ContentKind2.Page:
			{
				if (!entry.CanBePage())
				{
					throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 19));
				}
				if (entry.GroupSource != null)
				{
					throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 19));
				}
				ValidateEntry(entry, 32767);
				if (previous != ContentKind2.None)
				{
					DetachFromIndex(entry);
				}
				else
				{
					entry.ResetItems();
				}
				if (Count + 1 > Owner.BaseRow)
				{
					Owner.BaseRow += 2;
				}
				else if (Count + 1 == Owner.BaseRow)
				{
					Owner.BaseRow++;
				}
				entry.Range = new ColumnRange(entry);
				entry.Axis = Level;
				Items.Add(entry);
				return Count - 1;
			}
			case ContentKind2.Data:
			{
				entry.SetIsDataField(true);
				CellEntry3 dataEntry = new CellEntry3(this, entry);
				dataEntry.SetIndex(Items.Add(dataEntry));
				UpdateDataField(true, Count - 1);
				return Count - 1;
			}
			default:
				return -1;
		}
	}

	/// <summary>
	/// Moves the entry into this list at the given position.
	/// </summary>
	/// <param name="entry">Entry</param>
	/// <param name="index">Position</param>
	/// <returns>Position of the entry, or -1</returns>
	internal int InsertEntry(CellEntry3 entry, int index)
	{
		if (entry == null)
		{
			throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 9));
		}
		if (entry.List.Level != ContentKind2.None)
		{
			throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 9));
		}
		ContentKind2 previous = entry.Axis;
		if (Level == previous)
		{
			return IndexOf(entry);
		}
		Owner.Dirty = false;
		switch (Level)
		{
			case ContentKind2.None:
				throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 9));
			case ContentKind2.Row:
			{
				if (!entry.CanBeRow())
				{
					throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 9));
				}
				ValidateEntry(entry, 32767);
				if (previous != ContentKind2.None)
				{
					DetachFromIndex(entry);
				}
				else
				{
					entry.ResetItems();
				}
				entry.Axis = Level;
				Items.Insert(index, entry);
				UpdateBoundaries(index);
				return index;
			}
			case ContentKind2.Column:
			{
				if (!entry.CanBeColumn())
				{
					throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 9));
				}
				int limit = Owner.Book.Workbook.GetVersion().IsExtended() ? 16383 : 255;
				ValidateEntry(entry, limit);
				if (previous != ContentKind2.None)
				{
					DetachFromIndex(entry);
				}
				else
				{
					entry.ResetItems();
				}
				entry.Axis = Level;
				Items.Insert(index, entry);
				return Count - 1;
			}
			case ContentKind2.Page:
			{
				if (!entry.CanBePage())
				{
					throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 9));
				}
				if (entry.GroupSource != null)
				{
					throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 9));
				}
				ValidateEntry(entry, 32767);
				if (previous != ContentKind2.None)
				{
					DetachFromIndex(entry);
				}
				else
				{
					entry.ResetItems();
				}
				if (Count + 1 > Owner.BaseRow)
				{
					Owner.BaseRow += 2;
				}
				else if (Count + 1 == Owner.BaseRow)
				{
					Owner.BaseRow++;
				}
				entry.Range = new ColumnRange(entry);
				entry.Axis = Level;
				Items.Insert(index, entry);
				return Count - 1;
			}
			case ContentKind2.Data:
			{
				if (entry.GroupSource != null)
				{
					throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 9));
				}
				entry.SetIsDataField(true);
				CellEntry3 dataEntry = new CellEntry3(this, entry);
				dataEntry.SetIndex(Items.Add(dataEntry));
				UpdateDataField(true, Count - 1);
				return Count - 1;
			}
			default:
				return -1;
		}
	}

	/// <summary>
	/// Updates the boundary markers after an entry was placed at the given position.
	/// </summary>
	/// <param name="index">Position</param>
	private void UpdateBoundaries(int index)
	{
		if (Count <= 1)
		{
			return;
		}
		switch (Owner.Kind())
		{
			case BlockKind2.Report1:
			case BlockKind2.Report2:
			case BlockKind2.Report3:
			case BlockKind2.Report8:
			case BlockKind2.Report9:
			case BlockKind2.Table1:
			case BlockKind2.Table2:
			case BlockKind2.Table3:
			case BlockKind2.Table4:
			case BlockKind2.Table5:
			case BlockKind2.Table7:
				if (index == 0)
				{
					this[0].SetBoundary(true);
					this[1].SetBoundary(false);
				}
				else
				{
					this[index].SetBoundary(false);
				}
				break;
			case BlockKind2.Report4:
			case BlockKind2.Report5:
			case BlockKind2.Report6:
			case BlockKind2.Report7:
			case BlockKind2.Report10:
				if (index == Count - 1)
				{
					this[index].SetBoundary(false);
					this[index - 1].SetBoundary(true);
				}
				else
				{
					this[index].SetBoundary(true);
				}
				break;
		}
	}

	/// <summary>
	/// Adds the entry without any checks.
	/// </summary>
	/// <param name="entry">Entry</param>
	internal void Attach(CellEntry3 entry)
	{
		Items.Add(entry);
	}

	/// <summary>
	/// Removes the entry from this list.
	/// </summary>
	/// <param name="entry">Entry</param>
	internal void Detach(CellEntry3 entry)
	{
		if (Level == ContentKind2.None)
		{
			return;
		}
		Owner.Dirty = false;
		Items.Remove(entry);
		if (Level == ContentKind2.Data)
		{
			entry.SetIsDataField(false);
			return;
		}
		entry.Axis = ContentKind2.None;
	}

	/// <summary>
	/// Removes the entry from this list and updates the owner.
	/// </summary>
	/// <param name="entry">Entry</param>
	internal void RemoveEntry(CellEntry3 entry)
	{
		if (Level == ContentKind2.None)
		{
			return;
		}
		Owner.Dirty = false;
		int dataCount = Owner.Groups().Count;
		Items.Remove(entry);
		Owner.Start();
		if (Level == ContentKind2.Data)
		{
			entry.SetIsDataField(false);
			if (Owner.CurrentCell.Axis == ContentKind2.Row)
			{
				Owner.Footers().RemoveEntry(Owner.CurrentCell);
				Owner.ColumnIndexes = null;
			}
			else if (Owner.CurrentCell.Axis == ContentKind2.Column)
			{
				Owner.Headers().RemoveEntry(Owner.CurrentCell);
				Owner.ColumnFields = null;
			}
			Owner.CurrentCell = null;
			return;
		}
		if (ReferenceEquals(entry, Owner.CurrentCell) && dataCount > 1)
		{
			Owner.FieldSet.DataFields.Items.Clear();
			Owner.CurrentCell = null;
			for (int i = 0; i < Owner.Entries().Count; i++)
			{
				CellEntry3 field = Owner.Entries()[i];
				if (field.IsDataField())
				{
					field.SetIsDataField(false);
				}
			}
		}
		entry.Axis = ContentKind2.None;
	}

	/// <summary>
	/// Keeps the combined values entry in step with the data entries.
	/// </summary>
	/// <param name="added">Whether a data entry was added</param>
	/// <param name="index">Position of the data entry</param>
	private void UpdateDataField(bool added, int index)
	{
		EntryList dataFields = Owner.Groups();
		CellEntry3 valuesEntry = Owner.CurrentCell;
		EntryList area = null;
		if (valuesEntry != null)
		{
			if (Owner.Footers().IndexOf(valuesEntry) != -1)
			{
				area = Owner.Footers();
			}
			else
			{
				area = Owner.Headers();
			}
		}
		if (dataFields.Count > 1)
		{
			if (valuesEntry == null)
			{
				valuesEntry = new CellEntry3(Owner, dataFields);
				Owner.CurrentCell = valuesEntry;
				valuesEntry.SetIndex(65534);
				area = Owner.Footers();
				area.Items.Add(valuesEntry);
				return;
			}
			if (added)
			{
				CellReference2 reference = new CellReference2(valuesEntry.References);
				valuesEntry.References.Add(reference);
				reference.SetIndex(index);
				reference.Parent = dataFields[index];
				return;
			}
			int count = valuesEntry.References.GetCount();
			valuesEntry.References.RemoveAt(index);
			if (index == count - 1)
			{
				return;
			}
			int position = 0;
			foreach (CellReference2 item in valuesEntry.References.Items)
			{
				item.SetIndex(position++);
			}
			return;
		}
		if (valuesEntry != null)
		{
			area.RemoveEntry(valuesEntry);
			Owner.CurrentCell = null;
		}
	}

	/// <summary>
	/// Position of the entry in this list.
	/// </summary>
	/// <param name="entry">Entry</param>
	/// <returns>Position, or -1</returns>
	internal int IndexOf(CellEntry3 entry)
	{
		int index = -1;
		foreach (CellEntry3 item in Items)
		{
			index++;
			if (ReferenceEquals(item, entry))
			{
				return index;
			}
		}
		return -1;
	}

	/// <summary>
	/// Finds an entry by name, ignoring case.
	/// </summary>
	/// <param name="name">Name</param>
	/// <returns>The entry or null</returns>
	internal object FindValue(string name)
	{
		if (name == null)
		{
			return null;
		}
		foreach (CellEntry3 entry in Items)
		{
			string entryName = entry.GetName();
			if (entryName != null && entryName.ToUpper().Equals(name.ToUpper()))
			{
				return entry;
			}
		}
		return null;
	}

	/// <summary>
	/// Removes the entry from the list of the area it is placed on.
	/// </summary>
	/// <param name="entry">Entry</param>
	internal void DetachFromIndex(CellEntry3 entry)
	{
		PivotViewRecord fields = Owner.FieldSet;
		switch (entry.Axis)
		{
			case ContentKind2.Row:
				fields.RowFields.Detach(entry);
				return;
			case ContentKind2.Column:
				fields.ColumnFields.Detach(entry);
				return;
			case ContentKind2.Page:
				entry.Range.Target = null;
				entry.Range = null;
				fields.PageFields.Detach(entry);
				return;
			case ContentKind2.Data:
				entry.List = null;
				fields.DataFields.Detach(entry);
				entry.SourceEntry.SetIsDataField(false);
				return;
			default:
				throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8));
		}
	}
}
