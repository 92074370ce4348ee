/*
 * Stores one integer priority read from an attribute of a named child element, with 0 as the
 * default argument. WritePriority writes it back into the node created for that name.
 */
using Spire.Presentation.Collections;

internal class PriorityHolder
{
    internal int Priority;

    internal static string ElementName;

    internal void ReadPriority(ElementNode node)
    {
        node = node.bbg(PriorityHolder.ElementName, node.NamespaceURI);
        this.Priority = node.bbi(AnimationEffectCollection.b("", 5), "", 0);
    }

    internal void WritePriority(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(PriorityHolder.ElementName, node.NamespaceURI);
        node.bbg(AnimationEffectCollection.b("", 18), "", this.Priority);
    }

    static PriorityHolder()
    {
        PriorityHolder.ElementName = AnimationEffectCollection.b("", 8);
    }
}
