/// <summary>
/// Adds no members; construction passes all four arguments unchanged to spr3368.
/// </summary>
internal class SheetObjectWrapper : spr3368
{
    internal SheetObjectWrapper(RecordSource source, object parent, spr4320 data, int index)
        : base(source, parent, data, index)
    {
    }
}
