/// <summary>
/// Turns a length-prefixed binary stream held in class61_0 into a tree of chart objects rooted at
/// class135_0. ReadChart starts the walk with ReadRecords, whose records each carry a one-byte id
/// and a four-byte length, and ReadChartSpaceRecord dispatches each id. Nested elements go through
/// ReadSizedRecords, which calls a per-element handler with a freshly created target, so the call
/// tree mirrors the element tree. Every handler returns a status: Continue makes the enclosing loop
/// skip a payload it did not recognise, and any value other than Success stops every enclosing loop
/// and travels back up unchanged. Shape properties, text bodies, the colour mapping and
/// ShapeFactory records read themselves from the shared buffer, and one top-level id is handed to
/// the theme reader set through SetParentPart.
/// </summary>
internal class ChartPartReader : ElementIds
{
	/// <summary>
	/// Theme reader used only by the byte_16 branch of ReadChartSpaceRecord. It is null until
	/// SetParentPart runs, and that branch calls through it without a null check, so it must be set
	/// before ReadChart meets such a record.
	/// </summary>
	private ThemePartReader parentPart;

	/// <summary>
	/// Stores the theme reader in parentPart and replaces any earlier one. It does not touch
	/// class61_0 or class135_0, but it must run before ReadChart if the stream can contain a
	/// byte_16 record.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetParentPart(ThemePartReader part)
	{
		parentPart = part;
	}

	/// <summary>
	/// Returns whatever SetParentPart last stored, or null if it was never called.
	/// ReadChartSpaceRecord uses the result directly.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal ThemePartReader ParentPart()
	{
		return parentPart;
	}

	/// <summary>
	/// Passes the raw bytes and options to the ElementIds base. The inherited fields class61_0 and
	/// class135_0, which every reader below uses, are not assigned in this class, so they hold
	/// whatever the base set up.
	/// </summary>
	internal ChartPartReader(byte[] data, ContextOptions options)
		: base(data, options)
	{
	}

	/// <summary>
	/// Same as the byte-array constructor, but hands an existing PacketBuffer to the base. Nothing
	/// else is initialised here.
	/// </summary>
	internal ChartPartReader(PacketBuffer buffer, ContextOptions options)
		: base(buffer, options)
	{
	}

	/// <summary>
	/// Entry point: reads the top-level records that cover length bytes into class135_0 and returns
	/// that same object. It returns null without reading when class135_0 or class61_0 is null or
	/// when the buffer's capacity is zero. The status from ReadRecords is discarded. A read that
	/// stopped early, with Pending from a bad length or a failing nested handler, therefore still
	/// returns class135_0 holding whatever had been filled in up to that point.
	/// </summary>
	internal ContextOptions ReadChart(long length)
	{
		// The conditions are evaluated left to right and short-circuit, so GetCapacity is never
		// called on a null buffer. An empty buffer yields null rather than an empty chart.
		if (class135_0 != null && class61_0 != null && class61_0.GetCapacity() != 0L)
		{
			// ReadChartSpaceRecord handles each top-level id, and ids it does not know come back
			// as Continue and are skipped. The status ReadRecords returns is not inspected here.
			ReadRecords(length, ReadChartSpaceRecord);
			return class135_0;
		}
		return null;
	}

	/// <summary>
	/// Reads a run of compact records into target until length bytes are counted. Each record is a
	/// one-byte id, a one-byte kind and a payload whose size the kind decides, so small fixed-size
	/// values need no four-byte length. Unknown ids are skipped by size. An unknown kind or an
	/// impossible explicit length stops the run with Pending, and any non-Success handler status is
	/// returned at once. In this class it is called only from ReadNamedItem with ReadCoordinate.
	/// </summary>
	internal int ReadEnumSizedRecords<T>(long length, ConstrainedValueHandler<T> handler, T target) where T : ChartElement
	{
		// If length is zero or negative the loop body never runs and the method returns this
		// initial Success.
		int result = StatusCodes.Success;
		int consumed = 0;
		// consumed advances by declared sizes, not by the buffer's real position. A handler
		// returning Success must therefore read exactly fieldLength bytes for the next header to
		// be found where expected.
		while ((long)consumed < length)
		{
			byte recordId = class61_0.ReadByte();
			byte kind = class61_0.ReadByte();
			// Two header bytes, the id and the kind; only the explicit-length kind adds four more.
			int headerSize = 2;
			long fieldLength;
			// Kinds const_0 to const_4 give payloads of 0, 1, 2, 3 and 4 bytes. const_5, const_7
			// and const_8 all give 8 bytes, which matches the doubles ReadCoordinate reads. Only
			// const_6 reads its size from the stream.
			switch ((FieldKind)kind)
			{
			case FieldKind.const_0:
				fieldLength = 0L;
				break;
			case FieldKind.const_1:
				fieldLength = 1L;
				break;
			case FieldKind.const_2:
				fieldLength = 2L;
				break;
			case FieldKind.const_3:
				fieldLength = 3L;
				break;
			case FieldKind.const_4:
				fieldLength = 4L;
				break;
			case FieldKind.const_5:
				fieldLength = 8L;
				break;
			case FieldKind.const_6:
				// The explicit size is an unsigned 32-bit value after the kind byte, so it cannot
				// be negative here. It is still rejected if it is larger than the bytes left in
				// the buffer.
				fieldLength = class61_0.ReadUInt32();
				headerSize += 4;
				if (!IsRecordLengthValid(fieldLength))
				{
					// Returning here leaves the buffer just past the six header bytes; none of the
					// payload is skipped.
					return StatusCodes.Pending;
				}
				break;
			case FieldKind.const_7:
				fieldLength = 8L;
				break;
			case FieldKind.const_8:
				fieldLength = 8L;
				break;
			default:
				// An unknown kind leaves the payload size unknown, so the rest of the run cannot
				// be walked. Parsing stops with Pending after the two header bytes.
				return StatusCodes.Pending;
			}
			// The handler gets the payload size so it can read or ignore the payload. The shared
			// target lets one handler fill different fields across several records.
			result = handler(recordId, fieldLength, target);
			if (StatusCodes.Continue == result)
			{
				// Continue means the handler read nothing, so the whole payload is skipped. The
				// skip's own status then decides whether the loop goes on.
				result = class61_0.SkipRead(fieldLength);
			}
			if (StatusCodes.Success != result)
			{
				return result;
			}
			// Example: a const_6 record with explicit size 12 adds 12 + 6 = 18, and a const_5
			// record adds 8 + 2 = 10. The loop ends once the total reaches or passes length.
			consumed += (int)(fieldLength + headerSize);
		}
		return result;
	}

	/// <summary>
	/// Accepts a declared payload size only if it is non-negative and fits in the bytes still
	/// unread. Example: capacity 100 and read position 40 allow 0 to 60. A four-byte length with
	/// its top bit set arrives from ReadInt32 as a negative number and fails the first test. The
	/// bound is the whole buffer, not what remains of an enclosing record.
	/// </summary>
	private bool IsRecordLengthValid(long recordLength)
	{
		return recordLength >= 0L && recordLength <= class61_0.GetCapacity() - class61_0.GetReadPosition();
	}

	/// <summary>
	/// Top-level record loop used by ReadChart. Each record is a one-byte id followed by a signed
	/// four-byte payload length, five header bytes in all. reader is called with the id and length,
	/// Continue skips the payload, and the first status other than Success is returned unchanged.
	/// It differs from ReadSizedRecords only in that its delegate takes no target, because
	/// top-level readers write straight into class135_0.
	/// </summary>
	private int ReadRecords(long length, ValueReader reader)
	{
		int result = StatusCodes.Success;
		long consumed = 0L;
		while (consumed < length)
		{
			byte recordId = class61_0.ReadByte();
			// The length is read as a signed 32-bit value and widened to long, so
			// IsRecordLengthValid can reject negative values.
			long recordLength = class61_0.ReadInt32();
			if (!IsRecordLengthValid(recordLength))
			{
				// A bad length ends the loop with Pending after the five header bytes have been
				// read. The payload is not skipped, because its size cannot be relied on.
				return StatusCodes.Pending;
			}
			result = reader(recordId, recordLength);
			if (StatusCodes.Continue == result)
			{
				// Only Continue triggers the skip. A reader returning Success is taken to have
				// consumed exactly recordLength bytes itself.
				result = class61_0.SkipRead(recordLength);
			}
			if (StatusCodes.Success != result)
			{
				// Any other status, including one passed up from a nested loop, stops this loop at
				// once and reaches ReadChart, which ignores it.
				return result;
			}
			// Example: two records with 8 and 0 payload bytes add 13 and 5, so a length of 18 is
			// consumed exactly. If the declared sizes overshoot length, the loop simply stops.
			consumed += recordLength + 5;
		}
		return result;
	}

	/// <summary>
	/// Nested counterpart of ReadRecords, used by every element handler. It has the same five-byte
	/// header, the same validity check, the same skip on Continue and the same early return on any
	/// other non-Success status, but passes the caller's target to each handler call. Each handler
	/// opens further ReadSizedRecords calls for its own children, so the recursion depth follows
	/// the nesting depth of the stream.
	/// </summary>
	private int ReadSizedRecords<T>(long length, ConstrainedValueHandler<T> handler, T target) where T : ChartElement
	{
		int result = StatusCodes.Success;
		long consumed = 0L;
		while (consumed < length)
		{
			byte recordId = class61_0.ReadByte();
			// The same signed four-byte length as the top level, so a nested header is also five
			// bytes.
			long recordLength = class61_0.ReadInt32();
			if (!IsRecordLengthValid(recordLength))
			{
				return StatusCodes.Pending;
			}
			// The handler sees the same target on every pass. Single-valued fields it sets are
			// overwritten by a later record with the same id, while list fields accumulate.
			result = handler(recordId, recordLength, target);
			if (StatusCodes.Continue == result)
			{
				// A skipped record leaves target unchanged for that id, so an element made only of
				// unknown ids stays as constructed.
				result = class61_0.SkipRead(recordLength);
			}
			if (StatusCodes.Success != result)
			{
				return result;
			}
			// Example: a record carrying one 8-byte double adds 8 + 5 = 13, and a nested element
			// of 40 payload bytes adds 45.
			consumed += recordLength + 5;
		}
		return result;
	}

	/// <summary>
	/// Dispatches one top-level record onto the matching field of class135_0. Most branches create
	/// a fresh object, fill it through ReadSizedRecords with a dedicated handler, and only then
	/// store it. A nested failure therefore still leaves the partly filled object attached, and the
	/// failing status goes back to ReadRecords. A second record with the same id replaces the
	/// first. Ids not listed here return Continue and are skipped.
	/// </summary>
	private int ReadChartSpaceRecord(byte recordId, long length)
	{
		int num = StatusCodes.Success;
		if (ElementIds.byte_1 == recordId)
		{
			BooleanValue element = new BooleanValue();
			num = ReadSizedRecords(length, ReadBooleanValue, element);
			// Stored after the read, so on failure the field holds whatever the nested read
			// managed to set.
			class135_0.class136_0 = element;
		}
		else if (ElementIds.byte_2 == recordId)
		{
			StringValue2 element = new StringValue2();
			// StringValue2 takes its text from a single record read by ReadStringValue.
			num = ReadSizedRecords(length, ReadStringValue, element);
			class135_0.class271_0 = element;
		}
		else if (ElementIds.byte_3 == recordId)
		{
			BooleanValue element = new BooleanValue();
			num = ReadSizedRecords(length, ReadBooleanValue, element);
			class135_0.class136_1 = element;
		}
		else if (ElementIds.byte_4 == recordId)
		{
			AlternateContent element = new AlternateContent();
			// AlternateContent can hold several choices and one fallback; see
			// ReadAlternateContent.
			num = ReadSizedRecords(length, ReadAlternateContent, element);
			class135_0.class272_0 = element;
		}
		else if (ElementIds.byte_5 == recordId)
		{
			FallbackStyle element = new FallbackStyle();
			num = ReadSizedRecords(length, ReadFallbackStyle, element);
			class135_0.class269_0 = element;
		}
		else if (ElementIds.byte_6 == recordId)
		{
			// The first payload byte is read and dropped, then ColorSchemeMapping reads itself
			// from the shared buffer. There is no seek to the record end and num stays Success, so
			// the record counts as consumed only by what ReadBinary reads. ReadBinary must read
			// exactly length - 1 bytes for the next header to line up.
			class61_0.ReadByte();
			class135_0.class388_0 = new ColorSchemeMapping();
			class135_0.class388_0.ReadBinary(class61_0);
		}
		else if (ElementIds.byte_7 == recordId)
		{
			NamedFormatEntry element = new NamedFormatEntry();
			num = ReadSizedRecords(length, ReadNamedFormat, element);
			class135_0.class267_0 = element;
		}
		else if (ElementIds.byte_8 == recordId)
		{
			ChartInterfaceState element = new ChartInterfaceState();
			num = ReadSizedRecords(length, ReadInterfaceState, element);
			class135_0.class266_0 = element;
		}
		else if (ElementIds.byte_9 == recordId)
		{
			ChartElement2 element = new ChartElement2();
			// ChartElement2 is the main chart body; ReadChartElement fills its title, walls, plot
			// area, legend and display options.
			num = ReadSizedRecords(length, ReadChartElement, element);
			class135_0.class265_0 = element;
		}
		else if (ElementIds.byte_10 == recordId)
		{
			// The 0 passed as recordId is not looked at by ReadShapeProperties, which seeks to the
			// record end itself.
			ShapeProperties element = new ShapeProperties("c:spPr");
			num = ReadShapeProperties(0, length, element);
			class135_0.class394_0 = element;
		}
		else if (ElementIds.byte_11 == recordId)
		{
			// Unlike the other branches, the text body is attached to class135_0 before it is
			// read; its status is kept in num.
			class135_0.class401_0 = new TextBody("c:txPr");
			num = ReadTextBody(0, length, class135_0.class401_0);
		}
		else if (ElementIds.byte_13 == recordId)
		{
			PageLayout element = new PageLayout();
			num = ReadSizedRecords(length, ReadPageLayout, element);
			class135_0.class142_0 = element;
		}
		else if (ElementIds.byte_15 == recordId)
		{
			ExtensionList element = new ExtensionList();
			num = ReadSizedRecords(length, ReadExtensionList, element);
			class135_0.class137_0 = element;
		}
		else if (ElementIds.byte_16 == recordId)
		{
			// This branch reads nothing from class61_0 and num stays Success, so ReadRecords does
			// not skip the payload. The record is left to the theme reader set by SetParentPart,
			// and a null parentPart makes this line throw NullReferenceException.
			ParentPart().ReadThemeData();
		}
		else if (ElementIds.byte_14 == recordId)
		{
			// Class298 collects the items read by ReadUserShapes in list_0.
			Class298 element = new Class298();
			num = ReadSizedRecords(length, ReadUserShapes, element);
			class135_0.class298_0 = element;
		}
		else
		{
			// Continue tells ReadRecords to skip this record's payload.
			num = StatusCodes.Continue;
		}
		return num;
	}

