/*
 * Walks a stream of typed binary records and loads them into the workbook model. ParseRecord reads
 * each type, dispatches known ones to handlers and skips the rest by length until type 132.
 * Handlers decode fixed offsets and strings from the payload returned by context.hox. Types 135,
 * 143 and 353 open nested groups that their handlers read up to a closing type. The reader,
 * records, current type and payload are fields that ParseRecord sets before any handler runs.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class Reader
{
	internal Reader(RecordContext context)
	{
		this.context = context;
		this.workbook = context.hot;
		this.book = this.workbook.aenb();
	}

	internal void ParseRecord(IRecordReader reader, RecordCollection records)
	{
		this.records = records;
		this.reader = reader;
		// The loop exits only at type 132 or through an exception.
		while (true)
		{
			this.recordType = this.reader.uet();
			switch (this.recordType)
			{
				case 39:
					this.ReadDefinedName();
					break;
				case 132:
					this.reader.uet(1L);
					return;
				case 135:
					this.ReadSheetProperties();
					break;
				case 143:
					this.ReadNameRecord();
					break;
				case 153:
					this.ReadCellFlags();
					break;
				case 353:
					this.ReadExternals();
					break;
				case 386:
					this.ReadPartReference();
					break;
				case 534:
					this.ReadBookProtection();
					break;
				case 549:
					this.ReadStringProperty();
					break;
				default:
					this.recordLength = this.reader.ueu();
					// A zero length is not passed on, so only records with a payload are advanced
					// over.
					if (this.recordLength != 0)
					{
						this.reader.uet((long)this.recordLength);
					}
					break;
			}
		}
	}

	private void ReadBookProtection()
	{
		this.data = this.context.hox(this.reader);
		Workbook2 protectedBook = this.workbook.aenb();
		protectedBook.ssa(BitConverter.ToUInt16(this.data, 0));
		// Byte 4 holds the locks, bit 0 for structure and bit 1 for windows, so a value of 3 sets
		// both.
		bool lockStructure = (this.data[4] & 1) != 0;
		bool lockWindows = (this.data[4] & 2) != 0;
		protectedBook.sru(lockStructure);
		protectedBook.sqz(lockWindows);
	}

	private void ReadPartReference()
	{
		this.data = this.context.hox(this.reader);
		ImagePart part = new ImagePart();
		int type = BitConverter.ToInt32(this.data, 0);
		part.aqvf = NumberFormatter3.ameb(type);
		int offset = 4;
		string relationId = BiffStringWriter.atyv(this.data, ref offset);
		Hashtable relations = this.context.hou.axhb();
		// The relation id must already be in the table from axhb(); the part is added to axgw only
		// after this check passes.
		if (!relations.ContainsKey(relationId))
		{
			throw new FormulaException(ErrorCode2.InvalidFormat, RecordTableEnumerator.b("", 12) + relationId + RecordTableEnumerator.b("", 12));
		}
		part.aqvh = relationId;
		this.context.hou.axgw.Add(part);
	}

	private void ReadStringProperty()
	{
		this.data = this.context.hox(this.reader);
		this.book.ssa((object)BiffStringWriter.atyt(this.data, 0));
	}

	/// <summary>
	/// Decodes a fixed head: a four-byte value cut to ushort, one byte at 4, and a four-byte value
	/// at 5 stored plus one, so 0 becomes 1. A string at 9 follows, whose setter depends on whether
	/// ziy() is zero.
	/// </summary>
	private void ReadDefinedName()
	{
		this.data = this.context.hox(this.reader);
		CellRef2 name = new CellRef2(this.book);
		name.zib((ushort)BitConverter.ToInt32(this.data, 0));
		name.zib(this.data[4]);
		name.zib(BitConverter.ToInt32(this.data, 5) + 1);
		int offset = 9;
		if (name.ziy() != 0)
		{
			name.zir(BiffStringWriter.atyv(this.data, ref offset));
		}
		else
		{
			name.zin(BiffStringWriter.atyv(this.data, ref offset));
		}
		int formulaLength = BitConverter.ToInt32(this.data, offset);
		// Next come a four-byte formula length, the formula, a four-byte extra length and the
		// extra bytes, summed in long so large lengths cannot wrap. With offset 20 and
		// formulaLength 10, the extra length is read at 34 and must end by 38.
		if (formulaLength < 0 || (long)offset + 8 + formulaLength > this.data.Length)
		{
			throw new FormulaException(ErrorCode2.InvalidFormat, "Invalid defined name record.");
		}
		int extraLength = BitConverter.ToInt32(this.data, offset + 4 + formulaLength);
		if (extraLength < 0 || (long)offset + 8 + formulaLength + extraLength > this.data.Length)
		{
			throw new FormulaException(ErrorCode2.InvalidFormat, "Invalid defined name record.");
		}
		name.zib(new byte[formulaLength + 8 + extraLength]);
		Array.Copy(this.data, offset, name.zic(), 0, formulaLength + 8 + extraLength);
		offset += formulaLength + 8 + extraLength;
		name.zih(BiffStringWriter.atyv(this.data, ref offset));
		// Four further strings are present only when zix() is true and zij() is false.
		if (name.zix() && !name.zij())
		{
			name.zie(BiffStringWriter.atyv(this.data, ref offset));
			name.zig(BiffStringWriter.atyv(this.data, ref offset));
			name.zic(BiffStringWriter.atyv(this.data, ref offset));
			name.zij(BiffStringWriter.atyv(this.data, ref offset));
		}
		// The name is registered before the checks below, so it is stored even when the method
		// returns early.
		this.book.sre().qfm(name, false);
		if (name.ziy() != 0)
		{
			return;
		}
		string text = name.zin();
		if (text == null)
		{
			return;
		}
		string first;
		string second;
		if (text == RecordTableEnumerator.b("", 18))
		{
			// ziz() is one-based, so 3 selects srt(2). Zero or less, or a true zie(), leaves the
			// format untouched.
			if (name.ziz() <= 0 || name.zie())
			{
				return;
			}
			CellFormat2 format = this.book.srt(name.ziz() - 1).lhf();
			RecordHelper.ansd(name, true, out first, out second);
			format.vlg(first);
			format.vmj(false);
		}
		else if (text == RecordTableEnumerator.b("", 18))
		{
			if (name.ziz() <= 0 || name.zie())
			{
				return;
			}
			CellFormat2 format = this.book.srt(name.ziz() - 1).lhf();
			RecordHelper.ansd(name, false, out first, out second);
			format.vkv(first);
			format.vkt(second);
			format.vkx(false);
		}
	}

	/// <summary>
	/// Consumes the opening marker, attaches a new list through sqz, then reads entries until type
	/// 354. cursor is always the most recently added entry.
	/// </summary>
	private void ReadExternals()
	{
		this.reader.uet(1L);
		ChartList links = new ChartList();
		this.workbook.aenb().sqz(links);
		CellCursor cursor = null;
		bool hasSelf = false;
		while (true)
		{
			this.recordType = this.reader.uet();
			switch (this.recordType)
			{
				case 354:
					this.reader.uet(1L);
					// If no type 357 arrived, a Self entry is appended at close and its index goes
					// to sse; after two externals that index is 2.
					if (!hasSelf)
					{
						cursor = new CellCursor(ItemKind.Self);
						links.aiuw(cursor);
						this.book.sse(links.Count - 1);
					}
					return;
				case 355:
				{
					this.data = this.context.hox(this.reader);
					string linkId = BiffStringWriter.atyw(this.data, 0);
					LinkInfo link = (LinkInfo)this.context.hou.axhc()[linkId];
					Hashtable relations = null;
					// The relations part is found by the link target's file name and parsed only
					// when glc locates it; otherwise hqp gets null relations.
					string fileName = Path.GetFileName(link.aavx);
					string relationsPath = RecordTableEnumerator.b("", 13) + fileName + RecordTableEnumerator.b("", 13);
					if (this.records.glc(relationsPath, false) != -1)
					{
						XmlTextReader xmlReader = RecordContext.how(this.records, relationsPath);
						relations = StreamUtil.msr(xmlReader);
						xmlReader.Close();
					}
					string partPath = RecordTableEnumerator.b("", 13) + link.aavx;
					cursor = new CellCursor(ItemKind.External);
					RecordWriter2 writer = new RecordWriter2(this.context, cursor);
					writer.hqp(RecordContext.hox(this.records, partPath), relations);
					links.aiuw(cursor);
					break;
				}
				case 357:
					this.reader.uet(1L);
					hasSelf = true;
					cursor = new CellCursor(ItemKind.Self);
					links.aiuw(cursor);
					this.book.sse(links.Count - 1);
					break;
				case 358:
					this.reader.uet(1L);
					cursor = new CellCursor(ItemKind.Same);
					links.aiuw(cursor);
					break;
				case 361:
				{
					this.data = this.context.hox(this.reader);
					string placeholder = BiffStringWriter.atyw(this.data, 0);
					// A 361 record must follow one that set cursor, because the item is added to
					// that entry.
					BufferStream item = new BufferStream(cursor);
					item.awlg(placeholder);
					cursor.andd().Add(item);
					break;
				}
				case 362:
					this.ReadExternSheets();
					break;
				case 667:
					this.reader.uet(1L);
					cursor = new CellCursor(ItemKind.AddIn);
					links.aiuw(cursor);
					break;
				default:
					this.recordLength = this.reader.ueu();
					this.reader.uet((long)this.recordLength);
					break;
			}
		}
	}

	private void ReadExternSheets()
	{
		// Clears the list first, then reads a four-byte count and twelve-byte entries. Entry i
		// starts at 4 + 12i, so with a count of 2 the second entry spans bytes 16 to 27. Each
		// value is cut to ushort.
		this.book.ssb().Clear();
		this.data = this.context.hox(this.reader);
		int count = BitConverter.ToInt32(this.data, 0);
		for (int i = 0; i < count; i++)
		{
			int bookIndex = BitConverter.ToInt32(this.data, 4 + i * 12);
			int firstSheet = BitConverter.ToInt32(this.data, 8 + i * 12);
			int lastSheet = BitConverter.ToInt32(this.data, 12 + i * 12);
			this.book.ssb().lwf((ushort)bookIndex, (ushort)firstSheet, (ushort)lastSheet);
		}
	}

	/// <summary>
	/// Byte 0 bit 0 can only set yug to true. The text properties get single bits as "0" or "1",
	/// except FourthText, which takes the two bits masked by 384, giving 0 to 3. FirstText is the
	/// int at 4, and the code name at 8 is applied only when non-empty.
	/// </summary>
	internal void ReadCellFlags()
	{
		RecordRefresher properties = this.workbook.aemd.hth;
		this.data = this.context.hox(this.reader);
		if ((this.data[0] & 1) != 0)
		{
			this.workbook.aems().yug(true);
		}
		properties.SecondText = ((this.data[0] & 8) >> 3).ToString();
		properties.FourthText = ((BitConverter.ToInt16(this.data, 0) & 384) >> 7).ToString();
		properties.ThirdText = ((this.data[1] & 4) >> 2).ToString();
		properties.FifthText = ((this.data[1] & 8) >> 3).ToString();
		properties.FirstText = BitConverter.ToInt32(this.data, 4).ToString();
		int offset = 8;
		string codeName = BiffStringWriter.atyv(this.data, ref offset);
		if (codeName.Length > 0)
		{
			this.workbook.aenb().squ(codeName);
		}
	}

	/// <summary>
	/// Consumes the opening marker and loops until type 136; any record other than 158 throws. Each
	/// 158 holds seven four-byte values at offsets 0 to 24 and a flag byte at 28 read for bits 0,
	/// 2, 3, 4 and 5. A later 158 overwrites earlier values.
	/// </summary>
	internal void ReadSheetProperties()
	{
		this.reader.uet(1L);
		while (true)
		{
			this.recordType = this.reader.uet();
			if (this.recordType == 136)
			{
				this.reader.uet(1L);
				return;
			}
			if (this.recordType != 158)
			{
				throw new FormulaException(ErrorCode2.InvalidFormat, RecordTableEnumerator.b("", 0));
			}
			this.data = this.context.hox(this.reader);
			int offset = 0;
			this.book.srs().aems().yuo(BitConverter.ToInt32(this.data, offset));
			offset += 4;
			this.book.srs().aems().yvz(BitConverter.ToInt32(this.data, offset));
			offset += 4;
			this.book.srs().aems().yur(BitConverter.ToInt32(this.data, offset));
			offset += 4;
			this.book.srs().aems().yut(BitConverter.ToInt32(this.data, offset));
			offset += 4;
			this.book.srs().aems().yux(BitConverter.ToInt32(this.data, offset));
			offset += 4;
			this.book.ssb(BitConverter.ToInt32(this.data, offset));
			offset += 4;
			this.book.srq(BitConverter.ToInt32(this.data, offset));
			offset += 4;
			this.book.srs().aems().yur((this.data[offset] & 1) != 0);
			this.book.srs().aems().yvw((this.data[offset] & 4) != 0);
			this.book.srs().aems().yvf((this.data[offset] & 8) != 0);
			this.book.srs().aems().yvh((this.data[offset] & 16) != 0);
			this.book.srs().aems().yue((this.data[offset] & 32) != 0);
		}
	}

	/// <summary>
	/// Calls sta() once, then turns each type 156 record before type 144 into a sheet and a load
	/// context keyed by a zero-based running index, so keys cannot repeat within one group. The
	/// payload holds a state byte, an int at 4, the relation id and the sheet name.
	/// </summary>
	internal void ReadNameRecord()
	{
		this.reader.uet(1L);
		this.workbook.aenb().sta();
		int index = 0;
		while (true)
		{
			this.recordType = this.reader.uet();
			if (this.recordType == 144)
			{
				this.reader.uet(1L);
				return;
			}
			if (this.recordType != 156)
			{
				throw new FormulaException(ErrorCode2.InvalidFormat, RecordTableEnumerator.b("", 1));
			}
			this.data = this.context.hox(this.reader);
			int offset = 4;
			int tabId = BitConverter.ToInt32(this.data, offset);
			offset += 4;
			string relationId = BiffStringWriter.atyv(this.data, ref offset);
			string sheetName = BiffStringWriter.atyv(this.data, ref offset);
			Workbook4 sheet = this.workbook.aenb().ssb(sheetName);
			sheet.lek = new CellStyleHandler(sheet);
			// State 1 calls lfj(false, false) and state 2 calls lfj(false, true); any other value
			// leaves the sheet as created.
			if (this.data[0] == 1)
			{
				sheet.lfj(false, false);
			}
			else if (this.data[0] == 2)
			{
				sheet.lfj(false, true);
			}
			ParseContext parseContext = null;
			LoadContext loadContext = new LoadContext(parseContext, sheet);
			loadContext.htu = sheet;
			loadContext.htr = index;
			loadContext.hts = tabId.ToString();
			loadContext.htt = relationId;
			this.context.hou.axhd().Add(index, loadContext);
			index++;
		}
	}

	/// <summary>
	/// Per-record state shared by all handlers: each hox call replaces data, and nested loops
	/// overwrite recordType, which ParseRecord reads afresh on each pass.
	/// </summary>
	private Workbook3 workbook;
	private Workbook2 book;
	private int recordType;
	private int recordLength;
	private byte[] data;
	private RecordContext context;
	private IRecordReader reader;
	private RecordCollection records;
}
