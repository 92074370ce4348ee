/// <summary>
/// Record with type 2040. The default constructor stores that number, the type-id override returns
/// it, and the other constructor passes the raw fields to RecordBase.
/// </summary>
internal class ClickGroup : RecordBase
{
    internal const int TypeId = 2040;
    internal ClickGroup()
    {
        this.RecordType = 2040;
    }

    internal ClickGroup(object owner, int version, int instance, int length, byte[] data) : base(owner, version, instance, length, data)
    {
    }

    internal override int __n5feceb66ffc86f38d952786c()
    {
        return 2040;
    }
}
