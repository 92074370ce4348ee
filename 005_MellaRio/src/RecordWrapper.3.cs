/// <summary>
/// Passes context and parent unchanged to the ExtendedFormat base constructor.
/// </summary>
internal class RecordWrapper : ExtendedFormat
{
    internal RecordWrapper(SheetContext context, object parent) : base(context, parent)
    {
    }
}
