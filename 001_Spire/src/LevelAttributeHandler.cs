/*
 * Reads and writes a LevelKind value as an attribute of a child element named tagName. It passes
 * the attributeNames set to the lookup helpers, which return and take the value as an int.
 */
using Spire.Presentation.Collections;

internal class LevelAttributeHandler
{
    /// <summary>
    /// Starts as LevelKind 1, matching the last argument given to the read lookup.
    /// </summary>
    internal LevelKind level = (LevelKind)1;
    internal static string tagName;
    internal static readonly AttributeNameSet attributeNames;
    internal void ReadLevel(XmlElementNode node)
    {
        node = node.dck(LevelAttributeHandler.tagName, node.NamespaceURI);
        level = (LevelKind)node.dck(LevelAttributeHandler.attributeNames, TextLineFormatCollection.b(spr9629.biy, 17), spr9629.biy, 1);
    }
    internal void WriteLevel(XmlElementNode node)
    {
        node = node.dcl(LevelAttributeHandler.tagName, node.NamespaceURI);
        node.dcl(LevelAttributeHandler.attributeNames, TextLineFormatCollection.b(spr5557.bs, 3), spr1011.aac, (int)level);
    }
    static LevelAttributeHandler()
    {
        LevelAttributeHandler.tagName = TextLineFormatCollection.b("", 19);
        // Built once here, before any instance reads or writes.
        LevelAttributeHandler.attributeNames = new AttributeNameSet(new string[] {TextLineFormatCollection.b("", 19), TextLineFormatCollection.b("", 19)});
    }
}
