/// <summary>
/// Adds nothing to XmlElementBase except its constructor and a static EffectTag name, read once
/// from AnimationEffectCollection.b at index 18.
/// </summary>
internal class EffectTimingElement : XmlElementBase
{
    internal static readonly string
    EffectTag;
    public EffectTimingElement(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document)
    : base(prefix, localName, namespaceUri, document) { }
    static EffectTimingElement()
    {
        EffectTag = Spire.Presentation.Collections.AnimationEffectCollection.b("", 18);
    }
}
