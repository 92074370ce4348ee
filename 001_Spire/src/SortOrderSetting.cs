/// <summary>
/// Holds one integer and copies it to and from the "val" attribute of a child element, in the
/// parent's namespace, whose name SortOrderElementName is set to "overlap" by the static
/// constructor.
/// </summary>
internal class SortOrderSetting
{
    internal int SortOrder;

    internal static string SortOrderElementName;

    internal void ReadSortOrder(ElementNode node)
    {
        node = node.dcg(SortOrderElementName, node.NamespaceURI);
        SortOrder = node.dcg("val", "", 0);
    }

    internal void WriteSortOrder(ElementNode node)
    {
        node = node.dch(SortOrderElementName, node.NamespaceURI);
        node.dch("val", "", SortOrder);
    }

    static SortOrderSetting()
    {
        SortOrderElementName = "overlap";
    }
}
