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

internal abstract partial class BiffRecordBase3 : BiffRecordRaw, IDisposable, IRecordStorage
{
    #region Fields

    protected internal byte[] RecordData;
    private bool m_bAutoGrowData;

    #endregion

    #region Abstract members

    public abstract void UpdateDataArray(ExcelVersion version);

    public abstract void DecodeData();

    #endregion

    #region Constructor
    protected BiffRecordBase3()
    {
        if (NeedDataArray)
        {
            RecordData = new byte[0];
        }
    }

    protected BiffRecordBase3(Stream iStream, out int iUsedSize)
        : base(iStream, out iUsedSize)
    {
    }

    protected BiffRecordBase3(BinaryReader iReader, out int iUsedSize)
        : base(iReader, out iUsedSize)
    {
    }

    protected BiffRecordBase3(int iMaxSize)
        : base(iMaxSize)
    {
        if (iMaxSize < 0)
            throw new ArgumentOutOfRangeException("iMaxSize");

        RecordData = new byte[iMaxSize];
    }
    #endregion

    #region ReleaseResources

    protected override void ReleaseResources()
    {
        try
        {
            Dispose();
        }
        finally
        {
            base.ReleaseResources();
        }
    }

    #endregion

    #region IRecord Members
    public override byte[] Data
    {
        get
        {
            if (NeedInfill)
                UpdateDataArray(ExcelVersion.Version97to2003);
            return RecordData;
        }
        set
        {
            if (value != null)
                RecordData = value;
        }
    }

    /// <summary>
    /// Indicates whether the data array grows automatically on writing.
    /// </summary>
    public override bool AutoGrowData
    {
        get { return m_bAutoGrowData; }
        set { m_bAutoGrowData = value; }
    }

    /// <summary>
    /// Writes Record to the writer with encryption.
    /// </summary>
    /// <param name="writer">Target writer.</param>
    /// <param name="dataProvider">Internal data binary reader.</param>
    /// <param name="encoder">Class for encoding data in Record.</param>
    /// <param name="position">Start position in crypting table.</param>
    /// <returns>Number of written bytes.</returns>
    public override int Write(BinaryWriter writer, DataProvider dataProvider,
        IEncryptor encoder, int position)
    {
        return Write(writer, encoder, position);
    }

    /// <summary>
    /// Writes Record to the writer with encryption.
    /// </summary>
    /// <param name="writer">Target writer.</param>
    /// <param name="encoder">Class for encoding data in Record.</param>
    /// <param name="position">Start position in crypting table.</param>
    /// <returns>Number of written bytes.</returns>
    public virtual int Write(BinaryWriter writer,
        IEncryptor encoder, int position)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (NeedInfill)
        {
            UpdateDataArray(ExcelVersion.Version97to2003);
        }
        else
        {
            NeedInfill = true;
        }

        if (m_iLength < 0)
            throw new ApplicationException("Record has a negative size and type code " + TypeCode.ToString());

        writer.Write((ushort)m_iCode);
        writer.Write((ushort)m_iLength);
        position += 4;

        int iDataLength = (RecordData != null) ? RecordData.Length : 0;

        if (iDataLength < m_iLength)
            throw new ApplicationException("Data is absent. Record: " + this.GetType().Name);

        if (iDataLength > 0)
        {
            if (encoder != null)
            {
                int decodeOffset = StartDecodingOffset;
                encoder.Encrypt(RecordData, decodeOffset, (m_iLength - decodeOffset),
                                (position + decodeOffset));
            }

            writer.Write(RecordData, 0, m_iLength);
        }

