/*
 * Decodes a sequence of tagged binary records into a CellRef2 and the items, layout nodes and
 * values attached to it. Each reader gets a record id from tsk and fetches the payload through
 * payloadReader.hhd. Unrecognised ids are skipped by passing the length from tsl to tsn. Each
 * block ends at its own close id, after which tsn(1) is called. Decode dispatches top-level
 * records until 344, and the nested readers run layout→node→cell/values and items→item. All
 * readers share the buffer and recordId fields, and records after the 343 header rely on
 * currentRecord being set.
 */
using System;
using MellaRio;

internal class SceneDecoder
{
	private StyleSheet styleSheet;

	private PayloadReader payloadReader;

	private ByteStream stream;

	private RecordContext context;

	private NameTable2 nameTable;

	private AuxStore auxStore;

	private int recordId;

	/// <summary>
	/// Holds the payload of the latest record; every nested read replaces it, so a reader finishes
	/// with one payload before reading further records, and CheckPayloadLength checks whatever it
	/// holds.
	/// </summary>
	private byte[] buffer;

	private int recordLength;

	private BlobResolver blobResolver;

	/// <summary>
	/// Set by ReadHeader or SetCurrentRecord; the items, flags and layout readers dereference it,
	/// so it must be set before those records arrive.
	/// </summary>
	private CellRef2 currentRecord;

	public CellRef2 GetCurrentRecord()
	{
		return currentRecord;
	}

	public void SetCurrentRecord(CellRef2 A_0)
	{
		currentRecord = A_0;
	}

	internal SceneDecoder(PayloadReader A_0)
	{
		payloadReader = A_0;
		styleSheet = A_0.hha;
		auxStore = A_0.hhb;
	}

	/// <summary>
	/// Returns after the 344 record; ids 161, 343, 345 and 513 are decoded and anything else is
	/// skipped by its length.
	/// </summary>
	internal void Decode(NameTable2 A_0, ByteStream A_1)
	{
		nameTable = A_0;
		context = A_0.Context;
		blobResolver = context.kui();
		stream = A_1;
		while (true)
		{
			recordId = stream.tsk();
			int num = recordId;
			if (num == 161)
			{
				ReadLayout();
				continue;
			}
			switch (num)
			{
			case 343:
				ReadHeader();
				continue;
			case 344:
				stream.tsn(1L);
				return;
			case 345:
				ReadItems();
				continue;
			}
			if (num == 513)
			{
				ReadFlags();
				continue;
			}
			recordLength = stream.tsl();
			stream.tsn(recordLength);
		}
	}

	/// <summary>
	/// Fixed layout: a range from atji at offset 0, ints at 16–28, a flag byte at 32, six ints at
	/// 36–56 into pvs, an int at 60, then three strings read in sequence from offset 64 by atjk,
	/// which advances startIndex.
	/// </summary>
	private void ReadHeader()
	{
		buffer = payloadReader.hhd(stream);
		CellRange3 range = BinaryHelper.atji(buffer, 0);
		currentRecord = new CellRef2(context.kvk());
		currentRecord.pvy(range.acpk);
		currentRecord.pwa(range.acpm);
		currentRecord.pvw(range.acpl);
		currentRecord.pwc(range.acpn);
		context.kvk().sob(currentRecord);
		int num = BitConverter.ToInt32(buffer, 16);
		currentRecord.pvw(TypeCodeMapper.azmd(num));
		int dataMerge = BitConverter.ToInt32(buffer, 20);
		currentRecord.pwn(dataMerge);
		int num2 = BitConverter.ToInt32(buffer, 24);
		// Zero at offset 24 means absent, so pwf is not called.
		if (num2 != 0)
		{
			currentRecord.pwf(num2);
		}
		byte b = buffer[32];
		currentRecord.pww((b & 1) != 0);
		currentRecord.pvy((b & 2) != 0);
		currentRecord.pwu((b & 8) != 0);
		currentRecord.pxb((b & 0x10) != 0);
		// A zero here clears the pww flag set from bit 0 above: flag byte 0x01 with 0 at offset 28
		// ends with pww(false).
		int num3 = BitConverter.ToInt32(buffer, 28);
		if (num3 != 0)
		{
			currentRecord.pwq(num3);
		}
		else
		{
			currentRecord.pww(false);
		}
		currentRecord.pvs[0] = BitConverter.ToInt32(buffer, 36);
		currentRecord.pvs[1] = BitConverter.ToInt32(buffer, 40);
		currentRecord.pvs[2] = BitConverter.ToInt32(buffer, 44);
		currentRecord.pvs[3] = BitConverter.ToInt32(buffer, 48);
		currentRecord.pvs[4] = BitConverter.ToInt32(buffer, 52);
		currentRecord.pvs[5] = BitConverter.ToInt32(buffer, 56);
		currentRecord.pxb(BitConverter.ToInt32(buffer, 60));
		int startIndex = 64;
		string pwo = BinaryHelper.atjk(buffer, ref startIndex);
		if (pwo != null && pwo.Length > 0)
		{
			currentRecord.pwo(pwo);
		}
		string text = BinaryHelper.atjk(buffer, ref startIndex);
		if (text != null && text.Length > 0)
		{
			currentRecord.pxe(text);
		}
		// Unlike the two strings before it, this one is passed on even when null or empty.
		currentRecord.pxb(BinaryHelper.atjk(buffer, ref startIndex));
	}

