/*
 * Decodes a binary worksheet record stream into the workbook model. ParseRecords reads one record
 * type at a time and hands each known type to a reader, and nested readers for sheet data, views,
 * filters, conditional formats, validations and page breaks loop over their own child records
 * until their closing type. The readers share the stream, the current record type and the data
 * buffer fields. They pull payloads through loader.ReadByteArray and skip unknown records by their
 * size, so the stream stays positioned at the next record type. ParseRecords must run first
 * because it sets the resolver, stream, worksheet context and grid that the readers write into,
 * and some readers depend on state that earlier records leave behind.
 */
using System;
using System.Collections;

internal partial class RecordParser3
{
	/// <summary>
	/// Workbook-wide context taken from the loader at construction; used for defined names,
	/// differential formats, palette colors and width metrics.
	/// </summary>
	private EvaluationContext context;
	private PackageLoader loader;
	/// <summary>
	/// Record stream that ParseRecords sets; every reader consumes from it in turn, so each one
	/// must read or skip exactly its own payload.
	/// </summary>
	private RecordStream3 stream;
	private WorkbookContext workbookContext;
	private PathResolver resolver;
	private RecordTable2 recordTable;
	/// <summary>
	/// Last record type read; nested loops overwrite it, so it only holds the type currently being
	/// dispatched.
	/// </summary>
	private int recordType;
	/// <summary>
	/// Shared payload buffer that each reader overwrites with loader.ReadByteArray; helpers such as
	/// ReadValidationFlags read from it directly, so they must run before the next payload is
	/// loaded.
	/// </summary>
	private byte[] data;
	private int recordSize;
	/// <summary>
	/// Set by ReadSheetProperties and read by ReadCellFormats, so the properties record has to come
	/// before the page-setup record; otherwise it is still false and the scale is used instead of
	/// fit-to-pages.
	/// </summary>
	private bool fitToPage;
	private bool filterMode;
	/// <summary>
	/// Grid of the current worksheet, fetched once per ParseRecords call and used for cells, rows,
	/// shared strings and page breaks.
	/// </summary>
	private CellGrid cells;

	/// <summary>
	/// Takes only workbook-level state from the loader; the per-sheet fields stay unset until
	/// ParseRecords is called.
	/// </summary>
	internal RecordParser3(PackageLoader loader)
	{
		this.loader = loader;
		context = loader.workbookContext;
		recordTable = loader.partTable;
	}

	/// <summary>
	/// Binds this parser to one worksheet, then dispatches records until type 130 ends the sheet.
	/// Any type without a case is skipped by its declared size.
	/// </summary>
	internal void ParseRecords(PathResolver resolver, RecordStream3 recordStream)
	{
		this.resolver = resolver;
		workbookContext = resolver.RootDirectory;
		cells = workbookContext.Grid();
		stream = recordStream;
		// Each pass reads one record type; the chosen reader consumes the payload (and any child
		// records) so the next pass starts on a type again.
		while (true)
		{
			recordType = stream.ReadRecordType();
			string path;
			switch (recordType)
			{
				case 60:
					ReadColumnInfo();
					break;
				case 130:
					// Consumes one byte after the closing type, as the other closing records do,
					// before returning.
					stream.Skip(1L);
					return;
				case 133:
					ReadSheetViews();
					break;
				case 145:
					ReadSheetData();
					break;
				case 147:
					ReadSheetProperties();
					break;
				case 161:
					ReadAutoFilter();
					break;
				case 177:
					ReadCellValues();
					break;
				case 392:
					ReadRowBreaks();
					break;
				case 394:
					ReadColumnBreaks();
					break;
				case 461:
					ReadConditionalFormatting();
					break;
				case 476:
					ReadSheetDimensions();
					break;
				case 477:
					ReadCellFlags();
					break;
				case 478:
					ReadCellFormats();
					break;
				case 479:
					ReadHeaderFooter();
					break;
				case 485:
					ReadFormatInfo();
					break;
				case 494:
					ReadHyperlink();
					break;
				case 535:
					ReadSheetProtection();
					break;
				// Stores the string in resolver.ProtocolPrefix and throws RecordException when it
				// is missing. It then resolves the path and drops the first two characters before
				// adding the fixed prefix, for example "../x" becomes "/x".
				case 550:
					data = loader.ReadByteArray(stream);
					resolver.ProtocolPrefix = PacketSerializer.ReadPrefixedString(data, 0);
					if (resolver.ProtocolPrefix == null)
					{
						throw new RecordException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
					}
					path = resolver.GetPathValue(resolver.ProtocolPrefix);
					workbookContext.Drawing.LegacyDrawingPath = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + path.Substring(2);
					break;
				case 551:
					// Resolves the header/footer drawing path the same way, but a path starting
					// with '/' loses three characters instead of two, so both "../x" and "/a/x"
					// reduce to "/x" before the prefix is added.
					data = loader.ReadByteArray(stream);
					resolver.ServerPath = PacketSerializer.ReadPrefixedString(data, 0);
					if (resolver.ServerPath == null)
					{
						throw new RecordException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
					}
					path = resolver.GetPathValue(resolver.ServerPath);
					if (path[0] != '/')
					{
						workbookContext.Drawing.LegacyHeaderFooterPath = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + path.Substring(2);
					}
					else
					{
						workbookContext.Drawing.LegacyHeaderFooterPath = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + path.Substring(3);
					}
					break;
				case 552:
					// Unlike the two records above, a null string here is stored without a check.
					data = loader.ReadByteArray(stream);
					resolver.ShareRoot = PacketSerializer.ReadPrefixedString(data, 0);
					break;
				case 562:
					data = loader.ReadByteArray(stream);
					resolver.DisplayName = PacketSerializer.ReadPrefixedString(data, 0);
					break;
				case 573:
					ReadDataValidations();
					break;
				case 639:
					ReadOleObject();
					break;
				case 644:
					ReadControl();
					break;
				case 1054:
					ReadDataValidations14();
					break;
				default:
					// Unknown records are skipped by their size so the stream stays aligned on the
					// next record type.
					recordSize = stream.ReadRecordSize();
					stream.Skip((long)recordSize);
					break;
			}
		}
	}

	/// <summary>
	/// Reads an embedded object record into a CellFormatRecord and adds it to
	/// resolver.ReservedKeys. The fixed header is read from the first 13 bytes, and the variable
	/// part starts at byte 14.
	/// </summary>
	private void ReadOleObject()
	{
		data = loader.ReadByteArray(stream);
		CellFormatRecord oleObject = new CellFormatRecord();
		int offset = 14;
		oleObject.Aspect = ValueFormatter.FromInt32(BitConverter.ToInt32(data, 0));
		oleObject.AutoUpdate = (data[4] & 1) == 1;
		oleObject.ShapeId = ValueFormatter.FromInt32(BitConverter.ToInt32(data, 8));
		oleObject.IsLinked = (data[12] & 1) == 1;
		oleObject.ProgId = PacketSerializer.ReadString(data, ref offset);
		// An unlinked object is identified by a relation id, and its target and type are copied
		// only when the resolver finds the entry; otherwise they stay unset.
		if (!oleObject.IsLinked)
		{
			string relationId = PacketSerializer.ReadString(data, ref offset);
			CellInfo3 entry = resolver.FindEntry(relationId);
			if (entry != null)
			{
				oleObject.Target = entry.Target;
				oleObject.TargetType = entry.Type;
			}
		}
		else
		{
			// A linked object keeps its raw link data: the 4-byte length at offset plus 8 more
			// bytes are copied, and CheckLength throws if that would run past the buffer.
			int length = BitConverter.ToInt32(data, offset);
			oleObject.LinkData = new byte[CheckLength(data, offset, length + 8)];
			Array.Copy(data, offset, oleObject.LinkData, 0, oleObject.LinkData.Length);
		}
		resolver.ReservedKeys.Add(oleObject);
	}

	/// <summary>
	/// Reads a control record: shape id, relation id resolved to a path, and name, then adds it to
	/// the drawing's controls.
	/// </summary>
	private void ReadControl()
	{
		NodeEntry2 control = new NodeEntry2();
		data = loader.ReadByteArray(stream);
		int offset = 4;
		control.ShapeId = ValueFormatter.FromInt32(BitConverter.ToInt32(data, 0));
		control.RelationId = PacketSerializer.ReadString(data, ref offset);
		control.Path = resolver.GetPathValue(control.RelationId);
		control.Name = PacketSerializer.ReadString(data, ref offset);
		workbookContext.Drawing.Controls.Add(control);
	}

