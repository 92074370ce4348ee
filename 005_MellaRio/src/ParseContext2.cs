/*
 * Holds the settings and caches a formula parser or formatter uses at one position (Row, Column):
 * the workbook, sheet, reference style and output format, plus Hashtables in a CacheState that are
 * created on first use. A constructor or Attach fills the workbook-level cache first, and
 * attaching a sheet then narrows Area to that sheet. Most lookups memoize their results, including
 * quoted names, resolved names, regex patterns, area addresses, cached nodes and regions keyed by
 * packed longs. It also keeps a bounded Cell4 pool that ReturnToPool, TakeFromPool and TrimPool
 * share, and an entry list that FindMatch searches and MergeOrAppend compacts.
 */
using System;
using System.Collections;

internal class ParseContext2
{
	/// <summary>
	/// One shared exception instance. ReturnToPool throws it whenever the pool grows past its
	/// limit, and TrimPool catches it to raise the limit and keep draining.
	/// </summary>
	private static readonly ValidationException LimitExceeded;
	public ReferenceStyle State;
	public spr8695 Source;
	public Worksheet2 Sheet;
	public object Tag;
	public int Row;
	public short Column;
	public int EntryCount;
	public short Level;
	public AddressInfo Area;
	public bool IsModified;
	public bool IsEnabled = true;
	public int SheetIndex = -1;
	public bool IsActive = true;
	private CacheState cache = new CacheState();

	static ParseContext2()
	{
		LimitExceeded = new ValidationException();
	}

	public ParseContext2(WorkbookContext3 context)
	{
		this.Attach(context);
	}

	public ParseContext2(Worksheet2 sheet)
	{
		this.Attach(sheet);
	}

	/// <summary>
	/// HasSpecialFormat reads the format just stored, so the assignment has to come before the
	/// check. The index map is built only for the four Native formats.
	/// </summary>
	public ParseContext2(WorkbookContext3 context, ArgumentKind2 format)
	{
		this.Attach(context);
		this.cache.axto = format;
		if (this.HasSpecialFormat)
		{
			this.BuildIndexMap();
		}
	}

	public ParseContext2(ParseContext2 other)
	{
		this.State = other.State;
		this.Source = other.Source;
		this.IsEnabled = other.IsEnabled;
		this.Sheet = other.Sheet;
		this.Tag = other.Tag;
		this.Row = other.Row;
		this.Column = other.Column;
		this.EntryCount = other.EntryCount;
		this.Level = other.Level;
		this.SheetIndex = other.SheetIndex;
		this.Area = other.Area;
		this.IsModified = other.IsModified;
		this.IsActive = other.IsActive;
		this.cache = other.cache;
	}

	public void Attach(WorkbookContext3 context)
	{
		this.cache.axud(context);
		this.Area = this.cache.axtf;
	}

	public void Attach(Worksheet2 sheet)
	{
		// The workbook-level attach runs first so that Version (axtg) is set before the sheet area
		// is made. The wider Area it sets is then replaced by one spanning only this sheet.
		this.Attach(sheet.lof());
		this.Sheet = sheet;
		this.SheetIndex = sheet.lqs();
		this.Area = this.CreateArea(this.cache.axtg, this.SheetIndex, this.SheetIndex);
	}

	public WorkbookContext3 Book
	{
		get { return this.cache.axtd; }
	}

	public Workbook2 Collection
	{
		get { return this.cache.axte; }
	}

	public bool IsExtended
	{
		get { return this.cache.axth; }
	}

	public bool IsAlternateMode
	{
		get { return this.cache.axti; }
	}

	public int Version
	{
		get { return this.cache.axtg; }
	}

	public LocaleFormatter Formatter
	{
		get { return this.cache.axtj; }
	}

	public IExpressionEvaluator Options
	{
		get { return this.cache.axtk; }
		set { this.cache.axtk = value; }
	}

	public bool HasEntries
	{
		get { return this.EntryCount > 0; }
	}

