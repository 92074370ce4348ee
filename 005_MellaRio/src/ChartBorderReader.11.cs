/*
 * Reads DrawingML-style colour elements from an XmlReader into Color values and applies child
 * modifier elements to them. ReadColorToTarget dispatches each child element to one of three
 * readers and stores the result on an OColor. Each reader follows the same contract: it starts on
 * its own element, reads an optional base colour, folds every child element through
 * ApplyColorModifiers, and ends with the reader just past its element. Alpha values are carried
 * back through out parameters, with 100000 used as the full-scale default.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

internal partial class ChartBorderReader
{
  public static void ReadColorToTarget(XmlReader reader, ChartParseContext context, MellaRio.OColor target, out int alpha)
  {
    if (reader == null)
    {
      throw new ArgumentNullException("");
    }
    if (reader.LocalName != "")
    {
      throw new XmlException("");
    }
    // 100000 is the full-scale value; the modifiers below divide attribute values by 100000d, so
    // this default means "unchanged".
    alpha = 100000;
    if (!reader.IsEmptyElement)
    {
      reader.Read();
      // This loop ends only because each called reader finishes by reading past its own element,
      // including the end tag; a reader that stopped short would loop on the same node.
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        if (reader.NodeType != XmlNodeType.Element)
        {
          reader.Read();
          continue;
        }
        string name = reader.LocalName;
        if (name == "")
        {
          int firstIndex;
          int secondIndex;
          target.SetColor(ReadColorWithIndices(reader, out alpha, out firstIndex, out secondIndex, context));
        }
        else if (name == "")
        {
          target.SetColor(ReadColorWithIndex(reader, out alpha, context));
        }
        else if (name == "")
        {
          target.SetColor(ReadThemeColor(reader, out alpha, context));
        }
        else
        {
          reader.Skip();
        }
      }
    }
    // Moves past the empty element or past its end tag, so the caller resumes on the next sibling.
    reader.Read();
  }

  public static Color ReadColor(XmlReader reader, ChartParseContext context)
  {
    int alpha;
    int index;
    // Both index outputs go into the same local and are discarded; only the colour is returned.
    return ReadColorWithIndices(reader, out alpha, out index, out index, context);
  }

  public static Color ReadColorWithIndices(XmlReader reader, out int alpha, out int firstIndex, out int secondIndex, ChartParseContext context)
  {
    if (reader == null)
    {
      throw new ArgumentNullException("");
    }
    if (reader.LocalName != "srgbClr")
    {
      throw new XmlException("");
    }
    // Captured before MoveToAttribute, because IsEmptyElement is false while the reader sits on an
    // attribute node.
    bool isEmpty = reader.IsEmptyElement;
    Color color = ColorConverter.DefaultColor;
    alpha = 100000;
    firstIndex = -1;
    secondIndex = -1;
    // Unlike ReadThemeColor, a missing val attribute is an error here rather than a fall back to
    // the default colour.
    if (!reader.MoveToAttribute("val"))
    {
      throw new XmlException();
    }
    string value = reader.Value;
    if (value == "")
    {
      color = ColorConverter.AutomaticColor;
    }
    else
    {
      // Parses the value as hex; for example "FF0000" gives 16711680. Non-hex text throws
      // FormatException.
      int rgb = int.Parse(value, NumberStyles.HexNumber, null);
      color = ColorConverter.FromRgb(rgb);
    }
    // Returns from the attribute to the element so that Read advances to its first child, or past
    // it when empty.
    reader.MoveToElement();
    reader.Read();
    if (isEmpty)
    {
      return color;
    }
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      if (reader.NodeType != XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      string name = reader.LocalName;
      if (name == "")
      {
        alpha = ReadIntAttribute(reader);
      }
      else if (name == "")
      {
        reader.Skip();
      }
      else if (name == "")
      {
        reader.Skip();
      }
      else if (name == "cs")
      {
        firstIndex = ReadIntAttribute(reader);
      }
      else if (name == "cy")
      {
        secondIndex = ReadIntAttribute(reader);
      }
      else
      {
        // An alpha read by an earlier child is overwritten here, because ApplyColorModifiers
        // always assigns its out alpha.
        color = ApplyColorModifiers(reader, color, context, out alpha);
      }
    }
    reader.Read();
    return color;
  }

  public static Color ReadColorComponent(XmlReader reader, ChartParseContext context)
  {
    int alpha;
    return ReadColorWithIndex(reader, out alpha, context);
  }

  public static Color ReadColorWithIndex(XmlReader reader, out int alpha, ChartParseContext context)
  {
    if (reader == null)
    {
      throw new ArgumentNullException();
    }
    if (reader.LocalName != "")
    {
      throw new XmlException("");
    }
    bool isEmpty = reader.IsEmptyElement;
    alpha = 100000;
    string text = null;
    // When the attribute is absent, text stays null and is passed to ResolveSchemeColor as is.
    if (reader.MoveToAttribute(""))
    {
      text = reader.Value;
    }
    Color color = context.ResolveSchemeColor(text);
    reader.MoveToElement();
    if (!isEmpty)
    {
      reader.Read();
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          color = ApplyColorModifiers(reader, color, context, out alpha);
        }
        else
        {
          reader.Skip();
        }
      }
    }
    reader.Read();
    return color;
  }

  internal static Color ReadThemeColor(XmlReader reader, out int alpha, ChartParseContext context)
  {
    if (reader == null)
    {
      throw new ArgumentNullException();
    }
    if (reader.LocalName != "srgbClr")
    {
      throw new XmlException("");
    }
    alpha = 100000;
    Color color;
    if (reader.MoveToAttribute("val"))
    {
      string text = reader.Value;
      if (text == "")
      {
        text = "";
      }
      int rgb = int.Parse(text, NumberStyles.HexNumber, null);
      color = ColorConverter.FromRgb(rgb);
    }
    else
    {
      color = ColorConverter.DefaultColor;
    }
    reader.MoveToElement();
    // It is safe to test IsEmptyElement here because MoveToElement has already returned the reader
    // to the element.
    if (!reader.IsEmptyElement)
    {
      reader.Read();
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          color = ApplyColorModifiers(reader, color, context, out alpha);
        }
        else
        {
          reader.Skip();
        }
      }
    }
    reader.Read();
    return color;
  }

  private static Color ApplyColorModifiers(XmlReader reader, Color color, ChartParseContext context, out int alpha)
  {
    // Reset on every call, so only a child handled by the lumMod case yields a different alpha.
    alpha = 100000;
    double hue;
    double luminance;
    double saturation;
    string name = reader.LocalName;
    switch (name)
    {
      case "alpha": {
        int percent = ReadIntAttribute(reader);
        ChartParseContext.ToHls(color, out hue, out luminance, out saturation);
        // For example, 50000 halves the luminance (factor 0.5).
        luminance *= percent / 100000d;
        color = ChartParseContext.FromHls(hue, luminance, saturation);
        break;}
      case "lum": {
        int offset = ReadIntAttribute(reader);
        ChartParseContext.ToHls(color, out hue, out luminance, out saturation);
        // The offset is scaled to a 0–255 range: 10000 adds 255 × 0.1 = 25.5 to the luminance.
        luminance += 255 * offset / 100000d;
        color = ChartParseContext.FromHls(hue, luminance, saturation);
        break;}
      case "red": {
        int percent = ReadIntAttribute(reader);
        ChartParseContext.ToHls(color, out hue, out luminance, out saturation);
        saturation *= percent / 100000d;
        color = ChartParseContext.FromHls(hue, luminance, saturation);
        break;}
      case "green": {
        double factor = ReadDoubleAttribute(reader);
        // Accepts either a fraction or a 100000-scaled value: 50000 becomes 0.5, while 0.5 stays
        // 0.5.
        if (factor >= 1000d)
        {
          factor /= 100000d;
        }
        color = ChartParseContext.ApplyTint(color, factor);
        break;}
      case "blue": {
        int percent = ReadIntAttribute(reader);
        double shade = percent / 100000d;
        color = context.ApplyShade(color, shade);
        break;}
      case "lumMod": {
        alpha = ReadIntAttribute(reader);
        break;}
      // Unknown modifiers are skipped whole, so the caller's loop moves on to the next sibling.
      default: {
        reader.Skip();
        break;}
    }
    return color;
  }
}
