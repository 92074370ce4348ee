/*
 * A binary record with ID 11009 whose value is one unsigned 32-bit number, read from and written
 * to the buffer at the given offset through sprᩣ.
 */
using System;


internal class FixedRecord : BinaryRecordBase
{
    internal const int RecordType = 11009;

    private uint storedValue;

    internal FixedRecord()
    {
        // Only this constructor sets dxc; the five-argument one leaves it to the base.
        this.dxc = RecordType;
    }

    internal FixedRecord(Object owner, int recordType, int version, int instance, byte[] data)
        : base(owner, recordType, version, instance, data)
    {
    }

    protected override void ReadValue(byte[] data, int offset, int length)
    {
        storedValue = (uint)sprᩣ.ᜄ(data, offset);
    }

    internal override int WriteValue(int offset, byte[] buffer)
    {
        sprᩣ.ᜁ(buffer, offset, storedValue);
        return GetValueSize();
    }

    internal override int GetValueSize()
    {
        return 4;
    }

    internal override int GetRecordId()
    {
        return RecordType;
    }
}
