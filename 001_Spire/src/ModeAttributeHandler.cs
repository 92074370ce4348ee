/*
 * Reads and writes the boolean IsWritten as an attribute of a child element whose name depends on
 * the AttributeKind given at construction. Reads look the child up in the parent's namespace, and
 * writes append a new one there.
 */
using Spire.Presentation.Collections;

internal class ModeAttributeHandler
{
    internal readonly AttributeKind Mode;

    internal string ModeName;

    internal bool IsWritten = true;

    internal ModeAttributeHandler(AttributeKind kind)
    {
        Mode = kind;
        // Alternate, Default and Custom all get the same element name; any other kind leaves
        // ModeName null.
        switch (Mode)
        {
            case AttributeKind.Alternate:
                ModeName = TextLineFormatCollection.b("", 14);
                return;
            case AttributeKind.Default:
                ModeName = TextLineFormatCollection.b("", 14);
                return;
            default:
                return;
            case AttributeKind.Custom:
                ModeName = TextLineFormatCollection.b("", 14);
                return;
        }
    }

    internal void ReadMode(XmlElementNode node)
    {
        node = node.GetChildElement(ModeName, node.NamespaceURI);
        IsWritten = node.GetBoolAttribute(TextLineFormatCollection.b("", 0), "", true);
    }

    internal void WriteMode(XmlElementNode node)
    {
        node = node.AppendChildElement(ModeName, node.NamespaceURI);
        node.SetBoolAttribute(TextLineFormatCollection.b("", 1), "", IsWritten, true);
    }
}
