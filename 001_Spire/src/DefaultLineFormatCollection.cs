/// <summary>
/// Subclass of LineFormatCollectionBase with a parameterless constructor and no added members.
/// </summary>
internal class DefaultLineFormatCollection : LineFormatCollectionBase
{
    internal DefaultLineFormatCollection()
    {
    }
}
