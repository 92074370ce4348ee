/*
 * Holds an ordered list of Record2 entries for a CellData host, and the list's LayoutMode decides
 * how records may join it. Lists built with LayoutMode.None are filled by the constructors and
 * serve as source lists. Append and Insert take a record whose owner is such a list and check that
 * it supports this list's mode. They use ValidateBinding to limit its bound value count, detach it
 * from any typed list it already sits in through Unlink, then stamp it with this list's mode.
 * Shared lists add a copy instead and keep the host's Cell2 record in step through AttachShared,
 * while Detach and Remove undo membership.
 */
using System.Collections;
internal partial class CellList
{
	/// <summary>
	/// Records in list order; positions returned by Append and IndexOfRecord are indexes into this
	/// list.
	/// </summary>
	internal System.Collections.ArrayList items;
	internal CellData workbook;
	/// <summary>
	/// Mode stamped onto records added here; None marks a source list, which Append and Insert
	/// refuse to add to and Detach and Remove leave untouched.
	/// </summary>
	internal LayoutMode defaultKind;
	internal int state;
	internal CellList(CellData host, LayoutMode kind)
	{
		workbook = host;
		items = new System.Collections.ArrayList();
		defaultKind = kind;
	}
	/// <summary>
	/// Builds a None-kind list with one record per model.ItemCount, giving record i the model's
	/// i-th binding when there is one; with ItemCount 3 and two bindings, record 2 gets no binding
	/// here.
	/// </summary>
	internal CellList(CellData host, BookModel model)
	{
		workbook = host;
		items = new System.Collections.ArrayList();
		defaultKind = LayoutMode.None;
		for (int i = 0; i < model.ItemCount; i++)
		{
			Record2 record = new Record2(this);
			if (i < model.Bindings.Count)
			{
				record.Binding = (BindingRef)model.Bindings[i];
			}
			record.SetIndex(i);
			items.Add(record);
		}
	}
	/// <summary>
	/// Builds a None-kind list of count records, each bound to a fresh BindingRef over the same
	/// model and indexed 0 to count-1.
	/// </summary>
	internal CellList(CellData host, BookModel model, int count)
	{
		workbook = host;
		items = new System.Collections.ArrayList();
		defaultKind = LayoutMode.None;
		for (int i = 0; i < count; i++)
		{
			Record2 record = new Record2(this);
			record.Binding = new BindingRef(model);
			record.SetIndex(i);
			items.Add(record);
		}
	}
	/// <summary>
	/// The index given is Count before the add, so it equals the record's position; appearance
	/// flags are cleared and the format value is fixed.
	/// </summary>
	internal void AddBinding(BindingRef binding)
	{
		Record2 record = new Record2(this);
		record.Appearance.Flags = 0;
		record.Format.Value = 13328;
		record.Binding = binding;
		record.SetIndex(Count);
		items.Add(record);
	}
	public LayoutMode Kind
	{
		get
		{
			return defaultKind;
		}
	}
	public int Count
	{
		get
		{
			return this.items.Count;
		}
	}
	public Record2 this[int index]
	{
		get
		{
			return (Record2)this.items[index];
		}
	}
	/// <summary>
	/// First record whose name matches ignoring case through ToUpper on both sides, or null;
	/// name.ToUpper() runs whenever a record has a name, so a null name only passes when no record
	/// is named.
	/// </summary>
	public Record2 FindByName(string name)
	{
		foreach (Record2 record in this.items)
		{
			if (record.Name() != null && record.Name().ToUpper().Equals(name.ToUpper()))
			{
				return record;
			}
		}
		return null;
	}
	internal void Reset(int index)
	{
	}
	internal int CountVisible()
	{
		int visible = 0;
		Record2 record = null;
		int i = 0;
		while (i < this.items.Count)
		{
			record = (Record2)this.items[i];
			if (record.IsVisible)
			{
				visible++;
			}
			i++;
		}
		return visible;
	}

