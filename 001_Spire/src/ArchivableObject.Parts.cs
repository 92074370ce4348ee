// The parts of an ArchivableObject: the element name it is written under (edg, set by its subclasses) and its child
// parts (edh). A data model (DiagramElement) and the DrawingML writer read their child elements into edh and write each
// part back under its name. A child element that no subclass reads is kept as it was read (RetainedPart).
using System.Collections;
using System.Xml;

internal abstract partial class ArchivableObject
{
    internal string edg;
    internal readonly ArchivableList edh = new ArchivableList();
}

internal class ArchivableList : IEnumerable
{
    private readonly ArrayList items = new ArrayList();

    internal int Count => items.Count;

    internal void Add(ArchivableObject part) => items.Add(part);

    // Reads the element's child elements as parts, in order.
    internal void asmt(XmlElementNode node)
    {
        items.Clear();
        foreach (XmlNode child in node.ChildNodes)
        {
            if (child is XmlElement element)
                items.Add(new RetainedPart(element));
        }
    }

    public IEnumerator GetEnumerator() => items.GetEnumerator();
}

// A child element kept as it was read: its attributes and content are written back into the element its owner makes.
internal class RetainedPart : ArchivableObject
{
    private readonly XmlElement element;

    internal RetainedPart(XmlElement element)
    {
        this.element = element;
        edg = element.LocalName;
    }

    internal override void WriteAttributes(XmlElementNode node)
    {
        XmlDocument document = node.OwnerDocument;
        foreach (XmlAttribute attribute in element.Attributes)
            node.Attributes.Append((XmlAttribute)document.ImportNode(attribute, true));
        foreach (XmlNode child in element.ChildNodes)
            node.AppendChild(document.ImportNode(child, true));
    }
}
