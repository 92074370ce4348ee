/*
 * Keeps a record's copy, table-lookup and grouping logic in one place. CopyFrom clones another
 * record's state, deep-copying array lists and rebuilding helper objects bound to this instance.
 * Insert and IndexOf, with their by-name and by-position forms, route a record into one of five
 * collections held by Alternation, and SelectTable picks that collection by CellKind. MatchGroups
 * filters the rows of Anchor.aklj and hands each surviving row to WalkGroups, which builds a
 * sorted tree of Group nodes.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;
internal partial class CellRecord7
{
	internal void CopyFrom(CellRecord7 source)
	{
		// When the source has Items, only Items is deep-copied and the method returns, so none of
		// the other state below is copied.
		if (source.Items != null)
		{
			Items = new ArrayList();
			foreach (byte[] item in source.Items)
			{
				byte[] copy = new byte[item.Length];
				Array.Copy(item, copy, copy.Length);
				Items.Add(copy);
			}
			return;
		}
		BaseIndex = source.BaseIndex;
		ColumnStart = source.ColumnStart;
		BottomRow = source.BottomRow;
		ColumnEnd = source.ColumnEnd;
		EndColumnOffset = source.EndColumnOffset;
		fps = source.fps;
		FrozenRows = source.FrozenRows;
		IsDirty = source.IsDirty;
		// This tests the destination's own Dirty flag before it is overwritten from the source at
		// the end, so Fields and Children are cloned only if this record was already dirty.
		if (Dirty)
		{
			if (source.Fields != null)
			{
				Fields = new ArrayList(source.Fields.Count);
				foreach (int[] field in source.Fields)
				{
					int[] destinationArray = new int[field.Length];
					Array.Copy(field, destinationArray, destinationArray.Length);
					Fields.Add(destinationArray);
				}
			}
			if (source.Children != null)
			{
				Children = new ArrayList(source.Children.Count);
				foreach (int[] child in source.Children)
				{
					int[] destinationArray2 = new int[child.Length];
					Array.Copy(child, destinationArray2, destinationArray2.Length);
					Children.Add(destinationArray2);
				}
			}
		}
		// New helper objects are built with this record as owner and then filled from the
		// source's, so the copy's helpers are bound to this record.
		Content = new ContextSnapshot(this);
		Content.akit(source.Content);
		ApplyVisibility(source.Text());
		Anchor2 = source.Anchor2;
		IsHidden = source.IsHidden;
		IsLocked = source.IsLocked;
		Decorative = source.Decorative;
		HiddenFromAccess = source.HiddenFromAccess;
		IsHidden2 = source.IsHidden2;
		GroupMember = source.GroupMember;
		IsBold = source.IsBold;
		cachedText = source.cachedText;
		sheetName = source.sheetName;
		RecordContext context = Host.sna;
		Anchor = context.kuf().sht().abwx(source.Anchor, context);
		Alternation = new Alternation(this, source.Label2());
		Alternation.lby(source.Alternation.lbp.aoxa());
		// Alternation.lbz runs only when the data table just populated from the source has at
		// least one entry.
		if (DataTable().aoxa() > 0)
		{
			Alternation.lbz(source.Alternation);
		}
		Borders = new BorderTable(this);
		Borders.akjj(source.Borders);
		Cache = new Cache();
		Cache.abvx(source.Cache);
		Builder.fvc(source.Builder);
		Dirty = source.Dirty;
	}
	internal bool IsKindSupported()
	{
		// A record that is not busy reports no supported kind, whatever its ContentKind.
		if (!isBusy)
		{
			return false;
		}
		switch (ContentKind())
		{
		case global::ContentKind.e:
		case global::ContentKind.f:
		case global::ContentKind.g:
		case global::ContentKind.h:
		case global::ContentKind.i:
		case global::ContentKind.j:
		case global::ContentKind.k:
		case global::ContentKind.l:
		case global::ContentKind.m:
		case global::ContentKind.n:
		case global::ContentKind.o:
		case global::ContentKind.p:
		case global::ContentKind.q:
		case global::ContentKind.r:
		case global::ContentKind.s:
		// Kind t is absent from this list, so it returns false like any other unlisted kind.
		case global::ContentKind.u:
			return true;
		}
		return false;
	}
	internal void StartSession()
	{
		Dirty = true;
		EditSession session = new EditSession(this);
		// The session is created in every case, but aruf is called only when both Anchor and
		// Anchor.aklj exist.
		if (Anchor != null && Anchor.aklj != null)
		{
			session.aruf();
		}
	}
	private Group MatchGroups(ArrayList filters, CacheCollection rowFields, CacheCollection columnFields, bool option)
	{
		// With no row fields, no grouping is done and null is returned.
		if (rowFields.aoxa() == 0)
		{
			Alternation.lbq.aoxa();
			return null;
		}
		int[] rowIndexes = new int[rowFields.aoxa()];
		int num = 0;
		foreach (CellRecord2 item in rowFields.aowu)
		{
			// A field whose prr() is true gets -1, so it is never read from the row and never
			// excludes one.
			rowIndexes[num++] = ((!item.prr()) ? item.prs() : (-1));
		}
		int[] columnIndexes = new int[columnFields.aoxa()];
		num = 0;
		foreach (CellRecord2 item2 in columnFields.aowu)
		{
			columnIndexes[num++] = ((!item2.prr()) ? item2.prs() : (-1));
		}
		Group group = new Group();
		group.ayox = new ArrayList();
		ArrayList rows = Anchor.aklj.ptg;
		bool flag = false;
		for (int i = 0; i < rows.Count; i++)
		{
			flag = false;
			object[] row = (object[])rows[i];
			if (filters != null)
			{
				foreach (int[] filter in filters)
				{
					// Each filter is a pair of row column and required value; a row whose value
					// differs in any filter is skipped.
					if ((int)row[filter[0]] != filter[1])
					{
						flag = true;
						break;
					}
				}
			}
			if (!flag)
			{
				for (int k = 0; k < rowIndexes.Length; k++)
				{
					// A row is also skipped when any row field's prb reports its value; column
					// fields below work the same way and only exclude rows, as grouping uses
					// rowIndexes alone.
					if (rowIndexes[k] != -1 && row[rowIndexes[k]] != null && rowFields.aowz(k).prb((int)row[rowIndexes[k]]))
					{
						flag = true;
						break;
					}
				}
			}
			if (!flag)
			{
				for (int j = 0; j < columnIndexes.Length; j++)
				{
					if (columnIndexes[j] != -1 && row[columnIndexes[j]] != null && columnFields.aowz(j).prb((int)row[columnIndexes[j]]))
					{
						flag = true;
						break;
					}
				}
			}
			if (!flag)
			{
				WalkGroups(row, rowIndexes, 0, group);
			}
		}
		return group;
	}
	/// <summary>
	/// Children of each Group are kept sorted by ayoy(), so the scan stops at the first larger key
	/// and position becomes the insertion point. Example: child keys 2 and 5 with key 4 give
	/// position 1, between them.
	/// </summary>
	private void WalkGroups(object[] row, int[] indexes, int level, Group parent)
	{
		int key = indexes[level];
		int position = 0;
		foreach (Group item in parent.ayox)
		{
			if (item.ayoy() == key)
			{
				if (level != indexes.Length - 1)
				{
					WalkGroups(row, indexes, level + 1, item);
				}
				return;
			}
			if (item.ayoy() > key)
			{
				break;
			}
			position++;
		}
		// Builds one new nested group per remaining level; position resets to 0 because each new
		// group starts with no children.
		while (level < indexes.Length)
		{
			Group group = new Group();
			group.ayoz(indexes[level]);
			parent.ayoz(position, group);
			position = 0;
			if (level != indexes.Length - 1)
			{
				parent = group;
			}
			level++;
		}
	}
	public void InsertByName(CellKind kind, string name)
	{
		// The active record is checked before the data table; if no name matches, nothing is
		// inserted.
		if (GetActiveRecord() != null && name == GetActiveRecord().prw())
		{
			Insert(kind, GetActiveRecord());
			return;
		}
		for (int i = 0; i < DataTable().aoxa(); i++)
		{
			if (DataTable().aowz(i).prw() == name)
			{
				Insert(kind, DataTable().aowz(i));
				return;
			}
		}
	}
	public void InsertAt(CellKind kind, int index)
	{
		Insert(kind, DataTable().aowz(index));
	}
	public void Insert(CellKind kind, CellRecord2 record)
	{
		// Kind e is the data table itself, so inserting into it is ignored.
		if (kind == CellKind.e)
		{
			return;
		}
		// A record whose prp() is true may only go into the kind-i table.
		if (record.prp() && kind != CellKind.i)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 3));
		}
		SelectTable(kind).aoxa(record);
	}
	public int IndexOfName(CellKind kind, string name)
	{
		for (int i = 0; i < DataTable().aoxa(); i++)
		{
			if (DataTable().aowz(i).prw() == name)
			{
				return IndexOf(kind, DataTable().aowz(i));
			}
		}
		// Returns -1 when no data-table record has the name; unlike InsertByName, the active
		// record is not checked.
		return -1;
	}
	public int IndexOfAt(CellKind kind, int index)
	{
		return IndexOf(kind, DataTable().aowz(index));
	}
	public int IndexOf(CellKind kind, CellRecord2 record)
	{
		// Kind e mirrors Insert: no lookup is done and -1 is returned.
		if (kind == CellKind.e)
		{
			return -1;
		}
		if (record.prp() && kind != CellKind.i)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 6));
		}
		return SelectTable(kind).aoxc(record);
	}
	public void Assign(string name, string value, bool refresh)
	{
		Anchor.akmg(name, value);
		if (!refresh)
		{
			return;
		}
		// On refresh, looks up the last data-table record in the kind-i table, using index count
		// minus one.
		IndexOfAt(CellKind.i, Alternation.lbp.aoxa() - 1);
	}
	public void Assign(string name, string value)
	{
		Assign(name, value, true);
	}
	public CacheCollection SelectTable(CellKind kind)
	{
		switch (kind)
		{
		case CellKind.e:
			return DataTable();
		case CellKind.f:
			return PrimaryTable();
		case CellKind.g:
			return SecondaryTable();
		case CellKind.h:
			return TertiaryTable();
		case CellKind.i:
			return RootTable();
		default:
			throw new ArgumentException(RecordTableEnumerator.b("", 19));
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public CacheCollection SecondaryTable()
	{
		return Alternation.lbs;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public CacheCollection PrimaryTable()
	{
		return Alternation.lbr;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public CacheCollection TertiaryTable()
	{
		return Alternation.lbt;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public CacheCollection RootTable()
	{
		return Alternation.lbq;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public CellRecord2 GetActiveRecord()
	{
		return ActiveCell;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public CacheCollection DataTable()
	{
		return Alternation.lbp;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public Cursor GetCursor()
	{
		return Cursor;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal int GroupCount()
	{
		// A missing Fields list counts as zero groups.
		if (Fields != null)
		{
			return Fields.Count;
		}
		return 0;
	}
}
