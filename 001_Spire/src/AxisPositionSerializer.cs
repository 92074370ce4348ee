/*
 * Round-trips an axis position through one child element: ReadAxisPosition steps into that child
 * and maps its attribute, matched against the PositionNames set, to an AxisPositionType, and
 * WriteAxisPosition creates the child and writes Position back as an integer.
 */
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal partial class AxisPositionSerializer
{
    internal AxisPositionType Position;
    internal static string ElementName;
    internal static readonly AttributeNameSet PositionNames;

    internal void ReadAxisPosition(XmlElementNode node)
    {
        node = node.Read(ElementName, node.NamespaceURI);
        Position = (AxisPositionType)node.Read(PositionNames, TextLineFormatCollection.GetString("", 8), "", 0);
    }

    internal void WriteAxisPosition(XmlElementNode node)
    {
        node = node.Write(ElementName, node.NamespaceURI);
        node.Write(PositionNames, TextLineFormatCollection.GetString("", 6), "", (int)Position);
    }

    public AxisPositionSerializer()
    {
    }

    /// <summary>
    /// Builds the element name and the four-entry name set once, before any instance can read or
    /// write.
    /// </summary>
    static AxisPositionSerializer()
    {
        ElementName = TextLineFormatCollection.GetString("", 8);
        var names = new string[4];
        names[0] = TextLineFormatCollection.GetString("", 8);
        names[1] = TextLineFormatCollection.GetString("", 8);
        names[2] = TextLineFormatCollection.GetString("", 8);
        names[3] = TextLineFormatCollection.GetString("", 8);
        PositionNames = new AttributeNameSet(names);
    }
}
