internal partial class FlagElement
{
	internal void Read(XmlElementNode node)
	{
		node = node.ᜀ(FlagElement.ElementName, node.NamespaceURI);
		this.Value = node.ᜂ("1", "", true);
	}

	internal void Write(XmlElementNode node)
	{
		node = node.ᜇ(FlagElement.ElementName, node.NamespaceURI);
		node.ᜀ("val", "", this.Value);
	}

	/// <summary>
	/// Value defaults to true, so an element that is never read writes true.
	/// </summary>
	internal bool Value = true;

	internal static string ElementName = "3";
}
