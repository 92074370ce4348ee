/// <summary>
/// Keeps the imagePr node found under a named child as Item, and writes that wrapper element with
/// the node only when Item is set.
/// </summary>
internal class ObjectElement
{
    internal ColorModeSettings Item;
    internal static string ElementName = "";
    internal void ReadItem(ElementNode x)
    {
        x = x.Read(ElementName, x.NamespaceURI);
        Item = (ColorModeSettings)(object)x.Read("imagePr", x.NamespaceURI);
    }
    internal void WriteItem(ElementNode x)
    {
        if (Item != null)
        {
            x = x.Write(ElementName, x.NamespaceURI);
            x.AppendChild((System.Xml.XmlNode)Item);
        }
    }
}
