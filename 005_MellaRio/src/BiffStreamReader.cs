/*
 * Reads BIFF records in sequence from a stream through a BinaryReader, handing each read to
 * BiffRecordFactory together with one reusable byte buffer and a BiffDataBuffer data provider
 * built over that same buffer. The peek methods save the stream position, read, and restore it, so
 * the next read sees the same bytes. ReadNextRecord and SeekRecord scan forward for a record id.
 * Every public read checks the stream field, which Dispose clears, so any call after disposal
 * throws ArgumentNullException.
 */
using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;

[CLSCompliant(false)]
internal class BiffStreamReader : IDisposable
{
    private const int MaxBufferSize = 262144;

    private const int DefaultMaxRecordSize = 1536;

    private Stream stream;

    private BinaryReader reader;

    private bool disposed;

    private bool closeStream;

    private int maxRecordSize;

    private byte[] buffer;

    private DataProvider dataProvider;

    public Stream BaseStream()
    {
        return stream;
    }

    public BinaryReader Reader()
    {
        return reader;
    }

    public int MaxRecordSize()
    {
        return maxRecordSize;
    }

    public void SetMaxRecordSize(int value)
    {
        maxRecordSize = value;
    }

    public byte[] Buffer()
    {
        return buffer;
    }

    public DataProvider DataProvider()
    {
        return dataProvider;
    }

    private BiffStreamReader()
    {
        maxRecordSize = 1536;
        // One buffer is allocated per reader; the data provider wraps this same array and the
        // array is also passed to each factory call.
        buffer = new byte[8228];
        dataProvider = new BiffDataBuffer(buffer);
    }

    public BiffStreamReader(Stream stream)
        : this()
    {
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\0龿", 18));
        }
        this.stream = stream;
        reader = new BinaryReader(this.stream);
    }

    public BiffStreamReader(Stream stream, bool closeStream)
        : this(stream)
    {
        // With the one-argument constructor closeStream stays false, so Dispose leaves the reader
        // and stream open for the caller to close.
        this.closeStream = closeStream;
    }

    public void Dispose()
    {
        if (disposed)
        {
            return;
        }
        // Set first so a second Dispose returns at once; clearing the fields below makes each read
        // method's stream check throw afterwards.
        disposed = true;
        if (closeStream)
        {
            ((IDisposable)reader).Dispose();
            ((IDisposable)stream).Dispose();
        }
        stream = null;
        reader = null;
        buffer = null;
        if (dataProvider != null)
        {
            dataProvider.Dispose();
            dataProvider = null;
        }
    }

    public bool HasMoreRecords()
    {
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("漇", 14));
        }
        bool result;
        try
        {
            if (stream.Position == stream.Length)
            {
                result = true;
            }
            else
            {
                // Reads the next 16-bit id and then steps back two bytes, so the record itself is
                // left unread.
                int recordId = reader.ReadInt16();
                reader.BaseStream.Position -= 2L;
                result = recordId == 0;
            }
        }
        catch (Exception)
        {
            result = true;
        }
        return result;
    }

    public BiffRecordRaw ReadRecord()
    {
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("漗", 6));
        }
        return BiffRecordFactory.ReadRecord(reader, dataProvider, buffer);
    }

    public BiffRecordRaw ReadDecryptedRecord(IDecryptor decryptor)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("漯", 6));
        }
        return BiffRecordFactory.ReadRecord(reader, dataProvider, decryptor, buffer);
    }

    public BiffRecordRaw PeekRecord()
    {
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("漽", 11));
        }
        long position = stream.Position;
        BiffRecordRaw result = ReadRecord();
        stream.Position = position;
        return result;
    }

    public TBIFFRecord PeekTypedRecord()
    {
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("漶", 18));
        }
        long position = stream.Position;
        // The stream position is restored afterwards, however far the factory call moved it.
        TBIFFRecord result = (TBIFFRecord)BiffRecordFactory.PeekRecordId(reader);
        stream.Position = position;
        return result;
    }

    public BiffRecordRaw ReadNextRecord()
    {
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        BiffRecordRaw result = null;
        byte[] bytes = new byte[2];
        // Each pass reads two bytes as a little-endian id; a non-matching id skips no record body,
        // so the scan advances two bytes at a time.
        do
        {
            if (result != null)
            {
                return result;
            }
            stream.Read(bytes, 0, 2);
            TBIFFRecord recordType = (TBIFFRecord)(bytes[0] + (bytes[1] << 8));
            if (recordType == TBIFFRecord.BOF || recordType == TBIFFRecord.BOF2)
            {
                // Skips the two bytes that follow the id, then reads the next two.
                stream.Position += 2L;
                stream.Read(bytes, 0, 2);
                int length = bytes[0] + (bytes[1] << 8);
                if (length < MaxRecordSize())
                {
                    throw new FormatException(string.Concat(new object[]
                    {
                        RecordTableEnumerator.b("", 18),
                        MaxRecordSize(),
                        RecordTableEnumerator.b("", 18),
                        length
                    }));
                }
                // Rewinds over the id and the four bytes read after it; for example, an id at
                // offset 100 leaves the stream at 106, and this returns it to 100 so the factory
                // reads the record from its start.
                stream.Position -= 6L;
                result = BiffRecordFactory.ReadRecord(reader, dataProvider, buffer);
            }
        }
        while (stream.Position < stream.Length);
        return null;
    }

    public BiffRecordRaw SeekRecord(TBIFFRecord recordType)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("漿", 15));
        }
        BiffRecordRaw result = null;
        do
        {
            if (result != null)
            {
                return result;
            }
            // ReadByte gives -1 at the end of the stream, which the mask turns into 255. Unlike
            // ReadNextRecord, a match does not rewind, so the factory starts reading just past the
            // id.
            int recordId = (stream.ReadByte() & 255) + ((stream.ReadByte() & 255) << 8);
            if (recordId == (int)recordType)
            {
                result = BiffRecordFactory.ReadRecord(reader, dataProvider, buffer);
            }
        }
        while (stream.Position < stream.Length);
        return null;
    }

    protected BiffRecordRaw PeekRecordHeader()
    {
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("漷", 16));
        }
        Stream baseStream = reader.BaseStream;
        long position = baseStream.Position;
        BiffRecordRaw record = null;
        // ReadInt16 is signed, so both a zero id and ids of 0x8000 or more leave the result null.
        int recordId = reader.ReadInt16();
        if (recordId > 0)
        {
            record = RawBiffRecord.SharedInstance();
        }
        baseStream.Position = position;
        return record;
    }
}
