// OfficeArtExtension: one extension (ext) of an extension list, kept as it was read and written back unchanged.
// Written from its one caller, OfficeArtExtensionList.
using System.Xml;

internal class OfficeArtExtension
{
    private XmlNode node;

    public OfficeArtExtension()
    {
    }

    public OfficeArtExtension(XmlReader reader)
    {
        node = new XmlDocument().ReadNode(reader);
    }

    public void WriteElement(string name, XmlWriter writer, string namespaceURI)
    {
        if (node != null)
        {
            node.WriteTo(writer);
        }
    }

    public delegate OfficeArtExtension OfficeArtExtensionFactory();

    public delegate void OfficeArtExtensionAction(OfficeArtExtension value);
}
