/// <summary>
/// Stores an integer Indent that ReadIndent takes from the IndentName child and WriteIndent puts
/// back there.
/// </summary>
internal class RunCounter {
    internal int Indent;

    internal static string IndentName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 11);

    internal void ReadIndent(ElementNode node)
    {
        node = node.dcg(IndentName, node.NamespaceURI);
        // The read passes 0, the field's default, while WriteIndent passes no such value after
        // Indent.
        Indent = node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), "", 0);
    }

    internal void WriteIndent(ElementNode node)
    {
        node = node.dch(IndentName, node.NamespaceURI);
        node.dch(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), "", Indent);
    }
}
