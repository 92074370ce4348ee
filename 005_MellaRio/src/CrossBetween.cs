/*
 * Holds one of two values, "between" or "midCat", and converts it between the XML "val" attribute,
 * the DockSide enum and a single byte. ReadXml feeds ReadVal, and ToXml writes the attribute
 * through ToXmlValue only while method_7() is true.
 */
using System.Xml;

internal class CrossBetween : ChartElement
{
    internal DockSide Value;

    internal CrossBetween()
    {
    }

    internal override byte[] ToBytes()
    {
        // Writes Value, narrowed to one byte, under ElementIds.byte_201.
        base.vmethod_29(ElementIds.byte_201, (byte)Value);
        return class61_0.method_92();
    }

    /// <summary>
    /// A byte other than the two DockSide members is ignored, leaving Value and method_6 untouched.
    /// Returns this.
    /// </summary>
    internal CrossBetween SetValue(byte value)
    {
        switch ((DockSide)value)
        {
        case DockSide.Item1:
            Value = DockSide.Item1;
            base.method_6(true);
            break;
        case DockSide.Item0:
            Value = DockSide.Item0;
            base.method_6(true);
            break;

        }
        return this;
    }

    internal bool ReadVal(string text)
    {
        // "between" gives Item0 and "midCat" gives Item1. Any other text, including a different
        // case, calls method_6(false) and keeps the old Value.
        base.method_6(true);
        if (text == "between")
        {
            Value = DockSide.Item0;
        }
        else if (text == "midCat")
        {
            Value = DockSide.Item1;
        }
        else
        {
            base.method_6(false);
        }
        return base.method_7();
    }

    internal string ToXmlValue(DockSide value)
    {
        if (DockSide.Item0 == value)
        {
            return "between";
        }
        if (DockSide.Item1 == value)
        {
            return "midCat";
        }
        return string.Empty;
    }

    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
        foreach (XmlAttribute xmlAttribute in node.Attributes)
        {
            string value = xmlAttribute.Value;
            if (xmlAttribute.LocalName == "val")
            {
                ReadVal(value);
            }
        }
    }

    internal override string ToXml(string tagName)
    {
        stringBuilder_0.Append("<");
        stringBuilder_0.Append(tagName);
        // The val attribute appears only while method_7() is true; for example, Item1 gives
        // <c:crossBetween val="midCat"/>.
        if (method_7())
        {
            stringBuilder_0.Append(" val=\"");
            stringBuilder_0.Append(ToXmlValue(Value));
            stringBuilder_0.Append("\"");
        }
        stringBuilder_0.Append("/>");
        return stringBuilder_0.ToString();
    }
}
