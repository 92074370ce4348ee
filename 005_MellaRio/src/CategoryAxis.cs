/*
 * Models a chart axis element that carries label settings (alignment, offset, skip intervals,
 * multi-level labels) alongside common axis children such as id, scaling, gridlines, title and
 * tick marks. ReadXml matches each child element by its local name, builds the matching child
 * object and lets it parse its own node. ToXml writes the children that are set in one fixed
 * order, each under its chart tag. ToBytes hands each child to the base writer under its own
 * ElementIds code. Every field starts as null, and null stands for an absent child.
 */
using System.Xml;

internal class CategoryAxis : ChartElement
{
    /// <summary>
    /// Every field below is one optional child element. Null means the child was neither read nor
    /// set, and ToXml leaves it out.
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

    /// <summary>
    /// Shape is the only child read with ParseXml, written by vmethod_5 with no tag name, and
    /// passed to method_11 instead of vmethod_36 in ToBytes.
    /// </summary>
    internal ShapeProperties Shape = null;

    /// <summary>
    /// Constructed with "a:txPr" when read, yet ToXml passes "c:txPr" as its tag.
    /// </summary>
    internal TextBody TextSettings = null;

    internal IdValue CrossingAxis = null;

    internal CrossesSetting CrossingBehavior = null;

    internal LayoutValue CrossingValue = null;

    internal BooleanValue AutoSetting = null;

    internal LabelAlignmentSetting LabelAlign = null;

    internal LabelOffset LabelDistance = null;

    internal SkipInterval LabelSkip = null;

    internal SkipInterval MarkSkip = null;

    internal BooleanValue NoMultiLevelLabels = null;

    /// <summary>
    /// Extensions is read and written as XML but has no entry in ToBytes, so only the XML path
    /// carries it.
    /// </summary>
    internal ExtensionList Extensions = null;

    internal CategoryAxis()
    {
    }

    /// <summary>
    /// Writes the 22 children other than Extensions, in the same order ToXml uses, with codes
    /// byte_169 through byte_190 rising by one per child. The bytes come from
    /// class61_0.method_92().
    /// </summary>
    internal override byte[] ToBytes()
    {
        base.vmethod_36(ElementIds.byte_169, AxisIdentifier);
        base.vmethod_36(ElementIds.byte_170, ScalingSettings);
        base.vmethod_36(ElementIds.byte_171, Deleted);
        base.vmethod_36(ElementIds.byte_172, Position);
        base.vmethod_36(ElementIds.byte_173, MajorGridlines);
        base.vmethod_36(ElementIds.byte_174, MinorGridlines);
        base.vmethod_36(ElementIds.byte_175, AxisTitle);
        base.vmethod_36(ElementIds.byte_176, Format);
        base.vmethod_36(ElementIds.byte_177, MajorTickMarks);
        base.vmethod_36(ElementIds.byte_178, MinorTickMarks);
        base.vmethod_36(ElementIds.byte_179, LabelPosition);
        // Shape goes through method_11 rather than vmethod_36, as the other ShapeProperties fields
        // in these files do.
        base.method_11(ElementIds.byte_180, Shape);
        base.vmethod_36(ElementIds.byte_181, TextSettings);
        base.vmethod_36(ElementIds.byte_182, CrossingAxis);
        base.vmethod_36(ElementIds.byte_183, CrossingBehavior);
        base.vmethod_36(ElementIds.byte_184, CrossingValue);
        base.vmethod_36(ElementIds.byte_185, AutoSetting);
        base.vmethod_36(ElementIds.byte_186, LabelAlign);
        base.vmethod_36(ElementIds.byte_187, LabelDistance);
        base.vmethod_36(ElementIds.byte_188, LabelSkip);
        base.vmethod_36(ElementIds.byte_189, MarkSkip);
        base.vmethod_36(ElementIds.byte_190, NoMultiLevelLabels);
        return class61_0.method_92();
    }

    /// <summary>
    /// base.ReadXml runs first on the node itself. Each child is then matched by local name, so any
    /// namespace prefix is ignored. A child that appears twice replaces the earlier object, and
    /// unknown names, text nodes and comment nodes fall through the switch untouched. The order of
    /// the cases has no effect on output, because ToXml fixes its own order.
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
                // Each case builds a fresh object and lets it parse the child node, so nothing
                // from an earlier read of the same child survives.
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
                TextSettings = new TextBody("a:txPr");
                TextSettings.LoadXml(xmlNode);
                break;
            case "crossAx":
                CrossingAxis = new IdValue();
                // IdValue and LayoutValue children parse with LoadFromXml and ReadFromXml in place
                // of ReadXml.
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
            case "auto":
                AutoSetting = new BooleanValue();
                AutoSetting.ReadXml(xmlNode);
                break;
            case "lblAlgn":
                LabelAlign = new LabelAlignmentSetting();
                LabelAlign.ReadXml(xmlNode);
                break;
            case "lblOffset":
                LabelDistance = new LabelOffset();
                LabelDistance.ReadXml(xmlNode);
                break;
            case "tickLblSkip":
                LabelSkip = new SkipInterval();
                LabelSkip.ReadXml(xmlNode);
                break;
            case "tickMarkSkip":
                MarkSkip = new SkipInterval();
                MarkSkip.ReadXml(xmlNode);
                break;
            case "noMultiLvlLbl":
                NoMultiLevelLabels = new BooleanValue();
                NoMultiLevelLabels.ReadXml(xmlNode);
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
    /// Writes &lt;tagName&gt;, then each non-null child in a fixed order from c:axId to c:extLst,
    /// then &lt;/tagName&gt;. Reordering these blocks reorders the output elements. No attributes
    /// are written on the opening tag. The text goes into the shared stringBuilder_0, whose whole
    /// contents are returned.
    /// </summary>
    internal override string ToXml(string tagName)
    {
        stringBuilder_0.Append("<");
        stringBuilder_0.Append(tagName);
        stringBuilder_0.Append(">");
        // Example: with only AxisIdentifier and Deleted set, ToXml("c:catAx") appends "<c:catAx>",
        // then AxisIdentifier.ToXml("c:axId"), then Deleted.ToXml("c:delete"), then "</c:catAx>".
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
        if (AutoSetting != null)
        {
            stringBuilder_0.Append(AutoSetting.ToXml("c:auto"));
        }
        if (LabelAlign != null)
        {
            stringBuilder_0.Append(LabelAlign.ToXml("c:lblAlgn"));
        }
        if (LabelDistance != null)
        {
            stringBuilder_0.Append(LabelDistance.ToXml("c:lblOffset"));
        }
        if (LabelSkip != null)
        {
            stringBuilder_0.Append(LabelSkip.ToXml("c:tickLblSkip"));
        }
        if (MarkSkip != null)
        {
            stringBuilder_0.Append(MarkSkip.ToXml("c:tickMarkSkip"));
        }
        if (NoMultiLevelLabels != null)
        {
            stringBuilder_0.Append(NoMultiLevelLabels.ToXml("c:noMultiLvlLbl"));
        }
        if (Extensions != null)
        {
            stringBuilder_0.Append(Extensions.ToXml("c:extLst"));
        }
        // The closing tag reuses tagName, so the caller's name (for example c:catAx) frames both
        // ends.
        stringBuilder_0.Append("</");
        stringBuilder_0.Append(tagName);
        stringBuilder_0.Append(">");
        return stringBuilder_0.ToString();
    }
}
