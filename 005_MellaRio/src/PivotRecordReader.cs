/*
 * Reads one pivot cache definition from a binary record stream into a new CacheField, which Read
 * registers in a FormatTable shared through the cache's context. Read dispatches on record types,
 * and each nested reader follows the same pattern: it takes its own payload with
 * partReader.ReadData, then loops over child records until its own closing type and skips unknown
 * types by their length. Every reader overwrites the shared stream, data and recordType fields, so
 * the calls run strictly one after another in stream order. Sources that cannot be resolved in the
 * workbook are logged as external references and the field is flagged. ReadRecords must run after
 * Read, because it needs the relation id that ReadDefinition stores.
 */
using System;
using System.Collections;
using System.IO;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// One instance reads one cache part. Its fields act as a shared cursor, so reads on one instance
/// must run one at a time.
/// </summary>
internal class PivotRecordReader
{
	private RecordDataReader partReader;

	/// <summary>
	/// Set from the cache's Context. It gives access to the book, its sheets and defined names, and
	/// the loader report that MarkAsExternal appends to.
	/// </summary>
	private ash context;

	private PackageArchive package;

	private PivotCache pivotCache;

	private ReadContext readContext;

	private RecordStream stream;

	private CacheField cacheField;

	/// <summary>
	/// Shared by all caches of the book. Read appends each new CacheField and uses the table's
	/// Count before the append as that field's Index.
	/// </summary>
	private FormatTable formatTable;

	/// <summary>
	/// Holds the sheet last resolved by ReadRange or ReadWorksheetSource. ReadWorksheetSource also
	/// falls back to it when its range record carries an empty sheet name.
	/// </summary>
	private Workbook4 sheet;

	/// <summary>
	/// Holds the most recent record type. Every dispatch loop overwrites it.
	/// </summary>
	private int recordType;

	/// <summary>
	/// Holds the payload of the most recent record. Nested readers replace it, so a method must
	/// take what it needs from data before it calls another reader.
	/// </summary>
	private byte[] data;

	private int recordLength;

	private string partPath;

	private string cacheIdText;

	private string partName;

	/// <summary>
	/// Set by ReadDefinition from the second string of its payload. ReadRecords looks up the
	/// records part with it and does nothing while it is null.
	/// </summary>
	private string recordsRelationId;

	/// <summary>
	/// The cache must be non-null and its Context must have a book, because both formatTable and
	/// context are taken from it here.
	/// </summary>
	internal PivotRecordReader(RecordDataReader reader, PivotCache cache, string path, string cacheId, PackageArchive archive, string name)
	{
		partReader = reader;
		pivotCache = cache;
		partPath = path;
		formatTable = cache.Context.GetBook().GetFormatTable();
		context = cache.Context;
		cacheIdText = cacheId;
		package = archive;
		partName = name;
	}

	/// <summary>
	/// Read replaces this with a fresh instance on each call, so it holds the result of the latest
	/// Read.
	/// </summary>
	internal CacheField CacheField
	{
		get
		{
			return cacheField;
		}
		set
		{
			cacheField = value;
		}
	}

	/// <summary>
	/// Example: if the table's MaxCacheId is 3 and cacheIdText is "5", it becomes 5; with "2" it
	/// stays 3. ToInt32 is applied to the raw text, so non-numeric text depends on that converter.
	/// </summary>
	internal void Read(RecordStream recordStream)
	{
		stream = recordStream;
		cacheField = new CacheField(formatTable);
		cacheField.CacheId = ValueConverter2.ToInt32(cacheIdText);
		cacheField.Index = formatTable.Count;
		cacheField.PartName = partName;
		formatTable.Add(cacheField);
		if (cacheField.CacheId > formatTable.MaxCacheId)
		{
			formatTable.MaxCacheId = cacheField.CacheId;
		}
		// The loop only ends at record type 180. Every type it does not handle is skipped by its
		// length, which keeps the cursor aligned on the next record type.
		while (true)
		{
			recordType = stream.ReadRecordType();
			switch (recordType)
			{
			case 179:
				ReadDefinition();
				break;
			case 180:
				stream.Skip(1L);
				return;
			case 183:
				ReadField();
				break;
			case 185:
				ReadSource();
				break;
			case 245:
				ReadCalculatedItem();
				break;
			default:
				SkipRecord();
				break;
			}
		}
	}

	/// <summary>
	/// Must be called right after ReadRecordType. It reads the length that follows the type and
	/// skips that many bytes, which leaves the stream on the next record type.
	/// </summary>
	private void SkipRecord()
	{
		recordLength = stream.ReadRecordLength();
		stream.Skip((long)recordLength);
	}

	/// <summary>
	/// Adds a report entry with the part path and the raw cache id text, then flags the field.
	/// Every caller returns right after this, so no source fields are built for that source.
	/// </summary>
	private void MarkAsExternal()
	{
		ExternalReference reference = new ExternalReference();
		reference.Path = partPath;
		reference.CacheId = cacheIdText;
		context.Loader.Report.ExternalReferences.Add(reference);
		cacheField.IsExternal = true;
	}

