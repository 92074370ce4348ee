/*
 * RecordTable keeps an ordered list of ItemEntry objects for a GridSnapshot owner and tags it with
 * a PivotCacheSourceType state. AddEntry and InsertEntry check an entry against that state,
 * enforce an item limit through CheckItemLimit, detach the entry from its previous layout table
 * with ClearLink, and then stamp entry.qej with this table's state. A state-0 table refuses
 * additions and ignores removals. A state-8 table stores a copy of the entry instead of moving it,
 * and NotifyChange keeps Owner.fzg in step with Owner.gce().
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal class RecordTable
{
	/// <summary>
	/// Position in this list is the index that AddEntry, InsertEntry and IndexOfEntry report.
	/// </summary>
	internal ArrayList Entries = null;

	internal GridSnapshot Owner;

	/// <summary>
	/// An entry whose qej already equals this value counts as a member of this table.
	/// </summary>
	internal PivotCacheSourceType CurrentState;

	internal int Revision = 0;

	internal RecordTable(GridSnapshot owner, PivotCacheSourceType state)
	{
		this.Owner = owner;
		this.Entries = new ArrayList();
		this.CurrentState = state;
	}

	/// <summary>
	/// Builds token.albx entries, each numbered through qez(i); only the first token.alce.Count of
	/// them get a field cache, and the rest keep whatever qee ItemEntry starts with.
	/// </summary>
	internal RecordTable(GridSnapshot owner, ArrayToken token)
	{
		this.Owner = owner;
		this.Entries = new ArrayList();
		this.CurrentState = 0;
		for (int i = 0; i < token.albx; i++)
		{
			ItemEntry item = new ItemEntry(this);
			if (i < token.alce.Count)
			{
				item.qee = (PivotFieldCache)token.alce[i];
			}
			item.qez(i);
			this.Entries.Add(item);
		}
	}

	/// <summary>
	/// Builds count entries, each with its own new PivotFieldCache made from the same token.
	/// </summary>
	internal RecordTable(GridSnapshot owner, ArrayToken token, int count)
	{
		this.Owner = owner;
		this.Entries = new ArrayList();
		this.CurrentState = 0;
		for (int i = 0; i < count; i++)
		{
			ItemEntry item = new ItemEntry(this);
			item.qee = new PivotFieldCache(token);
			item.qez(i);
			this.Entries.Add(item);
		}
	}

	internal void AddFieldCache(PivotFieldCache field)
	{
		ItemEntry item = new ItemEntry(this);
		item.qdz.arwj = 0;
		item.qea.vjh = 13328;
		item.qee = field;
		// Count() is read before the Add, so the entry is numbered with the slot it is about to
		// take: with 3 entries present it gets 3.
		item.qez(this.Count());
		this.Entries.Add(item);
	}

	[SpecialName]
	public PivotCacheSourceType State()
	{
		return this.CurrentState;
	}

	[SpecialName]
	public int Count()
	{
		return this.Entries.Count;
	}

	[SpecialName]
	public ItemEntry GetEntry(int index)
	{
		return (ItemEntry)this.Entries[index];
	}

	/// <summary>
	/// Matches case-insensitively by upper-casing both names, skips entries whose qfo() is null and
	/// returns the first hit, or null.
	/// </summary>
	[SpecialName]
	public ItemEntry FindByName(string name)
	{
		foreach (ItemEntry item in this.Entries)
		{
			if (item.qfo() != null && item.qfo().ToUpper().Equals(name.ToUpper()))
			{
				return item;
			}
		}
		return null;
	}

	internal void ResizeTo(int size)
	{
	}

	/// <summary>
	/// Counts only entries whose qer flag is set.
	/// </summary>
	internal int CountActive()
	{
		int result = 0;
		for (int i = 0; i < this.Entries.Count; i++)
		{
			if (((ItemEntry)this.Entries[i]).qer)
			{
				result++;
			}
		}
		return result;
	}

	/// <summary>
	/// Takes the entry at that position in Owner.gcg() and adds it here, so the result is whatever
	/// AddEntry returns.
	/// </summary>
	public int FindRecordIndex(int index)
	{
		return this.AddEntry(this.Owner.gcg().GetEntry(index));
	}

	/// <summary>
	/// Returns quietly when qfj() or qfh() is true or there is no field cache. If apim already
	/// exists, only its size is tested. Otherwise a set apju() fails at once; if not, alcc.qhe
	/// processes the field first and both tests run again. With limit 255, an apim of 256 throws.
	/// </summary>
	private void CheckItemLimit(ItemEntry entry, int limit)
	{
		if (entry.qfj())
		{
			return;
		}
		if (entry.qfh())
		{
			return;
		}
		PivotFieldCache field = entry.qee;
		if (field == null)
		{
			return;
		}
		if (field.apim != null)
		{
			if (field.apim.Count > limit)
			{
				throw new SpreadsheetException2((ErrorCode2)12, "");
			}
			return;
		}
		if (field.apju())
		{
			throw new SpreadsheetException2((ErrorCode2)12, "");
		}
		if (field.apiy().alcc != null)
		{
			field.apiy().alcc.qhe(field);
		}
		if (field.apju())
		{
			throw new SpreadsheetException2((ErrorCode2)12, "");
		}
		if (field.apim != null && field.apim.Count > limit)
		{
			throw new SpreadsheetException2((ErrorCode2)12, "");
		}
	}

	/// <summary>
	/// Rejects a null entry and an entry whose qdy table is not in state 0. An entry already
	/// stamped with this state just returns its index here, which is -1 if it is not found.
	/// Owner.IsCompact is cleared before any change is made.
	/// </summary>
	public int AddEntry(ItemEntry entry)
	{
		if (entry == null)
		{
			throw new SpreadsheetException2((ErrorCode2)12, "");
		}
		if (entry.qdy.CurrentState != 0)
		{
			throw new SpreadsheetException2((ErrorCode2)12, "");
		}
		PivotCacheSourceType previous = entry.qej;
		if (this.CurrentState == previous)
		{
			return this.IndexOfEntry(entry);
		}
		this.Owner.IsCompact = false;
		switch (this.CurrentState)
		{
			case (PivotCacheSourceType)0:
				throw new SpreadsheetException2((ErrorCode2)12, "");
			case (PivotCacheSourceType)1:
			{
				if (!entry.qfy())
				{
					throw new SpreadsheetException2((ErrorCode2)12, "");
				}
				// The 32767 limit applies only when aeqd() is false.
				if (!this.Owner.Book.tbs.lhp().aeqd())
				{
					this.CheckItemLimit(entry, 32767);
				}
				// A nonzero previous state means the entry still sits in a layout table, and
				// ClearLink takes it out of that table; an unplaced entry goes through qfb()
				// instead.
				if (previous != 0)
				{
					this.ClearLink(entry);
				}
				else
				{
					entry.qfb();
				}
				entry.qej = this.CurrentState;
				// ArrayList.Add returns the new slot, and UpdateFlags uses it to adjust the
				// neighbouring flags.
				int index = this.Entries.Add(entry);
				this.UpdateFlags(index);
				return index;
			}
			case (PivotCacheSourceType)2:
			{
				if (!entry.qfu())
				{
					throw new SpreadsheetException2((ErrorCode2)12, "");
				}
				// The item limit depends on aeqd(): 16383 when it is true and 255 when it is
				// false.
				int limit = this.Owner.Book.tbs.lhp().aeqd() ? 16383 : 255;
				this.CheckItemLimit(entry, limit);
				if (previous != 0)
				{
					this.ClearLink(entry);
				}
				else
				{
					entry.qfb();
				}
				entry.qej = this.CurrentState;
				this.Entries.Add(entry);
				return this.Count() - 1;
			}
			case (PivotCacheSourceType)4:
			{
				if (!entry.qfz())
				{
					throw new SpreadsheetException2((ErrorCode2)12, "");
				}
				if (entry.qei != null)
				{
					throw new SpreadsheetException2((ErrorCode2)12, "");
				}
				this.CheckItemLimit(entry, 32767);
				if (previous != 0)
				{
					this.ClearLink(entry);
				}
				else
				{
					entry.qfb();
				}
				// Adds 2 to OriginX when the new count would exceed it and 1 when it would equal
				// it. For example, OriginX 3 with 2 entries becomes 4, and OriginX 4 with 3
				// entries becomes 5.
				if (this.Count() + 1 > this.Owner.OriginX)
				{
					this.Owner.OriginX += 2;
				}
				else if (this.Count() + 1 == this.Owner.OriginX)
				{
					this.Owner.OriginX++;
				}
				entry.qeg = new RecordLink(entry);
				entry.qej = this.CurrentState;
				this.Entries.Add(entry);
				return this.Count() - 1;
			}
			// The original is only flagged with qfc(true) and stays where it is; a new ItemEntry
			// built from it is appended, numbered with its slot and announced through
			// NotifyChange.
			case (PivotCacheSourceType)8:
			{
				entry.qfc(true);
				ItemEntry copy = new ItemEntry(this, entry);
				copy.qez(this.Entries.Add(copy));
				this.NotifyChange(true, this.Count() - 1);
				return this.Count() - 1;
			}
			default:
				return -1;
		}
	}

	/// <summary>
	/// Runs the same checks as AddEntry but places the entry at index; ArrayList.Insert throws when
	/// index is below 0 or above Count.
	/// </summary>
	internal int InsertEntry(ItemEntry entry, int index)
	{
		if (entry == null)
		{
			throw new SpreadsheetException2((ErrorCode2)12, "");
		}
		if (entry.qdy.CurrentState != 0)
		{
			throw new SpreadsheetException2((ErrorCode2)12, "");
		}
		PivotCacheSourceType previous = entry.qej;
		if (this.CurrentState == previous)
		{
			return this.IndexOfEntry(entry);
		}
		this.Owner.IsCompact = false;
		switch (this.CurrentState)
		{
			case (PivotCacheSourceType)0:
				throw new SpreadsheetException2((ErrorCode2)12, "");
			case (PivotCacheSourceType)1:
			{
				if (!entry.qfy())
				{
					throw new SpreadsheetException2((ErrorCode2)12, "");
				}
				this.CheckItemLimit(entry, 32767);
				if (previous != 0)
				{
					this.ClearLink(entry);
				}
				else
				{
					entry.qfb();
				}
				entry.qej = this.CurrentState;
				this.Entries.Insert(index, entry);
				this.UpdateFlags(index);
				return index;
			}
			case (PivotCacheSourceType)2:
			{
				if (!entry.qfu())
				{
					throw new SpreadsheetException2((ErrorCode2)12, "");
				}
				int limit = this.Owner.Book.tbs.lhp().aeqd() ? 16383 : 255;
				this.CheckItemLimit(entry, limit);
				if (previous != 0)
				{
					this.ClearLink(entry);
				}
				else
				{
					entry.qfb();
				}
				entry.qej = this.CurrentState;
				this.Entries.Insert(index, entry);
				return this.Count() - 1;
			}
			case (PivotCacheSourceType)4:
			{
				if (!entry.qfz())
				{
					throw new SpreadsheetException2((ErrorCode2)12, "");
				}
				if (entry.qei != null)
				{
					throw new SpreadsheetException2((ErrorCode2)12, "");
				}
				this.CheckItemLimit(entry, 32767);
				if (previous != 0)
				{
					this.ClearLink(entry);
				}
				else
				{
					entry.qfb();
				}
				if (this.Count() + 1 > this.Owner.OriginX)
				{
					this.Owner.OriginX += 2;
				}
				else if (this.Count() + 1 == this.Owner.OriginX)
				{
					this.Owner.OriginX++;
				}
				entry.qeg = new RecordLink(entry);
				entry.qej = this.CurrentState;
				this.Entries.Insert(index, entry);
				return this.Count() - 1;
			}
			case (PivotCacheSourceType)8:
			{
				// Unlike AddEntry, state 8 here also rejects entries whose qei is set.
				if (entry.qei != null)
				{
					throw new SpreadsheetException2((ErrorCode2)12, "");
				}
				entry.qfc(true);
				ItemEntry copy = new ItemEntry(this, entry);
				copy.qez(this.Entries.Add(copy));
				this.NotifyChange(true, this.Count() - 1);
				return this.Count() - 1;
			}
			default:
				return -1;
		}
	}

	/// <summary>
	/// Does nothing when there are fewer than two entries. For the first group of kinds, an entry
	/// placed at the front gets qgd(true) and the old front, now at 1, gets qgd(false); an entry
	/// placed elsewhere just gets false. The second group mirrors this at the end: with 4 entries
	/// and index 3, entry 3 gets false and entry 2 gets true.
	/// </summary>
	private void UpdateFlags(int index)
	{
		if (this.Count() <= 1)
		{
			return;
		}
		ColumnKind kind = this.Owner.gdd();
		switch (kind)
		{
			case (ColumnKind)2:
			case (ColumnKind)3:
			case (ColumnKind)4:
			case (ColumnKind)9:
			case (ColumnKind)10:
			case (ColumnKind)12:
			case (ColumnKind)13:
			case (ColumnKind)14:
			case (ColumnKind)15:
			case (ColumnKind)16:
			case (ColumnKind)18:
				if (index != 0)
				{
					this.GetEntry(index).qgd(false);
					return;
				}
				this.GetEntry(0).qgd(true);
				this.GetEntry(1).qgd(false);
				return;
			case (ColumnKind)5:
			case (ColumnKind)6:
			case (ColumnKind)7:
			case (ColumnKind)8:
			case (ColumnKind)11:
				if (index != this.Count() - 1)
				{
					this.GetEntry(index).qgd(true);
					return;
				}
				this.GetEntry(index).qgd(false);
				this.GetEntry(index - 1).qgd(true);
				return;
			default:
				return;
		}
	}

	/// <summary>
	/// Adds without any check, state stamp or IsCompact reset.
	/// </summary>
	internal void Append(ItemEntry entry)
	{
		this.Entries.Add(entry);
	}

	/// <summary>
	/// In a state-8 table, removal only clears the qfc flag and leaves qej alone; in other states
	/// qej goes back to 0, so the entry counts as unplaced.
	/// </summary>
	internal void RemoveEntry(ItemEntry entry)
	{
		if (this.CurrentState == 0)
		{
			return;
		}
		this.Owner.IsCompact = false;
		this.Entries.Remove(entry);
		if (this.CurrentState == (PivotCacheSourceType)8)
		{
			entry.qfc(false);
			return;
		}
		entry.qej = 0;
	}

	internal void ReleaseEntry(ItemEntry entry)
	{
		if (this.CurrentState == 0)
		{
			return;
		}
		this.Owner.IsCompact = false;
		// The count of Owner.gce() is taken before the removal and the gca() call, because the
		// later reset depends on the earlier size.
		int previousCount = this.Owner.gce().Count();
		this.Entries.Remove(entry);
		this.Owner.gca();
		// Removing from a state-8 table also releases Owner.fzg from gcc() or gcb(), chosen by its
		// qej, and drops the matching RowRecords or Columns reference.
		if (this.CurrentState == (PivotCacheSourceType)8)
		{
			entry.qfc(false);
			if (this.Owner.fzg.qej == (PivotCacheSourceType)1)
			{
				this.Owner.gcc().ReleaseEntry(this.Owner.fzg);
				this.Owner.RowRecords = null;
			}
			else if (this.Owner.fzg.qej == (PivotCacheSourceType)2)
			{
				this.Owner.gcb().ReleaseEntry(this.Owner.fzg);
				this.Owner.Columns = null;
			}
			this.Owner.fzg = null;
			return;
		}
		// Removing Owner.fzg itself while gce() held more than one entry empties Layout.lpb,
		// forgets fzg and clears qfc on every gcg() entry whose qfg() is true.
		if (entry == this.Owner.fzg && previousCount > 1)
		{
			this.Owner.Layout.lpb.Entries.Clear();
			this.Owner.fzg = null;
			for (int i = 0; i < this.Owner.gcg().Count(); i++)
			{
				ItemEntry item = this.Owner.gcg().GetEntry(i);
				if (item.qfg())
				{
					item.qfc(false);
				}
			}
		}
		entry.qej = 0;
	}

	/// <summary>
	/// The target is gcc() when Owner.fzg is found there and gcb() otherwise. When gce() has at
	/// most one entry, fzg is released and dropped. With no fzg, one is built from gce(), numbered
	/// 65534 and put straight into gcc().Entries without the AddEntry checks. After an insertion, a
	/// ChangeNotice is registered for the new position and given the gce() entry found there.
	/// </summary>
	private void NotifyChange(bool inserted, int index)
	{
		RecordTable source = this.Owner.gce();
		ItemEntry current = this.Owner.fzg;
		RecordTable target = null;
		if (current != null)
		{
			int position = this.Owner.gcc().IndexOfEntry(current);
			if (position != -1)
			{
				target = this.Owner.gcc();
			}
			else
			{
				target = this.Owner.gcb();
			}
		}
		if (source.Count() <= 1)
		{
			if (current != null)
			{
				target.ReleaseEntry(current);
				this.Owner.fzg = null;
			}
			return;
		}
		if (current == null)
		{
			ItemEntry created = new ItemEntry(this.Owner, source);
			this.Owner.fzg = created;
			current = created;
			current.qez(65534);
			target = this.Owner.gcc();
			target.Entries.Add(current);
			return;
		}
		if (inserted)
		{
			ChangeNotice notice = new ChangeNotice(current.qeb);
			current.qeb.qdv(notice);
			notice.nyi(index);
			notice.nxw = source.GetEntry(index);
			return;
		}
		// Reads qdw() and then sets it to index; unless index is one below the old value, every
		// notice in qdu is renumbered 0, 1, 2 in list order.
		int lastIndex = current.qeb.qdw();
		current.qeb.qdw(index);
		if (index == lastIndex - 1)
		{
			return;
		}
		int counter = 0;
		foreach (ChangeNotice item in current.qeb.qdu)
		{
			item.nyi(counter++);
		}
	}

	/// <summary>
	/// Compares by reference, so an equal but distinct entry is not found.
	/// </summary>
	internal int IndexOfEntry(ItemEntry entry)
	{
		int position = -1;
		foreach (ItemEntry item in this.Entries)
		{
			position++;
			if (object.ReferenceEquals(item, entry))
			{
				return position;
			}
		}
		return -1;
	}

	/// <summary>
	/// Works like FindByName but returns null for a null name instead of comparing.
	/// </summary>
	internal object FindObjectByName(string name)
	{
		if (name == null)
		{
			return null;
		}
		foreach (ItemEntry item in this.Entries)
		{
			if (item.qfo() != null && item.qfo().ToUpper().Equals(name.ToUpper()))
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Takes the entry out of the layout table matching its current qej: 1 goes to lpc, 2 to lpd, 4
	/// to lpe and 8 to lpb. State 4 first unlinks the RecordLink in both directions, and state 8
	/// clears qdy and the qfc flag on qeh. Any other state, 0 included, throws, so callers call
	/// this only for a nonzero previous state.
	/// </summary>
	internal void ClearLink(ItemEntry entry)
	{
		LayoutEngine layout = this.Owner.Layout;
		PivotCacheSourceType state = entry.qej;
		switch (state)
		{
			case (PivotCacheSourceType)1:
				layout.lpc.RemoveEntry(entry);
				return;
			case (PivotCacheSourceType)2:
				layout.lpd.RemoveEntry(entry);
				return;
			case (PivotCacheSourceType)4:
				entry.qeg.nxh = null;
				entry.qeg = null;
				layout.lpe.RemoveEntry(entry);
				return;
			case (PivotCacheSourceType)8:
				entry.qdy = null;
				layout.lpb.RemoveEntry(entry);
				entry.qeh.qfc(false);
				return;
			default:
				throw new SpreadsheetException2((ErrorCode2)12, "");
		}
	}
}