        return m_iLength + 4;
    }

    /// <summary>
    /// Parses Record data.
    /// </summary>
    /// <param name="dataProvider"></param>
    /// <param name="offset">Offset in provided array.</param>
    /// <param name="size">Size of the Record.</param>
    /// <param name="version">Excel document version.</param>
    public override void ParseStructure(DataProvider dataProvider, int offset,
        int size, ExcelVersion version)
    {
        RecordData = new byte[size];
        m_iLength = size;
        dataProvider.CopyTo(offset, RecordData, 0, size);
        DecodeData();

        if (!NeedDataArray)
        {
            RecordData = new byte[0];
            AutoGrowData = true;
        }
    }

    /// <summary>
    /// Writes Record with parsed data to provided array.
    /// Requires ParseStructure to be called before.
    /// </summary>
    /// <param name="dataProvider"></param>
    /// <param name="iOffset"></param>
    /// <param name="version"></param>
    public override void InfillInternalData(DataProvider dataProvider, int iOffset,
        ExcelVersion version)
    {
        if (dataProvider == null)
            throw new ArgumentNullException("dataProvider");

        UpdateDataArray(ExcelVersion.Version97to2003);
        if (m_iLength > 0)
        {
            dataProvider.WriteBytes(iOffset, RecordData, 0, m_iLength);
        }
    }
    #endregion

    /// <summary>
    /// checks and validates iOffset and iSize parameters for using inside RecordData array
    /// </summary>
    /// <param name="iOffset"></param>
    /// <param name="iSize"></param>
    protected void CheckRange(int iOffset, int iSize)
    {
        int iTotalSize = RecordData.Length;

        if (iOffset < 0)
            throw new ArgumentOutOfRangeException("iOffset");
        if (iOffset > iTotalSize)
            throw new ArgumentOutOfRangeException("iOffset");

        if (iSize < 0)
            throw new ArgumentOutOfRangeException("iSize");
        if (iSize > iTotalSize)
            throw new ArgumentOutOfRangeException("iSize");

        if ((iOffset + iSize) > (iTotalSize))
            throw new ArgumentException("iSize");
    }

    #region Readers
    /// <summary>
    /// Gets a copy of the range data segment from RecordData array as a new array.
    /// </summary>
    /// <param name="iOffset"></param>
    /// <param name="iSize"></param>
    /// <returns></returns>
    protected byte[] ReadBytes(int iOffset, int iSize)
    {
        if (iSize == 0)
            return new byte[0];

        CheckRange(iOffset, iSize);

        byte[] arrRes = new byte[iSize];
        Buffer.BlockCopy(RecordData, iOffset, arrRes, 0, iSize);

        return arrRes;
    }

    /// <summary>
    /// Reads Byte value from RecordData array at position iOffset.
    /// </summary>
    protected byte ReadByte(int iOffset)
    {
        CheckRange(iOffset, 1);

        return RecordData[iOffset];
    }
    /// <summary>
    /// Reads UInt16/unsigned short value from RecordData array at position iOffset.
    /// </summary>
    protected ushort ReadUInt16(int iOffset)
    {
        CheckRange(iOffset, 2);

        return BitConverter.ToUInt16(RecordData, iOffset);
    }
    /// <summary>
    /// Reads Int16/signed short value from RecordData array at position iOffset.
    /// </summary>
    protected short ReadInt16(int iOffset)
    {
        CheckRange(iOffset, 2);

        return BitConverter.ToInt16(RecordData, iOffset);
    }
    /// <summary>
    /// Reads Int32/signed int value from RecordData array at position iOffset.
    /// </summary>
    protected int ReadInt32(int iOffset)
    {
        CheckRange(iOffset, 4);

        return BitConverter.ToInt32(RecordData, iOffset);
    }
    /// <summary>
    /// Reads UInt32/unsigned int value from RecordData array at position iOffset.
    /// </summary>
    protected uint ReadUInt32(int iOffset)
    {
        CheckRange(iOffset, 4);

        return BitConverter.ToUInt32(RecordData, iOffset);
    }
    /// <summary>
    /// Reads Int64/signed long value from RecordData array at position iOffset.
    /// </summary>
    protected long ReadInt64(int iOffset)
    {
        CheckRange(iOffset, 8);

        return BitConverter.ToInt64(RecordData, iOffset);
    }
    /// <summary>
    /// Reads UInt64/unsigned long value from RecordData array at position iOffset.
    /// </summary>
    protected ulong ReadUInt64(int iOffset)
    {
        CheckRange(iOffset, 8);

        return BitConverter.ToUInt64(RecordData, iOffset);
    }
    /// <summary>
    /// Reads Float value from RecordData array at position iOffset.
    /// </summary>
    protected float ReadSingle(int iOffset)
    {
        CheckRange(iOffset, 4);

        return BitConverter.ToSingle(RecordData, iOffset);
    }
    /// <summary>
    /// Reads Double value from RecordData array at position iOffset.
    /// </summary>
    protected double ReadDouble(int iOffset)
    {
        CheckRange(iOffset, 8);

        return BitConverter.ToDouble(RecordData, iOffset);
    }
    /// <summary>
    /// Gets boolean value from bit flag at RecordData[iOffset].
    /// Number bit determines what bit will be analysed.
    /// </summary>
    protected bool ReadBit(int iOffset, int bit)
    {
        if (bit > 7 || bit < 0)
            throw new ArgumentOutOfRangeException("iBit", "iBit must be between 0 and 7.");

        CheckRange(iOffset, 1);

        if ((RecordData[iOffset] & (1 << bit)) == 0)
            return false;
        return true;
    }

    #region	ReadString

    /// <summary>
    /// Reads string with 2-byte string length from RecordData[iOffset].
    /// iOffset is shifted to the end of string.
    /// Default encoding is in use (ASCII/Unicode)
    /// </summary>
    protected string ReadString(ref int iOffset, out bool bIsFull)
    {
        int iLength = ReadUInt16(iOffset);

        iOffset += 2;

        bIsFull = false;

        if (iLength > 0)
        {
            int usedLength;
            string str = ReadString(iOffset, iLength, out usedLength);

            // There is one byte used for encoding.
            iOffset += (1 + usedLength);
            bIsFull = (usedLength == iLength);
            return str;
        }

        // There is one byte used for encoding.
        iOffset += 1;
        return String.Empty;
    }
    /// <summary>
    /// Reads string with 2-byte string length from RecordData[iOffset].
    /// iOffset is shifted to the end of string.
    /// Default encoding is in use (ASCII/Unicode)
    /// </summary>
    protected string ReadString(ref int iOffset)
    {
        bool bDummy;
        return ReadString(ref iOffset, out bDummy);
    }
    /// <summary>
    /// Reads string with known number of characters from RecordData[iOffset].
    /// iOffset is shifted to the end of string.
    /// </summary>
    protected string ReadString(ref int iOffset, int numOfChars)
    {
        if (numOfChars > 0)
        {
            int dataLength;
            string str = ReadString(iOffset, numOfChars, out dataLength);

            // There is one byte used for encoding.
            iOffset += (dataLength + 1);
            return str;
        }

        return String.Empty;
    }
    /// <summary>
    /// Reads string with 1-byte string length from RecordData[iOffset].
    /// Default encoding is in use (ASCII/Unicode)
    /// </summary>
    protected string ReadByteString(int iOffset)
    {
        int chNum = RecordData[iOffset];
        return ReadStringBody(iOffset + 1, chNum);
    }
    /// <summary>
    /// Reads string with 1-byte string length from RecordData[iOffset].
    /// Returns number of bytes that were read in length.
    /// </summary>
    protected string ReadString(int iOffset, out int length)
    {
        int chNum = RecordData[iOffset];
        return ReadString(iOffset + 1, chNum, out length);
    }
    /// <summary>
    /// Reads string with known number of characters from RecordData[iOffset].
    /// </summary>
    protected internal string ReadStringBody(int iOffset, int chNum)
    {
        int length;
        return ReadString(iOffset, chNum, out length);
    }
    /// <summary>
    /// Reads string with known number of characters from RecordData[iOffset].
    /// Returns number of bytes that were read in length.
    /// </summary>
    protected internal string ReadString(int iOffset, int chNum, out int length)
    {
        return ReadString(iOffset, chNum, out length, false);
    }
    /// <summary>
    /// Reads string with known number of characters from RecordData[iOffset].
    /// The first byte holds encoding flag.
    /// Returns number of bytes that were read in len.
    /// </summary>
    protected internal string ReadString(int iOffset, int numOfChars, out int len, bool forced)
    {
        int chNum = numOfChars;

        byte encoding = RecordData[iOffset];

        int dataSize = (encoding == 0 || forced) ? chNum : 2 * chNum;

        if (dataSize + iOffset + 1 > m_iLength)
            throw new InvalidRecordException(string.Format("String is outside of the record data. Record type: {0}", TypeCode));

        if (encoding == 0)
        {
            len = chNum;
            CheckRange(iOffset + 1, chNum);
            return LatinEncoding.GetString(RecordData, iOffset + 1, chNum);
        }

        len = forced ? chNum : chNum * 2;
        CheckRange(iOffset + 1, len);
        return Encoding.Unicode.GetString(RecordData, iOffset + 1, len);
    }

    /// <summary>
    /// Reads string with 2-byte string length from RecordData[iOffset].
    /// Splitted Strings will be rejoined using arrRecordOffsets to find breaks.
    /// Default encoding is in use (ASCII/Unicode)
    /// </summary>
    /// <param name="iOffset">Offset in own array.</param>
    /// <param name="arrRecordOffsets">Array of breaks offsets</param>
    /// <param name="iOffsetCount">Number of break offsets</param>
    /// <param name="iCurOffsetIndex">First offset to test.</param>
    /// <param name="iLenUsed">Returns number of bytes used from own array.</param>
    /// <param name="arrRichTextInfo">Returns rich text formatting runs.</param>
    /// <param name="arrExtendedData">Returns extended string data.</param>
    /// <returns>Read string.</returns>
    protected string ReadString(
        int iOffset,
        IList<int> arrRecordOffsets,
        int iOffsetCount,
        ref int iCurOffsetIndex,
        out int iLenUsed,
        out byte[] arrRichTextInfo,
        out byte[] arrExtendedData)
    {
        string strContinued = null;
        int iLenRead = 3;       // 2 bytes of length, 1 byte of encoding

        arrRichTextInfo = null;
        arrExtendedData = null;

        int iCurOffset = iOffset;

        CheckRange(iCurOffset, 3);

        // 2 bytes length
        ushort usLength = BitConverter.ToUInt16(RecordData, iCurOffset);
        // Options
        byte options = RecordData[iCurOffset + 2];

        bool b16Bit = ((options & 1) == 1);
        bool bExtSt = ((options & 4) != 0);
        bool bRichText = ((options & 8) != 0);

        int iFirstPartOffset = 3;
        short sRichCount = 0;
        int iExtStLen = 0;

        if (bRichText)
        {
            sRichCount = ReadInt16(iCurOffset + iFirstPartOffset);
            // 2 additional bytes
            iFirstPartOffset += 2;
            iLenRead += 2;
        }

        if (bExtSt)
        {
            iExtStLen = ReadInt32(iCurOffset + iFirstPartOffset);
            // 4 additional bytes
            iFirstPartOffset += 4;
            iLenRead += 4;
        }

        int iPosition = iCurOffset + iFirstPartOffset;
        int iCurStrLen = 0;
        Encoding encThis = b16Bit ? Encoding.Unicode : LatinEncoding;

        while (iCurStrLen < usLength)
        {
            int iCurCharLen = b16Bit ? (usLength - iCurStrLen) * 2 : (usLength - iCurStrLen);
            int iBreak = FindNextBreak(arrRecordOffsets, iOffsetCount, iPosition, ref iCurOffsetIndex);
            int iPartLen = iBreak - iPosition;

            // All of the rest of the string stored in this part
            if (iCurCharLen <= iPartLen)
            {
                CheckRange(iPosition, iCurCharLen);
                string strLast = encThis.GetString(RecordData, iPosition, iCurCharLen);
                strContinued = (strContinued == null) ? strLast : string.Concat(strContinued, strLast);
                iLenRead += iCurCharLen;
                break;
            }

            CheckRange(iPosition, iPartLen);
            CheckRange(iPosition + iPartLen, 1);
            string strPart = encThis.GetString(RecordData, iPosition, iPartLen);
            strContinued = (strContinued == null) ? strPart : string.Concat(strContinued, strPart);
            iCurStrLen += b16Bit ? iPartLen / 2 : iPartLen;

            // Continued part may start with its own encoding byte
            byte nextOptions = RecordData[iPosition + iPartLen];
            if (nextOptions == 0 || nextOptions == 1)
            {
                b16Bit = (nextOptions == 1);
                encThis = b16Bit ? Encoding.Unicode : LatinEncoding;
                iPosition++;
                iLenRead++;
            }
            else if (iPartLen == 0)
            {
                throw new InvalidRecordException(string.Format("String is outside of the record data. Record type: {0}", TypeCode));
            }

            iPosition += iPartLen;
            iLenRead += iPartLen;
        }

        if (bRichText)
        {
            int iRichSize = sRichCount * 4;
            arrRichTextInfo = ReadBytes(iOffset + iLenRead, iRichSize);
            iLenRead += iRichSize;
        }

        if (bExtSt)
        {
            arrExtendedData = ReadBytes(iOffset + iLenRead, iExtStLen);
            iLenRead += iExtStLen;
        }

        iLenUsed = iLenRead;

        if (strContinued != null)
            return strContinued;

        return string.Empty;
    }
    #endregion

    /// <summary>
    /// Tries to get TAddr compatible address from the data in own array.
    /// Logic: WORD firstRow
    ///        WORD lastRow   
    ///        WORD firstCol
    ///        WORD lastCol
    /// </summary>
    protected TAddr ReadAddress(int iOffset)
    {
        return new TAddr()
        {
            FirstRow = ReadUInt16(iOffset),
            LastRow = ReadUInt16(iOffset + 2),
            FirstCol = ReadUInt16(iOffset + 4),
            LastCol = ReadUInt16(iOffset + 6)
        };
    }

    /// <summary>
    /// Tries to get Rectangle from the data in own array.
    /// Logic:
    /// [0]	WORD	First row
    /// [2]	WORD	Last row
    /// [4]	WORD	First column
    /// [6]	WORD	Last column
    /// </summary>
    protected Rectangle ReadRectangle(int iOffset)
    {
        int nTop = ReadUInt16(iOffset);
        int nBottom = ReadUInt16(iOffset + 2);
        int nLeft = ReadUInt16(iOffset + 4);
        int nRight = ReadUInt16(iOffset + 6);
        return Rectangle.FromLTRB(nLeft, nTop, nRight, nBottom);
    }
    #endregion

    #region Writers
    /// <summary>
    /// Grows data if required.
    /// </summary>
    /// <param name="iOffset"></param>
    /// <param name="iSize"></param>
    protected void EnsureCapacity(int iOffset, int iSize)
    {
        int iSizeCurrent;
        int iSizeNeeded;
        byte[] arr;

        if (RecordData != null && iOffset + iSize <= RecordData.Length)
        {
            // Size is enough
            return;
        }

        iSizeCurrent = (RecordData != null) ? RecordData.Length : 0;
        iSizeNeeded = Math.Min(iOffset * 2 + iSize + 16, MaximumMemorySize);

        if (iSizeNeeded <= iSizeCurrent)
        {
            return;
        }

        arr = new byte[iSizeNeeded];
        if (iSizeCurrent > 0)
        {
            Buffer.BlockCopy(RecordData, 0, arr, 0, iSizeCurrent);
        }

        RecordData = arr;
    }

    /// <summary>
    /// Makes sure own RecordData array has the size greater than or equal to iSize.
    /// </summary>
    protected internal void ResizeBuffer(int iSize)
    {
        if (RecordData.Length > iSize)
        {
            return;
        }

        byte[] arrRes = new byte[iSize];
        Buffer.BlockCopy(RecordData, 0, arrRes, 0, RecordData.Length);

        RecordData = arrRes;
    }

    /// <summary>
    /// Writes iCount bytes from iSourceOffset of the source array to position
    /// iOffset in the own array.
    /// </summary>
    protected internal void WriteBytes(int iOffset, byte[] iSourceArray, int iSourceOffset,
        int iCount)
    {
        if (iSourceArray == null)
            throw new ArgumentNullException("iSourceArray");
        if (iSourceOffset < 0)
            throw new ArgumentOutOfRangeException("iSourceOffset");
        if (iCount < 0)
            throw new ArgumentOutOfRangeException("iCount");
        if (iSourceOffset + iCount > iSourceArray.Length)
            throw new ArgumentOutOfRangeException("iCount");

        if (AutoGrowData)
        {
            EnsureCapacity(iOffset, iCount);
        }
        else if (iOffset + iCount > RecordData.Length)
        {
            throw new ArgumentOutOfRangeException("iOffset");
        }

        Buffer.BlockCopy(iSourceArray, iSourceOffset, RecordData, iOffset, iCount);
    }

    /// <summary>
    /// Writes an array fully to position iOffset in the own array.
    /// </summary>
    protected internal void WriteBytes(int iOffset, byte[] iSourceArray)
    {
        WriteBytes(iOffset, iSourceArray, 0, iSourceArray.Length);
    }

    /// <summary>
    /// Writes Byte value to the own array at the position iOffset.
    /// </summary>
    protected internal void WriteByte(int iOffset, byte value)
    {
        if (AutoGrowData)
        {
            EnsureCapacity(iOffset, 1);
        }

        RecordData[iOffset] = value;
    }

    /// <summary>
    /// Writes iCount copies of the Byte value to the own array at the position iOffset.
    /// </summary>
    protected internal void WriteByte(int iOffset, byte value, int iCount)
    {
        byte[] arr = new byte[iCount];
        for (int i = 0; i < iCount; i++)
        {
            arr[i] = value;
        }

        WriteBytes(iOffset, arr, 0, iCount);
    }

    /// <summary>
    /// Writes UInt16/unsigned short value to the own array at the position iOffset.
    /// </summary>
    protected internal void WriteUInt16(int iOffset, ushort usValue)
    {
        if (AutoGrowData)
        {
            EnsureCapacity(iOffset, 2);
        }

        byte low = (byte)(usValue & 0xFF);
        byte high = (byte)((usValue >> 8) & 0xFF);
        RecordData[iOffset] = low;
        RecordData[iOffset + 1] = high;
    }

    /// <summary>
    /// Writes Int16/signed short value to the own array at the position iOffset.
    /// </summary>
    protected internal void WriteInt16(int iOffset, short iValue)
    {
        WriteBytes(iOffset, BitConverter.GetBytes(iValue), 0, 2);
    }

    /// <summary>
    /// Writes Int32/signed int value to the own array at the position iOffset.
    /// </summary>
    protected internal void WriteInt32(int iOffset, int iValue)
    {
        if (AutoGrowData)
        {
            EnsureCapacity(iOffset, 4);
        }

        Buffer.BlockCopy(BitConverter.GetBytes(iValue), 0, RecordData, iOffset, 4);
    }

    /// <summary>
    /// Writes UInt32/unsigned int value to the own array at the position iOffset.
    /// </summary>
    protected internal void WriteUInt32(int iOffset, uint iValue)
    {
        WriteBytes(iOffset, BitConverter.GetBytes(iValue), 0, 4);
    }

    /// <summary>
    /// Writes Int64/signed long value to the own array at the position iOffset.
    /// </summary>
    protected internal void WriteInt64(int iOffset, long iValue)
    {
        WriteBytes(iOffset, BitConverter.GetBytes(iValue), 0, 8);
    }

    /// <summary>
    /// Writes UInt64/unsigned long value to the own array at the position iOffset.
    /// </summary>
    protected internal void WriteUInt64(int iOffset, ulong iValue)
    {
        WriteBytes(iOffset, BitConverter.GetBytes(iValue), 0, 8);
    }

    /// <summary>
    /// Writes Float value to the own array at the position iOffset.
    /// </summary>
    protected internal void WriteFloat(int iOffset, float flValue)
    {
        WriteBytes(iOffset, BitConverter.GetBytes(flValue), 0, 4);
    }

    /// <summary>
    /// Writes Double value to the own array at the position iOffset.
    /// </summary>
    protected internal void WriteDouble(int iOffset, double flValue)
    {
        WriteBytes(iOffset, BitConverter.GetBytes(flValue), 0, 8);
    }

    /// <summary>
    /// Sets value of 1 bit in 1 byte in the own array.
    /// </summary>
    /// <param name="iOffset">Own array offset of byte to change.</param>
    /// <param name="bData">New value for bit.</param>
    /// <param name="bit">Bit index in byte.</param>
    protected internal void WriteBool(int iOffset, bool bData, int bit)
    {
        if (bit < 0 || bit > 7)
            throw new ArgumentOutOfRangeException("iBit", "iBit must be between 0 and 7.");

        if (AutoGrowData)
        {
            EnsureCapacity(iOffset, 1);
        }

        if (bData)
        {
            RecordData[iOffset] |= (byte)(1 << bit);
        }
        else
        {
            RecordData[iOffset] &= (byte)(~(1 << bit));
        }
    }

    /// <summary>
    /// Writes encoding byte and string data to RecordData[iOffset].
    /// bAscii selects ASCII, otherwise Unicode is used.
    /// iOffset is shifted to the end of string.
    /// </summary>
    protected internal void WriteString(ref int iOffset, string str, bool bAscii)
    {
        if (str == null || str.Length == 0)
            return;

        Encoding enc = bAscii ? Encoding.ASCII : Encoding.Unicode;
        byte[] arr = enc.GetBytes(str);
        byte grbit = (byte)(bAscii ? 0 : 1);

        WriteByte(iOffset, grbit);
        WriteBytes(iOffset + 1, arr, 0, arr.Length);
        iOffset += arr.Length + 1;
    }

    /// <summary>
    /// Writes string with 2-byte string length to RecordData[iOffset].
    /// Unicode is used.
    /// iOffset is shifted to the end of string.
    /// </summary>
    protected internal void WriteString(ref int iOffset, string str)
    {
        WriteUInt16(iOffset, (ushort)str.Length);
        iOffset = iOffset + 2;
        WriteString(ref iOffset, str, false);
    }

    /// <summary>
    /// Writes string with 2-byte string length to RecordData[iOffset].
    /// bAscii selects ASCII, otherwise Unicode is used.
    /// iOffset is shifted to the end of string.
    /// </summary>
    protected internal void WriteStringRefFlag(ref int iOffset, string str, bool bAscii)
    {
        WriteUInt16(iOffset, (ushort)str.Length);

        iOffset = iOffset + 2;

        WriteString(ref iOffset, str, bAscii);
    }

    /// <summary>
    /// Writes encoding byte and string data to RecordData[iOffset],
    /// choosing ASCII when possible.
    /// Returns number of written bytes.
    /// </summary>
    protected internal int WriteStringAuto(int iOffset, string str)
    {
        if (IsAscii(str))
        {
            return WriteStringBody(iOffset, str, true, true);
        }

        return WriteCompactString(iOffset, str);
    }

    internal static bool IsAscii(string text)
    {
        int length = (text != null) ? text.Length : 0;

        for (int i = 0; i < length; i++)
        {
            if (text[i] > 127)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Writes encoding byte and Unicode string data to RecordData[iOffset].
    /// Returns number of written bytes.
    /// </summary>
    protected internal int WriteCompactString(int iOffset, string str)
    {
        return WriteStringBody(iOffset, str, false, false);
    }

    /// <summary>
    /// Writes encoding byte and string data to RecordData[iOffset].
    /// For an empty string the encoding byte is written only if bWriteEmptyFlag is set.
    /// Returns number of written bytes.
    /// </summary>
    protected internal int WriteStringBody(int iOffset, string sStr, bool bWriteEmptyFlag, bool bAscii)
    {
        if (sStr == null || sStr.Length == 0)
        {
            if (bWriteEmptyFlag)
            {
                WriteByte(iOffset, (byte)0);
                return 1;
            }

            return 0;
        }

        Encoding encThis = bAscii ? Encoding.ASCII : Encoding.Unicode;
        byte[] arr = encThis.GetBytes(sStr);
        byte grbit = (byte)(bAscii ? 0 : 1);

        WriteByte(iOffset, grbit);
        WriteBytes(iOffset + 1, arr, 0, arr.Length);
        return arr.Length + 1;
    }

    /// <summary>
    /// Writes string with 1-byte string length to RecordData[iOffset].
    /// Returns number of written bytes.
    /// </summary>
    protected internal int WriteString(int iOffset, string str)
    {
        WriteByte(iOffset, (byte)str.Length);
        return WriteCompactString(iOffset + 1, str) + 1;
    }

    /// <summary>
    /// Writes string with 2-byte string length to RecordData[iOffset].
    /// Unicode is used. Returns number of written bytes.
    /// </summary>
    protected internal int WriteUInt16LengthString(int iOffset, string str)
    {
        ushort usLength = (ushort)((str != null) ? str.Length : 0);
        WriteUInt16(iOffset, usLength);
        return 2 + WriteCompactString(iOffset + 2, str);
    }

    /// <summary>
    /// Writes string with 2-byte string length to RecordData[iOffset].
    /// Returns number of written bytes.
    /// </summary>
    protected internal int WriteString(int iOffset, string sStr, bool bWriteEmptyFlag, bool bAscii)
    {
        WriteUInt16(iOffset, (ushort)sStr.Length);
        return 2 + WriteStringBody(iOffset + 2, sStr, bWriteEmptyFlag, bAscii);
    }

    /// <summary>
    /// Writes TAddr to own array.
    /// </summary>
    protected internal void WriteAddr(int iOffset, TAddr addr)
    {
        WriteUInt16(iOffset, (ushort)addr.FirstRow);
        WriteUInt16(iOffset + 2, (ushort)addr.LastRow);
        WriteUInt16(iOffset + 4, (ushort)addr.FirstCol);
        WriteUInt16(iOffset + 6, (ushort)addr.LastCol);
    }

    /// <summary>
    /// Writes Rectangle to own array.
    /// </summary>
    protected internal void WriteRectangle(int iOffset, Rectangle value)
    {
        WriteUInt16(iOffset, (ushort)value.Top);
        WriteUInt16(iOffset + 2, (ushort)value.Bottom);
        WriteUInt16(iOffset + 4, (ushort)value.Left);
        WriteUInt16(iOffset + 6, (ushort)value.Right);
    }
    #endregion

    #region Base structure parsing
    /// <summary>
    /// Returns sorted list of FieldInfo for this type (in ascending offset order).
    /// </summary>
    protected SortedList<FieldLayoutAttribute, FieldInfo> GetFieldMap()
    {
        // One value list can be used for all Records of same type.
        SortedList<FieldLayoutAttribute, FieldInfo> listFields;

        if (ezf.TryGetValue(m_iCode, out listFields))
            return listFields;

        Type ctype = this.GetType();

        // Get info about non-public fields (with attributes)
        FieldInfo[] arrInfos = ctype.GetFields(BindingFlags.Instance
            | BindingFlags.NonPublic);

        // Store field info by a key - offset
        listFields = new SortedList<FieldLayoutAttribute, FieldInfo>(
            new SerialOrderComparer());

        int iLen = arrInfos.Length;

        for (int i = 0; i < iLen; i++)
        {
            FieldInfo info = arrInfos[i];

            object[] arrAttrs = info.GetCustomAttributes(typeof(FieldLayoutAttribute),
                true);

            if (arrAttrs.Length > 0)
            {
                listFields.Add((FieldLayoutAttribute)arrAttrs[0], info);
            }
        }

        ezf[m_iCode] = listFields;

        return listFields;
    }

    /// <summary>
    /// Reads values of all fields marked with FieldLayoutAttribute in class.
    /// </summary>
    protected void LoadFields()
    {
        SortedList<FieldLayoutAttribute, FieldInfo> arrFields = GetFieldMap();

        Debug.IndentLevel = 1;

        IList<FieldLayoutAttribute> arrKeys = arrFields.Keys;
        IList<FieldInfo> arrValues = arrFields.Values;

        int iLen = arrFields.Count;

        for (int i = 0; i < iLen; i++)
        {
            FieldLayoutAttribute attr = arrKeys[i];
            FieldInfo fiCurr = arrValues[i];
            fiCurr.SetValue(this, ReadValue(attr));
        }

        Debug.IndentLevel = 0;
    }

    /// <summary>
    /// Reads value described by the attribute (field type and size) from own array.
    /// </summary>
    protected object ReadValue(FieldLayoutAttribute attr)
    {
        int offset = attr.sfl();

        if (attr.sfn())
            return ReadBit(offset, attr.sfm());

        if (attr.sfp())
        {
            byte chNum = RecordData[offset];
            return ReadStringBody(offset + 1, chNum);
        }

        if (attr.sfq())
        {
            ushort usLength = ReadUInt16(offset);
            if (usLength > 0)
                return ReadStringBody(offset + 2, usLength);
            return string.Empty;
        }

        if (attr.sfs())
        {
            byte length = RecordData[offset];
            if (offset + length > RecordData.Length)
                throw new InvalidRecordException("String is outside of the record data.");
            if (length == 0)
                return "";
            return LatinEncoding.GetString(ReadBytes(offset + 1, length), 0, length);
        }

        if (attr.sft())
        {
            ushort length = ReadUInt16(offset);
            if (offset + length + 2 > RecordData.Length)
                throw new InvalidRecordException("String is outside of the record data.");
            if (length == 0)
                return "";
            return LatinEncoding.GetString(ReadBytes(offset + 2, length), 0, length);
        }

        int size = attr.sfm();

        switch (size)
        {
            case 1:
                return ReadByte(offset);
            case 2:
                if (attr.sfo())
                    return ReadInt16(offset);
                return ReadUInt16(offset);
            case 4:
                if (attr.sfr())
                    return ReadSingle(offset);
                if (attr.sfo())
                    return ReadInt32(offset);
                return ReadUInt32(offset);
            case 8:
                if (attr.sfr())
                    return ReadDouble(offset);
                if (attr.sfo())
                    return ReadInt64(offset);
                return ReadUInt64(offset);
        }

        throw new ApplicationException(string.Concat("Unsupported field size in record ", TypeCode,
            ", code ", RecordCode));
    }

    /// <summary>
    /// Writes all described fields and calculates size of Record data.
    /// </summary>
    /// <returns></returns>
    protected int ComputeFieldsLength()
    {
        SortedList<FieldLayoutAttribute, FieldInfo> fields = GetFieldMap();

        bool bLastAutoGrow = AutoGrowData;
        AutoGrowData = true;

        int iCurrSize = 0;
        int iMaxSize = 0;

        IList<FieldLayoutAttribute> keys = fields.Keys;
        IList<FieldInfo> values = fields.Values;

        int iCount = fields.Count;

        for (int i = 0; i < iCount; i++)
        {
            FieldLayoutAttribute attr = keys[i];
            FieldInfo info = values[i];

            object objValue = info.GetValue(this);
            iCurrSize = WriteValue(attr, objValue);

            iMaxSize = Math.Max(iMaxSize, attr.sfl() + iCurrSize);
        }

        AutoGrowData = bLastAutoGrow;
        return iMaxSize;
    }

    /// <summary>
    /// Writes Value to offset with description (field type and size).
    /// </summary>
    protected int WriteValue(FieldLayoutAttribute attr, object objValue)
    {
        int result = 0;
        int offset = attr.sfl();

        if (attr.sfs())
        {
            byte[] arr = LatinEncoding.GetBytes((string)objValue);
            WriteByte(offset, (byte)arr.Length);
            WriteBytes(offset + 1, arr, 0, arr.Length);
            result = 1 + arr.Length;
        }

        if (attr.sft())
        {
            byte[] arr = LatinEncoding.GetBytes((string)objValue);
            WriteUInt16(offset, (ushort)arr.Length);
            WriteBytes(offset + 2, arr, 0, arr.Length);
            result = 2 + arr.Length;
            return result;
        }

        if (attr.sfp())
        {
            string str = (string)objValue;
            byte[] arr = Encoding.Unicode.GetBytes(str);
            WriteByte(offset, (byte)str.Length);
            WriteByte(offset + 1, (byte)1);
            WriteBytes(offset + 2, arr, 0, arr.Length);
            result = 2 + arr.Length;
            return result;
        }

        if (attr.sfq())
        {
            string str = (string)objValue;
            int length = (str != null) ? str.Length : 0;
            WriteUInt16(offset, (ushort)length);
            result = 2;

            if (length > 0)
            {
                byte[] arr = Encoding.Unicode.GetBytes(str);
                WriteByte(offset + 2, (byte)1);
                WriteBytes(offset + 3, arr, 0, arr.Length);
                result = 3 + arr.Length;
            }

            return result;
        }

        if (attr.sfn())
        {
            WriteBool(offset, (bool)objValue, attr.sfm());
            return result;
        }

        int size = attr.sfm();

        switch (size)
        {
            case 1:
                WriteByte(offset, (byte)objValue);
                break;
            case 2:
                if (attr.sfo())
                    WriteInt16(offset, (short)objValue);
                else
                    WriteUInt16(offset, (ushort)objValue);
                break;
            case 4:
                if (attr.sfr())
                    WriteFloat(offset, (float)objValue);
                else if (attr.sfo())
                    WriteInt32(offset, (int)objValue);
                else
                    WriteUInt32(offset, (uint)objValue);
                break;
            case 8:
                if (attr.sfr())
                    WriteDouble(offset, (double)objValue);
                else if (attr.sfo())
                    WriteInt64(offset, (long)objValue);
                else
                    WriteUInt64(offset, (ulong)objValue);
                break;
        }

        return size;
    }

    /// <summary>
    /// Clears data array which usually free the most of memory.
    /// </summary>
    public override void ClearData()
    {
        RecordData = new byte[0];
    }
    #endregion

    /// <summary>
    /// Returns true if provided Record has the same data as this Record.
    /// </summary>
    public override bool IsEqual(BiffRecordRaw record)
    {
        BiffRecordBase3 brec = record as BiffRecordBase3;

        if (brec == null)
            return false;

        this.UpdateDataArray(ExcelVersion.Version2007);
        brec.UpdateDataArray(ExcelVersion.Version2007);

        if (m_iLength != brec.m_iLength)
            return false;

        for (int i = 0; i < m_iLength; i++)
        {
            if (RecordData[i] != brec.RecordData[i])
                return false;
        }

        return true;
    }

    /// <summary>
    /// Copies all own data to provided Record.
    /// </summary>
    public override void CopyTo(BiffRecordRaw biffRaw)
    {
        if (RecordCode != biffRaw.RecordCode)
            throw new ArgumentException("Record type is not the same as that of the current Record");

        BiffRecordBase3 rec = biffRaw as BiffRecordBase3;

        UpdateDataArray(ExcelVersion.Version2007);

        rec.RecordData = new byte[Length];
        Array.Copy(RecordData, 0, rec.RecordData, 0, Length);

        rec.m_iLength = m_iLength;
        rec.DecodeData();
    }

    protected internal void SetDataNoInfill(byte[] iSourceArray)
    {
        UpdateByteArray(iSourceArray, true);
    }

    protected void UpdateByteArray(byte[] iSourceArray, bool bNeedInfill)
    {
        RecordData = iSourceArray;
        NeedInfill = bNeedInfill;
    }

    public override int GetRecordSize(ExcelVersion version)
    {
        int iReturn = MinimumRecordSize;

        if (iReturn == MaximumRecordSize)
        {
            return iReturn;
        }

        if (NeedInfill)
        {
            UpdateDataArray(version);
            NeedInfill = false;
        }

        return m_iLength;
    }

    #region IDisposable Members
    public virtual void Dispose()
    {
        DisposeManaged();
        RecordData = null;

        // Take an object out of the Finalization queue
        GC.SuppressFinalize(this);
    }

    protected virtual void DisposeManaged()
    {
    }
    #endregion
}
