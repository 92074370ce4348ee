/*
 * Keeps one record's body in the Data byte array and gives subclasses readers and writers over it.
 * When a record is parsed, its bytes are copied from a DataProvider into Data and OnDataChanged
 * lets the subclass decode them. When it is saved, FillData re-encodes the subclass's fields into
 * Data and m_iLength, then the code writes a 4-byte header and the body, optionally encrypted. The
 * NeedInfill flag decides when FillData must run, and AutoGrowData lets writes enlarge Data. A
 * reflection path maps fields tagged with FieldLayoutAttribute: GetFieldMap builds that map once
 * per record code, SetFieldValues reads the fields from Data, and ComputeSize writes them back and
 * measures the result.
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

/// <summary>
/// Base for records whose body lives in Data. Subclasses implement FillData, which encodes their
/// fields into Data and m_iLength, and OnDataChanged, which decodes their fields after Data is
/// replaced.
/// </summary>
[CLSCompliant(false)]
internal abstract class RawDataRecord : BiffRecordRaw, IDisposable, IRecordStorage
{
	/// <summary>
	/// Record body bytes. The array may be longer than m_iLength after EnsureCapacity grows it, and
	/// only the first m_iLength bytes are written or compared.
	/// </summary>
	protected internal byte[] Data;

	/// <summary>
	/// Backing store for NeedInfill. When true, Data must be rebuilt by FillData before its bytes
	/// are used.
	/// </summary>
	private bool m_bNeedInfill;

	public abstract void FillData(ExcelVersion version);

	public abstract void OnDataChanged();

	/// <summary>
	/// An empty array rather than null keeps Data.Length-based helpers such as CheckRange usable
	/// before the first write.
	/// </summary>
	protected RawDataRecord()
	{
		if (NeedDataArray)
		{
			Data = new byte[0];
		}
	}

	protected RawDataRecord(Stream stream, out int iNewPos)
		: base(stream, out iNewPos)
	{ }

	protected RawDataRecord(BinaryReader reader, out int iNewPos)
		: base(reader, out iNewPos)
	{ }

	protected RawDataRecord(int iInitLen)
		: base(iInitLen)
	{
		// Negative lengths are rejected. Zero gives an empty but non-null Data.
		if (iInitLen < 0)
			throw new ArgumentOutOfRangeException("iInitLen", "iInitLen < 0");

		Data = new byte[iInitLen];
	}

	#region Destructors

	/// <summary>
	/// Routes to Dispose, so ReleaseManagedState runs and Data is released even when Dispose was
	/// never called.
	/// </summary>
	~RawDataRecord()
	{
		Dispose();
	}

	#endregion

	public override byte[] RecordBytes
	{
		get
		{
			// The getter re-encodes when flagged but does not clear NeedInfill itself.
			if (NeedInfill)
			{
				FillData(ExcelVersion.Version97to2003);
			}

			return Data;
		}
		set
		{
			// A null assignment is ignored, and Data keeps its previous bytes.
			if (value != null)
			{
				Data = value;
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

	public override int WriteData(BinaryWriter writer, DataProvider prov, IEncryptor encryptor, int iPos)
	{
		// The DataProvider is not used here because the body is taken from Data.
		return WriteData(writer, encryptor, iPos);
	}

	public virtual int WriteData(BinaryWriter writer, IEncryptor encryptor, int iPos)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		// Refills when flagged. Otherwise it sets the flag so that the next write rebuilds Data,
		// while this write uses Data as it stands.
		if (NeedInfill)
		{
			FillData(ExcelVersion.Version97to2003);
		}
		else
		{
			NeedInfill = true;
		}

		if (m_iLength < 0)
			throw new ApplicationException("" + TypeCode);

		// The header is the record code and then the body length, each 16 bits. iPos moves past
		// these 4 bytes, so encryption positions refer to where the body sits in the stream.
		writer.Write((ushort)m_iCode);
		writer.Write((ushort)m_iLength);
		iPos += 4;

		int iDataLength = (Data != null) ? Data.Length : 0;

		// Data must hold at least m_iLength bytes. A shorter array means the body was never
		// filled.
		if (iDataLength < m_iLength)
			throw new ApplicationException("Cannot save record of uninitialized copy by interface: " + GetType().Name);

		if (iDataLength > 0)
		{
			if (encryptor != null)
			{
				// Bytes before StartDecodingOffset are not passed to the encryptor. For a record
				// starting at 100, iPos is 104 after the header, and an offset of 4 encrypts from
				// Data[4] with stream position 108.
				int iEncryptIndex = StartDecodingOffset;

				encryptor.Encrypt(Data, iEncryptIndex, m_iLength - iEncryptIndex, (long)(iPos + iEncryptIndex));
			}

			writer.Write(Data, 0, m_iLength);
		}

		// The count includes the header, so a 10-byte body returns 14.
		return m_iLength + 4;
	}

	public override void ParseStructure(DataProvider provider, int iPos, int length, ExcelVersion version)
	{
		// Data is sized to exactly the body, so m_iLength and Data.Length agree when OnDataChanged
		// decodes it.
		Data = new byte[length];
		m_iLength = length;
		provider.CopyTo(iPos, Data, 0, length);
		OnDataChanged();

		// Subclasses that keep decoded fields instead of raw bytes drop the array here.
		// AutoGrowData lets later writes rebuild it from empty.
		if (!NeedDataArray)
		{
			Data = new byte[0];
			AutoGrowData = true;
		}
	}

	public override void InfillInternalData(DataProvider prov, int iPos, ExcelVersion version)
	{
		if (prov == null)
			throw new ArgumentNullException("prov");

		// Encodes in the 97-2003 form whatever version is passed, then writes m_iLength bytes back
		// into the provider at iPos.
		FillData(ExcelVersion.Version97to2003);

		if (m_iLength > 0)
		{
			prov.WriteBytes(iPos, Data, 0, m_iLength);
		}
	}

	/// <summary>
	/// The offset and the length must each lie in 0..Length, and their sum must not pass the end.
	/// With Length 10, offset 8 and length 4 sum to 12 and throw ArgumentException. An offset equal
	/// to Length passes only with length 0.
	/// </summary>
	protected void CheckRange(int iOffset, int iLen)
	{
		int iDataLength = Data.Length;

		if (iOffset < 0 || iOffset > iDataLength)
			throw new ArgumentOutOfRangeException("iOffset", "");

		if (iLen < 0 || iLen > iDataLength)
			throw new ArgumentOutOfRangeException("iLen", "");

		if (iOffset + iLen > iDataLength)
			throw new ArgumentException("Length of data is not big enough", "iLen");
	}

	protected byte[] ReadBytes(int iOffset, int iCount)
	{
		// A zero count returns an empty array without any range check, even for an offset outside
		// Data.
		if (iCount == 0)
		{
			return new byte[0];
		}

		CheckRange(iOffset, iCount);

		byte[] bytRes = new byte[iCount];

		Buffer.BlockCopy(Data, iOffset, bytRes, 0, iCount);

		return bytRes;
	}

	protected byte ReadByte(int iOffset)
	{
		CheckRange(iOffset, 1);

		return Data[iOffset];
	}

	protected ushort ReadUInt16(int iOffset)
	{
		CheckRange(iOffset, 2);

		// The BitConverter-based readers take values in the machine's byte order.
		return BitConverter.ToUInt16(Data, iOffset);
	}

	protected short ReadInt16(int iOffset)
	{
		CheckRange(iOffset, 2);

		return BitConverter.ToInt16(Data, iOffset);
	}

	protected int ReadInt32(int iOffset)
	{
		CheckRange(iOffset, 4);

		return BitConverter.ToInt32(Data, iOffset);
	}

	protected uint ReadUInt32(int iOffset)
	{
		CheckRange(iOffset, 4);

		return BitConverter.ToUInt32(Data, iOffset);
	}

	protected long ReadInt64(int iOffset)
	{
		CheckRange(iOffset, 8);

		return BitConverter.ToInt64(Data, iOffset);
	}

	protected ulong ReadUInt64(int iOffset)
	{
		CheckRange(iOffset, 8);

		return BitConverter.ToUInt64(Data, iOffset);
	}

	protected float ReadSingle(int iOffset)
	{
		CheckRange(iOffset, 4);

		return BitConverter.ToSingle(Data, iOffset);
	}

	protected double ReadDouble(int iOffset)
	{
		CheckRange(iOffset, 8);

		return BitConverter.ToDouble(Data, iOffset);
	}

	protected bool ReadBit(int iOffset, int iZeroBased)
	{
		// Bit 0 is the least significant bit. A byte of 0x05 gives true for bits 0 and 2.
		if (iZeroBased < 0 || iZeroBased > 7)
			throw new ArgumentOutOfRangeException("iZeroBased", "");

		CheckRange(iOffset, 1);

		return (Data[iOffset] & (1 << iZeroBased)) != 0;
	}

	/// <summary>
	/// Expects a 16-bit character count, then a flag byte, then the characters. iOffset ends past
	/// the whole string, and bCompressed is true when each character took one byte. Three Latin
	/// characters advance iOffset by 2 + 3 + 1 = 6. An empty string still advances it by 3.
	/// </summary>
	protected string ReadString(ref int iOffset, out bool bCompressed)
	{
		int iCharCount = ReadUInt16(iOffset);

		iOffset += 2;
		bCompressed = false;

		if (iCharCount > 0)
		{
			int iByteCount;

			string strResult = ReadChars(iOffset, iCharCount, out iByteCount);

			iOffset += iByteCount + 1;
			bCompressed = (iByteCount == iCharCount);

			return strResult;
		}

		iOffset += 1;

		return string.Empty;
	}

	protected string ReadString(ref int iOffset)
	{
		bool bCompressed;

		return ReadString(ref iOffset, out bCompressed);
	}

	/// <summary>
	/// The caller supplies the count, so iOffset starts at the flag byte and moves past the flag
	/// and the characters. A count of zero leaves iOffset unchanged.
	/// </summary>
	protected string ReadString(ref int iOffset, int iCharCount)
	{
		if (iCharCount > 0)
		{
			int iByteCount;

			string strResult = ReadChars(iOffset, iCharCount, out iByteCount);

			iOffset += iByteCount + 1;

			return strResult;
		}

		return string.Empty;
	}

	/// <summary>
	/// A one-byte count at iOffset, then the flag byte and characters, which ReadChars decodes.
	/// </summary>
	protected string ReadShortString(int iOffset)
	{
		int iCharCount = Data[iOffset];

		return ReadChars(iOffset + 1, iCharCount);
	}

	protected string ReadShortString(int iOffset, out int iNewOffset)
	{
		int iCharCount = Data[iOffset];

		return ReadChars(iOffset + 1, iCharCount, out iNewOffset);
	}

	protected internal string ReadChars(int iOffset, int iLength)
	{
		int iNewOffset;

		return ReadChars(iOffset, iLength, out iNewOffset);
	}

	protected internal string ReadChars(int iOffset, int iLength, out int iNewOffset)
	{
		return ReadChars(iOffset, iLength, out iNewOffset, false);
	}

	/// <summary>
	/// Flag 0 means one LatinEncoding byte per character, and any other flag means UTF-16. With
	/// bLengthInBytes, iLength counts bytes rather than characters. iNewOffset receives the number
	/// of character bytes, not counting the flag. Example: flag 1 and iLength 3 at iOffset 10 need
	/// bytes 11..16, so iEnd is 17 and must not exceed m_iLength.
	/// </summary>
	protected internal string ReadChars(int iOffset, int iLength, out int iNewOffset, bool bLengthInBytes)
	{
		byte btFlag = Data[iOffset];

		int iEnd = (btFlag == 0 || bLengthInBytes) ? iLength : 2 * iLength;
		iEnd += iOffset + 1;

		// Checked against the body length m_iLength, before CheckRange tests the array bounds.
		if (iEnd > m_iLength)
			throw new RecordFormatException(string.Format("", TypeCode));

		if (btFlag == 0)
		{
			iNewOffset = iLength;
			CheckRange(iOffset + 1, iLength);

			return LatinEncoding.GetString(Data, iOffset + 1, iLength);
		}

		iNewOffset = bLengthInBytes ? iLength : iLength * 2;
		CheckRange(iOffset + 1, iNewOffset);

		return Encoding.Unicode.GetString(Data, iOffset + 1, iNewOffset);
	}

	/// <summary>
	/// Reads a string whose bytes may be split by breaks. FindNextBreak gives a position in Data
	/// that ends the current part, and iBreakIndex carries its search state between calls.
	/// iFullLength returns the bytes consumed from iOffset, and the rich-text and extended blocks
	/// come back as raw arrays.
	/// </summary>
	protected string ReadContinuedString(int iOffset, IList<int> breaks, int iCount, ref int iBreakIndex, out int iFullLength, out byte[] arrRichText, out byte[] arrExtended)
	{
		string strResult = null;
		// iLength first counts the header: 2 bytes for the count and 1 for the options. It adds 2
		// for a run count and 4 for an extension size when those options are set.
		int iLength = 3;

		arrRichText = null;
		arrExtended = null;

		ushort iCharCount = BitConverter.ToUInt16(Data, iOffset);
		byte btOptions = Data[iOffset + 2];

		// Option bit 0x1 selects UTF-16. Bit 0x8 adds a 16-bit run count and bit 0x4 adds a 32-bit
		// extension size, read in that order after the options byte.
		bool bUnicode = (btOptions & 0x1) == 0x1;
		bool bExtString = (btOptions & 0x4) != 0;
		bool bRichString = (btOptions & 0x8) != 0;

		int iHeaderSize = 3;
		short iRunCount = 0;
		int iExtSize = 0;

		if (bRichString)
		{
			iRunCount = ReadInt16(iOffset + iHeaderSize);
			iHeaderSize += 2;
			iLength += 2;
		}

		if (bExtString)
		{
			iExtSize = ReadInt32(iOffset + iHeaderSize);
			iHeaderSize += 4;
			iLength += 4;
		}

		int iPos = iOffset + iHeaderSize;
		int iCharsRead = 0;
		Encoding encoding = bUnicode ? Encoding.Unicode : LatinEncoding;

		while (iCharsRead < iCharCount)
		{
			// These are the bytes still needed for the remaining characters. If they fit before
			// the next break, the string ends in this part.
			int iBytesLeft = bUnicode ? (iCharCount - iCharsRead) * 2 : iCharCount - iCharsRead;
			int iBreak = FindNextBreak(breaks, iCount, iPos, ref iBreakIndex);
			int iPartSize = iBreak - iPos;

			if (iBytesLeft <= iPartSize)
			{
				string strLast = encoding.GetString(Data, iPos, iBytesLeft);

				strResult = (strResult == null) ? strLast : strResult + strLast;
				iLength += iBytesLeft;
				break;
			}

			string strPart = encoding.GetString(Data, iPos, iPartSize);

			strResult = (strResult == null) ? strPart : strResult + strPart;
			iCharsRead += bUnicode ? iPartSize / 2 : iPartSize;

			// At a break, a following byte of 0 or 1 resets the encoding and is skipped. Example:
			// 5 Latin characters with a break after 3 read 3 bytes, see flag 1, skip it, and then
			// read the last 2 characters as 4 UTF-16 bytes, for an iLength of 3 + 3 + 1 + 4 = 11.
			byte btFlag = Data[iPos + iPartSize];

			if (btFlag == 0 || btFlag == 1)
			{
				bUnicode = (btFlag == 1);
				encoding = bUnicode ? Encoding.Unicode : LatinEncoding;
				iPos++;
				iLength++;
			}

			iPos += iPartSize;
			iLength += iPartSize;
		}

		if (bRichString)
		{
			// Each rich-text run takes 4 bytes and is read after the characters. The extended data
			// follows the runs.
			int iRichSize = iRunCount * 4;

			arrRichText = ReadBytes(iOffset + iLength, iRichSize);
			iLength += iRichSize;
		}

		if (bExtString)
		{
			arrExtended = ReadBytes(iOffset + iLength, iExtSize);
			iLength += iExtSize;
		}

		// A plain 3-byte Latin string with no break gives 3 header bytes + 3 = 6.
		iFullLength = iLength;

		return strResult ?? string.Empty;
	}

	/// <summary>
	/// Four consecutive 16-bit values: first row, last row, first column and last column.
	/// </summary>
	protected TAddr ReadAddress(int iOffset)
	{
		TAddr addr = new TAddr();

		addr.FirstRow = ReadUInt16(iOffset);
		addr.LastRow = ReadUInt16(iOffset + 2);
		addr.FirstCol = ReadUInt16(iOffset + 4);
		addr.LastCol = ReadUInt16(iOffset + 6);

		return addr;
	}

	/// <summary>
	/// The stored order is top, bottom, left, right, and FromLTRB rearranges them.
	/// </summary>
	protected Rectangle ReadRectangle(int iOffset)
	{
		int nTop = ReadUInt16(iOffset);
		int nBottom = ReadUInt16(iOffset + 2);
		int nLeft = ReadUInt16(iOffset + 4);
		int nRight = ReadUInt16(iOffset + 6);

		return Rectangle.FromLTRB(nLeft, nTop, nRight, nBottom);
	}

	/// <summary>
	/// Grows Data to twice the write position plus iSize plus 16, capped at MaximumMemorySize, and
	/// keeps the old bytes. Example: with Length 8, iPos 10 and iSize 4, min(40, cap) makes Data 40
	/// bytes. If the capped size is not above the old length, nothing changes.
	/// </summary>
	protected void EnsureCapacity(int iPos, int iSize)
	{
		if (Data != null && iPos + iSize <= Data.Length)
			return;

		int iOldLen = (Data == null) ? 0 : Data.Length;
		int iMinLen = Math.Min(iPos * 2 + iSize + 16, MaximumMemorySize);

		if (iMinLen <= iOldLen)
			return;

		byte[] bytArr = new byte[iMinLen];

		if (iOldLen > 0)
		{
			Buffer.BlockCopy(Data, 0, bytArr, 0, iOldLen);
		}

		Data = bytArr;
	}

	/// <summary>
	/// A requested size smaller than the current length returns early. Otherwise a new array of
	/// iDataSize bytes receives the old bytes.
	/// </summary>
	protected internal void ResizeData(int iDataSize)
	{
		if (Data.Length > iDataSize)
			return;

		byte[] bArr = new byte[iDataSize];
		Buffer.BlockCopy(Data, 0, bArr, 0, Data.Length);
		Data = bArr;
	}

	protected internal void WriteByteArray(int iPos, byte[] bytData, int iOffset, int iLen)
	{
		if (bytData == null)
			throw new ArgumentNullException("");

		if (iOffset < 0)
			throw new ArgumentOutOfRangeException("", "");

		if (iLen < 0)
			throw new ArgumentOutOfRangeException("", "");

		if (iOffset + iLen > bytData.Length)
			throw new ArgumentOutOfRangeException("", "");

		// With AutoGrowData the array is enlarged as needed. Otherwise a write past the end of
		// Data is rejected before copying.
		if (AutoGrowData)
		{
			EnsureCapacity(iPos, iLen);
		}
		else if (iPos + iLen > Data.Length)
		{
			throw new ArgumentOutOfRangeException("", "");
		}

		Buffer.BlockCopy(bytData, iOffset, Data, iPos, iLen);
	}

	protected internal void WriteByteArray(int iPos, byte[] bytData)
	{
		WriteByteArray(iPos, bytData, 0, bytData.Length);
	}

	/// <summary>
	/// Without AutoGrowData, an index outside Data throws IndexOutOfRangeException from the array
	/// access.
	/// </summary>
	protected internal void WriteByte(int iPos, byte value)
	{
		if (AutoGrowData)
		{
			EnsureCapacity(iPos, 1);
		}

		Data[iPos] = value;
	}

	/// <summary>
	/// Builds a temporary array of iPosCount copies of bytValue and writes it through
	/// WriteByteArray, so the same growth and range rules apply.
	/// </summary>
	protected internal void FillBytes(int iPos, byte bytValue, int iPosCount)
	{
		byte[] arrTempData = new byte[iPosCount];

		for (int i = 0; i < iPosCount; i++)
		{
			arrTempData[i] = bytValue;
		}

		WriteByteArray(iPos, arrTempData, 0, iPosCount);
	}

	protected internal void WriteUInt16(int iPos, ushort value)
	{
		if (AutoGrowData)
		{
			EnsureCapacity(iPos, 2);
		}

		// Writes the low byte first whatever the machine's byte order, unlike the
		// BitConverter-based writers.
		byte bytLow = (byte)(value & 0xFF);
		byte bytHi = (byte)((value >> 8) & 0xFF);

		Data[iPos + 0] = bytLow;
		Data[iPos + 1] = bytHi;
	}

	protected internal void WriteInt16(int iPos, short value)
	{
		WriteByteArray(iPos, BitConverter.GetBytes(value), 0, 2);
	}

	protected internal void WriteInt32(int iPos, int value)
	{
		if (AutoGrowData)
		{
			EnsureCapacity(iPos, 4);
		}

		Buffer.BlockCopy(BitConverter.GetBytes(value), 0, Data, iPos, 4);
	}

	protected internal void WriteUInt32(int iPos, uint value)
	{
		WriteByteArray(iPos, BitConverter.GetBytes(value), 0, 4);
	}

	protected internal void WriteInt64(int iPos, long value)
	{
		WriteByteArray(iPos, BitConverter.GetBytes(value), 0, 8);
	}

	protected internal void WriteUInt64(int iPos, ulong value)
	{
		WriteByteArray(iPos, BitConverter.GetBytes(value), 0, 8);
	}

	protected internal void WriteSingle(int iPos, float value)
	{
		WriteByteArray(iPos, BitConverter.GetBytes(value), 0, 4);
	}

	protected internal void WriteDouble(int iPos, double value)
	{
		WriteByteArray(iPos, BitConverter.GetBytes(value), 0, 8);
	}

	/// <summary>
	/// Sets or clears one bit and keeps the other seven. Clearing bit 0 of 0x05 gives 0x04.
	/// </summary>
	protected internal void WriteBit(int iPos, bool value, int iZeroBased)
	{
		if (iZeroBased < 0 || iZeroBased > 7)
			throw new ArgumentOutOfRangeException("", "");

		if (AutoGrowData)
		{
			EnsureCapacity(iPos, 1);
		}

		if (value)
		{
			Data[iPos] |= (byte)(1 << iZeroBased);
		}
		else
		{
			Data[iPos] &= (byte)~(1 << iZeroBased);
		}
	}

	/// <summary>
	/// Writes a flag byte (0 for one byte per character, 1 for UTF-16) and then the characters,
	/// with no count. A null or empty value writes nothing and leaves iPos unchanged.
	/// </summary>
	protected internal void WriteFlaggedString(ref int iPos, string value, bool bCompressed)
	{
		if (value == null || value.Length == 0)
			return;

		Encoding encoding = bCompressed ? Encoding.ASCII : Encoding.Unicode;
		byte[] arrBytes = encoding.GetBytes(value);
		byte btFlag = (byte)(bCompressed ? 0 : 1);

		WriteByte(iPos, btFlag);
		WriteByteArray(iPos + 1, arrBytes, 0, arrBytes.Length);

		iPos += arrBytes.Length + 1;
	}

	/// <summary>
	/// Strings whose characters are all at or below 127 are written compressed, with a flag byte
	/// even when empty. Others go through WriteAsciiString as UTF-16. Returns the bytes written, so
	/// "abc" gives 4.
	/// </summary>
	protected internal int WriteText(int iPos, string value)
	{
		if (IsAsciiString(value))
		{
			return WriteStringData(iPos, value, true, true);
		}

		return WriteAsciiString(iPos, value);
	}

	internal static bool IsAsciiString(string str)
	{
		// Null and empty strings count as passing.
		int len = (str == null) ? 0 : str.Length;

		for (int i = 0; i < len; ++i)
		{
			if (str[i] > 127)
				return false;
		}

		return true;
	}

	/// <summary>
	/// Writes flag 1 and UTF-16 bytes. A null or empty value writes nothing and returns 0.
	/// </summary>
	protected internal int WriteAsciiString(int iPos, string value)
	{
		return WriteStringData(iPos, value, false, false);
	}

	/// <summary>
	/// Returns the bytes written: 0 for an empty value without the flag, 1 with it, and otherwise
	/// the flag plus the encoded bytes. For example, "ab" uncompressed gives 1 + 4 = 5.
	/// </summary>
	protected internal int WriteStringData(int iPos, string value, bool bWriteEmptyFlag, bool bCompressed)
	{
		if (value == null || value.Length == 0)
		{
			if (!bWriteEmptyFlag)
				return 0;

			WriteByte(iPos, (byte)0);

			return 1;
		}

		Encoding encoding = bCompressed ? Encoding.ASCII : Encoding.Unicode;
		byte[] arrBytes = encoding.GetBytes(value);

		WriteByte(iPos, (byte)(bCompressed ? 0 : 1));
		WriteByteArray(iPos + 1, arrBytes, 0, arrBytes.Length);

		return arrBytes.Length + 1;
	}

	/// <summary>
	/// Writes a one-byte character count, truncated to 8 bits, and then the UTF-16 form. The return
	/// value includes the count byte.
	/// </summary>
	protected internal int WriteByteLengthString(int iPos, string value)
	{
		WriteByte(iPos, (byte)value.Length);

		return WriteAsciiString(iPos + 1, value) + 1;
	}

	/// <summary>
	/// A null value gets a count of 0. "ab" gives 2 + 1 + 4 = 7 bytes.
	/// </summary>
	protected internal int WriteUInt16LengthString(int iPos, string value)
	{
		ushort iCharCount = (ushort)(value == null ? 0 : value.Length);

		WriteUInt16(iPos, iCharCount);

		return 2 + WriteAsciiString(iPos + 2, value);
	}

	protected internal int WriteLengthPrefixedText(int iPos, string value, bool bWriteEmptyFlag, bool bCompressed)
	{
		WriteUInt16(iPos, (ushort)value.Length);

		return 2 + WriteStringData(iPos + 2, value, bWriteEmptyFlag, bCompressed);
	}

	/// <summary>
	/// Writes the count and then the flagged UTF-16 characters, and iPos ends after them. For an
	/// empty string only the 2-byte count is written.
	/// </summary>
	protected internal void WriteCountedString(ref int iPos, string value)
	{
		WriteUInt16(iPos, (ushort)value.Length);

		iPos += 2;

		WriteFlaggedString(ref iPos, value, false);
	}

	protected internal void WriteRefStringFlagged(ref int iPos, string value, bool bCompressed)
	{
		WriteUInt16(iPos, (ushort)value.Length);

		iPos += 2;

		WriteFlaggedString(ref iPos, value, bCompressed);
	}

	protected internal void WriteAddress(int iPos, TAddr addr)
	{
		WriteUInt16(iPos + 0, (ushort)addr.FirstRow);
		WriteUInt16(iPos + 2, (ushort)addr.LastRow);
		WriteUInt16(iPos + 4, (ushort)addr.FirstCol);
		WriteUInt16(iPos + 6, (ushort)addr.LastCol);
	}

	protected internal void WriteRectangle(int iPos, Rectangle value)
	{
		WriteUInt16(iPos + 0, (ushort)value.Top);
		WriteUInt16(iPos + 2, (ushort)value.Bottom);
		WriteUInt16(iPos + 4, (ushort)value.Left);
		WriteUInt16(iPos + 6, (ushort)value.Right);
	}

	/// <summary>
	/// Maps are cached in cqc by record code, so reflection runs once per code. Only non-public
	/// instance fields carrying FieldLayoutAttribute are included, keyed by the attribute and
	/// ordered by FieldIndexComparer. Two attributes that compare equal make SortedList.Add throw.
	/// </summary>
	protected SortedList<FieldLayoutAttribute, FieldInfo> GetFieldMap()
	{
		SortedList<FieldLayoutAttribute, FieldInfo> propertyList;

		if (cqc.TryGetValue(m_iCode, out propertyList))
			return propertyList;

		Type tp = GetType();

		FieldInfo[] arrFi = tp.GetFields(BindingFlags.Instance | BindingFlags.NonPublic);

		propertyList = new SortedList<FieldLayoutAttribute, FieldInfo>(new FieldIndexComparer());

		for (int i = 0, iCount = arrFi.Length; i < iCount; i++)
		{
			FieldInfo fi = arrFi[i];

			object[] arrCustomAttributes = fi.GetCustomAttributes(typeof(FieldLayoutAttribute), true);

			if (arrCustomAttributes.Length > 0)
			{
				propertyList.Add((FieldLayoutAttribute)arrCustomAttributes[0], fi);
			}
		}

		cqc[m_iCode] = propertyList;

		return propertyList;
	}

	/// <summary>
	/// Decodes Data into every mapped field, in map order, through GetFieldValue. The IndentLevel
	/// changes affect only Debug output.
	/// </summary>
	protected void SetFieldValues()
	{
		SortedList<FieldLayoutAttribute, FieldInfo> propertyList = GetFieldMap();

		Debug.IndentLevel = 1;

		IList<FieldLayoutAttribute> keys = propertyList.Keys;
		IList<FieldInfo> values = propertyList.Values;

		for (int i = 0, iRequired = propertyList.Count; i < iRequired; i++)
		{
			FieldLayoutAttribute bv = keys[i];
			FieldInfo fi = values[i];

			fi.SetValue(this, GetFieldValue(bv));
		}

		Debug.IndentLevel = 0;
	}

	protected object GetFieldValue(FieldLayoutAttribute bv)
	{
		// iPos comes from bv.rtg() and is reused for the numeric reads below.
		int iPos = bv.rtg();

		// The attribute's flags choose the decoding and are tested in this order: bit,
		// byte-counted characters, 16-bit-counted characters, byte-counted Latin text,
		// 16-bit-counted Latin text, and finally a number by size.
		if (bv.rti())
		{
			return ReadBit(bv.rtg(), bv.rth());
		}

		if (bv.rtk())
		{
			byte btLength = Data[bv.rtg()];

			return ReadChars(bv.rtg() + 1, (int)btLength);
		}

		if (bv.rtl())
		{
			ushort iCharCount = ReadUInt16(bv.rtg());

			if (iCharCount > 0)
			{
				return ReadChars(bv.rtg() + 2, (int)iCharCount);
			}

			return string.Empty;
		}

		if (bv.rtn())
		{
			byte btLength = Data[bv.rtg()];

			// A count that would run past Data is rejected before ReadBytes is called.
			if (bv.rtg() + btLength > Data.Length)
				throw new RecordFormatException("");

			if (btLength == 0)
				return "";

			return LatinEncoding.GetString(ReadBytes(bv.rtg() + 1, btLength), 0, (int)btLength);
		}

		if (bv.rto())
		{
			ushort iLength = ReadUInt16(bv.rtg());

			if (bv.rtg() + iLength + 2 > Data.Length)
				throw new RecordFormatException("");

			if (iLength == 0)
				return "";

			return LatinEncoding.GetString(ReadBytes(bv.rtg() + 2, iLength), 0, (int)iLength);
		}

		// For numeric fields, rtj() selects the signed reader and rtm() the floating-point one.
		// Sizes other than 1, 2, 4 and 8 throw.
		int iSize = bv.rth();

		switch (iSize)
		{
			case 1:
				return ReadByte(iPos);
			case 2:
				if (bv.rtj())
					return ReadInt16(iPos);

				return ReadUInt16(iPos);
			case 4:
				if (bv.rtm())
					return ReadSingle(iPos);

				if (bv.rtj())
					return ReadInt32(iPos);

				return ReadUInt32(iPos);
			case 8:
				if (bv.rtm())
					return ReadDouble(iPos);

				if (bv.rtj())
					return ReadInt64(iPos);

				return ReadUInt64(iPos);
		}

		throw new ApplicationException("Unknown data type specified for record " + TypeCode + " in case " + RecordCode);
	}

	/// <summary>
	/// Writes every mapped field back into Data with AutoGrowData forced on, restores the old
	/// setting, and returns the furthest end reached. Fields at offset 0 with size 4 and at offset
	/// 4 with size 2 give 6.
	/// </summary>
	protected int ComputeSize()
	{
		SortedList<FieldLayoutAttribute, FieldInfo> propertyList = GetFieldMap();

		bool bChanged = AutoGrowData;
		AutoGrowData = true;

		int iFieldSize = 0;
		int iRes = 0;

		IList<FieldLayoutAttribute> keys = propertyList.Keys;
		IList<FieldInfo> values = propertyList.Values;

		for (int i = 0, iRequired = propertyList.Count; i < iRequired; i++)
		{
			FieldLayoutAttribute bv = keys[i];
			FieldInfo fi = values[i];

			object obValue = fi.GetValue(this);

			iFieldSize = WriteFieldValue(bv, obValue);

			iRes = Math.Max(iRes, bv.rtg() + iFieldSize);
		}

		AutoGrowData = bChanged;

		return iRes;
	}

	/// <summary>
	/// Encodes one field at its position and returns its byte size. Bit fields report 0, and size 3
	/// writes nothing but still reports 3.
	/// </summary>
	protected int WriteFieldValue(FieldLayoutAttribute bv, object obValue)
	{
		int iSize = 0;
		int iPos = bv.rtg();

		if (bv.rtn())
		{
			byte[] arrBytes = LatinEncoding.GetBytes((string)obValue);

			WriteByte(iPos, (byte)arrBytes.Length);
			WriteByteArray(iPos + 1, arrBytes, 0, arrBytes.Length);

			iSize = 1 + arrBytes.Length;
		}

		if (bv.rto())
		{
			byte[] arrBytes = LatinEncoding.GetBytes((string)obValue);

			WriteUInt16(iPos, (ushort)arrBytes.Length);
			WriteByteArray(iPos + 2, arrBytes, 0, arrBytes.Length);

			return 2 + arrBytes.Length;
		}

		// Writes a byte count of characters, flag 1, and then UTF-16. "ab" gives 2 + 4 = 6.
		if (bv.rtk())
		{
			string strValue = (string)obValue;
			byte[] arrBytes = Encoding.Unicode.GetBytes(strValue);

			WriteByte(iPos, (byte)strValue.Length);
			WriteByte(iPos + 1, (byte)1);
			WriteByteArray(iPos + 2, arrBytes, 0, arrBytes.Length);

			return 2 + arrBytes.Length;
		}

		// A null or empty value writes only the 2-byte count and no flag.
		if (bv.rtl())
		{
			string strValue = (string)obValue;
			int iLength = (strValue != null) ? strValue.Length : 0;

			WriteUInt16(iPos, (ushort)iLength);
			iSize = 2;

			if (iLength > 0)
			{
				byte[] arrBytes = Encoding.Unicode.GetBytes(strValue);

				WriteByte(iPos + 2, (byte)1);
				WriteByteArray(iPos + 3, arrBytes, 0, arrBytes.Length);

				iSize = 3 + arrBytes.Length;
			}

			return iSize;
		}

		if (bv.rti())
		{
			WriteBit(iPos, (bool)obValue, bv.rth());

			return iSize;
		}

		int iFieldSize = bv.rth();

		switch (iFieldSize)
		{
			case 1:
				WriteByte(iPos, (byte)obValue);
				break;
			case 2:
				if (bv.rtj())
					WriteInt16(iPos, (short)obValue);
				else
					WriteUInt16(iPos, (ushort)obValue);
				break;
			case 3:
				break;
			case 4:
				if (bv.rtm())
					WriteSingle(iPos, (float)obValue);
				else if (bv.rtj())
					WriteInt32(iPos, (int)obValue);
				else
					WriteUInt32(iPos, (uint)obValue);
				break;
			case 8:
				if (bv.rtm())
					WriteDouble(iPos, (double)obValue);
				else if (bv.rtj())
					WriteInt64(iPos, (long)obValue);
				else
					WriteUInt64(iPos, (ulong)obValue);
				break;
		}

		return iFieldSize;
	}

	/// <summary>
	/// m_iLength is left unchanged.
	/// </summary>
	public override void ClearData()
	{
		Data = new byte[0];
	}

	/// <summary>
	/// Both records are re-encoded with FillData first so the comparison sees current field values.
	/// Only the first m_iLength bytes are compared.
	/// </summary>
	public override bool IsEqual(BiffRecordRaw record)
	{
		RawDataRecord right = record as RawDataRecord;

		if (right == null)
			return false;

		FillData(ExcelVersion.Version2007);
		right.FillData(ExcelVersion.Version2007);

		if (m_iLength != right.m_iLength)
			return false;

		for (int i = 0; i < m_iLength; i++)
		{
			if (Data[i] != right.Data[i])
				return false;
		}

		return true;
	}

	/// <summary>
	/// Copies data to another record
	/// </summary>
	/// <param name="record">target</param>
	public override void CopyTo(BiffRecordRaw record)
	{
		// Source and target must share RecordCode. The target gets a fresh copy of Length bytes
		// and decodes them through OnDataChanged.
		if (RecordCode != record.RecordCode)
		{
			throw new ArgumentException("");
		}

		RawDataRecord rd = record as RawDataRecord;

		FillData(ExcelVersion.Version2007);

		rd.Data = new byte[Length];

		Array.Copy(Data, 0, rd.Data, 0, Length);

		rd.m_iLength = m_iLength;
		rd.OnDataChanged();
	}

	protected internal void SetBuffer(byte[] bytData)
	{
		SetBuffer(bytData, true);
	}

	protected void SetBuffer(byte[] value, bool bNeedInfill)
	{
		Data = value;
		NeedInfill = bNeedInfill;
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		// When the minimum and maximum sizes are equal, that fixed size is returned without
		// encoding. Otherwise the record encodes once for the given version and clears NeedInfill,
		// so later calls reuse m_iLength.
		int len = MinimumRecordSize;

		if (len == MaximumRecordSize)
			return len;

		if (NeedInfill)
		{
			FillData(version);
			NeedInfill = false;
		}

		return m_iLength;
	}

	public virtual void Dispose()
	{
		// Runs the subclass hook first, then drops Data and suppresses finalization.
		ReleaseManagedState();
		Data = null;
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Hook for subclasses to release their own state. It does nothing here.
	/// </summary>
	protected virtual void ReleaseManagedState()
	{
	}
}
