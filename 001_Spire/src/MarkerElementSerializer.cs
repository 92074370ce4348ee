/*
 * Handles an element that matters only by being present. ReadXml moves the reader through the
 * element, ignoring every attribute and child, and WriteXml writes it back as a bare element under
 * the given prefix and local name.
 */
using System.Xml;

internal class MarkerElementSerializer : XmlElementBase2
{
    public MarkerElementSerializer(XmlReader reader) : base(reader)
    {
    }

    public MarkerElementSerializer()
    {
    }

    protected override void ReadXml(XmlReader reader)
    {
        string name = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }
        // skipped records that reader.Skip has already advanced to the following node. Without it
        // the next Read would step over that node, so an end tag directly after a skipped child
        // would be missed and the loop would run on into the parent's content.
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
            if (reader.NodeType == XmlNodeType.Element)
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

    protected override void Finish()
    {
    }

    public override void WriteXml(string prefix, XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, null);
        writer.WriteEndElement();
    }

    public delegate void ReadCallback(MarkerElementSerializer element);

    public delegate MarkerElementSerializer InstanceFactory();

    public delegate void WriteCallback(MarkerElementSerializer element);
}
