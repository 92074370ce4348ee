/// <summary>
/// Reads and writes a named section made of an optional counter, a list of EntryCollection objects
/// and a raw extra node. Read descends into the ElementName child and parses each entry node. Write
/// emits the counter, then the entries, then the extra node.
/// </summary>
internal class NestedSection {
    internal ElementNode ExtraNode;
    internal RunCounter Counter;
    internal static string ElementName;
    internal System.Collections.ArrayList Entries = new System.Collections.ArrayList();
    public NestedSection() {
    }
    internal void Read(ElementNode element) {
        element = element.dcg(ElementName, element.NamespaceURI);
        ExtraNode = element.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 10),element.NamespaceURI);
        ElementNode[] nodes = element.dck(EntryCollection.andc,element.NamespaceURI);
        // Nodes are visited last to first, so Entries holds them reversed: nodes A, B, C give the
        // list C, B, A.
        for(var index = nodes.Length - 1; index >= 0; index--) {
            EntryCollection entries = new EntryCollection();
            entries.ReadEntries(nodes[index]);
            Entries.Add(entries);
        }
        if(element.dcg(RunCounter.akqe, element.NamespaceURI) != null) {Counter = new RunCounter();Counter.akqf(element);}
    }
    internal void Write(ElementNode element) {
        element = element.dch(ElementName,element.NamespaceURI);
        if(Counter != null) Counter.akqg(element);
        // The backward loop undoes the reversal from Read: Entries C, B, A is written as A, B, C,
        // restoring document order.
        for(int index = Entries.Count - 1; index >= 0; index--) {
            ((EntryCollection)Entries[index]).WriteEntries(element);
        }
        if(ExtraNode != null) element.AppendChild((System.Xml.XmlNode)ExtraNode);
    }
    static NestedSection() {
        ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("",18);
    }
}
