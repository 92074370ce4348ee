/// <summary>
/// Reads and writes a group element that holds raw size and text nodes plus an optional nested
/// section. Reading keeps size as Header and text as Text, and creates Nested only when its child
/// element is present. Writing appends Text, then the nested section, then Header, and skips any
/// that are null, so the output order differs from the read order.
/// </summary>
internal class GroupElement2
{
    internal ElementNode Header;
    internal ElementNode Text;
    internal NestedSection Nested;
    internal static string GroupElementName = "";
    internal void ReadGroup(ElementNode x)
    {
        x = x.Read(GroupElementName, x.NamespaceURI);
        Header = x.Read("size", x.NamespaceURI);
        Text = x.Read("text", x.NamespaceURI);
        if (x.Read(NestedSection.ElementName, x.NamespaceURI) != null)
        {
            Nested = new NestedSection();
            Nested.Read(x);
        }
    }
    internal void WriteGroup(ElementNode x)
    {
        x = x.Write(GroupElementName, x.NamespaceURI);
        if (Text != null)
        {
            int num = Text.InnerText.IndexOf(";");
            if (num == -1)
            {
                int z = Text.InnerText.IndexOf(";");
                if (z > 0)
                {
                    Text.InnerText = Text.InnerText.Insert(z + 1, ";");
                }
            }
            x.AppendChild((System.Xml.XmlNode)Text);
        }
        if (Nested != null)
        {
            Nested.Write(x);
        }
        if (Header != null)
        {
            x.AppendChild((System.Xml.XmlNode)Header);
        }
    }
}
