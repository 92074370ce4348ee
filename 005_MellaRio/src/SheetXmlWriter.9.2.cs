/*
 * Serializes a worksheet's OLE objects, header/footer drawing reference and cell comments as XML
 * elements through a caller-supplied XmlWriter. WriteObjectAnchor and WriteEmbeddedObject share
 * one pattern: an object with link type 0 is given a relation id, reusing the one stored on the
 * object or generating one from the sheet's WriteContext relations and storing it back, and that
 * id is written as an attribute. Both methods call UpdateShape before reading the shape id they
 * emit. WriteHeaderFooterDrawing keeps its relation id on the WriteContext, so later calls reuse
 * it. WriteComments hands each comment, with the shared author index map, to WriteComment.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// Writes a "pic" element whose optional cNvPr child holds a picLocks element with two xfrm
    /// children, built from the anchor's from and to bounds; elements are closed in reverse order
    /// of opening.
    /// </summary>
    public void WriteObjectAnchor(XmlWriter writer, XlsWorksheet worksheet, OleObject oleObject)
    {
        string relationId;
        WriteContext context;
        int shapeId;
        Rectangle fromBounds;
        Rectangle toBounds;

        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (worksheet == null)
        {
            throw new ArgumentNullException("worksheet");
        }

        if (oleObject == null)
        {
            throw new Exception("Defined name is invalid or referenced by formula");
        }

        relationId = null;
        context = worksheet.DataHolder;

        // Only link type 0 gets a relation id. An id already on the object is reused; otherwise a
        // new one comes from the sheet's relations and is saved on the object, so writing the same
        // object again yields the same id.
        if (oleObject.GetLinkType() == 0)
        {
            relationId = oleObject.GetRelationId();
            if (relationId == null)
            {
                relationId = context.GetRelations().GenerateRelationId();
                oleObject.SetRelationId(relationId);
            }
        }

        writer.WriteStartElement("pic");
        writer.WriteAttributeString("macro", OleEnumFormatter.Format(oleObject.GetProgId()));

        // The dpi attribute appears only for the icon aspect, and its value is the enum's ToString
        // text.
        if (oleObject.GetDisplayAspect() == DVAspect.DVASPECT_ICON)
        {
            writer.WriteAttributeString("dpi", oleObject.GetDisplayAspect().ToString());
        }

        // UpdateShape runs before GetShape, so the shape id written is read after the refresh.
        oleObject.UpdateShape();
        shapeId = oleObject.GetShape().ShapeId;
        writer.WriteAttributeString("drawingOld", shapeId.ToString());

        if (oleObject.GetLinkType() == 0)
        {
            // The embed attribute uses the id resolved above; objects with any other link type get
            // no embed attribute.
            writer.WriteAttributeString("embed", null, relationId);
        }

        // Without properties, the pic element carries only its attributes and has no children.
        if (oleObject.GetProperties() != null)
        {
            writer.WriteStartElement("cNvPr");
            writer.WriteAttributeString("id", oleObject.GetProperties().GetId().ToString());

            if (oleObject.GetProperties().GetTextLink() != null)
            {
                writer.WriteAttributeString("textlink", null, oleObject.GetProperties().GetTextLink());
            }

            // The picLocks and both xfrm elements are written only when an anchor exists, so a
            // cNvPr can hold just its id and optional textlink.
            if (oleObject.GetProperties() != null && oleObject.GetProperties().GetAnchor() != null)
            {
                writer.WriteStartElement("picLocks");
                writer.WriteAttributeString("noChangeAspect", oleObject.GetProperties().GetAnchor().GetLockAspect().ToString());
                writer.WriteAttributeString("noResize", oleObject.GetProperties().GetAnchor().GetLockResize().ToString());

                if (oleObject.GetProperties() != null && oleObject.GetProperties().GetAnchor() != null)
                {
                    // Each xfrm writes X, Width, Y, Height in that order as four child elements;
                    // bounds (10, 20, 100, 50) give off 10, ext 100, off 20, ext 50.
                    fromBounds = oleObject.GetProperties().GetAnchor().GetFromBounds();

                    writer.WriteStartElement("xfrm");
                    writer.WriteElementString("off", null, fromBounds.X.ToString());
                    writer.WriteElementString("ext", null, fromBounds.Width.ToString());
                    writer.WriteElementString("off", null, fromBounds.Y.ToString());
                    writer.WriteElementString("ext", null, fromBounds.Height.ToString());
                    writer.WriteEndElement();
                }

                if (oleObject.GetProperties() != null && oleObject.GetProperties().GetAnchor() != null)
                {
                    toBounds = oleObject.GetProperties().GetAnchor().GetToBounds();

                    writer.WriteStartElement("xfrm");
                    writer.WriteElementString("off", null, toBounds.X.ToString());
                    writer.WriteElementString("ext", null, toBounds.Width.ToString());
                    writer.WriteElementString("off", null, toBounds.Y.ToString());
                    writer.WriteElementString("ext", null, toBounds.Height.ToString());
                    writer.WriteEndElement();
                }

                // Closes picLocks; the next two end calls close cNvPr and then pic.
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes an "sp" element wrapping a single empty "object" element that carries the ProgId, an
    /// optional dpi, the shape id as "name" and, for link type 0, the relation id.
    /// </summary>
    public void WriteEmbeddedObject(XmlWriter writer, XlsWorksheet worksheet, OleObject oleObject)
    {
        string relationId;
        WriteContext context;
        int shapeId;

        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (worksheet == null)
        {
            throw new ArgumentNullException("worksheet");
        }

        if (oleObject == null)
        {
            throw new Exception("Defined name is invalid or referenced by formula");
        }

        relationId = null;
        context = worksheet.DataHolder;
        writer.WriteStartElement("sp", null);

        if (oleObject.GetLinkType() == 0)
        {
            relationId = oleObject.GetRelationId();
            if (relationId == null)
            {
                relationId = context.GetRelations().GenerateRelationId();
                oleObject.SetRelationId(relationId);
            }
            // The id is entered in the sheet's relations with a null value, whether it was
            // generated here or was already on the object.
            context.GetRelations()[relationId] = null;
        }

        writer.WriteStartElement("object");
        writer.WriteAttributeString("macro", OleEnumFormatter.Format(oleObject.GetProgId()));

        if (oleObject.GetDisplayAspect() == DVAspect.DVASPECT_ICON)
        {
            writer.WriteAttributeString("dpi", oleObject.GetDisplayAspect().ToString());
        }

        oleObject.UpdateShape();
        shapeId = oleObject.GetShape().ShapeId;
        writer.WriteAttributeString("name", shapeId.ToString());

        if (oleObject.GetLinkType() == 0)
        {
            writer.WriteAttributeString("id", null, relationId);
        }

        // The first end call closes object and the second closes sp.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a legacyDrawingHF element in the namespace supplied by shapeContext, pointing through
    /// a relation id at the sheet's header/footer shapes.
    /// </summary>
    internal static void WriteHeaderFooterDrawing(XmlWriter writer, XlsWorksheetBase sheet, CommentShapeContext shapeContext, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        XlsHeaderFooterShapeCollection innerHeaderFooterShapes;
        WriteContext context;
        string relationId;
        // A null sheet throws ArgumentNullException before anything is written.
        if (sheet != null)
        {
            innerHeaderFooterShapes = sheet.InnerHeaderFooterShapes;
            context = sheet.DataHolder;
            relationId = context.GetHeaderFooterRelationId();
        }
        else
        {
            throw new ArgumentNullException("worksheet");
        }

        // Output is skipped only when there are no header/footer shapes (null or empty) and no id
        // is stored yet; a stored id alone still produces the element.
        if ((innerHeaderFooterShapes == null || innerHeaderFooterShapes.Count == 0) && relationId == null)
        {
            return;
        }

        // With no stored id, the passed relations are used, or the context's when they are null;
        // the new id is saved on the context so later calls reuse it, and it is registered with a
        // null value.
        if (relationId == null)
        {
            if (relations == null)
            {
                relations = context.GetRelations();
            }
            relationId = relations.GenerateRelationId();
            context.SetHeaderFooterRelationId(relationId);

            relations[relationId] = null;
        }

        writer.WriteStartElement("legacyDrawingHF", shapeContext.GetNamespace());
        writer.WriteAttributeString("id", null, relationId);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a "comments" element containing one child per sheet comment; an empty collection
    /// writes nothing at all.
    /// </summary>
    private void WriteComments(XmlWriter writer, XlsWorksheet worksheet, IDictionary<string, int> authorIndexes)
    {
        XlsCommentsCollection comments;
        int count, i;
        ICommentShape comment;

        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (worksheet == null)
        {
            throw new ArgumentNullException("worksheet");
        }

        if (authorIndexes == null)
        {
            throw new ArgumentNullException("authorIndexes");
        }

        comments = worksheet.InnerComments;
        count = comments.Count;
        if (count > 0)
        {
            writer.WriteStartElement("comments");
            // Comments are written in collection index order, each with the same author index map
            // for WriteComment to resolve authors.
            for (i = 0; i < count; i++)
            {
                comment = comments[i];
                WriteComment(writer, comment, authorIndexes);
            }
            writer.WriteEndElement();
        }
    }
}