	/// <summary>
	/// Payload layout: byte 3 holds flags, with bit 0 stored as flag 1 and bit 2 as
	/// refresh-on-load. An Int32 at offset 4 is the missing-items limit and an Int32 at 17 is the
	/// record count. Strings start at offset 21. For example, a flags byte of 0x05 turns both
	/// settings on.
	/// </summary>
	private void ReadDefinition()
	{
		data = partReader.ReadData(stream);
		byte flags = data[3];
		cacheField.SetFlag((flags & 1) == 1, 1);
		cacheField.SetRefreshOnLoad((flags & 4) != 0);
		cacheField.MissingItemsLimit = BitConverter.ToInt32(data, 4);
		cacheField.RecordCount = BitConverter.ToInt32(data, 17);
		int offset = 21;
		// The first string is read only to move offset past it to the relation id.
		PrimitiveReader.ReadString(data, ref offset);
		recordsRelationId = PrimitiveReader.ReadString(data, ref offset);
	}

	/// <summary>
	/// The source type is an Int32 at offset 0. Any type other than Worksheet or Consolidation
	/// marks the cache external and returns before any child records are read here.
	/// </summary>
	private void ReadSource()
	{
		data = partReader.ReadData(stream);
		int sourceType = BitConverter.ToInt32(data, 0);
		cacheField.SourceType = PivotEnumConverter.ToSourceType(sourceType);
		if (cacheField.SourceType != FieldSourceType.Worksheet && cacheField.SourceType != FieldSourceType.Consolidation)
		{
			MarkAsExternal();
			return;
		}
		while (true)
		{
			recordType = stream.ReadRecordType();
			switch (recordType)
			{
			case 186:
				stream.Skip(1L);
				return;
			case 187:
				ReadWorksheetSource();
				break;
			case 207:
				ReadConsolidationSource();
				break;
			default:
				SkipRecord();
				break;
			}
		}
	}

	/// <summary>
	/// The opening payload is read only to move the stream past it. Page lists (209) and range
	/// lists (215) follow until the closing type 208.
	/// </summary>
	private void ReadConsolidationSource()
	{
		data = partReader.ReadData(stream);
		while (true)
		{
			recordType = stream.ReadRecordType();
			switch (recordType)
			{
			case 208:
				stream.Skip(1L);
				return;
			case 209:
				ReadPages();
				break;
			case 215:
				ReadRanges();
				break;
			default:
				SkipRecord();
				break;
			}
		}
	}

	/// <summary>
	/// The count is clamped to at least 0, so a negative count gives an empty array instead of an
	/// exception. Range records beyond that count are still read, but ReadRange drops their item
	/// indexes.
	/// </summary>
	private void ReadRanges()
	{
		data = partReader.ReadData(stream);
		ArrayList fields = new ArrayList();
		int rangeIndex = 0;
		int count = Math.Max(BitConverter.ToInt32(data, 0), 0);
		cacheField.PageItemIndexes = new int[count][];
		while (true)
		{
			recordType = stream.ReadRecordType();
			switch (recordType)
			{
			case 216:
				// SourceFields is replaced only when at least one range resolved. Ranges that were
				// logged as external add nothing to fields.
				if (fields.Count != 0)
				{
					cacheField.SourceFields = new PivotField2[fields.Count];
					for (int i = 0; i < fields.Count; i++)
					{
						cacheField.SourceFields[i] = (PivotField2)fields[i];
					}
				}
				stream.Skip(1L);
				return;
			case 217:
				ReadRange(fields, rangeIndex);
				rangeIndex++;
				break;
			default:
				SkipRecord();
				break;
			}
		}
	}

