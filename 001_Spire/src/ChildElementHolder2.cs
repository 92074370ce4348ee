/*
 * Carries one child node found under a named wrapper element. It keeps the node itself rather than
 * any parsed values, and appends that node again under the wrapper when writing.
 */
using Spire.Presentation.Collections;

internal class ChildElementHolder2
{
    internal ExtensionElement Child;

    internal static string ChildElementName;

    internal void ReadChild(ElementNode node)
    {
        node = node.bbg(ChildElementHolder2.ChildElementName, node.NamespaceURI);
        // Child becomes the node bbg returns for the inner name. When that result is null,
        // WriteChild emits an empty wrapper.
        this.Child = (ExtensionElement)(object)node.bbg(AnimationEffectCollection.b("", 19), node.NamespaceURI);
    }

    internal void WriteChild(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(ChildElementHolder2.ChildElementName, node.NamespaceURI);
        if (this.Child != null)
        {
            node.AppendChild((System.Xml.XmlNode)this.Child);
        }
    }

    static ChildElementHolder2()
    {
        ChildElementHolder2.ChildElementName = AnimationEffectCollection.b("", 9);
    }
}
