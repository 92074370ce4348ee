// ChildElement4: the common-behaviour child of the reader-based animation elements (FrameElement, ShapeTransform).
// Written from its built callers, which create it, read it from an XmlReader and write it under the name they give;
// none of them reads its values, so it keeps the element as it was read (attributes and content) and writes that back.
using System.Xml;

internal class ChildElement4 : XmlElementBase2
{
    private XmlElement element;

    public ChildElement4()
    {
    }

    public ChildElement4(XmlReader reader)
        : base(reader)
    {
    }

    // Reads the subtree, which leaves the reader on the element's end (or on the empty element), as its owners expect.
    protected override void ReadContent(XmlReader reader)
    {
        using (XmlReader subtree = reader.ReadSubtree())
        {
            subtree.MoveToContent();
            element = (XmlElement)new XmlDocument().ReadNode(subtree);
        }
    }

    public override void WriteContent(string prefix, XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, null);
        if (element != null)
        {
            foreach (XmlAttribute attribute in element.Attributes)
            {
                attribute.WriteTo(writer);
            }
            foreach (XmlNode child in element.ChildNodes)
            {
                child.WriteTo(writer);
            }
        }
        writer.WriteEndElement();
    }
}
