/*
 * Builds and reads the binary payloads of spreadsheet records. CellDataRecord fills an 8-byte
 * buffer field by field through its setters. BiffRecordHandler reads a record stream in a loop: it
 * gets a type id from spr(), loads the payload with document.geo, decodes fields at fixed offsets
 * or as strings through BinaryHelper, and writes the results into the workbook context or into
 * collections on document.gel. Group records (layout, extern sheets, links) run their own inner
 * loops until their closing type id, then return to the outer loop. DoubleCellRecord writes a
 * 17-byte payload of flag bits and two doubles.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellDataRecord : RecordBase
{
	/// <summary>
	/// The 8 passed to ema equals the length of the buffer allocated below.
	/// </summary>
	internal CellDataRecord()
	{
		eme((short)4102);
		ema(8);
		elw = new byte[8];
	}

	internal void SetDefaultFlags()
	{
		elw[4] = 2;
	}

	/// <summary>
	/// Bytes 0–1 get 0xFF; row goes to bytes 2–3 and column to bytes 4–5 in BitConverter byte
	/// order. Both are cast to ushort, so 70000 is stored as 4464. Byte 4 overlaps the byte that
	/// SetDefaultFlags and SetIndex write, so whichever call comes last decides its value.
	/// </summary>
	internal void SetRowAndColumn(int row, int column)
	{
		elw[0] = byte.MaxValue;
		elw[1] = byte.MaxValue;
		Array.Copy(BitConverter.GetBytes((ushort)row), 0, elw, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)column), 0, elw, 4, 2);
	}

	/// <summary>
	/// Uses the same 0xFF 0xFF marker as SetRowAndColumn, then sets byte 4 to 1; byte 5 is left as
	/// it was.
	/// </summary>
	internal void SetIndex(int index)
	{
		elw[0] = byte.MaxValue;
		elw[1] = byte.MaxValue;
		Array.Copy(BitConverter.GetBytes((ushort)index), 0, elw, 2, 2);
		elw[4] = 1;
	}

	/// <summary>
	/// Only sets bit 0 of byte 6; passing false does not clear a bit set earlier.
	/// </summary>
	internal void SetOptionFlag(bool enabled)
	{
		if (enabled)
		{
			elw[6] |= 1;
		}
	}

	/// <summary>
	/// Values 0–11, 14–20 and 69–72 throw. Any other value, for example 12 or 21, writes 253 and
	/// 255 into bytes 4–5; the kind itself is not stored.
	/// </summary>
	internal void SetCellKind(CellKind kind)
	{
		int value = (int)kind;
		if ((value >= 0 && value <= 11) || (value >= 14 && value <= 20) || (value >= 69 && value <= 72))
		{
			throw new Exception(RecordTableEnumerator.b("轧恩⁣", 9));
		}
		elw[4] = 253;
		elw[5] = byte.MaxValue;
	}
}
internal class BiffRecordHandler
{
	private Workbook2 workbook;

	/// <summary>
	/// Taken from workbook.acwy() once in the constructor, so it is the same context the read
	/// methods use.
	/// </summary>
	private WorkbookContext2 context;

	private int recordType;

	private int recordLength;

	/// <summary>
	/// Holds the payload of the latest record; each reader replaces it.
	/// </summary>
	private byte[] data;

	private BiffDocument document;

	private RecordStream stream;

	private PackageArchive archive;

	internal BiffRecordHandler(BiffDocument document)
	{
		this.document = document;
		workbook = document.gek;
		context = workbook.acwy();
	}

	/// <summary>
	/// The loop ends only on type 132. Types without a handler have their length read with sps(),
	/// and a nonzero length is passed to spr(long) so the next spr() reads the following record
	/// type.
	/// </summary>
	internal void ProcessRecords(RecordStream recordStream, PackageArchive packageArchive)
	{
		archive = packageArchive;
		stream = recordStream;
		while (true)
		{
			recordType = stream.spr();
			switch (recordType)
			{
			case 39:
				ReadAreaReference();
				break;
			case 132:
				stream.spr(1L);
				return;
			case 135:
				ReadSheetLayout();
				break;
			case 143:
				ReadExternSheets();
				break;
			case 153:
				ReadSheetOptions();
				break;
			case 353:
				ReadLinkRecords();
				break;
			case 386:
				ReadLinkEntry();
				break;
			case 534:
				ReadContextFlags();
				break;
			case 549:
				ReadContextValue();
				break;
			default:
				recordLength = stream.sps();
				if (recordLength != 0)
				{
					stream.spr((long)recordLength);
				}
				break;
			}
		}
	}

	private void ReadContextFlags()
	{
		data = document.geo(stream);
		WorkbookContext2 workbookContext = workbook.acwy();
		workbookContext.rcx(BitConverter.ToUInt16(data, 0));
		// Bit 0 and bit 1 of byte 4 become two separate flags; the other bits are ignored.
		bool flag = ((data[4] & 1) != 0) ? true : false;
		bool flag2 = ((data[4] & 2) != 0) ? true : false;
		workbookContext.rcr(flag);
		workbookContext.rbw(flag2);
	}

	/// <summary>
	/// The name read at offset 4 must already be a key in the table from gel.avoy(); if it is not,
	/// the record is rejected before anything is added to avot.
	/// </summary>
	private void ReadLinkEntry()
	{
		data = document.geo(stream);
		LinkEntry2 linkEntry = new LinkEntry2();
		linkEntry.apdu = ValueConverter.aknd(BitConverter.ToInt32(data, 0));
		int StartIndex = 4;
		string text = BinaryHelper.asgn(data, ref StartIndex);
		Hashtable hashtable = document.gel.avoy();
		if (!hashtable.ContainsKey(text))
		{
			string text2 = RecordTableEnumerator.b("攲工ꐦ怨刪櫬춮㝰", 8);
			throw new FormulaParseException(ErrorCode.InvalidData, text2 + text + text2);
		}
		linkEntry.apdw = text;
		document.gel.avot.Add(linkEntry);
	}

	private void ReadContextValue()
	{
		data = document.geo(stream);
		context.rcx((object)BinaryHelper.asgl(data, 0));
	}

	/// <summary>
	/// Layout: offset 0 is an int truncated to ushort, byte 4, then an int at 5 that is stored plus
	/// one, then a string whose setter depends on xtg().
	/// </summary>
	private void ReadAreaReference()
	{
		data = document.geo(stream);
		AreaReference reference = new AreaReference(context);
		reference.xsj((ushort)BitConverter.ToInt32(data, 0));
		reference.xsj(data[4]);
		reference.xsj(BitConverter.ToInt32(data, 5) + 1);
		int StartIndex = 9;
		if ((int)reference.xtg() != 0)
		{
			reference.xsz(BinaryHelper.asgn(data, ref StartIndex));
		}
		else
		{
			reference.xsv(BinaryHelper.asgn(data, ref StartIndex));
		}
		// Two length-prefixed blocks follow. Each length is checked against what remains, so a
		// negative or oversized value throws before any copy.
		int length = BitConverter.ToInt32(data, StartIndex);
		if (length < 0 || length > data.Length - StartIndex - 8)
		{
			throw new FormulaParseException(ErrorCode.InvalidData, RecordTableEnumerator.b("", 12));
		}
		int length2 = BitConverter.ToInt32(data, StartIndex + 4 + length);
		if (length2 < 0 || length2 > data.Length - StartIndex - 8 - length)
		{
			throw new FormulaParseException(ErrorCode.InvalidData, RecordTableEnumerator.b("", 12));
		}
		// The copy keeps both 4-byte length prefixes. Example: StartIndex 9, length 5, length2 3
		// copies 16 bytes from offset 9 and moves StartIndex to 25.
		reference.xsj(new byte[length + 8 + length2]);
		Array.Copy(data, StartIndex, reference.xsk(), 0, length + 8 + length2);
		StartIndex += length + 8 + length2;
		reference.xsp(BinaryHelper.asgn(data, ref StartIndex));
		// The four extra strings are present only when xtf() is true and xsr() is false; reading
		// them in other cases would shift every later offset.
		if (reference.xtf() && !reference.xsr())
		{
			reference.xsm(BinaryHelper.asgn(data, ref StartIndex));
			reference.xso(BinaryHelper.asgn(data, ref StartIndex));
			reference.xsk(BinaryHelper.asgn(data, ref StartIndex));
			reference.xsr(BinaryHelper.asgn(data, ref StartIndex));
		}
		context.rcb().orn(reference, blnPreNull: false);
		// Style updates apply only when xtg() is 0, the name matches one of the two strings, xth()
		// is positive and xsm() is false; xth() is used one-based, so 1 selects entry 0.
		if ((int)reference.xtg() != 0)
		{
			return;
		}
		string text = reference.xsv();
		if (text == null)
		{
			return;
		}
		if (text == RecordTableEnumerator.b("⡬Ā⩈店夰", 12))
		{
			if (reference.xth() <= 0 || reference.xsm())
			{
				return;
			}
			CellStyle3 style = context.rcq(reference.xth() - 1).jtz();
			ColumnHelper.amay(reference, blnHorizonAlign: true, out var strAlign, out var strVertAlign);
			style.twq(strAlign);
			style.tvy(blnTopBorder: false);
		}
		else if (text == RecordTableEnumerator.b("", 12))
		{
			if (reference.xth() <= 0 || reference.xsm())
			{
				return;
			}
			CellStyle3 style2 = context.rcq(reference.xth() - 1).jtz();
			ColumnHelper.amay(reference, blnHorizonAlign: false, out var strAlign2, out var strVertAlign2);
			style2.twe(strAlign2);
			style2.twc(strVertAlign2);
			style2.twg(blnLeftBorder: false);
		}
	}

	/// <summary>
	/// The group closes on 354. If no 357 record appeared in it, an Internal record is appended at
	/// that point, so rdb gets the index of an Internal record in both cases.
	/// </summary>
	private void ReadLinkRecords()
	{
		stream.spr(1L);
		RecordCollection2 records = new RecordCollection2();
		workbook.acwy().rbw(records);
		FormulaRecord formulaRecord = null;
		bool selfReferenced = false;
		while (true)
		{
			recordType = stream.spr();
			switch (recordType)
			{
			case 354:
				stream.spr(1L);
				if (!selfReferenced)
				{
					formulaRecord = new FormulaRecord(CellValueKind.Internal);
					records.ahen(formulaRecord);
					context.rdb(records.Count - 1);
				}
				return;
			case 355:
			{
				// External link: the companion part's path is built around the linked file's name.
				// When fau returns -1, hashtable stays null and is passed to ggh as null.
				data = document.geo(stream);
				string text = BinaryHelper.asgo(data, 0);
				LinkEntry linkEntry = (LinkEntry)document.gel.avoz()[text];
				Hashtable hashtable = null;
				string fileName = Path.GetFileName(linkEntry.zfz);
				string text3 = RecordTableEnumerator.b("崬ᘮ皰", 18) + fileName + RecordTableEnumerator.b("崬ᘮ皰", 18);
				if (archive.fau(text3, false) != -1)
				{
					XmlTextReader reader = BiffDocument.gen(archive, text3);
					hashtable = StringListUtil.lfh(reader);
					reader.Close();
				}
				string text4 = RecordTableEnumerator.b("崬ᘮ皰", 18) + linkEntry.zfz;
				formulaRecord = new FormulaRecord(CellValueKind.External);
				LinkResolver resolver = new LinkResolver(document, formulaRecord);
				resolver.ggh(BiffDocument.geo(archive, text4), hashtable);
				records.ahen(formulaRecord);
				break;
			}
			case 357:
				stream.spr(1L);
				selfReferenced = true;
				formulaRecord = new FormulaRecord(CellValueKind.Internal);
				records.ahen(formulaRecord);
				context.rdb(records.Count - 1);
				break;
			case 358:
				stream.spr(1L);
				formulaRecord = new FormulaRecord(CellValueKind.Dde);
				records.ahen(formulaRecord);
				break;
			// Attaches to the record created most recently in this group, so it relies on an
			// earlier record of that group.
			case 361:
			{
				data = document.geo(stream);
				string hlinkLocation = BinaryHelper.asgo(data, 0);
				CellSource cellSource = new CellSource(formulaRecord);
				cellSource.autf(hlinkLocation);
				formulaRecord.ally().Add(cellSource);
				break;
			}
			case 362:
				ReadIndexTriples();
				break;
			case 667:
				stream.spr(1L);
				formulaRecord = new FormulaRecord(CellValueKind.AddIn);
				records.ahen(formulaRecord);
				break;
			default:
				recordLength = stream.sps();
				stream.spr((long)recordLength);
				break;
			}
		}
	}

	/// <summary>
	/// Clears the existing triples before adding any, so the record replaces them. count may be at
	/// most (Length − 4) / 12; for 40 bytes that is 3. Triple i sits at offsets 4+12i, 8+12i and
	/// 12+12i, and each value is cast to ushort.
	/// </summary>
	private void ReadIndexTriples()
	{
		context.rcy().Clear();
		data = document.geo(stream);
		int count = BitConverter.ToInt32(data, 0);
		if (count < 0 || count > (data.Length - 4) / 12)
		{
			throw new FormulaParseException(ErrorCode.InvalidData, RecordTableEnumerator.b("", 12));
		}
		for (int num = 0; num < count; num++)
		{
			int num2 = BitConverter.ToInt32(data, 4 + num * 12);
			int num3 = BitConverter.ToInt32(data, 8 + num * 12);
			int num4 = BitConverter.ToInt32(data, 12 + num * 12);
			context.rcy().kiy((ushort)num2, (ushort)num3, (ushort)num4);
		}
	}

	internal void ReadSheetOptions()
	{
		ShapeGroupSerializer serializer = workbook.acwa.giz;
		data = document.geo(stream);
		if ((data[0] & 1) != 0)
		{
			workbook.acwp().xeo(blnSelect: true);
		}
		// Each setting is one bit field turned into a string. Mask 0x180 shifted right by 7 gives
		// a value from 0 to 3, for example 0x0100 gives "2".
		serializer.GroupName = ((data[0] & 8) >> 3).ToString();
		serializer.TargetName = ((BitConverter.ToInt16(data, 0) & 0x180) >> 7).ToString();
		serializer.LinkName = ((data[1] & 4) >> 2).ToString();
		serializer.SheetName = ((data[1] & 8) >> 3).ToString();
		serializer.ShapeName = BitConverter.ToInt32(data, 4).ToString();
		int StartIndex = 8;
		string text = BinaryHelper.asgn(data, ref StartIndex);
		// An empty string leaves the earlier value in place.
		if (text.Length > 0)
		{
			workbook.acwy().rbr(text);
		}
	}

	/// <summary>
	/// Only type 158 may appear between the opening record and 136; any other type throws. Each 158
	/// record has seven ints at offsets 0–24 and a flag byte at 28 that is read through bits 0, 2,
	/// 3, 4 and 5.
	/// </summary>
	internal void ReadSheetLayout()
	{
		stream.spr(1L);
		while (true)
		{
			recordType = stream.spr();
			if (recordType == 136)
			{
				stream.spr(1L);
				return;
			}
			if (recordType != 158)
			{
				throw new FormulaParseException(ErrorCode.InvalidData, RecordTableEnumerator.b("", 18));
			}
			data = document.geo(stream);
			int StartIndex = 0;
			context.rcp().acwp()
				.xew(BitConverter.ToInt32(data, StartIndex));
			StartIndex += 4;
			context.rcp().acwp()
				.xgh(BitConverter.ToInt32(data, StartIndex));
			StartIndex += 4;
			context.rcp().acwp()
				.xez(BitConverter.ToInt32(data, StartIndex));
			StartIndex += 4;
			context.rcp().acwp()
				.xfb(BitConverter.ToInt32(data, StartIndex));
			StartIndex += 4;
			context.rcp().acwp()
				.xff(BitConverter.ToInt32(data, StartIndex));
			StartIndex += 4;
			context.rcy(BitConverter.ToInt32(data, StartIndex));
			StartIndex += 4;
			context.rcn(BitConverter.ToInt32(data, StartIndex));
			StartIndex += 4;
			context.rcp().acwp()
				.xez((data[StartIndex] & 1) != 0);
			context.rcp().acwp()
				.xge((data[StartIndex] & 4) != 0);
			context.rcp().acwp()
				.xfn((data[StartIndex] & 8) != 0);
			context.rcp().acwp()
				.xfp((data[StartIndex] & 0x10) != 0);
			context.rcp().acwp()
				.xem((data[StartIndex] & 0x20) != 0);
		}
	}

	/// <summary>
	/// rdx() runs before the loop; only 156 records may appear before the closing 144. In each
	/// record, byte 0 is a mode, offset 4 a sheet id and offset 8 two strings. The second string
	/// selects the worksheet, and num, starting at 0, is its key in avpa.
	/// </summary>
	internal void ReadExternSheets()
	{
		stream.spr(1L);
		workbook.acwy().rdx();
		int num = 0;
		while (true)
		{
			recordType = stream.spr();
			if (recordType == 144)
			{
				stream.spr(1L);
				return;
			}
			if (recordType != 156)
			{
				throw new FormulaParseException(ErrorCode.InvalidData, RecordTableEnumerator.b("", 12));
			}
			data = document.geo(stream);
			int StartIndex = 4;
			int sheetId = BitConverter.ToInt32(data, StartIndex);
			StartIndex += 4;
			string text = BinaryHelper.asgn(data, ref StartIndex);
			string text2 = BinaryHelper.asgn(data, ref StartIndex);
			Worksheet3 worksheet = workbook.acwy().rcy(text2);
			worksheet.jrg = new CellStyleHandler(worksheet);
			// Only modes 1 and 2 call jse; any other value leaves the worksheet unchanged.
			if (data[0] == 1)
			{
				worksheet.jse(false, false);
			}
			else if (data[0] == 2)
			{
				worksheet.jse(false, true);
			}
			LinkedSheet linkedSheet = null;
			NameEntry nameEntry = new NameEntry(linkedSheet, worksheet);
			nameEntry.gjm = worksheet;
			nameEntry.gjj = num;
			nameEntry.gjk = sheetId.ToString();
			nameEntry.gjl = text;
			document.gel.avpa().Add(num, nameEntry);
			num++;
		}
	}
}
internal class DoubleCellRecord : BinaryRecord
{
	internal DoubleCellRecord()
	{
		RecordId = 170;
	}

	/// <summary>
	/// Bit 0 is enabled, bit 1 visible and bit 2 marks a tag. Level takes bytes 1–8 as a double;
	/// bytes 9–16 stay zero when there is no tag.
	/// </summary>
	internal void WriteNumericCell(FlagState state)
	{
		Payload = new byte[17];
		byte b = 0;
		if (state.GetEnabled())
		{
			b |= 1;
		}
		if (state.GetTag() != null)
		{
			b |= 4;
		}
		if (state.GetVisible())
		{
			b |= 2;
		}
		Payload[0] = b;
		Array.Copy(BitConverter.GetBytes((double)state.GetLevel()), 0, Payload, 1, 8);
		if (state.GetTag() != null)
		{
			Array.Copy(BitConverter.GetBytes((double)state.GetTag()), 0, Payload, 9, 8);
		}
	}
}
