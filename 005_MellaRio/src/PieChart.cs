/*
 * Carries a pie chart block made of varyColors, a PieSeries list, data labels, a first slice angle
 * and extensions. Deserialize routes each child by local name, and ToXmlString writes the members
 * in the fixed order varyColors, ser, dLbls, firstSliceAng, extLst. Serialize passes every member
 * except Extensions to the binary helpers in that same order.
 */
using System.Xml;
using System.Collections.Generic;
internal partial class PieChart : ChartElement
  {
    internal BooleanValue VaryColorsFlag;
    internal List<PieSeries> Series;
    internal DataLabels Labels;
    internal FirstSliceAngle FirstAngle;
    internal ExtensionList Extensions;

    internal PieChart()
    {
      // Series is the only member created here, so the write loop can run without a null check
      // even when no ser child was read.
      this.Series = new List<PieSeries>();
    }

    internal override byte[] Serialize()
    {
      this.vmethod_36(ElementIds.byte_459, this.VaryColorsFlag);
      this.vmethod_37<PieSeries>(ElementIds.byte_460, this.Series);
      this.vmethod_36(ElementIds.byte_461, this.Labels);
      this.vmethod_36(ElementIds.byte_462, this.FirstAngle);
      return this.class61_0.method_92();
    }

    /// <summary>
    /// Series grows with each ser child and is never cleared, so a second Deserialize call on the
    /// same object keeps the earlier series. Single members are replaced instead.
    /// </summary>
    internal override void Deserialize(XmlNode node)
    {
      base.Deserialize(node);
      foreach (XmlNode childNode in node.ChildNodes)
      {
        string localName = childNode.LocalName;
        if (!(localName == "varyColors"))
        {
          if (!(localName == "ser"))
          {
            if (!(localName == "dLbls"))
            {
              if (!(localName == "firstSliceAng"))
              {
                if (localName == "extLst")
                {
                  this.Extensions = new ExtensionList();
                  this.Extensions.vmethod_7(childNode);
                }
              }
              else
              {
                // The angle child is handed to FirstSliceAngle.Deserialize, which leaves Angle
                // null when val is empty.
                this.FirstAngle = new FirstSliceAngle();
                this.FirstAngle.Deserialize(childNode);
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
      // Null entries in Series are skipped, so fewer c:ser elements can be written than
      // Series.Count.
      for (int index = 0; index < this.Series.Count; ++index)
      {
        PieSeries series = this.Series[index];
        if (series != null)
          this.stringBuilder_0.Append(series.ToXmlString("c:ser"));
      }
      if (this.Labels != null)
        this.stringBuilder_0.Append(this.Labels.ToXml("c:dLbls"));
      if (this.FirstAngle != null)
        this.stringBuilder_0.Append(this.FirstAngle.ToXmlString("c:firstSliceAng"));
      if (this.Extensions != null)
        this.stringBuilder_0.Append(this.Extensions.vmethod_6("c:extLst"));
      this.stringBuilder_0.Append("</");
      this.stringBuilder_0.Append(elementName);
      this.stringBuilder_0.Append(">");
      return this.stringBuilder_0.ToString();
    }
  }
