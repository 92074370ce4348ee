/*
 * Wraps an XML element of the presentation document and exposes four typed attributes, Order,
 * Level, Weight and Label. Each is read and written in the element's own namespace through the
 * base class's typed attribute helpers. Attribute names come from a string lookup on every access,
 * and a missing attribute yields the getter's default. The two static strings are resolved once,
 * when the type is first used.
 */
using Spire.Presentation.Collections;
using System.Xml;

internal class NumericElement : PresentationXmlElement2
{
	internal static readonly string AltPrefix;

	internal static readonly string AltNamespaceUri;

	internal override void ProcessDescendants()
	{
		base.ProcessDescendants();
	}

	public NumericElement(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
	{
	}

	public int Order
	{
		get
		{
			// Returns 1 when the attribute is absent; Level and Weight fall back to 0 and Label to
			// the empty string.
			return this.GetIntAttribute(AnimationEffectCollection.b("\ufeff", 3), this.NamespaceURI, 1);
		}
		set
		{
			this.SetIntAttribute(AnimationEffectCollection.b("\ufeff", 17), this.NamespaceURI, value);
		}
	}

	public int Level
	{
		get
		{
			return this.GetIntAttribute(AnimationEffectCollection.b("\ufeff", 19), this.NamespaceURI, 0);
		}
		set
		{
			this.SetIntAttribute(AnimationEffectCollection.b("\ufeff", 6), this.NamespaceURI, value);
		}
	}

	public double Weight
	{
		get
		{
			return this.GetLengthAttribute(AnimationEffectCollection.b("\ufeff", 17), this.NamespaceURI, 0.0);
		}
		set
		{
			this.SetLengthAttribute(AnimationEffectCollection.b("\ufeff", 9), this.NamespaceURI, value);
		}
	}

	public string Label
	{
		get
		{
			return this.GetStringAttribute(AnimationEffectCollection.b("\ufeff", 5), this.NamespaceURI, "");
		}
		set
		{
			this.SetAttribute(AnimationEffectCollection.b("\ufeff", 5), this.NamespaceURI, value);
		}
	}

	static NumericElement()
	{
		NumericElement.AltPrefix = AnimationEffectCollection.b("\ufeff", 18);
		NumericElement.AltNamespaceUri = AnimationEffectCollection.b("\ufeff", 18);
	}
}
