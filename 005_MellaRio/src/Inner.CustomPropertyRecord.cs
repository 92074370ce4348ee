/// <summary>
/// Custom property record
/// </summary>
[System.CLSCompliant(false)]
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.CustomProperty)]
internal class CustomPropertyRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw, MellaRio.Core.Parser.Biff_Records.IRecordStorage {
    /// <summary>
    /// Begin fixed values
    /// </summary>
    private const int wrapperEquals = 7;
    /// <summary>
    /// Upper bound for the property name length; the Name setter rejects longer names, which keeps
    /// the name length within the single byte that InfillInternalData stores it in.
    /// </summary>
    private const int wrapperNotEquals = 255;

    /// <summary>
    /// The two leading bytes that InfillInternalData writes at the start of the record data;
    /// FillRecord and ParseStructure skip them without checking them.
    /// </summary>
    private static readonly byte[] encryptDecryptPlus = { 0x00, 0x10 };

    /// <summary>
    /// Property name, written as one ASCII byte per character after a one-byte length.
    /// </summary>
    private string m_strName;
    /// <summary>
    /// Property value, written as UTF-16 (Encoding.Unicode) after a four-byte length that counts
    /// bytes, not characters.
    /// </summary>
    private string m_strValue;

    /// <summary>
    /// Create new instance of CustomPropertyRecord
    /// </summary>
    public CustomPropertyRecord()
    {
    }

    /// <summary>
    /// Create new instance from stream
    /// </summary>
    /// <param name="stream">Stream</param>
    public CustomPropertyRecord(System.IO.Stream stream, out int iSize)
        : base(stream, out iSize)
    {
    }

    /// <summary>
    /// Create new instance of CustomPropertyRecord
    /// </summary>
    /// <param name="iCapacity">Initial record capacity</param>
    public CustomPropertyRecord(int iCapacity)
        : base(iCapacity)
    {
    }

    /// <summary>
    /// Gets or sets property name
    /// </summary>
    public string Name
    {
        get
        {
            return m_strName;
        }
        set
        {
            // Null and empty names are rejected here, so WriteRecord and GetStoreSize7 can assume
            // a usable string once the setter has run.
            if (value == null)
                throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));

