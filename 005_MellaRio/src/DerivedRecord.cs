/*
 * SXVIEW record on a CellList with its own Axes handler; ForwardToBase just calls CopyFrom.
 */
#pragma warning disable
internal class DerivedRecord : RecordBase
{
	internal DerivedRecord(CellList book)
		: base(book, RecordKind3.SXVIEW, book)
	{
		Axes = new BindingHandler(this);
	}

	internal void ForwardToBase(DerivedRecord view, CopyContext context)
	{
		CopyFrom(view, context);
	}
}
