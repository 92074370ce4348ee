using System;
using System.IO;

/// <summary>
/// The little-endian byte writer the BIFF8 record writers write into: over a stream it is handed, or
/// over its own growing buffer. Its callers were written against several versions of it and name
/// the same operations differently: Write / abrc write a value in the size of its type (an int as
/// four bytes, a short or ushort as two, a byte as one, a byte array as it is); abrb, WriteUInt16,
/// WriteShort and WriteWord write two bytes; aref writes a byte or part of an array, and without
/// arguments gives the number of bytes written; abrc() and Position give the position.
/// </summary>
internal class ByteSink
{
    private readonly Stream stream;

    internal ByteSink(Stream stream)
    {
        this.stream = stream;
    }

    internal ByteSink(int capacity)
    {
        this.stream = new MemoryStream(Math.Max(capacity, 0));
    }

    internal Stream abrb() { return stream; }

    internal long abrc() { return stream.Position; }
    internal long Position() { return stream.Position; }
    internal long GetPosition() { return stream.Position; }

    /// <summary>The number of bytes written.</summary>
    internal int aref() { return (int)stream.Length; }

    /// <summary>Copies every byte written into <paramref name="target"/> from <paramref name="offset"/>.</summary>
    internal void aref(byte[] target, int offset)
    {
        long saved = stream.Position;
        stream.Position = 0;
        int read, total = 0;
        while ((read = stream.Read(target, offset + total, (int)stream.Length - total)) > 0)
        {
            total += read;
        }
        stream.Position = saved;
    }

    internal void Write(byte[] data) { if (data != null) stream.Write(data, 0, data.Length); }
    internal void Write(byte[] data, int count) { stream.Write(data, 0, count); }
    internal void Write(byte[] data, int offset, int count) { stream.Write(data, offset, count); }
    internal void Write(byte value) { stream.WriteByte(value); }
    internal void Write(short value) { WriteTwo(value); }
    internal void Write(ushort value) { WriteTwo(value); }
    internal void Write(int value) { stream.Write(BitConverter.GetBytes(value), 0, 4); }
    internal void Write(uint value) { stream.Write(BitConverter.GetBytes(value), 0, 4); }

    internal void abrc(byte[] data) { Write(data); }
    internal void abrc(byte[] data, int count) { Write(data, count); }
    internal void abrc(byte[] data, int offset, int count) { Write(data, offset, count); }
    internal void abrc(byte value) { Write(value); }
    internal void abrc(short value) { Write(value); }
    internal void abrc(ushort value) { Write(value); }
    internal void abrc(int value) { Write(value); }
    internal void abrc(uint value) { Write(value); }

    internal void ᜀ(byte[] data) { Write(data); }
    internal void ᜀ(byte[] data, int count) { Write(data, count); }
    internal void ᜀ(byte[] data, int offset, int count) { Write(data, offset, count); }
    internal void aahe(byte[] data) { Write(data); }
    internal void WriteBytes(byte[] data) { Write(data); }

    internal void aref(byte value) { Write(value); }
    internal void aref(byte[] data, int offset, int count) { Write(data, offset, count); }

    internal void abrb(int value) { WriteTwo(value); }
    internal void WriteUInt16(int value) { WriteTwo(value); }
    internal void WriteShort(int value) { WriteTwo(value); }
    internal void WriteWord(int value) { WriteTwo(value); }
    internal void WriteRecordType(int value) { WriteTwo(value); }
    internal void WriteRecordLength(int value) { WriteTwo(value); }

    private void WriteTwo(int value)
    {
        stream.WriteByte((byte)value);
        stream.WriteByte((byte)(value >> 8));
    }
}
