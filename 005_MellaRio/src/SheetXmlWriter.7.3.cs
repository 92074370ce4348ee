/*
 * Writes the SpreadsheetML pieces that describe an external workbook link, and a worksheet's
 * drawing references, through an XmlWriter supplied by the caller. WriteExternalLinkPart builds a
 * fresh relation collection, writes a complete externalLink document and returns the collection,
 * so the caller holds the relationship that its r:id points to. The private helpers each write one
 * optional child section (sheetDataSet, sheetNames or externalNames) and write nothing when their
 * source count is zero. The drawing and legacyDrawing writers follow the same lazy pattern: the
 * relation id is read from the sheet's WriteContext, generated on first need and reused on later
 * calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// Returns the relations that the caller must store alongside the written part; the
    /// externalBook element's r:id is the single id generated here.
    /// </summary>
    public RelationsCollection WriteExternalLinkPart(XmlWriter writer, XlsExternWorkbook book)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (book == null)
        {
            throw new ArgumentNullException(nameof(book));
        }

        RelationsCollection relationsCollection = new RelationsCollection();
        string str1 = relationsCollection.GenerateRelationId();
        string str2 = this.__n5feceb66ffc86f38d952786c(book.URL);
        bool flag = true;
        // A path counts as relative only if it matches neither prefix and does not begin with '/';
        // any other path keeps flag true and is left unchanged.
        bool isRelative = !str2.StartsWith(RecordTableEnumerator.b("", 0)) && !str2.StartsWith(RecordTableEnumerator.b("", 0)) && str2[0] != '/';
        if (isRelative)
        {
            // The file is checked on disk only for a relative path outside these patterns. If the
            // file is missing, flag turns false, no prefix is added, and the relation below gets
            // the xlPathMissing type instead of externalLink.
            if (!str2.Contains(RecordTableEnumerator.b("", 0)) && !str2.StartsWith(RecordTableEnumerator.b("", 0)))
            {
                flag = File.Exists(str2);
            }

            if (flag)
            {
                str2 = RecordTableEnumerator.b("", 0) + str2;
            }
        }

        relationsCollection[str1] = new Relation(str2, (flag ? "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLink" : "http://schemas.microsoft.com/office/2006/relationships/xlExternalLinkPath/xlPathMissing"), true);
        // The root and the three elements nested under it are closed by the four WriteEndElement
        // calls at the end, innermost first.
        writer.WriteStartDocument(true);
        writer.WriteStartElement("externalLink", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
        writer.WriteStartElement("externalBook");
        writer.WriteAttributeString("xmlns", "r", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
        writer.WriteAttributeString("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", str1);
        writer.WriteAttributeString("progId", book.ProgramId);
        writer.WriteStartElement("sheetNames");
        writer.WriteStartElement("sheetName");
        writer.WriteAttributeString("val", "");
        writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        return relationsCollection;
    }

    private void WriteExternalSheets(XmlWriter writer, XlsExternWorkbook book)
    {
        int worksheets = book.Worksheets.Count;
        if (worksheets <= 0)
            return;
        writer.WriteStartElement("sheetDataSet");
        for (int index = 0; index < worksheets; ++index)
        {
            XlsExternWorksheet worksheet = book.Worksheets.Values[index];
            // When the worksheet already has AdditionalAttributes, this same dictionary is
            // modified, so the index entry stays on the worksheet after writing.
            Dictionary<string, string> dictionary = worksheet.AdditionalAttributes ?? new Dictionary<string, string>();
            dictionary[RecordTableEnumerator.b(null, 503)] = worksheet.Index.ToString();
            this.__n5feceb66ffc86f38d952786c(writer, worksheet.CellRecords, null, "sheetData", dictionary, false);
        }
        writer.WriteEndElement();
    }

    private void WriteSheetNames(XmlWriter writer, XlsExternWorkbook book)
    {
        // Writes one sheetName for each index from 0 to SheetNumber-1, so a SheetNumber of 3
        // yields three elements; zero or a negative number writes nothing.
        int sheetNumber = book.SheetNumber;
        if (sheetNumber <= 0)
        {
            return;
        }

        writer.WriteStartElement("sheetNames");
        for (int index = 0; index < sheetNumber; ++index)
        {
            string sheetName = book.GetSheetName(index);
            writer.WriteStartElement("sheetName");
            writer.WriteAttributeString("val", sheetName);
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    private void WriteExternalNames(XmlWriter writer, XlsExternWorkbook book)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (book == null)
        {
            throw new ArgumentNullException(nameof(book));
        }

        ExternNameCollection externNames = book.ExternNames;
        int count = externNames.Count;
        // Returning early avoids an empty externalNames element; a null entry from GetEntry makes
        // WriteExternalName throw.
        if (count <= 0)
        {
            return;
        }

        writer.WriteStartElement("externalNames");
        for (int i = 0; i < count; i++)
        {
            WriteExternalName(writer, externNames.GetEntry(i));
        }

        writer.WriteEndElement();
    }

    private void WriteExternalName(XmlWriter writer, ExternName name)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (name != null)
        {
            ExternNameRecord record = name.fax();
            writer.WriteStartElement("definedName");
            writer.WriteAttributeString("name", name.fav());
            int num = record.avls();
            // refersTo is left out when avls() is zero; otherwise it holds the number in decimal,
            // so 12 becomes "12".
            if (num != 0)
            {
                writer.WriteAttributeString("refersTo", num.ToString());
            }

            writer.WriteEndElement();
            return;
        }

        throw new ArgumentNullException("name");
    }

    private void WriteDrawingPart(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException(nameof(writer));
        if (sheet == null)
            throw new ArgumentNullException(nameof(sheet));

        // && binds tighter than ||, so the picture check is one complete alternative. For example,
        // 4 shapes with 2 VML shapes and 1 autofilter leave 1, which is enough to write the
        // drawing element.
        if (sheet.Pictures != null && sheet.Pictures.Count > 0 || sheet.Shapes.Count - sheet.VmlShapesCount - sheet.AutoFilters.Count > 0 || this.__n5feceb66ffc86f38d952786c(sheet.Shapes))
        {
            WriteContext dataHolder = sheet.DataHolder;
            string drawingRelId = dataHolder.upa();
            // The id is created only on first need, stored through upb and registered in the uot()
            // collection with a null target. Later calls read it back from upa(), so the element
            // and the relation keep the same id.
            if (drawingRelId == null)
            {
                dataHolder.upb(drawingRelId = dataHolder.uot().GenerateRelationId());
                dataHolder.uot()[drawingRelId] = null;
            }
            writer.WriteStartElement("drawing");
            writer.WriteAttributeString("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", drawingRelId);
            writer.WriteEndElement();
        }
    }

    internal void WriteLegacyDrawing(XmlWriter writer, XlsWorksheetBase worksheet)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (worksheet != null)
        {
            // A worksheet without VML shapes gets no element but still returns normally; only a
            // null worksheet throws.
            if (worksheet.HasVmlShapes)
            {
                WriteContext dataHolder = worksheet.DataHolder;
                string value = dataHolder.uow();
                if (value == null)
                {
                    dataHolder.uox(value = dataHolder.uot().GenerateRelationId());
                    dataHolder.uot()[value] = null;
                }

                writer.WriteStartElement("legacyDrawing");
                writer.WriteAttributeString("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", value);
                writer.WriteEndElement();
            }

            return;
        }

        throw new ArgumentNullException("worksheet");
    }
}