	/// <summary>
	/// Reads the children of a Class298. byte_17 carries a four-byte value that is read and
	/// discarded. byte_18 and byte_19 each add a new item to list_0, as Class300 and Class301
	/// respectively, and both are filled by ReadNamedItem. Items keep the stream's order, and a
	/// repeated id adds another entry rather than replacing one.
	/// </summary>
	private int ReadUserShapes(byte recordId, long length, Class298 shapes)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_17 == recordId)
		{
			// The value is not stored. Returning Success assumes the record is exactly four bytes
			// long, so the outer byte count stays in step.
			class61_0.ReadInt32();
		}
		else if (ElementIds.byte_18 == recordId)
		{
			NamedItem item = new Class300();
			// The item joins the list before it is read, so a failed read still leaves a partly
			// filled item in list_0.
			shapes.list_0.Add(item);
			result = ReadSizedRecords(length, ReadNamedItem, item);
		}
		else if (ElementIds.byte_19 == recordId)
		{
			NamedItem item2 = new Class301();
			shapes.list_0.Add(item2);
			result = ReadSizedRecords(length, ReadNamedItem, item2);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a NamedItem from records whose ids are the literal values 1, 2, 8 and 9 rather than
	/// ElementIds constants. Ids 1 and 2 read a CdrPoint from compact records into FirstSlot and
	/// SecondSlot, and id 8 reads a CdrExtent into DefaultBinding. Id 9 parses a ShapeFactory
	/// record through ReadExtensionData. Any other id returns Continue. Case order has no effect,
	/// and a repeated id replaces the earlier slot value.
	/// </summary>
	private int ReadNamedItem(byte recordId, long length, NamedItem namedItem)
	{
		int result = StatusCodes.Success;
		switch (recordId)
		{
		case 2:
		{
			CdrPoint point = new CdrPoint();
			// Coordinates use the compact header of ReadEnumSizedRecords, not the five-byte header
			// used everywhere else.
			result = ReadEnumSizedRecords(length, ReadCoordinate, point);
			namedItem.SecondSlot = point;
			break;
		}
		case 1:
		{
			CdrPoint point = new CdrPoint();
			result = ReadEnumSizedRecords(length, ReadCoordinate, point);
			namedItem.FirstSlot = point;
			break;
		}
		case 9:
			// The status from ReadExtensionData is not kept, so result stays Success.
			// ReadExtensionData seeks to its own computed end, and the outer loop counts this
			// record's declared length.
			ReadExtensionData(namedItem, class61_0);
			break;
		case 8:
		{
			CdrExtent extent = new CdrExtent();
			// CdrExtent gets its Cx and Cy from the same ReadCoordinate ids 0 and 1 that give a
			// CdrPoint X and Y.
			result = ReadEnumSizedRecords(length, ReadCoordinate, extent);
			namedItem.DefaultBinding = extent;
			break;
		}
		default:
			result = StatusCodes.Continue;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reads a ShapeFactory record from buffer into namedItem.ParentElement. The layout is one
	/// discarded byte, a signed four-byte length L, five more bytes that are skipped, then the
	/// record read by a new ShapeFactory. Afterwards the buffer is moved to the byte just past the
	/// L bytes that follow the length field, whatever ReadRecord consumed. It returns Success in
	/// every case.
	/// </summary>
	internal int ReadExtensionData(NamedItem namedItem, PacketBuffer buffer)
	{
		int result = StatusCodes.Success;
		// This leading byte is read only to move past it.
		buffer.ReadByte();
		// GetReadPosition is evaluated before ReadInt32 moves the buffer, hence the + 4. Example:
		// position 100 before the length and L = 30 give an end of 100 + 30 + 4 = 134, the first
		// byte after the L-byte body.
		long endPosition = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
		// These five bytes lie inside the L-byte body; in the example above ShapeFactory starts
		// reading at 109.
		buffer.SkipRead(5L);
		ShapeFactory factory = new ShapeFactory();
		// A new factory is made for every call, so no state carries over between items.
		namedItem.ParentElement = factory.ReadRecord(buffer);
		// Seeking to the computed end makes the exit position independent of how much ShapeFactory
		// read, whether more or less.
		buffer.SeekRead(endPosition);
		return result;
	}

	/// <summary>
	/// Stores one coordinate per record into a CdrPoint or CdrExtent: id 0 sets X or Cx and id 1
	/// sets Y or Cy, each from an eight-byte double. Any other id returns Continue and leaves both
	/// nullable locals empty, so nothing on the target changes. Any target that is not a CdrPoint
	/// is cast to CdrExtent, so another ChartElement type throws InvalidCastException. A repeated
	/// id overwrites the earlier value.
	/// </summary>
	private int ReadCoordinate(byte recordId, long length, ChartElement element)
	{
		int result = StatusCodes.Success;
		double? first = null;
		double? second = null;
		switch (recordId)
		{
		default:
			result = StatusCodes.Continue;
			break;
		case 1:
			second = class61_0.ReadDouble();
			break;
		case 0:
			first = class61_0.ReadDouble();
			break;
		}
		// The type test runs even for unknown ids; with both locals null, neither branch below
		// changes anything.
		if (element is CdrPoint)
		{
			CdrPoint point = (CdrPoint)element;
			// HasValue guards keep a record for one axis from clearing a value set earlier for the
			// other.
			if (first.HasValue)
			{
				point.X = first;
			}
			if (second.HasValue)
			{
				point.Y = second;
			}
		}
		else
		{
			CdrExtent extent = (CdrExtent)element;
			if (first.HasValue)
			{
				extent.Cx = first;
			}
			if (second.HasValue)
			{
				extent.Cy = second;
			}
		}
		return result;
	}

	/// <summary>
	/// Each byte_0 record appends a fresh AnyExtension filled by ReadAnyExtension. Entries are
	/// added after their read, in stream order, and an element with no byte_0 records keeps an
	/// empty list.
	/// </summary>
	private int ReadExtensionList(byte recordId, long length, ExtensionList extensionList)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_0 == recordId)
		{
			AnyExtension element = new AnyExtension();
			result = ReadSizedRecords(length, ReadAnyExtension, element);
			extensionList.list_0.Add(element);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a BooleanValue from a byte_20 record through ReadBool; other ids are skipped. This
	/// method leaves nullable_0 untouched unless a byte_20 record appears. ReadBool must consume
	/// the whole declared payload for the caller's byte count to stay in step.
	/// </summary>
	private int ReadBooleanValue(byte recordId, long length, BooleanValue booleanValue)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_20 == recordId)
		{
			booleanValue.nullable_0 = class61_0.ReadBool();
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads spPr content from the current record; recordId is not consulted. With a zero length
	/// nothing is read and the object stays as constructed. Otherwise method_4("c") is called on
	/// the object, the first payload byte is dropped, the object reads itself with ReadBinary, and
	/// the buffer moves to start + length. The next header is therefore found no matter how many
	/// bytes ReadBinary used. The result is Success in every case, which is why several callers do
	/// not keep it.
	/// </summary>
	private int ReadShapeProperties(byte recordId, long length, ShapeProperties shapeProperties)
	{
		int result2 = StatusCodes.Success;
		if (length > 0)
		{
			shapeProperties.method_4("c");
			// start is taken before the dropped byte, so the seek covers the whole payload.
			// Example: start 200 and length 50 give 250.
			long start = class61_0.GetReadPosition();
			class61_0.ReadByte();
			shapeProperties.ReadBinary(class61_0);
			class61_0.SeekRead(start + length);
		}
		return result2;
	}

	/// <summary>
	/// Same pattern as ReadShapeProperties without the method_4 call. A zero length reads nothing;
	/// otherwise one byte is dropped, TextBody.ReadBinary runs and the buffer is set to the record
	/// end. It returns Success in every case, and recordId is not used.
	/// </summary>
	private int ReadTextBody(byte recordId, long length, TextBody textBody)
	{
		int result = StatusCodes.Success;
		if (length > 0)
		{
			long start = class61_0.GetReadPosition();
			class61_0.ReadByte();
			textBody.ReadBinary(class61_0);
			class61_0.SeekRead(start + length);
		}
		return result;
	}

	/// <summary>
	/// Fills PageSetup from flat value records. byte_22, byte_25 and byte_30 to byte_32 read 32-bit
	/// integers into the nullable fields. byte_23 and byte_24 read the whole record as Unicode
	/// text, byte_26 turns one byte into a PageSetupOrientation, and byte_27 to byte_29 wrap a
	/// boolean with method_16. A later record with the same id overwrites the earlier value.
	/// </summary>
	private int ReadPageSetup(byte recordId, long length, PageSetup pageSetup)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_22 == recordId)
		{
			pageSetup.nullable_0 = class61_0.ReadInt32();
		}
		else if (ElementIds.byte_23 == recordId)
		{
			// The full record length is passed to ReadUnicodeChars as an int; how that count maps
			// to bytes is up to ReadUnicodeChars.
			pageSetup.string_2 = class61_0.ReadUnicodeChars((int)length);
		}
		else if (ElementIds.byte_24 == recordId)
		{
			pageSetup.string_3 = class61_0.ReadUnicodeChars((int)length);
		}
		else if (ElementIds.byte_25 == recordId)
		{
			pageSetup.nullable_1 = class61_0.ReadInt32();
		}
		else if (ElementIds.byte_26 == recordId)
		{
			// What WithValue returns is what gets stored, so the orientation object is built and
			// set in one expression.
			pageSetup.class275_0 = new PageSetupOrientation().WithValue(class61_0.ReadByte());
		}
		else if (ElementIds.byte_27 == recordId)
		{
			// The BooleanValue stored is whatever method_16 returns after receiving the flag.
			pageSetup.class136_0 = new BooleanValue().method_16(class61_0.ReadBool());
		}
		else if (ElementIds.byte_28 == recordId)
		{
			pageSetup.class136_1 = new BooleanValue().method_16(class61_0.ReadBool());
		}
		else if (ElementIds.byte_29 == recordId)
		{
			pageSetup.class136_2 = new BooleanValue().method_16(class61_0.ReadBool());
		}
		else if (ElementIds.byte_30 == recordId)
		{
			pageSetup.nullable_2 = class61_0.ReadInt32();
		}
		else if (ElementIds.byte_31 == recordId)
		{
			pageSetup.nullable_3 = class61_0.ReadInt32();
		}
		else if (ElementIds.byte_32 == recordId)
		{
			pageSetup.nullable_4 = class61_0.ReadInt32();
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills PageMargins. Each of byte_33 to byte_38 reads one double and stores, in class151_0 to
	/// class151_5, the object that SetValue returns on a fresh LayoutValue. Unrecognised ids are
	/// skipped.
	/// </summary>
	private int ReadPageMargins(byte recordId, long length, PageMargins margins)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_33 == recordId)
		{
			margins.class151_0 = new LayoutValue().SetValue(class61_0.ReadDouble());
		}
		else if (ElementIds.byte_34 == recordId)
		{
			margins.class151_1 = new LayoutValue().SetValue(class61_0.ReadDouble());
		}
		else if (ElementIds.byte_35 == recordId)
		{
			margins.class151_2 = new LayoutValue().SetValue(class61_0.ReadDouble());
		}
		else if (ElementIds.byte_36 == recordId)
		{
			margins.class151_3 = new LayoutValue().SetValue(class61_0.ReadDouble());
		}
		else if (ElementIds.byte_37 == recordId)
		{
			margins.class151_4 = new LayoutValue().SetValue(class61_0.ReadDouble());
		}
		else if (ElementIds.byte_38 == recordId)
		{
			margins.class151_5 = new LayoutValue().SetValue(class61_0.ReadDouble());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills HeaderFooter. byte_39 to byte_44 read the six header and footer texts, each as Unicode
	/// text spanning the whole record. byte_45 to byte_47 read booleans wrapped by method_16 into
	/// the three option flags. A repeated id keeps only the last text or flag.
	/// </summary>
	private int ReadHeaderFooter(byte recordId, long length, HeaderFooter headerFooter)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_39 == recordId)
		{
			headerFooter.OddHeader = class61_0.ReadUnicodeChars((int)length);
		}
		else if (ElementIds.byte_40 == recordId)
		{
			headerFooter.OddFooter = class61_0.ReadUnicodeChars((int)length);
		}
		else if (ElementIds.byte_41 == recordId)
		{
			headerFooter.EvenHeader = class61_0.ReadUnicodeChars((int)length);
		}
		else if (ElementIds.byte_42 == recordId)
		{
			headerFooter.EvenFooter = class61_0.ReadUnicodeChars((int)length);
		}
		else if (ElementIds.byte_43 == recordId)
		{
			headerFooter.FirstHeader = class61_0.ReadUnicodeChars((int)length);
		}
		else if (ElementIds.byte_44 == recordId)
		{
			headerFooter.FirstFooter = class61_0.ReadUnicodeChars((int)length);
		}
		else if (ElementIds.byte_45 == recordId)
		{
			headerFooter.AlignWithMargins = new BooleanValue().method_16(class61_0.ReadBool());
		}
		else if (ElementIds.byte_46 == recordId)
		{
			headerFooter.DifferentOddEven = new BooleanValue().method_16(class61_0.ReadBool());
		}
		else if (ElementIds.byte_47 == recordId)
		{
			headerFooter.DifferentFirst = new BooleanValue().method_16(class61_0.ReadBool());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills PageLayout with up to three children, each read by its own handler through
	/// ReadSizedRecords: header/footer, margins and page setup. A repeated child id replaces the
	/// earlier child.
	/// </summary>
	private int ReadPageLayout(byte recordId, long length, PageLayout pageLayout)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_48 == recordId)
		{
			HeaderFooter element = new HeaderFooter();
			result = ReadSizedRecords(length, ReadHeaderFooter, element);
			pageLayout.HeaderFooter = element;
		}
		else if (ElementIds.byte_49 == recordId)
		{
			PageMargins element = new PageMargins();
			result = ReadSizedRecords(length, ReadPageMargins, element);
			pageLayout.PageMargins = element;
		}
		else if (ElementIds.byte_50 == recordId)
		{
			PageSetup element = new PageSetup();
			result = ReadSizedRecords(length, ReadPageSetup, element);
			pageLayout.PageSetup = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills ExternalData2. byte_51 nests a BooleanValue for AutoUpdate. byte_52 takes the whole
	/// record as Unicode text and passes it to ExternalRelation.method_14, whose result goes into
	/// Relation.
	/// </summary>
	private int ReadExternalData(byte recordId, long length, ExternalData2 externalData)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_51 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			externalData.AutoUpdate = element;
		}
		else if (ElementIds.byte_52 == recordId)
		{
			externalData.Relation = new ExternalRelation().method_14(class61_0.ReadUnicodeChars((int)length));
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_53 and hands it to SetFromByte; what each byte value means is left
	/// to DisplayBlanks. Other ids are skipped.
	/// </summary>
	private int ReadDisplayBlanks(byte recordId, long length, DisplayBlanks displayBlanks)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_53 == recordId)
		{
			displayBlanks.SetFromByte(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a LegendEntry. Index and the delete flag are nested value elements, txPr goes through
	/// ReadTextBody and extensions through ReadExtensionList. Each child is stored after its read,
	/// so a failing child is still attached.
	/// </summary>
	private int ReadLegendEntry(byte recordId, long length, LegendEntry entry)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_54 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			entry.Index = element;
		}
		else if (ElementIds.byte_55 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			entry.Delete = element;
		}
		else if (ElementIds.byte_56 == recordId)
		{
			TextBody element = new TextBody("c:txPr");
			result2 = ReadTextBody(0, length, element);
			entry.TextProperties = element;
		}
		else if (ElementIds.byte_57 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			entry.ExtensionList = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Reads a 32-bit integer for byte_58 into Value. This one handler serves every IdValue in the
	/// tree, including indexes, orders, point counts, axis ids and explosion amounts, so the
	/// value's meaning comes from the field it ends up in. A Success return assumes a four-byte
	/// payload.
	/// </summary>
	private int ReadIdValue(byte recordId, long length, IdValue idValue)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_58 == recordId)
		{
			idValue.Value = class61_0.ReadInt32();
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills an AnyExtension from two text records: byte_59 supplies AnyContent and byte_60 the
	/// Uri, each read as Unicode text of the full record length.
	/// </summary>
	private int ReadAnyExtension(byte recordId, long length, AnyExtension extension)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_59 == recordId)
		{
			extension.AnyContent = class61_0.ReadUnicodeChars((int)length);
		}
		else if (ElementIds.byte_60 == recordId)
		{
			extension.Uri = class61_0.ReadUnicodeChars((int)length);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_61 into the legend position through SetFromByte.
	/// </summary>
	private int ReadLegendPosition(byte recordId, long length, LegendPosition position)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_61 == recordId)
		{
			position.SetFromByte(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a Legend. Entries accumulate in Entries in stream order. Position, layout, overlay,
	/// shape and text properties and extensions are single fields that a later record would
	/// replace. The spPr branch attaches the object first and does not keep the read status, which
	/// is Success in every case.
	/// </summary>
	private int ReadLegend(byte recordId, long length, Legend legend)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_62 == recordId)
		{
			LegendPosition element = new LegendPosition();
			result2 = ReadSizedRecords(length, ReadLegendPosition, element);
			legend.Position = element;
		}
		else if (ElementIds.byte_63 == recordId)
		{
			LegendEntry element = new LegendEntry();
			result2 = ReadSizedRecords(length, ReadLegendEntry, element);
			legend.Entries.Add(element);
		}
		else if (ElementIds.byte_64 == recordId)
		{
			Layout2 element = new Layout2();
			result2 = ReadSizedRecords(length, ReadLayout, element);
			legend.Layout = element;
		}
		else if (ElementIds.byte_65 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			legend.Overlay = element;
		}
		else if (ElementIds.byte_66 == recordId)
		{
			legend.ShapeProperties = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, legend.ShapeProperties);
		}
		else if (ElementIds.byte_67 == recordId)
		{
			legend.TextProperties = new TextBody("c:txPr");
			result2 = ReadTextBody(0, length, legend.TextProperties);
		}
		else if (ElementIds.byte_68 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			legend.ExtensionList = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Fills a Layout2 with an optional ManualLayout and an extension list. Layout2 is shared by
	/// legends, titles, data labels, trendline labels, display-unit labels and the plot area.
	/// </summary>
	private int ReadLayout(byte recordId, long length, Layout2 layout)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_69 == recordId)
		{
			ManualLayout element = new ManualLayout();
			result = ReadSizedRecords(length, ReadManualLayout, element);
			layout.ManualLayout = element;
		}
		else if (ElementIds.byte_70 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			layout.ExtensionList = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a ManualLayout. byte_71 reads the layout target. byte_72 to byte_75 read four
	/// LayoutMode children into XMode, YMode, WMode and HMode, and byte_76 to byte_79 read four
	/// LayoutValue children into X, Y, W and H. Modes and values come in separate records, so
	/// either can be present without the other.
	/// </summary>
	private int ReadManualLayout(byte recordId, long length, ManualLayout manualLayout)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_71 == recordId)
		{
			LayoutTarget element = new LayoutTarget();
			result = ReadSizedRecords(length, ReadLayoutTarget, element);
			manualLayout.LayoutTarget = element;
		}
		else if (ElementIds.byte_72 == recordId)
		{
			LayoutMode element = new LayoutMode();
			result = ReadSizedRecords(length, ReadLayoutMode, element);
			manualLayout.XMode = element;
		}
		else if (ElementIds.byte_73 == recordId)
		{
			LayoutMode element = new LayoutMode();
			result = ReadSizedRecords(length, ReadLayoutMode, element);
			manualLayout.YMode = element;
		}
		else if (ElementIds.byte_74 == recordId)
		{
			LayoutMode element = new LayoutMode();
			result = ReadSizedRecords(length, ReadLayoutMode, element);
			manualLayout.WMode = element;
		}
		else if (ElementIds.byte_75 == recordId)
		{
			LayoutMode element = new LayoutMode();
			result = ReadSizedRecords(length, ReadLayoutMode, element);
			manualLayout.HMode = element;
		}
		else if (ElementIds.byte_76 == recordId)
		{
			LayoutValue element = new LayoutValue();
			result = ReadSizedRecords(length, ReadLayoutValue, element);
			manualLayout.X = element;
		}
		else if (ElementIds.byte_77 == recordId)
		{
			LayoutValue element = new LayoutValue();
			result = ReadSizedRecords(length, ReadLayoutValue, element);
			manualLayout.Y = element;
		}
		else if (ElementIds.byte_78 == recordId)
		{
			LayoutValue element = new LayoutValue();
			result = ReadSizedRecords(length, ReadLayoutValue, element);
			manualLayout.W = element;
		}
		else if (ElementIds.byte_79 == recordId)
		{
			LayoutValue element = new LayoutValue();
			result = ReadSizedRecords(length, ReadLayoutValue, element);
			manualLayout.H = element;
		}
		else if (ElementIds.byte_80 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			manualLayout.ExtensionList = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_81 into the LayoutTarget through SetFromByte.
	/// </summary>
	private int ReadLayoutTarget(byte recordId, long length, LayoutTarget layoutTarget)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_81 == recordId)
		{
			layoutTarget.SetFromByte(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_82 and passes it to SetMode.
	/// </summary>
	private int ReadLayoutMode(byte recordId, long length, LayoutMode layoutMode)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_82 == recordId)
		{
			layoutMode.SetMode(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one double for byte_83 and passes it to SetValue on the existing target; the return
	/// value is discarded here, unlike in ReadPageMargins. Scaling bounds, crossing values, split
	/// positions, trendline offsets and error bar values all arrive through this handler.
	/// </summary>
	private int ReadLayoutValue(byte recordId, long length, LayoutValue layoutValue)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_83 == recordId)
		{
			layoutValue.SetValue(class61_0.ReadDouble());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills DataTable2 with four border and outline flags, shape and text formatting, and
	/// extensions. The spPr branch does not keep its status; ReadShapeProperties returns Success in
	/// every case anyway.
	/// </summary>
	private int ReadDataTable(byte recordId, long length, DataTable2 dataTable)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_84 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			dataTable.ShowHorzBorder = element;
		}
		else if (ElementIds.byte_85 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			dataTable.ShowVertBorder = element;
		}
		else if (ElementIds.byte_86 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			dataTable.ShowOutline = element;
		}
		else if (ElementIds.byte_87 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			dataTable.ShowKeys = element;
		}
		else if (ElementIds.byte_88 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			dataTable.ShapeFormat = element;
		}
		else if (ElementIds.byte_89 == recordId)
		{
			TextBody element = new TextBody("c:txPr");
			result2 = ReadTextBody(0, length, element);
			dataTable.TextFormat = element;
		}
		else if (ElementIds.byte_90 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			dataTable.Extensions = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Fills an Axis2, which ReadPlotArea creates for byte_594 and tags with GainMode.Item2. It
	/// covers axis id, scaling, deletion, position, major and minor gridlines, title, number
	/// format, tick marks and label position, and shape and text formatting. It also covers the
	/// crossing axis id, how and where that axis crosses, two skip intervals and extensions. Each
	/// child is a fresh object stored after its nested read.
	/// </summary>
	private int ReadSeriesAxis(byte recordId, long length, Axis2 axis)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_91 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			axis.AxisId = element;
		}
		else if (ElementIds.byte_92 == recordId)
		{
			Scaling element = new Scaling();
			result2 = ReadSizedRecords(length, ReadScaling, element);
			axis.Scaling = element;
		}
		else if (ElementIds.byte_93 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			axis.Deleted = element;
		}
		else if (ElementIds.byte_94 == recordId)
		{
			AxisPosition element = new AxisPosition();
			result2 = ReadSizedRecords(length, ReadAxisPosition, element);
			axis.AxisPosition = element;
		}
		else if (ElementIds.byte_95 == recordId)
		{
			Gridlines element = new Gridlines();
			result2 = ReadSizedRecords(length, ReadGridlines, element);
			axis.MajorGridlines = element;
		}
		else if (ElementIds.byte_96 == recordId)
		{
			Gridlines element = new Gridlines();
			result2 = ReadSizedRecords(length, ReadGridlines, element);
			axis.MinorGridlines = element;
		}
		else if (ElementIds.byte_97 == recordId)
		{
			Title2 element = new Title2();
			result2 = ReadSizedRecords(length, ReadTitle, element);
			axis.Title = element;
		}
		else if (ElementIds.byte_98 == recordId)
		{
			NumberFormat2 element = new NumberFormat2();
			result2 = ReadSizedRecords(length, ReadNumberFormat, element);
			axis.NumberFormat = element;
		}
		else if (ElementIds.byte_99 == recordId)
		{
			TickMarkSetting element = new TickMarkSetting();
			result2 = ReadSizedRecords(length, ReadTickMark, element);
			axis.MajorTickMark = element;
		}
		else if (ElementIds.byte_100 == recordId)
		{
			TickMarkSetting element = new TickMarkSetting();
			result2 = ReadSizedRecords(length, ReadTickMark, element);
			axis.MinorTickMark = element;
		}
		else if (ElementIds.byte_101 == recordId)
		{
			TickLabelPositionSetting element = new TickLabelPositionSetting();
			result2 = ReadSizedRecords(length, ReadTickLabelPosition, element);
			axis.TickLabelPosition = element;
		}
		else if (ElementIds.byte_102 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			result2 = ReadShapeProperties(0, length, element);
			axis.ShapeFormat = element;
		}
		else if (ElementIds.byte_103 == recordId)
		{
			TextBody element = new TextBody("c:txPr");
			result2 = ReadTextBody(0, length, element);
			axis.TextFormat = element;
		}
		else if (ElementIds.byte_104 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			axis.CrossAxisId = element;
		}
		else if (ElementIds.byte_105 == recordId)
		{
			CrossesSetting element = new CrossesSetting();
			result2 = ReadSizedRecords(length, ReadCrosses, element);
			axis.Crosses = element;
		}
		else if (ElementIds.byte_106 == recordId)
		{
			LayoutValue element = new LayoutValue();
			result2 = ReadSizedRecords(length, ReadLayoutValue, element);
			axis.CrossesAt = element;
		}
		else if (ElementIds.byte_107 == recordId)
		{
			SkipInterval element = new SkipInterval();
			result2 = ReadSizedRecords(length, ReadSkipInterval, element);
			axis.TickLabelSkip = element;
		}
		else if (ElementIds.byte_108 == recordId)
		{
			SkipInterval element = new SkipInterval();
			result2 = ReadSizedRecords(length, ReadSkipInterval, element);
			axis.TickMarkSkip = element;
		}
		else if (ElementIds.byte_109 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			axis.Extensions = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Fills Scaling with an optional log base, orientation, maximum, minimum and extensions.
	/// Maximum and minimum are both LayoutValue children read by ReadLayoutValue.
	/// </summary>
	private int ReadScaling(byte recordId, long length, Scaling scaling)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_110 == recordId)
		{
			LogBase element = new LogBase();
			result = ReadSizedRecords(length, ReadLogBase, element);
			scaling.LogBase = element;
		}
		else if (ElementIds.byte_111 == recordId)
		{
			AxisOrientation element = new AxisOrientation();
			result = ReadSizedRecords(length, ReadAxisOrientation, element);
			scaling.Orientation = element;
		}
		else if (ElementIds.byte_112 == recordId)
		{
			LayoutValue element = new LayoutValue();
			result = ReadSizedRecords(length, ReadLayoutValue, element);
			scaling.Maximum = element;
		}
		else if (ElementIds.byte_113 == recordId)
		{
			LayoutValue element = new LayoutValue();
			result = ReadSizedRecords(length, ReadLayoutValue, element);
			scaling.Minimum = element;
		}
		else if (ElementIds.byte_114 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			scaling.Extensions = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one double for byte_115 and passes it to WithValue on the existing LogBase; the return
	/// value is not kept.
	/// </summary>
	private int ReadLogBase(byte recordId, long length, LogBase logBase)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_115 == recordId)
		{
			logBase.WithValue(class61_0.ReadDouble());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_116 into the orientation through SetOrientation.
	/// </summary>
	private int ReadAxisOrientation(byte recordId, long length, AxisOrientation orientation)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_116 == recordId)
		{
			orientation.SetOrientation(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_117 into the AxisPosition through SetPosition.
	/// </summary>
	private int ReadAxisPosition(byte recordId, long length, AxisPosition position)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_117 == recordId)
		{
			position.SetPosition(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Gridlines holds only shape properties. The same type and handler are reused for drop lines,
	/// high-low lines, series lines and one kind of DataLabels item. The method returns Success for
	/// byte_118 and Continue otherwise.
	/// </summary>
	private int ReadGridlines(byte recordId, long length, Gridlines gridlines)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_118 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			gridlines.ShapeFormat = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Fills a Title2 with text (rich or reference), layout, overlay flag, shape and text
	/// formatting, and extensions. The same handler serves the chart title and every axis title.
	/// </summary>
	private int ReadTitle(byte recordId, long length, Title2 title)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_119 == recordId)
		{
			TitleText element = new TitleText();
			result2 = ReadSizedRecords(length, ReadTitleText, element);
			title.Text = element;
		}
		else if (ElementIds.byte_120 == recordId)
		{
			Layout2 element = new Layout2();
			result2 = ReadSizedRecords(length, ReadLayout, element);
			title.Layout = element;
		}
		else if (ElementIds.byte_121 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			title.Overlay = element;
		}
		else if (ElementIds.byte_122 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			title.ShapeFormat = element;
		}
		else if (ElementIds.byte_123 == recordId)
		{
			TextBody element = new TextBody("c:txPr");
			result2 = ReadTextBody(0, length, element);
			title.TextFormat = element;
		}
		else if (ElementIds.byte_124 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			title.Extensions = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Fills a TitleText from one of two forms. byte_125 drops one byte and lets a TextBody named
	/// "c:rich" read itself. There is no seek afterwards, so the outer loop stays aligned only if
	/// ReadBinary consumes the rest of the record. byte_126 reads a StringReference. Both forms can
	/// be present, and each is kept in its own field.
	/// </summary>
	private int ReadTitleText(byte recordId, long length, TitleText titleText)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_125 == recordId)
		{
			class61_0.ReadByte();
			titleText.RichText = new TextBody("c:rich");
			titleText.RichText.ReadBinary(class61_0);
		}
		else if (ElementIds.byte_126 == recordId)
		{
			StringReference element = new StringReference();
			result2 = ReadSizedRecords(length, ReadStringReference, element);
			titleText.Reference = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Fills a StringReference. byte_127 takes the formula as Unicode text over the whole record,
	/// byte_128 reads the cached values and byte_129 the extensions.
	/// </summary>
	private int ReadStringReference(byte recordId, long length, StringReference reference)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_127 == recordId)
		{
			reference.Formula = class61_0.ReadUnicodeChars((int)length);
		}
		else if (ElementIds.byte_128 == recordId)
		{
			StringCache element = new StringCache();
			result = ReadSizedRecords(length, ReadStringCache, element);
			reference.Cache = element;
		}
		else if (ElementIds.byte_129 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			reference.Extensions = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a StringCache. byte_130 gives the point count as an IdValue, each byte_131 appends a
	/// NumericPoint to Points in stream order, and byte_132 reads extensions. The count is stored
	/// as read and is not compared with the number of points.
	/// </summary>
	private int ReadStringCache(byte recordId, long length, StringCache cache)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_130 == recordId)
		{
			IdValue element = new IdValue();
			result = ReadSizedRecords(length, ReadIdValue, element);
			cache.PointCount = element;
		}
		else if (ElementIds.byte_131 == recordId)
		{
			NumericPoint element = new NumericPoint();
			result = ReadSizedRecords(length, ReadNumericPoint, element);
			cache.Points.Add(element);
		}
		else if (ElementIds.byte_132 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			cache.Extensions = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a NumericPoint: byte_133 reads the point text over the full record, and byte_134 reads
	/// the 32-bit index.
	/// </summary>
	private int ReadNumericPoint(byte recordId, long length, NumericPoint point)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_133 == recordId)
		{
			point.PointText = class61_0.ReadUnicodeChars((int)length);
		}
		else if (ElementIds.byte_134 == recordId)
		{
			point.PointIndex = class61_0.ReadInt32();
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills NumberFormat2. byte_135 reads the format code as text. byte_136 sets SourceLinked
	/// directly from ReadBool, not through a BooleanValue wrapper.
	/// </summary>
	private int ReadNumberFormat(byte recordId, long length, NumberFormat2 numberFormat)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_135 == recordId)
		{
			numberFormat.FormatCode = class61_0.ReadUnicodeChars((int)length);
		}
		else if (ElementIds.byte_136 == recordId)
		{
			numberFormat.SourceLinked = class61_0.ReadBool();
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_137 and passes it to SetTickMark; used for both major and minor tick
	/// marks on every axis kind.
	/// </summary>
	private int ReadTickMark(byte recordId, long length, TickMarkSetting tickMark)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_137 == recordId)
		{
			tickMark.SetTickMark(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_138 and passes it to SetLabelPosition.
	/// </summary>
	private int ReadTickLabelPosition(byte recordId, long length, TickLabelPositionSetting labelPosition)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_138 == recordId)
		{
			labelPosition.SetLabelPosition(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_139 and passes it to SetCrossesMode.
	/// </summary>
	private int ReadCrosses(byte recordId, long length, CrossesSetting crosses)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_139 == recordId)
		{
			crosses.SetCrossesMode(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads a 32-bit integer for byte_140 and passes it to SetValue; used for both tick label and
	/// tick mark skips.
	/// </summary>
	private int ReadSkipInterval(byte recordId, long length, SkipInterval skipInterval)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_140 == recordId)
		{
			skipInterval.SetValue(class61_0.ReadInt32());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_141 and passes it to SetTimeUnit; used for the base, major and minor
	/// time units of ChartAxis2.
	/// </summary>
	private int ReadTimeUnit(byte recordId, long length, TimeUnitSetting timeUnit)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_141 == recordId)
		{
			timeUnit.SetTimeUnit(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a ChartAxis2, which ReadPlotArea creates for byte_593 and tags with GainMode.Item1.
	/// Besides the members it shares with the other axis readers, it reads an auto flag, a label
	/// offset and a base time unit. It also reads major and minor units, each paired with its own
	/// time unit. Children are stored after their nested read, so a failure still leaves the
	/// partial child in place.
	/// </summary>
	private int ReadDateAxis(byte recordId, long length, ChartAxis2 axis)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_142 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			axis.AxisId = element;
		}
		else if (ElementIds.byte_143 == recordId)
		{
			Scaling element = new Scaling();
			result2 = ReadSizedRecords(length, ReadScaling, element);
			axis.Scaling = element;
		}
		else if (ElementIds.byte_144 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			axis.Delete = element;
		}
		else if (ElementIds.byte_145 == recordId)
		{
			AxisPosition element = new AxisPosition();
			result2 = ReadSizedRecords(length, ReadAxisPosition, element);
			axis.AxisPosition = element;
		}
		else if (ElementIds.byte_146 == recordId)
		{
			Gridlines element = new Gridlines();
			result2 = ReadSizedRecords(length, ReadGridlines, element);
			axis.MajorGridlines = element;
		}
		else if (ElementIds.byte_147 == recordId)
		{
			Gridlines element = new Gridlines();
			result2 = ReadSizedRecords(length, ReadGridlines, element);
			axis.MinorGridlines = element;
		}
		else if (ElementIds.byte_148 == recordId)
		{
			Title2 element = new Title2();
			result2 = ReadSizedRecords(length, ReadTitle, element);
			axis.Title = element;
		}
		else if (ElementIds.byte_149 == recordId)
		{
			NumberFormat2 element = new NumberFormat2();
			result2 = ReadSizedRecords(length, ReadNumberFormat, element);
			axis.NumFormat = element;
		}
		else if (ElementIds.byte_150 == recordId)
		{
			TickMarkSetting element = new TickMarkSetting();
			result2 = ReadSizedRecords(length, ReadTickMark, element);
			axis.MajorTickMark = element;
		}
		else if (ElementIds.byte_151 == recordId)
		{
			TickMarkSetting element = new TickMarkSetting();
			result2 = ReadSizedRecords(length, ReadTickMark, element);
			axis.MinorTickMark = element;
		}
		else if (ElementIds.byte_152 == recordId)
		{
			TickLabelPositionSetting element = new TickLabelPositionSetting();
			result2 = ReadSizedRecords(length, ReadTickLabelPosition, element);
			axis.TickLabelPosition = element;
		}
		else if (ElementIds.byte_153 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			axis.ShapeProperties = element;
		}
		else if (ElementIds.byte_154 == recordId)
		{
			TextBody element = new TextBody("c:txPr");
			result2 = ReadTextBody(0, length, element);
			axis.TextProperties = element;
		}
		else if (ElementIds.byte_155 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			axis.CrossAxisId = element;
		}
		else if (ElementIds.byte_156 == recordId)
		{
			CrossesSetting element = new CrossesSetting();
			result2 = ReadSizedRecords(length, ReadCrosses, element);
			axis.Crosses = element;
		}
		else if (ElementIds.byte_157 == recordId)
		{
			LayoutValue element = new LayoutValue();
			result2 = ReadSizedRecords(length, ReadLayoutValue, element);
			axis.CrossesAt = element;
		}
		else if (ElementIds.byte_158 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			axis.Auto = element;
		}
		else if (ElementIds.byte_159 == recordId)
		{
			LabelOffset element = new LabelOffset();
			result2 = ReadSizedRecords(length, ReadLabelOffset, element);
			axis.LabelOffsetValue = element;
		}
		else if (ElementIds.byte_160 == recordId)
		{
			TimeUnitSetting element = new TimeUnitSetting();
			result2 = ReadSizedRecords(length, ReadTimeUnit, element);
			axis.BaseTimeUnit = element;
		}
		else if (ElementIds.byte_161 == recordId)
		{
			AxisUnitValue element = new AxisUnitValue();
			result2 = ReadSizedRecords(length, ReadAxisUnit, element);
			axis.MajorUnit = element;
		}
		else if (ElementIds.byte_162 == recordId)
		{
			TimeUnitSetting element = new TimeUnitSetting();
			result2 = ReadSizedRecords(length, ReadTimeUnit, element);
			axis.MajorTimeUnit = element;
		}
		else if (ElementIds.byte_163 == recordId)
		{
			AxisUnitValue element = new AxisUnitValue();
			result2 = ReadSizedRecords(length, ReadAxisUnit, element);
			axis.MinorUnit = element;
		}
		else if (ElementIds.byte_164 == recordId)
		{
			TimeUnitSetting element = new TimeUnitSetting();
			result2 = ReadSizedRecords(length, ReadTimeUnit, element);
			axis.MinorTimeUnit = element;
		}
		else if (ElementIds.byte_165 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			axis.ExtensionList = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Reads the offset for byte_166 as Unicode text of the record length; it is kept as a string,
	/// not parsed.
	/// </summary>
	private int ReadLabelOffset(byte recordId, long length, LabelOffset labelOffset)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_166 == recordId)
		{
			labelOffset.Value = class61_0.ReadUnicodeChars((int)length);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one double for byte_167 and passes it to SetNumericValue.
	/// </summary>
	private int ReadAxisUnit(byte recordId, long length, AxisUnitValue unitValue)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_167 == recordId)
		{
			unitValue.SetNumericValue(class61_0.ReadDouble());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_168 and passes it to SetAlignment.
	/// </summary>
	private int ReadLabelAlignment(byte recordId, long length, LabelAlignmentSetting alignment)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_168 == recordId)
		{
			alignment.SetAlignment(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a CategoryAxis, which ReadPlotArea creates for byte_592 and tags with GainMode.Item0.
	/// It has the common axis members under different property names. It also reads an auto flag,
	/// label alignment, label offset, label and mark skips, and a no-multi-level-labels flag.
	/// </summary>
	private int ReadCategoryAxis(byte recordId, long length, CategoryAxis axis)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_169 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			axis.AxisIdentifier = element;
		}
		else if (ElementIds.byte_170 == recordId)
		{
			Scaling element = new Scaling();
			result2 = ReadSizedRecords(length, ReadScaling, element);
			axis.ScalingSettings = element;
		}
		else if (ElementIds.byte_171 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			axis.Deleted = element;
		}
		else if (ElementIds.byte_172 == recordId)
		{
			AxisPosition element = new AxisPosition();
			result2 = ReadSizedRecords(length, ReadAxisPosition, element);
			axis.Position = element;
		}
		else if (ElementIds.byte_173 == recordId)
		{
			Gridlines element = new Gridlines();
			result2 = ReadSizedRecords(length, ReadGridlines, element);
			axis.MajorGridlines = element;
		}
		else if (ElementIds.byte_174 == recordId)
		{
			Gridlines element = new Gridlines();
			result2 = ReadSizedRecords(length, ReadGridlines, element);
			axis.MinorGridlines = element;
		}
		else if (ElementIds.byte_175 == recordId)
		{
			Title2 element = new Title2();
			result2 = ReadSizedRecords(length, ReadTitle, element);
			axis.AxisTitle = element;
		}
		else if (ElementIds.byte_176 == recordId)
		{
			NumberFormat2 element = new NumberFormat2();
			result2 = ReadSizedRecords(length, ReadNumberFormat, element);
			axis.Format = element;
		}
		else if (ElementIds.byte_177 == recordId)
		{
			TickMarkSetting element = new TickMarkSetting();
			result2 = ReadSizedRecords(length, ReadTickMark, element);
			axis.MajorTickMarks = element;
		}
		else if (ElementIds.byte_178 == recordId)
		{
			TickMarkSetting element = new TickMarkSetting();
			result2 = ReadSizedRecords(length, ReadTickMark, element);
			axis.MinorTickMarks = element;
		}
		else if (ElementIds.byte_179 == recordId)
		{
			TickLabelPositionSetting element = new TickLabelPositionSetting();
			result2 = ReadSizedRecords(length, ReadTickLabelPosition, element);
			axis.LabelPosition = element;
		}
		else if (ElementIds.byte_180 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			axis.Shape = element;
		}
		else if (ElementIds.byte_181 == recordId)
		{
			TextBody element = new TextBody("c:txPr");
			result2 = ReadTextBody(0, length, element);
			axis.TextSettings = element;
		}
		else if (ElementIds.byte_182 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			axis.CrossingAxis = element;
		}
		else if (ElementIds.byte_183 == recordId)
		{
			CrossesSetting element = new CrossesSetting();
			result2 = ReadSizedRecords(length, ReadCrosses, element);
			axis.CrossingBehavior = element;
		}
		else if (ElementIds.byte_184 == recordId)
		{
			LayoutValue element = new LayoutValue();
			result2 = ReadSizedRecords(length, ReadLayoutValue, element);
			axis.CrossingValue = element;
		}
		else if (ElementIds.byte_185 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			axis.AutoSetting = element;
		}
		else if (ElementIds.byte_186 == recordId)
		{
			LabelAlignmentSetting element = new LabelAlignmentSetting();
			result2 = ReadSizedRecords(length, ReadLabelAlignment, element);
			axis.LabelAlign = element;
		}
		else if (ElementIds.byte_187 == recordId)
		{
			LabelOffset element = new LabelOffset();
			result2 = ReadSizedRecords(length, ReadLabelOffset, element);
			axis.LabelDistance = element;
		}
		else if (ElementIds.byte_188 == recordId)
		{
			SkipInterval element = new SkipInterval();
			result2 = ReadSizedRecords(length, ReadSkipInterval, element);
			axis.LabelSkip = element;
		}
		else if (ElementIds.byte_189 == recordId)
		{
			SkipInterval element = new SkipInterval();
			result2 = ReadSizedRecords(length, ReadSkipInterval, element);
			axis.MarkSkip = element;
		}
		else if (ElementIds.byte_190 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			axis.NoMultiLevelLabels = element;
		}
		else if (ElementIds.byte_191 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			axis.Extensions = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Fills a DisplayUnitsLabel with layout, title-style text, and shape and text formatting.
	/// </summary>
	private int ReadDisplayUnitsLabel(byte recordId, long length, DisplayUnitsLabel label)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_192 == recordId)
		{
			Layout2 element = new Layout2();
			result2 = ReadSizedRecords(length, ReadLayout, element);
			label.LayoutSettings = element;
		}
		else if (ElementIds.byte_193 == recordId)
		{
			TitleText element = new TitleText();
			result2 = ReadSizedRecords(length, ReadTitleText, element);
			label.TextContent = element;
		}
		else if (ElementIds.byte_194 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			label.Shape = element;
		}
		else if (ElementIds.byte_195 == recordId)
		{
			TextBody element = new TextBody("c:txPr");
			result2 = ReadTextBody(0, length, element);
			label.TextSettings = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Reads one byte for byte_196 and passes it to SetValue on the BuiltInUnit.
	/// </summary>
	private int ReadBuiltInUnit(byte recordId, long length, BuiltInUnit unit)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_196 == recordId)
		{
			unit.SetValue(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills DisplayUnits. byte_197 reads a built-in unit, byte_198 a custom unit as a LayoutValue,
	/// byte_199 a label and byte_200 extensions. Nothing here stops both a built-in and a custom
	/// unit from being set if both records appear.
	/// </summary>
	private int ReadDisplayUnits(byte recordId, long length, DisplayUnits displayUnits)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_197 == recordId)
		{
			BuiltInUnit element = new BuiltInUnit();
			result = ReadSizedRecords(length, ReadBuiltInUnit, element);
			displayUnits.BuiltInUnitSetting = element;
		}
		else if (ElementIds.byte_198 == recordId)
		{
			LayoutValue element = new LayoutValue();
			result = ReadSizedRecords(length, ReadLayoutValue, element);
			displayUnits.CustomUnit = element;
		}
		else if (ElementIds.byte_199 == recordId)
		{
			DisplayUnitsLabel element = new DisplayUnitsLabel();
			result = ReadSizedRecords(length, ReadDisplayUnitsLabel, element);
			displayUnits.Label = element;
		}
		else if (ElementIds.byte_200 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			displayUnits.Extensions = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_201 and passes it to SetValue on CrossBetween.
	/// </summary>
	private int ReadCrossBetween(byte recordId, long length, CrossBetween crossBetween)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_201 == recordId)
		{
			crossBetween.SetValue(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a ValueAxis, which ReadPlotArea creates for byte_595 and tags with GainMode.Item3. It
	/// has the common axis members plus a cross-between setting, major and minor units and display
	/// units. It has no label skips and no time units.
	/// </summary>
	private int ReadValueAxis(byte recordId, long length, ValueAxis axis)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_202 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			axis.AxisIdentifier = element;
		}
		else if (ElementIds.byte_203 == recordId)
		{
			Scaling element = new Scaling();
			result2 = ReadSizedRecords(length, ReadScaling, element);
			axis.ScalingSettings = element;
		}
		else if (ElementIds.byte_204 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			axis.Deleted = element;
		}
		else if (ElementIds.byte_205 == recordId)
		{
			AxisPosition element = new AxisPosition();
			result2 = ReadSizedRecords(length, ReadAxisPosition, element);
			axis.Position = element;
		}
		else if (ElementIds.byte_206 == recordId)
		{
			Gridlines element = new Gridlines();
			result2 = ReadSizedRecords(length, ReadGridlines, element);
			axis.MajorGridlines = element;
		}
		else if (ElementIds.byte_207 == recordId)
		{
			Gridlines element = new Gridlines();
			result2 = ReadSizedRecords(length, ReadGridlines, element);
			axis.MinorGridlines = element;
		}
		else if (ElementIds.byte_208 == recordId)
		{
			Title2 element = new Title2();
			result2 = ReadSizedRecords(length, ReadTitle, element);
			axis.AxisTitle = element;
		}
		else if (ElementIds.byte_209 == recordId)
		{
			NumberFormat2 element = new NumberFormat2();
			result2 = ReadSizedRecords(length, ReadNumberFormat, element);
			axis.Format = element;
		}
		else if (ElementIds.byte_210 == recordId)
		{
			TickMarkSetting element = new TickMarkSetting();
			result2 = ReadSizedRecords(length, ReadTickMark, element);
			axis.MajorTickMarks = element;
		}
		else if (ElementIds.byte_211 == recordId)
		{
			TickMarkSetting element = new TickMarkSetting();
			result2 = ReadSizedRecords(length, ReadTickMark, element);
			axis.MinorTickMarks = element;
		}
		else if (ElementIds.byte_212 == recordId)
		{
			TickLabelPositionSetting element = new TickLabelPositionSetting();
			result2 = ReadSizedRecords(length, ReadTickLabelPosition, element);
			axis.LabelPosition = element;
		}
		else if (ElementIds.byte_213 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			axis.Shape = element;
		}
		else if (ElementIds.byte_214 == recordId)
		{
			TextBody element = new TextBody("c:txPr");
			result2 = ReadTextBody(0, length, element);
			axis.TextSettings = element;
		}
		else if (ElementIds.byte_215 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			axis.CrossingAxis = element;
		}
		else if (ElementIds.byte_216 == recordId)
		{
			CrossesSetting element = new CrossesSetting();
			result2 = ReadSizedRecords(length, ReadCrosses, element);
			axis.CrossingBehavior = element;
		}
		else if (ElementIds.byte_217 == recordId)
		{
			LayoutValue element = new LayoutValue();
			result2 = ReadSizedRecords(length, ReadLayoutValue, element);
			axis.CrossingValue = element;
		}
		else if (ElementIds.byte_218 == recordId)
		{
			CrossBetween element = new CrossBetween();
			result2 = ReadSizedRecords(length, ReadCrossBetween, element);
			axis.CrossBetweenSetting = element;
		}
		else if (ElementIds.byte_219 == recordId)
		{
			AxisUnitValue element = new AxisUnitValue();
			result2 = ReadSizedRecords(length, ReadAxisUnit, element);
			axis.MajorUnit = element;
		}
		else if (ElementIds.byte_220 == recordId)
		{
			AxisUnitValue element = new AxisUnitValue();
			result2 = ReadSizedRecords(length, ReadAxisUnit, element);
			axis.MinorUnit = element;
		}
		else if (ElementIds.byte_221 == recordId)
		{
			DisplayUnits element = new DisplayUnits();
			result2 = ReadSizedRecords(length, ReadDisplayUnits, element);
			axis.DisplayUnitsSetting = element;
		}
		else if (ElementIds.byte_222 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			axis.Extensions = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Reads one byte for byte_223 and passes it to SetValue.
	/// </summary>
	private int ReadBubbleSizeRepresents(byte recordId, long length, BubbleSizeRepresents sizeRepresents)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_223 == recordId)
		{
			sizeRepresents.SetValue(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads the bubble scale for byte_224 as Unicode text of the record length and keeps it as a
	/// string.
	/// </summary>
	private int ReadBubbleScale(byte recordId, long length, BubbleScale bubbleScale)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_224 == recordId)
		{
			bubbleScale.Value = class61_0.ReadUnicodeChars((int)length);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a BubbleSeries. DataPoints, Trendlines and ErrorBarList collect every matching record
	/// in stream order; the other members are single fields. XValues is read as a CategorySource,
	/// while YValues and BubbleSize are ErrorAmount containers filled by ReadNumericSource.
	/// </summary>
	private int ReadBubbleSeries(byte recordId, long length, BubbleSeries series)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_225 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			series.Index = element;
		}
		else if (ElementIds.byte_226 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			series.Order = element;
		}
		else if (ElementIds.byte_227 == recordId)
		{
			SeriesText element = new SeriesText();
			result2 = ReadSizedRecords(length, ReadSeriesText, element);
			series.Text = element;
		}
		else if (ElementIds.byte_228 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			series.ShapeProperties = element;
		}
		else if (ElementIds.byte_229 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			series.InvertIfNegative = element;
		}
		else if (ElementIds.byte_230 == recordId)
		{
			DataPoint3 element = new DataPoint3();
			result2 = ReadSizedRecords(length, ReadDataPoint, element);
			series.DataPoints.Add(element);
		}
		else if (ElementIds.byte_231 == recordId)
		{
			DataLabels element = new DataLabels();
			result2 = ReadSizedRecords(length, ReadDataLabels, element);
			series.DataLabels = element;
		}
		else if (ElementIds.byte_232 == recordId)
		{
			Trendline element = new Trendline();
			result2 = ReadSizedRecords(length, ReadTrendline, element);
			series.Trendlines.Add(element);
		}
		else if (ElementIds.byte_233 == recordId)
		{
			ErrorBars element = new ErrorBars();
			result2 = ReadSizedRecords(length, ReadErrorBars, element);
			series.ErrorBarList.Add(element);
		}
		else if (ElementIds.byte_234 == recordId)
		{
			CategorySource element = new CategorySource();
			result2 = ReadSizedRecords(length, ReadCategorySource, element);
			series.XValues = element;
		}
		else if (ElementIds.byte_235 == recordId)
		{
			ErrorAmount element = new ErrorAmount();
			result2 = ReadSizedRecords(length, ReadNumericSource, element);
			series.YValues = element;
		}
		else if (ElementIds.byte_236 == recordId)
		{
			ErrorAmount element = new ErrorAmount();
			result2 = ReadSizedRecords(length, ReadNumericSource, element);
			series.BubbleSize = element;
		}
		else if (ElementIds.byte_237 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			series.Bubble3D = element;
		}
		else if (ElementIds.byte_238 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			series.ExtensionList = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Fills SeriesText from either a StringReference (byte_239) or literal text over the full
	/// record (byte_240). Both can be set if both records appear.
	/// </summary>
	private int ReadSeriesText(byte recordId, long length, SeriesText seriesText)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_239 == recordId)
		{
			StringReference element = new StringReference();
			result = ReadSizedRecords(length, ReadStringReference, element);
			seriesText.StringRef = element;
		}
		else if (ElementIds.byte_240 == recordId)
		{
			seriesText.Value = class61_0.ReadUnicodeChars((int)length);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a DataPoint3 with index, invert flag, marker, bubble-3D flag, explosion as an IdValue,
	/// shape properties, picture options and extensions. It is shared by bubble, pie, bar, scatter,
	/// radar, line and area series.
	/// </summary>
	private int ReadDataPoint(byte recordId, long length, DataPoint3 dataPoint)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_241 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			dataPoint.Index = element;
		}
		else if (ElementIds.byte_242 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			dataPoint.InvertIfNegative = element;
		}
		else if (ElementIds.byte_243 == recordId)
		{
			Marker element = new Marker();
			result2 = ReadSizedRecords(length, ReadMarker, element);
			dataPoint.Marker = element;
		}
		else if (ElementIds.byte_244 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			dataPoint.Bubble3D = element;
		}
		else if (ElementIds.byte_245 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			dataPoint.Explosion = element;
		}
		else if (ElementIds.byte_246 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			dataPoint.ShapeProperties = element;
		}
		else if (ElementIds.byte_247 == recordId)
		{
			PictureOptions element = new PictureOptions();
			result2 = ReadSizedRecords(length, ReadPictureOptions, element);
			dataPoint.PictureOptions = element;
		}
		else if (ElementIds.byte_248 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			dataPoint.ExtensionList = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Fills a Marker with symbol, size, shape properties and extensions. It is shared by data
	/// points, by scatter, radar and line series, and by pivot formats.
	/// </summary>
	private int ReadMarker(byte recordId, long length, Marker marker)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_249 == recordId)
		{
			MarkerSymbol element = new MarkerSymbol();
			result2 = ReadSizedRecords(length, ReadMarkerSymbol, element);
			marker.Symbol = element;
		}
		else if (ElementIds.byte_250 == recordId)
		{
			MarkerSize element = new MarkerSize();
			result2 = ReadSizedRecords(length, ReadMarkerSize, element);
			marker.Size = element;
		}
		else if (ElementIds.byte_251 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			marker.ShapeProperties = element;
		}
		else if (ElementIds.byte_252 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			marker.ExtensionList = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Reads one byte for byte_253 and passes it to SetSymbol.
	/// </summary>
	private int ReadMarkerSymbol(byte recordId, long length, MarkerSymbol symbol)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_253 == recordId)
		{
			symbol.SetSymbol(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_254 and passes it to SetSize, so the stored size is limited to 0 to
	/// 255.
	/// </summary>
	private int ReadMarkerSize(byte recordId, long length, MarkerSize size)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_254 == recordId)
		{
			size.SetSize(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills PictureOptions with three BooleanValue flags for front, sides and end, a picture
	/// format and a stack unit.
	/// </summary>
	private int ReadPictureOptions(byte recordId, long length, PictureOptions options)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_255 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			options.ApplyToFront = element;
		}
		else if (ElementIds.byte_256 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			options.ApplyToSides = element;
		}
		else if (ElementIds.byte_257 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			options.ApplyToEnd = element;
		}
		else if (ElementIds.byte_258 == recordId)
		{
			PictureFormat element = new PictureFormat();
			result = ReadSizedRecords(length, ReadPictureFormat, element);
			options.PictureFormat = element;
		}
		else if (ElementIds.byte_259 == recordId)
		{
			PictureStackUnit element = new PictureStackUnit();
			result = ReadSizedRecords(length, ReadPictureStackUnit, element);
			options.PictureStackUnit = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_260 and passes it to SetFormat.
	/// </summary>
	private int ReadPictureFormat(byte recordId, long length, PictureFormat format)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_260 == recordId)
		{
			format.SetFormat(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one double for byte_261 and passes it to SetStackUnit.
	/// </summary>
	private int ReadPictureStackUnit(byte recordId, long length, PictureStackUnit stackUnit)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_261 == recordId)
		{
			stackUnit.SetStackUnit(class61_0.ReadDouble());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills DataLabels. Per-point labels (byte_262) go to Labels. Every other setting is appended
	/// to two parallel lists: Kinds gets a DataLabelsKind tag and Items the value at the same
	/// index, so code reading Items relies on the tag to know each entry's type. Example: byte_264
	/// then byte_268 give Kinds [const_0, const_4] and Items [DataLabelPosition, string]. A
	/// repeated setting appends again rather than replacing; extensions go to ExtLst.
	/// </summary>
	private int ReadDataLabels(byte recordId, long length, DataLabels labels)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_262 == recordId)
		{
			DataLabel3 element = new DataLabel3();
			result2 = ReadSizedRecords(length, ReadDataLabel, element);
			// Per-point labels stay out of the Kinds/Items pairing.
			labels.Labels.Add(element);
		}
		else if (ElementIds.byte_264 == recordId)
		{
			DataLabelPosition element = new DataLabelPosition();
			result2 = ReadSizedRecords(length, ReadDataLabelPosition, element);
			labels.Kinds.Add(DataLabelsKind.const_0);
			// Both adds follow the nested read, so even a failed read keeps the two lists the same
			// length.
			labels.Items.Add(element);
		}
		else if (ElementIds.byte_265 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			labels.Kinds.Add(DataLabelsKind.const_1);
			labels.Items.Add(element);
		}
		else if (ElementIds.byte_266 == recordId)
		{
			Gridlines element = new Gridlines();
			result2 = ReadSizedRecords(length, ReadGridlines, element);
			labels.Kinds.Add(DataLabelsKind.const_2);
			labels.Items.Add(element);
		}
		else if (ElementIds.byte_267 == recordId)
		{
			NumberFormat2 element = new NumberFormat2();
			result2 = ReadSizedRecords(length, ReadNumberFormat, element);
			labels.Kinds.Add(DataLabelsKind.const_3);
			labels.Items.Add(element);
		}
		else if (ElementIds.byte_268 == recordId)
		{
			// This entry is stored in Items as a plain string, not as an element object.
			string item = class61_0.ReadUnicodeChars((int)length);
			labels.Kinds.Add(DataLabelsKind.const_4);
			labels.Items.Add(item);
		}
		else if (ElementIds.byte_269 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			labels.Kinds.Add(DataLabelsKind.const_5);
			labels.Items.Add(element);
		}
		else if (ElementIds.byte_270 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			labels.Kinds.Add(DataLabelsKind.const_6);
			labels.Items.Add(element);
		}
		else if (ElementIds.byte_271 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			labels.Kinds.Add(DataLabelsKind.const_7);
			labels.Items.Add(element);
		}
		else if (ElementIds.byte_272 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			labels.Kinds.Add(DataLabelsKind.const_8);
			labels.Items.Add(element);
		}
		else if (ElementIds.byte_273 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			labels.Kinds.Add(DataLabelsKind.const_9);
			labels.Items.Add(element);
		}
		else if (ElementIds.byte_274 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			labels.Kinds.Add(DataLabelsKind.const_10);
			labels.Items.Add(element);
		}
		else if (ElementIds.byte_275 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			// Items is added before Kinds here, the reverse of the neighbouring branches. Both
			// adds still run in this branch, so the index pairing holds.
			labels.Items.Add(element);
			labels.Kinds.Add(DataLabelsKind.const_11);
		}
		else if (ElementIds.byte_276 == recordId)
		{
			// The kind tag is added before the read; this branch still adds exactly one entry to
			// each list.
			labels.Kinds.Add(DataLabelsKind.const_12);
			ShapeProperties element = new ShapeProperties("c:spPr");
			result2 = ReadShapeProperties(0, length, element);
			labels.Items.Add(element);
		}
		else if (ElementIds.byte_277 == recordId)
		{
			labels.Kinds.Add(DataLabelsKind.const_13);
			TextBody element = new TextBody("c:txPr");
			result2 = ReadTextBody(0, length, element);
			labels.Items.Add(element);
		}
		else if (ElementIds.byte_278 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			labels.ExtLst = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Fills one DataLabel3 the way ReadDataLabels fills its shared settings. Index is a single
	/// field, and each other setting appends a DataLabelKind tag to Kinds and its value to Items at
	/// the same index. Unlike DataLabels it accepts a layout (byte_283) and title-style text
	/// (byte_293), has no gridlines entry and no nested per-point labels.
	/// </summary>
	private int ReadDataLabel(byte recordId, long length, DataLabel3 label)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_279 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			label.Index = element;
		}
		else if (ElementIds.byte_281 == recordId)
		{
			DataLabelPosition element = new DataLabelPosition();
			result2 = ReadSizedRecords(length, ReadDataLabelPosition, element);
			label.Kinds.Add(DataLabelKind.const_0);
			label.Items.Add(element);
		}
		else if (ElementIds.byte_282 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			label.Kinds.Add(DataLabelKind.const_1);
			label.Items.Add(element);
		}
		else if (ElementIds.byte_283 == recordId)
		{
			Layout2 element = new Layout2();
			result2 = ReadSizedRecords(length, ReadLayout, element);
			label.Kinds.Add(DataLabelKind.const_2);
			label.Items.Add(element);
		}
		else if (ElementIds.byte_284 == recordId)
		{
			NumberFormat2 element = new NumberFormat2();
			result2 = ReadSizedRecords(length, ReadNumberFormat, element);
			label.Kinds.Add(DataLabelKind.const_3);
			label.Items.Add(element);
		}
		else if (ElementIds.byte_285 == recordId)
		{
			string item = class61_0.ReadUnicodeChars((int)length);
			label.Kinds.Add(DataLabelKind.const_4);
			label.Items.Add(item);
		}
		else if (ElementIds.byte_286 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			label.Kinds.Add(DataLabelKind.const_5);
			label.Items.Add(element);
		}
		else if (ElementIds.byte_287 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			label.Kinds.Add(DataLabelKind.const_6);
			label.Items.Add(element);
		}
		else if (ElementIds.byte_288 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			label.Kinds.Add(DataLabelKind.const_7);
			label.Items.Add(element);
		}
		else if (ElementIds.byte_289 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			label.Kinds.Add(DataLabelKind.const_8);
			label.Items.Add(element);
		}
		else if (ElementIds.byte_290 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			label.Kinds.Add(DataLabelKind.const_9);
			label.Items.Add(element);
		}
		else if (ElementIds.byte_291 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			label.Kinds.Add(DataLabelKind.const_10);
			label.Items.Add(element);
		}
		else if (ElementIds.byte_292 == recordId)
		{
			label.Kinds.Add(DataLabelKind.const_11);
			ShapeProperties element = new ShapeProperties("c:spPr");
			result2 = ReadShapeProperties(0, length, element);
			label.Items.Add(element);
		}
		else if (ElementIds.byte_293 == recordId)
		{
			TitleText element = new TitleText();
			result2 = ReadSizedRecords(length, ReadTitleText, element);
			label.Kinds.Add(DataLabelKind.const_12);
			label.Items.Add(element);
		}
		else if (ElementIds.byte_294 == recordId)
		{
			label.Kinds.Add(DataLabelKind.const_13);
			TextBody element = new TextBody("c:txPr");
			result2 = ReadTextBody(0, length, element);
			label.Items.Add(element);
		}
		else if (ElementIds.byte_295 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			label.ExtLst = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Reads one byte for byte_296 and passes it to SetPosition; used by both DataLabels and
	/// DataLabel3.
	/// </summary>
	private int ReadDataLabelPosition(byte recordId, long length, DataLabelPosition position)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_296 == recordId)
		{
			position.SetPosition(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a Trendline. byte_297 stores text of the whole record in string_0. The remaining ids
	/// read shape properties, the trendline type, order and period, and forward, backward and
	/// intercept values as LayoutValues. They also read two display flags, a label and extensions.
	/// </summary>
	private int ReadTrendline(byte recordId, long length, Trendline trendline)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_297 == recordId)
		{
			trendline.string_0 = class61_0.ReadUnicodeChars((int)length);
		}
		else if (ElementIds.byte_298 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			trendline.ShapeProps = element;
		}
		else if (ElementIds.byte_299 == recordId)
		{
			TrendlineType element = new TrendlineType();
			result2 = ReadSizedRecords(length, ReadTrendlineType, element);
			trendline.TrendlineTypeValue = element;
		}
		else if (ElementIds.byte_300 == recordId)
		{
			IntValueElement element = new IntValueElement();
			result2 = ReadSizedRecords(length, ReadTrendlineOrder, element);
			trendline.Order = element;
		}
		else if (ElementIds.byte_301 == recordId)
		{
			LongValueElement element = new LongValueElement();
			result2 = ReadSizedRecords(length, ReadTrendlinePeriod, element);
			trendline.Period = element;
		}
		else if (ElementIds.byte_302 == recordId)
		{
			LayoutValue element = new LayoutValue();
			result2 = ReadSizedRecords(length, ReadLayoutValue, element);
			trendline.Forward = element;
		}
		else if (ElementIds.byte_303 == recordId)
		{
			LayoutValue element = new LayoutValue();
			result2 = ReadSizedRecords(length, ReadLayoutValue, element);
			trendline.Backward = element;
		}
		else if (ElementIds.byte_304 == recordId)
		{
			LayoutValue element = new LayoutValue();
			result2 = ReadSizedRecords(length, ReadLayoutValue, element);
			trendline.Intercept = element;
		}
		else if (ElementIds.byte_305 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			trendline.DisplayRSquared = element;
		}
		else if (ElementIds.byte_306 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			trendline.DisplayEquation = element;
		}
		else if (ElementIds.byte_307 == recordId)
		{
			ChartTitle element = new ChartTitle();
			result2 = ReadSizedRecords(length, ReadTrendlineLabel, element);
			trendline.Label = element;
		}
		else if (ElementIds.byte_308 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			trendline.ExtLst = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Reads one byte for byte_309 and passes it to SetKind.
	/// </summary>
	private int ReadTrendlineType(byte recordId, long length, TrendlineType trendlineType)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_309 == recordId)
		{
			trendlineType.SetKind(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_310 and stores it as the integer Value, so the order is limited to 0
	/// to 255.
	/// </summary>
	private int ReadTrendlineOrder(byte recordId, long length, IntValueElement order)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_310 == recordId)
		{
			order.Value = class61_0.ReadByte();
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads a 32-bit integer for byte_311 into the LongValueElement's Value.
	/// </summary>
	private int ReadTrendlinePeriod(byte recordId, long length, LongValueElement period)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_311 == recordId)
		{
			period.Value = class61_0.ReadInt32();
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills the trendline label, held in a ChartTitle, with layout, text, number format, shape and
	/// text formatting, and extensions.
	/// </summary>
	private int ReadTrendlineLabel(byte recordId, long length, ChartTitle label)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_312 == recordId)
		{
			Layout2 element = new Layout2();
			result2 = ReadSizedRecords(length, ReadLayout, element);
			label.Layout = element;
		}
		else if (ElementIds.byte_313 == recordId)
		{
			TitleText element = new TitleText();
			result2 = ReadSizedRecords(length, ReadTitleText, element);
			label.Text = element;
		}
		else if (ElementIds.byte_314 == recordId)
		{
			NumberFormat2 element = new NumberFormat2();
			result2 = ReadSizedRecords(length, ReadNumberFormat, element);
			label.NumberFormat = element;
		}
		else if (ElementIds.byte_315 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			label.ShapeProperties = element;
		}
		else if (ElementIds.byte_316 == recordId)
		{
			TextBody element = new TextBody("c:txPr");
			result2 = ReadTextBody(0, length, element);
			label.TextProperties = element;
		}
		else if (ElementIds.byte_317 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			label.ExtensionList = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Fills ErrorBars with direction, bar type, value type and a no-end-cap flag. Plus and minus
	/// amounts come through ReadNumericSource, and a fixed value arrives as a LayoutValue. Shape
	/// properties and extensions complete it.
	/// </summary>
	private int ReadErrorBars(byte recordId, long length, ErrorBars errorBars)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_318 == recordId)
		{
			ErrorDirection element = new ErrorDirection();
			result2 = ReadSizedRecords(length, ReadErrorDirection, element);
			errorBars.Direction = element;
		}
		else if (ElementIds.byte_319 == recordId)
		{
			ErrorBarType2 element = new ErrorBarType2();
			result2 = ReadSizedRecords(length, ReadErrorBarType, element);
			errorBars.BarType = element;
		}
		else if (ElementIds.byte_320 == recordId)
		{
			ErrorValueType element = new ErrorValueType();
			result2 = ReadSizedRecords(length, ReadErrorValueType, element);
			errorBars.ValueType = element;
		}
		else if (ElementIds.byte_321 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			errorBars.NoEndCap = element;
		}
		else if (ElementIds.byte_322 == recordId)
		{
			ErrorAmount element = new ErrorAmount();
			result2 = ReadSizedRecords(length, ReadNumericSource, element);
			errorBars.PlusAmount = element;
		}
		else if (ElementIds.byte_323 == recordId)
		{
			ErrorAmount element = new ErrorAmount();
			result2 = ReadSizedRecords(length, ReadNumericSource, element);
			errorBars.MinusAmount = element;
		}
		else if (ElementIds.byte_324 == recordId)
		{
			LayoutValue element = new LayoutValue();
			result2 = ReadSizedRecords(length, ReadLayoutValue, element);
			errorBars.Value = element;
		}
		else if (ElementIds.byte_325 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			errorBars.ShapeProperties = element;
		}
		else if (ElementIds.byte_326 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			errorBars.ExtensionList = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Reads one byte for byte_327 and passes it to SetDirection.
	/// </summary>
	private int ReadErrorDirection(byte recordId, long length, ErrorDirection direction)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_327 == recordId)
		{
			direction.SetDirection(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_328 and passes it to SetBarType.
	/// </summary>
	private int ReadErrorBarType(byte recordId, long length, ErrorBarType2 barType)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_328 == recordId)
		{
			barType.SetBarType(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_329 and passes it to SetValueType.
	/// </summary>
	private int ReadErrorValueType(byte recordId, long length, ErrorValueType valueType)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_329 == recordId)
		{
			valueType.SetValueType(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills an ErrorAmount with a numeric literal (byte_330) or a numeric reference (byte_331).
	/// This container is also used for series values, Y values and bubble sizes, not only error
	/// amounts. Both may be set if both records appear.
	/// </summary>
	private int ReadNumericSource(byte recordId, long length, ErrorAmount source)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_330 == recordId)
		{
			NumericLiteral element = new NumericLiteral();
			result = ReadSizedRecords(length, ReadNumericLiteral, element);
			source.Literal = element;
		}
		else if (ElementIds.byte_331 == recordId)
		{
			NumericReference element = new NumericReference();
			result = ReadSizedRecords(length, ReadNumericReference, element);
			source.Reference = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a NumericLiteral with format code text, a point count, points appended in stream
	/// order, and extensions. It also serves as the cache inside a NumericReference and as a
	/// category source.
	/// </summary>
	private int ReadNumericLiteral(byte recordId, long length, NumericLiteral literal)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_332 == recordId)
		{
			literal.FormatCode = class61_0.ReadUnicodeChars((int)length);
		}
		else if (ElementIds.byte_333 == recordId)
		{
			IdValue element = new IdValue();
			result = ReadSizedRecords(length, ReadIdValue, element);
			literal.PointCount = element;
		}
		else if (ElementIds.byte_334 == recordId)
		{
			NumericPoint2 element = new NumericPoint2();
			result = ReadSizedRecords(length, ReadNumericLiteralPoint, element);
			literal.Points.Add(element);
		}
		else if (ElementIds.byte_335 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			literal.ExtensionList = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a NumericPoint2. The text value and the format code each take the whole record as
	/// Unicode text, and the index is a 32-bit integer.
	/// </summary>
	private int ReadNumericLiteralPoint(byte recordId, long length, NumericPoint2 point)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_336 == recordId)
		{
			point.Text = class61_0.ReadUnicodeChars((int)length);
		}
		else if (ElementIds.byte_337 == recordId)
		{
			point.Index = class61_0.ReadInt32();
		}
		else if (ElementIds.byte_338 == recordId)
		{
			point.FormatCode = class61_0.ReadUnicodeChars((int)length);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a NumericReference with formula text, a cache read by the same handler as a literal,
	/// and extensions.
	/// </summary>
	private int ReadNumericReference(byte recordId, long length, NumericReference reference)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_339 == recordId)
		{
			reference.Formula = class61_0.ReadUnicodeChars((int)length);
		}
		else if (ElementIds.byte_340 == recordId)
		{
			NumericLiteral element = new NumericLiteral();
			result = ReadSizedRecords(length, ReadNumericLiteral, element);
			reference.Cache = element;
		}
		else if (ElementIds.byte_341 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			reference.ExtensionList = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a CategorySource from one of five forms. These are a multi-level string reference, a
	/// numeric literal, a numeric reference, a string literal read into a StringCache, or a string
	/// reference. Nothing here enforces that only one form is present; each has its own field.
	/// </summary>
	private int ReadCategorySource(byte recordId, long length, CategorySource source)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_342 == recordId)
		{
			MultiLevelStringReference element = new MultiLevelStringReference();
			result = ReadSizedRecords(length, ReadMultiLevelStringReference, element);
			source.MultiLevelStringRef = element;
		}
		else if (ElementIds.byte_343 == recordId)
		{
			NumericLiteral element = new NumericLiteral();
			result = ReadSizedRecords(length, ReadNumericLiteral, element);
			source.NumericLiteral = element;
		}
		else if (ElementIds.byte_344 == recordId)
		{
			NumericReference element = new NumericReference();
			result = ReadSizedRecords(length, ReadNumericReference, element);
			source.NumericReference = element;
		}
		else if (ElementIds.byte_345 == recordId)
		{
			StringCache element = new StringCache();
			result = ReadSizedRecords(length, ReadStringCache, element);
			source.StringLiteralData = element;
		}
		else if (ElementIds.byte_346 == recordId)
		{
			StringReference element = new StringReference();
			result = ReadSizedRecords(length, ReadStringReference, element);
			source.StringRef = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a MultiLevelStringReference with formula text, a multi-level cache and extensions.
	/// </summary>
	private int ReadMultiLevelStringReference(byte recordId, long length, MultiLevelStringReference reference)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_347 == recordId)
		{
			reference.Formula = class61_0.ReadUnicodeChars((int)length);
		}
		else if (ElementIds.byte_348 == recordId)
		{
			MultiLevelCache element = new MultiLevelCache();
			result = ReadSizedRecords(length, ReadMultiLevelCache, element);
			reference.MultiLevelCache = element;
		}
		else if (ElementIds.byte_349 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			reference.ExtensionList = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Each byte_350 record appends a NumericPoint to this level's Points; the level has no count
	/// of its own.
	/// </summary>
	private int ReadPointCache(byte recordId, long length, PointCache cache)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_350 == recordId)
		{
			NumericPoint item = new NumericPoint();
			result = ReadSizedRecords(length, ReadNumericPoint, item);
			cache.Points.Add(item);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a MultiLevelCache with a point count, one PointCache per byte_352 record appended to
	/// Levels in stream order, and extensions.
	/// </summary>
	private int ReadMultiLevelCache(byte recordId, long length, MultiLevelCache cache)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_351 == recordId)
		{
			IdValue element = new IdValue();
			result = ReadSizedRecords(length, ReadIdValue, element);
			cache.PointCount = element;
		}
		else if (ElementIds.byte_352 == recordId)
		{
			PointCache element = new PointCache();
			result = ReadSizedRecords(length, ReadPointCache, element);
			cache.Levels.Add(element);
		}
		else if (ElementIds.byte_353 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			cache.ExtList = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a BubbleChart with a vary-colours flag, series appended in order, shared data labels,
	/// a 3D flag and the bubble scale. It also reads a negative-bubble flag, a size-represents
	/// setting, axis ids appended in order, and extensions.
	/// </summary>
	private int ReadBubbleChart(byte recordId, long length, BubbleChart chart)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_354 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.VaryColors = element;
		}
		else if (ElementIds.byte_355 == recordId)
		{
			BubbleSeries element = new BubbleSeries();
			result = ReadSizedRecords(length, ReadBubbleSeries, element);
			chart.Series.Add(element);
		}
		else if (ElementIds.byte_356 == recordId)
		{
			DataLabels element = new DataLabels();
			result = ReadSizedRecords(length, ReadDataLabels, element);
			chart.DataLabels = element;
		}
		else if (ElementIds.byte_357 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.Bubble3D = element;
		}
		else if (ElementIds.byte_358 == recordId)
		{
			BubbleScale element = new BubbleScale();
			result = ReadSizedRecords(length, ReadBubbleScale, element);
			chart.BubbleScale = element;
		}
		else if (ElementIds.byte_359 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.ShowNegBubbles = element;
		}
		else if (ElementIds.byte_360 == recordId)
		{
			BubbleSizeRepresents element = new BubbleSizeRepresents();
			result = ReadSizedRecords(length, ReadBubbleSizeRepresents, element);
			chart.SizeRepresents = element;
		}
		else if (ElementIds.byte_361 == recordId)
		{
			IdValue element = new IdValue();
			result = ReadSizedRecords(length, ReadIdValue, element);
			chart.AxisIds.Add(element);
		}
		else if (ElementIds.byte_362 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			chart.ExtList = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Each byte_363 record appends one BandFormat read by ReadBandFormat.
	/// </summary>
	private int ReadBandFormats(byte recordId, long length, BandFormatList bandFormats)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_363 == recordId)
		{
			BandFormat item = new BandFormat();
			result = ReadSizedRecords(length, ReadBandFormat, item);
			bandFormats.BandFormats.Add(item);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a SurfaceChart with a wireframe flag, series, band formats, axis ids and extensions.
	/// ReadSurface3DChart reads the same members under its own ids into a Surface3DChart.
	/// </summary>
	private int ReadSurfaceChart(byte recordId, long length, SurfaceChart chart)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_364 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.Wireframe = element;
		}
		else if (ElementIds.byte_365 == recordId)
		{
			ChartSeries6 element = new ChartSeries6();
			result = ReadSizedRecords(length, ReadSurfaceSeries, element);
			chart.Series.Add(element);
		}
		else if (ElementIds.byte_366 == recordId)
		{
			BandFormatList element = new BandFormatList();
			result = ReadSizedRecords(length, ReadBandFormats, element);
			chart.BandFormats = element;
		}
		else if (ElementIds.byte_367 == recordId)
		{
			IdValue element = new IdValue();
			result = ReadSizedRecords(length, ReadIdValue, element);
			chart.AxisIds.Add(element);
		}
		else if (ElementIds.byte_368 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			chart.ExtList = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a ChartSeries6, shared by both surface chart readers, with index, order, text, shape
	/// properties, categories, values and extensions. No data points, labels or error bars are read
	/// for it.
	/// </summary>
	private int ReadSurfaceSeries(byte recordId, long length, ChartSeries6 series)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_369 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			series.Index = element;
		}
		else if (ElementIds.byte_370 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			series.Order = element;
		}
		else if (ElementIds.byte_371 == recordId)
		{
			SeriesText element = new SeriesText();
			result2 = ReadSizedRecords(length, ReadSeriesText, element);
			series.Text = element;
		}
		else if (ElementIds.byte_372 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			series.ShapeProperties = element;
		}
		else if (ElementIds.byte_373 == recordId)
		{
			CategorySource element = new CategorySource();
			result2 = ReadSizedRecords(length, ReadCategorySource, element);
			series.Categories = element;
		}
		else if (ElementIds.byte_374 == recordId)
		{
			ErrorAmount element = new ErrorAmount();
			result2 = ReadSizedRecords(length, ReadNumericSource, element);
			series.Values = element;
		}
		else if (ElementIds.byte_375 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			series.ExtList = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Fills a BandFormat with an index and shape properties.
	/// </summary>
	private int ReadBandFormat(byte recordId, long length, BandFormat bandFormat)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_376 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			bandFormat.Index = element;
		}
		else if (ElementIds.byte_377 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			bandFormat.ShapeProperties = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Same members as ReadSurfaceChart, read under byte_378 to byte_382 into a Surface3DChart.
	/// </summary>
	private int ReadSurface3DChart(byte recordId, long length, Surface3DChart chart)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_378 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.Wireframe = element;
		}
		else if (ElementIds.byte_379 == recordId)
		{
			ChartSeries6 element = new ChartSeries6();
			result = ReadSizedRecords(length, ReadSurfaceSeries, element);
			chart.Series.Add(element);
		}
		else if (ElementIds.byte_380 == recordId)
		{
			BandFormatList element = new BandFormatList();
			result = ReadSizedRecords(length, ReadBandFormats, element);
			chart.BandFormats = element;
		}
		else if (ElementIds.byte_381 == recordId)
		{
			IdValue element = new IdValue();
			result = ReadSizedRecords(length, ReadIdValue, element);
			chart.AxisIds.Add(element);
		}
		else if (ElementIds.byte_382 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			chart.ExtList = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads the byte_383 value as text over the full record into TextValue; it is kept as a
	/// string.
	/// </summary>
	private int ReadSecondPieSize(byte recordId, long length, TextValue textValue)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_383 == recordId)
		{
			textValue.Value = class61_0.ReadUnicodeChars((int)length);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_384 and passes it to SetKind.
	/// </summary>
	private int ReadSplitType(byte recordId, long length, ValueKindElement splitType)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_384 == recordId)
		{
			splitType.SetKind(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_385 and passes it to SetShape.
	/// </summary>
	private int ReadOfPieType(byte recordId, long length, ChartShapeElement pieType)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_385 == recordId)
		{
			pieType.SetShape(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Each byte_386 record appends one IdValue to SecondPiePoints, so the list keeps the stream's
	/// order and any duplicates.
	/// </summary>
	private int ReadCustomSplit(byte recordId, long length, SecondPieList secondPie)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_386 == recordId)
		{
			IdValue item = new IdValue();
			result = ReadSizedRecords(length, ReadIdValue, item);
			secondPie.SecondPiePoints.Add(item);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills an OfPieChart with the pie type, vary-colours flag, pie series, labels and gap width.
	/// It also reads the split type and position, the custom split point list, the second pie size
	/// as text, series lines appended to SeriesLineList, and extensions.
	/// </summary>
	private int ReadOfPieChart(byte recordId, long length, OfPieChart chart)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_387 == recordId)
		{
			ChartShapeElement element = new ChartShapeElement();
			result = ReadSizedRecords(length, ReadOfPieType, element);
			chart.PieType = element;
		}
		else if (ElementIds.byte_388 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.VaryColors = element;
		}
		else if (ElementIds.byte_389 == recordId)
		{
			PieSeries element = new PieSeries();
			result = ReadSizedRecords(length, ReadPieSeries, element);
			chart.Series.Add(element);
		}
		else if (ElementIds.byte_390 == recordId)
		{
			DataLabels element = new DataLabels();
			result = ReadSizedRecords(length, ReadDataLabels, element);
			chart.Labels = element;
		}
		else if (ElementIds.byte_391 == recordId)
		{
			GapWidth element = new GapWidth();
			result = ReadSizedRecords(length, ReadGapWidth, element);
			chart.GapWidthSetting = element;
		}
		else if (ElementIds.byte_392 == recordId)
		{
			ValueKindElement element = new ValueKindElement();
			result = ReadSizedRecords(length, ReadSplitType, element);
			chart.SplitMode = element;
		}
		else if (ElementIds.byte_393 == recordId)
		{
			LayoutValue element = new LayoutValue();
			result = ReadSizedRecords(length, ReadLayoutValue, element);
			chart.SplitPos = element;
		}
		else if (ElementIds.byte_394 == recordId)
		{
			SecondPieList element = new SecondPieList();
			result = ReadSizedRecords(length, ReadCustomSplit, element);
			chart.CustomSplitData = element;
		}
		else if (ElementIds.byte_395 == recordId)
		{
			TextValue element = new TextValue();
			result = ReadSizedRecords(length, ReadSecondPieSize, element);
			chart.SecondSize = element;
		}
		else if (ElementIds.byte_396 == recordId)
		{
			Gridlines element = new Gridlines();
			result = ReadSizedRecords(length, ReadGridlines, element);
			chart.SeriesLineList.Add(element);
		}
		else if (ElementIds.byte_397 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			chart.Extensions = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a PieSeries, shared by the of-pie, doughnut and pie readers and by ReadPie3DChart.
	/// Data points accumulate, and explosion is an IdValue. Values go through ReadNumericSource and
	/// categories through ReadCategorySource.
	/// </summary>
	private int ReadPieSeries(byte recordId, long length, PieSeries series)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_398 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			series.Index = element;
		}
		else if (ElementIds.byte_399 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			series.Order = element;
		}
		else if (ElementIds.byte_400 == recordId)
		{
			SeriesText element = new SeriesText();
			result2 = ReadSizedRecords(length, ReadSeriesText, element);
			series.Text = element;
		}
		else if (ElementIds.byte_401 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			series.Format = element;
		}
		else if (ElementIds.byte_402 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			series.Explosion = element;
		}
		else if (ElementIds.byte_403 == recordId)
		{
			DataPoint3 element = new DataPoint3();
			result2 = ReadSizedRecords(length, ReadDataPoint, element);
			series.DataPoints.Add(element);
		}
		else if (ElementIds.byte_404 == recordId)
		{
			DataLabels element = new DataLabels();
			result2 = ReadSizedRecords(length, ReadDataLabels, element);
			series.Labels = element;
		}
		else if (ElementIds.byte_405 == recordId)
		{
			CategorySource element = new CategorySource();
			result2 = ReadSizedRecords(length, ReadCategorySource, element);
			series.Categories = element;
		}
		else if (ElementIds.byte_406 == recordId)
		{
			ErrorAmount element = new ErrorAmount();
			result2 = ReadSizedRecords(length, ReadNumericSource, element);
			series.Values = element;
		}
		else if (ElementIds.byte_407 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			series.Extensions = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Reads the byte_408 value as text over the full record. The same GapWidth type also carries
	/// gap depths and the up-down bar gap.
	/// </summary>
	private int ReadGapWidth(byte recordId, long length, GapWidth gapWidth)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_408 == recordId)
		{
			gapWidth.Value = class61_0.ReadUnicodeChars((int)length);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a BarChart, the type ReadPlotArea creates for byte_577. It reads direction, grouping,
	/// vary-colours, series, labels, gap width, gap depth (also a GapWidth), bar shape, axis ids
	/// and extensions.
	/// </summary>
	private int ReadBar3DChart(byte recordId, long length, BarChart chart)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_409 == recordId)
		{
			BarDirection element = new BarDirection();
			result = ReadSizedRecords(length, ReadBarDirection, element);
			chart.Direction = element;
		}
		else if (ElementIds.byte_410 == recordId)
		{
			BarGrouping element = new BarGrouping();
			result = ReadSizedRecords(length, ReadBarGrouping, element);
			chart.Grouping = element;
		}
		else if (ElementIds.byte_411 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.VaryColors = element;
		}
		else if (ElementIds.byte_412 == recordId)
		{
			BarSeries element = new BarSeries();
			result = ReadSizedRecords(length, ReadBarSeries, element);
			chart.Series.Add(element);
		}
		else if (ElementIds.byte_413 == recordId)
		{
			DataLabels element = new DataLabels();
			result = ReadSizedRecords(length, ReadDataLabels, element);
			chart.Labels = element;
		}
		else if (ElementIds.byte_414 == recordId)
		{
			GapWidth element = new GapWidth();
			result = ReadSizedRecords(length, ReadGapWidth, element);
			chart.GapWidthSetting = element;
		}
		else if (ElementIds.byte_415 == recordId)
		{
			GapWidth element = new GapWidth();
			result = ReadSizedRecords(length, ReadGapWidth, element);
			chart.GapDepth = element;
		}
		else if (ElementIds.byte_416 == recordId)
		{
			ChartShape element = new ChartShape();
			result = ReadSizedRecords(length, ReadChartShape, element);
			chart.Shape = element;
		}
		else if (ElementIds.byte_417 == recordId)
		{
			IdValue element = new IdValue();
			result = ReadSizedRecords(length, ReadIdValue, element);
			chart.AxisIds.Add(element);
		}
		else if (ElementIds.byte_418 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			chart.Extensions = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_419 into BarDirection through SetFromByte; shared by both bar chart
	/// readers.
	/// </summary>
	private int ReadBarDirection(byte recordId, long length, BarDirection direction)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_419 == recordId)
		{
			direction.SetFromByte(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_420 into BarGrouping through SetFromByte.
	/// </summary>
	private int ReadBarGrouping(byte recordId, long length, BarGrouping grouping)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_420 == recordId)
		{
			grouping.SetFromByte(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a BarSeries, shared by both bar chart readers. Data points and trendlines accumulate
	/// in lists. Error bars are a single field here, unlike the list used by bubble, scatter and
	/// area series.
	/// </summary>
	private int ReadBarSeries(byte recordId, long length, BarSeries series)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_421 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			series.Index = element;
		}
		else if (ElementIds.byte_422 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			series.Order = element;
		}
		else if (ElementIds.byte_423 == recordId)
		{
			SeriesText element = new SeriesText();
			result2 = ReadSizedRecords(length, ReadSeriesText, element);
			series.Text = element;
		}
		else if (ElementIds.byte_424 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			series.Format = element;
		}
		else if (ElementIds.byte_425 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			series.InvertIfNegative = element;
		}
		else if (ElementIds.byte_426 == recordId)
		{
			PictureOptions element = new PictureOptions();
			result2 = ReadSizedRecords(length, ReadPictureOptions, element);
			series.PictureFormat = element;
		}
		else if (ElementIds.byte_427 == recordId)
		{
			DataPoint3 element = new DataPoint3();
			result2 = ReadSizedRecords(length, ReadDataPoint, element);
			series.DataPoints.Add(element);
		}
		else if (ElementIds.byte_428 == recordId)
		{
			DataLabels element = new DataLabels();
			result2 = ReadSizedRecords(length, ReadDataLabels, element);
			series.Labels = element;
		}
		else if (ElementIds.byte_429 == recordId)
		{
			Trendline element = new Trendline();
			result2 = ReadSizedRecords(length, ReadTrendline, element);
			series.Trendlines.Add(element);
		}
		else if (ElementIds.byte_430 == recordId)
		{
			ErrorBars element = new ErrorBars();
			result2 = ReadSizedRecords(length, ReadErrorBars, element);
			series.ErrorBarData = element;
		}
		else if (ElementIds.byte_431 == recordId)
		{
			CategorySource element = new CategorySource();
			result2 = ReadSizedRecords(length, ReadCategorySource, element);
			series.Categories = element;
		}
		else if (ElementIds.byte_432 == recordId)
		{
			ErrorAmount element = new ErrorAmount();
			result2 = ReadSizedRecords(length, ReadNumericSource, element);
			series.Values = element;
		}
		else if (ElementIds.byte_433 == recordId)
		{
			ChartShape element = new ChartShape();
			result2 = ReadSizedRecords(length, ReadChartShape, element);
			series.Shape = element;
		}
		else if (ElementIds.byte_434 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			series.Extensions = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Reads one byte for byte_435 into the ChartShape through SetFromByte.
	/// </summary>
	private int ReadChartShape(byte recordId, long length, ChartShape shape)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_435 == recordId)
		{
			shape.SetFromByte(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads the byte_436 overlap as text over the full record into a StringValue.
	/// </summary>
	private int ReadOverlap(byte recordId, long length, StringValue overlap)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_436 == recordId)
		{
			overlap.Value = class61_0.ReadUnicodeChars((int)length);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a BarChart2, created for byte_578, with direction, grouping, vary-colours, series,
	/// labels, gap spacing and overlap. Series lines are appended to Lines, followed by axis ids
	/// and extensions.
	/// </summary>
	private int ReadBarChart(byte recordId, long length, BarChart2 chart)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_437 == recordId)
		{
			BarDirection element = new BarDirection();
			result = ReadSizedRecords(length, ReadBarDirection, element);
			chart.BarDir = element;
		}
		else if (ElementIds.byte_438 == recordId)
		{
			BarGrouping element = new BarGrouping();
			result = ReadSizedRecords(length, ReadBarGrouping, element);
			chart.GroupingMode = element;
		}
		else if (ElementIds.byte_439 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.VaryColorsFlag = element;
		}
		else if (ElementIds.byte_440 == recordId)
		{
			BarSeries element = new BarSeries();
			result = ReadSizedRecords(length, ReadBarSeries, element);
			chart.Series.Add(element);
		}
		else if (ElementIds.byte_441 == recordId)
		{
			DataLabels element = new DataLabels();
			result = ReadSizedRecords(length, ReadDataLabels, element);
			chart.Labels = element;
		}
		else if (ElementIds.byte_442 == recordId)
		{
			GapWidth element = new GapWidth();
			result = ReadSizedRecords(length, ReadGapWidth, element);
			chart.GapSpacing = element;
		}
		else if (ElementIds.byte_443 == recordId)
		{
			StringValue element = new StringValue();
			result = ReadSizedRecords(length, ReadOverlap, element);
			chart.OverlapValue = element;
		}
		else if (ElementIds.byte_444 == recordId)
		{
			Gridlines element = new Gridlines();
			result = ReadSizedRecords(length, ReadGridlines, element);
			chart.Lines.Add(element);
		}
		else if (ElementIds.byte_445 == recordId)
		{
			IdValue element = new IdValue();
			result = ReadSizedRecords(length, ReadIdValue, element);
			chart.AxisIds.Add(element);
		}
		else if (ElementIds.byte_446 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			chart.Extensions = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads the byte_447 hole size as text over the full record.
	/// </summary>
	private int ReadHoleSize(byte recordId, long length, HoleSize holeSize)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_447 == recordId)
		{
			holeSize.Value = class61_0.ReadUnicodeChars((int)length);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a DoughnutChart with vary-colours, pie series, labels, first slice angle, hole size
	/// and extensions.
	/// </summary>
	private int ReadDoughnutChart(byte recordId, long length, DoughnutChart chart)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_448 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.VaryColorsFlag = element;
		}
		else if (ElementIds.byte_449 == recordId)
		{
			PieSeries element = new PieSeries();
			result = ReadSizedRecords(length, ReadPieSeries, element);
			chart.Series.Add(element);
		}
		else if (ElementIds.byte_450 == recordId)
		{
			DataLabels element = new DataLabels();
			result = ReadSizedRecords(length, ReadDataLabels, element);
			chart.Labels = element;
		}
		else if (ElementIds.byte_451 == recordId)
		{
			FirstSliceAngle element = new FirstSliceAngle();
			result = ReadSizedRecords(length, ReadFirstSliceAngle, element);
			chart.FirstAngle = element;
		}
		else if (ElementIds.byte_452 == recordId)
		{
			HoleSize element = new HoleSize();
			result = ReadSizedRecords(length, ReadHoleSize, element);
			chart.HoleSizeRatio = element;
		}
		else if (ElementIds.byte_453 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			chart.Extensions = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads a 32-bit integer for byte_454 into Angle.
	/// </summary>
	private int ReadFirstSliceAngle(byte recordId, long length, FirstSliceAngle angle)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_454 == recordId)
		{
			angle.Angle = class61_0.ReadInt32();
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills the AreaChart object that ReadPlotArea creates for byte_584 with vary-colours, pie
	/// series, labels and extensions. Unlike ReadPieChart it reads no first slice angle.
	/// </summary>
	private int ReadPie3DChart(byte recordId, long length, AreaChart chart)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_455 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.VaryColorsFlag = element;
		}
		else if (ElementIds.byte_456 == recordId)
		{
			PieSeries element = new PieSeries();
			result = ReadSizedRecords(length, ReadPieSeries, element);
			chart.Series.Add(element);
		}
		else if (ElementIds.byte_457 == recordId)
		{
			DataLabels element = new DataLabels();
			result = ReadSizedRecords(length, ReadDataLabels, element);
			chart.Labels = element;
		}
		else if (ElementIds.byte_458 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			chart.Extensions = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a PieChart, created for byte_585, with vary-colours, pie series, labels, first slice
	/// angle and extensions.
	/// </summary>
	private int ReadPieChart(byte recordId, long length, PieChart chart)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_459 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.VaryColorsFlag = element;
		}
		else if (ElementIds.byte_460 == recordId)
		{
			PieSeries element = new PieSeries();
			result = ReadSizedRecords(length, ReadPieSeries, element);
			chart.Series.Add(element);
		}
		else if (ElementIds.byte_461 == recordId)
		{
			DataLabels element = new DataLabels();
			result = ReadSizedRecords(length, ReadDataLabels, element);
			chart.Labels = element;
		}
		else if (ElementIds.byte_462 == recordId)
		{
			FirstSliceAngle element = new FirstSliceAngle();
			result = ReadSizedRecords(length, ReadFirstSliceAngle, element);
			chart.FirstAngle = element;
		}
		else if (ElementIds.byte_463 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			chart.Extensions = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a ScatterSeries with index, order, text, shape properties, marker, data points and
	/// labels. Trendlines and error bars both accumulate in lists. X values come as a
	/// CategorySource and Y values through ReadNumericSource, followed by a smooth flag and
	/// extensions.
	/// </summary>
	private int ReadScatterSeries(byte recordId, long length, ScatterSeries series)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_464 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			series.Index = element;
		}
		else if (ElementIds.byte_465 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			series.Order = element;
		}
		else if (ElementIds.byte_466 == recordId)
		{
			SeriesText element = new SeriesText();
			result2 = ReadSizedRecords(length, ReadSeriesText, element);
			series.Text = element;
		}
		else if (ElementIds.byte_467 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			series.ShapeProps = element;
		}
		else if (ElementIds.byte_468 == recordId)
		{
			Marker element = new Marker();
			result2 = ReadSizedRecords(length, ReadMarker, element);
			series.MarkerInfo = element;
		}
		else if (ElementIds.byte_469 == recordId)
		{
			DataPoint3 element = new DataPoint3();
			result2 = ReadSizedRecords(length, ReadDataPoint, element);
			series.DataPoints.Add(element);
		}
		else if (ElementIds.byte_470 == recordId)
		{
			DataLabels element = new DataLabels();
			result2 = ReadSizedRecords(length, ReadDataLabels, element);
			series.Labels = element;
		}
		else if (ElementIds.byte_471 == recordId)
		{
			Trendline element = new Trendline();
			result2 = ReadSizedRecords(length, ReadTrendline, element);
			series.Trendlines.Add(element);
		}
		else if (ElementIds.byte_472 == recordId)
		{
			ErrorBars element = new ErrorBars();
			result2 = ReadSizedRecords(length, ReadErrorBars, element);
			series.ErrorBarList.Add(element);
		}
		else if (ElementIds.byte_473 == recordId)
		{
			CategorySource element = new CategorySource();
			result2 = ReadSizedRecords(length, ReadCategorySource, element);
			series.XValueSet = element;
		}
		else if (ElementIds.byte_474 == recordId)
		{
			ErrorAmount element = new ErrorAmount();
			result2 = ReadSizedRecords(length, ReadNumericSource, element);
			series.YValueSet = element;
		}
		else if (ElementIds.byte_475 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			series.Smooth = element;
		}
		else if (ElementIds.byte_476 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			series.Extensions = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Reads one byte for byte_477 and passes it to SetStyle.
	/// </summary>
	private int ReadScatterStyle(byte recordId, long length, ScatterStyleElement style)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_477 == recordId)
		{
			style.SetStyle(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a ScatterChart with style, vary-colours, series, labels, axis ids and extensions.
	/// </summary>
	private int ReadScatterChart(byte recordId, long length, ScatterChart chart)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_478 == recordId)
		{
			ScatterStyleElement element = new ScatterStyleElement();
			result = ReadSizedRecords(length, ReadScatterStyle, element);
			chart.StyleElement = element;
		}
		else if (ElementIds.byte_479 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.VaryColorsFlag = element;
		}
		else if (ElementIds.byte_480 == recordId)
		{
			ScatterSeries element = new ScatterSeries();
			result = ReadSizedRecords(length, ReadScatterSeries, element);
			chart.Series.Add(element);
		}
		else if (ElementIds.byte_481 == recordId)
		{
			DataLabels element = new DataLabels();
			result = ReadSizedRecords(length, ReadDataLabels, element);
			chart.Labels = element;
		}
		else if (ElementIds.byte_482 == recordId)
		{
			IdValue element = new IdValue();
			result = ReadSizedRecords(length, ReadIdValue, element);
			chart.AxisIds.Add(element);
		}
		else if (ElementIds.byte_483 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			chart.Extensions = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a RadarSeries with index, order, text, shape properties, marker, data points, labels,
	/// categories, values and extensions. It has no trendlines or error bars.
	/// </summary>
	private int ReadRadarSeries(byte recordId, long length, RadarSeries series)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_484 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			series.Index = element;
		}
		else if (ElementIds.byte_485 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			series.Order = element;
		}
		else if (ElementIds.byte_486 == recordId)
		{
			SeriesText element = new SeriesText();
			result2 = ReadSizedRecords(length, ReadSeriesText, element);
			series.Text = element;
		}
		else if (ElementIds.byte_487 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			series.ShapeProps = element;
		}
		else if (ElementIds.byte_488 == recordId)
		{
			Marker element = new Marker();
			result2 = ReadSizedRecords(length, ReadMarker, element);
			series.Marker = element;
		}
		else if (ElementIds.byte_489 == recordId)
		{
			DataPoint3 element = new DataPoint3();
			result2 = ReadSizedRecords(length, ReadDataPoint, element);
			series.DataPoints.Add(element);
		}
		else if (ElementIds.byte_490 == recordId)
		{
			DataLabels element = new DataLabels();
			result2 = ReadSizedRecords(length, ReadDataLabels, element);
			series.Labels = element;
		}
		else if (ElementIds.byte_491 == recordId)
		{
			CategorySource element = new CategorySource();
			result2 = ReadSizedRecords(length, ReadCategorySource, element);
			series.Categories = element;
		}
		else if (ElementIds.byte_492 == recordId)
		{
			ErrorAmount element = new ErrorAmount();
			result2 = ReadSizedRecords(length, ReadNumericSource, element);
			series.Values = element;
		}
		else if (ElementIds.byte_493 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			series.Extensions = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Reads one byte for byte_494 and passes it to SetStyle.
	/// </summary>
	private int ReadRadarStyle(byte recordId, long length, RadarStyleElement style)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_494 == recordId)
		{
			style.SetStyle(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a RadarChart with style, vary-colours, series, labels, axis ids and extensions.
	/// </summary>
	private int ReadRadarChart(byte recordId, long length, RadarChart chart)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_495 == recordId)
		{
			RadarStyleElement element = new RadarStyleElement();
			result = ReadSizedRecords(length, ReadRadarStyle, element);
			chart.RadarStyle = element;
		}
		else if (ElementIds.byte_496 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.VaryColors = element;
		}
		else if (ElementIds.byte_497 == recordId)
		{
			RadarSeries element = new RadarSeries();
			result = ReadSizedRecords(length, ReadRadarSeries, element);
			chart.Series.Add(element);
		}
		else if (ElementIds.byte_498 == recordId)
		{
			DataLabels element = new DataLabels();
			result = ReadSizedRecords(length, ReadDataLabels, element);
			chart.Labels = element;
		}
		else if (ElementIds.byte_499 == recordId)
		{
			IdValue element = new IdValue();
			result = ReadSizedRecords(length, ReadIdValue, element);
			chart.AxisIds.Add(element);
		}
		else if (ElementIds.byte_500 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			chart.Extensions = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a StockChart. Every byte_501 record appends a LineSeries. Labels, drop lines and
	/// high-low lines (both Gridlines), up-down bars, axis ids and extensions are read as well.
	/// </summary>
	private int ReadStockChart(byte recordId, long length, StockChart chart)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_501 == recordId)
		{
			LineSeries item = new LineSeries();
			result = ReadSizedRecords(length, ReadLineSeries, item);
			chart.Series.Add(item);
		}
		else if (ElementIds.byte_502 == recordId)
		{
			DataLabels element = new DataLabels();
			result = ReadSizedRecords(length, ReadDataLabels, element);
			chart.Labels = element;
		}
		else if (ElementIds.byte_503 == recordId)
		{
			Gridlines element = new Gridlines();
			result = ReadSizedRecords(length, ReadGridlines, element);
			chart.DropLines = element;
		}
		else if (ElementIds.byte_504 == recordId)
		{
			Gridlines element = new Gridlines();
			result = ReadSizedRecords(length, ReadGridlines, element);
			chart.HiLowLines = element;
		}
		else if (ElementIds.byte_505 == recordId)
		{
			UpDownBars element = new UpDownBars();
			result = ReadSizedRecords(length, ReadUpDownBars, element);
			chart.UpDown = element;
		}
		else if (ElementIds.byte_506 == recordId)
		{
			IdValue element = new IdValue();
			result = ReadSizedRecords(length, ReadIdValue, element);
			chart.AxisIds.Add(element);
		}
		else if (ElementIds.byte_507 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			chart.Extensions = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a LineSeries, shared by the stock, line and AreaChart2-typed line readers. Error bars
	/// are a single field here, while data points and trendlines accumulate.
	/// </summary>
	private int ReadLineSeries(byte recordId, long length, LineSeries series)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_508 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			series.Index = element;
		}
		else if (ElementIds.byte_509 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			series.Order = element;
		}
		else if (ElementIds.byte_510 == recordId)
		{
			SeriesText element = new SeriesText();
			result2 = ReadSizedRecords(length, ReadSeriesText, element);
			series.Text = element;
		}
		else if (ElementIds.byte_511 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			series.ShapeProps = element;
		}
		else if (ElementIds.byte_512 == recordId)
		{
			Marker element = new Marker();
			result2 = ReadSizedRecords(length, ReadMarker, element);
			series.Marker = element;
		}
		else if (ElementIds.byte_513 == recordId)
		{
			DataPoint3 element = new DataPoint3();
			result2 = ReadSizedRecords(length, ReadDataPoint, element);
			series.DataPoints.Add(element);
		}
		else if (ElementIds.byte_514 == recordId)
		{
			DataLabels element = new DataLabels();
			result2 = ReadSizedRecords(length, ReadDataLabels, element);
			series.Labels = element;
		}
		else if (ElementIds.byte_515 == recordId)
		{
			Trendline element = new Trendline();
			result2 = ReadSizedRecords(length, ReadTrendline, element);
			series.Trendlines.Add(element);
		}
		else if (ElementIds.byte_516 == recordId)
		{
			ErrorBars element = new ErrorBars();
			result2 = ReadSizedRecords(length, ReadErrorBars, element);
			series.Errors = element;
		}
		else if (ElementIds.byte_517 == recordId)
		{
			CategorySource element = new CategorySource();
			result2 = ReadSizedRecords(length, ReadCategorySource, element);
			series.Categories = element;
		}
		else if (ElementIds.byte_518 == recordId)
		{
			ErrorAmount element = new ErrorAmount();
			result2 = ReadSizedRecords(length, ReadNumericSource, element);
			series.Values = element;
		}
		else if (ElementIds.byte_519 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result2 = ReadSizedRecords(length, ReadBooleanValue, element);
			series.Smooth = element;
		}
		else if (ElementIds.byte_520 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			series.Extensions = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Fills UpDownBars with a gap width, up bars and down bars (each an UpDownBar), and
	/// extensions.
	/// </summary>
	private int ReadUpDownBars(byte recordId, long length, UpDownBars upDownBars)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_521 == recordId)
		{
			GapWidth element = new GapWidth();
			result = ReadSizedRecords(length, ReadGapWidth, element);
			upDownBars.GapWidth = element;
		}
		else if (ElementIds.byte_522 == recordId)
		{
			UpDownBar element = new UpDownBar();
			result = ReadSizedRecords(length, ReadUpDownBar, element);
			upDownBars.UpBars = element;
		}
		else if (ElementIds.byte_523 == recordId)
		{
			UpDownBar element = new UpDownBar();
			result = ReadSizedRecords(length, ReadUpDownBar, element);
			upDownBars.DownBars = element;
		}
		else if (ElementIds.byte_524 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			upDownBars.Extensions = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// UpDownBar holds only shape properties. The read status is not kept, and the method returns
	/// Success for byte_525.
	/// </summary>
	private int ReadUpDownBar(byte recordId, long length, UpDownBar bar)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_525 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			bar.ShapeProps = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Fills the AreaChart2 object that ReadPlotArea creates for byte_581 with grouping,
	/// vary-colours, line series, labels, drop lines, gap depth, axis ids and extensions.
	/// </summary>
	private int ReadLine3DChart(byte recordId, long length, AreaChart2 chart)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_526 == recordId)
		{
			GroupingElement element = new GroupingElement();
			result = ReadSizedRecords(length, ReadGrouping, element);
			chart.Grouping = element;
		}
		else if (ElementIds.byte_527 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.VaryColors = element;
		}
		else if (ElementIds.byte_528 == recordId)
		{
			LineSeries element = new LineSeries();
			result = ReadSizedRecords(length, ReadLineSeries, element);
			chart.Series.Add(element);
		}
		else if (ElementIds.byte_529 == recordId)
		{
			DataLabels element = new DataLabels();
			result = ReadSizedRecords(length, ReadDataLabels, element);
			chart.Labels = element;
		}
		else if (ElementIds.byte_530 == recordId)
		{
			Gridlines element = new Gridlines();
			result = ReadSizedRecords(length, ReadGridlines, element);
			chart.DropLines = element;
		}
		else if (ElementIds.byte_531 == recordId)
		{
			GapWidth element = new GapWidth();
			result = ReadSizedRecords(length, ReadGapWidth, element);
			chart.GapDepth = element;
		}
		else if (ElementIds.byte_532 == recordId)
		{
			IdValue element = new IdValue();
			result = ReadSizedRecords(length, ReadIdValue, element);
			chart.AxisIds.Add(element);
		}
		else if (ElementIds.byte_533 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			chart.Extensions = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_534 and passes it to SetGrouping; shared by the line and area chart
	/// readers.
	/// </summary>
	private int ReadGrouping(byte recordId, long length, GroupingElement grouping)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_534 == recordId)
		{
			grouping.SetGrouping(class61_0.ReadByte());
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a LineChart, created for byte_582, with grouping, vary-colours, line series and
	/// labels. It also reads drop and high-low lines, up-down bars, marker and smooth flags, axis
	/// ids and extensions.
	/// </summary>
	private int ReadLineChart(byte recordId, long length, LineChart chart)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_535 == recordId)
		{
			GroupingElement element = new GroupingElement();
			result = ReadSizedRecords(length, ReadGrouping, element);
			chart.Grouping = element;
		}
		else if (ElementIds.byte_536 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.VaryColors = element;
		}
		else if (ElementIds.byte_537 == recordId)
		{
			LineSeries element = new LineSeries();
			result = ReadSizedRecords(length, ReadLineSeries, element);
			chart.Series.Add(element);
		}
		else if (ElementIds.byte_538 == recordId)
		{
			DataLabels element = new DataLabels();
			result = ReadSizedRecords(length, ReadDataLabels, element);
			chart.Labels = element;
		}
		else if (ElementIds.byte_539 == recordId)
		{
			Gridlines element = new Gridlines();
			result = ReadSizedRecords(length, ReadGridlines, element);
			chart.DropLines = element;
		}
		else if (ElementIds.byte_540 == recordId)
		{
			Gridlines element = new Gridlines();
			result = ReadSizedRecords(length, ReadGridlines, element);
			chart.HiLowLines = element;
		}
		else if (ElementIds.byte_541 == recordId)
		{
			UpDownBars element = new UpDownBars();
			result = ReadSizedRecords(length, ReadUpDownBars, element);
			chart.UpDown = element;
		}
		else if (ElementIds.byte_542 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.Marker = element;
		}
		else if (ElementIds.byte_543 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.Smooth = element;
		}
		else if (ElementIds.byte_544 == recordId)
		{
			IdValue element = new IdValue();
			result = ReadSizedRecords(length, ReadIdValue, element);
			chart.AxisIds.Add(element);
		}
		else if (ElementIds.byte_545 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			chart.Extensions = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills an Area3DChart, created for byte_575, with grouping, vary-colours, area series
	/// (ChartSeries7), labels, drop lines, gap depth, axis ids and extensions.
	/// </summary>
	private int ReadArea3DChart(byte recordId, long length, Area3DChart chart)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_546 == recordId)
		{
			GroupingElement element = new GroupingElement();
			result = ReadSizedRecords(length, ReadGrouping, element);
			chart.Grouping = element;
		}
		else if (ElementIds.byte_547 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.VaryColors = element;
		}
		else if (ElementIds.byte_548 == recordId)
		{
			ChartSeries7 item = new ChartSeries7();
			result = ReadSizedRecords(length, ReadAreaSeries, item);
			chart.Series.Add(item);
		}
		else if (ElementIds.byte_549 == recordId)
		{
			DataLabels element = new DataLabels();
			result = ReadSizedRecords(length, ReadDataLabels, element);
			chart.Labels = element;
		}
		else if (ElementIds.byte_550 == recordId)
		{
			Gridlines element = new Gridlines();
			result = ReadSizedRecords(length, ReadGridlines, element);
			chart.DropLines = element;
		}
		else if (ElementIds.byte_551 == recordId)
		{
			GapWidth element = new GapWidth();
			result = ReadSizedRecords(length, ReadGapWidth, element);
			chart.GapDepth = element;
		}
		else if (ElementIds.byte_552 == recordId)
		{
			IdValue element = new IdValue();
			result = ReadSizedRecords(length, ReadIdValue, element);
			chart.AxisIds.Add(element);
		}
		else if (ElementIds.byte_553 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			chart.Extensions = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a ChartSeries7, shared by both area chart readers, with index, order, text, shape
	/// properties, picture options, data points and labels. Trendlines and error bars accumulate in
	/// lists, followed by categories, values and extensions.
	/// </summary>
	private int ReadAreaSeries(byte recordId, long length, ChartSeries7 series)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_554 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			series.Index = element;
		}
		else if (ElementIds.byte_555 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			series.Order = element;
		}
		else if (ElementIds.byte_556 == recordId)
		{
			SeriesText element = new SeriesText();
			result2 = ReadSizedRecords(length, ReadSeriesText, element);
			series.Text = element;
		}
		else if (ElementIds.byte_557 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			series.SeriesShape = element;
		}
		else if (ElementIds.byte_558 == recordId)
		{
			PictureOptions element = new PictureOptions();
			result2 = ReadSizedRecords(length, ReadPictureOptions, element);
			series.PictureOptions = element;
		}
		else if (ElementIds.byte_559 == recordId)
		{
			DataPoint3 element = new DataPoint3();
			result2 = ReadSizedRecords(length, ReadDataPoint, element);
			series.DataPoints.Add(element);
		}
		else if (ElementIds.byte_560 == recordId)
		{
			DataLabels element = new DataLabels();
			result2 = ReadSizedRecords(length, ReadDataLabels, element);
			series.Labels = element;
		}
		else if (ElementIds.byte_561 == recordId)
		{
			Trendline element = new Trendline();
			result2 = ReadSizedRecords(length, ReadTrendline, element);
			series.Trendlines.Add(element);
		}
		else if (ElementIds.byte_562 == recordId)
		{
			ErrorBars element = new ErrorBars();
			result2 = ReadSizedRecords(length, ReadErrorBars, element);
			series.ErrorBarList.Add(element);
		}
		else if (ElementIds.byte_563 == recordId)
		{
			CategorySource element = new CategorySource();
			result2 = ReadSizedRecords(length, ReadCategorySource, element);
			series.Categories = element;
		}
		else if (ElementIds.byte_564 == recordId)
		{
			ErrorAmount element = new ErrorAmount();
			result2 = ReadSizedRecords(length, ReadNumericSource, element);
			series.Values = element;
		}
		else if (ElementIds.byte_565 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			series.Extensions = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Fills an AreaChart3, created for byte_576. It reads the same members as ReadArea3DChart
	/// except that there is no gap depth.
	/// </summary>
	private int ReadAreaChart(byte recordId, long length, AreaChart3 chart)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_566 == recordId)
		{
			GroupingElement element = new GroupingElement();
			result = ReadSizedRecords(length, ReadGrouping, element);
			chart.Grouping = element;
		}
		else if (ElementIds.byte_567 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.VaryColors = element;
		}
		else if (ElementIds.byte_568 == recordId)
		{
			ChartSeries7 item = new ChartSeries7();
			result = ReadSizedRecords(length, ReadAreaSeries, item);
			chart.Series.Add(item);
		}
		else if (ElementIds.byte_569 == recordId)
		{
			DataLabels element = new DataLabels();
			result = ReadSizedRecords(length, ReadDataLabels, element);
			chart.Labels = element;
		}
		else if (ElementIds.byte_570 == recordId)
		{
			Gridlines element = new Gridlines();
			result = ReadSizedRecords(length, ReadGridlines, element);
			chart.DropLines = element;
		}
		else if (ElementIds.byte_571 == recordId)
		{
			IdValue element = new IdValue();
			result = ReadSizedRecords(length, ReadIdValue, element);
			chart.AxisIds.Add(element);
		}
		else if (ElementIds.byte_572 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			chart.Extensions = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a PlotArea. Each chart record appends an Enum239 tag to ChartTypes and the chart
	/// object to Charts at the same index. Each axis record appends a GainMode tag to AxisKinds and
	/// the axis to Axes, so the pairs of lists are matched by index. Example: byte_578 then
	/// byte_595 give ChartTypes [const_3], Charts [BarChart2], AxisKinds [Item3] and Axes
	/// [ValueAxis]. Layout, data table, shape properties and extensions are single fields.
	/// </summary>
	private int ReadPlotArea(byte recordId, long length, PlotArea plotArea)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_573 == recordId)
		{
			Layout2 element = new Layout2();
			result2 = ReadSizedRecords(length, ReadLayout, element);
			plotArea.Layout = element;
		}
		else if (ElementIds.byte_575 == recordId)
		{
			Area3DChart element = new Area3DChart();
			result2 = ReadSizedRecords(length, ReadArea3DChart, element);
			// Both adds follow the nested read, so a failed read still appends the partial chart
			// and keeps the two lists the same length.
			plotArea.ChartTypes.Add(Enum239.const_0);
			plotArea.Charts.Add(element);
		}
		else if (ElementIds.byte_576 == recordId)
		{
			AreaChart3 element = new AreaChart3();
			result2 = ReadSizedRecords(length, ReadAreaChart, element);
			plotArea.ChartTypes.Add(Enum239.const_1);
			plotArea.Charts.Add(element);
		}
		else if (ElementIds.byte_577 == recordId)
		{
			BarChart element = new BarChart();
			result2 = ReadSizedRecords(length, ReadBar3DChart, element);
			plotArea.ChartTypes.Add(Enum239.const_2);
			plotArea.Charts.Add(element);
		}
		else if (ElementIds.byte_578 == recordId)
		{
			BarChart2 element = new BarChart2();
			result2 = ReadSizedRecords(length, ReadBarChart, element);
			plotArea.ChartTypes.Add(Enum239.const_3);
			plotArea.Charts.Add(element);
		}
		else if (ElementIds.byte_579 == recordId)
		{
			BubbleChart element = new BubbleChart();
			result2 = ReadSizedRecords(length, ReadBubbleChart, element);
			plotArea.ChartTypes.Add(Enum239.const_4);
			plotArea.Charts.Add(element);
		}
		else if (ElementIds.byte_580 == recordId)
		{
			DoughnutChart element = new DoughnutChart();
			result2 = ReadSizedRecords(length, ReadDoughnutChart, element);
			plotArea.ChartTypes.Add(Enum239.const_5);
			plotArea.Charts.Add(element);
		}
		else if (ElementIds.byte_581 == recordId)
		{
			AreaChart2 element = new AreaChart2();
			result2 = ReadSizedRecords(length, ReadLine3DChart, element);
			plotArea.ChartTypes.Add(Enum239.const_6);
			plotArea.Charts.Add(element);
		}
		else if (ElementIds.byte_582 == recordId)
		{
			LineChart element = new LineChart();
			result2 = ReadSizedRecords(length, ReadLineChart, element);
			plotArea.ChartTypes.Add(Enum239.const_7);
			plotArea.Charts.Add(element);
		}
		else if (ElementIds.byte_583 == recordId)
		{
			OfPieChart element = new OfPieChart();
			result2 = ReadSizedRecords(length, ReadOfPieChart, element);
			plotArea.ChartTypes.Add(Enum239.const_8);
			plotArea.Charts.Add(element);
		}
		else if (ElementIds.byte_584 == recordId)
		{
			AreaChart element = new AreaChart();
			result2 = ReadSizedRecords(length, ReadPie3DChart, element);
			plotArea.ChartTypes.Add(Enum239.const_9);
			plotArea.Charts.Add(element);
		}
		else if (ElementIds.byte_585 == recordId)
		{
			PieChart element = new PieChart();
			result2 = ReadSizedRecords(length, ReadPieChart, element);
			plotArea.ChartTypes.Add(Enum239.const_10);
			plotArea.Charts.Add(element);
		}
		else if (ElementIds.byte_586 == recordId)
		{
			RadarChart element = new RadarChart();
			result2 = ReadSizedRecords(length, ReadRadarChart, element);
			plotArea.ChartTypes.Add(Enum239.const_11);
			plotArea.Charts.Add(element);
		}
		else if (ElementIds.byte_587 == recordId)
		{
			ScatterChart element = new ScatterChart();
			result2 = ReadSizedRecords(length, ReadScatterChart, element);
			plotArea.ChartTypes.Add(Enum239.const_12);
			plotArea.Charts.Add(element);
		}
		else if (ElementIds.byte_588 == recordId)
		{
			StockChart element = new StockChart();
			result2 = ReadSizedRecords(length, ReadStockChart, element);
			plotArea.ChartTypes.Add(Enum239.const_13);
			plotArea.Charts.Add(element);
		}
		else if (ElementIds.byte_589 == recordId)
		{
			SurfaceChart element = new SurfaceChart();
			result2 = ReadSizedRecords(length, ReadSurfaceChart, element);
			plotArea.ChartTypes.Add(Enum239.const_14);
			plotArea.Charts.Add(element);
		}
		else if (ElementIds.byte_590 == recordId)
		{
			Surface3DChart element = new Surface3DChart();
			result2 = ReadSizedRecords(length, ReadSurface3DChart, element);
			plotArea.ChartTypes.Add(Enum239.const_15);
			plotArea.Charts.Add(element);
		}
		else if (ElementIds.byte_592 == recordId)
		{
			CategoryAxis element = new CategoryAxis();
			result2 = ReadSizedRecords(length, ReadCategoryAxis, element);
			// Axis tags run Item0 for CategoryAxis, Item1 for ChartAxis2, Item2 for Axis2 and
			// Item3 for ValueAxis; each matches the object appended right after it.
			plotArea.AxisKinds.Add(GainMode.Item0);
			plotArea.Axes.Add(element);
		}
		else if (ElementIds.byte_593 == recordId)
		{
			ChartAxis2 element = new ChartAxis2();
			result2 = ReadSizedRecords(length, ReadDateAxis, element);
			plotArea.AxisKinds.Add(GainMode.Item1);
			plotArea.Axes.Add(element);
		}
		else if (ElementIds.byte_594 == recordId)
		{
			Axis2 element = new Axis2();
			result2 = ReadSizedRecords(length, ReadSeriesAxis, element);
			plotArea.AxisKinds.Add(GainMode.Item2);
			plotArea.Axes.Add(element);
		}
		else if (ElementIds.byte_595 == recordId)
		{
			ValueAxis element = new ValueAxis();
			result2 = ReadSizedRecords(length, ReadValueAxis, element);
			plotArea.AxisKinds.Add(GainMode.Item3);
			plotArea.Axes.Add(element);
		}
		else if (ElementIds.byte_596 == recordId)
		{
			DataTable2 element = new DataTable2();
			result2 = ReadSizedRecords(length, ReadDataTable, element);
			plotArea.DataTable = element;
		}
		else if (ElementIds.byte_597 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			// The spPr read status is not kept; it is Success in every case.
			plotArea.ShapeProperties = element;
		}
		else if (ElementIds.byte_598 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			plotArea.ExtensionList = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Reads the byte_599 thickness as text over the full record.
	/// </summary>
	private int ReadThickness(byte recordId, long length, Thickness thickness)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_599 == recordId)
		{
			thickness.Value = class61_0.ReadUnicodeChars((int)length);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a Surface, used for the floor, side wall and back wall, with thickness, shape
	/// properties, picture options and extensions.
	/// </summary>
	private int ReadSurface(byte recordId, long length, Surface surface)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_600 == recordId)
		{
			Thickness element = new Thickness();
			result2 = ReadSizedRecords(length, ReadThickness, element);
			surface.Thickness = element;
		}
		else if (ElementIds.byte_601 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			surface.ShapeProperties = element;
		}
		else if (ElementIds.byte_602 == recordId)
		{
			PictureOptions element = new PictureOptions();
			result2 = ReadSizedRecords(length, ReadPictureOptions, element);
			surface.PictureOptions = element;
		}
		else if (ElementIds.byte_603 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			surface.ExtensionList = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Reads one byte for byte_604 into Perspective.Value.
	/// </summary>
	private int ReadPerspective(byte recordId, long length, Perspective perspective)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_604 == recordId)
		{
			perspective.Value = class61_0.ReadByte();
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads the byte_605 depth percent as text over the full record.
	/// </summary>
	private int ReadDepthPercent(byte recordId, long length, DepthPercent depthPercent)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_605 == recordId)
		{
			depthPercent.Value = class61_0.ReadUnicodeChars((int)length);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads a 32-bit integer for byte_606 into RotationY.Value.
	/// </summary>
	private int ReadRotationY(byte recordId, long length, RotationY rotationY)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_606 == recordId)
		{
			rotationY.Value = class61_0.ReadInt32();
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads the byte_607 height percent as text over the full record.
	/// </summary>
	private int ReadHeightPercent(byte recordId, long length, HeightPercent heightPercent)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_607 == recordId)
		{
			heightPercent.Value = class61_0.ReadUnicodeChars((int)length);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads the byte_608 value with ReadNextByte rather than the ReadByte used elsewhere; how the
	/// two differ is up to the buffer type.
	/// </summary>
	private int ReadRotationX(byte recordId, long length, RotationX rotationX)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_608 == recordId)
		{
			rotationX.Value = class61_0.ReadNextByte();
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a View3D with rotation X, height percent, rotation Y, depth percent, a
	/// right-angle-axes flag, perspective and extensions.
	/// </summary>
	private int ReadView3D(byte recordId, long length, View3D view)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_609 == recordId)
		{
			RotationX element = new RotationX();
			result = ReadSizedRecords(length, ReadRotationX, element);
			view.RotationX = element;
		}
		else if (ElementIds.byte_610 == recordId)
		{
			HeightPercent element = new HeightPercent();
			result = ReadSizedRecords(length, ReadHeightPercent, element);
			view.HeightPercent = element;
		}
		else if (ElementIds.byte_611 == recordId)
		{
			RotationY element = new RotationY();
			result = ReadSizedRecords(length, ReadRotationY, element);
			view.RotationY = element;
		}
		else if (ElementIds.byte_612 == recordId)
		{
			DepthPercent element = new DepthPercent();
			result = ReadSizedRecords(length, ReadDepthPercent, element);
			view.DepthPercent = element;
		}
		else if (ElementIds.byte_613 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			view.RightAngleAxes = element;
		}
		else if (ElementIds.byte_614 == recordId)
		{
			Perspective element = new Perspective();
			result = ReadSizedRecords(length, ReadPerspective, element);
			view.Perspective = element;
		}
		else if (ElementIds.byte_615 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			view.ExtensionList = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a SeriesData, the object ReadPivotFormats appends for each pivot format. It reads
	/// index, shape and text properties, a marker, a single DataLabel3 and extensions.
	/// </summary>
	private int ReadPivotFormat(byte recordId, long length, SeriesData pivotFormat)
	{
		int result2 = StatusCodes.Success;
		if (ElementIds.byte_616 == recordId)
		{
			IdValue element = new IdValue();
			result2 = ReadSizedRecords(length, ReadIdValue, element);
			pivotFormat.Index = element;
		}
		else if (ElementIds.byte_617 == recordId)
		{
			ShapeProperties element = new ShapeProperties("c:spPr");
			ReadShapeProperties(0, length, element);
			pivotFormat.ShapeProperties = element;
		}
		else if (ElementIds.byte_618 == recordId)
		{
			TextBody element = new TextBody("c:txPr");
			result2 = ReadTextBody(0, length, element);
			pivotFormat.TextProperties = element;
		}
		else if (ElementIds.byte_619 == recordId)
		{
			Marker element = new Marker();
			result2 = ReadSizedRecords(length, ReadMarker, element);
			pivotFormat.Marker = element;
		}
		else if (ElementIds.byte_620 == recordId)
		{
			DataLabel3 element = new DataLabel3();
			result2 = ReadSizedRecords(length, ReadDataLabel, element);
			pivotFormat.DataLabel = element;
		}
		else if (ElementIds.byte_621 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result2 = ReadSizedRecords(length, ReadExtensionList, element);
			pivotFormat.ExtensionList = element;
		}
		else
		{
			result2 = StatusCodes.Continue;
		}
		return result2;
	}

	/// <summary>
	/// Each byte_622 record appends a SeriesData to Pivots in stream order.
	/// </summary>
	private int ReadPivotFormats(byte recordId, long length, PivotFormatList pivotFormats)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_622 == recordId)
		{
			SeriesData item = new SeriesData();
			result = ReadSizedRecords(length, ReadPivotFormat, item);
			pivotFormats.Pivots.Add(item);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills the ChartElement2 stored by the byte_9 top-level record with title, auto-title-deleted
	/// flag, pivot formats and 3D view. Floor, side wall and back wall are all Surface objects read
	/// by ReadSurface. Plot area, legend, visible-only flag, display-blanks mode,
	/// show-labels-over-max flag and extensions complete it.
	/// </summary>
	private int ReadChartElement(byte recordId, long length, ChartElement2 chart)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_623 == recordId)
		{
			Title2 element = new Title2();
			result = ReadSizedRecords(length, ReadTitle, element);
			chart.Title = element;
		}
		else if (ElementIds.byte_624 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.AutoTitleDeleted = element;
		}
		else if (ElementIds.byte_625 == recordId)
		{
			PivotFormatList element = new PivotFormatList();
			result = ReadSizedRecords(length, ReadPivotFormats, element);
			chart.PivotFormats = element;
		}
		else if (ElementIds.byte_626 == recordId)
		{
			View3D element = new View3D();
			result = ReadSizedRecords(length, ReadView3D, element);
			chart.View3D = element;
		}
		else if (ElementIds.byte_627 == recordId)
		{
			Surface element = new Surface();
			result = ReadSizedRecords(length, ReadSurface, element);
			chart.Floor = element;
		}
		else if (ElementIds.byte_628 == recordId)
		{
			Surface element = new Surface();
			result = ReadSizedRecords(length, ReadSurface, element);
			chart.SideWall = element;
		}
		else if (ElementIds.byte_629 == recordId)
		{
			Surface element = new Surface();
			result = ReadSizedRecords(length, ReadSurface, element);
			chart.BackWall = element;
		}
		else if (ElementIds.byte_630 == recordId)
		{
			PlotArea element = new PlotArea();
			result = ReadSizedRecords(length, ReadPlotArea, element);
			chart.PlotArea = element;
		}
		else if (ElementIds.byte_631 == recordId)
		{
			Legend element = new Legend();
			result = ReadSizedRecords(length, ReadLegend, element);
			chart.Legend = element;
		}
		else if (ElementIds.byte_632 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.PlotVisOnly = element;
		}
		else if (ElementIds.byte_633 == recordId)
		{
			DisplayBlanks element = new DisplayBlanks();
			result = ReadSizedRecords(length, ReadDisplayBlanks, element);
			chart.DisplayBlanksAs = element;
		}
		else if (ElementIds.byte_634 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			chart.ShowDataLabelsOverMax = element;
		}
		else if (ElementIds.byte_635 == recordId)
		{
			ExtensionList element = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, element);
			chart.ExtensionList = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills ChartInterfaceState from five BooleanValue children: chart object, data, formatting,
	/// selection and user interface.
	/// </summary>
	private int ReadInterfaceState(byte recordId, long length, ChartInterfaceState state)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_636 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			state.ChartObject = element;
		}
		else if (ElementIds.byte_637 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			state.Data = element;
		}
		else if (ElementIds.byte_638 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			state.Formatting = element;
		}
		else if (ElementIds.byte_639 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			state.Selection = element;
		}
		else if (ElementIds.byte_640 == recordId)
		{
			BooleanValue element = new BooleanValue();
			result = ReadSizedRecords(length, ReadBooleanValue, element);
			state.UserInterface = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills a NamedFormatEntry with name text over the full record, a format id as an IdValue, and
	/// extensions. Unlike most elements, Extensions is a list here, and each byte_643 record
	/// appends another ExtensionList.
	/// </summary>
	private int ReadNamedFormat(byte recordId, long length, NamedFormatEntry entry)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_641 == recordId)
		{
			entry.Name = class61_0.ReadUnicodeChars((int)length);
		}
		else if (ElementIds.byte_642 == recordId)
		{
			IdValue element = new IdValue();
			result = ReadSizedRecords(length, ReadIdValue, element);
			entry.FormatId = element;
		}
		else if (ElementIds.byte_643 == recordId)
		{
			ExtensionList item = new ExtensionList();
			result = ReadSizedRecords(length, ReadExtensionList, item);
			entry.Extensions.Add(item);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_644 into Value; used both for the top-level byte_5 record and inside
	/// AlternateFallback.
	/// </summary>
	private int ReadFallbackStyle(byte recordId, long length, FallbackStyle style)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_644 == recordId)
		{
			style.Value = class61_0.ReadByte();
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads one byte for byte_645 into ChoiceStyle.Value.
	/// </summary>
	private int ReadChoiceStyle(byte recordId, long length, ChoiceStyle style)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_645 == recordId)
		{
			style.Value = class61_0.ReadByte();
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Reads the byte_646 value as text over the full record into StringValue2.
	/// </summary>
	private int ReadStringValue(byte recordId, long length, StringValue2 stringValue)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_646 == recordId)
		{
			stringValue.Value = class61_0.ReadUnicodeChars((int)length);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills AlternateContent. Each byte_647 record appends an AlternateChoice in stream order, and
	/// byte_648 sets the single fallback, a later one replacing an earlier one.
	/// </summary>
	private int ReadAlternateContent(byte recordId, long length, AlternateContent content)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_647 == recordId)
		{
			AlternateChoice item = new AlternateChoice();
			result = ReadSizedRecords(length, ReadAlternateChoice, item);
			content.Choices.Add(item);
		}
		else if (ElementIds.byte_648 == recordId)
		{
			AlternateFallback element = new AlternateFallback();
			result = ReadSizedRecords(length, ReadAlternateFallback, element);
			content.Fallback = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills an AlternateChoice with a style read by ReadChoiceStyle and Requires text over the
	/// full record.
	/// </summary>
	private int ReadAlternateChoice(byte recordId, long length, AlternateChoice choice)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_649 == recordId)
		{
			ChoiceStyle element = new ChoiceStyle();
			result = ReadSizedRecords(length, ReadChoiceStyle, element);
			choice.Style = element;
		}
		else if (ElementIds.byte_650 == recordId)
		{
			choice.Requires = class61_0.ReadUnicodeChars((int)length);
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}

	/// <summary>
	/// Fills an AlternateFallback with a FallbackStyle read by ReadFallbackStyle.
	/// </summary>
	private int ReadAlternateFallback(byte recordId, long length, AlternateFallback fallback)
	{
		int result = StatusCodes.Success;
		if (ElementIds.byte_651 == recordId)
		{
			FallbackStyle element = new FallbackStyle();
			result = ReadSizedRecords(length, ReadFallbackStyle, element);
			fallback.Style = element;
		}
		else
		{
			result = StatusCodes.Continue;
		}
		return result;
	}
}
