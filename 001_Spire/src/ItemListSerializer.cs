/// <summary>
/// Holds a list element's repeated children as raw nodes, plus an optional IndentSerializer part
/// and one trailing child. ReadItems steps into the ListElementName child and collects every node
/// dck returns; WriteItems writes them back under the element dch returns.
/// </summary>
internal class ItemListSerializer
{
    internal System.Collections.ArrayList Items;
    internal IndentSerializer Indent;
    internal ElementNode TrailingElement;

    internal static string ListElementName = ncd("");

    internal void ReadItems(ElementNode A_0)
    {
        A_0 = A_0.dcg(ListElementName, A_0.NamespaceURI);

        // A second read empties the existing list instead of appending to it, and any holder of
        // Items keeps the same list object.
        if (Items == null)
        {
            Items = new System.Collections.ArrayList();
        }
        else
        {
            Items.Clear();
        }

        ElementNode[] nodes = A_0.dck(ncd(""), A_0.NamespaceURI);
        foreach (ElementNode node in nodes)
        {
            Items.Add(node);
        }

        if (A_0.dcg(IndentSerializer.andg, A_0.NamespaceURI) != null)
        {
            Indent = new IndentSerializer();
            Indent.ReadIndent(A_0);
        }

        TrailingElement = A_0.dcg(ncd(""), A_0.NamespaceURI);
    }

    internal void WriteItems(ElementNode A_0)
    {
        A_0 = A_0.dch(ListElementName, A_0.NamespaceURI);

        // Output order is trailing element, then indent, then items, the reverse of the order in
        // which they were read.
        if (TrailingElement != null)
        {
            A_0.AppendChild(TrailingElement);
        }

        if (Indent != null)
        {
            Indent.WriteIndent(A_0);
        }

        foreach (ElementNode item in Items)
        {
            A_0.AppendChild(item);
        }
    }
}
