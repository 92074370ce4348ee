/*
 * Holds one optional number, read from a val attribute and written back either as an XML val
 * attribute or as a tagged double. ToXmlString writes the attribute based on whether number is
 * null, not on the has-value flag.
 */
using System.Globalization;
using System.Xml;

class LayoutValue : ChartElement
{
    /// <summary>
    /// Stays null until a value is read, parsed or set, and WriteDouble receives it as a nullable.
    /// </summary>
    private double? number = null;
    internal LayoutValue() : base() { }

    internal override byte[] WriteBinary()
    {
        WriteDouble(ElementIds.LayoutValueNumber, number);
        return Writer.ToArray();
    }

    /// <summary>
    /// Sets the number without touching the has-value flag and returns this for chaining, as in new
    /// LayoutValue().SetValue(0.25).
    /// </summary>
    internal LayoutValue SetValue(double value)
    {
        number = value;
        return this;
    }

    internal void SetValueFromString(string text)
    {
        number = new double?(double.Parse(text));
    }

    internal override void ReadFromXml(XmlNode node)
    {
        base.ReadFromXml(node);
        foreach (XmlAttribute attribute in node.Attributes) {
            // A missing or empty val leaves the number null. Parsing uses the invariant culture,
            // so "0.25" reads as 0.25 under any locale, and non-numeric text makes double.Parse
            // throw.
            if (attribute.LocalName == "val" && !string.IsNullOrEmpty(attribute.Value)) {
                SetHasValue(true);
                number = new double?(double.Parse(attribute.Value, CultureInfo.InvariantCulture));
            }
        }
    }

    internal override string ToXmlString(string tagName)
    {
        Builder.Append("<");
        Builder.Append(tagName);
        if (number.HasValue)
        {
            Builder.Append(" val=\"");
            // The double is written with the invariant culture, so 0.5 is always written as "0.5".
            Builder.Append(number.Value.ToString(CultureInfo.InvariantCulture));
            Builder.Append("\"");
        }
        Builder.Append("/>");
        return Builder.ToString();
    }
}
