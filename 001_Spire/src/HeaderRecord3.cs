/// <summary>
/// Holds a record of type 61761 with a 20-byte payload of 32-bit values at offsets 0, 4, 8 and 16.
/// Bytes 12 to 15 are skipped on parse and written as zero, so whatever they held is not kept
/// across a read and write.
/// </summary>
internal class HeaderRecord3 : BinaryRecord
{
    internal const int TypeId = 61761;
    private uint firstValue;
    private uint secondValue;
    private uint thirdValue;
    private uint fourthValue;
    
    internal HeaderRecord3()
    {
        RecordType = 61761;
    }
    
    internal HeaderRecord3(object owner, int type, int instance, int version, byte[] data) : base(owner, type, instance, version, data)
    {
    }
    
    protected override void ParseData(byte[] data, int offset, int length)
    {
        this.firstValue = (uint)EndianBinaryCodec.ReadUInt32At(data, offset);
        this.secondValue = (uint)EndianBinaryCodec.ReadUInt32At(data, offset + 4);
        this.thirdValue = (uint)EndianBinaryCodec.ReadUInt32At(data, offset + 8);
        this.fourthValue = (uint)EndianBinaryCodec.ReadUInt32At(data, offset + 16);
    }
    
    internal override int WriteData(int offset, byte[] data)
    {
        EndianBinaryCodec.WriteUInt32At(data, offset, this.firstValue);
        EndianBinaryCodec.WriteUInt32At(data, offset + 4, this.secondValue);
        EndianBinaryCodec.WriteUInt32At(data, offset + 8, this.thirdValue);
        // Fills the unstored slot at 12 so the 20-byte payload carries no leftover bytes from the
        // buffer.
        EndianBinaryCodec.WriteUInt32At(data, offset + 12, 0L);
        EndianBinaryCodec.WriteUInt32At(data, offset + 16, this.fourthValue);
        return this.GetDataSize();
    }
    
    internal override int GetDataSize()
    {
        return 20;
    }
    
    internal override int GetRecordType()
    {
        return 61761;
    }
}
