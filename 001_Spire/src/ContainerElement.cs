internal partial class ContainerElement
{
    internal ElementNode Title;
    internal TextLineFormatSerializer Style;
    internal static string ContainerElementName = "";
    /// <summary>
    /// Steps into the container child and keeps its raw colorSpecifier node as Title. Style is
    /// created only when a TextLineFormatSerializer child exists, so otherwise it stays null.
    /// </summary>
    internal void ReadContainer(ElementNode x)
    {
        x = x.Read(ContainerElementName, x.NamespaceURI);
        Title = x.Read("colorSpecifier", x.NamespaceURI);
        if (x.Read(TextLineFormatSerializer.ElementName, x.NamespaceURI) != null)
        {
            Style = new TextLineFormatSerializer();
            Style.ReadTextLineFormat(x);
        }
    }
    /// <summary>
    /// Writes Style before Title and skips whichever is null, so with both null the container
    /// element is left empty.
    /// </summary>
    internal void WriteContainer(ElementNode x)
    {
        x = x.Write(ContainerElementName, x.NamespaceURI);
        if (Style != null)
        {
            Style.WriteTextLineFormat(x);
        }
        if (Title != null)
        {
            x.AppendChild((System.Xml.XmlNode)Title);
        }
    }
}
