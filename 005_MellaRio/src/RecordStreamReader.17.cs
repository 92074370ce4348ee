/*
 * Reads BIFF records from a stream through a BinaryReader, passing each read to BiffRecordFactory
 * with one shared byte buffer and the BufferDataProvider that wraps it. Peek-style methods save
 * the stream position, read, and put the position back. Scan methods consume two bytes per pass
 * until a wanted code appears or the end is reached. Every read method throws once Dispose has
 * cleared the stream.
 */
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;
using System;
using System.IO;

[CLSCompliant(false)]
internal partial class RecordStreamReader : IDisposable
{
    /// <summary>
    /// This is the minimum accepted value for the word at offset 4 of a BOF record in
    /// ReadNextSubstream; SetRecordLimit changes it per instance.
    /// </summary>
    private const int DefaultRecordLimit = 1536;

    private Stream stream;
    private BinaryReader reader;
    private bool disposed;
    private bool ownsStream;
    private int recordLimit;
    private byte[] buffer;
    private DataProvider dataProvider;

    public Stream GetStream()
    {
        return stream;
    }

    public BinaryReader GetReader()
    {
        return reader;
    }

    public int GetRecordLimit()
    {
        return recordLimit;
    }

    public void SetRecordLimit(int value)
    {
        recordLimit = value;
    }

    public byte[] GetBuffer()
    {
        return buffer;
    }

    public DataProvider GetDataProvider()
    {
        return dataProvider;
    }

    private RecordStreamReader()
    {
        recordLimit = DefaultRecordLimit;
        // One 8228-byte buffer is allocated per reader and shared by the data provider and every
        // factory call.
        buffer = new byte[8228];
        dataProvider = new BufferDataProvider(buffer);
    }

    public RecordStreamReader(Stream stream) : this()
    {
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        this.stream = stream;
        reader = new BinaryReader(this.stream);
    }

    public RecordStreamReader(Stream stream, bool ownsStream) : this(stream)
    {
        this.ownsStream = ownsStream;
    }

    public void Dispose()
    {
        if (disposed)
        {
            return;
        }
        disposed = true;
        // Only an owned stream and reader are disposed, so a borrowed stream stays open. The data
        // provider is always disposed, and the cleared references make later calls throw
        // ArgumentNullException.
        if (ownsStream)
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

    public bool IsAtEndMarker()
    {
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        bool result;
        try
        {
            // Having no bytes left counts as the end marker, and so does any exception, such as
            // only one byte remaining for ReadInt16.
            if (stream.Position == stream.Length)
            {
                result = true;
            }
            else
            {
                int code = reader.ReadInt16();
                reader.BaseStream.Position -= 2L;
                result = code == 0;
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
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        return BiffRecordFactory.ltj(reader, dataProvider, buffer);
    }

    public BiffRecordRaw ReadDecryptedRecord(IDecryptor decryptor)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        return BiffRecordFactory.ltj(reader, dataProvider, decryptor, buffer);
    }

    public BiffRecordRaw PeekRawRecord()
    {
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        // Reading advances over the whole record, so restoring the position lets the next read see
        // it again.
        long position = stream.Position;
        BiffRecordRaw record = ReadRecord();
        stream.Position = position;
        return record;
    }

    public TBIFFRecord PeekRecord()
    {
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        long position = stream.Position;
        TBIFFRecord code = (TBIFFRecord)BiffRecordFactory.ltj(reader);
        stream.Position = position;
        return code;
    }

    public BiffRecordRaw ReadNextSubstream()
    {
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        BiffRecordRaw record = null;
        byte[] bytes = new byte[2];
        while (record == null)
        {
            stream.Read(bytes, 0, 2);
            // The code is assembled low byte first: bytes 0x09 and 0x08 give 0x0809. A
            // non-matching code is simply passed over, two bytes at a time.
            TBIFFRecord code = (TBIFFRecord)(bytes[0] + (bytes[1] << 8));
            if (code == TBIFFRecord.BOF || code == TBIFFRecord.BOF2)
            {
                stream.Position += 2L;
                stream.Read(bytes, 0, 2);
                int length = bytes[0] + (bytes[1] << 8);
                // With the default limit, a value of 1536 passes and 1280 throws FormatException.
                if (length < GetRecordLimit())
                {
                    throw new FormatException(string.Concat(new object[]
                    {
                        RecordTableEnumerator.b("", 6),
                        GetRecordLimit(),
                        RecordTableEnumerator.b("", 6),
                        length
                    }));
                }
                // The 2-byte code, 2 skipped bytes and 2-byte value at offset 4 total 6 bytes, so
                // the factory starts at the record's code.
                stream.Position -= 6L;
                record = BiffRecordFactory.ltj(reader, dataProvider, buffer);
            }
            // This check runs on every pass, so the method returns null once the position reaches
            // the stream's length.
            if (stream.Position >= stream.Length)
            {
                return null;
            }
        }
        return record;
    }

    public BiffRecordRaw ReadRecordOfType(TBIFFRecord type)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        BiffRecordRaw record = null;
        while (record == null)
        {
            // On a match, the factory is called from the position just after the two bytes read
            // here.
            int code = (stream.ReadByte() & 255) + ((stream.ReadByte() & 255) << 8);
            if (code == (int)type)
            {
                record = BiffRecordFactory.ltj(reader, dataProvider, buffer);
            }
            if (stream.Position >= stream.Length)
            {
                return null;
            }
        }
        return record;
    }

    protected BiffRecordRaw ReadCurrentRecord()
    {
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        Stream baseStream = reader.BaseStream;
        long position = baseStream.Position;
        BiffRecordRaw record = null;
        // ReadInt16 is signed, so codes of 0x8000 and above come out negative and, like 0, yield
        // null; the position is restored either way.
        int code = reader.ReadInt16();
        if (code > 0)
        {
            record = BiffRecordBuilder.atpk();
        }
        baseStream.Position = position;
        return record;
    }
}
