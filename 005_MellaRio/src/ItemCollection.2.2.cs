/// <summary>
/// A collection read by position or by TokenKind, with removal by position.
/// </summary>
internal interface ItemCollection
{
	IShapeCollection GetEnumerator();

	IShapeCollection GetKeys();

	int Count { get; }

	CellReference2 this[int index] { get; }

	CellReference2 this[TokenKind kind] { get; }

	void RemoveAt(int index);
}
