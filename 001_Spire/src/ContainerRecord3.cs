/// <summary>
/// A record of type 5002 that reports that id and exposes one child, fetched through bfl by the
/// next type id, 5003.
/// </summary>
internal class ContainerRecord3 : RecordBase
{
    internal const int ContainerTypeId = 5002;
    
    // constructors
    internal ContainerRecord3() : base()
    {
        this.RecordType = ContainerTypeId;
    }

    internal ContainerRecord3(object owner, int rn_type, int rn_pos, int rn_size, byte[] rn_data) : base(owner, rn_type, rn_pos, rn_size, rn_data)
    {
    }

    // methods
    internal override int GetRecordType()
    {
        return ContainerTypeId;
    }
    
    internal ChildRecord2 Child
    {
        get
        {
            // A direct cast: a null result passes through, and any other record type throws.
            return ((ChildRecord2)(this.bfl(ContainerTypeId + 1)));
        }
    }
}
