// SmartArtNode2 (a SmartArt connection) writes itself under the name its list, ConnectorCollection, calls.
internal partial class SmartArtNode2
{
    internal void scb(ElementNode node) => Write(node);
}
