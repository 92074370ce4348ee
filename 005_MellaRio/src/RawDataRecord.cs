/*
 * Keeps a binary spreadsheet record's payload in a byte buffer and reads or writes typed values at
 * byte offsets in it. Parsing copies a slice from a DataProvider into RecordBytes and then calls
 * the subclass's SyncLength. The output paths (GetRecordData, Serialize, InfillInternalData,
 * IsEqual, CopyTo) first call the subclass's FillRecordData to rebuild the buffer from its fields.
 * The NeedInfill flag decides whether that rebuild runs, and AutoGrowData decides whether writes
 * may enlarge the buffer or must fit inside it. Subclasses can mark non-public instance fields
 * with RecordFieldAttribute so that ApplyFields and ComputeTotalSize move them to and from the
 * buffer by reflection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;

internal abstract class RawDataRecord : BiffRecordRaw, IDisposable, IRecordStorage
{
	/// <summary>
	/// Payload only, without the 4-byte code and length header; Serialize writes just its first
	/// m_iLength bytes, so the array may be longer than the record.
	/// </summary>
	protected internal byte[] RecordBytes;

	/// <summary>
	/// Only stored and returned by GetStateFlag and SetStateFlag; no other code here reads it.
	/// </summary>
	private bool stateFlag;

	public abstract void FillRecordData(ExcelVersion version);

	public abstract void SyncLength();

	/// <summary>
	/// The buffer starts empty only when NeedDataArray is set; otherwise it stays null until data
	/// is assigned or an auto-growing write allocates it, since EnsureCapacity treats null as size
	/// zero.
	/// </summary>
	protected RawDataRecord()
	{
		if (NeedDataArray)
		{
			RecordBytes = new byte[0];
		}
	}

	protected RawDataRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	protected RawDataRecord(BinaryReader reader, out int itemSize)
		: base(reader, out itemSize)
	{
	}

	protected RawDataRecord(int length)
		: base(length)
	{
		// A negative length throws before any allocation.
		if (length < 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("젉봚醜됰۞ࠋ䬞쀡퀢横遤灦狨簪", 6), RecordTableEnumerator.b("젉봚醜됰۞ࠋ䬞쀡퀢横遤灦狨簪", 6));
		}
		RecordBytes = new byte[length];
	}

	/// <summary>
	/// The finalizer runs the same Dispose path, so ReleaseResources is called and the buffer
	/// reference is dropped.
	/// </summary>
	~RawDataRecord()
	{
		Dispose();
	}

	/// <summary>
	/// Rebuilds with the 97-2003 layout only while NeedInfill is set, and returns the live buffer
	/// rather than a copy, so changes to the result change the record.
	/// </summary>
	public override byte[] GetRecordData()
	{
		if (NeedInfill)
		{
			FillRecordData(ExcelVersion.Version97to2003);
		}
		return RecordBytes;
	}

	public override void SetRecordData(byte[] data)
	{
		// A null argument leaves the current buffer in place; a non-null array is kept by
		// reference, not copied.
		if (data != null)
		{
			RecordBytes = data;
		}
	}

	public override bool GetStateFlag()
	{
		return stateFlag;
	}

	public override void SetStateFlag(bool value)
	{
		stateFlag = value;
	}

	/// <summary>
	/// The provider is not used; this forwards to the overload that takes no provider.
	/// </summary>
	public override int Serialize(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int streamPosition)
	{
		return Serialize(writer, encryptor, streamPosition);
	}

	public virtual int Serialize(BinaryWriter writer, IEncryptor encryptor, int streamPosition)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("젘봚醜됰۞ࠅ䬚쀡퀦横遞灜尮税桲쁴", 2));
		}
		// A pending rebuild runs now; if none was pending, NeedInfill is set so that the next
		// Serialize or GetRecordData call rebuilds the buffer.
		if (NeedInfill)
		{
			FillRecordData(ExcelVersion.Version97to2003);
		}
		else
		{
			NeedInfill = true;
		}
		if (m_iLength < 0)
		{
			throw new ApplicationException(RecordTableEnumerator.b("", 2) + TypeCode);
		}
		// Code and length are each truncated to 16 bits, so a length above 65535 loses its high
		// bits in the header.
		writer.Write((ushort)m_iCode);
		writer.Write((ushort)m_iLength);
		// The position moves past the 4-byte header so the encryptor receives the absolute stream
		// offset of the payload bytes.
		streamPosition += 4;
		int dataLength = RecordBytes == null ? 0 : RecordBytes.Length;
		// Throws when the buffer holds fewer than m_iLength bytes; a null buffer counts as length
		// 0.
		if (dataLength < m_iLength)
		{
			throw new ApplicationException(RecordTableEnumerator.b("젘봚醜됰۞ࠅ䬟쀡퀦横遞灜尮稦", 2) + GetType().Name);
		}
		if (dataLength > 0)
		{
			if (encryptor != null)
			{
				// Bytes before StartDecodingOffset are not given to the encryptor. For example,
				// with offset 4, m_iLength 20 and a record starting at stream position 100, 16
				// bytes from buffer index 4 are encrypted at stream position 108.
				int startDecodingOffset = StartDecodingOffset;
				encryptor.Encrypt(RecordBytes, startDecodingOffset, m_iLength - startDecodingOffset, streamPosition + startDecodingOffset);
			}
			writer.Write(RecordBytes, 0, m_iLength);
		}
		// The return value is the total bytes written: payload plus the 4-byte header.
		return m_iLength + 4;
	}

	/// <summary>
	/// SyncLength must run while the copied bytes are still present, because it lets the subclass
	/// read its fields from them.
	/// </summary>
	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		RecordBytes = new byte[length];
		m_iLength = length;
		provider.CopyTo(offset, RecordBytes, 0, length);
		SyncLength();
		// Records that do not keep a data array drop the parsed bytes after SyncLength and switch
		// to auto-grow, so later writes allocate a fresh buffer.
		if (!NeedDataArray)
		{
			RecordBytes = new byte[0];
			AutoGrowData = true;
		}
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		if (provider == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		// Unlike Serialize, this rebuilds every time, whatever NeedInfill says, and then copies
		// m_iLength bytes into the provider at offset.
		FillRecordData(ExcelVersion.Version97to2003);
		if (m_iLength > 0)
		{
			provider.WriteBytes(offset, RecordBytes, 0, m_iLength);
		}
	}

	/// <summary>
	/// An offset equal to the buffer length is accepted, which allows a zero-length range at the
	/// end. For example, with a 10-byte buffer, offset 8 and length 4 pass the first two checks but
	/// fail the sum check, because 12 &gt; 10.
	/// </summary>
	protected void CheckRange(int offset, int length)
	{
		int dataLength = RecordBytes.Length;
		if (offset < 0 || offset > dataLength)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("젊봚醜됰۞ࠄ䬔쀣퀥横邦灅尡稥陯穱", 0), "");
		}
		if (length < 0 || length > dataLength)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("젊봚醜됰۞ࠄ䬔쀣퀥横邦灅尡稥陯穱", 0), "");
		}
		if (length + offset > dataLength)
		{
			throw new ArgumentException(RecordTableEnumerator.b("젊봚醜됰۞ࠄ䬔쀣퀥横邦灅尡稥桯", 0), RecordTableEnumerator.b("젊봚醜됰۞ࠄ䬔쀣퀥横邦灅尡稥桯", 0));
		}
	}

	protected byte[] ReadBytes(int offset, int length)
	{
		// A zero length returns an empty array before CheckRange runs, so the offset is not
		// validated in that case.
		if (length == 0)
		{
			return new byte[0];
		}
		CheckRange(offset, length);
		byte[] array = new byte[length];
		Buffer.BlockCopy(RecordBytes, offset, array, 0, length);
		return array;
	}

	protected byte ReadByte(int offset)
	{
		CheckRange(offset, 1);
		return RecordBytes[offset];
	}

	/// <summary>
	/// BitConverter reads in the host's byte order, while WriteUInt16 always writes the low byte
	/// first; the two agree on little-endian hosts.
	/// </summary>
	protected ushort ReadUInt16(int offset)
	{
		CheckRange(offset, 2);
		return BitConverter.ToUInt16(RecordBytes, offset);
	}

	protected short ReadInt16(int offset)
	{
		CheckRange(offset, 2);
		return BitConverter.ToInt16(RecordBytes, offset);
	}

	protected int ReadInt32(int offset)
	{
		CheckRange(offset, 4);
		return BitConverter.ToInt32(RecordBytes, offset);
	}

	protected uint ReadUInt32(int offset)
	{
		CheckRange(offset, 4);
		return BitConverter.ToUInt32(RecordBytes, offset);
	}

	protected long ReadInt64(int offset)
	{
		CheckRange(offset, 8);
		return BitConverter.ToInt64(RecordBytes, offset);
	}

	protected ulong ReadUInt64(int offset)
	{
		CheckRange(offset, 8);
		return BitConverter.ToUInt64(RecordBytes, offset);
	}

	protected float ReadSingle(int offset)
	{
		CheckRange(offset, 4);
		return BitConverter.ToSingle(RecordBytes, offset);
	}

	protected double ReadDouble(int offset)
	{
		CheckRange(offset, 8);
		return BitConverter.ToDouble(RecordBytes, offset);
	}

	/// <summary>
	/// Bit 0 is the least significant bit. For example, byte 0x05 reports bits 0 and 2 as set; bit
	/// numbers outside 0..7 throw.
	/// </summary>
	protected bool ReadBit(int offset, int bit)
	{
		if (bit < 0 || bit > 7)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("젛봚醜됰۞℡䬳쀷퀶横", 5), RecordTableEnumerator.b("젛봚醜됰۞℡䬳쀷퀶横", 5));
		}
		CheckRange(offset, 1);
		return (RecordBytes[offset] & (1 << bit)) != 0;
	}

	/// <summary>
	/// The layout is a 2-byte character count, one option byte, then the text; offset moves past
	/// all three. For example, count 3 with option 1 reads 6 bytes and advances offset by 2 + 6 + 1
	/// = 9. isCompressed is true only when the byte size equals the character count, which means
	/// option 0.
	/// </summary>
	protected string ReadFlaggedString(ref int offset, out bool isCompressed)
	{
		int length = ReadUInt16(offset);
		offset += 2;
		isCompressed = false;
		if (length > 0)
		{
			int size;
			string result = ReadStringAt(offset, length, out size);
			offset += size + 1;
			isCompressed = (size == length);
			return result;
		}
		// An empty string still skips one byte after the count, so offset moves by 3 in total.
		offset++;
		return string.Empty;
	}

	protected string ReadFlaggedString(ref int offset)
	{
		bool isCompressed;
		return ReadFlaggedString(ref offset, out isCompressed);
	}

	/// <summary>
	/// The caller supplies the character count, so no count is read here; a zero length leaves
	/// offset unchanged.
	/// </summary>
	protected string ReadFlaggedString(ref int offset, int length)
	{
		if (length > 0)
		{
			int size;
			string result = ReadStringAt(offset, length, out size);
			offset += size + 1;
			return result;
		}
		return string.Empty;
	}

	protected string ReadShortString(int offset)
	{
		// The one-byte length comes first, followed by the option byte that ReadStringAt reads at
		// offset + 1.
		int length = RecordBytes[offset];
		return ReadStringAt(offset + 1, length);
	}

	protected string ReadShortString(int offset, out int size)
	{
		int length = RecordBytes[offset];
		return ReadStringAt(offset + 1, length, out size);
	}

	protected internal string ReadStringAt(int offset, int length)
	{
		int size;
		return ReadStringAt(offset, length, out size);
	}

	protected internal string ReadStringAt(int offset, int length, out int size)
	{
		return ReadStringAt(offset, length, out size, false);
	}

	/// <summary>
	/// offset points at the option byte. Option 0 means length single-byte characters; any other
	/// value means 2 * length bytes of UTF-16, unless lengthInBytes makes length the byte count.
	/// For example, offset 10, length 4 and option 1 need 8 bytes and require 10 + 8 + 1 ≤
	/// m_iLength. size excludes the option byte.
	/// </summary>
	protected internal string ReadStringAt(int offset, int length, out int size, bool lengthInBytes)
	{
		byte options = RecordBytes[offset];
		int byteCount = (options == 0 || lengthInBytes) ? length : 2 * length;
		// The bound is the record length m_iLength, not the buffer length, and failing it throws
		// RecordFormatException.
		if (byteCount + offset + 1 > m_iLength)
		{
			throw new RecordFormatException(string.Format(RecordTableEnumerator.b("젟봚醜됰۞℃䬷쀡퀁横羫灕精簱穳檵臷쀹鸻碣王涜퀇彉烋騍幏䘑掓쁕", 3), TypeCode));
		}
		size = byteCount;
		CheckRange(offset + 1, size);
		if (options == 0)
		{
			return LatinEncoding.GetString(RecordBytes, offset + 1, length);
		}
		return Encoding.Unicode.GetString(RecordBytes, offset + 1, size);
	}

	/// <summary>
	/// Reads a string whose text may be split at break positions. The header is a 2-byte character
	/// count, then an option byte (bit 0 UTF-16, bit 2 extended data, bit 3 formatting runs), then
	/// an optional 2-byte run count and an optional 4-byte extended size. size returns every byte
	/// consumed, including the header, break flags, runs and extended data.
	/// </summary>
	protected string ReadStringWithBreaks(int offset, IList<int> breaks, int length, ref int breakIndex, out int size, out byte[] formattingRuns, out byte[] extendedData)
	{
		string result = null;
		int readBytes = 3;
		formattingRuns = null;
		extendedData = null;
		int start = offset;
		ushort charCount = BitConverter.ToUInt16(RecordBytes, start);
		byte options = RecordBytes[start + 2];
		bool isUnicode = (options & 1) == 1;
		bool hasExtendedData = (options & 4) != 0;
		bool isRichText = (options & 8) != 0;
		int headerSize = 3;
		short runCount = 0;
		int extendedSize = 0;
		if (isRichText)
		{
			runCount = ReadInt16(start + headerSize);
			headerSize += 2;
			readBytes += 2;
		}
		if (hasExtendedData)
		{
			extendedSize = ReadInt32(start + headerSize);
			headerSize += 4;
			readBytes += 4;
		}
		int position = start + headerSize;
		int charsRead = 0;
		Encoding encoding = isUnicode ? Encoding.Unicode : LatinEncoding;
		// Each pass reads up to the next break; when the rest fits before the break, the loop
		// ends. For example, 5 single-byte characters with a break 3 bytes in and flag 1 there: 3
		// characters are read, the flag is skipped, and 2 characters are read as 4 UTF-16 bytes,
		// giving readBytes = 3 + 3 + 1 + 4 = 11.
		while (charsRead < charCount)
		{
			int bytesLeft = isUnicode ? (charCount - charsRead) * 2 : charCount - charsRead;
			int nextBreak = FindNextBreak(breaks, length, position, ref breakIndex);
			int chunkSize = nextBreak - position;
			if (bytesLeft <= chunkSize)
			{
				result += encoding.GetString(RecordBytes, position, bytesLeft);
				readBytes += bytesLeft;
				break;
			}
			result += encoding.GetString(RecordBytes, position, chunkSize);
			charsRead += isUnicode ? chunkSize / 2 : chunkSize;
			// A byte of 0 or 1 at a break resets the encoding for the rest of the text and is
			// skipped; any other value is left as text.
			byte flag = RecordBytes[position + chunkSize];
			if (flag == 0 || flag == 1)
			{
				isUnicode = flag == 1;
				encoding = isUnicode ? Encoding.Unicode : LatinEncoding;
				position++;
				readBytes++;
			}
			position += chunkSize;
			readBytes += chunkSize;
		}
		if (isRichText)
		{
			// Each formatting run takes 4 bytes, and the runs are read right after the text, at
			// offset + readBytes.
			int runsSize = runCount * 4;
			formattingRuns = ReadBytes(offset + readBytes, runsSize);
			readBytes += runsSize;
		}
		if (hasExtendedData)
		{
			extendedData = ReadBytes(offset + readBytes, extendedSize);
			readBytes += extendedSize;
		}
		size = readBytes;
		if (result != null)
		{
			return result;
		}
		return string.Empty;
	}

	/// <summary>
	/// Four unsigned 16-bit values in the order first row, last row, first column, last column.
	/// </summary>
	protected TAddr ReadAddress(int offset)
	{
		return new TAddr
		{
			FirstRow = ReadUInt16(offset),
			LastRow = ReadUInt16(offset + 2),
			FirstCol = ReadUInt16(offset + 4),
			LastCol = ReadUInt16(offset + 6)
		};
	}

	/// <summary>
	/// The stored order is top, bottom, left, right. For example, the values 1, 5, 2, 7 give Left
	/// 2, Top 1, Right 7 and Bottom 5, which is width 5 and height 4.
	/// </summary>
	protected Rectangle ReadRectangle(int offset)
	{
		int top = ReadUInt16(offset);
		int bottom = ReadUInt16(offset + 2);
		int left = ReadUInt16(offset + 4);
		int right = ReadUInt16(offset + 6);
		return Rectangle.FromLTRB(left, top, right, bottom);
	}

	protected void EnsureCapacity(int offset, int length)
	{
		if (RecordBytes != null && offset + length <= RecordBytes.Length)
		{
			return;
		}
		int currentSize = RecordBytes == null ? 0 : RecordBytes.Length;
		// Grows past the requested end to reduce later reallocations, capped at MaximumMemorySize.
		// For example, offset 10 and length 4 on an 8-byte buffer give 36. When the cap is not
		// above the current size, the buffer is left unchanged.
		int newSize = Math.Min(offset * 2 + length + 16, MaximumMemorySize);
		if (newSize <= currentSize)
		{
			return;
		}
		byte[] newData = new byte[newSize];
		if (currentSize > 0)
		{
			Buffer.BlockCopy(RecordBytes, 0, newData, 0, currentSize);
		}
		RecordBytes = newData;
	}

	/// <summary>
	/// A buffer already longer than size is kept; otherwise it is replaced by one of exactly size
	/// bytes, with the old contents at the start. RecordBytes must not be null.
	/// </summary>
	protected internal void Grow(int size)
	{
		if (RecordBytes.Length > size)
		{
			return;
		}
		byte[] newData = new byte[size];
		Buffer.BlockCopy(RecordBytes, 0, newData, 0, RecordBytes.Length);
		RecordBytes = newData;
	}

	protected internal void WriteBytes(int offset, byte[] value, int start, int length)
	{
		if (value == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		if (start < 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
		}
		if (length < 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
		}
		if (start + length > value.Length)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
		}
		// With auto-grow, the buffer is enlarged as needed; without it, the target range must
		// already fit, or an ArgumentOutOfRangeException is thrown before any byte is copied.
		if (AutoGrowData)
		{
			EnsureCapacity(offset, length);
		}
		else if (offset + length > RecordBytes.Length)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
		}
		Buffer.BlockCopy(value, start, RecordBytes, offset, length);
	}

	protected internal void WriteByteArray(int offset, byte[] value)
	{
		WriteBytes(offset, value, 0, value.Length);
	}

	protected internal void WriteByte(int offset, byte value)
	{
		// Apart from the optional growth, only array indexing guards this write.
		if (AutoGrowData)
		{
			EnsureCapacity(offset, 1);
		}
		RecordBytes[offset] = value;
	}

	protected internal void FillBytes(int offset, byte value, int count)
	{
		// Builds a temporary array of count copies of value, so the write follows WriteBytes'
		// validation and growth rules.
		byte[] array = new byte[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = value;
		}
		WriteBytes(offset, array, 0, count);
	}

	protected internal void WriteUInt16(int offset, ushort value)
	{
		if (AutoGrowData)
		{
			EnsureCapacity(offset, 2);
		}
		// Always writes the low byte first. For example, 0x1234 is stored as 0x34 then 0x12.
		byte low = (byte)(value & 0xFF);
		byte high = (byte)((value >> 8) & 0xFF);
		RecordBytes[offset] = low;
		RecordBytes[offset + 1] = high;
	}

	protected internal void WriteInt16(int offset, short value)
	{
		WriteBytes(offset, BitConverter.GetBytes(value), 0, 2);
	}

	protected internal void WriteInt32(int offset, int value)
	{
		if (AutoGrowData)
		{
			EnsureCapacity(offset, 4);
		}
		// Unlike WriteUInt16, this uses BitConverter, so the byte order follows the host.
		Buffer.BlockCopy(BitConverter.GetBytes(value), 0, RecordBytes, offset, 4);
	}

	protected internal void WriteUInt32(int offset, uint value)
	{
		WriteBytes(offset, BitConverter.GetBytes(value), 0, 4);
	}

	protected internal void WriteInt64(int offset, long value)
	{
		WriteBytes(offset, BitConverter.GetBytes(value), 0, 8);
	}

	protected internal void WriteUInt64(int offset, ulong value)
	{
		WriteBytes(offset, BitConverter.GetBytes(value), 0, 8);
	}

	protected internal void WriteSingle(int offset, float value)
	{
		WriteBytes(offset, BitConverter.GetBytes(value), 0, 4);
	}

	protected internal void WriteDouble(int offset, double value)
	{
		WriteBytes(offset, BitConverter.GetBytes(value), 0, 8);
	}

	protected internal void WriteBit(int offset, bool value, int bit)
	{
		if (bit < 0 || bit > 7)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		}
		if (AutoGrowData)
		{
			EnsureCapacity(offset, 1);
		}
		// Changes only the chosen bit and leaves the other seven bits as they were.
		if (value)
		{
			RecordBytes[offset] |= (byte)(1 << bit);
		}
		else
		{
			RecordBytes[offset] &= (byte)~(1 << bit);
		}
	}

	protected internal void WriteStringData(ref int offset, string value, bool isCompressed)
	{
		// A null or empty value writes nothing, not even the option byte, and offset does not
		// move.
		if (value == null || value.Length == 0)
		{
			return;
		}
		// Compressed text goes through Encoding.ASCII at one byte per character, behind option
		// byte 0; otherwise UTF-16 follows option byte 1. offset ends just past the text.
		Encoding encoding = isCompressed ? Encoding.ASCII : Encoding.Unicode;
		byte[] bytes = encoding.GetBytes(value);
		byte flag = (byte)(isCompressed ? 0 : 1);
		WriteByte(offset, flag);
		WriteBytes(offset + 1, bytes, 0, bytes.Length);
		offset += bytes.Length + 1;
	}

	protected internal int WriteStringBytes(int offset, string value)
	{
		// Text with every character at or below 127 is written as option 0 plus one byte per
		// character. Other text goes to WriteCompressedString, which passes isCompressed false and
		// so writes option 1 plus UTF-16. An empty string writes a single 0 byte and returns 1.
		if (IsAsciiString(value))
		{
			return WriteStringContent(offset, value, true, true);
		}
		return WriteCompressedString(offset, value);
	}

	internal static bool IsAsciiString(string value)
	{
		// A null or empty string counts as ASCII.
		bool result = true;
		int length = value != null ? value.Length : 0;
		for (int i = 0; i < length; i++)
		{
			if (value[i] > 127)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	protected internal int WriteCompressedString(int offset, string value)
	{
		return WriteStringContent(offset, value, false, false);
	}

	/// <summary>
	/// Returns the bytes written, including the option byte. For example, "AB" takes 3 bytes
	/// compressed and 5 bytes as UTF-16. Empty input writes one 0 byte only when writeEmptyFlag is
	/// set.
	/// </summary>
	protected internal int WriteStringContent(int offset, string value, bool writeEmptyFlag, bool isCompressed)
	{
		if (value == null || value.Length == 0)
		{
			if (writeEmptyFlag)
			{
				WriteByte(offset, 0);
				return 1;
			}
			return 0;
		}
		Encoding encoding = isCompressed ? Encoding.ASCII : Encoding.Unicode;
		byte[] bytes = encoding.GetBytes(value);
		byte flag = (byte)(isCompressed ? 0 : 1);
		WriteByte(offset, flag);
		WriteBytes(offset + 1, bytes, 0, bytes.Length);
		return bytes.Length + 1;
	}

	/// <summary>
	/// The character count is stored in one byte, modulo 256, followed by option 1 and UTF-16. For
	/// example, "Hi" returns 1 + 1 + 4 = 6. value must not be null.
	/// </summary>
	protected internal int WriteByteLengthString(int offset, string value)
	{
		WriteByte(offset, (byte)value.Length);
		return WriteCompressedString(offset + 1, value) + 1;
	}

	protected internal int WriteUInt16LengthString(int offset, string value)
	{
		// A null value writes a zero count and nothing more, and returns 2.
		int length = value != null ? value.Length : 0;
		WriteUInt16(offset, (ushort)length);
		return 2 + WriteCompressedString(offset + 2, value);
	}

	/// <summary>
	/// value must not be null, because its Length is read before WriteStringContent's empty check.
	/// </summary>
	protected internal int WriteStringWithLength(int offset, string value, bool writeEmptyFlag, bool isCompressed)
	{
		WriteUInt16(offset, (ushort)value.Length);
		return 2 + WriteStringContent(offset + 2, value, writeEmptyFlag, isCompressed);
	}

	protected internal void WriteFlaggedString(ref int offset, string value)
	{
		// Always writes UTF-16. An empty string writes only the zero count and moves offset by 2.
		WriteUInt16(offset, (ushort)value.Length);
		offset += 2;
		WriteStringData(ref offset, value, false);
	}

	protected internal void WriteFlaggedString(ref int offset, string value, bool isCompressed)
	{
		WriteUInt16(offset, (ushort)value.Length);
		offset += 2;
		WriteStringData(ref offset, value, isCompressed);
	}

	protected internal void WriteAddress(int offset, TAddr address)
	{
		// Same field order as ReadAddress, with each value truncated to 16 bits.
		WriteUInt16(offset, (ushort)address.FirstRow);
		WriteUInt16(offset + 2, (ushort)address.LastRow);
		WriteUInt16(offset + 4, (ushort)address.FirstCol);
		WriteUInt16(offset + 6, (ushort)address.LastCol);
	}

	protected internal void WriteRectangle(int offset, Rectangle rectangle)
	{
		// Top, bottom, left, right: the same order that ReadRectangle expects.
		WriteUInt16(offset, (ushort)rectangle.Top);
		WriteUInt16(offset + 2, (ushort)rectangle.Bottom);
		WriteUInt16(offset + 4, (ushort)rectangle.Left);
		WriteUInt16(offset + 6, (ushort)rectangle.Right);
	}

	protected SortedList<RecordFieldAttribute, FieldInfo> GetFieldMap()
	{
		SortedList<RecordFieldAttribute, FieldInfo> fieldMap;
		// The map is cached in cuz under m_iCode, so record types sharing a code share the first
		// map built.
		if (cuz.TryGetValue(m_iCode, out fieldMap))
		{
			return fieldMap;
		}
		Type type = GetType();
		// Only instance fields that are not public are scanned, and only the first
		// RecordFieldAttribute on each field is used.
		FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
		fieldMap = new SortedList<RecordFieldAttribute, FieldInfo>(new FieldComparer());
		for (int i = 0, count = fields.Length; i < count; i++)
		{
			FieldInfo field = fields[i];
			object[] attributes = field.GetCustomAttributes(typeof(RecordFieldAttribute), true);
			if (attributes.Length > 0)
			{
				// SortedList.Add throws when two attributes are ranked equal by FieldComparer.
				fieldMap.Add((RecordFieldAttribute)attributes[0], field);
			}
		}
		cuz[m_iCode] = fieldMap;
		return fieldMap;
	}

	protected void ApplyFields()
	{
		SortedList<RecordFieldAttribute, FieldInfo> fieldMap = GetFieldMap();
		// The indent level is set to 1 for the loop and then reset to 0, not restored to its
		// earlier value.
		Debug.IndentLevel = 1;
		IList<RecordFieldAttribute> attributes = fieldMap.Keys;
		IList<FieldInfo> fields = fieldMap.Values;
		for (int i = 0, count = fieldMap.Count; i < count; i++)
		{
			RecordFieldAttribute attribute = attributes[i];
			FieldInfo field = fields[i];
			field.SetValue(this, ReadField(attribute));
		}
		Debug.IndentLevel = 0;
	}

	/// <summary>
	/// FieldIndex gives the byte offset. For bit fields, FieldSize is the bit number instead of a
	/// width.
	/// </summary>
	protected object ReadField(RecordFieldAttribute attribute)
	{
		int offset = attribute.FieldIndex();
		if (attribute.IsBit())
		{
			return ReadBit(attribute.FieldIndex(), attribute.FieldSize());
		}
		if (attribute.IsString())
		{
			// A one-byte character count is followed by ReadStringAt's option byte and text.
			byte length = RecordBytes[attribute.FieldIndex()];
			return ReadStringAt(attribute.FieldIndex() + 1, length);
		}
		if (attribute.IsString16Bit())
		{
			ushort length = ReadUInt16(attribute.FieldIndex());
			if (length > 0)
			{
				return ReadStringAt(attribute.FieldIndex() + 2, length);
			}
			return string.Empty;
		}
		if (attribute.IsOemString())
		{
			// These strings have no option byte: a byte count, then single-byte text. The bounds
			// check uses index + length against the buffer length.
			byte length = RecordBytes[attribute.FieldIndex()];
			int end = attribute.FieldIndex() + length;
			if (end > RecordBytes.Length)
			{
				throw new RecordFormatException(RecordTableEnumerator.b("", 15));
			}
			if (length == 0)
			{
				return "";
			}
			return LatinEncoding.GetString(ReadBytes(attribute.FieldIndex() + 1, length), 0, length);
		}
		if (attribute.IsOemString16Bit())
		{
			ushort length = ReadUInt16(attribute.FieldIndex());
			int end = attribute.FieldIndex() + length + 2;
			if (end > RecordBytes.Length)
			{
				throw new RecordFormatException(RecordTableEnumerator.b("", 15));
			}
			if (length == 0)
			{
				return "";
			}
			return LatinEncoding.GetString(ReadBytes(attribute.FieldIndex() + 2, length), 0, length);
		}
		// Numeric fields are chosen by width, then by IsFloat before IsSigned. For example, size 4
		// with neither flag returns a uint. Any width other than 1, 2, 4 or 8 throws
		// ApplicationException.
		switch (attribute.FieldSize())
		{
		case 1:
			return ReadByte(offset);
		case 2:
			if (attribute.IsSigned())
			{
				return ReadInt16(offset);
			}
			return ReadUInt16(offset);
		case 4:
			if (attribute.IsFloat())
			{
				return ReadSingle(offset);
			}
			if (attribute.IsSigned())
			{
				return ReadInt32(offset);
			}
			return ReadUInt32(offset);
		case 8:
			if (attribute.IsFloat())
			{
				return ReadDouble(offset);
			}
			if (attribute.IsSigned())
			{
				return ReadInt64(offset);
			}
			return ReadUInt64(offset);
		}
		throw new ApplicationException(RecordTableEnumerator.b("", 15) + TypeCode + RecordTableEnumerator.b("", 15) + RecordCode);
	}

	/// <summary>
	/// Writes every mapped field into the buffer with auto-grow forced on, so it both serializes
	/// the fields and measures them. It returns the largest field end; for example, fields at 0 of
	/// size 2 and at 4 of size 4 give 8. The caller's AutoGrowData value is restored afterwards.
	/// </summary>
	protected int ComputeTotalSize()
	{
		SortedList<RecordFieldAttribute, FieldInfo> fieldMap = GetFieldMap();
		bool autoGrow = AutoGrowData;
		AutoGrowData = true;
		int fieldSize = 0;
		int totalSize = 0;
		IList<RecordFieldAttribute> attributes = fieldMap.Keys;
		IList<FieldInfo> fields = fieldMap.Values;
		for (int i = 0, count = fieldMap.Count; i < count; i++)
		{
			RecordFieldAttribute attribute = attributes[i];
			FieldInfo field = fields[i];
			object value = field.GetValue(this);
			fieldSize = WriteField(attribute, value);
			totalSize = Math.Max(totalSize, attribute.FieldIndex() + fieldSize);
		}
		AutoGrowData = autoGrow;
		return totalSize;
	}

	/// <summary>
	/// Returns the number of bytes the field occupies at FieldIndex. Values are unboxed by direct
	/// cast, so each field's runtime type must match the attribute's kind exactly.
	/// </summary>
	protected int WriteField(RecordFieldAttribute attribute, object value)
	{
		int size = 0;
		int offset = attribute.FieldIndex();
		if (attribute.IsOemString())
		{
			byte[] bytes = LatinEncoding.GetBytes((string)value);
			WriteByte(offset, (byte)bytes.Length);
			WriteBytes(offset + 1, bytes, 0, bytes.Length);
			size = 1 + bytes.Length;
			return size;
		}
		if (attribute.IsOemString16Bit())
		{
			byte[] bytes = LatinEncoding.GetBytes((string)value);
			WriteUInt16(offset, (ushort)bytes.Length);
			WriteBytes(offset + 2, bytes, 0, bytes.Length);
			size = 2 + bytes.Length;
			return size;
		}
		if (attribute.IsString())
		{
			string text = (string)value;
			byte[] bytes = Encoding.Unicode.GetBytes(text);
			// Writes the character count, then option byte 1, then UTF-16. For example, "Hi"
			// writes 0x02, 0x01 and four bytes, returning 6.
			WriteByte(offset, (byte)text.Length);
			WriteByte(offset + 1, 1);
			WriteBytes(offset + 2, bytes, 0, bytes.Length);
			size = 2 + bytes.Length;
			return size;
		}
		if (attribute.IsString16Bit())
		{
			string text = (string)value;
			// A null or empty string writes only the 2-byte zero count and returns 2, with no
			// option byte.
			int length = text != null ? text.Length : 0;
			WriteUInt16(offset, (ushort)length);
			size = 2;
			if (length > 0)
			{
				byte[] bytes = Encoding.Unicode.GetBytes(text);
				WriteByte(offset + 2, 1);
				WriteBytes(offset + 3, bytes, 0, bytes.Length);
				size = 3 + bytes.Length;
			}
			return size;
		}
		if (attribute.IsBit())
		{
			WriteBit(offset, (bool)value, attribute.FieldSize());
			// Bit fields return 0, so they never extend the size computed by ComputeTotalSize.
			return size;
		}
		switch (attribute.FieldSize())
		{
		case 1:
			WriteByte(offset, (byte)value);
			break;
		case 2:
			if (attribute.IsSigned())
			{
				WriteInt16(offset, (short)value);
			}
			else
			{
				WriteUInt16(offset, (ushort)value);
			}
			break;
		case 4:
			if (attribute.IsFloat())
			{
				WriteSingle(offset, (float)value);
			}
			else if (attribute.IsSigned())
			{
				WriteInt32(offset, (int)value);
			}
			else
			{
				WriteUInt32(offset, (uint)value);
			}
			break;
		case 8:
			if (attribute.IsFloat())
			{
				WriteDouble(offset, (double)value);
			}
			else if (attribute.IsSigned())
			{
				WriteInt64(offset, (long)value);
			}
			else
			{
				WriteUInt64(offset, (ulong)value);
			}
			break;
		}
		// For widths other than 1, 2, 4 or 8, nothing is written but FieldSize is still returned.
		size = attribute.FieldSize();
		return size;
	}

	public override void ClearData()
	{
		// Only the buffer is emptied; m_iLength keeps its value.
		RecordBytes = new byte[0];
	}

	/// <summary>
	/// Both records are rebuilt with the 2007 layout before comparing, so the comparison is on
	/// freshly produced bytes: equal lengths, then the first m_iLength bytes. A record that is not
	/// a RawDataRecord is never equal.
	/// </summary>
	public override bool IsEqual(BiffRecordRaw record)
	{
		RawDataRecord other = record as RawDataRecord;
		if (other == null)
		{
			return false;
		}
		FillRecordData(ExcelVersion.Version2007);
		other.FillRecordData(ExcelVersion.Version2007);
		if (m_iLength != other.m_iLength)
		{
			return false;
		}
		for (int i = 0; i < m_iLength; i++)
		{
			if (RecordBytes[i] != other.RecordBytes[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Both records must have the same RecordCode. The source is rebuilt, Length bytes are copied
	/// into a new array on the target, and the target's SyncLength then reads its fields from those
	/// bytes.
	/// </summary>
	public override void CopyTo(BiffRecordRaw record)
	{
		if (RecordCode != record.RecordCode)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 9));
		}
		RawDataRecord other = record as RawDataRecord;
		FillRecordData(ExcelVersion.Version2007);
		other.RecordBytes = new byte[Length];
		Array.Copy(RecordBytes, 0, other.RecordBytes, 0, Length);
		other.m_iLength = m_iLength;
		other.SyncLength();
	}

	protected internal void LoadData(byte[] data)
	{
		// Setting NeedInfill makes the next GetRecordData, Serialize or GetRecordSize call run
		// FillRecordData before using the buffer.
		AssignData(data, true);
	}

	protected void AssignData(byte[] data, bool needInfill)
	{
		RecordBytes = data;
		NeedInfill = needInfill;
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		int size = MinimumRecordSize;
		// When the minimum and maximum sizes are equal, the record has a fixed size and it is
		// returned without a rebuild.
		if (size == MaximumRecordSize)
		{
			return size;
		}
		if (NeedInfill)
		{
			// Rebuilds with the requested version and clears NeedInfill, so a following
			// GetRecordData call returns this layout without rebuilding again.
			FillRecordData(version);
			NeedInfill = false;
		}
		return m_iLength;
	}

	public virtual void Dispose()
	{
		// Runs the subclass hook first, then drops the buffer; reads or writes after this find
		// RecordBytes null.
		ReleaseResources();
		RecordBytes = null;
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The base version does nothing; subclasses override it to free their own resources during
	/// Dispose.
	/// </summary>
	protected virtual void ReleaseResources()
	{
	}
}
