/// <summary>
/// Record with type 61742. The parameterless constructor stores it, the type-id override returns
/// it, and the data constructor forwards the raw fields unchanged to RecordBase.
/// </summary>
internal class DrawingExtensionRecord : RecordBase
{
    internal const int TypeId = 61742;
    internal DrawingExtensionRecord()
    {
        this.RecordType = 61742;
    }

    internal DrawingExtensionRecord(object owner, int version, int instance, int length, byte[] data) : base(owner, version, instance, length, data)
    {
    }

    internal override int __n5feceb66ffc86f38d952786c()
    {
        return 61742;
    }
}
