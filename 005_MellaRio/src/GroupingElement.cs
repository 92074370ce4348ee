/*
 * Stores one grouping mode for a chart and converts it between the text of the XML val attribute,
 * the MixMode enum and a single byte record. ParseGrouping and FormatGrouping are inverse maps
 * over three values, and the inherited has-value flag decides whether ToXml writes the attribute.
 */
using System.Xml;

internal class GroupingElement : ChartElement
{
    internal MixMode grouping;

    internal GroupingElement()
    {
    }

    /// <summary>
    /// Writes the stored mode as one byte whether or not the has-value flag is set.
    /// </summary>
    internal override byte[] ToBytes()
    {
        this.WriteByte(ElementIds.GroupingValue, new byte?((byte)this.grouping));
        return this.recordWriter.ToArray();
    }

    /// <summary>
    /// Accepts only the three MixMode members; any other byte leaves both the stored mode and the
    /// has-value flag as they were. Returns this so calls can be chained.
    /// </summary>
    internal GroupingElement SetGrouping(byte value)
    {
        switch ((MixMode)value)
        {
            case MixMode.Item0:
            case MixMode.Item1:
            case MixMode.Item2:
                this.grouping = (MixMode)value;
                this.SetHasValue(true);
                break;
        }
        return this;
    }

    /// <summary>
    /// Maps percentStacked to Item0, standard to Item1 and stacked to Item2. The flag is set first
    /// and cleared when nothing matches, so an unmatched string such as "clustered" returns false
    /// and clears a flag left by an earlier call, while the old mode stays stored.
    /// </summary>
    internal bool ParseGrouping(string text)
    {
        this.SetHasValue(true);
        if ("percentStacked" == text)
        {
            this.grouping = MixMode.Item0;
        }
        else if ("standard" == text)
        {
            this.grouping = MixMode.Item1;
        }
        else if ("stacked" == text)
        {
            this.grouping = MixMode.Item2;
        }
        else
        {
            this.SetHasValue(false);
        }
        return this.HasValue();
    }

    /// <summary>
    /// Inverse of ParseGrouping; a mode outside the three yields an empty string.
    /// </summary>
    internal string FormatGrouping(MixMode mode)
    {
        if (MixMode.Item0 == mode)
        {
            return "percentStacked";
        }
        if (MixMode.Item1 == mode)
        {
            return "standard";
        }
        if (MixMode.Item2 == mode)
        {
            return "stacked";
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
                this.ParseGrouping(attribute.Value);
            }
        }
    }

    /// <summary>
    /// Writes a self-closing tag. After a val of stacked was parsed, ToXml("c:grouping") gives
    /// &lt;c:grouping val="stacked"/&gt;; with no value it gives just &lt;c:grouping/&gt;.
    /// </summary>
    internal override string ToXml(string tagName)
    {
        this.xmlBuilder.Append("<");
        this.xmlBuilder.Append(tagName);
        if (this.HasValue())
        {
            this.xmlBuilder.Append(" val=\"");
            this.xmlBuilder.Append(this.FormatGrouping(this.grouping));
            this.xmlBuilder.Append("\"");
        }
        this.xmlBuilder.Append("/>");
        return this.xmlBuilder.ToString();
    }
}
