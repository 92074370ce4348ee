/*
 * Holds the per-evaluation context for a cell formula: the current row, column, sheet and mode,
 * plus a state object that carries the workbook binding and a set of lazily created caches. Every
 * constructor except the copy constructor first binds a context through BindSheet, which fills the
 * state object; most other members read that state, so binding must come first. The caches cover
 * quoted sheet names, named-range resolvers, defined-name indexes, stored expressions, region
 * entries under packed long keys, wildcard patterns and sheet ranges. It also keeps a record stack
 * with a depth limit, and a chain of bound range entries that can be merged on lookup.
 */
using System;

internal class CellContext2
{
	/// <summary>
	/// One shared instance, created by the static constructor and thrown by PushRecord whenever the
	/// record stack grows past its limit; DisposeRecords catches it to raise the limit and go on.
	/// </summary>
	private static readonly CalcException depthExceededException;

	public Key Kind;

	public spr8694 Mode;

	public bool IsEnabled = true;

	public WorkbookContext Sheet;

	public object Tag;

	public int RowIndex;

	public short ColumnIndex;

	public int Level;

	public short Flags;

	/// <summary>
	/// Stays -1 unless BindRange sets it from the workbook context; IsMatchingRange compares
	/// address fields against it.
	/// </summary>
	public int Index = -1;

	public CellAddress Info;

	public bool IsDirty;

	public bool IsVisible = true;

	private spr2453 state = new spr2453();

	public CellContext2(EvaluationContext context)
	{
		BindSheet(context);
	}

	public CellContext2(WorkbookContext context)
	{
		BindRange(context);
	}

	/// <summary>
	/// The mode is stored after BindSheet, and the defined-name index map is built only for the
	/// four modes IsPlainValueType accepts, so LookupIndex works only on contexts built this way.
	/// </summary>
	public CellContext2(EvaluationContext context, ConnectionMode mode)
	{
		BindSheet(context);
		state.axst = mode;
		if (IsPlainValueType())
		{
			BuildIndexMap();
		}
	}

	/// <summary>
	/// Copies every public field and also takes other's state field, so the copy reads whatever
	/// that state holds.
	/// </summary>
	public CellContext2(CellContext2 other)
	{
		Kind = other.Kind;
		Mode = other.Mode;
		IsEnabled = other.IsEnabled;
		Sheet = other.Sheet;
		Tag = other.Tag;
		RowIndex = other.RowIndex;
		ColumnIndex = other.ColumnIndex;
		Level = other.Level;
		Flags = other.Flags;
		Index = other.Index;
		Info = other.Info;
		IsDirty = other.IsDirty;
		IsVisible = other.IsVisible;
		state = other.state;
	}

	public void BindSheet(EvaluationContext context)
	{
		state.axti(context);
		Info = state.axsk;
	}

	/// <summary>
	/// BindSheet sets Info first, but it is then replaced by a range whose first and last sheet are
	/// both Index, under the bound sheet index.
	/// </summary>
	public void BindRange(WorkbookContext context)
	{
		BindSheet(context.lnk());
		Sheet = context;
		Index = context.lpx();
		Info = GetOrCreateRange(state.axsl, Index, Index);
	}

	public EvaluationContext GetSheet()
	{
		return state.axsi;
	}

	public SheetContext3 GetBook()
	{
		return state.axsj;
	}

	public bool Is2007Format()
	{
		return state.axsm;
	}

	public bool HasAuxFlag()
	{
		return state.axsn;
	}

	public int GetSheetIndex()
	{
		return state.axsl;
	}

	public FormatSettings GetNameTable()
	{
		return state.axso;
	}

	public CellContext GetCurrentStyle()
	{
		return state.axsp;
	}

	public void SetCurrentStyle(CellContext style)
	{
		state.axsp = style;
	}

	public bool HasLevel()
	{
		return Level > 0;
	}

	/// <summary>
	/// A space is used only in mode kof with Kind kba; every other combination gets a comma.
	/// </summary>
	public char GetListSeparator()
	{
		if (state.axst == ConnectionMode.kof && Kind == Key.kba)
		{
			return ' ';
		}
		return ',';
	}

