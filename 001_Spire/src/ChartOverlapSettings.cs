/// <summary>
/// Holds an integer, initially 75. ReadOverlapPercent reads it through bbi as "idx" of the "ser"
/// child, and WriteOverlapPercent writes it back as "idx" under a "ser" element.
/// </summary>
internal class ChartOverlapSettings
{
    internal static string OverlapElementName;

    static ChartOverlapSettings()
    {
        OverlapElementName = "ser";
    }

    internal void ReadOverlapPercent(ElementNode node)
    {
        node = node.bbg(OverlapElementName, node.NamespaceURI);
        OverlapPercent = node.bbi("idx", "", 75);
    }

    internal void WriteOverlapPercent(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(OverlapElementName, node.NamespaceURI);
        node.bbg("idx", "", OverlapPercent);
    }

    internal int OverlapPercent = 75;
}
