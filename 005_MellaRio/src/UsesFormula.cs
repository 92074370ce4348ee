/*
 * Reads and writes spreadsheet binary records whose payload may run on into following continue
 * records. Filling takes two passes over the stream: the first walks the 4-byte headers to total
 * the payload and store where each part ends in ContinueOffsets, and the second rewinds and reads
 * the payload into the dsd buffer. Saving writes one header, then encrypts the buffer segment by
 * segment using those stored offsets before writing it. Clone gives the copy its own buffer.
 */
using System;
using System.IO;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;

[Serializable]
internal partial class SpreadsheetParseException : System.ApplicationException
{
    public SpreadsheetParseException() : this("") { }

    public SpreadsheetParseException(string message, System.Exception innerException) : base(message, innerException) { }
}

/// <summary>
/// Base class for biff records whose data may span continue records
/// </summary>
[CLSCompliant(false)]
internal abstract class EncryptedBiffRecord : BiffRecord
{
    #region Fields
    /// <summary>
    /// Each header is read as one 32-bit little-endian value: the low word is the record code and
    /// the high word is the payload length.
    /// </summary>
    int wordMask = 0xffff;

    /// <summary>
    /// Offsets at which each part of the record data ends
    /// </summary>
    internal List<int> ContinueOffsets = new List<int>();

    /// <summary>
    /// Value written in place of the record length, if not negative
    /// </summary>
    protected int HeaderFlags = -1;

    #endregion
    #region Constructor

    public EncryptedBiffRecord() { }

    #endregion

    /// <summary>
    /// The scan accepts this code as well as the standard Continue code, so an override can chain a
    /// different continuation record.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual MellaRio.Core.Parser.Biff_Records.TBIFFRecord ContinueRecordCode()
    {
        return TBIFFRecord.Continue;
    }

    /// <summary>
    /// When true, continue headers stay inside the buffer: each part after the first adds 4 to the
    /// offsets, and the payload is read as one block.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    protected virtual bool UsesEncryption() { return false; }

