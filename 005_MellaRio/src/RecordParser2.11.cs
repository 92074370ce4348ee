/*
 * Turns the binary payloads of spreadsheet records into objects. The helper ahfa fills the shared
 * buffer ahen, and most methods then read fixed offsets from it into the current sheet ahef, its
 * part ahee, or a RecordTable. RegisterRecord must run before ProcessCellRecord, because it fills
 * indexMap with the section indices that ProcessCellRecord looks up. LoadSheets selects each sheet
 * in turn and hands it either to ParseRecords or, for chart sheets, to a SheetRecordReader2.
 */
using System;
using System.Drawing;

internal partial class RecordParser2
{
	/// <summary>
	/// Flags 1 and 3 store an Int32 from position+4, and flag 2 builds a color from the bytes at +4
	/// to +7, with +7 as alpha. Flag 4 returns without an amount, and every other flag reads a
	/// double amount at position+8.
	/// </summary>
	private ColorValue ReadAttribute(byte[] data, int position)
	{
		ColorValue res = new ColorValue(false);
		BorderLineStyle opcode = BorderLineStyle.Auto;
		byte flag = data[position];

		switch(flag)
		{
			case 0x00:
				opcode = BorderLineStyle.Auto;
				break;
			case 0x01:
				opcode = BorderLineStyle.Indexed;
				res.SetKind(opcode, BitConverter.ToInt32(data, position + 4));
				break;
			case 0x02:
				opcode = BorderLineStyle.Rgb;
				Color col = Color.FromArgb(ahen[position + 7], ahen[position + 4], ahen[position + 5], ahen[position + 6]);
				res.SetKind(opcode, col.ToArgb());
				break;
			case 0x03:
				opcode = BorderLineStyle.Theme;
				res.SetKind(opcode, BitConverter.ToInt32(data, position + 4));
				break;
			case 0x04:
				return res;
			default:
				break;
		}
		res.Amount(BitConverter.ToDouble(data, position + 8));
		return res;
	}

	/// <summary>
	/// Returns the position just past the operand. Types 2 and 3 skip three bytes and carry no
	/// value. Types 1, 4, 5 and 7 read a value after the type byte. An unknown type consumes
	/// nothing.
	/// </summary>
	private int ReadOperand(int position, ChildNode2 node)
	{
		byte b = ahen[position];

		switch(b)
		{
			case 0x01:
				node.kgb(ShapeKind.Number);
				return ReadValue(position + 1, node);
			case 0x02:
				node.kgb(ShapeKind.Lowest);
				return position + 3;
			case 0x03:
				node.kgb(ShapeKind.Highest);
				return position + 3;
			case 0x04:
				node.kgb(ShapeKind.Percent);
				return ReadValue(position + 1, node);
			case 0x05:
				node.kgb(ShapeKind.Percentile);
				return ReadValue(position + 1, node);
			case 0x07:
				node.kgb(ShapeKind.Formula);
				return ReadValue(position + 1, node);
			default:
				return position;
		}
	}

	private int ReadValue(int position, ChildNode2 node)
	{
		// A length of zero means an inline double follows, so 2+8 bytes are consumed. Otherwise
		// the prefix is copied along with the data, so a length of 6 copies 8 bytes and returns
		// position+8.
		int Size = BitConverter.ToUInt16(ahen, position);
		if(Size == 0)
		{
			node.SetNumber(BitConverter.ToDouble(ahen, position + 2));
			return position + 10;
		}
		else
		{
			byte[] rawData = new byte[BitConverter.ToUInt16(ahen, position) + 2];
			Array.Copy(ahen, position, rawData, 0, rawData.Length);
			node.kgb(rawData);
			return position + rawData.Length;
		}
	}

	private void ProcessCellRecord(RecordStream stream)
	{
		ahfa(stream);
		int name = BitConverter.ToUInt16(ahen, 16);
		// A key that RegisterRecord never mapped makes the record be ignored.
		if(indexMap[name] == null)
		{
			return;
		}
		int item = (int)indexMap[name];
		RecordTable builtin = ahef.lrl().aphq(item);
		// When byte 12 is set, only a directly following record with id 2170 is used, and it is
		// appended as a new rule. Any other id steps the stream back two bytes.
		if(ahen[12] != 0)
		{
			recordId = stream.bblo(ahem);
			if(recordId == 2170)
			{
				CellRecord11 record = new CellRecord11(builtin);
				ahew(stream, record);
				builtin.AppendRecord(record);
				return;
			}
			stream.bblo(-2);
			return;
		}
		int offset = 18;
		int ruleIndex = BitConverter.ToUInt16(ahen, offset);
		// A rule index outside the table is ignored.
		if(ruleIndex >= builtin.RecordCount())
		{
			return;
		}
		offset += 2;
		CellRecord11 rule = builtin.bbef(ruleIndex);
		rule.xtz = CodeConverter.ByteToLevel(ahen[offset]);
		offset++;
		int kind = ahen[offset];
		offset++;
		rule.xur(BitConverter.ToUInt16(ahen, offset));
		// Keeps the sheet's counter above the stored value. With a stored 5 and a counter of 3,
		// the counter becomes 6.
		if(rule.xvc() > builtin.bbee.lol())
		{
			builtin.bbee.lom(rule.xvc() + 1);
		}
		offset += 2;
		// Bit 0 must be set for the rest to be read. Bit 1 is passed to xur.
		if((ahen[offset] & 1) == 0)
		{
			return;
		}
		rule.xur((ahen[offset] & 2) != 0);
		// A zero at offset+1 means no value follows. In either case the two flag bytes are skipped
		// first.
		if(ahen[offset + 1] == 0)
		{
			offset += 2;
		}
		else
		{
			offset += 2;
			offset = ReadValue(offset, rule.xvf());
		}
		ahew(rule, kind, offset, false, 0);
	}

