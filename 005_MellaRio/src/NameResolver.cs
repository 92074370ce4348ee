/*
 * Builds tables from a workbook for turning names and cell references into text. Initialize must
 * run first. It saves each sheet's name and binding, renames tagged rows, and then turns the three
 * parts returned by NameUtil.ᜀ into Definitions, Ranges and per-entry Kinds. ResolvePageName and
 * ResolveCellLabel format text through one shared RecordWriter4. WriteLabels puts the saved sheet
 * names and the original row names back.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections;
using System;
internal class NameResolver {
	internal ash Book;
	internal ArrayList Ranges;
	internal ArrayList Records;
	internal ArrayList Formulas;
	internal ArrayList Definitions;
	internal ArrayList Results;
	internal ArrayList Sheets;
	/// <summary>
	/// Kinds has one slot per entry of the SheetData given to ResolveBindings, and each slot has
	/// the same index as its Results entry.
	/// </summary>
	internal LinkKind[] Kinds;
	internal Hashtable Lookup;
	private string[] sheetNames;
	/// <summary>
	/// Labels maps a row index to the row name that TagArrayNames saved before renaming the row.
	/// </summary>
	internal Hashtable Labels;
	internal ArrayList Marks;
	private RecordWriter4 writer;
	internal NameResolver(ash server) {
		this.Book = server;
		(this.Ranges) = new ArrayList();
		(this.Results) = new ArrayList();
		(this.Formulas) = new ArrayList();
		(this.Definitions) = new ArrayList();
		(this.Results) = new ArrayList();
		(this.Sheets) = new ArrayList();
		(this.Records) = new ArrayList();
		(this.Lookup) = new Hashtable();
		(this.sheetNames) = new string[server.omn().Count];
		(this.Labels) = new Hashtable();
		(this.Marks) = new ArrayList();
		(this.writer) = new RecordWriter4(server.omn());
	}
	public string ResolvePageName(FormulaBookContext range, DataCompressor eventargs) {
		// Returns null when eventargs or its ᜄ() is null.
		if (eventargs != null) {
			if (eventargs.ᜄ() != null) {
				// The writer flag is set to false for this one call only and is then set back to
				// true.
				this.writer.ᜀ(false);
				string result = this.writer.ᜀ(-1, eventargs.ᜄ(), 0, 0, true);
				this.writer.ᜀ(true);
				return result;
			}
		}
		return null;
	}
	public string ResolveCellLabel(EvaluationContext range) {
		byte[] sst = range.ᜇ();
		// Without byte data, the cell's own stored string is returned.
		if (sst == null) {
			return range.ᝂ().oqi;
		}
		// When the bytes pass the check, they are decoded into a row and column, and the label
		// comes from that target cell. The result is null if the target cell has no ᜠ() value.
		if (this.Book.omn().jwl().ᜀ((byte)1, sst)) {
			this.Book.omn().jwl().ᜀ(sst, out int row, out int col);
			EvaluationContext c2 = range.kdx().ᜌ(row, col);
			if (c2.ᜠ() != null) {
				return this.writer.ᜀ(-1, -1, c2.ᜠ().ᜁ(), range.kdy(), range.ᜧ(), !c2.ᜠ().ᜃ());
			}
			return null;
		}
		return this.writer.ᜀ(-1, sst, range.kdy(), range.ᜧ(), false);
	}
	internal void WriteLabels() {
		// The sheet names are filled by Initialize, so entries stay null if WriteLabels runs
		// first.
		for (int i = 0; i < this.sheetNames.Length; i++) {
			this.Book.omn().ᜊ(i).ᜄ(this.sheetNames[i]);
		}
		ICollection keys = this.Labels.Keys;
		IEnumerator enumerator = keys.GetEnumerator();
		try {
			while (enumerator.MoveNext()) {
				int num = (int)enumerator.Current;
				this.Book.omn().ᜇ().ᜁ(num).ᜊ((string)this.Labels[num]);
			}
		} finally {
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null) {
				disposable.Dispose();
			}
		}
	}
	internal void Initialize() {
		object[] XSRanges = NameUtil.ᜀ(this.Book);
		// The sheets are bound first. ParseRows must run before ResolveBindings, which reads the
		// Definitions that ParseRows fills.
		for (int j = 0; j < this.Book.omn().Count; j++) {
			Workbook4 sheet = this.Book.omn().ᜊ(j);
			this.sheetNames[j] = sheet.ᜮ();
			SheetBinding event2 = new SheetBinding(this, sheet);
			event2.ᜀ(this);
			this.Sheets.Add(event2);
		}
		this.TagArrayNames();
		this.ParseRows((ArrayList)XSRanges[2]);
		this.BuildRanges((ArrayList)XSRanges[0]);
		this.ResolveBindings((SheetData)XSRanges[1]);
	}
	private void TagArrayNames() {
		RowList2 rows = this.Book.omn().ᜇ();
		for (int i = 0; i < rows.Count; i++) {
			ArrayData rr = rows.ᜁ(i);
			// Rows whose mlf() is zero are neither recorded nor renamed.
			if (rr.mlf() == 0) {
				continue;
			}
			// Hashtable.Add throws on a key that is already present, so a second call without
			// clearing Labels would fail.
			this.Labels.Add(i, rr.ᜌ());
			rr.ᜊ(string.Concat(rr.ᜌ(), RecordTableEnumerator.b("", 11), rr.mlf()));
		}
	}
	private void AddDefaultDefinition(int sst) {
		NameDefinition xr = new NameDefinition();
		this.Definitions.Add(xr);
		// The name is the prefix text followed by the number. For example, an argument of 5 gives
		// the prefix followed by "5".
		xr.lto = string.Concat(RecordTableEnumerator.b("", 0), sst);
		xr.ltr = LinkKind.ᜁ;
		NameTemplate rs = new NameTemplate(NameCatalog.ᜄ, null);
		xr.ᜅ.Add(rs);
		rs.ᜁ.Add(new string[2] { RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0) });
	}
	internal void ParseRows(ArrayList sharedFormulas) {
		// A default definition for 0 is always added first.
		this.AddDefaultDefinition(0);
		for (int i = 0; i < sharedFormulas.Count; i++) {
			CellTuple def = (CellTuple)sharedFormulas[i];
			int row3 = def.ᜀ;
			string value = def.ᜁ;
			if (NameUtil.ᜏ(value) && row3 > 0) {
				value = ValueParser.ᜀ(row3);
			}
			// If value still matches after the ValueParser substitution, only a positive row3 adds
			// a definition. Otherwise the tuple adds nothing.
			if (NameUtil.ᜏ(value)) {
				if (row3 > 0) {
					NameDefinition def2 = new NameDefinition();
					def2.ᜀ(row3);
					this.Definitions.Add(def2);
				}
			} else {
				if (value.IndexOf(RecordTableEnumerator.b("", 2)) != -1) {
					this.AddDefaultDefinition(row3);
					continue;
				}
				string[] array = NameUtil.ᜉ(value);
				if (array.Length > 1) {
					NameDefinition def3 = null;
					// Each part gets its own definition. With 3 parts and row3 = 7, the names are
					// prefix7prefix0, prefix7prefix1 and prefix7. Only the parts before the last
					// get the extra string pair, and the last part receives the part count.
					for (int j = 0; j < array.Length; j++) {
						string text;
						if (j == array.Length - 1) {
							text = string.Concat(RecordTableEnumerator.b("", 2), row3);
						} else {
							text = string.Concat(RecordTableEnumerator.b("", 2), row3, RecordTableEnumerator.b("", 2), j);
						}
						def3 = new NameDefinition();
						def3.ᜀ(text, row3, array[j]);
						if (j != array.Length - 1) {
							def3.ᜄ.Add(new string[2] { RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2) });
						}
						this.Definitions.Add(def3);
					}
					def3.ᜁ(array.Length);
				} else {
					NameDefinition def3 = new NameDefinition();
					def3.ᜀ(string.Concat(RecordTableEnumerator.b("", 2), row3), row3, value);
					this.Definitions.Add(def3);
				}
			}
		}
	}
	internal void BuildRanges(ArrayList rowCollection) {
		for (int j = 0; j < rowCollection.Count; j++) {
			CellRecord3 unit = (CellRecord3)rowCollection[j];
			bool found = false;
			// Existing ranges are tried in order, and the first one whose ᜀ returns true takes the
			// record. A new RangeItem is created only when none accepts it.
			for (int k = 0; k < this.Ranges.Count; k++) {
				RangeItem item = (RangeItem)this.Ranges[k];
				if (item.ᜀ(unit)) {
					found = true;
					break;
				}
			}
			if (!found) {
				this.Ranges.Add(new RangeItem(unit));
			}
		}
	}
	internal void ResolveBindings(SheetData cstableobj) {
		Hashtable sharedStringHash = new Hashtable();
		int i = this.Definitions.Count - 1;
		// The walk runs from the end, so a definition nearer the start of the list overwrites any
		// mapping stored earlier in the walk for the same key.
		while (i >= 0) {
			NameDefinition mc = (NameDefinition)this.Definitions[i];
			if (!mc.ᜇ) {
				sharedStringHash[mc.ltq] = mc.ltr;
				i--;
				continue;
			}
			int id = mc.ltq;
			i--;
			// A flagged definition consumes the run of definitions directly before it that share
			// its key. Each one overwrites the mapping, so the lowest index of the run decides the
			// value. A flagged definition with no such run writes nothing.
			while (i >= 0) {
				NameDefinition r2 = (NameDefinition)this.Definitions[i];
				if (r2.ltq != id) {
					break;
				}
				LinkKind mc4 = r2.ltr;
				LinkKind color = mc.ltr;
				// An earlier kind of ᜂ or ᜃ, combined with a flagged kind of ᜅ or ᜇ, maps to ᜁ.
				if ((mc4 == LinkKind.ᜂ || mc4 == LinkKind.ᜃ) && (color == LinkKind.ᜅ || color == LinkKind.ᜇ)) {
					sharedStringHash[mc.ltq] = LinkKind.ᜁ;
				} else {
					sharedStringHash[mc.ltq] = r2.ltr;
				}
				i--;
			}
		}
		this.Kinds = new LinkKind[cstableobj.Count];
		for (int j = 0; j < cstableobj.Count; j++) {
			CellInfo c = cstableobj.ᜀ(j);
			this.Results.Add(new sprᵷ(c, j));
			object clrObj = sharedStringHash[c.ᜅ()];
			if (clrObj != null) {
				this.Kinds[j] = (LinkKind)clrObj;
			} else {
				// A key with no mapping defaults to ᜇ.
				this.Kinds[j] = LinkKind.ᜇ;
			}
		}
	}
}
