/*
 * Groups the gap width, the up bars and the down bars of a chart, plus extensions. ReadXml routes
 * children by tag, ToXml writes them back in a fixed order, and ToBytes writes ElementIds-keyed
 * records. UpBars and DownBars are both UpDownBar instances, and the tag alone decides which field
 * a child fills.
 */
using System.Xml;

internal class UpDownBars : ChartElement
{
    internal GapWidth GapWidth;
    internal UpDownBar UpBars;
    internal UpDownBar DownBars;
    internal ExtensionList Extensions;

    internal UpDownBars()
    {
    }

    /// <summary>
    /// Writes gap width, up bars, then down bars; Extensions has no record here.
    /// </summary>
    internal override byte[] ToBytes()
    {
        this.WriteElement(ElementIds.UpDownBarsGapWidth, this.GapWidth);
        this.WriteElement(ElementIds.UpDownBarsUpBars, this.UpBars);
        this.WriteElement(ElementIds.UpDownBarsDownBars, this.DownBars);
        return this.recordWriter.ToArray();
    }

    /// <summary>
    /// Unknown tags are ignored, and a repeated tag replaces the instance read before it.
    /// </summary>
    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
        foreach (XmlNode child in node.ChildNodes)
        {
            switch (child.LocalName)
            {
                case "gapWidth":
                    this.GapWidth = new GapWidth();
                    this.GapWidth.ReadXml(child);
                    break;
                case "upBars":
                    this.UpBars = new UpDownBar();
                    this.UpBars.ReadXml(child);
                    break;
                case "downBars":
                    this.DownBars = new UpDownBar();
                    this.DownBars.ReadXml(child);
                    break;
                case "extLst":
                    this.Extensions = new ExtensionList();
                    this.Extensions.ReadXml(child);
                    break;
            }
        }
    }

    /// <summary>
    /// Order is gap width, up bars, down bars, extensions, skipping null parts; the gap width is
    /// written through ToXmlString.
    /// </summary>
    internal override string ToXml(string tagName)
    {
        this.xmlBuilder.Append("<");
        this.xmlBuilder.Append(tagName);
        this.xmlBuilder.Append(">");
        if (this.GapWidth != null)
        {
            this.xmlBuilder.Append(this.GapWidth.ToXmlString("c:gapWidth"));
        }
        if (this.UpBars != null)
        {
            this.xmlBuilder.Append(this.UpBars.ToXml("c:upBars"));
        }
        if (this.DownBars != null)
        {
            this.xmlBuilder.Append(this.DownBars.ToXml("c:downBars"));
        }
        if (this.Extensions != null)
        {
            this.xmlBuilder.Append(this.Extensions.ToXml("c:extLst"));
        }
        this.xmlBuilder.Append("</");
        this.xmlBuilder.Append(tagName);
        this.xmlBuilder.Append(">");
        return this.xmlBuilder.ToString();
    }
}
