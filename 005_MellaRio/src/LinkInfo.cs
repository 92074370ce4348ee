/// <summary>
/// Holds link data for a book record: an external index, a row span, a label and a target. A new
/// instance starts with external index 32765, and CopyIndexFrom copies only that index.
/// </summary>
internal class LinkInfo
{
    internal CellRecord11 book;
    internal short externalIndex;
    internal int firstRow;
    internal int lastRow;
    internal string label;
    internal string target;

    internal LinkInfo(CellRecord11 book)
    {
        this.book = book;
        externalIndex = 32765;
    }

    internal void CopyIndexFrom(LinkInfo info)
    {
        externalIndex = info.externalIndex;
    }
}
