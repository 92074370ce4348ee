/*
 * Writes chart formatting as XML: colors, line borders, join types and image fills. WriteBorder is
 * the main path. It opens an element and writes width and compound attributes. It then picks one
 * branch by gradient fill and line pattern, handing off to the color and gradient writers, and
 * ends with the join type. ChartLinePatternLookup must hold every pattern that reaches the dashed
 * branches. WriteImageFill saves the image through the chart context and adds a new relation,
 * whose id the written element refers to.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using MellaRio.ChartShape;
using MellaRio.Core;
using MellaRio.Core.Collections;
using MellaRio.Core.Exceptions;
using MellaRio.Core.License;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.Forms;
using MellaRio.Core.Spreadsheet.HtmlToXls;
using MellaRio.Core.Spreadsheet.Prst;
using MellaRio.Core.Spreadsheet.QueryTables;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Tables;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlSerialization.Data;
using MellaRio.Formulas.PtgStructures.Operands;
using MellaRio.Graphics.Auto;
using MellaRio.Graphics;
using Spire;
using MellaRio;

internal partial class ChartXmlSerializer {
    /// <summary>
    /// Maps a line pattern to a pair of strings. WriteBorder reads it by indexer, so a pattern with
    /// no entry throws KeyNotFoundException.
    /// </summary>
    private static System.Collections.Generic.Dictionary<MellaRio.ChartLinePatternType, System.Collections.Generic.KeyValuePair<string, string>> ChartLinePatternLookup;

    /// <summary>
    /// Writes one element holding either a named color or a numeric RGB value. In the numeric
    /// branch the stored color is used only when it differs from the empty default.
    /// </summary>
    public static void WriteColor(System.Xml.XmlWriter writer, ChartColorSource color, string elementName)
    {
      if (writer == null)
        throw new System.ArgumentNullException("");
      writer.WriteStartElement(elementName, "");
      if (elementName == "" || elementName == "")
      {
        writer.WriteAttributeString("", color.GetColorName());
      }
      else
      {
        System.Drawing.Color rgbColor = ChartColorDefaults.EmptyColor;
        if (color.GetColor() != ChartColorDefaults.EmptyColor)
          rgbColor = color.GetColor();
        // Masking with 0xFFFFFF drops the alpha byte, so ARGB 0x80FF0000 becomes 0xFF0000.
        int rgb = rgbColor.ToArgb() & 0xFFFFFF;
        writer.WriteAttributeString("", rgb.ToString(""));
      }
      writer.WriteEndElement();
    }

    private static void WriteBorder(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartBorder border, bool isDefaultLine, MellaRio.Core.IWorkbook book, bool serializeDefaultFormat)
    {
      if (writer == null)
        throw new System.ArgumentNullException("");
      if (border == null)
        return;
      writer.WriteStartElement("", "");
      // A border on default formatting, when defaults are not requested, still gets its element,
      // but it is left empty.
      if (border.UseDefaultFormat && !serializeDefaultFormat)
      {
        writer.WriteEndElement();
        return;
      }
      int weigth = (int) border.Weight;
      if (border.CustomLineWeight > 0f)
      {
        // Converts the custom weight in points at 12700 per point, so 1.5 gives 19050. The int
        // cast truncates any fraction.
        int num = (int) (border.CustomLineWeight * 12700f);
        writer.WriteAttributeString("", num.ToString());
      }
      else if (weigth != -1)
      {
        // Shifts the enum weight by one before scaling, so value 0 gives 12700 and value 1 gives
        // 25400.
        weigth = (weigth + 1) * 12700;
        if (weigth == 0)
          weigth = 12700;
        writer.WriteAttributeString("", weigth.ToString());
      }
      if (border.CompoundLineType != null)
        writer.WriteAttributeString("", border.CompoundLineType);
      MellaRio.ChartLinePatternType pattern = border.Pattern;
      // A gradient fill wins over a plain color. A dash element is added only when the pattern is
      // neither None nor Solid.
      if (border.HasGradientFill)
      {
        WriteGradientFill(writer, (MellaRio.Core.IShapeFill) border.Fill, book);
        if ((pattern != MellaRio.ChartLinePatternType.None) && (pattern != MellaRio.ChartLinePatternType.Solid))
        {
          KeyValuePair<string, string> keyValuePair = ChartLinePatternLookup[pattern];
          writer.WriteStartElement("", "");
          writer.WriteAttributeString("", keyValuePair.Key);
          writer.WriteEndElement();
        }
      }
      else if (pattern == MellaRio.ChartLinePatternType.None)
      {
        // A None pattern writes an empty element in place of any color.
        writer.WriteElementString("", "", string.Empty);
      }
      else if (pattern != MellaRio.ChartLinePatternType.Solid)
      {
        KeyValuePair<string, string> keyValuePair = ChartLinePatternLookup[pattern];
        // Passes opacity as one minus transparency, so a transparency of 0.25 gives 0.75.
        WriteColorWithTintAndName(writer, border.Color, border.UseDefaultLineColor, keyValuePair.Key, keyValuePair.Value, book, 1.0 - border.Transparency);
      }
      else
      {
        WriteOColorWithTint(writer, (MellaRio.OColor) border.Color, border.UseDefaultLineColor, book, 1.0 - border.Transparency);
        writer.WriteStartElement("", "");
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        // Head and tail ends are written only in the solid branch. The tail end also needs
        // IsUserTaiend to be false.
        if (border.HeadEnd != null)
        {
          writer.WriteStartElement("", "");
          writer.WriteAttributeString("", border.HeadEnd);
          writer.WriteEndElement();
        }
        if (border.TailEnd != null && !border.IsUserTaiend)
        {
          writer.WriteStartElement("", "");
          writer.WriteAttributeString("", border.TailEnd);
          writer.WriteEndElement();
        }
      }
      // The join type comes after the fill in every branch, so it is skipped only by the early
      // default-format return.
      WriteJoinType(writer, border.JoinType);
      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes an empty element named after the join type. Values outside the three handled cases
    /// write nothing.
    /// </summary>
    private static void WriteJoinType(System.Xml.XmlWriter writer, MellaRio.XLSXBorderJoinType joinType)
    {
      if (writer == null)
        throw new System.ArgumentNullException("");
      string str = (string) null;
      switch (joinType)
      {
        case MellaRio.XLSXBorderJoinType.Round:
          str = "";
          break;
        case MellaRio.XLSXBorderJoinType.Bevel:
          str = "";
          break;
        case MellaRio.XLSXBorderJoinType.Mitter:
          str = "";
          break;
      }
      if (str == null)
        return;
      writer.WriteElementString(str, "", string.Empty);
    }

    private static void WriteImageFill(System.Xml.XmlWriter writer, System.Drawing.Image image, ChartContext data, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, MellaRio.Core.IShapeFill fill)
    {
      if (writer == null)
        throw new System.ArgumentNullException("");
      if (image == null)
        throw new System.ArgumentNullException("");
      if (data == null)
        throw new System.ArgumentNullException("");
      if (relations == null)
        throw new System.ArgumentNullException("");
      // The image is saved first so its file name, prefixed with '/', can be the target of the new
      // relation.
      string fileName = data.SaveImage(image, (string) null);
      string str = relations.GenerateRelationId();
      relations[str] = new Relation('/' + fileName, "");
      writer.WriteStartElement("", "");
      writer.WriteStartElement("", "");
      writer.WriteAttributeString("", "", str);
      writer.WriteEndElement();
      // Tiling is chosen when Tile is set and PicTile exists. Otherwise stretch is used if
      // present. Fills of any other type get neither.
      MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill xlsShapeFill = fill as MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill;
      if (xlsShapeFill != null)
      {
        if (xlsShapeFill.Tile && xlsShapeFill.PicTile != null)
          WritePicTile(writer, xlsShapeFill.PicTile);
        else if (xlsShapeFill.PicStretch != null)
          WritePicStretch(writer, xlsShapeFill.PicStretch);
      }
      writer.WriteEndElement();
    }
}
