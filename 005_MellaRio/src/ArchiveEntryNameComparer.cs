/// <summary>
/// Orders ArchiveEntry objects by the strings from gtn(), ignoring case unless the constructor's
/// caseSensitive flag is true.
/// </summary>
internal class ArchiveEntryNameComparer : System.Collections.Generic.IComparer<ArchiveEntry>
{
    private bool caseSensitive;

    internal ArchiveEntryNameComparer(bool caseSensitive)
    {
        this.caseSensitive = caseSensitive;
    }

    int System.Collections.Generic.IComparer<ArchiveEntry>.Compare(ArchiveEntry x, ArchiveEntry y)
    {
        return string.Compare(x.gtn(), y.gtn(), !caseSensitive);
    }
}
