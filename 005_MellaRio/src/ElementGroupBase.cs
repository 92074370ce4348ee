internal abstract partial class ElementGroupBase : ListOwner, System.Collections.IEnumerable, IDocumentCollection {
    protected ElementGroupBase(Document2 document, TextVisitor owner) : base(document, owner) {
    }
    /// <summary>
    /// Builds a child from the reader and, only when one is created, adds it to the items and gives
    /// it this group's own parent rather than the group itself. Returns null when no child is made
    /// or it is not an IDocumentWriter.
    /// </summary>
    IDocumentWriter IDocumentCollection.OpenWriter(IXmlValueReader reader) {
        TextVisitor child = CreateChild(reader);
        if (child != null) {
            Items().Add(child);
            child.SetParent(Parent());
        }
        return (object)child as IDocumentWriter;
    }
    string IDocumentCollection.GetTitle() {
        return GetCollectionTitle();
    }
    /// <summary>
    /// Adds node.Clone() of each item, not the item itself, appending after anything already in the
    /// target.
    /// </summary>
    internal virtual void CopyElementsTo(ListOwner target) {
        foreach (SerializableNode node in Items()) {
            target.Items().Add(node.Clone());
        }
    }
}
