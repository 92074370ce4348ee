/// <summary>
/// Holds a list of NodeAttributeStore entries loaded from an ElementNode's children and writes them
/// back out. Initialize reads a flag and builds one store per child returned by dck; WriteItems
/// emits a new child element carrying the flag, the count and every store's attributes. Enumeration
/// yields the stores in load order.
/// </summary>
internal class ItemCollection : System.Collections.IEnumerable
{
    private System.Collections.ArrayList items = new System.Collections.ArrayList();
    private bool isFlagSet;
    private EmbeddedObjectShape ownerShape;

    internal void Initialize(ElementNode A_0, EmbeddedObjectShape A_1)
    {
        int num = 1;

        // A null node leaves every field unchanged.
        if (A_0 == null)
        {
            return;
        }

        ownerShape = A_1;

        isFlagSet = A_0.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", false);
        // The list is never cleared here, so calling Initialize twice appends a second set of
        // entries.
        ElementNode[] array = A_0.dck(
            Spire.Presentation.Collections.TextLineFormatCollection.b("", num),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", num));

        for (int i = 0; i < array.Length; i++)
        {
            ElementNode child = array[i];
            NodeAttributeStore store = new NodeAttributeStore();
            store.ReadAttributes(child);
            items.Add(store);
        }
    }

    internal void WriteItems(ElementNode A_0)
    {
        int num = 15;

        // An empty list writes nothing, not even the wrapper element.
        if (GetItemCount() == 0)
        {
            return;
        }

        ElementNode element = A_0.dch(Spire.Presentation.Collections.TextLineFormatCollection.b("", num),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", num));

        string attributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", num);
        // The flag picks one of two looked-up strings as the attribute value.
        string attributeValue = isFlagSet
            ? Spire.Presentation.Collections.TextLineFormatCollection.b("", num)
            : Spire.Presentation.Collections.TextLineFormatCollection.b("", num);
        element.SetAttribute(attributeName, attributeValue);

        element.dch(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", GetItemCount());

        foreach (NodeAttributeStore store in items)
        {
            store.WriteAttributes(element);
        }
    }

    public int GetItemCount()
    {
        return items.Count;
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return items.GetEnumerator();
    }
}
