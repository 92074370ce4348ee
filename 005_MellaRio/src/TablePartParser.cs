/*
 * Reads a table part from a record stream into a TableDefinition that is added to the sheet's
 * table list, along with its columns, style options and autofilter. Process reads record types in
 * a loop and hands each known type to a reader. Each reader loops in turn until its own end
 * record, skips one byte after that end type, and skips unknown records by their stated length.
 * The recordType, data and recordLength fields are shared scratch that every read overwrites.
 * ReadTable sets currentRecord, and the column, style and autofilter readers dereference it, so
 * record 343 must come before 345, 513 or 161 unless CurrentRecord was set beforehand.
 */
using System;

internal class TablePartParser
{
	private Workbook2 workbook;

	private BinaryPartLoader loader;

	private RecordStream reader;

	private SheetContext3 sheetContext;

	private RecordCollection records;

	private WorkbookContext workbookContext;

	/// <summary>
	/// recordType, data and recordLength always hold the most recent record, so a caller must use
	/// them before the next read replaces them.
	/// </summary>
	private int recordType;

	private byte[] data;

	private int recordLength;

	private Workbook3 filterBook;

	/// <summary>
	/// The table currently being filled; each later column, style or filter record applies to the
	/// most recently read table.
	/// </summary>
	private TableDefinition currentRecord;

	public TableDefinition CurrentRecord
	{
		get
		{
			return currentRecord;
		}
		set
		{
			currentRecord = value;
		}
	}

	internal TablePartParser(BinaryPartLoader partLoader)
	{
		loader = partLoader;
		workbook = partLoader.Context;
		workbookContext = partLoader.Model;
	}

	/// <summary>
	/// The only way out of the loop is record 344, so the stream must contain it; every other type
	/// is either dispatched or skipped whole.
	/// </summary>
	internal void Process(RecordCollection recordCollection, RecordStream stream)
	{
		records = recordCollection;
		sheetContext = recordCollection.ParentBook;
		filterBook = sheetContext.GetWorkbook();
		reader = stream;
		while (true)
		{
			recordType = reader.ReadRecordType();
			int type = recordType;
			if (type == 161)
			{
				ReadAutoFilter();
			}
			else if (type == 343)
			{
				ReadTable();
			}
			else if (type == 344)
			{
				// End records are consumed by skipping one byte rather than by reading a length.
				reader.Skip(1L);
				return;
			}
			else if (type == 345)
			{
				ReadColumns();
			}
			else if (type == 513)
			{
				ReadTableStyle();
			}
			else
			{
				// Skipping the full length keeps the next ReadRecordType call aligned on a record
				// boundary.
				recordLength = reader.ReadRecordLength();
				reader.Skip((long)recordLength);
			}
		}
	}

