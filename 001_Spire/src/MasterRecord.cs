/*
 * Record with type 4049 that keeps its payload as one raw byte array. The load override copies the
 * input bytes in. The write override copies them out and returns their count, which is also the
 * reported size. The default constructor fills in a fixed 12-byte payload.
 */
using System;

internal class MasterRecord : BinaryRecord
{
    internal const int TypeId = 4049;
    internal MasterRecord()
    {
        this.RecordType = 4049;
        this.__n4e07408562bedb8b60ce05c1((short)0);
        this.Data = new byte[]
        {
            0,
            1,
            0,
            0,
            1,
            0,
            0,
            0,
            0,
            0,
            0,
            0
        };
    }

    internal MasterRecord(object owner, int version, int instance, int length, byte[] data) : base(owner, version, instance, length, data)
    {
    }

    protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
    {
        // Allocates a new array of exactly length bytes, so the record does not share the caller's
        // buffer. If offset plus length runs past data, Array.Copy throws.
        this.Data = new byte[length];
        Array.Copy(data, offset, this.Data, 0, length);
    }

    internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
    {
        // The buffer needs at least Data.Length free bytes after offset. The returned count equals
        // the number of bytes written, because the size method returns Data.Length.
        Array.Copy(this.Data, 0, buffer, offset, this.Data.Length);
        return this.__n4e07408562bedb8b60ce05c1();
    }

    internal override int __n4e07408562bedb8b60ce05c1()
    {
        return this.Data.Length;
    }

    internal override int __n5feceb66ffc86f38d952786c()
    {
        return 4049;
    }
}