	/// <summary>
	/// Four Int32 item indexes sit at offsets 0, 4, 8 and 12. Bit 0 of byte 16 selects a named
	/// range. In byte 18, bit 0 means a relation id string is present and bit 1 means a sheet name
	/// string is present. Strings start at 19 in this order: sheet, relation id, name. An unnamed
	/// range reads its bounds right after them.
	/// </summary>
	private void ReadRange(ArrayList fields, int index)
	{
		data = partReader.ReadData(stream);
		int[] itemIndexes = new int[4];
		itemIndexes[0] = BitConverter.ToInt32(data, 0);
		itemIndexes[1] = BitConverter.ToInt32(data, 4);
		itemIndexes[2] = BitConverter.ToInt32(data, 8);
		itemIndexes[3] = BitConverter.ToInt32(data, 12);
		if (index >= 0 && index < cacheField.PageItemIndexes.Length)
		{
			cacheField.PageItemIndexes[index] = itemIndexes;
		}
		bool isNamed = (data[16] & 1) == 1;
		byte options = data[18];
		bool hasRelationId = (options & 1) == 1;
		bool hasSheetName = (options & 2) != 0;
		string rangeName = null;
		string sheetName = null;
		CellBounds bounds = default(CellBounds);
		int offset = 19;
		if (hasSheetName)
		{
			sheetName = PrimitiveReader.ReadString(data, ref offset);
		}
		if (hasRelationId)
		{
			// The relation id string is read only to advance offset.
			PrimitiveReader.ReadString(data, ref offset);
		}
		if (isNamed)
		{
			rangeName = PrimitiveReader.ReadString(data, ref offset);
		}
		else
		{
			bounds = PrimitiveReader.ReadBounds(data, offset);
		}
		// An unnamed range on a named sheet is resolved directly from its bounds. An unknown sheet
		// is treated as external.
		if (rangeName == null && sheetName != null)
		{
			sheet = context.GetBook().GetSheet(sheetName);
			if (sheet == null)
			{
				MarkAsExternal();
				return;
			}
			// Bounds are inclusive, hence the +1. For example, rows 2..10 and columns 1..3 give 9
			// rows and 3 columns, and DataRowCount becomes 8 because the first row is excluded.
			CellRange3 range = new CellRange3(bounds.FirstRow, bounds.FirstColumn, bounds.LastRow - bounds.FirstRow + 1, bounds.LastColumn - bounds.FirstColumn + 1, sheet.GetIndex());
			string address;
			// The sheet name and the range address are joined with a text fragment from
			// RecordTableEnumerator. When TextHelper.NeedsQuotes is true, that fragment also wraps
			// the name.
			if (!TextHelper.NeedsQuotes(sheet.GetName()))
			{
				address = sheet.GetName() + RecordTableEnumerator.GetText("", 18) + range.GetAddress();
			}
			else
			{
				address = RecordTableEnumerator.GetText("", 18) + sheet.GetName() + RecordTableEnumerator.GetText("", 18) + range.GetAddress();
			}
			PivotField2 field = new PivotField2(cacheField, sheet, address);
			field.Range = range;
			field.SourceRange = range;
			fields.Add(field);
			field.Source.SetSheetName(sheetName);
			cacheField.ColumnCount = cacheField.FieldCount = range.GetColumnCount();
			cacheField.DataRowCount = range.GetRowCount() - 1;
			cacheField.SourceSheet = sheet;
			cacheField.Fields = new ArrayList(cacheField.FieldCount);
			// The record index is sized for the larger of the range rows and the declared
			// RecordCount. For example, 8 data rows with a RecordCount of 12 give 12 rows.
			int rowCount = Math.Max(cacheField.DataRowCount, cacheField.RecordCount);
			cacheField.Records = new RecordIndex(cacheField, rowCount, cacheField.FieldCount);
			return;
		}
		// A name is looked up first in the sheet's scope, or with -1 when no sheet was given, and
		// then workbook-wide. On the workbook-wide fallback, the sheet comes from the name's own
		// reference. Any failure marks the cache external.
		bool isGlobal = sheetName == null;
		if (!isGlobal)
		{
			sheet = context.GetBook().GetSheet(sheetName);
			if (sheet == null)
			{
				MarkAsExternal();
				return;
			}
		}
		bool foundGlobally = false;
		ArrayData definedName = context.GetBook().GetNames().Find(rangeName, isGlobal ? -1 : sheet.GetNameScope());
		if (definedName == null)
		{
			foundGlobally = true;
			definedName = context.GetBook().GetNames().Find(rangeName);
		}
		if (definedName == null)
		{
			MarkAsExternal();
			return;
		}
		if (foundGlobally)
		{
			sheet = definedName.GetReference().GetSheet();
		}
		CellRange3 namedRange = definedName.GetRange();
		if (namedRange == null)
		{
			MarkAsExternal();
			return;
		}
		PivotField2 namedField = new PivotField2(cacheField, sheet, rangeName);
		namedField.Range = namedRange;
		namedField.SourceRange = namedRange;
		fields.Add(namedField);
		cacheField.ColumnCount = cacheField.FieldCount = namedRange.GetColumnCount();
		cacheField.DataRowCount = namedRange.GetRowCount() - 1;
		cacheField.SourceSheet = sheet;
		cacheField.Fields = new ArrayList(cacheField.FieldCount);
		// Unlike the unnamed path, this sizes the record index by DataRowCount alone.
		cacheField.Records = new RecordIndex(cacheField, cacheField.DataRowCount, cacheField.FieldCount);
	}

	/// <summary>
	/// An auto-page cache always gets a single page slot, whatever the count says. Pages beyond the
	/// slots are still read, but ReadPageItems does not store them.
	/// </summary>
	private void ReadPages()
	{
		data = partReader.ReadData(stream);
		int count = Math.Max(BitConverter.ToInt32(data, 0), 0);
		if (cacheField.IsAutoPage)
		{
			cacheField.PageItemNames = new string[1][];
		}
		else
		{
			cacheField.PageItemNames = new string[count][];
		}
		int pageIndex = 0;
		while (true)
		{
			recordType = stream.ReadRecordType();
			switch (recordType)
			{
			case 210:
				stream.Skip(1L);
				return;
			case 211:
				ReadPageItems(pageIndex);
				pageIndex++;
				break;
			default:
				SkipRecord();
				break;
			}
		}
	}

