// Other copies of types that are built from another file (moved out of ErrorBarsFormat.cs; listed in Copies.props).
internal partial class FlagSerializer2
{
    internal static string ElementName;

    internal void ReadFlag(ElementNode node)
    {
        node = node.Read(ElementName, node.NamespaceURI);
        FlagValue = node.Read(Collections.b("", 13), "", true);
    }

    internal void WriteFlag(ElementNode node)
    {
        node = node.Write(ElementName, node.NamespaceURI);
        node.WriteBool(Collections.b("", 16), "", FlagValue);
    }

    internal bool FlagValue = true;

    public FlagSerializer2()
    { }

    static FlagSerializer2()
    {
        ElementName = Collections.b("", 7);
    }
}
