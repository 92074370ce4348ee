/*
 * Reads and writes a shared string table record. ReadData takes two counts from an 8-byte header,
 * then parses each string. Strings with formatting runs become SstString objects and the rest stay
 * plain strings. WriteData first estimates the stream size, writes the header, then writes every
 * string through a RecordWriter, starting a new block when space runs short and recording each
 * string's offset and size. GetRecordSize runs an infill pass once while the flag is set, then
 * returns the stored length.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[RecordTypeAttribute2(TBIFFRecord.SST)]
[CLSCompliant(false)]
internal partial class SstRecord : BiffRecord
{
	public uint GetTotalCount()
	{
		return nfc;
	}

	public void SetTotalCount(uint value)
	{
		this.nfc = value;
	}

	public uint GetUniqueCount()
	{
		return this.nfd;
	}

	public object[] GetStrings()
	{
		return this.nfe;
	}

	public void SetStrings(object[] value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		this.nfe = value;
		// The unique count always follows the array length, so the two cannot drift apart.
		this.nfd = (uint)this.nfe.Length;
	}

	public int[] GetBlockOffsets()
	{
		return this.nff;
	}

	public int[] GetBlockSizes()
	{
		return this.nfg;
	}

	public bool GetNeedsInfill()
	{
		return this.nfh;
	}

	public void SetNeedsInfill(bool value)
	{
		this.nfh = value;
	}

	public override bool __n19581e27de7ced00ff1ce50b()
	{
		return true;
	}

	public SstRecord()
	{
		this.nfh = true;
	}

	public override void ReadData()
	{
		this.nfc = exz.ReadUInt32(0);
		this.nfd = exz.ReadUInt32(4);
		// Each string needs at least 3 bytes after the 8-byte header, so 10 strings need a length
		// of at least 38. The long cast keeps the multiply from overflowing.
		if ((long)this.nfd * 3 > (long)this.m_iLength - 8)
		{
			throw new RecordFormatException(RecordTableEnumerator.b("", 19));
		}
		this.nfe = new object[this.nfd];
		int position = 8;
		int count = this.eyb.Count;
		// Passed by ref so each helper call resumes in the boundary list where the previous call
		// stopped.
		int offset = 0;
		SstString template = new SstString(0);
		for (int i = 0; i < this.nfd; i++)
		{
			if (3 + position > this.m_iLength)
			{
				throw new RecordFormatException(RecordTableEnumerator.b("", 19));
			}
			int size;
			byte[] runs;
			byte[] extra;
			string text = __n5feceb66ffc86f38d952786c(position, (IList<int>)this.eyb, count, ref offset, out size, out runs, out extra);
			object entry;
			// Entries end up as either string or SstString, which is the same split WriteData and
			// EnsureStreamCapacity cast back from.
			if (runs == null || runs.Length <= 0)
			{
				entry = text;
			}
			else
			{
				SstString richString = template.iip();
				richString.iie(text);
				richString.iib(runs);
				entry = richString;
			}
			this.nfe[i] = entry;
			// Advances by the byte size the helper reports, which can span block boundaries.
			position += size;
		}
		exz.Clear();
	}

	public override void WriteData(ExcelVersion version)
	{
		// Cleared because the list is rebuilt from scratch while writing.
		this.eyb.Clear();
		this.EnsureStreamCapacity();
		// On write, the total count is forced to equal the unique count.
		this.nfc = this.nfd;
		exz.WriteUInt32(0, this.nfc);
		exz.WriteUInt32(4, this.nfd);
		this.m_iLength = 8;
		this.nff = new int[this.nfd];
		this.nfg = new int[this.nfd];
		byte[] textBytes = null;
		byte[] runs = null;
		RecordWriter writer = new RecordWriter(this, 4);
		int index = 0;
		while (index < this.nfd)
		{
			object entry = this.nfe[index];
			SstString sstString = entry as SstString;
			int optionFlags = 0;
			SstString.StringType stringType = SstString.StringType.Unicode;
			Encoding encoding = Encoding.Unicode;
			string text;
			if (sstString != null)
			{
				text = sstString.iid();
				optionFlags = sstString.iin();
				stringType = sstString.iio();
			}
			else
			{
				text = (string)entry;
			}
			if (BiffRecordBase.__n5feceb66ffc86f38d952786c(text))
			{
				// Clears bit 0, the flag that WriteStringBytes tests as Unicode, and encodes the
				// text as UTF-8 instead.
				stringType = (SstString.StringType)((byte)stringType & 0xFE);
				encoding = Encoding.UTF8;
			}
			ushort length = (ushort)text.Length;
			int byteCount = encoding.GetByteCount(text);
			int bufferSize = byteCount + 3;
			SstRecord.EnsureBufferSize(ref textBytes, bufferSize);
			// The option value is treated as a byte count of runs, 4 bytes each, as
			// WriteStringBytes writes it divided by 4.
			SstRecord.EnsureBufferSize(ref runs, optionFlags);
			encoding.GetBytes(text, 0, (int)length, textBytes, 0);
			if (optionFlags > 0)
			{
				sstString.iie(runs, 0, false);
			}
			this.nff[index] = writer.ylu() + 4;
			this.nfg[index] = writer.ylw();
			// With fewer than 20 bytes available, a new block starts, so the length and flags are
			// not left stranded at a block end.
			if (writer.ylr() < 20)
			{
				writer.ylv();
			}
			writer.ylr(length);
			this.WriteStringBytes(writer, stringType, optionFlags, byteCount, textBytes);
			this.WriteFormattingRuns(writer, runs, optionFlags);
			index++;
		}
		this.m_iLength = writer.yls();
		this.eyc = writer.yma();
		writer.Dispose();
	}

	private void WriteStringBytes(RecordWriter writer, SstString.StringType stringType, int runsSize, int byteCount, byte[] bytes)
	{
		int offset = 0;
		while (true)
		{
			writer.ylr((byte)stringType);
			if (offset == 0 && runsSize > 0)
			{
				writer.ylr((ushort)(runsSize / 4));
			}
			int chunk;
			if (((byte)stringType & 1) != 0)
			{
				// Unicode pieces are rounded down to even, so 7 bytes of space writes 6 and no
				// UTF-16 character is split.
				chunk = Math.Min(writer.ylr(), byteCount - offset) / 2 * 2;
			}
			else
			{
				chunk = Math.Min(writer.ylr(), byteCount - offset);
			}
			writer.ylr(bytes, offset, chunk);
			offset += chunk;
			if (offset < byteCount)
			{
				writer.ylv();
			}
			// Later pieces repeat the flag byte with only the encoding bit kept and no run count.
			if (((byte)stringType & 1) == 0)
			{
				stringType = SstString.StringType.NonUnicode;
			}
			else
			{
				stringType = SstString.StringType.Unicode;
			}
			if (offset >= byteCount)
			{
				break;
			}
		}
	}

	private void WriteFormattingRuns(RecordWriter writer, byte[] runs, int runsSize)
	{
		int offset = 0;
		while (offset < runsSize)
		{
			// Rounded to whole 4-byte runs, so 10 bytes of space writes 8.
			int chunk = Math.Min(writer.ylr(), runsSize - offset) / 4 * 4;
			writer.ylr(runs, offset, chunk);
			writer.ylt();
			offset += chunk;
			if (offset < runsSize)
			{
				writer.ylv();
			}
		}
	}

	private void EnsureStreamCapacity()
	{
		int num = 0;
		int index = 0;
		while (index < this.nfd)
		{
			object entry = this.nfe[index];
			SstString sstString = entry as SstString;
			string text;
			int optionFlags;
			if (sstString != null)
			{
				text = sstString.iid();
				optionFlags = sstString.iii();
			}
			else
			{
				text = (string)entry;
				optionFlags = 0;
			}
			// Assumes 2 bytes per character plus 3 header bytes. "ab" gives 7, and runs add 4 each
			// plus 2.
			num += text.Length * 2 + 3;
			if (optionFlags > 0)
			{
				num += sstString.iii() * 4 + 2;
			}
			index++;
		}
		// Adds about 0.1% headroom before reserving space after the 8-byte header.
		num += num / 1000;
		exz.EnsureCapacity(8 + num);
	}

	public static void EnsureBufferSize(ref byte[] buffer, int size)
	{
		// Only grows, and a regrown buffer starts zeroed without the old contents.
		int length = (buffer == null) ? 0 : buffer.Length;
		if (length < size)
		{
			buffer = new byte[size];
		}
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		if (this.NeedInfill)
		{
			this.__n5feceb66ffc86f38d952786c(version);
			this.NeedInfill = false;
		}
		return this.m_iLength;
	}
}
