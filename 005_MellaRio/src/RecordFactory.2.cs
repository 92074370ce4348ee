internal partial class RecordFactory
{
    /// <summary>
    /// Accepts a CompoundStorage argument; the constructor body itself is empty.
    /// </summary>
    public RecordFactory(CompoundStorage storage)
    {
    }
}
