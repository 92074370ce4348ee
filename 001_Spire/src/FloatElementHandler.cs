/*
 * Holds one float carried as an attribute of a child element named once in the static constructor.
 * ReadValue finds that child in the parent's namespace and loads Value. WriteValue appends a fresh
 * child and writes Value to it.
 */
using Spire.Presentation.Collections;

internal class FloatElementHandler
{
    internal float Value;

    internal static string ElementName;

    internal void ReadValue(XmlElementNode node)
    {
        node = node.GetChildElement(ElementName, node.NamespaceURI);
        Value = node.GetFloatAttribute(TextLineFormatCollection.b("", 10), "", 0f);
    }

    internal void WriteValue(XmlElementNode node)
    {
        node = node.AppendChildElement(ElementName, node.NamespaceURI);
        node.SetFloatAttribute(TextLineFormatCollection.b("", 9), "", Value, float.NaN);
    }

    static FloatElementHandler()
    {
        ElementName = TextLineFormatCollection.b("", 16);
    }
}
