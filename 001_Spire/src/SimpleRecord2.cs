/// <summary>
/// Marks a record of type 61756 that adds no payload fields or parsing of its own beyond its type
/// number.
/// </summary>
internal class SimpleRecord2 : RecordBase
{
    internal const int TypeId = 61756;
    
    internal SimpleRecord2()
    {
        RecordType = 61756;
    }
    
    internal SimpleRecord2(object owner, int type, int instance, int version, byte[] data) : base(owner, type, instance, version, data)
    {
    }
    
    internal override int GetRecordType()
    {
        return 61756;
    }
}
