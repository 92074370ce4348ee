/*
 * Holds only the shape properties of a bar group, used by UpDownBars for both its up and down
 * bars, read from an spPr child and written back as XML or as a single record.
 */
using System.Xml;

internal class UpDownBar : ChartElement
{
    internal ShapeProperties ShapeProps;

    internal UpDownBar()
    {
    }

    internal override byte[] ToBytes()
    {
        this.WriteShapeProperties(ElementIds.UpDownBarShapeProps, this.ShapeProps);
        return this.recordWriter.ToArray();
    }

    /// <summary>
    /// Only spPr children count; if several appear, the last one read is kept.
    /// </summary>
    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
        foreach (XmlNode child in node.ChildNodes)
        {
            if (child.LocalName == "spPr")
            {
                this.ShapeProps = new ShapeProperties();
                this.ShapeProps.ParseXml(child);
            }
        }
    }

    /// <summary>
    /// With no shape properties the output is an empty open and close pair, such as
    /// &lt;c:upBars&gt;&lt;/c:upBars&gt;.
    /// </summary>
    internal override string ToXml(string tagName)
    {
        this.xmlBuilder.Append("<");
        this.xmlBuilder.Append(tagName);
        this.xmlBuilder.Append(">");
        if (this.ShapeProps != null)
        {
            this.xmlBuilder.Append(this.ShapeProps.ToXml());
        }
        this.xmlBuilder.Append("</");
        this.xmlBuilder.Append(tagName);
        this.xmlBuilder.Append(">");
        return this.xmlBuilder.ToString();
    }
}