	/// <summary>
	/// Each record with id 432 starts a section, and each record with id 433 appends a rule to the
	/// latest section, numbered from bbee.lol(), which is then incremented. Any other id steps back
	/// two bytes so the caller reads it again.
	/// </summary>
	private void RegisterRecord(RecordStream stream)
	{
		ahfa(stream);
		SectionList sSTG = ahef.lrl();
		RecordTable builtin = null;
		int item = sSTG.AddEmptySection();
		builtin = sSTG.aphq(item);
		builtin.LoadFromBytes(ahen, ahel);
		// The key is halved, so a stored 10 maps key 5.
		indexMap[BitConverter.ToUInt16(ahen, 2) >> 1] = item;
		while(true)
		{
			recordId = stream.bblo(ahem);
			switch(recordId)
			{
				case 432:
					ahfa(stream);
					item = sSTG.AddEmptySection();
					builtin = sSTG.aphq(item);
					builtin.LoadFromBytes(ahen, ahel);
					indexMap[BitConverter.ToUInt16(ahen, 2) >> 1] = item;
					break;
				case 433:
					ahfa(stream);
					if(builtin == null)
					{
						builtin = sSTG.aphq(sSTG.Count - 1);
					}
					CellRecord11 sTACK = new CellRecord11(builtin);
					sTACK.xur(ahen, ahel);
					sTACK.xur(builtin.bbee.lol());
					Worksheet2 builtin2 = builtin.bbee;
					builtin2.lom(builtin2.lol() + 1);
					sTACK.xur(true);
					builtin.AppendRecord(sTACK);
					break;
				default:
					stream.bblm(-2);
					return;
			}
		}
	}

	private void ReadDimensions(RecordStream stream)
	{
		ahfa(stream);
		Bounds3 builtin = ahef.lob();
		builtin.lwk(BitConverter.ToUInt16(ahen, 2));
		builtin.lwp(BitConverter.ToUInt16(ahen, 0));
		builtin.lwn(BitConverter.ToUInt16(ahen, 4));
		builtin.lwr(BitConverter.ToUInt16(ahen, 6));
		builtin.lwm(ahen[8]);
	}

	/// <summary>
	/// Entries are 8 bytes apart, starting after the UInt16 count at offset 0.
	/// </summary>
	private void ReadColumnEntries(RecordStream stream)
	{
		ahfa(stream);
		ushort num = BitConverter.ToUInt16(ahen, 0);
		RangeList sTACK = ahee.Sheet();
		for(int i = 0; i < num; i++)
		{
			CellBounds item = new CellBounds();
			item.Left = BitConverter.ToUInt16(ahen, 8 * i + 2);
			item.aeer = BitConverter.ToUInt16(ahen, 8 * i + 4);
			item.aees = ahen[8 * i + 6];
			item.Bottom = ahen[8 * i + 8];
			sTACK.AddItem(item);
		}
	}

	private void LoadSheets(RecordStream stream)
	{
		for(int index = 0; index < ahed.Count; index++)
		{
			ahed.tdi().afps();
			// A missing mapping falls back to the loop index.
			object sheetIndex = ahep[(int)stream.bblm()];
			if(sheetIndex == null)
			{
				ahef = ahed.tdj(index);
			}
			else
			{
				ahef = ahed.tdj((int)sheetIndex);
			}

			// Reading methods such as ReadColumnEntries use ahee, so it must change along with
			// ahef.
			ahee = ahef.loi();
			EntityFactory = ahee.agqj();

			if(ahef.lon() != SheetKind2.Chart)
			{
				ParseRecords(stream);
			}
			else
			{
				WorkbookContext2 unkBlock1000 = new WorkbookContext2(ahef);
				ahef.lpe().amnx(unkBlock1000);
				ahew((ushort)0x809, stream);
				stream.bblm(-2);
				SheetRecordReader2 tablePart = new SheetRecordReader2(this, stream, ahed, ahef);
				tablePart.ParseSheet(unkBlock1000);
			}
		}
	}
}
