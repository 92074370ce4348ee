/*
 * Writes a bitmap picture shape as drawing XML and registers the image relationship it points to.
 * Serialize first resolves the relationship id through GetRelationID, which may add an image
 * relationship to the holder's relations. It then opens a one-cell, relative-size or two-cell
 * anchor and calls the SerializePicture overload that takes an id. That overload writes the pic
 * element as non-visual properties, blip fill and shape properties, in that order. The element
 * prefix ("cdr" or "xdr") is chosen from whether the sheet is an XlsWorksheet and is passed down
 * as parentName. Where the shape holds a stored XML stream, that stream is written in place of the
 * generated shape properties, blip sub-nodes or source rectangle.
 */
using System;
using System.Xml;
using System.Globalization;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal class PictureShapeWriter : ShapeWriter
{
    public override void SerializeContents(XmlWriter writer, Type type)
    {
        throw new Exception("No implementation");
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException when the shape is not an XlsBitmapShape, so other shape
    /// kinds never reach the anchor code below.
    /// </summary>
    public override void Serialize(XmlWriter writer, XlsShape shape, ChartDataHolder holder,
        RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        XlsBitmapShape picture = shape as XlsBitmapShape;
        if (picture == null)
            throw new ArgumentOutOfRangeException("shape");
        holder.GetWorkbook();
        // The id is resolved before any element is written, and this call may register a new image
        // relationship on the holder as a side effect.
        string name = GetRelationID(holder, picture, relations);
        bool isChartSheet = shape.Worksheet is ChartSheet;
        // True whenever the sheet is not an XlsWorksheet, which includes a null Worksheet; such
        // sheets get a cdr:relSizeAnchor instead of an xdr:twoCellAnchor.
        bool isStandardWorksheet = shape.Worksheet as XlsWorksheet == null;
        string anchorName;
        string parentName;
        if (isStandardWorksheet)
        {
            anchorName = "cdr:relSizeAnchor";
            parentName = "cdr";
        }
        else
        {
            anchorName = "xdr:twoCellAnchor";
            parentName = "xdr";
        }
        // The one-cell path needs all of these: an ExcelPicture, a sheet that is not a ChartSheet,
        // and a client anchor that reports one-cell anchoring. It writes a start point plus an
        // absolute size instead of an end point, then returns so the two-cell path below does not
        // also run.
        if (shape is ExcelPicture && !isChartSheet && shape.ClientAnchor != null &&
            shape.ClientAnchor.IsOneCellAnchor())
        {
            writer.WriteStartElement("xdr:oneCellAnchor", "xdr:oneCellAnchor");
            WriteAnchorPoint(writer, "xdr:from", shape.LeftColumn, shape.LeftColumnOffset,
                shape.TopRow, shape.TopRowOffset, shape.Worksheet, "xdr:oneCellAnchor");

            writer.WriteStartElement("xdr:ext", "xdr:ext");
            // Pixel width and height are converted to EMU and truncated to int before being
            // written as cx and cy.
            int num = (int)UnitConverter.ConvertFromPixels((double)shape.Width, MeasureUnits.EMU);
            writer.WriteAttributeString("cx", num.ToString());
            num = (int)UnitConverter.ConvertFromPixels((double)shape.Height, MeasureUnits.EMU);
            writer.WriteAttributeString("cy", num.ToString());
            writer.WriteEndElement();

            // This overload appends an empty xdr:clientData after the picture only when parentName
            // is "xdr".
            SerializePicture(writer, picture, name, holder, parentName);
            writer.WriteEndElement();
            return;
        }

        writer.WriteStartElement(anchorName, parentName);
        // editAs is written only for the xdr two-cell anchor and never for the cdr relative-size
        // anchor.
        if (!isStandardWorksheet)
            writer.WriteAttributeString("editAs", GetEditAsValue(picture));
        WriteAnchorPoint(writer, "xdr:from", shape.LeftColumn, shape.LeftColumnOffset,
            shape.TopRow, shape.TopRowOffset, shape.Worksheet, parentName);
        // The clamp writes back into the shape, so the capped bounds persist after serialization;
        // for example, RightColumn 5000 becomes 4000, while 300 stays unchanged.
        if (isStandardWorksheet && isChartSheet)
        {
            shape.RightColumn = shape.RightColumn > 4000 ? 4000 : shape.RightColumn;
            shape.BottomRow = shape.BottomRow > 4000 ? 4000 : shape.BottomRow;
        }
        WriteAnchorPoint(writer, "xdr:to", shape.RightColumn, shape.RightColumnOffset,
            shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, parentName);
        SerializePicture(writer, picture, name, holder, parentName);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Derives the prefix and relationship id on its own and, unlike the other overload, writes no
    /// clientData element.
    /// </summary>
    internal void SerializePicture(XmlWriter writer, XlsBitmapShape shape,
        ChartDataHolder holder, RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");

        bool isStandardWorksheet = shape.Worksheet as XlsWorksheet == null;
        string parentName = isStandardWorksheet ? "cdr" : "xdr";
        string relationId = GetRelationID(holder, shape, relations);
        writer.WriteStartElement("xdr:pic", parentName);
        string macro = shape.Macro;
        if (macro != null)
            writer.WriteAttributeString("macro", macro);
        SerializeNonVisualProperties(writer, shape, holder, parentName);
        SerializeBipFill(writer, shape, relationId, parentName);
        SerializeShapeProperties(writer, shape, parentName);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Requires a non-empty relationId, which Serialize supplies from GetRelationID.
    /// </summary>
    internal void SerializePicture(XmlWriter writer, XlsBitmapShape shape,
        string relationId, ChartDataHolder holder, string parentName)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");
        if (relationId == null || relationId.Length == 0)
            throw new ArgumentOutOfRangeException("relationId");

        writer.WriteStartElement("xdr:pic", parentName);
        string macro = shape.Macro;
        if (macro != null)
            writer.WriteAttributeString("macro", macro);
        SerializeNonVisualProperties(writer, shape, holder, parentName);
        SerializeBipFill(writer, shape, relationId, parentName);
        SerializeShapeProperties(writer, shape, parentName);
        writer.WriteEndElement();
        if (parentName == "xdr")
        {
            writer.WriteStartElement("xdr:clientData", "xdr:clientData");
            writer.WriteEndElement();
        }
    }

    private void SerializeShapeProperties(XmlWriter writer, XlsBitmapShape shape, string parentName)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");

        // A stored stream replaces the whole spPr element, so no transform or geometry is
        // generated in that case.
        if (shape.ShapePropertiesStream != null)
        {
            WorksheetXmlWriter.SerializeStream(writer, shape.ShapePropertiesStream, null);
            return;
        }
        writer.WriteStartElement("xdr:spPr", parentName);
        if (shape.HasChildAnchor)
        {
            int left = shape.ChildAnchor.GetLeft();
            int top = shape.ChildAnchor.GetTop();
            // Size is the difference of the child anchor's bounds; for example, left 100 and right
            // 400 give a width of 300.
            int width = shape.ChildAnchor.GetRight() - shape.ChildAnchor.GetLeft();
            int height = shape.ChildAnchor.GetBottom() - shape.ChildAnchor.GetTop();
            SerializeTransform(writer, "a:xfrm", "a:xfrm", left, top, width, height, shape);
        }
        else
        {
            // Without a child anchor, a fixed default offset and size is written.
            SerializeTransform(writer, "a:xfrm", "a:xfrm", 0, 1, 2076450, 1557338, shape);
        }
        SerializePresetGeometry(writer, ExcelShapeType.Picture);
        writer.WriteEndElement();
    }

    private void SerializeNonVisualProperties(XmlWriter writer, XlsBitmapShape shape,
        ChartDataHolder holder, string parentName)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");

        // Non-visual properties come first inside pic, ahead of blipFill and spPr, matching the
        // call order in SerializePicture.
        writer.WriteStartElement("xdr:nvPicPr", parentName);
        base.SerializeXlsShapeBase(writer, shape, holder, parentName);
        SerializeNonVisualPictureProperties(writer, shape, parentName);
        writer.WriteEndElement();
    }

    private void SerializeNonVisualPictureProperties(XmlWriter writer, XlsBitmapShape shape, string parentName)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");

        writer.WriteStartElement("xdr:cNvPicPr", parentName);
        writer.WriteStartElement("a:picLocks", "a:picLocks");
        // The picture is always written with aspect-ratio change locked.
        writer.WriteAttributeString("noChangeAspect", "1");
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Emits srcRect only when at least one crop offset is non-zero, and writes only the positive
    /// ones; for example, top 5000 with the rest 0 gives just t="5000". Negative offsets produce an
    /// element with no attribute for that side.
    /// </summary>
    private void SerializeSourceRect(XmlWriter writer, XlsBitmapShape shape, string ns)
    {
        int top = shape.CropTopOffset;
        int bottom = shape.CropBottomOffset;
        int left = shape.CropLeftOffset;
        int right = shape.CropRightOffset;
        if (top == 0 && bottom == 0 && left == 0 && right == 0)
            return;

        writer.WriteStartElement("a:srcRect", ns);
        if (left > 0)
            writer.WriteAttributeString("l", left.ToString(CultureInfo.InvariantCulture));
        if (top > 0)
            writer.WriteAttributeString("t", top.ToString(CultureInfo.InvariantCulture));
        if (right > 0)
            writer.WriteAttributeString("r", right.ToString(CultureInfo.InvariantCulture));
        if (bottom > 0)
            writer.WriteAttributeString("b", bottom.ToString(CultureInfo.InvariantCulture));
        writer.WriteEndElement();
    }

    private void SerializeBipFill(XmlWriter writer, XlsBitmapShape shape, string relationId, string parentName)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");
        if (relationId == null || relationId.Length == 0)
            throw new ArgumentOutOfRangeException("relationId");

        writer.WriteStartElement("blipFill", parentName);
        writer.WriteStartElement("a:blip", "a:blip");
        writer.WriteAttributeString("r:embed", "r:embed", relationId);
        // A stored blip sub-node stream takes precedence; otherwise a two-stop list is written
        // only when both ColorFrom and ColorTo are non-empty.
        if (shape.BlipSubNodesStream != null)
        {
            WorksheetXmlWriter.SerializeStream(writer, shape.BlipSubNodesStream, "a:blip");
        }
        else if (shape.ColorFrom != Color.Empty && shape.ColorTo != Color.Empty)
        {
            writer.WriteStartElement("a:gsLst", "a:gsLst");
            writer.WriteStartElement("a:gs", "a:gs");
            writer.WriteStartElement("a:srgbClr", "a:srgbClr");
            // "X8" formats ARGB as AARRGGBB, and Substring(2) drops the alpha byte; for example,
            // opaque red FFFF0000 becomes FF0000.
            string color = shape.ColorFrom.ToArgb().ToString("X8", CultureInfo.InvariantCulture).Substring(2);
            writer.WriteAttributeString("val", color);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteStartElement("a:gs", "a:gs");
            writer.WriteStartElement("a:srgbClr", "a:srgbClr");
            color = shape.ColorTo.ToArgb().ToString("X8", CultureInfo.InvariantCulture).Substring(2);
            writer.WriteAttributeString("val", color);
            writer.WriteStartElement("a:alpha", "a:alpha");
            // ColorTo's alpha is written as a decimal byte from 0 to 255 inside the second colour;
            // the first stop carries no alpha.
            writer.WriteAttributeString("val", shape.ColorTo.A.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        writer.WriteEndElement();

        // A stored source-rectangle stream is preferred over the crop offsets on the shape.
        if (shape.SourceRectStream != null)
            WorksheetXmlWriter.SerializeStream(writer, shape.SourceRectStream, "a:srcRect");
        else
            SerializeSourceRect(writer, shape, "a:srcRect");

        writer.WriteStartElement("a:stretch", "a:stretch");
        writer.WriteElementString("a:fillRect", "a:fillRect", string.Empty);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns an existing relationship targeting the image if there is one. Otherwise it adds one
    /// under the shape's own RelationId, bumped until free, or under a generated id, so the
    /// returned id always exists in the holder's relations.
    /// </summary>
    public string GetRelationID(ChartDataHolder holder, XlsBitmapShape shape, RelationsCollection relations)
    {
        if (holder == null)
            throw new ArgumentNullException("holder");
        if (shape == null)
            throw new ArgumentNullException("shape");

        RelationsCollection holderRelations = holder.GetRelations();
        // BlipId is treated as 1-based while the image path index is 0-based; for example, BlipId
        // 3 reads path index 2. The target is rooted with a leading "/".
        string target = "/" + holder.GetWorkbook().GetImagePath((int)shape.BlipId - 1);
        string id = holderRelations.FindRelationByTarget(target);
        if (id == null && !string.IsNullOrEmpty(shape.RelationId))
        {
            id = shape.RelationId;
            int number;
            // Increments the number after the first three characters while the id is taken; for
            // example, with "rId4" taken and "rId5" free, the result is "rId5". The loop also
            // stops when that suffix is not an integer.
            while (holderRelations.Contains(id) && int.TryParse(id.Substring(3), out number))
                id = "rId" + (number + 1);
            holderRelations[id] = new PackageRelationship(target,
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image");
        }
        // Reached when no relationship matched and the shape had no RelationId of its own.
        if (id == null)
        {
            id = holderRelations.GenerateRelationId();
            holderRelations[id] = new PackageRelationship(target,
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image");
        }
        return id;
    }
}
