/// <summary>
/// Adds nothing to CellFormatCollection; its constructor only passes the factory and parent to the
/// base.
/// </summary>
internal class CellRecordWrapper : CellFormatCollection
{
    internal CellRecordWrapper(ExcelObjectFactory factory, object parent)
        : base(factory, parent)
    {
    }
}
