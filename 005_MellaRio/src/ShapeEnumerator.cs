/// <summary>
/// Forwards its handle, parent, container record and offset unchanged to CollectionBase and adds
/// nothing else.
/// </summary>
internal  class ShapeEnumerator: CollectionBase
{
	internal ShapeEnumerator(SheetHandle handle, object parent, ShapeContainer record, int iOffset):base(handle,parent,record,iOffset)
	{
	}
}
