/// <summary>
/// Round-trips a single integer count through a fixed-name child element: reading descends into
/// that child, and writing adds a new child holding ItemCount.
/// </summary>
internal class CountSerializer
{
	internal int ItemCount;

	internal static string CountName;

	public CountSerializer()
	{
	}

	internal void ReadCount(ElementNode node)
	{
		node = node.GetChild(CountName, node.NamespaceURI);
		ItemCount = node.ReadInt("", "", 0);
	}

	internal void WriteCount(ElementNode node)
	{
		node = node.AddChild(CountName, node.NamespaceURI);
		node.WriteInt("", "", ItemCount);
	}

	static CountSerializer()
	{
		CountName = "";
	}
}
