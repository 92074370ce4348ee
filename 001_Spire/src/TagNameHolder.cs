/*
 * Declares an XML element type with no accessors of its own, carrying only a static TagName set
 * once from TextLineFormatCollection.b.
 */
using Spire.Presentation.Collections;
using System.Xml;

internal class TagNameHolder : XmlElementBase
{
	internal static readonly string TagName;

	public TagNameHolder(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
	{
	}

	static TagNameHolder()
	{
		TagNameHolder.TagName = TextLineFormatCollection.b("", 1);
	}
}
