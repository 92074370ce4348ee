using Spire.Presentation.Collections;
using System.Xml;

/// <summary>
/// Exposes two string attributes, Reference and Value, on a presentation XML element. Both are
/// looked up in the static NamespaceUri rather than the element's own namespace. The static
/// constructor fills that namespace from the string lookup before any instance code runs, and an
/// absent attribute reads as the empty string.
/// </summary>
internal class AttributeElement2 : PresentationXmlElement2
{
	internal static readonly string DefaultPrefix;

	internal static readonly string NamespaceUri;

	public AttributeElement2(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
	{
	}

	public string Reference
	{
		get
		{
			return this.GetStringAttribute(AnimationEffectCollection.b("\ufeff", 6), AttributeElement2.NamespaceUri, "");
		}
		set
		{
			this.SetAttribute(AnimationEffectCollection.b("\ufeff", 12), AttributeElement2.NamespaceUri, value);
		}
	}

	public string Value
	{
		get
		{
			return this.GetStringAttribute(AnimationEffectCollection.b("\ufeff", 17), AttributeElement2.NamespaceUri, "");
		}
		set
		{
			this.SetAttribute(AnimationEffectCollection.b("\ufeff", 4), AttributeElement2.NamespaceUri, value);
		}
	}

	static AttributeElement2()
	{
		AttributeElement2.DefaultPrefix = AnimationEffectCollection.b("\ufeff", 18);
		AttributeElement2.NamespaceUri = AnimationEffectCollection.b("\ufeff", 18);
	}
}
