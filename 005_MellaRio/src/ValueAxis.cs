/*
 * Models a chart axis element that carries numeric settings (major and minor units, a
 * cross-between mode, display units) alongside common axis children such as id, scaling,
 * gridlines, title and tick marks. ReadXml matches each child element by local name and has a new
 * child object parse it. ToXml writes every non-null child back in one fixed order. ToBytes sends
 * 20 of them to the base writer under consecutive ElementIds codes. A null field stands for an
 * absent child.
 */
using System.Xml;

internal class ValueAxis : ChartElement
{
    /// <summary>
    /// Every field is an optional child element. Null means absent, and ToXml leaves it out.
    /// </summary>
    internal IdValue AxisIdentifier = null;

    internal Scaling ScalingSettings = null;

    internal BooleanValue Deleted = null;

    internal AxisPosition Position = null;

    internal Gridlines MajorGridlines = null;

    internal Gridlines MinorGridlines = null;

    internal Title2 AxisTitle = null;

    internal NumberFormat2 Format = null;

    internal TickMarkSetting MajorTickMarks = null;

    internal TickMarkSetting MinorTickMarks = null;

    internal TickLabelPositionSetting LabelPosition = null;

    internal ShapeProperties Shape = null;

    internal TextBody TextSettings = null;

    internal IdValue CrossingAxis = null;

    internal CrossesSetting CrossingBehavior = null;

    internal LayoutValue CrossingValue = null;

    /// <summary>
    /// Parsed by CrossBetween, whose val is "between" or "midCat".
    /// </summary>
    internal CrossBetween CrossBetweenSetting = null;

    internal AxisUnitValue MajorUnit = null;

    internal AxisUnitValue MinorUnit = null;

    /// <summary>
    /// Holds a nested DisplayUnits element with its own children, which is read and written
    /// recursively through its ReadXml and ToXml.
    /// </summary>
    internal DisplayUnits DisplayUnitsSetting = null;

    /// <summary>
    /// Read and written as XML only; ToBytes has no entry for it.
    /// </summary>
    internal ExtensionList Extensions = null;

    internal ValueAxis()
    {
    }

    /// <summary>
    /// Codes byte_202 to byte_221 rise by one per child in the same order ToXml uses and cover
    /// every field except Extensions. Shape alone goes through method_11. The bytes come from
    /// class61_0.method_92().
    /// </summary>
    internal override byte[] ToBytes()
    {
        base.vmethod_36(ElementIds.byte_202, AxisIdentifier);
        base.vmethod_36(ElementIds.byte_203, ScalingSettings);
        base.vmethod_36(ElementIds.byte_204, Deleted);
        base.vmethod_36(ElementIds.byte_205, Position);
        base.vmethod_36(ElementIds.byte_206, MajorGridlines);
        base.vmethod_36(ElementIds.byte_207, MinorGridlines);
        base.vmethod_36(ElementIds.byte_208, AxisTitle);
        base.vmethod_36(ElementIds.byte_209, Format);
        base.vmethod_36(ElementIds.byte_210, MajorTickMarks);
        base.vmethod_36(ElementIds.byte_211, MinorTickMarks);
        base.vmethod_36(ElementIds.byte_212, LabelPosition);
        base.method_11(ElementIds.byte_213, Shape);
        base.vmethod_36(ElementIds.byte_214, TextSettings);
        base.vmethod_36(ElementIds.byte_215, CrossingAxis);
        base.vmethod_36(ElementIds.byte_216, CrossingBehavior);
        base.vmethod_36(ElementIds.byte_217, CrossingValue);
        base.vmethod_36(ElementIds.byte_218, CrossBetweenSetting);
        base.vmethod_36(ElementIds.byte_219, MajorUnit);
        base.vmethod_36(ElementIds.byte_220, MinorUnit);
        base.vmethod_36(ElementIds.byte_221, DisplayUnitsSetting);
        return class61_0.method_92();
    }

