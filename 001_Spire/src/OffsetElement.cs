using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Xml;

internal class OffsetElement : XmlElementBase2
{
    public delegate OffsetElement OffsetElementFactory();

    public delegate void OffsetElementHandler(OffsetElement element);

    public delegate void OffsetElementCallback(OffsetElement element);

    /// <summary>
    /// NaN after ResetState until an attribute or a setter supplies a value.
    /// </summary>
    private float offsetX;
    private float offsetY;
    private float offsetZ;

    protected override void ReadFromXml(XmlReader reader)
    {
        string elementName = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }
        bool skipped = false;
        // After reader.Skip() the reader already sits on the next node, so the loop checks that
        // node instead of calling Read again.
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
        while (reader.MoveToNextAttribute())
        {
            if (reader.Prefix == ("").ToString(CultureInfo.InvariantCulture))
            {
                continue;
            }
            string attributeName = GetLocalName(reader);
            if (attributeName == null)
            {
                continue;
            }
            if (attributeName == ("").ToString(CultureInfo.InvariantCulture))
            {
                // A trailing '%' selects the percentage form, so "12.5%" gives 12.5 directly.
                // Otherwise the value is an integer in thousandths, so "1500" gives 1.5. A
                // non-integer value without '%' makes XmlConvert.ToInt32 throw.
                offsetX = reader.Value[reader.Value.Length - 1] == '%' ? (float)XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1)) : XmlConvert.ToInt32(reader.Value) / 1000f;
            }
            else if (attributeName == ("").ToString(CultureInfo.InvariantCulture))
            {
                offsetY = reader.Value[reader.Value.Length - 1] == '%' ? (float)XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1)) : XmlConvert.ToInt32(reader.Value) / 1000f;
            }
            else if (attributeName == ("").ToString(CultureInfo.InvariantCulture))
            {
                offsetZ = reader.Value[reader.Value.Length - 1] == '%' ? (float)XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1)) : XmlConvert.ToInt32(reader.Value) / 1000f;
            }
        }
        // Returns to the element node so that ReadFromXml can test IsEmptyElement.
        reader.MoveToElement();
    }

    public OffsetElement(XmlReader reader) : base(reader) { }

    public OffsetElement() { }

    /// <summary>
    /// NaN is the marker for an offset with no value yet.
    /// </summary>
    protected override void ResetState()
    {
        offsetX = float.NaN;
        offsetY = float.NaN;
        offsetZ = float.NaN;
    }

    protected override void OnReadStarting()
    {
    }

    protected override void OnReadCompleted()
    {
    }

    public override void WriteElement(string localName, XmlWriter writer, string ns)
    {
        writer.WriteStartElement(localName, ns, null);
        // Each offset is scaled to thousandths and rounded before it is written, so 1.5 becomes
        // 1500 and 0.0004 becomes 0.
        writer.WriteAttributeString(("").ToString(CultureInfo.InvariantCulture), XmlConvert.ToString((int)Math.Round(offsetX * 1000f)));
        writer.WriteAttributeString(("").ToString(CultureInfo.InvariantCulture), XmlConvert.ToString((int)Math.Round(offsetY * 1000f)));
        writer.WriteAttributeString(("").ToString(CultureInfo.InvariantCulture), XmlConvert.ToString((int)Math.Round(offsetZ * 1000f)));
        writer.WriteEndElement();
    }

    [SpecialName]
    public float OffsetX()
    {
        return offsetX;
    }

    [SpecialName]
    public void OffsetX(float value)
    {
        offsetX = value;
    }

    [SpecialName]
    public float OffsetY()
    {
        return offsetY;
    }

    [SpecialName]
    public void OffsetY(float value)
    {
        offsetY = value;
    }

    [SpecialName]
    public float OffsetZ()
    {
        return offsetZ;
    }

    [SpecialName]
    public void OffsetZ(float value)
    {
        offsetZ = value;
    }
}
