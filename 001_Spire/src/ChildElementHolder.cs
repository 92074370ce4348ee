using Spire.Presentation.Collections;

internal class ChildElementHolder
{
    internal SoundEffectNode Child;
    internal ExtensionElement ChildNode;
    internal static string ElementName = AnimationEffectCollection.b("", 0x11);

    internal void ReadChild(ElementNode A_0)
    {
        A_0 = A_0.bbg(ElementName, A_0.NamespaceURI);
        if (A_0.bbg(SoundEffectNode.nsf, A_0.NamespaceURI) != null)
        {
            this.Child = new SoundEffectNode();
            this.Child.nsg(A_0);
        }
        this.ChildNode = (ExtensionElement)(object) A_0.bbg(AnimationEffectCollection.b("", 3), A_0.NamespaceURI);
    }

    internal void WriteChild(ElementNode A_0)
    {
        A_0 = A_0.__n7902699be42c8a8e46fbbb45(ElementName, A_0.NamespaceURI);
        if (this.Child != null)
        {
            this.Child.nsh(A_0);
        }
        if (this.ChildNode != null)
        {
            A_0.AppendChild(this.ChildNode);
        }
    }
}
