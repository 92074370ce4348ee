/*
 * Exposes two string attributes of an element, Caption and Description, both stored in the
 * namespace given by the static NamespaceKey instead of the element's own. Reads pass an empty
 * string as the fallback, and writes go directly to SetAttribute.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class TextAttributes : PresentationXmlElement2
{
    internal static readonly string FormatName = AnimationEffectCollection.b("", 11);

    internal static readonly string NamespaceKey = AnimationEffectCollection.b("", 11);

    public TextAttributes(string prefixStr, string qname, string ns, XmlDocument doc)
        : base(prefixStr, qname, ns, doc)
    {
    }

    public string Caption
    {
        get
        {
            return this.GetStringAttribute(AnimationEffectCollection.b("", 4), NamespaceKey, "");
        }
        set
        {
            this.SetAttribute(AnimationEffectCollection.b("", 0), NamespaceKey, value);
        }
    }

    public string Description
    {
        get
        {
            return this.GetStringAttribute(AnimationEffectCollection.b("", 0), NamespaceKey, "");
        }
        set
        {
            this.SetAttribute(AnimationEffectCollection.b("", 19), NamespaceKey, value);
        }
    }
}
