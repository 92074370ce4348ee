/// <summary>
/// Keeps the headEnd node as Content. Reading uses the wrapper element when it is present and
/// otherwise looks for headEnd directly under the given node, while writing always creates the
/// wrapper.
/// </summary>
internal class ContentElement
{
    internal ColorModeSettings Content;
    internal static string ContentElementName = "";
    internal void ReadContent(ElementNode x)
    {
        ElementNode z;
        if ((z = x.Read(ContentElementName, x.NamespaceURI)) != null)
        {
            x = z;
        }
        Content = (ColorModeSettings)(object)x.Read("headEnd", x.NamespaceURI);
    }
    internal void WriteContent(ElementNode x)
    {
        x = x.Write(ContentElementName, x.NamespaceURI);
        if (Content != null)
        {
            x.AppendChild((System.Xml.XmlNode)Content);
        }
    }
}
