/*
 * Writes chart line formatting and picture fills as DrawingML XML through an XmlWriter.
 * WriteBorder opens a line element for an XlsChartBorder and fills in its width, cap, fill or
 * color, dash, arrow ends and join, using WriteGradientFill, WriteColorElement,
 * WriteColorWithAlpha and WriteLineJoin for the parts it does not write itself. WriteBlipFill
 * first stores the image through the ChartContext and adds a relation under a new id to the given
 * collection. It then points a blip element at that id and adds tile or stretch settings. Point
 * values become EMUs by multiplying by 12700, and tile scales are multiplied by 1000.
 */
using System;

using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartXmlWriter
{
    /// <summary>
    /// Each pattern maps to a pair. Key is written as the preset dash value, and Key and Value
    /// together go to WriteColorElement. Both lookups below use the indexer directly, so any
    /// pattern that reaches them needs an entry or a KeyNotFoundException is thrown.
    /// </summary>
    private static Dictionary<ChartLinePatternType, KeyValuePair<string, string>>
                    PatternNames;

    #region Private Methods

    /// <summary>
    /// A null border writes nothing. A border otherwise always produces exactly one line element,
    /// which stays empty when the default format applies and hasValues is false. hasValue only
    /// matters for the None pattern.
    /// </summary>
    private static void WriteBorder(XmlWriter writer, XlsChartBorder border,
            bool isAutoTikc, IWorkbook doc, bool hasValues, bool hasValue)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (border == null)
            return;

        XlsChartBorder extBorder = border;
        writer.WriteStartElement(Consts.Line, Consts.Drawingml);

        // The element is closed at once, so only an empty line element is emitted.
        if (extBorder.UseDefaultFormat && !hasValues)
        {
            writer.WriteEndElement();
            return;
        }

        // A Weight of -1 means no width attribute is written unless a custom weight is set.
        int width = (short)extBorder.Weight;
        if (extBorder.CustomLineWeight > 0)
        {
            // A custom weight is in points and is truncated after conversion, for example 0.75
            // gives 9525 EMUs.
            int v = (int)(extBorder.CustomLineWeight * 12700);
            writer.WriteAttributeString(Consts.LineWidthAttribute,
                                            v.ToString());
        }
        else if (width != -1)
        {
            // Weight is shifted by one before conversion, so a Weight of 1 gives 25400 EMUs, or
            // two points.
            width = ((short)extBorder.Weight + 1) * 12700;
            if (width == 0)
                width = 12700;
            writer.WriteAttributeString(Consts.LineWidthAttribute,
                                            width.ToString());
        }

        // The string is copied unchanged into the Consts.Cap attribute.
        if (extBorder.CompoundLineType != null)
        {
            writer.WriteAttributeString(Consts.Cap,
                                            extBorder.CompoundLineType);
        }

        ChartLinePatternType pattern = extBorder.Pattern;

        // The gradient branch writes no solid color. A dash element is added only for patterns
        // other than None and Solid.
        if (extBorder.HasGradientFill)
        {
            // Gradient fill
            WriteGradientFill(writer, extBorder.Fill, doc);

            // Write dash
            if (pattern != ChartLinePatternType.None
                && pattern != ChartLinePatternType.Solid)
            {
                KeyValuePair<string, string> pair = PatternNames[pattern];

                writer.WriteStartElement(Consts.PresetDash, Consts.Drawingml);
                writer.WriteAttributeString(Consts.Val, pair.Key);
                writer.WriteEndElement();
            }
        }
        else if (pattern == ChartLinePatternType.None)
        {
            // With no pattern, the line is hidden unless hasValue is set. In that case it is
            // painted with the Window system color.
            if (!hasValue)
            {
                writer.WriteElementString(Consts.NoFill,
                        Consts.Drawingml, string.Empty);
            }
            else
            {
                writer.WriteStartElement(Consts.SolidFill, Consts.Drawingml);
                writer.WriteStartElement(Consts.SystemColor);
                writer.WriteAttributeString(Consts.Val, Consts.Window);
                // The fixed last color is written next to the system color value.
                writer.WriteAttributeString(Consts.LastColor, Consts.WindowColor);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
        else if (pattern != ChartLinePatternType.Solid)
        {
            // Write dash with color
            KeyValuePair<string, string> pair = PatternNames[pattern];

            // The pair supplies the element name and value that WriteColorElement uses for the
            // dashed line.
            string node = pair.Key;
            string val = pair.Value;

            // Alpha is the complement of transparency, so a Transparency of 0.25 is written as
            // 0.75.
            WriteColorElement(writer, extBorder.Color,
                        extBorder.UseDefaultLineColor, node, val,
                        doc, 1.0 - extBorder.Transparency);
        }
        else
        {
            // Write border
            WriteColorWithAlpha(writer, extBorder.Color,
                    extBorder.UseDefaultLineColor, doc,
                    1.0 - extBorder.Transparency);

            // Solid lines get an explicit solid preset dash after their color.
            writer.WriteStartElement(Consts.PresetDash, Consts.Drawingml);
            writer.WriteAttributeString(Consts.Val, Consts.Solid);
            writer.WriteEndElement();

            // Write head & tail
            if (extBorder.HeadEnd != null)
            {
                writer.WriteStartElement(Consts.HeadEnd, Consts.Drawingml);
                writer.WriteAttributeString(Consts.Type,
                                                extBorder.HeadEnd);
                writer.WriteEndElement();
            }

            // The tail end is left out whenever IsUserTaiend is true, even if TailEnd has a value.
            if (extBorder.TailEnd != null && !extBorder.IsUserTaiend)
            {
                writer.WriteStartElement(Consts.TailEnd, Consts.Drawingml);
                writer.WriteAttributeString(Consts.Type,
                                                extBorder.TailEnd);
                writer.WriteEndElement();
            }
        }

        // The join comes last inside the element, after fill, dash and ends, on every path that
        // did not return early.
        WriteLineJoin(writer, extBorder.JoinType);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Only Round, Bevel and Mitter produce an empty join element. Any other value writes nothing.
    /// </summary>
    private static void WriteLineJoin(XmlWriter writer,
                                    MellaRio.XLSXBorderJoinType ins)
    {
        string element = null;

        if (writer == null)
            throw new ArgumentNullException("writer");

        switch (ins)
        {
            case XLSXBorderJoinType.Round:
                element = Consts.Round;
                break;
            case XLSXBorderJoinType.Bevel:
                element = Consts.Bevel;
                break;
            case XLSXBorderJoinType.Mitter:
                element = Consts.Miter;
                break;
            default:
                break;
        }

        if (element != null)
        {
            writer.WriteElementString(element, Consts.Drawingml, string.Empty);
        }
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Every argument except fill must be non-null. A fill that is not an XlsShapeFill yields a
    /// blip with no tile or stretch child.
    /// </summary>
    internal static void WriteBlipFill(XmlWriter writer, Image image,
            ChartContext packageSerializer,
            RelationsCollection collection, IShapeFill fill)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (image == null)
            throw new ArgumentNullException("image");

        if (packageSerializer == null)
            throw new ArgumentNullException("packageSerializer");

        if (collection == null)
            throw new ArgumentNullException("collection");

        // Each call adds the image and a new relation, so writing the same image twice creates two
        // relations.
        String embedPath = packageSerializer.AddImage(image, null);
        string id = collection.GenerateRelationId();
        // The leading slash makes the part path absolute within the package.
        collection[id] = new RelationEntry('/' + embedPath,
                                        Consts.RelationshipImage);

        writer.WriteStartElement(Consts.BlipFill, Consts.Drawingml);

        writer.WriteStartElement(Consts.Blip, Consts.Drawingml);
        // The embed attribute goes in the relationship namespace and carries the id just
        // generated.
        writer.WriteAttributeString(Consts.Embed, Consts.Relationship, id);
        writer.WriteEndElement();

        XlsShapeFill shapeFill = fill as XlsShapeFill;

        if (shapeFill != null)
        {
            // Tiling takes precedence when Tile is set and a PicTile exists. Otherwise stretch is
            // written only when PicStretch is present.
            if (shapeFill.Tile && shapeFill.PicTile != null)
                WriteTile(writer, shapeFill.PicTile);
            else
                if (shapeFill.PicStretch != null)
                    WritePictureStretch(writer, shapeFill.PicStretch);
        }

        writer.WriteEndElement();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Offsets and scales are written only when non-zero. Flip and align are always written.
    /// </summary>
    private static void WriteTile(XmlWriter writer, PicTile tile)
    {
        String val = null;

        writer.WriteStartElement(Consts.Tile, Consts.Drawingml);

        if (tile.OffsetX != 0)
        {
            // The cast applies before the multiplication, so an OffsetX of 1.5 becomes 1 and is
            // written as 12700.
            int v = (int)tile.OffsetX * 12700;
            writer.WriteAttributeString(Consts.OffsetX,
                v.ToString(CultureInfo.InvariantCulture));
        }

        if (tile.OffsetY != 0)
        {
            int v = (int)tile.OffsetY * 12700;
            writer.WriteAttributeString(Consts.OffsetY,
                v.ToString(CultureInfo.InvariantCulture));
        }

        if (tile.ScaleX != 0)
        {
            // A ScaleX of 100 is written as 100000.
            int v = (int)tile.ScaleX * 1000;
            writer.WriteAttributeString(Consts.ScaleX,
                v.ToString(CultureInfo.InvariantCulture));
        }

        if (tile.ScaleY != 0)
        {
            int v = (int)tile.ScaleY * 1000;
            writer.WriteAttributeString(Consts.ScaleY,
                v.ToString(CultureInfo.InvariantCulture));
        }

        val = string.Empty;

        // None and any unlisted mode both write Consts.None.
        switch (tile.TileFlipMode)
        {
            case TileFlipMode.Horizonal:
                val = Consts.X;
                break;
            case TileFlipMode.Vertical:
                val = Consts.Y;
                break;
            case TileFlipMode.Both:
                val = Consts.XY;
                break;
            case TileFlipMode.None:
            default:
                val = Consts.None;
                break;
        }

        writer.WriteAttributeString(Consts.Flip, val);

        val = string.Empty;

        // Any alignment not listed here, including an unset one, falls back to
        // Consts.DefaultAlignment.
        switch (tile.RectAlignmentType)
        {
            case RectAlignmentType.Bottom:
                val = Consts.B;
                break;
            case RectAlignmentType.BottomLeft:
                val = Consts.BL;
                break;
            case RectAlignmentType.BottomRight:
                val = Consts.BR;
                break;
            case RectAlignmentType.Center:
                val = Consts.C;
                break;
            case RectAlignmentType.Left:
                val = Consts.L;
                break;
            case RectAlignmentType.Right:
                val = Consts.R;
                break;
            case RectAlignmentType.Top:
                val = Consts.T;
                break;
            case RectAlignmentType.TopLeft:
                val = Consts.TL;
                break;
            case RectAlignmentType.TopRight:
                val = Consts.TR;
                break;
            default:
                val = Consts.DefaultAlignment;
                break;
        }

        writer.WriteAttributeString(Consts.Align, val);
        writer.WriteEndElement();
    }

    #endregion
}
