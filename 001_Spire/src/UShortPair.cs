/*
 * Reads and writes two 16-bit unsigned values through EndianBinaryCodec, First before Second.
 */
using System.IO;

internal struct UShortPair
{
    public ushort First;
    public ushort Second;
    public static UShortPair Read(Stream stream)
    {
        UShortPair pair;
        // The cast keeps the bits, so a read of -1 becomes 65535, and Write's cast back to short
        // produces the same two bytes.
        pair.First = (ushort)EndianBinaryCodec.ReadInt16FromStream(stream);
        pair.Second = (ushort)EndianBinaryCodec.ReadInt16FromStream(stream);
        return pair;
    }

    internal void Write(int index, byte[] data)
    {
        EndianBinaryCodec.WriteInt16At(data, index, (short)this.First);
        // The pair occupies four bytes starting at index, with Second at index + 2.
        EndianBinaryCodec.WriteInt16At(data, index + 2, (short)this.Second);
    }
}
