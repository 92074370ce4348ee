/*
 * Keeps a pool of shared, reference-counted DoubleValue entries in a slot array, with a Hashtable
 * finding entries by their ajaf key and a FreeIndexPool recycling slots emptied when a count drops
 * to zero. GetOrAdd and CreateEntry reuse a matching entry and bump its ajag count; otherwise they
 * build one and put it in a pooled slot, or append it at the used count after doubling the array
 * if needed. Release, ReleaseByName and VisitByKey decrement the count and free the slot at zero.
 * CompactEntries closes the gaps and returns an old-to-new slot map so callers can rewrite the
 * indices they hold. Formula2 entries are matched by scanning the array with anhn rather than
 * through the hash.
 */
using System;
using System.Collections;

using MellaRio.Core.Spreadsheet.Collections;

internal class ShareTable
{
	#region Fields

	/// <summary>
	/// Only Place and GetOrAdd add keys here; the Formula2 paths (PlaceNew, AddEntry, CreateEntry)
	/// leave it untouched.
	/// </summary>
	private Hashtable m_hash;
	/// <summary>
	/// Each add path sets an entry's ajah to its index here, and the release paths clear the slot
	/// that ajah names.
	/// </summary>
	internal DoubleValue[] Entries;
	/// <summary>
	/// Slots freed by releases; every add path except Place and PlaceNew takes a pooled slot before
	/// appending.
	/// </summary>
	private FreeIndexPool m_freeSlots;
	/// <summary>
	/// Number of occupied slots, which is also the append position when the pool is empty.
	/// </summary>
	private int m_iUsedCount;

	#endregion Fields

	internal ShareTable()
	{
		m_iUsedCount = 0;
		m_hash = new Hashtable();
		Entries = new DoubleValue[16];
		m_freeSlots = new FreeIndexPool();
	}

	internal ShareTable(uint iEstimatedCellCount, int iMaxUsedRow)
	{
		// Appends start after iMaxUsedRow slots; the array is exactly that size, so with 10 the
		// first add doubles it to 20 and appends at slot 10.
		m_iUsedCount = iMaxUsedRow;
		m_hash = new Hashtable();
		Entries = new DoubleValue[iMaxUsedRow];
		m_freeSlots = new FreeIndexPool();
	}

	#region Properties

	/// <summary>
	/// Gets the table that maps a key to its entry.
	/// </summary>
	internal Hashtable KeyIndexMap
	{
		get
		{
			return m_hash;
		}
	}

