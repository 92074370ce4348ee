/// <summary>
/// Reads a BIFF record whose payload may run on into following records and joins all the pieces
/// into one buffer, gdt, decrypting them if a decryptor is given. It writes the buffer back as a
/// single record, encrypting it if an encryptor is given. FillRecord scans the headers first and
/// records where each piece ends in blockOffsets, then rewinds and reads the data. The write method
/// uses the same block ends to encrypt each piece separately.
/// </summary>
[System.CLSCompliant(false)]
internal abstract class BiffEncryptedRecord : BiffRecordBase {
    /// <summary>
    /// Each 4-byte header holds the record code in its low 16 bits and the length in its high 16
    /// bits.
    /// </summary>
    private int lowWordMask = 65535;
    /// <summary>
    /// Cumulative end offsets of each piece within gdt. With encryption active, the headers between
    /// pieces count toward these offsets. For example, lengths 10 and 6 give [10, 20] when active
    /// and [10, 16] when not.
    /// </summary>
    internal System.Collections.Generic.List<int> blockOffsets = new System.Collections.Generic.List<int>();
    /// <summary>
    /// When zero or greater, this is written in place of the length field.
    /// </summary>
    protected int keyIndex = -1;
    public BiffEncryptedRecord() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual MellaRio.Core.Parser.Biff_Records.TBIFFRecord __n6b51d431df5d7f141cbececc() {
        return MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Continue;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected virtual bool IsEncryptionActive() {
        return false;
    }
    public override int FillRecord(System.IO.BinaryReader reader, MellaRio.Core.Parser.Biff_Records.DataProvider provider, MellaRio.Core.Spreadsheet.Security.IDecryptor decryptor, byte[] buffer) {
        blockOffsets = new System.Collections.Generic.List<int>();
        System.IO.Stream stream = reader.BaseStream;
        long start = stream.Position;
        provider.Read(reader, 0, 4, buffer);
        int header = provider.ReadInt32(0);
        m_iCode = header & lowWordMask;
        header >>= 16;
        m_iLength = header & lowWordMask;
        int length = m_iLength;
        int code = 0;
        int total = 0;
        int blockCount = 0;
        int continueCode = (int)__n6b51d431df5d7f141cbececc();
        while (true) {
            // The first header is never stored in gdt, so it is not counted.
            if (blockCount > 0 && IsEncryptionActive()) {
                total += 4;
            }
            stream.Position += length;
            total += length;
            blockCount++;
            blockOffsets.Add(total);
            provider.Read(reader, 0, 4, buffer);
            header = provider.ReadInt32(0);
            code = header & lowWordMask;
            header >>= 16;
            length = header & lowWordMask;
            if (code != 60 && code != continueCode) {
                break;
            }
        }
        gdt.EnsureCapacity(total);
        stream.Position = start;
        int offset = 0;
        if (IsEncryptionActive()) {
            // This skips only the first header; the total bytes read include every header that
            // follows it.
            stream.Position += 4L;
            gdt.Read(reader, 0, total, buffer);
            if (decryptor != null) {
                int dataOffset = 0;
                long streamOffset = start + 4L;
                // Example with start S and offsets [10, 20]: gdt[0,10) is decrypted at S+4, then
                // gdt[14,20) at S+18, stepping over the 4-byte header in between.
                for (int index = 0; index < blockCount; index++) {
                    int blockEnd = blockOffsets[index];
                    int size = blockEnd - dataOffset;
                    decryptor.Decrypt(gdt, dataOffset, size, streamOffset);
                    streamOffset += size + 4;
                    dataOffset = blockEnd + 4;
                }
            }
        } else {
            // The headers are read and dropped here, so gdt holds only the payloads, one after
            // another.
            for (int index = 0; index < blockCount; index++) {
                provider.Read(reader, 0, 4, buffer);
                length = provider.ReadInt16(2);
                gdt.Read(reader, offset, length, buffer, decryptor);
                offset += length;
            }
        }
        m_iLength = total;
        __n5feceb66ffc86f38d952786c();
        // The result counts every header read, not just the payload.
        return (int)(stream.Position - start);
    }
    public override int __n5feceb66ffc86f38d952786c(System.IO.BinaryWriter writer, MellaRio.Core.Parser.Biff_Records.DataProvider provider, MellaRio.Core.Spreadsheet.Security.IEncryptor encryptor, int position) {
        if (writer == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12));
        }
        if (NeedInfill) {
            __n5feceb66ffc86f38d952786c(MellaRio.ExcelVersion.Version97to2003);
        }
        if (m_iLength < 0) {
            throw new System.ApplicationException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12));
        }
        writer.Write((ushort)m_iCode);
        position += 2;
        if (keyIndex >= 0) {
            writer.Write((ushort)keyIndex);
        } else {
            writer.Write((ushort)m_iLength);
        }
        position += 2;
        if (encryptor != null) {
            int startOffset = StartDecodingOffset;
            // With no block ends, everything from StartDecodingOffset to the end is encrypted as
            // one run.
            if (blockOffsets.Count <= 0) {
                encryptor.Encrypt(gdt, startOffset, m_iLength - startOffset, position + startOffset);
            } else {
                int count = blockOffsets.Count;
                // When not active, the final length is added as a block end so that the last piece
                // is also encrypted.
                if (!IsEncryptionActive() && blockOffsets[count - 1] != m_iLength) {
                    blockOffsets.Add(m_iLength);
                }
                int offset = StartDecodingOffset;
                int blocks = blockOffsets.Count;
                for (int index = 0; index < blocks; index++) {
                    int blockEnd = blockOffsets[index];
                    int size = blockEnd - offset;
                    encryptor.Encrypt(gdt, offset, size, position);
                    // The position skips the 4-byte header that follows each block.
                    position += size + 4;
                    offset = blockEnd + 4;
                }
            }
        }
        byte[] data = ((ByteSource)provider).aqie();
        gdt.WriteInto(writer, 0, m_iLength, data);
        if (!NeedDataArray) {
            gdt.Clear();
        }
        // This makes the next write refill the data before writing it.
        NeedInfill = true;
        return m_iLength + 4;
    }
    public override object Clone() {
        BiffEncryptedRecord copy = (BiffEncryptedRecord)base.Clone();
        // The clone's gdt is replaced with the buffer from RecordBuffer.akme. Its full capacity is
        // copied, not only m_iLength bytes.
        copy.blockOffsets = ListCopier.dwe<int>(blockOffsets);
        if (gdt != null) {
            copy.gdt = RecordBuffer.akme();
            copy.gdt.EnsureCapacity(gdt.Capacity);
            gdt.CopyTo(0, copy.gdt, 0, gdt.Capacity);
        }
        return copy;
    }
}
