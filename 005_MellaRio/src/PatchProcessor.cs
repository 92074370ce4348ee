/// <summary>
/// Walks a seekable stream of records from the start to the end and rewrites record payloads in
/// place. Each record is a two-byte type read with BitConverter, usually followed by a two-byte
/// length and that many payload bytes. A few types are skipped by a fixed or stated size. Type 133
/// has its first four payload bytes left untouched, and every other payload goes to a cipher, a
/// table writer or a record transform together with the payload's absolute start offset.
/// ReadRecordLength checks every length it reads, and transformed bytes are always written back
/// over the span they came from, so the stream length never changes.
/// </summary>
internal class PatchProcessor
{
    /// <summary>
    /// Set by SetCipher at the start of each PatchStream call and read only by TransformWithCipher,
    /// so it holds whatever the most recent PatchStream call chose.
    /// </summary>
    private Cipher cipher;

    public PatchProcessor()
    {
    }

    /// <summary>
    /// A null argument falls back to the instance returned by AddressValidator.azzl(), so callers
    /// of PatchStream may pass null.
    /// </summary>
    private void SetCipher(Cipher value)
    {
        if (value == null)
        {
            cipher = AddressValidator.azzl();
        }
        else
        {
            cipher = value;
        }
    }

    internal void PatchStream(System.IO.Stream stream, Cipher value)
    {
        // This must run before the loop because TransformWithCipher reads the field.
        SetCipher(value);
        // Parsing always begins at offset zero, wherever the caller left the stream.
        stream.Seek(0L, System.IO.SeekOrigin.Begin);
        while (stream.Position < stream.Length)
        {
            byte[] buffer = new byte[2];
            stream.Read(buffer, 0, 2);
            ushort recordType = System.BitConverter.ToUInt16(buffer, 0);
            short length;
            // Types above 133 other than 225 and 2057, and types below 133 other than 47, fall
            // through to the generic length-and-payload path at the end of the loop.
            if (recordType > 133)
            {
                if (recordType == 225)
                {
                    // The four bytes after the type are skipped whole, with no length read or
                    // checked.
                    stream.Seek(4L, System.IO.SeekOrigin.Current);
                    continue;
                }
                if (recordType == 2057)
                {
                    // The eighteen bytes after the type are skipped without a length check.
                    stream.Seek(18L, System.IO.SeekOrigin.Current);
                    continue;
                }
            }
            else if (recordType == 47)
            {
                // The length is read and checked, then the payload is skipped unchanged.
                length = ReadRecordLength(stream, buffer, 0);
                stream.Seek(length, System.IO.SeekOrigin.Current);
                continue;
            }
            else if (recordType == 133)
            {
                // The length must be at least four, and only the last length - 4 bytes are
                // transformed. For length 12 with the payload at offset 200, bytes 204 to 211 are
                // read and the cipher gets position 204.
                length = ReadRecordLength(stream, buffer, 4);
                stream.Seek(4L, System.IO.SeekOrigin.Current);
                buffer = new byte[length - 4];
                stream.Read(buffer, 0, length - 4);
                buffer = TransformWithCipher(stream, buffer);
                // 4 - length is the negative of length - 4, so the stream moves back to the start
                // of the span just read.
                stream.Seek(4 - length, System.IO.SeekOrigin.Current);
                stream.Write(buffer, 0, length - 4);
                continue;
            }

            length = ReadRecordLength(stream, buffer, 0);
            // A zero length means the header is the whole record, so the next header follows
            // directly.
            if (length == 0)
            {
                continue;
            }
            buffer = new byte[length];
            stream.Read(buffer, 0, length);
            buffer = TransformWithCipher(stream, buffer);
            // Moving back by the payload length makes the write replace exactly the bytes that
            // were read.
            stream.Seek(-length, System.IO.SeekOrigin.Current);
            stream.Write(buffer, 0, length);
        }
    }

