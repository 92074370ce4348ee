/*
 * Writes DrawingML fragments for chart shapes: line join elements, picture fills, tile and stretch
 * settings, texture fills and gradient fills. Picture output is the central path: WritePictureFill
 * stores the image through chartData, adds a relationship entry and writes a blipFill whose blip
 * points at that entry, then adds at most one tile or stretch child. WriteTextureFill turns a
 * built-in or user texture into an Image and hands it to WritePictureFill, so every texture fill
 * also adds an entry to the shared RelationsCollection. WriteGradientFill chooses between the
 * current and the preserved stop list and hands the result to GradientStopsWriter.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartTextWriter
{
    /// <summary>
    /// Maps the join type to the name of an empty element, so Bevel produces an empty "bevel"
    /// element in the DrawingML main namespace. A null writer throws before the mapping runs.
    /// </summary>
    static void WriteBorderJoin(XmlWriter writer, XLSXBorderJoinType joinType)
    {
        string joinName = default(string);

        if (writer == (XmlWriter)null)
        {
            throw new ArgumentNullException("writer");
        }
        joinName = null;

        switch (joinType)
        {
            case XLSXBorderJoinType.Round:
                joinName = "round";
                break;
            case XLSXBorderJoinType.Bevel:
                joinName = "bevel";
                break;
            case XLSXBorderJoinType.Mitter:
                joinName = "miter";
                break;
            default:
                break;
        }
        // Join types outside the three mapped cases write nothing at all, not even an empty
        // placeholder.
        if (joinName == null)
        {
            return;
        }
        writer.WriteElementString(joinName, "http://schemas.openxmlformats.org/drawingml/2006/main", string.Empty);
    }


    /// <summary>
    /// Requires non-null writer, image, chartData and relations, each checked before anything is
    /// written. The fill argument may be null or of any type, and then only the blip is written
    /// inside blipFill.
    /// </summary>
    internal static void WritePictureFill(XmlWriter writer, Image image, WorkbookSerializer chartData, RelationsCollection relations, IShapeFill fill)
    {
        XlsShapeFill shapeFill = default(XlsShapeFill);
        string fileName = default(string);
        string relationId = default(string);

        if (writer == (XmlWriter)null)
        {
            throw new ArgumentNullException("writer");
        }
        if (image == (Image)null)
        {
            throw new ArgumentNullException("image");
        }
        if (chartData == (WorkbookSerializer)null)
        {
            throw new ArgumentNullException("currentSheet");
        }
        if (relations == (RelationsCollection)null)
        {
            throw new ArgumentNullException("relations");
        }
        // The name returned by almd becomes the relationship target with a leading "/", and the
        // content type is image/jpeg for every image passed in.
        fileName = chartData.almd(image, (string)null);
        // The id must be generated and stored before the blip is written, because the embed
        // attribute below refers to this same id.
        relationId = relations.GenerateRelationId();
        relations[relationId] = new RelationEntry("/" + fileName, "image/" + "jpeg");
        writer.WriteStartElement("blipFill", "http://schemas.openxmlformats.org/drawingml/2006/main");
        writer.WriteStartElement("blip", "http://schemas.openxmlformats.org/drawingml/2006/main");
        // The attribute lives in the officeDocument relationships namespace, which links the blip
        // to the entry registered above.
        writer.WriteAttributeString("embed", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", relationId);
        writer.WriteEndElement();
        shapeFill = fill as XlsShapeFill;
        if (shapeFill != (XlsShapeFill)null)
        {
            // Tiling takes priority. If Tile is set but PicTile is null, control falls through to
            // the stretch check, and with neither present blipFill holds only the blip.
            if (shapeFill.Tile && shapeFill.PicTile != (PicTile)null)
            {
                WriteTileSettings(writer, shapeFill.PicTile);
            }
            else if (shapeFill.PicStretch != (PicStretch)null)
            {
                WriteStretchSettings(writer, shapeFill.PicStretch);
            }
        }
        // Closes blipFill, which was opened above the blip, so the tile or stretch child ends up
        // inside it.
        writer.WriteEndElement();
    }


    /// <summary>
    /// Each offset or scale attribute is written only when it is non-zero, while flip and algn are
    /// written every time.
    /// </summary>
    static void WriteTileSettings(XmlWriter writer, PicTile tile)
    {
        string flip = default(string);
        string alignment = default(string);

        writer.WriteStartElement("tile", "http://schemas.openxmlformats.org/drawingml/2006/main");
        if (tile.OffsetX != 0)
        {
            // The offset is converted to int and then multiplied by 12700, the DrawingML EMU count
            // per point, so an offset of 3 is written as tx="38100".
            writer.WriteAttributeString("tx", ((int)tile.OffsetX * 12700).ToString(NumberFormatInfo.InvariantInfo));
        }
        if (tile.OffsetY != 0)
        {
            writer.WriteAttributeString("ty", ((int)tile.OffsetY * 12700).ToString(NumberFormatInfo.InvariantInfo));
        }
        if (tile.ScaleX != 0)
        {
            // Scales are multiplied by 1000, so a scale of 50 is written as sx="50000".
            writer.WriteAttributeString("sx", ((int)tile.ScaleX * 1000).ToString(NumberFormatInfo.InvariantInfo));
        }
        if (tile.ScaleY != 0)
        {
            writer.WriteAttributeString("sy", ((int)tile.ScaleY * 1000).ToString(NumberFormatInfo.InvariantInfo));
        }
        flip = string.Empty;
        // Any flip mode other than the three listed, including none, is written as "none".
        switch (tile.TileFlipMode)
        {
            case TileFlipMode.Horizonal:
                flip = "x";
                break;
            case TileFlipMode.Vertical:
                flip = "y";
                break;
            case TileFlipMode.Both:
                flip = "xy";
                break;
            default:
                flip = "none";
                break;
        }
        writer.WriteAttributeString("flip", flip);
        alignment = string.Empty;
        // Each alignment value maps to the short DrawingML code, for example TopLeft to "tl" and
        // Center to "ctr".
        switch (tile.RectAlignmentType)
        {
            case RectAlignmentType.Bottom:
                alignment = "b";
                break;
            case RectAlignmentType.BottomLeft:
                alignment = "bl";
                break;
            case RectAlignmentType.BottomRight:
                alignment = "br";
                break;
            case RectAlignmentType.Center:
                alignment = "ctr";
                break;
            case RectAlignmentType.Left:
                alignment = "l";
                break;
            case RectAlignmentType.Right:
                alignment = "r";
                break;
            case RectAlignmentType.Top:
                alignment = "t";
                break;
            case RectAlignmentType.TopLeft:
                alignment = "tl";
                break;
            case RectAlignmentType.TopRight:
                alignment = "tr";
                break;
        }
        writer.WriteAttributeString("algn", alignment);
        writer.WriteEndElement();
    }


    /// <summary>
    /// Always writes a fillRect inside stretch. Edges that are zero are left out, so a stretch with
    /// all edges zero produces an empty fillRect.
    /// </summary>
    static void WriteStretchSettings(XmlWriter writer, PicStretch stretch)
    {
        int left = default(int);
        int top = default(int);
        int right = default(int);
        int bottom = default(int);

        writer.WriteStartElement("stretch", "http://schemas.openxmlformats.org/drawingml/2006/main");
        writer.WriteStartElement("fillRect", "http://schemas.openxmlformats.org/drawingml/2006/main");
        if (stretch.Left != 0)
        {
            // Each edge is converted to int and multiplied by 1000, so a left edge of 10 becomes
            // l="10000".
            left = (int)stretch.Left * 1000;
            writer.WriteAttributeString("l", left.ToString(NumberFormatInfo.InvariantInfo));
        }
        if (stretch.Top != 0)
        {
            top = (int)stretch.Top * 1000;
            writer.WriteAttributeString("t", top.ToString(NumberFormatInfo.InvariantInfo));
        }
        if (stretch.Right != 0)
        {
            right = (int)stretch.Right * 1000;
            writer.WriteAttributeString("r", right.ToString(NumberFormatInfo.InvariantInfo));
        }
        if (stretch.Bottom != 0)
        {
            bottom = (int)stretch.Bottom * 1000;
            writer.WriteAttributeString("b", bottom.ToString(NumberFormatInfo.InvariantInfo));
        }
        // These two calls close fillRect first and then stretch, matching the order in which they
        // were opened.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }


    /// <summary>
    /// Resolves the fill's texture to an Image and then delegates to WritePictureFill, so all XML
    /// and relationship output comes from that method.
    /// </summary>
    static void WriteTextureFill(XmlWriter writer, IShapeFill fill, WorkbookSerializer chartData, RelationsCollection relations)
    {
        Image image = default(Image);
        GradientTextureType texture = default(GradientTextureType);
        byte[] resource = default(byte[]);
        byte[] imageData = default(byte[]);
        MemoryStream stream = default(MemoryStream);
        int textureIndex = default(int);

        if (writer == (XmlWriter)null)
        {
            throw new ArgumentNullException("writer");
        }
        if (fill == (IShapeFill)null)
        {
            throw new ArgumentNullException("fill");
        }
        if (chartData == (WorkbookSerializer)null)
        {
            throw new ArgumentNullException("currentSheet");
        }
        if (relations == (RelationsCollection)null)
        {
            throw new ArgumentNullException("relations");
        }
        texture = fill.Texture;
        if (texture == GradientTextureType.UserDefined)
        {
            // A user-defined texture uses the fill's own Picture, which is passed on without
            // further processing.
            image = fill.Picture;
        }
        else
        {
            textureIndex = (int)texture;
            // Built-in textures are looked up by the numeric enum value, so a texture whose value
            // is 3 reads resource "gradient_3".
            resource = XlsShapeFill.GetResData("gradient_" + textureIndex.ToString());
            // Only the bytes from offset 25 onward are kept. A resource shorter than 25 bytes
            // gives a negative length and throws here.
            imageData = new byte[resource.Length - 25];
            Array.Copy(resource, 25, imageData, 0, imageData.Length);
            stream = new MemoryStream();
            // The stream first receives whatever ecs writes for the full resource, and then the
            // trimmed bytes, before vas builds the Image from it.
            XlsShapeFill.ecs(stream, resource);
            stream.Write(imageData, 0, imageData.Length);
            image = UnitConverter.vas(stream);
        }
        WritePictureFill(writer, image, chartData, relations, fill);
    }


    static void WriteGradientFill(XmlWriter writer, IShapeFill fill, IWorkbook workbook)
    {
        XlsShapeFill shapeFill = default(XlsShapeFill);
        GradientStops stops = default(GradientStops);
        GradientStops preservedStops = default(GradientStops);
        GradientStopsWriter stopsWriter = default(GradientStopsWriter);
        bool hasOutOfRangeStop = default(bool);
        int index = default(int);

        // This is a direct cast, so a fill that is not an XlsShapeFill throws InvalidCastException
        // here.
        shapeFill = (XlsShapeFill)fill;
        stops = shapeFill.GradientStops;
        preservedStops = shapeFill.PreservedGradient;
        // When both stop lists are null, no gradient markup is written.
        if (stops == (GradientStops)null && preservedStops == (GradientStops)null)
        {
            return;
        }
        stopsWriter = new GradientStopsWriter();
        hasOutOfRangeStop = false;
        if (preservedStops != (GradientStops)null)
        {
            // Checks every preserved stop and flags the list if any position is above 10000.
            for (index = 0; index < preservedStops.Count; index++)
            {
                if (preservedStops[index].Position > 10000)
                {
                    hasOutOfRangeStop = true;
                }
            }
        }
        // The preserved list replaces the current one in two cases: when there is no current list
        // and the fill reports gradients as unsupported, or when any preserved stop lies above
        // 10000. For example, current stops plus a preserved stop at 12000 write the preserved
        // list.
        if (stops == (GradientStops)null && !(fill as FillFormat).IsGradientSupported)
        {
            stops = preservedStops;
        }
        else if (preservedStops != (GradientStops)null && hasOutOfRangeStop)
        {
            stops = preservedStops;
        }
        stopsWriter.WriteGradient(writer, stops, workbook);
    }


    void WriteTextArea(XmlWriter writer, IChartTextArea textArea)
    {
        throw new Exception("Not supported.");
    }
}
