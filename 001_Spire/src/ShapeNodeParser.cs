/// <summary>
/// Reads and writes one child element, named by LookupName, together with the parts inside it.
/// ReadFrom descends into that child, keeps one of its children as a raw node, and creates the
/// Blip, Theme and TextStyle parsers only for children that exist. WriteTo adds a new LookupName
/// child and writes the parsed parts into it in the same order. The cached node is appended last.
/// </summary>
internal class ShapeNodeParser
{
	internal BlipParser Blip;

	internal XmlElementNode CachedNode;

	internal ThemeParser Theme;

	internal TextStyleParser TextStyle;

	internal BlipFillData ExtensionElement;

	internal DrawingTextLink DrawingLink;

	internal static string LookupName = "";

	internal void ReadFrom(XmlElementNode element)
	{
		element = element.GetChild(LookupName, element.NamespaceURI);
		CachedNode = element.GetChild("", element.NamespaceURI);
		if (element.GetChild(BlipParser.ElementName, element.NamespaceURI) != null)
		{
			Blip = new BlipParser();
			Blip.ReadFrom(element);
		}
		if (element.GetChild(ThemeParser.ElementName, element.NamespaceURI) != null)
		{
			Theme = new ThemeParser();
			Theme.ReadFrom(element);
		}
		if (element.GetChild(TextStyleParser.ElementName, element.NamespaceURI) != null)
		{
			TextStyle = new TextStyleParser();
			TextStyle.ReadElements(element);
		}
	}

	internal void WriteTo(XmlElementNode element)
	{
		element = element.AddChild(LookupName, element.NamespaceURI);
		if (Blip != null)
		{
			Blip.WriteTo(element);
		}
		if (Theme != null)
		{
			Theme.WriteTo(element);
		}
		if (TextStyle != null)
		{
			TextStyle.WriteElements(element);
		}
		if (CachedNode != null)
		{
			element.AppendChild(CachedNode);
		}
	}
}
