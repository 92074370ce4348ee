/*
 * An XML element node with two typed accessors that cast the results of the inherited bbg lookup,
 * keyed by a tag name and this node's namespace.
 */
using System.Xml;

internal class TimingNodeWriter : ElementNode {
    internal static readonly string DefaultPrefix;

    public TimingNodeWriter(string prefix, string localName, string namespaceURI, XmlDocument doc) : base(prefix, localName, namespaceURI, doc) {
    }

    public AnimationEffectWriter DurationChild() {
        // The cast throws InvalidCastException if bbg returns a node of another type.
        return ((AnimationEffectWriter)(this.bbg(AnimationEffectWriter.EffectValue, this.NamespaceURI)));
    }

    public ExtensionElement EffectChild() {
        return ((ExtensionElement)(this.bbg(ExtensionElement.rjc, this.NamespaceURI)));
    }

    static TimingNodeWriter() {
        DefaultPrefix = spr304.rhp;
    }
}
