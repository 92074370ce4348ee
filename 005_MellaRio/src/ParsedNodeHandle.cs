/// <summary>
/// Both constructors cast the factory to CollectionOwner and pass it, the source and the optional
/// flag straight to CellRecordWithFlagBase.
/// </summary>
internal class ParsedNodeHandle : CellRecordWithFlagBase
{
    internal ParsedNodeHandle(ExcelObjectFactory factory, object source) : base((CollectionOwner)factory, source)
    {
    }
    internal ParsedNodeHandle(ExcelObjectFactory factory, object source, bool flag) : base((CollectionOwner)factory, source, flag)
    {
    }
}
