/*
 * Reads the attributes and child elements of one XML element into a fresh ShapeFormat obtained
 * from the drawing. When the document's settings carry defaults, each recognised attribute's raw
 * text and each recognised child's serialized XML are also copied onto the default effect. Child
 * elements are matched by local name in a fixed if/else order, so the first matching branch
 * handles an element. ReadAttributes is a helper that fills one of two property sets depending on
 * a flag.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ElementParser
{
#region Methods
    /// <summary>
    /// Attributes are processed before children, so the child branch that reads CompoundText sees
    /// the value set by the "algn" attribute.
    /// </summary>
    private void ReadElementProperties(System.Xml.XmlElement  A_0, ParseContext2  A_1)
    {
      System.Xml.XmlElement xmlElement;
      string local;
      string value;
      ShapeFormat color;
      ColorReader attribute;
      ColorValue tint;
      XmlNodeList childNodes8;
      int i;
      DefaultEffect area;
      object obj2;
      string text;
      // The default effect stays null when the settings have no defaults; every write to it below
      // is guarded for that case.
      area = null;
      if (A_1.Drawing.Document.Settings.Defaults != null)
      {
        area = A_1.Drawing.Document.Settings.Defaults.Effects.DefaultEffect;
      }
      color = A_1.Drawing.CreateFormat();
      foreach (XmlAttribute attribute2 in A_0.Attributes)
      {
        local = attribute2.LocalName;
        value = attribute2.Value;
        switch (local)
        {
          case "type":
            if (area != null)
            {
              area.WidthText = value;
            }
            // The attribute text is parsed as an integer and converted to points before it becomes
            // the line width, while the default effect keeps the raw string.
            color.LineWidth(ValueFormatter.ToPoints(ValueFormatter.ParseInt(value)));
            break;

          case "shift":
            if (area != null)
            {
              area.CapText = value;
            }
            // Here the raw text is parsed as a border value rather than stored on the format as
            // is.
            color.Border(ValueFormatter.ParseBorder(value));
            break;

          case "algn":
            if (area != null)
            {
              area.CompoundText = value;
            }
            // This attribute only reaches the default effect; the format itself is left unchanged.
            break;

          case "rotWithShape":
            if (area != null)
            {
              area.AlignText = value;
            }
            break;
        }
      }
      childNodes8 = A_0.ChildNodes;
      for (i = 0; i < childNodes8.Count; i++)
      {
        // Text, whitespace and comment nodes are skipped, so only element children take part in
        // the name matching.
        if (!(childNodes8[i] is XmlElement))
        {
          continue;
        }
        xmlElement = (XmlElement) childNodes8[i];
        local = xmlElement.LocalName;
        if (local == "")
        {
          if (area != null)
          {
            area.NoFillXml = XmlHelper.ElementToString(xmlElement);
          }
          color.Visible(false);
        }
        else if (local == "fillToRect")
        {
          if (area != null)
          {
            area.SolidFillXml = XmlHelper.ElementToString(xmlElement);
          }
          attribute = new ColorReader();
          // The ColorReader collects colour modifiers as a side effect of ReadColor, and the
          // returned colour is resolved to an RGB integer through the parser's colorPalette.
          tint = ColorConverter2.ReadColor(CreateElementReader(xmlElement), attribute);
          color.FillColor(Color.FromArgb(tint.ToRgbValue(colorPalette)));
          obj2 = attribute.GetValue(ColorKind2.Alpha);
          if (obj2 != null)
          {
            // Alpha is divided by 100000 to get an opacity between 0 and 1; for example, 50000
            // gives 0.5. When no alpha modifier was read, the opacity is left unset.
            color.Opacity(((int)obj2) / 100000d);
          }
        }
        else if (local == "")
        {
          if (area != null)
          {
            area.GradientFillXml = XmlHelper.ElementToString(xmlElement);
          }
        }
        else if (local == "")
        {
          if (area != null)
          {
            area.PatternFillXml = XmlHelper.ElementToString(xmlElement);
          }
        }
        else if (local == "")
        {
          if (area != null)
          {
            area.CustomDashXml = XmlHelper.ElementToString(xmlElement);
          }
        }
        else if (local == "")
        {
          if (area != null)
          {
            area.RoundJoinXml = XmlHelper.ElementToString(xmlElement);
          }
        }
        else if (local == "")
        {
          if (area != null)
          {
            area.BevelJoinXml = XmlHelper.ElementToString(xmlElement);
          }
        }
        else if (local == "")
        {
          if (area != null)
          {
            area.MiterJoinXml = XmlHelper.ElementToString(xmlElement);
          }
        }
        else if (local == "")
        {
          if (area != null)
          {
            area.HeadEndXml = XmlHelper.ElementToString(xmlElement);
          }
          // The flag true sends this element's attributes to the horizontal alignment, wrap and
          // flip setters; the branch below passes false.
          ReadAttributes(xmlElement, color, true);
        }
        else if (local == "")
        {
          if (area != null)
          {
            area.TailEndXml = XmlHelper.ElementToString(xmlElement);
          }
          ReadAttributes(xmlElement, color, false);
        }
        else if (local == "lin")
        {
          if (area != null)
          {
            area.DashXml = XmlHelper.ElementToString(xmlElement);
          }
          text = ValueFormatter.GetAttribute(xmlElement, "ang");
          // An empty "ang" value chooses the alignment kind from the stored CompoundText; a
          // non-empty value is parsed as a direction; a null result changes neither.
          if (text == "")
          {
            if (area.CompoundText != null && area.CompoundText == "")
            {
              color.Alignment(AlignmentKind.Alternate);
            }
            else
            {
              color.Alignment(AlignmentKind.Standard);
            }
          }
          else if (text != null)
          {
            color.Direction(ValueFormatter.ParseDirection(text));
          }
        }
        else if (local == "")
        {
          if (area != null)
          {
            area.ExtensionXml = XmlHelper.ElementToString(xmlElement);
          }
        }
      }
    }

    /// <summary>
    /// A_2 selects which setter of each pair is used: true gives horizontal alignment, wrap and
    /// flip, and false gives vertical alignment, overflow and rotation. The same parser handles
    /// both members of each pair.
    /// </summary>
    private void ReadAttributes(System.Xml.XmlElement A_0, ShapeFormat A_1, bool A_2)
    {
      string local;
      string value;
      foreach (XmlAttribute attribute in A_0.Attributes)
      {
        local = attribute.LocalName;
        value = attribute.Value;
        // Attributes that match none of the names are ignored.
        if (local == "")
        {
          if (A_2)
          {
            A_1.HorizontalAlignment(ValueFormatter.ParseAlignment(value));
          }
          else
          {
            A_1.VerticalAlignment(ValueFormatter.ParseAlignment(value));
          }
        }
        else if (local == "")
        {
          if (A_2)
          {
            A_1.Wrap(ValueFormatter.ParseOverflow(value));
          }
          else
          {
            A_1.Overflow(ValueFormatter.ParseOverflow(value));
          }
        }
        else if (local == "")
        {
          if (A_2)
          {
            A_1.Flip(ValueFormatter.ParseRotation(value));
          }
          else
          {
            A_1.Rotation(ValueFormatter.ParseRotation(value));
          }
        }
      }
    }
#endregion
}
