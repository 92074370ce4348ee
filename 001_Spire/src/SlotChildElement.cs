/*
 * XML node that makes three RegisterAttribute calls in its own namespace before handing off to the
 * base attribute writer; its element name is set once in the static constructor.
 */
using System.Xml;

internal class SlotChildElement : XmlNodeBase
{
	internal static readonly string ElementName;

	public SlotChildElement(string prefix, string localName, string namespaceUri, XmlDocument document)
		: base(prefix, localName, namespaceUri, document)
	{
	}

	internal override void WriteAttributes()
	{
		RegisterAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), NamespaceURI);
		RegisterAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), NamespaceURI);
		RegisterAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), NamespaceURI);
		base.WriteAttributes();
	}

	static SlotChildElement()
	{
		ElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 16);
	}
}
