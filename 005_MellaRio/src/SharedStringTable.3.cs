/*
 * Reads and writes a record that holds a table of strings, each kept as a plain string or, when
 * formatting bytes come with it, as an XlsString. Parse reads two 32-bit header values at offsets
 * 0 and 4, checks the second against the record length, then decodes entries one after another
 * from offset 8, walking dpu as it goes. Serialize clears dpu, reserves buffer space, rewrites
 * both header values from the entry count and streams each entry through a RecordWriter2, noting
 * per-entry positions in lua and lub. GetRecordSize runs a helper once while NeedInfill is set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.SST)]
internal partial class SharedStringTable : BinaryRecordBase
{
	public uint GetHeaderFlags()
	{
		return this.ltx;
	}

	public void SetHeaderFlags(uint value)
	{
		this.ltx = value;
	}

	public uint GetStringCount()
	{
		return this.lty;
	}

	public object[] GetEntries()
	{
		return this.ltz;
	}

	public void SetEntries(object[] value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("埚娣夛沷埥汉埯", 10));
		}
		this.ltz = value;
		// The count follows the array, since Serialize loops over lty and indexes ltz with it.
		this.lty = (uint)this.ltz.Length;
	}

	public int[] GetOffsets()
	{
		return this.lua;
	}

	public int[] GetLengths()
	{
		return this.lub;
	}

	public bool GetIsCompacted()
	{
		return this.luc;
	}

	public void SetIsCompacted(bool value)
	{
		this.luc = value;
	}

	public override bool CanWriteRecord()
	{
		return true;
	}

	public SharedStringTable()
	{
		this.luc = true;
	}

	public override void Parse()
	{
		this.ltx = dps.ReadUInt32(0);
		this.lty = dps.ReadUInt32(4);
		// Each entry needs at least 3 bytes after the 8-byte header, so a count of 100 needs
		// m_iLength of at least 308; the long casts keep the product from overflowing.
		if ((long)this.lty * 3 > (long)this.m_iLength - 8)
		{
			throw new RecordFormatException(RecordTableEnumerator.b("旃崀韌悂抋旃", 0));
		}
		this.ltz = new object[this.lty];
		int offset = 8;
		int continueCount = dpu.Count;
		int continueIndex = 0;
		XlsString template = new XlsString(0);
		for (int index = 0; index < this.lty; index++)
		{
			if (3 + offset > this.m_iLength)
			{
				throw new RecordFormatException(RecordTableEnumerator.b("旃崀韌悂抋旃", 0));
			}
			int size;
			byte[] formatting;
			byte[] extended;
			// size returns the bytes this entry used and advances offset; continueIndex is passed
			// by ref so the position in dpu carries over to the next entry.
			string text = __n5feceb66ffc86f38d952786c(offset, (IList<int>)dpu, continueCount, ref continueIndex, out size, out formatting, out extended);
			object entry;
			if (formatting != null && formatting.Length > 0)
			{
				XlsString richString = template.gxr();
				richString.gxg(text);
				richString.gxd(formatting);
				entry = richString;
			}
			else
			{
				entry = text;
			}
			this.ltz[index] = entry;
			offset += size;
		}
		// After parsing, the decoded entries live only in ltz.
		dps.Clear();
	}

	public override void Serialize(ExcelVersion version)
	{
		dpu.Clear();
		this.ReserveCapacity();
		// The value at offset 0 is overwritten with the count, so both header fields are written
		// equal to lty.
		ltx = lty;
		dps.WriteUInt32(0, ltx);
		dps.WriteUInt32(4, lty);
		m_iLength = 8;
		lua = new int[lty];
		lub = new int[lty];
		byte[] textBytes = null;
		byte[] formattingBytes = null;
		RecordWriter2 writer = new RecordWriter2(this, 4);
		for (int index = 0; index < lty; index++)
		{
			object entry = this.ltz[index];
			XlsString richString = entry as XlsString;
			int formattingLength = 0;
			XlsString.StringType stringType = XlsString.StringType.Unicode;
			Encoding encoding = Encoding.Unicode;
			string text;
			if (richString != null)
			{
				text = richString.gxf();
				formattingLength = richString.gxp();
				stringType = richString.gxq();
			}
			else
			{
				text = (string)entry;
			}
			// Text the helper accepts is encoded as UTF8 and has bit 0 of its type cleared, which
			// WriteStringData reads as one-byte chunks.
			if (BiffRecordBase.__n5feceb66ffc86f38d952786c(text))
			{
				stringType = (XlsString.StringType)((byte)stringType & 0xFE);
				encoding = Encoding.UTF8;
			}
			ushort charCount = (ushort)text.Length;
			int byteCount = encoding.GetByteCount(text);
			// ResizeBuffer only grows, so buffers are reused across entries and can be longer than
			// byteCount; only byteCount bytes are copied from them.
			ResizeBuffer(ref textBytes, byteCount + 3);
			ResizeBuffer(ref formattingBytes, formattingLength);
			encoding.GetBytes(text, 0, charCount, textBytes, 0);
			if (formattingLength > 0)
			{
				richString.gxg(formattingBytes, 0, false);
			}
			// Both positions are taken before the entry is written, so they mark where it starts.
			this.lua[index] = writer.wzl() + 4;
			this.lub[index] = writer.wzn();
			if (writer.wzi() < 20)
			{
				writer.wzm();
			}
			writer.wzi(charCount);
			this.WriteStringData(writer, stringType, formattingLength, byteCount, textBytes);
			this.WriteFormatting(writer, formattingBytes, formattingLength);
		}
		this.m_iLength = writer.wzj();
		// Length and dpv are read from the writer before it is disposed.
		this.dpv = writer.wzr();
		writer.Dispose();
	}

	private void WriteStringData(RecordWriter2 writer, XlsString.StringType stringType, int formattingLength, int byteCount, byte[] bytes)
	{
		int written = 0;
		writer.wzi((byte)stringType);
		if (formattingLength > 0)
		{
			writer.wzi((ushort)(formattingLength / 4));
		}
		while (true)
		{
			int chunk;
			if (((byte)stringType & 1) != 0)
			{
				// With bit 0 set, chunks are rounded down to even so a two-byte character is not
				// split: 7 available gives 6.
				chunk = Math.Min(writer.wzi(), byteCount - written) / 2 * 2;
			}
			else
			{
				chunk = Math.Min(writer.wzi(), byteCount - written);
			}
			writer.wzi(bytes, written, chunk);
			written += chunk;
			if (written < byteCount)
			{
				writer.wzm();
			}
			// Later chunks get a bare NonUnicode or Unicode type byte, dropping any other bits of
			// the first one.
			if (((byte)stringType & 1) == 0)
			{
				stringType = XlsString.StringType.NonUnicode;
			}
			else
			{
				stringType = XlsString.StringType.Unicode;
			}
			if (written >= byteCount)
			{
				break;
			}
			writer.wzi((byte)stringType);
		}
	}

	private void WriteFormatting(RecordWriter2 writer, byte[] data, int length)
	{
		if (length <= 0)
		{
			return;
		}
		int written = 0;
		do
		{
			// Formatting goes out in whole 4-byte runs, so 10 available bytes write 8.
			int chunk = Math.Min(writer.wzi(), length - written) / 4 * 4;
			writer.wzi(data, written, chunk);
			writer.wzk();
			written += chunk;
			if (written < length)
			{
				writer.wzm();
			}
		}
		while (written < length);
	}

	private void ReserveCapacity()
	{
		int size = 0;
		for (int index = 0; index < lty; index++)
		{
			object entry = ltz[index];
			XlsString richString = entry as XlsString;
			string text;
			if (richString != null)
			{
				text = richString.gxf();
				if (richString.gxk() > 0)
				{
					size += richString.gxk() * 4 + 2;
				}
			}
			else
			{
				text = (string)entry;
			}
			size += text.Length * 2 + 3;
		}
		// The estimate is two bytes per character plus 3 per entry, plus gxk() times 4 plus 2 for
		// rich entries, then a 0.1% margin: 10000 becomes 10010, plus 8 header bytes.
		size += size / 1000;
		dps.EnsureCapacity(8 + size);
	}

	public static void ResizeBuffer(ref byte[] buffer, int size)
	{
		// A null buffer counts as length 0 and is always allocated.
		int length = buffer == null ? 0 : buffer.Length;
		if (length < size)
		{
			buffer = new byte[size];
		}
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		if (this.NeedInfill)
		{
			__n5feceb66ffc86f38d952786c(version);
			// Clearing the flag lets later calls return the stored m_iLength without recomputing.
			this.NeedInfill = false;
		}
		return this.m_iLength;
	}
}
