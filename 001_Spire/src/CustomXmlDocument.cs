/*
 * Builds an XML document that creates some of its elements as custom element types. A static
 * registry, filled once in the static constructor, maps a namespace and local name to a type.
 * CreateElement asks the registry first and falls back to a standard element. SetAttributeValue
 * works through RootElement, so the document must already have a CustomElement root.
 */
using System;
using System.Xml;
using Spire.Presentation.Collections;

internal sealed class CustomXmlDocument : XmlDocument
{
    internal static TypeRegistry registry;

    internal static readonly string NamespaceUri;

    static CustomXmlDocument()
    {
        NamespaceUri = TextLineFormatCollection.b("", 19);
        registry = new TypeRegistry(NamespaceUri);
        registry.ᜀ(NamespaceUri, CustomElement.ᜀ, typeof(CustomElement));
        registry.ᜀ(NamespaceUri, PropertyElement.ygt, typeof(PropertyElement));
    }

    internal CustomXmlDocument()
    {
    }

    public override XmlElement CreateElement(string prefix, string localName, string namespaceURI)
    {
        XmlElement xmlElement = CustomXmlDocument.registry.ᜀ(prefix, localName, namespaceURI, this);
        // A null result means no type is registered for this prefix, name and namespace, so the
        // base XmlDocument builds a plain XmlElement.
        if (xmlElement != null)
        {
            return xmlElement;
        }
        return base.CreateElement(prefix, localName, namespaceURI);
    }

    internal void SetAttributeValue(string name, string value)
    {
        PropertyElement propertyElement = (PropertyElement)this.RootElement().ᜂ(TextLineFormatCollection.b("", 5), NamespaceUri);
        propertyElement.ᜀ(name);
        propertyElement.ᜁ(value.Replace(TextLineFormatCollection.b("", 5), TextLineFormatCollection.b("", 5)));
    }

    internal CustomElement RootElement()
    {
        // The `as` cast yields null when there is no root or the root is not a CustomElement.
        return base.DocumentElement as CustomElement;
    }
}
