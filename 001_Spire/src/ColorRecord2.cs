/*
 * Holds one unsigned 32-bit value as a binary record of type 1053. The value is read from and
 * written to a byte buffer through EndianBinaryCodec, and its payload is always four bytes.
 */
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;

internal class ColorRecord2 : BinaryRecord
{
    internal const int RecordType3 = 1053;

    private uint fillOverlay;

    internal ColorRecord2()
    {
        this.RecordType = RecordType3;
    }

    internal ColorRecord2(object parent, int blipIndex, int origIndex, int size, byte[] data) : base(parent, blipIndex, origIndex, size, data)
    {
    }


    protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
    {
        // Reads exactly four bytes at offset; the length argument is not used.
        this.fillOverlay = (uint)EndianBinaryCodec.ReadInt32At(data, offset);
    }

    internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] data)
    {
        EndianBinaryCodec.WriteInt32At(data, offset, (int)fillOverlay);
        // Returns the number of bytes written, which is always four.
        return __n4e07408562bedb8b60ce05c1();
    }

    internal override int __n4e07408562bedb8b60ce05c1()
    {
        return sizeof(uint);
    }

    internal uint StoredValue()
    {
        return this.fillOverlay;
    }

    internal void SetStoredValue(uint value)
    {
        this.fillOverlay = value;
    }

    internal override int __n5feceb66ffc86f38d952786c()
    {
        return RecordType3;
    }
}
