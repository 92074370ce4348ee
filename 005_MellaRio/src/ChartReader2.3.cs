internal partial class ChartReader2
{
  /// <summary>
  /// Lookup from alignment attribute text to codes 0 through 8, which the switch in ReadPicTile
  /// turns into RectAlignmentType values; it stays null until the first alignment attribute is
  /// read, then is built once and reused by every later call.
  /// </summary>
  private static System.Collections.Generic.Dictionary<string, int> rectAlignmentNames;

  public static void ReadShapeFill(System.Xml.XmlReader reader, MellaRio.Core.IShapeFill fill, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, ChartContext chartData)
  {
    if (reader == null)
    {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 0));
    }
    if (fill == null)
    {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 0));
    }
    if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 0))
    {
      throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 0));
    }
    // The reader must sit on the expected start element; this Read moves to its first child, the
    // loop stops at the element's own end tag, and the final Read steps past that tag so the
    // caller resumes at the next sibling.
    reader.Read();
    // shapeFill is null when fill is some other IShapeFill; the tile and stretch branches then
    // skip their element instead of reading it.
    MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill shapeFill = fill as MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill;
    while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
    {
      // Text, whitespace and other non-element nodes between children are skipped whole, so only
      // elements reach the name checks.
      if (reader.NodeType != System.Xml.XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      string localName = reader.LocalName;
      if (localName == null)
      {
        reader.Skip();
      }
      else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 0))
      {
        // The relationship id is looked up by local name and namespace; if the attribute is
        // missing, no picture is loaded and the element is just skipped.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 0)))
        {
          string relationId = reader.Value;
          Relation relation = relations[relationId];
          // ItemPath is cut back by two segments before the relation target is joined to it, e.g.
          // "a/b/c/d.xml" becomes "a/b/c", then "a/b". ItemPath must hold at least two '/'
          // characters, because with fewer LastIndexOf gives -1 and Substring throws
          // ArgumentOutOfRangeException.
          string path = relations.ItemPath;
          int index = path.LastIndexOf('/');
          path = path.Substring(0, index);
          index = path.LastIndexOf('/');
          path = path.Substring(0, index);
          path = ChartContext.CombinePath(path, relation.GetTarget());
          // The image comes from the chart context using the combined package path and is handed
          // to the fill as a custom picture.
          System.Drawing.Image image = chartData.LoadImage(path);
          fill.CustomPicture(image, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 0));
        }
        // The reader is still on the attribute node, so it has to return to the element before
        // Skip can consume the whole element with its children.
        reader.MoveToElement();
        reader.Skip();
      }
      else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 0))
      {
        // The Tile flag is set on a ChartShapeFill even when fill is not an XlsShapeFill and the
        // tile settings themselves are skipped.
        ChartShapeFill chartFill = fill as ChartShapeFill;
        if (chartFill != null)
        {
          chartFill.Tile = true;
        }
        if (shapeFill == null)
        {
          reader.Skip();
        }
        else
        {
          MellaRio.Core.Spreadsheet.Shapes.PicTile picTile;
          // ReadPicTile ends with Skip, so on return the reader is already past this element and
          // the loop can test the next node directly.
          ReadPicTile(reader, out picTile);
          shapeFill.PicTile = picTile;
        }
      }
      else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 0))
      {
        if (shapeFill == null)
        {
          reader.Skip();
        }
        else
        {
          MellaRio.Core.Spreadsheet.Shapes.PicStretch picStretch;
          ReadPicStretch(reader, out picStretch);
          shapeFill.PicStretch = picStretch;
        }
      }
      else
      {
        reader.Skip();
      }
    }
    reader.Read();
  }

  private static void ReadPicStretch(System.Xml.XmlReader reader, out MellaRio.Core.Spreadsheet.Shapes.PicStretch picStretch)
  {
    picStretch = new MellaRio.Core.Spreadsheet.Shapes.PicStretch();
    // A self-closing element has no children or end tag, so the default PicStretch is kept and
    // Skip alone moves past it; ReadEndElement below would fail on it.
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }
    reader.Read();
    while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
    {
      // MoveToContent skips whitespace and comments so the node-type test sees the next element or
      // the closing tag.
      reader.MoveToContent();
      if (reader.NodeType != System.Xml.XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 6))
      {
        // A missing attribute gives null and leaves that side of picStretch at its default value.
        string left = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 6));
        string top = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 6));
        string right = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 6));
        string bottom = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 6));
        // The four attribute strings are already held in locals, so the reader can move past the
        // child before they are parsed.
        reader.Skip();
        if (left != null)
        {
          // Integer division truncates toward zero: "50000" gives 50, "1999" gives 1, "-1500"
          // gives -1. Text that is not an integer makes int.Parse throw FormatException, and
          // values outside int range throw OverflowException.
          picStretch.Left = int.Parse(left, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture) / 1000;
        }
        if (top != null)
        {
          picStretch.Top = int.Parse(top, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture) / 1000;
        }
        if (right != null)
        {
          picStretch.Right = int.Parse(right, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture) / 1000;
        }
        if (bottom != null)
        {
          picStretch.Bottom = int.Parse(bottom, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture) / 1000;
        }
      }
      else
      {
        reader.Skip();
      }
    }
    // Consumes the closing tag of the element; the loop above has already stopped on it.
    reader.ReadEndElement();
  }

  private static void ReadPicTile(System.Xml.XmlReader reader, out MellaRio.Core.Spreadsheet.Shapes.PicTile picTile)
  {
    picTile = new MellaRio.Core.Spreadsheet.Shapes.PicTile();
    // The tile settings are read only from attributes, one at a time with MoveToNextAttribute; any
    // child content is dropped by the Skip at the end.
    if (reader.HasAttributes)
    {
      while (reader.MoveToNextAttribute())
      {
        if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 15))
        {
          // Offsets are divided by 12700.0, so "25400" gives 2.0 and "6350" gives 0.5; scales
          // below are divided by 1000.0, so "50000" gives 50.0.
          picTile.OffsetX = double.Parse(reader.Value, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture) / 12700.0;
        }
        else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 15))
        {
          picTile.OffsetY = double.Parse(reader.Value, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture) / 12700.0;
        }
        else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 15))
        {
          picTile.ScaleX = double.Parse(reader.Value, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture) / 1000.0;
        }
        else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 15))
        {
          picTile.ScaleY = double.Parse(reader.Value, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture) / 1000.0;
        }
        else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 15))
        {
          // Three recognised values select Horizonal, Vertical or Both; any other value leaves
          // TileFlipMode at None.
          string flip = reader.Value;
          if (flip == null)
          {
            picTile.TileFlipMode = MellaRio.Core.Spreadsheet.Shapes.TileFlipMode.None;
          }
          else if (flip == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 15))
          {
            picTile.TileFlipMode = MellaRio.Core.Spreadsheet.Shapes.TileFlipMode.Horizonal;
          }
          else if (flip == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 15))
          {
            picTile.TileFlipMode = MellaRio.Core.Spreadsheet.Shapes.TileFlipMode.Vertical;
          }
          else if (flip == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 15))
          {
            picTile.TileFlipMode = MellaRio.Core.Spreadsheet.Shapes.TileFlipMode.Both;
          }
          else
          {
            picTile.TileFlipMode = MellaRio.Core.Spreadsheet.Shapes.TileFlipMode.None;
          }
        }
        else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 15))
        {
          // A missing or unrecognised alignment falls back to Top; continue moves on to the next
          // attribute.
          string alignment = reader.Value;
          if (alignment == null)
          {
            picTile.RectAlignmentType = MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.Top;
            continue;
          }
          if (rectAlignmentNames == null)
          {
            System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(9);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 15), 0);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 15), 1);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 15), 2);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 15), 3);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 15), 4);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 15), 5);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 15), 6);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 15), 7);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 15), 8);
            rectAlignmentNames = dictionary;
          }
          int value;
          if (!rectAlignmentNames.TryGetValue(alignment, out value))
          {
            picTile.RectAlignmentType = MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.Top;
            continue;
          }
          // Codes run 0 to 8 in the dictionary order above: Bottom, BottomLeft, BottomRight,
          // Center, Left, Right, Top, TopLeft, TopRight.
          switch (value)
          {
            case 0:
              picTile.RectAlignmentType = MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.Bottom;
              break;
            case 1:
              picTile.RectAlignmentType = MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.BottomLeft;
              break;
            case 2:
              picTile.RectAlignmentType = MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.BottomRight;
              break;
            case 3:
              picTile.RectAlignmentType = MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.Center;
              break;
            case 4:
              picTile.RectAlignmentType = MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.Left;
              break;
            case 5:
              picTile.RectAlignmentType = MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.Right;
              break;
            case 6:
              picTile.RectAlignmentType = MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.Top;
              break;
            case 7:
              picTile.RectAlignmentType = MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.TopLeft;
              break;
            case 8:
              picTile.RectAlignmentType = MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.TopRight;
              break;
            default:
              picTile.RectAlignmentType = MellaRio.Core.Spreadsheet.Shapes.RectAlignmentType.Top;
              break;
          }
        }
      }
      // Returns from the last attribute to the element node, so the Skip below consumes the whole
      // element, not just an attribute.
      reader.MoveToElement();
    }
    // Moves past the element and any children it has, leaving the reader on the next sibling for
    // the caller's loop.
    reader.Skip();
  }

  private static void ReadShapeProperties(System.Xml.XmlReader reader, IChartTextArea2 textArea, ReadContext context, float? fontSize)
  {
    if (reader == null)
    {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 4));
    }
    if (textArea == null)
    {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 4));
    }
    if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 4))
    {
      throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 4));
    }
    // As in ReadShapeFill, Read steps into the children and the final Read after the loop steps
    // past the closing tag; each helper called from the loop must leave the reader past its own
    // element, or the loop would stall or read the wrong nodes.
    reader.Read();
    while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
    {
      if (reader.NodeType != System.Xml.XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      string localName = reader.LocalName;
      if (localName == null)
      {
        reader.Skip();
      }
      else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 4))
      {
        // The font size passed in by the caller goes on to the text body reader with the read
        // context unchanged.
        ReadTextBody(reader, textArea, context, fontSize);
      }
      else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 4))
      {
        ReadChartText(reader, textArea);
      }
      else
      {
        reader.Skip();
      }
    }
    reader.Read();
  }

  /// <summary>
  /// Only one child name is acted on: its text becomes textArea.Text, and every other child is
  /// skipped.
  /// </summary>
  private static void ReadChartText(System.Xml.XmlReader reader, IChartTextArea2 textArea)
  {
    if (reader == null)
    {
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 8));
    }
    if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 8))
    {
      throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 8));
    }
    reader.Read();
    while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
    {
      if (reader.NodeType != System.Xml.XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      string localName = reader.LocalName;
      if (localName != null && localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 8))
      {
        // The two concrete text-area types get their formula flag set before the text is stored,
        // so the text is treated as a formula; other IChartTextArea2 implementations just receive
        // the text.
        if (textArea is MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea)
        {
          (textArea as MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea).IsFormula = true;
        }
        else if (textArea is MellaRio.Core.Spreadsheet.Charts.XlsChartDataLabels)
        {
          (textArea as MellaRio.Core.Spreadsheet.Charts.XlsChartDataLabels).HasFormula = true;
        }
        // ReadElementContentAsString returns the element's text and moves past its end tag, so the
        // loop continues at the next sibling without a Skip.
        textArea.Text = reader.ReadElementContentAsString();
      }
      else
      {
        reader.Skip();
      }
    }
    // Steps past the closing tag so ReadShapeProperties' loop continues with the next sibling.
    reader.Read();
  }
}
