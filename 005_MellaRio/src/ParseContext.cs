/*
 * Carries the position of a single parse (row, column, sheet marker, range, flags) together with a
 * ReaderState object that holds workbook-wide settings and caches. Copies made with the copy
 * constructor get their own position fields but share that ReaderState, so every cache and the
 * pending-cell stack is common to all of them. Caches such as sheet reference text, format items,
 * ranges, values, registered keys and cell nodes live in Hashtables that are created on first use.
 * A stack of pending Cell2 entries has a growing limit; PushState throws one shared exception when
 * the limit is passed, and FlushPendingStates drains the stack and raises the limit each time it
 * hits it. Spans added by RegisterReference are searched by ResolveReference, which merges spans
 * that fit inside another.
 */
using System;
using System.Collections;
internal class ParseContext {
	/// <summary>
	/// Created once in the static constructor and reused for every throw; PushState throws it and
	/// FlushPendingStates catches it by type.
	/// </summary>
	private static readonly RecordLimitException LimitExceeded;
	public StreamKind ValueKind;
	public SheetInfo Sheet;
	public SheetModel Source;
	public object Tag;
	public int Row;
	public short Column;
	public int RecordCount;
	public short Flags;
	public CellLocation Range;
	public bool IsDirty;
	public bool IsEnabled = true;
	/// <summary>
	/// Stays -1 until LoadFromSheet sets it to the sheet's index; MatchesRange compares locations
	/// against it.
	/// </summary>
	public int Marker = -1;
	public bool IsVisible = true;
	/// <summary>
	/// The copy constructor assigns this same reference, so changes to caches, limits or pending
	/// states made through any copy show up in all of them.
	/// </summary>
	private ReaderState state = new ReaderState();
	public ParseContext(Workbook3 workbook) {
		this.LoadFrom(workbook);
	}
	public ParseContext(SheetModel sheet) {
		this.LoadFromSheet(sheet);
	}
	/// <summary>
	/// The version is set after LoadFrom, and the index map is built only for the four versions
	/// IsBiff8Plus accepts.
	/// </summary>
	public ParseContext(Workbook3 workbook, EntryType version) {
		this.LoadFrom(workbook);
		this.state.Version = version;
		if (this.IsBiff8Plus()) {
			this.BuildIndexMap();
		}
	}
	public ParseContext(ParseContext other) {
		this.ValueKind = other.ValueKind;
		this.Sheet = other.Sheet;
		this.IsEnabled = other.IsEnabled;
		this.Source = other.Source;
		this.Tag = other.Tag;
		this.Row = other.Row;
		this.Column = other.Column;
		this.RecordCount = other.RecordCount;
		this.Flags = other.Flags;
		this.Marker = other.Marker;
		this.Range = other.Range;
		this.IsDirty = other.IsDirty;
		this.IsVisible = other.IsVisible;
		// This shares the object rather than copying it; only the fields above are independent per
		// instance.
		this.state = other.state;
	}
	public void LoadFrom(Workbook3 workbook) {
		this.state.Load(workbook);
		this.Range = this.state.DefaultRange;
	}
	public void LoadFromSheet(SheetModel sheet) {
		this.LoadFrom(sheet.GetWorkbook());
		this.Source = sheet;
		this.Marker = sheet.GetIndex();
		// Gives a single-sheet location, with first and last sheet both equal to this sheet's
		// index inside the current book.
		this.Range = this.GetOrCreateRange(this.state.SheetIndex, this.Marker, this.Marker);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public Workbook3 Workbook() {
		return this.state.Workbook;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public WorkbookContext2 Sheets() {
		return this.state.Sheets;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsExtended() {
		return this.state.IsExtended;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsProtected() {
		return this.state.IsProtected;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int SheetIndex() {
		return this.state.SheetIndex;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public ExpressionVisitor SharedStrings() {
		return this.state.SharedStrings;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public CellFormat2 Format() {
		return this.state.Format;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetFormat(CellFormat2 format) {
		this.state.Format = format;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool HasData() {
		return this.RecordCount > 0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public char ListSeparator() {
		// A space is returned only when the version is Xml and the value kind is Array; every
		// other combination uses a comma.
		if (this.state.Version == EntryType.Xml && this.ValueKind == StreamKind.Array) {
			return ' ';
		}
		return ',';
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int MaxRowIndex() {
		// When IsExtended is set, the smaller limits apply: 65535 rows and 255 columns, against
		// 1048575 and 16383 otherwise.
		if (this.state.IsExtended) {
			return 65535;
		}
		return 1048575;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int MaxColumnIndex() {
		if (this.state.IsExtended) {
			return 255;
		}
		return 16383;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public EntryType Version() {
		return this.state.Version;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsBiff8Plus() {
		switch (this.state.Version) {
		case EntryType.Excel97:
		case EntryType.Excel2000:
		case EntryType.Excel2003:
		case EntryType.Excel2007:
			return true;
		}
		return false;
	}
	public int GetMappedIndex(int index) {
		// Only indexes kept by BuildIndexMap have entries; for any other index the Hashtable
		// returns null and the unboxing cast to int throws.
		return (int)this.state.IndexMap[index];
	}
	public string FormatSheetReference(string name) {
		if (this.state.SheetReferenceCache == null) {
			this.state.SheetReferenceCache = new Hashtable();
		}
		object obj = this.state.SheetReferenceCache[name];
		if (obj != null) {
			return (string)obj;
		}
		bool flag = false;
		// Results are cached by the unquoted name, so each name is tested for quoting only once
		// per shared state.
		if (this.state.Version == EntryType.Xml) {
			flag = FormulaWriter2.NeedsQuotes(name);
		} else {
			flag = FormulaWriter2.NeedsQuotesFor(name, this);
		}
		string text;
		// When quoting is needed, every "?" becomes "X" before the quotes are added; for example,
		// My?Sheet becomes 'MyXSheet'.
		if (flag) {
			text = "'" + name.Replace("?", "X") + "'";
		} else {
			text = name;
		}
		this.state.SheetReferenceCache.Add(name, text);
		return text;
	}
	internal void BuildIndexMap() {
		this.state.IndexMap = new Hashtable();
		int skipped = 0;
		EntryList3 entries = this.Sheets().GetEntries();
		// Walks from the top index down, so skipped counts the hidden or blank-named entries at
		// this index and above; each kept entry maps to index + 1 - skipped, e.g. index 4 with one
		// skipped entry above maps to 4.
		for (int index = entries.Count; index > -1; index--) {
			FormulaContext entry = entries.GetEntry(index);
			if (entry.IsHidden()) {
				skipped++;
			} else if (entry.GetName() == null || entry.GetName().Trim() == "") {
				skipped++;
			} else {
				this.state.IndexMap.Add(index, index + 1 - skipped);
			}
		}
	}
	/// <summary>
	/// Lookup order is the local FormatCache, then the shared strings' own format table, then
	/// CreateFormat; only newly created items are added to the local cache.
	/// </summary>
	internal FormatItem ResolveName(string name) {
		FormatItem item = null;
		if (this.state.FormatCache != null) {
			item = (FormatItem)this.state.FormatCache[name];
		}
		if (item != null) {
			return item;
		}
		if (this.state.SharedStrings.GetFormats() != null) {
			item = (FormatItem)this.state.SharedStrings.GetFormats()[name];
			if (item != null) {
				return item;
			}
		}
		item = this.state.SharedStrings.CreateFormat(name, false);
		if (this.state.FormatCache == null) {
			this.state.FormatCache = new Hashtable();
		}
		this.state.FormatCache.Add(name, item);
		return item;
	}
	internal FormatOutput ParseTyped(string name, TypeCode typeCode, object value) {
		return this.ResolveName(name).Format(this.state.SharedStrings.GetCulture(), typeCode, value);
	}
	internal FormatOutput ParseUntyped(string name,
									  object        value) {
		return this.ResolveName(name).Format(this.state.SharedStrings.GetCulture(), value);
	}
	/// <summary>
	/// Needs Source, Row and Column set, since the key comes from the current cell; any exception
	/// from decryption or parsing becomes ErrorToken.Invalid.
	/// </summary>
	internal Cell ReadSecureText(string text) {
		TextDecryptor decryptor = new TextDecryptor(this.Sheets());
		Cell result;
		try {
			byte[] array = decryptor.Decrypt(this.Source.GetCells().GetCellKey(this.Row, (int)this.Column), text, 0);
			RefTokenFactory factory = new RefTokenFactory(this);
			result = factory.ParseFormula(array, 0, -1, false);
		} catch {
			result = ErrorToken.Invalid;
		}
		return result;
	}
	internal NumberLiteral CreateDateValue(DateTime date) {
		return new NumberLiteral(DateConverter.ToSerial(date, this.state.DateMode));
	}
	internal double ToSerialNumber(DateTime date) {
		return DateConverter.ToSerial(date, this.state.DateMode);
	}
	internal bool IsWithinRange(double value) {
		// The accepted range is half-open: zero is inside, MaxSerialNumber itself is not.
		return value >= 0.0 && value < this.state.MaxSerialNumber;
	}
	internal DateTime FromSerialNumber(double value) {
		// Zero bypasses the converter and returns the stored ZeroDate.
		if (value == 0.0) {
			return this.state.ZeroDate;
		}
		return DateConverter.FromSerial(value, this.state.DateMode);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal string Address() {
		return DateConverter.FormatAddress(this.Row, (int)this.Column);
	}
	internal bool MatchesRange(CellLocation location) {
		// True only for a location covering exactly this context's sheet (Marker) in the current
		// book.
		return location.FirstSheet == this.Marker && location.LastSheet == this.Marker && location.BookIndex == this.state.SheetIndex;
	}
	internal bool IsRegistered(object key) {
		return this.state.RegisteredKeys != null && this.state.RegisteredKeys.ContainsKey(key);
	}
	internal void Register(object key) {
		if (this.state.RegisteredKeys == null) {
			this.state.RegisteredKeys = new Hashtable();
		}
		// Hashtable.Add throws ArgumentException on a duplicate key, so registering the same key
		// twice fails; IsRegistered tests membership.
		this.state.RegisteredKeys.Add(key, "");
	}
	internal Cell LookupCached(object key) {
		if (this.state.CellCache != null) {
			object obj = this.state.CellCache[key];
			if (obj != null) {
				return (Cell)obj;
			}
		}
		return null;
	}
	internal void StoreCached(object key, Cell cell) {
		if (this.state.CellCache == null) {
			this.state.CellCache = new Hashtable();
		}
		// The indexer overwrites an existing entry instead of throwing, unlike Register and
		// RegisterCell.
		this.state.CellCache[key] = cell;
	}
	internal object ComposeKey(int sheet, int row, int column) {
		// Row goes in the upper 32 bits, column is shifted left by 16 and sheet fills the low
		// bits; row 3, column 2, sheet 1 gives 12884901888 + 131073 = 12885032961, returned as a
		// boxed long, so lookups must use the same boxed type.
		return (long)row << 32 | (long)(column << 16 | sheet);
	}
	internal void RemoveEntriesForSheet(int sheetIndex) {
		if (this.state.CellNodes == null) {
			return;
		}
		if (this.state.CellNodes.Count < 1) {
			return;
		}
		// Keys are copied into an array first because removing from a Hashtable while enumerating
		// it invalidates the enumerator.
		long[] keys = new long[this.state.CellNodes.Count];
		int i = 0;
		IEnumerator enumerator = this.state.CellNodes.Keys.GetEnumerator();
		while (enumerator.MoveNext()) {
			keys[i++] = (long)enumerator.Current;
		}
		for (i = 0; i < keys.Length; i++) {
			long key = keys[i];
			// Takes the low 8 bits of the key as the sheet index; an entry goes if it is on the
			// requested sheet or if no cell in its area references this context.
			int sheet = (int)(key & 255L);
			if (sheet == sheetIndex || this.IsUnreferenced((NodeBase)this.state.CellNodes[key], sheet)) {
				this.state.CellNodes.Remove(key);
			}
		}
	}
	private bool IsUnreferenced(NodeBase node, int sheet) {
		// The area size is last minus first plus one, so rows 2 to 4 give 3 rows.
		IEnumerator enumerator = this.state.Sheets.GetSheet(sheet).GetCells().GetArea(node.Area.FirstRow, node.Area.FirstColumn, node.Area.LastRow - node.Area.FirstRow + 1, node.Area.LastColumn - node.Area.FirstColumn + 1).GetCellEnumerator();
		while (enumerator.MoveNext()) {
			if (((Cell2)enumerator.Current).References(this)) {
				return false;
			}
		}
		return true;
	}
	internal void RegisterCell(object key, NodeBase node) {
		if (this.state.CellNodes == null) {
			this.state.CellNodes = new Hashtable();
		}
		// Add throws on a duplicate key, so each key can be registered only once until RemoveCell
		// removes it.
		this.state.CellNodes.Add(key, node);
	}
	internal void RegisterCellAt(int sheet, int row, int column, NodeBase node) {
		if (this.state.CellNodes == null) {
			this.state.CellNodes = new Hashtable();
		}
		this.state.CellNodes.Add(this.ComposeKey(sheet, row, column), node);
	}
	internal NodeBase FindCell(int sheet, int row, int column) {
		if (this.state.CellNodes == null) {
			return null;
		}
		return (NodeBase)this.state.CellNodes[this.ComposeKey(sheet, row, column)];
	}
	internal NodeBase FindCellByKey(object key) {
		if (this.state.CellNodes == null) {
			return null;
		}
		return (NodeBase)this.state.CellNodes[key];
	}
	internal void RemoveCell(object key) {
		if (this.state.CellNodes != null) {
			this.state.CellNodes.Remove(key);
		}
	}
	internal object GetOrCreateValue(string text) {
		object obj = null;
		if (this.state.ValueCache != null) {
			obj = this.state.ValueCache[text];
			if (obj != null) {
				return obj;
			}
		}
		obj = TextComparer.GetValue(text, true);
		if (obj == null) {
			return null;
		}
		if (this.state.ValueCache == null) {
			this.state.ValueCache = new Hashtable();
		}
		this.state.ValueCache.Add(text, obj);
		return obj;
	}
	internal CellLocation GetRange(int firstSheet,
										int lastSheet) {
		return this.GetOrCreateRange(this.state.SheetIndex, firstSheet, lastSheet);
	}
	internal CellLocation GetOrCreateRange(int book,
											int firstSheet,
											int lastSheet) {
		RangeTable table = this.Sheets().GetRangeTable();
		int num = table.IndexOf(book, firstSheet, lastSheet);
		if (num > -1) {
			return table.GetLocation(num);
		}
		// Uses the same bit layout as ComposeKey, with book in the high 32 bits; it is reached
		// only for locations missing from the workbook's range table.
		long key = (long)book << 32 | (long)(lastSheet << 16 | firstSheet);
		if (this.state.RangeCache == null) {
			this.state.RangeCache = new Hashtable();
		}
		object obj = this.state.RangeCache[key];
		if (obj != null) {
			return (CellLocation)obj;
		}
		CellLocation location = new CellLocation((ushort)book, (ushort)firstSheet, (ushort)lastSheet);
		this.state.RangeCache.Add(key, location);
		return location;
	}
	/// <summary>
	/// The cell is added before the check, so the entry that passes the limit stays on the stack
	/// when the exception is thrown.
	/// </summary>
	internal void PushState(Cell2 cell) {
		this.state.PendingStates.Add(cell);
		if (this.state.PendingStates.Count > this.state.StateLimit) {
			throw ParseContext.LimitExceeded;
		}
	}
	/// <summary>
	/// There is no empty check; on an empty list the index is -1 and the access throws.
	/// </summary>
	internal Cell2 PopState() {
		int index = this.state.PendingStates.Count - 1;
		Cell2 result = (Cell2)this.state.PendingStates[index];
		this.state.PendingStates.RemoveAt(index);
		return result;
	}

	/// <summary>
	/// Removes the top entry only if it is the same instance as the argument; equality is by
	/// reference, not Equals.
	/// </summary>
	internal bool TryPopState(Cell2 cell) {
		int index = this.state.PendingStates.Count - 1;
		Cell2 last = (Cell2)this.state.PendingStates[index];
		if ((object)cell == (object)last) {
			this.state.PendingStates.RemoveAt(index);
			return true;
		}
		return false;
	}
	internal void ClearStates() {
		this.state.PendingStates.Clear();
	}

	/// <summary>
	/// Raises the limit by one step before draining, then repeatedly pops the top cell, resets it
	/// and evaluates it, which may push more cells; if StateLimit and StateLimitStep are both 100,
	/// the limit is 200 while flushing, 300 after one limit exception, and 100 again at the end.
	/// </summary>
	internal void FlushPendingStates() {
		bool flag = true;
		this.state.StateLimit += this.state.StateLimitStep;
		while (this.state.PendingStates.Count > 0) {
			if (flag) {
				for (int i = 0; i < this.state.PendingStates.Count; i++) {
					Cell2 pending = (Cell2)this.state.PendingStates[i];
					if (pending.GetStatus() == 2) {
						// The i-- keeps the loop on the element that shifted into the removed
						// slot.
						this.state.PendingStates.RemoveAt(i--);
					}
				}
				flag = false;
			}
			try {
				Cell2 cell = (Cell2)this.state.PendingStates[this.state.PendingStates.Count - 1];
				this.state.PendingStates.RemoveAt(this.state.PendingStates.Count - 1);
				cell.Reset(0);
				ArrayFactory.Evaluate(cell, this);
			} catch (RecordLimitException) {
				flag = true;
				this.state.StateLimit += this.state.StateLimitStep;
			}
		}
		this.state.StateLimit = this.state.StateLimitStep;
	}
	/// <summary>
	/// Only spans with the same location are considered; position code 3 merges the span if it has
	/// been visited at most once and then builds, while code 4 builds only if VisitCount is above
	/// 1. Returns null if no span matches.
	/// </summary>
	internal ArgumentEvaluator ResolveReference(CellRange7 range, CellLocation location) {
		IEnumerator enumerator = this.state.Spans.GetEnumerator();
		while (enumerator.MoveNext()) {
			object current = enumerator.Current;
			if (current == null) {
				continue;
			}
			SpanNode span = (SpanNode)current;
			if (!span.Location.SameAs(location)) {
				continue;
			}
			int position = span.ClassifyPosition(range.FirstRow, range.FirstColumn, range.LastRow, range.LastColumn);
			if (position == 3) {
				if (span.VisitCount <= 1) {
					this.MergeSpan(span);
				}
				return span.BuildNode(range, this);
			}
			if (position == 4 && span.VisitCount > 1) {
				return span.BuildNode(range, this);
			}
		}
		return null;
	}
	/// <summary>
	/// A span that is already the only entry is left alone; otherwise its slot is cleared, spans it
	/// classifies as 4 are absorbed with their visit counts added, nulls are compacted away and the
	/// span is appended at the end.
	/// </summary>
	private void MergeSpan(SpanNode span) {
		EntryList4 spans = this.state.Spans;
		int count = spans.GetCount();
		if (count == 1 && spans.GetAt(count - 1) == (object)span) {
			return;
		}
		for (int i = count - 1; i > -1; i--) {
			object obj = spans.GetAt(i);
			if (obj == null) {
				continue;
			}
			if (obj == (object)span) {
				spans.SetAt(i, null);
				continue;
			}
			SpanNode other = (SpanNode)obj;
			if (span.ClassifyPosition(other.StartRow, other.StartColumn, other.EndRow, other.EndColumn) == 4) {
				span.VisitCount += other.VisitCount;
				spans.SetAt(i, null);
			}
		}
		spans.Compact();
		spans.Add(span);
	}
	internal void RegisterReference(CellRange7 range, CellLocation location, ArgumentEvaluator evaluator) {
		// New spans go at the end with no duplicate check, so the same range and location can be
		// registered more than once.
		this.state.Spans.Add(new SpanNode(range, location, evaluator));
	}
	static ParseContext() {
		ParseContext.LimitExceeded = new RecordLimitException();
	}
}
