/// <summary>
/// An empty class with only a parameterless constructor and no state.
/// </summary>
internal class NullRecord
{
    public NullRecord()
    {
    }
}
