// AnimationNode: an element of a part that other elements point at by its id (a selector, a parent or a child
// reference, a style reference). Written from its callers: the element factories register it by its element
// name (cwf), and the elements that point at it read its id (cwh, GetValue). Both names are hidden strings and
// stay blank.
using System.Xml;
using Spire.Presentation.Collections;

internal class AnimationNode : PresentationXmlElement2
{
    internal static readonly string cwf = AnimationEffectCollection.b("", 0);
    private static readonly string IdAttribute = AnimationEffectCollection.b("", 0);

    public AnimationNode(string prefix, string localName, string namespaceURI, XmlDocument doc)
        : base(prefix, localName, namespaceURI, doc)
    {
    }

    internal string cwh()
    {
        return GetAttribute(IdAttribute);
    }

    internal string GetValue()
    {
        return cwh();
    }
}
