/*
 * Keeps one bool flag, FlagValue, which starts as true. Reading and writing both first reach the
 * node named by the static AttributeName. Reading passes true as its last argument; writing hands
 * FlagValue to dcn.
 */
using Spire.Presentation.Charts;

class BoolAttribute
{
    internal static string AttributeName;

    internal void ReadFlag(XmlElementNode node)
    {
        int key = 18;
        node = node.dck(AttributeName, node.NamespaceURI);
        FlagValue = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", true);
    }

    internal void WriteFlag(XmlElementNode node)
    {
        int key = 1;
        node = node.dcl(AttributeName, node.NamespaceURI);
        node.dcn(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", FlagValue);
    }

    internal bool FlagValue = true;

    static BoolAttribute()
    {
        AttributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 1);
    }
}
