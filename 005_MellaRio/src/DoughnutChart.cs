/*
 * Represents a doughnut chart block made of a vary-colors flag, a PieSeries list, data labels, a
 * first slice angle, a hole size and an extension list. Deserialize walks the XML children through
 * a chain of local-name tests, ToXmlString emits them in a fixed order inside elementName, and
 * Serialize hands every member except Extensions to the binary helpers. The first slice angle and
 * the hole size are read by their own Deserialize overrides, so their attribute handling lives in
 * those classes.
 */
using System.Xml;
using System.Collections.Generic;
internal class DoughnutChart : ChartElement
  {
    internal BooleanValue VaryColorsFlag;
    internal List<PieSeries> Series;
    internal DataLabels Labels;
    internal FirstSliceAngle FirstAngle;
    internal HoleSize HoleSizeRatio;
    internal ExtensionList Extensions;

    internal DoughnutChart()
    {
      // Only Series needs construction; every other member stays null until its element is read,
      // and null members are left out of the XML output.
      this.Series = new List<PieSeries>();
    }

    internal override byte[] Serialize()
    {
      this.vmethod_36(ElementIds.byte_448, this.VaryColorsFlag);
      this.vmethod_37<PieSeries>(ElementIds.byte_449, this.Series);
      this.vmethod_36(ElementIds.byte_450, this.Labels);
      this.vmethod_36(ElementIds.byte_451, this.FirstAngle);
      this.vmethod_36(ElementIds.byte_452, this.HoleSizeRatio);
      return this.class61_0.method_92();
    }

    internal override void Deserialize(XmlNode node)
    {
      // base.Deserialize runs before any child is visited, so whatever it sets on this element is
      // already in place when the children are applied.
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
                if (!(localName == "holeSize"))
                {
                  if (localName == "extLst")
                  {
                    this.Extensions = new ExtensionList();
                    this.Extensions.vmethod_7(childNode);
                  }
                }
                else
                {
                  // The holeSize val is kept as raw text, while firstSliceAng below parses its val
                  // into a long.
                  this.HoleSizeRatio = new HoleSize();
                  this.HoleSizeRatio.Deserialize(childNode);
                }
              }
              else
              {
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
      for (int index = 0; index < this.Series.Count; ++index)
      {
        PieSeries series = this.Series[index];
        if (series != null)
          this.stringBuilder_0.Append(series.ToXmlString("c:ser"));
      }
      // Labels come before firstSliceAng and holeSize in both the binary order and the XML order,
      // so the two writers must be changed together when a member is added.
      if (this.Labels != null)
        this.stringBuilder_0.Append(this.Labels.ToXml("c:dLbls"));
      if (this.FirstAngle != null)
        this.stringBuilder_0.Append(this.FirstAngle.ToXmlString("c:firstSliceAng"));
      if (this.HoleSizeRatio != null)
        this.stringBuilder_0.Append(this.HoleSizeRatio.ToXmlString("c:holeSize"));
      if (this.Extensions != null)
        this.stringBuilder_0.Append(this.Extensions.vmethod_6("c:extLst"));
      this.stringBuilder_0.Append("</");
      this.stringBuilder_0.Append(elementName);
      this.stringBuilder_0.Append(">");
      return this.stringBuilder_0.ToString();
    }
  }
