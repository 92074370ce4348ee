// RetainedElement: the base of the reader-model elements whose values no built caller reads (ItemElement,
// ChildElement4, EffectHandle, SoundSerializer). Their callers create them, read them from an XmlReader and write them
// under the name they give, so the element is kept as it was read (attributes and content) and written back.
using System.Xml;

internal abstract class RetainedElement : XmlElementBase2
{
    private XmlElement element;

    protected RetainedElement()
    {
    }

    protected RetainedElement(XmlReader reader)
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
        WriteRetained(prefix, writer, localName);
    }

    // The write steps below WriteContent end here (their owners call WriteXmlCore, WriteXmlContent, ... directly).
    public override void WriteXmlCore(string prefix, XmlWriter writer, string localName)
    {
        WriteRetained(prefix, writer, localName);
    }

    private void WriteRetained(string prefix, XmlWriter writer, string localName)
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
