/*
 * Writes parts of a worksheet as XML: OLE objects (with or without their object properties and
 * anchor), the reference to the header/footer drawing, and the cell comment list. The OLE and
 * drawing writers create relation ids only when needed. Each id is generated from the sheet's
 * relations and stored back on the object (RelationId or DrawingPartName), so later writes reuse
 * it instead of generating another. WriteComments walks the sheet's comments and hands each one to
 * WriteComment. WriteComment needs every comment author to be present in the supplied authors map
 * and writes that author's index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Contains methods for writing worksheet parts.
/// </summary>
internal partial class WorkbookXmlWriter
{
    /// <summary>
    /// Writes an OLE object together with its object properties and anchor.
    /// </summary>
    /// <param name="writer"><see cref="XmlWriter"/> object.</param>
    /// <param name="worksheet">XlsWorksheet which contains this object.</param>
    /// <param name="oleObject">OLE object to write.</param>
    public void WriteShapeXml(XmlWriter writer, XlsWorksheet worksheet, OleObjectData oleObject)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (worksheet == null)
            throw new ArgumentNullException("");
        if (oleObject == null)
            throw new Exception("");

        string relationId = null;
        SheetDataHolder dataHolder = worksheet.DataHolder;
        OleObjectData ole = oleObject;

        // Only embedded objects get a relation id; for any other link type relationId stays null
        // and no relation attribute is written.
        if (ole.LinkType == OleLinkType.Embed)
        {
            relationId = ole.RelationId;
            // The id is generated once and saved on the object, so writing the same object again
            // emits the same id.
            if (relationId == null)
            {
                relationId = dataHolder.SheetRelations.GenerateRelationId();
                ole.RelationId = relationId;
            }
        }

        writer.WriteStartElement("");
        writer.WriteAttributeString("", ContentTypeNames.GetProgId(ole.ObjectType));
        // The aspect attribute is written only for the icon aspect; any other aspect is left out
        // of the element.
        if (ole.DisplayAspect == DVAspect.DVASPECT_ICON)
            writer.WriteAttributeString("", ole.DisplayAspect.ToString());

        // PrepareShape is called before ole.Shape is read, so the shape id written is taken after
        // preparation.
        ole.PrepareShape();
        int shapeId = ole.Shape.ShapeId;
        writer.WriteAttributeString("", shapeId.ToString());

        if (ole.LinkType == OleLinkType.Embed)
            writer.WriteAttributeString("", "", relationId);

        // Without object properties the element holds only its attributes, with no child elements.
        if (ole.ObjectProperties != null)
        {
            writer.WriteStartElement("");
            writer.WriteAttributeString("", ole.ObjectProperties.DefaultSize.ToString());

            if (ole.ObjectProperties.ImageRelationId != null)
                writer.WriteAttributeString("", "", ole.ObjectProperties.ImageRelationId);

            // The anchor element is a child of the properties element and is written only when an
            // anchor exists.
            if (ole.ObjectProperties.Anchor != null)
            {
                writer.WriteStartElement("");
                writer.WriteAttributeString("", ole.ObjectProperties.Anchor.MoveWithCells.ToString());
                writer.WriteAttributeString("", ole.ObjectProperties.Anchor.SizeWithCells.ToString());

                // Each rectangle is written as four child elements in the order X, Width, Y,
                // Height; the To rectangle below uses the same order.
                Rectangle from = ole.ObjectProperties.Anchor.From;
                writer.WriteStartElement("");
                writer.WriteElementString("", "", from.X.ToString());
                writer.WriteElementString("", "", from.Width.ToString());
                writer.WriteElementString("", "", from.Y.ToString());
                writer.WriteElementString("", "", from.Height.ToString());
                writer.WriteEndElement();

                Rectangle to = ole.ObjectProperties.Anchor.To;
                writer.WriteStartElement("");
                writer.WriteElementString("", "", to.X.ToString());
                writer.WriteElementString("", "", to.Width.ToString());
                writer.WriteElementString("", "", to.Y.ToString());
                writer.WriteElementString("", "", to.Height.ToString());
                writer.WriteEndElement();

                // Closes the anchor element; the next end element closes the properties element
                // and the last one closes the object element.
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes an OLE object wrapped into its own element.
    /// </summary>
    /// <param name="writer"><see cref="XmlWriter"/> object.</param>
    /// <param name="worksheet">XlsWorksheet which contains this object.</param>
    /// <param name="oleObject">OLE object to write.</param>
    public void WriteOleObjectXml(XmlWriter writer, XlsWorksheet worksheet, OleObjectData oleObject)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (worksheet == null)
            throw new ArgumentNullException("");
        if (oleObject == null)
            throw new Exception("");

        string relationId = null;
        SheetDataHolder dataHolder = worksheet.DataHolder;
        // The wrapper element opened here is closed by the last end element, after the object
        // element inside it.
        writer.WriteStartElement("", "");
        OleObjectData ole = oleObject;

        if (ole.LinkType == OleLinkType.Embed)
        {
            relationId = ole.RelationId;
            if (relationId == null)
            {
                relationId = dataHolder.SheetRelations.GenerateRelationId();
                ole.RelationId = relationId;
            }
            // Unlike WriteShapeXml, this method also adds an entry for the id to the sheet
            // relations, with a null value.
            dataHolder.SheetRelations[relationId] = null;
        }

        writer.WriteStartElement("");
        writer.WriteAttributeString("", ContentTypeNames.GetProgId(ole.ObjectType));
        if (ole.DisplayAspect == DVAspect.DVASPECT_ICON)
            writer.WriteAttributeString("", ole.DisplayAspect.ToString());

        ole.PrepareShape();
        int shapeId = ole.Shape.ShapeId;
        writer.WriteAttributeString("", shapeId.ToString());

        if (ole.LinkType == OleLinkType.Embed)
            writer.WriteAttributeString("", "", relationId);

        // Closes the object element first and then the wrapper element; this method writes no
        // object properties.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the reference to the header/footer drawing of the sheet.
    /// </summary>
    /// <param name="writer"><see cref="XmlWriter"/> object.</param>
    /// <param name="sheet">Sheet which contains header/footer shapes.</param>
    /// <param name="names">Element names of the page setup.</param>
    /// <param name="relations">Relations of the sheet; the sheet's own relations are used when null.</param>
    internal static void WriteHeaderFooterShapes(XmlWriter writer, XlsWorksheetBase sheet, PageSetupElementNames names, RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (sheet == null)
            throw new ArgumentNullException("");

        XlsHeaderFooterShapeCollection shapes = sheet.InnerHeaderFooterShapes;
        SheetDataHolder dataHolder = sheet.DataHolder;
        string relationId = dataHolder.DrawingPartName;

        // Nothing is written only when there are no shapes and no drawing id. If an id such as
        // "rId3" already exists but the shape collection is empty, the reference is still written
        // with "rId3".
        if ((shapes == null || shapes.Count == 0) && relationId == null)
            return;

        if (relationId == null)
        {
            // When no relations collection is given, the sheet's own relations supply and record
            // the new id.
            if (relations == null)
                relations = dataHolder.SheetRelations;
            // The new id is stored as the sheet's drawing part name, so a second call writes the
            // same reference without generating another.
            dataHolder.DrawingPartName = relationId = relations.GenerateRelationId();
            // The new id is added to the relations collection with a null value.
            relations[relationId] = null;
        }

        writer.WriteStartElement("", names.Namespace);
        writer.WriteAttributeString("", "", relationId);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes cell comments.
    /// </summary>
    /// <param name="writer"><see cref="XmlWriter"/> object.</param>
    /// <param name="worksheet"><see cref="XlsWorksheet"/> object.</param>
    /// <param name="authors"><see cref="IDictionary&lt;String, Int32&gt;"/> object.</param>
    private void WriteComments(XmlWriter writer, XlsWorksheet worksheet, IDictionary<string, int> authors)
    {
        if (writer == null)
            throw new ArgumentNullException(cProperties.Writer);
        if (worksheet == null)
            throw new ArgumentNullException(cProperties.WorkSheet);
        if (authors == null)
            throw new ArgumentNullException(cProperties.Authors);

        XlsCommentsCollection comments = worksheet.InnerComments;
        int count = comments.Count;
        // An empty collection returns before the list element is opened, so no empty comment list
        // is written.
        if (count <= 0)
            return;

        writer.WriteStartElement(cProperties.ToCommentList);

        // Comments are written in collection order, and each one becomes one child of the list
        // element.
        for (int i = 0; i < comments.Count; i++)
        {
            ICommentShape comment = comments[i];
            WriteComment(writer, comment, authors);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes single comment shape.
    /// </summary>
    /// <param name="writer"><see cref="XmlWriter"/> object.</param>
    /// <param name="comment"><see cref="ICommentShape"/> object.</param>
    /// <param name="authors"><see cref="IDictionary&lt;String, Int32&gt;"/> object.</param>
    private void WriteComment(XmlWriter writer, ICommentShape comment, IDictionary<string, int> authors)
    {
        if (writer == null)
            throw new ArgumentNullException(cProperties.Writer);
        if (comment == null)
            throw new ArgumentNullException(cProperties.Comment);
        if (authors == null)
            throw new ArgumentNullException(cProperties.Authors);

        // The cell reference is built from column and row, in that order; for example, column and
        // row values point to a single cell name written as the ref attribute.
        string reference = CellAddress.GetCellName(comment.Column, comment.Row);
        // The author must already be a key in authors; with a standard Dictionary a missing author
        // throws KeyNotFoundException and a null author throws ArgumentNullException.
        int authorIndex = authors[comment.Author];
        // The cast needs the comment to be an XlsComment, because its rich text is read from that
        // type; any other ICommentShape throws InvalidCastException.
        XlsComment item = (XlsComment)comment;

        writer.WriteStartElement(cProperties.Comment);
        writer.WriteAttributeString(cProperties.CommonRef, reference);
        writer.WriteAttributeString(cProperties.AuthorId, authorIndex.ToString());

        // The comment's rich text is written by WriteRichString inside the text element, which is
        // closed before the comment element.
        writer.WriteStartElement(cProperties.ToCommentText);
        WriteRichString(writer, item.InnerRichText.TextObject);
        writer.WriteEndElement();

        writer.WriteEndElement();
    }
}
