/// <summary>
/// Reads a GroupName element into two raw child nodes and an optional TextStyleNode, and writes
/// them back under GroupName.
/// </summary>
internal class TextBoxNode {

    internal ElementNode Header;

    internal ElementNode Footer;

    internal TextStyleNode Extension;

    internal bool Enabled = true;

    internal static string GroupName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 16);

    internal void ReadGroup(ElementNode node)
    {
        node = node.dcg(GroupName, node.NamespaceURI);
        // Header and Footer are kept as raw nodes and appended back unchanged, so this class never
        // parses their content.
        Header = node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), node.NamespaceURI);
        Footer = node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), node.NamespaceURI);
        // Extension is created only when its child exists, so otherwise it stays null and
        // WriteGroup skips it.
        if (node.dcg(TextStyleNode.tnt, node.NamespaceURI) != null)
        {
            Extension = new TextStyleNode();
            Extension.tnu(node);
        }
    }

    internal void WriteGroup(ElementNode node)
    {
        node = node.dch(GroupName, node.NamespaceURI);
        // The write order is Footer, then Extension, then Header, which differs from the order in
        // which ReadGroup fills the fields.
        if (Footer != null)
            node.AppendChild(Footer);
        if (Extension != null)
            Extension.tnv(node);
        if (Header != null)
            node.AppendChild(Header);
    }
}
