using System;
using System.IO;

/// <summary>
/// Walks a workbook stream record by record and rewrites record bodies in place. Each record is a
/// 2-byte type and a 2-byte length, followed by the body. Each body is transformed with its
/// absolute stream offset, so the stream must be seekable and writable.
/// </summary>
internal class PackedFileRewriter
{
    private CryptoInfo cryptoInfo;

    /// <summary>
    /// A null argument falls back to the default from NameValidator.bbka, so cryptoInfo is always
    /// set before any record is processed.
    /// </summary>
    private void SetCryptoInfo(CryptoInfo info)
    {
        if (info == null)
        {
            this.cryptoInfo = NameValidator.bbka();
        }
        else
        {
            this.cryptoInfo = info;
        }
    }

    /// <summary>
    /// Reads the 2-byte length that follows the type and leaves the stream at the body start. The
    /// value is signed, so a stored length above 32767 reads as negative and fails the minimum
    /// check. A length that runs past the end of the stream also throws. No record is ever partly
    /// rewritten from a bad header.
    /// </summary>
    private static short ReadRecordLength(Stream stream, byte[] buffer, int minimum)
    {
        stream.Read(buffer, 0, 2);
        short length = BitConverter.ToInt16(buffer, 0);
        if (length < minimum || length > stream.Length - stream.Position)
        {
            throw new InvalidDataException("Record length is out of range.");
        }
        return length;
    }

    internal void RewritePackedEntries(Stream stream, CryptoInfo info)
    {
        this.SetCryptoInfo(info);
        // Offsets passed to the cipher are absolute stream positions, so the walk must start at
        // byte 0.
        stream.Seek(0L, SeekOrigin.Begin);
        while (stream.Position < stream.Length)
        {
            byte[] buffer = new byte[2];
            stream.Read(buffer, 0, 2);
            ushort recordType = BitConverter.ToUInt16(buffer, 0);
            short length;
            // Every type not caught below falls through to the generic path, which rewrites the
            // whole body.
            if (recordType > 133)
            {
                if (recordType == 225)
                {
                    // Skips the 2-byte length plus a 2-byte body without reading the length field.
                    stream.Seek(4L, SeekOrigin.Current);
                    continue;
                }
                if (recordType == 2057)
                {
                    // Skips the 2-byte length plus a 16-byte body, left untouched.
                    stream.Seek(18L, SeekOrigin.Current);
                    continue;
                }
            }
            else
            {
                if (recordType == 47)
                {
                    // This record is stepped over by its own length and its body is never
                    // rewritten.
                    length = ReadRecordLength(stream, buffer, 0);
                    stream.Seek((long)length, SeekOrigin.Current);
                    continue;
                }
                if (recordType == 133)
                {
                    // The first 4 body bytes stay as they are. Only bytes 4 to length-1 are
                    // processed, using the offset just past those 4 bytes. For example, length 10
                    // rewrites 6 bytes starting at body+4.
                    length = ReadRecordLength(stream, buffer, 4);
                    stream.Seek(4L, SeekOrigin.Current);
                    buffer = new byte[length - 4];
                    stream.Read(buffer, 0, length - 4);
                    buffer = this.ProcessRecord(stream, buffer);
                    // After reading, the position is body+length. Seeking back by length-4 returns
                    // to body+4 so the processed bytes overwrite exactly what was read.
                    stream.Seek((long)(4 - length), SeekOrigin.Current);
                    stream.Write(buffer, 0, length - 4);
                    continue;
                }
            }
            length = ReadRecordLength(stream, buffer, 0);
            // An empty body has nothing to rewrite, and the position is already at the next
            // record.
            if (length == 0)
            {
                continue;
            }
            buffer = new byte[(int)length];
            stream.Read(buffer, 0, (int)length);
            buffer = this.ProcessRecord(stream, buffer);
            // Seeking back to the body start writes the result over the bytes it came from, and
            // the stream length does not change.
            stream.Seek((long)(-length), SeekOrigin.Current);
            stream.Write(buffer, 0, (int)length);
        }
    }

