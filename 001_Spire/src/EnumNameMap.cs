/// <summary>
/// Converts ItemKind2 values to and from names through one static StringIndexMap built from eight
/// names in a fixed order. Parse and Format cast between the enum and the map's integer index, so
/// the enum values must line up with that indexing.
/// </summary>
internal class EnumNameMap
{
    private static readonly StringIndexMap names;

    public static ItemKind2 Parse(string name) { return (ItemKind2)names.GetIndex(name); }
    public static string Format(ItemKind2 kind) { return names.GetName((int)kind); }
    public EnumNameMap() { }
    static EnumNameMap() {
        string[] kindNames;
        kindNames = new string[] { "None", "Pack", "WikiLink", "WikiLinkPart", "XHTMLImage", "Scribble", "Snippet", "Media" };
        names = new StringIndexMap(1, kindNames);
    }
}
