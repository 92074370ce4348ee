/// <summary>
/// An ElementNode subtype whose constructor forwards its arguments unchanged to the base, plus a
/// static one-entry string array.
/// </summary>
class LabelDefaults : ElementNode
{
    internal static readonly string[] DefaultLabels = new string[1]
    {
    Spire.Presentation.Collections.TextLineFormatCollection.b("", 1)
    };

    public LabelDefaults(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document)
        : base(prefix, localName, namespaceUri, document)
    {
    }
}
