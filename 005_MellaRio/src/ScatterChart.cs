/*
 * Represents a scatter chart block whose style, vary-colors flag, series, labels and axis ids are
 * read from XML, written back as XML text and written in binary form. Deserialize checks local
 * names in a nested if chain and builds a typed object for each child. ToXmlString emits them as
 * scatterStyle, varyColors, ser, dLbls, axId, extLst, and Serialize covers the same members except
 * extLst. Each series is a ScatterSeries read by its own Deserialize.
 */
using System.Xml;
using System.Collections.Generic;
internal class ScatterChart : ChartElement
  {
    /// <summary>
    /// Stays null when no scatterStyle child is present, and then no c:scatterStyle element is
    /// written.
    /// </summary>
    internal ScatterStyleElement StyleElement;
    internal BooleanValue VaryColorsFlag;
    internal List<ScatterSeries> Series;
    internal DataLabels Labels;
    /// <summary>
    /// Axis ids are appended in read order and written back in that order after the labels.
    /// </summary>
    internal List<IdValue> AxisIds;
    internal ExtensionList Extensions;

    internal ScatterChart()
    {
      this.Series = new List<ScatterSeries>();
      this.AxisIds = new List<IdValue>();
    }

    internal override byte[] Serialize()
    {
      this.vmethod_36(ElementIds.byte_478, this.StyleElement);
      this.vmethod_36(ElementIds.byte_479, this.VaryColorsFlag);
      this.vmethod_37<ScatterSeries>(ElementIds.byte_480, this.Series);
      this.vmethod_36(ElementIds.byte_481, this.Labels);
      this.vmethod_37<IdValue>(ElementIds.byte_482, this.AxisIds);
      return this.class61_0.method_92();
    }

    internal override void Deserialize(XmlNode node)
    {
      base.Deserialize(node);
      foreach (XmlNode childNode in node.ChildNodes)
      {
        string localName = childNode.LocalName;
        if (!(localName == "scatterStyle"))
        {
          if (!(localName == "varyColors"))
          {
            if (!(localName == "ser"))
            {
              if (!(localName == "dLbls"))
              {
                if (!(localName == "axId"))
                {
                  if (localName == "extLst")
                  {
                    this.Extensions = new ExtensionList();
                    this.Extensions.vmethod_7(childNode);
                  }
                }
                else
                {
                  IdValue axisId = new IdValue();
                  axisId.LoadFromXml(childNode);
                  this.AxisIds.Add(axisId);
                }
              }
              else
              {
                this.Labels = new DataLabels();
                this.Labels.ReadXml(childNode);
              }
            }
            else
            {
              // ScatterSeries is read through Deserialize, while the other children use ReadXml,
              // LoadFromXml or vmethod_7.
              ScatterSeries series = new ScatterSeries();
              series.Deserialize(childNode);
              this.Series.Add(series);
            }
          }
          else
          {
            this.VaryColorsFlag = new BooleanValue();
            this.VaryColorsFlag.vmethod_7(childNode);
          }
        }
        else
        {
          this.StyleElement = new ScatterStyleElement();
          this.StyleElement.Deserialize(childNode);
        }
      }
    }

    internal override string ToXmlString(string elementName)
    {
      this.stringBuilder_0.Append("<");
      this.stringBuilder_0.Append(elementName);
      this.stringBuilder_0.Append(">");
      // When StyleElement's method_7 check fails, the element is still written, just without val,
      // as <c:scatterStyle/>.
      if (this.StyleElement != null)
        this.stringBuilder_0.Append(this.StyleElement.ToXmlString("c:scatterStyle"));
      if (this.VaryColorsFlag != null)
        this.stringBuilder_0.Append(this.VaryColorsFlag.vmethod_6("c:varyColors"));
      for (int index = 0; index < this.Series.Count; ++index)
      {
        ScatterSeries series = this.Series[index];
        if (series != null)
          this.stringBuilder_0.Append(series.ToXmlString("c:ser"));
      }
      if (this.Labels != null)
        this.stringBuilder_0.Append(this.Labels.ToXml("c:dLbls"));
      for (int index = 0; index < this.AxisIds.Count; ++index)
      {
        IdValue axisId = this.AxisIds[index];
        if (axisId != null)
          this.stringBuilder_0.Append(axisId.ToXml("c:axId"));
      }
      if (this.Extensions != null)
        this.stringBuilder_0.Append(this.Extensions.vmethod_6("c:extLst"));
      this.stringBuilder_0.Append("</");
      this.stringBuilder_0.Append(elementName);
      this.stringBuilder_0.Append(">");
      return this.stringBuilder_0.ToString();
    }
  }
