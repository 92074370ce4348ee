/// <summary>
/// Sheet object that adds nothing and passes all its arguments to its base.
/// </summary>
internal class SheetBoundItem : SheetObjectBase
{
	internal SheetBoundItem(SheetContext application, object parent, ObjectContext context, int index) : base(application, parent, context, index)
	{
	}
}
