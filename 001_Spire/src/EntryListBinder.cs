/// <summary>
/// Reads a list of SizeSerializer entries from the children of the ListName element and writes them
/// back under ListName in list order.
/// </summary>
internal class EntryListBinder {
    internal static string ListName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 6);

    internal System.Collections.ArrayList Entries = new System.Collections.ArrayList();

    internal void ReadEntries(ElementNode node)
    {
        node = node.dcg(ListName, node.NamespaceURI);
        // Cleared first, so a repeated read replaces the earlier entries. When no matching
        // children are found, the list ends up empty.
        Entries.Clear();
        ElementNode[] children = node.dck(SizeSerializer.ElementName, node.NamespaceURI);
        foreach (ElementNode child in children)
        {
            SizeSerializer entry = new SizeSerializer();
            entry.ReadSize(child);
            Entries.Add(entry);
        }
    }

    internal void WriteEntries(ElementNode node)
    {
        node = node.dch(ListName, node.NamespaceURI);
        // dch is called even when Entries is empty, before any entry is written.
        foreach (SizeSerializer entry in Entries)
            entry.WriteSize(node);
    }
}
