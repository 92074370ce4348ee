/*
 * Keeps a TickMarkType that starts at TickMarkCross. Reading and writing both reach the node named
 * by the static AttributeName. They then pass the four-entry valueOptions set with an attribute
 * name and the value as an int. The number 1 appears in both the read call and the write call.
 */
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

class TickMarkAttribute
{
    internal static string AttributeName;
    internal static readonly AttributeNameSet valueOptions;
    internal Spire.Presentation.Charts.TickMarkType TickMarkValue = Spire.Presentation.Charts.TickMarkType.TickMarkCross;

    internal void ReadTickMark(XmlElementNode node)
    {
        int key = 19;
        node = node.dck(AttributeName, node.NamespaceURI);
        // The returned int is cast to TickMarkType without a check, and 1 is passed as the last
        // argument.
        TickMarkValue = (Spire.Presentation.Charts.TickMarkType)node.dck(valueOptions, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", 1);
    }

    internal void WriteTickMark(XmlElementNode node)
    {
        int key = 11;
        node = node.dcl(AttributeName, node.NamespaceURI);
        // Writing calls a dck overload that takes both the current value and 1, the same number
        // passed when reading.
        node.dck(valueOptions, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", (int)TickMarkValue, 1);
    }

    static TickMarkAttribute()
    {
        string[] names;
        int key = 4;
        AttributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names = new string[4];
        names[0] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[1] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[2] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[3] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        // valueOptions is readonly and holds exactly these four names.
        valueOptions = new AttributeNameSet(names);
    }
}
