/// <summary>
/// Holds four strings, null until assigned, and an Index starting at -1.
/// </summary>
internal class CellLink {
    internal string Primary;
    internal string Secondary;
    internal string Tertiary;
    internal string Quaternary;
    internal int Index = -1;
    public CellLink() {
    }
}
