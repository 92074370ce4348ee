/// <summary>
/// Casts the factory to CollectionOwner and passes it and the source unchanged to
/// PivotCacheFieldCollection.
/// </summary>
internal class ParsedNodeReader : PivotCacheFieldCollection
{
    internal ParsedNodeReader(ExcelObjectFactory factory, object source) : base((CollectionOwner)factory, source)
    {
    }
}
