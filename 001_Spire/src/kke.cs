/// <summary>
/// Defines two fixed-size binary records that read fields from fixed offsets, write them back at
/// the same offsets and return their size from the write. LevelRecord, type 3011 (0xBC3), is 8
/// bytes: a 32-bit sequence at 0, single bytes kind at 4 and level at 5, and a 16-bit reserved at
/// 6. It has getters only, and Kind widens its byte to int. VersionRecord, type 1034 (0x40A), is 4
/// bytes holding an unsigned version passed through signed 32-bit calls. In the default unchecked
/// context, values above int.MaxValue keep their bit pattern. A new VersionRecord starts at version
/// 1, and its reading constructor gives the base a null owner.
/// </summary>
internal class LevelRecord : BinaryRecord
{
    internal const int TypeCode = 0xBC3;

    private int sequence;

    private byte kind;

    private byte level;

    private short reserved;

    internal LevelRecord()
    {
        RecordType = 3011;
    }

    internal LevelRecord(object owner, int options, int length, int offset, byte[] data)
        : base(owner, options, length, offset, data)
    {
    }

    protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
    {
        sequence = EndianBinaryCodec.ReadInt32At(data, offset);
        kind = data[offset + 4];
        level = data[offset + 5];
        reserved = EndianBinaryCodec.ReadInt16At(data, offset + 6);
    }

    internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
    {
        EndianBinaryCodec.WriteInt32At(buffer, offset, sequence);
        buffer[offset + 4] = kind;
        buffer[offset + 5] = level;
        EndianBinaryCodec.WriteInt16At(buffer, offset + 6, reserved);
        return __n4e07408562bedb8b60ce05c1();
    }

    internal override int __n4e07408562bedb8b60ce05c1()
    {
        return 8;
    }

    internal override int __n5feceb66ffc86f38d952786c()
    {
        return 3011;
    }

    internal int Kind()
    {
        return kind;
    }

    internal int Sequence()
    {
        return sequence;
    }

    internal byte Level()
    {
        return level;
    }
}

internal class VersionRecord : BinaryRecord
{
    internal const int TypeCode = 0x40A;

    private uint version;

    internal VersionRecord()
    {
        RecordType = 1034;
        version = 1u;
    }

    internal VersionRecord(int options, int length, int offset, byte[] data)
        : base((object)null, options, length, offset, data)
    {
    }

    protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
    {
        version = (uint)EndianBinaryCodec.ReadInt32At(data, offset);
    }

    internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
    {
        EndianBinaryCodec.WriteInt32At(buffer, offset, (int)version);
        return __n4e07408562bedb8b60ce05c1();
    }

    internal override int __n4e07408562bedb8b60ce05c1()
    {
        return 4;
    }

    internal override int __n5feceb66ffc86f38d952786c()
    {
        return 1034;
    }

    internal uint Version()
    {
        return version;
    }

    internal void Version(uint value)
    {
        version = value;
    }
}