            if (value.Length == 0)
                throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));

            if (value.Length > wrapperNotEquals)
                throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));

            m_strName = value;
        }
    }

    /// <summary>
    /// Gets or sets property value
    /// </summary>
    public string Value
    {
        get
        {
            return m_strValue;
        }
        set
        {
            // Value has no upper limit here; a long value is what makes WriteRecord split the
            // record into CONTINUE segments.
            if (value == null)
                throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));

            if (value.Length == 0)
                throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));

            m_strValue = value;
        }
    }

    /// <summary>
    /// Parse object form data stream
    /// </summary>
    /// <param name="reader">Source reader</param>
    /// <param name="provider">Data provider to read into</param>
    /// <param name="decryptor">Decryptor, may be null</param>
    /// <param name="buffer">Temporary buffer</param>
    /// <returns>Number of bytes read from stream</returns>
    public override int FillRecord(System.IO.BinaryReader reader, MellaRio.Core.Parser.Biff_Records.DataProvider provider, MellaRio.Core.Spreadsheet.Security.IDecryptor decryptor, byte[] buffer)
    {
        // The stream position is saved before anything is read so that the catch block can rewind
        // to the start of this record on failure.
        if (reader == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));

        System.IO.Stream stream = reader.BaseStream;
        long iBeginPos = stream.Position;                               // backup position to recover from
        long iStreamLength = stream.Length;

        // Read code and size
        provider.Read(reader, 0, 4, buffer);

        m_iCode = 
            provider.ReadInt16(0);
        
        m_iLength = 
            provider.ReadInt16(2);

        try
        {
            // Bytes left in the stream after the 4-byte code/length header; the checks below use
            // it to refuse a declared length that runs past the end of the stream.
            long iRemains = iStreamLength - iBeginPos - 4;

            if (iRemains < 0)
                throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));

            if (m_iCode == 0)
                throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));

            if (m_iLength < MinimumRecordSize && !IsAllowShortData)
                throw new RecordDataException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) +
                    ((MellaRio.Core.Parser.Biff_Records.TBIFFRecord)m_iCode).ToString() +
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + m_iLength.ToString() +
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + MinimumRecordSize.ToString());

            if (iRemains - m_iLength < 0)
                throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));

            // The whole declared body is read into the provider starting at offset 0, so every
            // offset below is relative to the data, not to the header.
            provider.Read(reader, 0, m_iLength, null);

            // The decryptor's stream position is iBeginPos + 4 + startPlace because the body
            // starts 4 bytes after the record header in the stream.
            if (decryptor != null && NeedDecoding)
            {
                int startPlace = StartDecodingOffset;
                decryptor.Decrypt(provider, startPlace, m_iLength - startPlace, iBeginPos + 4 + startPlace);
            }

            StreamPos = iBeginPos;

            // The length is clamped after decryption, so decryption still covers every byte that
            // was read.
            if (m_iLength > MaximumRecordSize)
                m_iLength = MaximumRecordSize;

            // read property name
            int iId = 0;
            // Skips the two leading bytes, then reads the 4-byte value length and the 1-byte name
            // length, giving the layout header(2), value length(4), name length(1), name, value.
            iId += 2;
            int iLen = provider.ReadInt32(iId);
            iId += 4;
            int iLenStr = provider.ReadByte(iId);
            iId += 1;
            System.Text.Encoding enc = System.Text.Encoding.ASCII;

            m_strName = 
                provider.ReadString(iId, iLenStr, enc, false);
            iId += iLenStr;

            // Bytes of this record left for the value; for name "Ab" in a 15-byte record, iId is 7
            // + 2 = 9 and iAvailable is 6.
            int iAvailable = m_iLength - iId;

            if (iLen < 0 || iAvailable < 0)
                throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));

            // read string (property value)
            if (iLen <= iAvailable)
            {
                // Whole value fits: iLen bytes are decoded as UTF-16, so a 6-byte value gives 3
                // characters.
                m_strValue = provider.ReadString(iId, iLen, System.Text.Encoding.Unicode, true);
            }
            else
            {
                // value continues in CONTINUE records
                if ((long)iLen - iAvailable > stream.Length - stream.Position)
                    throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));

                // Assembly buffer for the value: the part already in this record is copied first,
                // and continuation segments are appended after it.
                byte[] record = new byte[iLen];
                provider.CopyTo(iId, record, 0, iAvailable);
                // iId now indexes into record rather than the provider, pointing just past the
                // bytes copied from the first record.
                iId = iAvailable;

                // Each pass reads a 4-byte segment header directly from the stream (code, then
                // size, both little-endian 16-bit) and appends that segment's bytes.
                while (iId < iLen)
                {
                    // Read segment header
                    byte[] bRec = new byte[2];
                    stream.Read(bRec, 0, 2);
                    int iRecCode = System.BitConverter.ToUInt16(bRec, 0);
                    stream.Read(bRec, 0, 2);
                    int iRecSize = System.BitConverter.ToUInt16(bRec, 0);

                    // Only segments with code 0x43C or 0x3C are treated as continuation; any other
                    // code stops the loop, leaving the rest of record zero-filled.
                    if (iRecCode != 0x43C && iRecCode != 0x3C)
                        break;

                    // Copy segment data
                    bRec = new byte[iRecSize];
                    if (stream.Read(bRec, 0, iRecSize) != iRecSize)
                        throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                    // The copy is capped at the bytes still missing, so a segment larger than
                    // needed cannot overrun record; iId still advances by the full segment size,
                    // which ends the loop.
                    int iCopySize = System.Math.Min(iRecSize, iLen - iId);
                    System.Array.Copy(bRec, 0, record, iId, iCopySize);
                    iId += iRecSize;
                }

                // Decodes all iLen bytes, including any that no segment supplied.
                m_strValue = System.Text.Encoding.Unicode.GetString(record, 0, iLen);
            }

            // Bytes consumed from the stream: the 4-byte header, the body, and any continuation
            // segments read in the loop.
            return (int)(stream.Position - iBeginPos);
        } // try
        catch (System.ApplicationException)
        {
            // Rewinds to the record start and rethrows, so the caller sees the stream where it was
            // before this call.
            stream.Position = iBeginPos;
            throw;
        } // catch
    }

    /// <summary>
    /// Parse object from data array
    /// </summary>
    /// <param name="provider">Source data</param>
    /// <param name="iOffset">Position in data to begin read from</param>
    /// <param name="iArraySize">Length of parsed data</param>
    /// <param name="version">Excel version</param>
    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int iOffset, int iArraySize, MellaRio.ExcelVersion version)
    {
        // Same layout as FillRecord without the length checks or continuation handling: skip 2
        // header bytes, read the value length and the name length, then the name and the value.
        iOffset += 2;
        int iLen = provider.ReadInt32(iOffset);
        iOffset += 4;
        int iLenStr = provider.ReadByte(iOffset);
        iOffset += 1;
        System.Text.Encoding enc = System.Text.Encoding.ASCII;
        
        m_strName = 
            provider.ReadString(iOffset, iLenStr, enc, false);
        iOffset += iLenStr;

        m_strValue = provider.ReadString(iOffset, iLen, System.Text.Encoding.Unicode, true);
    }
  
    /// <summary>
    /// Writes record into stream
    /// </summary>
    /// <returns>Number of written bytes</returns>
    public override int WriteRecord(System.IO.BinaryWriter writer, MellaRio.Core.Parser.Biff_Records.DataProvider provider, MellaRio.Core.Spreadsheet.Security.IEncryptor encryptor, int iStreamOffset)
    {
        if (writer == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));

        // The size is always computed for the 97–2003 format, whatever version the caller works
        // with.
        m_iLength = GetStoreSize(MellaRio.ExcelVersion.Version97to2003);

        if (m_iLength < 0)
            throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + TypeCode.ToString());

        int offset = 0;
        // One 4-byte code/length header plus the data; it grows below when the data is split.
        int iTotalDataLength = m_iLength + 4;

        if (m_iLength > 0)
        {
            // Data longer than DEF_RECORD_MAX_SIZE is written as a first record plus CONTINUE
            // segments, each segment with its own 4-byte header.
            if (m_iLength > DEF_RECORD_MAX_SIZE)
            {
                int iRecords;

                // Ceiling division: a length of 2 × DEF_RECORD_MAX_SIZE + 10 gives 3 records and
                // 12 header bytes in total.
                if (m_iLength % DEF_RECORD_MAX_SIZE == 0)
                    iRecords = m_iLength / DEF_RECORD_MAX_SIZE;
                else
                    iRecords = m_iLength / DEF_RECORD_MAX_SIZE + 1;

                iTotalDataLength = m_iLength + 4 * iRecords;

                provider.EnsureCapacity(iTotalDataLength);

                string sKeyName = m_strName;
                string sPropValue = m_strValue;
                int a1 = m_iLength;

                byte[] bArray = new byte[a1];
                // The same body as InfillInternalData builds, laid out by hand into one array:
                // byte 1 matches the second byte of encryptDecryptPlus, value byte length at 2–5,
                // name length at 6, ASCII name from 7, UTF-16 value after it.
                bArray[1] = 0x10;
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(
                    (sPropValue.Length) * 2), 0, bArray, 2, 4);
                bArray[6] = (byte)sKeyName.Length;
                System.Buffer.BlockCopy(System.Text.Encoding.ASCII.GetBytes(sKeyName),
                                  0, bArray, 7, sKeyName.Length);
                System.Buffer.BlockCopy(System.Text.Encoding.Unicode.GetBytes(
                    sPropValue), 0, bArray,
                                             sKeyName.Length + 7,
                                             sPropValue.Length * 2);
                provider.WriteInt16(offset, (short)m_iCode);
                offset += 2;
                
                // The first record always carries exactly DEF_RECORD_MAX_SIZE bytes of the body.
                provider.WriteInt16(offset, DEF_RECORD_MAX_SIZE);
                offset += 2;
                provider.WriteBytes(offset, bArray, 0, DEF_RECORD_MAX_SIZE);
                int i = DEF_RECORD_MAX_SIZE;
                offset += DEF_RECORD_MAX_SIZE;
                byte[] bTemp = new byte[4];

                int iRecSize;
                // Emits full DEF_RECORD_MAX_SIZE segments until what remains fits, then writes
                // that last segment and leaves the loop; i tracks how much of bArray has been
                // written.
                for (; ; )
                {
                    iRecSize = bArray.Length - i;
                    if (iRecSize <= DEF_RECORD_MAX_SIZE)
                    {
                        // Fill last CONTINUE header
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(0x43C), 0, bTemp, 0, 2);
                        // The size field takes only the two low bytes of the int, which is enough
                        // because iRecSize is at most DEF_RECORD_MAX_SIZE here.
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(iRecSize), 0, bTemp, 2, 2);
                        provider.WriteBytes(offset, bTemp);
                        offset += 4;

                        // Copy CONTINUE data
                        provider.WriteBytes(offset, bArray, i, iRecSize);
                        offset += iRecSize;
                        break;
                    }

                    // Fill CONTINUE header
                    System.Buffer.BlockCopy(System.BitConverter.GetBytes(0x43C), 0, bTemp, 0, 2);
                    System.Buffer.BlockCopy(System.BitConverter.GetBytes(DEF_RECORD_MAX_SIZE), 0, bTemp, 2, 2);
                    provider.WriteBytes(offset, bTemp);
                    offset += 4;

                    // Copy CONTINUE data
                    provider.WriteBytes(offset, bArray, i, DEF_RECORD_MAX_SIZE);
                    offset += DEF_RECORD_MAX_SIZE;
                    i += DEF_RECORD_MAX_SIZE;
                }
            }
            else
            {
                provider.WriteInt16(offset, (short)m_iCode);
                offset += 2;
                provider.WriteInt16(offset, (short)m_iLength);
                offset += 2;
                InfillInternalData(provider, offset, MellaRio.ExcelVersion.Version97to2003);
            }
        }

        // The cast requires the provider to be a ByteArrayDataProvider, otherwise it throws
        // InvalidCastException; the array obtained through jbj is what WriteInto receives.
        byte[] arrData = ((ByteArrayDataProvider)provider).jbj();

        if (encryptor != null && NeedDecoding)
        {
            int startPlace = StartDecodingOffset;
            // Unlike FillRecord, the provider here holds the 4-byte header at offset 0, so
            // encryption starts at 4 + startPlace.
            encryptor.Encrypt(provider, 4 + startPlace, m_iLength - startPlace, iStreamOffset + 4 + startPlace);
        }

        // Writes the header(s) and data in one call, iTotalDataLength bytes from provider offset
        // 0.
        provider.WriteInto(writer, 0, iTotalDataLength, arrData);

        return iTotalDataLength;
    }

    /// <summary>
    /// Converts object to byte array
    /// </summary>
    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int iOffset, MellaRio.ExcelVersion version)
    {
        // The length is computed from the current name and value before any bytes are written.
        m_iLength = GetStoreSize(version);

        provider.WriteBytes(iOffset, encryptDecryptPlus, 0, encryptDecryptPlus.Length);
        iOffset += encryptDecryptPlus.Length;
        // The value length is written last, at iLenBreak, once the encoded value size is known;
        // the name length byte goes at iLenBreak + 4.
        int iLenBreak = iOffset; // position for value length - should be coded later
        iOffset += 4;            // after string length
        iOffset++;               // after one byte length
        System.Text.Encoding enc = System.Text.Encoding.ASCII;

        byte[] temp = enc.GetBytes(m_strName);
        int iLen = temp.Length;
        provider.WriteBytes(iOffset, temp, 0, iLen);
        provider.WriteByte(iLenBreak + 4, (byte)iLen);
        iOffset += iLen;
        
        temp = System.Text.Encoding.Unicode.GetBytes(m_strValue);
        iLen = temp.Length;

        provider.WriteBytes(iOffset, temp, 0, iLen);
        // Stores the encoded byte count, so a 3-character value is written as 6.
        provider.WriteInt32(iLenBreak, iLen);
    }

    /// <summary>
    /// Gets store array size
    /// </summary>
    /// <param name="version">Excel version to handle.</param>
    /// <returns></returns>
    public override int GetStoreSize7(MellaRio.ExcelVersion version)
    {
        // 2 bytes header, 4 bytes value length, 1 byte name length
        System.Text.Encoding enc = System.Text.Encoding.ASCII;

        // For name "Ab" and value "xyz": 2 + 1 + 4 + 2 + 6 = 15 bytes.
        int iSizeVal = 2 + 1 + 4 + enc.GetByteCount(m_strName)
            + System.Text.Encoding.Unicode.GetByteCount(m_strValue);

        return iSizeVal;
    }
}
