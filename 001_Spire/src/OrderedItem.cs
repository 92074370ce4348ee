/// <summary>
/// Shape reference of the Ordered kind. Here umk and uml start at -1, and Order reads and writes
/// umj.
/// </summary>
internal class OrderedItem : ShapeReference
{
	public OrderedItem()
	{
		SetShapeKind(ShapeReference.ShapeKind.Ordered);
		this.umk = -1;
		this.uml = -1;
	}

	public int Order()
	{
		return this.umj;
	}

	public void Order(int value)
	{
		this.umj = value;
	}
}
