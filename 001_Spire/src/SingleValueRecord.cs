/// <summary>
/// A four-byte record of type 0xffb whose body is one unsigned 32-bit payload, read and written at
/// offset 0 through EndianBinaryCodec. A new record gets version 0 and a payload of 0.
/// </summary>
internal class SingleValueRecord : BinaryRecord
{
    internal const int SingleValueTypeId = 0xffb;
    private uint payload;

    // constructors
    internal SingleValueRecord() : base()
    {
        this.RecordType = SingleValueTypeId;
        base.SetVersion(0);
    }
    
    internal SingleValueRecord(object owner, int rn_type, int rn_pos, int rn_size, byte[] rn_data) : base(owner, rn_type, rn_pos, rn_size, rn_data)
    {
    }

    // methods
    protected override void ParseData(byte[] data, int pos, int size)
    {
        // The cast keeps all 32 bits, so a stored -1 reads back as 4294967295.
        payload = (uint)EndianBinaryCodec.ReadInt32At(data, pos);
    }

    internal override int WriteData(int pos, byte[] rn_data)
    {
        // Casting back to int keeps the bits, so payloads above int.MaxValue round-trip unchanged.
        EndianBinaryCodec.WriteInt32At(rn_data, pos, (int)payload);
            
        return this.GetDataSize();
    }
    
    internal override int GetDataSize()
    {
        return 4;
    }

    internal override int GetRecordType()
    {
        return SingleValueTypeId;
    }

    internal uint Payload
    {
        get
        {
            return payload;
        }
        set
        {
            payload = value;
        }
    }
}