	/// <summary>
	/// The names array is attached before it is filled, so a list that ends early stays visible
	/// with null entries. Item records beyond the declared count are read and discarded because
	/// itemIndex keeps counting.
	/// </summary>
	private void ReadPageItems(int page)
	{
		data = partReader.ReadData(stream);
		int count = Math.Max(BitConverter.ToInt32(data, 0), 0);
		string[] names = new string[count];
		if (page >= 0 && page < cacheField.PageItemNames.Length)
		{
			cacheField.PageItemNames[page] = names;
		}
		int itemIndex = 0;
		while (true)
		{
			recordType = stream.ReadRecordType();
			switch (recordType)
			{
			case 212:
				stream.Skip(1L);
				return;
			case 213:
			{
				data = partReader.ReadData(stream);
				int offset = 0;
				string itemName = PrimitiveReader.ReadString(data, ref offset);
				if (itemIndex < names.Length)
				{
					names[itemIndex] = itemName;
				}
				itemIndex++;
				break;
			}
			default:
				SkipRecord();
				break;
			}
		}
	}

	/// <summary>
	/// Bit 0 of byte 0 chooses between a defined-name source and an explicit sheet range. Strings
	/// start at offset 3 on both paths.
	/// </summary>
	private void ReadWorksheetSource()
	{
		ArrayList fields = new ArrayList();
		string address = null;
		string name = null;
		string sheetName = null;
		int offset = 3;
		data = partReader.ReadData(stream);
		bool hasSheetName = (data[2] & 2) == 1;
		if ((data[0] & 1) != 0)
		{
			if (hasSheetName)
			{
				sheetName = PrimitiveReader.ReadString(data, ref offset);
			}
			name = PrimitiveReader.ReadString(data, ref offset);
			// When the name begins with the fragment returned by GetText("", 4), the first
			// character is removed.
			if (name.StartsWith(RecordTableEnumerator.GetText("", 4)))
			{
				name = name.Substring(1);
			}
			bool isGlobal = sheetName == null || sheetName == "";
			bool foundGlobally = false;
			ArrayData definedName = context.GetBook().GetNames().Find(name, isGlobal ? -1 : sheet.GetNameScope());
			if (definedName == null)
			{
				foundGlobally = true;
				definedName = context.GetBook().GetNames().Find(name);
			}
			// An unresolved name is kept in UnresolvedName rather than logged as external.
			// Returning here also leaves SourceData and SourceFields untouched.
			if (definedName == null)
			{
				cacheField.UnresolvedName = name;
				return;
			}
			if (foundGlobally && definedName.GetReference() != null)
			{
				sheet = definedName.GetReference().GetSheet();
			}
			CellRange3 namedRange = definedName.GetRange();
			if (namedRange == null)
			{
				cacheField.UnresolvedName = name;
				return;
			}
			// A sheet-scoped name is turned into a sheet-qualified address of its range. A global
			// name keeps its bare text as the field name.
			string fieldName = name;
			if (!isGlobal)
			{
				if (!TextHelper.NeedsQuotes(sheet.GetName()))
				{
					fieldName = sheet.GetName() + RecordTableEnumerator.GetText("", 4) + namedRange.GetAddress();
				}
				else
				{
					fieldName = RecordTableEnumerator.GetText("", 4) + sheet.GetName() + RecordTableEnumerator.GetText("", 4) + namedRange.GetAddress();
				}
			}
			PivotField2 namedField = new PivotField2(cacheField, sheet, fieldName);
			namedField.Range = namedRange;
			namedField.SourceRange = namedRange;
			fields.Add(namedField);
			cacheField.ColumnCount = cacheField.FieldCount = namedRange.GetColumnCount();
			cacheField.DataRowCount = namedRange.GetRowCount() - 1;
			cacheField.SourceSheet = sheet;
			// The named path sets Fields but builds no record index, unlike the range path below.
			cacheField.Fields = new ArrayList(cacheField.FieldCount);
		}
		else
		{
			sheetName = PrimitiveReader.ReadString(data, ref offset);
			// An empty sheet name falls back to the sheet last resolved by this reader. If that is
			// null, nothing is built and the method returns.
			Workbook4 sourceSheet = (sheetName == null || sheetName == "") ? sheet : context.GetBook().GetSheet(sheetName);
			if (sourceSheet == null)
			{
				return;
			}
			CellBounds bounds = PrimitiveReader.ReadBounds(data, offset);
			CellRange3 range = new CellRange3(bounds.FirstRow, bounds.FirstColumn, bounds.LastRow - bounds.FirstRow + 1, bounds.LastColumn - bounds.FirstColumn + 1, sourceSheet.GetIndex());
			if (!TextHelper.NeedsQuotes(sourceSheet.GetName()))
			{
				address = sourceSheet.GetName() + RecordTableEnumerator.GetText("", 4) + range.GetAddress();
			}
			else
			{
				address = RecordTableEnumerator.GetText("", 4) + sourceSheet.GetName() + RecordTableEnumerator.GetText("", 4) + range.GetAddress();
			}
			PivotField2 field = new PivotField2(cacheField, sourceSheet, address);
			field.Range = range;
			field.SourceRange = range;
			fields.Add(field);
			field.Source.SetSheetName(sheetName);
			cacheField.ColumnCount = cacheField.FieldCount = range.GetColumnCount();
			cacheField.DataRowCount = range.GetRowCount() - 1;
			cacheField.SourceSheet = sheet;
			cacheField.Fields = new ArrayList(cacheField.FieldCount);
			int rowCount = Math.Max(cacheField.DataRowCount, cacheField.RecordCount);
			cacheField.Records = new RecordIndex(cacheField, rowCount, cacheField.FieldCount);
		}
		// This line is reached only after a source was built, so fields always holds one entry at
		// this point.
		cacheField.SourceData = null;
		if (fields.Count == 0)
		{
			return;
		}
		cacheField.SourceFields = new PivotField2[fields.Count];
		for (int i = 0; i < fields.Count; i++)
		{
			cacheField.SourceFields[i] = (PivotField2)fields[i];
		}
	}

