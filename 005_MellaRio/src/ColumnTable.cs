/*
 * Builds an in-memory column cache, either from one worksheet range or from several consolidation
 * ranges with optional page fields, and writes it out as binary records. A constructor picks the
 * mode and calls LoadColumns or BuildColumns; these resolve each reference through CreateSegment
 * and ResolveReference, give every distinct value in a column an item index, and fill the
 * CellBuffer records with those indexes. ReadCellValue normalises each cell value and sets type
 * flags on the column that receives it. ToBytes, sized by RecordLength and DataLength, and
 * WriteRecords serialise the result, but they replay stored byte arrays instead when Pending or
 * ExtraRecords is set. FindColumn must run before FormatColumnName or AppendColumnName, because it
 * sets LastColumn, which those two read.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;

internal class ColumnTable
{
	internal StyleTable Host;

	internal ColumnMode Mode;

	/// <summary>
	/// One segment per reference given to the first constructor; worksheet mode only ever fills
	/// index 0.
	/// </summary>
	internal ColumnSegment[] Segments;

	/// <summary>
	/// Per page field, the label strings: compacted from the table by ApplyTable, or generated by
	/// BuildColumns when AutoPageFields is set.
	/// </summary>
	internal string[][] Labels;

	/// <summary>
	/// Indexed [segment][page]; each entry is an index into Labels[page], or -1 when that segment
	/// has no label for the page.
	/// </summary>
	internal int[][] LabelIndexes;

	internal bool AutoPageFields;

	/// <summary>
	/// Width of each CellBuffer record. In worksheet mode it is range.Height() of the source range;
	/// in consolidation mode it is 3 plus the number of pages.
	/// </summary>
	internal int RowCount;

	internal int TotalCount;

	/// <summary>
	/// Record count. Worksheet mode uses range.Width() - 1; consolidation mode adds up (Width() -
	/// 1) * (Height() - 1) over all segments.
	/// </summary>
	internal int LastIndex;

	/// <summary>
	/// Bit field read and written through HasFlag and SetFlag; mask 4 backs IsFrozen.
	/// </summary>
	internal ushort Flags;

	internal int Offset;

	internal CellBlockBuffer CellBuffer;

	internal int Cursor;

	internal ArrayList Columns;

	/// <summary>
	/// Column list from before the latest LoadColumns or InitializeSegments call. LoadColumns
	/// appends the loaded items of these columns to the new column at the same position.
	/// </summary>
	internal ArrayList PreviousItems;

	internal int Position;

	internal DateTime RefreshDate;

	internal Workbook2 SourceWorkbook;

	internal int RevisionNumber;

	internal ChildRecordSet ChildRecords;

	internal string Key;

	internal string Caption;

	internal int Capacity;

	/// <summary>
	/// Raw record byte arrays. While this is non-null, HasItems is true and both CopyFrom and
	/// WriteTo only copy these arrays instead of rebuilding data.
	/// </summary>
	internal ArrayList Pending;

	internal RecordWriter7 Writer;

	internal int Anchor;

	internal Hashtable Lookup;

	internal string SourceName;

	internal bool IsDirty;

	internal string Description;

	/// <summary>
	/// When set, WriteRecords writes only these arrays and skips every other record.
	/// </summary>
	internal ArrayList ExtraRecords;

	internal string Comment;

	/// <summary>
	/// Set by FindColumn to the last entry of Columns; until then FormatColumnName returns "" and
	/// AppendColumnName appends nothing.
	/// </summary>
	internal ColumnInfo4 LastColumn;

	internal bool HasItems
	{
		get
		{
			return Pending != null;
		}
	}

	/// <summary>
	/// Segments is sized from references before loading because LoadColumns and BuildColumns store
	/// into it. Flags 37 is 32 + 4 + 1, so IsFrozen starts out true. A mode other than Worksheet or
	/// Consolidation throws.
	/// </summary>
	internal ColumnTable(StyleTable host, ColumnMode mode, string[] references, TableDefinition table, bool autoPageFields, int position, Workbook2 sourceWorkbook)
	{
		int stringKey = 11;
		Key = RecordTableEnumerator.b("", stringKey);
		Caption = RecordTableEnumerator.b("", stringKey);
		Capacity = 2730;
		Anchor = -1;
		Host = host;
		Mode = mode;
		Segments = new ColumnSegment[references.Length];
		Flags = 37;
		Cursor = 0;
		Position = position;
		RefreshDate = default(DateTime);
		SourceWorkbook = sourceWorkbook;
		AutoPageFields = autoPageFields;
		if (Mode == ColumnMode.Worksheet)
		{
			LoadColumns(references[0]);
		}
		else if (Mode == ColumnMode.Consolidation)
		{
			// With autoPageFields the labels are generated inside BuildColumns, so table is
			// ignored.
			if (!autoPageFields)
			{
				ApplyTable(table);
			}
			BuildColumns(references);
		}
		else
		{
			throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
		}
		Writer = new RecordWriter7();
		Writer.geb(this);
	}

	/// <summary>
	/// Leaves Mode, Segments and Columns unset, so they must be assigned before any method that
	/// reads them is called.
	/// </summary>
	internal ColumnTable(StyleTable host, int position, Workbook2 sourceWorkbook)
	{
		int stringKey = 10;
		Key = RecordTableEnumerator.b("", stringKey);
		Caption = RecordTableEnumerator.b("", stringKey);
		Capacity = 2730;
		Anchor = -1;
		Host = host;
		Position = position;
		SourceWorkbook = sourceWorkbook;
		RefreshDate = default(DateTime);
		Writer = new RecordWriter7();
		Writer.geb(this);
	}

	/// <summary>
	/// Unlike the other constructors, this one neither sets Position nor passes the table to
	/// Writer.geb.
	/// </summary>
	internal ColumnTable(StyleTable host)
	{
		int stringKey = 0;
		Key = RecordTableEnumerator.b("", stringKey);
		Caption = RecordTableEnumerator.b("", stringKey);
		Capacity = 2730;
		Anchor = -1;
		Host = host;
		RefreshDate = default(DateTime);
		Writer = new RecordWriter7();
	}

	/// <summary>
	/// Takes one of three paths. If the source holds Pending, it copies the raw records and the
	/// stored stream and stops. If the source IsDirty, it copies the host extension values and
	/// stops. Otherwise it rebuilds segments and columns according to Mode.
	/// </summary>
	internal void CopyFrom(ColumnTable source)
	{
		int stringKey = 5;
		if (source.Pending != null)
		{
			// The list is new, but the byte arrays inside it are the same objects as the source's.
			Pending = new ArrayList();
			for (int i = 0; i < source.Pending.Count; i++)
			{
				Pending.Add(source.Pending[i]);
			}
			// Creates the compound document on this host when none exists, so that the stream has
			// somewhere to be stored.
			if (Host.adkp.tbl() == null)
			{
				Host.adkp.tbd(new CompoundDocument(SheetContext3.szk));
			}
			PackageWriter package = Host.adkp.tbl().RootStorage().wiw(RecordTableEnumerator.b("", stringKey));
			if (package == null)
			{
				package = new PackageWriter(new Guid(RecordTableEnumerator.b("", stringKey)));
				Host.adkp.tbl().RootStorage().wiw(RecordTableEnumerator.b("", stringKey), package);
			}
			string streamName = NumberFormatter.auaq(Position);
			// The stream is looked up under the source's Position and stored under this table's
			// Position name. When the source has no stream, nothing is copied.
			MemoryStream stream = source.Host.adkp.tbl().RootStorage().wiw(RecordTableEnumerator.b("", stringKey)).wix(NumberFormatter.auaq(source.Position));
			if (stream != null)
			{
				package.wiw(streamName, stream);
			}
			return;
		}
		Mode = source.Mode;
		if (source.Segments != null)
		{
			Segments = new ColumnSegment[source.Segments.Length];
		}
		Flags = source.Flags;
		Cursor = 0;
		RefreshDate = source.RefreshDate;
		AutoPageFields = source.AutoPageFields;
		if (source.IsDirty)
		{
			if (Host.adkp.tby().afmk == null)
			{
				Host.adkp.tby().afmk = new ExtensionSlot(Host.adkp.tby());
				Host.adkp.tby().afmk.huf = new ExtensionData();
			}
			// Only these three values are copied. Position is also taken from the source so that
			// both tables refer to the same extension data.
			Host.adkp.tby().afmk.huf.myo = source.Host.adkp.tby().afmk.huf.myo;
			Host.adkp.tby().afmk.huf.myp = source.Host.adkp.tby().afmk.huf.myp;
			Host.adkp.tby().afmk.huo.pfi = source.Host.adkp.tby().afmk.huo.pfi;
			Position = source.Position;
			IsDirty = true;
			return;
		}
		ColumnMode mode = Mode;
		if (mode == ColumnMode.Worksheet)
		{
			if (source.Segments != null)
			{
				for (int i = 0; i < source.Segments.Length; i++)
				{
					// Each source segment is rebuilt from its reference string. InitializeSegments
					// writes to Segments[0], so only the last one is kept.
					InitializeSegments(source.Segments[i].akhj());
				}
			}
		}
		else if (mode == ColumnMode.Consolidation)
		{
			Labels = source.Labels;
			LabelIndexes = source.LabelIndexes;
			AutoPageFields = source.AutoPageFields;
			BuildColumns(source.GetSegmentReferences());
		}
		else
		{
			throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
		}
		// Shallow copy: both tables hold the same ColumnInfo4 objects.
		Columns = new ArrayList(source.Columns.Count);
		for (int i = 0; i < source.Columns.Count; i++)
		{
			Columns.Add(source.Columns[i]);
		}
		CellBuffer = new CellBlockBuffer(this);
		// After this line, both tables refer to one CellBlockBuffer instance.
		CellBuffer = source.CellBuffer;
	}

	/// <summary>
	/// Returns a position in LastColumn.aqmw, or -1. An existing entry is searched first; otherwise
	/// the matching column in Columns gets a new ColumnInfo appended. For example, if aqmw has 2
	/// entries and the name matches Columns[5], ColumnInfo(5) is added and 2 is returned.
	/// </summary>
	internal int FindColumn(string name)
	{
		ArrayList columns = Columns;
		// The comparison ignores case because both sides are upper-cased.
		string upperName = name.ToUpper();
		if (upperName != null && upperName[0] == '\'')
		{
			// Strips the first and last characters of a quoted name, so 'MY FIELD' becomes MY
			// FIELD.
			upperName = upperName.Substring(1, upperName.Length - 2);
		}
		// Sets LastColumn as a side effect; FormatColumnName and AppendColumnName depend on it.
		LastColumn = (ColumnInfo4)Columns[Columns.Count - 1];
		ArrayList infos = LastColumn.aqmw;
		int index = -1;
		for (int i = 0; i < infos.Count; i++)
		{
			ColumnInfo info = (ColumnInfo)infos[i];
			if (((ColumnInfo4)columns[(int)info.aqml]).aqmr.ToUpper().Equals(upperName))
			{
				index = i;
				break;
			}
		}
		if (index != -1)
		{
			return index;
		}
		for (int i = 0; i < columns.Count; i++)
		{
			if (((ColumnInfo4)columns[i]).aqmr.ToUpper().Equals(upperName))
			{
				index = infos.Count;
				infos.Add(new ColumnInfo(i));
				break;
			}
		}
		return index;
	}

	/// <summary>
	/// The duplicate check uses ==, so it is case-sensitive, unlike FindColumn.
	/// </summary>
	internal void AddNamedColumn(string name, string formula)
	{
		int stringKey = 8;
		for (int i = 0; i < Columns.Count; i++)
		{
			ColumnInfo4 existing = (ColumnInfo4)Columns[i];
			if (existing.aqmr != null && existing.aqmr == name)
			{
				throw new SpreadsheetException(ErrorCode.DuplicateName, RecordTableEnumerator.b("", stringKey));
			}
		}
		ColumnInfo4 column = new ColumnInfo4(this, name, formula);
		Columns.Add(column);
		// TotalCount must grow with Columns because SyncColumn scans only the first TotalCount
		// entries.
		TotalCount++;
		SheetContext3 context = Host.adkp;
		// The context is given this table only while the formula is parsed into aqmv, and is reset
		// to null straight after.
		context.tbd((object)this);
		column.aqmv = context.tdd().mcb(formula, 0, 0, BreakMode.None, ReferenceKind.Relative, false, false);
		context.tbd((object)null);
		// For each workbook entry whose fyf is this table, the new column is added through aqsd.
		// Every other column with aqnw() true that aqsf cannot find by name is added as well.
		foreach (Workbook2 book in Host.adkp)
		{
			if (book.lld == null || book.lld.Count == 0)
			{
				continue;
			}
			for (int j = 0; j < book.lld.Count; j++)
			{
				if (book.lld.tjr(j).fyf != this)
				{
					continue;
				}
				book.lld.tjr(j).gbi().aqsd(column);
				for (int k = 0; k < Columns.Count; k++)
				{
					ColumnInfo4 other = (ColumnInfo4)Columns[k];
					if (!other.aqnw() || other == column)
					{
						continue;
					}
					if (book.lld.tjr(j).gbi().aqsf(other.aqmr) == null)
					{
						book.lld.tjr(j).gbi().aqsd(other);
					}
				}
			}
		}
	}

	internal int Revision
	{
		get
		{
			return RevisionNumber;
		}
		set
		{
			RevisionNumber = value;
		}
	}

	/// <summary>
	/// Sets one type flag per item payload: double sets aqnq, int or decimal sets aqnh, string sets
	/// aqns, and null sets aqoa. Other types, such as bool or DateTime, set no flag here.
	/// </summary>
	internal void ApplyColumnFlags(int index)
	{
		ColumnInfo4 column = (ColumnInfo4)Columns[index];
		for (int i = 0; i < column.aqmt.Count; i++)
		{
			StateHolder item = (StateHolder)column.aqmt[i];
			if (item.Payload is double)
			{
				column.aqnq(true);
			}
			else if (item.Payload is int)
			{
				column.aqnh(true);
			}
			else if (item.Payload is decimal)
			{
				column.aqnh(true);
			}
			else if (item.Payload is string)
			{
				column.aqns(true);
			}
			else if (item.Payload == null)
			{
				column.aqoa(true);
			}
		}
	}

	/// <summary>
	/// Resolves reference to a range and its workbook in one of three ways: a defined area, a table
	/// entry, or a plain area that needs a known workbook. Any result without a range throws
	/// ArgumentException.
	/// </summary>
	internal ColumnSegment CreateSegment(string reference)
	{
		int stringKey = 3;
		ColumnSegment segment = new ColumnSegment(this, SourceWorkbook, reference);
		object[] resolved = ResolveReference(Host.adkp, reference);
		object target = resolved[0];
		Workbook2 book = (Workbook2)resolved[1];
		// Falls back to SourceWorkbook when the reference names no sheet.
		if (book == null && SourceWorkbook != null)
		{
			book = SourceWorkbook;
		}
		if (target is AreaReference)
		{
			segment.akhe = ((AreaReference)target).aaeo();
			if (segment.akhe == null)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
			}
			book = segment.akhe.Workbook();
			segment.akhe.AssignLabel(((AreaReference)target).aaeb());
		}
		else if (target is CellEntry2)
		{
			CellEntry2 entry = (CellEntry2)target;
			CellRange4 bounds = default(CellRange4);
			// Two elements means the whole table entry. Four elements means ResolveReference also
			// returned a first and last index, and those replace FirstRow and aedi.
			if (resolved.Length <= 2)
			{
				bounds.FirstColumn = entry.qqy();
				bounds.aedg = entry.qqz();
				bounds.FirstRow = entry.qra();
				bounds.aedi = entry.qrc();
			}
			else
			{
				bounds.FirstColumn = entry.qqy();
				bounds.aedg = entry.qqz();
				bounds.FirstRow = (int)resolved[2];
				bounds.aedi = (int)resolved[3];
			}
			// Sizes are inclusive: FirstColumn 2 and aedg 5 give 5 - 2 + 1 = 4.
			segment.akhe = book.lmx().agor(bounds.FirstColumn, bounds.FirstRow, bounds.aedg - bounds.FirstColumn + 1, bounds.aedi - bounds.FirstRow + 1);
			if (segment.akhe == null)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
			}
			book = segment.akhe.Workbook();
			if (resolved.Length > 2)
			{
				segment.akhe.AssignLabel(reference);
			}
			else
			{
				segment.akhe.AssignLabel(((CellEntry2)target).qrq());
			}
		}
		else
		{
			// A plain area has no workbook of its own, so it needs one from the reference or from
			// SourceWorkbook.
			if (book == null)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
			}
			CellRange4 area = (CellRange4)target;
			segment.akhe = book.lmx().agor(area.FirstColumn, area.FirstRow, area.aedg - area.FirstColumn + 1, area.aedi - area.FirstRow + 1);
		}
		segment.akhd = book;
		return segment;
	}

	/// <summary>
	/// A segment whose label matches a defined area in book is re-bound to that area, and the
	/// method returns, leaving later segments untouched. Otherwise, segments on book whose aedg
	/// equals lastColumn are widened by delta. For example, FirstColumn 0, aedg 4 and delta 2 give
	/// width 7, so aedg becomes 6.
	/// </summary>
	internal void ResizeSegment(int lastColumn, int delta, Workbook2 book)
	{
		if (Segments == null)
		{
			return;
		}
		for (int i = 0; i < Segments.Length; i++)
		{
			ColumnSegment segment = Segments[i];
			CellRange2 range = segment.akhe;
			CellRange4 bounds = range.Bounds();
			for (int j = 0; j < book.lmu().tbi().Count; j++)
			{
				AreaReference area = book.lmu().tbi().qoz(j);
				if (range.Label() == area.aadz())
				{
					segment.akhe = area.aaeo();
					return;
				}
			}
			if (book != segment.akhd || lastColumn != bounds.aedg)
			{
				continue;
			}
			string label = segment.akhe.Label();
			segment.akhe = new CellRange2(bounds.FirstColumn, bounds.FirstRow, bounds.aedg + delta - bounds.FirstColumn + 1, bounds.aedi - bounds.FirstRow + 1, book.lmx());
			// The new CellRange2 carries no label, so the old one is copied back onto it.
			segment.akhe.AssignLabel(label);
		}
	}

	/// <summary>
	/// Does nothing when book has any lnz entries. Otherwise, like ResizeSegment, it re-binds a
	/// segment to a matching area or rebuilds it from CellRangeUtil.rxt, without restoring the
	/// label.
	/// </summary>
	internal void RebuildSegment(int index, int count, Workbook2 book)
	{
		if (Segments == null)
		{
			return;
		}
		for (int i = 0; i < Segments.Length; i++)
		{
			ColumnSegment segment = Segments[i];
			CellRange2 range = segment.akhe;
			CellRange4 bounds = range.Bounds();
			if (book.lnz() != null && book.lnz().Count > 0)
			{
				return;
			}
			for (int j = 0; j < book.lmu().tbi().Count; j++)
			{
				AreaReference area = book.lmu().tbi().qoz(j);
				if (range.Label() == area.aadz())
				{
					segment.akhe = area.aaeo();
					return;
				}
			}
			if (book != segment.akhd)
			{
				continue;
			}
			bool changed = false;
			CellRange4 updated = CellRangeUtil.rxt(bounds, index, count, ref changed);
			segment.akhe = new CellRange2(updated.FirstColumn, updated.FirstRow, updated.aedg - updated.FirstColumn + 1, updated.aedi - updated.FirstRow + 1, book.lmx());
		}
	}

	/// <summary>
	/// Same as RebuildSegment, but it has no lnz check and uses CellRangeUtil.rxs for the new
	/// bounds.
	/// </summary>
	internal void ExpandSegment(int index, int count, Workbook2 book)
	{
		if (Segments == null)
		{
			return;
		}
		for (int i = 0; i < Segments.Length; i++)
		{
			ColumnSegment segment = Segments[i];
			CellRange2 range = segment.akhe;
			CellRange4 bounds = range.Bounds();
			for (int j = 0; j < book.lmu().tbi().Count; j++)
			{
				AreaReference area = book.lmu().tbi().qoz(j);
				if (range.Label() == area.aadz())
				{
					segment.akhe = area.aaeo();
					return;
				}
			}
			if (book != segment.akhd)
			{
				continue;
			}
			bool changed = false;
			CellRange4 updated = CellRangeUtil.rxs(bounds, index, count, ref changed);
			segment.akhe = new CellRange2(updated.FirstColumn, updated.FirstRow, updated.aedg - updated.FirstColumn + 1, updated.aedi - updated.FirstRow + 1, book.lmx());
		}
	}

	/// <summary>
	/// index is a position in LastColumn.aqmw, not in Columns; the ColumnInfo found there points
	/// into Columns through aqml.
	/// </summary>
	internal string FormatColumnName(int index)
	{
		int stringKey = 12;
		if (LastColumn == null)
		{
			return "";
		}
		ArrayList infos = LastColumn.aqmw;
		ColumnInfo info = (ColumnInfo)infos[index];
		ColumnInfo4 column = (ColumnInfo4)Columns[(int)info.aqml];
		string name = column.aqmr;
		string result = "";
		if (name != null)
		{
			result = name;
		}
		else
		{
			result = RecordTableEnumerator.b("", stringKey);
		}
		// Names with a character that FormulaHelper.ContainsSpecialCharacter flags are wrapped in
		// single quotes.
		if (FormulaHelper.ContainsSpecialCharacter(result))
		{
			result = "'" + result + "'";
		}
		return result;
	}

	/// <summary>
	/// Builds the same text as FormatColumnName into builder, but decides on quoting with
	/// CellReferenceFormatter.kbm.
	/// </summary>
	internal void AppendColumnName(StringBuilder builder, int index)
	{
		int stringKey = 3;
		if (LastColumn == null)
		{
			return;
		}
		ArrayList infos = LastColumn.aqmw;
		ColumnInfo info = (ColumnInfo)infos[index];
		ColumnInfo4 column = (ColumnInfo4)Columns[(int)info.aqml];
		string name = column.aqmr;
		string result = "";
		if (name != null)
		{
			result = name;
		}
		else
		{
			result = RecordTableEnumerator.b("", stringKey);
		}
		if (CellReferenceFormatter.kbm(result))
		{
			builder.Append('\'');
			builder.Append(result);
			builder.Append('\'');
			return;
		}
		builder.Append(result);
	}

	/// <summary>
	/// Adds columns that LoadColumns keeps across a reload: those with aqmu set or aqnw() true, and
	/// those with an empty aqmt list and aqna set.
	/// </summary>
	internal void CollectColumns(ArrayList result)
	{
		for (int i = 0; i < Columns.Count; i++)
		{
			ColumnInfo4 column = (ColumnInfo4)Columns[i];
			if (column.aqmu != null || column.aqnw())
			{
				result.Add(column);
			}
			else if (column.aqmt != null && column.aqmt.Count == 0 && column.aqna != null)
			{
				result.Add(column);
			}
		}
	}

	/// <summary>
	/// Returns only the non-null items whose IsLoaded is true; it returns an empty list when aqmt
	/// is null.
	/// </summary>
	internal ArrayList GetColumnCells(ColumnInfo4 column)
	{
		ArrayList cells = new ArrayList();
		if (column.aqmt != null)
		{
			for (int i = 0; i < column.aqmt.Count; i++)
			{
				StateHolder item = (StateHolder)column.aqmt[i];
				if (item != null && item.IsLoaded)
				{
					cells.Add(item);
				}
			}
		}
		return cells;
	}

	/// <summary>
	/// Does the same setup as LoadColumns but reads no cells. Columns is left empty with capacity
	/// RowCount, while TotalCount counts the collected columns.
	/// </summary>
	internal void InitializeSegments(string reference)
	{
		ColumnSegment segment = CreateSegment(reference);
		Segments[0] = segment;
		ArrayList extraColumns = new ArrayList();
		if (Columns != null)
		{
			CollectColumns(extraColumns);
		}
		CellRange2 range = segment.akhe;
		segment.akhd.lmx();
		range.Left();
		range.Top();
		TotalCount = range.Height() + extraColumns.Count;
		RowCount = range.Height();
		LastIndex = range.Width() - 1;
		PreviousItems = Columns;
		Columns = new ArrayList(RowCount);
	}

	/// <summary>
	/// Makes one column per field from the first cell of each field, then reads records 1 to
	/// lastRow. Each distinct value becomes an item, and CellBuffer stores the item index for every
	/// record and field.
	/// </summary>
	internal void LoadColumns(string reference)
	{
		ColumnSegment segment = CreateSegment(reference);
		Segments[0] = segment;
		ArrayList extraColumns = new ArrayList();
		if (Columns != null)
		{
			CollectColumns(extraColumns);
		}
		CellRange2 range = segment.akhe;
		Worksheet2 sheet = segment.akhd.lmx();
		int left = range.Left();
		int top = range.Top();
		TotalCount = range.Height() + extraColumns.Count;
		RowCount = range.Height();
		LastIndex = range.Width() - 1;
		PreviousItems = Columns;
		Columns = new ArrayList(RowCount);
		int usedRows = sheet.agqb();
		int lastRow = Math.Min(usedRows, LastIndex);
		if (LastIndex <= lastRow)
		{
			CellBuffer = new CellBlockBuffer(this, LastIndex, RowCount);
		}
		else
		{
			CellBuffer = new CellBlockBuffer(this, lastRow + 1, RowCount);
		}
		Cell5 cell = null;
		int emptyIndex = -1;
		bool isText = false;
		Hashtable names = new Hashtable();
		// The suffix counter is shared by all fields. Three headers named Qty become Qty, Qty2 and
		// Qty3.
		int suffix = 2;
		for (int field = 0; field < range.Height(); field++)
		{
			cell = sheet.agpo(left, field + top, false);
			if (names.Contains(cell.DisplayText()))
			{
				string uniqueName = cell.DisplayText() + suffix++;
				names.Add(uniqueName, field);
				Columns.Add(new ColumnInfo4(this, uniqueName, true));
			}
			else
			{
				names.Add(cell.DisplayText(), field);
				Columns.Add(new ColumnInfo4(this, cell.DisplayText(), true));
			}
			ColumnInfo4 column = (ColumnInfo4)Columns[field];
			// Blank cells and null values in a field share one empty item, created the first time
			// either is seen.
			emptyIndex = -1;
			Hashtable valueIndexes = new Hashtable();
			ArrayList items = new ArrayList();
			int nextIndex = 0;
			CellBuffer.FilledFlags[field] = true;
			for (int row = 1; row <= lastRow; row++)
			{
				cell = sheet.agpi(row + left, field + top);
				if (cell == null || cell.ValueKind() == StepKind.Blank)
				{
					if (emptyIndex == -1)
					{
						emptyIndex = nextIndex++;
						StateHolder empty = new StateHolder();
						empty.Payload = null;
						items.Add(empty);
						column.aqoa(true);
					}
					((object[])CellBuffer.Rows[row - 1])[field] = emptyIndex;
					continue;
				}
				object value = ReadCellValue(cell.tzq(), column, out isText);
				if (value == null)
				{
					if (emptyIndex == -1)
					{
						StateHolder empty = new StateHolder();
						empty.Payload = null;
						items.Add(empty);
						emptyIndex = nextIndex++;
						column.aqoa(true);
					}
					((object[])CellBuffer.Rows[row - 1])[field] = emptyIndex;
					continue;
				}
				// Text is keyed by its upper-case form while the payload keeps the first casing
				// seen. For example, a, A, b and a blank give the items [a, b, null] and the
				// indexes 0, 0, 1, 2.
				object found = isText ? valueIndexes[((string)value).ToUpper()] : valueIndexes[value];
				if (found != null)
				{
					((object[])CellBuffer.Rows[row - 1])[field] = (int)found;
					continue;
				}
				((object[])CellBuffer.Rows[row - 1])[field] = nextIndex;
				if (isText)
				{
					valueIndexes.Add(((string)value).ToUpper(), nextIndex++);
				}
				else
				{
					valueIndexes.Add(value, nextIndex++);
				}
				StateHolder item = new StateHolder();
				item.Payload = value;
				items.Add(item);
			}
			// When reading stopped short of LastIndex and aqoe() is false, an empty item is added
			// and record lastRow points at it.
			if (LastIndex > lastRow && !column.aqoe())
			{
				StateHolder empty = new StateHolder();
				empty.Payload = null;
				items.Add(empty);
				column.aqoa(true);
				((object[])CellBuffer.Rows[lastRow])[field] = items.Count - 1;
			}
			if (PreviousItems != null && field < PreviousItems.Count)
			{
				// Loaded items from the previous column at this position are placed after the new
				// items, so the new indexes stay valid.
				items.AddRange(GetColumnCells((ColumnInfo4)PreviousItems[field]));
			}
			column.aqmt = items;
			if (PreviousItems != null && field < PreviousItems.Count)
			{
				column.aqna = ((ColumnInfo4)PreviousItems[field]).aqna;
			}
			if (column.aqna != null)
			{
				column.aqnz(true);
			}
		}
		// Collected extra columns come after the fields, so their positions start at RowCount.
		for (int i = 0; i < extraColumns.Count; i++)
		{
			Columns.Add(extraColumns[i]);
		}
	}

	/// <summary>
	/// Returns at once if column is not among the first TotalCount entries. Otherwise it rebuilds a
	/// distinct item list from every field of every record and stores it on column.
	/// </summary>
	internal void SyncColumn(ColumnInfo4 column)
	{
		int index = 0;
		while (index < TotalCount)
		{
			if (Columns[index] == column)
			{
				break;
			}
			index++;
		}
		if (index == TotalCount)
		{
			return;
		}
		int emptyIndex = -1;
		int slot = column.aqog();
		Cell5 cell = null;
		ArrayList items = new ArrayList();
		Hashtable valueIndexes = new Hashtable();
		int nextIndex = 0;
		ColumnSegment segment = Segments[0];
		CellRange2 range = segment.akhe;
		int left = range.Left();
		int top = range.Top();
		Worksheet2 sheet = segment.akhd.lmx();
		bool isText = false;
		ArrayList[] blocks = new ArrayList[LastIndex];
		for (int row = 1; row <= LastIndex; row++)
		{
			for (int field = 0; field < range.Height(); field++)
			{
				cell = sheet.agpi(row + left, field + top);
				if (cell == null || cell.ValueKind() == StepKind.Blank)
				{
					if (emptyIndex == -1)
					{
						emptyIndex = nextIndex++;
						StateHolder empty = new StateHolder();
						empty.Payload = null;
						items.Add(empty);
					}
					continue;
				}
				object value = ReadCellValue(cell.tzq(), column, out isText);
				if (value == null)
				{
					if (emptyIndex == -1)
					{
						StateHolder empty = new StateHolder();
						empty.Payload = null;
						items.Add(empty);
						emptyIndex = nextIndex++;
					}
					continue;
				}
				object found = isText ? valueIndexes[((string)value).ToUpper()] : valueIndexes[value];
				if (found != null)
				{
					((object[])CellBuffer.Rows[row - 1])[field] = cell.tzq();
					continue;
				}
				if (isText)
				{
					valueIndexes.Add(((string)value).ToUpper(), nextIndex++);
				}
				else
				{
					valueIndexes.Add(value, nextIndex++);
				}
				StateHolder item = new StateHolder();
				item.Payload = value;
				items.Add(item);
			}
			// At 32767 items (short.MaxValue) or more, the item list is dropped and aqnw(true) is
			// set instead of aqnj(true).
			if (items.Count >= 32767)
			{
				column.aqnw(true);
				column.aqmt = null;
			}
			else
			{
				column.aqmt = items;
				column.aqnj(true);
			}
			for (int i = 0; i < CellBuffer.Rows.Count; i++)
			{
				((object[])CellBuffer.Rows[i])[slot] = blocks[i];
			}
		}
	}

	/// <summary>
	/// Returns without change when table or either of its lists is null. Otherwise it copies the
	/// labels without their nulls and checks that the index arrays are [segment][page].
	/// </summary>
	private void ApplyTable(TableDefinition table)
	{
		int stringKey = 2;
		if (table == null || table.tjx() == null || table.tka() == null)
		{
			return;
		}
		int segmentCount = Segments.Length;
		Labels = new string[table.tjx().Count][];
		for (int i = 0; i < table.tjx().Count; i++)
		{
			string[] source = (string[])table.tjx()[i];
			int count = source.Length;
			// Counts non-null labels first, so that Labels[i] is allocated at its exact size.
			for (int j = 0; j < source.Length; j++)
			{
				if (source[j] == null)
				{
					count--;
				}
			}
			Labels[i] = new string[count];
			int next = 0;
			for (int j = 0; j < source.Length; j++)
			{
				if (source[j] != null)
				{
					Labels[i][next++] = source[j];
				}
			}
		}
		// There must be exactly one index array per segment, or an ArgumentException is thrown.
		if (table.tka().Count != segmentCount)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
		}
		LabelIndexes = new int[segmentCount][];
		for (int i = 0; i < table.tka().Count; i++)
		{
			int[] indexes = (int[])table.tka()[i];
			if (indexes.Length != table.tjx().Count)
			{
				throw new ArgumentException("");
			}
			LabelIndexes[i] = new int[table.tjx().Count];
			for (int j = 0; j < indexes.Length; j++)
			{
				int value = indexes[j];
				// Indexes past the compacted label count become -1. For example, an index of 5
				// against 3 labels becomes -1.
				if (value != -1 && value >= Labels[j].Length)
				{
					value = -1;
				}
				LabelIndexes[i][j] = value;
			}
		}
	}

	/// <summary>
	/// Builds the items of page column page: one item per distinct label index used by any segment,
	/// in ascending index order, followed by one null item if any segment has -1.
	/// </summary>
	private void BuildLabelItems(int page, ColumnInfo4 column)
	{
		bool noBlank = true;
		Hashtable lookup = new Hashtable();
		ArrayList items = new ArrayList();
		int next = 0;
		int[] indexes = new int[LabelIndexes.Length];
		for (int i = 0; i < LabelIndexes.Length; i++)
		{
			indexes[i] = LabelIndexes[i][page];
		}
		int swap = 0;
		bool swapped = false;
		for (int i = 0; i < indexes.Length; i++)
		{
			swapped = false;
			for (int j = indexes.Length - 2; j >= i; j--)
			{
				if (indexes[j + 1] < indexes[j])
				{
					swap = indexes[j + 1];
					indexes[j + 1] = indexes[j];
					indexes[j] = swap;
					swapped = true;
				}
			}
			if (!swapped)
			{
				break;
			}
		}
		for (int i = 0; i < indexes.Length; i++)
		{
			int value = indexes[i];
			if (value == -1)
			{
				if (noBlank)
				{
					noBlank = false;
				}
				continue;
			}
			int j = 0;
			// Keeps only the first copy of each index. For example, [2, -1, 0, 2] sorts to [-1, 0,
			// 2, 2] and gives Labels[page][0], Labels[page][2] and null.
			while (j < i && value != indexes[j])
			{
				j++;
			}
			if (j != i)
			{
				continue;
			}
			lookup.Add(Labels[page][value], next++);
			StateHolder item = new StateHolder();
			item.Payload = Labels[page][value];
			items.Add(item);
		}
		if (!noBlank)
		{
			StateHolder blank = new StateHolder();
			blank.Payload = null;
			items.Add(blank);
		}
		column.aqmt = items;
		column.aqns(true);
	}

	/// <summary>
	/// Returns the value to store, sets isText for strings, and sets a type flag on column whenever
	/// that flag is still clear. The result is null only when value is null.
	/// </summary>
	internal static object ReadCellValue(object value, ColumnInfo4 column, out bool isText)
	{
		isText = false;
		if (value == null)
		{
			return null;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			if (!column.aqnr())
			{
				column.aqns(true);
			}
			return value;
		}
		if (typeCode == TypeCode.Int32)
		{
			if (!column.aqnm())
			{
				column.aqnh(true);
			}
			return value;
		}
		switch (typeCode)
		{
		case TypeCode.Double:
		{
			double number = (double)value;
			// Formats with the invariant culture and parses back; the reparsed value is what is
			// tested and returned.
			string text = number.ToString(CultureInfo.InvariantCulture);
			double parsed = double.Parse(text, CultureInfo.InvariantCulture);
			// Whole numbers set the aqnh flag and come back as int when they fit. For example, 3.0
			// returns int 3, 1e12 stays a double but still sets aqnh, and 2.5 sets aqnq.
			if ((parsed <= 2147483647.0 && parsed == (int)parsed) || Math.Ceiling(parsed) == parsed)
			{
				if (!column.aqnm())
				{
					column.aqnh(true);
				}
				if (parsed <= 2147483647.0 && parsed >= -2147483648.0)
				{
					return (int)parsed;
				}
				return parsed;
			}
			if (!column.aqnp())
			{
				column.aqnq(true);
			}
			return parsed;
		}
		case TypeCode.DateTime:
		{
			DateTime date = (DateTime)value;
			// Rounds to the nearest whole second, with exactly 500 ms rounding down. For example,
			// 10:00:00.700 becomes 10:00:01.
			if (date.Millisecond != 0)
			{
				if (date.Millisecond <= 500)
				{
					date = date.AddMilliseconds(-date.Millisecond);
				}
				else
				{
					date = date.AddMilliseconds(1000 - date.Millisecond);
				}
			}
			if (!column.aqnt())
			{
				column.aqnu(true);
			}
			return date;
		}
		case TypeCode.String:
		{
			isText = true;
			string text = (string)value;
			// Longer text is cut to its first 255 characters.
			if (text.Length > 255)
			{
				text = text.Substring(0, 255);
			}
			if (!column.aqnr())
			{
				column.aqns(true);
			}
			return text;
		}
		default:
			return value;
		}
	}

	/// <summary>
	/// Builds the consolidation layout: three fixed columns (row, header and value), then one
	/// column per page. Each record holds [row item, header item, cell value, page indexes...].
	/// </summary>
	internal void BuildColumns(string[] references)
	{
		int stringKey = 12;
		// Generates one page whose labels are a prefix plus a 1-based number, with segment i
		// pointing at label i. For example, 3 references give LabelIndexes [[0], [1], [2]].
		if (AutoPageFields)
		{
			int count = references.Length;
			string[] names = new string[count];
			LabelIndexes = new int[count][];
			for (int i = 0; i < count; i++)
			{
				names[i] = RecordTableEnumerator.b("", stringKey) + (i + 1);
				LabelIndexes[i] = new int[] { i };
			}
			Labels = new string[1][];
			Labels[0] = names;
		}
		int pageCount = Labels == null ? 0 : Labels.Length;
		// For example, one page gives RowCount = TotalCount = 4.
		RowCount = TotalCount = 3 + pageCount;
		Columns = new ArrayList(RowCount);
		ColumnInfo4 rowColumn = new ColumnInfo4(this, RecordTableEnumerator.b("", stringKey), true);
		Columns.Add(rowColumn);
		ColumnInfo4 headerColumn = new ColumnInfo4(this, RecordTableEnumerator.b("", stringKey), true);
		Columns.Add(headerColumn);
		ColumnInfo4 valueColumn = new ColumnInfo4(this, RecordTableEnumerator.b("", stringKey), false);
		Columns.Add(valueColumn);
		if (Labels != null)
		{
			for (int i = 0; i < Labels.Length; i++)
			{
				Columns.Add(new ColumnInfo4(this, RecordTableEnumerator.b("", stringKey) + (i + 1), true));
				BuildLabelItems(i, (ColumnInfo4)Columns[3 + i]);
			}
		}
		for (int i = 0; i < references.Length; i++)
		{
			Segments[i] = CreateSegment(references[i]);
			CellRange2 segmentRange = Segments[i].akhe;
			// LastIndex keeps adding to its current value. A segment 11 wide and 5 high adds 10 *
			// 4 = 40 records.
			LastIndex += (segmentRange.Width() - 1) * (segmentRange.Height() - 1);
		}
		CellBuffer = new CellBlockBuffer(this, LastIndex, RowCount);
		Hashtable rowLookup = new Hashtable();
		ArrayList rowItems = new ArrayList();
		rowColumn.aqmt = rowItems;
		int rowNext = 0;
		Hashtable headerLookup = new Hashtable();
		ArrayList headerItems = new ArrayList();
		headerColumn.aqmt = headerItems;
		int headerNext = 0;
		int record = 0;
		Cell5 cell = null;
		int itemIndex = 0;
		// headerBlank and rowBlank are set outside the segment loop, so all segments share a
		// single blank item in each column.
		int headerBlank = -1;
		int rowBlank = -1;
		bool isText = false;
		for (int segmentIndex = 0; segmentIndex < Segments.Length; segmentIndex++)
		{
			Worksheet2 sheet = Segments[segmentIndex].akhd.lmx();
			CellRange2 range = Segments[segmentIndex].akhe;
			int left = range.Left();
			int rows = range.Width() - 1;
			int top = range.Top();
			int columns = range.Height() - 1;
			ushort[] pages = null;
			if (LabelIndexes != null)
			{
				pages = new ushort[LabelIndexes[segmentIndex].Length];
				for (int p = 0; p < pages.Length; p++)
				{
					if (LabelIndexes[segmentIndex][p] != -1)
					{
						pages[p] = (ushort)LabelIndexes[segmentIndex][p];
					}
					else
					{
						// An entry of -1 is replaced by the last item index of column 3 +
						// segmentIndex, the position where BuildLabelItems puts its blank item.
						pages[p] = (ushort)(((ColumnInfo4)Columns[3 + segmentIndex]).aqmt.Count - 1);
					}
				}
			}
			// Header cells are keyed by their raw value, so, unlike LoadColumns, text that differs
			// only in case gives separate items.
			int[] headers = new int[columns];
			for (int c = 1; c <= columns; c++)
			{
				cell = sheet.agpo(left, top + c, false);
				if (cell.ValueKind() != StepKind.Blank)
				{
					object value = ReadCellValue(cell.tzq(), headerColumn, out isText);
					if (value != null)
					{
						object found = headerLookup[value];
						if (found != null)
						{
							itemIndex = (int)found;
						}
						else
						{
							itemIndex = headerNext;
							headerLookup.Add(value, headerNext++);
							StateHolder item = new StateHolder();
							item.Payload = value;
							headerItems.Add(item);
						}
						headers[c - 1] = itemIndex;
					}
					else
					{
						if (headerBlank == -1)
						{
							StateHolder blank = new StateHolder();
							blank.Payload = null;
							headerItems.Add(blank);
							headerBlank = headerNext++;
						}
						headers[c - 1] = headerBlank;
					}
				}
				else
				{
					if (headerBlank == -1)
					{
						StateHolder blank = new StateHolder();
						blank.Payload = null;
						headerItems.Add(blank);
						headerBlank = headerNext++;
					}
					headers[c - 1] = headerBlank;
				}
			}
			for (int r = 1; r <= rows; r++)
			{
				cell = sheet.agpo(r + left, top, false);
				if (cell.ValueKind() != StepKind.Blank)
				{
					object value = ReadCellValue(cell.tzq(), rowColumn, out isText);
					if (value != null)
					{
						object found = rowLookup[value];
						if (found != null)
						{
							itemIndex = (int)found;
						}
						else
						{
							itemIndex = rowNext;
							rowLookup.Add(value, rowNext++);
							StateHolder item = new StateHolder();
							item.Payload = value;
							rowItems.Add(item);
						}
					}
					else
					{
						if (rowBlank == -1)
						{
							rowBlank = rowNext++;
							StateHolder blank = new StateHolder();
							blank.Payload = null;
							rowItems.Add(blank);
						}
						itemIndex = rowBlank;
					}
				}
				else
				{
					if (rowBlank == -1)
					{
						StateHolder blank = new StateHolder();
						blank.Payload = null;
						rowItems.Add(blank);
						rowBlank = rowNext++;
					}
					itemIndex = rowBlank;
				}
				// Each data cell of a row becomes one record, so the record total matches the
				// LastIndex sum computed above.
				for (int c = 0; c < columns; c++)
				{
					object[] entry = (object[])CellBuffer.Rows[record];
					entry[0] = itemIndex;
					entry[1] = headers[c];
					cell = sheet.agpi(r + left, top + c + 1);
					if (cell != null)
					{
						entry[2] = cell.tzq();
					}
					else
					{
						entry[2] = null;
					}
					for (int p = 0; p < pages.Length; p++)
					{
						entry[3 + p] = (int)pages[p];
					}
					record++;
				}
			}
		}
	}

	internal bool IsFrozen
	{
		get
		{
			return HasFlag(4);
		}
		set
		{
			SetFlag(value, 4);
		}
	}

	/// <summary>
	/// Clears the bits in mask, then sets them if value is true. For example, Flags 37 with
	/// SetFlag(false, 4) becomes 33.
	/// </summary>
	internal void SetFlag(bool value, int mask)
	{
		Flags &= (ushort)~mask;
		Flags = (ushort)(Flags | (value ? (ushort)mask : 0));
	}

	internal bool HasFlag(int mask)
	{
		return (Flags & mask) != 0;
	}

	/// <summary>
	/// 12 covers the index and mode records of 6 bytes each that ToBytes writes first. A worksheet
	/// table without Segments returns -1, which makes ToBytes return null.
	/// </summary>
	internal int RecordLength
	{
		get
		{
			int stringKey = 6;
			int length = 12;
			ColumnMode mode = Mode;
			if (mode == ColumnMode.Worksheet)
			{
				if (Segments == null)
				{
					return -1;
				}
				length += Segments[0].akhk();
			}
			else if (mode == ColumnMode.Consolidation)
			{
				length += DataLength;
			}
			else
			{
				throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
			}
			return length;
		}
	}

	internal void WriteTo(RecordWriter5 writer)
	{
		// Stored raw records replace every generated record.
		if (Pending != null)
		{
			for (int i = 0; i < Pending.Count; i++)
			{
				writer.abps((byte[])Pending[i]);
			}
			return;
		}
		byte[] data = ToBytes();
		if (data != null)
		{
			writer.abps(data);
		}
		// With no entries in Writer, the table itself is passed to BinaryHelper.akdf.
		if (Writer.Count <= 0)
		{
			BinaryHelper.akdf(writer, this);
			return;
		}
		for (int i = 0; i < Writer.Count; i++)
		{
			BinaryHelper.akdf(writer, Writer.geb(i));
		}
	}

	internal byte[] ToBytes()
	{
		int stringKey = 8;
		if (RecordLength < 0)
		{
			return null;
		}
		// The buffer is exactly RecordLength bytes, so each writer's return value must match the
		// size counted in RecordLength and DataLength.
		byte[] buffer = new byte[RecordLength];
		int offset = 0;
		offset += WriteIndex(buffer, offset, Position);
		offset += WriteMode(buffer, offset, Mode);
		ColumnMode mode = Mode;
		if (mode == ColumnMode.Worksheet)
		{
			offset += Segments[0].akhj(buffer, offset);
		}
		else if (mode == ColumnMode.Consolidation)
		{
			offset += WriteBody(buffer, offset);
		}
		else
		{
			throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
		}
		return buffer;
	}

	internal void WriteRecords(MemoryStream stream)
	{
		RecordWriter5 writer = new RecordWriter5(stream);
		if (ExtraRecords != null)
		{
			foreach (byte[] data in ExtraRecords)
			{
				writer.abps(data);
			}
			return;
		}
		// Order: layout and view records, then per child token its name, style and format, width,
		// row and sheet records, then column records, CellBuffer, and a final abps(10).
		LayoutRecordWriter layoutWriter = new LayoutRecordWriter(this);
		layoutWriter.__n5feceb66ffc86f38d952786c(writer);
		ViewRecordWriter viewWriter = new ViewRecordWriter(this);
		viewWriter.__n5feceb66ffc86f38d952786c(writer);
		if (ChildRecords != null)
		{
			foreach (CellReferenceToken token in ChildRecords)
			{
				NameRecordWriter nameWriter = new NameRecordWriter(token);
				nameWriter.__n5feceb66ffc86f38d952786c(writer);
				if (token.akgw != null)
				{
					for (int i = 0; i < token.akgw.Count; i++)
					{
						ColumnInfo styleInfo = token.akgw.qkk(i);
						StyleRecordWriter styleWriter = new StyleRecordWriter(styleInfo);
						styleWriter.__n5feceb66ffc86f38d952786c(writer);
						for (int j = 0; j < styleInfo.aqmp().Count; j++)
						{
							CollectionItem item = styleInfo.aqmp().awxf(j);
							FormatRecordWriter formatWriter = new FormatRecordWriter(item);
							formatWriter.__n5feceb66ffc86f38d952786c(writer);
						}
					}
				}
				ColumnWidthWriter widthWriter = new ColumnWidthWriter(token.akgy);
				widthWriter.__n5feceb66ffc86f38d952786c(writer);
				if (token.akgy.aong != null)
				{
					for (int i = 0; i < token.akgy.aong.Count; i++)
					{
						CellArray cells = (CellArray)token.akgy.aong[i];
						RowRecordWriter rowWriter = new RowRecordWriter(cells);
						rowWriter.__n5feceb66ffc86f38d952786c(writer);
						// The first four bytes hold 245, 0, 2, 0. Bytes 4 and 5 of the same array
						// are overwritten with each jtn value, in BitConverter byte order, before
						// every write.
						byte[] record = new byte[6];
						record[0] = 245;
						record[2] = 2;
						for (int j = 0; j < cells.jtn.Count; j++)
						{
							Array.Copy(BitConverter.GetBytes((ushort)(int)cells.jtn[j]), 0, record, 4, 2);
							writer.abps(record);
						}
					}
				}
				SheetRecordWriter sheetWriter = new SheetRecordWriter(token);
				sheetWriter.__n5feceb66ffc86f38d952786c(writer);
			}
		}
		if (Columns != null)
		{
			for (int i = 0; i < Columns.Count; i++)
			{
				ColumnInfo4 column = (ColumnInfo4)Columns[i];
				column.aqnx(writer);
			}
		}
		if (CellBuffer != null)
		{
			CellBuffer.WriteRecord(writer);
		}
		writer.abps(10);
	}

	/// <summary>
	/// Must match what WriteBody writes: 10 for the dimension record, each segment's akhk(), 4 + 2
	/// per entry for each index array (or 4 per segment when there are none), and per page 6 plus 6
	/// + bbix per label. For example, two segments with one page index each add 6 + 6 = 12.
	/// </summary>
	internal int DataLength
	{
		get
		{
			int length = 10;
			for (int i = 0; i < Segments.Length; i++)
			{
				length += Segments[i].akhk();
			}
			if (LabelIndexes != null)
			{
				for (int i = 0; i < LabelIndexes.Length; i++)
				{
					length += 4 + 2 * LabelIndexes[i].Length;
				}
			}
			else
			{
				length += 4 * Segments.Length;
			}
			if (Labels != null)
			{
				for (int i = 0; i < Labels.Length; i++)
				{
					int count = Labels[i].Length;
					length += 6;
					for (int j = 0; j < count; j++)
					{
						length += 6 + TextHelper2.bbix(Labels[i][j]);
					}
				}
			}
			return length;
		}
	}

	/// <summary>
	/// Adds Width() - 1 for each segment that has a range; segments with a null range are skipped.
	/// </summary>
	internal int CellCount
	{
		get
		{
			int count = 0;
			if (Segments == null)
			{
				return 0;
			}
			ColumnSegment[] segments = Segments;
			for (int i = 0; i < segments.Length; i++)
			{
				ColumnSegment segment = segments[i];
				if (segment.akhe != null)
				{
					count += segment.akhe.Width() - 1;
				}
			}
			return count;
		}
	}

	/// <summary>
	/// Gives the reference string of each segment; CopyFrom uses these to rebuild a consolidation
	/// table.
	/// </summary>
	internal string[] GetSegmentReferences()
	{
		if (Segments == null)
		{
			return null;
		}
		string[] references = new string[Segments.Length];
		for (int i = 0; i < Segments.Length; i++)
		{
			references[i] = Segments[i].akhj();
		}
		return references;
	}

	/// <summary>
	/// Order: dimensions, segments, index records, then labels when Labels is set. Returns the
	/// number of bytes written.
	/// </summary>
	internal int WriteBody(byte[] buffer, int offset)
	{
		int start = offset;
		offset += WriteDimensions(buffer, offset);
		for (int i = 0; i < Segments.Length; i++)
		{
			offset += Segments[i].akhj(buffer, offset);
		}
		offset += WriteColumnWidths(buffer, offset);
		if (Labels != null)
		{
			offset += WriteColumnNames(buffer, offset);
		}
		return offset - start;
	}

	internal int WriteDimensions(byte[] buffer, int offset)
	{
		// The low bits hold the page count and 32768 marks AutoPageFields. For example, one auto
		// page gives 32769, which is -32767 as a short and is written as the bytes 1 and 128.
		short options = (short)(Labels.Length | (AutoPageFields ? 32768 : 0));
		buffer[offset++] = 208;
		buffer[offset++] = 0;
		buffer[offset++] = 6;
		buffer[offset++] = 0;
		// After the 4-byte header come three shorts: the segment count, the index array count and
		// the options.
		Array.Copy(BitConverter.GetBytes((short)Segments.Length), 0, buffer, offset, 2);
		Array.Copy(BitConverter.GetBytes((short)LabelIndexes.Length), 0, buffer, offset + 2, 2);
		Array.Copy(BitConverter.GetBytes(options), 0, buffer, offset + 4, 2);
		return 10;
	}

	internal int WriteColumnWidths(byte[] buffer, int offset)
	{
		int start = offset;
		// Each index array becomes a record of 210, 0, its length (count * 2), then each index as
		// a short, with -1 written as 0xFFFF. For example, count 2 takes 8 bytes.
		if (LabelIndexes != null)
		{
			for (int i = 0; i < LabelIndexes.Length; i++)
			{
				buffer[offset++] = 210;
				buffer[offset++] = 0;
				int count = LabelIndexes[i].Length;
				Array.Copy(BitConverter.GetBytes((short)(count * 2)), 0, buffer, offset, 2);
				offset += 2;
				for (int j = 0; j < count; j++)
				{
					Array.Copy(BitConverter.GetBytes((short)LabelIndexes[i][j]), 0, buffer, offset, 2);
					offset += 2;
				}
			}
			return offset - start;
		}
		// Without index arrays, each segment gets a 4-byte record with a zero length.
		for (int i = 0; i < Segments.Length; i++)
		{
			buffer[offset++] = 210;
			buffer[offset++] = 0;
			buffer[offset++] = 0;
			buffer[offset++] = 0;
		}
		return offset - start;
	}

	internal int WriteColumnNames(byte[] buffer, int offset)
	{
		int start = offset;
		// Each page gets a count record followed by its labels, each written by ColumnInfo4.aqnx.
		for (int i = 0; i < Labels.Length; i++)
		{
			int count = Labels[i].Length;
			offset += WriteCount(buffer, offset, count);
			for (int j = 0; j < count; j++)
			{
				offset += ColumnInfo4.aqnx(buffer, offset, Labels[i][j]);
			}
		}
		return offset - start;
	}

	/// <summary>
	/// Writes a 4-byte header of type byte, 0, length 2, 0, then a short, and returns 6. WriteIndex
	/// and WriteMode use the same layout.
	/// </summary>
	internal static int WriteCount(byte[] buffer, int offset, int count)
	{
		buffer[offset++] = 209;
		buffer[offset++] = 0;
		buffer[offset++] = 2;
		buffer[offset++] = 0;
		Array.Copy(BitConverter.GetBytes((short)count), 0, buffer, offset, 2);
		return 6;
	}

	internal static int WriteIndex(byte[] buffer, int offset, int index)
	{
		buffer[offset++] = 213;
		buffer[offset++] = 0;
		buffer[offset++] = 2;
		buffer[offset++] = 0;
		// Values above 32767 wrap when cast to short.
		Array.Copy(BitConverter.GetBytes((short)index), 0, buffer, offset, 2);
		return 6;
	}

	internal static int WriteMode(byte[] buffer, int offset, ColumnMode mode)
	{
		buffer[offset++] = 227;
		buffer[offset++] = 0;
		buffer[offset++] = 2;
		buffer[offset++] = 0;
		Array.Copy(BitConverter.GetBytes((short)(byte)mode), 0, buffer, offset, 2);
		return 6;
	}

	/// <summary>
	/// Returns [target, workbook], or [table, workbook, firstIndex, lastIndex] for a table column
	/// range; CreateSegment tells the two apart by Length. Throws when nothing matches.
	/// </summary>
	internal static object[] ResolveReference(SheetContext3 context, string reference)
	{
		int stringKey = 16;
		string[] parts = TextHelper2.bbim(reference);
		string sheetName = parts[0];
		string address = parts[1];
		Workbook2 book = null;
		if (sheetName != null)
		{
			book = context.tbj(sheetName);
		}
		object target = null;
		object[] result = new object[2];
		// A direct match from tbs is returned before any table is scanned.
		CellEntry2 entry = context.tbs(address);
		if (entry != null)
		{
			result[0] = entry;
			result[1] = book;
			return result;
		}
		object[] tableResult = new object[4];
		for (int i = 0; i < context.Count; i++)
		{
			Workbook2 sheetBook = context.tbz(i);
			if (sheetBook.lnz().Count <= 0)
			{
				continue;
			}
			for (int j = 0; j < sheetBook.lnz().Count; j++)
			{
				CellEntry2 table = sheetBook.lnz().tkr(j);
				if (address.Length < table.qsm().Length)
				{
					continue;
				}
				if (address.IndexOf(':') == -1)
				{
					continue;
				}
				if (!address.EndsWith(RecordTableEnumerator.b("", stringKey)))
				{
					continue;
				}
				// The replacements are stored back into address, so they carry over to the tables
				// checked after this one.
				address = address.Replace(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey)).Replace(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
				string prefix = address.Substring(0, table.qsm().Length);
				if (!(prefix == table.qsm()))
				{
					continue;
				}
				int separator = address.IndexOf(':');
				// Skips two characters after the prefix and one before ':'. For example, prefix
				// length 5 and ':' at 12 give Substring(7, 4).
				string firstName = address.Substring(prefix.Length + 2, separator - prefix.Length - 3);
				// Skips two characters after ':' and drops the last two. For example, length 20
				// and ':' at 12 give Substring(14, 4).
				string lastName = address.Substring(separator + 2, address.Length - separator - 4);
				int firstIndex = table.qre().atsz(firstName);
				int lastIndex = table.qre().atsz(lastName);
				if (firstIndex == -1 || lastIndex == -1)
				{
					continue;
				}
				tableResult[0] = table;
				tableResult[1] = table.qrn().Workbook();
				tableResult[2] = firstIndex;
				tableResult[3] = lastIndex;
				return tableResult;
			}
		}
		// A sheet index of -1 is passed when the reference names no sheet or the sheet was not
		// found.
		int sheetIndex = book == null ? -1 : book.lpi();
		target = TextHelper2.bbin(context, sheetIndex, address.ToCharArray());
		if (target == null)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
		}
		result[0] = target;
		result[1] = book;
		return result;
	}
}
