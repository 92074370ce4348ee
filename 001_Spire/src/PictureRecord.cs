/*
 * Record of type 12052 wrapping a SignedPackage, built either from a url or from record bytes read
 * through ReadFrom and the factory, with its size and output handed to the package.
 */
using System;
using System.IO;
internal partial class PictureRecord : BinaryRecord
{
    internal PictureRecord(string url)
    {
        this.RecordType = 12052;
        base.setVersion(0);
        base.Prefix = 15;
        this.rwk = new SignedPackage(url);
    }
    internal PictureRecord(object _container, byte[] _recordData) : base(_container, 0, 0, 0, _recordData)
    {
        this.RecordType = 12052;
        base.parseSelf(_recordData, 0, 0);
    }
    public static PictureRecord ReadFrom(Stream stream, object _container)
    {
        RecordHeader2 header = RecordHeader2.Read(stream);
        // Sizes beyond the remaining bytes of a seekable stream are rejected before the buffer is
        // allocated.
        if (stream.CanSeek && (long)header.Size > stream.Length - stream.Position)
        {
            throw new InvalidDataException();
        }
        byte[] array = new byte[(long)header.Size];
        stream.Read(array, 0, (int)header.Size);
        // Puts Instance above the low four Version bits; Instance 2 with Version 15 gives 0x2F,
        // which is 47.
        short version = (short)(header.Instance << 4 | (header.Version & 15u));
        // The cast throws InvalidCastException if the factory builds a different record type for
        // this header.
        PictureRecord record = (PictureRecord)RecordFactory.bga(_container, version, (int)header.TypeCode, 0, (int)header.Size, array);
        return record;
    }

    protected override void Parse(byte[] recordData, int offset, int length)
    {
        this.rwk = SignedPackage.Read(new MemoryStream(recordData));
    }

    internal override int WriteChunk(int type, byte[] bytes)
    {
        this.rwk.WriteTo(type, bytes);
        return this.getRecordSize();
    }
    internal override int getRecordSize()
    {
        return 8 + this.rwk.ComputeSize();
    }
    internal override int GetRecordType()
    {
        return 12052;
    }
}
