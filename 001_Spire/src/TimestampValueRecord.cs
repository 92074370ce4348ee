/// <summary>
/// Record with type 4120 whose payload is one 4-byte value. EndianBinaryCodec reads it from the
/// buffer into timestamp and writes it back. The size override returns 4, matching the write. The
/// casts between uint and int keep the same 32 bits in the default unchecked context. The data
/// constructor passes null as the owner.
/// </summary>
internal class TimestampValueRecord : BinaryRecord
{
    internal const int TypeId = 4120;
    private uint timestamp;
    internal TimestampValueRecord()
    {
        this.RecordType = 4120;
    }

    internal TimestampValueRecord(int version, int instance, int length, byte[] data) : base(null, version, instance, length, data)
    {
    }

    protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
    {
        this.timestamp = (uint)EndianBinaryCodec.ReadInt32At(data, offset);
    }

    internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
    {
        EndianBinaryCodec.WriteInt32At(buffer, offset, (int)this.timestamp);
        return this.__n4e07408562bedb8b60ce05c1();
    }

    internal override int __n4e07408562bedb8b60ce05c1()
    {
        return 4;
    }

    internal override int __n5feceb66ffc86f38d952786c()
    {
        return 4120;
    }

    internal uint Value
    {
        get { return this.timestamp; }
        set { this.timestamp = value; }
    }
}