    /// <summary>
    /// The same walk, using a PageEncryptor. The thresholds differ from the other walks because
    /// record 92 is also handled here.
    /// </summary>
    internal void RewriteArchive(Stream stream, PageEncryptor encryptor)
    {
        stream.Seek(0L, SeekOrigin.Begin);
        while (stream.Position < stream.Length)
        {
            byte[] header = new byte[2];
            byte[] data = null;
            stream.Read(header, 0, 2);
            ushort recordType = BitConverter.ToUInt16(header, 0);
            short length;
            if (recordType > 92)
            {
                if (recordType == 133)
                {
                    length = ReadRecordLength(stream, header, 4);
                    stream.Seek(4L, SeekOrigin.Current);
                    header = new byte[length - 4];
                    stream.Read(header, 0, length - 4);
                    // Decrypts only bytes 4 onward. The offset is body+4 because DecryptRecord
                    // takes the current position minus the buffer length.
                    header = this.DecryptRecord(stream, header, encryptor);
                    stream.Seek((long)(4 - length), SeekOrigin.Current);
                    stream.Write(header, 0, length - 4);
                    continue;
                }
                if (recordType == 225)
                {
                    stream.Seek(4L, SeekOrigin.Current);
                    continue;
                }
                if (recordType == 2057)
                {
                    stream.Seek(18L, SeekOrigin.Current);
                    continue;
                }
            }
            else
            {
                if (recordType == 47)
                {
                    length = ReadRecordLength(stream, header, 0);
                    stream.Seek((long)length, SeekOrigin.Current);
                    continue;
                }
                if (recordType == 92)
                {
                    length = ReadRecordLength(stream, header, 0);
                    data = new byte[(int)length];
                    stream.Read(data, 0, (int)length);
                    data = this.DecryptRecord(stream, data, encryptor);
                    stream.Seek((long)(-length), SeekOrigin.Current);
                    stream.Write(data, 0, (int)length);
                    // stream.Position - length is the body start again, because the write just
                    // ended at the body end.
                    encryptor.PrepareBlock(0u);
                    uint offset = (uint)(stream.Position - length);
                    encryptor.EncryptAt(data, offset);
                    continue;
                }
            }
            length = ReadRecordLength(stream, header, 0);
            if (length == 0)
            {
                continue;
            }
            data = new byte[(int)length];
            stream.Read(data, 0, (int)length);
            data = this.DecryptRecord(stream, data, encryptor);
            stream.Seek((long)(-length), SeekOrigin.Current);
            stream.Write(data, 0, (int)length);
        }
    }

    private byte[] DecryptRecord(Stream stream, byte[] data, PageEncryptor encryptor)
    {
        // Position minus buffer length is where the buffer began in the stream. This holds only if
        // it is called right after the full read.
        uint offset = (uint)(stream.Position - (long)data.Length);
        return encryptor.DecryptAt(data, offset);
    }

    private byte[] ProcessRecord(Stream stream, byte[] data)
    {
        // The cast to uint limits usable offsets to streams under 4 GiB.
        uint startOffsetInStream = (uint)(stream.Position - (long)data.Length);
        return this.cryptoInfo.hbt(data, (ushort)0, (ushort)data.Length, startOffsetInStream);
    }

    private byte[] TransformRecord(Stream stream, byte[] data, KeyedByteTransform cipher)
    {
        // The cast to int limits offsets to 2 GiB. The length cast to short matches the 16-bit
        // record length field.
        int startOffset = (int)(stream.Position - (long)data.Length);
        return cipher.Transform(data, startOffset, (short)data.Length);
    }

    private byte[] InverseTransformRecord(Stream stream, byte[] data, KeyedByteTransform cipher)
    {
        int startOffset = (int)(stream.Position - (long)data.Length);
        return cipher.InverseTransform(data, startOffset, (short)data.Length);
    }