	/// <summary>
	/// The values are zero-based maxima: with the flag set that gives 65,536 rows, otherwise
	/// 1,048,576.
	/// </summary>
	public int GetMaxRowIndex()
	{
		if (state.axsm)
		{
			return 65535;
		}
		return 1048575;
	}

	public int GetMaxColumnIndex()
	{
		if (state.axsm)
		{
			return 255;
		}
		return 16383;
	}

	public ConnectionMode GetVersion()
	{
		return state.axst;
	}

	public bool IsPlainValueType()
	{
		return state.axst switch
		{
			ConnectionMode.koa => true, 
			ConnectionMode.kob => true, 
			ConnectionMode.koc => true, 
			ConnectionMode.kod => true, 
			_ => false, 
		};
	}

	/// <summary>
	/// The key must be one BuildIndexMap stored; the stored value is unboxed to an int.
	/// </summary>
	public int LookupIndex(int index)
	{
		return (int)state.axsv[index];
	}

	/// <summary>
	/// Results are cached per name, so the quoting test runs once per name. Quoting wraps the name
	/// in apostrophes and doubles the ones inside, so Bob's becomes 'Bob''s'. Mode kof uses kcc for
	/// the test, other modes use kcb with this context.
	/// </summary>
	public string ResolveString(string name)
	{
		string text;
		object obj;
		if (state.axsw != null)
		{
			obj = state.axsw[name];
			if (obj != null)
			{
				return (string)obj;
			}
		}
		else
		{
			state.axsw = new System.Collections.Hashtable();
		}
		if (state.axst == ConnectionMode.kof)
		{
			bool needsQuotes = CellAddressFormatter.kcc(name);
			text = name;
			if (needsQuotes)
			{
				text = '\'' + name.Replace("'", "''") + '\'';
			}
		}
		else
		{
			bool needsQuotes = CellAddressFormatter.kcb(name, this);
			text = ((!needsQuotes) ? name : ('\'' + name.Replace("'", "''") + '\''));
		}
		state.axsw.Add(name, text);
		return text;
	}

	/// <summary>
	/// Walks indexes from names.Count down to 0, counting relative or blank-primary names as
	/// skipped and mapping each kept index to index + 1 - skipped. With Count 2, where item 2 is
	/// relative and items 1 and 0 are kept, 1 maps to 1 and 0 maps to 0.
	/// </summary>
	internal void BuildIndexMap()
	{
		state.axsv = new System.Collections.Hashtable();
		int skipped = 0;
		DefinedNameCollection names = GetBook().tdq();
		int count = names.Count + 1;
		while (--count > -1)
		{
			PathValue name = names.Item(count);
			if (name.IsRelative())
			{
				skipped++;
				continue;
			}
			if (name.Primary() != null && !(name.Primary().Trim() == ""))
			{
				state.axsv.Add(count, count + 1 - skipped);
			}
			else
			{
				skipped++;
			}
		}
	}

	/// <summary>
	/// Lookup order is the local cache, then the table from oic, and only then a new resolver from
	/// ohz, which is added to the local cache.
	/// </summary>
	internal FormulaResolver GetNamedRange(string name)
	{
		FormulaResolver resolver;
		if (state.axsu != null)
		{
			resolver = (FormulaResolver)state.axsu[name];
			if (resolver != null)
			{
				return resolver;
			}
		}
		if (state.axso.oic() != null)
		{
			resolver = (FormulaResolver)state.axso.oic()[name];
			if (resolver != null)
			{
				return resolver;
			}
		}
		resolver = state.axso.ohz(name, false);
		if (state.axsu == null)
		{
			state.axsu = new System.Collections.Hashtable();
		}
		state.axsu.Add(name, resolver);
		return resolver;
	}

	internal FormatResult EvaluateNamedTyped(string name, TypeCode typeCode, object value)
	{
		return GetNamedRange(name).kfp(state.axso.ohz(), typeCode, value);
	}

	internal FormatResult EvaluateNamed(string name, object value)
	{
		return GetNamedRange(name).kfp(state.axso.ohz(), value);
	}

