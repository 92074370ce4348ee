/// <summary>
/// Element parser that adds extension and symbol parts, plus one raw cached child, to the shared
/// parts handled by ElementParserBase. ReadFrom parses the element it is given.
/// </summary>
internal class SpecialElementParser : ElementParserBase
{
	internal const string ExtensionTag = "serAx";

	internal XmlElementNode CachedElement;

	internal ExtensionParser Extensions;

	internal SymbolParser Sym;

	internal override void ReadFrom(XmlElementNode element)
	{
		ParseChildren(element);
		CachedElement = element.GetChild("", element.NamespaceURI);
		if (element.GetChild(ExtensionParser.ElementName, element.NamespaceURI) != null)
		{
			Extensions = new ExtensionParser();
			Extensions.ReadFrom(element);
		}
		if (element.GetChild(SymbolParser.ElementName, element.NamespaceURI) != null)
		{
			Sym = new SymbolParser();
			Sym.ReadFrom(element);
		}
	}

	internal override void WriteTo(XmlElementNode element)
	{
		// Unlike ReadFrom, writing first adds a new child to the argument and fills that child.
		// Its children follow this order: shared parts, extensions, symbol, then the cached node.
		element = element.AddChild("", element.NamespaceURI);
		WriteChildren(element);
		if (Extensions != null)
		{
			Extensions.WriteTo(element);
		}
		if (Sym != null)
		{
			Sym.WriteTo(element);
		}
		if (CachedElement != null)
		{
			element.AppendChild(CachedElement);
		}
	}
}
