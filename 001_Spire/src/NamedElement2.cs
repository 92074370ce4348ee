/*
 * An XML presentation element that exposes two string attributes, Label and Note, both read and
 * written in the element's own namespace URI.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class NamedElement2 : PresentationXmlElement2
{
	internal static readonly string TagName;

	public NamedElement2(string prefix, string localName, string namespaceURI, XmlDocument document)
		: base(prefix, localName, namespaceURI, document)
	{
	}

	public string Label
	{
		get
		{
			return GetAttribute(AnimationEffectCollection.GetString("", 15), NamespaceURI);
		}
		set
		{
			SetAttribute(AnimationEffectCollection.GetString("", 15), NamespaceURI, value);
		}
	}

	public string Note
	{
		get
		{
			return GetAttribute(AnimationEffectCollection.GetString("", 19), NamespaceURI);
		}
		set
		{
			SetAttribute(AnimationEffectCollection.GetString("", 10), NamespaceURI, value);
		}
	}

	static NamedElement2()
	{
		// TagName is set once by the static constructor, before any instance is created, and is
		// shared by all instances.
		TagName = AnimationEffectCollection.GetString("2974cc21642f", 5);
	}
}
