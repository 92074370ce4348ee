/*
 * Keeps one int, Value, and moves it between an XmlElementNode and the field. Writing is skipped
 * entirely while Value is 0.
 */
using Spire.Presentation.Charts;

class IntegerValueAttribute
{
    internal int Value = 0;
    internal static string ValueElementName;

    internal void ReadValue(XmlElementNode node)
    {
        node = node.dck(ValueElementName, node.NamespaceURI);
        // Reading passes 2 as its last argument, while the field itself starts at 0.
        Value = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 17), "", 2);
    }

    internal void WriteValue(XmlElementNode node)
    {
        int key = 4;
        // With Value equal to 0, no dcl call is made and the node is left as it was; for example,
        // a freshly built instance that was never read writes nothing.
        if (Value == 0)
        {
            return;
        }
        node = node.dcl(ValueElementName, node.NamespaceURI);
        node.dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", Value);
    }

    static IntegerValueAttribute()
    {
        ValueElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 17);
    }
}
