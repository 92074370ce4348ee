/*
 * Keeps the state of one sheet block: its position, the values derived from that position, a set
 * of flags, and the helper objects it creates for itself and registers with a BookModel. The
 * constructor fixes Left and Top, derives the other offsets from them and creates the helpers.
 * SyncItems and RebuildGroups then keep the Record2 lists inside Borders in step with the book:
 * the first adds and removes items, the second rebuilds each record's entries from its binding.
 * IndexOf and CollectIndexes turn a record or an id into a position, offset by Left or BaseRow.
 */
using System;
using System.Collections;

internal partial class CellData {
	internal ResourceHost Host;
	internal BorderSet Borders;
	internal AttributeSet Attributes;
	internal BookModel Block;
	internal UtilityHelper Helper;
	internal Anchor Cell;
	internal Record2 Cell2;
	internal System.Collections.ArrayList Rows;
	internal System.Collections.ArrayList Columns;
	internal int Left;
	internal int Right;
	internal int Top;
	internal int Bottom;
	internal int AnchorRow;
	internal int BaseRow;
	internal int Center;
	internal bool IsLocked;
	internal bool IsActivated;
	internal bool IsModified;
	internal bool IsHidden;
	internal bool IsDirty;
	internal bool IsMerged;
	internal int LevelCount;
	internal bool HasBorder;
	internal int FirstRow;
	internal int LastIndex;
	internal string Label;
	internal bool AutoFit;
	internal bool IsSorted;
	internal bool AllowEdit;
	internal bool AllowResize;
	internal bool AllowFilter;
	internal bool AllowDelete;
	internal bool IsHidden2;
	internal bool IsFrozen;
	internal bool IsLocked2;
	internal bool IsSelected;
	internal bool IsExpanded;
	internal bool IsBold;
	internal string Tag;
	internal string Caption;
	internal string Label2;
	internal string Prefix;
	internal int Version;
	internal System.Collections.ArrayList Blobs;
	internal CellStyle Style;
	internal int Mode;
	internal BindingSource Bindings;
	internal CellRange[ , ] Grid;
	internal CellRange[ , ] ShadowGrid;
	internal bool IsActive;
	internal ChangeListener FieldCollection;
	internal bool IsChanged;
	internal CellEventHandler Handler;
	internal SelectionModel Selection;
	internal Record2 Anchor;
	private object activeNode;
	private bool isBusy;
	private bool isFrozen;
	private string pendingFormula;
	private string Title;
	internal int LastIndex2;
	internal bool IsRebuilt;
	private byte flagBits;

