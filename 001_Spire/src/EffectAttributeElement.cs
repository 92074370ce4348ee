/// <summary>
/// Wraps an XML element node with typed accessors. Target looks up a child element in this
/// element's own namespace. Enabled and Locked read boolean attributes, defaulting to false, while
/// SetTarget and SetEnabled write boolean attributes through bbg. Each name comes from
/// AnimationEffectCollection.b with a fixed index.
/// </summary>
internal class EffectAttributeElement : ElementNode
{
    /// <summary>
    /// Holds the same name that Locked reads; both take it from index 10.
    /// </summary>
    internal static readonly string
    Label;
    public EffectAttributeElement(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document)
    : base(prefix, localName, namespaceUri, document) { }
    internal ElementNode Target()
    {
        return bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), NamespaceURI);
    }
    internal bool Enabled()
    {
        return boolAttr(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), "", false);
    }
    internal void SetTarget(bool value)
    {
        bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 9), "", value, false);
    }
    internal bool Locked()
    {
        return boolAttr(Spire.Presentation.Collections.AnimationEffectCollection.b("", 10), "", false);
    }
    internal void SetEnabled(bool value)
    {
        bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), "", value, false);
    }
    static EffectAttributeElement()
    {
        Label = Spire.Presentation.Collections.AnimationEffectCollection.b("", 10);
    }
}
