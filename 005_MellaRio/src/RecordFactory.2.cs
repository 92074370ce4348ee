/// <summary>
/// The storage argument is accepted but not kept.
/// </summary>
internal class RecordFactory
{
    public RecordFactory(CompoundStorage storage)
    {
    }
}