	/// <summary>
	/// Payload layout: a cell range at 0, source type at 16, id at 20, header row count at 24,
	/// totals row count at 28, a flags byte at 32, six style ids from 36 to 56, a connection id at
	/// 60, and three strings from 64.
	/// </summary>
	private void ReadTable()
	{
		data = loader.ExtractPartBytes(reader);
		CellRange range = BiffTextReader.ReadRange(data, 0);
		// The new table joins the sheet's table collection before its remaining fields are read.
		currentRecord = new TableDefinition(sheetContext.GetTables());
		currentRecord.SetFirstRow(range.FirstRow);
		currentRecord.SetFirstColumn(range.FirstColumn);
		currentRecord.SetLastRow(range.LastRow);
		currentRecord.SetLastColumn(range.LastColumn);
		sheetContext.GetTables().Add(currentRecord);
		int sourceType = BitConverter.ToInt32(data, 16);
		currentRecord.SetSourceType(TypeMapper.ToSourceType(sourceType));
		int id = BitConverter.ToInt32(data, 20);
		currentRecord.SetId(id);
		int headerRowCount = BitConverter.ToInt32(data, 24);
		// A zero header row count leaves the table's own default in place.
		if (headerRowCount != 0)
		{
			currentRecord.SetHeaderRowCount(headerRowCount);
		}
		// Flag bits: 1 shows the totals row, 2 marks a single cell, 8 sets insert-row shift, and
		// 16 marks published; for example, 0x11 gives a shown totals row and published.
		byte flags = data[32];
		currentRecord.SetShowTotalsRow((flags & 1) != 0);
		currentRecord.SetSingleCell((flags & 2) != 0);
		currentRecord.SetInsertRowShift((flags & 8) != 0);
		currentRecord.SetPublished((flags & 16) != 0);
		// The totals row count overrides flag bit 1, so flags 1 with a count of 0 still leaves the
		// totals row hidden.
		int totalsRowCount = BitConverter.ToInt32(data, 28);
		if (totalsRowCount == 0)
		{
			currentRecord.SetShowTotalsRow(false);
		}
		else
		{
			currentRecord.SetTotalsRowCount(totalsRowCount);
		}
		currentRecord.StyleIds[0] = BitConverter.ToInt32(data, 36);
		currentRecord.StyleIds[1] = BitConverter.ToInt32(data, 40);
		currentRecord.StyleIds[2] = BitConverter.ToInt32(data, 44);
		currentRecord.StyleIds[3] = BitConverter.ToInt32(data, 48);
		currentRecord.StyleIds[4] = BitConverter.ToInt32(data, 52);
		currentRecord.StyleIds[5] = BitConverter.ToInt32(data, 56);
		currentRecord.SetConnectionId(BitConverter.ToInt32(data, 60));
		// ReadString advances offset past each string, so the name, display name and comment must
		// be read in this order.
		int offset = 64;
		string name = BiffTextReader.ReadString(data, ref offset);
		// An empty or null name keeps the default, whereas the comment is set to whatever is read,
		// including null.
		if (name != null && name.Length > 0)
		{
			currentRecord.SetName(name);
		}
		string displayName = BiffTextReader.ReadString(data, ref offset);
		if (displayName != null && displayName.Length > 0)
		{
			currentRecord.SetDisplayName(displayName);
		}
		currentRecord.SetComment(BiffTextReader.ReadString(data, ref offset));
	}

	/// <summary>
	/// Replaces the table's column collection and fills it from 347 records until 346 arrives;
	/// columns get indexes 0, 1, 2 and so on in order of appearance, and skipped records do not use
	/// up an index.
	/// </summary>
	private void ReadColumns()
	{
		// Reading the column-list payload moves the stream on to the first nested record type.
		data = loader.ExtractPartBytes(reader);
		currentRecord.SetColumns(new ColumnCollection(currentRecord));
		int index = 0;
		while (true)
		{
			recordType = reader.ReadRecordType();
			int type = recordType;
			if (type == 346)
			{
				reader.Skip(1L);
				return;
			}
			if (type == 347)
			{
				ReadColumn(index);
				index++;
			}
			else
			{
				recordLength = reader.ReadRecordLength();
				reader.Skip((long)recordLength);
			}
		}
	}

