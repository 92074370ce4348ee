/*
 * Holds one block of records: its row and column bounds are derived from a base row and start
 * column, its records are sorted by kind into lists under Alternation, and it is filled from the
 * definitions of a shared Anchor. The constructor builds the helper objects, sets the bounds and
 * increments the anchor's reference count. Rebuild compares the kind lists with a fresh
 * CacheCollection and adds or drops records to match it. SyncRecords rebuilds each record's value
 * list from the anchor definition at the same position. The lookup helpers turn records and field
 * keys into positions or row numbers offset by BaseIndex or FirstRow.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class CellRecord7
{
	internal WorkbookContext2 Host;

	internal Alternation Alternation;

	internal BorderTable Borders;

	/// <summary>
	/// Shared with other holders: the constructor increments its ReferenceCount, and SyncRecords
	/// reads its Definitions by position.
	/// </summary>
	internal Anchor Anchor;

	internal ValueResolver Resolver;

	internal ContextSnapshot Content;

	internal CellRecord2 ActiveCell;

	/// <summary>
	/// Each element is an int[] whose first entry is the key matched by CollectOffsets; the
	/// element's list position plus FirstRow gives its row.
	/// </summary>
	internal ArrayList Fields;

	internal ArrayList Children;

	/// <summary>
	/// Row origin: ComputeBounds derives BottomRow and FirstRow from it, and FindCellIndex offsets
	/// Class positions by it.
	/// </summary>
	internal int BaseIndex;

	internal int BottomRow;

	internal int ColumnStart;

	internal int ColumnEnd;

	internal int FrozenRows;

	internal int FirstRow;

	internal int EndColumnOffset;

	internal bool IsSealed;

	internal bool Dirty;

	internal bool IsDirty;

	internal bool IsHidden;

	internal bool IsLocked;

	internal bool IsVisible;

	internal int Revision;

	internal bool IsMerged;

	internal int Level;

	internal int Anchor2;

	internal string Title;

	internal bool IsBold;

	internal bool IsItalic;

	internal bool Animated;

	internal bool HasFill;

	internal bool HasWrap;

	internal bool GroupMember;

	internal bool IsHidden2;

	internal bool Decorative;

	internal bool HiddenFromAccess;

	internal bool IsProtected;

	internal bool InGroup;

	internal bool Deleted;

	internal string AltText;

	internal string Footer;

	internal string Header;

	internal string Prefix;

	internal int ColumnCount;

	internal ArrayList Items;

	internal Cache Cache;

	internal int RowCount;

	internal CellSet Builder;

	internal CellXfData[,] Grid;

	internal CellXfData[,] MirrorGrid;

	internal bool IsEnabled;

	internal Entries Entries;

	internal bool IsSynced;

	internal Cursor Cursor;

	internal EntryList2 ChartLink;

	internal CellRecord2 Parent;

	private object Session;

	private bool isBusy;

	private bool isDirty;

	private string sheetName;

	private string cachedText;

	internal int Index;

	internal bool IsCompact;

	private byte flags;

	internal void Flush()
	{
		// Passes the whole record to a new EditSession and runs it at once; no session is kept
		// between calls.
		EditSession editSession = new EditSession(this);
		editSession.Run();
	}

	internal bool HasItems()
	{
		return Items != null;
	}

	private void ComputeBounds()
	{
		// With BaseIndex 10 and ColumnStart 2 this gives BottomRow 23, ColumnEnd 8, FirstRow and
		// FrozenRows 11, and EndColumnOffset 3.
		BottomRow = BaseIndex + 13;
		// The short cast cuts ColumnStart + 6 to 16 bits before it is stored back as an int.
		ColumnEnd = (short)(ColumnStart + 6);
		FrozenRows = (FirstRow = BaseIndex + 1);
		EndColumnOffset = ColumnStart + 1;
	}

	internal void Rebuild(CellRange3 range)
	{
		// The loop below iterates a clone, so it can remove records from the live All list without
		// shifting its own indexes.
		ArrayList arrayList = (ArrayList)Alternation.All.List.Clone();
		int count = arrayList.Count;
		CacheCollection cacheCollection = new CacheCollection(this, Anchor);
		ArrayList arrayList2 = new ArrayList();
		// Starts with every cached name; names matched below are struck out, so what remains are
		// cache entries the current list lacks.
		for (int i = 0; i < cacheCollection.GetCount(); i++)
		{
			arrayList2.Add(cacheCollection.GetAt(i).GetName());
		}
		for (int num = 0; num < count; num++)
		{
			bool flag = false;
			for (int num2 = 0; num2 < cacheCollection.GetCount(); num2++)
			{
				if (cacheCollection.GetAt(num2).GetName().Equals(((CellRecord2)arrayList[num]).GetName()))
				{
					flag = true;
					arrayList2.Remove(cacheCollection.GetAt(num2).GetName());
					break;
				}
			}
			CellRecord2 record = (CellRecord2)arrayList[num];
			// A shared record, or one whose group has members, is kept even when the cache has no
			// entry of that name.
			if (record.IsShared())
			{
				flag = true;
			}
			else if (record.GetGroup() != null && record.GetGroup().Members.Count > 0)
			{
				flag = true;
			}
			if (flag)
			{
				continue;
			}
			record = (CellRecord2)arrayList[num];
			// An unmatched record leaves the All list and also the list for its kind.
			Alternation.All.List.Remove(record);
			CellKind kind = record.Kind;
			switch (kind)
			{
			case CellKind.Link:
				Alternation.Links.List.Remove(record);
				break;
			case CellKind.Class:
				Alternation.Classes.List.Remove(record);
				break;
			case CellKind.Drawing:
				Alternation.Drawings.List.Remove(record);
				break;
			case CellKind.Library:
				Alternation.Libraries.List.Remove(record);
				break;
			default:
				// For any other kind, an owned record also takes out the library entries whose
				// Owner is that record.
				if (record.IsOwned())
				{
					for (int num3 = 0; num3 < Alternation.Libraries.List.Count; num3++)
					{
						if (((CellRecord2)Alternation.Libraries.List[num3]).Owner.Equals(record))
						{
							Alternation.Libraries.List.RemoveAt(num3);
						}
					}
				}
				break;
			}
		}
		// Each cache entry the list lacked goes in at its own Position, so the inserts depend on
		// the order of the leftover names.
		foreach (string name in arrayList2)
		{
			CellRecord2 entry = cacheCollection.Find(name);
			Alternation.All.List.Insert(entry.Position, entry);
		}
		// Renumbers from zero so each record's index again equals its place in All.
		for (int i = 0; i < Alternation.All.List.Count; i++)
		{
			CellRecord2 record = (CellRecord2)Alternation.All.List[i];
			record.SetIndex(i);
		}
	}

	internal void SyncRecords()
	{
		if (Anchor == null)
		{
			return;
		}
		for (int i = 0; i < Anchor.Definitions.Count; i++)
		{
			object selectedValue = null;
			bool hasSelection = false;
			CellRecord2 record = DataTable().GetAt(i);
			if (record.IsShared() || record.GetGroup() != null)
			{
				continue;
			}
			int sourceIndex = 0;
			int blankIndex = -1;
			bool blankAdded = false;
			// For a Drawing record, the currently selected value is saved before Reset so that it
			// can be selected again at the end.
			if (record.Kind == CellKind.Drawing)
			{
				sourceIndex = record.FindSourceIndex();
				if (sourceIndex >= 0 && sourceIndex < record.GetSourceValues().GetCount())
				{
					selectedValue = record.GetSourceValues().GetAt(sourceIndex).Value;
					hasSelection = true;
				}
			}
			record.Reset();
			// The source values are cloned after Reset; their optionFlags are later copied onto
			// newly created accessors whose Value matches.
			ArrayList sourceValues = (ArrayList)record.GetSourceValues().List.Clone();
			record.Definition = (DefinedName3)Anchor.Definitions[i];
			if (record.Values == null || record.Values.GetCount() <= 0)
			{
				continue;
			}
			// Maps each named definition item to its position; an item with a null name is noted
			// as blankIndex instead, and the last such item wins.
			Hashtable hashtable = new Hashtable();
			if (record.Definition.Items == null)
			{
				continue;
			}
			int itemCount = record.Definition.Items.Count;
			for (int j = 0; j < record.Definition.Items.Count; j++)
			{
				string name = ((CellItem)record.Definition.Items[j]).Name;
				if (name == null)
				{
					blankIndex = j;
				}
				else
				{
					hashtable.Add(name, j);
				}
			}
			ArrayList highlighted = new ArrayList();
			// Highlighted values are kept aside and their names dropped from the map; the rest are
			// removed unless they have no cached value, the definition has external references and
			// CurrentIndex is at least itemCount.
			for (int j = 0; j < record.Values.GetCount(); j++)
			{
				CellValueAccessor value = record.Values.GetAt(j);
				if (value.IsHighlighted)
				{
					record.Values.RemoveAt(j--);
					hashtable.Remove(value.cachedValue);
					highlighted.Add(value);
				}
				else if (value.cachedValue != null)
				{
					record.Values.RemoveAt(j--);
				}
				else if (!record.Definition.HasExternalReferences())
				{
					record.Values.RemoveAt(j--);
				}
				else if (value.CurrentIndex < itemCount)
				{
					record.Values.RemoveAt(j--);
				}
			}
			// Adds an accessor for each remaining name, in item order, up to itemCount. For items
			// A, null, B: A gets index 0, then B's accessor takes blankIndex 1 and a further
			// accessor gets index 2.
			if (hashtable.Count > 0)
			{
				ArrayList sortedIndexes = new ArrayList(hashtable.Values);
				sortedIndexes.Sort();
				foreach (int index in sortedIndexes)
				{
					IDictionaryEnumerator enumerator = hashtable.GetEnumerator();
					while (enumerator.MoveNext())
					{
						if ((int)enumerator.Value != index)
						{
							continue;
						}
						if (record.Values.GetCount() < itemCount)
						{
							CellValueAccessor added = new CellValueAccessor(record.Values);
							record.Values.Add(added);
							if (blankIndex != -1 && record.Values.GetCount() == blankIndex + 1)
							{
								added.CurrentIndex = blankIndex;
								CellValueAccessor next = new CellValueAccessor(record.Values);
								record.Values.Add(next);
								next.CurrentIndex = record.Values.GetCount() - 1;
								blankAdded = true;
							}
							else
							{
								added.CurrentIndex = record.Values.GetCount() - 1;
							}
							foreach (CellValueAccessor source in sourceValues)
							{
								if (source.Value == added.Value)
								{
									added.optionFlags = source.optionFlags;
								}
							}
						}
						break;
					}
				}
			}
			// When the blank slot was not filled above, one blank accessor is appended at
			// blankIndex with the flags of the source value whose Value is null.
			if (record.Definition.HasExternalReferences() && !blankAdded && blankIndex < itemCount)
			{
				CellValueAccessor blank = new CellValueAccessor(record.Values);
				record.Values.Add(blank);
				blank.CurrentIndex = blankIndex;
				foreach (CellValueAccessor source in sourceValues)
				{
					if (source.Value == null)
					{
						blank.optionFlags = source.optionFlags;
					}
				}
			}
			// Highlighted values go back in after all the rebuilt ones.
			foreach (CellValueAccessor value in highlighted)
			{
				record.Values.Add(value);
			}
			if (!hasSelection)
			{
				continue;
			}
			// Selects the first rebuilt value equal to the saved one; if none matches, the source
			// index is left as Reset set it.
			for (int j = 0; j < record.Values.GetCount(); j++)
			{
				if (object.Equals(selectedValue, record.Values.GetAt(j).Value))
				{
					record.SetSourceIndex((short)j);
					break;
				}
			}
		}
	}

	internal CellRecord7(WorkbookContext2 host, Anchor anchor, int baseIndex, short columnStart, string name)
	{
		Anchor2 = -1;
		Animated = true;
		HasFill = true;
		HasWrap = true;
		GroupMember = true;
		Header = "";
		IsEnabled = true;
		isBusy = true;
		isDirty = true;
		Index = -1;
		flags = 19;
		Host = host;
		BaseIndex = baseIndex;
		ColumnStart = columnStart;
		// Must run after BaseIndex and ColumnStart are assigned, since every bound is derived from
		// them.
		ComputeBounds();
		Dirty = true;
		IsBold = true;
		IsItalic = true;
		Content = new ContextSnapshot(this);
		Anchor = anchor;
		// The anchor is dereferenced here, so a null anchor throws before any helper object is
		// created.
		anchor.ReferenceCount++;
		Alternation = new Alternation(this, name);
		Borders = new BorderTable(this);
		Cache = new Cache(name);
		Builder = new CellSet();
		Builder.Attach(this);
		Entries = new Entries(this);
		Cursor = new Cursor(this);
		// For Version4 anchors IndexOfAt is called with Link at 0, Class at 1, Library at 2 and
		// Drawing at every later DataTable position; this runs after every helper object exists.
		if (anchor.Version == BiffVersion.Version4)
		{
			IndexOfAt(CellKind.Link, 0);
			IndexOfAt(CellKind.Class, 1);
			IndexOfAt(CellKind.Library, 2);
			for (int i = 3; i < DataTable().GetCount(); i++)
			{
				IndexOfAt(CellKind.Drawing, i);
			}
		}
	}

	internal ArrayList CollectOffsets(int key)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < Fields.Count; i++)
		{
			int[] array = (int[])Fields[i];
			if (array[0] == key)
			{
				// With FirstRow 11 and matching keys at elements 0 and 2, the result is [11, 13].
				arrayList.Add(i + FirstRow);
			}
		}
		return arrayList;
	}

	internal int FindCellIndex(CellRecord2 record)
	{
		if (record.Kind == CellKind.Class)
		{
			for (int i = 0; i < SecondaryTable().GetCount(); i++)
			{
				CellRecord2 entry = SecondaryTable().GetAt(i);
				if (entry.Equals(record))
				{
					// Class records count from BaseIndex + 1, so position 2 with BaseIndex 10
					// returns 13; Link and other kinds return their raw table position.
					return i + BaseIndex + 1;
				}
			}
		}
		else if (record.Kind == CellKind.Link)
		{
			for (int j = 0; j < PrimaryTable().GetCount(); j++)
			{
				CellRecord2 entry2 = PrimaryTable().GetAt(j);
				if (entry2.Equals(record))
				{
					return j;
				}
			}
		}
		else
		{
			for (int k = 0; k < RootTable().GetCount(); k++)
			{
				CellRecord2 entry3 = RootTable().GetAt(k);
				if (entry3.Equals(record))
				{
					return k;
				}
			}
		}
		// Returned when no entry equals the record in the table chosen by its kind.
		return -1;
	}
}
