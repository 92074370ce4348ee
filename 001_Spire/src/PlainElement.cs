/*
 * Represents an XML element whose content is not kept. Reading consumes its children up to its own
 * end tag and discards them, and writing emits an empty element with the given prefix and name.
 */
using System.Xml;

internal class PlainElement : XmlElementBase2
{
    public delegate void ElementReadHandler(PlainElement element);

    public delegate void ElementWriteHandler(PlainElement element);

    public delegate PlainElement ElementFactory();

    protected override void ReadElementContent(XmlReader reader)
    {
        string elementName = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The flag keeps the reader from calling Read again after Skip, because Skip already moves
        // it to the next node.
        bool skipped = false;
        while (true)
        {
            if (!skipped || reader.EOF)
            {
                if (!reader.Read())
                {
                    return;
                }
            }
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
            {
                return;
            }
            skipped = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            // Every child element is skipped with its whole subtree, so nested content is lost
            // when the element is written back.
            reader.Skip();
            skipped = true;
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
    }

    public PlainElement(XmlReader reader) :
            base(reader)
    {
    }

    public PlainElement()
    {
    }

    protected override void ResetState()
    {
    }

    protected override void InitializeState()
    {
    }

    protected override void ClearState()
    {
    }

    public override void WriteContent(string prefix, XmlWriter writer, string localName)
    {
        // No attributes or children are written, only an empty element.
        writer.WriteStartElement(prefix, localName, null);
        writer.WriteEndElement();
    }
}
