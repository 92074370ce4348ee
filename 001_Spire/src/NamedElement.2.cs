/*
 * Exposes four string attributes of a presentation element as properties. Target and Source live
 * in the element's own namespace. Label and Value are read and written in the namespace held by
 * valueKey, which the static constructor sets.
 */
using System.Xml;

using Spire.Presentation.Collections;

internal class NamedElement : PresentationXmlElement2
{
	internal static readonly string labelKey;
	internal static readonly string valueKey;

	//constructor
	public NamedElement(string prefix,string localName,string namespaceURI, System.Xml.XmlDocument doc) : base (prefix, localName, namespaceURI, doc) { }

	public string Target
	{
		get { return GetAttribute(AnimationEffectCollection.b("", 2), this.NamespaceURI); }
		set { SetAttribute(AnimationEffectCollection.b("", 2), this.NamespaceURI, value); }
	}

	public string Source
	{
		get { return GetAttribute(AnimationEffectCollection.b("", 10), this.NamespaceURI); }
		set { SetAttribute(AnimationEffectCollection.b("", 15), this.NamespaceURI, value); }
	}

	public string Label
	{
		// Uses valueKey, not the element's namespace, as the namespace argument.
		get { return GetAttribute(AnimationEffectCollection.b("", 15), valueKey); }
		set { SetAttribute(AnimationEffectCollection.b("", 14), valueKey, value); }
	}

	public string Value
	{
		get { return GetAttribute(AnimationEffectCollection.b("", 12), valueKey); }
		set { SetAttribute(AnimationEffectCollection.b("", 0), valueKey, value); }
	}

	static NamedElement()
	{
		// Both keys are assigned once when the type is first used, before any Label or Value
		// access.
		labelKey = AnimationEffectCollection.b("", 9);
		valueKey = AnimationEffectCollection.b("", 9);
	}
}