	public char ListSeparator
	{
		get
		{
			// A space is used only when the format is Display and the style is Intersection; every
			// other combination uses a comma.
			if (this.cache.axto == ArgumentKind2.Display && this.State == ReferenceStyle.Intersection)
			{
				return ' ';
			}
			return ',';
		}
	}

	public int MaxRow
	{
		get
		{
			// These are zero-based last indices. When axth is false they are 1048575 (2^20 − 1)
			// rows and 16383 (2^14 − 1) columns; otherwise they are 65535 rows and 255 columns.
			if (!this.cache.axth)
			{
				return 1048575;
			}
			return 65535;
		}
	}

	public int MaxColumn
	{
		get
		{
			if (!this.cache.axth)
			{
				return 16383;
			}
			return 255;
		}
	}

	public ArgumentKind2 Format
	{
		get { return this.cache.axto; }
	}

	public bool HasSpecialFormat
	{
		get
		{
			switch (this.cache.axto)
			{
			case ArgumentKind2.Native:
			case ArgumentKind2.NativeTemplate:
			case ArgumentKind2.NativeMacro:
			case ArgumentKind2.NativeAddIn:
				return true;
			}
			return false;
		}
	}

	public int LookupIndex(int index)
	{
		// A Hashtable miss returns null, and unboxing null to int throws. So index must be a key
		// that BuildIndexMap added.
		return (int)this.cache.axtq[index];
	}

