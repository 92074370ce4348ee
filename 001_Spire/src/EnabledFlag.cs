/*
 * Holds an on/off flag kept as an attribute of a named child element. The read passes true as the
 * default, matching the field's initial value, and the write stores the current value in the node
 * created for that name.
 */
using Spire.Presentation.Collections;

internal class EnabledFlag
{
    internal static string ElementName;

    internal bool Enabled = true;

    internal void ReadEnabled(ElementNode node)
    {
        node = node.bbg(EnabledFlag.ElementName, node.NamespaceURI);
        this.Enabled = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 7), "", true);
    }

    internal void WriteEnabled(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(EnabledFlag.ElementName, node.NamespaceURI);
        node.bbg(AnimationEffectCollection.b("", 18), "", this.Enabled);
    }

    static EnabledFlag()
    {
        EnabledFlag.ElementName = AnimationEffectCollection.b("", 4);
    }
}