	/// <summary>
	/// The 347 records are counted from 0, so each item gets its position among its siblings;
	/// skipped records in between do not advance the count.
	/// </summary>
	private void ReadItems()
	{
		buffer = payloadReader.hhd(stream);
		BitConverter.ToInt32(buffer, 0);
		currentRecord.pvw(new RecordView(currentRecord));
		int i = 0;
		while (true)
		{
			recordId = stream.tsk();
			switch (recordId)
			{
			case 346:
				stream.tsn(1L);
				return;
			case 347:
				ReadItem(i);
				i++;
				break;
			default:
				recordLength = stream.tsl();
				stream.tsn(recordLength);
				break;
			}
		}
	}

	/// <summary>
	/// The name at offset 24 is read first because the item is built from it and added to the
	/// record's collection before its other fields are set; the ints at 0–20 follow, then two more
	/// strings continue from where the name ended.
	/// </summary>
	private void ReadItem(int A_0)
	{
		buffer = payloadReader.hhd(stream);
		int index = 24;
		string pwb = BinaryHelper.atjk(buffer, ref index);
		ItemDescriptor item = new ItemDescriptor(currentRecord.pwd(), pwb, A_0);
		currentRecord.pwd().arwp(item);
		item.zac = BitConverter.ToInt32(buffer, 0);
		ShapeInfo shapeInfo = TypeCodeMapper.azme(BitConverter.ToInt32(buffer, 4));
		item.zaj(shapeInfo);
		item.yzu[0] = BitConverter.ToInt32(buffer, 8);
		item.yzu[1] = BitConverter.ToInt32(buffer, 12);
		item.yzu[2] = BitConverter.ToInt32(buffer, 16);
		item.zah(BitConverter.ToInt32(buffer, 20));
		string pwq = BinaryHelper.atjk(buffer, ref index);
		item.zaj(pwq);
		item.zah(pwq);
		string pwr = BinaryHelper.atjk(buffer, ref index);
		item.zag(pwr);
		int num2;
		while (true)
		{
			recordId = stream.tsk();
			switch (recordId)
			{
			case 348:
				stream.tsn(1L);
				return;
			// Records 351 and 352 share one layout: byte 0 ignored, a 4-byte length at offset 1,
			// data from offset 5, the same layout ItemWriteRequest writes for 351.
			case 351:
				buffer = payloadReader.hhd(stream);
				_ = buffer[0];
				num2 = BitConverter.ToInt32(buffer, 1);
				CheckPayloadLength(num2);
				item.yzn = new byte[num2];
				Array.Copy(buffer, 5, item.yzn, 0, num2);
				break;
			case 352:
				buffer = payloadReader.hhd(stream);
				_ = buffer[0];
				num2 = BitConverter.ToInt32(buffer, 1);
				CheckPayloadLength(num2);
				item.yzo = new byte[num2];
				Array.Copy(buffer, 5, item.yzo, 0, num2);
				break;
			case 349:
			case 350:
			default:
				recordLength = stream.tsl();
				stream.tsn(recordLength);
				break;
			}
		}
	}

	/// <summary>
	/// Allows 0 up to buffer.Length − 5, the bytes after the 5-byte header: a 12-byte payload
	/// accepts 7 and rejects 8. It reads the buffer field, so it must follow the hhd call for the
	/// same record.
	/// </summary>
	private void CheckPayloadLength(int length)
	{
		if (length < 0 || length > buffer.Length - 5)
		{
			throw new ArgumentOutOfRangeException("length");
		}
	}

