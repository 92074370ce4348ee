/// <summary>
/// Record read from a buffer source.
/// </summary>
internal class ItemRecord : BaseRecord2
{
    internal ItemRecord(BufferSource source, object owner) :
        base(source, owner)
    {
    }
}
