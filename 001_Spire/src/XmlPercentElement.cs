/*
 * Reads and writes an XML element whose percentage attribute is kept as a float, with NaN meaning
 * unset. Reading parses that attribute and skips any child elements; writing emits the value
 * scaled by 1000 and rounded, and only when it is set.
 */
using System;
using System.Xml;
using Spire.Presentation.Collections;

internal class XmlPercentElement : XmlElementBase2
{
    /// <summary>
    /// NaN marks an unset value: Reset restores it and WriteXml leaves the attribute out for it.
    /// </summary>
    public const float DefaultValue = float.NaN;

    private float _value;

    public XmlPercentElement(XmlReader reader) : base(reader)
    {
    }

    public XmlPercentElement()
    {
    }

    public float Value
    {
        get { return _value; }
        set { _value = value; }
    }

    protected override void ReadXml(XmlReader reader)
    {
        string elementName = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }

        bool skipped = false;
        // Same skip handling as a reader loop: after Skip the reader already stands on the next
        // node.
        while ((skipped && !reader.EOF) || reader.Read())
        {
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
            {
                break;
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
            if (reader.Prefix == TextLineFormatCollection.b("", 18))
            {
                continue;
            }

            string name = GetAttributeLocalName(reader);
            if (name != null && name == TextLineFormatCollection.b("", 18))
            {
                string text = reader.Value;
                // A trailing percent sign means the text is already a percent, so "50%" gives 50;
                // otherwise it is an integer in thousandths, so "50000" gives 50.
                if (text[text.Length - 1] == '%')
                {
                    _value = (float)XmlConvert.ToDouble(text.Substring(0, text.Length - 1));
                }
                else
                {
                    _value = XmlConvert.ToInt32(text) / 1000f;
                }
            }
        }
        // Moves the reader back from the attributes to the element so that IsEmptyElement and the
        // child loop in ReadXml see the element itself.
        reader.MoveToElement();
    }

    protected override void Reset()
    {
        _value = float.NaN;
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
        if (!float.IsNaN(_value))
        {
            // Writes the thousandths form, so a value of 12.5 becomes "12500", which
            // ReadAttributes reads back as 12.5.
            writer.WriteAttributeString(TextLineFormatCollection.b("", 9), XmlConvert.ToString((int)Math.Round((double)(_value * 1000f))));
        }
        writer.WriteEndElement();
    }

    public delegate void PercentVisitor(XmlPercentElement element);

    public delegate void PercentHandler(XmlPercentElement element);

    public delegate XmlPercentElement PercentFactory();
}
