/*
 * Keeps a workbook's defined names in an ordered list, with a lazily built hashtable that maps a
 * sheet-qualified, upper-cased key to each name's list position. Lookups go through LookupIndex
 * and that table, and adds go through AddName, which records the new position before appending.
 * Operations that remove, merge or reorder names clear the table and build an old-to-new position
 * map. UpdateReferences then pushes that map through every name formula, cell, sheet record set
 * and record source, so stored references keep pointing at the right entries. Before removing
 * names, the code scans those same places with the marks or flags it passes in.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class DefinedNameCollection : CollectionBase {
	private Workbook2 _workbook;
	/// <summary>
	/// Cache from MakeKey(sheet, name) to list position. Null means it is rebuilt from the list on
	/// next access, so code that shifts positions sets it to null.
	/// </summary>
	private Hashtable _nameIndex;
	internal DefinedNameCollection(Workbook2 wb) {
		_workbook = wb;
	}
	internal Workbook2 Workbook {
		get { return _workbook; }
	}
	/// <summary>
	/// Gathers the zjd() areas of names whose ziy() is nonzero and skips null areas. Returns null,
	/// not an empty array, when nothing matches.
	/// </summary>
	internal CellArea[] CollectMatches(Workbook2 workbook) {
		ArrayList lst = new ArrayList();
		int i = 0;
		while ((i < base.InnerList.Count)) {
			CellRef2 name = ((CellRef2)(base.InnerList[i]));
			if ((name.ziy() != 0)) {
				CellArea area = name.zjd();
				if ((area != null)) {
					lst.Add(area);
				}
			}
			i += 1;
		}
		if ((lst.Count == 0)) {
			return null;
		}
		CellArea[] xnames = new CellArea[lst.Count];
		lst.CopyTo(xnames);
		return xnames;
	}
	/// <summary>
	/// A "Sheet!Name" prefix selects the sheet. Without a resolvable prefix, index stays -1, so the
	/// name is looked up and created with zib(0), the slot of names keyed without a sheet.
	/// </summary>
	public int GetOrAddIndex(string nm) {
		int index = -1;
		nm = SplitSheetPrefix(nm, out index);
		return InsertNameAfter(index, nm);
	}
	/// <summary>
	/// Returns the position of an existing name on that sheet or appends a new one. The stored
	/// value is offset + 1, so offset -1 stores 0, and MakeKey(0 - 1) later yields the bare key.
	/// </summary>
	internal int InsertNameAfter(int offset, string name) {
		int index = this.LookupIndex(name, offset, false);
		if ((index != -1)) {
			return index;
		}
		CellRef2 newName = new CellRef2(_workbook, name);
		newName.zib(offset + 1);
		return this.AddName(newName, true);
	}
	/// <summary>
	/// Differs from InsertNameAfter only in passing true to LookupIndex, so a sheet with no match
	/// falls back to a name under the bare key before a new one is created.
	/// </summary>
	internal int InsertUniqueNameAfter(int offset, string name) {
		int index = this.LookupIndex(name, offset, true);
		if ((index != -1)) {
			return index;
		}
		CellRef2 newName = new CellRef2(_workbook, name);
		newName.zib(offset + 1);
		return this.AddName(newName, true);
	}
	private Hashtable NameIndex {
		// Built on first use from the current list. When two names share a key, the earlier
		// position wins, because a key is added only if absent.
		get {
			if ((_nameIndex == null)) {
				_nameIndex = new Hashtable();
				int i = 0;
				while ((i < Count)) {
					CellRef2 name = GetNameAt(i);
					string key = MakeKey(name.ziz() - 1, name.zin().ToUpper());
					if ((_nameIndex[key] == null)) {
						_nameIndex.Add(key, i);
					}
					i += 1;
				}
			}
			return _nameIndex;
		}
	}
	/// <summary>
	/// NameIndex is read before InnerList.Add, so a lazy rebuild sees only the old entries, and the
	/// new key is then set to the old Count, overwriting any earlier entry. With indexed false the
	/// table is left alone; CopyNamesFrom does this and leaves the table null.
	/// </summary>
	internal int AddName(CellRef2 N, bool indexed) {
		int index = Count;
		if (indexed) {
			string key = MakeKey(N.ziz() - 1, N.zin());
			NameIndex[key] = index;
		}
		InnerList.Add(N);
		return index;
	}
	/// <summary>
	/// Touches only names whose zic() is null. The flag chooses between zif and zit, both given
	/// zis().
	/// </summary>
	internal void RefreshAll(bool flag) {
		int i;
		CellRef2 name;
		if (flag) {
			i = 0;
			while ((i < Count)) {
				name = GetNameAt(i);
				if ((name.zic() == null)) {
					name.zif(name.zis());
				}
				i += 1;
			}
		} else {
			i = 0;
			while ((i < Count)) {
				name = GetNameAt(i);
				if ((name.zic() == null)) {
					name.zit(name.zis());
				}
				i += 1;
			}
		}
	}
	public CellRef2 GetNameAt(int index) {
		return ((CellRef2)(base.InnerList[index]));
	}
	/// <summary>
	/// Matching ignores case: the name is upper-cased here, sheet names are compared upper-cased in
	/// SplitSheetPrefix, and LookupIndex upper-cases again. Returns null when absent.
	/// </summary>
	public CellRef2 FindName(string name) {
		name = name.ToUpper();
		int vrt_index = -1;
		name = SplitSheetPrefix(name, out vrt_index);
		int i = this.LookupIndex(name, vrt_index, false);
		if ((i == -1)) {
			return null;
		}
		return GetNameAt(i);
	}
	/// <summary>
	/// marks maps list positions to bools and goes to CellWriter.ansm for the same places
	/// CollectUsedNames scans. Afterwards, entries still true are kept and get zjg(), and entries
	/// that are false are removed.
	/// </summary>
	private void RemoveNames(SortedList marks) {
		_nameIndex = null;
		int i = 0;
		while ((i < _workbook.Count)) {
			Worksheet2 worksheet = _workbook.srt(i).lfo();
			int j = 0;
			while ((j < worksheet.afoq().Count)) {
				ChannelGroup group = worksheet.afoq().vgu(j);
				int k = 0;
				while ((k < group.aizg())) {
					CellRecord3 cell = group.aizn(k);
					// Uses trk().addp() when trk() is set and the cell's raw bytes otherwise.
					if (cell.tpw()) {
						if ((cell.trk() == null)) {
							CellWriter.ansm(cell.GetRawBytes(), -1, -1, marks, _workbook);
						} else {
							CellWriter.ansm(cell.trk().addp(), -1, -1, marks, _workbook);
						}
					}
					k += 1;
				}
				j += 1;
			}
			Workbook4 sheet = _workbook.srt(i);
			if ((sheet.lhu() != null) && (sheet.lgu().Count > 0)) {
				sheet.lgu().aljm(marks);
			}
			spr2963 sets = sheet.liq();
			int n = 0;
			while ((n < sets.Count)) {
				CellRecordSet set = sets.aoay(n);
				int r = 0;
				while ((r < set.aztx())) {
					StyleContext context = set.azts(r);
					context.wyx();
					if ((context.wyh() != null)) {
						byte[] rgce = context.wyh();
						CellWriter.ansm(rgce, -1, rgce.Length - 1, marks, _workbook);
					}
					if ((context.wyl() != null)) {
						byte[] rgce = context.wyl();
						CellWriter.ansm(rgce, -1, rgce.Length - 1, marks, _workbook);
					}
					r += 1;
				}
				n += 1;
			}
			spr5024 sources = sheet.lhy();
			int y = 0;
			while ((y < sources.Count)) {
				RecordSource2 source = sources.azte(y);
				if ((source.jwq() != null)) {
					byte[] rgce = source.jwq();
					CellWriter.ansm(rgce, 0, rgce.Length - 1, marks, _workbook);
				}
				if ((source.jwr() != null)) {
					byte[] rgce = source.jwr();
					CellWriter.ansm(rgce, 0, rgce.Length - 1, marks, _workbook);
				}
				y += 1;
			}
			i += 1;
		}
		// Builds the map for survivors that move; removed counts false entries seen so far.
		// Example: Count 8 with marks {2:false, 5:false} gives 3→2 and 4→3, then after the loop
		// 6→4 and 7→5. Positions 0 and 1 get no entry.
		int removed = 0;
		int last = -1;
		Hashtable ht = new Hashtable();
		foreach (int index in marks.Keys) {
			if ((bool)marks[index]) {
				CellRef2 N = (CellRef2)(InnerList[index]);
				N.zjg();
			} else {
				if ((last != -1) && (last + 1 != index)) {
					last += 1;
					while ((last < index)) {
						ht.Add(last, last - removed);
						last += 1;
					}
				}
				last = index;
				removed += 1;
			}
		}
		// No entry was false, so nothing is removed and no map is applied.
		if ((last == -1)) {
			return;
		}
		last += 1;
		while ((last < Count)) {
			ht.Add(last, last - removed);
			last += 1;
		}
		// Keys come out sorted, so each earlier removal shifts the next target down by one:
		// removing 2 and 5 deletes at 2 and then at 4.
		removed = 0;
		foreach (int index in marks.Keys) {
			if (!(bool)marks[index]) {
				InnerList.RemoveAt(index - removed);
				removed += 1;
			}
		}
		this.UpdateReferences(ht);
	}
	/// <summary>
	/// Unknown names are ignored, and the found ones are all removed in one pass, so references are
	/// remapped once. Two inputs resolving to the same position make SortedList.Add throw
	/// ArgumentException.
	/// </summary>
	public void SetNames(string[] names) {
		SortedList sl = new SortedList();
		int i = 0;
		while ((i < names.Length)) {
			string name = names[i];
			int vrt_index = -1;
			name = this.SplitSheetPrefix(name, out vrt_index);
			int index = this.LookupIndex(name, vrt_index, false);
			if ((index != -1)) {
				sl.Add(index, false);
			}
			i += 1;
		}
		this.RemoveNames(sl);
	}
	public void RemoveName(string name) {
		int vrt_index = -1;
		name = this.SplitSheetPrefix(name, out vrt_index);
		int index = this.LookupIndex(name, vrt_index, false);
		if ((index == -1)) {
			return;
		}
		this.RemoveNameAt(index);
	}
	/// <summary>
	/// When ziv() is true, the name only gets zjg() and stays in the list. Otherwise each later
	/// position i maps to i - 1 before the entry is deleted.
	/// </summary>
	public void RemoveNameAt(int index) {
		CellRef2 sn = this.GetNameAt(index);
		if ((sn.ziv())) {
			sn.zjg();
			return;
		}
		_nameIndex = null;
		Hashtable ht = new Hashtable();
		int i = index + 1;
		while ((i < Count)) {
			ht.Add(i, (i - 1));
			i += 1;
		}
		InnerList.RemoveAt(index);
		this.UpdateReferences(ht);
	}
	/// <summary>
	/// Returns one flag per current name, passed to CellWriter.ansm for cell formulas, each sheet's
	/// lgu() collection, style contexts and record sources.
	/// </summary>
	private bool[] CollectUsedNames() {
		bool[] used = new bool[Count];
		int i = 0;
		while ((i < _workbook.Count)) {
			Worksheet2 worksheet = _workbook.srt(i).lfo();
			int j = 0;
			while ((j < worksheet.afoq().Count)) {
				ChannelGroup group = worksheet.afoq().vgu(j);
				int k = 0;
				while ((k < group.aizg())) {
					CellRecord3 cell = group.aizn(k);
					if (cell.tpw()) {
						if ((cell.trk() == null)) {
							CellWriter.ansm(cell.GetRawBytes(), -1, -1, used, _workbook);
						} else {
							CellWriter.ansm(cell.trk().addp(), -1, -1, used, _workbook);
						}
					}
					k += 1;
				}
				j += 1;
			}
			Workbook4 sheet = _workbook.srt(i);
			if ((sheet.lhu() != null) && (sheet.lgu().Count > 0)) {
				sheet.lgu().aljm(used);
			}
			spr2963 sets = sheet.liq();
			int n = 0;
			while ((n < sets.Count)) {
				CellRecordSet set = sets.aoay(n);
				int r = 0;
				while ((r < set.aztx())) {
					StyleContext context = set.azts(r);
					context.wyx();
					if ((context.wyh() != null)) {
						byte[] rgce = context.wyh();
						CellWriter.ansm(rgce, -1, rgce.Length - 1, used, _workbook);
					}
					if ((context.wyl() != null)) {
						byte[] rgce = context.wyl();
						CellWriter.ansm(rgce, -1, rgce.Length - 1, used, _workbook);
					}
					r += 1;
				}
				n += 1;
			}
			spr5024 sources = sheet.lhy();
			int y = 0;
			while ((y < sources.Count)) {
				RecordSource2 source = sources.azte(y);
				if ((source.jwq() != null)) {
					byte[] rgce = source.jwq();
					CellWriter.ansm(rgce, 0, rgce.Length - 1, used, _workbook);
				}
				if ((source.jwr() != null)) {
					byte[] rgce = source.jwr();
					CellWriter.ansm(rgce, 0, rgce.Length - 1, used, _workbook);
				}
				y += 1;
			}
			i += 1;
		}
		return used;
	}
	/// <summary>
	/// found_index follows original positions while i steps back after each RemoveAt, and ht.Count
	/// is the number kept so far. Example: flags {true, false, true} give 0→0, remove the second
	/// name, then map 2→1.
	/// </summary>
	public void RemoveUnmarked() {
		bool[] found = CollectUsedNames();
		Hashtable ht = new Hashtable();
		_nameIndex = null;
		int found_index;
		int i;
		found_index = 0;
		i = 0;
		while ((i < base.Count)) {
			CellRef2 N = GetNameAt(i);
			if (found[found_index]) {
				ht.Add(found_index, ht.Count);
				N.zjg();
			} else {
				InnerList.RemoveAt(i);
				i -= 1;
			}
			found_index += 1;
			i += 1;
		}
		this.UpdateReferences(ht);
	}
	internal void ClearAll() {
		_nameIndex = null;
		InnerList.Clear();
	}
	/// <summary>
	/// Runs ApplyDefinedNames, then merges names that share ziz() and, ignoring case, zir(). Each
	/// later duplicate maps to the first copy's new position, where skipped counts duplicates
	/// before i. Example: A, B, a on one sheet give 0→0, 2→0 and 1→1, and the third entry is
	/// removed.
	/// </summary>
	public void Reindex() {
		ApplyDefinedNames();
		_nameIndex = null;
		Hashtable ht = new Hashtable();
		bool[] duplicate = new bool[base.Count];
		int skipped = 0;
		int i = 0;
		while ((i < base.Count)) {
			if (duplicate[i]) {
				skipped += 1;
			} else {
				CellRef2 N = GetNameAt(i);
				ht.Add(i, i - skipped);
				int j = i + 1;
				while ((j < base.Count)) {
					CellRef2 other = GetNameAt(j);
					if ((N.ziz() == other.ziz()) && (string.Compare(N.zir(), other.zir(), true) == 0)) {
						duplicate[j] = true;
						ht.Add(j, i - skipped);
					}
					j += 1;
				}
			}
			i += 1;
		}
		// Deleting from the end keeps the positions still to be checked valid.
		i = duplicate.Length - 1;
		while ((i >= 0)) {
			if (duplicate[i]) {
				InnerList.RemoveAt(i);
			}
			i -= 1;
		}
		this.UpdateReferences(ht);
	}
	/// <summary>
	/// The old-to-new map comes from spr2525.azfc rather than from comparing entries here.
	/// </summary>
	public void Rebuild() {
		ApplyDefinedNames();
		_nameIndex = null;
		Hashtable ht = spr2525.azfc(_workbook);
		this.UpdateReferences(ht);
	}
	private void UpdateReferences(Hashtable ht) {
		// An empty map means no position moved, so nothing is rewritten.
		if ((ht.Count == 0)) {
			return;
		}
		int i = 0;
		while ((i < Count)) {
			byte[] rgce = GetNameAt(i).zic();
			if ((rgce != null)) {
				CellWriter.ansm(rgce, -1, rgce.Length - 1, ht, _workbook);
			}
			i += 1;
		}
		i = 0;
		while ((i < _workbook.Count)) {
			Worksheet2 worksheet = _workbook.srt(i).lfo();
			int j = 0;
			while ((j < worksheet.afoq().Count)) {
				ChannelGroup group = worksheet.afoq().vgu(j);
				int k = 0;
				while ((k < group.aizg())) {
					CellRecord3 cell = group.aizn(k);
					if (cell.tpw()) {
						cell.ApplyProperties(ht);
					}
					k += 1;
				}
				j += 1;
			}
			Workbook4 sheet = _workbook.srt(i);
			if ((sheet.lhu() != null)) {
				sheet.lht().vco(ht);
			}
			spr2963 sets = _workbook.srt(i).liq();
			int n = 0;
			while ((n < sets.Count)) {
				CellRecordSet set = sets.aoay(n);
				int r = 0;
				while ((r < set.aztx())) {
					StyleContext context = set.azts(r);
					context.wyx();
					if ((context.wyh() != null)) {
						byte[] rgce = context.wyh();
						CellWriter.ansm(rgce, -1, rgce.Length - 1, ht, _workbook);
					}
					if ((context.wyl() != null)) {
						byte[] rgce = context.wyl();
						CellWriter.ansm(rgce, -1, rgce.Length - 1, ht, _workbook);
					}
					r += 1;
				}
				n += 1;
			}
			spr5024 sources = sheet.lhy();
			int y = 0;
			while ((y < sources.Count)) {
				RecordSource2 source = sources.azte(y);
				if ((source.jwq() != null)) {
					byte[] rgce = source.jwq();
					CellWriter.ansm(rgce, 0, rgce.Length - 1, ht, _workbook);
				}
				if ((source.jwr() != null)) {
					byte[] rgce = source.jwr();
					CellWriter.ansm(rgce, 0, rgce.Length - 1, ht, _workbook);
				}
				y += 1;
			}
			i += 1;
		}
	}
	/// <summary>
	/// Tries the key for the given sheet first. With searchGlobal and a sheet offset, it falls back
	/// to the bare key used by names stored with ziz() 0. Example: offset 2 and "Total" try 2 +
	/// separator + "TOTAL", then "TOTAL". Returns -1 if neither exists.
	/// </summary>
	internal int LookupIndex(string name, int offset, bool searchGlobal) {
		name = name.ToUpper();
		object _local_o = NameIndex[MakeKey(offset, name)];
		if ((_local_o != null)) {
			return ((int)(_local_o));
		}
		if (searchGlobal && (offset >= 0)) {
			_local_o = NameIndex[name];
			if ((_local_o != null)) {
				return ((int)(_local_o));
			}
		}
		return -1;
	}
	internal CellRef2 FindNameAt(string name, int offset) {
		int i = this.LookupIndex(name, offset, false);
		if ((i == -1)) {
			return null;
		}
		return GetNameAt(i);
	}
	internal int FindIndexOf(string name, int offset) {
		return this.LookupIndex(name, offset, false);
	}
	/// <summary>
	/// Returns {bookIndex, index}. A prefix before the separator is parsed by Aggregator.alfk into
	/// a book index, an external index and a local sheet.
	/// </summary>
	internal int[] ResolveReference(int offset, string name, bool flagNew, bool create) {
		int localSheet = -1;
		int separator = name.IndexOf(RecordTableEnumerator.b("", 8));
		int bookIndex = -1;
		int index = -1;
		if ((separator != -1)) {
			string sheet = name.Substring(0, separator);
			name = name.Substring(separator + 1);
			string upperName = name.ToUpper();
			int[] parse_out = Aggregator.alfk(_workbook, sheet);
			bookIndex = parse_out[0];
			int externIndex = parse_out[1];
			localSheet = parse_out[2];
			// When the external index equals ssf(), the name resolves in this collection. It uses
			// localSheet if the prefix named one and offset otherwise, with the bare-key fallback.
			if ((externIndex == _workbook.ssf())) {
				if ((localSheet == -1)) {
					index = this.LookupIndex(name, offset, true);
				} else {
					index = this.LookupIndex(name, localSheet, true);
				}
			} else {
				// Otherwise the name is searched in that book's andd() list, ignoring case. The
				// loop keeps the last match, and a missing name is appended as a new entry.
				CellCursor book = _workbook.sru().aiuv(externIndex);
				if ((book.andd().Count > 0)) {
					int i = 0;
					while ((i < book.andd().Count)) {
						BufferStream entry = (BufferStream)(book.andd()[i]);
						if ((entry.awlm().ToUpper() == upperName)) {
							index = i;
						}
						i += 1;
					}
				}
				if ((index == -1)) {
					BufferStream entry = new BufferStream(book);
					entry.awlg(name);
					index = book.andd().Add(entry);
				}
				int[] ress = new int[2];
				ress[0] = bookIndex;
				ress[1] = index;
				return ress;
			}
		} else {
			index = this.LookupIndex(name, offset, true);
		}
		// A book prefix is dropped to -1 when it resolved to a name whose ziz() is 0.
		if ((index != -1)) {
			if ((bookIndex != -1)) {
				CellRef2 found = GetNameAt(index);
				if ((found.ziz() == 0)) {
					bookIndex = -1;
				}
			}
		} else if (create) {
			CellRef2 created = new CellRef2(_workbook, name);
			created.zib(localSheet + 1);
			index = this.AddName(created, true);
			if (flagNew) {
				created.zib((ushort)14);
			}
		}
		int[] res = new int[2];
		res[0] = bookIndex;
		res[1] = index;
		return res;
	}
	/// <summary>
	/// Acts on the first name at that sheet with ziy() 0 and zjb() equal to ch, calling zif(true)
	/// and zjg(). Later matches are untouched.
	/// </summary>
	internal void MarkRecords(int offset, byte ch) {
		int i = 0;
		while ((i < InnerList.Count)) {
			CellRef2 N = (CellRef2)(InnerList[i]);
			if ((N.ziz() == offset + 1) && (N.ziy() == 0) && (N.zjb() == ch)) {
				N.zif(true);
				N.zjg();
				return;
			}
			i += 1;
		}
	}
	/// <summary>
	/// Names on the sheet at offset are removed through RemoveNames, which remaps references. Names
	/// on later sheets get zit() first.
	/// </summary>
	internal void ShiftNamesFrom(int offset) {
		SortedList sl = new SortedList();
		int i = 0;
		while ((i < InnerList.Count)) {
			CellRef2 N = (CellRef2)(InnerList[i]);
			if ((N.ziz() == offset + 1)) {
				sl.Add(i, false);
			} else if ((N.ziz() > offset + 1)) {
				N.zit();
			}
			i += 1;
		}
		this.RemoveNames(sl);
	}
	/// <summary>
	/// Names stored at offset + 1 or higher move up by one. Example: offset 2 changes stored 3 to 4
	/// and 5 to 6, leaving 0 to 2 alone. The index is cleared because keys carry the stored value.
	/// </summary>
	internal void IncrementRowsFrom(int offset) {
		offset += 1;
		_nameIndex = null;
		int i = 0;
		while ((i < InnerList.Count)) {
			CellRef2 N = (CellRef2)(InnerList[i]);
			if ((N.ziz() >= offset)) {
				N.zib(N.ziz() + 1);
			}
			i += 1;
		}
	}
	/// <summary>
	/// Moves one sheet's names from position from to position to. Example: from 4 and to 1 turn
	/// stored 5 into 2, and stored 2, 3, 4 into 3, 4, 5. When to is not below from, the second
	/// range is empty and only the moved sheet's names change.
	/// </summary>
	internal void AdjustRange(int from, int to) {
		_nameIndex = null;
		int i = 0;
		while ((i < InnerList.Count)) {
			CellRef2 N = (CellRef2)(InnerList[i]);
			if ((N.ziz() == from + 1)) {
				N.zib(to + 1);
			} else if ((N.ziz() <= from) && (N.ziz() > to)) {
				N.zib(N.ziz() + 1);
			}
			i += 1;
		}
	}
	/// <summary>
	/// Replaces the contents with new CellRef2 objects set from the source entries and added
	/// unindexed. The null index is rebuilt on first lookup.
	/// </summary>
	internal void CopyNamesFrom(DefinedNameCollection source) {
		InnerList.Clear();
		_nameIndex = null;
		int i = 0;
		while ((i < source.Count)) {
			CellRef2 src = (CellRef2)(source.InnerList[i]);
			CellRef2 N = new CellRef2(_workbook);
			N.zib(src);
			this.AddName(N, false);
			i += 1;
		}
	}
	/// <summary>
	/// Applies only to names with non-null zic() stored at 0 or at offset + 1.
	/// </summary>
	internal void UpdateRangeRefs(int offset, int first, int last) {
		int i = 0;
		while ((i < Count)) {
			CellRef2 N = GetNameAt(i);
			if (((N.ziz() == 0) || (N.ziz() == offset + 1)) && (N.zic() != null)) {
				N.zib(offset, first, last);
			}
			i += 1;
		}
	}
	/// <summary>
	/// Same filter as UpdateRangeRefs, but calls zie.
	/// </summary>
	internal void SetRangeRefs(int offset, int first, int last) {
		int i = 0;
		while ((i < Count)) {
			CellRef2 N = GetNameAt(i);
			if (((N.ziz() == 0) || (N.ziz() == offset + 1)) && (N.zic() != null)) {
				N.zie(offset, first, last);
			}
			i += 1;
		}
	}
	/// <summary>
	/// For names stored at 0 or at the sheet's lhw() + 1 with non-null zic(), passes those bytes to
	/// CellWriter.ansm with the bounds and action, then calls zis(null).
	/// </summary>
	internal void WriteFormula(Workbook4 sheet, CellBounds bounds, int offset, CursorAction action) {
		int i = 0;
		while ((i < Count)) {
			CellRef2 N = GetNameAt(i);
			if (((N.ziz() == 0) || (N.ziz() == sheet.lhw() + 1)) && (N.zic() != null)) {
				CellWriter.ansm(bounds, offset, action, sheet, false, N.zic(), -1, -1, 0, 0, 0, 0);
				N.zis((string)null);
			}
			i += 1;
		}
	}
	/// <summary>
	/// For each sheet, a positive lhh() ensures a sheet-level name exists and sets it from lhg();
	/// otherwise MarkRecords runs on lhw() with 13. Any exception is rethrown as FormulaException
	/// with InvalidName, dropping the original. vmk() triggers ApplyPrintArea and vkw() triggers
	/// ApplyPrintTitles, and each flag is then reset to false so a repeat call skips that work.
	/// </summary>
	internal void ApplyDefinedNames() {
		int i = 0;
		while ((i < _workbook.Count)) {
			Workbook4 sheet = _workbook.srt(i);
			try {
				if ((sheet.lhh() > 0)) {
					int index = InsertNameAfter(i, RecordTableEnumerator.b("", 14));
					CellRef2 N = GetNameAt(index);
					N.zif(true);
					N.zib(i + 1);
					N.zin(RecordTableEnumerator.b("", 14));
					N.zib(i, sheet.lhg().afrf());
				} else {
					this.MarkRecords(sheet.lhw(), 13);
				}
			} catch {
				throw new FormulaException(ErrorCode2.InvalidName, RecordTableEnumerator.b("", 14));
			}
			if (sheet.lfo().afot().vmk()) {
				this.ApplyPrintArea(sheet, i);
				sheet.lfo().afot().vmj(false);
			}
			if (sheet.lfo().afot().vkw()) {
				ApplyPrintTitles(sheet, i);
				sheet.lfo().afot().vkx(false);
			}
			i += 1;
		}
	}
	/// <summary>
	/// Either of vks() and vku() alone is used as is, and both are joined with a separator. A
	/// non-empty result is written into the sheet's name through InsertNameAfter. An empty one
	/// calls MarkRecords with 7 when any names exist.
	/// </summary>
	private void ApplyPrintTitles(Workbook4 sheet, int offset) {
		string refers_to = sheet.lhf().vks();
		if ((sheet.lhf().vku() != null) && (sheet.lhf().vku() != "")) {
			if ((refers_to == null) || (refers_to == "")) {
				refers_to = sheet.lhf().vku();
			} else {
				refers_to = refers_to + RecordTableEnumerator.b("", 9) + sheet.lhf().vku();
			}
		}
		if ((refers_to != null) && (refers_to != "")) {
			try {
				int index = InsertNameAfter(offset, RecordTableEnumerator.b("", 9));
				CellRef2 N = GetNameAt(index);
				N.zib(_workbook, offset, refers_to, RecordTableEnumerator.b("", 9));
			} catch {
				throw new FormulaException(ErrorCode2.InvalidName, RecordTableEnumerator.b("", 9));
			}
		} else if ((Count != 0)) {
			this.MarkRecords(offset, 7);
		}
	}
	/// <summary>
	/// Uses vkz(), and when it is empty and names exist, calls MarkRecords with 6 instead. Failures
	/// are rethrown as FormulaException with InvalidName.
	/// </summary>
	private void ApplyPrintArea(Workbook4 sheet, int offset) {
		string refers_to = sheet.lfo().afot().vkz();
		if ((refers_to != null) && (refers_to != "")) {
			try {
				int index = InsertNameAfter(offset, RecordTableEnumerator.b("", 4));
				CellRef2 N = GetNameAt(index);
				N.zib(_workbook, offset, refers_to, RecordTableEnumerator.b("", 4));
			} catch {
				throw new FormulaException(ErrorCode2.InvalidName, RecordTableEnumerator.b("", 4));
			}
		} else if ((Count != 0)) {
			this.MarkRecords(offset, 6);
		}
	}
	/// <summary>
	/// Keeps the index in step with a rename. With no index built, nothing is checked or changed
	/// here. Throws DuplicateName when the new key already exists for that ziz(). If the old key is
	/// absent, the new key is not added.
	/// </summary>
	internal void RenameEntry(CellRef2 N, string name) {
		if ((_nameIndex == null)) {
			return;
		}
		string def = MakeKey(N.ziz() - 1, N.zin());
		string new_def = MakeKey(N.ziz() - 1, name);
		if ((_nameIndex[new_def] != null)) {
			throw new FormulaException(ErrorCode2.DuplicateName, RecordTableEnumerator.b("", 18) + name + RecordTableEnumerator.b("", 18));
		}
		object key = _nameIndex[def];
		if ((key == null)) {
			return;
		}
		_nameIndex.Remove(def);
		_nameIndex[new_def] = key;
	}
	/// <summary>
	/// A negative offset gives the bare upper-cased name; otherwise the key is the offset, a
	/// separator and the name. Example: (0, "total") gives "0" + separator + "TOTAL", and (-1,
	/// "total") gives "TOTAL".
	/// </summary>
	private static string MakeKey(int offset, string name) {
		name = name.ToUpper();
		if ((offset < 0)) {
			return name;
		}
		return string.Concat(offset, RecordTableEnumerator.b("", 19), name);
	}
	/// <summary>
	/// Splits at the last '!'. A sheet part starting with a quote loses its first and last
	/// characters, and sheet names are compared ignoring case. Example: "'My Sheet'!Total" yields
	/// "Total" and that sheet's position. If no sheet matches, the whole input returns with
	/// sheetIndex -1.
	/// </summary>
	private string SplitSheetPrefix(string name, out int sheetIndex) {
		sheetIndex = -1;
		int separator = name.LastIndexOf('!');
		if ((separator == -1)) {
			return name;
		}
		string sheet = name.Substring(0, separator);
		if ((sheet[0] == '\'')) {
			sheet = sheet.Substring(1, sheet.Length - 2);
		}
		sheet = sheet.ToUpper();
		int i = 0;
		while ((i < _workbook.Count)) {
			if (_workbook.srt(i).lfv().ToUpper().Equals(sheet)) {
				sheetIndex = i;
				name = name.Substring(separator + 1);
				return name;
			}
			i += 1;
		}
		return name;
	}
}
