/// <summary>
/// Holds a record of type 11017 whose payload is a fixed 16 bytes: 32-bit values at offsets 0 and
/// 4, four single bytes at 8 to 11, and a 32-bit value at 12. ParseData and WriteData use the same
/// layout, so a parsed record writes its fields back to the same places.
/// </summary>
internal class ExtendedRecord2 : BinaryRecord
{
    internal const int TypeId = 11017;
    private uint firstValue;
    private uint secondValue;
    private byte firstByte;
    private byte secondByte;
    private byte thirdByte;
    private byte fourthByte;
    private uint thirdValue;
    
    internal ExtendedRecord2()
    {
        RecordType = 11017;
    }
    
    internal ExtendedRecord2(object owner, int type, int instance, int version, byte[] data) : base(owner, type, instance, version, data)
    {
    }
    
    /// <summary>
    /// Reads all 16 bytes from offset onward without consulting length, so data must hold at least
    /// offset + 16 bytes.
    /// </summary>
    protected override void ParseData(byte[] data, int offset, int length)
    {
        this.firstValue = (uint)EndianBinaryCodec.ReadUInt32At(data, offset);
        this.secondValue = (uint)EndianBinaryCodec.ReadUInt32At(data, offset + 4);
        this.firstByte = data[offset + 8];
        this.secondByte = data[offset + 9];
        this.thirdByte = data[offset + 10];
        this.fourthByte = data[offset + 11];
        this.thirdValue = (uint)EndianBinaryCodec.ReadUInt32At(data, offset + 12);
    }
    
    internal override int WriteData(int offset, byte[] data)
    {
        EndianBinaryCodec.WriteUInt32At(data, offset, this.firstValue);
        EndianBinaryCodec.WriteUInt32At(data, offset + 4, this.secondValue);
        data[offset + 8] = this.firstByte;
        data[offset + 9] = this.secondByte;
        data[offset + 10] = this.thirdByte;
        data[offset + 11] = this.fourthByte;
        EndianBinaryCodec.WriteUInt32At(data, offset + 12, this.thirdValue);
        // Returns 16 so the caller can move its write offset past this payload.
        return this.GetDataSize();
    }
    
    internal override int GetDataSize()
    {
        return 16;
    }
    
    internal override int GetRecordType()
    {
        return 11017;
    }
}
