/*
 * Models a display-unit setting as up to four optional children: a built-in scale, a custom unit
 * value, a label and an extension list. ReadXml picks out the children by local name and lets each
 * parse itself. ToXml writes back those that are set in a fixed order. ToBytes carries three of
 * them under their own ElementIds codes.
 */
using System.Xml;

internal class DisplayUnits : ChartElement
{
    internal BuiltInUnit BuiltInUnitSetting = null;

    internal LayoutValue CustomUnit = null;

    internal DisplayUnitsLabel Label = null;

    internal ExtensionList Extensions = null;

    internal DisplayUnits()
    {
    }

    /// <summary>
    /// Codes byte_197 to byte_199 follow the XML order; Extensions is not written here.
    /// </summary>
    internal override byte[] ToBytes()
    {
        base.vmethod_36(ElementIds.byte_197, BuiltInUnitSetting);
        base.vmethod_36(ElementIds.byte_198, CustomUnit);
        base.vmethod_36(ElementIds.byte_199, Label);
        return class61_0.method_92();
    }

    /// <summary>
    /// Nothing here makes BuiltInUnitSetting and CustomUnit exclusive: if both children are
    /// present, both are kept and both are written back. A repeated child replaces the earlier one,
    /// and unknown children are skipped.
    /// </summary>
    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
        foreach (XmlNode xmlNode in node.ChildNodes)
        {
            string localName;
            switch (localName = xmlNode.LocalName)
            {
            case "builtInUnit":
                BuiltInUnitSetting = new BuiltInUnit();
                BuiltInUnitSetting.ReadXml(xmlNode);
                break;
            case "custUnit":
                CustomUnit = new LayoutValue();
                CustomUnit.ReadFromXml(xmlNode);
                break;
            case "dispUnitsLbl":
                Label = new DisplayUnitsLabel();
                Label.ReadXml(xmlNode);
                break;
            case "extLst":
                Extensions = new ExtensionList();
                Extensions.ReadXml(xmlNode);
                break;

            }
        }
    }

    internal override string ToXml(string tagName)
    {
        stringBuilder_0.Append("<");
        stringBuilder_0.Append(tagName);
        stringBuilder_0.Append(">");
        if (BuiltInUnitSetting != null)
        {
            stringBuilder_0.Append(BuiltInUnitSetting.ToXml("c:builtInUnit"));
        }
        if (CustomUnit != null)
        {
            stringBuilder_0.Append(CustomUnit.ToXmlString("c:custUnit"));
        }
        if (Label != null)
        {
            stringBuilder_0.Append(Label.ToXml("c:dispUnitsLbl"));
        }
        if (Extensions != null)
        {
            stringBuilder_0.Append(Extensions.ToXml("c:extLst"));
        }
        stringBuilder_0.Append("</");
        stringBuilder_0.Append(tagName);
        stringBuilder_0.Append(">");
        return stringBuilder_0.ToString();
    }
}
