// RecordReader and RecordWriter: big-endian reading and writing of the tables of a font file (its table directory,
// head, hhea, hmtx, loca, glyf, cmap and kern tables) over a stream. Written from their callers; the hashed names
// are the names other callers give the same reads and writes (by the types they read into or write from).
using System.IO;

internal class RecordReader
{
    private readonly Stream stream;

    internal RecordReader(Stream stream)
    {
        this.stream = stream;
    }

    internal Stream GetStream()
    {
        return stream;
    }

    internal Stream __n4e07408562bedb8b60ce05c1()
    {
        return stream;
    }

    internal byte[] ReadBytes(int count)
    {
        byte[] result = new byte[count];
        int read = 0;
        while (read < count)
        {
            int n = stream.Read(result, read, count - read);
            if (n <= 0)
            {
                throw new EndOfStreamException();
            }
            read += n;
        }
        return result;
    }

    internal byte[] __nd4735e3a265e16eee03f5971(int count)
    {
        return ReadBytes(count);
    }

    internal byte __n4b227777d4dd1fc61c6f884f()
    {
        int value = stream.ReadByte();
        if (value < 0)
        {
            throw new EndOfStreamException();
        }
        return (byte)value;
    }

    internal char[] __n6b86b273ff34fce19d6b804e(int count)
    {
        byte[] bytes = ReadBytes(count);
        char[] result = new char[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = (char)bytes[i];
        }
        return result;
    }

    internal ushort ReadUInt16()
    {
        byte[] b = ReadBytes(2);
        return (ushort)((b[0] << 8) | b[1]);
    }

    internal ushort __n19581e27de7ced00ff1ce50b()
    {
        return ReadUInt16();
    }

    internal short ReadInt16()
    {
        return (short)ReadUInt16();
    }

    internal short __ne7f6c011776e8db7cd330b54()
    {
        return ReadInt16();
    }

    internal uint ReadUInt32()
    {
        byte[] b = ReadBytes(4);
        return ((uint)b[0] << 24) | ((uint)b[1] << 16) | ((uint)b[2] << 8) | b[3];
    }

    internal uint __n7902699be42c8a8e46fbbb45()
    {
        return ReadUInt32();
    }

    internal int ReadInt32()
    {
        return (int)ReadUInt32();
    }

    internal int __nef2d127de37b942baad06145()
    {
        return ReadInt32();
    }

    // Four bytes the caller does not keep (the halves of the 64-bit dates of the head table).
    internal void ReadReserved()
    {
        ReadBytes(4);
    }
}

internal class RecordWriter
{
    private readonly Stream stream;

    internal RecordWriter(Stream stream)
    {
        this.stream = stream;
    }

    internal Stream __n6b86b273ff34fce19d6b804e()
    {
        return stream;
    }

    internal void __n6b86b273ff34fce19d6b804e(byte value)
    {
        stream.WriteByte(value);
    }

    internal void __n6b86b273ff34fce19d6b804e(byte[] buffer, int offset, int count)
    {
        stream.Write(buffer, offset, count);
    }

    internal void __n6b86b273ff34fce19d6b804e(uint value)
    {
        WriteUInt32(value);
    }

    internal void WriteUInt16(int value)
    {
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)value);
    }

    internal void __nd4735e3a265e16eee03f5971(int value)
    {
        WriteUInt16(value);
    }

    internal void WriteInt16(int value)
    {
        WriteUInt16(value);
    }

    internal void __n4b227777d4dd1fc61c6f884f(int value)
    {
        WriteInt16(value);
    }

    internal void WriteUInt32(uint value)
    {
        stream.WriteByte((byte)(value >> 24));
        stream.WriteByte((byte)(value >> 16));
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)value);
    }

    internal void __n4e07408562bedb8b60ce05c1(int value)
    {
        WriteUInt32((uint)value);
    }

    // Called when a table is complete: hands what was written on to the stream.
    internal void __nd4735e3a265e16eee03f5971()
    {
        stream.Flush();
    }
}
