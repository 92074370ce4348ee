/*
 * Builds an XmlDocument whose elements come from a registry tied to one namespace. The static
 * constructor registers three element types, and CreateElement asks the registry before it falls
 * back to the standard XmlDocument.
 */
using System.Xml;
using Spire.Presentation.Charts;
using Spire.Presentation.Charts.Entities;
using Spire.Presentation.Collections;

internal sealed class SchemaDocument : XmlDocument
{
	internal static ElementConstructorRegistry SchemaRegistry;

	internal static readonly string SchemaNamespace;

	static SchemaDocument()
	{
		int num = 11;
		// The namespace is set first because the registry is constructed with it.
		SchemaDocument.SchemaNamespace = Spire.Presentation.Collections.AnimationEffectCollection.b("", num);
		SchemaDocument.SchemaRegistry = new ElementConstructorRegistry(SchemaDocument.SchemaNamespace);
		SchemaDocument.SchemaRegistry.RegisterDefault(TaggedElement.TagName, typeof(TaggedElement));
		SchemaDocument.SchemaRegistry.RegisterDefault(AttributeElement3.DefaultAttributeName, typeof(AttributeElement3));
		SchemaDocument.SchemaRegistry.RegisterDefault(MediaElement.TagName, typeof(MediaElement));
	}

	internal SchemaDocument()
	{
	}

	public override XmlElement CreateElement(string prefix, string localName, string namespaceURI)
	{
		// When the registry returns null, a plain base element is created instead.
		XmlElement xmlElement = SchemaDocument.SchemaRegistry.CreateElement(prefix, localName, namespaceURI, this);
		if (xmlElement != null)
		{
			return xmlElement;
		}
		return base.CreateElement(prefix, localName, namespaceURI);
	}

	public TaggedElement Root
	{
		get
		{
			// Returns null when there is no document element or when it is not a TaggedElement.
			return base.DocumentElement as TaggedElement;
		}
	}
}
