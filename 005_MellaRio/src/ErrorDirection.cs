/*
 * Converts an error-bar direction between the XML tokens "x" and "y" and the WrapMode values Item0
 * and Item1. SetDirection takes a raw byte and ParseDirection takes attribute text; both store a
 * recognised value and call method_6(true). ToXmlString writes the val attribute only when
 * method_7() reports true. ToBinary writes the stored direction as one byte, and LoadFromXml feeds
 * the val attribute through ParseDirection.
 */
using System.Runtime.CompilerServices;

internal class ErrorDirection : ChartElement
{
    internal WrapMode direction;

    internal ErrorDirection()
    {
    }

    /// <summary>
    /// The enum is narrowed to a byte for the writer, so its underlying value must fit in 0 to 255.
    /// </summary>
    internal override byte[] ToBinary()
    {
        vmethod_29(ElementIds.byte_328, (byte)direction);
        return class61_0.method_92();
    }

    /// <summary>
    /// Bytes that are not WrapMode.Item0 or Item1 after the cast change nothing, neither direction
    /// nor the flag. Returns this for chaining.
    /// </summary>
    internal ErrorDirection SetDirection(byte value)
    {
        switch ((WrapMode)value)
        {
            case WrapMode.Item0:
                {
                    direction = WrapMode.Item0;
                    method_6(true);
                    break;
                }
            case WrapMode.Item1:
                {
                    direction = WrapMode.Item1;
                    method_6(true);
                    break;
                }
            default:
                {
                    break;
                }
        }

        return this;
    }

    /// <summary>
    /// Matching is exact and case-sensitive: "Y" is not recognised, so it calls method_6(false) and
    /// leaves direction as it was. The result is method_7() after the update.
    /// </summary>
    internal bool ParseDirection(string text)
    {
        if ("x" == text)
        {
            direction = WrapMode.Item0;
            method_6(true);
        }
        else if ("y" == text)
        {
            direction = WrapMode.Item1;
            method_6(true);
        }
        else
        {
            method_6(false);
        }
        return method_7();
    }

    /// <summary>
    /// FormatDirection(Item1) returns "y". Anything other than the two known members gives an empty
    /// string.
    /// </summary>
    internal string FormatDirection(WrapMode value)
    {
        if (WrapMode.Item0 == value)
        {
            return "x";
        }
        if (WrapMode.Item1 == value)
        {
            return "y";
        }
        return string.Empty;
    }

    /// <summary>
    /// Only the val attribute is read; other attributes are ignored, and a missing val leaves the
    /// object's state unchanged.
    /// </summary>
    internal override void LoadFromXml(System.Xml.XmlNode node)
    {
        base.LoadFromXml(node);
        System.Xml.XmlAttributeCollection attributes = node.Attributes;
        if (attributes != null)
        {
            System.Xml.XmlAttributeCollection xmlAttributeCollections = attributes;
            for (int i = 0; i < xmlAttributeCollections.Count; i++)
            {
                System.Xml.XmlAttribute item = xmlAttributeCollections[i];
                string value = item.Value;
                if (item.LocalName == "val")
                {
                    ParseDirection(value);
                }
            }
        }
    }

    /// <summary>
    /// With method_7() true and direction Item0, elementName "c:errDir" produces &lt;c:errDir
    /// val="x"/&gt;; with it false, &lt;c:errDir/&gt;.
    /// </summary>
    internal override string ToXmlString(string elementName)
    {
        stringBuilder_0.Append("<");
        stringBuilder_0.Append(elementName);
        if (method_7())
        {
            stringBuilder_0.Append(" val=\"");
            stringBuilder_0.Append(FormatDirection(direction));
            stringBuilder_0.Append("\"");
        }
        stringBuilder_0.Append("/>");
        return stringBuilder_0.ToString();
    }
}
