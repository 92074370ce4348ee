/*
 * Keeps one boolean flag as an attribute of a child element whose name the static constructor sets
 * once. ReadFlag finds that child in the parent's namespace and loads the flag. WriteFlag appends
 * a new child and writes IsFlagSet, which starts as true.
 */
using Spire.Presentation.Collections;

internal partial class FlagElementHandler
{
    internal static string ElementName;

    internal bool IsFlagSet = true;

    internal void ReadFlag(XmlElementNode node)
    {
        node = node.GetChildElement(ElementName, node.NamespaceURI);
        IsFlagSet = node.GetBoolAttribute(TextLineFormatCollection.b("", 18), "", true);
    }

    internal void WriteFlag(XmlElementNode node)
    {
        node = node.AppendChildElement(ElementName, node.NamespaceURI);
        node.SetBoolAttribute(TextLineFormatCollection.b("", 7), "", IsFlagSet, true);
    }

    static FlagElementHandler()
    {
        ElementName = TextLineFormatCollection.b("", 3);
    }
}
