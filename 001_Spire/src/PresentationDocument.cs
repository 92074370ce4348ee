/*
 * Two classes move a single value between a field and a container node, narrowing with dck on read
 * and dcl on write.
 */
using Spire.Presentation.Collections;

internal partial class VisibilitySerializer
{
    /// <summary>
    /// Starts as true, so a serializer whose ReadVisibility never runs writes true.
    /// </summary>
    internal bool IsVisible = true;
    internal static string VisibilityTagName = TextLineFormatCollection.b("", 18);

    internal void ReadVisibility(XmlElementNode node)
    {
        node = node.dck(VisibilityTagName, node.NamespaceURI);
        IsVisible = node.dck(TextLineFormatCollection.b("", 17), "", true);
    }

    internal void WriteVisibility(XmlElementNode node)
    {
        node = node.dcl(VisibilityTagName, node.NamespaceURI);
        // The extra true passed to dcl matches the field's initial value.
        node.dcl(TextLineFormatCollection.b("", 6), "", IsVisible, true);
    }
}

internal partial class AlignmentSerializer
{
    /// <summary>
    /// Stays 0 until ReadAlignment runs, and is written through the int overload of dcl.
    /// </summary>
    internal int Alignment;
    internal static string AlignmentTagName = TextLineFormatCollection.b("", 13);

    internal void ReadAlignment(XmlElementNode node)
    {
        node = node.dck(AlignmentTagName, node.NamespaceURI);
        Alignment = node.dck(TextLineFormatCollection.b("", 0), "", 0);
    }

    internal void WriteAlignment(XmlElementNode node)
    {
        node = node.dcl(AlignmentTagName, node.NamespaceURI);
        node.dcl(TextLineFormatCollection.b("", 16), "", Alignment);
    }
}
