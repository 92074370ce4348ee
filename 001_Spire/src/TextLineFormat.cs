/*
 * Maps an XML element with three optional attributes onto two string fields and one boolean,
 * ignoring any child elements. ReadAttributes fills the fields from the element's attributes, and
 * ResetItems sets sigSig back to the empty string and isnone to false. WriteXmlContent writes an
 * element with no children, always including the proAlgIDExt attribute and including the other two
 * only when they differ from those reset values. The three properties read and write the fields
 * directly.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class TextLineFormat : XmlElementBase2
{
    public const string proAlgIDExtSource = "";
    /// <summary>
    /// Matches the value ResetItems gives isnone and the value at which WriteXmlContent leaves the
    /// attribute out.
    /// </summary>
    public const bool isnoneDefault = false;
    private string proAlgIDExtSourceValue;
    private string sigSigValue;
    private bool isnoneValue;

    public TextLineFormat(XmlReader reader) : base(reader)
    {
    }

    public TextLineFormat()
    {
    }

    protected override void ReadXmlContent(XmlReader reader)
    {
        string elementName = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }
        // skipped stops a Read from running right after reader.Skip() has already moved to the
        // following node, which would otherwise be lost.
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
            // Every child element is skipped whole, so only the attributes end up in this object.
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
            // Attributes with this prefix are passed over before any name check.
            if (reader.Prefix == TextLineFormatCollection.b("", 14))
            {
                continue;
            }
            // When this gives null, the attribute is left unread.
            string name = ᜂ(reader);
            if (name == null)
            {
                continue;
            }
            if (name == TextLineFormatCollection.b("", 14))
            {
                this.proAlgIDExtSourceValue = reader.Value;
            }
            else if (name == TextLineFormatCollection.b("", 14))
            {
                this.sigSigValue = reader.Value;
            }
            else if (name == TextLineFormatCollection.b("", 14))
            {
                // XmlConvert.ToBoolean accepts "true", "false", "1" and "0", with surrounding
                // whitespace allowed, and throws FormatException for anything else, which ends the
                // read.
                this.isnoneValue = XmlConvert.ToBoolean(reader.Value);
            }
        }
        // Moves the reader back from the last attribute to the element node, so the IsEmptyElement
        // check and the child loop in ReadXmlContent work on the element itself.
        reader.MoveToElement();
    }

    /// <summary>
    /// proAlgIDExtSourceValue is not touched here and keeps its current value.
    /// </summary>
    protected override void ResetItems()
    {
        this.sigSigValue = "";
        this.isnoneValue = false;
    }

    protected override void WireHandlers()
    {
    }

    protected override void Finish()
    {
    }

    public override void WriteXmlContent(string prefix, XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, (string) null);
        // Written unconditionally, whatever proAlgIDExtSourceValue holds.
        writer.WriteAttributeString(TextLineFormatCollection.b("", 9), this.proAlgIDExtSourceValue);
        // Compared with the empty string that ResetItems assigns, so a reset sigSig leaves the
        // attribute out.
        if (this.sigSigValue != "")
        {
            writer.WriteAttributeString(TextLineFormatCollection.b("", 9), this.sigSigValue);
        }
        // Written only when true, matching isnoneDefault as the omitted state.
        if (this.isnoneValue)
        {
            writer.WriteAttributeString(TextLineFormatCollection.b("", 9), this.isnoneValue ? TextLineFormatCollection.b("", 9) : TextLineFormatCollection.b("", 9));
        }
        writer.WriteEndElement();
    }

    public string proAlgIDExt
    {
        get
        {
            return this.proAlgIDExtSourceValue;
        }
        set
        {
            this.proAlgIDExtSourceValue = value;
        }
    }

    public string sigSig
    {
        get
        {
            return this.sigSigValue;
        }
        set
        {
            this.sigSigValue = value;
        }
    }

    public bool isnone
    {
        get
        {
            return this.isnoneValue;
        }
        set
        {
            this.isnoneValue = value;
        }
    }

    public delegate void InvokerDelegate(TextLineFormat sender);

    public delegate void ReaderHandler(TextLineFormat sender);

    public delegate TextLineFormat SerializeEventHandler();
}
