/*
 * Builds records with id 4177, whose body fwo holds an id in byte 0 and a kind in byte 1. Kind 1
 * means a fixed 8-byte body, and kind 2 means payload bytes follow from offset 6. The Initialize
 * methods fill 8-byte bodies, and WriteCellData sizes its body from the cell and payload.
 * WriteCellValue emits the value record, followed when possible by a string record.
 * WriteTypedField writes a field straight to the stream. WriteAllFields calls WriteCellValue and
 * then fields 1, 2 and 3, in that order.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class SerializedCellRecord : GzipWriterBase
{
	internal SerializedCellRecord()
	{
		fww(4177);
	}

	internal void InitializeFlags()
	{
		fws(8);
		fwo = new byte[8];
		fwo[1] = 1;
		fwo[2] = 1;
	}

	internal void InitializeWithByte(int value)
	{
		fws(8);
		fwo = new byte[8];
		fwo[0] = (byte)value;
		fwo[1] = 1;
	}

	internal void InitializeEmpty()
	{
		fws(8);
		fwo = new byte[8];
		fwo[1] = 1;
	}

	internal void InitializeWithData(byte[] data)
	{
		if (data == null)
		{
			fws(8);
			fwo = new byte[8];
			fwo[1] = 1;
			return;
		}
		// The body is 6 header bytes plus data; for example, 10 data bytes give length 16, with
		// the data at offsets 6 to 15.
		fws((short)(data.Length + 6));
		fwo = new byte[(int)fwr()];
		fwo[1] = 2;
		Array.Copy(data, 0, fwo, 6, data.Length);
	}

	internal void WriteCellData(CellData4 cell, Session session, SheetTabKind kind, byte[] data)
	{
		// Length starts at 6 and grows by the data length, or by 2 when there is no data; for
		// example, no data gives 8 and 5 bytes give 11.
		fws(6);
		if (data != null && data.Length != 0)
		{
			fws((short)(fwr() + data.Length));
		}
		else
		{
			fws((short)(fwr() + 2));
		}
		fwo = new byte[(int)fwr()];
		fwo[1] = 1;
		// Byte 2 and the 16-bit value at offsets 4 to 5 are filled only when adbt() is false or
		// adbg() is true.
		if (!cell.adbt() || cell.adbg())
		{
			if (cell.adbr() != null && cell.adbr() != "")
			{
				fwo[2] = 1;
				// Non-empty adbr() text stores adbm(); otherwise a positive adbm() stores adbf().
				ushort value = (ushort)cell.adbm();
				Array.Copy(BitConverter.GetBytes(value), 0, fwo, 4, 2);
			}
			else if (cell.adbm() > 0)
			{
				fwo[2] = 1;
				Array.Copy(BitConverter.GetBytes(cell.adbf()), 0, fwo, 4, 2);
			}
			// If neither branch set the flag, adbg() still sets it and puts 9 in byte 4.
			if (cell.adbg() && fwo[2] != 1)
			{
				fwo[2] = 1;
				fwo[4] = 9;
			}
		}
		if (data != null && data.Length != 0)
		{
			// Payload turns the kind byte to 2 and fills from offset 6.
			fwo[1] = 2;
			Array.Copy(data, 0, fwo, 6, data.Length);
		}
	}

	internal void WriteCellValue(WorkbookContext workbook, CellFormulaData formula, Session session, int sheetIndex, OutputStream stream)
	{
		object value = formula.atbx();
		// A null or empty value writes a plain 8-byte record with no string record.
		if (value == null || (value is string && (string)value == ""))
		{
			fws(8);
			fwo = new byte[8];
			fwo[1] = 1;
			__n5feceb66ffc86f38d952786c(stream);
			return;
		}
		if (value is string)
		{
			fws(8);
			fwo = new byte[8];
			fwo[1] = 1;
			__n5feceb66ffc86f38d952786c(stream);
			WriteStringRecord(session.ssd(), (string)value, stream);
			return;
		}
		if (!(value is byte[]))
		{
			// Values that are neither string nor byte[] write nothing.
			return;
		}
		byte[] data = (byte[])value;
		fws((short)(6 + data.Length));
		fwo = new byte[(int)fwr()];
		fwo[1] = 2;
		Array.Copy(data, 0, fwo, 6, data.Length);
		__n5feceb66ffc86f38d952786c(stream);
		// The 16-bit reference is at data bytes 3 to 4, the row at 5 to 6 and the column at byte
		// 7; the reference is mapped to a sheet index via lwu, replacing the sheetIndex argument.
		int offset = 2;
		int reference = BitConverter.ToUInt16(data, offset + 1);
		sheetIndex = session.sso().lwu(reference);
		if (sheetIndex >= 0 && sheetIndex < session.Count)
		{
			Worksheet5 sheet = session.ssg(sheetIndex);
			CellWriter writer = sheet.lgb();
			int row = BitConverter.ToUInt16(data, offset + 3);
			byte column = data[offset + 5];
			Cell cell = writer.afoy(row, column, false);
			string text = cell.tqr();
			WriteStringRecord(session.ssd(), text, stream);
		}
		else if (formula.ataj != null)
		{
			WriteStringRecord(session.ssd(), formula.ataj, stream);
		}
	}

	internal void WriteTypedField(byte id, ByteStreamWriter source, int sheetIndex, OutputStream stream, int numberFormat)
	{
		stream.aauq(4177);
		// A null source writes an empty field, whose kind byte is 0 for field 2 and 1 otherwise.
		if (source == null)
		{
			stream.aauq(8);
			stream.aaur(id);
			if (id == 2)
			{
				stream.aaur((byte)0);
			}
			else
			{
				stream.aaur((byte)1);
			}
			stream.aauq(0);
			stream.aaur(0);
			return;
		}
		ElementKind4 kind = source.__ne629fa6598d732768f7c726b();
		switch (kind)
		{
			case ElementKind4.Empty:
			case ElementKind4.Missing:
				stream.aauq(8);
				stream.aaur(id);
				stream.aaur((byte)1);
				stream.aauq(0);
				stream.aaur(0);
				return;
			case ElementKind4.Reference:
				stream.aauq(15);
				stream.aaur(id);
				stream.aaur((byte)2);
				// Only field 1 writes numberFormat after a zero; other ids write a single zero.
				if (id == 1)
				{
					stream.aauq(0);
					stream.aaur((short)numberFormat);
				}
				else
				{
					stream.aaur(0);
				}
				stream.aaur(source.__n4b227777d4dd1fc61c6f884f());
				return;
			case ElementKind4.Area:
				stream.aauq(19);
				stream.aaur(id);
				stream.aaur((byte)2);
				if (id == 1)
				{
					stream.aauq(0);
					stream.aaur((short)numberFormat);
				}
				else
				{
					stream.aaur(0);
				}
				stream.aaur(source.__n4b227777d4dd1fc61c6f884f());
				return;
			case ElementKind4.Expression:
			case ElementKind4.Union:
				byte[] data = source.__n4b227777d4dd1fc61c6f884f();
				// The length is the expression bytes plus 6.
				stream.aaur((short)(data.Length + 6));
				stream.aaur(id);
				stream.aaur((byte)2);
				stream.aaur(0);
				stream.aaur(data);
				return;
			default:
				throw new Exception(RecordTableEnumerator.b(CharClassifier.aljz100, 4));
		}
	}

	internal void WriteAllFields(WorkbookContext workbook, CellFormulaData formula, Session session, int sheetIndex, OutputStream stream)
	{
		WriteCellValue(workbook, formula, session, sheetIndex, stream);
		// Field 1 receives formula.atap as numberFormat, and fields 2 and 3 receive 0.
		WriteTypedField(1, formula.atcd(), sheetIndex, stream, formula.atap);
		WriteTypedField(2, formula.atcg(), sheetIndex, stream, 0);
		// Field 3 is always written; when aljz on atcu() is false, it gets a null source and so an
		// empty field.
		if (CharClassifier.aljz(formula.atcu()))
		{
			WriteTypedField(3, formula.atci(), sheetIndex, stream, 0);
			return;
		}
		WriteTypedField(3, null, sheetIndex, stream, 0);
	}

	private void WriteStringRecord(SheetTabKind kind, string text, OutputStream stream)
	{
		spr4401 record = new spr4401(kind, text);
		record.__n5feceb66ffc86f38d952786c(stream);
	}
}
