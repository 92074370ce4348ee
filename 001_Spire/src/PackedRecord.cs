/*
 * A fixed-size binary record of type 11003 holding five 32-bit fields. The protected override
 * parses the fields from a byte array at fixed offsets. The two-argument override writes them back
 * at the same offsets and returns the body size of 20. Mode and Depth expose two of the fields.
 * The parameterless constructor builds a fresh record, while the five-argument constructor hands
 * existing header values and data to BinaryRecord.
 */
using Spire.Presentation.Collections;

internal class PackedRecord : BinaryRecord
{
    internal const int RecordTypeId = 11003;

    private uint leadingValue;

    private uint mode;

    private int depth;

    private uint fourthValue;

    private uint fifthValue;

    internal enum RecordMode
    {
        Primary = 1,

        Secondary
    }

    internal PackedRecord()
    {
        this.RecordType = 11003;
    }

    internal PackedRecord(object owner, int header1, int header2, int header3, byte[] data)
        : base(owner, header1, header2, header3, data)
    {
    }

    /// <summary>
    /// The layout puts leadingValue at offset 0, mode at 4, depth (signed) at 8, fourthValue at 12
    /// and fifthValue at 16. Five 4-byte fields give the size of 20.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
    {
        this.leadingValue = (uint)EndianBinaryCodec.ReadUInt32At(data, offset);
        this.mode = (uint)EndianBinaryCodec.ReadUInt32At(data, offset + 4);
        this.depth = EndianBinaryCodec.ReadInt32At(data, offset + 8);
        this.fourthValue = (uint)EndianBinaryCodec.ReadUInt32At(data, offset + 12);
        this.fifthValue = (uint)EndianBinaryCodec.ReadUInt32At(data, offset + 16);
    }

    internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
    {
        EndianBinaryCodec.WriteUInt32At(buffer, offset, (long)this.leadingValue);
        EndianBinaryCodec.WriteUInt32At(buffer, offset + 4, (long)this.mode);
        EndianBinaryCodec.WriteInt32At(buffer, offset + 8, this.depth);
        EndianBinaryCodec.WriteUInt32At(buffer, offset + 12, (long)this.fourthValue);
        EndianBinaryCodec.WriteUInt32At(buffer, offset + 16, (long)this.fifthValue);
        return this.__n4e07408562bedb8b60ce05c1();
    }

    internal override int __n4e07408562bedb8b60ce05c1()
    {
        return 20;
    }

    internal override int __n5feceb66ffc86f38d952786c()
    {
        return 11003;
    }

    internal PackedRecord.RecordMode Mode()
    {
        // The raw value is cast without a range check, so a stored 3 yields an unnamed RecordMode.
        return (PackedRecord.RecordMode)(int)this.mode;
    }

    internal void SetMode(PackedRecord.RecordMode value)
    {
        this.mode = (uint)(int)value;
    }

    internal int Depth()
    {
        return this.depth;
    }

    internal void SetDepth(int value)
    {
        this.depth = value;
    }
}
