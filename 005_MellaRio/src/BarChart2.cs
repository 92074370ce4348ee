/*
 * Models a bar-chart block with direction, grouping, series, labels, gap width, overlap, series
 * lines and axis ids. Deserialize dispatches each XML child by local name into a field or a list,
 * and ToXmlString writes those members back in a fixed order. Serialize sends every member except
 * the extension list to the binary writer, using vmethod_36 for single members and vmethod_37 for
 * lists. The three lists are created by the constructor and only grow while reading, so calling
 * Deserialize twice on one instance keeps the first pass's entries and appends the second's.
 */
using System.Xml;
using System.Collections.Generic;
internal class BarChart2 : ChartElement
  {
    internal BarDirection BarDir;
    internal BarGrouping GroupingMode;
    internal BooleanValue VaryColorsFlag;
    internal List<BarSeries> Series;
    internal DataLabels Labels;
    internal GapWidth GapSpacing;
    internal StringValue OverlapValue;
    /// <summary>
    /// Holds the serLines children, each read and written as a Gridlines object.
    /// </summary>
    internal List<Gridlines> Lines;
    /// <summary>
    /// Each axId child is appended here, and the ids are written back as c:axId in the order they
    /// were read.
    /// </summary>
    internal List<IdValue> AxisIds;
    internal ExtensionList Extensions;

    internal BarChart2()
    {
      this.Series = new List<BarSeries>();
      this.Lines = new List<Gridlines>();
      this.AxisIds = new List<IdValue>();
    }

    internal override byte[] Serialize()
    {
      // The order of these calls fixes the order of the binary records; it matches the XML write
      // order with extLst left out.
      this.vmethod_36(ElementIds.byte_437, this.BarDir);
      this.vmethod_36(ElementIds.byte_438, this.GroupingMode);
      this.vmethod_36(ElementIds.byte_439, this.VaryColorsFlag);
      this.vmethod_37<BarSeries>(ElementIds.byte_440, this.Series);
      this.vmethod_36(ElementIds.byte_441, this.Labels);
      this.vmethod_36(ElementIds.byte_442, this.GapSpacing);
      this.vmethod_36(ElementIds.byte_443, this.OverlapValue);
      this.vmethod_37<Gridlines>(ElementIds.byte_444, this.Lines);
      this.vmethod_37<IdValue>(ElementIds.byte_445, this.AxisIds);
      return this.class61_0.method_92();
    }

    internal override void Deserialize(XmlNode node)
    {
      base.Deserialize(node);
      foreach (XmlNode childNode in node.ChildNodes)
      {
        string localName = childNode.LocalName;
        // Each case ends in continue, so one child sets exactly one member; a name not listed
        // reaches default and is ignored, and the order of the cases has no effect on the result.
        switch (localName)
        {
          case "varyColors":
            this.VaryColorsFlag = new BooleanValue();
            this.VaryColorsFlag.vmethod_7(childNode);
            continue;
          case "overlap":
            this.OverlapValue = new StringValue();
            this.OverlapValue.ReadXml(childNode);
            continue;
          case "extLst":
            this.Extensions = new ExtensionList();
            this.Extensions.vmethod_7(childNode);
            continue;
          case "grouping":
            this.GroupingMode = new BarGrouping();
            this.GroupingMode.ReadXml(childNode);
            continue;
          // axId is read with LoadFromXml, varyColors and extLst with vmethod_7, and the rest with
          // ReadXml; a new child type must use the reader its own class exposes.
          case "axId":
            IdValue axisId = new IdValue();
            axisId.LoadFromXml(childNode);
            this.AxisIds.Add(axisId);
            continue;
          case "gapWidth":
            this.GapSpacing = new GapWidth();
            this.GapSpacing.ReadXml(childNode);
            continue;
          case "ser":
            BarSeries series = new BarSeries();
            series.ReadXml(childNode);
            this.Series.Add(series);
            continue;
          case "serLines":
            Gridlines line = new Gridlines();
            line.ReadXml(childNode);
            this.Lines.Add(line);
            continue;
          case "dLbls":
            this.Labels = new DataLabels();
            this.Labels.ReadXml(childNode);
            continue;
          case "barDir":
            this.BarDir = new BarDirection();
            this.BarDir.ReadXml(childNode);
            continue;
          default:
            continue;
        }
      }
    }

    internal override string ToXmlString(string elementName)
    {
      this.stringBuilder_0.Append("<");
      this.stringBuilder_0.Append(elementName);
      this.stringBuilder_0.Append(">");
      // barDir and grouping come first, then varyColors, series, labels, gapWidth, overlap,
      // serLines, axId and extLst; null members and null list entries are left out.
      if (this.BarDir != null)
        this.stringBuilder_0.Append(this.BarDir.ToXmlString("c:barDir"));
      if (this.GroupingMode != null)
        this.stringBuilder_0.Append(this.GroupingMode.ToXmlString("c:grouping"));
      if (this.VaryColorsFlag != null)
        this.stringBuilder_0.Append(this.VaryColorsFlag.vmethod_6("c:varyColors"));
      for (int index = 0; index < this.Series.Count; ++index)
      {
        BarSeries series = this.Series[index];
        if (series != null)
          this.stringBuilder_0.Append(series.ToXmlString("c:ser"));
      }
      if (this.Labels != null)
        this.stringBuilder_0.Append(this.Labels.ToXml("c:dLbls"));
      if (this.GapSpacing != null)
        this.stringBuilder_0.Append(this.GapSpacing.ToXmlString("c:gapWidth"));
      if (this.OverlapValue != null)
        this.stringBuilder_0.Append(this.OverlapValue.ToXmlString("c:overlap"));
      for (int index = 0; index < this.Lines.Count; ++index)
      {
        Gridlines line = this.Lines[index];
        if (line != null)
          this.stringBuilder_0.Append(line.ToXml("c:serLines"));
      }
      for (int index = 0; index < this.AxisIds.Count; ++index)
      {
        IdValue axisId = this.AxisIds[index];
        if (axisId != null)
          this.stringBuilder_0.Append(axisId.ToXml("c:axId"));
      }
      if (this.Extensions != null)
        this.stringBuilder_0.Append(this.Extensions.vmethod_6("c:extLst"));
      // The closing tag reuses elementName, so the returned text is everything in stringBuilder_0,
      // with the children wrapped in <elementName>…</elementName>.
      this.stringBuilder_0.Append("</");
      this.stringBuilder_0.Append(elementName);
      this.stringBuilder_0.Append(">");
      return this.stringBuilder_0.ToString();
    }
  }
