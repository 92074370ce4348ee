// The lookups of a name table under the names its other callers use (the tables once typed StringTable).
internal partial class NamedIndexList
{
    public int aery(string name) { return IndexOf(name); }
    public string aerz(int index) { return NameAt(index); }
    public int GetValue(string name) { return IndexOf(name); }
    public string GetName(int index) { return NameAt(index); }
}
