internal class MarginSerializer
{
    internal static string MarginElementName = string.Empty;
    internal int Margin = 100;
    internal void ReadMargin(ElementNode A_0)
    {
        this.Margin = A_0.GetChild(MarginSerializer.MarginElementName, A_0.NamespaceURI).ReadInt(string.Empty, string.Empty, 100);
    }

    internal void WriteMargin(ElementNode A_0)
    {
        A_0.AddChild(MarginSerializer.MarginElementName, A_0.NamespaceURI).WriteInt(string.Empty, string.Empty, this.Margin, 100);
    }

}
