/*
 * Parses and writes a shared string table record. Parse reads a total count and a unique count
 * from the first eight bytes, then decodes each unique string in turn, advancing an offset by each
 * string's size and wrapping any string that has formatting bytes in a SharedString. Write
 * reverses this: it sizes the buffer, writes the unique count into both count fields, then streams
 * every string through a RecordWriter, splitting text and formatting runs at breaks and recording
 * each string's offset and length. Entries must be plain strings or SharedString instances,
 * because the casts fail on anything else.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

[CLSCompliant(false), BiffRecordAttribute(TBIFFRecord.SST)]
internal class SharedStringTableRecord : BiffRecordBase2
{
	private uint m_totalCount;

	private uint m_uniqueCount;

	private object[] m_records;

	private int[] m_recordOffsets;

	private int[] m_recordLengths;

	private bool m_isDirty;

	public uint TotalCount
	{
		get
		{
			return m_totalCount;
		}
		set
		{
			m_totalCount = value;
		}
	}

	public uint UniqueCount
	{
		get
		{
			return m_uniqueCount;
		}
	}

	public object[] Records
	{
		get
		{
			return m_records;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
			}
			m_records = value;
			// Assigning Records also sets the unique count to the array length, so Write emits
			// exactly these entries.
			m_uniqueCount = (uint) m_records.Length;
		}
	}

	public int[] RecordOffsets
	{
		get
		{
			return m_recordOffsets;
		}
	}

	public int[] RecordLengths
	{
		get
		{
			return m_recordLengths;
		}
	}

	public bool IsDirty
	{
		get
		{
			return m_isDirty;
		}
		set
		{
			m_isDirty = value;
		}
	}

	public override bool IsContinuable()
	{
		return true;
	}

	public SharedStringTableRecord() : base()
	{
		m_isDirty = true;
	}

	public override void Parse()
	{
		m_totalCount = this.eyw.ReadUInt32(0);
		m_uniqueCount = this.eyw.ReadUInt32(4);
		// The check assumes every entry takes at least three bytes after the 8-byte header; for
		// example, 10 unique strings need a record length of at least 38.
		if (m_uniqueCount > 0 && 8L + 3L * (long) m_uniqueCount > (long) base.m_iLength)
		{
			throw new InvalidRecordException(RecordTableEnumerator.b("", 13));
		}
		m_records = new object[(long) m_uniqueCount];
		int offset = 8;
		int continueCount = this.eyy.Count;
		int continueIndex = 0;
		SharedString instance = new SharedString(0);
		long index = 0L;
		while (index < (long) m_uniqueCount)
		{
			// This is checked again for each entry, because the sizes of earlier strings can push
			// the offset past the record length.
			if (3 + offset > base.m_iLength)
			{
				throw new InvalidRecordException(RecordTableEnumerator.b("", 13));
			}
			int size;
			byte[] formatting;
			byte[] extended;
			// The helper returns the text and reports the bytes consumed in size; continueIndex is
			// passed by ref so that its progress carries from one entry to the next.
			string str = __n5feceb66ffc86f38d952786c(offset, (IList<int>)this.eyy, continueCount, ref continueIndex, out size, out formatting, out extended);
			object item = str;
			// Only entries with non-empty formatting become SharedString objects; the rest stay
			// plain strings.
			if (formatting != null && formatting.Length > 0)
			{
				SharedString sharedString = instance.iju();
				sharedString.ijj(str);
				sharedString.ijg(formatting);
				item = sharedString;
			}
			m_records[index] = item;
			offset = offset + size;
			index++;
		}
		this.eyw.Clear();
	}

	public override void Write(ExcelVersion version)
	{
		this.eyy.Clear();
		this.EnsureBufferCapacity();
		// The total count is overwritten with the unique count, so a value set through TotalCount
		// is not written.
		m_totalCount = m_uniqueCount;
		this.eyw.WriteUInt32(0, m_totalCount);
		this.eyw.WriteUInt32(4, m_uniqueCount);
		base.m_iLength = 8;
		m_recordOffsets = new int[(long) m_uniqueCount];
		m_recordLengths = new int[(long) m_uniqueCount];
		byte[] textBytes = null;
		byte[] formattingBytes = null;
		new SharedString(0);
		RecordWriter writer = new RecordWriter(this, 4);
		int index = 0;
		while ((long) index < (long) m_uniqueCount)
		{
			object item = m_records[index];
			SharedString sharedString = item as SharedString;
			string str = null;
			int formattingLength = 0;
			SharedString.StringType stringType = SharedString.StringType.Unicode;
			System.Text.Encoding encoding = System.Text.Encoding.Unicode;
			if (sharedString != null)
			{
				str = sharedString.iji();
				formattingLength = sharedString.ijs();
				stringType = sharedString.ijt();
			}
			else
			{
				str = (string)item;
			}
			if (BiffRecord2.__n5feceb66ffc86f38d952786c(str))
			{
				// This clears bit 0, which WriteStringData reads to decide whether chunks must
				// have even byte counts.
				stringType = (SharedString.StringType)((byte)stringType & 254);
				encoding = System.Text.Encoding.UTF8;
			}
			// This is the character count, not the byte count, and the cast to ushort truncates
			// it.
			ushort length = (ushort)str.Length;
			int byteCount = encoding.GetByteCount(str);
			int bufferSize = byteCount + 3;
			ResizeBuffer(ref textBytes, bufferSize);
			ResizeBuffer(ref formattingBytes, formattingLength);
			encoding.GetBytes(str, 0, length, textBytes, 0);
			if (formattingLength > 0)
			{
				sharedString.ijj(formattingBytes, 0, false);
			}
			m_recordOffsets[index] = writer.yog() + 4;
			m_recordLengths[index] = writer.yoi();
			// yod() is the same bound WriteStringData uses to size its chunks; when less than 20
			// of it remains, yoh() is called before the string begins.
			if (writer.yod() < 20)
			{
				writer.yoh();
			}
			writer.yod(length);
			this.WriteStringData(writer, stringType, formattingLength, byteCount, textBytes);
			this.WriteFormattingRuns(writer, formattingBytes, formattingLength);
			index++;
		}
		base.m_iLength = writer.yoe();
		this.eyz = writer.yom();
		writer.Dispose();
		writer = null;
	}

	/// <summary>
	/// The type byte is written before every chunk, but the run count appears only before the first
	/// chunk; for example, 12 formatting bytes give a count of 3. When bit 0 is set, the chunk is
	/// rounded down to an even size, so a bound of 7 with 10 bytes left writes 6. After each chunk,
	/// the type resets to plain Unicode or NonUnicode.
	/// </summary>
	private void WriteStringData(RecordWriter writer, SharedString.StringType stringType, int formattingLength, int byteCount, byte[] data)
	{
		int offset = 0;
		do
		{
			writer.yod((byte)stringType);
			if (offset == 0 && formattingLength > 0)
			{
				writer.yod((ushort)(formattingLength / 4));
			}
			int count;
			if ((byte)((byte)stringType & 1) != 0)
			{
				count = System.Math.Min(writer.yod(), byteCount - offset) / 2 * 2;
			}
			else
			{
				count = System.Math.Min(writer.yod(), byteCount - offset);
			}
			writer.yod(data, offset, count);
			offset = offset + count;
			if (offset < byteCount)
			{
				writer.yoh();
			}
			if ((byte)((byte)stringType & 1) == 0)
			{
				stringType = SharedString.StringType.NonUnicode;
			}
			else
			{
				stringType = SharedString.StringType.Unicode;
			}
		}
		while (offset < byteCount);
	}

	private void WriteFormattingRuns(RecordWriter writer, byte[] data, int length)
	{
		int offset = 0;
		while (offset < length)
		{
			// Rounding down to a multiple of 4 keeps each run whole; a bound of 10 writes 8 bytes.
			int count = System.Math.Min(writer.yod(), length - offset) / 4 * 4;
			writer.yod(data, offset, count);
			writer.yof();
			offset = offset + count;
			if (offset < length)
			{
				writer.yoh();
			}
		}
	}

	/// <summary>
	/// Each string is estimated at two bytes per character plus 3, and each formatted string adds
	/// four bytes per run plus 2. The total then gets 0.1% slack, so 1000 becomes 1001, and the
	/// 8-byte header is added on top.
	/// </summary>
	private void EnsureBufferCapacity()
	{
		int size = 0;
		int index = 0;
		while ((long) index < (long) m_uniqueCount)
		{
			object item = m_records[index];
			SharedString sharedString = item as SharedString;
			string str = null;
			int formattingCount = 0;
			if (sharedString != null)
			{
				str = sharedString.iji();
				formattingCount = sharedString.ijn();
				if (formattingCount > 0)
				{
					size = size + (sharedString.ijn() * 4 + 2);
				}
			}
			else
			{
				str = (string)item;
			}
			size = size + (str.Length * 2 + 3);
			index++;
		}
		size = (size + (size / 1000));
		this.eyw.EnsureCapacity(8 + size);
	}

	/// <summary>
	/// The buffer only grows and is never shrunk, so it can be longer than size, which is why
	/// callers pass explicit counts.
	/// </summary>
	public static void ResizeBuffer(ref byte[] buffer, int size)
	{
		int length = 0;
		if (buffer != null)
		{
			length = (int) buffer.Length;
		}
		if (length < size)
		{
			buffer = new byte[size];
		}
	}

	/// <summary>
	/// When NeedInfill is set, the fill-in step runs once and the flag is cleared before the stored
	/// length is returned.
	/// </summary>
	public override int GetLength(ExcelVersion version)
	{
		if (NeedInfill)
		{
			this.__n5feceb66ffc86f38d952786c(version);
			NeedInfill = false;
		}
		return base.m_iLength;
	}
}