	/// <summary>
	/// Byte 1 bit 0 marks a formula. The name string starts at offset 20. The definition is
	/// appended to Fields before its children are read, so the position of each field in Fields
	/// follows the order of field records.
	/// </summary>
	private void ReadField()
	{
		data = partReader.ReadData(stream);
		byte flags = data[0];
		byte options = data[1];
		bool hasExtraName = (flags & 8) == 1;
		bool hasFormula = (options & 1) == 1;
		CacheFieldDefinition field = new CacheFieldDefinition(cacheField);
		field.SetHasItems(false);
		if (cacheField.Fields == null)
		{
			cacheField.Fields = new ArrayList();
		}
		cacheField.Fields.Add(field);
		int offset = 20;
		field.Name = PrimitiveReader.ReadString(data, ref offset);
		if (hasExtraName)
		{
			PrimitiveReader.ReadString(data, ref offset);
		}
		if (hasFormula)
		{
			field.SetHasFormula(true);
			// The formula is stored as an Int32 length followed by that many bytes. A zero or
			// negative length leaves FormulaData and FormulaTokens unset even though the formula
			// flag is on.
			int length = BitConverter.ToInt32(data, offset);
			if (length > 0)
			{
				field.FormulaData = new byte[length];
				Array.Copy(data, offset + 4, field.FormulaData, 0, length);
				field.FormulaTokens = new ArrayList();
			}
		}
		// Items starts empty here so ReadSharedItems can append to it. HasItems stays false until
		// an item record arrives.
		field.Items = new ArrayList();
		while (true)
		{
			recordType = stream.ReadRecordType();
			switch (recordType)
			{
			case 184:
				stream.Skip(1L);
				return;
			case 189:
				ReadSharedItems(field);
				break;
			case 219:
				ReadGroup(field);
				break;
			default:
				SkipRecord();
				break;
			}
		}
	}

	/// <summary>
	/// An Int32 at 0 is the field index and an Int32 at 4 is the base field index. Item lists
	/// (221), ranges (223) and index lists (225) follow until 220.
	/// </summary>
	private void ReadGroup(CacheFieldDefinition field)
	{
		data = partReader.ReadData(stream);
		SxRng grouping = new SxRng(field);
		field.Grouping = grouping;
		field.SetIsGrouped(true);
		grouping.FieldIndex = BitConverter.ToInt32(data, 0);
		grouping.BaseFieldIndex = BitConverter.ToInt32(data, 4);
		while (true)
		{
			recordType = stream.ReadRecordType();
			switch (recordType)
			{
			case 220:
				stream.Skip(1L);
				return;
			case 221:
				ReadGroupItems(grouping);
				break;
			case 223:
				ReadGroupRange(grouping);
				break;
			case 225:
				ReadGroupIndexes(grouping);
				break;
			default:
				SkipRecord();
				break;
			}
		}
	}

	/// <summary>
	/// Byte 0 is the group-by code. In byte 1, bit 0 means auto start, bit 1 auto end and bit 2
	/// dates. For example, 0x05 gives auto start, no auto end and date bounds. The doubles at 2 and
	/// 10 become either numbers or DateTimes, and the interval at 18 is read in both cases.
	/// </summary>
	private void ReadGroupRange(SxRng grouping)
	{
		data = partReader.ReadData(stream);
		grouping.GroupBy = PivotEnumConverter.ToGroupBy((int)data[0]);
		grouping.AutoStart = (data[1] & 1) != 0;
		grouping.AutoEnd = (data[1] & 2) != 0;
		bool isDate = (data[1] & 4) != 0;
		if (!isDate)
		{
			grouping.StartValue = BitConverter.ToDouble(data, 2);
			grouping.EndValue = BitConverter.ToDouble(data, 10);
		}
		else
		{
			double start = BitConverter.ToDouble(data, 2);
			double end = BitConverter.ToDouble(data, 10);
			grouping.StartDate = DateConverter.ToDateTime(start, false);
			grouping.EndDate = DateConverter.ToDateTime(end, false);
		}
		grouping.Interval = BitConverter.ToDouble(data, 18);
	}

