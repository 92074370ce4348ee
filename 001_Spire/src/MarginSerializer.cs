/// <summary>
/// Holds one integer margin that is read from and written to a named child element; 100 is both the
/// field's start value and the default passed to ReadInt and WriteInt.
/// </summary>
internal class MarginSerializer
{
    internal static string MarginElementName = string.Empty;
    internal int Margin = 100;
    internal void ReadMargin(ElementNode element)
    {
        this.Margin = element.GetChild(MarginSerializer.MarginElementName, element.NamespaceURI).ReadInt(string.Empty, string.Empty, 100);
    }

    internal void WriteMargin(ElementNode element)
    {
        element.AddChild(MarginSerializer.MarginElementName, element.NamespaceURI).WriteInt(string.Empty, string.Empty, this.Margin, 100);
    }

}