	/// <summary>
	/// A new renderer is built on every call, so nothing from an earlier refresh is reused.
	/// </summary>
	internal void Flush() {
		SheetRenderer renderer = new SheetRenderer(this);
		renderer.Refresh();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasRecords() {
		// Only checks that Blobs is non-null, so an empty list still counts as having records.
		return this.Blobs != null;
	}

	private void InitializeOffsets() {
		// Derives the edges from Left and Top. For example, Left=5 and Top=2 give Right=18,
		// Bottom=8, AnchorRow=BaseRow=6 and Center=3. The short cast wraps Bottom to a negative
		// value if Top+6 is above 32767.
		this.Right = this.Left + 13;
		this.Bottom = (short)(this.Top + 6);
		this.AnchorRow = this.BaseRow = this.Left + 1;
		this.Center = this.Top + 1;
	}

	internal void SyncItems(CellBounds bounds) {
		// Works on a clone so that removing items from the live lnj list does not disturb this
		// loop over the original count.
		System.Collections.ArrayList items = (System.Collections.ArrayList)this.Borders.lnj.apmb.Clone();
		int count = items.Count;
		CellList list = new CellList(this, this.Block);
		// Starts with every key from the block's list; each key matched by an existing item is
		// removed again, leaving only the keys that still need an item.
		System.Collections.ArrayList missing = new System.Collections.ArrayList();
		for (int k = 0; k < list.apmf(); k++) {
			missing.Add(list.apmg(k).qdy());
		}
		for (int index = 0; index < count; index++) {
			bool found = false;
			for (int k = 0; k < list.apmf(); k++) {
				if (list.apmg(k).qdy().Equals(((Record2)items[index]).qdy())) {
					found = true;
					missing.Remove(list.apmg(k).qdy());
					break;
				}
			}
			Record2 item = (Record2)items[index];
			// Unmatched items are still kept when qdr() is true or when qde() holds elw entries.
			if (item.qdr()) {
				found = true;
			} else if (item.qde() != null && item.qde().elw.Count > 0) {
				found = true;
			}
			if (found) {
				continue;
			}
			Record2 removed = (Record2)items[index];
			this.Borders.lnj.apmb.Remove(removed);
			LayoutMode mode = removed.qct;
			// A removed item is also taken out of the list for its mode: c from lnl, b from lnm, d
			// from lnn and e from lnk.
			switch (mode) {
			case LayoutMode.c:
				this.Borders.lnl.apmb.Remove(removed);
				break;
			case LayoutMode.b:
				this.Borders.lnm.apmb.Remove(removed);
				break;
			case LayoutMode.d:
				this.Borders.lnn.apmb.Remove(removed);
				break;
			case LayoutMode.e:
				this.Borders.lnk.apmb.Remove(removed);
				break;
			default:
				// For any other mode, lnk entries whose qcr equals the removed item are dropped
				// instead.
				if (removed.qdq()) {
					for (int r = 0; r < this.Borders.lnk.apmb.Count; r++) {
						if (((Record2)this.Borders.lnk.apmb[r]).qcr.Equals(removed)) {
							this.Borders.lnk.apmb.RemoveAt(r);
						}
					}
				}
				break;
			}
		}
		if (missing.Count > 0) {
			foreach (string key in missing) {
				Record2 added = list.apmf(key);
				// Each new item goes in at its own qda position, which must not exceed the current
				// count or Insert throws.
				this.Borders.lnj.apmb.Insert(added.qda, added);
			}
		}
		// Renumbering runs after all removals and inserts, so each entry gets its final position
		// through qdj.
		for (int w = 0; w < this.Borders.lnj.apmb.Count; w++) {
			Record2 entry = (Record2)this.Borders.lnj.apmb[w];
			entry.qdj(w);
		}
	}

	internal void RebuildGroups() {
		if (this.Block == null) {
			return;
		}
		for (int index = 0; index < this.Block.alan.Count; index++) {
			object groupKey = null;
			bool hasKey = false;
			Record2 record = this.Records().apmg(index);
			// Records with qdr() true or a non-null qde() are left as they are.
			if (record.qdr() || record.qde() != null) {
				continue;
			}
			int position = 0;
			int blankIndex = -1;
			bool paired = false;
			// For mode d, the key of the entry at position qfb() is saved if that position is in
			// range, so the selection can be restored once the entries are rebuilt.
			if (record.qct == LayoutMode.d) {
				position = record.qfb();
				if (position >= 0 && position < record.qdd().qcg()) {
					groupKey = record.qdd().qcf(position).nww();
					hasKey = true;
				}
			}
			record.qdo();
			// The snapshot keeps the old entries so their nwe values can be copied onto rebuilt
			// entries with the same nww.
			System.Collections.ArrayList previous = (System.Collections.ArrayList)record.qdd().qce.Clone();
			record.qco = (BindingRef)this.Block.alan[index];
			if (record.qcl == null || record.qcl.qcg() <= 0) {
				continue;
			}
			System.Collections.Hashtable names = new System.Collections.Hashtable();
			if (record.qco.apgv == null) {
				continue;
			}
			int total = record.qco.apgv.Count;
			// Maps each non-null lnu to its index; Hashtable.Add throws on a duplicate name. If
			// several lnu values are null, the last null one sets blankIndex.
			for (int r = 0; r < record.qco.apgv.Count; r++) {
				object name = ((ValueHolder)record.qco.apgv[r]).lnu;
				if (name == null) {
					blankIndex = r;
				} else {
					names.Add(name, r);
				}
			}
			System.Collections.ArrayList moved = new System.Collections.ArrayList();
			// Each branch calls qcg(w) and steps w back so the same index is checked again.
			// Entries for which nwq() is true also drop their name and are kept in moved.
			for (int w = 0; w < record.qcl.qcg(); w++) {
				CellEntry2 entry = record.qcl.qcf(w);
				if (entry.nwq()) {
					record.qcl.qcg(w--);
					names.Remove(entry.nwl);
					moved.Add(entry);
				} else if (entry.nwl != null) {
					record.qcl.qcg(w--);
				} else if (!record.qco.aphp() || entry.nwo() < total) {
					record.qcl.qcg(w--);
				}
			}
			if (names.Count > 0) {
				// Names are added in order of their source index. For example, {"x":2, "y":0}
				// sorts to [0,2], so y is added first. The count stops at total.
				System.Collections.ArrayList sorted = new System.Collections.ArrayList(names.Values);
				sorted.Sort();
				foreach (int value in sorted) {
					System.Collections.IDictionaryEnumerator pairs = names.GetEnumerator();
					while (pairs.MoveNext()) {
						if ((int)pairs.Value != value) {
							continue;
						}
						if (record.qcl.qcg() < total) {
							CellEntry2 added = new CellEntry2(record.qcl);
							record.qcl.qcf(added);
							// An entry normally takes the last position. When the count equals
							// blankIndex+1, it takes blankIndex instead and a second entry is
							// appended after it. For example, with blankIndex=1 and a count of 2,
							// the two entries get 1 and 2.
							if (blankIndex == -1) {
								added.nws(record.qcl.qcg() - 1);
							} else if (record.qcl.qcg() != blankIndex + 1) {
								added.nws(record.qcl.qcg() - 1);
							} else {
								added.nws(blankIndex);
								CellEntry2 next = new CellEntry2(record.qcl);
								record.qcl.qcf(next);
								next.nws(record.qcl.qcg() - 1);
								paired = true;
							}
							foreach (CellEntry2 old in previous) {
								if (old.nww() == added.nww()) {
									added.nwe = old.nwe;
								}
							}
						}
						break;
					}
				}
			}
			// If aphp() is true and no pair was made, a blank entry is added at blankIndex, which
			// is -1 when no null name was found.
			if (record.qco.aphp() && !paired && blankIndex < total) {
				CellEntry2 blank = new CellEntry2(record.qcl);
				record.qcl.qcf(blank);
				blank.nws(blankIndex);
				foreach (CellEntry2 old in previous) {
					if (old.nww() == null) {
						blank.nwe = old.nwe;
					}
				}
			}
			if (moved.Count > 0) {
				foreach (CellEntry2 entry in moved) {
					record.qcl.qcf(entry);
				}
			}
			// Selects again the entry whose nww equals the key saved earlier.
			if (hasKey) {
				for (int k = 0; k < record.qcl.qcg(); k++) {
					CellEntry2 current = record.qcl.qcf(k);
					if (groupKey.Equals(current.nww())) {
						record.qdf((short)k);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Each construction adds one to book.alam.
	/// </summary>
	internal CellData(ResourceHost host, BookModel book, int left, short top, string name) {
		this.LastIndex = -1;
		this.AllowEdit = true;
		this.AllowResize = true;
		this.AllowFilter = true;
		this.AllowDelete = true;
		this.Label2 = "";
		this.IsActive = true;
		this.isBusy = true;
		this.isFrozen = true;
		this.LastIndex2 = -1;
		this.flagBits = 19;
		this.Host = host;
		this.Left = left;
		this.Top = top;
		// This must run after Left and Top are set, because every derived offset depends on them.
		this.InitializeOffsets();
		this.IsActivated = true;
		this.AutoFit = true;
		this.IsSorted = true;
		this.Cell = new Anchor(this);
		this.Block = book;
		book.alam++;
		this.Borders = new BorderSet(this, name);
		this.Attributes = new AttributeSet(this);
		this.Style = new CellStyle(name);
		this.Bindings = new BindingSource();
		this.Bindings.gdi(this);
		this.FieldCollection = new ChangeListener(this);
		this.Handler = new CellEventHandler(this);
		// For SheetKind.b, mode c goes to slot 0, b to 1 and e to 2, and every later slot up to
		// the record count gets mode d.
		if (book.alab == SheetKind.b) {
			this.IndexOfAt(LayoutMode.c, 0);
			this.IndexOfAt(LayoutMode.b, 1);
			this.IndexOfAt(LayoutMode.e, 2);
			for (int i = 3; i < this.Records().apmf(); i++) {
				this.IndexOfAt(LayoutMode.d, i);
			}
		}
	}

	internal System.Collections.ArrayList CollectIndexes(int id) {
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		int index = 0;
		while (index < this.Rows.Count) {
			// Rows must hold int[] elements. With BaseRow=6 and matches at indexes 0 and 3, the
			// result is [6, 9].
			int[] entry = (int[])this.Rows[index];
			if (entry[0] == id) {
				result.Add(index + this.BaseRow);
			}
			index++;
		}
		return result;
	}

	internal int IndexOf(Record2 record) {
		// Mode b positions are offset by Left+1, so with Left=5 a match at index 2 returns 8. All
		// other modes return the raw index, and -1 means not found.
		if (record.qct == LayoutMode.b) {
			int primaryIndex = 0;
			while (primaryIndex < this.Primary().apmf()) {
				Record2 item = this.Primary().apmg(primaryIndex);
				if (item.Equals(record)) {
					return primaryIndex + this.Left + 1;
				}
				primaryIndex++;
			}
			return -1;
		}
		if (record.qct == LayoutMode.c) {
			int secondaryIndex = 0;
			while (secondaryIndex < this.Secondary().apmf()) {
				Record2 item = this.Secondary().apmg(secondaryIndex);
				if (item.Equals(record)) {
					return secondaryIndex;
				}
				secondaryIndex++;
			}
			return -1;
		}
		int fallbackIndex = 0;
		while (fallbackIndex < this.Fallback().apmf()) {
			Record2 item = this.Fallback().apmg(fallbackIndex);
			if (item.Equals(record)) {
				return fallbackIndex;
			}
			fallbackIndex++;
		}
		return -1;
	}
}