	/// <summary>
	/// The opening payload is unused. Each type 26 record adds the Int32 at its offset 0, until
	/// type 226.
	/// </summary>
	private void ReadGroupIndexes(SxRng grouping)
	{
		data = partReader.ReadData(stream);
		grouping.GroupIndexes = new ArrayList();
		while (true)
		{
			recordType = stream.ReadRecordType();
			if (recordType == 26)
			{
				data = partReader.ReadData(stream);
				grouping.GroupIndexes.Add(BitConverter.ToInt32(data, 0));
			}
			else if (recordType == 226)
			{
				stream.Skip(1L);
				return;
			}
			else
			{
				SkipRecord();
			}
		}
	}

	/// <summary>
	/// Single-item records 20 to 25 add a null, a double, a byte-as-bool, a coded text, a string or
	/// a date. Type 191 packs many values: an Int16 type at 0, an Int32 count at 2, and values from
	/// offset 6.
	/// </summary>
	private void ReadGroupItems(SxRng grouping)
	{
		data = partReader.ReadData(stream);
		grouping.GroupItems = new ArrayList();
		while (true)
		{
			recordType = stream.ReadRecordType();
			ItemHolder item;
			switch (recordType)
			{
			case 20:
				data = partReader.ReadData(stream);
				item = new ItemHolder();
				item.Value = null;
				grouping.GroupItems.Add(item);
				break;
			case 21:
				data = partReader.ReadData(stream);
				item = new ItemHolder();
				item.Value = BitConverter.ToDouble(data, 0);
				grouping.GroupItems.Add(item);
				break;
			case 22:
				data = partReader.ReadData(stream);
				item = new ItemHolder();
				item.Value = data[0] != 0;
				grouping.GroupItems.Add(item);
				break;
			case 23:
				data = partReader.ReadData(stream);
				item = new ItemHolder();
				// Codes other than the listed ones leave Value as constructed, but the item is
				// still added.
				switch (data[0])
				{
				case 0:
					item.Value = RecordTableEnumerator.GetText("", 13);
					break;
				case 7:
					item.Value = RecordTableEnumerator.GetText("", 13);
					break;
				case 15:
					item.Value = RecordTableEnumerator.GetText("", 13);
					break;
				case 23:
					item.Value = RecordTableEnumerator.GetText("", 13);
					break;
				case 29:
					item.Value = RecordTableEnumerator.GetText("", 13);
					break;
				case 36:
					item.Value = RecordTableEnumerator.GetText("", 13);
					break;
				case 42:
					item.Value = RecordTableEnumerator.GetText("", 13);
					break;
				}
				grouping.GroupItems.Add(item);
				break;
			case 24:
			{
				data = partReader.ReadData(stream);
				item = new ItemHolder();
				int offset = 0;
				item.Value = PrimitiveReader.ReadString(data, ref offset);
				grouping.GroupItems.Add(item);
				break;
			}
			case 25:
				data = partReader.ReadData(stream);
				item = new ItemHolder();
				item.Value = ReadDate(data, 0);
				grouping.GroupItems.Add(item);
				break;
			case 191:
			{
				data = partReader.ReadData(stream);
				int valueType = BitConverter.ToInt16(data, 0);
				int count = BitConverter.ToInt32(data, 2);
				int offset = 6;
				// An unrecognised value type adds no items here. ReadSharedItems, by contrast,
				// adds an item for each count.
				switch (valueType)
				{
				case 1:
					for (int i = 0; i < count; i++)
					{
						item = new ItemHolder();
						item.Value = BitConverter.ToDouble(data, offset);
						grouping.GroupItems.Add(item);
						offset += 8;
					}
					break;
				case 2:
					for (int i = 0; i < count; i++)
					{
						item = new ItemHolder();
						item.Value = PrimitiveReader.ReadString(data, ref offset);
						grouping.GroupItems.Add(item);
					}
					break;
				case 4:
					for (int i = 0; i < count; i++)
					{
						item = new ItemHolder();
						item.Value = data[offset] != 0;
						grouping.GroupItems.Add(item);
						offset++;
					}
					break;
				case 32:
					for (int i = 0; i < count; i++)
					{
						item = new ItemHolder();
						item.Value = ReadDate(data, offset);
						grouping.GroupItems.Add(item);
						offset += 8;
					}
					break;
				}
				break;
			}
			case 222:
				stream.Skip(1L);
				return;
			default:
				SkipRecord();
				break;
			}
		}
	}