    /// <summary>
    /// Fills the record with data, reading from a stream
    /// </summary>
    /// <param name="reader">Stream to read from</param>
    /// <param name="provider">The data provider</param>
    /// <param name="decryptor">Decryptor used for protected data, may be null</param>
    /// <param name="buffer">Buffer passed on to every read</param>
    public override int FillRecord(System.IO.BinaryReader reader, MellaRio.Core.Parser.Biff_Records.DataProvider provider,
        MellaRio.Core.Spreadsheet.Security.IDecryptor decryptor, byte[] buffer)
    {
        ContinueOffsets = new List<int>();
        Stream tempStream = reader.BaseStream;
        long startOffset = tempStream.Position;

        // Example: a header with code 0x00FC and length 0x0010 reads as 0x001000FC, which gives
        // m_iCode 0x00FC and m_iLength 0x0010.
        provider.Read(reader, 0, 4, buffer);
        int opCode = provider.ReadInt32(0);
        m_iCode = opCode & wordMask;

        opCode >>= 16;
        m_iLength = opCode & wordMask;
        int len = m_iLength;

        int nextCode = 0;
        int freeSpace = 0;
        int nContinueRecords = 0;

        int continueCode = (int)ContinueRecordCode();
        // Example: a 100-byte record followed by continues of 50 and 30 bytes gives offsets 100,
        // 150, 180. With UsesEncryption it gives 100, 154, 188.
        do
        {
            if (nContinueRecords > 0 && UsesEncryption())
                freeSpace += 4;

            // The payload is skipped here, not read, so the next header can be checked.
            tempStream.Position += len;
            freeSpace += len;
            nContinueRecords++;
            ContinueOffsets.Add(freeSpace);

            provider.Read(reader, 0, 4, buffer);
            opCode = provider.ReadInt32(0);
            nextCode = opCode & wordMask;
            opCode >>= 16;
            len = opCode & wordMask;
        }
        while (nextCode == (int)TBIFFRecord.Continue || nextCode == continueCode);

        dsd.EnsureCapacity(freeSpace);
        // The second pass starts back at the record's own header.
        tempStream.Position = startOffset;

        if (UsesEncryption())
        {
            // Only the first header is skipped, so the freeSpace bytes read next include any
            // embedded continue headers.
            tempStream.Position += 4;

            dsd.Read(reader, 0, freeSpace, buffer);

            if (decryptor != null)
            {
                // Each part is decrypted on its own, together with the stream position of its
                // data. With offsets 100, 154, 188, the parts are buffer [0,100) at start+4,
                // [104,154) at start+108 and [158,188) at start+162.
                int oldFreeSpace = 0;
                long newStartOffset = startOffset + 4;

                int i = 0;
                while ( i < nContinueRecords)
                {
                    int continueLen = ContinueOffsets[i];
                    int continueDataLen = continueLen - oldFreeSpace;

                    decryptor.Decrypt(dsd, oldFreeSpace, continueDataLen, newStartOffset);

                    newStartOffset += (continueDataLen + 4);
                    oldFreeSpace = continueLen + 4;
                    ++i;
                }
            }
        }
        else
        {
            // Each pass reads a header, including the first record's own, and appends only its
            // data at encOffset. This drops the headers and joins the parts end to end.
            int encOffset = 0;
            int j = 0;

            #region Read continue records directly into buffer

            while (j < nContinueRecords)
            {
                provider.Read(reader, 0, 4, buffer);
                len = provider.ReadInt16(2);

                dsd.Read(reader, encOffset, len, buffer, decryptor);
                encOffset += len;

                ++j;
            }

            #endregion
        }

        // From here on the length is the combined payload, with embedded headers counted when
        // UsesEncryption is true.
        m_iLength = freeSpace;
        __n5feceb66ffc86f38d952786c();

        // Returns the bytes consumed. In the 100/50/30 encrypted example that is 4 + 188 = 192.
        return (int)(tempStream.Position - startOffset);
    }
    /// <summary>
    /// Saves the record to the specified BinaryWriter.
    /// </summary>
    /// <param name="writer">The writer to save data to.</param>
    /// <exception cref="ArgumentNullException">writer is null.</exception>
    public override int __n5feceb66ffc86f38d952786c(System.IO.BinaryWriter writer,
        MellaRio.Core.Parser.Biff_Records.DataProvider provider, MellaRio.Core.Spreadsheet.Security.IEncryptor encryptor, int streamOffset)
    {
        int tagSize = 12;
        if(writer == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", tagSize));

        if (NeedInfill)
            __n5feceb66ffc86f38d952786c(MellaRio.ExcelVersion.Version97to2003);

        // A negative length is rejected before anything is written.
        if (m_iLength < 0)
            throw new System.ApplicationException(RecordTableEnumerator.b("", tagSize));

        writer.Write((ushort)m_iCode);
        streamOffset += 2;

        // A non-negative HeaderFlags takes the place of the length in the header.
        if (HeaderFlags >= 0)
            writer.Write((ushort)HeaderFlags);
        else
            writer.Write((ushort)m_iLength);
        streamOffset += 2;

        if (encryptor != null)
        {
            int startEncOffset = StartDecodingOffset;

            if (ContinueOffsets.Count > 0)
            {
                // The total length is appended as a final offset so that the tail after the last
                // stored offset is also encrypted.
                if (!UsesEncryption() && ContinueOffsets[ContinueOffsets.Count - 1] != m_iLength)
                    ContinueOffsets.Add(m_iLength);

                #region Encrypting continue records
                int nContinueRecords = ContinueOffsets.Count;
                int i = 0;
                int decryptPos = StartDecodingOffset;

                // Each segment runs from decryptPos to its end offset. Four bytes are then skipped
                // in both the buffer and the stream for the next header, mirroring the decryption
                // loop in FillRecord.
                while (i < nContinueRecords)
                {
                    int currentContinue = ContinueOffsets[i];
                    int len = currentContinue - decryptPos;

                    encryptor.Encrypt(dsd, decryptPos, len, streamOffset);

                    streamOffset += (len + 4);
                    decryptPos = currentContinue + 4;
                    ++i;
                }
                #endregion
            }
            else
            {
                // With no offsets, one block from StartDecodingOffset to the end is encrypted, at
                // the matching stream position.
                encryptor.Encrypt(dsd, startEncOffset, m_iLength - startEncOffset, streamOffset + startEncOffset);
            }
        }

        byte[] writeBuffer = ((RecordPayloadSource)provider).hkm();
        // The whole payload goes out as one block after the single header written above.
        dsd.WriteInto(writer, 0, m_iLength, writeBuffer);

        if (!NeedDataArray)
            dsd.Clear();

        NeedInfill = true;

        // Bytes written: the 4-byte header plus the payload.
        return m_iLength + 4;
    }

    #region Copying
    public override object Clone()
    {
        EncryptedBiffRecord result = (EncryptedBiffRecord)base.Clone();

        // The copy gets a new buffer of the same capacity and a copy of its contents, so later
        // edits or clears on one record do not reach the other.
        if(dsd != null)
        {
            result.dsd = AppHeap.tew();
            result.dsd.EnsureCapacity(dsd.Capacity);
            dsd.CopyTo(0, result.dsd, 0, dsd.Capacity);
        }

        result.ContinueOffsets = ListCloner.rad<int>(ContinueOffsets);

        return result;
    }
    #endregion

}
