/// <summary>
/// Round-trips one CrossBetweenType setting through a fixed-name child element, converting between
/// the enum and the position of a name in CrossBetweenOptions. The read and write methods each find
/// or create that child themselves, so callers pass the parent node.
/// </summary>
internal class CrossBetweenSerializer
{
	internal Spire.Presentation.Charts.CrossBetweenType CrossBetween;

	internal static string CrossBetweenName;

	internal static readonly NamedIndexList CrossBetweenOptions;

	public CrossBetweenSerializer()
	{
	}

	internal void ReadCrossBetween(ElementNode node)
	{
		node = node.GetChild(CrossBetweenName, node.NamespaceURI);
		CrossBetween = (Spire.Presentation.Charts.CrossBetweenType)node.ReadEnum(CrossBetweenOptions, "", "", 0);
	}

	internal void WriteCrossBetween(ElementNode node)
	{
		node = node.AddChild(CrossBetweenName, node.NamespaceURI);
		node.WriteEnum(CrossBetweenOptions, "", "", (int)CrossBetween);
	}

	static CrossBetweenSerializer()
	{
		CrossBetweenName = "";
		CrossBetweenOptions = new NamedIndexList(new string[] { "", "" });
	}
}
