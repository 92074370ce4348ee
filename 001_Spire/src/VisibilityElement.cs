/*
 * Holds a visibility flag stored as an attribute of a named child element. It is read with true as
 * the default and written back into the node created for that name.
 */
using Spire.Presentation.Collections;

internal class VisibilityElement
{
    internal static string ElementName;

    internal bool Visible = true;

    internal void ReadVisible(ElementNode node)
    {
        node = node.bbg(VisibilityElement.ElementName, node.NamespaceURI);
        this.Visible = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 5), "", true);
    }

    internal void WriteVisible(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(VisibilityElement.ElementName, node.NamespaceURI);
        // The trailing true matches the field's initial value.
        node.bbg(AnimationEffectCollection.b("", 15), "", this.Visible, true);
    }

    static VisibilityElement()
    {
        VisibilityElement.ElementName = AnimationEffectCollection.b("", 5);
    }
}
