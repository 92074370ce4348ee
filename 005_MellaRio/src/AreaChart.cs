/*
 * Holds an area-chart block in three forms: Deserialize fills the fields from XML child elements,
 * ToXmlString writes them back as XML text, and Serialize emits a binary form through the
 * inherited vmethod_36 and vmethod_37 helpers. Series are stored as PieSeries objects and stay in
 * the order they were read. The writers fix the output order, so children that arrive in another
 * order come out in the writers' order.
 */
using System.Xml;
using System.Collections.Generic;
internal class AreaChart : ChartElement
  {
    internal BooleanValue VaryColorsFlag;
    internal List<PieSeries> Series;
    internal DataLabels Labels;
    internal ExtensionList Extensions;

    internal AreaChart()
    {
      // Series is created up front so the read and write loops need no null check; a block with no
      // ser child leaves it empty, not null.
      this.Series = new List<PieSeries>();
    }

    internal override byte[] Serialize()
    {
      // Only varyColors, the series and the labels reach the binary form; Extensions appears only
      // in the XML text.
      this.vmethod_36(ElementIds.byte_455, this.VaryColorsFlag);
      this.vmethod_37<PieSeries>(ElementIds.byte_456, this.Series);
      this.vmethod_36(ElementIds.byte_457, this.Labels);
      return this.class61_0.method_92();
    }

    internal override void Deserialize(XmlNode node)
    {
      base.Deserialize(node);
      // Children are matched by local name only, so any namespace prefix is accepted. Unknown
      // names, including text and comment nodes such as "#comment", fall through every test. A
      // repeated singleton element replaces the earlier one, and each ser child is appended.
      foreach (XmlNode childNode in node.ChildNodes)
      {
        string localName = childNode.LocalName;
        if (!(localName == "varyColors"))
        {
          if (!(localName == "ser"))
          {
            if (!(localName == "dLbls"))
            {
              if (localName == "extLst")
              {
                this.Extensions = new ExtensionList();
                this.Extensions.vmethod_7(childNode);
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
            PieSeries series = new PieSeries();
            series.ReadXml(childNode);
            this.Series.Add(series);
          }
        }
        else
        {
          this.VaryColorsFlag = new BooleanValue();
          this.VaryColorsFlag.vmethod_7(childNode);
        }
      }
    }

    internal override string ToXmlString(string elementName)
    {
      this.stringBuilder_0.Append("<");
      this.stringBuilder_0.Append(elementName);
      this.stringBuilder_0.Append(">");
      if (this.VaryColorsFlag != null)
        this.stringBuilder_0.Append(this.VaryColorsFlag.vmethod_6("c:varyColors"));
      for (int index = 0; index < this.Series.Count; ++index)
      {
        PieSeries series = this.Series[index];
        if (series != null)
          this.stringBuilder_0.Append(series.ToXmlString("c:ser"));
      }
      if (this.Labels != null)
        this.stringBuilder_0.Append(this.Labels.ToXml("c:dLbls"));
      if (this.Extensions != null)
        this.stringBuilder_0.Append(this.Extensions.vmethod_6("c:extLst"));
      this.stringBuilder_0.Append("</");
      this.stringBuilder_0.Append(elementName);
      this.stringBuilder_0.Append(">");
      return this.stringBuilder_0.ToString();
    }
  }
