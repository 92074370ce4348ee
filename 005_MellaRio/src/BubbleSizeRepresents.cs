/*
 * Holds a two-way choice and converts it between the XML "val" attribute, the SplitMode enum and a
 * single byte. ReadXml passes the attribute text to ReadVal, ToXml turns Value back into text
 * through ToXmlValue, and ToBytes and SetValue carry the same choice as a byte. ToXml writes the
 * attribute only while method_7() is true.
 */
using System.Xml;

internal class BubbleSizeRepresents : ChartElement
{
    internal SplitMode Value;

    internal BubbleSizeRepresents()
    {
    }

    internal override byte[] ToBytes()
    {
        // Writes Value, narrowed to one byte, under ElementIds.byte_223; SetValue casts that byte
        // back.
        base.vmethod_29(ElementIds.byte_223, (byte)Value);
        return class61_0.method_92();
    }

    internal bool ReadVal(string text)
    {
        // method_6(true) is called before matching and method_6(false) only when no token matches.
        // The comparison is case-sensitive, so "Area" fails and leaves Value as it was.
        base.method_6(true);
        if (text == "area")
        {
            Value = SplitMode.Item0;
        }
        else if (text == "w")
        {
            Value = SplitMode.Item1;
        }
        else
        {
            base.method_6(false);
        }
        return base.method_7();
    }

    internal string ToXmlValue(SplitMode value)
    {
        if (SplitMode.Item0 == value)
        {
            return "area";
        }
        if (SplitMode.Item1 == value)
        {
            return "w";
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
        if (method_7())
        {
            stringBuilder_0.Append(" val=\"");
            stringBuilder_0.Append(ToXmlValue(Value));
            stringBuilder_0.Append("\"");
        }
        stringBuilder_0.Append("/>");
        return stringBuilder_0.ToString();
    }

    /// <summary>
    /// A byte that matches neither enum member falls through the switch, so Value and method_6 are
    /// not touched. Returns this so calls can be chained.
    /// </summary>
    internal BubbleSizeRepresents SetValue(byte value)
    {
        switch ((SplitMode)value)
        {
        case SplitMode.Item1:
            Value = SplitMode.Item1;
            base.method_6(true);
            break;
        case SplitMode.Item0:
            Value = SplitMode.Item0;
            base.method_6(true);
            break;

        }
        return this;
    }
}
