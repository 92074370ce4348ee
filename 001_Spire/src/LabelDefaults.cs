class LabelDefaults : ElementNode
{
    internal static readonly string[] DefaultLabels = new string[1]
    {
    Spire.Presentation.Collections.TextLineFormatCollection.b("", 1)
    };

    public LabelDefaults(string A_0, string A_1, string A_2, System.Xml.XmlDocument A_3)
        : base(A_0, A_1, A_2, A_3)
    {
    }
}
