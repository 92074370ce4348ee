/*
 * Holds one optional whole number taken from the val attribute of its XML element, and writes it
 * back either as a self-closing element or as a binary record.
 */
using System;
using System.Xml;
internal class FirstSliceAngle : ChartElement
  {
    internal Nullable<long> Angle;

    internal override byte[] Serialize()
    {
      this.vmethod_27(ElementIds.byte_454, this.Angle);
      return this.class61_0.method_92();
    }

    internal override void Deserialize(XmlNode node)
    {
      base.Deserialize(node);
      foreach (XmlAttribute attribute in node.Attributes)
      {
        string str = attribute.Value;
        // An empty or missing val leaves Angle null. Otherwise method_6(true) runs first and
        // long.Parse follows; it throws on text such as "9.5" or on values beyond the long range,
        // while val="90" gives Angle 90.
        if (attribute.LocalName == "val" && !string.IsNullOrEmpty(str))
        {
          this.method_6(true);
          this.Angle = new Nullable<long>(long.Parse(str));
        }
      }
    }

    internal override string ToXmlString(string elementName)
    {
      this.stringBuilder_0.Append("<");
      this.stringBuilder_0.Append(elementName);
      this.vmethod_30("val", this.Angle);
      this.stringBuilder_0.Append("/>");
      return this.stringBuilder_0.ToString();
    }
  }
