/*
 * Reads and writes a BIFF record whose data may run on into continue records, and remembers where
 * each block ends so the same ranges can be decrypted on read and encrypted on write. FillRecord
 * first walks the chain of headers to size the data, then rewinds and loads it. In the decrypting
 * mode the 4-byte continue headers stay inside the buffer, and each block is decrypted in place;
 * otherwise the headers are stripped and the decryptor is handed to each block read. FillStream
 * rebuilds the data when NeedInfill is set, encrypts it over the stored block ranges, writes it,
 * and sets NeedInfill again for the next write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;

[CLSCompliant(false)]
internal abstract class EncryptedBlockRecord : BiffRecordBase2
{
    /// <summary>
    /// Record code of the generic continue record; it always ends a block in addition to
    /// ContinueType.
    /// </summary>
    private const int ContinueRecordCode = 60;

    /// <summary>
    /// Keeps the low 16 bits; a header int holds the code in its low half and the length in its
    /// high half.
    /// </summary>
    private int recordMask = 65535;
    /// <summary>
    /// Cumulative end offset of each block within the loaded data, counted after that block's
    /// bytes.
    /// </summary>
    internal List<int> blockOffsets = new List<int>();
    /// <summary>
    /// When non-negative, FillStream writes this in the length slot in place of m_iLength.
    /// </summary>
    protected int formatIndex = -1;

    public EncryptedBlockRecord()
    {
    }

    public virtual TBIFFRecord ContinueType
    {
        get { return TBIFFRecord.Continue; }
    }

    protected virtual bool ShouldDecrypt
    {
        get { return false; }
    }

    public override int FillRecord(BinaryReader reader, DataProvider provider, IDecryptor decryptor, byte[] buffer)
    {
        blockOffsets = new List<int>();
        Stream stream = reader.BaseStream;
        long startPosition = stream.Position;

        provider.Read(reader, 0, 4, buffer);
        int header = provider.ReadInt32(0);
        m_iCode = header & recordMask;
        header >>= 16;
        m_iLength = header & recordMask;

        int blockLength = m_iLength;
        int code;
        int totalLength = 0;
        int blockCount = 0;
        int continueCode = (int)ContinueType;

        // Each pass skips one block and reads the following header. For blocks of 100 and 50 bytes
        // with ShouldDecrypt true, the offsets become [100, 154] and totalLength is 154; with
        // ShouldDecrypt false they are [100, 150].
        do
        {
            if (blockCount > 0 && ShouldDecrypt)
            {
                totalLength += 4;
            }

            stream.Position += blockLength;
            totalLength += blockLength;
            blockCount++;
            blockOffsets.Add(totalLength);

            provider.Read(reader, 0, 4, buffer);
            header = provider.ReadInt32(0);
            code = header & recordMask;
            header >>= 16;
            blockLength = header & recordMask;
        }
        while (code == ContinueRecordCode || code == continueCode);

        m_provider.EnsureCapacity(totalLength);
        // The walk also consumed the header of the record that follows, so the stream is rewound
        // before the data is read.
        stream.Position = startPosition;

        if (ShouldDecrypt)
        {
            stream.Position += 4;
            m_provider.Read(reader, 0, totalLength, buffer);

            if (decryptor != null)
            {
                int blockStart = 0;
                long streamOffset = startPosition + 4;
                for (int i = 0; i < blockCount; i++)
                {
                    int blockEnd = blockOffsets[i];
                    int size = blockEnd - blockStart;
                    // With the offsets [100, 154], block 0 decrypts bytes 0–99 at stream offset
                    // start+4, and block 1 decrypts bytes 104–153 at start+108, so each embedded
                    // header is skipped.
                    decryptor.Decrypt(m_provider, blockStart, size, streamOffset);
                    streamOffset += size + 4;
                    blockStart = blockEnd + 4;
                }
            }
        }
        else
        {
            int offset = 0;
            for (int i = 0; i < blockCount; i++)
            {
                provider.Read(reader, 0, 4, buffer);
                // Bytes 2–3 of each header give that block's length; the header itself is not
                // copied into m_provider.
                blockLength = provider.ReadInt16(2);
                m_provider.Read(reader, offset, blockLength, buffer, decryptor);
                offset += blockLength;
            }
        }

        m_iLength = totalLength;
        ParseStructure();
        // The count covers every consumed header and block, so the caller can advance past the
        // whole chain.
        return (int)(stream.Position - startPosition);
    }

    public override int FillStream(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int streamPosition)
    {
        if (writer == null)
        {
            throw new ArgumentNullException();
        }

        if (NeedInfill)
        {
            InfillInternalData(ExcelVersion.Version97to2003);
        }

        if (m_iLength < 0)
        {
            // A negative length here means the data could not be rebuilt into a usable size.
            throw new ApplicationException();
        }

        writer.Write((ushort)m_iCode);
        streamPosition += 2;

        if (formatIndex >= 0)
        {
            writer.Write((ushort)formatIndex);
        }
        else
        {
            writer.Write((ushort)m_iLength);
        }
        streamPosition += 2;

        if (encryptor != null)
        {
            int decodingOffset = StartDecodingOffset;
            if (blockOffsets.Count > 0)
            {
                int count = blockOffsets.Count;
                // In the stripping mode the data may have grown or shrunk since it was read, so
                // its current end is added as the final range end.
                if (!ShouldDecrypt && blockOffsets[count - 1] != m_iLength)
                {
                    blockOffsets.Add(m_iLength);
                    count++;
                }

                int blockStart = StartDecodingOffset;
                for (int i = 0; i < count; i++)
                {
                    int blockEnd = blockOffsets[i];
                    int size = blockEnd - blockStart;
                    encryptor.Encrypt(m_provider, blockStart, size, streamPosition);
                    // Each range ends at the stored offset, and the next range starts 4 bytes
                    // later; the stream position moves by the range size plus those 4 bytes.
                    streamPosition += size + 4;
                    blockStart = blockEnd + 4;
                }
            }
            else
            {
                // With no recorded blocks, everything from StartDecodingOffset to the end is
                // encrypted as a single range.
                encryptor.Encrypt(m_provider, decodingOffset, m_iLength - decodingOffset, streamPosition + decodingOffset);
            }
        }

        byte[] data = ((BiffDataWriter)(object)provider).GetBuffer();
        m_provider.WriteInto(writer, 0, m_iLength, data);

        if (!NeedDataArray)
        {
            m_provider.Clear();
        }

        NeedInfill = true;
        // The 4 added bytes are the code and length header written above.
        return m_iLength + 4;
    }

    public override object Clone()
    {
        EncryptedBlockRecord record = (EncryptedBlockRecord)base.Clone();
        record.blockOffsets = ArrayCopyHelper.CloneList<int>(blockOffsets);

        if (m_provider != null)
        {
            // Gives the clone its own provider holding a copy of the full capacity, so changing
            // one record's data does not change the other's.
            record.m_provider = UnitConverter.CreateProvider();
            record.m_provider.EnsureCapacity(m_provider.Capacity);
            m_provider.CopyTo(0, record.m_provider, 0, m_provider.Capacity);
        }

        return record;
    }
}
