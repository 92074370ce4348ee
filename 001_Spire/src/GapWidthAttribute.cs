/*
 * Keeps one int, GapWidth, and moves it between an XmlElementNode and the field. The value 150
 * appears in three places: the field initializer, the read call and the write call. Any change to
 * it must keep all three equal.
 */
using Spire.Presentation.Charts;

class GapWidthAttribute
{
    internal static string AttributeName;

    internal void ReadGapWidth(XmlElementNode node)
    {
        node = node.dck(AttributeName, node.NamespaceURI);
        GapWidth = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), "", 150);
    }

    internal void WriteGapWidth(XmlElementNode node)
    {
        node = node.dcl(AttributeName, node.NamespaceURI);
        // Writing calls a dck overload that takes both the current GapWidth and 150, unlike the
        // dcl calls used by the other writers.
        node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), "", GapWidth, 150);
    }

    internal int GapWidth = 150;

    static GapWidthAttribute()
    {
        AttributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 4);
    }
}
