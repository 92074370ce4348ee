/*
 * Reads a run of binary records that describe one view and builds the view object, its fields,
 * items, formats and extra settings from them. ReadRecords creates and registers the view and lets
 * ReadView parse the opening record. It then dispatches each following record by its 16-bit id to
 * one reader until an id it does not handle appears. All readers share the current record through
 * the data field, which ReadRecord and ReadRecordById replace. The field counts and dataField set
 * by ReadView are used by later records, so ReadView must run first. When ReadView reports a
 * skipped cache, the records that follow are kept as raw byte arrays instead.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;

/// <summary>
/// Summary description for RecordReader2.
/// </summary>
internal partial class RecordReader2
{
	private RecordSource source;
	/// <summary>
	/// Two-byte scratch buffer handed to every id read; it is allocated once in the constructor and
	/// reused.
	/// </summary>
	private byte[] idBuffer;
	private ByteReader reader;
	private ushort recordId;
	/// <summary>
	/// Payload of the most recent record, replaced by each ReadRecord or ReadRecordById call, so a
	/// reader must take all it needs before reading the next record.
	/// </summary>
	private byte[] data;
	private ushort recordSize;
	private spr᪱ view;
	private FormulaBookContext context;
	private Workbook4 workbook;
	/// <summary>
	/// Shared field object that stands for the data position; it exists only when ReadView saw more
	/// than one data field, and otherwise stays null.
	/// </summary>
	private CellValue3 dataField;
	/// <summary>
	/// These six counts are filled by ReadView from fixed offsets 24 to 34 of the opening record;
	/// ReadLineItems and ReadFieldIndexes size their work from them.
	/// </summary>
	private int rowItemCount;
	private int columnItemCount;
	private int rowFieldCount;
	private int columnFieldCount;
	private int pageFieldCount;
	private int dataFieldCount;

	internal RecordReader2()
	{
		idBuffer = new byte[2];
	}

	internal void ReadRecords(FormulaBookContext context, Workbook4 workbook, RecordSource source, ByteReader reader)
	{
		this.workbook = workbook;
		this.context = context;
		this.reader = reader;
		this.source = source;
		// The view is created and registered with the workbook before any record is parsed, so it
		// stays registered even when its records are later kept unparsed.
		view = new spr᪱(workbook.ᜠ());
		view.esa = true;
		workbook.ᜠ().ᜀ(view);
		// A false result means the cache was skipped; recordId is then set to 176 so the first
		// stored raw record gets that id in its rebuilt header.
		bool viewRead = ReadView();
		if (!viewRead)
		{
			recordId = 176;
			ReadUnparsedRecords();
			return;
		}

		// The first 180 record fills the row field list and later ones the other list; the first
		// 181 record fills row items and later ones column items.
		bool firstFieldIndexes = true;
		bool firstLineItems = true;
		while (true)
		{
			recordId = reader.ᜀ(idBuffer);
			ushort rt = recordId;
			switch (rt)
			{
				case 177:
					ReadViewField();
					break;
				case 180:
					ReadFieldIndexes(firstFieldIndexes);
					firstFieldIndexes = false;
					break;
				case 181:
					ReadLineItems(firstLineItems);
					firstLineItems = false;
					break;
				case 182:
					ReadPageItems();
					break;
				case 197:
					ReadDataItem();
					break;
				case 241:
					ReadExtendedInfo();
					break;
				case 2050:
					ReadQueryTag();
					break;
				case 2064:
					ReadViewExtension();
					break;
				case 2148:
					ReadAdditionalInfo();
					break;
				// An id not listed ends the loop after the call with -2, the same step every stop
				// point in this class takes before returning, so that id is left for the caller.
				default:
					reader.ᜁ(-2);
					return;
			}
		}
	}

	/// <summary>
	/// Reached from ReadExtendedInfo on id 251. It expects the chain 240, then the number of 242
	/// records given in the 240 record, each optionally followed by 245, then 244. If any expected
	/// id is missing it returns early and the block is never passed to view.eti.ᜁ.
	/// </summary>
	private void ReadFormatBlock()
	{
		ReadRecord();
		RowBlock block = new RowBlock(view.eti);
		// Only the low four bits of the first byte are kept; the 16-bit value at offset 2 is read
		// and discarded.
		block.ᜁ = (byte)(data[0] & 15);
		System.BitConverter.ToUInt16(data, 2);

		recordId = reader.ᜀ(idBuffer);
		if (recordId != 240)
		{
			reader.ᜁ(-2);
			return;
		}
		ReadRecord();
		CacheFieldInfo rule = new CacheFieldInfo();
		block.ᜃ = rule;
		rule.slh = data[0];
		rule.sli = data[1];
		rule.slj = System.BitConverter.ToUInt16(data, 2);
		int filterCount = System.BitConverter.ToUInt16(data, 6);
		// The four extra bytes are read only when rule.ᜃ() holds and the record is exactly 12
		// bytes long.
		if (rule.ᜃ() && data.Length == 12)
		{
			rule.slm = data[8];
			rule.sln = data[9];
			rule.slo = data[10];
			rule.slp = data[11];
		}

		for (int f = 0; f < filterCount; f++)
		{
			recordId = reader.ᜀ(idBuffer);
			if (recordId != 242)
			{
				reader.ᜁ(-2);
				return;
			}
			ReadRecord();
			CellFormat3 filter = new CellFormat3();
			rule.sll.Add(filter);
			filter.gfu = System.BitConverter.ToUInt16(data, 0);
			filter.gfv = System.BitConverter.ToUInt16(data, 2);
			filter.ᜀ(System.BitConverter.ToUInt16(data, 4));
			// A non-zero item count requires a following 245 record whose payload is a list of
			// 16-bit item indexes.
			int itemCount = System.BitConverter.ToUInt16(data, 6);
			if (itemCount > 0)
			{
				recordId = reader.ᜀ(idBuffer);
				if (recordId != 245)
				{
					reader.ᜁ(-2);
					return;
				}
				ReadRecord();
				int offset = 0;
				// The loop stops at whichever runs out first, the count or the bytes; a count of 3
				// with a 4-byte record yields only 2 items.
				for (int k = 0; k < itemCount && offset < data.Length; k++)
				{
					filter.gfw.Add((int)System.BitConverter.ToUInt16(data, offset));
					offset += 2;
				}
			}
		}

		recordId = reader.ᜀ(idBuffer);
		if (recordId != 244)
		{
			reader.ᜁ(-2);
			return;
		}
		ReadRecord();
		int position = 0;
		CellInfo style = new CellInfo(context);
		if (data != null)
		{
			// The differential format starts at offset 0 of the 244 record and is parsed into the
			// new CellInfo, which is attached to the block.
			ReadDifferentialFormat(data, ref position, style);
			block.ᜀ(style);
		}
		view.eti.ᜁ(block);
	}

	/// <summary>
	/// Parses a differential format. A 32-bit flag word and a 16-bit option word come first,
	/// followed by optional blocks in the fixed order 0x02000000, 0x04000000, 0x08000000,
	/// 0x10000000, 0x20000000, 0x40000000. Each block is present only when its flag bit is set and
	/// advances offset by its own size. Inside a block, a low flag bit that is clear means the
	/// matching attribute is applied. A flag word of zero stops after the six header bytes.
	/// </summary>
	private void ReadDifferentialFormat(byte[] buffer, ref int offset, CellInfo format)
	{
		uint flags = System.BitConverter.ToUInt32(buffer, offset);
		offset = offset + 4;
		ushort options = System.BitConverter.ToUInt16(buffer, offset);
		// userFormat is the low bit of the option word's first byte.
		bool userFormat = (buffer[offset] & 1) != 0;
		offset = offset + 2;
		if (flags == 0)
		{
			return;
		}

		if ((flags & 0x02000000u) != 0)
		{
			if (userFormat)
			{
				// ReadFormatBlock passes data itself as buffer, so reading data here reads the
				// same bytes.
				int size = System.BitConverter.ToInt16(data, offset);
				offset = offset + 2;
				if (size > 0)
				{
					int length = System.BitConverter.ToInt16(data, offset);
					offset = offset + 2;
					if (length > 0)
					{
						format.ᜃ(ReadFlaggedString(ref offset, length));
					}
				}
			}
			else
			{
				// A built-in format index is matched against context.jwp(), and the first entry
				// with that index supplies its text when the text is non-empty; the index itself
				// is stored whatever the lookup finds.
				int formatIndex = buffer[offset + 1];
				for (int index = 0; index < context.jwp().Count; index++)
				{
					StringEntry entry = (StringEntry)context.jwp()[index];
					if (entry.ᜀ() == formatIndex)
					{
						if (entry.ᜁ() != null && entry.ᜁ() != "")
						{
							format.ᜃ(entry.ᜁ());
						}
						break;
					}
				}
				format.ᜆ(formatIndex);
				if (format.ᜱ() == 14)
				{
					format.ᜃ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
				}
				offset = offset + 2;
			}
		}

		if ((flags & 0x04000000u) != 0)
		{
			// The name is read through a copy of offset, so this block always advances exactly 118
			// bytes regardless of the name length.
			int nameLength = buffer[offset];
			if (nameLength > 0)
			{
				int nameOffset = offset + 1;
				format.srm().ᜃ(ReadFlaggedString(ref nameOffset, nameLength));
			}
			// Each of these values enables its attribute only when it is zero, which is the
			// reverse of the value bits read below.
			bool scriptSet = System.BitConverter.ToInt32(buffer, offset + 92) == 0;
			bool underlineSet = System.BitConverter.ToInt32(buffer, offset + 96) == 0;
			bool weightSet = System.BitConverter.ToInt32(buffer, offset + 100) == 0;
			bool italicSet = (buffer[offset + 88] & 2) == 0;
			bool strikeSet = (buffer[offset + 88] & 128) == 0;
			// A height of -1 leaves the size unchanged; otherwise it is divided by 20, so 240
			// gives 12.
			int height = System.BitConverter.ToInt32(buffer, offset + 64);
			if (height != -1)
			{
				format.srm().ᜄ((int)(short)(height / 20));
			}
			if (italicSet)
			{
				format.srm().ᜃ((buffer[offset + 68] & 2) != 0);
			}
			if (weightSet)
			{
				format.srm().ᜃ((int)System.BitConverter.ToUInt16(buffer, offset + 72));
			}
			if (strikeSet)
			{
				format.srm().ᜁ((buffer[offset + 68] & 128) != 0);
			}
			if (scriptSet)
			{
				short script = System.BitConverter.ToInt16(buffer, offset + 74);
				switch (script)
				{
					case 1:
						format.srm().ᜇ(true);
						break;
					case 2:
						format.srm().ᜀ(true);
						break;
				}
			}
			if (underlineSet)
			{
				// Only the byte values 0, 1, 2, 33 and 34 map to a FillKind; any other value
				// leaves the underline setting untouched.
				switch (buffer[offset + 76])
				{
					case 0:
						format.srm().ᜀ(FillKind.ᜀ);
						break;
					case 1:
						format.srm().ᜀ(FillKind.ᜁ);
						break;
					case 2:
						format.srm().ᜀ(FillKind.ᜂ);
						break;
					case 33:
						format.srm().ᜀ(FillKind.ᜃ);
						break;
					case 34:
						format.srm().ᜀ(FillKind.ᜄ);
						break;
				}
			}
			// A color of -1 means no color; any other value is resolved through the context's
			// color table.
			int color = System.BitConverter.ToInt32(buffer, offset + 80);
			if (color != -1)
			{
				format.srm().ᜀ(context.jvz().ᜃ(color));
			}
			offset = offset + 118;
		}

		if ((flags & 0x08000000u) != 0)
		{
			if ((flags & 1u) == 0)
			{
				// The low three bits give one alignment and bits 4 to 6 the other; both go through
				// BoolErrorFormatter with a different second argument.
				format.ᜁ(BoolErrorFormatter.ᜀ(buffer[offset] & 7, false));
			}
			if ((flags & 2u) == 0)
			{
				format.ᜀ(BoolErrorFormatter.ᜀ((buffer[offset] & 112) >> 4, true));
			}
			if ((flags & 4u) == 0)
			{
				format.ᜌ((buffer[offset] & 8) != 0);
			}
			if ((flags & 8u) == 0)
			{
				format.ᜃ((int)buffer[offset + 1]);
			}
			if ((flags & 32u) == 0)
			{
				// The indent is the low four bits of byte 2, but byte 4 overrides it unless it is
				// 255; with byte 2 = 0x23 the result is 3, or 5 when byte 4 is 5.
				int indent = buffer[offset + 2] & 15;
				int relativeIndent = buffer[offset + 4];
				if (relativeIndent == 255)
				{
					format.ᜂ(indent);
				}
				else
				{
					format.ᜂ(relativeIndent);
				}
			}
			if ((flags & 64u) == 0)
			{
				format.ᜈ((buffer[offset + 2] & 16) != 0);
			}
			if ((flags & 0x80000000u) == 0)
			{
				// Bits 6 and 7 of byte 2 pick one of three values; the value 3 sets nothing.
				switch ((buffer[offset + 2] & 192) >> 6)
				{
					case 0:
						format.ᜀ(sprỠ.ᜀ);
						break;
					case 1:
						format.ᜀ(sprỠ.ᜁ);
						break;
					case 2:
						format.ᜀ(sprỠ.ᜂ);
						break;
				}
			}
			offset = offset + 8;
		}

		if ((flags & 0x10000000u) != 0)
		{
			if ((options & 4) != 0)
			{
				format.ᜑ().mtt = true;
			}
			// The 16-bit line style word holds one four-bit style per edge, lowest nibble first.
			// The first color word holds two 7-bit color indexes, in bits 0 to 6 and 7 to 13, plus
			// the two diagonal bits 14 and 15.
			ushort lineStyles = System.BitConverter.ToUInt16(buffer, offset);
			uint colors = System.BitConverter.ToUInt16(buffer, offset + 2);
			int colorIndex = 0;
			bool diagonalDown = false;
			bool diagonalUp = false;
			if ((flags & 1024u) == 0)
			{
				format.ᜑ().ᜀ(AttributeName.ᜃ).ᜁ((BorderEdge)(lineStyles & 15));
				colorIndex = (int)colors & 127;
				format.ᜑ().ᜀ(AttributeName.ᜃ).ᜀ(context.jvz().ᜃ(colorIndex));
			}
			if ((flags & 2048u) == 0)
			{
				format.ᜑ().ᜀ(AttributeName.ᜄ).ᜁ((BorderEdge)((lineStyles & 240) >> 4));
				colorIndex = ((int)colors & 16256) >> 7;
				format.ᜑ().ᜀ(AttributeName.ᜄ).ᜀ(context.jvz().ᜃ(colorIndex));
			}
			diagonalDown = (colors & 16384u) != 0;
			diagonalUp = (colors & 32768u) != 0;
			// colors is reused for the 32-bit word at offset+4. Bits 0 to 6 and 7 to 13 color the
			// other two edges, bits 14 to 20 (mask 2080768) color the diagonal, and bits 21 to 24
			// (mask 31457280) give its style.
			colors = System.BitConverter.ToUInt32(buffer, offset + 4);
			if ((flags & 4096u) == 0)
			{
				format.ᜑ().ᜀ(AttributeName.ᜅ).ᜁ((BorderEdge)((lineStyles & 3840) >> 8));
				colorIndex = (int)colors & 127;
				format.ᜑ().ᜀ(AttributeName.ᜅ).ᜀ(context.jvz().ᜃ(colorIndex));
			}
			if ((flags & 8192u) == 0)
			{
				format.ᜑ().ᜀ(AttributeName.ᜀ).ᜁ((BorderEdge)((lineStyles & 61440) >> 12));
				colorIndex = ((int)colors & 16256) >> 7;
				format.ᜑ().ᜀ(AttributeName.ᜀ).ᜀ(context.jvz().ᜃ(colorIndex));
			}
			// A diagonal is applied only when its flag bit is clear and the matching bit 14 or 15
			// of the first color word was set.
			if ((flags & 16384u) == 0 && diagonalDown)
			{
				format.ᜑ().ᜀ(AttributeName.ᜁ).ᜁ((BorderEdge)(int)((colors & 31457280u) >> 21));
				colorIndex = ((int)colors & 2080768) >> 14;
				format.ᜑ().ᜀ(AttributeName.ᜁ).ᜀ(context.jvz().ᜃ(colorIndex));
			}
			if ((flags & 32768u) == 0 && diagonalUp)
			{
				format.ᜑ().ᜀ(AttributeName.ᜂ).ᜁ((BorderEdge)(int)((colors & 31457280u) >> 21));
				colorIndex = ((int)colors & 2080768) >> 14;
				format.ᜑ().ᜀ(AttributeName.ᜂ).ᜀ(context.jvz().ᜃ(colorIndex));
			}
			offset = offset + 8;
		}

		if ((flags & 0x20000000u) != 0)
		{
			if ((flags & 65536u) == 0)
			{
				// The pattern kind is the top six bits of byte 1.
				format.ᜀ((CellKind5)(buffer[offset + 1] >> 2));
			}
			int colorIndex = 0;
			if ((flags & 131072u) == 0)
			{
				colorIndex = buffer[offset + 2] & 127;
				format.ᜀ(context.jvz().ᜃ(colorIndex));
			}
			if ((flags & 262144u) == 0)
			{
				// The second color is bits 7 to 13 of the 16-bit word that also holds the first
				// color in its low seven bits.
				colorIndex = (System.BitConverter.ToUInt16(buffer, offset + 2) & 16256) >> 7;
				format.ᜁ(context.jvz().ᜃ(colorIndex));
			}
			offset = offset + 4;
		}

		if ((flags & 0x40000000u) != 0)
		{
			if ((flags & 256u) == 0)
			{
				format.ᜍ((buffer[offset] & 1) != 0);
			}
			if ((flags & 512u) == 0)
			{
				format.ᜊ((buffer[offset] & 2) != 0);
			}
			offset = offset + 2;
		}
	}

	/// <summary>
	/// Stores the payload minus its first four bytes in view.ete. It then decodes the payload by
	/// the pair of values at bytes 4 and 5; any pair not listed is only stored.
	/// </summary>
	private void ReadAdditionalInfo()
	{
		ReadRecord();
		byte[] buffer = new byte[data.Length - 4];
		System.Array.Copy(data, 4, buffer, 0, buffer.Length);
		view.ete.ᜀ(buffer);

		if (data[4] == 0)
		{
			if (data[5] == 30)
			{
				int offset = 14;
				// The length at 14 counts 16-bit characters that start at 16 with no flag byte.
				int length = System.BitConverter.ToInt16(data, offset);
				if (length > 0)
				{
					offset += 2;
					view.ᜋ(ReadUnicodeString(ref offset, length));
				}
			}
			else if (data[5] == 2)
			{
				// Bit 2 of byte 7 clear turns the setting on; set turns it off.
				if ((data[7] & 4) == 0)
				{
					view.ᜥ(true);
				}
				else
				{
					view.ᜥ(false);
				}
			}
		}
		else if (data[4] == 23)
		{
			CellValue3 field = null;
			if (data[5] != 0)
			{
				return;
			}
			int offset = 12;
			int length = System.BitConverter.ToInt16(data, offset);
			if (length > 0)
			{
				offset += 2;
				string name = ReadFlaggedString(ref offset, length);
				// The field is looked up by name in the view's field list; when the length is zero
				// or less, field stays null and the follow-up record is stored but not applied.
				field = view.ᝐ().ᜀ(name);
			}

			// This sub-type consumes a second 2148 record directly; its settings apply only when
			// its byte 5 is 25 and a field was found.
			recordId = reader.ᜀ(idBuffer);
			ushort rt = recordId;
			if (rt != 2148)
			{
				reader.ᜁ(-2);
				return;
			}
			ReadRecord();
			buffer = new byte[data.Length - 4];
			System.Array.Copy(data, 4, buffer, 0, buffer.Length);
			view.ete.ᜀ(buffer);
			if (data[5] != 25 || field == null)
			{
				return;
			}
			if ((data[6] & 32) == 0)
			{
				field.ᜀ(true);
			}
			else
			{
				field.ᜀ(false);
			}
			if ((data[6] & 8) == 0)
			{
				field.ᜎ(false);
			}
			else
			{
				field.ᜎ(true);
			}
		}
		else if (data[4] == 29)
		{
			int position = 0;
			if (data[5] == 56)
			{
				position = 6;
				int fieldIndex = System.BitConverter.ToInt32(data, position);
				// Byte 5 value 56 selects a field by a 32-bit index into view.etm; a later value
				// 60 record then writes into that field, so 56 must come first for 60 to have an
				// effect.
				view.etm = view.ᝐ().ᜂ(fieldIndex);
			}
			else if (data[5] == 60)
			{
				position = 20;
				position += 6;
				// The double at offset 26 is truncated, so 3.9 becomes 3.
				double value = System.BitConverter.ToDouble(data, position);
				if (view.etm != null)
				{
					view.etm.isj = (int)value;
				}
			}
		}
	}

	private void ReadQueryTag()
	{
		ReadRecord();
		sprᴨ tag = new sprᴨ();
		view.etc = tag;
		tag.ᜁ = new byte[14];
		// The 14 bytes at offset 2 are copied as they are; the string length sits at 16 and its
		// flag byte at 18, and the 16-bit value read last starts right after the string, so an
		// 8-bit string of length 5 puts it at 24.
		System.Array.Copy(data, 2, tag.ᜁ, 0, 14);
		int offset = 16;
		int length = System.BitConverter.ToInt16(data, offset);
		offset += 2;
		tag.nrg = ReadFlaggedString(ref offset, length);
		tag.ᜂ = System.BitConverter.ToUInt16(data, offset);
	}

	private void ReadViewExtension()
	{
		ReadRecord();
		CacheDefinition definition = view.ero;
		definition.rok = System.BitConverter.ToInt32(data, 8);
		// The 16-bit value at 12 is mapped through ErrorCodeMap before it is stored; the string at
		// 16 is read only when the length at 14 is positive.
		definition.ᜁ(ErrorCodeMap.ᜀ(System.BitConverter.ToUInt16(data, 12)));
		int length = System.BitConverter.ToInt16(data, 14);
		if (length > 0)
		{
			int offset = 16;
			definition.rol = ReadFlaggedString(ref offset, length);
		}
	}

	/// <summary>
	/// Fills the row item list on the first call and the column item list afterward. Each item is 4
	/// plus the axis field count 16-bit values, sign-extended. With two row fields an item is 6
	/// values, or 12 bytes.
	/// </summary>
	private void ReadLineItems(bool rows)
	{
		ReadRecord();
		int count = 0;
		ArrayList items = null;
		int fieldCount;
		if (rows)
		{
			count = rowItemCount;
			view.erq = items = new ArrayList(count);
			fieldCount = rowFieldCount;
		}
		else
		{
			count = columnItemCount;
			view.err = items = new ArrayList(count);
			fieldCount = columnFieldCount;
		}

		int offset = 0;
		int size = 4 + fieldCount;
		int[] item = null;
		for (int i = 0; i < count; i++)
		{
			// When the rest of the record cannot hold a whole item, the item is split. The
			// leftover values are read, and the remainder comes from the start of a required 60
			// record. Later items continue from that record. With a 30-byte record and 6-value
			// items, item 2 takes 3 values here and 3 from the 60 record, leaving offset at 6.
			if (offset + size * 2 <= data.Length)
			{
				item = new int[size];
				items.Add(item);
				for (int k = 0; k < item.Length; k++)
				{
					item[k] = System.BitConverter.ToInt16(data, offset);
					offset += 2;
				}
			}
			else
			{
				item = new int[size];
				items.Add(item);
				int filled = 0;
				while (offset < data.Length)
				{
					item[filled++] = System.BitConverter.ToInt16(data, offset);
					offset += 2;
				}
				recordId = reader.ᜀ(idBuffer);
				if (recordId != 60)
				{
					reader.ᜁ(-2);
					return;
				}
				ReadRecord();
				offset = 0;
				while (filled < size)
				{
					item[filled] = System.BitConverter.ToInt16(data, offset);
					offset += 2;
					filled++;
				}
			}
		}
	}

	/// <summary>
	/// Keeps the records as raw bytes in view.etb. The first entry rebuilds a header of the
	/// two-byte id and the two-byte length ahead of the current data, so a 20-byte record becomes
	/// 24 bytes. Later entries hold only the payload without id or length. Collection stops before
	/// id 10, 176 or 574.
	/// </summary>
	private void ReadUnparsedRecords()
	{
		byte[] first = new byte[data.Length + 4];
		System.Array.Copy(System.BitConverter.GetBytes(recordId), 0, first, 0, 2);
		System.Array.Copy(System.BitConverter.GetBytes((short)data.Length), 0, first, 2, 2);
		System.Array.Copy(data, 0, first, 4, data.Length);
		ArrayList records = new ArrayList();
		records.Add(first);
		view.etb = records;
		while (true)
		{
			recordId = reader.ᜀ(idBuffer);
			ushort rt = recordId;
			if (rt == 10 || rt == 176 || rt == 574)
			{
				reader.ᜁ(-2);
				return;
			}
			ReadRecordById();
			records.Add(data);
		}
	}

	/// <summary>
	/// Parses the opening record and returns false when its cache is skipped. Only when context.ᜪ()
	/// holds entries does it choose between the two paths. The first path binds the cache and its
	/// index to the view. The second passes the cache to TableBlock.ᜁ and removes its stream. The
	/// fixed header fields are stored in both cases.
	/// </summary>
	private bool ReadView()
	{
		ReadRecord();
		bool skipped = false;
		int cacheIndex = System.BitConverter.ToUInt16(data, 14);
		if (context.ᜪ().Count > 0)
		{
			CacheField cache = context.ᜪ().ᜀ(cacheIndex);
			// The cache's counter is raised whichever path is taken below.
			cache.ᜌ++;
			FieldSourceType sourceType = cache.rox;
			if (sourceType == FieldSourceType.ᜀ || sourceType == FieldSourceType.ᜂ)
			{
				TableBlock block = new TableBlock();
				block.ᜀ(cache, workbook, source);
				view.erm = cache;
				view.erm.rpe = cacheIndex;
			}
			else
			{
				TableBlock block = new TableBlock();
				block.ᜁ(cache, workbook, source);
				RemoveCacheStream(cache);
				skipped = true;
			}
		}

		view.ers = System.BitConverter.ToUInt16(data, 0);
		view.ert = System.BitConverter.ToUInt16(data, 2);
		view.eru = data[4];
		view.erv = data[6];
		view.erw = System.BitConverter.ToUInt16(data, 8);
		view.erx = System.BitConverter.ToUInt16(data, 10);
		view.ery = data[12];
		rowFieldCount = System.BitConverter.ToUInt16(data, 24);
		columnFieldCount = System.BitConverter.ToUInt16(data, 26);
		pageFieldCount = System.BitConverter.ToUInt16(data, 28);
		dataFieldCount = System.BitConverter.ToUInt16(data, 30);
		rowItemCount = System.BitConverter.ToUInt16(data, 32);
		columnItemCount = System.BitConverter.ToUInt16(data, 34);
		view.erk.ᜈ = System.BitConverter.ToUInt16(data, 36);
		view.erk.ᜉ = System.BitConverter.ToInt16(data, 38);
		ushort nameLength = System.BitConverter.ToUInt16(data, 40);
		ushort dataNameLength = System.BitConverter.ToUInt16(data, 42);
		int offset = 44;

		if (data[offset] != 0)
		{
			// A non-zero flag byte means 16-bit characters, two bytes each. Otherwise each byte is
			// placed in the low half of a 16-bit character, so a name of 3 bytes takes 4 bytes
			// including the flag.
			view.erk.ᜆ = System.Text.Encoding.Unicode.GetString(data, offset + 1, nameLength * 2);
			offset += nameLength * 2 + 1;
		}
		else
		{
			byte[] wide = new byte[2 * nameLength];
			for (int i = 0; i < nameLength; i++)
			{
				wide[2 * i] = data[offset + 1 + i];
			}
			view.erk.ᜆ = System.Text.Encoding.Unicode.GetString(wide, 0, wide.Length);
			offset += nameLength + 1;
		}

		if (data[offset] != 0)
		{
			view.erk.ᜇ = System.Text.Encoding.Unicode.GetString(data, offset + 1, dataNameLength * 2);
			offset += dataNameLength * 2 + 1;
		}
		else
		{
			// The second name uses ASCII for its 8-bit form rather than widening the bytes as the
			// first name does.
			view.erk.ᜇ = System.Text.Encoding.ASCII.GetString(data, offset + 1, (int)dataNameLength);
			offset += dataNameLength + 1;
		}

		if (dataFieldCount > 1)
		{
			// The shared data field gets index -2 and refers to itself through isn;
			// ReadFieldIndexes and ReadDataItem attach to it through the dataField field.
			dataField = new CellValue3();
			dataField.isw = -2;
			dataField.iso = view;
			dataField.ise = view.ᝐ();
			dataField.isn = dataField;
			view.erp = dataField;
		}
		return !skipped;
	}

	private void RemoveCacheStream(CacheField cache)
	{
		StyleSource2 styles = source.pew;
		// When the lookup finds no table the method does nothing, and a stream is removed only
		// when one exists under the name built from cache.ᜏ.
		StreamTable streams = styles.ᜃ().ᜀ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
		if (streams == null)
		{
			return;
		}
		string name = NumberFormatter.ᜃ(cache.ᜏ);
		MemoryStream stream = streams.ᜃ(name);
		if (stream != null)
		{
			streams.Remove(name);
		}
	}

	/// <summary>
	/// A flag byte at offset selects the encoding. Non-zero means length 16-bit characters, and
	/// zero means length ASCII bytes. Offset then moves past the flag and the characters, so length
	/// 4 advances it by 9 or 5.
	/// </summary>
	private string ReadFlaggedString(ref int offset, int length)
	{
		string text = null;
		if (data[offset] != 0)
		{
			text = System.Text.Encoding.Unicode.GetString(data, offset + 1, length * 2);
			offset = offset + (length * 2 + 1);
		}
		else
		{
			text = System.Text.Encoding.ASCII.GetString(data, offset + 1, length);
			offset = offset + (length + 1);
		}
		return text;
	}

	/// <summary>
	/// Reads length 16-bit characters with no flag byte and moves offset past them.
	/// </summary>
	private string ReadUnicodeString(ref int offset, int length)
	{
		string text = System.Text.Encoding.Unicode.GetString(data, offset, length * 2);
		offset = offset + length * 2;
		return text;
	}

	/// <summary>
	/// After the fixed header, up to six flagged strings follow from offset 24 in a fixed order,
	/// and a length of -1 skips one. When info.rom plus info.ᜄ is zero nothing more is read.
	/// Otherwise the records that follow are collected into info.ᜋ until id 10, 176, 574 or 2050. A
	/// 251 record is parsed as a format block instead of being stored.
	/// </summary>
	private void ReadExtendedInfo()
	{
		ReadRecord();
		sprᴐ info = view.erl;
		info.rom = System.BitConverter.ToInt16(data, 0);
		short errorLength = System.BitConverter.ToInt16(data, 2);
		short nullLength = System.BitConverter.ToInt16(data, 4);
		short tagLength = System.BitConverter.ToInt16(data, 6);
		info.ᜄ = System.BitConverter.ToInt16(data, 8);
		info.ᜅ = System.BitConverter.ToUInt16(data, 14);
		info.ᜆ = System.BitConverter.ToUInt16(data, 16);
		short pageStyleLength = System.BitConverter.ToInt16(data, 18);
		short tableStyleLength = System.BitConverter.ToInt16(data, 20);
		short vacateStyleLength = System.BitConverter.ToInt16(data, 22);
		int offset = 24;

		if (errorLength != -1)
		{
			info.ron = ReadFlaggedString(ref offset, (int)errorLength);
		}
		if (nullLength != -1)
		{
			info.ᜂ = ReadFlaggedString(ref offset, (int)nullLength);
		}
		if (tagLength != -1)
		{
			info.ᜃ = ReadFlaggedString(ref offset, (int)tagLength);
		}
		if (pageStyleLength != -1)
		{
			info.ᜇ = ReadFlaggedString(ref offset, (int)pageStyleLength);
		}
		if (tableStyleLength != -1)
		{
			info.ᜈ = ReadFlaggedString(ref offset, (int)tableStyleLength);
		}
		if (vacateStyleLength != -1)
		{
			info.ᜉ = ReadFlaggedString(ref offset, (int)vacateStyleLength);
		}

		if (info.rom + info.ᜄ == 0)
		{
			return;
		}
		ArrayList records = new ArrayList();
		info.ᜋ = records;
		while (true)
		{
			recordId = reader.ᜀ(idBuffer);
			ushort rt = recordId;
			if (rt == 251)
			{
				ReadFormatBlock();
			}
			else if (rt == 10 || rt == 176 || rt == 574 || rt == 2050)
			{
				reader.ᜁ(-2);
				return;
			}
			else
			{
				ReadRecordById();
				records.Add(data);
			}
		}
	}

	/// <summary>
	/// Each 16-bit entry is a field index. A negative entry stands for the shared data field and
	/// stamps it with the list's tgh value. The first call goes to the row list only when there are
	/// row fields; every other call uses view.ᜈ().
	/// </summary>
	private void ReadFieldIndexes(bool first)
	{
		ReadRecord();
		CellIndex fields = null;
		if (first && rowFieldCount != 0)
		{
			fields = view.ety();
		}
		else
		{
			fields = view.ᜈ();
		}

		for (int offset = 0; offset < data.Length; offset += 2)
		{
			int index = System.BitConverter.ToInt16(data, offset);
			if (index >= 0)
			{
				CellValue3 field = view.ᝐ().ᜂ(index);
				fields.ᜄ(field);
			}
			else
			{
				fields.ᜄ(dataField);
				dataField.isp = fields.tgh;
			}
		}
	}

	private void ReadPageItems()
	{
		ReadRecord();
		// Entries are 6 bytes each: a field index, the page flags and an item index, so a 12-byte
		// record gives two entries. The item index is handed on to workbook.gya().
		for (int offset = 0; offset < data.Length; offset += 6)
		{
			CellValue3 field = view.ᝐ().ᜂ((int)System.BitConverter.ToUInt16(data, offset));
			view.ᝈ().ᜄ(field);
			field.ism = new RangeInfo(field);
			field.ism.Flags = System.BitConverter.ToInt16(data, offset + 2);
			int itemIndex = System.BitConverter.ToUInt16(data, offset + 4);
			workbook.gya().ᜅ(itemIndex);
		}
	}

	private void ReadDataItem()
	{
		ReadRecord();
		CellIndex dataFields = view.ᝎ();
		CellValue3 item = new CellValue3();
		item.ise = dataFields;
		item.ᜁ(dataFields.ᜀ());
		dataFields.ᜄ(item);
		int fieldIndex = System.BitConverter.ToUInt16(data, 0);
		item.isn = view.ᝐ().ᜂ(fieldIndex);
		CellRecord4 record = new CellRecord4();
		item.isl = record;
		record.ᜇ = item;
		// Byte values 0 to 10 map to DataType members; any other value leaves nrh unset.
		switch (data[2])
		{
			case 0:
				record.nrh = DataType.ᜀ;
				break;
			case 1:
				record.nrh = DataType.ᜁ;
				break;
			case 2:
				record.nrh = DataType.ᜂ;
				break;
			case 3:
				record.nrh = DataType.ᜃ;
				break;
			case 4:
				record.nrh = DataType.ᜄ;
				break;
			case 5:
				record.nrh = DataType.ᜅ;
				break;
			case 6:
				record.nrh = DataType.ᜆ;
				break;
			case 7:
				record.nrh = DataType.ᜇ;
				break;
			case 8:
				record.nrh = DataType.ᜈ;
				break;
			case 9:
				record.nrh = DataType.ᜉ;
				break;
			case 10:
				record.nrh = DataType.ᜊ;
				break;
		}

		record.nri = (HorizontalAlign)data[4];
		record.ᜂ = System.BitConverter.ToInt16(data, 6);
		record.ᜃ = System.BitConverter.ToInt16(data, 8);
		record.ᜄ = System.BitConverter.ToInt16(data, 10);
		record.ᜅ = context.ᜀ((int)record.ᜄ);
		ushort nameLength = System.BitConverter.ToUInt16(data, 12);
		// A name length of 65535 means there is no name; otherwise the flag byte at 14 picks the
		// encoding for the characters starting at 15.
		if (nameLength != 65535)
		{
			if (data[14] != 0)
			{
				record.ᜆ = System.Text.Encoding.Unicode.GetString(data, 15, nameLength * 2);
			}
			else
			{
				record.ᜆ = System.Text.Encoding.ASCII.GetString(data, 15, (int)nameLength);
			}
		}

		// When the shared data field exists, every data item also gets an entry under it that
		// points back to the item.
		if (dataField != null)
		{
			DrawingRecord entry = new DrawingRecord(dataField.ish);
			dataField.ish.ᜀ(entry);
			entry.ᜂ(item.ᜱ());
			entry.hwz = item;
		}
	}

	private void ReadViewField()
	{
		// The field's index is taken from view.ᝐ().ᜀ() before the field is added, and the same
		// value selects its cache entry when it falls below that list's count.
		CellValue3 field = new CellValue3(view.ᝐ());
		field.iso = view;
		field.isw = view.ᝐ().ᜀ();
		if (view.erm != null && view.erm.ᜍ != null && field.isw < view.erm.ᜍ.Count)
		{
			field.isk = (spr⃯)view.erm.ᜍ[view.ᝐ().ᜀ()];
		}
		view.ᝐ().ᜄ(field);

		ReadRecord();
		System.BitConverter.ToUInt16(data, 2);
		field.ᜋ((data[0] & 8) != 0);
		int axis = data[0] & 15;
		// The low four bits are tested in order, and the first set bit decides, so 0x03 gives
		// Axis.ᜁ.
		if ((axis & 1) != 0)
		{
			field.isp = Axis.ᜁ;
		}
		else if ((axis & 2) != 0)
		{
			field.isp = Axis.ᜂ;
		}
		else if ((axis & 4) != 0)
		{
			field.isp = Axis.ᜃ;
		}
		else if ((axis & 8) != 0)
		{
			field.isp = Axis.ᜄ;
		}

		field.isf.ugn = System.BitConverter.ToUInt16(data, 4);
		int itemCount = System.BitConverter.ToUInt16(data, 6);
		ushort nameLength = System.BitConverter.ToUInt16(data, 8);
		if (nameLength != 65535)
		{
			if (data[10] != 0)
			{
				field.isf.ᜁ = System.Text.Encoding.Unicode.GetString(data, 11, nameLength * 2);
			}
			else
			{
				field.isf.ᜁ = System.Text.Encoding.ASCII.GetString(data, 11, (int)nameLength);
			}
		}

		// Up to itemCount records with id 178 follow. Another id stops the loop early but still
		// lets the 256 check run. Only items whose first byte is zero are added.
		for (int i = 0; i < itemCount; i++)
		{
			recordId = reader.ᜀ(idBuffer);
			if (recordId != 178)
			{
				reader.ᜁ(-2);
				break;
			}
			ReadRecord();
			if (data[0] == 0)
			{
				DrawingRecord item = new DrawingRecord(field.isz());
				field.isz().ᜀ(item);
				item.hwx = System.BitConverter.ToUInt16(data, 2);
				item.ᜂ((int)System.BitConverter.ToUInt16(data, 4));
				nameLength = System.BitConverter.ToUInt16(data, 6);
				if (nameLength != 65535)
				{
					if (data[8] != 0)
					{
						item.hwy = System.Text.Encoding.Unicode.GetString(data, 9, nameLength * 2);
					}
					else
					{
						item.hwy = System.Text.Encoding.ASCII.GetString(data, 9, (int)nameLength);
					}
				}
			}
		}

		recordId = reader.ᜀ(idBuffer);
		if (recordId != 256)
		{
			reader.ᜁ(-2);
			return;
		}
		ReadRecord();
		sprᩙ extension = field.isg;
		extension.kty = System.BitConverter.ToUInt16(data, 0);
		extension.ktz = data[2];
		extension.kua = data[3];
		extension.ᜇ = System.BitConverter.ToInt16(data, 4);
		extension.ᜈ = System.BitConverter.ToInt16(data, 6);
		extension.ᜃ = System.BitConverter.ToInt16(data, 8);
		extension.ᜄ = context.ᜀ((int)extension.ᜃ);
		if (data.Length <= 10)
		{
			return;
		}
		short subtotalLength = System.BitConverter.ToInt16(data, 10);
		if (subtotalLength == -1)
		{
			return;
		}
		// When the length plus 21 exceeds the record, the text is read as 16-bit characters from
		// offset 20. Otherwise each byte from offset 21 is widened to a 16-bit character.
		if (subtotalLength + 21 > data.Length)
		{
			extension.ᜆ = System.Text.Encoding.Unicode.GetString(data, 20, subtotalLength * 2);
			return;
		}
		byte[] wide = new byte[2 * subtotalLength];
		for (int k = 0; k < subtotalLength; k++)
		{
			wide[2 * k] = data[21 + k];
		}
		extension.ᜆ = System.Text.Encoding.Unicode.GetString(wide, 0, wide.Length);
		// A leading '?' is replaced by the field name, so name "Region" with "? Total" gives
		// "Region Total".
		if (extension.ᜆ[0] == '?')
		{
			extension.ᜆ = field.isf.ᜁ + extension.ᜆ.Substring(1);
		}
	}

	/// <summary>
	/// The record is read from source using the reader, and data and recordSize are refreshed from
	/// it.
	/// </summary>
	private void ReadRecord()
	{
		source.pfb(reader);
		data = source.ᜆ();
		recordSize = source.ᜄ();
	}

	/// <summary>
	/// Reads by the already known recordId and updates only data, not recordSize.
	/// </summary>
	private void ReadRecordById()
	{
		source.ᜀ(reader, (int)recordId);
		data = source.ᜆ();
	}
}
