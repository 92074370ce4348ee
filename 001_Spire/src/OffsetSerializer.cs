/// <summary>
/// Round-trips one float through a fixed-name child element: reading descends into that child, and
/// writing adds one that carries Offset.
/// </summary>
internal class OffsetSerializer
{
	internal float Offset;

	internal static string OffsetName;

	public OffsetSerializer()
	{
	}

	internal void ReadOffset(ElementNode node)
	{
		node = node.GetChild(OffsetName, node.NamespaceURI);
		Offset = node.ReadFloat("", "", 0f);
	}

	internal void WriteOffset(ElementNode node)
	{
		node = node.AddChild(OffsetName, node.NamespaceURI);
		node.WriteFloat("", "", Offset, 0f);
	}

	static OffsetSerializer()
	{
		OffsetName = "";
	}
}
