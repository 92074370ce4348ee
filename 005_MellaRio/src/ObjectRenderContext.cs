/// <summary>
/// Holds object render settings as an extended-format collection.
/// </summary>
internal class ObjectRenderContext : ExtendedFormatCollection
{
    internal ObjectRenderContext(HandleSource source, object parent)
        : base(source, parent)
    {
    }
}
