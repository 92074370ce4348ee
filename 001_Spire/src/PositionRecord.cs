/// <summary>
/// Stores a fixed 12-byte record of type 1024 (0x400): position at byte 0, activeFlag at 4 and
/// reserved at 8, each a 32-bit integer read and written at the same offsets. The write returns 12
/// as the byte count. reserved starts at 2 for a new record and is otherwise only copied through.
/// IsActive is true only when activeFlag is exactly 1. The setter stores 1 or 0, so a read value
/// such as 2 reports false until it is overwritten.
/// </summary>
internal class PositionRecord : BinaryRecord
{
    internal const int TypeCode = 0x400;

    private int position;

    private int activeFlag;

    private int reserved = 2;

    internal PositionRecord() 
    {
        RecordType = 1024; 
    }

    internal PositionRecord(object owner, int options, int length, int offset, byte[] data)
        : base(owner, options, length, offset, data)
    {
    }

    protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
    {
        position = EndianBinaryCodec.ReadInt32At(data, offset);
        activeFlag = EndianBinaryCodec.ReadInt32At(data, offset + 4);
        reserved = EndianBinaryCodec.ReadInt32At(data, offset + 8);
    }

    internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
    {
        EndianBinaryCodec.WriteInt32At(buffer, offset, position);
        EndianBinaryCodec.WriteInt32At(buffer, 4 + offset, activeFlag);
        EndianBinaryCodec.WriteInt32At(buffer, 8 + offset, reserved);
        return __n4e07408562bedb8b60ce05c1();
    }

    internal override int __n4e07408562bedb8b60ce05c1()
    {
        return 12;
    }

    internal override int __n5feceb66ffc86f38d952786c()
    {
        return 1024;
    }

    internal int Position()
    {
        return position;
    }

    internal void Position(int value)
    {
        position = value;
    }

    internal bool IsActive()
    {
        return activeFlag == 1;
    }

    internal void IsActive(bool value)
    {
        activeFlag = (value ? 1 : 0);
    }
}
