/// <summary>
/// Record read from a buffer source.
/// </summary>
internal partial class ItemRecord : BaseRecord2
{
    internal ItemRecord(BufferSource source, object owner) :
        base(source, owner)
    {
    }
}
