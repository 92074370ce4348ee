/*
 * Three small classes each move one value between an object field and a container node. The Read
 * methods narrow the node with dck and the container tag, then take the value through a dck
 * overload. SpacingSerializer and LevelSerializer read their int with 0 as the last argument and
 * always write their container. FillSerializer keeps a raw node and writes its container only when
 * that node is set.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal partial class SpacingSerializer
{
    internal int Spacing;
    internal static string SpacingTagName = TextLineFormatCollection.b("", 19);

    internal void ReadSpacing(XmlElementNode node)
    {
        node = node.dck(SpacingTagName, node.NamespaceURI);
        // The int overload of dck is called with 0 as its last argument.
        Spacing = node.dck(TextLineFormatCollection.b("", 12), "", 0);
    }

    internal void WriteSpacing(XmlElementNode node)
    {
        node = node.dcl(SpacingTagName, node.NamespaceURI);
        node.dcl(TextLineFormatCollection.b("", 8), "", Spacing);
    }
}

internal class LevelSerializer
{
    internal int Level;
    internal static string LevelTagName = TextLineFormatCollection.b("", 5);

    internal void ReadLevel(XmlElementNode node)
    {
        node = node.dck(LevelTagName, node.NamespaceURI);
        Level = node.dck(TextLineFormatCollection.b("", 13), "", 0);
    }

    internal void WriteLevel(XmlElementNode node)
    {
        node = node.dcl(LevelTagName, node.NamespaceURI);
        node.dcl(TextLineFormatCollection.b("", 8), "", Level);
    }
}

internal class FillSerializer
{
    internal BlackWhiteModeAttribute FillProperties;
    internal static string FillTagName = TextLineFormatCollection.b("", 11);

    internal void ReadFill(XmlElementNode node)
    {
        node = node.dck(FillTagName, node.NamespaceURI);
        FillProperties = (BlackWhiteModeAttribute)(object)node.dck(TextLineFormatCollection.b("", 17), node.NamespaceURI);
    }

    /// <summary>
    /// Unlike the int serializers, nothing is written at all, not even the container, when
    /// FillProperties is null.
    /// </summary>
    internal void WriteFill(XmlElementNode node)
    {
        if (FillProperties != null)
        {
            node = node.dcl(FillTagName, node.NamespaceURI);
            node.AppendChild((XmlNode)(object)FillProperties);
        }
    }
}
