/// <summary>
/// Passes a value and its source host, cast to HostContext, straight to the CellFormat constructor.
/// </summary>
internal class ObjectWrapper : CellFormat
{
    internal ObjectWrapper(SourceHost source, object value) : base((HostContext)source, value)
    {
    }
}
