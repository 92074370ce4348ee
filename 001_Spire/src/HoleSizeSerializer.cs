/*
 * Reads an integer size from a named child element and writes it back into a child it creates.
 */
using Spire.Presentation.Collections;

internal class HoleSizeSerializer
{
    internal static string HoleSizeName = AnimationEffectCollection.b("", 16);

    /// <summary>
    /// Starts at 0 until ReadHoleSize runs, while both the read and the write pass 100 as the
    /// companion number.
    /// </summary>
    internal int HoleSize;

    public HoleSizeSerializer()
    {
    }

    internal void ReadHoleSize(ElementNode node)
    {
        node = node.bbg(HoleSizeName, node.NamespaceURI);
        HoleSize = node.bbi(AnimationEffectCollection.b("", 9), "", 100);
    }

    internal void WriteHoleSize(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(HoleSizeName, node.NamespaceURI);
        node.bbg(AnimationEffectCollection.b("", 2), "", HoleSize, 100);
    }
}
