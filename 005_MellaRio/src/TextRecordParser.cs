/*
 * Parses two kinds of length-prefixed blocks through the shared RecordParser2 loops.
 * ImageRecordParser reads keyed entries whose fields are Unicode strings into a KeyedEntry.
 * TextRecordParser reads string items into the sheets' row storage. Each item is either plain text
 * or a series of runs, where a run holds text and font properties; the runs are packed into
 * (offset, font index) pairs. Nested callbacks get their target through small context classes, and
 * TextRecordParser keeps per-item scratch state in fields that are reset before each item.
 */
using System.Text;
using System;

internal class ImageRecordParser: RecordParserBase
{
	internal int ParseBlock()
	{
		// AllocateSegment is asked for the 4-byte length before it is read, and then for the body
		// of that length. Any non-success status is returned unchanged.
		int status = this.Reader.AllocateSegment(4);
		if (status != StatusCodes.Success)
		{
			return status;
		}
		long length = this.Reader.ReadUInt32();
		status = this.Reader.AllocateSegment((int)length);
		if (status != StatusCodes.Success)
		{
			return status;
		}
		status = this.Parser.ParseRecord(length, new ValueProcessor(this.ParseEntry));
		return status;
	}

	/// <summary>
	/// Only tag 0 describes an entry; each one gets its own KeyedEntry, filled by a nested
	/// ParseRecord over that entry's bytes.
	/// </summary>
	private int ParseEntry(byte tag, long length)
	{
		ImageRecordParser.EntryContext entryContext = new ImageRecordParser.EntryContext();
		entryContext.Owner = this;
		int status = StatusCodes.Success;
		if (tag == 0)
		{
			entryContext.Target = new KeyedEntry();
			status = this.Parser.ParseRecord(length, new ValueProcessor(entryContext.Invoke));
		}
		return status;
	}

	/// <summary>
	/// Field tags are cast to ErrorKind, and each case reads a Unicode string of the record's size.
	/// </summary>
	private int ReadEntryField(byte tag, long length, KeyedEntry entry)
	{
		int status = StatusCodes.Success;
		switch ((ErrorKind)tag)
		{
		case ErrorKind.One:
			entry.SetCategory(this.Reader.ReadUnicodeString((int)length));
			break;
		case ErrorKind.Two:
			entry.SetValue(this.Reader.ReadUnicodeString((int)length));
			break;
		case ErrorKind.Three:
			entry.SetLabel(this.Reader.ReadUnicodeString((int)length));
			break;
		case ErrorKind.Four:
			entry.SetKey(this.Reader.ReadUnicodeString((int)length));
			break;
		}
		return status;
	}

	/// <summary>
	/// Binds the owner and target entry so that ReadEntryField fits the two-argument ValueProcessor
	/// delegate.
	/// </summary>
	private sealed class EntryContext
	{
		public ImageRecordParser Owner;
		public KeyedEntry Target;

		internal int Invoke(byte tag, long length)
		{
			return this.Owner.ReadEntryField(tag, length, this.Target);
		}
	}
}

internal class TextRecordParser: RecordParserBase
{
	/// <summary>
	/// Scratch state for the string item being parsed. ReadStringEntry clears it before each item,
	/// so it is valid only within one item.
	/// </summary>
	private int runCount;
	private StringBuilder textBuilder;
	private short[] runs;
	private string text;
	private RichTextBlock richText;

	internal int ParseTextBlock()
	{
		TextRecordParser.TextContext textContext = new TextRecordParser.TextContext();
		textContext.Owner = this;
		textContext.Target = base.Context.Sheets().Rows;
		int status = this.Reader.AllocateSegment(4);
		if (status != StatusCodes.Success)
		{
			return status;
		}
		long length = this.Reader.ReadUInt32();
		status = this.Reader.AllocateSegment((int)length);
		if (status != StatusCodes.Success)
		{
			return status;
		}
		status = this.Parser.ParseRecord(length, new ValueProcessor(textContext.Invoke));
		return status;
	}

	private int ReadStringEntry(byte tag, long length, RowStorage storage)
	{
		int status = StatusCodes.Success;
		if (tag == 0)
		{
			// The current count becomes this item's index, so items are stored in the order they
			// are read.
			int index = storage.GetCount();
			this.runCount = 0;
			this.textBuilder = null;
			this.runs = null;
			this.text = null;
			this.richText = null;
			status = this.Parser.ParseRecord(length, new ValueProcessor(this.ReadStringPart));
			// Without runs, the item is plain text, and a missing text part is stored as an empty
			// string.
			if (this.runCount == 0)
			{
				if (this.text == null)
				{
					this.text = "";
				}
				SharedStringValue value = new SharedStringValue(this.text, 0);
				storage.SetEntry(value, index);
			}
			else
			{
				byte[] array = null;
				if (this.runCount != 0 && this.runs != null)
				{
					int start = 0;
					int count = this.runCount;
					// A first run with font index -1 is dropped. Example: runs [0,-1,5,3] with
					// runCount 2 become a 4-byte array holding offset 5 and font 3.
					if (this.runs[1] == -1)
					{
						count--;
						start = 1;
					}
					// Each kept run takes 4 bytes: a 16-bit offset, then a 16-bit font index.
					array = new byte[count * 4];
					for (int j = 0; j < count; j++)
					{
						short position = this.runs[start * 2];
						short fontIndex = this.runs[start * 2 + 1];
						start++;
						TextUtil.WriteInt16(array, j * 4, position);
						TextUtil.WriteInt16(array, j * 4 + 2, fontIndex);
					}
					// With runs, the text is rebuilt from the run texts, replacing any plain-text
					// part.
					this.text = this.textBuilder.ToString();
				}
				if (this.richText != null)
				{
					ByteValue richValue = new ByteValue(this.text, array, this.richText);
					storage.SetEntry(richValue, index);
				}
				else
				{
					storage.SetText(this.text, index, array);
				}
			}
		}
		else
		{
			// Tags other than 0 return Continue so that ParseRecord skips them.
			status = StatusCodes.Continue;
		}
		return status;
	}

