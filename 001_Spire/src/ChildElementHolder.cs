/*
 * Carries one wrapper element's content between XML and objects. ReadChild first steps into the
 * element named ElementName, then builds a SoundEffectNode when a matching child exists and keeps
 * a second child as an ExtensionElement. WriteChild puts both back under a wrapper of the same
 * name and skips whichever field is null.
 */
using Spire.Presentation.Collections;

internal class ChildElementHolder
{
    internal SoundEffectNode Child;
    internal ExtensionElement ChildNode;
    internal static string ElementName = AnimationEffectCollection.b("", 0x11);

    internal void ReadChild(ElementNode element)
    {
        element = element.bbg(ElementName, element.NamespaceURI);
        if (element.bbg(SoundEffectNode.nsf, element.NamespaceURI) != null)
        {
            this.Child = new SoundEffectNode();
            this.Child.nsg(element);
        }
        this.ChildNode = (ExtensionElement)(object) element.bbg(AnimationEffectCollection.b("", 3), element.NamespaceURI);
    }

    internal void WriteChild(ElementNode element)
    {
        element = element.__n7902699be42c8a8e46fbbb45(ElementName, element.NamespaceURI);
        if (this.Child != null)
        {
            this.Child.nsh(element);
        }
        if (this.ChildNode != null)
        {
            element.AppendChild(this.ChildNode);
        }
    }
}
