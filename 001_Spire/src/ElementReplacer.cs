/// <summary>
/// Swaps a parent's child that has the held element's local name and namespace for a deep clone of
/// the held element, unless that child is already the held element.
/// </summary>
internal class ElementReplacer
{
    private ElementNode
    element;
    internal ElementReplacer(ElementNode source)
    {
        element = source;
    }
    internal void ReplaceExisting(ElementNode parent)
    {
        ElementNode existing = parent.bbg(element.LocalName, element.NamespaceURI);
        if (!object.ReferenceEquals(existing, element))
            parent.ReplaceChild(element.CloneNode(true), existing);
    }
}
