/*
 * Serializes a worksheet's OLE objects into spreadsheet XML through two paths.
 * WriteWorksheetOleObjects writes a flat oleObjects list, with one oleObject element per object
 * carrying its program id, display aspect, link and shape id attributes. WriteOleObjectsIfAny
 * writes the same container but passes each object to WriteOleObjectItems. That method wraps each
 * object in a markup-compatibility AlternateContent whose Choice branch, written by
 * SerializeOleObject, holds the object anchor, followed by WriteEmbeddedObject. Both entry points
 * write nothing at all when the sheet has no OLE objects.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter
{
    private void WriteWorksheetOleObjects(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        // Returning here means no empty oleObjects element is ever written.
        if (!sheet.HasOleObjects || sheet.OleObjects.Count == 0)
            return;

        // relId is declared outside the loop but is only read for objects whose link type is zero,
        // and it is always reassigned for those objects before use.
        string relId = null;
        WriteContext wb = sheet.DataHolder;
        writer.WriteStartElement("oleObjects");
        OleObjectList objs = (OleObjectList)sheet.OleObjects;
        int count = objs.Count;

        for (int index = 0; index < count; index++)
        {
            OleObject olebb = (OleObject)objs[index];

            if (olebb.GetLinkType() == 0)
            {
                relId = olebb.GetRelationId();
                // A relationship id is generated once and stored back on the object, so later
                // writes of the same object reuse it.
                if (relId == null)
                {
                    relId = wb.GetRelations().GenerateRelationId();
                    olebb.SetRelationId(relId);
                }
                wb.GetRelations()[relId] = (Relation)null;
            }

            writer.WriteStartElement("oleObject");
            writer.WriteAttributeString("progId", OleEnumFormatter.ToProgId(olebb.GetObjectType()));

            if (olebb.GetDisplayAspect() == DVAspect.DVASPECT_ICON)
            {
                writer.WriteAttributeString("dvAspect", olebb.GetDisplayAspect().ToString());
            }

            if (olebb.GetLinkType() == OleLinkType.Link)
            {
                // The stored link index is zero-based but is written one-based, so index 0 becomes
                // "[1]!".
                int i = olebb.GetLinkIndex() + 1;
                string linkStr = string.Format("[{0}]!", i);
                writer.WriteAttributeString("link", linkStr);

                // Icon-aspect links update on call, and all other links update always.
                string updateStr = olebb.GetDisplayAspect() == DVAspect.DVASPECT_ICON
                    ? "OLEUPDATE_ONCALL"
                    : "OLEUPDATE_ALWAYS";
                writer.WriteAttributeString("oleUpdate", updateStr);
            }

            // This expects the object's shape to be an XlsShape so that its ShapeId can be read.
            int shapeId = (olebb.GetShape() as XlsShape).ShapeId;
            writer.WriteAttributeString("shapeId", shapeId.ToString());

            // The r:id attribute is written only for link-type-zero objects, which are the same
            // ones that got a relId above.
            if (olebb.GetLinkType() == 0)
            {
                writer.WriteAttributeString("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", relId);
            }

            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    private void WriteOleObjectsIfAny(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        if (!sheet.HasOleObjects || sheet.OleObjects.Count == 0)
            return;

        writer.WriteStartElement("oleObjects");
        WriteOleObjectItems(writer, sheet);
        writer.WriteEndElement();
    }

    public void WriteOleObjectItems(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        OleObjectList objs = (OleObjectList)sheet.OleObjects;

        foreach (OleObject obj in objs)
        {
            writer.WriteStartElement("AlternateContent", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            SerializeOleObject(writer, sheet, obj);
            WriteEmbeddedObject(writer, sheet, obj);
            writer.WriteEndElement();
        }
    }

    public void SerializeOleObject(XmlWriter writer, XlsWorksheet sheet, OleObject olebb)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (sheet == null)
            throw new ArgumentNullException("sheet");
        if (olebb == null)
            throw new Exception("olebb");

        writer.WriteStartElement("Choice", "http://schemas.openxmlformats.org/markup-compatibility/2006");
        // Only consumers that understand the x14 namespace take this Choice branch.
        writer.WriteAttributeString("Requires", "x14");
        WriteObjectAnchor(writer, sheet, olebb);
        writer.WriteEndElement();
    }
}
