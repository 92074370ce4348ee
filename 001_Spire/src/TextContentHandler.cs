/// <summary>
/// Holds one text value, initially "calcMode", read from and written as the inner text of a child
/// named attributeName in the element's namespace.
/// </summary>
internal class 	TextContentHandler
{
	internal static string attributeName;
	internal string text = "calcMode";

	/// <summary>Constructor</summary>
	static TextContentHandler() { attributeName = "attrNameLst"; }

	internal void ReadText(ElementNode el)
	{
		el = el.GetChild(attributeName, el.NamespaceURI);
		text = el.InnerText;
	}

	internal void WriteText(ElementNode el)
	{
		el = el.AddChild(attributeName, el.NamespaceURI);
		//save the text content
		el.InnerText = text;
	}
}
