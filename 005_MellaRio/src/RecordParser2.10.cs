/*
 * Reads binary records from a RecordStream into the workbook model held in ahef, decoding
 * little-endian fields at fixed byte offsets in the shared buffer ahen. Each reader calls
 * ahfa(stream) first and then reads ahen, so offsets only hold for the record just fetched.
 * ReadConditionalFormat builds a RecordTable with its cell ranges, then pulls the following
 * records of id 2170 and passes each to ReadRule. ReadRule decodes the style and length-prefixed
 * blocks and hands the type code to ReadRuleDetails, which sets xua and attaches the matching
 * settings object. WrapRecord and ReadRecordGroup re-frame record bodies behind a 4-byte header.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordParser2
{
	private void ReadSheetInfo(RecordStream stream)
	{
		ahfa(stream);
		// Only the low 10 bits of the first ushort are kept; for example 0x0C05 & 1023 gives 5.
		ahef.loa((ushort)(BitConverter.ToUInt16(ahen, 0) & 1023));
		// Bit 3 of byte 1 is bit 11 of that same ushort, so it lies outside the 10 bits kept
		// above.
		if ((ahen[1] & 8) != 0)
		{
			ahef.loa((BookState)1);
		}
		ahef.lqh((int)BitConverter.ToUInt16(ahen, 2));
		ahef.lpb(ahen[4] & 255);
		ahef.lov((int)ahen[6]);
		// The fields at offsets 10 and 12 are read only when ahel exceeds 10, and a zero value
		// leaves the existing lra entry as it was.
		if (ahel <= 10)
		{
			return;
		}
		int value = BitConverter.ToUInt16(ahen, 10);
		if (value != 0)
		{
			// Offset 10 fills index 1 and offset 12 fills index 0.
			ahef.lra()[1] = value;
		}
		value = BitConverter.ToUInt16(ahen, 12);
		if (value != 0)
		{
			ahef.lra()[0] = value;
		}
	}

	/// <summary>
	/// The current body is added first, framed as id 426, and then each following record is added
	/// under its own id. Because the loop is do-while, the record with id 427 that ends the group
	/// is added as well.
	/// </summary>
	private void ReadRecordGroup(RecordStream stream)
	{
		this.WrapRecord(stream, 426);
		ahef.lov().Add(ahen);
		do
		{
			recordId = stream.bblo(ahem);
			this.WrapRecord(stream, (int)recordId);
			ahef.lov().Add(ahen);
		}
		while (recordId != 427);
	}

	internal void ReadNextRecord(RecordStream stream)
	{
		recordId = stream.bblo(ahem);
		this.WrapRecord(stream, (int)recordId);
	}

	/// <summary>
	/// Rebuilds ahen as a ushort type, a ushort body length and then the body. For type 426 and a
	/// 3-byte body, the result is 7 bytes: AA 01 03 00 followed by the body. A null or empty body
	/// yields 4 bytes whose length field stays zero from the new array.
	/// </summary>
	internal void WrapRecord(RecordStream stream, int type)
	{
		ahfa(stream);
		if (ahen == null || ahen.Length == 0)
		{
			ahen = new byte[4];
			Array.Copy(BitConverter.GetBytes((ushort)type), 0, ahen, 0, 2);
			return;
		}
		byte[] data = new byte[ahen.Length + 4];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, data, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)ahen.Length), 0, data, 2, 2);
		Array.Copy(ahen, 0, data, 4, ahen.Length);
		ahen = data;
	}

	private void ReadConditionalFormat(RecordStream stream)
	{
		ahfa(stream);
		// A new empty section is added, and its index is stored in indexMap under the ushort at
		// offset 14 shifted right by 1.
		SectionList sections = ahef.lrl();
		int index = sections.AddEmptySection();
		RecordTable table = sections.aphq(index);
		int offset = 12;
		int ruleCount = BitConverter.ToUInt16(ahen, offset);
		table.bbec = (ahen[14] & 1) != 0;
		int key = BitConverter.ToUInt16(ahen, offset + 2) >> 1;
		indexMap[key] = index;
		offset += 12;
		// The range count is capped by how many 8-byte entries fit after the count field. For
		// example, with ahel 50 the cap is (50 - 24 - 2) / 8 = 3.
		int rangeCount = Math.Min((int)BitConverter.ToUInt16(ahen, offset), (ahel - offset - 2) / 8);
		offset += 2;
		for (int i = 0; i < rangeCount; i++)
		{
			// Each range is four ushorts, taken in order as Left, aeer, aees and Bottom.
			CellBounds bounds = default(CellBounds);
			bounds.Left = BitConverter.ToUInt16(ahen, offset);
			bounds.aeer = BitConverter.ToUInt16(ahen, offset + 2);
			bounds.aees = BitConverter.ToUInt16(ahen, offset + 4);
			bounds.Bottom = BitConverter.ToUInt16(ahen, offset + 6);
			table.bbeb.Add(bounds);
			offset += 8;
		}
		for (int i = 0; i < ruleCount; i++)
		{
			recordId = stream.bblo(ahem);
			// Any id other than 2170 makes the method call bblm(-2) and stop, so fewer rules than
			// ruleCount may be attached.
			if (recordId != 2170)
			{
				stream.bblm(-2);
				return;
			}
			CellRecord11 rule = new CellRecord11(table);
			// The rule is appended to the table before ReadRule fills it.
			table.AppendRecord(rule);
			this.ReadRule(stream, rule);
		}
	}

	/// <summary>
	/// When DecodeRecords consumes exactly length bytes, the method returns at that point.
	/// Otherwise it skips 6 bytes, reads a ushort size and applies the EntryCollection that
	/// ReadChartData builds from that many bytes to style.
	/// </summary>
	private int ReadStyleBlock(int offset, CellStyle2 style, int length)
	{
		int start = offset;
		offset = DecodeRecords(ahen, offset, style);
		int read = offset - start;
		if (length == read)
		{
			return offset;
		}
		offset += 6;
		read = BitConverter.ToUInt16(ahen, offset);
		offset += 2;
		EntryCollection entries = this.ReadChartData(ahen, ref offset, read);
		entries.RestoreState(style);
		return offset;
	}

	/// <summary>
	/// The block opens with a ushort size and 2 more header bytes. A zero size returns start + 6.
	/// </summary>
	private int ReadStyle(int offset, CellStyle2 style)
	{
		int size = BitConverter.ToUInt16(ahen, offset);
		int total = size;
		int start = offset;
		offset += 4;
		if (size == 0)
		{
			offset += 2;
			return offset;
		}
		int before = offset;
		offset = DecodeRecords(ahen, offset, style);
		size -= offset - before;
		if (size == 0)
		{
			return offset;
		}
		offset += 6;
		size = BitConverter.ToUInt16(ahen, offset);
		offset += 2;
		EntryCollection entries = this.ReadChartData(ahen, ref offset, size);
		entries.RestoreState(style);
		// When the trailing entries end exactly at start + 4 + total, that offset is returned;
		// otherwise the result snaps to start + 6 + total. For example, start 18 and total 10 give
		// 32 or 34.
		if (start + 4 + total == offset)
		{
			return offset;
		}
		offset = start + 6 + total;
		return offset;
	}

	private void ReadRule(RecordStream stream, CellRecord11 rule)
	{
		ahfa(stream);
		// Byte 13 sets xtz, and the style block always begins at offset 18.
		rule.xtz = CodeConverter.ByteToLevel(ahen[13]);
		int offset = 18;
		offset = this.ReadStyle(offset, rule.xvf());
		// The ushorts at 14 and 16 give the lengths of the two blocks that follow the style.
		int length = BitConverter.ToUInt16(ahen, 14);
		if (length != 0)
		{
			// Each block is stored with a 2-byte length prefix, so a length of 5 gives a 7-byte
			// array.
			byte[] first = new byte[length + 2];
			Array.Copy(BitConverter.GetBytes(length), 0, first, 0, 2);
			Array.Copy(ahen, offset, first, 2, length);
			rule.xur(first);
		}
		offset += length;
		length = BitConverter.ToUInt16(ahen, 16);
		if (length != 0)
		{
			byte[] second = new byte[length + 2];
			Array.Copy(BitConverter.GetBytes(length), 0, second, 0, 2);
			Array.Copy(ahen, offset, second, 2, length);
			rule.xuv(second);
		}
		offset += length;
		// A third length-prefixed block is skipped, followed by a flag byte (bit 1) and a ushort
		// value.
		length = BitConverter.ToUInt16(ahen, offset);
		offset += 2 + length;
		rule.xur((ahen[offset] & 2) != 0);
		offset++;
		rule.xur((int)BitConverter.ToUInt16(ahen, offset));
		offset += 2;
		// lom is set to xvc + 1 whenever xvc exceeds xty.bbee.lol().
		if (rule.xvc() > rule.xty.bbee.lol())
		{
			rule.xty.bbee.lom(rule.xvc() + 1);
		}
		// Byte 12 sets a first xua for values 1 and 2 and is also passed on as detailKind.
		switch (ahen[12])
		{
		case 1:
			rule.xua = (ScriptArea)0;
			break;
		case 2:
			rule.xua = (ScriptArea)1;
			break;
		}
		int type = BitConverter.ToUInt16(ahen, offset);
		offset += 2;
		this.ReadRuleDetails(rule, type, offset, true, (int)ahen[12]);
	}

	private void ReadRuleDetails(CellRecord11 rule, int type, int offset, bool hasDetails, int detailKind)
	{
		int key = 3;
		// One byte after the type code is skipped. Unlisted types such as 6, 13, 14, 28 or above
		// 30 leave xua unchanged.
		offset++;
		switch (type)
		{
		case 0:
			// A value of 1 already set from byte 12 is kept here.
			if (rule.xua != (ScriptArea)1)
			{
				rule.xua = (ScriptArea)0;
			}
			break;
		case 1:
			rule.xua = (ScriptArea)1;
			break;
		case 2:
		{
			rule.xua = (ScriptArea)2;
			BorderSetting setting = new BorderSetting(ahed.tdi(), rule);
			rule.xur(setting);
			break;
		}
		case 3:
		{
			rule.xua = (ScriptArea)3;
			ArrayCell cell = new ArrayCell(ahed.tdi(), rule);
			rule.xur(cell);
			break;
		}
		case 4:
		{
			rule.xua = (ScriptArea)4;
			ReportSession session = new ReportSession(rule);
			rule.xur(session);
			break;
		}
		case 5:
		{
			rule.xua = (ScriptArea)5;
			FlagRecord3 flags = new FlagRecord3();
			rule.xur(flags);
			flags.ayab((ahen[offset] & 1) == 0);
			flags.ayaa((ahen[offset] & 2) != 0);
			flags.ayaa((int)BitConverter.ToUInt16(ahen, offset + 1));
			break;
		}
		case 7:
			rule.xua = (ScriptArea)6;
			break;
		case 8:
			// The sub-kind byte picks how text is pulled from xuw(), and xua changes only when
			// that text is found.
			switch (ahen[offset])
			{
			case 0:
			case 1:
			{
				string text = null;
				if (rule.xuq() != null)
				{
					string source = rule.xuw();
					if (source != null)
					{
						string upper = source.ToUpper();
						// The search runs on an upper-cased copy, but the substring is cut from
						// the original text, starting 7 characters past the match and ending
						// before the next comma.
						int start = upper.IndexOf(RecordTableEnumerator.b("縬樮瀰愲瘴缶ᄸ", key));
						if (start != -1)
						{
							int end = upper.IndexOf(',', start);
							if (end != -1)
							{
								text = RecordTableEnumerator.b("ာ", key) + source.Substring(start + 7, end - (start + 7));
							}
						}
					}
				}
				if (text != null)
				{
					rule.xuv(text);
					switch (ahen[offset])
					{
					case 0:
						rule.xua = (ScriptArea)8;
						break;
					case 1:
						rule.xua = (ScriptArea)9;
						break;
					}
				}
				break;
			}
			case 2:
			case 3:
			{
				string text = null;
				if (rule.xuq() != null)
				{
					string source = rule.xuw();
					if (source != null)
					{
						int start = source.LastIndexOf(RecordTableEnumerator.b("ာ", key));
						// A match at index 0 or 1 is ignored.
						if (start > 1)
						{
							text = source.Substring(start);
						}
					}
				}
				if (text != null)
				{
					rule.xuv(text);
					switch (ahen[offset])
					{
					case 2:
						rule.xua = (ScriptArea)10;
						break;
					case 3:
						rule.xua = (ScriptArea)11;
						break;
					}
				}
				break;
			}
			}
			break;
		case 9:
			rule.xua = (ScriptArea)12;
			break;
		case 10:
			rule.xua = (ScriptArea)13;
			break;
		case 11:
			rule.xua = (ScriptArea)14;
			break;
		case 12:
			rule.xua = (ScriptArea)15;
			break;
		case 15:
			rule.xua = (ScriptArea)16;
			rule.xur((CellOption)0);
			break;
		case 16:
			rule.xua = (ScriptArea)16;
			rule.xur((CellOption)2);
			break;
		case 17:
			rule.xua = (ScriptArea)16;
			rule.xur((CellOption)1);
			break;
		case 18:
			rule.xua = (ScriptArea)16;
			rule.xur((CellOption)3);
			break;
		case 19:
			rule.xua = (ScriptArea)16;
			rule.xur((CellOption)5);
			break;
		case 20:
			rule.xua = (ScriptArea)16;
			rule.xur((CellOption)6);
			break;
		case 21:
			rule.xua = (ScriptArea)16;
			rule.xur((CellOption)7);
			break;
		case 22:
			rule.xua = (ScriptArea)16;
			rule.xur((CellOption)9);
			break;
		case 23:
			rule.xua = (ScriptArea)16;
			rule.xur((CellOption)8);
			break;
		case 24:
			rule.xua = (ScriptArea)16;
			rule.xur((CellOption)4);
			break;
		case 25:
			rule.xua = (ScriptArea)17;
			rule.xuz().mjx(true);
			rule.xuz().mjw(false);
			rule.xuz().mjw((int)BitConverter.ToUInt16(ahen, offset));
			break;
		case 26:
			rule.xua = (ScriptArea)17;
			rule.xuz().mjx(false);
			rule.xuz().mjw(false);
			rule.xuz().mjw((int)BitConverter.ToUInt16(ahen, offset));
			break;
		case 27:
			rule.xua = (ScriptArea)7;
			break;
		case 29:
			rule.xua = (ScriptArea)17;
			rule.xuz().mjx(true);
			rule.xuz().mjw(true);
			rule.xuz().mjw((int)BitConverter.ToUInt16(ahen, offset));
			break;
		case 30:
			rule.xua = (ScriptArea)17;
			rule.xuz().mjx(false);
			rule.xuz().mjw(true);
			rule.xuz().mjw((int)BitConverter.ToUInt16(ahen, offset));
			break;
		}
		// The 16-byte area after the type is skipped. When hasDetails is true, detailKind then
		// selects an extra block, and each case reuses an existing object of the right kind or
		// creates one.
		offset += 16;
		if (!hasDetails)
		{
			return;
		}
		switch (detailKind)
		{
		case 3:
		{
			BorderSetting setting;
			if (rule.xvg() == (ScriptArea)2)
			{
				setting = rule.xut();
			}
			else
			{
				rule.xua = (ScriptArea)2;
				setting = new BorderSetting(ahed.tdi(), rule);
				rule.xur(setting);
			}
			// The count sits at offset + 3. Each operand is followed by 8 bytes, and each 16-byte
			// color is preceded by 8 bytes.
			int count = ahen[offset + 3];
			offset += 6;
			for (int i = 0; i < count; i++)
			{
				ChildNode2 node = new ChildNode2(rule);
				offset = this.ReadOperand(offset, node);
				// Index 0 goes to ayad and ayag. With a count of 2, the second item goes to ayaf
				// and ayai. With a count of 3, index 1 goes to ayae and ayah, and index 2 goes to
				// ayaf and ayai.
				if (i == 0)
				{
					setting.ayad = node;
				}
				else if (i == 2 || count == 2)
				{
					setting.ayaf = node;
				}
				else
				{
					setting.ayae = node;
				}
				offset += 8;
			}
			for (int i = 0; i < count; i++)
			{
				offset += 8;
				ColorValue color = this.ReadAttribute(ahen, offset);
				offset += 16;
				if (i == 0)
				{
					setting.ayag = color;
				}
				else if (i == 2 || count == 2)
				{
					setting.ayai = color;
				}
				else
				{
					setting.ayah = color;
				}
			}
			return;
		}
		case 4:
		{
			ArrayCell cell;
			if (rule.xvg() == (ScriptArea)3)
			{
				cell = rule.xvj();
			}
			else
			{
				rule.xua = (ScriptArea)3;
				cell = new ArrayCell(ahed.tdi(), rule);
				rule.xur(cell);
			}
			offset += 3;
			// A clear bit 1 passes true here, and then two single bytes are read before the
			// 16-byte attribute.
			cell.rgr((ahen[offset] & 2) == 0);
			offset++;
			cell.rgr((int)ahen[offset]);
			cell.rgp((int)ahen[offset + 1]);
			offset += 2;
			cell.rgr(this.ReadAttribute(ahen, offset));
			offset += 16;
			ChildNode2 first = new ChildNode2(rule);
			offset = this.ReadOperand(offset, first);
			ChildNode2 second = new ChildNode2(rule);
			offset = this.ReadOperand(offset, second);
			// The operands are stored in swapped order, so the second one read goes to rgr and the
			// first to rgp.
			cell.rgr(second);
			cell.rgp(first);
			return;
		}
		case 5:
			if (rule.xvg() != (ScriptArea)5)
			{
				rule.xua = (ScriptArea)5;
				FlagRecord3 flags = new FlagRecord3();
				rule.xur(flags);
			}
			offset += 3;
			// The flag layout matches type 5: bit 0 clear gives true, bit 1 sets gives true, and a
			// ushort follows.
			rule.xvk().ayab((ahen[offset] & 1) == 0);
			rule.xvk().ayaa((ahen[offset] & 2) != 0);
			offset++;
			rule.xvk().ayaa((int)BitConverter.ToUInt16(ahen, offset));
			return;
		case 6:
		{
			if (rule.xvg() != (ScriptArea)4)
			{
				rule.xua = (ScriptArea)4;
				ReportSession session = new ReportSession(rule);
				rule.xur(session);
			}
			offset += 3;
			// The entry count, the layout mode and a flag byte come first; in the flag byte, bit 0
			// clear means visible and bit 2 set means frozen.
			int entryCount = ahen[offset];
			offset++;
			rule.xvi().SetLayoutSilently(CodeConverter.IntToMode((int)ahen[offset]));
			offset++;
			rule.xvi().Visible((ahen[offset] & 1) == 0);
			rule.xvi().Frozen((ahen[offset] & 4) != 0);
			offset++;
			for (int i = 0; i < entryCount; i++)
			{
				ChildNode2 entry = new ChildNode2(rule);
				rule.xvi().Entries().aufy(entry);
				offset = this.ReadOperand(offset, entry);
				// The byte right after each operand marks the entry when it equals 1, and each
				// entry then advances the offset by 5 bytes.
				entry.kgb(ahen[offset] == 1);
				offset += 5;
			}
			return;
		}
		}
	}
}
