/*
 * An XML presentation element with no members of its own beyond a DefaultName string that its
 * static constructor sets once.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class TextElement2 : PresentationXmlElement2
{
	internal static readonly string DefaultName;

	public TextElement2(string prefix, string localName, string namespaceURI, XmlDocument document)
		: base(prefix, localName, namespaceURI, document)
	{
	}

	static TextElement2()
	{
		DefaultName = AnimationEffectCollection.GetString("", 0);
	}
}
