/*
 * Maps a scatter style between the six SampleRate values, the six names used in the val attribute
 * and a single byte for the binary form. SetStyle takes a byte and ParseStyle a name, and
 * GetStyleName gives the name back, so "lineMarker" parses to Item2 and Item2 prints as
 * "lineMarker". Deserialize routes val through ParseStyle, and ToXmlString writes val only when
 * method_7 passes.
 */
using System;
using System.Xml;
internal class ScatterStyleElement : ChartElement
  {
    internal SampleRate Style;

    internal override byte[] Serialize()
    {
      // Style is cast to byte and wrapped in a Nullable that always has a value, so this record is
      // written even when no style was parsed and Style still holds its default value.
      this.vmethod_29(ElementIds.byte_477, new Nullable<byte>((byte) this.Style));
      return this.class61_0.method_92();
    }

    internal ScatterStyleElement SetStyle(byte value)
    {
      // A byte outside the six listed members matches no case, so neither Style nor the method_6
      // call is touched. The method returns this in every case, which allows chained calls.
      switch ((SampleRate) value)
      {
        case SampleRate.Item0:
          this.Style = SampleRate.Item0;
          this.method_6(true);
          break;
        case SampleRate.Item1:
          this.Style = SampleRate.Item1;
          this.method_6(true);
          break;
        case SampleRate.Item2:
          this.Style = SampleRate.Item2;
          this.method_6(true);
          break;
        case SampleRate.Item3:
          this.Style = SampleRate.Item3;
          this.method_6(true);
          break;
        case SampleRate.Item4:
          this.Style = SampleRate.Item4;
          this.method_6(true);
          break;
        case SampleRate.Item5:
          this.Style = SampleRate.Item5;
          this.method_6(true);
          break;
      }
      return this;
    }

    internal bool ParseStyle(string value)
    {
      // method_6(true) runs first and is replaced by method_6(false) only for an unrecognized
      // name. A null value also takes that false branch, and Style keeps its previous value.
      this.method_6(true);
      if ("none" == value)
        this.Style = SampleRate.Item0;
      else if ("line" == value)
        this.Style = SampleRate.Item1;
      else if ("lineMarker" == value)
        this.Style = SampleRate.Item2;
      else if ("marker" == value)
        this.Style = SampleRate.Item3;
      else if ("smooth" == value)
        this.Style = SampleRate.Item4;
      else if ("smoothMarker" == value)
        this.Style = SampleRate.Item5;
      else
        this.method_6(false);
      return this.method_7();
    }

    internal string GetStyleName(SampleRate style)
    {
      if (SampleRate.Item0 == style)
        return "none";
      if (SampleRate.Item1 == style)
        return "line";
      if (SampleRate.Item2 == style)
        return "lineMarker";
      if (SampleRate.Item3 == style)
        return "marker";
      if (SampleRate.Item4 == style)
        return "smooth";
      if (SampleRate.Item5 == style)
        return "smoothMarker";
      // An enum value outside the six members yields an empty string, which ToXmlString would
      // write as val="".
      return string.Empty;
    }

    internal override void Deserialize(XmlNode node)
    {
      base.Deserialize(node);
      foreach (XmlAttribute attribute in node.Attributes)
      {
        string val = attribute.Value;
        if (attribute.LocalName == "val")
          this.ParseStyle(val);
      }
    }

    internal override string ToXmlString(string elementName)
    {
      this.stringBuilder_0.Append("<");
      this.stringBuilder_0.Append(elementName);
      if (this.method_7())
      {
        this.stringBuilder_0.Append(" val=\"");
        this.stringBuilder_0.Append(this.GetStyleName(this.Style));
        this.stringBuilder_0.Append("\"");
      }
      this.stringBuilder_0.Append("/>");
      return this.stringBuilder_0.ToString();
    }
  }
