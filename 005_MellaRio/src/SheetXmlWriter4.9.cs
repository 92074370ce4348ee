/*
 * Writes worksheet markup to an XmlWriter: a reference element when the sheet has VML shapes, and
 * for OLE objects a properties list and a nested object list. Relationship ids come from the
 * sheet's DataHolder through uyb().GenerateRelationId(). Each id is then stored in uyb() under
 * that key with a null value, and this happens before any element that names the id is written.
 * Every method rejects a null writer or sheet first.
 */
using System;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio;
using MellaRio.Core.Spreadsheet;

internal partial class SheetXmlWriter4
{
    internal void WriteLegacyDrawingReference(XmlWriter writer, XlsWorksheetBase sheet)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(0.ToString());
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(0.ToString());
        }
        if (!sheet.HasVmlShapes)
        {
            return;
        }
        WorksheetDataHolder dataHolder = sheet.DataHolder;
        string text = dataHolder.uye();
        // A null id from uye() leads to a new id, which is passed to uyf and entered in uyb() with
        // a null value; a non-null id is reused as is.
        if (text == null)
        {
            text = dataHolder.uyb().GenerateRelationId();
            dataHolder.uyf(text);
            dataHolder.uyb()[text] = null;
        }
        writer.WriteStartElement(0.ToString());
        // The attribute carries the id chosen above, so the written reference matches the key held
        // in uyb().
        writer.WriteAttributeString(0.ToString(), 2.ToString(), text);
        writer.WriteEndElement();
    }

    private void WriteOleObjectProperties(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(0.ToString());
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(0.ToString());
        }
        if (!sheet.HasOleObjects || sheet.OleObjects.Count == 0)
        {
            return;
        }
        // The id is set only for embedded objects and read only in the matching Embed branch, so a
        // linked object never writes a leftover id.
        string text = null;
        WorksheetDataHolder dataHolder = sheet.DataHolder;
        writer.WriteStartElement(0.ToString());
        OleObjectCollection oleObjects = (OleObjectCollection)sheet.OleObjects;
        int count = oleObjects.Count;
        for (int i = 0; i < count; i++)
        {
            OleObject oleObject = (OleObject)oleObjects[i];
            // An embedded object's id is settled and stored in uyb() before its element opens,
            // since the same id is written as the last attribute.
            if (oleObject.ajhd() == OleLinkType.Embed)
            {
                text = oleObject.__n6b86b273ff34fce19d6b804e();
                if (text == null)
                {
                    text = dataHolder.uyb().GenerateRelationId();
                    oleObject.ajhn(text);
                }
                dataHolder.uyb()[text] = null;
            }
            writer.WriteStartElement(0.ToString());
            writer.WriteAttributeString(24.ToString(), OleObjectHelper.GetProgId(oleObject.__n4fc82b26aecb47d2868c4efb()));
            if (oleObject.ajhk() == DVAspect.DVASPECT_ICON)
            {
                // Enum ToString yields the member name, so this attribute reads DVASPECT_ICON;
                // other aspects write no attribute here.
                writer.WriteAttributeString(26.ToString(), oleObject.ajhk().ToString());
            }
            if (oleObject.ajhd() == OleLinkType.Link)
            {
                // The value from ajhs() is shifted up by one before formatting, so 0 is written as
                // 1.
                int num = oleObject.ajhs() + 1;
                string value2 = string.Format(0.ToString(), num);
                writer.WriteAttributeString(18.ToString(), value2);
                // The icon aspect selects one update-mode value, and every other aspect selects
                // the other.
                string updateMode = oleObject.ajhk() == DVAspect.DVASPECT_ICON ? 19.ToString() : 20.ToString();
                writer.WriteAttributeString(17.ToString(), updateMode);
            }
            // ajhm() must return an XlsShape; otherwise the as-cast gives null and reading ShapeId
            // throws NullReferenceException.
            string value = (oleObject.ajhm() as XlsShape).ShapeId.ToString();
            writer.WriteAttributeString(15.ToString(), value);
            if (oleObject.ajhd() == OleLinkType.Embed)
            {
                writer.WriteAttributeString(0.ToString(), 23.ToString(), text);
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteOleObjectsSection(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null || sheet == null)
        {
            throw new ArgumentNullException(1.ToString());
        }
        // The wrapper element is written only when objects exist, so an empty collection leaves no
        // empty container.
        if (sheet.HasOleObjects && sheet.OleObjects.Count != 0)
        {
            writer.WriteStartElement(1.ToString());
            WriteOleObjectList(writer, sheet);
            writer.WriteEndElement();
        }
    }

    public void WriteOleObjectList(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(1.ToString());
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(1.ToString());
        }
        OleObjectCollection oleObjects = (OleObjectCollection)sheet.OleObjects;
        // There is no empty check here; each object yields one element holding its header and then
        // its embedded data, in that order.
        foreach (OleObject oleObject in oleObjects)
        {
            writer.WriteStartElement(1.ToString(), 1.ToString());
            WriteOleObjectHeader(writer, sheet, oleObject);
            WriteEmbeddedObject(writer, sheet, oleObject);
            writer.WriteEndElement();
        }
    }

    public void WriteOleObjectHeader(XmlWriter writer, XlsWorksheet sheet, OleObject oleObject)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(0.ToString());
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(0.ToString());
        }
        // A null object throws a plain Exception rather than ArgumentNullException.
        if (oleObject != null)
        {
            writer.WriteStartElement(0.ToString(), 0.ToString());
            writer.WriteAttributeString(0.ToString(), 0.ToString());
            // The helper's output lands inside the element opened above, after its single
            // attribute.
            __n5feceb66ffc86f38d952786c(writer, sheet, oleObject);
            writer.WriteEndElement();
            return;
        }
        throw new Exception(0.ToString());
    }
}