    internal void PatchStreamWithTable(System.IO.Stream stream, TableWriter table)
    {
        stream.Seek(0L, System.IO.SeekOrigin.Begin);
        while (stream.Position < stream.Length)
        {
            byte[] buffer = new byte[2];
            byte[] data;
            stream.Read(buffer, 0, 2);
            ushort recordType = System.BitConverter.ToUInt16(buffer, 0);
            short length;
            // This uses the same dispatch as PatchStream but splits at 92, so type 92 gets its own
            // branch alongside 47.
            if (recordType > 92)
            {
                if (recordType == 133)
                {
                    length = ReadRecordLength(stream, buffer, 4);
                    stream.Seek(4L, System.IO.SeekOrigin.Current);
                    buffer = new byte[length - 4];
                    stream.Read(buffer, 0, length - 4);
                    buffer = TransformWithTable(stream, buffer, table);
                    stream.Seek(4 - length, System.IO.SeekOrigin.Current);
                    stream.Write(buffer, 0, length - 4);
                    continue;
                }
                if (recordType == 225)
                {
                    stream.Seek(4L, System.IO.SeekOrigin.Current);
                    continue;
                }
                if (recordType == 2057)
                {
                    stream.Seek(18L, System.IO.SeekOrigin.Current);
                    continue;
                }
            }
            else if (recordType == 47)
            {
                length = ReadRecordLength(stream, buffer, 0);
                stream.Seek(length, System.IO.SeekOrigin.Current);
                continue;
            }
            else if (recordType == 92)
            {
                length = ReadRecordLength(stream, buffer, 0);
                data = new byte[length];
                stream.Read(data, 0, length);
                data = TransformWithTable(stream, data, table);
                stream.Seek(-length, System.IO.SeekOrigin.Current);
                stream.Write(data, 0, length);
                // After the write, the table gets acuj(0u) and then the transformed payload with
                // its start offset. The recomputed position equals the offset TransformWithTable
                // used, because the write ends where the read ended.
                table.acuj(0u);
                uint position = (uint)(stream.Position - length);
                table.acuj(data, position);
                continue;
            }

            length = ReadRecordLength(stream, buffer, 0);
            if (length == 0)
            {
                continue;
            }
            data = new byte[length];
            stream.Read(data, 0, length);
            data = TransformWithTable(stream, data, table);
            stream.Seek(-length, System.IO.SeekOrigin.Current);
            stream.Write(data, 0, length);
        }
    }

    /// <summary>
    /// Reads two bytes into the caller's buffer as a signed length. Values with the top bit set
    /// come out negative and fail the minimum check. Any length beyond the bytes left after the
    /// length field throws InvalidDataException, which keeps the caller's reads and seeks inside
    /// the stream.
    /// </summary>
    private static short ReadRecordLength(System.IO.Stream stream, byte[] buffer, int minimum)
    {
        stream.Read(buffer, 0, 2);
        short length = System.BitConverter.ToInt16(buffer, 0);
        if (length < minimum || length > stream.Length - stream.Position)
        {
            throw new System.IO.InvalidDataException();
        }
        return length;
    }

    private byte[] TransformWithTable(System.IO.Stream stream, byte[] data, TableWriter table)
    {
        // The position is taken after the payload was read, so subtracting its length gives the
        // payload's first byte. For example, a 10-byte payload whose read ended at 114 starts at
        // 104.
        uint position = (uint)(stream.Position - data.Length);
        return table.acuk(data, position);
    }

    private byte[] TransformWithCipher(System.IO.Stream stream, byte[] data)
    {
        uint position = (uint)(stream.Position - data.Length);
        // The cipher gets the whole array from index 0, its length as ushort and the payload start
        // offset.
        return this.cipher.gze(data, 0, (ushort)data.Length, position);
    }

    private byte[] ApplyEntryTransform(System.IO.Stream stream, byte[] data, RecordTransform transform)
    {
        // Uses the same start-offset rule as the table path, but as int with a short length, and
        // calls azrw.
        int position = (int)(stream.Position - data.Length);
        return transform.azrw(data, position, (short)data.Length);
    }

    private byte[] ApplyRecordTransform(System.IO.Stream stream, byte[] data, RecordTransform transform)
    {
        // Uses the same start-offset rule, but calls azrx.
        int position = (int)(stream.Position - data.Length);
        return transform.azrx(data, position, (short)data.Length);
    }

