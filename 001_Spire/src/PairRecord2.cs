/*
 * A binary record of type 12005 whose 8-byte body holds two unsigned 32-bit values, first at
 * offset 0 and second at offset 4. Parsing and writing use the same offsets, the writer returns
 * the size from the override that returns 8, and the accessor pairs read or replace each value.
 */
using Spire.Presentation.Collections;

internal class PairRecord2 : BinaryRecord
{
    internal const int RecordTypeId = 12005;

    private uint first;

    private uint second;

    internal PairRecord2()
    {
        // RecordType is set here to match the type override. The five-argument constructor leaves
        // the type to BinaryRecord.
        this.RecordType = 12005;
    }

    internal PairRecord2(object owner, int header1, int header2, int header3, byte[] data)
        : base(owner, header1, header2, header3, data)
    {
    }

    protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
    {
        this.first = (uint)EndianBinaryCodec.ReadUInt32At(data, offset);
        this.second = (uint)EndianBinaryCodec.ReadUInt32At(data, 4 + offset);
    }

    internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
    {
        EndianBinaryCodec.WriteUInt32At(buffer, offset, (long)this.first);
        EndianBinaryCodec.WriteUInt32At(buffer, offset + 4, (long)this.second);
        return this.__n4e07408562bedb8b60ce05c1();
    }

    internal override int __n4e07408562bedb8b60ce05c1()
    {
        return 8;
    }

    internal override int __n5feceb66ffc86f38d952786c()
    {
        return 12005;
    }

    internal uint First()
    {
        return this.first;
    }

    internal void SetFirst(uint value)
    {
        this.first = value;
    }

    internal uint Second()
    {
        return this.second;
    }

    internal void SetSecond(uint value)
    {
        this.second = value;
    }
}
