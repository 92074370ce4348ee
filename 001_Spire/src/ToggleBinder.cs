/// <summary>
/// Holds a boolean Value, starting true, that is read from and written to the ToggleName child.
/// ChartLegend2 uses it for its Toggle part.
/// </summary>
internal class ToggleBinder {

    internal static string ToggleName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 3);

    internal bool Value = true;

    internal void ReadToggle(ElementNode node)
    {
        node = node.dcg(ToggleName, node.NamespaceURI);
        Value = node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), "", true);
    }

    internal void WriteToggle(ElementNode node)
    {
        node = node.dch(ToggleName, node.NamespaceURI);
        // Unlike the read, which passes true as a fallback, this call ends at Value with no
        // default argument.
        node.dcj(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), "", Value);
    }
}
