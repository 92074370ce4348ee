/*
 * Builds and serializes a pivot-table cache. It reads either one worksheet range or several
 * consolidation ranges, deduplicates each column's values into per-field item lists
 * (FieldCache.arrayList_0) and fills a PivotCellGrid whose rows hold item indexes for each source
 * row. The full constructor picks the build path from DataSourceCode: const_0 goes through
 * InitializeFromRange, and const_2 through LoadPageItems and then InitializeFromSources. Later
 * calls keep the shared fieldEntries, sources and cellGrid in step: they shift source ranges when
 * rows change, add calculated fields, and write records through BuildRecordBytes, WriteRecords or
 * SaveTo. RecordSize and PayloadSize must agree byte for byte with the Write* methods, because the
 * output buffer is allocated from their results.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
internal class PivotTableCache
{
	/// <summary>
	/// Owning collection; its Owner workbook supplies formula parsing, worksheet enumeration and
	/// the compound storage used when raw data is copied.
	/// </summary>
	internal EntryCollection host;

	/// <summary>
	/// Chooses both the build path (const_2 consolidation, const_0 single range) and the record
	/// layout; const_1 matters only in WriteRecords, where it allows savedRecords to be written
	/// after the built bytes.
	/// </summary>
	internal DataSourceCode sourceType;

	/// <summary>
	/// One entry per source name; the single-range paths only ever fill index 0.
	/// </summary>
	internal PivotSource[] sources;

	/// <summary>
	/// Page field item names, one array per page field, with null names already removed by
	/// LoadPageItems or generated as item1..itemN.
	/// </summary>
	internal string[][] itemNames;

	/// <summary>
	/// For each source, one entry per page field holding an index into that page's itemNames, or -1
	/// for no selection.
	/// </summary>
	internal int[][] itemIndexes;

	internal bool generatedItems;

	/// <summary>
	/// Passed to NormalizeValue; while true, text longer than 255 characters is cut to 255,
	/// otherwise the field's bool_1 is set and the text is kept whole.
	/// </summary>
	internal bool truncateStrings = true;

	/// <summary>
	/// Number of columns each cellGrid row holds: the source column count in range mode, 3 plus the
	/// page count in consolidation mode.
	/// </summary>
	internal int itemCount;

	/// <summary>
	/// itemCount plus the carried-over calculated or grouped entries that CollectEntries finds.
	/// </summary>
	internal int fieldCount;

	/// <summary>
	/// Data rows below the header; in consolidation mode the sum over sources of (rows - 1) *
	/// (columns - 1).
	/// </summary>
	internal int valueCount;

	/// <summary>
	/// Bit set read through HasFlag and changed through SetFlag; the full constructor gives it a
	/// fixed starting value and CopyFrom copies it.
	/// </summary>
	internal ushort flags;

	internal int revision;

	internal PivotCellGrid cellGrid;

	internal int rowIndex;

	internal ArrayList fieldEntries;

	/// <summary>
	/// The field list as it stood before a range rebuild, kept so that checked items, item order
	/// and grouping can be carried into the new fields.
	/// </summary>
	internal ArrayList previousEntries;

	internal int cacheIndex;

	internal DateTime lastRefresh;

	internal Worksheet4 sheet;

	internal string tag = "Spire";

	internal string formatVersion = "3";

	internal int index;

	internal int defaultWidth = 2730;

	internal int unsetIndex = -1;

	/// <summary>
	/// Enumerated as CalculatedField objects by SaveTo; null means none are written.
	/// </summary>
	internal ChangeTracker fieldInfos;

	/// <summary>
	/// Stored record byte arrays; when set, WriteRecords writes them verbatim and skips everything
	/// else, and CopyFrom copies them instead of rebuilding.
	/// </summary>
	internal ArrayList rawData;

	/// <summary>
	/// Records written after the cache body; when empty, WriteRecords writes RecordHelper.smethod_7
	/// output in their place.
	/// </summary>
	internal RecordList extensions;

	private bool showAllItems;

	private bool showSubtotals;

	private bool compactLayout;

	private bool outlineLayout;

	private bool showError;

	internal string sourceName;

	/// <summary>
	/// Cleared by InitializeFromNamedRange when a reused cache is dropped.
	/// </summary>
	internal Hashtable keyMap;

	/// <summary>
	/// Set when CopyFrom shares another cache's package data instead of rebuilding;
	/// InitializeFromNamedRange clears it again.
	/// </summary>
	internal bool reuseCache;

	/// <summary>
	/// Matched by substring against CacheRecord.string_1 to find the record
	/// InitializeFromNamedRange removes.
	/// </summary>
	internal string filterName;

	/// <summary>
	/// When set, SaveTo writes only these records; WriteRecords writes them after the built bytes
	/// only for const_1 sources.
	/// </summary>
	internal ArrayList savedRecords;

	private int styleId = 3;

	private int level = 3;

	private bool autoFormat;

	private bool visible;

	internal string label;

	private string displayName;

	/// <summary>
	/// The four bounds are filled from the source area by InitializeFromRange and
	/// InitializeFromNamedRange.
	/// </summary>
	internal int firstRow;

	internal int lastRow;

	internal int firstColumn;

	internal int lastColumn;

	/// <summary>
	/// Set by GetOrAddEntry to the last field entry; GetItemText and AppendItemText read its
	/// reference list, so they must run after it.
	/// </summary>
	internal FieldCache currentEntry;

	/// <summary>
	/// True when raw record bytes were loaded; such a cache is written and copied from those bytes
	/// rather than from its fields and grid.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasRawData()
	{
		return this.rawData != null;
	}

	/// <summary>
	/// Builds a cache straight from source names: const_2 reads consolidation ranges, const_0 reads
	/// the first name as a single range, and any other code throws ArgumentException before
	/// extensions is created.
	/// </summary>
	internal PivotTableCache(EntryCollection collection, DataSourceCode sourceCode, string[] sourceNames, Options options, bool generateItems, int cacheId, Worksheet4 worksheet)
	{
		this.host = collection;
		this.sourceType = sourceCode;
		this.sources = new PivotSource[sourceNames.Length];
		this.flags = 37;
		this.rowIndex = 0;
		this.cacheIndex = cacheId;
		this.lastRefresh = default(DateTime);
		this.sheet = worksheet;
		this.generatedItems = generateItems;
		switch (this.sourceType)
		{
		// Page items from options must be loaded first because InitializeFromSources reads
		// itemNames and itemIndexes; with generateItems it makes its own, so options are ignored.
		case DataSourceCode.const_2:
			if (!generateItems)
			{
				this.LoadPageItems(options);
			}
			this.InitializeFromSources(sourceNames);
			break;
		case DataSourceCode.const_0:
			this.InitializeFromRange(sourceNames[0]);
			break;
		default:
			throw new ArgumentException("Unsupported PivotTable source type.");
		}
		this.extensions = new RecordList();
		// Timestamp records are added to extensions only after the build; if any exist,
		// WriteRecords writes them in place of the smethod_7 fallback.
		this.extensions.AddTimestampRecords(this);
	}

	/// <summary>
	/// Shell for a cache filled in later; sources, fieldEntries and cellGrid stay null until set
	/// elsewhere.
	/// </summary>
	internal PivotTableCache(EntryCollection collection, int cacheId, Worksheet4 worksheet)
	{
		this.host = collection;
		this.cacheIndex = cacheId;
		this.sheet = worksheet;
		this.lastRefresh = default(DateTime);
		this.extensions = new RecordList();
		this.extensions.AddTimestampRecords(this);
	}

	/// <summary>
	/// Smallest shell: extensions gets no timestamp records here, so WriteRecords uses the
	/// RecordHelper.smethod_7 fallback unless records are added later.
	/// </summary>
	internal PivotTableCache(EntryCollection collection)
	{
		this.host = collection;
		this.lastRefresh = default(DateTime);
		this.extensions = new RecordList();
	}

	/// <summary>
	/// Copies another cache in one of three ways, checked in order. First come raw bytes plus their
	/// stored stream. Next is a shared package, used when the other cache is flagged reuseCache and
	/// both sit under the same method_34 object. Otherwise the cache is rebuilt fully from the
	/// other cache's source names.
	/// </summary>
	internal void CopyFrom(PivotTableCache other)
	{
		if (other.rawData != null)
		{
			this.rawData = new ArrayList();
			for (int i = 0; i < other.rawData.Count; i++)
			{
				this.rawData.Add(other.rawData[i]);
			}
			// The workbook's compound file and its "_SX_DB_CUR" storage are created on demand so
			// the copied stream has somewhere to go.
			if (this.host.Owner.method_16() == null)
			{
				this.host.Owner.method_17(new CompoundFile(Workbook3.guid_0));
			}
			OleStorageEntry storage = this.host.Owner.method_16().method_13().method_4("_SX_DB_CUR");
			if (storage == null)
			{
				storage = new OleStorageEntry(new Guid("00000000-0000-0000-0000-000000000000"));
				this.host.Owner.method_16().method_13().method_1("_SX_DB_CUR", storage);
			}
			// Streams inside the storage are named from each cache's index, so the other cache's
			// stream is read under its index and written under this one's; a missing stream is
			// skipped.
			string text = IndexFormatter.smethod_34(this.cacheIndex);
			MemoryStream memoryStream = other.host.Owner.method_16().method_13().method_4("_SX_DB_CUR").method_2(IndexFormatter.smethod_34(other.cacheIndex));
			if (memoryStream != null)
			{
				storage.method_0(text, memoryStream);
			}
			return;
		}
		this.sourceType = other.sourceType;
		if (other.sources != null)
		{
			this.sources = new PivotSource[other.sources.Length];
			for (int i = 0; i < this.sources.Length; i++)
			{
				this.sources[i] = new PivotSource(this);
				this.sources[i].string_0 = other.sources[i].string_0;
				this.sources[i].class1583_0 = this.sheet;
			}
		}
		this.flags = other.flags;
		this.rowIndex = 0;
		this.lastRefresh = other.lastRefresh;
		this.generatedItems = other.generatedItems;
		// Sharing copies references to the package's memoryStream_0, class888_0 and arrayList_1
		// and adopts the other cache index, so both caches then point at the same stored data; no
		// fields or grid are built.
		if (other.reuseCache && this.host.Owner.method_34() == other.host.Owner.method_34())
		{
			if (this.host.Owner.method_34().package == null)
			{
				this.host.Owner.method_34().package = new ExtendedData(this.host.Owner.method_34());
				this.host.Owner.method_34().package.class2795_0 = new ExtraInfo();
			}
			this.host.Owner.method_34().package.class2795_0.memoryStream_0 = other.host.Owner.method_34().package.class2795_0.memoryStream_0;
			this.host.Owner.method_34().package.class2795_0.class888_0 = other.host.Owner.method_34().package.class2795_0.class888_0;
			this.host.Owner.method_34().package.class2783_0.arrayList_1 = other.host.Owner.method_34().package.class2783_0.arrayList_1;
			this.cacheIndex = other.cacheIndex;
			this.reuseCache = true;
			return;
		}
		switch (this.sourceType)
		{
		case DataSourceCode.const_2:
			// Item names and indexes are shared by reference before InitializeFromSources rebuilds
			// the fields and grid from the other's source names.
			this.itemNames = other.itemNames;
			this.itemIndexes = other.itemIndexes;
			this.generatedItems = other.generatedItems;
			this.InitializeFromSources(other.GetSourceNames());
			break;
		case DataSourceCode.const_0:
			if (other.sources != null)
			{
				// InitializeFromSource stores each result in sources[0], so with several sources
				// the last one stays.
				for (int i = 0; i < other.sources.Length; i++)
				{
					this.InitializeFromSource(other.sources[i].method_1());
				}
			}
			break;
		default:
			throw new ArgumentException("Unsupported PivotTable source type.");
		}
		// The new list holds the same FieldCache objects as the other cache, replacing whatever
		// the rebuild produced.
		this.fieldEntries = new ArrayList(other.fieldEntries.Count);
		for (int i = 0; i < other.fieldEntries.Count; i++)
		{
			this.fieldEntries.Add(other.fieldEntries[i]);
		}
		// cellGrid finishes as the other cache's grid object; the newly constructed grid is
		// replaced at once.
		this.cellGrid = new PivotCellGrid(this);
		this.cellGrid = other.cellGrid;
	}

	/// <summary>
	/// Returns the position of a reference to the field called name in the last field's reference
	/// list. If the field exists but is not referenced yet, a reference is added; -1 means no field
	/// has that name. Names compare upper-cased, and a leading quote drops the first and last
	/// characters, so "'sales'" and "SALES" both match a field named Sales.
	/// </summary>
	internal int GetOrAddEntry(string name)
	{
		ArrayList entries = this.fieldEntries;
		string text = name.ToUpper();
		if (text != null && text[0] == '\'')
		{
			text = text.Substring(1, text.Length - 2);
		}
		// The last entry is taken as the one holding the references and is remembered for
		// GetItemText and AppendItemText.
		this.currentEntry = (FieldCache)this.fieldEntries[this.fieldEntries.Count - 1];
		ArrayList references = this.currentEntry.arrayList_1;
		int result = -1;
		for (int i = 0; i < references.Count; i++)
		{
			PivotItemRef itemRef = (PivotItemRef)references[i];
			if (((FieldCache)entries[(int)itemRef.ushort_1]).string_0.ToUpper().Equals(text))
			{
				result = i;
				break;
			}
		}
		// A new reference goes at the end, so its position equals the list count before adding;
		// e.g. with 2 references the new one returns 2.
		if (result == -1)
		{
			for (int i = 0; i < entries.Count; i++)
			{
				if (((FieldCache)entries[i]).string_0.ToUpper().Equals(text))
				{
					result = references.Count;
					references.Add(new PivotItemRef((ushort)i));
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Adds a formula field and pushes it to every pivot table, on any worksheet, whose cache is
	/// this one. The name must differ exactly (case-sensitive) from every existing field name, or
	/// FormulaException is thrown before anything changes.
	/// </summary>
	internal void AddCalculatedField(string name, string formula)
	{
		for (int i = 0; i < this.fieldEntries.Count; i++)
		{
			FieldCache entry = (FieldCache)this.fieldEntries[i];
			if (entry.string_0 != null && entry.string_0 == name)
			{
				throw new FormulaException(ErrorCode2.const_10, "Invalid calculated field name,it could not be same as the previous field name.");
			}
		}
		FieldCache field = new FieldCache(this, name, formula);
		this.fieldEntries.Add(field);
		this.fieldCount++;
		Workbook3 workbook = this.host.Owner;
		// The workbook points at this cache only while the formula is parsed, then is reset to
		// null, so this parse sees this cache's fields and later parses do not.
		workbook.method_7(this);
		field.byte_0 = workbook.method_92().method_3(formula, 0, 0, AnchorSide.Code0, WrapMode4.Code1, false, false);
		workbook.method_7(null);
		foreach (Worksheet4 worksheet in this.host.Owner)
		{
			if (worksheet.class1629_0 != null && worksheet.class1629_0.Count != 0)
			{
				for (int i = 0; i < worksheet.class1629_0.Count; i++)
				{
					if (worksheet.class1629_0.method_24(i).class1603_0 == this)
					{
						worksheet.class1629_0.method_24(i).method_45().method_0(field);
						// Besides the new field, other entries reporting method_20 that the table
						// does not yet have by name are added too.
						for (int i2 = 0; i2 < this.fieldEntries.Count; i2++)
						{
							FieldCache other = (FieldCache)this.fieldEntries[i2];
							if (other.method_20() && other != field && worksheet.class1629_0.method_24(i).method_45().method_17(other.string_0) == null)
							{
								worksheet.class1629_0.method_24(i).method_45().method_0(other);
							}
						}
					}
				}
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Index()
	{
		return this.index;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Index(int value)
	{
		this.index = value;
	}

	/// <summary>
	/// Marks the field's type flags from its item values: double sets method_13, int or decimal
	/// method_11, string method_15 and null method_32. Flags are only set to true here, never
	/// cleared, and other types set nothing.
	/// </summary>
	internal void DetectValueTypes(int fieldIndex)
	{
		FieldCache field = (FieldCache)this.fieldEntries[fieldIndex];
		for (int i = 0; i < field.arrayList_0.Count; i++)
		{
			CacheValue value = (CacheValue)field.arrayList_0[i];
			if (value.object_0 is double)
			{
				field.method_13(true);
			}
			else if (value.object_0 is int || value.object_0 is decimal)
			{
				field.method_11(true);
			}
			else if (value.object_0 is string)
			{
				field.method_15(true);
			}
			else if (value.object_0 == null)
			{
				field.method_32(true);
			}
		}
	}

	/// <summary>
	/// Turns a source name into a PivotSource whose class1563_0 holds the cell range and
	/// class1583_0 its worksheet. ResolveDataSource returns a named formula, a table or a plain
	/// area; a name with no sheet part falls back to this cache's sheet. Unresolvable names throw
	/// ArgumentException.
	/// </summary>
	internal PivotSource CreateSource(string name)
	{
		PivotSource source = new PivotSource(this, this.sheet, name);
		object[] resolved = PivotTableCache.ResolveDataSource(this.host.Owner, name);
		object data = resolved[0];
		Worksheet4 worksheet = (Worksheet4)resolved[1];
		if (worksheet == null && this.sheet != null)
		{
			worksheet = this.sheet;
		}
		// For a named formula the worksheet comes from the resolved range itself, and the range
		// takes the formula's name.
		if (data is CellFormula2)
		{
			source.class1563_0 = ((CellFormula2)data).method_61();
			if (source.class1563_0 == null)
			{
				throw new ArgumentException("Invalid pivot table data source");
			}
			worksheet = source.class1563_0.Workbook();
			source.class1563_0.SetNameUnchecked(((CellFormula2)data).method_22());
		}
		else if (data is ListObject2)
		{
			ListObject2 table = (ListObject2)data;
			CellArea2 area = default(CellArea2);
			// A four-element result carries column bounds from a structured reference such as
			// Tbl[[A]:[C]]; these replace the table's own left and right columns, while rows still
			// span the whole table.
			if (resolved.Length > 2)
			{
				area.StartRow = table.GetTop();
				area.EndRow = table.GetBottom();
				area.StartColumn = (int)resolved[2];
				area.EndColumn = (int)resolved[3];
			}
			else
			{
				area.StartRow = table.GetTop();
				area.EndRow = table.GetBottom();
				area.StartColumn = table.GetLeft();
				area.EndColumn = table.GetRight();
			}
			if (worksheet != null && worksheet.method_10() != null)
			{
				source.class1563_0 = worksheet.method_10().GetRange(area.StartRow, area.StartColumn, area.EndRow - area.StartRow + 1, area.EndColumn - area.StartColumn + 1);
			}
			if (source.class1563_0 == null)
			{
				throw new ArgumentException("Invalid table data source");
			}
			worksheet = source.class1563_0.Workbook();
			// The range is named after the full reference for a column subset and after the table
			// otherwise.
			if (resolved.Length > 2)
			{
				source.class1563_0.SetNameUnchecked(name);
			}
			else
			{
				source.class1563_0.SetNameUnchecked(table.GetName());
			}
		}
		else
		{
			if (worksheet == null)
			{
				throw new ArgumentException("Invalid pivot table data source");
			}
			CellArea2 area = (CellArea2)data;
			source.class1563_0 = worksheet.method_10().GetRange(area.StartRow, area.StartColumn, area.EndRow - area.StartRow + 1, area.EndColumn - area.StartColumn + 1);
		}
		source.class1583_0 = worksheet;
		return source;
	}

	/// <summary>
	/// Keeps source ranges valid after rows are inserted into worksheet. A source whose range name
	/// matches one of the worksheet's defined names takes that name's current range, and this ends
	/// the method, so later sources are left as they are. Otherwise, rows inserted at the last row
	/// of a range on this sheet grow it by count rows and keep its name; e.g. rows 0..10 with 3
	/// rows inserted at row 10 become 14 rows, 0..13.
	/// </summary>
	internal void ShiftSourcesOnInsert(int row, int count, Worksheet4 worksheet)
	{
		if (this.sources != null)
		{
			for (int i = 0; i < this.sources.Length; i++)
			{
				PivotSource source = this.sources[i];
				CellRange2 range = source.class1563_0;
				CellArea2 area = range.Area();
				for (int i2 = 0; i2 < worksheet.method_7().method_13().Count; i2++)
				{
					CellFormula2 formula = worksheet.method_7().method_13().method_9(i2);
					if (range.Name() == formula.method_19())
					{
						source.class1563_0 = formula.method_61();
						return;
					}
				}
				if (worksheet == source.class1583_0 && row == area.EndRow)
				{
					string value = source.class1563_0.Name();
					source.class1563_0 = new CellRange2(area.StartRow, area.StartColumn, area.EndRow + count - area.StartRow + 1, area.EndColumn - area.StartColumn + 1, worksheet.method_10());
					source.class1563_0.SetNameUnchecked(value);
				}
			}
		}
	}

	/// <summary>
	/// Deletion counterpart: nothing changes if the worksheet holds any tables, a matching defined
	/// name rebinds and ends the method as on insertion, and otherwise RangeShifter.smethod_1
	/// computes the new area for sources on this sheet.
	/// </summary>
	internal void ShiftSourcesOnDelete(int row, int count, Worksheet4 worksheet)
	{
		if (this.sources != null)
		{
			for (int i = 0; i < this.sources.Length; i++)
			{
				PivotSource source = this.sources[i];
				CellRange2 range = source.class1563_0;
				CellArea2 area = range.Area();
				if (worksheet.method_50() != null && worksheet.method_50().Count > 0)
				{
					return;
				}
				for (int i2 = 0; i2 < worksheet.method_7().method_13().Count; i2++)
				{
					CellFormula2 formula = worksheet.method_7().method_13().method_9(i2);
					if (range.Name() == formula.method_19())
					{
						source.class1563_0 = formula.method_61();
						return;
					}
				}
				if (worksheet == source.class1583_0)
				{
					bool changed = false;
					CellArea2 shifted = RangeShifter.smethod_1(area, row, count, ref changed);
					source.class1563_0 = new CellRange2(shifted.StartRow, shifted.StartColumn, shifted.EndRow - shifted.StartRow + 1, shifted.EndColumn - shifted.StartColumn + 1, worksheet.method_10());
				}
			}
		}
	}

	/// <summary>
	/// Move counterpart of ShiftSourcesOnInsert, using RangeShifter.smethod_2 to compute each
	/// shifted area for sources on this sheet.
	/// </summary>
	internal void ShiftSourcesOnMove(int row, int count, Worksheet4 worksheet)
	{
		if (this.sources != null)
		{
			for (int i = 0; i < this.sources.Length; i++)
			{
				PivotSource source = this.sources[i];
				CellRange2 range = source.class1563_0;
				CellArea2 area = range.Area();
				for (int i2 = 0; i2 < worksheet.method_7().method_13().Count; i2++)
				{
					CellFormula2 formula = worksheet.method_7().method_13().method_9(i2);
					if (range.Name() == formula.method_19())
					{
						source.class1563_0 = formula.method_61();
						return;
					}
				}
				if (worksheet == source.class1583_0)
				{
					bool changed = false;
					CellArea2 shifted = RangeShifter.smethod_2(area, row, count, ref changed);
					source.class1563_0 = new CellRange2(shifted.StartRow, shifted.StartColumn, shifted.EndRow - shifted.StartRow + 1, shifted.EndColumn - shifted.StartColumn + 1, worksheet.method_10());
				}
			}
		}
	}

	/// <summary>
	/// Returns the name of the field that currentEntry's reference at position points to: "(Blank)"
	/// for a null name, wrapped in single quotes when ValueConverter.smethod_9 reports true.
	/// Returns an empty string when GetOrAddEntry has not set currentEntry.
	/// </summary>
	internal string GetItemText(int position)
	{
		if (this.currentEntry == null)
		{
			return "";
		}
		PivotItemRef itemRef = (PivotItemRef)this.currentEntry.arrayList_1[position];
		string text = ((FieldCache)this.fieldEntries[(int)itemRef.ushort_1]).string_0;
		string text2 = "";
		if (text == null)
		{
			text2 = "(Blank)";
		}
		else
		{
			text2 = text;
		}
		if (ValueConverter.smethod_9(text2))
		{
			text2 = "'" + text2 + "'";
		}
		return text2;
	}

	/// <summary>
	/// Same text as GetItemText appended to builder, but the quoting test is
	/// FormulaUtils.smethod_8; nothing is appended without currentEntry.
	/// </summary>
	internal void AppendItemText(StringBuilder builder, int position)
	{
		if (this.currentEntry == null)
		{
			return;
		}
		PivotItemRef itemRef = (PivotItemRef)this.currentEntry.arrayList_1[position];
		string text = ((FieldCache)this.fieldEntries[(int)itemRef.ushort_1]).string_0;
		string text2 = "";
		if (text == null)
		{
			text2 = "(Blank)";
		}
		else
		{
			text2 = text;
		}
		if (FormulaUtils.smethod_8(text2))
		{
			builder.Append('\'');
			builder.Append(text2);
			builder.Append('\'');
			return;
		}
		builder.Append(text2);
	}

	/// <summary>
	/// Gathers entries that must survive a range rebuild: formula fields (string_1 set or
	/// method_20) and grouped fields with an empty item list. InitializeFromRange appends the
	/// survivors after the column fields.
	/// </summary>
	internal void CollectEntries(ArrayList result)
	{
		for (int i = 0; i < this.fieldEntries.Count; i++)
		{
			FieldCache entry = (FieldCache)this.fieldEntries[i];
			if (entry.string_1 != null || entry.method_20())
			{
				result.Add(entry);
			}
			else if (entry.arrayList_0 != null && entry.arrayList_0.Count == 0 && entry.class1650_0 != null)
			{
				result.Add(entry);
			}
		}
	}

	/// <summary>
	/// Returns the items with bool_0 set, in list order; a field with no item list yields an empty
	/// list.
	/// </summary>
	internal ArrayList GetCheckedItems(FieldCache field)
	{
		ArrayList arrayList = new ArrayList();
		if (field.arrayList_0 != null)
		{
			for (int i = 0; i < field.arrayList_0.Count; i++)
			{
				CacheValue value = (CacheValue)field.arrayList_0[i];
				if (value != null && value.bool_0)
				{
					arrayList.Add(value);
				}
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Resolves the source and sets the counts as InitializeFromRange does, but reads no cells:
	/// fieldEntries is left empty and cellGrid untouched.
	/// </summary>
	internal void InitializeFromSource(string name)
	{
		PivotSource source = this.CreateSource(name);
		this.sources[0] = source;
		ArrayList arrayList = new ArrayList();
		if (this.fieldEntries != null)
		{
			this.CollectEntries(arrayList);
		}
		CellRange2 range = source.class1563_0;
		source.class1583_0.method_10();
		range.FirstRow();
		range.FirstColumn();
		// Carried-over entries count toward fieldCount only, not itemCount; e.g. a 4-column range
		// plus one calculated field gives 5 and 4.
		this.fieldCount = range.ColumnCount() + arrayList.Count;
		this.itemCount = range.ColumnCount();
		this.valueCount = range.RowCount() - 1;
		this.previousEntries = this.fieldEntries;
		this.fieldEntries = new ArrayList(this.itemCount);
	}

	/// <summary>
	/// Reports whether CreateSource succeeds; any exception means false, and the built source is
	/// discarded either way.
	/// </summary>
	internal bool CanCreateSource(string name)
	{
		try
		{
			this.CreateSource(name);
		}
		catch
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Builds one field per column of a single range: the first row gives field names, and each
	/// later row is reduced to a per-column item index stored in cellGrid. Text items match
	/// case-insensitively, each column keeps at most one blank item, and the previous fields'
	/// checked items, item order and grouping are carried over. Carried-over calculated and grouped
	/// entries are appended at the end.
	/// </summary>
	internal void InitializeFromRange(string name)
	{
		PivotSource source = this.CreateSource(name);
		this.sources[0] = source;
		ArrayList arrayList = new ArrayList();
		if (this.fieldEntries != null)
		{
			this.CollectEntries(arrayList);
		}
		CellRange2 range = source.class1563_0;
		Worksheet3 cells = source.class1583_0.method_10();
		this.firstRow = range.Area().StartRow;
		this.firstColumn = range.Area().StartColumn;
		this.lastRow = range.Area().EndRow;
		this.lastColumn = range.Area().EndColumn;
		int startRow = range.FirstRow();
		int startColumn = range.FirstColumn();
		this.fieldCount = range.ColumnCount() + arrayList.Count;
		this.itemCount = range.ColumnCount();
		this.valueCount = range.RowCount() - 1;
		this.previousEntries = this.fieldEntries;
		this.fieldEntries = new ArrayList(this.itemCount);
		// Rows read are capped at cells.DefaultColumnWidth(); when the data is longer, the grid
		// gets one extra row that points at a blank item.
		int rowLimit = Math.Min(cells.DefaultColumnWidth(), this.valueCount);
		if (this.valueCount > rowLimit)
		{
			this.cellGrid = new PivotCellGrid(this, rowLimit + 1, this.itemCount);
		}
		else
		{
			this.cellGrid = new PivotCellGrid(this, this.valueCount, this.itemCount);
		}
		Cell cell = null;
		int blankIndex = -1;
		bool isText = false;
		Hashtable names = new Hashtable();
		// One suffix counter is shared by all columns, so headers A, B, A, B become A, B, A2, B3.
		int suffix = 2;
		for (int j = 0; j < range.ColumnCount(); j++)
		{
			cell = cells.FetchCellOrNull(startRow, j + startColumn, false);
			if (!names.Contains(cell.GetDisplayText()))
			{
				names.Add(cell.GetDisplayText(), j);
				this.fieldEntries.Add(new FieldCache(this, cell.GetDisplayText(), true));
			}
			else
			{
				string text = cell.GetDisplayText();
				string uniqueName;
				uniqueName = text + suffix++.ToString();
				names.Add(uniqueName, j);
				this.fieldEntries.Add(new FieldCache(this, uniqueName, true));
			}
			FieldCache field = (FieldCache)this.fieldEntries[j];
			blankIndex = -1;
			Hashtable lookup = new Hashtable();
			ArrayList values = new ArrayList();
			int nextIndex = 0;
			this.cellGrid.bool_0[j] = true;
			for (int k = 1; k <= rowLimit; k++)
			{
				cell = cells.GetOrCreateCell(k + startRow, j + startColumn);
				if (cell == null)
				{
					// nextIndex always equals values.Count, so the blank item's index is its
					// position in the list; missing cells, const_3 cells and values that normalize
					// to null all share it.
					if (blankIndex == -1)
					{
						blankIndex = nextIndex++;
						values.Add(new CacheValue
						{
							object_0 = null
						});
						field.method_32(true);
					}
					((object[])this.cellGrid.arrayList_0[k - 1])[j] = blankIndex;
				}
				else if (cell.GetValueType() != CellValueType.const_3)
				{
					object value = PivotTableCache.NormalizeValue(cell.GetEvaluatedValue(), field, out isText, this.truncateStrings);
					if (value == null)
					{
						if (blankIndex == -1)
						{
							values.Add(new CacheValue
							{
								object_0 = null
							});
							blankIndex = nextIndex++;
							field.method_32(true);
						}
						((object[])this.cellGrid.arrayList_0[k - 1])[j] = blankIndex;
					}
					else
					{
						// Text keys are upper-cased, so "abc" and "ABC" share one item, and the
						// spelling seen first is the one stored.
						object existing = isText ? lookup[((string)value).ToUpper()] : lookup[value];
						if (existing == null)
						{
							((object[])this.cellGrid.arrayList_0[k - 1])[j] = nextIndex;
							if (isText)
							{
								lookup.Add(((string)value).ToUpper(), nextIndex++);
							}
							else
							{
								lookup.Add(value, nextIndex++);
							}
							values.Add(new CacheValue
							{
								object_0 = value
							});
						}
						else
						{
							((object[])this.cellGrid.arrayList_0[k - 1])[j] = (int)existing;
						}
					}
				}
				else
				{
					if (blankIndex == -1)
					{
						blankIndex = nextIndex++;
						values.Add(new CacheValue
						{
							object_0 = null
						});
						field.method_32(true);
					}
					((object[])this.cellGrid.arrayList_0[k - 1])[j] = blankIndex;
				}
			}
			// For truncated data the extra grid row points at a blank item, which is added unless
			// field.method_31() already reports one.
			if (this.valueCount > rowLimit && !field.method_31())
			{
				values.Add(new CacheValue
				{
					object_0 = null
				});
				field.method_32(true);
				((object[])this.cellGrid.arrayList_0[rowLimit])[j] = values.Count - 1;
			}
			// Checked items from the previous field in the same column are appended after the new
			// items, so they stay even when the data no longer holds them.
			if (this.previousEntries != null && j < this.previousEntries.Count)
			{
				values.AddRange(this.GetCheckedItems((FieldCache)this.previousEntries[j]));
			}
			field.arrayList_0 = values;
			// When the previous list has the same length and every new value appears in it, the
			// previous list and its order are kept and the grid indexes are remapped; e.g. new [x,
			// y] against previous [y, x] maps 0 to 1 and 1 to 0.
			if (this.previousEntries != null && j < this.previousEntries.Count)
			{
				FieldCache previous = (FieldCache)this.previousEntries[j];
				if (previous.arrayList_0 != null && previous.arrayList_0.Count == values.Count)
				{
					Dictionary<int, int> indexMap = new Dictionary<int, int>();
					if (!this.BuildIndexMap(values, previous.arrayList_0, ref indexMap))
					{
						field.arrayList_0 = previous.arrayList_0;
						for (int k = 1; k <= rowLimit; k++)
						{
							int oldIndex = (int)((object[])this.cellGrid.arrayList_0[k - 1])[j];
							((object[])this.cellGrid.arrayList_0[k - 1])[j] = indexMap[oldIndex];
						}
					}
				}
				// A previous grouping of kind other than 0 is kept only when every non-null item
				// is a DateTime; any other previous grouping, including none, is copied as is.
				if (previous.class1650_0 != null && previous.class1650_0.enum578_0 != 0)
				{
					bool allDates = true;
					for (int k = 0; k < values.Count; k++)
					{
						object obj = values[k];
						if (obj != null && (obj as CacheValue).object_0 != null && !((obj as CacheValue).object_0 is DateTime))
						{
							allDates = false;
							break;
						}
					}
					if (allDates)
					{
						field.class1650_0 = previous.class1650_0;
					}
				}
				else
				{
					field.class1650_0 = previous.class1650_0;
				}
			}
			if (field.class1650_0 != null)
			{
				field.method_23(true);
			}
		}
		// Grouped entries are rebuilt from the new items; those whose base field holds non-date
		// values are dropped.
		arrayList = this.BuildDateGroups(arrayList);
		for (int j = 0; j < arrayList.Count; j++)
		{
			this.fieldEntries.Add(arrayList[j]);
		}
	}

	/// <summary>
	/// Returns the entries to keep after rebuilding each date grouping from its base field's items;
	/// entries without grouping pass through. A grouped entry's item list becomes the earliest
	/// date's text, the sorted distinct part labels, then the latest date's text, and the date
	/// bounds are stored. A non-null non-date value with a non-zero part clears the grouping and
	/// leaves the entry out.
	/// </summary>
	private ArrayList BuildDateGroups(ArrayList entries)
	{
		ArrayList arrayList = new ArrayList();
		foreach (FieldCache entry in entries)
		{
			if (entry.class1650_0 == null)
			{
				arrayList.Add(entry);
			}
			else
			{
				FieldCache baseField = (FieldCache)this.fieldEntries[entry.class1650_0.int_0];
				entry.class1650_0.arrayList_0.Clear();
				ArrayList groups = new ArrayList();
				// MinValue and MaxValue act as markers for 'not yet set'; if no date is found,
				// these markers become the first and last items.
				DateTime minDate = DateTime.MinValue;
				DateTime maxDate = DateTime.MaxValue;
				bool hasOtherValues = false;
				for (int i = 0; i < baseField.arrayList_0.Count; i++)
				{
					CacheValue value = (CacheValue)baseField.arrayList_0[i];
					if (value.object_0 is DateTime)
					{
						DateTime date = (DateTime)value.object_0;
						if (minDate == DateTime.MinValue)
						{
							minDate = date;
						}
						if (maxDate == DateTime.MaxValue)
						{
							maxDate = date;
						}
						if (date < minDate)
						{
							minDate = date;
						}
						if (date > maxDate)
						{
							maxDate = date;
						}
						string text = "";
						switch (entry.class1650_0.enum578_0)
						{
						case DateGroupPart.const_1:
							text = date.Second.ToString() ?? "";
							break;
						case DateGroupPart.const_2:
							text = date.Minute.ToString() ?? "";
							break;
						case DateGroupPart.const_3:
							text = date.Hour.ToString() ?? "";
							break;
						case DateGroupPart.const_4:
							text = date.DayOfYear.ToString() ?? "";
							break;
						case DateGroupPart.const_5:
							text = date.Month.ToString() ?? "";
							break;
						case DateGroupPart.const_6:
							// Quarters follow calendar months: 1-3 Qtr1, 4-6 Qtr2, 7-9 Qtr3, 10-12
							// Qtr4.
							if (date.Month >= 1 && date.Month <= 3)
							{
								text = "Qtr1";
							}
							else if (date.Month >= 4 && date.Month <= 6)
							{
								text = "Qtr2";
							}
							else if (date.Month >= 7 && date.Month <= 9)
							{
								text = "Qtr3";
							}
							else if (date.Month >= 10 && date.Month <= 12)
							{
								text = "Qtr4";
							}
							break;
						case DateGroupPart.const_7:
							text = date.Year.ToString() ?? "";
							break;
						}
						if (!groups.Contains(text))
						{
							groups.Add(text);
						}
					}
					else if (value.object_0 != null && entry.class1650_0.enum578_0 != 0)
					{
						hasOtherValues = true;
						break;
					}
				}
				if (!hasOtherValues)
				{
					arrayList.Add(entry);
					// Labels are sorted as strings, so months 1, 2 and 10 come out as "1", "10",
					// "2".
					groups.Sort();
					CacheValue item = new CacheValue();
					item.object_0 = minDate.ToString();
					entry.class1650_0.arrayList_0.Add(item);
					foreach (string group in groups)
					{
						item = new CacheValue();
						item.object_0 = group;
						entry.class1650_0.arrayList_0.Add(item);
					}
					item = new CacheValue();
					item.object_0 = maxDate.ToString();
					entry.class1650_0.arrayList_0.Add(item);
					entry.class1650_0.dateTime_0 = minDate;
					entry.class1650_0.dateTime_1 = maxDate;
				}
				else
				{
					entry.class1650_0 = null;
				}
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Maps each position in current to the position of the equal value in previous, using Equals
	/// on the raw values, so boxed int 3 and double 3.0 do not match. Returns true when at least
	/// one current value has no match, which tells InitializeFromRange to keep the new list.
	/// </summary>
	internal bool BuildIndexMap(ArrayList current, ArrayList previous, ref Dictionary<int, int> indexMap)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < current.Count; i++)
		{
			CacheValue value = current[i] as CacheValue;
			arrayList.Add(value.object_0);
		}
		for (int j = 0; j < previous.Count; j++)
		{
			CacheValue value = previous[j] as CacheValue;
			int position = arrayList.IndexOf(value.object_0);
			if (position > -1)
			{
				indexMap.Add(position, j);
			}
		}
		return arrayList.Count != indexMap.Count;
	}

	/// <summary>
	/// Rebuilds field's item list from every row and column of the first source; returns at once if
	/// field is not among the first fieldCount entries.
	/// </summary>
	internal void RefreshEntry(FieldCache field)
	{
		int position = 0;
		while (position < this.fieldCount && this.fieldEntries[position] != field)
		{
			position++;
		}
		if (position == this.fieldCount)
		{
			return;
		}
		int blankIndex = -1;
		int fieldIndex = field.method_42();
		Cell cell = null;
		ArrayList arrayList = new ArrayList();
		Hashtable hashtable = new Hashtable();
		int nextIndex = 0;
		PivotSource source = this.sources[0];
		CellRange2 range = source.class1563_0;
		int startRow = range.FirstRow();
		int startColumn = range.FirstColumn();
		Worksheet3 cells = source.class1583_0.method_10();
		bool isText = false;
		ArrayList[] columns = new ArrayList[this.valueCount];
		for (int i = 1; i <= this.valueCount; i++)
		{
			position = 0;
			while (position < range.ColumnCount())
			{
				cell = cells.GetOrCreateCell(i + startRow, position + startColumn);
				if (cell != null && cell.GetValueType() != CellValueType.const_3)
				{
					object value = PivotTableCache.NormalizeValue(cell.GetEvaluatedValue(), field, out isText, this.truncateStrings);
					if (value == null)
					{
						if (blankIndex == -1)
						{
							arrayList.Add(new CacheValue
							{
								object_0 = null
							});
							blankIndex = nextIndex++;
						}
					}
					else if ((isText ? hashtable[((string)value).ToUpper()] : hashtable[value]) == null)
					{
						if (isText)
						{
							hashtable.Add(((string)value).ToUpper(), nextIndex++);
						}
						else
						{
							hashtable.Add(value, nextIndex++);
						}
						arrayList.Add(new CacheValue
						{
							object_0 = value
						});
					}
					else
					{
						((object[])this.cellGrid.arrayList_0[i - 1])[position] = cell.GetEvaluatedValue();
					}
				}
				else if (blankIndex == -1)
				{
					blankIndex = nextIndex++;
					arrayList.Add(new CacheValue
					{
						object_0 = null
					});
				}
				position++;
			}
			// Lists of 32767 or more items are not kept: method_30 is set and the item list
			// becomes null, while smaller lists are stored and method_4 is set. This check runs
			// once per row.
			if (arrayList.Count < 32767)
			{
				field.arrayList_0 = arrayList;
				field.method_4(true);
			}
			else
			{
				field.method_30(true);
				field.arrayList_0 = null;
			}
			for (int j = 0; j < this.cellGrid.arrayList_0.Count; j++)
			{
				((object[])this.cellGrid.arrayList_0[j])[fieldIndex] = columns[j];
			}
		}
	}

	/// <summary>
	/// Loads page items from options: method_4 holds one name array per page field, and method_5
	/// one index array per source. Both must be present, or nothing is loaded.
	/// </summary>
	private void LoadPageItems(Options options)
	{
		if (options != null && options.method_4() != null && options.method_5() != null)
		{
			int sourceCount = this.sources.Length;
			this.itemNames = new string[options.method_4().Count][];
			for (int i = 0; i < options.method_4().Count; i++)
			{
				string[] array = (string[])options.method_4()[i];
				int count = array.Length;
				// Null names are removed and the rest packed, so indexes refer to packed
				// positions; e.g. ["a", null, "b"] becomes ["a", "b"], and index 2 is then out of
				// range.
				for (int j = 0; j < array.Length; j++)
				{
					if (array[j] == null)
					{
						count--;
					}
				}
				this.itemNames[i] = new string[count];
				int next = 0;
				for (int j = 0; j < array.Length; j++)
				{
					if (array[j] != null)
					{
						this.itemNames[i][next++] = array[j];
					}
				}
			}
			// Each source needs exactly one index array, and each array one index per page field;
			// otherwise ArgumentException is thrown.
			if (options.method_5().Count != sourceCount)
			{
				throw new ArgumentException("The number of Item Index must equal to the number of data sources.");
			}
			this.itemIndexes = new int[sourceCount][];
			for (int i = 0; i < options.method_5().Count; i++)
			{
				int[] indexes = (int[])options.method_5()[i];
				if (indexes.Length != options.method_4().Count)
				{
					throw new ArgumentException("");
				}
				this.itemIndexes[i] = new int[options.method_4().Count];
				int itemIndex = 0;
				for (int k = 0; k < indexes.Length; k++)
				{
					itemIndex = indexes[k];
					// An index beyond the page's packed names is turned into -1, the same as no
					// selection.
					if (itemIndex != -1 && itemIndex >= this.itemNames[k].Length)
					{
						itemIndex = -1;
					}
					this.itemIndexes[i][k] = itemIndex;
				}
			}
		}
	}

	/// <summary>
	/// Fills one page field with the names the sources select for that page, in ascending index
	/// order and without duplicates, plus one null item at the end if any source selects nothing.
	/// E.g. source indexes [2, -1, 0, 2] sort to [-1, 0, 2, 2] and give the items name0, name2,
	/// null.
	/// </summary>
	private void BuildPageField(int pageIndex, FieldCache field)
	{
		bool noBlank = true;
		Hashtable hashtable = new Hashtable();
		ArrayList arrayList = new ArrayList();
		int next = 0;
		int[] array = new int[this.itemIndexes.Length];
		for (int i = 0; i < this.itemIndexes.Length; i++)
		{
			array[i] = this.itemIndexes[i][pageIndex];
		}
		int swap = 0;
		bool swapped = false;
		// Bubble sort that stops early when a pass makes no swap.
		for (int i = 0; i < array.Length; i++)
		{
			swapped = false;
			for (int j = array.Length - 2; j >= i; j--)
			{
				if (array[j + 1] < array[j])
				{
					swap = array[j + 1];
					array[j + 1] = array[j];
					array[j] = swap;
					swapped = true;
				}
			}
			if (!swapped)
			{
				break;
			}
		}
		for (int i = 0; i < array.Length; i++)
		{
			int itemIndex = array[i];
			if (itemIndex == -1)
			{
				if (noBlank)
				{
					noBlank = false;
				}
			}
			else
			{
				int j;
				// An index is added only at its first occurrence in the sorted array.
				for (j = 0; j < i && itemIndex != array[j]; j++)
				{
				}
				if (j == i)
				{
					hashtable.Add(this.itemNames[pageIndex][itemIndex], next++);
					arrayList.Add(new CacheValue
					{
						object_0 = this.itemNames[pageIndex][itemIndex]
					});
				}
			}
		}
		// The blank item is last, so InitializeFromSources can point -1 selections at Count - 1.
		if (!noBlank)
		{
			arrayList.Add(new CacheValue
			{
				object_0 = null
			});
		}
		field.arrayList_0 = arrayList;
		field.method_15(true);
	}

	/// <summary>
	/// Converts a cell value to the form stored in the cache and sets the field's type flags. Whole
	/// doubles become int when they fit, dates are rounded to the second, and long text is cut or
	/// flagged. Other values pass through unchanged; only int and bool among them set a flag.
	/// isText reports string values so callers can fold case.
	/// </summary>
	internal static object NormalizeValue(object value, FieldCache field, out bool isText, bool truncate)
	{
		isText = false;
		if (value == null)
		{
			return null;
		}
		switch (Type.GetTypeCode(value.GetType()))
		{
		case TypeCode.Double:
		{
			// The double is re-parsed from its invariant-culture text before testing.
			double number = double.Parse(((double)value).ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			// 3.0 returns int 3 and sets method_11; 5E+09 is whole but above int range, so it
			// stays a double while still setting method_11; 2.5 stays a double and sets method_13.
			if ((number <= 2.147483647E+09 && number == (double)((int)number)) || Math.Ceiling(number) == number)
			{
				if (!field.method_8())
				{
					field.method_11(true);
				}
				if (number <= 2.147483647E+09)
				{
					return (int)number;
				}
				return number;
			}
			else
			{
				if (!field.method_12())
				{
					field.method_13(true);
				}
				return number;
			}
		}
		case TypeCode.DateTime:
		{
			DateTime date = (DateTime)value;
			// Milliseconds above 500 round up and 1 to 500 round down: 12:00:00.600 becomes
			// 12:00:01, and 12:00:00.500 becomes 12:00:00.
			if (date.Millisecond != 0)
			{
				if (date.Millisecond > 500)
				{
					date = date.AddMilliseconds((double)(1000 - date.Millisecond));
				}
				else
				{
					date = date.AddMilliseconds((double)(-(double)date.Millisecond));
				}
			}
			if (!field.method_16())
			{
				field.method_17(true);
			}
			return date;
		}
		case TypeCode.String:
		{
			isText = true;
			string text = (string)value;
			// Text is cut to 255 characters only when truncate is true; otherwise it is kept whole
			// and bool_1 marks the field.
			if (text.Length > 255 & truncate)
			{
				text = text.Substring(0, 255);
			}
			else if (text.Length > 255 && !truncate)
			{
				field.bool_1 = true;
			}
			if (!field.method_14())
			{
				field.method_15(true);
			}
			return text;
		}
		case TypeCode.Int32:
			if (!field.method_8())
			{
				field.method_11(true);
			}
			break;
		// Booleans set the same flag as strings (method_15) and are returned unchanged.
		case TypeCode.Boolean:
			if (!field.method_14())
			{
				field.method_15(true);
			}
			break;
		}
		return value;
	}

	/// <summary>
	/// Builds a consolidation cache with fixed fields: 0 Row, 1 Column, 2 Value, then one Page
	/// field per itemNames entry. Each source's first row after the corner gives column items and
	/// its first column gives row items. Every data cell becomes one grid row of [row item, column
	/// item, raw value, page items...]. Row and column lookups are shared across sources, so equal
	/// labels in different ranges map to one item; unlike range mode, they are not case-folded.
	/// </summary>
	internal void InitializeFromSources(string[] sourceNames)
	{
		// Generated mode makes one page field named item1..itemN, with source i selecting item i,
		// and ignores any loaded page items.
		if (this.generatedItems)
		{
			int sourceCount = sourceNames.Length;
			string[] generatedNames = new string[sourceCount];
			this.itemIndexes = new int[sourceCount][];
			for (int i = 0; i < sourceCount; i++)
			{
				generatedNames[i] = "item" + (i + 1).ToString();
				this.itemIndexes[i] = new int[] { i };
			}
			this.itemNames = new string[1][];
			this.itemNames[0] = generatedNames;
		}
		int pageCount = (this.itemNames == null) ? 0 : this.itemNames.Length;
		int total;
		int capacity = total = 3 + pageCount;
		this.itemCount = total;
		this.fieldCount = total;
		this.fieldEntries = new ArrayList(capacity);
		FieldCache rowField = new FieldCache(this, "Row", true);
		this.fieldEntries.Add(rowField);
		FieldCache columnField = new FieldCache(this, "Column", true);
		this.fieldEntries.Add(columnField);
		FieldCache valueField = new FieldCache(this, "Value", false);
		this.fieldEntries.Add(valueField);
		if (this.itemNames != null)
		{
			for (int i = 0; i < this.itemNames.Length; i++)
			{
				this.fieldEntries.Add(new FieldCache(this, "Page" + (i + 1).ToString(), true));
				this.BuildPageField(i, (FieldCache)this.fieldEntries[3 + i]);
			}
		}
		for (int i = 0; i < sourceNames.Length; i++)
		{
			this.sources[i] = this.CreateSource(sourceNames[i]);
			CellRange2 sourceRange = this.sources[i].class1563_0;
			// Each source adds (rows - 1) * (columns - 1) grid rows; e.g. a 5x4 range adds 4 * 3 =
			// 12.
			this.valueCount += (sourceRange.RowCount() - 1) * (sourceRange.ColumnCount() - 1);
		}
		this.cellGrid = new PivotCellGrid(this, this.valueCount, this.itemCount);
		Hashtable rowLookup = new Hashtable();
		ArrayList rowValues = new ArrayList();
		rowField.arrayList_0 = rowValues;
		int rowNext = 0;
		Hashtable columnLookup = new Hashtable();
		ArrayList columnValues = new ArrayList();
		columnField.arrayList_0 = columnValues;
		int columnNext = 0;
		int gridRow = 0;
		Cell cell = null;
		int itemIndex = 0;
		int blankColumn = -1;
		int blankRow = -1;
		bool isText = false;
		for (int s = 0; s < this.sources.Length; s++)
		{
			Worksheet3 cells = this.sources[s].class1583_0.method_10();
			CellRange2 range = this.sources[s].class1563_0;
			int startRow = range.FirstRow();
			int rowTotal = range.RowCount() - 1;
			int startColumn = range.FirstColumn();
			int columnTotal = range.ColumnCount() - 1;
			ushort[] pageItems = null;
			if (this.itemIndexes != null)
			{
				pageItems = new ushort[this.itemIndexes[s].Length];
				for (int j = 0; j < pageItems.Length; j++)
				{
					// A -1 selection points at the page field's last item, the null item
					// BuildPageField appends.
					if (this.itemIndexes[s][j] == -1)
					{
						pageItems[j] = (ushort)(((FieldCache)this.fieldEntries[3 + j]).arrayList_0.Count - 1);
					}
					else
					{
						pageItems[j] = (ushort)this.itemIndexes[s][j];
					}
				}
			}
			int[] columnIndexes = new int[columnTotal];
			for (int j = 1; j <= columnTotal; j++)
			{
				cell = cells.FetchCellOrNull(startRow, startColumn + j, false);
				if (cell.GetValueType() == CellValueType.const_3)
				{
					if (blankColumn == -1)
					{
						columnValues.Add(new CacheValue
						{
							object_0 = null
						});
						blankColumn = columnNext++;
					}
					columnIndexes[j - 1] = blankColumn;
				}
				else
				{
					object value = PivotTableCache.NormalizeValue(cell.GetEvaluatedValue(), columnField, out isText, this.truncateStrings);
					if (value == null)
					{
						if (blankColumn == -1)
						{
							columnValues.Add(new CacheValue
							{
								object_0 = null
							});
							blankColumn = columnNext++;
						}
						columnIndexes[j - 1] = blankColumn;
					}
					else
					{
						object existing = columnLookup[value];
						if (existing == null)
						{
							itemIndex = columnNext;
							columnLookup.Add(value, columnNext++);
							columnValues.Add(new CacheValue
							{
								object_0 = value
							});
						}
						else
						{
							itemIndex = (int)existing;
						}
						columnIndexes[j - 1] = itemIndex;
					}
				}
			}
			for (int r = 1; r <= rowTotal; r++)
			{
				cell = cells.FetchCellOrNull(r + startRow, startColumn, false);
				if (cell.GetValueType() == CellValueType.const_3)
				{
					if (blankRow == -1)
					{
						rowValues.Add(new CacheValue
						{
							object_0 = null
						});
						blankRow = rowNext++;
					}
					itemIndex = blankRow;
				}
				else
				{
					object value = PivotTableCache.NormalizeValue(cell.GetEvaluatedValue(), rowField, out isText, this.truncateStrings);
					if (value == null)
					{
						if (blankRow == -1)
						{
							blankRow = rowNext++;
							rowValues.Add(new CacheValue
							{
								object_0 = null
							});
						}
						itemIndex = blankRow;
					}
					else
					{
						object existing = rowLookup[value];
						if (existing == null)
						{
							itemIndex = rowNext;
							rowLookup.Add(value, rowNext++);
							rowValues.Add(new CacheValue
							{
								object_0 = value
							});
						}
						else
						{
							itemIndex = (int)existing;
						}
					}
				}
				for (int j = 0; j < columnTotal; j++)
				{
					object[] gridValues = (object[])this.cellGrid.arrayList_0[gridRow];
					gridValues[0] = itemIndex;
					gridValues[1] = columnIndexes[j];
					// The value column keeps the cell's raw evaluated value, not an item index; a
					// missing cell stores null.
					cell = cells.GetOrCreateCell(r + startRow, startColumn + j + 1);
					if (cell == null)
					{
						gridValues[2] = null;
					}
					else
					{
						gridValues[2] = cell.GetEvaluatedValue();
					}
					for (int k = 0; pageItems != null && k < pageItems.Length; k++)
					{
						gridValues[3 + k] = (int)pageItems[k];
					}
					gridRow++;
				}
			}
		}
	}

	/// <summary>
	/// Compact state is bit 4 of flags.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsCompact()
	{
		return this.HasFlag(4);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void IsCompact(bool value)
	{
		this.SetFlag(value, 4);
	}

	/// <summary>
	/// Clears mask, then sets it when value is true; e.g. flags 5 with SetFlag(false, 4) gives 1,
	/// then SetFlag(true, 2) gives 3.
	/// </summary>
	internal void SetFlag(bool value, int mask)
	{
		this.flags &= (ushort)(~(ushort)mask);
		this.flags |= (ushort)((!value) ? 0 : mask);
	}

	/// <summary>
	/// True when any bit of mask is set.
	/// </summary>
	internal bool HasFlag(int mask)
	{
		return (this.flags & mask) != 0;
	}

	/// <summary>
	/// Byte count that BuildRecordBytes allocates: 12 for the two 6-byte leading records plus the
	/// body. Returns -1 when sources is null, which makes BuildRecordBytes return null. Source
	/// types other than const_0 and const_2 get just the 12 bytes.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int RecordSize()
	{
		int size = 12;
		switch (this.sourceType)
		{
		case DataSourceCode.const_2:
			if (this.sources == null)
			{
				return -1;
			}
			size += this.PayloadSize();
			break;
		case DataSourceCode.const_0:
			if (this.sources == null)
			{
				return -1;
			}
			size += this.sources[0].method_2();
			break;
		}
		return size;
	}

	/// <summary>
	/// Writes this cache's records in order. rawData, if present, is written alone. Otherwise it
	/// writes the built bytes, then savedRecords for const_1 sources, then either the extension
	/// records or, when there are none, RecordHelper.smethod_7 output.
	/// </summary>
	internal void WriteRecords(RecordWriter writer)
	{
		if (this.rawData != null)
		{
			for (int i = 0; i < this.rawData.Count; i++)
			{
				writer.method_3((byte[])this.rawData[i]);
			}
			return;
		}
		byte[] array = this.BuildRecordBytes();
		if (array != null)
		{
			writer.method_3(array);
		}
		if (this.savedRecords != null && this.sourceType == DataSourceCode.const_1)
		{
			foreach (byte[] record in this.savedRecords)
			{
				writer.method_3(record);
			}
		}
		if (this.extensions.Count > 0)
		{
			for (int i = 0; i < this.extensions.Count; i++)
			{
				RecordHelper.smethod_0(writer, this.extensions.GetRecord(i));
			}
			return;
		}
		RecordHelper.smethod_7(writer, this);
	}

	/// <summary>
	/// Fills a buffer sized by RecordSize: the cache index record, the source kind record, then the
	/// consolidation body or the single source's bytes. RecordSize must match what the writers
	/// emit, since the buffer is never grown.
	/// </summary>
	internal byte[] BuildRecordBytes()
	{
		if (this.RecordSize() < 0)
		{
			return null;
		}
		byte[] array = new byte[this.RecordSize()];
		int offset = 0;
		offset += PivotTableCache.WriteFieldRecord(array, 0, this.cacheIndex);
		offset += PivotTableCache.WriteSourceKindRecord(array, offset, this.sourceType);
		switch (this.sourceType)
		{
		case DataSourceCode.const_2:
			offset += this.WriteBody(array, offset);
			break;
		case DataSourceCode.const_0:
			offset += this.sources[0].method_3(array, offset);
			break;
		}
		return array;
	}

	/// <summary>
	/// Writes the cache's stream contents: savedRecords alone when present. Otherwise it writes the
	/// view and definition records, then each calculated field with its item references, settings
	/// and index lists, then every field entry, then the grid, and finally writer.method_7(10).
	/// </summary>
	internal void SaveTo(MemoryStream stream)
	{
		RecordWriter writer = new RecordWriter(stream);
		if (this.savedRecords != null)
		{
			foreach (byte[] record in this.savedRecords)
			{
				writer.method_3(record);
			}
			return;
		}
		new ViewInfoRecord(this).vmethod_0(writer);
		new DefinitionRecord(this).vmethod_0(writer);
		if (this.fieldInfos != null)
		{
			foreach (CalculatedField calculatedField in this.fieldInfos)
			{
				new FieldInfoRecord(calculatedField).vmethod_0(writer);
				if (calculatedField.class1648_0 != null)
				{
					for (int i = 0; i < calculatedField.class1648_0.Count; i++)
					{
						PivotItemRef itemRef = calculatedField.class1648_0.method_0((ushort)i);
						new ItemRefRecord(itemRef).vmethod_0(writer);
						for (int j = 0; j < itemRef.method_1().Count; j++)
						{
							new ItemValueRecord(itemRef.method_1().method_0(j)).vmethod_0(writer);
						}
					}
				}
				new FieldSettingsRecord(calculatedField.class1651_0).vmethod_0(writer);
				if (calculatedField.class1651_0.arrayList_0 != null)
				{
					for (int k = 0; k < calculatedField.class1651_0.arrayList_0.Count; k++)
					{
						ItemIndexList indexList = (ItemIndexList)calculatedField.class1651_0.arrayList_0[k];
						new ItemIndexRecord(indexList).vmethod_0(writer);
						// One 6-byte buffer is reused: its first bytes stay fixed, and bytes 4-5
						// are overwritten with each index before writing.
						byte[] buffer = new byte[6];
						buffer[0] = 245;
						buffer[2] = 2;
						for (int l = 0; l < indexList.arrayList_0.Count; l++)
						{
							Array.Copy(BitConverter.GetBytes((ushort)(int)indexList.arrayList_0[l]), 0, buffer, 4, 2);
							writer.method_3(buffer);
						}
					}
				}
				new FieldExtRecord(calculatedField).vmethod_0(writer);
			}
		}
		if (this.fieldEntries != null)
		{
			for (int m = 0; m < this.fieldEntries.Count; m++)
			{
				((FieldCache)this.fieldEntries[m]).method_41(writer);
			}
		}
		if (this.cellGrid != null)
		{
			this.cellGrid.method_3(writer);
		}
		writer.method_7(10);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int PayloadSize()
	{
		int size = 10;
		for (int i = 0; i < this.sources.Length; i++)
		{
			size += this.sources[i].method_2();
		}
		if (this.itemIndexes == null)
		{
			size += 4 * this.sources.Length;
		}
		else
		{
			for (int i = 0; i < this.itemIndexes.Length; i++)
			{
				size += 4 + 2 * this.itemIndexes[i].Length;
			}
		}
		if (this.itemNames != null)
		{
			for (int i = 0; i < this.itemNames.Length; i++)
			{
				int count = this.itemNames[i].Length;
				size += 6;
				for (int j = 0; j < count; j++)
				{
					size += 6 + StringHelper.smethod_36(this.itemNames[i][j]);
				}
			}
		}
		return size;
	}

	/// <summary>
	/// Data rows over all sources, each range less its header row; sources without a range are
	/// skipped, and no sources gives 0.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int TotalRows()
	{
		int total = 0;
		if (this.sources == null)
		{
			return 0;
		}
		foreach (PivotSource source in this.sources)
		{
			if (source.class1563_0 != null)
			{
				total += source.class1563_0.RowCount() - 1;
			}
		}
		return total;
	}

	/// <summary>
	/// Source names in source order via method_1; null when there are no sources.
	/// </summary>
	internal string[] GetSourceNames()
	{
		if (this.sources == null)
		{
			return null;
		}
		string[] array = new string[this.sources.Length];
		for (int i = 0; i < this.sources.Length; i++)
		{
			array[i] = this.sources[i].method_1();
		}
		return array;
	}

	/// <summary>
	/// Writes the consolidation body in the order PayloadSize counts it and returns the number of
	/// bytes written.
	/// </summary>
	internal int WriteBody(byte[] buffer, int offset)
	{
		int start = offset;
		offset += this.WriteHeader(buffer, offset);
		for (int i = 0; i < this.sources.Length; i++)
		{
			offset += this.sources[i].method_3(buffer, offset);
		}
		offset += this.WriteFieldIndexes(buffer, offset);
		if (this.itemNames != null)
		{
			offset += this.WriteItemNames(buffer, offset);
		}
		return offset - start;
	}

	/// <summary>
	/// Writes 10 bytes: four fixed bytes, the source count, the index-array count (the source count
	/// when itemIndexes is null) and an option word. The option word holds the page count, with bit
	/// 15 set for generated items; e.g. generated mode with one page gives 0x8001.
	/// </summary>
	internal int WriteHeader(byte[] buffer, int offset)
	{
		short options = (short)((short)((this.itemNames == null) ? 0 : this.itemNames.Length) | (this.generatedItems ? (-32768) : 0));
		buffer[offset++] = 208;
		buffer[offset++] = 0;
		buffer[offset++] = 6;
		buffer[offset++] = 0;
		Array.Copy(BitConverter.GetBytes((short)this.sources.Length), 0, buffer, offset, 2);
		Array.Copy(BitConverter.GetBytes((short)((this.itemIndexes == null) ? this.sources.Length : this.itemIndexes.Length)), 0, buffer, offset + 2, 2);
		Array.Copy(BitConverter.GetBytes(options), 0, buffer, offset + 4, 2);
		return 10;
	}

	/// <summary>
	/// Writes one entry per source: four fixed bytes when itemIndexes is null; otherwise four bytes
	/// whose last two hold the byte length count * 2, followed by each index as a 16-bit value.
	/// </summary>
	internal int WriteFieldIndexes(byte[] buffer, int offset)
	{
		int start = offset;
		if (this.itemIndexes == null)
		{
			for (int i = 0; i < this.sources.Length; i++)
			{
				buffer[offset++] = 210;
				buffer[offset++] = 0;
				buffer[offset++] = 0;
				buffer[offset++] = 0;
			}
		}
		else
		{
			for (int i = 0; i < this.itemIndexes.Length; i++)
			{
				buffer[offset++] = 210;
				buffer[offset++] = 0;
				int count = this.itemIndexes[i].Length;
				Array.Copy(BitConverter.GetBytes((short)(count * 2)), 0, buffer, offset, 2);
				offset += 2;
				for (int j = 0; j < count; j++)
				{
					Array.Copy(BitConverter.GetBytes((short)this.itemIndexes[i][j]), 0, buffer, offset, 2);
					offset += 2;
				}
			}
		}
		return offset - start;
	}

	/// <summary>
	/// For each page, writes a count record followed by each name as written by
	/// FieldCache.smethod_2, whose size must match 6 + StringHelper.smethod_36 in PayloadSize.
	/// </summary>
	internal int WriteItemNames(byte[] buffer, int offset)
	{
		int start = offset;
		for (int i = 0; i < this.itemNames.Length; i++)
		{
			int count = this.itemNames[i].Length;
			offset += PivotTableCache.WriteCountRecord(buffer, offset, count);
			for (int j = 0; j < count; j++)
			{
				offset += FieldCache.smethod_2(buffer, offset, this.itemNames[i][j]);
			}
		}
		return offset - start;
	}

	/// <summary>
	/// Each of these three writers emits four fixed bytes and a 16-bit value, six bytes in total;
	/// values outside short range are truncated by the cast.
	/// </summary>
	internal static int WriteCountRecord(byte[] buffer, int offset, int count)
	{
		buffer[offset++] = 209;
		buffer[offset++] = 0;
		buffer[offset++] = 2;
		buffer[offset++] = 0;
		Array.Copy(BitConverter.GetBytes((short)count), 0, buffer, offset, 2);
		return 6;
	}

	/// <summary>
	/// Carries the cache index.
	/// </summary>
	internal static int WriteFieldRecord(byte[] buffer, int offset, int value)
	{
		buffer[offset++] = 213;
		buffer[offset++] = 0;
		buffer[offset++] = 2;
		buffer[offset++] = 0;
		Array.Copy(BitConverter.GetBytes((short)value), 0, buffer, offset, 2);
		return 6;
	}

	/// <summary>
	/// Carries the source kind code.
	/// </summary>
	internal static int WriteSourceKindRecord(byte[] buffer, int offset, DataSourceCode sourceCode)
	{
		buffer[offset++] = 227;
		buffer[offset++] = 0;
		buffer[offset++] = 2;
		buffer[offset++] = 0;
		Array.Copy(BitConverter.GetBytes((short)sourceCode), 0, buffer, offset, 2);
		return 6;
	}

	/// <summary>
	/// Resolves a source name to [object, worksheet], after splitting it into sheet and area parts.
	/// An exact table name returns the table. A structured column reference returns a four-element
	/// array: the table, its sheet, and the start and end column indexes. Anything else is parsed
	/// as an area, which must resolve or ArgumentException is thrown.
	/// </summary>
	internal static object[] ResolveDataSource(Workbook3 workbook, string name)
	{
		string[] parts = StringHelper.smethod_38(name);
		string sheetName = parts[0];
		string areaName = parts[1];
		Worksheet4 worksheet = null;
		if (sheetName != null)
		{
			worksheet = workbook.method_37(sheetName);
		}
		object[] result = new object[2];
		ListObject2 table = workbook.method_171(areaName);
		if (table != null)
		{
			result[0] = table;
			result[1] = worksheet;
		}
		else
		{
			object[] columnResult = new object[4];
			for (int i = 0; i < workbook.Count; i++)
			{
				Worksheet4 current = workbook.method_35(i);
				for (int j = 0; current.method_50() != null && j < current.method_50().Count; j++)
				{
					ListObject2 listObject = current.method_50().method_3(j);
					// Only names at least as long as the table name, containing a colon and ending
					// in ']' are tried; quoted brackets are unquoted first.
					if (areaName.Length >= listObject.GetDisplayName().Length && areaName.IndexOf(':') != -1 && areaName.EndsWith("]"))
					{
						areaName = areaName.Replace("'[", "[").Replace("']", "]");
						string prefix = areaName.Substring(0, listObject.GetDisplayName().Length);
						if (prefix == listObject.GetDisplayName())
						{
							int colon = areaName.IndexOf(':');
							// For Tbl[[A]:[C]] the colon is at 7, so startKey is Substring(5, 1),
							// "A", and endKey is Substring(9, 1), "C"; both must be known columns
							// of the table.
							string startKey = areaName.Substring(prefix.Length + 2, colon - prefix.Length - 3);
							string endKey = areaName.Substring(colon + 2, areaName.Length - colon - 4);
							int startIndex = listObject.GetColumns().method_4(startKey);
							int endIndex = listObject.GetColumns().method_4(endKey);
							if (startIndex != -1 && endIndex != -1)
							{
								columnResult[0] = listObject;
								columnResult[1] = listObject.GetDataRange().Workbook();
								columnResult[2] = startIndex;
								columnResult[3] = endIndex;
								return columnResult;
							}
						}
					}
				}
			}
			// Sheet index -1 is passed when no sheet part was given.
			result[0] = StringHelper.smethod_39(workbook, (worksheet == null) ? (-1) : worksheet.method_127(), areaName.ToCharArray());
			if (result[0] == null)
			{
				throw new ArgumentException("Unkown Area");
			}
			result[1] = worksheet;
		}
		return result;
	}

	/// <summary>
	/// Sets up a single source parsed from name on worksheet and copies its bounds. For a reused
	/// cache with package data, it then drops the reuse, clears keyMap and removes the first cache
	/// record whose string_1 contains filterName.
	/// </summary>
	internal void InitializeFromNamedRange(Workbook2 workbook, Worksheet4 worksheet, string name)
	{
		PivotSource source = new PivotSource(this, worksheet, name);
		source.string_0 = name;
		source.class1563_1 = worksheet.method_10().ParseReference(name);
		source.class1563_0 = source.class1563_1;
		this.firstRow = source.class1563_0.Area().StartRow;
		this.lastRow = source.class1563_0.Area().EndRow;
		this.firstColumn = source.class1563_0.Area().StartColumn;
		this.lastColumn = source.class1563_0.Area().EndColumn;
		this.sources = new PivotSource[]
		{
			source
		};
		if (this.reuseCache && workbook.package != null)
		{
			this.reuseCache = false;
			this.keyMap.Clear();
			ArrayList records = workbook.package.class2783_0.arrayList_1;
			for (int i = 0; i < records.Count; i++)
			{
				CacheRecord record = (CacheRecord)records[i];
				if (this.filterName != null && record.string_1 != null && record.string_1.Contains(this.filterName))
				{
					// Removal happens at most once, and the method returns right after it.
					workbook.package.class2783_0.arrayList_1.RemoveAt(i);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Plain accessor pairs over private fields follow; styleId and level start at 3, the booleans
	/// at false and displayName at null.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool ShowAllItems()
	{
		return this.showAllItems;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void ShowAllItems(bool value)
	{
		this.showAllItems = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool ShowSubtotals()
	{
		return this.showSubtotals;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void ShowSubtotals(bool value)
	{
		this.showSubtotals = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool CompactLayout()
	{
		return this.compactLayout;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void CompactLayout(bool value)
	{
		this.compactLayout = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool OutlineLayout()
	{
		return this.outlineLayout;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void OutlineLayout(bool value)
	{
		this.outlineLayout = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool ShowError()
	{
		return this.showError;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void ShowError(bool value)
	{
		this.showError = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int StyleId()
	{
		return this.styleId;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void StyleId(int value)
	{
		this.styleId = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string DisplayName()
	{
		return this.displayName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void DisplayName(string value)
	{
		this.displayName = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Level()
	{
		return this.level;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Level(int value)
	{
		this.level = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool AutoFormat()
	{
		return this.autoFormat;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void AutoFormat(bool value)
	{
		this.autoFormat = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool Visible()
	{
		return this.visible;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Visible(bool value)
	{
		this.visible = value;
	}
}
