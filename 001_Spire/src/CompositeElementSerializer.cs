/*
 * Reads and writes a container element holding up to three child serializers: shape, list and
 * extension. ReadXml walks the element's children. It hands the reader for each recognised child
 * element to a new child serializer and skips everything else until its own end tag.
 * CreateChildren fills all three fields with fresh serializers, and WriteXml emits them in a fixed
 * order between the start and end tags.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class CompositeElementSerializer : CompositeSerializer
{
    private ShapeSerializer shape;
    private ListSerializer list;
    private ExtensionSerializer extension;

    public CompositeElementSerializer(XmlReader reader) : base(reader)
    {
    }

    public CompositeElementSerializer()
    {
    }

    public override ShapeSerializer Shape
    {
        get { return shape; }
    }

    public override ListSerializer List
    {
        get { return list; }
    }

    public override ExtensionSerializer Extension
    {
        get { return extension; }
    }

    protected override void ReadXml(XmlReader reader)
    {
        string name = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }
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
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == name)
            {
                return;
            }
            skipped = false;
            // Text, whitespace and comments between children are passed over, so only element
            // nodes are dispatched.
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            string childName = reader.LocalName;
            if (childName == null)
            {
                reader.Skip();
                skipped = true;
            }
            else if (childName == TextLineFormatCollection.b("", 17))
            {
                // skipped stays false here, so the next pass calls Read. This expects the child
                // serializer to leave the reader on the last node of its own element.
                shape = new ShapeSerializer(reader);
            }
            else if (childName == TextLineFormatCollection.b("", 17))
            {
                list = new ListSerializer(reader);
            }
            else if (childName == TextLineFormatCollection.b("", 17))
            {
                extension = new ExtensionSerializer(reader);
            }
            else
            {
                reader.Skip();
                skipped = true;
            }
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
    }

    protected override void ResetState()
    {
    }

    protected override void Initialize()
    {
    }

    protected override void CreateChildren()
    {
        shape = new ShapeSerializer();
        list = new ListSerializer();
        extension = new ExtensionSerializer();
    }

    public override void WriteXml(string prefix, XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, null);
        // Each child field must be non-null here, set either by reading or by CreateChildren, or
        // the call throws. Children are always written as shape, list, extension, whatever order
        // they had in the input.
        shape.WriteXml(TextLineFormatCollection.b("", 9), writer, TextLineFormatCollection.b("", 9));
        list.WriteXml(TextLineFormatCollection.b("", 9), writer, TextLineFormatCollection.b("", 9));
        extension.WriteXml(TextLineFormatCollection.b("", 9), writer, TextLineFormatCollection.b("", 9));
        writer.WriteEndElement();
    }

    public delegate void ChildCallback(CompositeElementSerializer element);
}
