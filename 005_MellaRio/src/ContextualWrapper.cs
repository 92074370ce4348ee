/// <summary>
/// Subclasses FormatCollection, adding no members; its constructor passes the factory and parent
/// unchanged to the base.
/// </summary>
internal class ContextualWrapper: FormatCollection
{
    public ContextualWrapper(ExcelObjectFactory factory, object parent)
    : base(factory, parent)
    {
    }
}
