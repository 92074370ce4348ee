/*
 * Wraps an XML element node, built from a prefix, qualified name, namespace URI and owning
 * document, adding typed accessors that look up related nodes in the element's own namespace, plus
 * a boolean flag read with a default of false.
 */
using System.Xml;

internal class EffectXmlElement : ElementNode
{
    internal static readonly string ResolvedLabel = Spire.Presentation.Collections.AnimationEffectCollection.b("", 11);

    #region СПЕЦИАЛЬНЫЙ

    public EffectXmlElement(string prefix, string qualifiedName, string uri, XmlDocument doc)
        : base(prefix, qualifiedName, uri, doc)
    {
    }

    public XmlElementNode OwnerShape()
    {
        // These explicit casts throw InvalidCastException when the lookup yields an object of
        // another type; a null result passes through as null.
        return (XmlElementNode)this.bbg(XmlElementNode.DefaultNamespace, this.NamespaceURI);
    }

    public ExtensionElement OwnerTransform()
    {
        return (ExtensionElement)this.bbg(ExtensionElement.rjc, this.NamespaceURI);
    }

    public AnimationEffectBuilder Selection()
    {
        return ((AnimationEffectBuilder)(this.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), this.NamespaceURI)));
    }

    #endregion

    #region ОБЩИЕ

    public bool IsHidden()
    {
        return __nd4735e3a265e16eee03f5971(Spire.Presentation.Collections.AnimationEffectCollection.b("", 13), "", false);
    }

    public void SetHidden(bool value)
    {
        this.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), "", value, false);
    }

    #endregion
}