	/// <summary>
	/// Encodes the formula at the cell's own address from Sheet, so Sheet must be set. Any
	/// exception from encoding or parsing becomes the not-available error value.
	/// </summary>
	internal Expression ReadRecord(string formula)
	{
		BinaryEncoder encoder = new BinaryEncoder(GetBook());
		byte[] array;
		ExpressionParser parser;
		Expression result;
		try
		{
			array = encoder.mcq(Sheet.lnm().agqd(RowIndex, ColumnIndex), formula, 0);
			parser = new ExpressionParser(this);
			result = parser.tqa(array, 0, -1, false);
		}
		catch
		{
			result = FormulaErrorValue.NotAvailable;
		}
		return result;
	}

	internal ConstantExpression ToDateValue(DateTime value)
	{
		return new ConstantExpression(DateConverter.avft(value, state.axsq));
	}

	internal double ToSerialDate(DateTime value)
	{
		return DateConverter.avft(value, state.axsq);
	}

	/// <summary>
	/// Accepts values from 0 up to, but not including, the bound held in state.
	/// </summary>
	internal bool IsInDateRange(double value)
	{
		if (value >= 0.0)
		{
			return value < state.axsr;
		}
		return false;
	}

	/// <summary>
	/// Zero is not converted; it returns the date held in state instead.
	/// </summary>
	internal DateTime FromSerialDate(double value)
	{
		if (value != 0.0)
		{
			return DateConverter.avft(value, state.axsq);
		}
		return state.axss;
	}

	internal string GetAddressText()
	{
		return DateConverter.avft(RowIndex, ColumnIndex);
	}

	/// <summary>
	/// True only for the triple BindRange builds: both sheet fields equal to Index and the book
	/// field equal to the bound sheet index.
	/// </summary>
	internal bool IsMatchingRange(CellAddress address)
	{
		if (address.kcs != Index)
		{
			return false;
		}
		if (address.kct != Index)
		{
			return false;
		}
		return address.kcr == state.axsl;
	}

	internal bool HasPendingKey(object key)
	{
		if (state.axtb == null)
		{
			return false;
		}
		return state.axtb.ContainsKey(key);
	}

	/// <summary>
	/// Hashtable.Add throws on a duplicate, so a key must be checked with HasPendingKey before it
	/// is added.
	/// </summary>
	internal void AddPendingKey(object key)
	{
		if (state.axtb == null)
		{
			state.axtb = new System.Collections.Hashtable();
		}
		state.axtb.Add(key, "");
	}

	internal Expression FindRecordByKey(object key)
	{
		if (state.axsz != null)
		{
			object obj = state.axsz[key];
			if (obj == null)
			{
				return null;
			}
			return (Expression)obj;
		}
		return null;
	}

	internal void StoreRecordByKey(object key, Expression record)
	{
		if (state.axsz == null)
		{
			state.axsz = new System.Collections.Hashtable();
		}
		state.axsz[key] = record;
	}

	/// <summary>
	/// Puts the row in the high 32 bits, the column at bit 16 and the sheet in the low bits: sheet
	/// 3, row 10, column 2 gives 42949804035. The result is a boxed long, so equal triples give
	/// equal keys.
	/// </summary>
	internal object PackKey(int sheet, int row, int column)
	{
		return ((long)row << 32) | (column << 16) | sheet;
	}

	/// <summary>
	/// Keys are copied out first because removing entries while enumerating the table would break
	/// the enumerator. The sheet is read back from the low byte of each key, and every key must be
	/// a long for the foreach cast to work.
	/// </summary>
	internal void RemoveEntriesForSheet(int sheet)
	{
		if (state.axta == null)
		{
			return;
		}
		if (state.axta.Count < 1)
		{
			return;
		}
		long[] keys = new long[state.axta.Count];
		int num = 0;
		foreach (long key in state.axta.Keys)
		{
			keys[num++] = key;
		}
		for (int i = 0; i < keys.Length; i++)
		{
			long key = keys[i];
			int entrySheet = (int)(key & 0xFF);
			if (entrySheet == sheet || IsRegionUnused((spr993)state.axta[key], entrySheet))
			{
				state.axta.Remove(key);
			}
		}
	}

