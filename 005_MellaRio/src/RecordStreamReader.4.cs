/*
 * Turns buffered binary records from a RecordReader4 into workbook objects reached through agep
 * and ageq. Most Read methods call agfm to load the current record into agez, read fields at fixed
 * byte offsets, and then check the next record type with A_0.badb(agey), stored in agew. They loop
 * while that type repeats and call A_0.bada(-2) once a different type appears. ReadRecordBlob,
 * ReadContinuationRecord and agfa fill shared lists that FlushPendingRecords later turns into
 * objects in a fixed order and then clears.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordStreamReader
{
	private void FlushPendingRecords(RecordReader4 A_0)
	{
		// Runs only when cell blobs or agfa entries are pending; agfm and agfo below run in every
		// case.
		if (recordBlobs != null || agfa != null)
		{
			// Cell blobs become cell contents before the comment loop, so the svi() slot written
			// at index 15 below already holds them.
			if (recordBlobs != null)
			{
				for (int num = 0; num < recordBlobs.Count; num++)
				{
					byte[] array = (byte[])recordBlobs[num];
					AddCellContent(array);
				}
			}
			else
			{
				agep.svl().aaex();
			}
			recordBlobs = null;
			// entriesByKey is read with the same position as agfa, so handler N only sees comment
			// N; it may be missing or hold null.
			for (int num2 = 0; num2 < agfa.Count; num2++)
			{
				byte[] ba = (byte[])agfa[num2];
				CellComment comment = new CellComment(agep);
				comment.anxr(ba);
				agep.svl().aaet(comment);
				if (entriesByKey != null && entriesByKey[num2] != null)
				{
					bool flag = ((FlagHandler)entriesByKey[num2]).ogd(comment);
					if (flag && num2 == 15)
					{
						agep.svi()[0] = comment.anyr();
					}
				}
			}
			// Continuation records are decoded only after all comments are added, because
			// DecodeStringRecord looks comments up by index through aaes.
			if (continuationBlobs != null)
			{
				for (int num3 = 0; num3 < continuationBlobs.Count; num3++)
				{
					byte[] record = (byte[])continuationBlobs[num3];
					DecodeStringRecord(record);
				}
			}
			agep.svx();
			agfa = null;
		}
		agfm(A_0);
		agfo(A_0);
	}

	private void DecodeStringRecord(byte[] A_0)
	{
		// The header word holds a flag in bit 15 and an index in its low 12 bits; 0x8005 gives
		// flag 1 and index 5.
		int num = BitConverter.ToUInt16(A_0, 0);
		int num2 = (num & 0x8000) >> 15;
		num &= 4095;
		string text = "";
		// With the flag set, byte 2 picks a fixed text; cases 1 and 2 also append byte 3 as a
		// number.
		if (num2 != 0)
		{
			byte b = A_0[2];
			switch (b)
			{
			case 0:
				text = RecordTableEnumerator.b("", 12);
				break;
			case 1:
				text = RecordTableEnumerator.b("", 12) + A_0[3];
				break;
			case 2:
				text = RecordTableEnumerator.b("", 12) + A_0[3];
				break;
			case 3:
				text = RecordTableEnumerator.b("", 12);
				break;
			case 4:
				text = RecordTableEnumerator.b("", 12);
				break;
			case 5:
				text = RecordTableEnumerator.b("", 12);
				break;
			case 6:
				text = RecordTableEnumerator.b("", 12);
				break;
			case 7:
				text = RecordTableEnumerator.b("", 12);
				break;
			case 8:
				text = RecordTableEnumerator.b("", 12);
				break;
			case 9:
				text = RecordTableEnumerator.b("", 12);
				break;
			}
		}
		else if (A_0[2] != 0)
		{
			if (A_0[4] != 0)
			{
				text = System.Text.Encoding.Unicode.GetString(A_0, 5, A_0.Length - 5);
			}
			else
			{
				// Widens single-byte characters to UTF-16LE by adding a zero high byte; bytes
				// 'A','B' become 'A',0,'B',0, which decodes to "AB".
				byte[] array = new byte[2 * (A_0.Length - 5)];
				for (int i = 0; i < A_0.Length - 5; i++)
				{
					array[2 * i] = A_0[i + 5];
				}
				text = System.Text.Encoding.Unicode.GetString(array);
			}
		}
		else
		{
			return;
		}
		// Empty text leaves the comment untouched.
		if (text != null && text != "")
		{
			CellComment comment = agep.svl().aaes(num);
			agep.sug().wvp(comment);
			comment.anxo(text);
		}
	}

	private void ReadContinuationRecord(RecordReader4 A_0)
	{
		agfm(A_0);
		if (continuationBlobs == null)
		{
			continuationBlobs = new ArrayList();
		}
		// Gathers the current record and each record of type 659 right after it for
		// FlushPendingRecords.
		continuationBlobs.Add(agez);
		agew = A_0.badb(agey);
		while (agew == 659)
		{
			agfm(A_0);
			continuationBlobs.Add(agez);
			agew = A_0.badb(agey);
		}
		A_0.bada(-2);
	}

	private void ReadSheetNameRecord(RecordReader4 A_0)
	{
		agfm(A_0);
		SheetName sheetName = agep.swn();
		// Bytes 16 and 18 hold UTF-16 character counts; with 3 characters the first string uses
		// bytes 20–25 and the second starts at 26.
		int num = BitConverter.ToUInt16(agez, 16);
		int num2 = BitConverter.ToUInt16(agez, 18);
		int i = 20;
		sheetName.asnv(System.Text.Encoding.Unicode.GetString(agez, i, num * 2));
		if (sheetName.asnv() != null)
		{
			i += num * 2;
		}
		sheetName.asnx(System.Text.Encoding.Unicode.GetString(agez, i, num2 * 2));
		agew = A_0.badb(agey);
		ushort num4 = agew;
		// A following record of type 2191 is handled at once, which fills the name's
		// CellValueObject.
		if (num4 == 2191)
		{
			ReadSheetReference(A_0);
			return;
		}
		A_0.bada(-2);
	}

	private void ReadSheetReference(RecordReader4 A_0)
	{
		agfm(A_0);
		CellValueObject value = null;
		// Looks the name up by text through asny and takes its value by the index it returns; bits
		// 0x02 and 0x04 of byte 12 become two flags.
		int num = BitConverter.ToUInt16(agez, 18);
		int i = 20;
		string text = System.Text.Encoding.Unicode.GetString(agez, i, num * 2);
		int num2 = agep.swn().asny(text);
		value = agep.swn().asnv(num2);
		value.ajhi((agez[12] & 2) != 0);
		value.ajhh((agez[12] & 4) != 0);
		ShapeProperties shapeProperties = new ShapeProperties(value);
		value.ajhi(shapeProperties);
		agew = A_0.badb(agey);
		ushort num4 = agew;
		// Each record of type 2192 that follows adds one series to this value.
		while (num4 == 2192)
		{
			ReadShapeSeries(value, A_0);
			agew = A_0.badb(agey);
			num4 = agew;
		}
		A_0.bada(-2);
	}

	private void ReadShapeSeries(CellValueObject A_0, RecordReader4 A_1)
	{
		agfm(A_1);
		int i = BitConverter.ToInt32(agez, 12);
		int styleXfIndex = BitConverter.ToInt32(agez, 16);
		int num = BitConverter.ToInt32(agez, 20);
		// Any exception while building the series is swallowed, so a bad record only drops that
		// series.
		try
		{
			ChartSeries2 series = new ChartSeries2(A_0.ajhk(), ColorPalette.baec(i));
			series.znz(styleXfIndex);
			series.zny = num;
			A_0.ajhk().avua(series);
		}
		catch
		{
		}
	}

	private void ReadRecordBlob(RecordReader4 A_0)
	{
		recordBlobs = new ArrayList();
		agfm(A_0);
		// Starting a new list drops any blobs already pending; records of type 49 that follow are
		// added to it.
		recordBlobs.Add(agez);
		agew = A_0.badb(agey);
		while (agew == 49)
		{
			agfm(A_0);
			recordBlobs.Add(agez);
			agew = A_0.badb(agey);
		}
		A_0.bada(-2);
	}

	private void AddCellContent(byte[] A_0)
	{
		CellContent cellContent = new CellContent(agep, null, false);
		cellContent.wwg(A_0);
		// Indices run 0–3 for the first four entries; from the fifth on the count plus one is
		// used, so count 4 gives index 5.
		if (agep.svi().Count <= 3)
		{
			cellContent.wwm(agep.svi().Count);
		}
		else
		{
			cellContent.wwm(agep.svi().Count + 1);
		}
		agep.svi().Add(cellContent);
	}

	private void ReadSheetOptions(RecordReader4 A_0)
	{
		agfm(A_0);
		agep.stw().aeov().ywr(BitConverter.ToUInt16(agez, 0));
		agep.stw().aeov().yyc(BitConverter.ToUInt16(agez, 2));
		agep.stw().aeov().ywu(BitConverter.ToUInt16(agez, 4));
		agep.stw().aeov().yww(BitConverter.ToUInt16(agez, 6));
		// Flag bits 0x01, 0x02, 0x08, 0x10 and 0x20 of byte 8 each set one option.
		byte b = agez[8];
		byte b2 = (byte)(b & 1);
		agep.stw().aeov().ywu(b2 != 0);
		b2 = (byte)(b & 2);
		agep.stw().aeov().yxz(b2 != 0);
		b2 = (byte)(b & 8);
		agep.stw().aeov().yxi(b2 != 0);
		b2 = (byte)(b & 0x10);
		agep.stw().aeov().yxk(b2 != 0);
		b2 = (byte)(b & 0x20);
		agep.stw().aeov().ywh(b2 != 0);
		agep.ssz(BitConverter.ToUInt16(agez, 10));
		agep.suf(BitConverter.ToUInt16(agez, 12));
		agep.stw().aeov().yxa(BitConverter.ToUInt16(agez, 16));
	}

	private void ReadCellString(RecordReader4 A_0)
	{
		agfm(A_0);
		CellRecord2 cellRecord = null;
		// Attaches text to the last entry in sth(), so it must run after at least one
		// ReadStyleEntry; with none it does nothing.
		if (agep.sth().Count <= 0)
		{
			return;
		}
		cellRecord = agep.sth().qhr(agep.sth().Count - 1);
		int num = BitConverter.ToUInt16(agez, 12);
		int num2 = BitConverter.ToUInt16(agez, 14);
		if (num2 == 0)
		{
			return;
		}
		int num3 = 0;
		// Byte 16 tells whether the leading name is two bytes per character; with 3 characters the
		// skip is 17+6=23 or 17+3=20.
		if (agez[16] != 0)
		{
			num3 = 17 + num * 2;
		}
		else
		{
			num3 = 17 + num;
		}
		// The byte at num3 picks UTF-16 or ASCII for the num2 characters after it.
		if (agez[num3] != 0)
		{
			cellRecord.zkk(System.Text.Encoding.Unicode.GetString(agez, num3 + 1, num2 * 2));
		}
		else
		{
			cellRecord.zkk(System.Text.Encoding.ASCII.GetString(agez, num3 + 1, num2));
		}
	}

	private void ReadStyleRecord(RecordReader4 A_0)
	{
		agfm(A_0);
		ReadStyleEntry();
		agew = A_0.badb(agey);
		while (agew == 24)
		{
			agfm(A_0);
			ReadStyleEntry();
			agew = A_0.badb(agey);
		}
		A_0.bada(-2);
	}

	private void ReadStyleEntry()
	{
		CellRecord2 cellRecord = new CellRecord2(agep);
		cellRecord.zkh(agez);
		agep.sth().qhp(cellRecord, false);
		string text = cellRecord.zkq();
		if (text == null)
		{
			return;
		}
		string text2;
		string text3;
		if (text == RecordTableEnumerator.b("", 18))
		{
			// zlc() counts from one, so it must be positive; a target that is already set is never
			// overwritten.
			if (cellRecord.zlc() > 0 && !cellRecord.zkh() && agep.stx(cellRecord.zlc() - 1).lji().vnc() == null)
			{
				StringUtility.anug(cellRecord, true, out text2, out text3);
				agep.stx(cellRecord.zlc() - 1).lji().vnj(text2);
				agep.stx(cellRecord.zlc() - 1).lji().vom(false);
			}
		}
		else if (text == RecordTableEnumerator.b("", 18))
		{
			if (cellRecord.zlc() > 0 && !cellRecord.zkh() && agep.stx(cellRecord.zlc() - 1).lji().vmx() == null && agep.stx(cellRecord.zlc() - 1).lji().vmv() == null)
			{
				StringUtility.anug(cellRecord, false, out text2, out text3);
				agep.stx(cellRecord.zlc() - 1).lji().vmy(text2);
				agep.stx(cellRecord.zlc() - 1).lji().vmw(text3);
				agep.stx(cellRecord.zlc() - 1).lji().vna(false);
			}
		}
	}

	private void ReadColumnRanges(RecordReader4 A_0)
	{
		agfm(A_0);
		int num = BitConverter.ToUInt16(agez, 0);
		// Each entry takes 6 bytes from offset 2; entry 1 reads offsets 8, 10 and 12.
		for (int i = 0; i < num; i++)
		{
			int num3 = BitConverter.ToUInt16(agez, 6 * i + 2);
			int num4 = BitConverter.ToUInt16(agez, 6 * i + 4);
			int num5 = BitConverter.ToUInt16(agez, 6 * i + 6);
			// The two bounds are swapped into order so the lower one comes first.
			if (num5 < num4)
			{
				int num7 = num4;
				num4 = num5;
				num5 = num7;
			}
			ageq.afqq().qhg(num3, num4, num5);
		}
	}

	private void ReadRowRanges(RecordReader4 A_0)
	{
		agfm(A_0);
		int num = BitConverter.ToUInt16(agez, 0);
		for (int i = 0; i < num; i++)
		{
			int num3 = BitConverter.ToUInt16(agez, 6 * i + 2);
			int num4 = BitConverter.ToUInt16(agez, 6 * i + 4);
			int num5 = BitConverter.ToUInt16(agez, 6 * i + 6);
			if (num5 < num4)
			{
				int num7 = num4;
				num4 = num5;
				num5 = num7;
			}
			// Unlike the column case, the bounds come first and the first field last.
			ageq.afqr().aldh(num4, num5, num3);
		}
	}

	private void ReadObjectRecord(RecordReader4 A_0)
	{
		string text = null;
		agfm(A_0);
		ushort num = BitConverter.ToUInt16(agez, 0);
		ushort b = BitConverter.ToUInt16(agez, 2);
		ushort num2 = BitConverter.ToUInt16(agez, 4);
		// Builds the cell from the first two fields, then lets the next record type decide what
		// follows.
		Cell2 cell = agfi(num, b);
		cell.tro(num2);
		cell.tro(agez, agev);
		agew = A_0.badb(agey);
		ushort num3 = agew;
		if (num3 == 519)
		{
			text = ReadString(A_0);
			cell.trl(text);
			return;
		}
		if (num3 == 545)
		{
			// After a 545 formula, a string record is optional.
			ReadFormulaRecord(cell, A_0);
			agew = A_0.badb(agey);
			if (agew == 519)
			{
				text = ReadString(A_0);
				cell.trl(text);
				return;
			}
			A_0.bada(-2);
			return;
		}
		if (num3 == 566)
		{
			ReadCellStyle(cell, A_0);
			agew = A_0.badb(agey);
			if (agew == 519)
			{
				// After a 566 style record, the string is read inline: byte 2 picks UTF-16 or
				// ASCII for everything from byte 3.
				agfm(A_0);
				if (agez[2] != 0)
				{
					text = System.Text.Encoding.Unicode.GetString(agez, 3, agez.Length - 3);
				}
				else
				{
					text = System.Text.Encoding.ASCII.GetString(agez, 3, agez.Length - 3);
				}
				cell.trl(text);
				return;
			}
			A_0.bada(-2);
			return;
		}
		if (num3 == 1212)
		{
			ReadArrayFormula(cell, A_0);
			agew = A_0.badb(agey);
			ushort num5 = agew;
			if (num5 == 519)
			{
				text = ReadString(A_0);
				cell.trl(text);
				return;
			}
			// After an array formula a 545 record is read here, but no string record is checked
			// for after it.
			if (num5 == 545)
			{
				ReadFormulaRecord(cell, A_0);
				return;
			}
			A_0.bada(-2);
			return;
		}
		A_0.bada(-2);
	}
}
