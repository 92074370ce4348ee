/*
 * Keeps the val attribute of its element as raw text and writes it back unchanged, either as a
 * self-closing XML element or through vmethod_34 for the binary form.
 */
using System.Xml;
internal class HoleSize : ChartElement
  {
    internal string Value;

    internal override byte[] Serialize()
    {
      this.vmethod_34(ElementIds.byte_447, this.Value);
      return this.class61_0.method_92();
    }

    internal override void Deserialize(XmlNode node)
    {
      base.Deserialize(node);
      foreach (XmlAttribute attribute in node.Attributes)
      {
        string str = attribute.Value;
        // Unlike FirstSliceAngle, an empty val is stored as an empty string rather than skipped,
        // and the text is not checked as a number.
        if (attribute.LocalName == "val")
          this.Value = str;
      }
    }

    internal override string ToXmlString(string elementName)
    {
      this.stringBuilder_0.Append("<");
      this.stringBuilder_0.Append(elementName);
      this.vmethod_35("val", this.Value);
      this.stringBuilder_0.Append("/>");
      return this.stringBuilder_0.ToString();
    }
  }
