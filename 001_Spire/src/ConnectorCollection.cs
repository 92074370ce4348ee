/*
 * Keeps an ordered list of SmartArtNode2 connectors. The list is filled by AddConnector, or
 * rebuilt from child elements by ReadXml, which discards any connectors already held. WriteXml
 * writes one child element per connector. FindConnector searches the list in insertion order and
 * treats a level or rank of -1 as a wildcard.
 */
using System.Collections;
using System.Reflection;
using Spire.Presentation.Collections;

[DefaultMember("Item")]
internal class ConnectorCollection : ElementBase2, IEnumerable
{
    private ArrayList connectors = new ArrayList();

    internal ConnectorCollection()
    {
        edc = TextLineFormatCollection.b("", 17);
    }

    /// <summary>
    /// The new connector is resolved against source and target with this collection passed in, then
    /// titled and appended last, so FindConnector reaches it only after every earlier connector.
    /// </summary>
    internal SmartArtNode2 AddConnector(ReflectionKind kind, NodeData source, NodeData target, string title)
    {
        SmartArtNode2 connector = new SmartArtNode2(kind);
        connector.ResolveLabel(source, this);
        connector.ResolveStyle(target, this);
        connector.SetTitle(title);
        connectors.Add(connector);
        return connector;
    }

    internal override void ReadXml(ElementNode node)
    {
        ElementNode[] children = node.dck(TextLineFormatCollection.b("", 12), TextLineFormatCollection.b("", 12));
        // Clearing first means reading replaces the existing connectors rather than merging with
        // them.
        connectors.Clear();
        foreach (ElementNode child in children)
        {
            connectors.Add(new SmartArtNode2(child));
        }
    }

    internal override void WriteXml(ElementNode node)
    {
        // An empty collection writes nothing at all to node.
        if (Count() == 0)
        {
            return;
        }
        foreach (SmartArtNode2 connector in connectors)
        {
            ElementNode child = node.dch(TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17));
            connector.scb(child);
        }
    }

    /// <summary>
    /// Returns the first connector whose Label and Colors match exactly; -1 for level or rank skips
    /// that test, so FindConnector("a", -1, 2, kind) matches a connector at any level with Rank 2.
    /// Returns null when none match.
    /// </summary>
    internal SmartArtNode2 FindConnector(string label, int level, int rank, ReflectionKind kind)
    {
        foreach (SmartArtNode2 connector in connectors)
        {
            if (label != connector.Label)
            {
                continue;
            }
            if (connector.Colors != kind)
            {
                continue;
            }
            if (level != -1 && level != connector.Level)
            {
                continue;
            }
            if (rank != -1 && rank != connector.Rank)
            {
                continue;
            }
            return connector;
        }
        return null;
    }

    public int Count()
    {
        return connectors.Count;
    }

    public SmartArtNode2 Item(int index)
    {
        return (SmartArtNode2)connectors[index];
    }

    /// <summary>
    /// Returns the zero-based index the connector was stored at.
    /// </summary>
    internal int Add(SmartArtNode2 connector)
    {
        return connectors.Add(connector);
    }

    public IEnumerator GetEnumerator()
    {
        return connectors.GetEnumerator();
    }
}