	/// <summary>
	/// Flags are an Int16 at offset 0, using bits 2, 3, 4, 6, 7 and 9. For example, 0x50 sets the
	/// date and number flags. Every item record also turns HasItems on.
	/// </summary>
	private void ReadSharedItems(CacheFieldDefinition field)
	{
		data = partReader.ReadData(stream);
		short flags = BitConverter.ToInt16(data, 0);
		field.SetContainsSemiMixedTypes((flags & 4) != 0);
		field.SetContainsNonDate((flags & 8) != 0);
		field.SetContainsDate((flags & 16) != 0);
		field.SetContainsNumber((flags & 64) != 0);
		field.SetContainsBlank((flags & 128) != 0);
		field.ContainsLongText = (flags & 512) != 0;
		while (true)
		{
			recordType = stream.ReadRecordType();
			ItemHolder item;
			switch (recordType)
			{
			case 20:
				data = partReader.ReadData(stream);
				item = new ItemHolder();
				item.Value = null;
				field.Items.Add(item);
				field.SetHasItems(true);
				break;
			case 21:
				data = partReader.ReadData(stream);
				item = new ItemHolder();
				item.Value = BitConverter.ToDouble(data, 0);
				field.Items.Add(item);
				field.SetHasItems(true);
				break;
			case 22:
				data = partReader.ReadData(stream);
				item = new ItemHolder();
				item.Value = data[0] != 0;
				field.Items.Add(item);
				field.SetHasItems(true);
				break;
			case 23:
				data = partReader.ReadData(stream);
				item = new ItemHolder();
				switch (data[0])
				{
				case 0:
					item.Value = RecordTableEnumerator.GetText("", 2);
					break;
				case 7:
					item.Value = RecordTableEnumerator.GetText("", 2);
					break;
				case 15:
					item.Value = RecordTableEnumerator.GetText("", 2);
					break;
				case 23:
					item.Value = RecordTableEnumerator.GetText("", 2);
					break;
				case 29:
					item.Value = RecordTableEnumerator.GetText("", 2);
					break;
				case 36:
					item.Value = RecordTableEnumerator.GetText("", 2);
					break;
				case 42:
					item.Value = RecordTableEnumerator.GetText("", 2);
					break;
				}
				field.Items.Add(item);
				field.SetHasItems(true);
				break;
			case 24:
			{
				data = partReader.ReadData(stream);
				item = new ItemHolder();
				int offset = 0;
				item.Value = PrimitiveReader.ReadString(data, ref offset);
				field.Items.Add(item);
				field.SetHasItems(true);
				break;
			}
			case 25:
				data = partReader.ReadData(stream);
				item = new ItemHolder();
				item.Value = ReadDate(data, 0);
				field.Items.Add(item);
				field.SetHasItems(true);
				break;
			case 31:
			{
				data = partReader.ReadData(stream);
				item = new ItemHolder();
				int offset = 0;
				item.Value = PrimitiveReader.ReadString(data, ref offset);
				int itemFlags = BitConverter.ToInt16(data, 0);
				item.IsUnused = (itemFlags & 2) != 0;
				field.Items.Add(item);
				field.SetHasItems(true);
				break;
			}
			case 190:
				stream.Skip(1L);
				return;
			case 191:
			{
				data = partReader.ReadData(stream);
				short valueType = BitConverter.ToInt16(data, 0);
				int count = BitConverter.ToInt32(data, 2);
				int offset = 6;
				// Every iteration adds an item, even for an unknown value type, which leaves its
				// Value as constructed. Doubles and dates advance 8 bytes, bools and codes advance
				// 1, strings advance by their own length, and type 256 adds null without
				// advancing.
				for (int i = 0; i < count; i++)
				{
					item = new ItemHolder();
					switch (valueType)
					{
					case 1:
						item.Value = BitConverter.ToDouble(data, offset);
						offset += 8;
						break;
					case 2:
						item.Value = PrimitiveReader.ReadString(data, ref offset);
						break;
					case 4:
						item.Value = data[offset] != 0;
						offset++;
						break;
					case 16:
						switch (data[offset])
						{
						case 0:
							item.Value = RecordTableEnumerator.GetText("", 2);
							break;
						case 7:
							item.Value = RecordTableEnumerator.GetText("", 2);
							break;
						case 15:
							item.Value = RecordTableEnumerator.GetText("", 2);
							break;
						case 23:
							item.Value = RecordTableEnumerator.GetText("", 2);
							break;
						case 29:
							item.Value = RecordTableEnumerator.GetText("", 2);
							break;
						case 36:
							item.Value = RecordTableEnumerator.GetText("", 2);
							break;
						case 42:
							item.Value = RecordTableEnumerator.GetText("", 2);
							break;
						}
						offset++;
						break;
					case 32:
						item.Value = ReadDate(data, offset);
						offset += 8;
						break;
					case 256:
						item.Value = null;
						break;
					}
					field.Items.Add(item);
				}
				field.SetHasItems(true);
				break;
			}
			default:
				SkipRecord();
				break;
			}
		}
	}

	/// <summary>
	/// An Int32 at 0 is the field index, an Int32 at 4 is the formula length, and the formula bytes
	/// start at 8. The formula is parsed only when the length is positive. ReadArea then consumes
	/// the following records up to 248, so Read's loop never sees them.
	/// </summary>
	private void ReadCalculatedItem()
	{
		data = partReader.ReadData(stream);
		CalculatedItem item = new CalculatedItem(cacheField);
		if (cacheField.CalculatedItems == null)
		{
			cacheField.CalculatedItems = new SharedItemsList();
		}
		cacheField.CalculatedItems.Add(item);
		item.SetFieldIndex(BitConverter.ToInt32(data, 0));
		int offset = 4;
		int length = BitConverter.ToInt32(data, offset);
		if (length > 0)
		{
			item.FormulaData = new byte[length];
			Array.Copy(data, offset + 4, item.FormulaData, 0, length);
			item.SetFormula(item.ParseFormula());
		}
		item.Area = new CacheFieldInfo();
		ReadArea(item.Area);
	}

