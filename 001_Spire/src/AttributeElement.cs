/*
 * Wraps an XML element with two string attributes, Id and Label, each read and written in the
 * element's own namespace through the base element's attribute accessors.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class AttributeElement : PresentationXmlElement2
{
    internal static readonly string DefaultName = AnimationEffectCollection.b("", 10);
    /// <summary>
    /// Passes the qualified name and owning document straight to the base constructor; no
    /// attributes are set here, so Id and Label start absent.
    /// </summary>
    public AttributeElement(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document) { }

    public string Id
    {
        get
        {
            return this.GetAttribute(AnimationEffectCollection.b("", 19), base.NamespaceURI);
        }
        set
        {
            SetAttribute(AnimationEffectCollection.b("", 12), base.NamespaceURI, value);
        }
    }

    public string Label
    {
        get
        {
            return GetAttribute(AnimationEffectCollection.b("", 5), base.NamespaceURI);
        }
        set
        {
            SetAttribute(AnimationEffectCollection.b("", 9), base.NamespaceURI, value);
        }
    }
}
