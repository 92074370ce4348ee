// BlipFillData: the extension-list element (extLst) that parts and shapes keep as they read it; its children are
// extension entries (ExtensionElement). Written from its callers: an ElementNode that the element registries create
// under the name ᜁ, which callers also ask for as "extLst". Its namespace is among the code's hidden strings and
// stays blank.
using System.Xml;

internal class BlipFillData : ElementNode
{
    internal static readonly string ᜁ = "extLst";
    internal static readonly string NamespaceUri = "";

    public BlipFillData(string prefix, string localName, string namespaceUri, XmlDocument document)
        : base(prefix, localName, namespaceUri, document)
    {
    }
}
