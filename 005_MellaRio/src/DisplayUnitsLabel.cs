/*
 * Models a display-units label with four optional children: layout, text, shape properties and
 * text properties. ReadXml builds each child it finds by local name. ToXml writes the non-null
 * children in the order layout, tx, spPr, txPr, and ToBytes sends all four under codes byte_192 to
 * byte_195.
 */
using System.Xml;

internal class DisplayUnitsLabel : ChartElement
{
    internal Layout2 LayoutSettings = null;

    internal TitleText TextContent = null;

    internal ShapeProperties Shape = null;

    /// <summary>
    /// Built with "a:txPr" when read, but written under the c:txPr tag.
    /// </summary>
    internal TextBody TextSettings = null;

    internal DisplayUnitsLabel()
    {
    }

    internal override byte[] ToBytes()
    {
        base.vmethod_36(ElementIds.byte_192, LayoutSettings);
        base.vmethod_36(ElementIds.byte_193, TextContent);
        // Shape uses method_11, while the other three children use vmethod_36.
        base.method_11(ElementIds.byte_194, Shape);
        base.vmethod_36(ElementIds.byte_195, TextSettings);
        return class61_0.method_92();
    }

    /// <summary>
    /// Matches children on local name, so prefixes are ignored. A repeated child replaces the
    /// earlier one, and any other child, such as an unknown element or a text node, is skipped.
    /// </summary>
    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
        foreach (XmlNode xmlNode in node.ChildNodes)
        {
            string localName;
            switch (localName = xmlNode.LocalName)
            {
            case "layout":
                LayoutSettings = new Layout2();
                LayoutSettings.ReadFromXml(xmlNode);
                break;
            case "tx":
                TextContent = new TitleText();
                TextContent.ReadXml(xmlNode);
                break;
            case "spPr":
                Shape = new ShapeProperties();
                Shape.ParseXml(xmlNode);
                break;
            case "txPr":
                TextSettings = new TextBody("a:txPr");
                TextSettings.LoadXml(xmlNode);
                break;

            }
        }
    }

    internal override string ToXml(string tagName)
    {
        stringBuilder_0.Append("<");
        stringBuilder_0.Append(tagName);
        stringBuilder_0.Append(">");
        if (LayoutSettings != null)
        {
            stringBuilder_0.Append(LayoutSettings.ToXmlString("c:layout"));
        }
        if (TextContent != null)
        {
            stringBuilder_0.Append(TextContent.ToXml("c:tx"));
        }
        if (Shape != null)
        {
            stringBuilder_0.Append(Shape.vmethod_5());
        }
        if (TextSettings != null)
        {
            stringBuilder_0.Append(TextSettings.ToXml("c:txPr"));
        }
        stringBuilder_0.Append("</");
        stringBuilder_0.Append(tagName);
        stringBuilder_0.Append(">");
        return stringBuilder_0.ToString();
    }
}