	/// <summary>
	/// Looks the record up in the host's Records() collection by index and returns whatever Append
	/// returns for it.
	/// </summary>
	public int ResolveIndex(int index)
	{
		return this.Append(this.workbook.Records()[index]);
	}
	/// <summary>
	/// Throws FormulaException when a record's binding has more values than limit. Fixed or
	/// detached records, and records with no binding, are skipped. When Values already exist only
	/// their count is checked, so with limit 255, 256 values throw and 255 pass.
	/// </summary>
	private void ValidateBinding(Record2 record, int limit)
	{
		if (record.IsFixed())
		{
			return;
		}
		if (record.IsDetached())
		{
			return;
		}
		BindingRef binding = record.Binding;
		if (binding == null)
		{
			return;
		}
		if (binding.Values != null)
		{
			if (binding.Values.Count > limit)
			{
				throw new FormulaException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("30133631296484478E34E+E21B1B83B81983838494DF978538797F838F8D9482929296999B97A09F", 19));
			}
			return;
		}
		// Without materialised values a dynamic binding is rejected outright; otherwise the
		// model's evaluator, if any, fills the binding before the count check.
		if (binding.IsDynamic())
		{
			throw new FormulaException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("30133631296484478E34E+E21B1B83B81983838494DF978538797F838F8D9482929296999B97A09F", 19));
		}
		if (binding.Model().Evaluator != null)
		{
			binding.Model().Evaluator.Evaluate(binding);
		}
		// Rechecked after evaluation, so a binding still dynamic after Evaluate is rejected too.
		if (binding.IsDynamic())
		{
			throw new FormulaException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("30133631296484478E34E+E21B1B83B81983838494DF978538797F838F8D9482929296999B97A09F", 19));
		}
		if (binding.Values != null && binding.Values.Count > limit)
		{
			throw new FormulaException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("30133631296484478E34E+E21B1B83B81983838494DF978538797F838F8D9482929296999B97A09F", 19));
		}
	}
	/// <summary>
	/// Accepts only a non-null record whose owning list is None-kind. If the record already has
	/// this list's mode, its index in this list is returned with no change, or -1 if it is not in
	/// this list.
	/// </summary>
	public int Append(Record2 record)
	{
		if (record == null)
		{
			throw new FormulaException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("30133631296484478E34E+E21383C83910393F3D974F3B4A3B8C383C3796429BE58CCDFCBA49", 3));
		}
		if (record.Owner.defaultKind != LayoutMode.None)
		{
			throw new FormulaException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("30133631296484478E34E+E21383C83910393F3D974F3B4A3B8C383C3796429BE58CCDFCBA49", 3));
		}
		LayoutMode recordKind = record.Mode;
		if (this.defaultKind == recordKind)
		{
			return this.IndexOfRecord(record);
		}
		// Set false before the switch, so even the None case that throws leaves the host marked
		// inactive.
		this.workbook.IsActivated = false;
		switch (this.defaultKind)
		{
			case LayoutMode.None:
			{
				throw new FormulaException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("30133631296484478E34E+E21383C83910393F3D974F3B4A3B8C383C3796429BE58CCDFCBA49", 3));
			}
			case LayoutMode.Simple:
			{
				if (!record.SupportsSimple())
				{
					throw new FormulaException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("30133631296484478E34E+E21383C83910393F3D974F3B4A3B8C383C3796429BE58CCDFCBA49", 3));
				}
				// Simple lists check the 32767 limit only for hosts whose version is not
				// extended-grid; extended-grid hosts skip the value count check here.
				if (!this.workbook.Host.Owner.Version().IsExtendedGrid())
				{
					this.ValidateBinding(record, 32767);
				}
				// A record with a mode belongs to one of the host's typed lists and is detached
				// from it through Unlink; a None-mode record is initialised instead.
				if (recordKind != LayoutMode.None)
				{
					this.Unlink(record);
				}
				else
				{
					record.Initialize();
				}
				record.Mode = this.defaultKind;
				int position = this.items.Add(record);
				// UpdateEdgeFlags receives the new last position, so it adjusts the appended
				// record and possibly its predecessor.
				this.UpdateEdgeFlags(position);
				return position;
			}
			case LayoutMode.Extended:
			{
				if (!record.SupportsExtended())
				{
					throw new FormulaException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("30133631296484478E34E+E21383C83910393F3D974F3B4A3B8C383C3796429BE58CCDFCBA49", 3));
				}
				// Limit is 16383 for extended-grid versions and 255 otherwise.
				int limit;
				if (this.workbook.Host.Owner.Version().IsExtendedGrid())
				{
					limit = 16383;
				}
				else
				{
					limit = 255;
				}
				this.ValidateBinding(record, limit);
				if (recordKind != LayoutMode.None)
				{
					this.Unlink(record);
				}
				else
				{
					record.Initialize();
				}
				record.Mode = this.defaultKind;
				this.items.Add(record);
				return this.Count - 1;
			}
			case LayoutMode.Linked:
			{
				if (!record.SupportsLinked())
				{
					throw new FormulaException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("30133631296484478E34E+E21383C83910393F3D974F3B4A3B8C383C3796429BE58CCDFCBA49", 3));
				}
				// Linked lists refuse records that have a Source.
				if (record.Source != null)
				{
					throw new FormulaException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("30133631296484478E34E+E21383C83910393F3D974F3B4A3B8C383C3796429BE58CCDFCBA49", 3));
				}
				this.ValidateBinding(record, 32767);
				if (recordKind != LayoutMode.None)
				{
					this.Unlink(record);
				}
				else
				{
					record.Initialize();
				}
				// Adjusts the host's Left from Count before the add: with Count 4, Left 5 becomes
				// 6, Left 9 stays 9, and Left 3 becomes 5.
				if (this.Count + 1 <= this.workbook.Left)
				{
					if (this.Count + 1 == this.workbook.Left)
					{
						this.workbook.Left = this.workbook.Left + 1;
					}
				}
				else
				{
					this.workbook.Left = this.workbook.Left + 2;
				}
				// The link is created before the add; Unlink later clears its Target and drops it.
				record.Link = new RecordLink(record);
				record.Mode = this.defaultKind;
				this.items.Add(record);
				return this.Count - 1;
			}
			case LayoutMode.Shared:
			{
				// The caller's record is only flagged shared and stays in its list; a new Record2
				// built from this list and the record is appended, indexed at its position, and
				// AttachShared(true, last index) gives it an entry in the host's Cell2.
				record.SetShared(true);
				Record2 copy = new Record2(this, record);
				copy.SetIndex(this.items.Add(copy));
				this.AttachShared(true, this.Count - 1);
				return this.Count - 1;
			}
			default:
			{
				return -1;
			}
		}
	}
	/// <summary>
	/// Same checks and steps as Append, except that Simple always checks against 32767 whatever the
	/// version. The Shared case also rejects records with a Source and appends rather than
	/// inserting at index.
	/// </summary>
	internal int Insert(Record2 record, int index)
	{
		if (record == null)
		{
			throw new FormulaException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("30133631296484478E34E+E21B1261CB0781778242E0E46275545665898683426B85407E2C1966157DD7E465EVNELIN", 9));
		}
		if (record.Owner.defaultKind != LayoutMode.None)
		{
			throw new FormulaException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("30133631296484478E34E+E21B1261CB0781778242E0E46275545665898683426B85407E2C1966157DD7E465EVNELIN", 9));
		}
		LayoutMode recordKind = record.Mode;
		if (this.defaultKind == recordKind)
		{
			return this.IndexOfRecord(record);
		}
		this.workbook.IsActivated = false;
		switch (this.defaultKind)
		{
			case LayoutMode.None:
			{
				throw new FormulaException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("30133631296484478E34E+E21B1261CB0781778242E0E46275545665898683426B85407E2C1966157DD7E465EVNELIN", 9));
			}
			case LayoutMode.Simple:
			{
				if (!record.SupportsSimple())
				{
					throw new FormulaException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("30133631296484478E34E+E21B1261CB0781778242E0E46275545665898683426B85407E2C1966157DD7E465EVNELIN", 9));
				}
				this.ValidateBinding(record, 32767);
				if (recordKind != LayoutMode.None)
				{
					this.Unlink(record);
				}
				else
				{
					record.Initialize();
				}
				record.Mode = this.defaultKind;
				this.items.Insert(index, record);
				// Flags are adjusted around the inserted position, not the end.
				this.UpdateEdgeFlags(index);
				return index;
			}
			case LayoutMode.Extended:
			{
				if (!record.SupportsExtended())
				{
					throw new FormulaException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("30133631296484478E34E+E21B1261CB0781778242E0E46275545665898683426B85407E2C1966157DD7E465EVNELIN", 9));
				}
				int limit;
				if (this.workbook.Host.Owner.Version().IsExtendedGrid())
				{
					limit = 16383;
				}
				else
				{
					limit = 255;
				}
				this.ValidateBinding(record, limit);
				if (recordKind != LayoutMode.None)
				{
					this.Unlink(record);
				}
				else
				{
					record.Initialize();
				}
				record.Mode = this.defaultKind;
				this.items.Insert(index, record);
				return this.Count - 1;
			}
			case LayoutMode.Linked:
			{
				if (!record.SupportsLinked())
				{
					throw new FormulaException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("30133631296484478E34E+E21B1261CB0781778242E0E46275545665898683426B85407E2C1966157DD7E465EVNELIN", 9));
				}
				if (record.Source != null)
				{
					throw new FormulaException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("30133631296484478E34E+E21B1261CB0781778242E0E46275545665898683426B85407E2C1966157DD7E465EVNELIN", 9));
				}
				this.ValidateBinding(record, 32767);
				if (recordKind != LayoutMode.None)
				{
					this.Unlink(record);
				}
				else
				{
					record.Initialize();
				}
				if (this.Count + 1 <= this.workbook.Left)
				{
					if (this.Count + 1 == this.workbook.Left)
					{
						this.workbook.Left = this.workbook.Left + 1;
					}
				}
				else
				{
					this.workbook.Left = this.workbook.Left + 2;
				}
				record.Link = new RecordLink(record);
				record.Mode = this.defaultKind;
				this.items.Insert(index, record);
				return this.Count - 1;
			}
			case LayoutMode.Shared:
			{
				if (record.Source != null)
				{
					throw new FormulaException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("30133631296484478E34E+E21B1261CB0781778242E0E46275545665898683426B85407E2C1966157DD7E465EVNELIN", 9));
				}
				record.SetShared(true);
				Record2 copy = new Record2(this, record);
				copy.SetIndex(this.items.Add(copy));
				this.AttachShared(true, this.Count - 1);
				return this.Count - 1;
			}
			default:
			{
				return -1;
			}
		}
	}
	/// <summary>
	/// Keeps boundary flags consistent and does nothing with fewer than two records. For the block,
	/// round, radial, plane, ring and band kinds, a record placed at 0 takes the flag from the one
	/// pushed to 1, and a record placed anywhere else is cleared. For the trend and scatter kinds,
	/// a new last record is cleared and its predecessor set, and a record at any other position is
	/// set. Other kinds are left alone.
	/// </summary>
	private void UpdateEdgeFlags(int index)
	{
		if (this.Count <= 1)
		{
			return;
		}
		CellKind kind = this.workbook.Kind();
		switch (kind)
		{
			case CellKind.Block:
			case CellKind.BlockStacked:
			case CellKind.BlockFull:
			case CellKind.Round:
			case CellKind.RoundSplit:
			case CellKind.Radial:
			case CellKind.RadialFilled:
			case CellKind.Plane:
			case CellKind.PlaneOutline:
			case CellKind.Ring:
			case CellKind.Band:
			{
				if (index == 0)
				{
					this[0].SetBoundary(true);
					this[1].SetBoundary(false);
					return;
				}
				this[index].SetBoundary(false);
				return;
			}
			case CellKind.Trend:
			case CellKind.TrendStacked:
			case CellKind.TrendFull:
			case CellKind.TrendMarked:
			case CellKind.Scatter:
			{
				if (index == this.Count - 1)
				{
					this[index].SetBoundary(false);
					this[index - 1].SetBoundary(true);
					return;
				}
				this[index].SetBoundary(true);
				return;
			}
			default:
			{
				return;
			}
		}
	}
	/// <summary>
	/// Adds without checks, mode change, index assignment or clearing IsActivated.
	/// </summary>
	internal void AddRecord(Record2 record)
	{
		this.items.Add(record);
	}
	/// <summary>
	/// Removes by reference from a typed list; a Shared list only clears the record's shared flag,
	/// while the other kinds reset its Mode to None. Unlink calls this on the host's lists.
	/// </summary>
	internal void Detach(Record2 record)
	{
		if (this.defaultKind == LayoutMode.None)
		{
			return;
		}
		this.workbook.IsActivated = false;
		this.items.Remove(record);
		if (this.defaultKind == LayoutMode.Shared)
		{
			record.SetShared(false);
			return;
		}
		record.Mode = LayoutMode.None;
	}
	/// <summary>
	/// Like Detach, but Fallback's count is read before removal and the host is reactivated after
	/// it. A Shared list also drops the host's Cell2 from Secondary or Primary according to Cell2's
	/// mode and clears Rows or Columns to match.
	/// </summary>
	internal void Remove(Record2 record)
	{
		if (this.defaultKind == LayoutMode.None)
		{
			return;
		}
		this.workbook.IsActivated = false;
		int fallbackCount = this.workbook.Fallback().Count;
		this.items.Remove(record);
		this.workbook.Activate();
		if (this.defaultKind == LayoutMode.Shared)
		{
			record.SetShared(false);
			if (this.workbook.Cell2.Mode == LayoutMode.Simple)
			{
				this.workbook.Secondary().Remove(this.workbook.Cell2);
				this.workbook.Rows = null;
			}
			else if (this.workbook.Cell2.Mode == LayoutMode.Extended)
			{
				this.workbook.Primary().Remove(this.workbook.Cell2);
				this.workbook.Columns = null;
			}
			this.workbook.Cell2 = null;
			return;
		}
		// Removing the host's Cell2 from a non-shared list while the fallback held more than one
		// record empties SharedItems, drops Cell2 and clears the shared flag on every host record.
		if ((object)record == (object)this.workbook.Cell2 && fallbackCount > 1)
		{
			this.workbook.Borders.SharedItems.items.Clear();
			this.workbook.Cell2 = null;
			int i = 0;
			while (i < this.workbook.Records().Count)
			{
				Record2 current = this.workbook.Records()[i];
				if (current.IsShared())
				{
					current.SetShared(false);
				}
				i++;
			}
		}
		record.Mode = LayoutMode.None;
	}
	/// <summary>
	/// Keeps the host's Cell2 in step with Fallback(), finding its owning list by checking
	/// Secondary first and otherwise assuming Primary.
	/// </summary>
	private void AttachShared(bool createEntry, int index)
	{
		CellList fallback = this.workbook.Fallback();
		Record2 shared = this.workbook.Cell2;
		CellList owner = null;
		if (shared != null)
		{
			if (this.workbook.Secondary().IndexOfRecord(shared) != -1)
			{
				owner = this.workbook.Secondary();
			}
			else
			{
				owner = this.workbook.Primary();
			}
		}
		// With one or no fallback records no shared record is kept, so an existing Cell2 is
		// removed from its list and cleared.
		if (fallback.Count <= 1)
		{
			if (shared != null)
			{
				owner.Remove(shared);
				this.workbook.Cell2 = null;
			}
			return;
		}
		// A first Cell2 is built from the fallback, given the fixed index 65534 and added straight
		// to Secondary's items, and this call adds no entry.
		if (shared == null)
		{
			shared = new Record2(this.workbook, fallback);
			this.workbook.Cell2 = shared;
			shared.SetIndex(65534);
			owner = this.workbook.Secondary();
			owner.items.Add(shared);
			return;
		}
		// With createEntry, the new entry takes index and points at fallback[index].
		if (createEntry)
		{
			CellEntry2 entry = new CellEntry2(shared.Entries);
			shared.Entries.Add(entry);
			entry.SetIndex(index);
			entry.Record = fallback[index];
			return;
		}
		// Otherwise the entries' position moves to index, and unless index is one below the
		// previous position every entry is renumbered 0, 1, 2 in list order.
		int previous = shared.Entries.Position();
		shared.Entries.Position(index);
		if (index == previous - 1)
		{
			return;
		}
		int position = 0;
		foreach (CellEntry2 entry in shared.Entries.Items)
		{
			entry.SetIndex(position++);
		}
	}
	/// <summary>
	/// Reference comparison, so an equal but distinct record is not found; returns the first
	/// position or -1.
	/// </summary>
	internal int IndexOfRecord(Record2 record)
	{
		int position = -1;
		foreach (Record2 current in this.items)
		{
			position++;
			if ((object)current == (object)record)
			{
				return position;
			}
		}
		return -1;
	}
	/// <summary>
	/// Same case-insensitive match as FindByName, but a null name returns null straight away.
	/// </summary>
	internal object LookupRecord(string name)
	{
		if (name == null)
		{
			return null;
		}
		foreach (Record2 record in this.items)
		{
			if (record.Name() != null && record.Name().ToUpper().Equals(name.ToUpper()))
			{
				return record;
			}
		}
		return null;
	}
	/// <summary>
	/// Detaches the record from the host's BorderSet list that matches its current Mode. A Linked
	/// record loses its link first, and a Shared record loses its Owner and clears its Partner's
	/// shared flag. None or any other mode throws.
	/// </summary>
	internal void Unlink(Record2 record)
	{
		BorderSet borders = this.workbook.Borders;
		switch (record.Mode)
		{
			case LayoutMode.Simple:
			{
				borders.SimpleItems.Detach(record);
				return;
			}
			case LayoutMode.Extended:
			{
				borders.ExtendedItems.Detach(record);
				return;
			}
			case LayoutMode.Linked:
			{
				record.Link.Target = null;
				record.Link = null;
				borders.LinkedItems.Detach(record);
				return;
			}
			case LayoutMode.Shared:
			{
				record.Owner = null;
				borders.SharedItems.Detach(record);
				record.Partner.SetShared(false);
				return;
			}
			default:
			{
				throw new FormulaException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
			}
		}
	}
}