	/// <summary>
	/// Bits 0–3 of byte 0 set four flags; byte 1 is not read, and a string is read from offset 2.
	/// </summary>
	private void ReadFlags()
	{
		buffer = payloadReader.hhd(stream);
		byte b = buffer[0];
		CellRef2 record = currentRecord;
		record.pxe((b & 1) != 0);
		record.pxq((b & 2) != 0);
		record.pwc((b & 4) != 0);
		record.pwq((b & 8) != 0);
		record.pwu(BinaryHelper.atjl(buffer, 2));
	}

	/// <summary>
	/// Ints at 0, 8 and 12 go to afdd while the one at 4 is not passed on; then 163 node records
	/// are read until 162.
	/// </summary>
	private void ReadLayout()
	{
		buffer = payloadReader.hhd(stream);
		OperandInfo operand = currentRecord.pxk();
		int l = BitConverter.ToInt32(buffer, 0);
		BitConverter.ToInt32(buffer, 4);
		int t = BitConverter.ToInt32(buffer, 8);
		int b = BitConverter.ToInt32(buffer, 12);
		operand.afdd(l, t, b);
		while (true)
		{
			recordId = stream.tsk();
			switch (recordId)
			{
			case 162:
				stream.tsn(1L);
				return;
			case 163:
				ReadNode(operand);
				break;
			default:
				recordLength = stream.tsl();
				stream.tsn(recordLength);
				break;
			}
		}
	}

	/// <summary>
	/// In the header, bit 0 of byte 4 gives num3 and a clear bit 1 gives flag. Each typed child
	/// record builds a fresh entry, and only the entry built last before 164 is added through apmf;
	/// with no typed child nothing is added.
	/// </summary>
	private void ReadNode(OperandInfo A_0)
	{
		buffer = payloadReader.hhd(stream);
		int num2 = BitConverter.ToInt32(buffer, 0);
		bool num3 = (buffer[4] & 1) == 1;
		bool flag = (buffer[4] & 2) == 0;
		NodeEntry entry = null;
		while (true)
		{
			recordId = stream.tsk();
			switch (recordId)
			{
			case 164:
				stream.tsn(1L);
				if (entry != null)
				{
					A_0.afdl().apmf(entry);
				}
				return;
			case 165:
			{
				entry = new NodeEntry(A_0.afdl(), num2, num3, flag);
				entry.apmr(EntryKind.Cell);
				CellRecord8 cellRecord = new CellRecord8();
				entry.apmp((object)cellRecord);
				ReadCell(cellRecord);
				break;
			}
			case 168:
			{
				buffer = payloadReader.hhd(stream);
				entry = new NodeEntry(A_0.afdl(), num2, num3, flag);
				entry.apmr(EntryKind.ItemStyle);
				ItemStyleCursor cursor = new ItemStyleCursor(entry);
				entry.apmp((object)cursor);
				// Enabled only when byte 4 equals exactly 1, not merely when bit 0 is set.
				cursor.SetEnabled(buffer[4] == 1);
				cursor.SetItemIndex(BitConverter.ToInt32(buffer, 0));
				break;
			}
			case 169:
			{
				buffer = payloadReader.hhd(stream);
				int code = BitConverter.ToInt32(buffer, 0);
				int value = BitConverter.ToInt32(buffer, 4);
				entry = new NodeEntry(A_0.afdl(), num2, num3, flag);
				entry.apmr(EntryKind.Index);
				IndexNode indexNode = new IndexNode(entry);
				entry.apmp((object)indexNode);
				indexNode.zvn(TypeCodeMapper.azlx(code));
				indexNode.zvn(value);
				break;
			}
			case 170:
			{
				buffer = payloadReader.hhd(stream);
				entry = new NodeEntry(A_0.afdl(), num2, num3, flag);
				entry.apmr(EntryKind.Color);
				bool first = (buffer[0] & 1) != 0;
				bool second = (buffer[0] & 2) != 0;
				bool hasScale = (buffer[0] & 4) != 0;
				double num5 = BitConverter.ToDouble(buffer, 1);
				double num6 = BitConverter.ToDouble(buffer, 9);
				// Scale defaults to 10; with bit 2 set, the double at offset 1 is truncated, so
				// 3.9 gives 3.
				int scale = 10;
				if (hasScale)
				{
					scale = (int)num5;
				}
				ColorNode colorNode = new ColorNode(first, second, scale);
				entry.apmp((object)colorNode);
				// If gud throws, the value is dropped and decoding continues with the node still
				// attached.
				try
				{
					colorNode.gud((object)num6);
				}
				catch
				{
				}
				break;
			}
			case 171:
			{
				buffer = payloadReader.hhd(stream);
				entry = new NodeEntry(A_0.afdl(), num2, num3, flag);
				entry.apmr(EntryKind.Period);
				StringNode stringNode = new StringNode();
				entry.apmp((object)stringNode);
				int num8 = BitConverter.ToInt32(buffer, 0);
				stringNode.SetPeriod(TypeCodeMapper.azlz(num8));
				bool hasEnd = buffer[4] == 1;
				double l = BitConverter.ToDouble(buffer, 5);
				double num7 = BitConverter.ToDouble(buffer, 13);
				// The end at offset 13 is used only when byte 4 is exactly 1; the start at offset
				// 5 is always set.
				if (hasEnd)
				{
					stringNode.SetEnd(num7);
				}
				stringNode.SetStart(l);
				break;
			}
			case 172:
			{
				// No payload is read here because ReadValues fetches this record's payload itself.
				entry = new NodeEntry(A_0.afdl(), num2, num3, flag);
				entry.apmr(EntryKind.Values);
				ValueCollection values = new ValueCollection();
				entry.apmp((object)values);
				ReadValues(values);
				break;
			}
			default:
				recordLength = stream.tsl();
				stream.tsn(recordLength);
				break;
			}
		}
	}

