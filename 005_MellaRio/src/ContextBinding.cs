/// <summary>
/// Ties a Cell4 base, built from the given shapes with kind ContextBinding, to a SheetContext2 that
/// both accessors return. MergeFrom merges the base first and then the context.
/// </summary>
internal class ContextBinding : Cell4
{
	private SheetContext2 context;

	internal SheetContext2 Binding()
	{
		return context;
	}

	public SheetContext2 PublicBinding()
	{
		return context;
	}

	internal void MergeFrom(ContextBinding source, CellFormat9 format)
	{
		fru(source, format);
		context.rnu(source.context, format);
	}

	internal ContextBinding(ShapeCollection shapes, SheetContext2 context)
		: base(shapes, ObjectKind.ContextBinding, shapes)
	{
		this.context = context;
	}
}