	private int ReadStringPart(byte tag, long length)
	{
		int status = StatusCodes.Success;
		// Tag 3 is plain text, tag 1 is one run, and anything else is left for ParseRecord to
		// skip.
		if (tag != 1)
		{
			if (tag != 3)
			{
				status = StatusCodes.Continue;
			}
			else
			{
				this.text = this.Reader.ReadUnicodeString((int)length);
			}
		}
		else
		{
			if (this.textBuilder == null)
			{
				this.textBuilder = new StringBuilder();
				this.runs = new short[2];
			}
			else if (this.runCount * 2 >= this.runs.Length)
			{
				short[] array = new short[this.runCount * 2 + 50];
				Array.Copy(this.runs, array, this.runs.Length);
				this.runs = array;
			}
			// A run starts at the builder's length before ReadRun appends its text. Stored as a
			// short, an offset is meaningful only up to 32767.
			short position = (short)this.textBuilder.Length;
			FontRecord font = new FontRecord(this.Context.Sheets(), null);
			// ReadRun appends this run's text and fills the font from the nested properties.
			status = this.Parser.ForEachRecord<FontRecord>(length, new GenericValueHandler<FontRecord>(this.ReadRun), font);
			int fontIndex = 0;
			if (this.runCount == 0 && font == null)
			{
				fontIndex = -1;
			}
			if (font != null)
			{
				fontIndex = TextUtil.GetFontIndex(font, this.Context.Sheets());
			}
			this.runs[this.runCount * 2] = position;
			this.runs[this.runCount * 2 + 1] = (short)fontIndex;
			this.runCount++;
		}
		return status;
	}

	/// <summary>
	/// Highest carries the run text, which is unescaped before it is appended. High carries font
	/// properties in kind-sized form. ForEachRecord consumes any other tag.
	/// </summary>
	private int ReadRun(byte tag, long length, FontRecord font)
	{
		int status = StatusCodes.Success;
		switch ((Priority)tag)
		{
		case Priority.Highest:
			this.textBuilder.Append(TextUtil.UnescapeText(this.Reader.ReadUnicodeString((int)length)));
			break;
		case Priority.High:
			status = this.Parser.ParseEnumRecordsWith<FontRecord>(length, new GenericValueHandler<FontRecord>(this.ReadFontProperty), font);
			break;
		default:
			status = StatusCodes.Continue;
			break;
		}
		return status;
	}

	private int ReadFontProperty(byte tag, long length, FontRecord font)
	{
		int status = StatusCodes.Success;
		// Unknown tags return Continue so ParseEnumRecordsWith consumes their payload. Where the
		// default sits among the cases does not change matching.
		switch ((RetryLevel)tag)
		{
		case RetryLevel.Level0:
			font.SetItalic(this.Reader.ReadBool());
			break;
		case RetryLevel.Level1:
			font.Color = this.Parser.ReadValueBlock(length);
			break;
		default:
			status = StatusCodes.Continue;
			break;
		case RetryLevel.Level3:
			font.SetBold(this.Reader.ReadBool());
			break;
		case RetryLevel.Level4:
			font.SetName(this.Reader.ReadUnicodeString((int)length));
			break;
		case RetryLevel.Level5:
			font.SetStrikeout(this.Reader.ReadBool());
			break;
		case RetryLevel.Level6:
			font.SetSize(this.Reader.ReadDouble());
			break;
		case RetryLevel.Level7:
			font.SetEmphasis(OfficeValueConverters.ToEmphasisKind(this.Reader.ReadNextByte()));
			break;
		case RetryLevel.Level8:
		{
			byte position = this.Reader.ReadNextByte();
			// A value of 1 sets superscript and 2 sets subscript; any other value leaves both
			// unset.
			if (position != 1)
			{
				if (position == 2)
				{
					font.SetSubscript(true);
				}
			}
			else
			{
				font.SetSuperscript(true);
			}
			break;
		}
		case RetryLevel.Level9:
			font.SetBreakKind(OfficeValueConverters.ToBorderBreakKind(this.Reader.ReadNextByte()));
			break;
		}
		return status;
	}

	/// <summary>
	/// Binds the parser and row storage so that ReadStringEntry fits the ValueProcessor delegate.
	/// </summary>
	private sealed class TextContext
	{
		public TextRecordParser Owner;
		public RowStorage Target;

		internal int Invoke(byte tag, long length)
		{
			return this.Owner.ReadStringEntry(tag, length, this.Target);
		}
	}
}