	/// <summary>
	/// Payload layout: field id at 0, totals calculation at 4, three style ids at 8, 12 and 16,
	/// query field id at 20, then the name, caption and totals label strings from 24. Nested
	/// formula records follow until 348.
	/// </summary>
	private void ReadColumn(int index)
	{
		data = loader.ExtractPartBytes(reader);
		int offset = 24;
		string name = BiffTextReader.ReadString(data, ref offset);
		// The column is created with its name and index and added before its other fields are set.
		Chunk column = new Chunk(currentRecord.GetColumns(), name, index);
		currentRecord.GetColumns().AddItem(column);
		column.FieldId = BitConverter.ToInt32(data, 0);
		TotalsCalculation totals = TypeMapper.ToTotalsCalculation(BitConverter.ToInt32(data, 4));
		column.SetTotalsCalculation(totals);
		column.StyleIds[0] = BitConverter.ToInt32(data, 8);
		column.StyleIds[1] = BitConverter.ToInt32(data, 12);
		column.StyleIds[2] = BitConverter.ToInt32(data, 16);
		column.SetQueryFieldId(BitConverter.ToInt32(data, 20));
		string caption = BiffTextReader.ReadString(data, ref offset);
		// The one caption string is used for both the display name and the caption.
		column.SetDisplayName(caption);
		column.SetCaption(caption);
		string totalsLabel = BiffTextReader.ReadString(data, ref offset);
		column.SetTotalsLabel(totalsLabel);
		while (true)
		{
			recordType = reader.ReadRecordType();
			int type = recordType;
			if (type == 348)
			{
				reader.Skip(1L);
				return;
			}
			if (type == 351)
			{
				data = loader.ExtractPartBytes(reader);
				// Formula records hold a 4-byte length at offset 1 and the formula bytes from
				// offset 5; the check keeps 5 + length within data, so a 20-byte payload allows at
				// most 15 bytes.
				int length = BitConverter.ToInt32(data, 1);
				if (length < 0 || length > data.Length - 5)
				{
					throw new ArgumentException("Invalid formula length.");
				}
				// A later 351 record replaces any earlier calculated formula.
				column.CalculatedFormula = new byte[length];
				Array.Copy(data, 5, column.CalculatedFormula, 0, length);
			}
			else if (type == 352)
			{
				data = loader.ExtractPartBytes(reader);
				int length = BitConverter.ToInt32(data, 1);
				if (length < 0 || length > data.Length - 5)
				{
					throw new ArgumentException("Invalid formula length.");
				}
				// Total formulas use the same layout as calculated formulas, and a later 352
				// record also replaces an earlier one.
				column.TotalsFormula = new byte[length];
				Array.Copy(data, 5, column.TotalsFormula, 0, length);
			}
			else
			{
				recordLength = reader.ReadRecordLength();
				reader.Skip((long)recordLength);
			}
		}
	}

	/// <summary>
	/// Flag bits: 1 first column, 2 last column, 4 row stripes, 8 column stripes; the style name is
	/// read at offset 2, and byte 1 is not read.
	/// </summary>
	private void ReadTableStyle()
	{
		data = loader.ExtractPartBytes(reader);
		byte flags = data[0];
		currentRecord.SetShowFirstColumn((flags & 1) != 0);
		currentRecord.SetShowLastColumn((flags & 2) != 0);
		currentRecord.SetShowRowStripes((flags & 4) != 0);
		currentRecord.SetShowColumnStripes((flags & 8) != 0);
		currentRecord.SetStyleName(BiffTextReader.ReadStringAt(data, 2));
	}

	/// <summary>
	/// Reads the first row at 0, the first column at 8 and the last column at 12, leaving bytes 4
	/// to 7 unread, then reads filter columns from 163 records until 162.
	/// </summary>
	private void ReadAutoFilter()
	{
		data = loader.ExtractPartBytes(reader);
		ExtendedFormat autoFilter = currentRecord.GetAutoFilter();
		int firstRow = BitConverter.ToInt32(data, 0);
		int firstColumn = BitConverter.ToInt32(data, 8);
		int lastColumn = BitConverter.ToInt32(data, 12);
		autoFilter.SetRange(firstRow, firstColumn, lastColumn);
		while (true)
		{
			recordType = reader.ReadRecordType();
			int type = recordType;
			if (type == 162)
			{
				reader.Skip(1L);
				return;
			}
			if (type == 163)
			{
				ReadFilterColumn(autoFilter);
			}
			else
			{
				recordLength = reader.ReadRecordLength();
				reader.Skip((long)recordLength);
			}
		}
	}

