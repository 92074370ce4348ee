/*
 * Decodes binary records from a byte stream and applies their fields to cells, sheets and format
 * sources. Most methods call ReadNextRecord, then read flags and 16-bit values at fixed offsets of
 * agno and pass them to setters. ReadCellRecord and WriteCellRecord loop over record ids read with
 * agnm.bblo(agnl), handle the ids they know, and skip the rest by length. They stop when a 4148
 * brings the nesting count opened by 4147 back to zero. ApplyPageMargins stores agoe and agof,
 * which ApplyOffsets later uses for its scaling.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordReader2
{
    private void ReadRecord(CellFormatSource source)
	{
		// Reads the record, then requires the next id to be 4103 and uses byte 0 to choose the
		// target; any id or byte value other than those handled throws an IOException.
		ReadNextRecord();
		byte lineId = agno[0];
		ushort recordId = agnm.bblo(agnl);
		if (recordId != 4103)
		{
			throw new IOException(RecordTableEnumerator.b("", 19));
		}
		switch (lineId)
		{
		case 0:
			ReadXfProperties(source);
			return;
		case 1:
		{
			AttributeRecord majorLine = new AttributeRecord(activeSheet, source);
			ReadBorderProperties(majorLine);
			source.tyd(majorLine);
			return;
		}
		case 2:
		{
			AttributeRecord minorLine = new AttributeRecord(activeSheet, source);
			ReadBorderProperties(minorLine);
			source.tym(minorLine);
			return;
		}
		// Unlike cases 0 to 2, this falls through to read a second record that must be 4106,
		// written to the same list chosen by the same ProtectionMode test.
		case 3:
			if (source.tyc() == ProtectionMode.Value)
			{
				ReadBorderProperties(activeSheet.rqy().osc());
			}
			else
			{
				agod = true;
				ReadBorderProperties(activeSheet.rri().osc());
			}
			break;
		default:
			throw new IOException(RecordTableEnumerator.b("", 19));
		}
		recordId = agnm.bblo(agnl);
		if (recordId != 4106)
		{
			throw new IOException(RecordTableEnumerator.b("", 19));
		}
		AttrList area;
		if (source.tyc() == ProtectionMode.Value)
		{
			area = activeSheet.rqy();
		}
		else
		{
			area = activeSheet.rri();
		}
		WriteCellStyle(area);
		recordId = agnm.bblo(agnl);
		if (recordId == 4198)
		{
			ReadFlags(area);
			return;
		}
		// No 4198 follows, so this passes -2 to bblm, the same call used elsewhere to skip by a
		// length, leaving the two-byte id for the next reader.
		agnm.bblm(-2);
	}

    private void ReadSheetFlags(CellFormatSource source)
	{
		ReadNextRecord();
		source.tyq((agno[6] & 4) != 0);
		source.tyv((agno[6] & 1) != 0);
		// Bit 2 of byte 6 chooses between the Maximum constant and the numeric value stored at
		// offset 0.
		bool crossesAtMaximum = (agno[6] & 2) != 0;
		if (crossesAtMaximum)
		{
			source.tym(ChartDataKind.Maximum);
		}
		else
		{
			source.tym((double)BitConverter.ToUInt16(agno, 0));
		}
		ushort labelFrequency = BitConverter.ToUInt16(agno, 2);
		// A frequency of 1 is not passed on, so the source keeps whatever value it already had.
		if (labelFrequency != 1)
		{
			source.tyd((int)labelFrequency);
		}
		source.tym((int)BitConverter.ToUInt16(agno, 4));
	}

    private DateTime ConvertOffsetDate(int offset, DateBase dateBase)
	{
		if (dateBase == DateBase.Days)
		{
			return DateConverter.avgo((double)offset, agnr.tdi().afok().zqz());
		}
		// Months and Years are added to this base, so offset 14 in Months moves it forward one
		// year and two months; any other DateBase returns the base unchanged.
		DateTime date = new DateTime(1900, 1, 1);
		switch (dateBase)
		{
		case DateBase.Months:
			date = date.AddMonths(offset);
			break;
		case DateBase.Years:
			date = date.AddYears(offset);
			break;
		}
		return date;
	}

    private void ReadCellFormat(CellFormatSource source)
	{
		ReadNextRecord();
		// Byte 16 holds the flags; the date bit takes precedence over the auto bit, so 0x90 still
		// yields Time.
		bool isDateAxis = (agno[16] & 16) != 0;
		bool autoDate = (agno[16] & 128) != 0;
		if (isDateAxis)
		{
			source.tyd(Alignment4.Time);
		}
		else if (autoDate)
		{
			source.tyd(Alignment4.Auto);
		}
		else
		{
			source.tyd(Alignment4.Category);
		}
		source.tyo(ParseFlag((int)agno[12]));
		source.tyh((agno[16] & 32) != 0);
		// A set bit in 1, 2, 4 or 8 means the matching value at offset 0, 2, 4 or 8 is absent and
		// is not applied. For example, 0x11 skips the minimum on a date axis.
		if ((agno[16] & 1) != 1)
		{
			int minimum = BitConverter.ToUInt16(agno, 0);
			if (isDateAxis && !source.tzt())
			{
				source.tyl((object)ConvertOffsetDate(minimum, source.tzs()));
			}
			else
			{
				source.tyl((object)minimum);
			}
		}
		if ((agno[16] & 2) != 2)
		{
			int maximum = BitConverter.ToUInt16(agno, 2);
			if (isDateAxis && !source.tzt())
			{
				source.tyd((object)ConvertOffsetDate(maximum, source.tzs()));
			}
			else
			{
				source.tyd((object)maximum);
			}
		}
		if ((agno[16] & 4) != 4)
		{
			source.tyd((double)BitConverter.ToUInt16(agno, 4));
			source.tyi(false);
			source.tyj(ParseFlag((int)agno[6]));
		}
		if ((agno[16] & 8) != 8)
		{
			source.tyv((double)BitConverter.ToUInt16(agno, 8));
			source.tyd(false);
			source.tyd(ParseFlag((int)agno[10]));
		}
		// When bit 64 is set, twz is set and the value at offset 14 is not applied.
		if ((agno[16] & 64) == 64)
		{
			source.twz = true;
			return;
		}
		source.tym((double)BitConverter.ToUInt16(agno, 14));
	}

    private void DetectVersion()
	{
		ReadNextRecord();
		agnt = agno[0] == 2;
	}

    private void ApplyPageSetup()
	{
		ReadNextRecord();
		activeSheet.rpf(agno[0]);
		// Both bits 8 and 16 must be set to clear the three rqc settings; a single bit leaves them
		// unchanged.
		if ((agno[0] & 24) == 24)
		{
			activeSheet.rqc().rlj(false);
			activeSheet.rqc().rll(false);
			activeSheet.rqc().rln(false);
		}
		// Byte 2 values other than 0, 1 and 2 leave the pattern unchanged.
		switch (agno[2])
		{
		case 0:
			activeSheet.rpf(PatternType.Gaps);
			break;
		case 1:
			activeSheet.rpf(PatternType.Zero);
			break;
		case 2:
			activeSheet.rpf(PatternType.Interpolated);
			break;
		}
	}

    private int ReadTwipsToPoints(byte[] data, int offset)
	{
		// The four bytes form a 16.16 fixed-point value. A high word of 2 and a low word of 0x8000
		// give 2.5; with tfg() at 96 this is 2.5 * 96 / 72 + 0.5 = 3.83, truncated to 3.
		double points = BitConverter.ToUInt16(data, offset + 2) + BitConverter.ToUInt16(data, offset) / 65536f;
		return (int)(points * agnr.tfg() / 72d + 0.5);
	}

    internal void ApplyPageMargins()
	{
		// Only the first item of the chart sheet's collection receives the four absolute values;
		// any other sheet just keeps offsets 8 and 12 for ApplyOffsets.
		if (agns.lon() == SheetKind2.Chart && (object)activeSheet == (object)agns.lpe().amnw(0))
		{
			ReadNextRecord();
			activeSheet.roy().fur().awye().frn(CellKind7.Absolute);
			activeSheet.roy().fur().awye().fry(ReadTwipsToPoints(agno, 0));
			activeSheet.roy().fur().awye().frn(ReadTwipsToPoints(agno, 4));
			activeSheet.roy().fur().awye().frp(ReadTwipsToPoints(agno, 8));
			activeSheet.roy().fur().awye().frz(ReadTwipsToPoints(agno, 12));
			return;
		}
		ReadNextRecord();
		agoe = ReadTwipsToPoints(agno, 8);
		agof = ReadTwipsToPoints(agno, 12);
	}

    private void ReadSheetView()
	{
		ReadNextRecord();
		// Both values use the same 16.16 layout as ReadTwipsToPoints, but they are passed on
		// unscaled.
		activeSheet.rpf((double)(BitConverter.ToUInt16(agno, 2) + BitConverter.ToUInt16(agno, 0) / 65536f));
		activeSheet.rot((double)(BitConverter.ToUInt16(agno, 6) + BitConverter.ToUInt16(agno, 4) / 65536f));
		agnn = agnm.bblo(agnl);
		// Without a following 4146, two rqd settings are turned off and the id is handed back with
		// bblm(-2).
		if (agnn != 4146)
		{
			activeSheet.rqd().rky().argg(false);
			activeSheet.rqd().rla().orp(CellAlignment2.None);
			agnm.bblm(-2);
			return;
		}
		ReadCellRecord((BlockContext)activeSheet.rqd());
		activeSheet.rph(!activeSheet.rqd().rla().ort());
	}

    private void ReadCellRecord(BlockContext block)
	{
		ReadSheetFlags(block);
		// Each 4147 raises depth and each 4148 lowers it; the block ends when depth returns to
		// zero.
		int depth = 0;
		while (true)
		{
			agnn = agnm.bblo(agnl);
			ushort recordId = agnn;
			switch (recordId)
			{
			case 10:
			case 574:
				throw new IOException(RecordTableEnumerator.b("", 7));
			case 4103:
				ReadBorderProperties(block.rky());
				continue;
			case 4106:
				WriteCellStyle(block.rla());
				continue;
			case 4147:
				depth++;
				ResetModeTwo();
				continue;
			case 4148:
				ClearModeTwo();
				depth--;
				if (depth == 0)
				{
					return;
				}
				continue;
			case 4198:
				ReadFlags(block.rla());
				continue;
			}
			// Unknown ids are skipped by reading a 16-bit length into agnp and advancing by it.
			agnp = agnm.bblo(agnl);
			agnm.bblm((int)agnp);
		}
	}

    private void IndexCellRecords()
	{
		ReadNextRecord();
		byte linkKind = agno[0];
		agnn = agnm.bblo(agnl);
		CellBlock cell = new CellBlock(agnr, activeSheet);
		cell.adzi(true);
		WriteCellRecord(cell, false);
		switch (linkKind)
		{
		case 0:
		case 1:
			// Kinds 0 and 1 are indexed only when the entry exists and is shared; Hashtable.Add
			// throws if the same kind is added twice.
			if (cell.adzl() == null || !cell.adzl().isShared)
			{
				return;
			}
			if (indexTable == null)
			{
				indexTable = new Hashtable();
			}
			indexTable.Add((int)linkKind, cell);
			break;
		case 2:
			cell.adzi((BlockContext)activeSheet.rqd(), false, false);
			break;
		case 3:
			// -1 means no index, so apjw is not called.
			if (cell.rld() != -1)
			{
				activeSheet.rqd().apjw(cell.rld());
			}
			break;
		}
	}

    private void WriteCellRecord(CellBlock cell, bool isNew)
	{
		ReadCellFormat(cell);
		int depth = 0;
		while (true)
		{
			agnn = agnm.bblo(agnl);
			ushort recordId = agnn;
			switch (recordId)
			{
			case 10:
			case 574:
				throw new IOException(RecordTableEnumerator.b("", 8));
			case 2155:
				ReadFontName(cell.adzi());
				continue;
			case 2205:
				ReadNextRecord();
				// Copies agnp bytes, the length of the record just read, into a fresh array.
				cell.adze = new byte[(int)agnp];
				Array.Copy(agno, 0, cell.adze, 0, (int)agnp);
				continue;
			case 2213:
				ReadNextRecord();
				cell.adzf = new byte[(int)agnp];
				Array.Copy(agno, 0, cell.adzf, 0, (int)agnp);
				continue;
			case 4109:
				cell.adyf(ReadShortString());
				continue;
			case 4134:
				cell.rle(agou());
				cell.adzb = FindByIndex(cell.rld());
				continue;
			case 4135:
				ReadFontInfo(cell.adzl());
				// Only kind-4 entries on cells where adzh() is false are collected into comments,
				// which is created on first use.
				if (cell.adzl().kind == 4 && !cell.adzh())
				{
					if (comments == null)
					{
						comments = new ArrayList();
					}
					comments.Add(cell.adzl());
				}
				continue;
			case 4146:
				// The nested block keeps its own depth count, so its 4148 does not close this
				// cell's loop.
				cell.adzd = true;
				ReadCellRecord((BlockContext)cell);
				continue;
			case 4147:
				ResetModeTwo();
				depth++;
				continue;
			case 4148:
				ClearModeTwo();
				depth--;
				if (depth == 0)
				{
					return;
				}
				continue;
			case 4175:
				WriteXfRecord((BlockContext)cell, isNew);
				continue;
			case 4176:
				ReadRichTextRuns(cell);
				continue;
			case 4177:
				ReadCellString(cell);
				continue;
			}
			agnp = agnm.bblo(agnl);
			agnm.bblm((int)agnp);
		}
	}

    private void ReadRichTextRuns(CellBlock cell)
	{
		ReadNextRecord();
		cell.adxx(new ArrayList());
		int start = 0;
		int end = 0;
		// Each 4-byte step yields one run that starts where the previous run ended. With agnp 14,
		// offsets 2 and 6 are read, giving two runs that end at the values found at offsets 6 and
		// 10.
		for (int offset = 2; offset < agnp - 4; offset += 4)
		{
			start = end;
			end = BitConverter.ToUInt16(agno, offset + 4);
			TextRun2 run = new TextRun2(start, end - start, agnr, true);
			run.amlu().xqy(agnr.tcz((int)BitConverter.ToUInt16(agno, offset + 2)));
			cell.adyb().Add(run);
		}
	}

    private void ReadFontName(RecordEntry entry)
	{
		ReadNextRecord();
		// A null entry still consumes the record, so the stream stays aligned.
		if (entry == null)
		{
			return;
		}
		entry.isShared = true;
		entry.level = agno[12];
		int length = BitConverter.ToUInt16(agno, 14);
		if (length == 0)
		{
			return;
		}
		// A nonzero flag at byte 16 means UTF-16 text of 2 * length bytes starting at offset 17;
		// otherwise it is length ASCII bytes.
		if (agno[16] != 0)
		{
			entry.text = Encoding.Unicode.GetString(agno, 17, 2 * length);
		}
		else
		{
			entry.text = Encoding.ASCII.GetString(agno, 17, length);
		}
	}

    private void ReadFontInfo(RecordEntry entry)
	{
		ReadNextRecord();
		entry.kind = agno[0];
		entry.rowIndex = BitConverter.ToUInt16(agno, 2);
		entry.columnIndex = BitConverter.ToUInt16(agno, 4);
	}

    private void ReadCellString(CellBlock cell)
	{
		ReadNextRecord();
		cell.adyy = (agno[2] & 1) == 0;
		if (!cell.adyy)
		{
			int formatIndex = BitConverter.ToUInt16(agno, 4);
			string name = FindNameByIndex(formatIndex);
			if (name != null && name != "")
			{
				cell.adzi(name);
			}
			cell.adzi(formatIndex);
		}
		int formulaLength = BitConverter.ToUInt16(agno, 6);
		if (formulaLength != 0)
		{
			// The copy starts at the length field itself, so a length of 5 gives a 7-byte array
			// whose first two bytes repeat the length.
			cell.adxq = new byte[formulaLength + 2];
			Array.Copy(agno, 6, cell.adxq, 0, cell.adxq.Length);
		}
	}

    private void ApplyOffsets(ChartLayoutInfo layout)
	{
		ReadNextRecord();
		layout.rln(agno[2] == 2);
		if (layout.rlm())
		{
			return;
		}
		// Both branches scale by agoe and agof, as last stored by ApplyPageMargins, then subtract
		// the 32-bit values at offsets 12 and 16.
		if (!activeSheet.roy().fuu())
		{
			layout.abcq((int)(layout.rlv() / 4000f * agoe * 72f / agnr.tfg() - BitConverter.ToInt32(agno, 12)));
			layout.abcr((int)(layout.__n6b51d431df5d7f141cbececc() / 4000f * agof * 72f / agnr.tfh() - BitConverter.ToInt32(agno, 16)));
			return;
		}
		layout.abcq((int)(layout.rlx() * agoe * 72f / (agnr.tfg() * 4000) - BitConverter.ToInt32(agno, 12)));
		layout.abcr((int)(layout.rlu() * agof * 72f / (agnr.tfg() * 4000) - BitConverter.ToInt32(agno, 16)));
	}
}
