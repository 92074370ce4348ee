/// <summary>
/// A record of type 0xf12f, which is 61743. It overrides no body reading or writing and only sets
/// and reports its type id.
/// </summary>
internal class SimpleRecord : RecordBase
{
    internal const int SimpleTypeId = 0xf12f;
    
    // constructors
    internal SimpleRecord() : base()
    {
        this.RecordType = SimpleTypeId;
    }

    internal SimpleRecord(object owner, int rn_type, int rn_pos, int rn_size, byte[] rn_data) : base(owner, rn_type, rn_pos, rn_size, rn_data)
    {
    }

    // methods
    internal override int GetRecordType()
    {
        return SimpleTypeId;
    }
}
