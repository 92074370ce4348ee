/*
 * Keeps the ordered extern names of one XlsExternWorkbook, plus a name-to-entry dictionary that
 * the Inserted and Removed handlers keep in step with the list. Names whose record needs a data
 * array stay out of the dictionary, so they may repeat. A repeated ordinary name is accepted only
 * while the workbook is loading. It is not stored: its position is recorded in reservedIndexes,
 * the workbook is flagged as having duplicated names, and ToExternalIndex later adjusts positions
 * that hit a reserved slot. Construction fails unless a parent workbook is found.
 */
using MellaRio.Core;
using MellaRio.Core.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Reflection;
[DefaultMember("Item")]
internal partial class ExternNameCollection : CollectionExtended<ExternName>, ICloneParent
{
	internal ExternNameCollection(AppImplementation2 application, object parent)
		: base(application, parent)
	{
		// Both lookups exist before the handlers are attached, since OnInserted and OnRemoved use
		// entriesByName.
		entriesByName = new Dictionary<string, ExternName>();
		reservedIndexes = new SortedList<int, object>();
		// If FindParent yields no XlsExternWorkbook, the constructor throws ArgumentNullException,
		// so parentWorkbook is never null in a built collection.
		InitializeParent();
		Removed += OnRemoved;
		Inserted += OnInserted;
	}

	private void InitializeParent()
	{
		parentWorkbook = FindParent(typeof(XlsExternWorkbook)) as XlsExternWorkbook;
		if (parentWorkbook == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\u7098\u4f4e\u1a2c\u385e\u266a\u2d81\u22cc\u3b43\u1f43\u32f4", 2));
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ExternName GetEntry(int index)
	{
		if (index >= Count || index < 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("\u71d8\u4f58\u1a40\u384d\u266e\u2d8b\u22d9\u3b71\u1f6a\u32d1\u3a2f\u50ea\u2900\u767f\u7d0b\u6907\u5e57\u774a\u75c2\u1f0b", 9), RecordTableEnumerator.b("\u71ae\u4f68\u1a76\u3847\u2677\u2d9e\u22da\u3b41\u1f65\u32f8\u3a17\u50f5\u2977\u760c\u7d01\u68e1\u5ec7\u77fd\u75f8\u1f1f", 9));
		}
		return List[index];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ExternName GetByName(string name)
	{
		int index = IndexOfName(name);
		if (index >= 0 && index <= Count)
		{
			return List[index];
		}
		return null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public XlsExternWorkbook GetParentWorkbook()
	{
		return parentWorkbook;
	}

	internal int AddExternName(ExternNameRecord record)
	{
		if (record == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\u7081\u4f55\u1a40\u3808\u2637\u2d9c\u22d6\u3b40\u1f7c\u32eb\u3a37\u509d\u2952\u761e\u7d08\u6890\u5e50\u7723\u7584\u1f1d", 16));
		}
		XlsWorkbook workbook = parentWorkbook.Workbook;
		// Names needing a data array, and names not yet stored, are appended, and their list
		// position is returned.
		if (record.NeedDataArray || !ContainsName(record.avlu()))
		{
			return AddEntry(new ExternName(ReservedHandle, this, record, List.Count));
		}
		// Outside loading, a repeated name throws. During loading it is dropped, but its slot is
		// reserved.
		if (!workbook.Loading)
		{
			throw new ApplicationException(RecordTableEnumerator.b("\u71ca\u4f46\u1a63\u382f\u2666\u2d9c\u22c4\u3b54\u1f61\u32eb\u3a3a\u50fe\u293d\u7678\u7d01\u687e", 16));
		}
		// The slot counts stored entries plus earlier reservations. For example, 2 entries and 1
		// reservation give key 3. The caller gets -1 instead of an index.
		int num = List.Count + reservedIndexes.Count;
		reservedIndexes.Add(num, null);
		workbook.HasDuplicatedNames = true;
		return -1;
	}

	public int AddName(string name)
	{
		if (name == null)
		{
			// Null and empty names are rejected before a record is built. The result is whatever
			// AddExternName returns, so it can be -1 while loading.
			throw new ArgumentNullException(RecordTableEnumerator.b("\u71fc\u4f58\u1a40\u3803\u2640\u2d90\u22d8", 9));
		}
		if (name.Length == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("\u71ed\u4f48\u1a40", 9));
		}
		ExternNameRecord val = (ExternNameRecord)RecordFactory.niz(TBIFFRecord.ExternName);
		val.avlv(name);
		return AddExternName(val);
	}

	public bool ContainsName(string name)
	{
		return entriesByName.ContainsKey(name);
	}

	public void LoadRecords(RecordArrayList records)
	{
		if (records == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\u71ef\u4f6b\u1a65\u3841\u2645\u2d94", 8));
		}
		int i = 0;
		int count = Count;
		while (i < count)
		{
			// Calls fat(records) on each stored entry in list order. Reserved duplicate slots have
			// no entry and are not visited.
			GetEntry(i).fat(records);
			i++;
		}
	}

	public int IndexOfName(string name)
	{
		// An unknown name gives -1. A null name throws from Dictionary.ContainsKey.
		if (!entriesByName.ContainsKey(name))
		{
			return -1;
		}
		ExternName externName = entriesByName[name];
		return externName.fau();
	}

	public int ToExternalIndex(int index)
	{
		// Only an index that is itself a reserved key is changed. With keys {3, 5}, index 5 has
		// key position 1 and becomes 5-1-1=3, index 3 becomes 2, and index 4 stays 4.
		int num = reservedIndexes.IndexOfKey(index);
		if (num != -1)
		{
			return index - num - 1;
		}
		return index;
	}

	public override object Clone(object parent)
	{
		ExternNameCollection obj = (ExternNameCollection)base.Clone(parent);
		// The clone gets its own SortedList with the same keys, so later reservations on either
		// collection do not touch the other.
		obj.reservedIndexes = new SortedList<int, object>();
		IList<int> keys = reservedIndexes.Keys;
		int i = 0;
		int count = reservedIndexes.Count;
		for (; i < count; i++)
		{
			int key = keys[i];
			obj.reservedIndexes.Add(key, null);
		}
		return obj;
	}

	private int AddEntry(ExternName entry)
	{
		base.Add(entry);
		// Count is read after Add, so this is the appended entry's position.
		return Count - 1;
	}

	private void OnRemoved(object sender, CollectionChangeEventArgs<ExternName> e)
	{
		int num = e.Index;
		int count = Count;
		// Entries from the removed position to the end are passed their new positions through fat.
		while (num < count)
		{
			GetEntry(num).fat(num);
			num++;
		}
		ExternName value = e.Value;
		// Only names that were stored by OnInserted are removed from the dictionary.
		if (!value.fax().NeedDataArray)
		{
			entriesByName.Remove(value.fav());
		}
	}

	private void OnInserted(object sender, CollectionChangeEventArgs<ExternName> e)
	{
		ExternName value = e.Value;
		if (!value.fax().NeedDataArray)
		{
			// Dictionary.Add throws on a name already present, which is why AddExternName checks
			// ContainsName first.
			entriesByName.Add(value.fav(), value);
		}
	}
}