	/// <summary>
	/// Reads a block of row page breaks. The leading integer is read and discarded, then each
	/// type-396 child becomes a row break until type 393 closes the block.
	/// </summary>
	private void ReadRowBreaks()
	{
		data = loader.ReadByteArray(stream);
		BitConverter.ToInt32(data, 0);
		while (true)
		{
			recordType = stream.ReadRecordType();
			if (recordType == 393)
			{
				stream.Skip(1L);
				return;
			}
			if (recordType == 396)
			{
				ReadBreak(false);
			}
			else
			{
				recordSize = stream.ReadRecordSize();
				stream.Skip((long)recordSize);
			}
		}
	}

	/// <summary>
	/// Same loop as ReadRowBreaks for column breaks, closed by type 395 instead of 393.
	/// </summary>
	private void ReadColumnBreaks()
	{
		data = loader.ReadByteArray(stream);
		BitConverter.ToInt32(data, 0);
		while (true)
		{
			recordType = stream.ReadRecordType();
			if (recordType == 395)
			{
				stream.Skip(1L);
				return;
			}
			if (recordType == 396)
			{
				ReadBreak(true);
			}
			else
			{
				recordSize = stream.ReadRecordSize();
				stream.Skip((long)recordSize);
			}
		}
	}

	/// <summary>
	/// Reads one break (id, first, last) into the row or column break collection. The two
	/// collections take their arguments in different orders, which must be kept as written.
	/// </summary>
	private void ReadBreak(bool isColumn)
	{
		data = loader.ReadByteArray(stream);
		int id = BitConverter.ToInt32(data, 0);
		int first = BitConverter.ToInt32(data, 4);
		int last = BitConverter.ToInt32(data, 8);
		// Reversed bounds are swapped so first is never greater than last, for example first 10
		// and last 3 are stored as 3 and 10.
		if (last < first)
		{
			int temp = first;
			first = last;
			last = temp;
		}
		if (!isColumn)
		{
			SpanCollection rowBreaks = cells.HorizontalPageBreaks();
			rowBreaks.AppendSpan(id, first, last);
		}
		else
		{
			EntryList4 columnBreaks = cells.VerticalPageBreaks();
			columnBreaks.AppendEntry(first, last, id);
		}
	}