	/// <summary>
	/// Applies the same anhr test that CompactEntries uses to pick Formula2 entries for
	/// RemoveEntry.
	/// </summary>
	internal bool HasIdleEntry
	{
		get
		{
			for (int i = 0; i < Entries.Length; i++)
			{
				if (Entries[i] == null)
					continue;
				if (!Entries[i].ajaj())
					continue;
				if (!((Formula2)Entries[i]).anhr())
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Sums ajag over every occupied slot.
	/// </summary>
	internal uint TotalRefCount
	{
		get
		{
			uint iTempCount = 0;
			for (int i = 0; i < Entries.Length; i++)
			{
				if (Entries[i] == null)
					continue;
				iTempCount += (uint)Entries[i].ajag;
			}

			return iTempCount;
		}
	}

	internal int Count
	{
		get
		{
			return m_iUsedCount;
		}
		set
		{
			m_iUsedCount = value;
		}
	}

	#endregion Properties

	internal int[] CompactEntries(RowCollection rows)
	{
		for (int i = 0; i < Entries.Length; i++)
		{
			Formula2 formula = Entries[i] as Formula2;
			if (formula == null)
				continue;
			if (!formula.anhr())
				RemoveEntry(formula, 0, rows);
		}

		// Nothing was freed, so no slot moves and no map is returned.
		if (m_freeSlots.awix() == 0)
			return null;

		// Runs before the shift, after which the pooled slot numbers would no longer name the
		// gaps.
		m_freeSlots.awiz();

		int iFreeCount = 0;
		int[] iNewRows = new int[Entries.Length];

		// Each entry moves down by the number of nulls before it; [A,null,B,null,C] becomes
		// [A,B,C] with map [0,0,1,0,2], and null slots keep 0 in the map.
		for (int i = 0; i < Entries.Length; i++)
		{
			if (Entries[i] == null)
			{
				iFreeCount++;
				continue;
			}

			if (iFreeCount == 0)
			{
				iNewRows[i] = i;
				continue;
			}

			int iNewIndex = i - iFreeCount;
			iNewRows[i] = iNewIndex;
			// Keeps ajah in step so later releases clear the right slot.
			Entries[i].ajah = iNewIndex;
			Entries[iNewIndex] = Entries[i];
			Entries[i] = null;
		}

		if (iFreeCount == 0)
			return null;

		return iNewRows;
	}

	/// <summary>
	/// No null check, so the slot must be occupied.
	/// </summary>
	internal DoubleValue Acquire(int iIndex)
	{
		Entries[iIndex].ajag++;
		return Entries[iIndex];
	}

	internal void VisitEntry(Cell3 cell, int iIndex)
	{
		if (Entries[iIndex] != null)
		{
			Entries[iIndex].ajag++;
			cell.AssignPayload(Entries[iIndex]);
		}
	}

	internal DoubleValue GetEntry(int iIndex)
	{
		return Entries[iIndex];
	}

	/// <summary>
	/// An occupied slot only gains a reference, and the passed entry is ignored; a new entry is
	/// registered in the hash without changing its ajag.
	/// </summary>
	internal void Place(DoubleValue entry, int iIndex)
	{
		if (Entries[iIndex] != null)
		{
			Entries[iIndex].ajag++;
			return;
		}

		EnsureCapacity(1);
		m_hash[entry.ajaf] = entry;
		Entries[iIndex] = entry;
		entry.ajah = iIndex;
		m_iUsedCount++;
	}

	internal void PlaceNew(string strKey, int iIndex, byte[] value)
	{
		EnsureCapacity(1);
		// The third argument is 0 here, against 1 in CreateEntry.
		DoubleValue entry = new Formula2(strKey, value, 0);
		Entries[iIndex] = entry;
		entry.ajah = iIndex;
		m_iUsedCount++;
	}

	internal void VisitByName(string strKey, Cell3 cell)
	{
		cell.AssignPayload(GetOrAdd(strKey));
	}

	internal DoubleValue GetOrAdd(string strKey)
	{
		// A hit costs a hash lookup; a miss creates the entry with one reference.
		DoubleValue entry = (DoubleValue)m_hash[strKey];
		if (entry != null)
		{
			entry.ajag++;
			return entry;
		}

		entry = new DoubleValue(strKey, 1);
		m_hash[strKey] = entry;

		if (m_freeSlots.awix() != 0)
		{
			int iSlot = m_freeSlots.awja();
			Entries[iSlot] = entry;
			entry.ajah = iSlot;
		}
		else
		{
			if (m_iUsedCount >= Entries.Length)
			{
				EnsureCapacity(1);
			}
			Entries[m_iUsedCount] = entry;
			entry.ajah = m_iUsedCount;
		}

		m_iUsedCount++;
		return entry;
	}

	internal void Release(int iIndex)
	{
		DoubleValue entry = Entries[iIndex];
		entry.ajag--;
		if (entry.ajag > 0)
			return;

		// Clears the slot recorded in ajah, and drops the key only when ajai is true.
		int iSlot = entry.ajah;
		Entries[iSlot] = null;
		m_freeSlots.awiw(iSlot);
		if (entry.ajai())
		{
			m_hash.Remove(entry.ajaf);
		}
		m_iUsedCount--;
	}

	internal void ReleaseByName(string strKey)
	{
		if (strKey == null)
			return;

		// The key must be present, because the result is used without a null check.
		DoubleValue entry = (DoubleValue)m_hash[strKey];
		entry.ajag--;
		if (entry.ajag > 0)
			return;

		Entries[entry.ajah] = null;
		m_hash.Remove(entry.ajaf);
		m_iUsedCount--;
		m_freeSlots.awiw(entry.ajah);
	}

	internal void VisitByKey(object payload, Cell3 cell)
	{
		if (payload == null)
			return;

		// The payload is the entry itself, so no slot index is needed to find it.
		DoubleValue entry = (DoubleValue)payload;
		entry.ajag--;
		if (entry.ajag > 0)
			return;

		Entries[entry.ajah] = null;
		if (entry.ajai())
		{
			m_hash.Remove(entry.ajaf);
		}
		m_iUsedCount--;
		m_freeSlots.awiw(entry.ajah);
	}

	internal void Clear()
	{
	}

	internal DoubleValue CloneEntry(DoubleValue source, RowCollection sourceRows, RowCollection targetRows)
	{
		// Treats the data as 4-byte records whose bytes 2-3 hold a UInt16 index into sourceRows;
		// an 8-byte array has indexes at offsets 2 and 6.
		byte[] data = ((Formula2)source).anhp();
		byte[] newData = new byte[data.Length];
		Array.Copy(data, 0, newData, 0, newData.Length);

		for (int i = 0; i < data.Length; i += 4)
		{
			int iFontIndex = BitConverter.ToUInt16(data, i + 2);
			FontInfo2 font = sourceRows.ssd(iFontIndex);
			if (font != null)
			{
				// Copies the font into targetRows and writes the first two bytes of its wuy value
				// in place of the old index.
				FontInfo2 newFont = new FontInfo2(targetRows, null, false);
				newFont.wua(font);
				targetRows.sqx(newFont);
				Array.Copy(BitConverter.GetBytes(newFont.wuy()), 0, newData, i + 2, 2);
			}
			else
			{
				// An index ssd doesn't resolve is written as zero.
				Array.Copy(BitConverter.GetBytes(0), 0, newData, i + 2, 2);
			}
		}

		// CreateEntry may fold the clone into an equal entry already in the table.
		return CreateEntry(source.ajaf, newData);
	}

	/// <summary>
	/// Leaves ajag and the hash untouched and only stores the formula in a slot.
	/// </summary>
	internal void AddEntry(Formula2 formula)
	{
		if (m_freeSlots.awix() == 0)
		{
			EnsureCapacity(1);
			Entries[m_iUsedCount] = formula;
			formula.ajah = m_iUsedCount;
			m_iUsedCount++;
			return;
		}

		int iSlot = m_freeSlots.awja();
		Entries[iSlot] = formula;
		formula.ajah = iSlot;
		m_iUsedCount++;
	}

	internal DoubleValue CreateEntry(string strKey, byte[] value)
	{
		DoubleValue entry;

		// A linear scan over every slot, because Formula2 matches need both the key and the bytes.
		for (int i = 0; i < Entries.Length; i++)
		{
			entry = Entries[i];
			if (entry == null)
				continue;
			if (!entry.ajaj())
				continue;
			if (((Formula2)entry).anhn(strKey, value))
			{
				entry.ajag++;
				return entry;
			}
		}

		entry = new Formula2(strKey, value, 1);

		if (m_freeSlots.awix() != 0)
		{
			int iSlot = m_freeSlots.awja();
			Entries[iSlot] = entry;
			entry.ajah = iSlot;
			m_iUsedCount++;
		}
		else
		{
			EnsureCapacity(1);
			Entries[m_iUsedCount] = entry;
			entry.ajah = m_iUsedCount;
			m_iUsedCount++;
		}

		return entry;
	}

	internal DoubleValue LoadEntry(int iIndex, string strKey, RichTextRun[] runs, RowCollection rows)
	{
		byte[] value = PayloadCodec.akch(iIndex, strKey, runs, rows);
		// A null encoding means no entry is created.
		if (value == null)
			return null;

		return CreateEntry(strKey, value);
	}

	internal int SaveEntry(Formula2 formula, int iIndex, RowCollection rows)
	{
		// The return value of this first akch call is ignored.
		PayloadCodec.akch(formula.anhq(), formula.ajaf.Length, rows.srk(iIndex), false);

		RichTextRun[] runs = new RichTextRun[formula.anhq().Count];
		for (int i = 0; i < runs.Length; i++)
		{
			runs[i] = (RichTextRun)formula.anhq()[i];
		}

		string strKey = formula.ajaf;
		byte[] value = PayloadCodec.akch(iIndex, strKey, runs, rows);
		if (value == null)
			return -1;

		// Returns the slot of an equal entry if one exists, or else the formula's own slot.
		return AttachEntry(formula, strKey, value);
	}

	internal int AttachEntry(Formula2 formula, string strKey, byte[] value)
	{
		DoubleValue entry;

		for (int i = 0; i < Entries.Length; i++)
		{
			entry = Entries[i];
			if (entry == null)
				continue;
			if (!entry.ajaj())
				continue;
			if (((Formula2)entry).anhn(strKey, value))
			{
				entry.ajag++;
				return i;
			}
		}

		// With no match, the encoded bytes are stored in the formula and its run list is set to
		// null.
		formula.anhn(value);
		formula.anhn((ArrayList)null);
		return formula.ajah;
	}

	internal int RemoveEntry(Formula2 formula, int iIndex, RowCollection rows)
	{
		PayloadCodec.akch(formula.anhq(), formula.ajaf.Length, rows.ssd(iIndex), false);

		RichTextRun[] runs = new RichTextRun[formula.anhq().Count];
		for (int i = 0; i < runs.Length; i++)
		{
			runs[i] = (RichTextRun)formula.anhq()[i];
		}

		string strKey = formula.ajaf;
		byte[] value = PayloadCodec.akch(iIndex, strKey, runs, rows);
		if (value == null)
			return -1;

		DoubleValue entry;

		for (int i = 0; i < Entries.Length; i++)
		{
			entry = Entries[i];
			if (entry == null)
				continue;
			if (!entry.ajaj())
				continue;
			// On a match, the formula's slot goes back to the pool and the matching entry gains
			// the reference.
			if (((Formula2)entry).anhn(strKey, value))
			{
				entry.ajag++;
				int iSlot = formula.ajah;
				m_freeSlots.awiw(iSlot);
				Entries[iSlot] = null;
				m_iUsedCount--;
				return i;
			}
		}

		formula.anhn(value);
		formula.anhn((ArrayList)null);
		return formula.ajah;
	}

	/// <summary>
	/// Gets the sorted keys of the entries that start with the cell prefix.
	/// </summary>
	internal string[] ListNames()
	{
		// SortedList removes duplicate keys and orders them with its default comparer.
		SortedList tmpList = new SortedList();

		for (int i = 0; i < Entries.Length; i++)
		{
			if (Entries[i] == null)
			{
				continue;
			}

			if (Entries[i].ajaf.StartsWith(RecordTableEnumerator.b("", 10)))
			{
				tmpList[Entries[i].ajaf] = true;
			}
		}

		string[] tmp = new string[tmpList.Count];
		tmpList.Keys.CopyTo(tmp, 0);
		return tmp;
	}

	#region Private Members

	private void EnsureCapacity(int iExtendSize)
	{
		// Growth triggers one slot early: with 16 slots and 15 used, adding one doubles the array
		// to 32.
		if (m_iUsedCount + iExtendSize >= Entries.Length)
		{
			DoubleValue[] newEntries = new DoubleValue[Entries.Length * 2];
			for (int i = 0; i < Entries.Length; i++)
				newEntries[i] = Entries[i];
			Entries = newEntries;
		}
	}

	#endregion Private Members
}