	private void ReadValues(ValueCollection A_0)
	{
		buffer = payloadReader.hhd(stream);
		// Byte 0 equal to 1 sets the collection flag; then 174 records are added until 173.
		A_0.qwi(buffer[0] == 1);
		while (true)
		{
			recordId = stream.tsk();
			switch (recordId)
			{
			case 173:
				stream.tsn(1L);
				return;
			case 174:
			{
				buffer = payloadReader.hhd(stream);
				byte b = buffer[0];
				byte value = buffer[1];
				ByteNode node = new ByteNode();
				A_0.qwi(node);
				node.jnz(TypeCodeMapper.azma(value));
				// Byte 0 picks the value form: 6 reads a string at offset 10, anything else a
				// double at offset 2; byte 1 is mapped separately.
				if (b != 6)
				{
					node.jnz((object)BitConverter.ToDouble(buffer, 2));
				}
				else
				{
					string text = BinaryHelper.atjl(buffer, 10);
					node.jnz((object)text);
				}
				break;
			}
			default:
				recordLength = stream.tsl();
				stream.tsn(recordLength);
				break;
			}
		}
	}

	private void ReadCell(CellRecord8 A_0)
	{
		buffer = payloadReader.hhd(stream);
		bool pwh = buffer[0] == 1;
		// awcb(true) is called only when byte 0 is 1; otherwise the cell keeps its default.
		if (pwh)
		{
			A_0.awcb(true);
		}
		A_0.awbz = TypeCodeMapper.azly(BitConverter.ToInt32(buffer, 4));
		int index = 0;
		while (true)
		{
			recordId = stream.tsk();
			switch (recordId)
			{
			case 166:
				stream.tsn(1L);
				return;
			case 167:
			{
				buffer = payloadReader.hhd(stream);
				index = 0;
				string awd = BinaryHelper.atjk(buffer, ref index);
				A_0.awcb(awd);
				break;
			}
			case 175:
			{
				buffer = payloadReader.hhd(stream);
				EntityRecord entity = new EntityRecord();
				A_0.awcb(entity);
				// Six 16-bit values at offsets 0–10 are widened to int; bytes 12–19 are not read,
				// and a mapped int comes from offset 20.
				entity.woy((int)BitConverter.ToInt16(buffer, 0));
				entity.wov((int)BitConverter.ToInt16(buffer, 2));
				entity.wou((int)BitConverter.ToInt16(buffer, 4));
				entity.wow((int)BitConverter.ToInt16(buffer, 6));
				entity.wpb((int)BitConverter.ToInt16(buffer, 8));
				entity.woz((int)BitConverter.ToInt16(buffer, 10));
				entity.wou(TypeCodeMapper.azmb(BitConverter.ToInt32(buffer, 20)));
				break;
			}
			default:
				recordLength = stream.tsl();
				stream.tsn(recordLength);
				break;
			}
		}
	}
}
