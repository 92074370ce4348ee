/*
 * Reads and writes a BIFF shared string table record, whose entries are plain strings or
 * CellFormatRecord objects carrying formatting runs. ParseRecord reads the two counts from the
 * 8-byte header and then each entry in turn, using the record cache to follow continue blocks.
 * WriteRecord sizes the stream, writes the header and then each entry through a RecordWriter,
 * starting a continue block when space runs out. It also fills Offsets and CharCounts with, for
 * each entry, where it landed and which continue block it starts in. GetSize runs
 * InfillInternalData once while NeedInfill is set, and the constructor sets it.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Text;

[RecordType(TBIFFRecord.SST)]
[CLSCompliant(false)]
internal class SharedStringTableRecord : BiffRecord3
{
	private uint totalCount;

	private uint uniqueCount;

	/// <summary>
	/// Each element is either a string or a CellFormatRecord; the write code casts any element that
	/// is not a CellFormatRecord to string.
	/// </summary>
	private object[] entries;

	private int[] offsets;

	private int[] charCounts;

	private bool needInfill;

	public uint TotalCount
	{
		get
		{
			return totalCount;
		}
		set
		{
			totalCount = value;
		}
	}

	public uint UniqueCount
	{
		get
		{
			return uniqueCount;
		}
	}

	public object[] Entries
	{
		get
		{
			return entries;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 19));
			}
			entries = value;
			// Assigning entries also resets the unique count to the array length, so the two
			// always match after a set.
			uniqueCount = (uint)entries.Length;
		}
	}

	public int[] Offsets
	{
		get
		{
			return offsets;
		}
	}

	public int[] CharCounts
	{
		get
		{
			return charCounts;
		}
	}

	public bool NeedInfill
	{
		get
		{
			return needInfill;
		}
		set
		{
			needInfill = value;
		}
	}

	public override bool AllowsContinue()
	{
		return true;
	}

	public SharedStringTableRecord()
	{
		needInfill = true;
	}

	public override void ParseRecord()
	{
		totalCount = RecordStream.ReadUInt32(0);
		uniqueCount = RecordStream.ReadUInt32(4);
		// Each entry needs at least 3 bytes (2-byte length plus flag byte) after the 8-byte
		// header, so 10 entries need at least 38 bytes; the long cast keeps the product from
		// overflowing.
		if ((long)uniqueCount * 3 + 8 > m_iLength)
		{
			throw new InvalidRecordException(RecordTableEnumerator.b(string.Empty, 8));
		}
		entries = new object[uniqueCount];
		int offset = 8;
		int cacheCount = RecordCache.Count;
		int continueIndex = 0;
		CellFormatRecord template = new CellFormatRecord(0);
		for (int index = 0; index < uniqueCount; index++)
		{
			if (3 + offset > m_iLength)
			{
				throw new InvalidRecordException(RecordTableEnumerator.b(string.Empty, 8));
			}
			int size;
			byte[] formatting;
			byte[] extended;
			string text = ReadRichString(offset, RecordCache, cacheCount, ref continueIndex, out size, out formatting, out extended);
			object entry;
			// Entries without formatting bytes stay plain strings; others become a clone of a
			// blank template holding text and runs.
			if (formatting == null || formatting.Length <= 0)
			{
				entry = text;
			}
			else
			{
				CellFormatRecord rich = template.Clone();
				rich.SetText(text);
				rich.SetFormattingData(formatting);
				entry = rich;
			}
			entries[index] = entry;
			offset += size;
		}
		RecordStream.Clear();
	}

	public override void WriteRecord(ExcelVersion version)
	{
		RecordCache.Clear();
		EnsureStreamCapacity();
		// The total count is overwritten with the unique count before it is written.
		totalCount = uniqueCount;
		RecordStream.WriteUInt32(0, totalCount);
		RecordStream.WriteUInt32(4, uniqueCount);
		m_iLength = 8;
		offsets = new int[uniqueCount];
		charCounts = new int[uniqueCount];
		byte[] stringBuffer = null;
		byte[] formattingBuffer = null;
		RecordWriter writer = new RecordWriter(this, 4);
		for (int index = 0; index < uniqueCount; index++)
		{
			object entry = entries[index];
			CellFormatRecord rich = entry as CellFormatRecord;
			int formattingSize = 0;
			CellFormatRecord.StringType stringType = CellFormatRecord.StringType.Unicode;
			Encoding encoding = Encoding.Unicode;
			string text;
			if (rich != null)
			{
				text = rich.GetText();
				formattingSize = rich.GetFormattingSize();
				stringType = rich.GetStringType();
			}
			else
			{
				text = (string)entry;
			}
			if (BiffRecordBase3.CanBeCompressed(text))
			{
				// Clearing bit 0 of the flag byte marks the text as compressed, and the bytes are
				// then taken from UTF8 instead of UTF-16.
				stringType = (CellFormatRecord.StringType)((byte)stringType & 254);
				encoding = Encoding.UTF8;
			}
			ushort length = (ushort)text.Length;
			int byteCount = encoding.GetByteCount(text);
			EnsureBufferSize(ref stringBuffer, byteCount + 3);
			EnsureBufferSize(ref formattingBuffer, formattingSize);
			encoding.GetBytes(text, 0, length, stringBuffer, 0);
			if (formattingSize > 0)
			{
				rich.CopyFormattingTo(formattingBuffer, 0, false);
			}
			// The writer's record offset plus 4 and its continue index are recorded before any
			// bytes of this entry are written.
			offsets[index] = writer.GetRecordOffset() + 4;
			charCounts[index] = writer.GetContinueIndex();
			// Starting a new block when fewer than 20 bytes remain keeps an entry's length and
			// flag bytes in the same block.
			if (writer.GetFreeSpace() < 20)
			{
				writer.StartContinue();
			}
			writer.WriteUInt16(length);
			WriteString(writer, stringType, formattingSize, byteCount, stringBuffer);
			WriteFormatting(writer, formattingBuffer, formattingSize);
		}
		m_iLength = writer.GetLength();
		ContinueRecordCache = writer.GetContinuePositions();
		writer.Dispose();
	}

	private void WriteString(RecordWriter writer, CellFormatRecord.StringType stringType, int formattingSize, int byteCount, byte[] buffer)
	{
		int position = 0;
		do
		{
			writer.WriteByte((byte)stringType);
			// The formatting run count is written only before the first chunk, as the byte size
			// divided by 4.
			if (position == 0 && formattingSize > 0)
			{
				writer.WriteUInt16((ushort)(formattingSize / 4));
			}
			int chunk;
			if (((byte)stringType & 1) != 0)
			{
				// With bit 0 set, the chunk is rounded down to an even count so no 2-byte
				// character is split across blocks; 7 free bytes give a 6-byte chunk.
				chunk = Math.Min(writer.GetFreeSpace(), byteCount - position) / 2 * 2;
			}
			else
			{
				chunk = Math.Min(writer.GetFreeSpace(), byteCount - position);
			}
			writer.WriteBytes(buffer, position, chunk);
			position += chunk;
			if (position < byteCount)
			{
				writer.StartContinue();
			}
			// Each later chunk starts with a fresh flag byte that keeps only the compressed or
			// Unicode choice, dropping the formatting flag.
			if (((byte)stringType & 1) == 0)
			{
				stringType = CellFormatRecord.StringType.NonUnicode;
			}
			else
			{
				stringType = CellFormatRecord.StringType.Unicode;
			}
		}
		while (position < byteCount);
	}

	private void WriteFormatting(RecordWriter writer, byte[] data, int size)
	{
		if (size <= 0)
		{
			return;
		}
		int position = 0;
		while (position < size)
		{
			// Chunks are multiples of 4 so each 4-byte run stays whole within one block.
			int chunk = Math.Min(writer.GetFreeSpace(), size - position) / 4 * 4;
			writer.WriteBytes(data, position, chunk);
			writer.CompleteWrite();
			position += chunk;
			if (position < size)
			{
				writer.StartContinue();
			}
		}
	}

	private void EnsureStreamCapacity()
	{
		int size = 0;
		for (int index = 0; index < uniqueCount; index++)
		{
			object entry = entries[index];
			CellFormatRecord rich = entry as CellFormatRecord;
			string text;
			if (rich != null)
			{
				text = rich.GetText();
				int runCount = rich.GetFormattingRunCount();
				if (runCount > 0)
				{
					size += rich.GetFormattingRunCount() * 4 + 2;
				}
			}
			else
			{
				text = (string)entry;
			}
			// The estimate allows 2 bytes per character plus 3 per entry, and 4 bytes per run plus
			// 2 for runs; a 500-character plain string adds 1003.
			size += text.Length * 2 + 3;
		}
		// One thousandth is added as slack, and 8 covers the header.
		size += size / 1000;
		RecordStream.EnsureCapacity(8 + size);
	}

	public static void EnsureBufferSize(ref byte[] buffer, int size)
	{
		int length = (buffer != null) ? buffer.Length : 0;
		if (length < size)
		{
			// A new array replaces a short one without copying, and a null buffer counts as length
			// 0.
			buffer = new byte[size];
		}
	}

	public override int GetSize(ExcelVersion version)
	{
		if (NeedInfill)
		{
			InfillInternalData(version);
			NeedInfill = false;
		}
		return m_iLength;
	}
}
