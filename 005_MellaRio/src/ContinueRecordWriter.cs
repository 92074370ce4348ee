/// <summary>
/// Splits a byte range into consecutive records, each a 2-byte type 0x3c, a 2-byte length and up to
/// maximumLength payload bytes. The records go either to a BinaryWriter or into a RecordBase at a
/// given offset. The shorter overloads fix maximumLength at 8224, the highest value the checks
/// allow, and every method returns the bytes produced including the 4-byte headers.
/// </summary>
internal class ContinueRecordWriter {

    /// <summary>
    /// Supplied by the caller and never disposed here.
    /// </summary>
    private System.IO.BinaryWriter writer;
    
    public ContinueRecordWriter(System.IO.BinaryWriter value) {
        if (value == null) throw new System.ArgumentNullException("value");
        writer = value;
    }
    
    /// <summary>
    /// Covers everything from offset to the end of buffer.
    /// </summary>
    public int WriteFrom( byte[] buffer, int offset) {
        if( buffer == null)
        {
            throw new System.ArgumentNullException("buffer");
        }
        return WriteContinueRecords(buffer, offset, (buffer.Length - offset), 8224);
    }

    public int WriteRange(byte[] buffer, int offset, int count) {
        return WriteContinueRecords(buffer, offset, count, 8224);
    }

    /// <summary>
    /// With count 10000 and maximumLength 8224, records of 8224 and 1776 bytes are written and
    /// 10008 is returned. A count of 0 writes nothing and returns 0.
    /// </summary>
    public int WriteContinueRecords(   byte[] buffer,  int offset,  int count,  int maximumLength) {
        if (buffer == null) {
            throw new System.ArgumentNullException("buffer");
        }
        if (buffer.Length < offset) {
            throw new System.ArgumentOutOfRangeException("offset");
        }
        if (offset < 0) {
            throw new System.ArgumentOutOfRangeException("offset");
        }
        if( buffer.Length < (offset + count)) {
            throw new System.ArgumentOutOfRangeException("count");
        }
        if (count < 0) {
            throw new System.ArgumentOutOfRangeException("count");
        }
        if (maximumLength < 0) {
            throw new System.ArgumentOutOfRangeException("maximumLength");
        }
        if (maximumLength > 8224) {
            throw new System.ArgumentOutOfRangeException("maximumLength");
        }
        int written = 0;
        // Exclusive end index of the range.
        var iDiff = (offset + count);
        var i = offset;
        while (iDiff > i) {
            int iCount;
            if((iDiff - i) >= maximumLength) {
                iCount = maximumLength;
            } else {
                iCount = (iDiff - i);
            }
            var iCountBytes = iCount;
            // BinaryWriter writes both ushort values little-endian.
            writer.Write((ushort)0x3c);
            writer.Write((ushort)iCountBytes);
            writer.Write(buffer, i, iCountBytes);
            written = ((written + iCountBytes) + 4);
            // Stepping by maximumLength is exact for every chunk but the last, after which i
            // passes iDiff and the loop ends.
            i = (i + maximumLength);
        }
        return written;
    }

    public int WriteFromBuffer(byte[] buffer, int offset, RecordBase record, int recordOffset) {
        if (buffer == null) {
            throw new System.ArgumentNullException("buffer");
        }
        return WriteContinueRecordsToBuffer(buffer, offset, (buffer.Length - offset), 8224, record, recordOffset);
    }

    public int WriteRangeToBuffer( byte[] buffer, int offset, int count, RecordBase record, int recordOffset) {
        return WriteContinueRecordsToBuffer(buffer, offset, count, 8224, record, recordOffset);
    }

    /// <summary>
    /// Uses the same chunking as WriteContinueRecords, but each record goes into record starting at
    /// recordOffset, which advances by the chunk length plus 4.
    /// </summary>
    public int WriteContinueRecordsToBuffer(byte[] buffer, int offset, int count, int maximumLength, RecordBase record, int recordOffset) {
        if (buffer == null) {
            throw new System.ArgumentNullException("buffer");
        }
        if (buffer.Length < offset) {
            throw new System.ArgumentOutOfRangeException("offset");
        }
        if (offset < 0) {
            throw new System.ArgumentOutOfRangeException("offset");
        }
        if (buffer.Length < (offset + count)) {
            throw new System.ArgumentOutOfRangeException("count");
        }
        if (count < 0) {
            throw new System.ArgumentOutOfRangeException("count");
        }
        if (maximumLength < 0) {
            throw new System.ArgumentOutOfRangeException("maximumLength");
        }
        if (maximumLength > 8224) {
            throw new System.ArgumentOutOfRangeException("maximumLength");
        }
        if (record == null) {
            throw new System.ArgumentNullException("record");
        }
        if (recordOffset < 0) {
            throw new System.ArgumentOutOfRangeException("recordOffset");
        }
        int written = 0;
        var iDiff = (offset + count);
        var i = offset;
        // AutoGrowData is forced true while the records are written, and the caller's setting is
        // put back once the loop ends.
        var bAutoGrowData = record.AutoGrowData;
        record.AutoGrowData = true;
        while (iDiff > i) {
            int iCount;
            if ((iDiff - i) >= maximumLength) {
                iCount = maximumLength;
            } else {
                iCount = (iDiff - i);
            }

            int iCountBytes = iCount;
            record.ᜀ(recordOffset, (ushort)0x3c);
            record.ᜀ((recordOffset + 2), (ushort)iCountBytes);
            record.ᜀ((recordOffset + 4), buffer, i, iCountBytes);
            written = ((written + iCountBytes) + 4);
            // Only the local copy advances; the caller's recordOffset is unchanged.
            recordOffset = (recordOffset + (iCountBytes + 4));
            i = (i + maximumLength);
        }
        record.AutoGrowData = bAutoGrowData;
        return written;
    }
}
