/*
 * Defines an XML node whose content step calls __n7902699be42c8a8e46fbbb45 three times, each with
 * a string from AnimationEffectCollection.b and the node's namespace URI, then writes the
 * inherited content.
 */
using System.Xml;

internal class AnimationEffectWriter : XmlNodeBase
{
    internal static readonly string EffectValue = Spire.Presentation.Collections.AnimationEffectCollection.b("", 1);

    public AnimationEffectWriter(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
    {
    }

    internal override void WriteContent()
    {
        // All three lookups receive the same arguments, an empty string and 9.
        int idx = 9;
        this.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b("", idx), this.NamespaceURI);
        this.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b("", idx), this.NamespaceURI);
        this.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b("", idx), this.NamespaceURI);
        // The inherited content is written only after the three calls.
        base.WriteContent();
    }
}