    /// <summary>
    /// base.ReadXml runs on the node first; then each child is matched by local name, with prefixes
    /// ignored. A child seen twice replaces the earlier object, and unknown elements, text and
    /// comments fall through. The order of the cases does not affect output, because ToXml fixes
    /// the order.
    /// </summary>
    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
        foreach (XmlNode xmlNode in node.ChildNodes)
        {
            string localName;
            switch (localName = xmlNode.LocalName)
            {
            case "scaling":
                ScalingSettings = new Scaling();
                ScalingSettings.ReadXml(xmlNode);
                break;
            case "delete":
                Deleted = new BooleanValue();
                Deleted.ReadXml(xmlNode);
                break;
            case "axPos":
                Position = new AxisPosition();
                Position.ReadXml(xmlNode);
                break;
            case "majorGridlines":
                MajorGridlines = new Gridlines();
                MajorGridlines.ReadXml(xmlNode);
                break;
            case "minorGridlines":
                MinorGridlines = new Gridlines();
                MinorGridlines.ReadXml(xmlNode);
                break;
            case "title":
                AxisTitle = new Title2();
                AxisTitle.ReadXml(xmlNode);
                break;
            case "numFmt":
                Format = new NumberFormat2();
                Format.ReadXml(xmlNode);
                break;
            case "majorTickMark":
                MajorTickMarks = new TickMarkSetting();
                MajorTickMarks.ReadXml(xmlNode);
                break;
            case "minorTickMark":
                MinorTickMarks = new TickMarkSetting();
                MinorTickMarks.ReadXml(xmlNode);
                break;
            case "tickLblPos":
                LabelPosition = new TickLabelPositionSetting();
                LabelPosition.ReadXml(xmlNode);
                break;
            case "spPr":
                Shape = new ShapeProperties();
                Shape.ParseXml(xmlNode);
                break;
            case "txPr":
                // TextBody is constructed with "a:txPr", while ToXml later writes it under
                // "c:txPr".
                TextSettings = new TextBody("a:txPr");
                TextSettings.LoadXml(xmlNode);
                break;
            case "crossAx":
                CrossingAxis = new IdValue();
                // IdValue parses with LoadFromXml and LayoutValue with ReadFromXml, not ReadXml.
                CrossingAxis.LoadFromXml(xmlNode);
                break;
            case "crosses":
                CrossingBehavior = new CrossesSetting();
                CrossingBehavior.ReadXml(xmlNode);
                break;
            case "crossesAt":
                CrossingValue = new LayoutValue();
                CrossingValue.ReadFromXml(xmlNode);
                break;
            case "crossBetween":
                CrossBetweenSetting = new CrossBetween();
                CrossBetweenSetting.ReadXml(xmlNode);
                break;
            case "majorUnit":
                MajorUnit = new AxisUnitValue();
                MajorUnit.ReadXml(xmlNode);
                break;
            case "minorUnit":
                MinorUnit = new AxisUnitValue();
                MinorUnit.ReadXml(xmlNode);
                break;
            case "dispUnits":
                DisplayUnitsSetting = new DisplayUnits();
                DisplayUnitsSetting.ReadXml(xmlNode);
                break;
            case "axId":
                AxisIdentifier = new IdValue();
                AxisIdentifier.LoadFromXml(xmlNode);
                break;
            case "extLst":
                Extensions = new ExtensionList();
                Extensions.ReadXml(xmlNode);
                break;

            }
        }
    }

    /// <summary>
    /// Emits &lt;tagName&gt;, then the children that are set, from c:axId to c:extLst, then
    /// &lt;/tagName&gt;, with no attributes on the opening tag. Moving a block moves that element
    /// in the output. The text is appended to the shared stringBuilder_0, and its whole contents
    /// are returned.
    /// </summary>
    internal override string ToXml(string tagName)
    {
        stringBuilder_0.Append("<");
        stringBuilder_0.Append(tagName);
        stringBuilder_0.Append(">");
        // Example: with AxisIdentifier, CrossBetweenSetting (Item0) and MajorUnit set,
        // ToXml("c:valAx") gives "<c:valAx>", then AxisIdentifier.ToXml("c:axId"), then
        // <c:crossBetween val="between"/> if that child's method_7() is true, then
        // MajorUnit.ToXml("c:majorUnit"), then "</c:valAx>".
        if (AxisIdentifier != null)
        {
            stringBuilder_0.Append(AxisIdentifier.ToXml("c:axId"));
        }
        if (ScalingSettings != null)
        {
            stringBuilder_0.Append(ScalingSettings.ToXml("c:scaling"));
        }
        if (Deleted != null)
        {
            stringBuilder_0.Append(Deleted.ToXml("c:delete"));
        }
        if (Position != null)
        {
            stringBuilder_0.Append(Position.ToXml("c:axPos"));
        }
        if (MajorGridlines != null)
        {
            stringBuilder_0.Append(MajorGridlines.ToXml("c:majorGridlines"));
        }
        if (MinorGridlines != null)
        {
            stringBuilder_0.Append(MinorGridlines.ToXml("c:minorGridlines"));
        }
        if (AxisTitle != null)
        {
            stringBuilder_0.Append(AxisTitle.ToXml("c:title"));
        }
        if (Format != null)
        {
            stringBuilder_0.Append(Format.ToXml("c:numFmt"));
        }
        if (MajorTickMarks != null)
        {
            stringBuilder_0.Append(MajorTickMarks.ToXml("c:majorTickMark"));
        }
        if (MinorTickMarks != null)
        {
            stringBuilder_0.Append(MinorTickMarks.ToXml("c:minorTickMark"));
        }
        if (LabelPosition != null)
        {
            stringBuilder_0.Append(LabelPosition.ToXml("c:tickLblPos"));
        }
        if (Shape != null)
        {
            // Unlike the other children, Shape is written by vmethod_5 with no tag name passed.
            stringBuilder_0.Append(Shape.vmethod_5());
        }
        if (TextSettings != null)
        {
            stringBuilder_0.Append(TextSettings.ToXml("c:txPr"));
        }
        if (CrossingAxis != null)
        {
            stringBuilder_0.Append(CrossingAxis.ToXml("c:crossAx"));
        }
        if (CrossingBehavior != null)
        {
            stringBuilder_0.Append(CrossingBehavior.ToXml("c:crosses"));
        }
        if (CrossingValue != null)
        {
            // crossesAt is written through ToXmlString, the LayoutValue counterpart to ToXml.
            stringBuilder_0.Append(CrossingValue.ToXmlString("c:crossesAt"));
        }
        if (CrossBetweenSetting != null)
        {
            stringBuilder_0.Append(CrossBetweenSetting.ToXml("c:crossBetween"));
        }
        if (MajorUnit != null)
        {
            stringBuilder_0.Append(MajorUnit.ToXml("c:majorUnit"));
        }
        if (MinorUnit != null)
        {
            stringBuilder_0.Append(MinorUnit.ToXml("c:minorUnit"));
        }
        if (DisplayUnitsSetting != null)
        {
            // DisplayUnits writes its own children inside the c:dispUnits element.
            stringBuilder_0.Append(DisplayUnitsSetting.ToXml("c:dispUnits"));
        }
        if (Extensions != null)
        {
            stringBuilder_0.Append(Extensions.ToXml("c:extLst"));
        }
        // The closing tag reuses tagName, so the caller's name (for example c:valAx) frames the
        // output.
        stringBuilder_0.Append("</");
        stringBuilder_0.Append(tagName);
        stringBuilder_0.Append(">");
        return stringBuilder_0.ToString();
    }
}
