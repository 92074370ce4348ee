/*
 * Reads a run of binary records from a RecordStream2 into a new PivotTableView that is registered
 * with the sheet. Parse first reads the header record through ReadView, then sends each following
 * record code to its reader until a code it does not handle appears; that code is stepped back for
 * the caller. All readers share m_recordCode and m_recordVal as the current record, which
 * ReadRecord or ReadRecordBody fill through the RecordParser2. Counts saved by ReadView size the
 * later field and line-item reads. When the header's cache cannot be loaded, the remaining records
 * are kept as raw byte arrays instead of being parsed.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal class BiffReader
{
	private RecordParser2 m_parser;

	/// <summary>
	/// Two-byte buffer passed to every ReadRecordCode call, allocated once in the constructor and
	/// reused.
	/// </summary>
	private byte[] m_data;

	private RecordStream2 m_stream;

	/// <summary>
	/// Code of the most recently read record. CollectRawRecords writes it into the header of the
	/// first raw record it stores.
	/// </summary>
	private ushort m_recordCode;

	/// <summary>
	/// Payload of the current record. Every ReadRecord call replaces it, so a reader must take what
	/// it needs before it reads the next record.
	/// </summary>
	private byte[] m_recordVal;

	private ushort m_recordVersion;

	private PivotTableView m_view;

	private WorkbookContext4 m_wb;

	private SheetContext3 m_sheetContext;

	/// <summary>
	/// Extra field that ReadView creates only when the header reports more than one data field, and
	/// null otherwise. Negative entries in row or column field lists refer to it, and ReadDataField
	/// adds one item to it per data field.
	/// </summary>
	private CellRecord11 m_dataField;

	/// <summary>
	/// Line counts and field counts copied from the header by ReadView. The line counts give how
	/// many items ReadLineItems builds, and the field counts size each item.
	/// </summary>
	private int m_rowLineCount;

	private int m_columnLineCount;

	private int m_rowFieldCount;

	private int m_columnFieldCount;

	private int m_pageFieldCount;

	private int m_dataFieldCount;

	internal BiffReader()
	{
		m_data = new byte[2];
	}

	/// <summary>
	/// The header must come first: ReadView fills the counts and m_dataField that the record loop's
	/// readers depend on.
	/// </summary>
	internal void Parse(WorkbookContext4 workbook, SheetContext3 sheet, RecordParser2 parser, RecordStream2 stream)
	{
		m_sheetContext = sheet;
		m_wb = workbook;
		m_stream = stream;
		m_parser = parser;
		// The view joins the sheet's list before any reading, so a view whose cache failed still
		// stays in the list, holding its raw records.
		m_view = new PivotTableView(sheet.GetPivotTables());
		m_view.fromBinary = true;
		sheet.GetPivotTables().Add(m_view);
		if (!ReadView())
		{
			// ReadView leaves the header payload in m_recordVal, so setting the code back to 176
			// makes CollectRawRecords store the header as the first raw record under that code.
			m_recordCode = 176;
			CollectRawRecords();
			return;
		}
		// The first 180 record fills the row fields (or the column fields when the header has no
		// row fields), and every later one fills the column fields. Records with code 181 follow
		// the same first-then-rest pattern for row and column line items.
		bool firstFields = true;
		bool firstLines = true;
		while (true)
		{
			m_recordCode = stream.ReadRecordCode(m_data);
			ushort code = m_recordCode;
			switch (code)
			{
				case 177:
					ReadViewField();
					break;
				case 180:
					ReadRowColumnFields(firstFields);
					firstFields = false;
					break;
				case 181:
					ReadLineItems(firstLines);
					firstLines = false;
					break;
				case 182:
					ReadPageFields();
					break;
				case 197:
					ReadDataField();
					break;
				case 241:
					ReadViewExtra();
					break;
				case 2050:
					ReadQueryTag();
					break;
				case 2064:
					ReadViewLink();
					break;
				case 2148:
					ReadAdditionalInfo();
					break;
				// Any other code ends this view; StepBack(-2) rewinds over the two code bytes just
				// read.
				default:
					stream.StepBack(-2);
					return;
			}
		}
	}

	/// <summary>
	/// Runs after a 251 code has been read. Its own record gives the rule action in the low four
	/// bits. An optional 240 record describes the area, with filterCount 242 records that may each
	/// be followed by a 245 item list, and then a 244 record holds the differential format. If any
	/// expected code is missing, the method returns early before the final Add.
	/// </summary>
	private void ReadFormat()
	{
		ReadRecord();
		CellRef rule = new CellRef(m_view.rules);
		rule.action = (byte)(m_recordVal[0] & 15);
		m_recordCode = m_stream.ReadRecordCode(m_data);
		if (m_recordCode != 240)
		{
			m_stream.StepBack(-2);
			return;
		}
		ReadRecord();
		FieldSet area = new FieldSet();
		rule.area = area;
		area.dimension = m_recordVal[0];
		area.fieldIndex = m_recordVal[1];
		area.flags = BitConverter.ToUInt16(m_recordVal, 2);
		int filterCount = BitConverter.ToUInt16(m_recordVal, 6);
		// The four offset bytes are read only when the area's flag asks for them and the record is
		// exactly 12 bytes long.
		if (area.HasOffsets() && m_recordVal.Length == 12)
		{
			area.firstRow = m_recordVal[8];
			area.lastRow = m_recordVal[9];
			area.firstColumn = m_recordVal[10];
			area.lastColumn = m_recordVal[11];
		}
		for (int i = 0; i < filterCount; i++)
		{
			m_recordCode = m_stream.ReadRecordCode(m_data);
			if (m_recordCode != 242)
			{
				m_stream.StepBack(-2);
				return;
			}
			ReadRecord();
			CellValue6 filter = new CellValue6();
			area.filters.Add(filter);
			filter.flags = BitConverter.ToUInt16(m_recordVal, 0);
			filter.fieldIndex = BitConverter.ToUInt16(m_recordVal, 2);
			filter.SetSubtotals(BitConverter.ToUInt16(m_recordVal, 4));
			int itemCount = BitConverter.ToUInt16(m_recordVal, 6);
			if (itemCount > 0)
			{
				m_recordCode = m_stream.ReadRecordCode(m_data);
				if (m_recordCode != 245)
				{
					m_stream.StepBack(-2);
					return;
				}
				ReadRecord();
				int offset = 0;
				// The loop stops at itemCount or at the end of the payload, whichever comes first,
				// so a short 245 record yields fewer indexes.
				for (int n = 0; n < itemCount && offset < m_recordVal.Length; n++)
				{
					filter.itemIndexes.Add((int)BitConverter.ToUInt16(m_recordVal, offset));
					offset += 2;
				}
			}
		}
		m_recordCode = m_stream.ReadRecordCode(m_data);
		if (m_recordCode != 244)
		{
			m_stream.StepBack(-2);
			return;
		}
		ReadRecord();
		int position = 0;
		ChartSeries format = new ChartSeries(m_wb);
		if (m_recordVal != null)
		{
			ReadDifferentialFormat(m_recordVal, ref position, format);
			rule.SetFormat(format);
		}
		m_view.rules.Add(rule);
	}

	/// <summary>
	/// A 32-bit flags word and a 16-bit word come first. Flag bits 25 to 30 then select which
	/// blocks follow, in a fixed order: number format, font (118 bytes), alignment (8), border (8),
	/// fill (4) and protection (2). Low flag bits work the other way: a clear bit means the
	/// matching property is applied. For example, flags 0x08000001 select only the alignment block,
	/// skip the horizontal alignment, and move offset from 6 to 14.
	/// </summary>
	private void ReadDifferentialFormat(byte[] data, ref int offset, ChartSeries format)
	{
		uint flags = BitConverter.ToUInt32(data, offset);
		offset += 4;
		ushort flags2 = BitConverter.ToUInt16(data, offset);
		// The user-format bit comes from the first byte of the second word, taken before the
		// offset moves past it.
		bool userFormat = (data[offset] & 1) != 0;
		offset += 2;
		// A zero flags word means only the 6-byte head is consumed.
		if (flags == 0)
		{
			return;
		}
		if ((flags & 0x2000000) != 0)
		{
			if (userFormat)
			{
				// This branch reads from m_recordVal, which is the same array as data for the call
				// in ReadFormat: a size word, a length word, then a flagged string.
				int size = BitConverter.ToInt16(m_recordVal, offset);
				offset += 2;
				if (size > 0)
				{
					int length = BitConverter.ToInt16(m_recordVal, offset);
					offset += 2;
					if (length > 0)
					{
						format.SetNumberFormat(ReadString(ref offset, length));
					}
				}
			}
			else
			{
				// The built-in index sits in the block's second byte. A linear search copies the
				// format string of the first number format with that index, if the string is
				// non-empty. The block is 2 bytes in either case.
				int formatIndex = data[offset + 1];
				for (int i = 0; i < m_wb.GetNumberFormats().Count; i++)
				{
					CellFormat3 numberFormat = (CellFormat3)m_wb.GetNumberFormats()[i];
					if (numberFormat.GetIndex() != formatIndex)
					{
						continue;
					}
					if (numberFormat.GetFormatString() != null && numberFormat.GetFormatString() != "")
					{
						format.SetNumberFormat(numberFormat.GetFormatString());
					}
					break;
				}
				format.SetFormatIndex(formatIndex);
				if (format.GetFormatIndex() == 14)
				{
					format.SetNumberFormat("");
				}
				offset += 2;
			}
		}
		if ((flags & 0x4000000) != 0)
		{
			// Font block: a name-length byte and string, then fields at fixed offsets from the
			// block start. Each *Set value is true when its mask word or bit is zero, and only
			// then is the matching property written.
			int nameLength = data[offset];
			if (nameLength > 0)
			{
				int nameOffset = offset + 1;
				format.GetFont().SetName(ReadString(ref nameOffset, nameLength));
			}
			bool scriptSet = BitConverter.ToInt32(data, offset + 92) == 0;
			bool underlineSet = BitConverter.ToInt32(data, offset + 96) == 0;
			bool weightSet = BitConverter.ToInt32(data, offset + 100) == 0;
			bool italicSet = (data[offset + 88] & 2) == 0;
			bool strikeoutSet = (data[offset + 88] & 128) == 0;
			// A height of -1 leaves the size unset. Otherwise the value is divided by 20 with
			// truncation, so both 220 and 230 give 11.
			int height = BitConverter.ToInt32(data, offset + 64);
			if (height != -1)
			{
				format.GetFont().SetSize((short)(height / 20));
			}
			if (italicSet)
			{
				format.GetFont().SetItalic((data[offset + 68] & 2) != 0);
			}
			if (weightSet)
			{
				format.GetFont().SetWeight(BitConverter.ToUInt16(data, offset + 72));
			}
			if (strikeoutSet)
			{
				format.GetFont().SetStrikeout((data[offset + 68] & 128) != 0);
			}
			if (scriptSet)
			{
				// Only script values 1 and 2 change the font; any other value leaves both
				// superscript and subscript untouched.
				short script = BitConverter.ToInt16(data, offset + 74);
				switch (script)
				{
					case 1:
						format.GetFont().SetSuperscript(true);
						break;
					case 2:
						format.GetFont().SetSubscript(true);
						break;
				}
			}
			if (underlineSet)
			{
				switch (data[offset + 76])
				{
					case 0:
						format.GetFont().SetUnderline(AlignmentKind2.None);
						break;
					case 1:
						format.GetFont().SetUnderline(AlignmentKind2.Single);
						break;
					case 2:
						format.GetFont().SetUnderline(AlignmentKind2.Double);
						break;
					case 33:
						format.GetFont().SetUnderline(AlignmentKind2.SingleAccounting);
						break;
					case 34:
						format.GetFont().SetUnderline(AlignmentKind2.DoubleAccounting);
						break;
				}
			}
			// A colour of -1 means no font colour; any other value is used as a palette index.
			int color = BitConverter.ToInt32(data, offset + 80);
			if (color != -1)
			{
				format.GetFont().SetColor(m_wb.GetPalette().GetColor(color));
			}
			// The font block always takes 118 bytes, whatever the name length.
			offset += 118;
		}
		if ((flags & 0x8000000) != 0)
		{
			if ((flags & 1) == 0)
			{
				// The first alignment byte holds horizontal alignment in bits 0-2, wrap in bit 3
				// and vertical alignment in bits 4-6.
				format.SetHorizontalAlignment(ErrorConverter.ToAlignment(data[offset] & 7, false));
			}
			if ((flags & 2) == 0)
			{
				format.SetVerticalAlignment(ErrorConverter.ToAlignment((data[offset] & 112) >> 4, true));
			}
			if ((flags & 4) == 0)
			{
				format.SetWrapText((data[offset] & 8) != 0);
			}
			if ((flags & 8) == 0)
			{
				format.SetRotation(data[offset + 1]);
			}
			if ((flags & 32) == 0)
			{
				int indent = data[offset + 2] & 15;
				int relativeIndent = data[offset + 4];
				// A relative indent byte of 255 means the low four bits of byte 2 are used;
				// otherwise byte 4 itself becomes the indent.
				if (relativeIndent == 255)
				{
					format.SetIndent(indent);
				}
				else
				{
					format.SetIndent(relativeIndent);
				}
			}
			if ((flags & 64) == 0)
			{
				format.SetShrinkToFit((data[offset + 2] & 16) != 0);
			}
			if ((flags & 0x80000000) == 0)
			{
				// Reading order is in bits 6-7 of byte 2; the value 3 leaves it unset.
				switch ((data[offset + 2] & 192) >> 6)
				{
					case 0:
						format.SetReadingOrder(ReadingOrderKind.Context);
						break;
					case 1:
						format.SetReadingOrder(ReadingOrderKind.LeftToRight);
						break;
					case 2:
						format.SetReadingOrder(ReadingOrderKind.RightToLeft);
						break;
				}
			}
			offset += 8;
		}
		if ((flags & 0x10000000) != 0)
		{
			if ((flags2 & 4) != 0)
			{
				format.GetBorders().applied = true;
			}
			// The first 16 bits hold four 4-bit line styles: left, right, top and bottom. For
			// example, 0x0021 gives left 1 and right 2. The next 16 bits hold the left colour in
			// bits 0-6, the right colour in bits 7-13, and the diagonal-down and diagonal-up
			// switches in bits 14 and 15.
			ushort lineStyles = BitConverter.ToUInt16(data, offset);
			uint colors = BitConverter.ToUInt16(data, offset + 2);
			if ((flags & 1024) == 0)
			{
				format.GetBorders().GetItem(AccessFlags.Left).SetLineStyle((ResultCode)(lineStyles & 15));
				format.GetBorders().GetItem(AccessFlags.Left).SetColor(m_wb.GetPalette().GetColor((int)(colors & 127)));
			}
			if ((flags & 2048) == 0)
			{
				format.GetBorders().GetItem(AccessFlags.Right).SetLineStyle((ResultCode)((lineStyles & 240) >> 4));
				format.GetBorders().GetItem(AccessFlags.Right).SetColor(m_wb.GetPalette().GetColor((int)((colors & 16256) >> 7)));
			}
			bool diagonalDown = (colors & 16384) != 0;
			bool diagonalUp = (colors & 32768) != 0;
			// colors is reused for the following 32-bit word: top colour in bits 0-6, bottom in
			// 7-13, diagonal colour in 14-20 and diagonal style in 21-24. The diagonal switches
			// were saved beforehand because this assignment overwrites them.
			colors = BitConverter.ToUInt32(data, offset + 4);
			if ((flags & 4096) == 0)
			{
				format.GetBorders().GetItem(AccessFlags.Top).SetLineStyle((ResultCode)((lineStyles & 3840) >> 8));
				format.GetBorders().GetItem(AccessFlags.Top).SetColor(m_wb.GetPalette().GetColor((int)(colors & 127)));
			}
			if ((flags & 8192) == 0)
			{
				format.GetBorders().GetItem(AccessFlags.Bottom).SetLineStyle((ResultCode)((lineStyles & 61440) >> 12));
				format.GetBorders().GetItem(AccessFlags.Bottom).SetColor(m_wb.GetPalette().GetColor((int)((colors & 16256) >> 7)));
			}
			if ((flags & 16384) == 0 && diagonalDown)
			{
				// Both diagonals take the same style and colour bits, and each is set only when
				// its own switch bit is on.
				format.GetBorders().GetItem(AccessFlags.DiagonalDown).SetLineStyle((ResultCode)((colors & 31457280) >> 21));
				format.GetBorders().GetItem(AccessFlags.DiagonalDown).SetColor(m_wb.GetPalette().GetColor((int)((colors & 0x1FC000) >> 14)));
			}
			if ((flags & 32768) == 0 && diagonalUp)
			{
				format.GetBorders().GetItem(AccessFlags.DiagonalUp).SetLineStyle((ResultCode)((colors & 31457280) >> 21));
				format.GetBorders().GetItem(AccessFlags.DiagonalUp).SetColor(m_wb.GetPalette().GetColor((int)((colors & 0x1FC000) >> 14)));
			}
			offset += 8;
		}
		if ((flags & 0x20000000) != 0)
		{
			if ((flags & 65536) == 0)
			{
				// Pattern is the top six bits of byte 1. Foreground and background are bits 0-6
				// and 7-13 of the 16-bit value at offset + 2.
				format.SetPattern((CellAlignment)(data[offset + 1] >> 2));
			}
			int colorIndex;
			if ((flags & 131072) == 0)
			{
				colorIndex = data[offset + 2] & 127;
				format.SetForeColor(m_wb.GetPalette().GetColor(colorIndex));
			}
			if ((flags & 262144) == 0)
			{
				colorIndex = (BitConverter.ToUInt16(data, offset + 2) & 16256) >> 7;
				format.SetBackColor(m_wb.GetPalette().GetColor(colorIndex));
			}
			offset += 4;
		}
		if ((flags & 0x40000000) != 0)
		{
			// Protection byte: bit 0 is locked and bit 1 is hidden, each applied only when its
			// mask bit in flags is clear.
			if ((flags & 256) == 0)
			{
				format.SetLocked((data[offset] & 1) != 0);
			}
			if ((flags & 512) == 0)
			{
				format.SetHidden((data[offset] & 2) != 0);
			}
			offset += 2;
		}
	}

	/// <summary>
	/// Every record's payload, minus its first four bytes, is saved in additionalRecords. Bytes 4
	/// and 5 are then read as a kind and subkind pair, and only the pairs handled below change the
	/// view.
	/// </summary>
	private void ReadAdditionalInfo()
	{
		ReadRecord();
		byte[] data = new byte[m_recordVal.Length - 4];
		Array.Copy(m_recordVal, 4, data, 0, data.Length);
		m_view.additionalRecords.Add(data);
		if (m_recordVal[4] == 0)
		{
			if (m_recordVal[5] == 30)
			{
				int offset = 14;
				int length = BitConverter.ToInt16(m_recordVal, offset);
				if (length > 0)
				{
					offset += 2;
					// This string has no flag byte and is always two bytes per character, with its
					// length word at offset 14.
					m_view.SetTableStyle(ReadString16Bit(ref offset, length));
				}
			}
			else if (m_recordVal[5] == 2)
			{
				m_view.SetVersionFlag((m_recordVal[7] & 4) == 0);
			}
			return;
		}
		if (m_recordVal[4] == 23)
		{
			// For kind 23 with subkind 0, a field name is looked up, and a second 2148 record is
			// expected to carry that field's flags.
			CellRecord11 field = null;
			if (m_recordVal[5] != 0)
			{
				return;
			}
			int offset = 12;
			int length = BitConverter.ToInt16(m_recordVal, offset);
			if (length > 0)
			{
				offset += 2;
				string name = ReadString(ref offset, length);
				field = m_view.GetFields().Find(name);
			}
			m_recordCode = m_stream.ReadRecordCode(m_data);
			if (m_recordCode != 2148)
			{
				m_stream.StepBack(-2);
				return;
			}
			ReadRecord();
			data = new byte[m_recordVal.Length - 4];
			Array.Copy(m_recordVal, 4, data, 0, data.Length);
			m_view.additionalRecords.Add(data);
			// The second record is saved even when subkind 25 is absent or no field matched the
			// name; only then are the flags left alone.
			if (m_recordVal[5] != 25 || field == null)
			{
				return;
			}
			// Bit 5 of byte 6 clear sets the filter flag, and bit 3 set sets the layout flag.
			field.SetFilterFlag((m_recordVal[6] & 32) == 0);
			field.SetLayoutFlag((m_recordVal[6] & 8) != 0);
			return;
		}
		if (m_recordVal[4] == 29)
		{
			if (m_recordVal[5] == 56)
			{
				// Subkind 56 picks the field that a later subkind 60 record updates, through the
				// shared currentField.
				int index = BitConverter.ToInt32(m_recordVal, 6);
				m_view.currentField = m_view.GetFields().GetItem(index);
			}
			else if (m_recordVal[5] == 60)
			{
				// The double at offset 26 is cast to int, which truncates toward zero, so 3.7 is
				// stored as 3. If no field was picked before, the value is dropped.
				double value = BitConverter.ToDouble(m_recordVal, 26);
				if (m_view.currentField != null)
				{
					m_view.currentField.customValue = (int)value;
				}
			}
		}
	}

	/// <summary>
	/// Bytes 2-15 are copied into the 14-byte header. The title length is at 16 and the flagged
	/// title starts at 18, and mode is read directly after the title, at wherever ReadString left
	/// num.
	/// </summary>
	private void ReadQueryTag()
	{
		ReadRecord();
		QueryTableTag tag = new QueryTableTag();
		m_view.queryTag = tag;
		tag.header = new byte[14];
		Array.Copy(m_recordVal, 2, tag.header, 0, 14);
		int num = 16;
		int length = BitConverter.ToInt16(m_recordVal, num);
		num += 2;
		tag.title = ReadString(ref num, length);
		tag.mode = BitConverter.ToUInt16(m_recordVal, num);
	}

	/// <summary>
	/// The id is at offset 8 and a 16-bit kind code at 12. An optional flagged text string has its
	/// length at 14.
	/// </summary>
	private void ReadViewLink()
	{
		ReadRecord();
		ErrorLog link = m_view.viewLink;
		link.id = BitConverter.ToInt32(m_recordVal, 8);
		link.SetKind(CodeMapper.FromCode(BitConverter.ToUInt16(m_recordVal, 12)));
		int length = BitConverter.ToInt16(m_recordVal, 14);
		if (length > 0)
		{
			int offset = 16;
			link.text = ReadString(ref offset, length);
		}
	}

	/// <summary>
	/// Each item holds 4 + fieldCount signed 16-bit values; with 2 fields an item is 6 values, or
	/// 12 bytes. The rows argument chooses the row or column counts and replaces the matching list
	/// on the view.
	/// </summary>
	private void ReadLineItems(bool rows)
	{
		ReadRecord();
		int count;
		ArrayList items;
		int fieldCount;
		if (rows)
		{
			count = m_rowLineCount;
			m_view.rowItems = items = new ArrayList(count);
			fieldCount = m_rowFieldCount;
		}
		else
		{
			count = m_columnLineCount;
			m_view.columnItems = items = new ArrayList(count);
			fieldCount = m_columnFieldCount;
		}
		int offset = 0;
		int itemSize = 4 + fieldCount;
		int[] item;
		int index = 0;
		while (index < count)
		{
			// When fewer bytes remain than one whole item needs, the tail of this payload starts
			// an item, and the rest of its values come from the start of the next record, which
			// must have code 60.
			if (offset + itemSize * 2 > m_recordVal.Length)
			{
				item = new int[itemSize];
				items.Add(item);
				int filled = 0;
				while (offset < m_recordVal.Length)
				{
					item[filled++] = BitConverter.ToInt16(m_recordVal, offset);
					offset += 2;
				}
				m_recordCode = m_stream.ReadRecordCode(m_data);
				// Without that record, the partly filled item stays in the list and no further
				// lines are read.
				if (m_recordCode != 60)
				{
					m_stream.StepBack(-2);
					return;
				}
				ReadRecord();
				offset = 0;
				while (filled < itemSize)
				{
					item[filled] = BitConverter.ToInt16(m_recordVal, offset);
					offset += 2;
					filled++;
				}
			}
			item = new int[itemSize];
			items.Add(item);
			for (int n = 0; n < item.Length; n++)
			{
				item[n] = BitConverter.ToInt16(m_recordVal, offset);
				offset += 2;
			}
			index++;
		}
	}

	/// <summary>
	/// The first entry is rebuilt with a 4-byte head: the code and the payload length, from
	/// BitConverter in machine byte order, followed by the payload. Later entries are bodies only,
	/// from ReadRecordBody. Collection stops in front of code 10, 176 or 574 and leaves that code
	/// for the caller.
	/// </summary>
	private void CollectRawRecords()
	{
		ushort num = 0;
		byte[] array = new byte[m_recordVal.Length + 4];
		Array.Copy(BitConverter.GetBytes(m_recordCode), 0, array, 0, 2);
		Array.Copy(BitConverter.GetBytes((short)m_recordVal.Length), 0, array, 2, 2);
		Array.Copy(m_recordVal, 0, array, 4, m_recordVal.Length);
		ArrayList arrayList = new ArrayList();
		arrayList.Add(array);
		m_view.rawRecords = arrayList;
		while (true)
		{
			m_recordCode = m_stream.ReadRecordCode(m_data);
			num = m_recordCode;
			if (num == 10 || num == 176 || num == 574)
			{
				m_stream.StepBack(-2);
				break;
			}
			ReadRecordBody();
			arrayList.Add(m_recordVal);
		}
	}

	/// <summary>
	/// Returns false only when the workbook has caches and the selected cache's state is neither
	/// Loaded nor Shared. In that case the cache is skipped and its stream removed, but the header
	/// fields below are still read. The cache's useCount rises in both branches.
	/// </summary>
	private bool ReadView()
	{
		ReadRecord();
		bool failed = false;
		int cacheIndex = BitConverter.ToUInt16(m_recordVal, 14);
		if (m_wb.GetPivotCaches().Count > 0)
		{
			ArrayConstant cache = m_wb.GetPivotCaches().GetCache(cacheIndex);
			cache.useCount++;
			ReadResult state = cache.state;
			if (state == ReadResult.Loaded || state == ReadResult.Shared)
			{
				StyleRef loader = new StyleRef();
				loader.Load(cache, m_sheetContext, m_parser);
				m_view.cache = cache;
				m_view.cache.index = cacheIndex;
			}
			else
			{
				StyleRef loader = new StyleRef();
				loader.Skip(cache, m_sheetContext, m_parser);
				RemoveCacheStream(cache);
				failed = true;
			}
		}
		// Row bounds are 16-bit, while the column bounds and first data column are single bytes at
		// offsets 4, 6 and 12.
		m_view.firstRow = BitConverter.ToUInt16(m_recordVal, 0);
		m_view.lastRow = BitConverter.ToUInt16(m_recordVal, 2);
		m_view.firstColumn = m_recordVal[4];
		m_view.lastColumn = m_recordVal[6];
		m_view.firstHeaderRow = BitConverter.ToUInt16(m_recordVal, 8);
		m_view.firstDataRow = BitConverter.ToUInt16(m_recordVal, 10);
		m_view.firstDataColumn = m_recordVal[12];
		m_rowFieldCount = BitConverter.ToUInt16(m_recordVal, 24);
		m_columnFieldCount = BitConverter.ToUInt16(m_recordVal, 26);
		m_pageFieldCount = BitConverter.ToUInt16(m_recordVal, 28);
		m_dataFieldCount = BitConverter.ToUInt16(m_recordVal, 30);
		m_rowLineCount = BitConverter.ToUInt16(m_recordVal, 32);
		m_columnLineCount = BitConverter.ToUInt16(m_recordVal, 34);
		m_view.info.options = BitConverter.ToUInt16(m_recordVal, 36);
		m_view.info.autoFormatIndex = BitConverter.ToInt16(m_recordVal, 38);
		int nameLength = BitConverter.ToUInt16(m_recordVal, 40);
		int dataNameLength = BitConverter.ToUInt16(m_recordVal, 42);
		int offset = 44;
		// A non-zero flag byte means the name is UTF-16 at two bytes per character. Otherwise each
		// byte is widened by placing it in the low byte of a UTF-16 unit; for example, a
		// 3-character name takes 4 bytes including the flag.
		if (m_recordVal[offset] != 0)
		{
			m_view.info.tableName = Encoding.Unicode.GetString(m_recordVal, offset + 1, nameLength * 2);
			offset += nameLength * 2 + 1;
		}
		else
		{
			byte[] buffer = new byte[2 * nameLength];
			for (int i = 0; i < nameLength; i++)
			{
				buffer[2 * i] = m_recordVal[offset + 1 + i];
			}
			m_view.info.tableName = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
			offset += nameLength + 1;
		}
		if (m_recordVal[offset] != 0)
		{
			m_view.info.dataFieldName = Encoding.Unicode.GetString(m_recordVal, offset + 1, dataNameLength * 2);
			offset += dataNameLength * 2 + 1;
		}
		else
		{
			// The one-byte form of the data field name is decoded as ASCII rather than widened
			// like the table name.
			m_view.info.dataFieldName = Encoding.ASCII.GetString(m_recordVal, offset + 1, dataNameLength);
			offset += dataNameLength + 1;
		}
		if (m_dataFieldCount > 1)
		{
			// Index -2 marks this extra field, and its source is itself because it stands for no
			// single cache field.
			m_dataField = new CellRecord11();
			m_dataField.index = -2;
			m_dataField.view = m_view;
			m_dataField.collection = m_view.GetFields();
			m_dataField.source = m_dataField;
			m_view.dataField = m_dataField;
		}
		return !failed;
	}

	/// <summary>
	/// Looks up a storage under the notes root and returns if there is none. The stream name comes
	/// from cache.streamId, and the stream is removed only when it exists.
	/// </summary>
	private void RemoveCacheStream(ArrayConstant cache)
	{
		Notes notes = m_parser.Notes;
		StyleList storage = notes.GetRoot().GetStorage("");
		if (storage == null)
		{
			return;
		}
		string name = NumberFormatter2.ToStreamName(cache.streamId);
		MemoryStream stream = storage.GetStream(name);
		if (stream != null)
		{
			storage.Remove(name);
		}
	}

	/// <summary>
	/// A flag byte picks UTF-16 (non-zero) or one byte per character (zero), and index ends past
	/// the flag and the characters. With length 5, index moves 11 for UTF-16 and 6 for one-byte
	/// text.
	/// </summary>
	private string ReadString(ref int index, int length)
	{
		string result;
		if (m_recordVal[index] != 0)
		{
			result = Encoding.Unicode.GetString(m_recordVal, index + 1, length * 2);
			index += length * 2 + 1;
		}
		else
		{
			result = Encoding.ASCII.GetString(m_recordVal, index + 1, length);
			index += length + 1;
		}
		return result;
	}

	/// <summary>
	/// There is no flag byte here: the text is always two bytes per character.
	/// </summary>
	private string ReadString16Bit(ref int index, int length)
	{
		string result = Encoding.Unicode.GetString(m_recordVal, index, length * 2);
		index += length * 2;
		return result;
	}

	/// <summary>
	/// A fixed 24-byte head holds two counts, flag words and six string lengths, where -1 marks an
	/// absent string. The present strings follow in head order and share one running offset.
	/// </summary>
	private void ReadViewExtra()
	{
		ReadRecord();
		PivotViewExtra extra = m_view.extraInfo;
		extra.formatCount = BitConverter.ToInt16(m_recordVal, 0);
		short errorLength = BitConverter.ToInt16(m_recordVal, 2);
		short nullLength = BitConverter.ToInt16(m_recordVal, 4);
		short tagLength = BitConverter.ToInt16(m_recordVal, 6);
		extra.selectionCount = BitConverter.ToInt16(m_recordVal, 8);
		extra.flagsLow = BitConverter.ToUInt16(m_recordVal, 14);
		extra.flagsHigh = BitConverter.ToUInt16(m_recordVal, 16);
		short pageStyleLength = BitConverter.ToInt16(m_recordVal, 18);
		short tableStyleLength = BitConverter.ToInt16(m_recordVal, 20);
		short vacateStyleLength = BitConverter.ToInt16(m_recordVal, 22);
		int offset = 24;
		if (errorLength != -1)
		{
			extra.errorString = ReadString(ref offset, errorLength);
		}
		if (nullLength != -1)
		{
			extra.nullString = ReadString(ref offset, nullLength);
		}
		if (tagLength != -1)
		{
			extra.tag = ReadString(ref offset, tagLength);
		}
		if (pageStyleLength != -1)
		{
			extra.pageFieldStyle = ReadString(ref offset, pageStyleLength);
		}
		if (tableStyleLength != -1)
		{
			extra.tableStyle = ReadString(ref offset, tableStyleLength);
		}
		if (vacateStyleLength != -1)
		{
			extra.vacateStyle = ReadString(ref offset, vacateStyleLength);
		}
		// When both counts are non-zero in sum, the following records are consumed: 251 goes to
		// ReadFormat, codes 10, 176, 574 and 2050 end the list, and any other record is stored raw
		// in extraRecords.
		if (extra.formatCount + extra.selectionCount == 0)
		{
			return;
		}
		ArrayList records = new ArrayList();
		extra.extraRecords = records;
		while (true)
		{
			m_recordCode = m_stream.ReadRecordCode(m_data);
			ushort code = m_recordCode;
			if (code == 251)
			{
				ReadFormat();
				continue;
			}
			if (code == 10 || code == 176 || code == 574 || code == 2050)
			{
				m_stream.StepBack(-2);
				return;
			}
			ReadRecordBody();
			records.Add(m_recordVal);
		}
	}

	/// <summary>
	/// The payload is a list of signed 16-bit field indexes. A non-negative value picks a view
	/// field, and a negative value adds m_dataField, which then takes the list's axis. This relies
	/// on ReadView having created m_dataField.
	/// </summary>
	private void ReadRowColumnFields(bool first)
	{
		ReadRecord();
		CollectionSet fields;
		if (!first)
		{
			fields = m_view.GetColumnFields();
		}
		else if (m_rowFieldCount == 0)
		{
			fields = m_view.GetColumnFields();
		}
		else
		{
			fields = m_view.GetRowFields();
		}
		for (int offset = 0; offset < m_recordVal.Length; offset += 2)
		{
			int index = BitConverter.ToInt16(m_recordVal, offset);
			if (index >= 0)
			{
				CellRecord11 field = m_view.GetFields().GetItem(index);
				fields.AddItem(field);
			}
			else
			{
				fields.AddItem(m_dataField);
				m_dataField.axis = fields.axis;
			}
		}
	}

	/// <summary>
	/// Entries are 6 bytes each: field index, external index and an object id that is reserved in
	/// the sheet's objects.
	/// </summary>
	private void ReadPageFields()
	{
		ReadRecord();
		int offset = 0;
		while (offset < m_recordVal.Length)
		{
			CellRecord11 field = m_view.GetFields().GetItem(BitConverter.ToUInt16(m_recordVal, offset));
			m_view.GetPageFields().AddItem(field);
			field.link = new LinkInfo(field);
			field.link.externalIndex = BitConverter.ToInt16(m_recordVal, offset + 2);
			int objectId = BitConverter.ToUInt16(m_recordVal, offset + 4);
			m_sheetContext.GetObjects().Reserve(objectId);
			offset += 6;
		}
	}

	/// <summary>
	/// The new data field's position is the count before it is added, so the first one gets 0.
	/// Function codes 0-10 map to the aggregate kinds, and any other code leaves the default.
	/// </summary>
	private void ReadDataField()
	{
		ReadRecord();
		CollectionSet dataFields = m_view.GetDataFields();
		CellRecord11 field = new CellRecord11();
		field.collection = dataFields;
		field.SetPosition(dataFields.GetCount());
		dataFields.AddItem(field);
		int sourceIndex = BitConverter.ToUInt16(m_recordVal, 0);
		field.source = m_view.GetFields().GetItem(sourceIndex);
		FormulaCell info = new FormulaCell();
		field.dataInfo = info;
		info.field = field;
		switch (m_recordVal[2])
		{
			case 0:
				info.function = CellDataKind.Sum;
				break;
			case 1:
				info.function = CellDataKind.Count;
				break;
			case 2:
				info.function = CellDataKind.Average;
				break;
			case 3:
				info.function = CellDataKind.Max;
				break;
			case 4:
				info.function = CellDataKind.Min;
				break;
			case 5:
				info.function = CellDataKind.Product;
				break;
			case 6:
				info.function = CellDataKind.CountNumbers;
				break;
			case 7:
				info.function = CellDataKind.StdDev;
				break;
			case 8:
				info.function = CellDataKind.StdDevP;
				break;
			case 9:
				info.function = CellDataKind.Var;
				break;
			case 10:
				info.function = CellDataKind.VarP;
				break;
		}
		info.displayFormat = (HorizontalAlignment)m_recordVal[4];
		info.baseField = BitConverter.ToInt16(m_recordVal, 6);
		info.baseItem = BitConverter.ToInt16(m_recordVal, 8);
		info.formatIndex = BitConverter.ToInt16(m_recordVal, 10);
		info.formatString = m_wb.GetNumberFormat(info.formatIndex);
		ushort nameLength = BitConverter.ToUInt16(m_recordVal, 12);
		// A length of 65535 means no name. Otherwise the flag byte at 14 picks UTF-16 or ASCII for
		// the text from 15.
		if (nameLength != 65535)
		{
			if (m_recordVal[14] != 0)
			{
				info.name = Encoding.Unicode.GetString(m_recordVal, 15, nameLength * 2);
			}
			else
			{
				info.name = Encoding.ASCII.GetString(m_recordVal, 15, nameLength);
			}
		}
		// When the extra data field exists, it gets one item per data field, whose cache index is
		// that field's position.
		if (m_dataField != null)
		{
			CellRecord9 item = new CellRecord9(m_dataField.dataItems);
			m_dataField.dataItems.Add(item);
			item.SetCacheIndex(field.GetPosition());
			item.dataField = field;
		}
	}

	/// <summary>
	/// The field is added before its record is read, so its index is the field count before the
	/// add. It takes the cache field at that same position when the cache holds that many fields.
	/// </summary>
	private void ReadViewField()
	{
		CellRecord11 field = new CellRecord11(m_view.GetFields());
		field.view = m_view;
		field.index = m_view.GetFields().GetCount();
		if (m_view.cache != null && m_view.cache.fields != null && field.index < m_view.cache.fields.Count)
		{
			field.cacheField = (CacheField)m_view.cache.fields[m_view.GetFields().GetCount()];
		}
		m_view.GetFields().AddItem(field);
		ReadRecord();
		field.SetDataAxis((m_recordVal[0] & 8) != 0);
		int axis = m_recordVal[0] & 15;
		// The axis bits are tested in order row, column, page, data, so the first set bit wins;
		// for example, 0x06 gives Column.
		if ((axis & 1) != 0)
		{
			field.axis = ScaleKind.Row;
		}
		else if ((axis & 2) != 0)
		{
			field.axis = ScaleKind.Column;
		}
		else if ((axis & 4) != 0)
		{
			field.axis = ScaleKind.Page;
		}
		else if ((axis & 8) != 0)
		{
			field.axis = ScaleKind.Data;
		}
		field.viewInfo.subtotals = BitConverter.ToUInt16(m_recordVal, 4);
		int itemCount = BitConverter.ToUInt16(m_recordVal, 6);
		ushort nameLength = BitConverter.ToUInt16(m_recordVal, 8);
		if (nameLength != 65535)
		{
			if (m_recordVal[10] != 0)
			{
				field.viewInfo.name = Encoding.Unicode.GetString(m_recordVal, 11, nameLength * 2);
			}
			else
			{
				field.viewInfo.name = Encoding.ASCII.GetString(m_recordVal, 11, nameLength);
			}
		}
		// Up to itemCount records with code 178 are read, and an early other code stops the loop.
		// Only records whose first byte is 0 become items.
		for (int i = 0; i < itemCount; i++)
		{
			m_recordCode = m_stream.ReadRecordCode(m_data);
			if (m_recordCode != 178)
			{
				m_stream.StepBack(-2);
				break;
			}
			ReadRecord();
			if (m_recordVal[0] == 0)
			{
				CellRecord9 item = new CellRecord9(field.GetItems());
				field.GetItems().Add(item);
				item.itemType = BitConverter.ToUInt16(m_recordVal, 2);
				item.SetCacheIndex(BitConverter.ToUInt16(m_recordVal, 4));
				nameLength = BitConverter.ToUInt16(m_recordVal, 6);
				if (nameLength != 65535)
				{
					if (m_recordVal[8] != 0)
					{
						item.name = Encoding.Unicode.GetString(m_recordVal, 9, nameLength * 2);
					}
					else
					{
						item.name = Encoding.ASCII.GetString(m_recordVal, 9, nameLength);
					}
				}
			}
		}
		// The extension record with code 256 is optional; without it the field's extension keeps
		// its defaults.
		m_recordCode = m_stream.ReadRecordCode(m_data);
		if (m_recordCode != 256)
		{
			m_stream.StepBack(-2);
			return;
		}
		ReadRecord();
		FieldExtension extension = field.extension;
		extension.flags = BitConverter.ToUInt16(m_recordVal, 0);
		extension.flags2 = m_recordVal[2];
		extension.showCount = m_recordVal[3];
		extension.autoSortIndex = BitConverter.ToInt16(m_recordVal, 4);
		extension.autoShowIndex = BitConverter.ToInt16(m_recordVal, 6);
		extension.formatIndex = BitConverter.ToInt16(m_recordVal, 8);
		extension.formatString = m_wb.GetNumberFormat(extension.formatIndex);
		if (m_recordVal.Length <= 10)
		{
			return;
		}
		int subtotalLength = BitConverter.ToInt16(m_recordVal, 10);
		if (subtotalLength == -1)
		{
			return;
		}
		// When a one-byte name of that length plus its flag would run past the payload, the text
		// is read as UTF-16 from offset 20; otherwise each byte from 21 is widened.
		if (subtotalLength + 21 > m_recordVal.Length)
		{
			extension.subtotalName = Encoding.Unicode.GetString(m_recordVal, 20, subtotalLength * 2);
			return;
		}
		byte[] buffer = new byte[2 * subtotalLength];
		for (int n = 0; n < subtotalLength; n++)
		{
			buffer[2 * n] = m_recordVal[21 + n];
		}
		extension.subtotalName = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
		// A leading '?' is replaced by the field's view name, so "? Total" with name "Region"
		// becomes "Region Total".
		if (extension.subtotalName.Length > 0 && extension.subtotalName[0] == '?')
		{
			extension.subtotalName = field.viewInfo.name + extension.subtotalName.Substring(1);
		}
	}

	/// <summary>
	/// Returns null for index 0 or when no workbook number format has the index; otherwise it
	/// returns the first match's format string.
	/// </summary>
	private string FindNumberFormat(int index)
	{
		if (index == 0)
		{
			return null;
		}
		foreach (CellFormat3 numberFormat in m_wb.GetNumberFormats())
		{
			if (numberFormat.GetIndex() == index)
			{
				return numberFormat.GetFormatString();
			}
		}
		return null;
	}

	/// <summary>
	/// Reads the payload of the record whose code was just read, and also keeps the record version
	/// reported by the parser.
	/// </summary>
	private void ReadRecord()
	{
		m_parser.ReadPayload(m_stream);
		m_recordVal = m_parser.Payload();
		m_recordVersion = m_parser.RecordVersion();
	}

	/// <summary>
	/// ParseCells gets the record code, and the resulting payload array is what the raw-record
	/// lists store.
	/// </summary>
	private void ReadRecordBody()
	{
		m_parser.ParseCells(m_stream, m_recordCode);
		m_recordVal = m_parser.Payload();
	}
}
