using System;
using System.IO;

internal class StreamRewriter
{
    private const ushort RecordFilePass = 47;
    private const ushort RecordWriteAccess = 92;
    private const ushort RecordBoundSheet = 133;
    private const ushort RecordInterfaceHdr = 225;
    private const ushort RecordBof = 2057;

    private SegmentCodec codec;

    public StreamRewriter()
    {
    }

    private void SetCodec(SegmentCodec segmentCodec)
    {
        if (segmentCodec == null)
        {
            // A null codec is replaced by BoundsValidator.azjq(), so the codec field always holds
            // that result or the codec that was passed in.
            codec = BoundsValidator.azjq();
            return;
        }
        codec = segmentCodec;
    }

    internal void RewriteWithCodec(Stream stream, SegmentCodec segmentCodec)
    {
        SetCodec(segmentCodec);
        stream.Seek(0L, SeekOrigin.Begin);
        while (stream.Position < stream.Length)
        {
            byte[] buffer = new byte[2];
            stream.Read(buffer, 0, 2);
            ushort recordType = BitConverter.ToUInt16(buffer, 0);
            short length;
            if (recordType == RecordInterfaceHdr)
            {
                // Skips the 2-byte length and the 2-byte payload the INTERFACEHDR record is
                // assumed to carry.
                stream.Seek(4L, SeekOrigin.Current);
                continue;
            }
            if (recordType == RecordBof)
            {
                // Skips a fixed 18 bytes (the 2-byte length and a 16-byte payload) without reading
                // the length field, so BOF records are never transformed.
                stream.Seek(18L, SeekOrigin.Current);
                continue;
            }
            if (recordType == RecordFilePass)
            {
                length = ReadRecordLength(stream, buffer, 0);
                // The FILEPASS payload is stepped over unchanged so readers can still parse it.
                stream.Seek(length, SeekOrigin.Current);
                continue;
            }
            if (recordType == RecordBoundSheet)
            {
                // A BoundSheet payload must hold at least the four bytes kept in clear; the
                // minimum of 4 keeps length - 4 from going negative.
                length = ReadRecordLength(stream, buffer, 4);
                stream.Seek(4L, SeekOrigin.Current);
                buffer = new byte[length - 4];
                stream.Read(buffer, 0, length - 4);
                buffer = ApplyCodec(stream, buffer);
                // Returns to the payload start plus four so the transformed bytes overwrite the
                // ones just read. Example: length 20 gives a seek of -16.
                stream.Seek(4 - length, SeekOrigin.Current);
                stream.Write(buffer, 0, length - 4);
                continue;
            }
            length = ReadRecordLength(stream, buffer, 0);
            // A zero-length record has only its 4-byte header, so there is nothing to rewrite.
            if (length == 0)
            {
                continue;
            }
            buffer = new byte[length];
            stream.Read(buffer, 0, length);
            buffer = ApplyCodec(stream, buffer);
            // Reading advanced past the payload; seeking back by length overwrites it in place,
            // keeping every later record where it was.
            stream.Seek(-length, SeekOrigin.Current);
            stream.Write(buffer, 0, length);
        }
    }

    internal void RewriteWithSink(Stream stream, SegmentWriter writer)
    {
        // Unlike RewriteWithCodec there is no fallback here, so writer must be non-null or the
        // first transformed record throws.
        stream.Seek(0L, SeekOrigin.Begin);
        while (stream.Position < stream.Length)
        {
            byte[] buffer = new byte[2];
            byte[] data = null;
            stream.Read(buffer, 0, 2);
            ushort recordType = BitConverter.ToUInt16(buffer, 0);
            short length;
            if (recordType == RecordInterfaceHdr)
            {
                stream.Seek(4L, SeekOrigin.Current);
                continue;
            }
            if (recordType == RecordBof)
            {
                stream.Seek(18L, SeekOrigin.Current);
                continue;
            }
            if (recordType == RecordFilePass)
            {
                length = ReadRecordLength(stream, buffer, 0);
                stream.Seek(length, SeekOrigin.Current);
                continue;
            }
            if (recordType == RecordBoundSheet)
            {
                length = ReadRecordLength(stream, buffer, 4);
                stream.Seek(4L, SeekOrigin.Current);
                buffer = new byte[length - 4];
                stream.Read(buffer, 0, length - 4);
                buffer = ApplyWriter(stream, buffer, writer);
                stream.Seek(4 - length, SeekOrigin.Current);
                stream.Write(buffer, 0, length - 4);
                continue;
            }
            if (recordType == RecordWriteAccess)
            {
                length = ReadRecordLength(stream, buffer, 0);
                data = new byte[length];
                stream.Read(data, 0, length);
                data = ApplyWriter(stream, data, writer);
                stream.Seek(-length, SeekOrigin.Current);
                stream.Write(data, 0, length);
                // Called before acgs with the rewritten WriteAccess payload and its offset; keep
                // this order when changing the sink calls.
                writer.acgr(0u);
                // Position now sits at the end of the rewritten payload, so subtracting length
                // gives the payload's absolute start offset.
                uint offset = (uint)(stream.Position - length);
                writer.acgs(data, offset);
                continue;
            }
            length = ReadRecordLength(stream, buffer, 0);
            if (length == 0)
            {
                continue;
            }
            data = new byte[length];
            stream.Read(data, 0, length);
            data = ApplyWriter(stream, data, writer);
            stream.Seek(-length, SeekOrigin.Current);
            stream.Write(data, 0, length);
        }
    }

