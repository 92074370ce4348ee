/// <summary>
/// Reads and writes the timing part named by NodeName. It holds an optional ThreeDXmlNode, built
/// only when its list child is present, and one further child kept as a raw node and appended back
/// on write.
/// </summary>
internal class EffectTimingWriter
{
    internal ThreeDXmlNode TimingBuilder;

    internal ElementNode ElementNode;

    internal static string NodeName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13);

    internal void ReadTimingNode(ElementNode node)
    {
        // The node found here is used without a null check, so AnimationEffectNode calls this only
        // after confirming that NodeName is present.
        node = node.bbg(NodeName, node.NamespaceURI);

        if (node.bbg(ThreeDXmlNode.listName, node.NamespaceURI) != null)
        {
            TimingBuilder = new ThreeDXmlNode();
            TimingBuilder.ReadXml(node);
        }

        ElementNode = node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0),
            node.NamespaceURI);
    }

    internal void WriteTimingNode(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(NodeName, node.NamespaceURI);

        if (TimingBuilder != null)
        {
            TimingBuilder.WriteXml(node);
        }

        if (ElementNode != null)
        {
            node.AppendChild((System.Xml.XmlNode)ElementNode);
        }
    }
}
