/// <summary>
/// Supplies content for a ShapeProperties element by calling dch for CX, CY and Shadow in its own
/// namespace before handing off to the base WriteContent.
/// </summary>
internal class NamespaceElementWriter : ShapeProperties
{
    internal static readonly string LookupName;
    public NamespaceElementWriter(string prefix, string localName, string namespaceURI, System.Xml.XmlDocument document) : base(prefix, localName, namespaceURI, document)
    {
    }

    internal override void WriteContent()
    {
        dch("CX", this.NamespaceURI);
        dch("CY", this.NamespaceURI);
        dch("Shadow", this.NamespaceURI);
        // The base call comes last, after the three dch calls.
        base.WriteContent();
    }

    static NamespaceElementWriter()
    {
        LookupName = default(string);
    }
}
