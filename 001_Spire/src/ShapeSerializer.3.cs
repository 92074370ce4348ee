/*
 * Holds the optional child parts of a shape-level element, builds each one only when its child
 * element is present, and writes back the ones that are not null. ReadChildren treats the given
 * node as the container itself, while WriteChildren first moves to a child named by
 * RootElementName and writes into that. The txBody and ext children are kept as raw nodes rather
 * than parsed.
 */
using System.Xml;
internal partial class ShapeSerializer {
    internal ItemListHolder Shape;
    internal ValueSerializer Outline;
    internal BulletList Bullets;
    internal ElementNode ExtensionList;
    internal AnimationFlagWriter Geometry;
    internal ExtensionElement Transform;
    internal FillStyle Fill;
    private ChartElementNode primaryNode;
    private ChartElementNode secondaryNode;
    internal static string RootElementName;
    internal void ReadChildren(ElementNode node) {
        if (node.bbg(ItemListHolder.ElementName, node.NamespaceURI) != null) {
            Shape = new ItemListHolder();
            Shape.ReadItem(node);
        }
        if (node.bbg(ValueSerializer.ValueElementName, node.NamespaceURI) != null) {
            Outline = new ValueSerializer();
            Outline.ReadValue(node);
        }
        if (node.bbg(BulletList.lxd, node.NamespaceURI) != null) {
            Bullets = new BulletList();
            Bullets.lxf(node);
        }
        // Null when there is no txBody child; when present, the node is appended back as it is,
        // last, on write.
        ExtensionList = node.bbg("txBody", node.NamespaceURI);
        if (node.bbg(AnimationFlagWriter.FlagNodeName, node.NamespaceURI) != null) {
            Geometry = new AnimationFlagWriter();
            Geometry.ReadFlag(node);
        }
        // The ext child is cast to ExtensionElement without parsing and is appended just before
        // txBody when writing.
        Transform = (ExtensionElement)node.bbg("ext", node.NamespaceURI);
        if (node.bbg(FillStyle.fwc, node.NamespaceURI) != null) {
            Fill = new FillStyle();
            Fill.fwd(node);
        }
        // Both ChartElementNode fields share one type, and only the element name qon or qoo passed
        // to qop and qoq tells them apart.
        if (node.bbg(ChartElementNode.qon, node.NamespaceURI) != null) {
            secondaryNode = new ChartElementNode();
            secondaryNode.qop(node, ChartElementNode.qon);
        }
        if (node.bbg(ChartElementNode.qoo, node.NamespaceURI) != null) {
            primaryNode = new ChartElementNode();
            primaryNode.qop(node, ChartElementNode.qoo);
        }
    }
    internal void WriteChildren(ElementNode node) {
        // Writes Outline before Shape and primaryNode before secondaryNode, which is the reverse
        // of the order ReadChildren uses.
        node = node.__n7902699be42c8a8e46fbbb45(RootElementName, node.NamespaceURI);
        if (Outline != null)
            Outline.WriteValue(node);
        if (Shape != null)
            Shape.WriteItem(node);
        if (Bullets != null)
            Bullets.lxg(node);
        if (Geometry != null)
            Geometry.WriteFlag(node);
        if (primaryNode != null)
            primaryNode.qoq(node, ChartElementNode.qoo);
        if (secondaryNode != null)
            secondaryNode.qoq(node, ChartElementNode.qon);
        if (Fill != null)
            Fill.fwe(node);
        if (Transform != null)
            node.AppendChild((XmlNode)Transform);
        if (ExtensionList != null)
            node.AppendChild((XmlNode)ExtensionList);
    }
    static ShapeSerializer() {
        RootElementName = "cNvPr";
    }
}