	public string QuoteString(string name)
	{
		if (this.cache.axtr == null)
		{
			this.cache.axtr = new Hashtable();
		}
		// The result is memoized per name. A cached text is reused even if the format or State
		// changes later.
		object cached = this.cache.axtr[name];
		if (cached != null)
		{
			return (string)cached;
		}
		bool needsQuotes = false;
		// In Display format a name is quoted only if it contains a space; other formats leave the
		// decision to ReferenceFormatter.NeedsQuoting with this context.
		if (this.cache.axto != ArgumentKind2.Display)
		{
			needsQuotes = ReferenceFormatter.NeedsQuoting(name, this);
		}
		else
		{
			needsQuotes = ReferenceFormatter.ContainsSpace(name);
		}
		string text;
		if (needsQuotes)
		{
			text = "'" + name.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)) + "'";
		}
		else
		{
			text = name;
		}
		this.cache.axtr.Add(name, text);
		return text;
	}

	internal void BuildIndexMap()
	{
		this.cache.axtq = new Hashtable();
		int skipped = 0;
		EntryCollection3 entries = this.Collection.tel();
		// The loop walks downward, so skipped counts only entries at higher indices. For example,
		// once one higher entry has been skipped, a kept entry at index 1 maps to 1 + 1 − 1 = 1.
		for (int index = entries.Count; index > -1; index--)
		{
			FilePath path = entries.GetEntry(index);
			if (path.IsRelative || path.Prefix == null || path.Prefix.Trim() == "")
			{
				skipped++;
			}
			else
			{
				this.cache.axtq.Add(index, index + 1 - skipped);
			}
		}
	}

	internal Branch ResolveName(string name)
	{
		Branch result = null;
		// Lookup goes in three steps: this context's own table, then the formatter's cache, then
		// GetCachedFormatter.
		if (this.cache.axtp != null)
		{
			result = (Branch)this.cache.axtp[name];
		}
		if (result != null)
		{
			return result;
		}
		if (this.cache.axtj.GetCache() != null)
		{
			result = (Branch)this.cache.axtj.GetCache()[name];
			if (result != null)
			{
				return result;
			}
		}
		// Only this last result is stored locally; hits in the formatter's cache are returned
		// without being added here.
		result = this.cache.axtj.GetCachedFormatter(name, false);
		if (this.cache.axtp == null)
		{
			this.cache.axtp = new Hashtable();
		}
		this.cache.axtp.Add(name, result);
		return result;
	}

	internal FormatResult EvaluateValueAs(string name, TypeCode typeCode, object value)
	{
		return this.ResolveName(name).__n5feceb66ffc86f38d952786c(this.cache.axtj.GetStore(), typeCode, value);
	}

	internal FormatResult EvaluateValue(string name, object value)
	{
		return this.ResolveName(name).__n5feceb66ffc86f38d952786c(this.cache.axtj.GetStore(), value);
	}

	internal IWorkbookNode ReadBlob(string formula)
	{
		ArrayHelper helper = new ArrayHelper(this.Collection);
		try
		{
			// The formula is compiled into bytes for the cell at the current Row and Column of
			// Sheet, then decoded from offset 0.
			byte[] data = helper.CompileFormulaBytes(this.Sheet.loi().agqy(this.Row, (int)this.Column), formula, (byte)0);
			FormulaDecoder3 decoder = new FormulaDecoder3(this);
			return decoder.ReadToken(data, 0, -1, false);
		}
		catch
		{
			// Any failure while compiling or decoding returns ErrorToken.tqj instead of
			// propagating the exception.
			return ErrorToken.tqj;
		}
	}

	internal ConstantExpression ToDateValue(DateTime date)
	{
		return new ConstantExpression(DateConverter.avgo(date, this.cache.axtl));
	}

	internal double ToSerialNumber(DateTime date)
	{
		return DateConverter.avgo(date, this.cache.axtl);
	}

	internal bool IsWithinRange(double value)
	{
		// Values from 0 up to, but not including, axtm pass; negative values are rejected.
		if (value >= 0.0)
		{
			return value < this.cache.axtm;
		}
		return false;
	}

	internal DateTime FromSerialNumber(double value)
	{
		// A zero serial returns the stored axtn value directly instead of going through the
		// converter.
		if (value == 0.0)
		{
			return this.cache.axtn;
		}
		return DateConverter.avgo(value, this.cache.axtl);
	}

	internal string DateText
	{
		get { return DateConverter.avgo(this.Row, (int)this.Column); }
	}

	internal bool IsRangeMatch(AddressInfo address)
	{
		// A match needs both kdn and kdo equal to SheetIndex and kdm equal to Version.
		if (address.kdn != this.SheetIndex)
		{
			return false;
		}
		if (address.kdo != this.SheetIndex)
		{
			return false;
		}
		return address.kdm == this.cache.axtg;
	}

	internal bool ContainsMarker(object key)
	{
		if (this.cache.axtw == null)
		{
			return false;
		}
		return this.cache.axtw.ContainsKey(key);
	}

	internal void MarkPending(object key)
	{
		if (this.cache.axtw == null)
		{
			this.cache.axtw = new Hashtable();
		}
		this.cache.axtw.Add(key, "");
	}

	internal IWorkbookNode FindCached(object key)
	{
		if (this.cache.axtu == null)
		{
			return null;
		}
		object value = this.cache.axtu[key];
		if (value == null)
		{
			return null;
		}
		return (IWorkbookNode)value;
	}

	internal void CacheValue(object key, IWorkbookNode value)
	{
		if (this.cache.axtu == null)
		{
			this.cache.axtu = new Hashtable();
		}
		this.cache.axtu[key] = value;
	}

	internal object MakeKey(int low, int high, int middle)
	{
		// high fills the upper 32 bits, middle is shifted by 16 and low sits at the bottom. For
		// example, low 3, high 1 and middle 2 give 4294967296 + 131072 + 3 = 4295098371.
		return (long)high << 32 | middle << 16 | low;
	}

	internal void RemoveEntriesForRow(int index)
	{
		if (this.cache.axtv == null || this.cache.axtv.Count < 1)
		{
			return;
		}
		// The keys are copied into an array first because removing from a Hashtable while
		// enumerating its Keys invalidates the enumerator.
		long[] keys = new long[this.cache.axtv.Count];
		int position = 0;
		IEnumerator enumerator = this.cache.axtv.Keys.GetEnumerator();
		while (enumerator.MoveNext())
		{
			keys[position++] = (long)enumerator.Current;
		}
		for (position = 0; position < keys.Length; position++)
		{
			long key = keys[position];
			// The low 8 bits of the key are read as the sheet index, which is where MakeKey puts
			// low; key 4295098371 gives 3.
			int sheetIndex = (int)(key & 255L);
			if (sheetIndex == index || this.RegionHasMatch((CaptureBase)this.cache.axtv[key], sheetIndex))
			{
				this.cache.axtv.Remove(key);
			}
		}
	}

	private bool RegionHasMatch(CaptureBase region, int sheetIndex)
	{
		// Width and height come from inclusive bounds: aeeq 2 and aeer 4 give 4 − 2 + 1 = 3.
		IEnumerator enumerator = this.cache.axte.tdj(sheetIndex).loi().agqc(region.onh.aeeq, region.onh.aees, region.onh.aeer - region.onh.aeeq + 1, region.onh.aeet - region.onh.aees + 1).lva();
		while (enumerator.MoveNext())
		{
			if (((Cell4)enumerator.Current).CheckLeadingByte(this))
			{
				return true;
			}
		}
		return false;
	}

	internal void AddRegion(object key, CaptureBase region)
	{
		if (this.cache.axtv == null)
		{
			this.cache.axtv = new Hashtable();
		}
		this.cache.axtv.Add(key, region);
	}

	internal void AddRegionAt(int low, int high, int middle, CaptureBase region)
	{
		if (this.cache.axtv == null)
		{
			this.cache.axtv = new Hashtable();
		}
		this.cache.axtv.Add(this.MakeKey(low, high, middle), region);
	}

	internal CaptureBase FindRegion(int low, int high, int middle)
	{
		if (this.cache.axtv == null)
		{
			return null;
		}
		return (CaptureBase)this.cache.axtv[this.MakeKey(low, high, middle)];
	}

	internal CaptureBase FindRegionByKey(object key)
	{
		if (this.cache.axtv == null)
		{
			return null;
		}
		return (CaptureBase)this.cache.axtv[key];
	}

	internal void RemoveRegion(object key)
	{
		if (this.cache.axtv == null)
		{
			return;
		}
		this.cache.axtv.Remove(key);
	}

	internal object GetNamedValue(string name)
	{
		object result = null;
		if (this.cache.axtx != null)
		{
			result = this.cache.axtx[name];
		}
		if (result != null)
		{
			return result;
		}
		result = TextUtilities2.ToRegex(name, true);
		if (result == null)
		{
			return null;
		}
		if (this.cache.axtx == null)
		{
			this.cache.axtx = new Hashtable();
		}
		this.cache.axtx.Add(name, result);
		return result;
	}

	internal AddressInfo GetArea(int first, int last)
	{
		return this.CreateArea(this.cache.axtg, first, last);
	}

	internal AddressInfo CreateArea(int book, int first, int last)
	{
		RangeCollection2 ranges = this.Collection.tds();
		// The workbook's range collection is asked first. The local memo is used only when it
		// returns −1.
		int index = ranges.FindOrAddRange(book, first, last);
		if (index > -1)
		{
			return ranges.mfb(index);
		}
		// This uses the same packing as MakeKey, with last in the middle slot and first at the
		// bottom.
		long key = (long)book << 32 | last << 16 | first;
		object cached = null;
		if (this.cache.axty == null)
		{
			this.cache.axty = new Hashtable();
		}
		else
		{
			cached = this.cache.axty[key];
		}
		if (cached != null)
		{
			return (AddressInfo)cached;
		}
		// book, first and last are narrowed to ushort here.
		AddressInfo address = new AddressInfo((ushort)book, (ushort)first, (ushort)last);
		this.cache.axty.Add(key, address);
		return address;
	}

	internal void ReturnToPool(Cell4 cell)
	{
		// The cell is added before the check, so the cell that passes the limit is still in the
		// pool when LimitExceeded is thrown.
		this.cache.axtz.Add(cell);
		if (this.cache.axtz.Count > this.cache.axuc)
		{
			throw LimitExceeded;
		}
	}

	internal Cell4 TakeFromPool()
	{
		// The pool works last-in, first-out. An empty pool gives index −1 here.
		int index = this.cache.axtz.Count - 1;
		Cell4 cell = (Cell4)this.cache.axtz[index];
		this.cache.axtz.RemoveAt(index);
		return cell;
	}

	/// <summary>
	/// Only the top cell is compared, by reference. A matching cell deeper in the pool stays where
	/// it is and false is returned.
	/// </summary>
	internal bool RemoveIfTop(Cell4 cell)
	{
		int index = this.cache.axtz.Count - 1;
		Cell4 top = (Cell4)this.cache.axtz[index];
		if ((object)cell == (object)top)
		{
			this.cache.axtz.RemoveAt(index);
			return true;
		}
		return false;
	}

	internal void ClearPool()
	{
		this.cache.axtz.Clear();
	}

	internal void TrimPool()
	{
		bool needsPurge = true;
		// The limit is raised by axub for the drain and set back to axub once the pool is empty.
		this.cache.axuc += this.cache.axub;
		while (this.cache.axtz.Count > 0)
		{
			if (needsPurge)
			{
				for (int index = 0; index < this.cache.axtz.Count; index++)
				{
					Cell4 pending = (Cell4)this.cache.axtz[index];
					if (pending.Category == 2)
					{
						// The index-- keeps the loop on the element that shifted into the removed
						// slot.
						this.cache.axtz.RemoveAt(index--);
					}
				}
				needsPurge = false;
			}
			try
			{
				Cell4 cell = (Cell4)this.cache.axtz[this.cache.axtz.Count - 1];
				this.cache.axtz.RemoveAt(this.cache.axtz.Count - 1);
				cell.Category = 0;
				FormulaEvaluator7.VisitTokens(cell, this);
			}
			catch (ValidationException)
			{
				// After an overflow the next pass first purges Category 2 cells, and the limit
				// grows by another axub, so each retry has more room.
				needsPurge = true;
				this.cache.axuc += this.cache.axub;
			}
		}
		this.cache.axuc = this.cache.axub;
	}

	internal RangeBase FindMatch(BoundsInfo bounds, AddressInfo address)
	{
		IEnumerator enumerator = this.cache.axua.tpi();
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (current == null)
			{
				continue;
			}
			spr7191 entry = (spr7191)current;
			// Null slots are ones that MergeOrAppend cleared.
			if (!entry.auda.kdp(address))
			{
				continue;
			}
			int overlap = entry.ClassifyOverlap(bounds.adtv(), bounds.adty(), bounds.adub(), bounds.adue());
			// An entry with code 3 is merged first when its Revision is 1 or less. Code 4 is
			// accepted only when Revision is above 1.
			if (overlap == 3)
			{
				if (entry.Revision <= 1)
				{
					this.MergeOrAppend(entry);
				}
				return entry.Resolve(bounds, this);
			}
			if (overlap == 4 && entry.Revision > 1)
			{
				return entry.Resolve(bounds, this);
			}
		}
		return null;
	}

	private void MergeOrAppend(spr7191 entry)
	{
		spr10738 entries = this.cache.axua;
		int count = entries.tpj();
		// A list that holds only this entry needs no compaction.
		if (count == 1 && entries.tph(count - 1) == (object)entry)
		{
			return;
		}
		for (int index = count - 1; index > -1; index--)
		{
			object current = entries.tph(index);
			if (current == null)
			{
				continue;
			}
			if (current == (object)entry)
			{
				entries.tpi(index, (object)null);
				continue;
			}
			spr7191 other = (spr7191)current;
			// Entries that this entry's ClassifyOverlap rates 4 are absorbed: their Revision is
			// added to this entry's and their slot is cleared.
			if (entry.ClassifyOverlap(other.StartX, (int)other.audd, other.StartY, (int)other.aude) == 4)
			{
				entry.Revision += other.Revision;
				entries.tpi(index, (object)null);
			}
		}
		entries.tpn();
		// The entry's own old slot was set to null above, and it is re-added through the same call
		// AddEntry uses.
		entries.tpi((object)entry);
	}

	internal void AddEntry(BoundsInfo bounds, AddressInfo address, RangeBase range)
	{
		this.cache.axua.tpi((object)new spr7191(bounds, address, range));
	}
}
