/*
 * Keeps one of nine scale tokens, "hundreds" through "trillions", and converts it between the XML
 * "val" attribute, the BuiltInUnitValue enum and a single byte. ReadXml passes the attribute text
 * to ReadVal, ToXml writes it back through ToXmlValue, and ToBytes and SetValue carry the same
 * value as a byte. ReadVal and SetValue call method_6 when they accept a value, and ToXml writes
 * the attribute only while method_7() is true.
 */
using System.Xml;

internal class BuiltInUnit : ChartElement
{
    internal BuiltInUnitValue Value;

    internal BuiltInUnit()
    {
    }

    internal override byte[] ToBytes()
    {
        // Stores Value as one byte under ElementIds.byte_196. The cast narrows the enum, and
        // SetValue casts the byte back.
        base.vmethod_29(ElementIds.byte_196, (byte)Value);
        return class61_0.method_92();
    }

    /// <summary>
    /// Maps a byte back to a BuiltInUnitValue. A byte that is not one of the nine members skips
    /// every case, so Value and method_6 stay as they were. Returns this for chaining.
    /// </summary>
    internal BuiltInUnit SetValue(byte value)
    {
        switch ((BuiltInUnitValue)value)
        {
        case BuiltInUnitValue.const_0:
            Value = BuiltInUnitValue.const_0;
            base.method_6(true);
            break;
        case BuiltInUnitValue.const_1:
            Value = BuiltInUnitValue.const_1;
            base.method_6(true);
            break;
        case BuiltInUnitValue.const_2:
            Value = BuiltInUnitValue.const_2;
            base.method_6(true);
            break;
        case BuiltInUnitValue.const_3:
            Value = BuiltInUnitValue.const_3;
            base.method_6(true);
            break;
        case BuiltInUnitValue.const_4:
            Value = BuiltInUnitValue.const_4;
            base.method_6(true);
            break;
        case BuiltInUnitValue.const_5:
            Value = BuiltInUnitValue.const_5;
            base.method_6(true);
            break;
        case BuiltInUnitValue.const_6:
            Value = BuiltInUnitValue.const_6;
            base.method_6(true);
            break;
        case BuiltInUnitValue.const_7:
            Value = BuiltInUnitValue.const_7;
            base.method_6(true);
            break;
        case BuiltInUnitValue.const_8:
            Value = BuiltInUnitValue.const_8;
            base.method_6(true);
            break;

        }
        return this;
    }

    internal bool ReadVal(string text)
    {
        // Success is assumed first, and method_6(false) is called only when no token matches. The
        // comparison is ordinal and case-sensitive: "millions" sets const_4, but "Millions" fails
        // and leaves Value unchanged.
        base.method_6(true);
        if (text == "hundreds")
        {
            Value = BuiltInUnitValue.const_0;
        }
        else if (text == "thousands")
        {
            Value = BuiltInUnitValue.const_1;
        }
        else if (text == "tenThousands")
        {
            Value = BuiltInUnitValue.const_2;
        }
        else if (text == "hundredThousands")
        {
            Value = BuiltInUnitValue.const_3;
        }
        else if (text == "millions")
        {
            Value = BuiltInUnitValue.const_4;
        }
        else if (text == "tenMillions")
        {
            Value = BuiltInUnitValue.const_5;
        }
        else if (text == "hundredMillions")
        {
            Value = BuiltInUnitValue.const_6;
        }
        else if (text == "billions")
        {
            Value = BuiltInUnitValue.const_7;
        }
        else if (text == "trillions")
        {
            Value = BuiltInUnitValue.const_8;
        }
        else
        {
            base.method_6(false);
        }
        return base.method_7();
    }

    /// <summary>
    /// Reverses ReadVal, mapping each const_n to the token ReadVal accepts for it; for example,
    /// const_4 gives "millions". A value outside the nine members gives an empty string.
    /// </summary>
    internal string ToXmlValue(BuiltInUnitValue unit)
    {
        if (BuiltInUnitValue.const_0 == unit)
        {
            return "hundreds";
        }
        if (BuiltInUnitValue.const_1 == unit)
        {
            return "thousands";
        }
        if (BuiltInUnitValue.const_2 == unit)
        {
            return "tenThousands";
        }
        if (BuiltInUnitValue.const_3 == unit)
        {
            return "hundredThousands";
        }
        if (BuiltInUnitValue.const_4 == unit)
        {
            return "millions";
        }
        if (BuiltInUnitValue.const_5 == unit)
        {
            return "tenMillions";
        }
        if (BuiltInUnitValue.const_6 == unit)
        {
            return "hundredMillions";
        }
        if (BuiltInUnitValue.const_7 == unit)
        {
            return "billions";
        }
        if (BuiltInUnitValue.const_8 == unit)
        {
            return "trillions";
        }
        return string.Empty;
    }

    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
        // Only the attribute whose local name is "val" is used, so a namespace prefix on it makes
        // no difference; other attributes are ignored here, after base.ReadXml has run on the
        // node.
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
        // Appends to the shared stringBuilder_0 and returns its whole contents. With method_7()
        // true and Value const_1, ToXml("c:builtInUnit") adds <c:builtInUnit val="thousands"/>;
        // otherwise the tag is written with no attribute.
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