    private byte[] ApplyWriter(Stream stream, byte[] data, SegmentWriter writer)
    {
        // The offset is the absolute stream position where the payload begins, taken after the
        // read has moved past it.
        uint offset = (uint)(stream.Position - data.Length);
        return writer.acgr(data, offset);
    }

    private static short ReadRecordLength(Stream stream, byte[] buffer, int minimum)
    {
        stream.Read(buffer, 0, 2);
        short length = BitConverter.ToInt16(buffer, 0);
        // Rejects a negative length (values above 32767 read as negative), one below the record's
        // minimum, or one running past the end of the stream, before any buffer is allocated.
        if (length < minimum || length > stream.Length - stream.Position)
        {
            throw new InvalidDataException("Invalid record length.");
        }
        return length;
    }

    private byte[] ApplyCodec(Stream stream, byte[] data)
    {
        uint offset = (uint)(stream.Position - data.Length);
        return codec.grj(data, (ushort)0, (ushort)data.Length, offset);
    }

    private byte[] DecodeSegment(Stream stream, byte[] data, SegmentTransformer transformer)
    {
        int offset = (int)(stream.Position - data.Length);
        return transformer.azcc(data, offset, (short)data.Length);
    }

    private byte[] EncodeSegment(Stream stream, byte[] data, SegmentTransformer transformer)
    {
        int offset = (int)(stream.Position - data.Length);
        return transformer.azcd(data, offset, (short)data.Length);
    }

    internal void RewriteWithEncoder(Stream stream, SegmentTransformer transformer)
    {
        RewriteWithTransformer(stream, transformer, true);
    }

    internal void RewriteWithDecoder(Stream stream, SegmentTransformer transformer)
    {
        RewriteWithTransformer(stream, transformer, false);
    }

    private byte[] TransformSegment(Stream stream, byte[] data, SegmentTransformer transformer, bool encode)
    {
        return encode ? EncodeSegment(stream, data, transformer) : DecodeSegment(stream, data, transformer);
    }

    private void RewriteWithTransformer(Stream stream, SegmentTransformer transformer, bool encode)
    {
        stream.Seek(0L, SeekOrigin.Begin);
        while (stream.Position < stream.Length)
        {
            byte[] buffer = new byte[2];
            stream.Read(buffer, 0, 2);
            ushort recordType = BitConverter.ToUInt16(buffer, 0);
            short length;
            if (recordType == RecordInterfaceHdr)
            {
                stream.Seek(4L, SeekOrigin.Current);
                continue;
            }
            if (recordType == RecordBof)
            {
                stream.Seek(18L, SeekOrigin.Current);
                continue;
            }
            if (recordType == RecordFilePass)
            {
                // Unlike the codec and sink paths, the FILEPASS record is skipped as a fixed 8
                // bytes (2 length plus 6 payload) without reading its length, so a longer FILEPASS
                // desynchronises the walk.
                stream.Seek(8L, SeekOrigin.Current);
                continue;
            }
            if (recordType == RecordBoundSheet)
            {
                length = ReadRecordLength(stream, buffer, 4);
                buffer = new byte[length];
                stream.Read(buffer, 0, length);
                // The transformer sees the whole payload, including the four leading bytes, so the
                // offset it receives is the payload start; only bytes from index 4 are written
                // back.
                buffer = TransformSegment(stream, buffer, transformer, encode);
                // Seeking back length - 4 lands just after the first four payload bytes, which
                // stay untouched on disk. Example: length 12 means a seek of -8, then an 8-byte
                // write.
                stream.Seek(4 - length, SeekOrigin.Current);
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
            buffer = TransformSegment(stream, buffer, transformer, encode);
            stream.Seek(-length, SeekOrigin.Current);
            stream.Write(buffer, 0, length);
        }
    }
}