    internal void RewriteWithCipher(Stream stream, KeyedByteTransform cipher)
    {
        stream.Seek(0L, SeekOrigin.Begin);
        while (stream.Position < stream.Length)
        {
            byte[] buffer = new byte[2];
            stream.Read(buffer, 0, 2);
            ushort recordType = BitConverter.ToUInt16(buffer, 0);
            short length;
            if (recordType > 133)
            {
                if (recordType == 225)
                {
                    stream.Seek(4L, SeekOrigin.Current);
                    continue;
                }
                if (recordType == 2057)
                {
                    stream.Seek(18L, SeekOrigin.Current);
                    continue;
                }
            }
            else
            {
                if (recordType == 47)
                {
                    // Here this record is skipped as a fixed 2-byte length plus 6-byte body,
                    // rather than by its stored length.
                    stream.Seek(8L, SeekOrigin.Current);
                    continue;
                }
                if (recordType == 133)
                {
                    length = ReadRecordLength(stream, buffer, 4);
                    // The whole body is transformed from the body start, so the cipher stays
                    // aligned with the record start. Only bytes 4 onward are written back, and the
                    // first 4 stay as stored.
                    buffer = new byte[(int)length];
                    stream.Read(buffer, 0, (int)length);
                    buffer = this.InverseTransformRecord(stream, buffer, cipher);
                    // Returns to body+4, so writing length-4 bytes from buffer index 4 lines each
                    // byte up with its original position.
                    stream.Seek((long)(4 - length), SeekOrigin.Current);
                    stream.Write(buffer, 4, length - 4);
                    continue;
                }
            }
            length = ReadRecordLength(stream, buffer, 0);
            if (length == 0)
            {
                continue;
            }
            buffer = new byte[(int)length];
            stream.Read(buffer, 0, (int)length);
            buffer = this.InverseTransformRecord(stream, buffer, cipher);
            stream.Seek((long)(-length), SeekOrigin.Current);
            stream.Write(buffer, 0, (int)length);
        }
    }

    /// <summary>
    /// Mirror of RewriteWithCipher that uses Transform instead of InverseTransform, with the same
    /// skip rules.
    /// </summary>
    internal void RewriteWithCipherAlt(Stream stream, KeyedByteTransform cipher)
    {
        stream.Seek(0L, SeekOrigin.Begin);
        while (stream.Position < stream.Length)
        {
            byte[] buffer = new byte[2];
            stream.Read(buffer, 0, 2);
            ushort recordType = BitConverter.ToUInt16(buffer, 0);
            short length;
            if (recordType > 133)
            {
                if (recordType == 225)
                {
                    stream.Seek(4L, SeekOrigin.Current);
                    continue;
                }
                if (recordType == 2057)
                {
                    stream.Seek(18L, SeekOrigin.Current);
                    continue;
                }
            }
            else
            {
                if (recordType == 47)
                {
                    stream.Seek(8L, SeekOrigin.Current);
                    continue;
                }
                if (recordType == 133)
                {
                    length = ReadRecordLength(stream, buffer, 4);
                    buffer = new byte[(int)length];
                    stream.Read(buffer, 0, (int)length);
                    buffer = this.TransformRecord(stream, buffer, cipher);
                    stream.Seek((long)(4 - length), SeekOrigin.Current);
                    stream.Write(buffer, 4, length - 4);
                    continue;
                }
            }
            length = ReadRecordLength(stream, buffer, 0);
            if (length == 0)
            {
                continue;
            }
            buffer = new byte[(int)length];
            stream.Read(buffer, 0, (int)length);
            buffer = this.TransformRecord(stream, buffer, cipher);
            stream.Seek((long)(-length), SeekOrigin.Current);
            stream.Write(buffer, 0, (int)length);
        }
    }
}