	/// <summary>
	/// Counts are inclusive spans, so bounds 5 to 7 give 3. It returns false at the first cell that
	/// reports CanRead for this context.
	/// </summary>
	private bool IsRegionUnused(spr993 region, int sheet)
	{
		System.Collections.IEnumerator enumerator = state.axsj.tco(sheet).lnm().agph(region.omm.aedv, region.omm.aedx, region.omm.aedw - region.omm.aedv + 1, region.omm.aedy - region.omm.aedx + 1).luf();
		while (enumerator.MoveNext())
		{
			if (((CellValue8)enumerator.Current).CanRead(this))
			{
				return false;
			}
		}
		return true;
	}

	internal void AddRegionEntry(object key, spr993 region)
	{
		if (state.axta == null)
		{
			state.axta = new System.Collections.Hashtable();
		}
		state.axta.Add(key, region);
	}

	internal void AddRegionEntryAt(int sheet, int row, int column, spr993 region)
	{
		if (state.axta == null)
		{
			state.axta = new System.Collections.Hashtable();
		}
		state.axta.Add(PackKey(sheet, row, column), region);
	}

	internal spr993 GetRegionEntryAt(int sheet, int row, int column)
	{
		if (state.axta == null)
		{
			return null;
		}
		return (spr993)state.axta[PackKey(sheet, row, column)];
	}

	internal spr993 GetRegionEntry(object key)
	{
		if (state.axta == null)
		{
			return null;
		}
		return (spr993)state.axta[key];
	}

	internal void RemoveRegionEntry(object key)
	{
		if (state.axta != null)
		{
			state.axta.Remove(key);
		}
	}

	/// <summary>
	/// Only non-null patterns are cached, so a pattern the helper rejects is rebuilt on every call.
	/// </summary>
	internal object GetCachedObject(string pattern)
	{
		object obj;
		if (state.axtc != null)
		{
			obj = state.axtc[pattern];
			if (obj != null)
			{
				return obj;
			}
		}
		obj = SpreadsheetTextHelpers.BuildWildcardRegex(pattern, true);
		if (obj == null)
		{
			return null;
		}
		if (state.axtc == null)
		{
			state.axtc = new System.Collections.Hashtable();
		}
		state.axtc.Add(pattern, obj);
		return obj;
	}

	internal CellAddress GetRangeForSheet(int firstSheet, int lastSheet)
	{
		return GetOrCreateRange(state.axsl, firstSheet, lastSheet);
	}

	/// <summary>
	/// The book's range collection is asked first. The local cache is used only when that returns
	/// -1, keyed like PackKey but with the last sheet at bit 16 and the first sheet in the low
	/// bits.
	/// </summary>
	internal CellAddress GetOrCreateRange(int bookIndex, int firstSheet, int lastSheet)
	{
		RangeCollection ranges = GetBook().tcx();
		int index = ranges.FindOrAddEntry(bookIndex, firstSheet, lastSheet);
		if (index > -1)
		{
			return ranges.meg(index);
		}
		long key = ((long)bookIndex << 32) | (lastSheet << 16) | firstSheet;
		if (state.axtd != null)
		{
			object obj = state.axtd[key];
			if (obj != null)
			{
				return (CellAddress)obj;
			}
		}
		else
		{
			state.axtd = new System.Collections.Hashtable();
		}
		CellAddress address = new CellAddress((ushort)bookIndex, (ushort)firstSheet, (ushort)lastSheet);
		state.axtd.Add(key, address);
		return address;
	}

	/// <summary>
	/// The record is added before the limit is checked, so it stays on the stack when the exception
	/// is thrown; with a limit of 100, the 101st push throws.
	/// </summary>
	internal void PushRecord(CellValue8 record)
	{
		state.axte.Add(record);
		if (state.axte.Count > state.axth)
		{
			throw depthExceededException;
		}
	}

	internal CellValue8 PopRecord()
	{
		int num = state.axte.Count - 1;
		CellValue8 result = (CellValue8)state.axte[num];
		state.axte.RemoveAt(num);
		return result;
	}

