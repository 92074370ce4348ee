/*
 * Models one scatter series: index and order ids, series text, shape properties, marker, per-point
 * entries, labels, trendlines, error bars, x and y value sources, a smooth flag and extensions.
 * Deserialize reads each child through the reader its type exposes, and ToXmlString rebuilds the
 * children in a fixed sequence inside elementName. Serialize writes every member except Extensions
 * to the binary form. Repeated dPt, trendline and errBars children build up in their lists in
 * document order, while any other repeated child replaces the earlier one.
 */
using System.Xml;
using System.Collections.Generic;
internal class ScatterSeries : ChartElement
  {
    /// <summary>
    /// Index comes from the idx child and Order from the order child; both are IdValue objects, and
    /// they are written in that sequence at the head of the series.
    /// </summary>
    internal IdValue Index;
    internal IdValue Order;
    internal SeriesText Text;
    internal ShapeProperties ShapeProps;
    internal Marker MarkerInfo;
    internal List<DataPoint3> DataPoints;
    internal DataLabels Labels;
    internal List<Trendline> Trendlines;
    internal List<ErrorBars> ErrorBarList;
    /// <summary>
    /// The x values are held in a CategorySource and the y values in an ErrorAmount; each is read
    /// with LoadFromXml and written with ToXmlString under c:xVal and c:yVal.
    /// </summary>
    internal CategorySource XValueSet;
    internal ErrorAmount YValueSet;
    internal BooleanValue Smooth;
    internal ExtensionList Extensions;

    internal ScatterSeries()
    {
      this.DataPoints = new List<DataPoint3>();
      this.Trendlines = new List<Trendline>();
      this.ErrorBarList = new List<ErrorBars>();
    }

    internal override byte[] Serialize()
    {
      this.vmethod_36(ElementIds.byte_464, this.Index);
      this.vmethod_36(ElementIds.byte_465, this.Order);
      this.vmethod_36(ElementIds.byte_466, this.Text);
      // ShapeProps goes through method_11 rather than vmethod_36; it is the only member here
      // written by a different helper.
      this.method_11(ElementIds.byte_467, this.ShapeProps);
      this.vmethod_36(ElementIds.byte_468, this.MarkerInfo);
      this.vmethod_37<DataPoint3>(ElementIds.byte_469, this.DataPoints);
      this.vmethod_36(ElementIds.byte_470, this.Labels);
      this.vmethod_37<Trendline>(ElementIds.byte_471, this.Trendlines);
      this.vmethod_37<ErrorBars>(ElementIds.byte_472, this.ErrorBarList);
      this.vmethod_36(ElementIds.byte_473, this.XValueSet);
      this.vmethod_36(ElementIds.byte_474, this.YValueSet);
      this.vmethod_36(ElementIds.byte_475, this.Smooth);
      return this.class61_0.method_92();
    }

    internal override void Deserialize(XmlNode node)
    {
      base.Deserialize(node);
      foreach (XmlNode childNode in node.ChildNodes)
      {
        string localName = childNode.LocalName;
        // The switch is keyed on local name only; the default case skips unknown children,
        // including text and comment nodes, and the order of the cases does not matter.
        switch (localName)
        {
          case "smooth":
            this.Smooth = new BooleanValue();
            this.Smooth.vmethod_7(childNode);
            continue;
          case "spPr":
            // spPr is the only child read with ParseXml, so a change to its reader must follow the
            // ShapeProperties methods.
            this.ShapeProps = new ShapeProperties();
            this.ShapeProps.ParseXml(childNode);
            continue;
          case "extLst":
            this.Extensions = new ExtensionList();
            this.Extensions.vmethod_7(childNode);
            continue;
          case "tx":
            this.Text = new SeriesText();
            this.Text.ReadXml(childNode);
            continue;
          case "order":
            this.Order = new IdValue();
            this.Order.LoadFromXml(childNode);
            continue;
          case "idx":
            this.Index = new IdValue();
            this.Index.LoadFromXml(childNode);
            continue;
          case "marker":
            this.MarkerInfo = new Marker();
            this.MarkerInfo.ReadXml(childNode);
            continue;
          case "errBars":
            ErrorBars errorBars = new ErrorBars();
            errorBars.LoadFromXml(childNode);
            this.ErrorBarList.Add(errorBars);
            continue;
          case "trendline":
            Trendline trendline = new Trendline();
            trendline.ReadXml(childNode);
            this.Trendlines.Add(trendline);
            continue;
          case "dLbls":
            this.Labels = new DataLabels();
            this.Labels.ReadXml(childNode);
            continue;
          case "yVal":
            this.YValueSet = new ErrorAmount();
            this.YValueSet.LoadFromXml(childNode);
            continue;
          // Each dPt becomes its own DataPoint3 and is appended, so the points keep their input
          // order.
          case "dPt":
            DataPoint3 dataPoint = new DataPoint3();
            dataPoint.ReadXml(childNode);
            this.DataPoints.Add(dataPoint);
            continue;
          case "xVal":
            this.XValueSet = new CategorySource();
            this.XValueSet.LoadFromXml(childNode);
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
      if (this.Index != null)
        this.stringBuilder_0.Append(this.Index.ToXml("c:idx"));
      if (this.Order != null)
        this.stringBuilder_0.Append(this.Order.ToXml("c:order"));
      if (this.Text != null)
        this.stringBuilder_0.Append(this.Text.ToXml("c:tx"));
      if (this.ShapeProps != null)
        this.stringBuilder_0.Append(this.ShapeProps.ToXml("c:spPr"));
      if (this.MarkerInfo != null)
        this.stringBuilder_0.Append(this.MarkerInfo.ToXml("c:marker"));
      // Each list is written with null entries skipped, and an empty list writes nothing at all.
      for (int index = 0; index < this.DataPoints.Count; ++index)
      {
        DataPoint3 dataPoint = this.DataPoints[index];
        if (dataPoint != null)
          this.stringBuilder_0.Append(dataPoint.ToXml("c:dPt"));
      }
      if (this.Labels != null)
        this.stringBuilder_0.Append(this.Labels.ToXml("c:dLbls"));
      for (int index = 0; index < this.Trendlines.Count; ++index)
      {
        Trendline trendline = this.Trendlines[index];
        if (trendline != null)
          this.stringBuilder_0.Append(trendline.ToXml("c:trendline"));
      }
      for (int index = 0; index < this.ErrorBarList.Count; ++index)
      {
        ErrorBars errorBars = this.ErrorBarList[index];
        if (errorBars != null)
          this.stringBuilder_0.Append(errorBars.ToXmlString("c:errBars"));
      }
      // xVal is written before yVal, and both come after the error bars, wherever they appeared in
      // the input.
      if (this.XValueSet != null)
        this.stringBuilder_0.Append(this.XValueSet.ToXmlString("c:xVal"));
      if (this.YValueSet != null)
        this.stringBuilder_0.Append(this.YValueSet.ToXmlString("c:yVal"));
      if (this.Smooth != null)
        this.stringBuilder_0.Append(this.Smooth.vmethod_6("c:smooth"));
      if (this.Extensions != null)
        this.stringBuilder_0.Append(this.Extensions.vmethod_6("c:extLst"));
      this.stringBuilder_0.Append("</");
      this.stringBuilder_0.Append(elementName);
      this.stringBuilder_0.Append(">");
      return this.stringBuilder_0.ToString();
    }
  }
