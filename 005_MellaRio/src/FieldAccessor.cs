/// <summary>
/// Subclasses CellFormat, passing a FieldHandle and value unchanged to its base constructor.
/// </summary>
internal class FieldAccessor : CellFormat
{
    internal FieldAccessor(FieldHandle handle, object value) : base(handle, value)
    {
    }
}