	/// <summary>
	/// Compares references, and pops only when the given record is on top; the stack must not be
	/// empty.
	/// </summary>
	internal bool TryPopRecord(CellValue8 record)
	{
		int index = state.axte.Count - 1;
		CellValue8 top = (CellValue8)state.axte[index];
		if ((object)record == (object)top)
		{
			state.axte.RemoveAt(index);
			return true;
		}
		return false;
	}

	internal void ClearRecords()
	{
		state.axte.Clear();
	}

	/// <summary>
	/// Raises the limit by one step while draining, so evaluation started from here has headroom.
	/// Records whose ucg is 2 are removed in a scan, then the top record is popped and evaluated. A
	/// CalcException raises the limit again and forces a new scan. At the end the limit is reset to
	/// one step: with a step of 100 and a start of 100 it runs at 200, or 300 after one overflow,
	/// and ends at 100.
	/// </summary>
	internal void DisposeRecords()
	{
		bool scanPending = true;
		state.axth += state.axtg;
		while (state.axte.Count > 0)
		{
			if (scanPending)
			{
				for (int i = 0; i < state.axte.Count; i++)
				{
					CellValue8 item = (CellValue8)state.axte[i];
					if (item.ucg() == 2)
					{
						state.axte.RemoveAt(i--);
					}
				}
				scanPending = false;
			}
			try
			{
				CellValue8 last = (CellValue8)state.axte[state.axte.Count - 1];
				state.axte.RemoveAt(state.axte.Count - 1);
				last.uac((byte)0);
				CellFactory.aucu(last, this);
			}
			catch (CalcException)
			{
				scanPending = true;
				state.axth += state.axtg;
			}
		}
		state.axth = state.axtg;
	}

	/// <summary>
	/// Entries whose address does not match are skipped. Code 3 merges entries with count at most 1
	/// before evaluating, and code 4 evaluates only entries with a count above 1. The loop returns
	/// right after a merge, so the enumerator is not used once the chain has changed.
	/// </summary>
	internal BindResult ResolveFormula(CellRange12 range, CellAddress address)
	{
		System.Collections.IEnumerator enumerator = state.axtf.tom();
		while (enumerator.MoveNext())
		{
			object obj = enumerator.Current;
			if (obj == null)
			{
				continue;
			}
			spr7182 entry = (spr7182)obj;
			if (!entry.aucf.kcu(address))
			{
				continue;
			}
			switch (entry.aucm(range.StartRow(), range.StartColumn2(), range.EndRow(), range.EndColumn()))
			{
			case 3:
				if (entry.auck <= 1)
				{
					MergeChainEntry(entry);
				}
				return entry.aucm(range, this);
			case 4:
				if (entry.auck > 1)
				{
					return entry.aucm(range, this);
				}
				break;
			}
		}
		return null;
	}

	/// <summary>
	/// Walks from the end, clearing the entry's own slot and absorbing any entry whose bounds give
	/// code 4, adding its count. It then calls tos and adds the entry back the same way
	/// AddChainEntry adds new ones.
	/// </summary>
	private void MergeChainEntry(spr7182 entry)
	{
		spr10734 chain = state.axtf;
		int count = chain.ton();
		if (count == 1 && chain.tol(count - 1) == (object)entry)
		{
			return;
		}
		for (int i = count - 1; i > -1; i--)
		{
			object obj = chain.tol(i);
			if (obj == null)
			{
				continue;
			}
			if (obj == (object)entry)
			{
				chain.tom(i, null);
				continue;
			}
			spr7182 other = (spr7182)obj;
			if (entry.aucm(other.aucg, (int)other.auci, other.auch, (int)other.aucj) == 4)
			{
				entry.auck += other.auck;
				chain.tom(i, null);
			}
		}
		chain.tos();
		chain.tom(entry);
	}

	internal void AddChainEntry(CellRange12 range, CellAddress address, BindResult result)
	{
		state.axtf.tom(new spr7182(range, address, result));
	}

	static CellContext2()
	{
		depthExceededException = new CalcException();
	}
}
