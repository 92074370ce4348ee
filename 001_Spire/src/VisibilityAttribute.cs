/*
 * Keeps a bool, Visible, that starts as true. Reading and writing both reach the node named by the
 * static AttributeName. The literal true appears in both the read and write calls.
 */
using Spire.Presentation.Charts;

class VisibilityAttribute
{
    internal static string AttributeName;

    internal void ReadVisibility(XmlElementNode node)
    {
        int key = 12;
        node = node.dck(AttributeName, node.NamespaceURI);
        // Reading passes true as the last argument, the same as the field's starting value.
        Visible = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", true);
    }

    internal void WriteVisibility(XmlElementNode node)
    {
        int key = 8;
        node = node.dcl(AttributeName, node.NamespaceURI);
        // Writing passes both Visible and true, using a four-argument dcl overload.
        node.dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", Visible, true);
    }

    internal bool Visible = true;

    static VisibilityAttribute()
    {
        AttributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 9);
    }
}
