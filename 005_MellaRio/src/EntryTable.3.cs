/*
 * Stores shared entries in a slot array addressed by position, and keeps keyed entries in a
 * hashtable addressed by key as well. Each entry carries a UseCount: lookups and placements raise
 * it, and the release methods lower it. When the count reaches zero, the slot is cleared and its
 * position goes into a pool of free slots, which later additions reuse before appending at Count.
 * Blob entries hold encoded data, and Create, Attach and Relocate first scan for a matching blob
 * so that identical data is shared. Compact closes the holes and returns an old-to-new position
 * map so that callers can rewrite the slot numbers they hold.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
///     A table of shared, reference-counted entries addressed by key and by slot.
/// </summary>
internal partial class EntryTable
{
	/// <summary>
	/// Maps key to entry. Only Place and GetOrAdd insert here; entries from PlaceNew, Add and
	/// Create are reachable by slot alone.
	/// </summary>
	private Hashtable m_tableNames;
	/// <summary>
	/// A null element marks an empty slot; each stored entry's Index is meant to equal its position
	/// here.
	/// </summary>
	internal CacheEntry2[] Slots;
	/// <summary>
	/// Freed slot positions. Release, ReleaseKey, ReleaseEntry and Relocate fill it; GetOrAdd, Add
	/// and Create take from it before appending; Compact empties it.
	/// </summary>
	private SlotPool m_tablePtgs;
	/// <summary>
	/// Number of occupied slots. When the pool is empty, it is also the position where the next
	/// entry is appended.
	/// </summary>
	private int m_iOffset;

	#region Properties and indexer

	/// <summary>
	///     Gets the hashtable containing all the keyed entries.
	/// </summary>
	internal Hashtable EntriesByKey
	{
		get { return m_tableNames; }
	}

	#endregion

	#region Constructors

	#region Basic

	/// <summary>
	///     Initializes a new instance of the <see cref="EntryTable" /> class.
	/// </summary>
	internal EntryTable()
	{
		m_iOffset = 0;
		m_tableNames = new Hashtable();
		Slots = new CacheEntry2[16];
		m_tablePtgs = new SlotPool();
	}

	/// <summary>
	///     Initializes a new instance of the <see cref="EntryTable" /> class.
	/// </summary>
	/// <param name="capacity">Initial capacity.</param>
	/// <param name="nOffsetValue">The number of slots already in use.</param>
	internal EntryTable(uint capacity, int nOffsetValue)
	{
		m_iOffset = nOffsetValue;
		m_tableNames = new Hashtable();
		// The array holds exactly nOffsetValue null slots while Count already reports them as
		// used.
		Slots = new CacheEntry2[nOffsetValue];
		m_tablePtgs = new SlotPool();
	}

	#endregion

	#endregion

	#region Attributes

	/// <summary>
	///     Gets a value indicating whether a data entry is not yet resolved.
	/// </summary>
	internal bool AllReleased
	{
		get
		{
			// Returns true as soon as one stored blob is unresolved, and false when the table
			// holds no such blob.
			for (int i = 0; i < Slots.Length; i++)
				if (Slots[i] != null && Slots[i].IsBlob() && !((BlobEntry)Slots[i]).IsResolved())
					return true;
			return false;
		}
	}

	/// <summary>
	///     Gets or sets the number of used slots.
	/// </summary>
	internal int Count
	{
		get { return m_iOffset; }
		set { m_iOffset = value; }
	}

	#endregion

	#region Statistical methods

	/// <summary>
	///     Gets the sum of the use counts of all the entries.
	/// </summary>
	internal uint TotalUseCount
	{
		get
		{
			uint returnValue = 0;
			// Empty slots are skipped; each use count is cast to uint before it is added.
			for (int i = 0; i < Slots.Length; i++)
				if (Slots[i] != null)
					returnValue += (uint)Slots[i].UseCount;
			return returnValue;
		}
	}

	#endregion

	/// <summary>
	///     Resolves pending data entries and closes the gaps left by freed slots.
	/// </summary>
	/// <returns>Map from old slot to new slot, or null when nothing moved.</returns>
	internal int[] Compact(SheetCollection2 sheets)
	{
		// The first pass re-encodes every unresolved blob. Relocate may free a blob's slot when a
		// matching blob already exists, which adds to the pool.
		for (int i = 0; i < Slots.Length; i++)
		{
			BlobEntry blob = Slots[i] as BlobEntry;
			if (blob != null && !blob.IsResolved())
				Relocate(blob, 0, sheets);
		}

		// With no freed slots, nothing moves and null is returned.
		if (m_tablePtgs.FreeCount() == 0)
			return null;

		// The pooled positions become meaningless once entries shift.
		m_tablePtgs.Clear();
		// gap counts the empty slots seen so far, and each live entry moves left by gap. For [A,
		// null, B, null, C], B moves from 2 to 1 and C from 4 to 2, giving map [0, 0, 1, 0, 2];
		// empty positions keep 0.
		int gap = 0;
		int[] map = new int[Slots.Length];
		for (int i = 0; i < Slots.Length; i++)
		{
			if (Slots[i] == null)
			{
				gap++;
			}
			else if (gap == 0)
			{
				map[i] = i;
			}
			else
			{
				int target = i - gap;
				map[i] = target;
				Slots[i].Index = target;
				Slots[target] = Slots[i];
				// The target is always below i, so no unread entry is overwritten.
				Slots[i] = null;
			}
		}
		return gap != 0 ? map : null;
	}

	private void EnsureCapacity(int extra)
	{
		// Grows only when the used count plus extra reaches the length. For example, at length 16
		// with 15 used, adding 1 gives 16, which is not below 16, so the array doubles to 32 and
		// entries keep their positions.
		if (m_iOffset + extra < Slots.Length)
			return;
		CacheEntry2[] grown = new CacheEntry2[Slots.Length * 2];
		for (int i = 0; i < Slots.Length; i++)
			grown[i] = Slots[i];
		Slots = grown;
	}

	/// <summary>
	/// No null check, so an empty slot makes this throw.
	/// </summary>
	internal CacheEntry2 Acquire(int index)
	{
		Slots[index].UseCount++;
		return Slots[index];
	}

	internal void VisitAt(CellRecord2 record, int index)
	{
		// Empty slots are ignored, so the record receives nothing.
		if (Slots[index] == null)
			return;
		Slots[index].UseCount++;
		record.Add(Slots[index]);
	}

	internal CacheEntry2 GetAt(int index)
	{
		return Slots[index];
	}

	internal void Place(CacheEntry2 entry, int index)
	{
		// An occupied slot keeps its entry and gets one more use; the passed entry is dropped.
		if (Slots[index] != null)
		{
			Slots[index].UseCount++;
			return;
		}
		EnsureCapacity(1);
		m_tableNames[entry.Key] = entry;
		Slots[index] = entry;
		entry.Index = index;
		m_iOffset++;
	}

	/// <summary>
	/// Overwrites the slot without checking it. The blob starts with zero uses and is not keyed.
	/// </summary>
	internal void PlaceNew(string key, int index, byte[] data)
	{
		EnsureCapacity(1);
		CacheEntry2 entry = new BlobEntry(key, data, 0);
		Slots[index] = entry;
		entry.Index = index;
		m_iOffset++;
	}

	internal void VisitByName(string key, CellRecord2 record)
	{
		record.Add(GetOrAdd(key));
	}

	internal CacheEntry2 GetOrAdd(string key)
	{
		// An existing keyed entry is shared. A new one starts at one use and takes a freed slot
		// before an appended one.
		CacheEntry2 entry = (CacheEntry2)m_tableNames[key];
		if (entry != null)
		{
			entry.UseCount++;
			return entry;
		}

		entry = new CacheEntry2(key, 1);
		m_tableNames[key] = entry;
		if (m_tablePtgs.FreeCount() != 0)
		{
			int slot = m_tablePtgs.Take();
			Slots[slot] = entry;
			entry.Index = slot;
		}
		else
		{
			if (m_iOffset >= Slots.Length)
				EnsureCapacity(1);
			Slots[m_iOffset] = entry;
			entry.Index = m_iOffset;
		}
		m_iOffset++;
		return entry;
	}

	internal void Release(int index)
	{
		CacheEntry2 entry = Slots[index];
		entry.UseCount--;
		// Freeing happens once the count is zero or below. The slot cleared is the one the entry's
		// Index names.
		if (entry.UseCount > 0)
			return;
		int slot = entry.Index;
		Slots[slot] = null;
		m_tablePtgs.Put(slot);
		if (entry.IsKeyed())
			m_tableNames.Remove(entry.Key);
		m_iOffset--;
	}

	internal void ReleaseKey(string key)
	{
		if (key == null)
			return;
		// Unlike Release, this removes the key without checking IsKeyed.
		CacheEntry2 entry = (CacheEntry2)m_tableNames[key];
		entry.UseCount--;
		if (entry.UseCount > 0)
			return;
		Slots[entry.Index] = null;
		m_tableNames.Remove(entry.Key);
		m_iOffset--;
		m_tablePtgs.Put(entry.Index);
	}

	internal void ReleaseEntry(object value, CellRecord2 record)
	{
		if (value == null)
			return;
		// Same freeing rules as Release, but the entry is given directly instead of by slot.
		CacheEntry2 entry = (CacheEntry2)value;
		entry.UseCount--;
		if (entry.UseCount > 0)
			return;
		Slots[entry.Index] = null;
		if (entry.IsKeyed())
			m_tableNames.Remove(entry.Key);
		m_iOffset--;
		m_tablePtgs.Put(entry.Index);
	}

	internal void Reset()
	{
	}

	/// <summary>
	///     Copies a data entry, re-creating the annotations it refers to in the target collection.
	/// </summary>
	internal CacheEntry2 Remap(CacheEntry2 entry, SheetCollection2 source, SheetCollection2 target)
	{
		// The data is read as 4-byte records whose bytes 2 and 3 hold an annotation index. Each
		// referenced annotation is copied into target, and its new index is written into the copy;
		// an index with no annotation becomes 0.
		byte[] data = ((BlobEntry)entry).GetData();
		byte[] copy = new byte[data.Length];
		Array.Copy(data, 0, copy, 0, copy.Length);
		for (int i = 0; i < data.Length; i += 4)
		{
			int annotationIndex = BitConverter.ToUInt16(data, i + 2);
			Annotation original = source.GetAnnotation(annotationIndex);
			if (original != null)
			{
				Annotation annotation = new Annotation(target, null, false);
				annotation.CopyFrom(original);
				target.Add(annotation);
				Array.Copy(BitConverter.GetBytes(annotation.GetIndex()), 0, copy, i + 2, 2);
			}
			else
			{
				Array.Copy(BitConverter.GetBytes(0), 0, copy, i + 2, 2);
			}
		}
		// Create either returns an identical blob that already exists or stores the copy as new.
		return Create(entry.Key, copy);
	}

	internal void Add(BlobEntry entry)
	{
		// The entry keeps its own UseCount and is not added to the key table.
		if (m_tablePtgs.FreeCount() == 0)
		{
			EnsureCapacity(1);
			Slots[m_iOffset] = entry;
			entry.Index = m_iOffset++;
			return;
		}
		int slot = m_tablePtgs.Take();
		Slots[slot] = entry;
		entry.Index = slot;
		m_iOffset++;
	}

	/// <summary>
	///     Returns a matching data entry, or stores a new one.
	/// </summary>
	internal CacheEntry2 Create(string key, byte[] data)
	{
		CacheEntry2 entry;
		// A linear scan over all slots; the first matching blob is shared.
		for (int i = 0; i < Slots.Length; i++)
		{
			entry = Slots[i];
			if (entry != null && entry.IsBlob() && ((BlobEntry)entry).Matches(key, data))
			{
				entry.UseCount++;
				return entry;
			}
		}

		entry = new BlobEntry(key, data, 1);
		if (m_tablePtgs.FreeCount() != 0)
		{
			int slot = m_tablePtgs.Take();
			Slots[slot] = entry;
			entry.Index = slot;
			m_iOffset++;
		}
		else
		{
			EnsureCapacity(1);
			Slots[m_iOffset] = entry;
			entry.Index = m_iOffset++;
		}
		return entry;
	}

	internal CacheEntry2 LoadEntry(int sheetIndex, string key, RankedItem[] items, SheetCollection2 sheets)
	{
		byte[] data = EntryCodec.Encode(sheetIndex, key, items, sheets);
		// When encoding yields null, nothing is stored.
		if (data == null)
			return null;
		return Create(key, data);
	}

	internal int Store(BlobEntry entry, int index, SheetCollection2 sheets)
	{
		ArrayList references = entry.GetReferences();
		// The references are prepared against the sheet at index and then encoded into fresh data.
		EntryCodec.Prepare(references, entry.Key.Length, sheets.GetSheet(index), false);
		RankedItem[] items = new RankedItem[references.Count];
		for (int i = 0; i < items.Length; i++)
			items[i] = (RankedItem)references[i];
		string key = entry.Key;
		byte[] data = EntryCodec.Encode(index, key, items, sheets);
		if (data == null)
			return -1;
		// When a matching blob exists, its slot is returned and the entry stays in its own slot.
		return Attach(entry, key, data);
	}

	internal int Attach(BlobEntry entry, string key, byte[] data)
	{
		// When nothing matches, the entry takes the data, its reference list is cleared, and its
		// own slot is returned.
		for (int i = 0; i < Slots.Length; i++)
		{
			CacheEntry2 existing = Slots[i];
			if (existing != null && existing.IsBlob() && ((BlobEntry)existing).Matches(key, data))
			{
				existing.UseCount++;
				return i;
			}
		}
		entry.SetData(data);
		entry.SetReferences(null);
		return entry.Index;
	}

	internal int Relocate(BlobEntry entry, int index, SheetCollection2 sheets)
	{
		ArrayList references = entry.GetReferences();
		// Same as Store, except that the references are prepared against an annotation.
		EntryCodec.Prepare(references, entry.Key.Length, sheets.GetAnnotation(index), false);
		RankedItem[] items = new RankedItem[references.Count];
		for (int i = 0; i < items.Length; i++)
			items[i] = (RankedItem)references[i];
		string key = entry.Key;
		byte[] data = EntryCodec.Encode(index, key, items, sheets);
		if (data == null)
			return -1;

		for (int i = 0; i < Slots.Length; i++)
		{
			CacheEntry2 existing = Slots[i];
			if (existing != null && existing.IsBlob() && ((BlobEntry)existing).Matches(key, data))
			{
				existing.UseCount++;
				// When a duplicate exists, this entry's slot is freed and the caller receives the
				// duplicate's slot.
				int slot = entry.Index;
				m_tablePtgs.Put(slot);
				Slots[slot] = null;
				m_iOffset--;
				return i;
			}
		}
		entry.SetData(data);
		entry.SetReferences(null);
		return entry.Index;
	}

	/// <summary>
	///     Gets the sorted list of the keys that carry the reserved prefix.
	/// </summary>
	/// <returns>Sorted list of keys.</returns>
	internal string[] GetKeys()
	{
		// The SortedList drops duplicate keys and orders the rest with its default comparer.
		SortedList sortedList = new SortedList();
		for (int i = 0; i < Slots.Length; i++)
		{
			if (Slots[i] == null)
				continue;
			// Keys lacking the prefix built by this call are skipped.
			if (!Slots[i].Key.StartsWith(RecordTableEnumerator.b(
				    "₞ぺℷ〵ぺ㘰ㅲㄵ⨷㈹㈶㔲ㅳらめぐ㐷⸹㘸㡴㔷‰㈱㠳⸶㌻␼⌸㌸", 17)))
				continue;
			sortedList[Slots[i].Key] = true;
		}
		string[] returnValue = new string[sortedList.Count];
		sortedList.Keys.CopyTo(returnValue, 0);
		return returnValue;
	}
}