	/// <summary>
	/// Reads the auto-filter bounds and its filter columns. It first loads the filter from a
	/// defined name that Names().Find looks up with a fixed key, scoped to this worksheet, when
	/// that name exists.
	/// </summary>
	private void ReadAutoFilter()
	{
		data = loader.ReadByteArray(stream);
		RangeEditor autoFilter = workbookContext.AutoFilter();
		Formula3 filterRange = context.Workbook().Names().Find(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), workbookContext.Worksheet());
		if (filterRange != null)
		{
			autoFilter.LoadFromSource(filterRange);
		}
		int firstRow = BitConverter.ToInt32(data, 0);
		// The integer at byte 4 is read and not used; SetBounds takes only the first row and the
		// two column limits.
		BitConverter.ToInt32(data, 4);
		int firstColumn = BitConverter.ToInt32(data, 8);
		int lastColumn = BitConverter.ToInt32(data, 12);
		autoFilter.SetBounds(firstRow, firstColumn, lastColumn);
		// Child records of type 163 each describe one filter column; type 162 closes the block.
		while (true)
		{
			recordType = stream.ReadRecordType();
			switch (recordType)
			{
				case 162:
					stream.Skip(1L);
					return;
				case 163:
					ReadFilterColumn(autoFilter);
					break;
				default:
					recordSize = stream.ReadRecordSize();
					stream.Skip((long)recordSize);
					break;
			}
		}
	}

	/// <summary>
	/// Reads one filter column. Every filter sub-record builds a fresh Cell4, so only the last one
	/// built before closing type 164 is added to the list, and nothing is added when no sub-record
	/// appears.
	/// </summary>
	private void ReadFilterColumn(RangeEditor autoFilter)
	{
		data = loader.ReadByteArray(stream);
		int column = BitConverter.ToInt32(data, 0);
		// Bit 0 of byte 4 sets hideArrow, while showButton is true when bit 1 is clear (inverted
		// sense).
		bool hideArrow = (data[4] & 1) == 1;
		bool showButton = (data[4] & 2) == 0;
		Cell4 filterColumn = null;
		while (true)
		{
			recordType = stream.ReadRecordType();
			switch (recordType)
			{
				case 164:
					stream.Skip(1L);
					if (filterColumn != null)
					{
						autoFilter.CellList().Add(filterColumn);
					}
					return;
				case 165:
				{
					// Value filter: the filter bag is attached before ReadFilters fills it from
					// its own child records.
					filterColumn = new Cell4(autoFilter.CellList(), column, hideArrow, showButton);
					filterColumn.SetFilterType(ElementKind5.ValueFilters);
					AttributeBag2 filters = new AttributeBag2();
					filterColumn.SetFilter(filters);
					ReadFilters(filters);
					break;
				}
				case 168:
				{
					data = loader.ReadByteArray(stream);
					// Color filter: byte 4 equal to 1 selects cell color, and the integer at byte
					// 0 is the format index.
					filterColumn = new Cell4(autoFilter.CellList(), column, hideArrow, showButton);
					filterColumn.SetFilterType(ElementKind5.ColorFilter);
					ArrayFormula colorFilter = new ArrayFormula(filterColumn);
					filterColumn.SetFilter(colorFilter);
					colorFilter.SetCellColor(data[4] == 1);
					colorFilter.SetFormatIndex(BitConverter.ToInt32(data, 0));
					break;
				}
				case 169:
				{
					data = loader.ReadByteArray(stream);
					int iconSet = BitConverter.ToInt32(data, 0);
					int iconIndex = BitConverter.ToInt32(data, 4);
					filterColumn = new Cell4(autoFilter.CellList(), column, hideArrow, showButton);
					filterColumn.SetFilterType(ElementKind5.IconFilter);
					ErrorCell iconFilter = new ErrorCell(filterColumn);
					filterColumn.SetFilter(iconFilter);
					iconFilter.SetIconSet(Checksum.ToIconSetType(iconSet));
					iconFilter.SetIconIndex(iconIndex);
					break;
				}
				case 170:
				{
					data = loader.ReadByteArray(stream);
					filterColumn = new Cell4(autoFilter.CellList(), column, hideArrow, showButton);
					// Top-N filter: bits 0, 1 and 2 of byte 0 mean top, percent and use-count; the
					// count and filter value are doubles at bytes 1 and 9.
					filterColumn.SetFilterType(ElementKind5.Top10);
					bool top = (data[0] & 1) != 0;
					bool percent = (data[0] & 2) != 0;
					bool useCount = (data[0] & 4) != 0;
					double count = BitConverter.ToDouble(data, 1);
					double filterValue = BitConverter.ToDouble(data, 9);
					// Without the use-count bit the item count stays 10; with it the double is
					// truncated, so 5.9 gives 5.
					int itemCount = 10;
					if (useCount)
					{
						itemCount = (int)count;
					}
					CellStyleInfo top10 = new CellStyleInfo(top, percent, itemCount);
					filterColumn.SetFilter(top10);
					// Any exception from SetFilterValue is discarded, leaving the filter attached
					// without a value.
					try
					{
						top10.SetFilterValue(filterValue);
					}
					catch
					{
					}
					break;
				}
				case 171:
				{
					data = loader.ReadByteArray(stream);
					filterColumn = new Cell4(autoFilter.CellList(), column, hideArrow, showButton);
					filterColumn.SetFilterType(ElementKind5.DynamicFilter);
					// Dynamic filter: the type is at byte 0 and the start date always comes from
					// byte 5, while the end date at byte 13 is applied only when byte 4 is 1.
					DateRangeFilter dynamicFilter = new DateRangeFilter();
					filterColumn.SetFilter(dynamicFilter);
					int filterType = BitConverter.ToInt32(data, 0);
					dynamicFilter.SetRange(Checksum.ToDynamicFilterType(filterType));
					bool hasEnd = data[4] == 1;
					double start = BitConverter.ToDouble(data, 5);
					double end = BitConverter.ToDouble(data, 13);
					if (hasEnd)
					{
						dynamicFilter.SetEndDate(end);
					}
					dynamicFilter.SetStartDate(start);
					break;
				}
				case 172:
				{
					// Custom filters: the criteria collection is attached first and then filled by
					// ReadCustomFilters.
					filterColumn = new Cell4(autoFilter.CellList(), column, hideArrow, showButton);
					filterColumn.SetFilterType(ElementKind5.CustomFilters);
					CriteriaCollection criteria = new CriteriaCollection();
					filterColumn.SetFilter(criteria);
					ReadCustomFilters(criteria);
					break;
				}
				default:
					recordSize = stream.ReadRecordSize();
					stream.Skip((long)recordSize);
					break;
			}
		}
	}

	/// <summary>
	/// Reads a custom-filter group: byte 0 equal to 1 turns on match-all, then each type-174 child
	/// adds one criterion until type 173 closes the group.
	/// </summary>
	private void ReadCustomFilters(CriteriaCollection criteria)
	{
		data = loader.ReadByteArray(stream);
		criteria.MatchAll(data[0] == 1);
		while (true)
		{
			recordType = stream.ReadRecordType();
			if (recordType == 173)
			{
				stream.Skip(1L);
				return;
			}
			if (recordType == 174)
			{
				data = loader.ReadByteArray(stream);
				byte valueType = data[0];
				byte filterOperator = data[1];
				Slot criterion = new Slot();
				// The criterion is added before its fields are set; the operator comes from byte
				// 1.
				criteria.AddCriterion(criterion);
				criterion.Primary(Checksum.ToFilterOperator(filterOperator));
				// A value type of 6 marks a text operand read as a prefixed string at byte 10; any
				// other type reads a double at byte 2.
				if (valueType != 6)
				{
					criterion.Extra(BitConverter.ToDouble(data, 2));
				}
				else
				{
					string text = PacketSerializer.ReadPrefixedString(data, 10);
					criterion.Extra(text);
				}
			}
			else
			{
				recordSize = stream.ReadRecordSize();
				stream.Skip((long)recordSize);
			}
		}
	}

	/// <summary>
	/// Reads a value-filter list. Byte 0 equal to 1 includes blanks and the calendar type is at
	/// byte 4. Type 167 children add text values, type 175 children add date groups, and type 166
	/// closes the list.
	/// </summary>
	private void ReadFilters(AttributeBag2 filters)
	{
		data = loader.ReadByteArray(stream);
		bool includeBlank = data[0] == 1;
		if (includeBlank)
		{
			filters.SetIncludeBlank(true);
		}
		int calendarType = BitConverter.ToInt32(data, 4);
		filters.CalendarType = Checksum.ToCalendarType(calendarType);
		while (true)
		{
			recordType = stream.ReadRecordType();
			switch (recordType)
			{
				case 166:
					stream.Skip(1L);
					return;
				case 167:
				{
					data = loader.ReadByteArray(stream);
					string value = PacketSerializer.ReadPrefixedString(data, 0);
					filters.AddValue(value);
					break;
				}
				case 175:
				{
					data = loader.ReadByteArray(stream);
					CellStyle2 dateGroup = new CellStyle2();
					// Each date group takes six 16-bit parts from bytes 0 to 10 and its grouping
					// from the integer at byte 20; bytes 12 to 19 are not read.
					filters.AddDateGroup(dateGroup);
					dateGroup.SetYear(BitConverter.ToInt16(data, 0));
					dateGroup.SetMonth(BitConverter.ToInt16(data, 2));
					dateGroup.SetDay(BitConverter.ToInt16(data, 4));
					dateGroup.SetHour(BitConverter.ToInt16(data, 6));
					dateGroup.SetMinute(BitConverter.ToInt16(data, 8));
					dateGroup.SetSecond(BitConverter.ToInt16(data, 10));
					dateGroup.SetGrouping(Checksum.ToDateGrouping(BitConverter.ToInt32(data, 20)));
					break;
				}
				default:
					recordSize = stream.ReadRecordSize();
					stream.Skip((long)recordSize);
					break;
			}
		}
	}

	/// <summary>
	/// Adds a new conditional-format entry and fills it from child records until type 462. The
	/// frozen flag is at byte 4 and the target ranges start at byte 8.
	/// </summary>
	private void ReadConditionalFormatting()
	{
		data = loader.ReadByteArray(stream);
		int index = workbookContext.ConditionalFormats().Add();
		CellTable formats = workbookContext.ConditionalFormats().GetItem(index);
		formats.isFrozen = data[4] == 1;
		// Most recent rule; icon-set, data-bar and color-scale records attach to it, so they must
		// follow a type-463 rule record or they receive null.
		Cell3 rule = null;
		formats.ranges = PacketSerializer.ReadScreenRegions(data, 8);
		while (true)
		{
			recordType = stream.ReadRecordType();
			switch (recordType)
			{
				case 462:
					stream.Skip(1L);
					return;
				case 463:
				{
					data = loader.ReadByteArray(stream);
					rule = new Cell3(formats);
					formats.AppendCell(rule);
					// The rule type (byte 0), template (byte 4) and parameter (byte 16) go to
					// Checksum.ApplyRuleType, and the same integer at byte 16 is also mapped to
					// the operator.
					int ruleType = data[0];
					int template = BitConverter.ToInt32(data, 4);
					int parameter = BitConverter.ToInt32(data, 16);
					Checksum.ApplyRuleType(data, ruleType, template, parameter, rule);
					rule.SetOperator(Checksum.ToRuleOperator(BitConverter.ToInt32(data, 16)));
					int formatIndex = BitConverter.ToInt32(data, 8);
					// The differential format is applied only when its index is not -1 and lies
					// below the workbook's differential-format count; out-of-range indexes leave
					// the rule unformatted.
					if (formatIndex != -1 && formatIndex < context.Workbook().DifferentialFormats().Count)
					{
						rule.Format().Apply(context.Workbook().DifferentialFormats().GetItem(formatIndex));
					}
					rule.SetStopIfTrue((data[28] & 2) != 0);
					rule.SetPriority(BitConverter.ToInt16(data, 12));
					// These two lengths are used only as presence flags. The real lengths are read
					// again at each formula's start, and the integer at byte 38 is read and not
					// used.
					int firstLength = BitConverter.ToInt32(data, 30);
					int secondLength = BitConverter.ToInt32(data, 34);
					BitConverter.ToInt32(data, 38);
					rule.SetText(PacketSerializer.ReadPrefixedString(data, 42));
					// Formula data follows the rule text: offset 46 when the text is null, else 46
					// plus two bytes per character, so a one-character text gives 48.
					int offset = rule.Text() == null ? 46 : 46 + rule.Text().Length * 2;
					if (firstLength != 0)
					{
						// Each formula blob is copied as its length plus 8 bytes, including its
						// length field, and offset moves past it so the second blob starts right
						// after the first; a length of 6 copies 14 bytes.
						firstLength = BitConverter.ToInt32(data, offset);
						rule.SetFirstFormula(new byte[CheckLength(data, offset, firstLength + 8)]);
						Array.Copy(data, offset, rule.FirstFormula(), 0, rule.FirstFormula().Length);
						offset += rule.FirstFormula().Length;
					}
					if (secondLength != 0)
					{
						secondLength = BitConverter.ToInt32(data, offset);
						rule.SetSecondFormula(new byte[CheckLength(data, offset, secondLength + 8)]);
						Array.Copy(data, offset, rule.SecondFormula(), 0, rule.SecondFormula().Length);
						offset += rule.SecondFormula().Length;
					}
					break;
				}
				case 465:
					ReadIconSet(rule);
					break;
				case 467:
					ReadDataBar(rule);
					break;
				case 469:
					ReadColorScale(rule);
					break;
				default:
					recordSize = stream.ReadRecordSize();
					stream.Skip((long)recordSize);
					break;
			}
		}
	}

	/// <summary>
	/// Builds an icon-set rule part. The set type is at byte 0, and bit 1 of byte 4 disables it
	/// when set, otherwise it is enabled. Bit 2 of byte 4 calls IsBusy(true), and each type-471
	/// child adds a value object until type 466.
	/// </summary>
	private void ReadIconSet(Cell3 rule)
	{
		PageCache iconSet = new PageCache(rule);
		data = loader.ReadByteArray(stream);
		int setType = BitConverter.ToInt32(data, 0);
		iconSet.ApplyPageSize(Checksum.ToIconSetType(setType));
		if ((data[4] & 2) != 0)
		{
			iconSet.IsEnabled(false);
		}
		else
		{
			iconSet.IsEnabled(true);
		}
		if ((data[4] & 4) != 0)
		{
			iconSet.IsBusy(true);
		}
		rule.SetIconSet(iconSet);
		while (true)
		{
			recordType = stream.ReadRecordType();
			if (recordType == 466)
			{
				stream.Skip(1L);
				return;
			}
			if (recordType != 471)
			{
				recordSize = stream.ReadRecordSize();
				stream.Skip((long)recordSize);
			}
			else
			{
				CellValue6 valueObject = ReadValueObject(rule);
				iconSet.Requests().Add(valueObject);
			}
		}
	}

	/// <summary>
	/// Reads one value object for a rule: its type at byte 0 and a double at byte 4. The enabled
	/// state is changed only when byte 12 is 1, in which case byte 16 equal to 1 enables it and
	/// anything else disables it.
	/// </summary>
	private CellValue6 ReadValueObject(Cell3 rule)
	{
		CellValue6 valueObject = new CellValue6(rule);
		data = loader.ReadByteArray(stream);
		int valueType = BitConverter.ToInt32(data, 0);
		valueObject.Mode(Checksum.ToValueType(valueType));
		double number = BitConverter.ToDouble(data, 4);
		valueObject.SetNumber(number);
		if (data[12] == 1)
		{
			if (data[16] != 1)
			{
				valueObject.IsEnabled(false);
			}
			else
			{
				valueObject.IsEnabled(true);
			}
		}
		int formulaLength = BitConverter.ToInt32(data, 20);
		// When the length at byte 20 is positive, every byte from offset 24 to the end of the
		// payload is copied, not just that many bytes.
		if (formulaLength > 0)
		{
			valueObject.Data(new byte[data.Length - 24]);
			Array.Copy(data, 24, valueObject.Data(), 0, valueObject.Data().Length);
		}
		return valueObject;
	}

	/// <summary>
	/// Builds a data bar from the minimum and maximum lengths in bytes 0 and 1 and the show-value
	/// flag in byte 2. It is attached to the rule only when closing type 468 arrives.
	/// </summary>
	private void ReadDataBar(Cell3 rule)
	{
		BorderInfo dataBar = new BorderInfo(context, rule);
		data = loader.ReadByteArray(stream);
		dataBar.SetMinLength(data[0]);
		dataBar.SetMaxLength(data[1]);
		dataBar.SetShowValue(data[2] == 1);
		while (true)
		{
			recordType = stream.ReadRecordType();
			if (recordType == 468)
			{
				stream.Skip(1L);
				rule.SetDataBar(dataBar);
				return;
			}
			if (recordType == 471)
			{
				CellValue6 valueObject = ReadValueObject(rule);
				// The first value object becomes the minimum and each later one replaces the
				// maximum.
				if (dataBar.MinValue != null)
				{
					dataBar.MaxValue = valueObject;
				}
				else
				{
					dataBar.MinValue = valueObject;
				}
			}
			else if (recordType == 564)
			{
				int offset = 0;
				bool isAuto = false;
				data = loader.ReadByteArray(stream);
				// A type-564 child sets the bar color through WorkbookDeserializer.ReadRichValue;
				// the auto flag it returns is not used.
				dataBar.SetColor(WorkbookDeserializer.ReadRichValue(data, offset, out isAuto));
			}
			else
			{
				recordSize = stream.ReadRecordSize();
				stream.Skip((long)recordSize);
			}
		}
	}

	/// <summary>
	/// Collects value objects and colors for a color scale until type 470, then assigns them by
	/// count. Two values give min and max, three give min, mid and max, and any other count
	/// attaches the scale without values.
	/// </summary>
	private void ReadColorScale(Cell3 rule)
	{
		ArrayNode colorScale = new ArrayNode(context, rule);
		RequestQueue valueObjects = new RequestQueue(rule);
		ArrayList colors = new ArrayList(3);
		data = loader.ReadByteArray(stream);
		while (true)
		{
			recordType = stream.ReadRecordType();
			switch (recordType)
			{
				case 470:
					stream.Skip(1L);
					// Colors are indexed in step with the values, so there must be at least as
					// many type-564 color records as value objects.
					if (valueObjects.Count == 2)
					{
						colorScale.MinValue = valueObjects.Get(0);
						colorScale.MaxValue = valueObjects.Get(1);
						colorScale.LowColor = (ThemeColor)colors[0];
						colorScale.SetMaxColor((ThemeColor)colors[1]);
					}
					else if (valueObjects.Count == 3)
					{
						colorScale.MinValue = valueObjects.Get(0);
						colorScale.MidValue = valueObjects.Get(1);
						colorScale.MaxValue = valueObjects.Get(2);
						colorScale.SetMinColor((ThemeColor)colors[0]);
						colorScale.SetMidColor((ThemeColor)colors[1]);
						colorScale.SetMaxColor((ThemeColor)colors[2]);
					}
					rule.SetColorScale(colorScale);
					return;
				case 471:
				{
					CellValue6 valueObject = ReadValueObject(rule);
					valueObjects.Add(valueObject);
					break;
				}
				case 564:
				{
					int offset = 0;
					bool isAuto = false;
					data = loader.ReadByteArray(stream);
					ThemeColor color = WorkbookDeserializer.ReadRichValue(data, offset, out isAuto);
					colors.Add(color);
					break;
				}
				default:
					recordSize = stream.ReadRecordSize();
					stream.Skip((long)recordSize);
					break;
			}
		}
	}

	/// <summary>
	/// Reads classic data validations: each type-64 child adds one validation to the worksheet's
	/// collection, and type 574 closes the block.
	/// </summary>
	private void ReadDataValidations()
	{
		data = loader.ReadByteArray(stream);
		CollectionRecord validations = workbookContext.Validations();
		while (true)
		{
			recordType = stream.ReadRecordType();
			if (recordType == 64)
			{
				data = loader.ReadByteArray(stream);
				CellRange6 validation = new CellRange6(validations);
				validations.Add(validation);
				// The flag bytes sit at the start of this payload, so ReadValidationFlags reads
				// them from offset 0 of the shared buffer before it is replaced.
				ReadValidationFlags(0, validation);
				int offset = 4;
				// The range count at byte 4 is followed by 16-byte ranges: first row, last row,
				// first column and last column.
				int count = BitConverter.ToInt32(data, offset);
				offset += 4;
				for (int i = 0; i < count; i++)
				{
					CellRange4 range = default(CellRange4);
					range.FirstRow = BitConverter.ToInt32(data, offset);
					range.LastRow = BitConverter.ToInt32(data, offset + 4);
					range.FirstColumn = BitConverter.ToInt32(data, offset + 8);
					range.LastColumn = BitConverter.ToInt32(data, offset + 12);
					validation.Ranges().Add(range);
					offset += 16;
				}
				validation.SetErrorTitle(PacketSerializer.ReadString(data, ref offset));
				validation.SetErrorMessage(PacketSerializer.ReadString(data, ref offset));
				validation.SetPromptTitle(PacketSerializer.ReadString(data, ref offset));
				validation.SetPromptMessage(PacketSerializer.ReadString(data, ref offset));
				// Each formula is a 4-byte length and its bytes, and offset then skips 4 more
				// bytes after the body. CheckLength checks the body against the buffer before
				// copying.
				int length = BitConverter.ToInt32(data, offset);
				validation.SetFirstFormulaData(new byte[CheckLength(data, offset + 4, length)]);
				offset += 4;
				Array.Copy(data, offset, validation.FirstFormulaData(), 0, length);
				offset += length + 4;
				length = BitConverter.ToInt32(data, offset);
				validation.SetSecondFormulaData(new byte[CheckLength(data, offset + 4, length)]);
				offset += 4;
				Array.Copy(data, offset, validation.SecondFormulaData(), 0, length);
				offset += length + 4;
				// Finds the top-left anchor for decoding formulas, which is the range with the
				// smallest first row. Scanning backward with a strict comparison means that on
				// equal rows the range latest in the list wins, and with no ranges the anchor
				// stays row 1048575, column 0.
				int firstRow = 1048575;
				int firstColumn = 0;
				for (int i = validation.Ranges().Count - 1; i >= 0; i--)
				{
					CellRange4 range = (CellRange4)validation.Ranges()[i];
					if (range.FirstRow < firstRow)
					{
						firstRow = range.FirstRow;
						firstColumn = range.FirstColumn;
					}
				}
				// Both formulas are turned to text relative to that anchor row and column.
				string firstFormula = CellRange6.FormulaToString(context.Workbook(), validation.FirstFormulaData(), 0, validation.Owner(), firstRow, firstColumn);
				string secondFormula = CellRange6.FormulaToString(context.Workbook(), validation.SecondFormulaData(), 0, validation.Owner(), firstRow, firstColumn);
				validation.SetFirstFormula(firstFormula);
				validation.SetSecondFormula(secondFormula);
			}
			else if (recordType == 574)
			{
				stream.Skip(1L);
				return;
			}
			else
			{
				recordSize = stream.ReadRecordSize();
				stream.Skip((long)recordSize);
			}
		}
	}

	/// <summary>
	/// Reads the newer data-validation layout: each type-1053 child adds one validation, and type
	/// 1154 closes the block.
	/// </summary>
	private void ReadDataValidations14()
	{
		data = loader.ReadByteArray(stream);
		CollectionRecord validations = workbookContext.Validations();
		while (true)
		{
			recordType = stream.ReadRecordType();
			if (recordType == 1053)
			{
				data = loader.ReadByteArray(stream);
				CellRange6 validation = new CellRange6(validations);
				validations.Add(validation);
				byte flags = data[0];
				// Bit 2 of byte 0 says whether formula data is present.
				bool hasFormulas = (flags & 4) != 0;
				int offset = 4;
				// Two 4-byte fields before the range count are passed over; the first is read and
				// not used.
				BitConverter.ToInt32(data, offset);
				offset += 4;
				offset += 4;
				int count = BitConverter.ToInt32(data, offset);
				offset += 4;
				for (int i = 0; i < count; i++)
				{
					CellRange4 range = default(CellRange4);
					range.FirstRow = BitConverter.ToInt32(data, offset);
					range.LastRow = BitConverter.ToInt32(data, offset + 4);
					range.FirstColumn = BitConverter.ToInt32(data, offset + 8);
					range.LastColumn = BitConverter.ToInt32(data, offset + 12);
					validation.Ranges().Add(range);
					offset += 16;
				}
				if (hasFormulas)
				{
					// With formulas, 8 bytes are skipped, then both lengths are read before either
					// body. CheckLength is given each body's start: the first at its length field
					// plus 8, the second after the first body.
					offset += 4;
					offset += 4;
					int firstLength = BitConverter.ToInt32(data, offset);
					validation.SetFirstFormulaData(new byte[CheckLength(data, offset + 8, firstLength)]);
					offset += 4;
					int secondLength = BitConverter.ToInt32(data, offset);
					validation.SetSecondFormulaData(new byte[CheckLength(data, offset + 4 + firstLength, secondLength)]);
					offset += 4;
					Array.Copy(data, offset, validation.FirstFormulaData(), 0, firstLength);
					offset += firstLength;
					Array.Copy(data, offset, validation.SecondFormulaData(), 0, secondLength);
					offset += secondLength;
					int firstRow = 1048575;
					int firstColumn = 0;
					for (int i = validation.Ranges().Count - 1; i >= 0; i--)
					{
						CellRange4 range = (CellRange4)validation.Ranges()[i];
						if (range.FirstRow < firstRow)
						{
							firstRow = range.FirstRow;
							firstColumn = range.FirstColumn;
						}
					}
					string firstFormula = CellRange6.FormulaToString(context.Workbook(), validation.FirstFormulaData(), 0, validation.Owner(), firstRow, firstColumn);
					string secondFormula = CellRange6.FormulaToString(context.Workbook(), validation.SecondFormulaData(), 0, validation.Owner(), firstRow, firstColumn);
					validation.SetFirstFormula(firstFormula);
					validation.SetSecondFormula(secondFormula);
				}
				// The flag bytes of this layout come after the ranges and any formulas, so they
				// are read at the final offset instead of at 0.
				ReadValidationFlags(offset, validation);
			}
			else if (recordType == 1154)
			{
				stream.Skip(1L);
				return;
			}
			else
			{
				recordSize = stream.ReadRecordSize();
				stream.Skip((long)recordSize);
			}
		}
	}

	/// <summary>
	/// Returns length unchanged when offset..offset+length fits in the buffer, otherwise throws.
	/// Comparing with buffer.Length - offset avoids overflow in offset + length; with a 20-byte
	/// buffer and offset 12, length 8 passes and 9 throws.
	/// </summary>
	private static int CheckLength(byte[] buffer, int offset, int length)
	{
		if (length < 0 || offset < 0 || offset > buffer.Length || length > buffer.Length - offset)
		{
			throw new ArgumentOutOfRangeException("length");
		}
		return length;
	}

	/// <summary>
	/// Decodes three flag bytes from the shared data buffer at offset into a validation. Unknown
	/// bit patterns leave the affected setting unchanged.
	/// </summary>
	private void ReadValidationFlags(int offset, CellRange6 validation)
	{
		// The low four bits give the validation type; values 8 to 15 match no case.
		switch (data[offset] & 15)
		{
			case 0:
				validation.SetValidationType(FillStyle2.AnyValue);
				break;
			case 1:
				validation.SetValidationType(FillStyle2.WholeNumber);
				break;
			case 2:
				validation.SetValidationType(FillStyle2.Decimal);
				break;
			case 3:
				validation.SetValidationType(FillStyle2.List);
				break;
			case 4:
				validation.SetValidationType(FillStyle2.Date);
				break;
			case 5:
				validation.SetValidationType(FillStyle2.Time);
				break;
			case 6:
				validation.SetValidationType(FillStyle2.TextLength);
				break;
			case 7:
				validation.SetValidationType(FillStyle2.Custom);
				break;
		}
		// Bits 4 to 6 give the error style; only 0, 16 and 32 are mapped.
		switch (data[offset] & 112)
		{
			case 0:
				validation.SetErrorStyle(SourceKind.Stop);
				break;
			case 16:
				validation.SetErrorStyle(SourceKind.Warning);
				break;
			case 32:
				validation.SetErrorStyle(SourceKind.Information);
				break;
		}
		validation.SetAllowBlank((data[offset + 1] & 1) != 0);
		// The drop-down is shown when bit 1 is clear (inverted sense).
		validation.SetShowDropDown((data[offset + 1] & 2) == 0);
		// The input-method value joins the low 2 bits of the third byte (as bits 6–7) with the
		// upper 6 bits of the second byte, giving 0 to 255. A second byte of 0x04 gives 1 (On) and
		// 0x08 gives 2 (Off); 4 to 10 change nothing and all other values give NoControl.
		switch (((data[offset + 2] & 3) << 6) + ((data[offset + 1] & 252) >> 2))
		{
			case 1:
				validation.SetImeMode(FieldKind2.On);
				break;
			case 2:
				validation.SetImeMode(FieldKind2.Off);
				break;
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
				break;
			default:
				validation.SetImeMode(FieldKind2.NoControl);
				break;
		}
		validation.SetShowInputMessage((data[offset + 2] & 4) != 0);
		validation.SetShowErrorMessage((data[offset + 2] & 8) != 0);
		// The high nibble of the third byte selects one of eight operators; values of 128 and
		// above match no case.
		switch (data[offset + 2] & 240)
		{
			case 0:
				validation.SetOperator(DataKind.Between);
				break;
			case 16:
				validation.SetOperator(DataKind.NotBetween);
				break;
			case 32:
				validation.SetOperator(DataKind.Equal);
				break;
			case 48:
				validation.SetOperator(DataKind.NotEqual);
				break;
			case 64:
				validation.SetOperator(DataKind.Greater);
				break;
			case 80:
				validation.SetOperator(DataKind.Less);
				break;
			case 96:
				validation.SetOperator(DataKind.GreaterOrEqual);
				break;
			case 112:
				validation.SetOperator(DataKind.LessOrEqual);
				break;
		}
	}

	/// <summary>
	/// Reads the header/footer flag byte, then six strings from offset 2 in a fixed order. The
	/// calls must stay in this order because each ReadString advances offset.
	/// </summary>
	private void ReadHeaderFooter()
	{
		data = loader.ReadByteArray(stream);
		CellFormat11 pageSetup = workbookContext.PageSetup();
		pageSetup.SetHeaderFooterFlags(data[0]);
		int offset = 2;
		ApplySections(PacketSerializer.ReadString(data, ref offset), (index, section) => pageSetup.SetHeaderSection(index, section));
		ApplySections(PacketSerializer.ReadString(data, ref offset), (index, section) => pageSetup.SetFooterSection(index, section));
		ApplySections(PacketSerializer.ReadString(data, ref offset), (index, section) => pageSetup.SetEvenHeaderSection(index, section));
		ApplySections(PacketSerializer.ReadString(data, ref offset), (index, section) => pageSetup.SetEvenFooterSection(index, section));
		ApplySections(PacketSerializer.ReadString(data, ref offset), (index, section) => pageSetup.SetFirstHeaderSection(index, section));
		ApplySections(PacketSerializer.ReadString(data, ref offset), (index, section) => pageSetup.SetFirstFooterSection(index, section));
	}

	/// <summary>
	/// Splits one header or footer string with StringSplitter.Split and passes each non-null
	/// section with its index to the setter; null or empty text sets nothing.
	/// </summary>
	private static void ApplySections(string text, Action<int, string> setSection)
	{
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		string[] sections = StringSplitter.Split(text);
		for (int i = 0; i < sections.Length; i++)
		{
			if (sections[i] != null)
			{
				setSection(i, sections[i]);
			}
		}
	}

	/// <summary>
	/// Reads a hyperlink: a 16-byte cell region followed by four strings, of which the fourth is
	/// read and discarded.
	/// </summary>
	private void ReadHyperlink()
	{
		data = loader.ReadByteArray(stream);
		CellRange4 range = PacketSerializer.ReadScreenRegion(data, 0);
		int offset = 16;
		string relationId = PacketSerializer.ReadString(data, ref offset);
		string location = PacketSerializer.ReadString(data, ref offset);
		string screenTip = PacketSerializer.ReadString(data, ref offset);
		PacketSerializer.ReadString(data, ref offset);
		if (relationId != null)
		{
			Hashtable lookup = resolver.Lookup;
			// When the location is empty and the relation id is in resolver.Lookup, the target of
			// that entry becomes the location.
			if (lookup != null && lookup.ContainsKey(relationId))
			{
				CellInfo3 entry = (CellInfo3)lookup[relationId];
				if (location == null || location == "")
				{
					location = entry.Target;
				}
			}
		}
		// Add takes the top-left cell and sizes, so rows 2 to 4 give a row count of 3.
		int index = workbookContext.Hyperlinks().Add(range.FirstRow, range.FirstColumn, range.LastRow - range.FirstRow + 1, range.LastColumn - range.FirstColumn + 1, location);
		CellBlock hyperlink = workbookContext.Hyperlinks().GetItem(index);
		if (screenTip != null && screenTip.Length != 0)
		{
			hyperlink.SetScreenTip(screenTip);
		}
	}

	/// <summary>
	/// Reads print page setup, with option bits in bytes 32 and 33. Paper, scale or fit, resolution
	/// and orientation are applied only when bit 2 of byte 32 is clear.
	/// </summary>
	internal void ReadCellFormats()
	{
		data = loader.ReadByteArray(stream);
		CellFormat11 pageSetup = workbookContext.PageSetup();
		if ((data[32] & 4) == 0)
		{
			pageSetup.SetPaperSize((ColorIndex)BitConverter.ToInt32(data, 0));
			// fitToPage comes from the sheet-properties record: when true, pages wide and tall are
			// read from bytes 24 and 28 instead of the scale at byte 4.
			if (!fitToPage)
			{
				pageSetup.SetScale(BitConverter.ToInt32(data, 4));
			}
			else
			{
				pageSetup.SetFitToPagesWide(BitConverter.ToInt32(data, 24));
				pageSetup.SetFitToPagesTall(BitConverter.ToInt32(data, 28));
			}
			pageSetup.SetHorizontalResolution(BitConverter.ToInt32(data, 8));
			pageSetup.SetVerticalResolution(BitConverter.ToInt32(data, 12));
			// Orientation is set only when bit 6 is clear; bit 1 then selects landscape.
			if ((data[32] & 64) == 0)
			{
				pageSetup.SetOrientation((data[32] & 2) != 0 ? MeasureUnit.Landscape : MeasureUnit.Portrait);
			}
		}
		// Bit 7 gives an explicit first page number from byte 20 and turns automatic numbering
		// off.
		if ((data[32] & 128) != 0)
		{
			pageSetup.SetFirstPageNumber(BitConverter.ToInt32(data, 20));
			pageSetup.SetAutoFirstPageNumber(false);
		}
		pageSetup.SetPageOrder((data[32] & 1) == 0 ? SheetState.DownThenOver : SheetState.OverThenDown);
		pageSetup.SetBlackAndWhite((data[32] & 8) != 0);
		pageSetup.SetDraft((data[32] & 16) != 0);
		if ((data[32] & 32) != 0)
		{
			pageSetup.SetCommentsPrint(CellFormatType2.InPlace);
		}
		// When both comment bits are set, at-end replaces the in-place value set just above.
		if ((data[33] & 1) != 0)
		{
			pageSetup.SetCommentsPrint(CellFormatType2.AtEnd);
		}
		// Bits 1 and 2 of byte 33 pick how errors print, so a byte of 4 gives 2, Dash.
		switch ((data[33] & 6) >> 1)
		{
			case 0:
				pageSetup.SetErrorsPrint(ChartType.Displayed);
				break;
			case 1:
				pageSetup.SetErrorsPrint(ChartType.Blank);
				break;
			case 2:
				pageSetup.SetErrorsPrint(ChartType.Dash);
				break;
			case 3:
				pageSetup.SetErrorsPrint(ChartType.NotAvailable);
				break;
		}
	}

	/// <summary>
	/// Reads print options from byte 0: centering, headings and gridlines.
	/// </summary>
	internal void ReadCellFlags()
	{
		data = loader.ReadByteArray(stream);
		CellFormat11 pageSetup = workbookContext.PageSetup();
		pageSetup.SetCenterHorizontally((data[0] & 1) != 0);
		pageSetup.SetCenterVertically((data[0] & 2) != 0);
		pageSetup.SetPrintHeadings((data[0] & 4) != 0);
		// Gridlines print only when bits 3 and 4 are both set.
		pageSetup.SetPrintGridlines((data[0] & 24) == 24);
	}

	/// <summary>
	/// Reads six margins as consecutive doubles: left, right, top, bottom, header and footer.
	/// </summary>
	internal void ReadSheetDimensions()
	{
		data = loader.ReadByteArray(stream);
		CellFormat11 pageSetup = workbookContext.PageSetup();
		pageSetup.SetLeftMargin(BitConverter.ToDouble(data, 0));
		pageSetup.SetRightMargin(BitConverter.ToDouble(data, 8));
		pageSetup.SetTopMargin(BitConverter.ToDouble(data, 16));
		pageSetup.SetBottomMargin(BitConverter.ToDouble(data, 24));
		pageSetup.SetHeaderMargin(BitConverter.ToDouble(data, 32));
		pageSetup.SetFooterMargin(BitConverter.ToDouble(data, 40));
	}

	/// <summary>
	/// Reads merged regions: a count at byte 0, then one type-176 record per region. It returns
	/// early at the first record of another type.
	/// </summary>
	internal void ReadCellValues()
	{
		data = loader.ReadByteArray(stream);
		int count = BitConverter.ToInt32(data, 0);
		CellRangeList mergedRanges = workbookContext.Grid().MergedRanges();
		for (int i = 0; i < count; i++)
		{
			recordType = stream.ReadRecordType();
			if (recordType != 176)
			{
				return;
			}
			data = loader.ReadByteArray(stream);
			mergedRanges.Add(PacketSerializer.ReadScreenRegion(data, 0));
		}
	}

	/// <summary>
	/// Reads sheet protection: a 16-bit hash at byte 0, then one flag at every fourth byte from 2
	/// through 62. The flag at byte 2 is inverted (0 means unlocked) and the rest mean protected
	/// when equal to 1.
	/// </summary>
	private void ReadSheetProtection()
	{
		data = loader.ReadByteArray(stream);
		CapabilitySource protection = workbookContext.Protection();
		protection.SetPasswordHash(BitConverter.ToUInt16(data, 0));
		protection.SetUnlocked(data[2] == 0);
		protection.SetProtectObjects(data[6] == 1);
		protection.SetProtectScenarios(data[10] == 1);
		protection.SetProtectFormatCells(data[14] == 1);
		protection.SetProtectFormatColumns(data[18] == 1);
		protection.SetProtectFormatRows(data[22] == 1);
		protection.SetProtectInsertColumns(data[26] == 1);
		protection.SetProtectInsertRows(data[30] == 1);
		protection.SetProtectInsertHyperlinks(data[34] == 1);
		protection.SetProtectDeleteColumns(data[38] == 1);
		protection.SetProtectDeleteRows(data[42] == 1);
		protection.SetProtectSelectLocked(data[46] == 1);
		protection.SetProtectSort(data[50] == 1);
		protection.SetProtectAutoFilter(data[54] == 1);
		protection.SetProtectPivotTables(data[58] == 1);
		protection.SetProtectSelectUnlocked(data[62] == 1);
	}

	/// <summary>
	/// Reads cell and row records until type 146. Types 0–11 carry an explicit column, 12–18
	/// continue from the previous cell, and 426/427 attach formulas to the most recent cell.
	/// </summary>
	private void ReadSheetData()
	{
		// Consumes one byte after the opening type instead of reading a payload.
		stream.Skip(1L);
		int row = 0;
		CellValue8 cell = null;
		while (true)
		{
			recordType = stream.ReadRecordType();
			switch (recordType)
			{
				case 0:
					// A row header sets the row that later full cell records use.
					row = ReadRowHeader();
					break;
				case 1:
					data = loader.ReadByteArray(stream);
					cell = ReadCell(data, 0, row);
					break;
				case 2:
					data = loader.ReadByteArray(stream);
					cell = ReadCell(data, 0, row);
					// An encoded number is stored at byte 8; ReadRk decodes it.
					cell.SetValue(ReadRk(data, 8));
					break;
				case 3:
					data = loader.ReadByteArray(stream);
					cell = ReadCell(data, 0, row);
					cell.SetValue(RecordCodeLookup.ByteToRecordName(data[8]));
					break;
				case 4:
					data = loader.ReadByteArray(stream);
					cell = ReadCell(data, 0, row);
					cell.SetValue(data[8] != 0 ? AmPmMarkers.TrueValue : AmPmMarkers.FalseValue);
					break;
				case 5:
					data = loader.ReadByteArray(stream);
					cell = ReadCell(data, 0, row);
					cell.SetValue(BitConverter.ToDouble(data, 8));
					break;
				case 6:
					data = loader.ReadByteArray(stream);
					cell = ReadCell(data, 0, row);
					cell.SetString(PacketSerializer.ReadPrefixedString(data, 8));
					break;
				case 7:
				{
					data = loader.ReadByteArray(stream);
					cell = ReadCell(data, 0, row);
					// A shared-string index is assigned only when it is below the table count;
					// out-of-range indexes leave the cell without text.
					int stringIndex = BitConverter.ToInt32(data, 8);
					if (stringIndex < cells.SharedStrings().Count())
					{
						cells.SharedStrings().Assign(cell, stringIndex);
					}
					break;
				}
				case 8:
				{
					data = loader.ReadByteArray(stream);
					cell = ReadCell(data, 0, row);
					// The formula length is the payload minus 14 fixed bytes and two bytes per
					// result character, so 40 bytes with a two-character result leaves 22. The
					// copy starts after the string and two skipped bytes.
					int offset = 8;
					string text = PacketSerializer.ReadString(data, ref offset);
					offset += 2;
					byte[] formula = new byte[data.Length - 10 - 4 - text.Length * 2];
					Array.Copy(data, offset, formula, 0, formula.Length);
					cell.SetFormulaData(formula);
					cell.SetValue(text);
					break;
				}
				case 9:
				{
					data = loader.ReadByteArray(stream);
					cell = ReadCell(data, 0, row);
					// A numeric formula keeps its value at byte 8, and the formula bytes start at
					// 18.
					int offset = 18;
					byte[] formula = new byte[data.Length - 18];
					Array.Copy(data, offset, formula, 0, data.Length - 18);
					cell.SetFormulaData(formula);
					cell.SetValue(BitConverter.ToDouble(data, 8));
					break;
				}
				case 10:
				{
					data = loader.ReadByteArray(stream);
					cell = ReadCell(data, 0, row);
					// Boolean and error formulas keep their value at byte 8, and the formula bytes
					// start at 11.
					int offset = 11;
					byte[] formula = new byte[data.Length - 11];
					Array.Copy(data, offset, formula, 0, data.Length - 11);
					cell.SetFormulaData(formula);
					cell.SetValue(data[8] == 1 ? AmPmMarkers.TrueValue : AmPmMarkers.FalseValue);
					break;
				}
				case 11:
				{
					data = loader.ReadByteArray(stream);
					cell = ReadCell(data, 0, row);
					int offset = 11;
					byte[] formula = new byte[data.Length - 11];
					Array.Copy(data, offset, formula, 0, data.Length - 11);
					cell.SetFormulaData(formula);
					cell.SetValue(RecordCodeLookup.ByteToRecordName(data[8]));
					break;
				}
				case 12:
					data = loader.ReadByteArray(stream);
					// Short cell records need a previous cell in this block, because their column
					// is that cell's column plus one.
					cell = ReadShortCell(data, 0, cell);
					break;
				case 13:
					data = loader.ReadByteArray(stream);
					cell = ReadShortCell(data, 0, cell);
					cell.SetValue(ReadRk(data, 4));
					break;
				case 14:
					data = loader.ReadByteArray(stream);
					cell = ReadShortCell(data, 0, cell);
					cell.SetValue(RecordCodeLookup.ByteToRecordName(data[4]));
					break;
				case 15:
					data = loader.ReadByteArray(stream);
					cell = ReadShortCell(data, 0, cell);
					cell.SetValue(data[4] != 0 ? AmPmMarkers.TrueValue : AmPmMarkers.FalseValue);
					break;
				case 16:
					data = loader.ReadByteArray(stream);
					cell = ReadShortCell(data, 0, cell);
					cell.SetValue(BitConverter.ToDouble(data, 4));
					break;
				case 17:
					data = loader.ReadByteArray(stream);
					cell = ReadShortCell(data, 0, cell);
					cell.SetString(PacketSerializer.ReadPrefixedString(data, 4));
					break;
				case 18:
				{
					data = loader.ReadByteArray(stream);
					cell = ReadShortCell(data, 0, cell);
					int stringIndex = BitConverter.ToInt32(data, 4);
					if (stringIndex < cells.SharedStrings().Count())
					{
						cells.SharedStrings().Assign(cell, stringIndex);
					}
					break;
				}
				case 146:
					stream.Skip(1L);
					return;
				case 426:
				{
					// An array formula takes its region from the first 16 bytes and its formula
					// bytes from byte 17 on, is attached to the last cell read, and is then
					// flagged as an array.
					data = loader.ReadByteArray(stream);
					CellRange4 range = PacketSerializer.ReadScreenRegion(data, 0);
					byte[] formula = new byte[data.Length - 17];
					Array.Copy(data, 17, formula, 0, formula.Length);
					cell.SetSharedFormula(new BlobBuffer(range, true, formula));
					cell.Formula().SetIsArray(true);
					break;
				}
				case 427:
				{
					// A shared formula has the same layout without the extra byte, so its formula
					// bytes start at 16.
					data = loader.ReadByteArray(stream);
					CellRange4 range = PacketSerializer.ReadScreenRegion(data, 0);
					byte[] formula = new byte[data.Length - 16];
					Array.Copy(data, 16, formula, 0, formula.Length);
					cell.SetSharedFormula(new BlobBuffer(range, false, formula));
					break;
				}
				default:
					recordSize = stream.ReadRecordSize();
					stream.Skip((long)recordSize);
					break;
			}
		}
	}

	/// <summary>
	/// Decodes a 32-bit packed number. Bit 1 selects the form and bit 0 divides the result by 100.
	/// </summary>
	private double ReadRk(byte[] buffer, int offset)
	{
		int rk = BitConverter.ToInt32(buffer, offset);
		double value = 0d;
		if ((rk & 2) == 0)
		{
			// For the floating form, the two flag bits are cleared and the 32 bits become the high
			// half of a double, with the low half zero, on little-endian hosts; 0x3FF00000 yields
			// 1.0.
			int bits = rk - (rk & 3);
			byte[] bytes = new byte[8];
			Array.Copy(BitConverter.GetBytes(bits), 0, bytes, 4, 4);
			value = BitConverter.ToDouble(bytes, 0);
		}
		else
		{
			// For the integer form, an arithmetic shift drops the flag bits, so 403 gives 100, and
			// bit 0 then turns that into 1.0.
			value = rk >> 2;
		}
		if ((rk & 1) != 0)
		{
			value /= 100d;
		}
		return value;
	}

	/// <summary>
	/// Places a cell one column right of the previous one on the same row. The style comes from the
	/// low 24 bits of the first integer, mapped through StyleIndexMap.
	/// </summary>
	private CellValue8 ReadShortCell(byte[] buffer, int offset, CellValue8 previous)
	{
		int styleIndex = (int)recordTable.StyleIndexMap[BitConverter.ToInt32(buffer, offset) & 16777215];
		CellValue8 cell = cells.Storage().GetCell(previous.Row(), previous.Column() + 1, false, false, false);
		cell.SetStatus(styleIndex);
		return cell;
	}

	/// <summary>
	/// Reads the column and raw style at bytes 0 and 4, masks the style to 24 bits, maps it through
	/// StyleIndexMap, and gets or creates the cell at the given row.
	/// </summary>
	private CellValue8 ReadCell(byte[] buffer, int offset, int row)
	{
		int column = BitConverter.ToInt32(buffer, offset);
		int styleIndex = (int)recordTable.StyleIndexMap[BitConverter.ToInt32(buffer, offset + 4) & 16777215];
		CellValue8 cell = cells.Storage().GetCell(row, column, false, false, false);
		cell.SetStatus(styleIndex);
		return cell;
	}

	/// <summary>
	/// Reads a row header and returns its row index for the cells that follow. The height is at
	/// byte 8, and the flags are in byte 11.
	/// </summary>
	private int ReadRowHeader()
	{
		data = loader.ReadByteArray(stream);
		int row = BitConverter.ToInt32(data, 0);
		CellInfo4 rowInfo = cells.Storage().GetRowInfo(row, false, false);
		rowInfo.SetHeight(BitConverter.ToUInt16(data, 8));
		// Bits 0–2 are the outline level, bit 3 collapsed and bit 4 hidden.
		rowInfo.SetOutlineLevel((byte)(data[11] & 7));
		rowInfo.SetCollapsed((data[11] & 8) != 0);
		rowInfo.SetHidden((data[11] & 16) != 0);
		// Auto height is on when bit 5 is clear; bit 6 sets the custom-format flag.
		rowInfo.SetAutoHeight((data[11] & 32) >> 5 != 1);
		rowInfo.SetCustomFormat((data[11] & 64) != 0);
		// The row style at byte 4 is applied only when IsAutoHeight returns true, and it is mapped
		// through StyleIndexMap without the 24-bit mask used for cells.
		if (rowInfo.IsAutoHeight())
		{
			rowInfo.SetStyleIndex((int)recordTable.StyleIndexMap[BitConverter.ToInt32(data, 4)]);
		}
		return row;
	}

	/// <summary>
	/// Applies one column record to every column from first to last: style mapped through
	/// StyleIndexMap, width, hidden, outline level and collapsed state.
	/// </summary>
	private void ReadColumnInfo()
	{
		data = loader.ReadByteArray(stream);
		int firstColumn = BitConverter.ToInt32(data, 0);
		int lastColumn = BitConverter.ToInt32(data, 4);
		int width = BitConverter.ToInt32(data, 8);
		int styleIndex = BitConverter.ToInt32(data, 12);
		styleIndex = (int)recordTable.StyleIndexMap[styleIndex];
		bool hidden = (data[16] & 1) != 0;
		bool collapsed = (data[17] & 16) != 0;
		int outlineLevel = data[17] & 7;
		CellCollection5 columns = workbookContext.Grid().Cells();
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			BlockInfo columnInfo = null;
			// When the last column reaches 16383, a single default column entry is added with the
			// first column's index instead of one entry per column.
			if (lastColumn < 16383)
			{
				columnInfo = columns.GetColumn(column);
			}
			else
			{
				columnInfo = columns.AddDefault();
				columnInfo.SetIndex(column);
			}
			columnInfo.SetStyleIndex(styleIndex);
			int widthOffset = context.Workbook().WidthOffset();
			context.Workbook().PaddingPixels();
			// Width is stored in 1/256 units after the workbook width offset is removed, so 2560
			// with an offset of 0 gives 10.0.
			columnInfo.SetWidth((width - widthOffset) / 256d);
			if (hidden)
			{
				columnInfo.SetHidden(true);
			}
			columnInfo.SetOutlineLevel((byte)outlineLevel);
			columnInfo.SetCollapsed(collapsed);
			// Only one pass runs in the wide-range case, so the loop never walks up to 16383
			// columns.
			if (lastColumn >= 16383)
			{
				return;
			}
		}
	}

	/// <summary>
	/// Reads sheet properties: fit-to-page and outline symbols from byte 1, the filter mode from
	/// byte 2, a tab color at byte 3, scroll anchors at bytes 11 and 15, and a code name at byte
	/// 19.
	/// </summary>
	private void ReadSheetProperties()
	{
		bool isAuto = false;
		data = loader.ReadByteArray(stream);
		fitToPage = (data[1] & 1) != 0;
		workbookContext.SetShowOutlineSymbols((data[1] & 4) != 0);
		filterMode = (data[2] & 1) != 0;
		ThemeColor tabColor = ReadToken(data, 3, out isAuto);
		// A tab color is applied only when it is neither automatic nor indexed.
		if (!isAuto && !tabColor.IsIndexed())
		{
			workbookContext.SetTabColor(tabColor.ResolveColor(context));
		}
		int syncRow = BitConverter.ToInt32(data, 11);
		// A value of -1 leaves the top row (and below, the left column) unchanged.
		if (syncRow != -1)
		{
			workbookContext.SetTopRow(syncRow);
		}
		int syncColumn = BitConverter.ToInt32(data, 15);
		if (syncColumn != -1)
		{
			workbookContext.SetLeftColumn(syncColumn);
		}
		workbookContext.SetCodeName(PacketSerializer.ReadPrefixedString(data, 19));
	}

	/// <summary>
	/// Replaces the sheet's selection list, then reads view, pane and selection records until type
	/// 134.
	/// </summary>
	private void ReadSheetViews()
	{
		stream.Skip(1L);
		ExtraBytes selections = new ExtraBytes(workbookContext);
		workbookContext.SetSelections(selections);
		while (true)
		{
			recordType = stream.ReadRecordType();
			switch (recordType)
			{
				case 134:
					stream.Skip(1L);
					return;
				case 137:
					data = loader.ReadByteArray(stream);
					// View flags come from byte 0. Outline symbols here come from byte 1, and
					// whichever of this record and the sheet-properties record is read later
					// decides the value.
					workbookContext.SetShowFormulas((data[0] & 2) != 0);
					workbookContext.SetShowGridlines((data[0] & 4) != 0);
					workbookContext.SetShowHeaders((data[0] & 8) != 0);
					workbookContext.SetShowZeros((data[0] & 16) != 0);
					workbookContext.SetRightToLeft((data[0] & 32) != 0);
					workbookContext.SetSelected((data[0] & 64) != 0);
					workbookContext.SetShowOutlineSymbols((data[1] & 1) != 0);
					workbookContext.SetTopRow(BitConverter.ToInt32(data, 6));
					workbookContext.SetLeftColumn(BitConverter.ToInt32(data, 10));
					workbookContext.SetGridlineColor(BitConverter.ToInt32(data, 14));
					workbookContext.SetZoom(BitConverter.ToInt16(data, 18));
					break;
				case 151:
				{
					data = loader.ReadByteArray(stream);
					CellWriter2 pane = workbookContext.Pane();
					// Split positions are read as doubles and truncated to integers.
					pane.SetHorizontalSplit((int)BitConverter.ToDouble(data, 0));
					pane.SetVerticalSplit((int)BitConverter.ToDouble(data, 8));
					pane.SetTopRow(BitConverter.ToInt32(data, 16));
					pane.SetLeftColumn(BitConverter.ToInt32(data, 20));
					pane.SetActivePane((byte)BitConverter.ToInt32(data, 24));
					workbookContext.SetFrozen((data[28] & 1) != 0);
					break;
				}
				case 152:
				{
					data = loader.ReadByteArray(stream);
					// Each selection takes its pane from byte 0, the active cell and range index
					// from bytes 4 to 12, and its ranges from byte 16, and is added to the list
					// created above.
					PropertyBag selection = new PropertyBag(BitConverter.ToInt32(data, 0));
					selection.SetActiveRow(BitConverter.ToInt32(data, 4));
					selection.SetActiveColumn(BitConverter.ToInt32(data, 8));
					selection.SetActiveRangeIndex(BitConverter.ToInt32(data, 12));
					selection.SetRanges(PacketSerializer.ReadScreenRegions(data, 16));
					selections.Add(selection);
					break;
				}
				default:
					recordSize = stream.ReadRecordSize();
					stream.Skip((long)recordSize);
					break;
			}
		}
	}

	/// <summary>
	/// Reads sheet format defaults: the base column width, the default row height and the outline
	/// levels.
	/// </summary>
	private void ReadFormatInfo()
	{
		data = loader.ReadByteArray(stream);
		ushort baseWidth = BitConverter.ToUInt16(data, 4);
		// A base width other than 8 is turned to 8 pixels per unit; below 12 pixels width is
		// pixels/12, else (pixels−5)/7, so 10 gives 80 pixels and about 10.71.
		if (baseWidth != 8)
		{
			int pixels = baseWidth * 8;
			double width = 0d;
			if (pixels < 12)
			{
				width = pixels / 12d;
			}
			else
			{
				width = (pixels - 5) / 7d;
			}
			workbookContext.Grid().ApplyWidth(width);
		}
		// The default width rounds digit width ×8 plus padding up to a multiple of 8 pixels. With
		// digit width 7 and padding 5 this gives 64 pixels and (64−5)/7 ≈ 8.43.
		int defaultPixels = ((context.Workbook().MaxDigitWidth() * 8 + context.Workbook().PaddingPixels()) / 8 + 1) * 8;
		double defaultWidth = ((double)defaultPixels - (double)context.Workbook().PaddingPixels()) / context.Workbook().MaxDigitWidth();
		workbookContext.Grid().Cells().SetDefaultWidth(defaultWidth);
		int rowHeight = BitConverter.ToUInt16(data, 6);
		// Bit 1 of byte 8 forces the default row height to 0.
		if ((data[8] & 2) != 0)
		{
			rowHeight = 0;
		}
		workbookContext.Grid().DefaultRowHeight = rowHeight;
		workbookContext.Grid().SetColumnOutlineLevel(data[10]);
		workbookContext.Grid().SetRowOutlineLevel(data[11]);
	}

	/// <summary>
	/// Decodes a color from its type byte at offset. Type 1 reads a palette entry when its index is
	/// below 64, type 2 packs the three bytes at offset+4 into one integer (0x12, 0x34, 0x56 give
	/// 0x123456), and types 0 and 3 are marked indexed. Any other type also sets isAuto.
	/// </summary>
	internal ThemeColor ReadToken(byte[] buffer, int offset, out bool isAuto)
	{
		AttributeId kind = AttributeId.Rgb;
		isAuto = false;
		ThemeColor color = new ThemeColor(false);
		byte colorType = buffer[offset];
		switch (colorType)
		{
			case 0:
				color.IsIndexed(true);
				break;
			case 1:
				if (buffer[offset + 1] < 64)
				{
					color.SetColor(kind, context.Workbook().Palette().GetColor(buffer[offset + 1]));
				}
				else
				{
					color.IsIndexed(true);
				}
				break;
			case 2:
				offset += 4;
				color.SetColor(kind, (buffer[offset] << 16) + (buffer[offset + 1] << 8) + buffer[offset + 2]);
				break;
			case 3:
				color.IsIndexed(true);
				break;
			default:
				isAuto = true;
				color.IsIndexed(true);
				break;
		}
		return color;
	}
}
