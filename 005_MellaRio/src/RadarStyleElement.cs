/*
 * Stores a radar chart's style as a ChannelMode value and converts it between the text of the val
 * attribute, the enum and a one-byte record. The inherited has-value flag decides whether ToXml
 * writes the attribute.
 */
using System.Xml;

internal class RadarStyleElement : ChartElement
{
    internal ChannelMode style;

    internal RadarStyleElement()
    {
    }

    /// <summary>
    /// Writes the stored style byte even when no value was ever set.
    /// </summary>
    internal override byte[] ToBytes()
    {
        this.WriteByte(ElementIds.RadarStyleValue, new byte?((byte)this.style));
        return this.recordWriter.ToArray();
    }

    /// <summary>
    /// Only Item0 to Item2 are accepted; any other byte changes nothing. Returns this for chaining.
    /// </summary>
    internal RadarStyleElement SetStyle(byte value)
    {
        switch ((ChannelMode)value)
        {
            case ChannelMode.Item0:
            case ChannelMode.Item1:
            case ChannelMode.Item2:
                this.style = (ChannelMode)value;
                this.SetHasValue(true);
                break;
        }
        return this;
    }

    /// <summary>
    /// standard maps to Item0, marker to Item1 and filled to Item2. The flag is set first and
    /// cleared when nothing matches, so an unmatched string returns false and hides any style
    /// stored earlier without resetting the field.
    /// </summary>
    internal bool ParseStyle(string text)
    {
        this.SetHasValue(true);
        if ("standard" == text)
        {
            this.style = ChannelMode.Item0;
        }
        else if ("marker" == text)
        {
            this.style = ChannelMode.Item1;
        }
        else if ("filled" == text)
        {
            this.style = ChannelMode.Item2;
        }
        else
        {
            this.SetHasValue(false);
        }
        return this.HasValue();
    }

    /// <summary>
    /// Reverse of ParseStyle; a mode outside the three gives an empty string.
    /// </summary>
    internal string FormatStyle(ChannelMode mode)
    {
        if (ChannelMode.Item0 == mode)
        {
            return "standard";
        }
        if (ChannelMode.Item1 == mode)
        {
            return "marker";
        }
        if (ChannelMode.Item2 == mode)
        {
            return "filled";
        }
        return string.Empty;
    }

    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
        foreach (XmlAttribute attribute in node.Attributes)
        {
            if (attribute.LocalName == "val")
            {
                this.ParseStyle(attribute.Value);
            }
        }
    }

    /// <summary>
    /// With style filled, ToXml("c:radarStyle") gives &lt;c:radarStyle val="filled"/&gt;; without a
    /// value the attribute is left out and the tag still closes itself.
    /// </summary>
    internal override string ToXml(string tagName)
    {
        this.xmlBuilder.Append("<");
        this.xmlBuilder.Append(tagName);
        if (this.HasValue())
        {
            this.xmlBuilder.Append(" val=\"");
            this.xmlBuilder.Append(this.FormatStyle(this.style));
            this.xmlBuilder.Append("\"");
        }
        this.xmlBuilder.Append("/>");
        return this.xmlBuilder.ToString();
    }
}
