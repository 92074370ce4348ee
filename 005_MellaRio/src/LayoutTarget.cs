/*
 * Maps the words inner and outer to two ShadowMode members and back. The inherited has-value flag
 * records whether a known word or byte was seen. ReadFromXml and SetFromByte set the value, and
 * ToXmlString writes a val attribute only while the flag is set.
 */
using System.Xml;

class LayoutTarget : ChartElement
{
    internal ShadowMode Value = ShadowMode.Item0;
    internal LayoutTarget() : base() { }

    internal override byte[] WriteBinary()
    {
        // The byte is written without consulting the has-value flag. A target that was never
        // parsed goes out as Item0, the field's initial value.
        WriteByte(ElementIds.LayoutTargetValue, (byte)Value);
        return this.Writer.ToArray();
    }

    internal bool ParseValue(string text)
    {
        // For any word other than inner or outer, the flag ends false and Value keeps its previous
        // member.
        SetHasValue(true);

        if ("inner" == text) {
            Value = ShadowMode.Item0;
        } else if ("outer" == text) {
            Value = ShadowMode.Item1;
        } else {
            SetHasValue(false);
        }

        return HasValue();
    }

    internal string ToValueString(ShadowMode mode)
    {
        if (ShadowMode.Item0 == mode) { return "inner"; }
        else if (ShadowMode.Item1 == mode) { return "outer"; }

        // Reached only for members other than the two mapped ones.
        return string.Empty;
    }

    internal override void ReadFromXml(XmlNode node)
    {
        base.ReadFromXml(node);
        foreach (XmlAttribute attribute in node.Attributes) {
            if (attribute.LocalName == "val") {
                ParseValue(attribute.Value);
            }
        }
    }

    internal override string ToXmlString(string tagName)
    {
        Builder.Append("<");
        Builder.Append(tagName);

        if (HasValue()) {
            Builder.Append(" val=\"");
            Builder.Append(ToValueString(Value));
            Builder.Append("\"");
        }

        Builder.Append("/>");
        return Builder.ToString();
    }

    internal LayoutTarget SetFromByte(byte value)
    {
        // A byte naming neither member changes nothing: Value and the flag stay as they were. The
        // instance is returned for chaining.
        switch ((ShadowMode)(value))
        {
            case ShadowMode.Item1:
                Value = ShadowMode.Item1;
                this.SetHasValue(true);
                break;
            case ShadowMode.Item0:
                Value = ShadowMode.Item0;
                this.SetHasValue(true);
                break;
        }

        return this;
    }
}
