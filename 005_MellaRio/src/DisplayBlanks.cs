/*
 * Maps the words span, gap and zero to three RoundingMode members and back. The inherited
 * has-value flag records whether a known word or byte was seen. ParseValue and SetFromByte set
 * Value and the flag, and ToXmlString and WriteBinary emit the value only while the flag is set.
 */
using System.Xml;

class DisplayBlanks : ChartElement
{
    internal RoundingMode Value = RoundingMode.Item0;
    internal DisplayBlanks(): base(){ }

    internal override byte[] WriteBinary()
    {
        // Without a value the binary form is an empty array rather than a tagged entry.
        if (HasValue())
        {
            WriteByte(ElementIds.DisplayBlanksValue, (byte)Value);
            return Writer.ToArray();
        }

        return new byte[] { };
    }

    internal bool ParseValue(string text)
    {
        // The flag is raised first and lowered again for an unknown word, so the result is true
        // only for the three recognised words. Matching is case-sensitive, so "Gap" is rejected,
        // and Value keeps its earlier member in that case.
        SetHasValue(true);

        if ("span" == text){
            Value = RoundingMode.Item0;
        } else if ("gap" == text) {
            Value = RoundingMode.Item1;
        } else if ("zero" == text) {
            Value = RoundingMode.Item2;
        } else {
            SetHasValue(false);
        }

        return HasValue();
    }

    internal string ToValueString(RoundingMode mode)
    {
        if (RoundingMode.Item0 == mode) { return "span"; }
        else if (RoundingMode.Item1 == mode) { return "gap"; }
        else if (RoundingMode.Item2 == mode) { return "zero"; }

        // Reached only for members outside the three mapped ones.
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

        // The element is always self-closed; without a value only the tag name is written.
        Builder.Append("/>");
        return Builder.ToString();
    }

    internal DisplayBlanks SetFromByte(byte value)
    {
        // Reverses the byte cast used in WriteBinary. Any byte naming none of the three members
        // clears the flag and leaves Value as it was. Returns this so calls can be chained.
        switch ((RoundingMode)(value))
        {
            case RoundingMode.Item0:
                Value = RoundingMode.Item0;
                this.SetHasValue(true);
                break;
            case RoundingMode.Item1:
                Value = RoundingMode.Item1;
                this.SetHasValue(true);
                break;
            case RoundingMode.Item2:
                Value = RoundingMode.Item2;
                this.SetHasValue(true);
                break;
            default:
                this.SetHasValue(false);
                break;
        }

        return this;
    }
}
