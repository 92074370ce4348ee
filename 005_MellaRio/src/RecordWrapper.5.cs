/// <summary>
/// Adds no behavior and passes all four arguments to the base constructor.
/// </summary>
internal class RecordWrapper : BaseRecordWrapper
{
	internal RecordWrapper(SheetContextBase owner, object value, ExpressionSource source, int index)
		: base(owner, value, source, index)
	{
	}
}
