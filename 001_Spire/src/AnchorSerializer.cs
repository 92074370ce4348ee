/// <summary>
/// Holds one AnchorType setting that is read from and written to a fixed-name child element,
/// mapping the enum to and from a name in AnchorOptions by its index.
/// </summary>
internal class AnchorSerializer
{
	internal AnchorType Anchor;

	internal static string AnchorName;

	internal static readonly NamedIndexList AnchorOptions;

	public AnchorSerializer()
	{
	}

	internal void ReadAnchor(ElementNode node)
	{
		node = node.GetChild(AnchorName, node.NamespaceURI);
		Anchor = (AnchorType)node.ReadEnum(AnchorOptions, "", "", 0);
	}

	internal void WriteAnchor(ElementNode node)
	{
		node = node.AddChild(AnchorName, node.NamespaceURI);
		node.WriteEnum(AnchorOptions, "", "", (int)Anchor);
	}

	static AnchorSerializer()
	{
		AnchorName = "";
		AnchorOptions = new NamedIndexList(new string[] { "", "" });
	}
}
