/*
 * Gives BIFF records that keep their body as a byte array a shared base: typed readers and writers
 * over RecordData, encoders and decoders for the BIFF string layouts, and the paths that move the
 * body between a DataProvider or BinaryWriter and the record. Loading goes through ParseStructure,
 * which copies the raw bytes and hands them to the subclass's CopyFromBuffer. Saving goes through
 * Write or the provider overload of InfillInternalData, which first let the subclass serialize its
 * fields with InfillInternalData and then emit m_iLength bytes. The NeedInfill flag decides
 * whether that serialization step runs. A reflection path maps attributed fields to offsets, so a
 * record can be parsed and filled without hand-written code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Drawing;
using System.Reflection;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;

/// <summary>
/// Subclasses supply two hooks: InfillInternalData turns their fields into RecordData before the
/// bytes are read or written, and CopyFromBuffer parses RecordData after it has been loaded or
/// copied in.
/// </summary>
[CLSCompliant(false)]
internal abstract class BiffDataRecord
    : BiffRecordRaw, IDisposable, IRecordStorage
{

    #region Fields
    /// <summary>
    /// Внутреннее представление структуры записи. Массив не содержит BIFF заголовок записи.
    /// </summary>
    protected internal byte[] RecordData;

    /// <summary>
    /// Backs IsHandled; this class only stores the value and never reads it.
    /// </summary>
    private bool m_bHandled;
    #endregion

    #region Abstract methods
    /// <summary>
    /// Finalizes creation of the record.
    /// </summary>
    public abstract void InfillInternalData(ExcelVersion version);

    /// <summary>
    /// Parses the record fields from the internal data array.
    /// </summary>
    public abstract void CopyFromBuffer();
    #endregion

    #region .ctor
    /// <summary>
    /// RecordData is allocated empty only when the subclass reports that it needs a data array;
    /// otherwise it stays null until EnsureSize, SetInternalData or the Data setter supplies one.
    /// </summary>
    protected BiffDataRecord()
    {
        if (NeedDataArray)
            RecordData = new byte[0];
    }

    /// <summary>
    /// Both stream constructors leave the reading to the base class, which reports the position
    /// through streamIndex; RecordData is not allocated here.
    /// </summary>
    protected BiffDataRecord(Stream stream, out int streamIndex)
        : base(stream, out streamIndex)
    {
    }

    protected BiffDataRecord(BinaryReader reader, out int streamIndex)
        : base(reader, out streamIndex)
    {
    }

    /// <summary>
    /// Preallocates the body to initialCapacity bytes, so setters can write inside that range even
    /// when AutoGrowData is off; zero gives an empty array and a negative value throws.
    /// </summary>
    protected BiffDataRecord(int initialCapacity)
        : base(initialCapacity)
    {
        if (initialCapacity < 0)
            throw new ArgumentOutOfRangeException("initialCapacity");
        RecordData = new byte[initialCapacity];
    }
    #endregion

    #region Unmanaged resources
    /// <summary>
    /// Runs Dispose, so OnDispose overrides also run when the object is finalized without an
    /// explicit Dispose call.
    /// </summary>
    ~BiffDataRecord()
    {
        Dispose();
    }
    #endregion

    #region Properties
    /// <summary>
    /// Internal data of the record.
    /// </summary>
    public override byte[] Data
    {
        // Reading the bytes first serializes pending field changes in the 97-2003 layout when
        // NeedInfill is set, so the returned array reflects the fields as the subclass serializes
        // them.
        get
        {
            if (NeedInfill)
                this.InfillInternalData(ExcelVersion.Version97to2003);
            return RecordData;
        }
        set
        {
            // A null assignment is ignored and keeps the current buffer; m_iLength is not changed
            // here, so a shorter or longer array does not alter how many bytes Write emits.
            if (value != null)
                RecordData = value;
        }
    }

    public override bool IsHandled
    {
        get
        {
            return m_bHandled;
        }
        set
        {
            m_bHandled = value;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// The provider is not used; writing goes straight to the writer overload.
    /// </summary>
    public override int Write(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int offset)
    {
        return this.Write(writer, encryptor, offset);
    }

    /// <summary>
    /// Writes this object to writer.
    /// </summary>
    /// <param name="writer">Binary writer.</param>
    /// <param name="encryptor">Object, that encrypts data being written (optional param).</param>
    /// <param name="offset">Stream personal offset.</param>
    /// <returns>Number of bytes written.</returns>
    public virtual int Write(BinaryWriter writer, IEncryptor encryptor, int offset)
    {
        int len;

        if (writer == null)
            throw new ArgumentNullException("writer");

        // When NeedInfill is set, the fields are serialized before output; when it is clear, the
        // stored bytes are written as they are and the flag is set again, so the next write
        // serializes again.
        if (NeedInfill)
        {
            this.InfillInternalData(ExcelVersion.Version97to2003);
        }
        else
            NeedInfill = true;

        if (m_iLength < 0)
            throw new ApplicationException("Invalid length of the record " + this.TypeCode.ToString());

        // BIFF header: a two-byte record code, then a two-byte body length, 4 bytes in total,
        // which is why offset moves by 4 before encryption and the result adds 4.
        writer.Write((ushort)m_iCode);
        writer.Write((ushort)m_iLength);
        offset += 4;

        int dataLength = RecordData != null ? RecordData.Length : 0;
        // The buffer may be longer than m_iLength, because EnsureSize allocates headroom, but it
        // must never be shorter; only the first m_iLength bytes are emitted.
        if (dataLength < m_iLength)
            throw new ApplicationException("structure of the record " + GetType().Name);

        if (dataLength > 0)
        {
            // The encryptor receives RecordData itself before the bytes are written, covering
            // StartDecodingOffset up to the body end, with the stream position of that first byte.
            // Example: offset 100 and a start of 4 give a header ending at 104 and encryption
            // starting at position 108.
            if (encryptor != null)
            {
                len = StartDecodingOffset;
                encryptor.Encrypt(RecordData, len, m_iLength - len, offset + len);
            }

            writer.Write(RecordData, 0, m_iLength);
        }
        return m_iLength + 4;
    }

    public override void ParseStructure(DataProvider provider, int iStreamPos, int iLength, ExcelVersion version)
    {
        // The buffer is sized exactly to the body and m_iLength is set before CopyFromBuffer runs,
        // because the getters and GetString bound their reads by these two values.
        RecordData = new byte[iLength];
        m_iLength = iLength;

        // Read data
        provider.CopyTo(iStreamPos, RecordData, 0, iLength);
        CopyFromBuffer();

        // Records that keep their state only in fields drop the raw bytes after parsing;
        // AutoGrowData is switched on so that later setters can rebuild the body from the empty
        // array.
        if (!NeedDataArray)
        {
            RecordData = new byte[0];
            AutoGrowData = true;
        }
    }

    public override void InfillInternalData(DataProvider provider, int iStreamPos, ExcelVersion version)
    {
        if (provider == null)
            throw new ArgumentNullException("provider");

        // Serializes in the 97-2003 layout whatever version is passed, then copies the first
        // m_iLength bytes to the provider at iStreamPos; a zero length writes nothing.
        this.InfillInternalData(ExcelVersion.Version97to2003);
        if (m_iLength > 0)
        {
            provider.WriteBytes(iStreamPos, RecordData, 0, m_iLength);
        }
    }

    /// <summary>
    /// Checks a read of byteCount bytes at iIndex against the allocated buffer, not against
    /// m_iLength, so bytes past the body but inside the headroom pass. Example: with a buffer of 10
    /// bytes, iIndex 8 and byteCount 2 pass, while byteCount 3 throws.
    /// </summary>
    protected void CheckRange(int iIndex, int byteCount)
    {
        int len = RecordData.Length;

        if (iIndex < 0)
            throw new ArgumentOutOfRangeException("iIndex", "Index must be non-negative");
        if (byteCount < 0)
            throw new ArgumentOutOfRangeException("byteCount");
        if (byteCount > len)
            throw new ArgumentException("byteCount");
        if (byteCount + iIndex > len)
            throw new ArgumentOutOfRangeException("iIndex", "Attempt to read data outside of array (array.Length < iIndex + byteCount)");
    }

    /// <summary>
    /// Reads an array of bytes from internal representation at given position.
    /// </summary>
    /// <param name="iIndex">Position.</param>
    /// <param name="byteCount">Number of bytes to read.</param>
    /// <returns>Array of red bytes.</returns>
    protected byte[] GetBytes(int iIndex, int byteCount)
    {
        // A zero count returns an empty array without range checks, so any index is accepted in
        // that case.
        if (byteCount == 0)
            return new byte[0];

        CheckRange(iIndex, byteCount);
        byte[] bytes = new byte[byteCount];
        Buffer.BlockCopy(RecordData, iIndex, bytes, 0, byteCount);
        return bytes;
    }

    /// <summary>
    /// Reads 1 byte from internal representation at given position.
    /// </summary>
    /// <param name="iIndex">Position.</param>
    /// <returns>Red byte.</returns>
    protected byte GetByte(int iIndex)
    {
        CheckRange(iIndex, 1);
        return RecordData[iIndex];
    }

    /// <summary>
    /// Reads 2 bytes from internal representation at given position.
    /// </summary>
    /// <param name="iIndex">Position.</param>
    /// <returns>Red ushort.</returns>
    protected ushort GetUInt16(int iIndex)
    {
        CheckRange(iIndex, 2);
        // The multi-byte getters use BitConverter, which follows the byte order of the machine.
        return BitConverter.ToUInt16(RecordData, iIndex);
    }

    /// <summary>
    /// Reads 2 bytes from internal representation at given position.
    /// </summary>
    /// <param name="iIndex">Position.</param>
    /// <returns>Red short.</returns>
    protected short GetInt16(int iIndex)
    {
        CheckRange(iIndex, 2);
        return BitConverter.ToInt16(RecordData, iIndex);
    }

    /// <summary>
    /// Reads 4 bytes from internal representation at given position.
    /// </summary>
    /// <param name="iIndex">Position.</param>
    /// <returns>Red signed integer.</returns>
    protected int GetInt32(int iIndex)
    {
        CheckRange(iIndex, 4);
        return BitConverter.ToInt32(RecordData, iIndex);
    }

    /// <summary>
    /// Reads 4 bytes from internal representation at given position.
    /// </summary>
    /// <param name="iIndex">Position.</param>
    /// <returns>Red unsigned integer.</returns>
    protected uint GetUInt32(int iIndex)
    {
        CheckRange(iIndex, 4);
        return BitConverter.ToUInt32(RecordData, iIndex);
    }

    /// <summary>
    /// Reads 8 bytes from internal representation at given position.
    /// </summary>
    /// <param name="iIndex">Position.</param>
    /// <returns>Red long long.</returns>
    protected long GetInt64(int iIndex)
    {
        CheckRange(iIndex, 8);
        return BitConverter.ToInt64(RecordData, iIndex);
    }

    /// <summary>
    /// Reads 8 bytes from internal representation at given position.
    /// </summary>
    /// <param name="iIndex">Position.</param>
    /// <returns>Red unsigned long long.</returns>
    protected ulong GetUInt64(int iIndex)
    {
        CheckRange(iIndex, 8);
        return BitConverter.ToUInt64(RecordData, iIndex);
    }

    /// <summary>
    /// Reads 4 bytes from internal representation at given position.
    /// </summary>
    /// <param name="iIndex">Position.</param>
    /// <returns>Red single-precision float.</returns>
    protected float GetFloat(int iIndex)
    {
        CheckRange(iIndex, 4);
        return BitConverter.ToSingle(RecordData, iIndex);
    }

    /// <summary>
    /// Reads 8 bytes from internal representation at given position.
    /// </summary>
    /// <param name="iIndex">Position.</param>
    /// <returns>Red double-precision float.</returns>
    protected double GetDouble(int iIndex)
    {
        CheckRange(iIndex, 8);
        return BitConverter.ToDouble(RecordData, iIndex);
    }

    /// <summary>
    /// Reads 1 bit from internal representation at given position.
    /// </summary>
    /// <param name="iIndex">Position.</param>
    /// <param name="ibit">Bit index, starting from 0, max = 7.</param>
    /// <returns>Red boolean.</returns>
    protected bool GetBit(int iIndex, int ibit)
    {
        // ibit counts from the least significant bit; for byte 0x05, bits 0 and 2 read true.
        if (ibit < 0 || ibit > 7)
            throw new ArgumentOutOfRangeException("bit");
        CheckRange(iIndex, 1);
        return (RecordData[iIndex] & (1 << ibit)) != 0;
    }

    /// <summary>
    /// Unicode length with 2 bytes on string length
    /// </summary>
    /// <param name="iStreamPos"></param>
    /// <param name="isUnicodeString"></param>
    /// <returns></returns>
    protected string GetString16(ref int iStreamPos, out bool isUnicodeString)
    {
        int iOffset;
        // The layout is a two-byte character count, an option byte, then the characters. Example:
        // count 3 with option byte 0 makes iOffset 3, so iStreamPos moves 2 + 3 + 1 = 6 bytes and
        // isUnicodeString comes out true from iOffset == iLen; with option byte 1, iOffset is 6.
        int iLen = this.GetUInt16(iStreamPos);

        iStreamPos += 2;
        isUnicodeString = false;

        if (iLen > 0)
        {
            string s = this.GetString(iStreamPos, iLen, out iOffset);
            iStreamPos += iOffset + 1;
            isUnicodeString = iOffset == iLen;
            return s;
        }
        else
        {
            // An empty string still has its option byte, so the position skips one byte past the
            // count.
            ++iStreamPos;
            return string.Empty;
        }
    }

    /// <summary>
    /// Unicode length with 2 bytes on string length
    /// </summary>
    /// <param name="iStreamPos"></param>
    /// <returns></returns>
    protected string GetString16(ref int iStreamPos)
    {
        bool unicode;
        return this.GetString16(ref iStreamPos, out unicode);
    }

    protected string GetString(ref int iStreamPos, int iLen)
    {
        int iOffset = 0;
        // Unlike GetString16, a zero length returns without advancing iStreamPos, so no option
        // byte is skipped.
        if (iLen > 0)
        {
            string str = this.GetString(iStreamPos, iLen, out iOffset);
            iStreamPos += iOffset + 1;
            return str;
        }
        else
            return string.Empty;
    }


    protected string GetString8(int iIndex)
    {
        int iLength;
        // The single length byte allows up to 255 characters; the option byte comes right after it
        // and is read by GetString.
        iLength = RecordData[iIndex];
        return GetString(iIndex + 1, iLength);
    }

    protected string GetString8(int iIndex, out int iResultLength)
    {
        int iLength;
        iLength = RecordData[iIndex];
        return this.GetString(iIndex + 1, iLength, out iResultLength);
    }

    protected internal string GetString(int iIndex, int iLength)
    {
        int iDummy;
        return this.GetString(iIndex, iLength, out iDummy);
    }

    /// <summary>
    /// Reads a string, that starts with the option byte.
    /// </summary>
    /// <param name="iIndex"></param>
    /// <param name="iLength"></param>
    /// <param name="iResultLength"></param>
    /// <returns></returns>
    protected internal string GetString(int iIndex, int iLength, out int iResultLength)
    {
        return this.GetString(iIndex, iLength, out iResultLength, false);
    }

    /// <summary>
    /// String length must be in characters for both ANSI and Unicode strings.
    /// </summary>
    /// <param name="iIndex"></param>
    /// <param name="iLength">Length of string. If <paramref name="is2Byte"/> set in true - means length in bytes.</param>
    /// <param name="iResultLength"></param>
    /// <param name="is2Byte">true only for 2-byte character strings.</param>
    /// <returns></returns>
    protected internal string GetString(int iIndex, int iLength, out int iResultLength, bool is2Byte)
    {
        int len;
        // The byte at iIndex selects the encoding: 0 means one byte per character through
        // LatinEncoding; any other value means UTF-16 at two bytes per character, unless is2Byte
        // says that iLength already counts bytes.
        byte cType = RecordData[iIndex];

        if (cType == 0 || is2Byte)
            len = iLength;
        else
            len = iLength * 2;

        // The bound uses m_iLength, the body length, not the buffer size. Example: iIndex 10,
        // iLength 4 and option byte 1 need 10 + 1 + 8 = 19 bytes of body.
        if (iIndex + 1 + len > m_iLength)
            throw new RecordException(string.Format("String is out of the bounds of the record {0}", this.TypeCode));

        if (cType == 0)
        {
            // iResultLength is the number of string bytes after the option byte: the character
            // count here and len bytes in the UTF-16 branch.
            iResultLength = iLength;
            CheckRange(iIndex + 1/*TypeCode = 1 byte*/, iLength);
            return LatinEncoding.GetString(RecordData, iIndex + 1, iLength);
        }
        else
        {
            iResultLength = len;

            CheckRange(iIndex + 1/*TypeCode = 1 byte*/, iResultLength);

            return System.Text.Encoding.Unicode.GetString(RecordData, iIndex + 1/*TypeCode = 1 byte*/, iResultLength);
        }
    }

    /// <summary>
    /// Records made with continue-s.
    /// </summary>
    /// <param name="iIndex"></param>
    /// <param name="continueIndexes">Uses only for continue-d records. Maybe null.</param>
    /// <param name="positionContinueId"></param>
    /// <param name="posContinueId"></param>
    /// <param name="iResultLength"></param>
    /// <returns></returns>
    protected string GetUnicodeString(int iIndex, IList<int> continueIndexes, int positionContinueId, ref int posContinueId, out int iResultLength, out byte[] rgbFormatRun, out byte[] rgbExtRst)
    {
        rgbFormatRun = null;
        rgbExtRst = null;
        string strLocal = null;

        // res adds up the size of the whole structure from iIndex: 3 header bytes for count and
        // flags, the optional run count and extension size, the character bytes plus any option
        // bytes repeated at record breaks, and then the run and extension blocks.
        int res = 3;

        int indexRec = iIndex;

        ushort shLen = BitConverter.ToUInt16(RecordData, indexRec);

        byte flags = RecordData[indexRec + 2];

        bool isUnicode = (flags & 0x01) == 1,   // Flag: fHighByte
            hasExtRst = (flags & 0x04) != 0,    // Flag: fExtSt
            hasRichText = (flags & 0x08) != 0;  // Flag: fRichSt

        int headerLen = 3;
        short cRun = 0;

        // The run count and the extension size follow the flags in that order, so headerLen tracks
        // where the characters begin.
        if (hasRichText)
        {
            cRun = GetInt16(indexRec + headerLen);
            headerLen += 2;
            res += 2;
        }

        int cbExtRst = 0;

        if (hasExtRst)
        {
            cbExtRst = GetInt32(indexRec + headerLen);
            headerLen += 4;
            res += 4;
        }

        int iSrt = indexRec + headerLen;  // Start of string data
        int charsRead = 0;

        Encoding encoding;
        if (isUnicode)
            encoding = System.Text.Encoding.Unicode;
        else
            encoding = LatinEncoding;

        // Each pass reads one piece of the string, ending at the next break that FindNextBreak
        // returns for continueIndexes, positionContinueId and posContinueId.
        while (charsRead < shLen)
        {
            int charContinueLength;
            // The bytes still needed are counted in the current encoding, which can change at each
            // break.
            if (isUnicode)
                charContinueLength = (shLen - charsRead) * 2;
            else
                charContinueLength = shLen - charsRead;

            int iBreak = FindNextBreak(continueIndexes, positionContinueId, iSrt, ref posContinueId);
            int bytesToBreak = iBreak - iSrt;

            // Example: 5 compressed characters with a break 3 bytes ahead read only 3 characters
            // in this pass, charsRead becomes 3, and the loop goes on after the break.
            if (charContinueLength <= bytesToBreak)
            {
                // The rest of the string is in the current record
                strLocal = strLocal + encoding.GetString(RecordData, iSrt, charContinueLength);
                res += charContinueLength;
                break;
            }

            // String ends in one of the next records
            strLocal = strLocal + encoding.GetString(RecordData, iSrt, bytesToBreak);
            charsRead += isUnicode ? bytesToBreak / 2 : bytesToBreak;

            // The byte at the break is read as a new option byte; a value of 0 or 1 switches the
            // encoding for the rest, is skipped and counts toward res. Continuing the example, a
            // value of 1 makes the last 2 characters read as 4 UTF-16 bytes; any other value is
            // not skipped and leaves the encoding unchanged.
            byte continueFlags = RecordData[iSrt + bytesToBreak];
            if (continueFlags == 0 || continueFlags == 1)
            {
                isUnicode = continueFlags == 1;
                if (isUnicode)
                    encoding = System.Text.Encoding.Unicode;
                else
                    encoding = LatinEncoding;
                iSrt++;
                res++;
            }

            // iSrt moves over the piece just read, landing after the option byte when one was
            // skipped.
            iSrt += bytesToBreak;
            res += bytesToBreak;
        }

        // Formatting runs take 4 bytes each; the runs and the extension block are copied raw, at
        // offsets worked out from res, after the character data.
        if (hasRichText)
        {
            int cbRuns = cRun * 4;
            rgbFormatRun = GetBytes(iIndex + res, cbRuns);
            res = res + cbRuns;
        }

        if (hasExtRst)
        {
            rgbExtRst = GetBytes(iIndex + res, cbExtRst);
            res = res + cbExtRst;
        }

        iResultLength = res;

        // strLocal stays null only when shLen is 0, and then an empty string is returned.
        if (strLocal == null)
            return string.Empty;
        return strLocal;
    }

    protected TAddr GetAddr(int iIndex)
    {
        // Reads four consecutive two-byte values in the order first row, last row, first column,
        // last column, 8 bytes in total.
        return new TAddr()
        {
            FirstRow = GetUInt16(iIndex),
            LastRow = GetUInt16(iIndex + 2),

            FirstCol = GetUInt16(iIndex + 4),
            LastCol = GetUInt16(iIndex + 6),
        };
    }

    protected Rectangle GetRectangle(int iIndex)
    {
        // The stored order is top, bottom, left, right, unlike the left, top, right, bottom order
        // FromLTRB takes. Example: stored values 1, 5, 2, 7 give a rectangle at (2,1) with width 5
        // and height 4.
        int top = GetUInt16(iIndex);
        int bottom = GetUInt16(iIndex + 2);
        int left = GetUInt16(iIndex + 4);
        int right = GetUInt16(iIndex + 6);

        return Rectangle.FromLTRB(left, top, right, bottom);
    }

    protected void EnsureSize(int iIndex, int byteCount)
    {
        byte[] newBuffer;
        int currentLength;
        int neededLength;

        // A null buffer is created at exactly the needed size, with no headroom.
        if (RecordData == null)
        {
            RecordData = new byte[iIndex + byteCount];
            return;
        }

        if (byteCount + iIndex <= RecordData.Length)
            return;

        currentLength = RecordData.Length;
        // Growth allocates room past the requested end, capped at MaximumMemorySize. Example:
        // length 10, iIndex 8 and byteCount 4 give 8 * 2 + 4 + 16 = 36 bytes. When the capped size
        // is not above the current length, the buffer is left unchanged.
        neededLength = Math.Min(iIndex * 2 + byteCount + 16, MaximumMemorySize);
        if (neededLength > currentLength)
        {
            newBuffer = new byte[neededLength];
            Buffer.BlockCopy(RecordData, 0, newBuffer, 0, currentLength);
            RecordData = newBuffer;
        }
    }

    /// <summary>
    /// Grows current internal representation to given length, if necessary.
    /// </summary>
    /// <param name="iNeededLength">Needed size.</param>
    protected internal void GrowData(int iNeededLength)
    {
        // Unlike EnsureSize, this grows to exactly iNeededLength with no headroom and ignores
        // AutoGrowData; the old contents are copied to the start of the new array.
        if (RecordData.Length > iNeededLength)
            return;

        byte[] newBytes = new byte[iNeededLength];
        Buffer.BlockCopy(RecordData, 0, newBytes, 0, RecordData.Length);
        RecordData = newBytes;
    }

    protected internal void SetBytes(int iIndex, byte[] buffer, int sourceIndex, int byteCount)
    {
        if (buffer == null)
            throw new ArgumentNullException("buffer");
        if (sourceIndex < 0)
            throw new ArgumentOutOfRangeException("sourceIndex");
        if (byteCount < 0)
            throw new ArgumentOutOfRangeException("byteCount");
        if (sourceIndex + byteCount > buffer.Length)
            throw new ArgumentOutOfRangeException("sourceIndex", "Attempt to write data outside of array (buffe.Length < sourceIndex + byteCount)");

        // With AutoGrowData off, the buffer never grows here, and a write past its end throws
        // ArgumentOutOfRangeException.
        if (AutoGrowData)
            EnsureSize(iIndex, byteCount);

        if (iIndex + byteCount > RecordData.Length)
            throw new ArgumentOutOfRangeException("iIndex", "Attempt to write data outside of array (array.Length < iIndex + byteCount)");

        Buffer.BlockCopy(buffer, sourceIndex, RecordData, iIndex, byteCount);
    }

    protected internal void SetBytes(int iIndex, byte[] buffer)
    {
        this.SetBytes(iIndex, buffer, 0, buffer.Length);
    }

    protected internal void SetByte(int iIndex, byte value)
    {
        // The single-byte, UInt16, Int32 and bit setters write directly after the optional growth,
        // so with AutoGrowData off an index past the buffer raises the runtime's
        // IndexOutOfRangeException or ArgumentException rather than the messages in SetBytes.
        if (AutoGrowData)
            EnsureSize(iIndex, 1);
        RecordData[iIndex] = value;
    }
    protected internal void SetBytes(int iIndex, byte value, int byteCount)
    {
        byte[] bytes;

        if (byteCount < 0)
            throw new ArgumentOutOfRangeException("byteCount");
        // Builds a filled temporary array so that the shared SetBytes path does the checks and the
        // growth.
        bytes = new byte[byteCount];
        for (int i = 0; i < byteCount; ++i)
            bytes[i] = value;
        this.SetBytes(iIndex, bytes, 0, byteCount);
    }

    protected internal void SetUInt16(int iIndex, ushort value)
    {
        // Splits the value explicitly, low byte first and high byte second.
        byte lo = (byte)(value & 0xFF);
        byte hi = (byte)((value >> 8) & 0xFF);

        if (AutoGrowData)
            EnsureSize(iIndex, 2);

        RecordData[iIndex] = lo;
        RecordData[iIndex + 1] = hi;
    }

    /// <summary>
    /// Goes through SetBytes, so it gets the argument checks that SetUInt16 skips.
    /// </summary>
    protected internal void SetInt16(int iIndex, short value)
    {
        this.SetBytes(iIndex, BitConverter.GetBytes(value), 0, 2);
    }

    protected internal void SetInt32(int iIndex, int value)
    {
        if (AutoGrowData)
            EnsureSize(iIndex, 4);

        Buffer.BlockCopy(BitConverter.GetBytes(value), 0, RecordData, iIndex, 4);
    }

    protected internal void SetUInt32(int iIndex, uint value)
    {
        this.SetBytes(iIndex, BitConverter.GetBytes(value), 0, 4);
    }

    protected internal void SetInt64(int iIndex, long value)
    {
        this.SetBytes(iIndex, BitConverter.GetBytes(value), 0, 8);
    }
    protected internal void SetUInt64(int iIndex, ulong value)
    {
        this.SetBytes(iIndex, BitConverter.GetBytes(value), 0, 8);
    }
    protected internal void SetFloat(int iIndex, float value)
    {
        this.SetBytes(iIndex, BitConverter.GetBytes(value), 0, 4);
    }

    protected internal void SetDouble(int iIndex, double value)
    {
        this.SetBytes(iIndex, BitConverter.GetBytes(value), 0, 8);
    }

    protected internal void SetBit(int iIndex, bool value, int ibit)
    {
        if (ibit < 0 || ibit > 7)
            throw new ArgumentOutOfRangeException("ibit");

        if (AutoGrowData)
            EnsureSize(iIndex, 1);

        // Sets or clears one bit without touching the other seven.
        if (value)
            RecordData[iIndex] |= (byte)(1 << ibit);
        else
            RecordData[iIndex] &= (byte)(~(1 << ibit));
    }

    protected internal void SetStringNoLength(ref int iStreamPos, string strValue, bool isCompressed)
    {
        Encoding encoder;
        byte internalType;

        // A null or empty string writes nothing, not even an option byte, and leaves iStreamPos
        // unchanged.
        if (strValue == null || strValue.Length == 0)
            return;

        if (isCompressed)
        {
            // The compressed form uses ASCII encoding, which turns characters above 0x7F into '?',
            // so it suits only text that passes IsAsciiString.
            encoder = System.Text.Encoding.ASCII;
            internalType = (byte)0x00;
        }
        else
        {
            encoder = System.Text.Encoding.Unicode;
            internalType = (byte)0x01;
        }

        byte[] strArray = encoder.GetBytes(strValue);

        this.SetByte(iStreamPos, internalType);
        this.SetBytes(iStreamPos + 1, strArray, 0, strArray.Length);
        // Advances past the option byte and the encoded bytes: for "ab" uncompressed, that is 1 +
        // 4 = 5.
        iStreamPos = iStreamPos + strArray.Length + 1;
    }

    protected internal int SetStringNoLengthAuto(int iStreamIndex, string strValue)
    {
        // ASCII-only text is written compressed and with an option byte even when empty; other
        // text uses UTF-16. Null and empty count as ASCII, so they produce a single zero option
        // byte and return 1.
        if (IsAsciiString(strValue))
            return SetStringNoLength(iStreamIndex, strValue, true, true);
        else
            return SetStringNoLength(iStreamIndex, strValue);
    }

    internal static bool IsAsciiString(string value)
    {
        if (value == null)
            return true;

        // Any character above 0x7F makes the string non-ASCII; an empty string counts as ASCII.
        foreach (char c in value)
            if ((int)c > 0x7F)
                return false;
        return true;
    }

    protected internal int SetStringNoLength(int iStreamIndex, string value)
    {
        // Writes uncompressed UTF-16 without the empty-string option byte, so null or empty
        // returns 0 and writes nothing.
        return this.SetStringNoLength(iStreamIndex, value, false, false);
    }

    /// <summary>
    /// Returns length count in bytes
    /// </summary>
    protected internal int SetStringNoLength(int iStreamIndex, string strValue, bool useUnicodeOptionByte, bool isCompressed)
    {
        byte[] bytes;

        // useUnicodeOptionByte only affects empty input: a non-empty string always gets an option
        // byte, so the return is the encoded bytes plus 1.
        if (strValue == null || strValue.Length == 0)
        {
            if (useUnicodeOptionByte)
            {
                this.SetByte(iStreamIndex, (byte)0);
                return 1;
            }
            return 0;
        }

        Encoding encoder;
        byte internalType;

        if (isCompressed)
        {
            encoder = System.Text.Encoding.ASCII;

            internalType = (byte)0x00;
        }
        else
        {
            encoder = System.Text.Encoding.Unicode;
            internalType = (byte)0x01;
        }

        bytes = encoder.GetBytes(strValue);

        this.SetByte(iStreamIndex, internalType);

        this.SetBytes(iStreamIndex + 1, bytes, 0, bytes.Length);
        return bytes.Length + 1;
    }

    protected internal int SetString8(int iStreamPos, string value)
    {
        // The length byte holds the character count cut to 8 bits, followed by an option byte and
        // UTF-16 data; value must not be null. Example: "ab" returns 1 + (1 + 4) = 6.
        this.SetByte(iStreamPos, (byte)value.Length);
        return this.SetStringNoLength(iStreamPos + 1, value) + 1;
    }

    protected internal int SetString16(int iIndex, string value)
    {
        ushort len;

        // A null value is written as count 0 with no option byte, which returns 2.
        if (value != null)
            len = (ushort)value.Length;
        else
            len = 0;

        this.SetUInt16(iIndex, len);
        return 2 + this.SetStringNoLength(iIndex + 2, value);
    }

    protected internal int SetString16(int iIndex, string value, bool useUnicodeOptionByte, bool isCompressed)
    {
        // value must not be null here, because its Length is read before the string is written.
        this.SetUInt16(iIndex, (ushort)value.Length);
        return 2 + this.SetStringNoLength(iIndex + 2, value, useUnicodeOptionByte, isCompressed);
    }

    protected internal void SetString16(ref int iIndex, string value)
    {
        // The ref form advances iIndex past the count and, for non-empty text, past the option
        // byte and the data; an empty string moves it by only 2.
        this.SetUInt16(iIndex, (ushort)value.Length);
        iIndex = iIndex + 2;	// Short Length
        this.SetStringNoLength(ref iIndex, value, false);
    }

    protected internal void SetString16(ref int iIndex, string value, bool isCompressed)
    {
        this.SetUInt16(iIndex, (ushort)value.Length);
        iIndex = iIndex + 2;	// Short Length
        this.SetStringNoLength(ref iIndex, value, isCompressed);
    }

    protected internal void SetAddr(int iIndex, TAddr addr)
    {
        // Each coordinate is narrowed to 16 bits, matching the layout that GetAddr reads.
        this.SetUInt16(iIndex, (ushort)addr.FirstRow);
        this.SetUInt16(iIndex + 2, (ushort)addr.LastRow);

        this.SetUInt16(iIndex + 4, (ushort)addr.FirstCol);
        this.SetUInt16(iIndex + 6, (ushort)addr.LastCol);
    }

    protected internal void SetRectangle(int iIndex, Rectangle rect)
    {
        // Writes top, bottom, left, right, the reverse of GetRectangle; values outside 0 to 65535
        // wrap when cast to ushort.
        this.SetUInt16(iIndex, (ushort)rect.Top);
        this.SetUInt16(iIndex + 2, (ushort)rect.Bottom);
        this.SetUInt16(iIndex + 4, (ushort)rect.Left);
        this.SetUInt16(iIndex + 6, (ushort)rect.Right);
    }
    #endregion

    #region Debugging methods

    /// <summary>
    /// Returns fields with attribute <see cref="FieldLayoutAttribute"/> applied.
    /// </summary>
    /// <returns>List of fields with associated attribute.</returns>
    protected SortedList<FieldLayoutAttribute, FieldInfo> GetSortedFields()
    {
        SortedList<FieldLayoutAttribute, FieldInfo> res;

        // The sorted list is built once for each record code and kept in cuf, so all instances
        // sharing m_iCode reuse the same list, ordered by RecordComparer.
        if (!cuf.TryGetValue(m_iCode, out res))
        {
            FieldInfo[] allFields;
            Type type;
            int index, len;

            type = this.GetType();
            // Only non-public instance fields are scanned, and only the first FieldLayoutAttribute
            // on each field is used; SortedList.Add throws if two attributes compare as equal.
            allFields = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
            res = new SortedList<FieldLayoutAttribute, FieldInfo>(new RecordComparer());

            for (index = 0, len = allFields.Length; index < len; ++index)
            {
                FieldInfo finf = allFields[index];
                object[] fieldAttr = finf.GetCustomAttributes(typeof(FieldLayoutAttribute), true);

                if (fieldAttr.Length > 0)
                    res.Add((FieldLayoutAttribute)fieldAttr[0], finf);
            }

            cuf[m_iCode] = res;
        }

        return res;
    }

    #region Reading
    /// <summary>
    /// Parses fields to memory.
    /// </summary>
    protected void AutoExtractFields()
    {
        SortedList<FieldLayoutAttribute, FieldInfo> fields = this.GetSortedFields();

        IList<FieldLayoutAttribute> keys = fields.Keys;
        IList<FieldInfo> values = fields.Values;
        // Each attributed field is given the value decoded at its position, in sorted order; the
        // boxed value's type must match the field type or SetValue throws.
        Debug.IndentLevel = 1;
        for (int i = 0, n = fields.Count; i < n; ++i)
        {
            FieldLayoutAttribute key = keys[i];
            FieldInfo info = values[i];
            info.SetValue(this, this.GetFieldValue(key));
        }
        Debug.IndentLevel = 0;
    }

    /// <summary>
    /// Reads value by promised type at [iMemPos] position in memory.
    /// </summary>
    /// <param name="attrField">Atrribute where we read from</param>
    /// <returns>Read value. Boxed struct.</returns>
    protected object GetFieldValue(FieldLayoutAttribute attrField)
    {
        ushort cchLen;
        byte count;

        // sov() gives the byte offset for every branch.
        int iStreamPos = attrField.sov();

        // The checks run in a fixed order: the sox() branch reads a bit, using sow() as the bit
        // index, then come the string kinds, and only when none of them applies is sow() used as a
        // byte size. soz() and spa() read a one- or two-byte count followed by an option byte;
        // spc() and spd() read a count followed by LatinEncoding bytes with no option byte.
        if (attrField.sox())
            return this.GetBit(attrField.sov(), attrField.sow());
        else if (attrField.soz())
        {
            count = RecordData[attrField.sov()];
            return this.GetString(attrField.sov() + 1, count);
        }
        else if (attrField.spa())
        {
            cchLen = this.GetUInt16(attrField.sov());
            if (cchLen > 0)
                return this.GetString(attrField.sov() + 2, cchLen);
            return string.Empty;
        }
        else if (attrField.spc())
        {
            count = RecordData[attrField.sov()];
            if (attrField.sov() + count > RecordData.Length)
                throw new RecordException("String field is out of the record bounds");
            if (count == 0)
                return "";
            return LatinEncoding.GetString(this.GetBytes(attrField.sov() + 1, count), 0, count);
        }
        else if (attrField.spd())
        {
            cchLen = this.GetUInt16(attrField.sov());
            if (attrField.sov() + cchLen + 2 > RecordData.Length)
                throw new RecordException("String field is out of the record bounds");
            if (cchLen == 0)
                return "";
            return LatinEncoding.GetString(this.GetBytes(attrField.sov() + 2, cchLen), 0, cchLen);
        }

        // Sizes 1, 2, 4 and 8 are handled; soy() selects signed and spb() selects floating point,
        // with spb() tested first. Any other size throws.
        switch (attrField.sow())
        {
            case 1:
                return this.GetByte(iStreamPos);
            case 2:
                if (attrField.soy())
                    return this.GetInt16(iStreamPos);
                return this.GetUInt16(iStreamPos);
            case 4:
                if (attrField.spb())
                    return this.GetFloat(iStreamPos);
                if (attrField.soy())
                    return this.GetInt32(iStreamPos);
                return this.GetUInt32(iStreamPos);
            case 8:
                if (attrField.spb())
                    return this.GetDouble(iStreamPos);
                if (attrField.soy())
                    return this.GetInt64(iStreamPos);
                return this.GetUInt64(iStreamPos);
        }
        throw new ApplicationException("Unknown type was written in " + this.TypeCode + ", in the record  " + this.RecordCode);
    }

    protected int FillDataFromFields()
    {
        SortedList<FieldLayoutAttribute, FieldInfo> fields = this.GetSortedFields();
        // AutoGrowData is forced on so that each setter can extend the buffer, and it is restored
        // afterwards. The result is the farthest end offset written. Example: a 4-byte field at 0
        // and a 2-byte field at 4 give 6.
        bool wasAutoGrow = AutoGrowData;
        AutoGrowData = true;

        int len = 0;
        int fieldLen = 0;
        IList<FieldLayoutAttribute> keys = fields.Keys;
        IList<FieldInfo> values = fields.Values;
        for (int i = 0, n = fields.Count; i < n; ++i)
        {
            FieldLayoutAttribute key = keys[i];
            FieldInfo info = values[i];
            object value = info.GetValue(this);
            fieldLen = this.SetFieldValue(key, value);
            len = Math.Max(len, key.sov() + fieldLen);
        }

        AutoGrowData = wasAutoGrow;
        return len;
    }
    #endregion
    #region Writing

    /// <summary>
    /// Write values by type of the writing <paramref name="attrField"/> to built-in data array <see cref="RecordData"/>.
    /// </summary>
    /// <param name="attrField">field attribute that determins a type of the <paramref name="value"/>.</param>
    /// <param name="value">value for writing.</param>
    /// <returns>Length of memory needed for a record.</returns>
    /// <remarks>
    /// Calling from <see cref="FillDataFromFields"/>
    /// </remarks>
    protected int SetFieldValue(FieldLayoutAttribute attrField, object value)
    {
        string s;
        int len = 0;
        int iStreamPos = attrField.sov();

        // Returns the bytes written at sov() for each kind, mirroring GetFieldValue: spc() and
        // spd() write a count and LatinEncoding bytes, while soz() writes a one-byte character
        // count, option byte 1 and UTF-16 data. Example: soz() with "ab" writes 2, then 1, then 4
        // bytes, returning 6.
        if (attrField.spc())
        {
            byte[] bstr8 = LatinEncoding.GetBytes((string)value);
            this.SetByte(iStreamPos, (byte)bstr8.Length);
            this.SetBytes(iStreamPos + 1, bstr8, 0, bstr8.Length);
            len = 1 + bstr8.Length;
        }
        else if (attrField.spd())
        {
            byte[] strData = LatinEncoding.GetBytes((string)value);

            this.SetUInt16(iStreamPos, (ushort)strData.Length);
            this.SetBytes(iStreamPos + 2, strData, 0, strData.Length);

            len = strData.Length + 2;
        }
        else if (attrField.soz())
        {
            s = (string)value;
            byte[] b8a = System.Text.Encoding.Unicode.GetBytes(s);

            this.SetByte(iStreamPos, (byte)s.Length);
            this.SetByte(iStreamPos + 1, (byte)1);
            this.SetBytes(iStreamPos + 2, b8a, 0, b8a.Length);
            len = 2 + b8a.Length;
        }
        else if (attrField.spa())
        {
            // Null is written as count 0; the option byte and the data follow only for a non-empty
            // string, so an empty value takes 2 bytes.
            s = (string)value;
            int cch = s != null ? s.Length : 0;
            this.SetUInt16(iStreamPos, (ushort)cch);
            len = 2;

            if (cch > 0)
            {
                byte[] b8a8 = System.Text.Encoding.Unicode.GetBytes(s);

                this.SetByte(iStreamPos + 2, (byte)1);
                this.SetBytes(iStreamPos + 3, b8a8, 0, b8a8.Length);
                len = 3 + b8a8.Length;
            }
        }
        else if (attrField.sox())
            this.SetBit(iStreamPos, (bool)value, attrField.sow());
        else
        {
            switch (attrField.sow())
            {
                case 1:
                    this.SetByte(iStreamPos, (byte)value);
                    break;
                case 2:
                    if (attrField.soy())
                        this.SetInt16(iStreamPos, (short)value);
                    else
                        this.SetUInt16(iStreamPos, (ushort)value);
                    break;
                case 4:
                    if (attrField.spb())
                        this.SetFloat(iStreamPos, (float)value);
                    else if (attrField.soy())
                        SetInt32(iStreamPos, (int)value);
                    else
                        this.SetUInt32(iStreamPos, (uint)value);
                    break;
                case 8:
                    if (attrField.spb())
                        this.SetDouble(iStreamPos, (double)value);
                    else if (attrField.soy())
                        this.SetInt64(iStreamPos, (long)value);
                    else
                        this.SetUInt64(iStreamPos, (ulong)value);
                    break;
            }
            len = attrField.sow();
        }

        // len stays 0 for bit fields, so they never extend the length that FillDataFromFields
        // works out; numeric fields report their size from sow().
        return len;
    }

    #endregion
    #endregion


    /// <summary>
    /// Deletes all data saved in <see cref="RecordData"/> array.
    /// </summary>
    public override void ClearData()
    {
        // m_iLength is left as it is; only the buffer is replaced.
        RecordData = new byte[0];
    }

    /// <summary>
    /// Checks if this record is equal to given.
    /// </summary>
    /// <param name="record">Record to compare.</param>
    /// <returns>true, if equal.</returns>
    public override bool IsEqual(BiffRecordRaw record)
    {
        BiffDataRecord dataRecord;

        if (record == null)
            return false;

        dataRecord = record as BiffDataRecord;
        if (dataRecord == null)
            return false;

        // Both records are serialized in the 2007 layout first, then compared by body length and
        // by the first m_iLength bytes; headroom past that is ignored.
        this.InfillInternalData(ExcelVersion.Version2007);
        dataRecord.InfillInternalData(ExcelVersion.Version2007);

        if (m_iLength != dataRecord.m_iLength)
            return false;
        else
        {
            for (int i = 0; i < m_iLength; i++)
            {
                if (RecordData[i] != dataRecord.RecordData[i])
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Copies this record data in given already constructed destination.
    /// </summary>
    /// <param name="destination">Record destination, that we write into.</param>
    /// <exception cref="ArgumentException">parameters are invalid.</exception>
    public override void CopyTo(BiffRecordRaw destination)
    {
        // Both records must share a RecordCode. The source is serialized in the 2007 layout, its
        // bytes are copied into a fresh array for the destination, and the destination then parses
        // them with CopyFromBuffer so that its fields match.
        if (this.RecordCode != destination.RecordCode)
            throw new ArgumentException("invalid destination");

        BiffDataRecord dest = destination as BiffDataRecord;

        this.InfillInternalData(ExcelVersion.Version2007);

        dest.RecordData = new byte[this.Length];
        Array.Copy(this.RecordData, 0, dest.RecordData, 0, this.Length);
        dest.m_iLength = this.m_iLength;

        dest.CopyFromBuffer();
    }

    protected internal void SetInternalData(byte[] value)
    {
        this.SetInternalData(value, true);
    }
    /// <summary>
    /// Replaces the buffer reference without copying it; needInfill true, the default of the
    /// one-argument form, makes the next Data read, Write or GetStoreSize serialize the fields into
    /// it again.
    /// </summary>
    protected void SetInternalData(byte[] value, bool needInfill)
    {
        RecordData = value;
        NeedInfill = needInfill;
    }
    /// <summary>
    /// Record size in memory (bytes).
    /// </summary>
    public override int GetStoreSize(ExcelVersion version)
    {
        // Fixed-size records, whose minimum and maximum sizes agree, return that size without
        // serializing. Otherwise pending field state is serialized for the given version and
        // NeedInfill is cleared, so the next Write emits those bytes once without repeating the
        // work.
        int minLen = this.MinimumRecordSize;

        if (minLen == this.MaximumRecordSize)
            return minLen;
        if (!NeedInfill)
            return m_iLength;

        this.InfillInternalData(version);
        NeedInfill = false;
        return m_iLength;
    }


    #region IDisposable Members

    public virtual void Dispose()
    {
        // OnDispose runs before the buffer is released, so overrides can still use RecordData;
        // GC.SuppressFinalize keeps the finalizer from running it again after an explicit call.
        OnDispose();
        RecordData = null;
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// A hook for subclasses, empty by default.
    /// </summary>
    protected virtual void OnDispose()
    {
    }
    #endregion
}
