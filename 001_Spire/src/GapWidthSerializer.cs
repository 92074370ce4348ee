/*
 * Reads an integer width, starting at 150, from a named child element and writes it into a child
 * it creates.
 */
using Spire.Presentation.Collections;

internal class GapWidthSerializer
{
    internal static string GapWidthName = AnimationEffectCollection.b("", 18);

    internal int GapWidth = 150;

    public GapWidthSerializer()
    {
    }

    internal void ReadGapWidth(ElementNode node)
    {
        node = node.bbg(GapWidthName, node.NamespaceURI);
        // Both the read and the write pass 150, the same number as the field's initializer.
        GapWidth = node.bbi(AnimationEffectCollection.b("", 7), "", 150);
    }

    internal void WriteGapWidth(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(GapWidthName, node.NamespaceURI);
        node.bbg(AnimationEffectCollection.b("", 0), "", GapWidth, 150);
    }
}
