/*
 * Holds one spreadsheet binary record as a byte buffer, m_data, with a declared body length
 * m_iLength, and gives derived record types the low-level readers and writers they use to decode
 * and rebuild their fields. Parsing copies raw bytes in through ParseStructure and hands them to
 * OnDataChanged. Saving calls InfillInternalData so the derived class refreshes the buffer, then
 * writes a four-byte code and length header and the first m_iLength bytes, optionally encrypted.
 * The NeedInfill flag ties these steps together: when it is set, reading Data, saving or sizing
 * rebuilds the buffer first. Reflection helpers map fields tagged with FieldLayoutAttribute to
 * offsets, with the map cached per record code.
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
using MellaRio.Core.Spreadsheet.Security;

[CLSCompliant(false)]
internal abstract class SpreadsheetRecordBase : BiffRecordRaw, IDisposable, IRecordStorage
{
	/// <summary>
	/// Raw record body. Only its first m_iLength bytes are saved or compared, and it can be longer
	/// than that after GrowData over-allocates.
	/// </summary>
	protected internal byte[] m_data;

	/// <summary>
	/// Backing field for NeedInfill; when true, the buffer is rebuilt from the fields before it is
	/// next read, saved or sized.
	/// </summary>
	private bool m_bNeedInfill;

	/// <summary>
	/// Derived classes rebuild m_data and m_iLength from their fields here, for the file version
	/// passed in.
	/// </summary>
	public abstract void InfillInternalData(ExcelVersion version);

	/// <summary>
	/// Called after raw bytes are placed in m_data (by ParseStructure and CopyTo) so the derived
	/// class can decode them into its fields.
	/// </summary>
	public abstract void OnDataChanged();

	/// <summary>
	/// Starts with an empty buffer only when the record keeps its raw bytes; otherwise m_data stays
	/// null until something assigns it.
	/// </summary>
	protected SpreadsheetRecordBase()
	{
		if (NeedDataArray)
		{
			m_data = new byte[0];
		}
	}

	/// <summary>
	/// This constructor does not allocate m_data itself.
	/// </summary>
	protected SpreadsheetRecordBase(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	protected SpreadsheetRecordBase(BinaryReader reader, out int itemSize)
		: base(reader, out itemSize)
	{
	}

	/// <summary>
	/// Preallocates a zero-filled buffer of the minimum size, e.g. 8 gives eight zero bytes that
	/// field writers can fill without growing.
	/// </summary>
	protected SpreadsheetRecordBase(int minRecordSize)
		: base(minRecordSize)
	{
		if (minRecordSize < 0)
		{
			throw new ArgumentOutOfRangeException("MinRecordSize");
		}
		m_data = new byte[minRecordSize];
	}

	/// <summary>
	/// Runs Dispose so derived resources are released; Dispose then suppresses any further
	/// finalization.
	/// </summary>
	~SpreadsheetRecordBase()
	{
		Dispose();
	}

	/// <summary>
	/// Reading rebuilds the buffer with the 97-2003 version first when NeedInfill is set; assigning
	/// null is ignored, so m_data keeps its previous array.
	/// </summary>
	public override byte[] Data
	{
		get
		{
			if (NeedInfill)
			{
				InfillInternalData(ExcelVersion.Version97to2003);
			}
			return m_data;
		}
		set
		{
			if (value != null)
			{
				m_data = value;
			}
		}
	}

	public override bool NeedInfill
	{
		get
		{
			return m_bNeedInfill;
		}
		set
		{
			m_bNeedInfill = value;
		}
	}

	/// <summary>
	/// Ignores the provider and forwards to the three-argument overload.
	/// </summary>
	public override int SaveData(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int streamPosition)
	{
		return SaveData(writer, encryptor, streamPosition);
	}

	/// <summary>
	/// Writes a 2-byte code, a 2-byte length and m_iLength body bytes, and returns the total, e.g.
	/// a 10-byte body returns 14. If NeedInfill is set the buffer is rebuilt first; otherwise the
	/// flag is set so the next save or Data read rebuilds it.
	/// </summary>
	public virtual int SaveData(BinaryWriter writer, IEncryptor encryptor, int streamPosition)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("tw");
		}
		if (NeedInfill)
		{
			InfillInternalData(ExcelVersion.Version97to2003);
		}
		else
		{
			NeedInfill = true;
		}
		if (m_iLength < 0)
		{
			throw new ApplicationException("MinRecordSize incorrect for " + TypeCode.ToString());
		}
		writer.Write((ushort)m_iCode);
		writer.Write((ushort)m_iLength);
		// streamPosition now points at the first body byte, which the encryptor receives as its
		// stream offset.
		streamPosition += 4;
		int dataLength = m_data != null ? m_data.Length : 0;
		// The buffer may be longer than m_iLength but not shorter, because exactly m_iLength bytes
		// are written.
		if (dataLength < m_iLength)
		{
			throw new ApplicationException("MinRecordSize incorrect for " + GetType().Name);
		}
		// An empty body writes only the header.
		if (dataLength > 0)
		{
			// Only bytes from StartDecodingOffset up to m_iLength go to the encryptor, with their
			// absolute stream position; e.g. a 20-byte body at position 100 with offset 4 passes
			// 16 bytes starting at 104.
			if (encryptor != null)
			{
				int decodingOffset = StartDecodingOffset;
				encryptor.Encrypt(m_data, decodingOffset, m_iLength - decodingOffset, (long)(streamPosition + decodingOffset));
			}
			writer.Write(m_data, 0, m_iLength);
		}
		return m_iLength + 4;
	}

	/// <summary>
	/// Copies length bytes from the provider at offset into a fresh buffer and sets m_iLength
	/// before OnDataChanged, so the derived decoder sees the complete body.
	/// </summary>
	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		m_data = new byte[length];
		m_iLength = length;
		provider.CopyTo(offset, m_data, 0, length);
		OnDataChanged();
		// Records that do not keep raw bytes drop the buffer after decoding and turn on
		// AutoGrowData, so later writes can grow it again from empty.
		if (!NeedDataArray)
		{
			m_data = new byte[0];
			AutoGrowData = true;
		}
	}

	/// <summary>
	/// Rebuilds the buffer with the 97-2003 version and copies its first m_iLength bytes to the
	/// provider at offset; a zero length copies nothing.
	/// </summary>
	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		if (provider == null)
		{
			throw new ArgumentNullException("tw");
		}
		InfillInternalData(ExcelVersion.Version97to2003);
		if (m_iLength > 0)
		{
			provider.WriteBytes(offset, m_data, 0, m_iLength);
		}
	}

	/// <summary>
	/// Throws unless the span from offset for length bytes lies inside m_data; e.g. with 8 bytes,
	/// offset 6 and length 2 pass, while offset 7 and length 2 fail the sum test. Offset 8 with
	/// length 0 passes, so an empty span at the end is valid.
	/// </summary>
	protected void CheckRange(int offset, int length)
	{
		int dataLength = m_data.Length;
		if (offset < 0 || offset > dataLength)
		{
			throw new ArgumentOutOfRangeException("offset", string.Empty);
		}
		if (length < 0 || length > dataLength)
		{
			throw new ArgumentOutOfRangeException("length", string.Empty);
		}
		if (length + offset > dataLength)
		{
			throw new ArgumentException("Out of data range.", "length");
		}
	}

	/// <summary>
	/// A zero length returns an empty array before any range check, so any offset is accepted then.
	/// </summary>
	protected byte[] ReadBytes(int offset, int length)
	{
		if (length == 0)
		{
			return new byte[0];
		}
		CheckRange(offset, length);
		byte[] array = new byte[length];
		Buffer.BlockCopy(m_data, offset, array, 0, length);
		return array;
	}

	protected byte ReadByte(int offset)
	{
		CheckRange(offset, 1);
		return m_data[offset];
	}

	/// <summary>
	/// Multi-byte reads use BitConverter, so they follow the platform byte order; each reader
	/// checks the full width before reading.
	/// </summary>
	protected ushort ReadUInt16(int offset)
	{
		CheckRange(offset, 2);
		return BitConverter.ToUInt16(m_data, offset);
	}

	protected short ReadInt16(int offset)
	{
		CheckRange(offset, 2);
		return BitConverter.ToInt16(m_data, offset);
	}

	protected int ReadInt32(int offset)
	{
		CheckRange(offset, 4);
		return BitConverter.ToInt32(m_data, offset);
	}

	protected uint ReadUInt32(int offset)
	{
		CheckRange(offset, 4);
		return BitConverter.ToUInt32(m_data, offset);
	}

	protected long ReadInt64(int offset)
	{
		CheckRange(offset, 8);
		return BitConverter.ToInt64(m_data, offset);
	}

	protected ulong ReadUInt64(int offset)
	{
		CheckRange(offset, 8);
		return BitConverter.ToUInt64(m_data, offset);
	}

	protected float ReadSingle(int offset)
	{
		CheckRange(offset, 4);
		return BitConverter.ToSingle(m_data, offset);
	}

	protected double ReadDouble(int offset)
	{
		CheckRange(offset, 8);
		return BitConverter.ToDouble(m_data, offset);
	}

	/// <summary>
	/// Bit 0 is the lowest bit, e.g. byte 0x05 with bitNum 2 returns true.
	/// </summary>
	protected bool ReadBit(int offset, int bitNum)
	{
		if (bitNum < 0 || bitNum > 7)
		{
			throw new ArgumentOutOfRangeException("bitNum", "byte out of range");
		}
		CheckRange(offset, 1);
		return (m_data[offset] & (1 << bitNum)) != 0;
	}

	/// <summary>
	/// Reads a 16-bit character count, then the option byte and characters through ReadChars, and
	/// moves offset past all of them; e.g. three compressed characters at offset 10 leave offset at
	/// 16 (2 + 1 + 3). isCompressed is true when the byte count equals the character count, i.e.
	/// one byte per character.
	/// </summary>
	protected string ReadStringAndAdvance(ref int offset, out bool isCompressed)
	{
		int length = ReadUInt16(offset);
		offset += 2;
		isCompressed = false;
		if (length > 0)
		{
			int byteCount;
			string result = ReadChars(offset, length, out byteCount);
			offset += byteCount + 1;
			isCompressed = (byteCount == length);
			return result;
		}
		// An empty string still skips one byte after the count, as if an option byte followed.
		offset++;
		return string.Empty;
	}

	protected string ReadStringAndAdvance(ref int offset)
	{
		bool isCompressed;
		return ReadStringAndAdvance(ref offset, out isCompressed);
	}

	/// <summary>
	/// The character count comes from the caller instead of the data; zero or less returns empty
	/// without moving offset.
	/// </summary>
	protected string ReadStringAndAdvance(ref int offset, int length)
	{
		if (length <= 0)
		{
			return string.Empty;
		}
		int byteCount;
		string result = ReadChars(offset, length, out byteCount);
		offset += byteCount + 1;
		return result;
	}

	/// <summary>
	/// The 8-bit character count sits at offset, and the option byte and characters follow from the
	/// next byte.
	/// </summary>
	protected string ReadShortString(int offset)
	{
		int length = m_data[offset];
		return ReadChars(offset + 1, length);
	}

	protected string ReadShortString(int offset, out int byteCount)
	{
		int length = m_data[offset];
		return ReadChars(offset + 1, length, out byteCount);
	}

	protected internal string ReadChars(int offset, int length)
	{
		int byteCount;
		return ReadChars(offset, length, out byteCount);
	}

	protected internal string ReadChars(int offset, int length, out int byteCount)
	{
		return ReadChars(offset, length, out byteCount, false);
	}

	/// <summary>
	/// The byte at offset is the option flag: 0 means one Latin byte per character, any other value
	/// two UTF-16 bytes per character. isByteLength makes length a byte count instead of a
	/// character count. byteCount excludes the flag, e.g. flag 1 with length 3 reads 6 bytes from
	/// offset + 1.
	/// </summary>
	protected internal string ReadChars(int offset, int length, out int byteCount, bool isByteLength)
	{
		byte options = m_data[offset];
		int dataSize;
		if (options == 0 || isByteLength)
		{
			dataSize = length;
		}
		else
		{
			dataSize = 2 * length;
		}
		int end = dataSize + offset + 1;
		// The end is checked against m_iLength rather than the buffer size, so bytes beyond the
		// declared record length are never read as text.
		if (end > m_iLength)
		{
			throw new InvalidRecordException(string.Format("FirstRecordOffset incorrect for {0} in {1}", (object)TypeCode, GetType().Name));
		}
		if (options == 0)
		{
			byteCount = length;
			CheckRange(offset + 1, length);
			return BiffRecordRaw.LatinEncoding.GetString(m_data, offset + 1, length);
		}
		byteCount = isByteLength ? length : length * 2;
		CheckRange(offset + 1, byteCount);
		return Encoding.Unicode.GetString(m_data, offset + 1, byteCount);
	}

	/// <summary>
	/// Reads a string whose bytes may be split at the continuation points in breaks. The header is
	/// a 16-bit character count and an option byte (bit 0 UTF-16, bit 2 extended data, bit 3 rich
	/// text), followed by an optional 16-bit run count and 32-bit extended-data size. totalSize
	/// counts header, text bytes, option bytes re-read at breaks, four bytes per formatting run and
	/// the extended data.
	/// </summary>
	protected string ReadContinuedString(int offset, IList<int> breaks, int breakShift, ref int breakIndex, out int totalSize, out byte[] formattingRuns, out byte[] extendedData)
	{
		string result = null;
		int size = 3;
		formattingRuns = null;
		extendedData = null;
		int start = offset;
		ushort charCount = BitConverter.ToUInt16(m_data, start);
		byte options = m_data[start + 2];
		bool isUnicode = (options & 1) == 1;
		bool hasExtendedData = (options & 4) != 0;
		bool hasRichText = (options & 8) != 0;
		int headerSize = 3;
		short runCount = 0;
		int extendedSize = 0;
		if (hasRichText)
		{
			runCount = ReadInt16(start + headerSize);
			headerSize += 2;
			size += 2;
		}
		if (hasExtendedData)
		{
			extendedSize = ReadInt32(start + headerSize);
			headerSize += 4;
			size += 4;
		}
		int position = start + headerSize;
		int charsRead = 0;
		Encoding encoding = isUnicode ? Encoding.Unicode : BiffRecordRaw.LatinEncoding;
		// Example: ten compressed characters with a break after 4 bytes read 4 characters, take a
		// flag byte of 1 there, then read the last 6 characters as 12 UTF-16 bytes, so size is 3 +
		// 4 + 1 + 12 = 20.
		while (charsRead < charCount)
		{
			int bytesLeft = isUnicode ? (charCount - charsRead) * 2 : charCount - charsRead;
			// breakIndex is passed by reference so the search resumes from the last break found.
			int breakPosition = BiffRecordRaw.FindNextBreak(breaks, breakShift, position, ref breakIndex);
			int chunkSize = breakPosition - position;
			if (bytesLeft <= chunkSize)
			{
				string lastPart = encoding.GetString(m_data, position, bytesLeft);
				result = result == null ? lastPart : result + lastPart;
				size += bytesLeft;
				break;
			}
			string chunk = encoding.GetString(m_data, position, chunkSize);
			result = result == null ? chunk : result + chunk;
			charsRead += isUnicode ? chunkSize / 2 : chunkSize;
			// At a break, a byte of 0 or 1 is taken as a fresh option flag that can switch the
			// encoding for the remaining text and is skipped; any other byte is read as text.
			byte nextOptions = m_data[position + chunkSize];
			if (nextOptions == 0 || nextOptions == 1)
			{
				isUnicode = nextOptions == 1;
				encoding = isUnicode ? Encoding.Unicode : BiffRecordRaw.LatinEncoding;
				position++;
				size++;
			}
			position += chunkSize;
			size += chunkSize;
		}
		// Formatting runs are 4 bytes each and follow the text; their position is measured from
		// the original offset.
		if (hasRichText)
		{
			int runsSize = runCount * 4;
			formattingRuns = ReadBytes(offset + size, runsSize);
			size += runsSize;
		}
		if (hasExtendedData)
		{
			extendedData = ReadBytes(offset + size, extendedSize);
			size += extendedSize;
		}
		totalSize = size;
		if (result != null)
		{
			return result;
		}
		return string.Empty;
	}

	/// <summary>
	/// Reads four consecutive 16-bit values in the order first row, last row, first column, last
	/// column; WriteAddress uses the same order.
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
	/// Columns become X and rows become Y, e.g. rows 1..3 and columns 2..5 give Left 2, Top 1,
	/// Right 5, Bottom 3.
	/// </summary>
	protected Rectangle ReadRectangle(int offset)
	{
		int firstRow = ReadUInt16(offset);
		int lastRow = ReadUInt16(offset + 2);
		int firstCol = ReadUInt16(offset + 4);
		int lastCol = ReadUInt16(offset + 6);
		return Rectangle.FromLTRB(firstCol, firstRow, lastCol, lastRow);
	}

	/// <summary>
	/// Does nothing when the span already fits; otherwise allocates offset * 2 + count + 16 bytes,
	/// capped at MaximumMemorySize, and copies the old contents, e.g. writing 4 bytes at offset 10
	/// into an empty buffer allocates 40 bytes. If the cap is not above the current length, the
	/// buffer is left as it is.
	/// </summary>
	protected void GrowData(int offset, int count)
	{
		if (m_data != null && offset + count <= m_data.Length)
		{
			return;
		}
		int oldLength = m_data == null ? 0 : m_data.Length;
		int newLength = Math.Min(offset * 2 + count + 16, MaximumMemorySize);
		if (newLength <= oldLength)
		{
			return;
		}
		byte[] array = new byte[newLength];
		if (oldLength > 0)
		{
			Buffer.BlockCopy(m_data, 0, array, 0, oldLength);
		}
		m_data = array;
	}

	/// <summary>
	/// Replaces the buffer with a zero-padded copy of length bytes unless the current buffer is
	/// strictly longer than length.
	/// </summary>
	protected internal void EnsureLength(int length)
	{
		if (m_data.Length > length)
		{
			return;
		}
		byte[] array = new byte[length];
		Buffer.BlockCopy(m_data, 0, array, 0, m_data.Length);
		m_data = array;
	}

	/// <summary>
	/// Validates the source span, then either grows the buffer when AutoGrowData is on or throws if
	/// the target span would pass the end of m_data.
	/// </summary>
	protected internal void WriteBytes(int offset, byte[] value, int start, int count)
	{
		if (value == null)
		{
			throw new ArgumentNullException("data");
		}
		if (start < 0)
		{
			throw new ArgumentOutOfRangeException("iFrom", string.Empty);
		}
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException("count", string.Empty);
		}
		if (start + count > value.Length)
		{
			throw new ArgumentOutOfRangeException("count", string.Empty);
		}
		if (AutoGrowData)
		{
			GrowData(offset, count);
		}
		else if (offset + count > m_data.Length)
		{
			throw new ArgumentOutOfRangeException("targetFrom", string.Empty);
		}
		Buffer.BlockCopy(value, start, m_data, offset, count);
	}

	protected internal void WriteBytes(int offset, byte[] value)
	{
		WriteBytes(offset, value, 0, value.Length);
	}

	/// <summary>
	/// With AutoGrowData off, this writer and the UInt16, Int32 and bit writers do no explicit
	/// range check, so an out-of-range offset surfaces as the array's own exception.
	/// </summary>
	protected internal void WriteByte(int offset, byte value)
	{
		if (AutoGrowData)
		{
			GrowData(offset, 1);
		}
		m_data[offset] = value;
	}

	/// <summary>
	/// Builds count copies of value and writes them through WriteBytes, so the usual range and
	/// growth rules apply; count 0 writes nothing.
	/// </summary>
	protected internal void WriteByte(int offset, byte value, int count)
	{
		byte[] data = new byte[count];
		for (int i = 0; i < count; i++)
		{
			data[i] = value;
		}
		WriteBytes(offset, data, 0, count);
	}

	/// <summary>
	/// Writes the low byte first, e.g. 0x1234 becomes 0x34 then 0x12.
	/// </summary>
	protected internal void WriteUInt16(int offset, ushort value)
	{
		if (AutoGrowData)
		{
			GrowData(offset, 2);
		}
		byte low = (byte)(value & 0xFF);
		byte high = (byte)((value >> 8) & 0xFF);
		m_data[offset] = low;
		m_data[offset + 1] = high;
	}

	protected internal void WriteInt16(int offset, short value)
	{
		WriteBytes(offset, BitConverter.GetBytes(value), 0, 2);
	}

	protected internal void WriteInt32(int offset, int value)
	{
		if (AutoGrowData)
		{
			GrowData(offset, 4);
		}
		Buffer.BlockCopy(BitConverter.GetBytes(value), 0, m_data, offset, 4);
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

	/// <summary>
	/// Sets or clears one bit and leaves the other seven unchanged.
	/// </summary>
	protected internal void WriteBit(int offset, bool value, int bitNum)
	{
		if (bitNum < 0 || bitNum > 7)
		{
			throw new ArgumentOutOfRangeException("bitNum", "bitNum out of range 0..7");
		}
		if (AutoGrowData)
		{
			GrowData(offset, 1);
		}
		if (value)
		{
			m_data[offset] |= (byte)(1 << bitNum);
		}
		else
		{
			m_data[offset] &= (byte)~(1 << bitNum);
		}
	}

	/// <summary>
	/// Writes an option byte (0 for ASCII, 1 for UTF-16) and the encoded text with no length
	/// prefix, advancing offset past both; null or empty writes nothing and leaves offset
	/// unchanged.
	/// </summary>
	protected internal void WriteFlaggedString(ref int offset, string value, bool isCompressed)
	{
		if (value == null || value.Length == 0)
		{
			return;
		}
		Encoding encoding = isCompressed ? Encoding.ASCII : Encoding.Unicode;
		byte[] bytes = encoding.GetBytes(value);
		byte options = (byte)(isCompressed ? 0 : 1);
		WriteByte(offset, options);
		WriteBytes(offset + 1, bytes, 0, bytes.Length);
		offset += bytes.Length + 1;
	}

	/// <summary>
	/// Text with only characters 0..127, including null or empty, is written with flag 0 and one
	/// byte per character; other text is written as UTF-16 with flag 1. Returns bytes written, e.g.
	/// "ab" gives 3 and "é" gives 3.
	/// </summary>
	protected internal int WriteStringAuto(int offset, string value)
	{
		if (IsCompressible(value))
		{
			return WriteStringWithOptions(offset, value, true, true);
		}
		return WriteCompressedString(offset, value);
	}

	/// <summary>
	/// Null and empty strings count as compressible.
	/// </summary>
	internal static bool IsCompressible(string value)
	{
		int length = value != null ? value.Length : 0;
		for (int i = 0; i < length; i++)
		{
			if (value[i] > 127)
			{
				return false;
			}
		}
		return true;
	}

	protected internal int WriteCompressedString(int offset, string value)
	{
		return WriteStringWithOptions(offset, value, false, false);
	}

	/// <summary>
	/// Writes an option byte and the encoded text with no length prefix and returns the byte count,
	/// e.g. UTF-16 "abc" returns 7. For null or empty text it writes one zero flag byte when
	/// writeEmptyFlag is set, and nothing otherwise.
	/// </summary>
	protected internal int WriteStringWithOptions(int offset, string value, bool writeEmptyFlag, bool compress)
	{
		if (value == null || value.Length == 0)
		{
			if (!writeEmptyFlag)
			{
				return 0;
			}
			WriteByte(offset, (byte)0);
			return 1;
		}
		Encoding encoding = compress ? Encoding.ASCII : Encoding.Unicode;
		byte[] bytes = encoding.GetBytes(value);
		byte options = (byte)(compress ? 0 : 1);
		WriteByte(offset, options);
		WriteBytes(offset + 1, bytes, 0, bytes.Length);
		return bytes.Length + 1;
	}

	/// <summary>
	/// Prefixes an 8-bit character count and writes the text as UTF-16, e.g. "ab" writes 2, 1 and
	/// four bytes and returns 6; the count is cast to a byte, so it keeps only the low 8 bits.
	/// </summary>
	protected internal int WriteString8(int offset, string value)
	{
		WriteByte(offset, (byte)value.Length);
		return WriteCompressedString(offset + 1, value) + 1;
	}

	/// <summary>
	/// Null is written as a zero count with no flag byte and returns 2.
	/// </summary>
	protected internal int WriteString16(int offset, string value)
	{
		int length = value != null ? value.Length : 0;
		WriteUInt16(offset, (ushort)length);
		return 2 + WriteCompressedString(offset + 2, value);
	}

	protected internal int WriteString16WithOptions(int offset, string value, bool writeEmptyFlag, bool compress)
	{
		WriteUInt16(offset, (ushort)value.Length);
		return 2 + WriteStringWithOptions(offset + 2, value, writeEmptyFlag, compress);
	}

	/// <summary>
	/// offset ends past the count, flag and text; an empty string leaves it just past the count.
	/// </summary>
	protected internal void WriteString16Flagged(ref int offset, string value)
	{
		WriteUInt16(offset, (ushort)value.Length);
		offset += 2;
		WriteFlaggedString(ref offset, value, false);
	}

	protected internal void WriteString16Flagged(ref int offset, string value, bool isCompressed)
	{
		WriteUInt16(offset, (ushort)value.Length);
		offset += 2;
		WriteFlaggedString(ref offset, value, isCompressed);
	}

	/// <summary>
	/// The casts to ushort keep only the low 16 bits of each value.
	/// </summary>
	protected internal void WriteAddress(int offset, TAddr address)
	{
		WriteUInt16(offset, (ushort)address.FirstRow);
		WriteUInt16(offset + 2, (ushort)address.LastRow);
		WriteUInt16(offset + 4, (ushort)address.FirstCol);
		WriteUInt16(offset + 6, (ushort)address.LastCol);
	}

	/// <summary>
	/// Writes Top, Bottom, Left, Right, which are the values ReadRectangle passed to FromLTRB, so a
	/// read and write round trip keeps the stored numbers.
	/// </summary>
	protected internal void WriteRectangle(int offset, Rectangle rectangle)
	{
		WriteUInt16(offset, (ushort)rectangle.Top);
		WriteUInt16(offset + 2, (ushort)rectangle.Bottom);
		WriteUInt16(offset + 4, (ushort)rectangle.Left);
		WriteUInt16(offset + 6, (ushort)rectangle.Right);
	}

	/// <summary>
	/// Collects the non-public instance fields carrying FieldLayoutAttribute, ordered by
	/// FieldOrderComparer, and caches the list in FieldMapCache by record code, so reflection runs
	/// once per code. Classes sharing a code share one map. Two attributes the comparer rates equal
	/// make Add throw.
	/// </summary>
	protected SortedList<FieldLayoutAttribute, FieldInfo> GetFieldMap()
	{
		SortedList<FieldLayoutAttribute, FieldInfo> sortedList;
		if (BiffRecordRaw.FieldMapCache.TryGetValue(m_iCode, out sortedList))
		{
			return sortedList;
		}
		Type type = GetType();
		FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
		sortedList = new SortedList<FieldLayoutAttribute, FieldInfo>(new FieldOrderComparer());
		for (int i = 0; i < fields.Length; i++)
		{
			FieldInfo fieldInfo = fields[i];
			object[] customAttributes = fieldInfo.GetCustomAttributes(typeof(FieldLayoutAttribute), true);
			if (customAttributes.Length > 0)
			{
				sortedList.Add((FieldLayoutAttribute)customAttributes[0], fieldInfo);
			}
		}
		BiffRecordRaw.FieldMapCache[m_iCode] = sortedList;
		return sortedList;
	}

	/// <summary>
	/// Reads each mapped field from m_data in layout order and assigns it by reflection; the
	/// value's runtime type must fit the field, e.g. a 2-byte unsigned layout yields a ushort.
	/// </summary>
	protected void LoadFields()
	{
		SortedList<FieldLayoutAttribute, FieldInfo> sortedList = GetFieldMap();
		Debug.IndentLevel = 1;
		IList<FieldLayoutAttribute> keys = sortedList.Keys;
		IList<FieldInfo> values = sortedList.Values;
		for (int i = 0; i < sortedList.Count; i++)
		{
			values[i].SetValue(this, GetFieldValue(keys[i]));
		}
		Debug.IndentLevel = 0;
	}

	/// <summary>
	/// For bit layouts the size holds the bit number, not a byte width. Unicode string layouts read
	/// an option byte after the count, while Ansi layouts read Latin bytes straight after it. Any
	/// other size than 1, 2, 4 or 8 throws.
	/// </summary>
	protected object GetFieldValue(FieldLayoutAttribute attribute)
	{
		int offset = attribute.GetOffset();
		if (attribute.IsBit())
		{
			return ReadBit(attribute.GetOffset(), attribute.GetSize());
		}
		if (attribute.IsString8())
		{
			byte length = m_data[attribute.GetOffset()];
			return ReadChars(attribute.GetOffset() + 1, (int)length);
		}
		if (attribute.IsString16())
		{
			ushort length = ReadUInt16(attribute.GetOffset());
			if (length > 0)
			{
				return ReadChars(attribute.GetOffset() + 2, (int)length);
			}
			return string.Empty;
		}
		if (attribute.IsAnsiString8())
		{
			byte length = m_data[attribute.GetOffset()];
			int end = attribute.GetOffset() + length;
			if (end > m_data.Length)
			{
				throw new InvalidRecordException("DataType.GetValue: wrong argument");
			}
			if (length == 0)
			{
				return string.Empty;
			}
			return BiffRecordRaw.LatinEncoding.GetString(ReadBytes(attribute.GetOffset() + 1, length), 0, (int)length);
		}
		if (attribute.IsAnsiString16())
		{
			ushort length = ReadUInt16(attribute.GetOffset());
			int end = attribute.GetOffset() + length + 2;
			if (end > m_data.Length)
			{
				throw new InvalidRecordException("DataType.GetValue: wrong argument");
			}
			if (length == 0)
			{
				return string.Empty;
			}
			return BiffRecordRaw.LatinEncoding.GetString(ReadBytes(attribute.GetOffset() + 2, length), 0, (int)length);
		}
		switch (attribute.GetSize())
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
		throw new ApplicationException("DataType.GetValue: unknown DataType " + TypeCode + " " + RecordCode);
	}

	/// <summary>
	/// Writes each mapped field back into m_data with growth forced on and returns the furthest
	/// byte reached, e.g. a 4-byte field at 0 and a 2-byte one at 6 give 8. Bit fields return 0, so
	/// they add only their offset. The earlier AutoGrowData setting is then restored.
	/// </summary>
	protected int GetSerializedSize()
	{
		SortedList<FieldLayoutAttribute, FieldInfo> sortedList = GetFieldMap();
		bool autoGrowData = AutoGrowData;
		AutoGrowData = true;
		int size = 0;
		IList<FieldLayoutAttribute> keys = sortedList.Keys;
		IList<FieldInfo> values = sortedList.Values;
		for (int i = 0; i < sortedList.Count; i++)
		{
			FieldLayoutAttribute key = keys[i];
			object value = values[i].GetValue(this);
			int fieldSize = SetFieldValue(key, value);
			size = Math.Max(size, key.GetOffset() + fieldSize);
		}
		AutoGrowData = autoGrowData;
		return size;
	}

	/// <summary>
	/// Returns the bytes written. Unicode layouts write a count, flag byte 1 and UTF-16 text, e.g.
	/// String8 "ab" returns 6, and an empty String16 returns 2 with no flag. value must unbox to
	/// exactly the cast type.
	/// </summary>
	protected int SetFieldValue(FieldLayoutAttribute attribute, object value)
	{
		int size = 0;
		int offset = attribute.GetOffset();
		if (attribute.IsAnsiString8())
		{
			byte[] bytes = BiffRecordRaw.LatinEncoding.GetBytes((string)value);
			WriteByte(offset, (byte)bytes.Length);
			WriteBytes(offset + 1, bytes, 0, bytes.Length);
			return 1 + bytes.Length;
		}
		if (attribute.IsAnsiString16())
		{
			byte[] bytes = BiffRecordRaw.LatinEncoding.GetBytes((string)value);
			WriteUInt16(offset, (ushort)bytes.Length);
			WriteBytes(offset + 2, bytes, 0, bytes.Length);
			return 2 + bytes.Length;
		}
		if (attribute.IsString8())
		{
			string text = (string)value;
			byte[] bytes = Encoding.Unicode.GetBytes(text);
			WriteByte(offset, (byte)text.Length);
			WriteByte(offset + 1, (byte)1);
			WriteBytes(offset + 2, bytes, 0, bytes.Length);
			return 2 + bytes.Length;
		}
		if (attribute.IsString16())
		{
			string text = (string)value;
			int length = text != null ? text.Length : 0;
			WriteUInt16(offset, (ushort)length);
			size = 2;
			if (length > 0)
			{
				byte[] bytes = Encoding.Unicode.GetBytes(text);
				WriteByte(offset + 2, (byte)1);
				WriteBytes(offset + 3, bytes, 0, bytes.Length);
				size = 3 + bytes.Length;
			}
			return size;
		}
		if (attribute.IsBit())
		{
			WriteBit(offset, (bool)value, attribute.GetSize());
			return size;
		}
		switch (attribute.GetSize())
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
		return attribute.GetSize();
	}

	public override void ClearData()
	{
		m_data = new byte[0];
	}

	/// <summary>
	/// Both records rebuild their buffers for the 2007 version before comparing, so equality
	/// follows current field values; only the first m_iLength bytes are compared, and a record of
	/// another class returns false.
	/// </summary>
	public override bool IsEqual(BiffRecordRaw record)
	{
		SpreadsheetRecordBase other = record as SpreadsheetRecordBase;
		if (other == null)
		{
			return false;
		}
		InfillInternalData(ExcelVersion.Version2007);
		other.InfillInternalData(ExcelVersion.Version2007);
		if (m_iLength != other.m_iLength)
		{
			return false;
		}
		for (int i = 0; i < m_iLength; i++)
		{
			if (m_data[i] != other.m_data[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Rebuilds this buffer, gives the target a fresh copy of the first Length bytes and its
	/// length, then lets the target decode them through OnDataChanged.
	/// </summary>
	public override void CopyTo(BiffRecordRaw record)
	{
		if (RecordCode != record.RecordCode)
		{
			throw new ArgumentException("Record codes are different.");
		}
		SpreadsheetRecordBase target = record as SpreadsheetRecordBase;
		InfillInternalData(ExcelVersion.Version2007);
		target.m_data = new byte[Length];
		Array.Copy(m_data, 0, target.m_data, 0, Length);
		target.m_iLength = m_iLength;
		target.OnDataChanged();
	}

	/// <summary>
	/// Stores the given array itself, not a copy, and by default marks the record for rebuild.
	/// </summary>
	protected internal void LoadData(byte[] data)
	{
		LoadData(data, true);
	}

	protected void LoadData(byte[] data, bool needInfill)
	{
		m_data = data;
		NeedInfill = needInfill;
	}

	/// <summary>
	/// Fixed-size records, whose minimum equals their maximum, return that size without rebuilding;
	/// others rebuild once if flagged, clear the flag and return m_iLength.
	/// </summary>
	public override int GetRecordSize(ExcelVersion version)
	{
		int minimumSize = MinimumRecordSize;
		if (minimumSize == MaximumRecordSize)
		{
			return minimumSize;
		}
		if (NeedInfill)
		{
			InfillInternalData(version);
			NeedInfill = false;
		}
		return m_iLength;
	}

	/// <summary>
	/// Lets derived classes release resources first, then drops the buffer; a second call runs
	/// DisposeResources again.
	/// </summary>
	public virtual void Dispose()
	{
		DisposeResources();
		m_data = null;
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Hook for derived classes; the base releases nothing.
	/// </summary>
	protected virtual void DisposeResources()
	{
	}
}
