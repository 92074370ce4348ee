/*
 * Reads and writes an XML element with two integer attributes, holding them as doubles scaled by
 * 1/12700. ReadAttributes converts each matched attribute on the way in, and ReadXml then skips
 * every child element up to the element's end tag. WriteXml multiplies by 12700 and rounds back to
 * whole numbers.
 */
using System;
using System.Xml;

internal class PointOffsetSerializer : ElementBase
{
    private double offsetX;
    private double offsetY;

    protected override void ReadXml(XmlReader reader)
    {
        string elementName = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }
        bool skipped = false;
        // This loop skips every child element, because none of them carries data for this element.
        while ((skipped && !reader.EOF) || reader.Read())
        {
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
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
        string name;
        while (reader.MoveToNextAttribute())
        {
            if (reader.Prefix == "")
            {
                continue;
            }
            if ((name = __nc2356069e9d1e79ca9243781(reader)) == null)
            {
                continue;
            }
            if (name == "")
            {
                // For example, a value of 25400 becomes 25400 / 12700.0 = 2.0. A non-integer value
                // makes XmlConvert.ToInt64 throw.
                offsetX = XmlConvert.ToInt64(reader.Value) / 12700.0;
            }
            else if (name == "")
            {
                offsetY = XmlConvert.ToInt64(reader.Value) / 12700.0;
            }
        }
        reader.MoveToElement();
    }

    public PointOffsetSerializer(XmlReader reader) : base(reader)
    {
    }

    public PointOffsetSerializer()
    {
    }

    protected override void ResetOffsets()
    {
        // Both offsets stay NaN until an attribute or a setter replaces them.
        offsetX = double.NaN;
        offsetY = double.NaN;
    }

    protected override void ClearState()
    {
    }

    protected override void InitializeState()
    {
    }

    public override void WriteXml(string prefix, XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, null);
        // For example, an OffsetX of 0.75 gives 0.75 * 12700 = 9525, which is written as "9525".
        // Math.Round rounds exact halves to the even neighbour.
        writer.WriteAttributeString("", XmlConvert.ToString((long)Math.Round(offsetX * 12700.0)));
        writer.WriteAttributeString("", XmlConvert.ToString((long)Math.Round(offsetY * 12700.0)));
        writer.WriteEndElement();
    }

    public double OffsetX
    {
        get { return this.offsetX; }
        set { this.offsetX = value; }
    }

    public double OffsetY
    {
        get { return this.offsetY; }
        set { this.offsetY = value; }
    }
}
