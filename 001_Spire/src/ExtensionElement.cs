// ExtensionElement: the element of an extension list entry (an "ext" of an extLst), which the parts keep as they
// read it. Written from its callers: an ElementNode the element registries create for the extension namespace.
// Its names are among the code's hidden strings and stay blank.
using System.Xml;

internal class ExtensionElement : ElementNode
{
    internal static readonly string ElementName = "";
    internal static readonly string NamespaceUri = "";
    internal static readonly string rjc = "";

    public ExtensionElement(string prefix, string localName, string namespaceUri, XmlDocument document)
        : base(prefix, localName, namespaceUri, document)
    {
    }
}
