/*
 * Reads and writes one XML element whose only data is a single attribute, which AnchorConverter
 * turns into a SimpleValue. ReadXml scans the attributes first, then discards every child element
 * until the element's own end tag. ResetState sets value back to DefaultValue. WriteXml leaves out
 * the attribute while value still equals that default, so a reader that starts from ResetState
 * gets the default back from the absent attribute.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class AnchorElementSerializer : XmlElementBase2
{
    private SimpleValue value;
    public static readonly SimpleValue DefaultValue;

    /// <summary>
    /// Parses the shared default once for the type, so it exists before any instance's ResetState
    /// copies it into value.
    /// </summary>
    static AnchorElementSerializer()
    {
        DefaultValue = AnchorConverter.Parse(TextLineFormatCollection.b("", 9));
    }

    public AnchorElementSerializer(XmlReader reader) : base(reader)
    {
    }

    public AnchorElementSerializer()
    {
    }

    public SimpleValue Value
    {
        get { return value; }
        set { this.value = value; }
    }

    protected override void ReadXml(XmlReader reader)
    {
        string name = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }
        // skipped records that reader.Skip has already moved past a child, so the next pass must
        // not call Read again. For <e><x/><y/></e> the reader skips <x/>, then skips <y/>, then
        // lands on </e> and returns.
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
        while (reader.MoveToNextAttribute())
        {
            if (reader.Prefix == TextLineFormatCollection.b("", 13))
            {
                continue;
            }
            string attributeName = GetAttributeName(reader);
            if (attributeName == null)
            {
                continue;
            }
            if (attributeName == TextLineFormatCollection.b("", 13))
            {
                value = AnchorConverter.Parse(reader.Value);
            }
        }
        // Moves the reader from the attribute nodes back to the element. While the reader sits on
        // an attribute, IsEmptyElement reports false, so without this step an empty element would
        // be read past.
        reader.MoveToElement();
    }

    protected override void ResetState()
    {
        value = DefaultValue;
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
        if (value != DefaultValue)
        {
            writer.WriteAttributeString(TextLineFormatCollection.b("", 2), AnchorConverter.Format(value));
        }
        writer.WriteEndElement();
    }

    public delegate void ReadCallback(AnchorElementSerializer element);

    public delegate AnchorElementSerializer InstanceFactory();

    public delegate void WriteCallback(AnchorElementSerializer element);
}
