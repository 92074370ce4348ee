// The name tables the code builds under other names (StringIndexMap, AttributeNameSet, StringEnumMap, NameList, sprⅴ) are
// NamedIndexList: names in order, each name standing for its index. Each joins it here, with the names of its
// lookups that its callers use.
internal class StringIndexMap : NamedIndexList
{
    public StringIndexMap(params string[] names) : base(names) { }
    public StringIndexMap(int start, params string[] names) : base(start, names) { }
    public int GetIndex(string name) { return IndexOf(name); }
    public string GetName(int index) { return NameAt(index); }
    public string GetString(int index) { return NameAt(index); }
}

internal class AttributeNameSet : NamedIndexList
{
    public AttributeNameSet(params string[] names) : base(names) { }
    public AttributeNameSet(int start, params string[] names) : base(start, names) { }
    public int aese(string name) { return IndexOf(name); }
    public string aesf(int index) { return NameAt(index); }
    public bool Contains(string name) { return HasName(name); }
}

internal class StringEnumMap : NamedIndexList
{
    public StringEnumMap(params string[] names) : base(names) { }
}

internal class NameList : NamedIndexList
{
    public NameList(params string[] names) : base(names) { }
}

internal class sprⅴ : NamedIndexList
{
    public sprⅴ(params string[] names) : base(names) { }
    public int ᜀ(string name) { return IndexOf(name); }
    public string ᜀ(int index) { return NameAt(index); }
}