	/// <summary>
	/// Record 247 fills the area header: Type from byte 0, flag bits 8 to 14 of the Int32 at 4, the
	/// axis from byte 4, and the axis type from the low nibble of byte 6. Record 251 starts a new
	/// reference and 382 adds item indexes to it.
	/// </summary>
	private void ReadArea(CacheFieldInfo area)
	{
		CellFormat3 reference = null;
		while (true)
		{
			recordType = stream.ReadRecordType();
			switch (recordType)
			{
			case 247:
			{
				data = partReader.ReadData(stream);
				area.Type = data[0];
				int flags = BitConverter.ToInt32(data, 4);
				area.SetAxis(data[4]);
				area.SetDataOnly((flags & 256) != 0);
				area.SetLabelOnly((flags & 512) != 0);
				area.SetGrandRow((flags & 1024) != 0);
				area.SetGrandColumn((flags & 2048) != 0);
				area.SetCacheIndex((flags & 4096) != 0);
				area.SetOutline((flags & 8192) != 0);
				area.SetCollapsedLevelsAreSubtotals((flags & 16384) != 0);
				area.SetAxisType((byte)(data[6] & 15));
				area.FieldPosition = (byte)((data[6] & 240) >> 4 + data[7] & 15);
				break;
			}
			case 248:
				stream.Skip(1L);
				return;
			case 251:
			{
				data = partReader.ReadData(stream);
				reference = new CellFormat3();
				area.References.Add(reference);
				// The Int32 at 0 is truncated to 16 bits. Bits 0 to 11 of the Int16 at offset 8
				// set the selection and subtotal flags, and byte 10 bit 0 sets the variance
				// subtotal.
				reference.SetField((ushort)BitConverter.ToInt32(data, 0));
				int options = BitConverter.ToInt16(data, 8);
				reference.Selected = (options & 1) != 0;
				reference.ByPosition = (options & 2) != 0;
				reference.Relative = (options & 4) != 0;
				reference.DefaultSubtotal = (options & 8) != 0;
				reference.SumSubtotal = (options & 16) != 0;
				reference.CountASubtotal = (options & 32) != 0;
				reference.AverageSubtotal = (options & 64) != 0;
				reference.MaxSubtotal = (options & 128) != 0;
				reference.MinSubtotal = (options & 256) != 0;
				reference.ProductSubtotal = (options & 512) != 0;
				reference.CountSubtotal = (options & 1024) != 0;
				reference.StdDevSubtotal = (options & 2048) != 0;
				reference.SetVarSubtotal((data[10] & 1) != 0);
				break;
			}
			// Adds to the latest reference, so a 251 record must come before any 382. Until then,
			// reference is null.
			case 382:
				data = partReader.ReadData(stream);
				if (reference.Items == null)
				{
					reference.Items = new ArrayList();
				}
				reference.Items.Add(BitConverter.ToInt32(data, 0));
				break;
			default:
				SkipRecord();
				break;
			}
		}
	}

	/// <summary>
	/// Must follow Read. It returns silently when the cache has no relations or no relation id was
	/// read, and throws FormulaException with InvalidData when the id is not among the relations.
	/// Otherwise it opens the target's file name, with a prefix from RecordTableEnumerator, in the
	/// package and hands it to a RecordParser bound to the current cacheField.
	/// </summary>
	internal void ReadRecords()
	{
		Hashtable relations = pivotCache.GetRelations();
		if (relations == null || recordsRelationId == null)
		{
			return;
		}
		if (!relations.ContainsKey(recordsRelationId))
		{
			throw new FormulaException(ErrorCode2.InvalidData, string.Concat(RecordTableEnumerator.GetText("", 12), recordType, RecordTableEnumerator.GetText("", 12)));
		}
		PartEntry entry = (PartEntry)relations[recordsRelationId];
		RecordParser parser = new RecordParser(partReader, pivotCache, cacheField, entry.Target, package);
		string path = RecordTableEnumerator.GetText("", 12) + Path.GetFileName(entry.Target);
		parser.ParseRecords(RecordDataReader.OpenPart(package, path));
	}

	/// <summary>
	/// Layout: UInt16 year at 0, UInt16 month at 2, then single bytes for day, hour, minute and
	/// second, 8 bytes in all, which matches the offset += 8 used by the batch readers. A day byte
	/// of 0 gives day 1 at midnight and ignores the time bytes. Values out of range make the
	/// DateTime constructor throw ArgumentOutOfRangeException.
	/// </summary>
	private DateTime ReadDate(byte[] buffer, int offset)
	{
		int year = BitConverter.ToUInt16(buffer, offset);
		int month = BitConverter.ToUInt16(buffer, 2 + offset);
		byte day = buffer[4 + offset];
		if (day != 0)
		{
			return new DateTime(year, month, (int)buffer[4 + offset], (int)buffer[5 + offset], (int)buffer[6 + offset], (int)buffer[7 + offset]);
		}
		return new DateTime(year, month, 1);
	}
}
