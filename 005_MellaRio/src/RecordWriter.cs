/*
 * Writes bytes and 16-bit values into an encrypted record buffer and splits the output into a
 * chain of length-prefixed records when a record's payload would pass its limit. Each write first
 * checks the limit. On overflow, FinishRecord patches the current record's length field, and
 * StartRecord writes a new 4-byte header made of a type and a placeholder length, then resets the
 * per-record count. Advance moves the position, the running total and the current record length
 * together.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
internal class RecordWriter : IDisposable
{
    protected EncryptedRecordBase recordBuffer;
    protected int writePosition;
    private int recordLength;
    private int totalSize;
    protected int recordLimit;
    private int recordCount;
    private int reservedSize;
    /// <summary>
    /// A value of -1 means no header has been written yet, so FinishRecord skips patching until
    /// StartRecord sets it.
    /// </summary>
    private int lengthOffset = -1;
    private TBIFFRecord recordType = TBIFFRecord.Continue;
    private int recordStart = -1;

    public event EventHandler RecordStarted;

    public RecordWriter(EncryptedRecordBase buffer, int reserved)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException(nameof(buffer));
        }
        recordBuffer = buffer;
        recordLimit = recordBuffer.MaximumRecordSize;
        reservedSize = reserved;
        // Writing resumes after the bytes the buffer already holds, and those bytes count toward
        // the first record's length.
        recordLength = recordBuffer.Length;
        writePosition = recordLength;
        totalSize = recordLength;
    }

    public int RecordRemaining
    {
        get { return recordLimit - recordLength; }
    }

    public int TotalSize
    {
        get { return totalSize; }
        set { totalSize = value; }
    }

    public int Position
    {
        get { return writePosition; }
        set { writePosition = value; }
    }

    public int ContentEnd
    {
        get
        {
            // Before any header exists, the raw position is returned; after that, the header
            // offset and the reserved size are subtracted.
            if (lengthOffset <= 0)
            {
                return writePosition;
            }
            return writePosition - lengthOffset - reservedSize;
        }
    }

    public int RecordLimit
    {
        get { return recordLimit; }
    }

    public TBIFFRecord LastRecord
    {
        get { return recordBuffer.GetLastRecord(); }
    }

    public TBIFFRecord RecordType
    {
        get { return recordType; }
        set { recordType = value; }
    }

    public virtual int MaxDataSize
    {
        // Each continuation record can hold this many bytes; for example, a reserved size of 4
        // gives 8220.
        get { return 8224 - reservedSize; }
    }

    public int RecordStart
    {
        get { return recordStart; }
    }

    public void WriteByte(byte value)
    {
        if (WouldExceedLimit(1))
        {
            FinishRecord();
            StartRecord();
        }
        recordBuffer.Write(writePosition, value);
        Advance(1);
    }

    public virtual int WriteBytes(byte[] data, int offset, int count)
    {
        int continueCount = 0;
        if (!WouldExceedLimit(count))
        {
            recordBuffer.Write(writePosition, data, offset, count);
            Advance(count);
        }
        else
        {
            // Every iteration starts a new record, even if the current one has room left. Chunks
            // are capped at recordLimit, which StartRecord has just reset. With a limit of 8224,
            // writing 20000 bytes gives chunks of 8224, 8224 and 3552 and returns 3.
            int end = offset + count;
            int current = offset;
            while (current < end)
            {
                FinishRecord();
                StartRecord();
                continueCount++;
                int chunk = end - current < recordLimit ? end - current : recordLimit;
                recordBuffer.Write(writePosition, data, current, chunk);
                Advance(chunk);
                current += recordLimit;
            }
        }
        // The length is patched after every call, including writes that were not split.
        FinishRecord();
        return continueCount;
    }

    public void WriteUInt16(ushort value)
    {
        if (WouldExceedLimit(2))
        {
            FinishRecord();
            StartRecord();
        }
        recordBuffer.Write(writePosition, value);
        Advance(2);
    }

    /// <summary>
    /// Only payload bytes are compared, because header bytes are never added to recordLength.
    /// </summary>
    public bool WouldExceedLimit(int size)
    {
        return recordLength + size > recordLimit;
    }

    public void StartRecord()
    {
        EventHandler handler = RecordStarted;
        if (handler != null)
        {
            handler(this, EventArgs.Empty);
        }
        // Only the position of the first header is kept.
        if (recordCount == 0)
        {
            recordStart = writePosition;
        }
        recordCount++;
        // Only the first record takes its type from the buffer's last record; every later one uses
        // RecordType.
        TBIFFRecord type = recordCount == 1 ? LastRecord : RecordType;
        recordBuffer.blockOffsets.Add(writePosition);
        recordBuffer.Write(writePosition, (ushort)type);
        writePosition += 2;
        lengthOffset = writePosition;
        recordLength = 0;
        recordBuffer.Write(writePosition, (ushort)recordLength);
        writePosition += 2;
        // The total includes the 4 header bytes, unlike recordLength.
        totalSize += 4;
        recordLimit = MaxDataSize;
    }

    public void FinishRecord()
    {
        if (lengthOffset >= 0)
        {
            recordBuffer.Write(lengthOffset, (ushort)recordLength);
        }
    }

    protected void Advance(int size)
    {
        writePosition += size;
        totalSize += size;
        recordLength += size;
    }

    public void Dispose()
    {
        if (recordBuffer != null)
        {
            // Clearing the reference makes a repeated Dispose do nothing.
            recordBuffer = null;
            GC.SuppressFinalize(this);
        }
    }
}
