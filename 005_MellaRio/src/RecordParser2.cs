/*
 * Decodes tagged binary records from the shared reader into document properties and color values,
 * and provides the loops that walk sized records. PropertyRecordParser and AttributeRecordParser
 * read a length-prefixed record in two parts: first tag/value pairs closed by a terminator byte,
 * then optional nested blocks. After that they seek to the record's computed end. RecordParser2's
 * loops read a tag and size for each entry and hand them to a callback. When the callback answers
 * Continue, the loop skips the payload, so a callback only needs to handle the tags it knows. All
 * of them share one Reader and rely on each callback consuming exactly the bytes it was given.
 */
using System;
using System.Xml;

internal class PropertyRecordParser: RecordParserBase
{
	internal int ParsePropertyRecord()
	{
		// Values are written onto the builder returned by the workbook context rather than
		// returned to the caller.
		PropertyBuilder properties = base.Context.DefinedStyles();
		this.Reader.SkipRead(1L);
		// C# evaluates the position before ReadInt32 runs, so the +4 covers the length field
		// itself: at position 100 with a length of 40, the record ends at 144.
		long end = this.Reader.GetReadPosition() + this.Reader.ReadInt32() + 4;
		this.Reader.SkipRead(1L);
		byte tag;
		// Pairs run until the terminator byte, and each tag fixes the type of its value, so the
		// reader stays aligned only while every read matches the stored type.
		while ((tag = this.Reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			switch (tag)
			{
			case 0:
				properties.SetApplicationName(this.Reader.ReadSizedString());
				break;
			case 1:
				properties.SetCompany(this.Reader.ReadSizedString());
				break;
			case 2:
				// Values that are not kept are still read, so that the next tag byte comes from
				// the right place.
				this.Reader.ReadSizedString();
				break;
			case 3:
				properties.SetManager(this.Reader.ReadSizedString());
				break;
			case 4:
				// Convert.ToInt32 throws FormatException when the stored text is not an integer,
				// which ends parsing of the whole record.
				properties.SetDocumentSecurity(Convert.ToInt32(this.Reader.ReadSizedString()));
				break;
			case 5:
				TimeSpan.FromMinutes(this.Reader.ReadUInt32());
				break;
			case 6:
				properties.SetPageCount(this.Reader.ReadInt32());
				break;
			case 7:
				properties.SetWordCount(this.Reader.ReadInt32());
				break;
			case 8:
				this.Reader.ReadUInt32();
				break;
			case 9:
				this.Reader.ReadUInt32();
				break;
			case 10:
				this.Reader.ReadUInt32();
				break;
			case 11:
				this.Reader.ReadUInt32();
				break;
			case 12:
				properties.SetLinksUpToDate(this.Reader.ReadBool());
				break;
			case 13:
				this.Reader.ReadBool();
				break;
			case 14:
				this.Reader.ReadBool();
				break;
			case 15:
				this.Reader.ReadBool();
				break;
			}
		}
		// Nested blocks fill the rest of the record: a leading 0 marks a block of extended
		// properties, and any other marker is handed to SkipPrefixedBlock.
		while (this.Reader.GetReadPosition() < end)
		{
			if (this.Reader.ReadByte() == 0)
			{
				// This uses the same position-plus-length-plus-4 rule as the outer record to find
				// where the block ends.
				long blockEnd = this.Reader.GetReadPosition() + this.Reader.ReadInt32() + 4;
				this.Reader.SkipRead(1L);
				byte extendedTag;
				while ((extendedTag = this.Reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
				{
					switch (extendedTag)
					{
					case 16:
						properties.SetCharacterCount(this.Reader.ReadInt32());
						break;
					case 17:
						properties.SetCharacterCountWithSpaces(this.Reader.ReadInt32());
						break;
					case 18:
						this.Reader.ReadUInt32();
						break;
					case 19:
						properties.SetTemplate(this.Reader.ReadSizedString());
						break;
					case 20:
						properties.SetLineCount(this.Reader.ReadInt32());
						break;
					case 21:
						properties.SetHyperlinkBase(this.Reader.ReadSizedString());
						break;
					case 22:
						this.Reader.ReadUInt32();
						break;
					}
				}
				// Seeking to the block end leaves the reader past the whole block, however many
				// pairs were read.
				this.Reader.SeekRead(blockEnd);
			}
			else
			{
				this.Reader.SkipPrefixedBlock();
			}
		}
		// The record always ends at its declared length, so any trailing data is stepped over.
		this.Reader.SeekRead(end);
		return StatusCodes.Success;
	}
}

internal partial class RecordParser2: RecordParserBase
{
	/// <summary>
	/// Walks entries made of a tag byte, a 4-byte size and a payload until length bytes are
	/// counted. Position advances from the sizes, not from the reader, so a processor that returns
	/// Success must have consumed exactly size bytes.
	/// </summary>
	internal int ParseRecord(long length, ValueProcessor processor)
	{
		int status = StatusCodes.Success;
		long position = 0L;
		while (position < length)
		{
			byte tag = this.Reader.ReadByte();
			long size = this.Reader.ReadInt32();
			status = processor(tag, size);
			// Continue means the processor left the payload unread, so it is skipped here; a
			// failed skip returns its status.
			if (status == StatusCodes.Continue && (status = this.Reader.SkipRead(size)) != StatusCodes.Success)
			{
				return status;
			}
			if (status != StatusCodes.Success)
			{
				return status;
			}
			// Each entry is five header bytes plus its payload, so an entry of size 7 moves
			// position by 12.
			position += size + 5L;
		}
		return status;
	}

	/// <summary>
	/// Same walk as ParseRecord, but the handler also gets item so it can fill a caller-supplied
	/// object. Unread payloads are consumed with ReadByteArray and the status is reset to Success.
	/// </summary>
	internal int ForEachRecord<T>(long length, GenericValueHandler<T> handler, T item)
	{
		int status = StatusCodes.Success;
		long position = 0L;
		while (position < length)
		{
			byte tag = this.Reader.ReadByte();
			long size = this.Reader.ReadInt32();
			status = handler(tag, size, item);
			if (status == StatusCodes.Continue)
			{
				this.Reader.ReadByteArray((int)size);
				status = StatusCodes.Success;
			}
			else if (status != StatusCodes.Success)
			{
				return status;
			}
			position += size + 5L;
		}
		return status;
	}

	/// <summary>
	/// Same stepping and skipping as ForEachRecord, with a ParseContext also passed through to the
	/// handler.
	/// </summary>
	internal int ForEachRecordWithContext<T>(long length, GenericValueHandlerWithContext<T> handler, T item, ParseContext parseContext)
	{
		int status = StatusCodes.Success;
		long position = 0L;
		while (position < length)
		{
			byte tag = this.Reader.ReadByte();
			long size = this.Reader.ReadInt32();
			status = handler(tag, size, item, parseContext);
			if (status == StatusCodes.Continue)
			{
				this.Reader.ReadByteArray((int)size);
				status = StatusCodes.Success;
			}
			else if (status != StatusCodes.Success)
			{
				return status;
			}
			position += size + 5L;
		}
		return status;
	}

	/// <summary>
	/// Entries here carry a tag byte and a kind byte instead of a stored size. The payload size
	/// comes from the kind, and only BYTE_ARRAY has its own 4-byte length.
	/// </summary>
	internal int ParseEnumRecords(long length, ValueProcessor processor)
	{
		int status = StatusCodes.Success;
		long position = 0L;
		while (position < length)
		{
			byte tag = this.Reader.ReadByte();
			FieldKind kind = (FieldKind)this.Reader.ReadByte();
			int headerSize = 2;
			int size;
			switch (kind)
			{
			case FieldKind.BOOL:
				size = 0;
				break;
			case FieldKind.BOOLFALSE:
				size = 1;
				break;
			case FieldKind.BOOLTRUE:
				size = 2;
				break;
			case FieldKind.INT32ZERO:
				size = 3;
				break;
			case FieldKind.INT32TWOSLE:
				size = 4;
				break;
			case FieldKind.N8_BYTES:
				size = 8;
				break;
			case FieldKind.BYTE_ARRAY:
				size = this.Reader.ReadInt32();
				// The extra length field counts toward the header, so a 10-byte BYTE_ARRAY
				// advances position by 2 + 4 + 10 = 16.
				headerSize += 4;
				break;
			case FieldKind.DOUBLE:
				size = 8;
				break;
			case FieldKind.FILETIME:
				size = 8;
				break;
			default:
				// An unknown kind gives no payload size, so the walk stops with Pending and the
				// reader just past the kind byte.
				return StatusCodes.Pending;
			}
			status = processor(tag, size);
			if (status == StatusCodes.Continue)
			{
				this.Reader.ReadByteArray(size);
				status = StatusCodes.Success;
			}
			else if (status != StatusCodes.Success)
			{
				return status;
			}
			// For example, an INT32TWOSLE entry adds 4 + 2 = 6.
			position += (long)(size + headerSize);
		}
		return status;
	}

	internal int ParseEnumRecordsWith<T>(long length, GenericValueHandler<T> handler, T item)
	{
		int status = StatusCodes.Success;
		long position = 0L;
		while (position < length)
		{
			byte tag = this.Reader.ReadByte();
			FieldKind kind = (FieldKind)this.Reader.ReadByte();
			int headerSize = 2;
			int size;
			switch (kind)
			{
			case FieldKind.BOOL:
				size = 0;
				break;
			case FieldKind.BOOLFALSE:
				size = 1;
				break;
			case FieldKind.BOOLTRUE:
				size = 2;
				break;
			case FieldKind.INT32ZERO:
				size = 3;
				break;
			case FieldKind.INT32TWOSLE:
				size = 4;
				break;
			case FieldKind.N8_BYTES:
				size = 8;
				break;
			case FieldKind.BYTE_ARRAY:
				size = this.Reader.ReadInt32();
				headerSize += 4;
				break;
			case FieldKind.DOUBLE:
				size = 8;
				break;
			case FieldKind.FILETIME:
				size = 8;
				break;
			default:
				return StatusCodes.Pending;
			}
			status = handler(tag, size, item);
			if (status == StatusCodes.Continue)
			{
				this.Reader.ReadByteArray(size);
				status = StatusCodes.Success;
			}
			else if (status != StatusCodes.Success)
			{
				return status;
			}
			position += (long)(size + headerSize);
		}
		return status;
	}

	/// <summary>
	/// Handler for ParseEnumRecordsWith that maps each tag onto a ColorChoice attribute; unknown
	/// tags return Continue so the caller consumes their payload.
	/// </summary>
	internal int ReadValue(byte tag, long length, ColorChoice color)
	{
		int status = StatusCodes.Success;
		switch ((LayoutStyle)tag)
		{
		case LayoutStyle.Item0:
			color.SetAttribute(ThicknessLevel.Code2, this.Reader.ReadInt32());
			break;
		case LayoutStyle.Item1:
			this.Reader.ReadByte();
			break;
		case LayoutStyle.Item2:
		{
			// The byte is turned into its decimal text and parsed back, so the value is always
			// between 0 and 255.
			int value = TextUtil.ParseInt32(this.Reader.ReadByte().ToString() ?? "");
			color.SetAttribute(ThicknessLevel.Code4, value);
			break;
		}
		case LayoutStyle.Item3:
			// The double goes through ToString and TextUtil.ParseDouble before reaching SetTint.
			color.SetTint(TextUtil.ParseDouble(this.Reader.ReadDouble().ToString() ?? ""));
			break;
		default:
			status = StatusCodes.Continue;
			break;
		}
		return status;
	}

	internal ColorChoice ReadValueBlock(long length)
	{
		// The new color is filled by the tag walk and returned whatever status the walk ends with.
		ColorChoice color = new ColorChoice(false);
		this.ParseEnumRecordsWith<ColorChoice>(length, new GenericValueHandler<ColorChoice>(this.ReadValue), color);
		return color;
	}

	/// <summary>
	/// Returns the end of a block using the position-plus-length-plus-4 rule, leaving the reader
	/// one byte past the unsigned length.
	/// </summary>
	internal long SkipBlock()
	{
		this.Reader.ReadByte();
		long end = this.Reader.GetReadPosition() + this.Reader.ReadUInt32() + 4;
		this.Reader.SkipRead(1L);
		return end;
	}
}

internal class AttributeRecordParser: RecordParserBase
{
	internal int ParseAttributeRecord()
	{
		// Same outer layout as ParsePropertyRecord: a marker byte, a length, one more byte,
		// tag/value pairs up to the terminator, then nested blocks.
		PropertyBuilder properties = base.Context.DefinedStyles();
		this.Reader.SkipRead(1L);
		long end = this.Reader.GetReadPosition() + this.Reader.ReadInt32() + 4;
		this.Reader.SkipRead(1L);
		byte tag;
		while ((tag = this.Reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			switch (tag)
			{
			case 0:
				properties.SetTitle(this.Reader.ReadSizedString());
				break;
			case 1:
				properties.SetAuthor(this.Reader.ReadSizedString());
				break;
			case 2:
				properties.SetLastAuthor(this.Reader.ReadSizedString());
				break;
			case 3:
				// Non-numeric revision text makes Convert.ToInt32 throw FormatException.
				properties.SetRevisionNumber(Convert.ToInt32(this.Reader.ReadSizedString()));
				break;
			case 4:
				properties.SetCreatedTime(DateValueParser.Parse(this.Reader.ReadSizedString()));
				break;
			case 5:
				properties.SetLastSaveTime(DateValueParser.Parse(this.Reader.ReadSizedString()));
				break;
			}
		}
		while (this.Reader.GetReadPosition() < end)
		{
			if (this.Reader.ReadByte() == 0)
			{
				long blockEnd = this.Reader.GetReadPosition() + this.Reader.ReadInt32() + 4;
				this.Reader.SkipRead(1L);
				byte extendedTag;
				while ((extendedTag = this.Reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
				{
					switch (extendedTag)
					{
					case 6:
						// XmlConvert.DecodeName turns _xHHHH_ escapes back into characters, so
						// subject and content status are stored decoded.
						properties.SetSubject(XmlConvert.DecodeName(this.Reader.ReadSizedString()));
						break;
					case 7:
						properties.SetKeywords(this.Reader.ReadSizedString());
						break;
					case 8:
						properties.SetComments(this.Reader.ReadSizedString());
						break;
					case 9:
						this.Reader.ReadSizedString();
						break;
					case 10:
						properties.SetCategory(this.Reader.ReadSizedString());
						break;
					case 11:
						this.Reader.ReadSizedString();
						break;
					case 12:
						properties.SetLastPrinted(DateValueParser.Parse(this.Reader.ReadSizedString()));
						break;
					case 13:
						properties.SetContentStatus(XmlConvert.DecodeName(this.Reader.ReadSizedString()));
						break;
					case 14:
						properties.SetDocumentSecurity(Convert.ToInt32(this.Reader.ReadSizedString()));
						break;
					}
				}
				// Seeking to the block end steps past the block no matter which pairs it held.
				this.Reader.SeekRead(blockEnd);
			}
			else
			{
				this.Reader.SkipPrefixedBlock();
			}
		}
		this.Reader.SeekRead(end);
		return StatusCodes.Success;
	}
}