	private void ReadFilterColumn(ExtendedFormat autoFilter)
	{
		data = loader.ExtractPartBytes(reader);
		int columnIndex = BitConverter.ToInt32(data, 0);
		// Byte 4 bit 1 set means hideButton and bit 2 clear means showButton; for example, 3 gives
		// hideButton true and showButton false.
		bool hideButton = (data[4] & 1) == 1;
		bool showButton = (data[4] & 2) == 0;
		// The column stays null until a filter record arrives; if 164 comes first nothing is
		// added, and if several filter records appear only the last column built is added.
		FilterColumn column = null;
		while (true)
		{
			recordType = reader.ReadRecordType();
			switch (recordType)
			{
			case 164:
				reader.Skip(1L);
				if (column != null)
				{
					autoFilter.GetFilterColumns().Add(column);
				}
				return;
			case 165:
			{
				// A values filter whose nested value and date-group records are read by
				// ReadFilters.
				column = new FilterColumn(autoFilter.GetFilterColumns(), columnIndex, hideButton, showButton);
				column.SetKind(BoundaryKind.Number2);
				FontRecord filters = new FontRecord();
				column.SetFilter(filters);
				ReadFilters(filters);
				break;
			}
			case 168:
			{
				data = loader.ExtractPartBytes(reader);
				column = new FilterColumn(autoFilter.GetFilterColumns(), columnIndex, hideButton, showButton);
				column.SetKind(BoundaryKind.Blank2);
				BoolFlagHolder colorFilter = new BoolFlagHolder(column);
				column.SetFilter(colorFilter);
				// Color filter layout: format id at 0, and byte 4 equal to 1 marks a cell-color
				// filter.
				colorFilter.SetCellColor(data[4] == 1);
				colorFilter.SetFormatId(BitConverter.ToInt32(data, 0));
				break;
			}
			case 169:
			{
				data = loader.ExtractPartBytes(reader);
				// Icon filter layout: icon set at 0 and icon id at 4.
				int iconSet = BitConverter.ToInt32(data, 0);
				int iconId = BitConverter.ToInt32(data, 4);
				column = new FilterColumn(autoFilter.GetFilterColumns(), columnIndex, hideButton, showButton);
				column.SetKind(BoundaryKind.Missing);
				ConditionalFormat iconFilter = new ConditionalFormat(column);
				column.SetFilter(iconFilter);
				iconFilter.SetIconSet(TypeMapper.ToIconSet(iconSet));
				iconFilter.SetIconId(iconId);
				break;
			}
			case 170:
			{
				data = loader.ExtractPartBytes(reader);
				column = new FilterColumn(autoFilter.GetFilterColumns(), columnIndex, hideButton, showButton);
				column.SetKind(BoundaryKind.Formula3);
				// Top filter layout: flag bits 1 top, 2 percent and 4 count present, a count
				// double at 1 and a value double at 9.
				bool top = (data[0] & 1) != 0;
				bool percent = (data[0] & 2) != 0;
				bool hasCount = (data[0] & 4) != 0;
				double count = BitConverter.ToDouble(data, 1);
				double value = BitConverter.ToDouble(data, 9);
				// Without bit 4 the item count is 10; with it, the count is truncated, so 5.9
				// becomes 5.
				int itemCount = 10;
				if (hasCount)
				{
					itemCount = (int)count;
				}
				RenderState topFilter = new RenderState(top, percent, itemCount);
				column.SetFilter(topFilter);
				// Any exception from SetFilterValue is dropped, and the column is still added
				// without the value.
				try
				{
					topFilter.SetFilterValue(value);
				}
				catch
				{
				}
				break;
			}
			case 171:
			{
				data = loader.ExtractPartBytes(reader);
				column = new FilterColumn(autoFilter.GetFilterColumns(), columnIndex, hideButton, showButton);
				column.SetKind(BoundaryKind.Error2);
				LineStyle2 dynamicFilter = new LineStyle2();
				column.SetFilter(dynamicFilter);
				// Dynamic filter layout: type at 0, byte 4 equal to 1 when a maximum is present,
				// value at 5, and maximum at 13; the maximum is applied only when that flag is
				// set.
				int filterType = BitConverter.ToInt32(data, 0);
				dynamicFilter.SetType(TypeMapper.ToDynamicFilterType(filterType));
				bool hasMaxValue = data[4] == 1;
				double value = BitConverter.ToDouble(data, 5);
				double maxValue = BitConverter.ToDouble(data, 13);
				if (hasMaxValue)
				{
					dynamicFilter.SetMaxValue(maxValue);
				}
				dynamicFilter.SetValue(value);
				break;
			}
			case 172:
			{
				column = new FilterColumn(autoFilter.GetFilterColumns(), columnIndex, hideButton, showButton);
				column.SetKind(BoundaryKind.Text2);
				ListHolder customFilters = new ListHolder();
				column.SetFilter(customFilters);
				ReadCustomFilters(customFilters);
				break;
			}
			default:
				recordLength = reader.ReadRecordLength();
				reader.Skip((long)recordLength);
				break;
			}
		}
	}