    internal void PatchRecords(System.IO.Stream stream, RecordTransform transform)
    {
        stream.Seek(0L, System.IO.SeekOrigin.Begin);
        while (stream.Position < stream.Length)
        {
            byte[] buffer = new byte[2];
            stream.Read(buffer, 0, 2);
            ushort recordType = System.BitConverter.ToUInt16(buffer, 0);
            short length;
            if (recordType > 133)
            {
                if (recordType == 225)
                {
                    stream.Seek(4L, System.IO.SeekOrigin.Current);
                    continue;
                }
                if (recordType == 2057)
                {
                    stream.Seek(18L, System.IO.SeekOrigin.Current);
                    continue;
                }
            }
            else if (recordType == 47)
            {
                // Unlike PatchStream, type 47 here is skipped as a fixed eight bytes with no
                // length read.
                stream.Seek(8L, System.IO.SeekOrigin.Current);
                continue;
            }
            else if (recordType == 133)
            {
                // Here the full payload, including its first four bytes, is read and transformed,
                // but only result bytes 4 onward are written back. For length 12 at offset 200,
                // the read ends at 212, the seek returns to 204, and result bytes 4 to 11 replace
                // 204 to 211.
                length = ReadRecordLength(stream, buffer, 4);
                buffer = new byte[length];
                stream.Read(buffer, 0, length);
                buffer = ApplyRecordTransform(stream, buffer, transform);
                stream.Seek(4 - length, System.IO.SeekOrigin.Current);
                stream.Write(buffer, 4, length - 4);
                continue;
            }

            // The generic path reads, transforms and writes back the whole payload.
            length = ReadRecordLength(stream, buffer, 0);
            if (length == 0)
            {
                continue;
            }
            buffer = new byte[length];
            stream.Read(buffer, 0, length);
            buffer = ApplyRecordTransform(stream, buffer, transform);
            stream.Seek(-length, System.IO.SeekOrigin.Current);
            stream.Write(buffer, 0, length);
        }
    }

    /// <summary>
    /// Walks the stream exactly like PatchRecords, except every payload goes through
    /// ApplyEntryTransform and therefore azrw.
    /// </summary>
    internal void PatchRecordEntries(System.IO.Stream stream, RecordTransform transform)
    {
        stream.Seek(0L, System.IO.SeekOrigin.Begin);
        while (stream.Position < stream.Length)
        {
            byte[] buffer = new byte[2];
            stream.Read(buffer, 0, 2);
            ushort recordType = System.BitConverter.ToUInt16(buffer, 0);
            short length;
            if (recordType > 133)
            {
                if (recordType == 225)
                {
                    stream.Seek(4L, System.IO.SeekOrigin.Current);
                    continue;
                }
                if (recordType == 2057)
                {
                    stream.Seek(18L, System.IO.SeekOrigin.Current);
                    continue;
                }
            }
            else if (recordType == 47)
            {
                stream.Seek(8L, System.IO.SeekOrigin.Current);
                continue;
            }
            else if (recordType == 133)
            {
                // As in PatchRecords, the transform sees all the bytes but the first four stay
                // unchanged in the stream.
                length = ReadRecordLength(stream, buffer, 4);
                buffer = new byte[length];
                stream.Read(buffer, 0, length);
                buffer = ApplyEntryTransform(stream, buffer, transform);
                stream.Seek(4 - length, System.IO.SeekOrigin.Current);
                stream.Write(buffer, 4, length - 4);
                continue;
            }

            length = ReadRecordLength(stream, buffer, 0);
            if (length == 0)
            {
                continue;
            }
            buffer = new byte[length];
            stream.Read(buffer, 0, length);
            // The transform receives the payload start offset, computed after the read, as with
            // every other path.
            buffer = ApplyEntryTransform(stream, buffer, transform);
            stream.Seek(-length, System.IO.SeekOrigin.Current);
            stream.Write(buffer, 0, length);
        }
    }
}
