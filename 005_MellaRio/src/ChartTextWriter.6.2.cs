/*
 * Serializes chart line borders and picture fills as XML through an XmlWriter. WriteLineBorder
 * emits one outer element per border and, unless the border keeps its default format, fills it
 * with a width, a fill choice (gradient, none, solid or pattern), optional arrow ends and a join
 * type from WriteJoinType. WriteBlipFill saves the image through the serializer, registers a new
 * package relationship for it and writes a reference to that id. WritePicTile then adds tiling
 * attributes. The static patternNames map supplies the strings that each pattern type contributes
 * to the output.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MellaRio.Core;
using MellaRio;
using System.Xml;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartTextWriter
{
    /// <summary>
    /// Maps each line pattern to a pair: the key is written as an attribute value, and the value is
    /// passed on to WriteColorElement. A pattern missing from the map makes the indexer throw
    /// KeyNotFoundException.
    /// </summary>
    private static Dictionary<ChartLinePatternType, KeyValuePair<string, string>> patternNames;

    /// <summary>
    /// A null border writes nothing at all, while a null writer throws. Otherwise the outer element
    /// is always opened and closed, and its content is written only when the border does not use
    /// the default format or writeDefault forces it.
    /// </summary>
    private static void WriteLineBorder(XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartBorder border, bool isDefault, IWorkbook workbook, bool writeDefault, bool isExtendedNoFill)
    {
        MellaRio.Core.Spreadsheet.Charts.XlsChartBorder lineBorder;
        int lineWidth;
        ChartLinePatternType xlChartLinePatternType;

        if (writer == null)
        {
            throw new ArgumentNullException("");
        }

        if (border == null)
        {
            return;
        }

        lineBorder = border;

        writer.WriteStartElement("", "");

        if (!lineBorder.UseDefaultFormat || writeDefault)
        {
            lineWidth = (short)lineBorder.Weight;

            //12700 x Line width in points
            if (lineBorder.CustomLineWeight > 0)
            {
                int customWidth = (int)(lineBorder.CustomLineWeight * 12700);
                writer.WriteAttributeString("", customWidth.ToString());
            }
            else if (lineWidth != -1)
            {
                lineWidth = ((short)lineBorder.Weight + 1) * 12700;

                if (lineWidth == 0)
                {
                    lineWidth = 12700;
                }

                writer.WriteAttributeString("", lineWidth.ToString());
            }

            if (lineBorder.CompoundLineType != null)
            {
                writer.WriteAttributeString("", lineBorder.CompoundLineType);
            }

            xlChartLinePatternType = lineBorder.Pattern;

            // The fill branches are exclusive and are tested in order: gradient, then no fill,
            // then pattern value 0, then any other pattern looked up in patternNames.
            if (lineBorder.HasGradientFill)
            {
                WriteGradientFill(writer, lineBorder.Fill, workbook);

                // With a gradient, a pattern other than None or 0 adds one extra element that
                // carries the pattern's key.
                if (xlChartLinePatternType != ChartLinePatternType.None && (int)xlChartLinePatternType != 0)
                {
                    KeyValuePair<string, string> keyValuePair = patternNames[xlChartLinePatternType];
                    string key = keyValuePair.Key;

                    writer.WriteStartElement("", "");
                    writer.WriteAttributeString("", key);
                    writer.WriteEndElement();
                }
            }
            else if (xlChartLinePatternType == ChartLinePatternType.None)
            {
                // The extended form writes a nested element with two attributes in place of the
                // single empty element written otherwise.
                if (isExtendedNoFill)
                {
                    writer.WriteStartElement("", "");
                    writer.WriteStartElement("");
                    writer.WriteAttributeString("", "");
                    writer.WriteAttributeString("", "");
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                else
                {
                    writer.WriteElementString("", "", String.Empty);
                }
            }
            else if ((int)xlChartLinePatternType == 0)
            {
                // Opacity is passed as 1 minus Transparency, so a Transparency of 0.25 is written
                // as 0.75.
                WriteColorOrTheme(writer, (OColor)lineBorder.Color, lineBorder.UseDefaultLineColor, workbook, 1 - lineBorder.Transparency);

                writer.WriteStartElement("", "");
                writer.WriteAttributeString("", "");
                writer.WriteEndElement();

                // Head and tail ends are written only on this solid-color path, and each is
                // written only when its string is present.
                if (lineBorder.HeadEnd != null)
                {
                    writer.WriteStartElement("", "");
                    writer.WriteAttributeString("", lineBorder.HeadEnd);
                    writer.WriteEndElement();
                }

                // The tail end is also skipped when IsUserTaiend is set, even if TailEnd has a
                // value.
                if (lineBorder.TailEnd != null && !lineBorder.IsUserTaiend)
                {
                    writer.WriteStartElement("", "");
                    writer.WriteAttributeString("", lineBorder.TailEnd);
                    writer.WriteEndElement();
                }
            }
            else
            {
                KeyValuePair<string, string> keyValuePair = patternNames[xlChartLinePatternType];
                string key = keyValuePair.Key;
                string value = keyValuePair.Value;

                WriteColorElement(writer, lineBorder.Color, lineBorder.UseDefaultLineColor, key, value, workbook, 1 - lineBorder.Transparency);
            }

            // The join type comes after the fill and end elements, inside the outer element.
            WriteJoinType(writer, lineBorder.JoinType);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Only Round, Bevel and Mitter produce an element. Any other join type leaves value null, so
    /// nothing is written.
    /// </summary>
    private static void WriteJoinType(XmlWriter writer, XLSXBorderJoinType joinType)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }

        string value = null;

        switch (joinType)
        {
            case XLSXBorderJoinType.Round:
                {
                    value = "";
                    break;
                }
            case XLSXBorderJoinType.Bevel:
                {
                    value = "";
                    break;
                }
            case XLSXBorderJoinType.Mitter:
                {
                    value = "";
                    break;
                }
        }

        if (value != null)
        {
            // The chosen string is used as the element's local name, and the element is empty.
            writer.WriteElementString(value, "", string.Empty);
        }
    }

    /// <summary>
    /// The writer, image, serializer and relations must be non-null or an ArgumentNullException is
    /// thrown. Fill may be null, in which case only the image reference is written.
    /// </summary>
    internal static void WriteBlipFill(XmlWriter writer, Image image, WorkbookSerializer serializer, RelationsCollection relations, IShapeFill fill)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }

        XlsShapeFill xlsShapeFill;
        string value;
        string value2;

        if (image == null)
        {
            throw new ArgumentNullException("");
        }

        if (serializer == null)
        {
            throw new ArgumentNullException("");
        }

        if (relations == null)
        {
            throw new ArgumentNullException("");
        }

        // SaveImage returns the stored image path. A fresh relation id is then generated and
        // mapped to that path with a leading slash, so the id written below resolves to the saved
        // image.
        value = serializer.SaveImage(image, null);
        value2 = relations.GenerateRelationId();
        relations[value2] = new PackageRelationship('/' + value, "");

        writer.WriteStartElement("", "");
        writer.WriteStartElement("", "");
        writer.WriteAttributeString("", "", value2);
        writer.WriteEndElement();

        // Tiling and stretching apply only to an XlsShapeFill. Any other IShapeFill implementation
        // gets just the image reference.
        xlsShapeFill = (fill as XlsShapeFill);
        if (xlsShapeFill != null)
        {
            // Tile settings need both the Tile flag and a non-null PicTile. Stretch is checked
            // separately, so both can be written, with the tile first.
            if (xlsShapeFill.Tile && xlsShapeFill.PicTile != null)
            {
                WritePicTile((writer), xlsShapeFill.PicTile);
            }
            if (xlsShapeFill.PicStretch != null)
            {
                WriteStretchFillRect((writer), xlsShapeFill.PicStretch);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Offsets and scales equal to zero are omitted. The flip mode and alignment attributes are
    /// always written.
    /// </summary>
    private static void WritePicTile(XmlWriter writer, PicTile tile)
    {
        TileFlipMode tileFlipMode;
        RectAlignmentType rectAlignmentType;

        writer.WriteStartElement("", "");

        if (tile.OffsetX != 0)
        {
            // The offset is cast to int before it is multiplied by 12700, so an OffsetX of 2 is
            // written as 25400.
            writer.WriteAttributeString("", ((int)tile.OffsetX * 12700).ToString(CultureInfo.InvariantCulture));
        }

        if (tile.OffsetY != 0)
        {
            writer.WriteAttributeString("", ((int)tile.OffsetY * 12700).ToString(CultureInfo.InvariantCulture));
        }

        if (tile.ScaleX != 0)
        {
            // The scale is cast to int and multiplied by 1000, so a ScaleX of 50 is written as
            // 50000.
            writer.WriteAttributeString("", ((int)tile.ScaleX * 1000).ToString(CultureInfo.InvariantCulture));
        }

        if (tile.ScaleY != 0)
        {
            writer.WriteAttributeString("", ((int)tile.ScaleY * 1000).ToString(CultureInfo.InvariantCulture));
        }

        string value = string.Empty;
        tileFlipMode = tile.TileFlipMode;

        switch (tileFlipMode)
        {
            // Unlisted flip modes fall through to the same value as None.
            case TileFlipMode.None:
            default:
                {
                    value = "";
                    break;
                }
            case TileFlipMode.Horizonal:
                {
                    value = "";
                    break;
                }
            case TileFlipMode.Vertical:
                {
                    value = "";
                    break;
                }
            case TileFlipMode.Both:
                {
                    value = "";
                    break;
                }
        }

        writer.WriteAttributeString("", value);

        string value2 = string.Empty;
        rectAlignmentType = tile.RectAlignmentType;
        switch (rectAlignmentType)
        {
            case RectAlignmentType.TopLeft:
                {
                    value2 = "";
                    break;
                }
            case RectAlignmentType.Top:
                {
                    value2 = "";
                    break;
                }
            case RectAlignmentType.TopRight:
                {
                    value2 = "";
                    break;
                }
            case RectAlignmentType.Left:
                {
                    value2 = "";
                    break;
                }
            case RectAlignmentType.Center:
                {
                    value2 = "";
                    break;
                }
            case RectAlignmentType.Right:
                {
                    value2 = "";
                    break;
                }
            case RectAlignmentType.BottomLeft:
                {
                    value2 = "";
                    break;
                }
            case RectAlignmentType.Bottom:
                {
                    value2 = "";
                    break;
                }
            case RectAlignmentType.BottomRight:
                {
                    value2 = "";
                    break;
                }
            // Any alignment outside the nine listed cases takes this default value.
            default:
                {
                    value2 = "";
                    break;
                }
        }

        writer.WriteAttributeString("", value2);

        writer.WriteEndElement();
    }
}