	/// <summary>
	/// Any record other than 173 or 174 is skipped by its length so the stream stays aligned.
	/// </summary>
	private void ReadCustomFilters(ListHolder customFilters)
	{
		data = loader.ExtractPartBytes(reader);
		// Only a value of 1 turns on match-all.
		customFilters.SetMatchAll(data[0] == 1);
		while (true)
		{
			recordType = reader.ReadRecordType();
			int type = recordType;
			if (type == 173)
			{
				reader.Skip(1L);
				return;
			}
			if (type == 174)
			{
				data = loader.ExtractPartBytes(reader);
				// Condition layout: value type at byte 0 and operator at byte 1; value type 6
				// reads a string at offset 10, and any other type reads a double at offset 2.
				byte valueType = data[0];
				byte filterOperator = data[1];
				CellFlags condition = new CellFlags();
				customFilters.Add(condition);
				condition.SetOperator(TypeMapper.ToFilterOperator(filterOperator));
				if (valueType != 6)
				{
					condition.SetValue(BitConverter.ToDouble(data, 2));
				}
				else
				{
					string text = BiffTextReader.ReadStringAt(data, 10);
					condition.SetValue(text);
				}
			}
			else
			{
				recordLength = reader.ReadRecordLength();
				reader.Skip((long)recordLength);
			}
		}
	}

	private void ReadFilters(FontRecord filters)
	{
		data = loader.ExtractPartBytes(reader);
		// Include-blank is only ever switched on here, never cleared.
		bool includeBlank = data[0] == 1;
		if (includeBlank)
		{
			filters.SetIncludeBlank(true);
		}
		// The calendar type is read from offset 4; bytes 1 to 3 are not read.
		int calendarType = BitConverter.ToInt32(data, 4);
		filters.CalendarType = TypeMapper.ToCalendarType(calendarType);
		while (true)
		{
			recordType = reader.ReadRecordType();
			int type = recordType;
			if (type == 166)
			{
				reader.Skip(1L);
				return;
			}
			if (type == 167)
			{
				data = loader.ExtractPartBytes(reader);
				// Each 167 record holds a single value string starting at offset 0.
				int offset = 0;
				string value = BiffTextReader.ReadString(data, ref offset);
				filters.AddValue(value);
			}
			else if (type == 175)
			{
				data = loader.ExtractPartBytes(reader);
				DateGroupItem item = new DateGroupItem();
				filters.AddDateGroup(item);
				// A date group holds six 2-byte fields, year to second, at offsets 0 to 10, and
				// its grouping at 20; bytes 12 to 19 are not read.
				item.SetYear(BitConverter.ToInt16(data, 0));
				item.SetMonth(BitConverter.ToInt16(data, 2));
				item.SetDay(BitConverter.ToInt16(data, 4));
				item.SetHour(BitConverter.ToInt16(data, 6));
				item.SetMinute(BitConverter.ToInt16(data, 8));
				item.SetSecond(BitConverter.ToInt16(data, 10));
				item.SetGrouping(TypeMapper.ToDateGrouping(BitConverter.ToInt32(data, 20)));
			}
			else
			{
				recordLength = reader.ReadRecordLength();
				reader.Skip((long)recordLength);
			}
		}
	}
}
