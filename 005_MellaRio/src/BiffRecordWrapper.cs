/// <summary>
/// Adds nothing to its base collection; the constructor passes context and parent through
/// unchanged.
/// </summary>
internal class BiffRecordWrapper : ExtendedFormatCollection
{
    internal BiffRecordWrapper(SheetContext context, object parent)
        : base(context, parent)
    {
    }
}
