/*
 * Writes the external-link part for a linked workbook and the drawing and legacy-drawing
 * references of a worksheet as XML, for a partial WorksheetXmlWriter. WriteExternalBook checks its
 * arguments, puts a single relationship for the linked workbook's resolved path into a new
 * RelationsCollection, writes the externalLink markup and returns that collection to the caller.
 * The private helpers write the sheetNames, definedNames and externalSheetDataSet sections from an
 * XlsExternWorkbook. The two drawing methods use a relationship id kept on the sheet's
 * ChartDataHolder, creating and storing it on first use so that later calls write the same id.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System.Linq;

internal partial class WorksheetXmlWriter
{
    /// <summary>
    /// Serializes the external workbook.
    /// </summary>
    /// <param name="xtw">The XML writer.</param>
    /// <param name="workbook">The workbook.</param>
    public RelationsCollection WriteExternalBook(XmlWriter xtw, XlsExternWorkbook workbook)
    {
        // Once a non-null workbook passes, exists starts as true and is recomputed only for
        // relative paths that fail the inner test below.
        RelationsCollection relations = null;
        string rId = "";
        string path = "";
        bool exists = false;
        bool relative;
        string targetMode;
        if (xtw == null)
        {
            throw new ArgumentNullException("xtw");
        }
        // The xtw check runs first, so a call with both arguments null reports xtw.
        if (workbook != null)
        {
            relations = new RelationsCollection();
            rId = relations.GenerateRelationId();
            path = __n5feceb66ffc86f38d952786c(workbook.URL);
            exists = true;
        }
        else
        {
            throw new ArgumentNullException("workbook");
        }

        // A path counts as relative only when neither prefix test matches and it does not begin
        // with '/'.
        relative = !(path.StartsWith("") || path.StartsWith("")) && path[0] != '/';
        if (relative)
        {
            if (!(path.Contains("") || path.StartsWith("")))
            {
                // File.Exists resolves a relative path against the process's current directory, so
                // the same link can produce different output depending on where the program runs.
                exists = File.Exists(path);
            }
            if (exists)
            {
                path = "" + path;
            }
        }
        if (exists)
        {
            targetMode = "";
        }
        else
        {
            targetMode = "";
        }
        // The relationship is stored under the id written as the r:id attribute below, which is
        // what ties the element to its target.
        relations[rId] = new PackageRelationship(path, targetMode, true);

        // Passing true makes the XML declaration carry standalone="yes".
        xtw.WriteStartDocument(true);

        xtw.WriteStartElement("externalLink", ns_Extern);
        xtw.WriteStartElement("externalBook");
        xtw.WriteAttributeString("", "", null, "");
        xtw.WriteAttributeString("id", RelationIDNamespace, rId);
        xtw.WriteAttributeString("spire", workbook.ProgramId);
        xtw.WriteStartElement("sheetNames");
        xtw.WriteStartElement("sheetName");
        xtw.WriteAttributeString("val", "Sheet1");
        xtw.WriteAttributeString("", "");
        xtw.WriteAttributeString("", "");
        xtw.WriteEndElement();
        xtw.WriteEndElement(); //sheetNames
        xtw.WriteEndElement(); //externalBook
        xtw.WriteEndElement(); //externalLink
        // The returned collection holds the only record of rId, so the caller must persist it with
        // the part.
        return relations;
    }


    /// <summary>
    /// Serializes the sheet data of the external worksheets.
    /// </summary>
    /// <param name="writer">The XML writer to use for serialization.</param>
    /// <param name="book">The workbook.</param>
    private void WriteExternalSheets(XmlWriter writer, XlsExternWorkbook book)
    {
        Dictionary<string, string> attributes = null;
        int i, count;
        XlsExternWorksheet sheet;
        count = book.Worksheets.Count;

        // No externalSheetDataSet element is written when the workbook has no worksheets.
        if (count > 0)
        {
            writer.WriteStartElement("externalSheetDataSet");
            for (i = 0; i < count; i++)
            {
                // Sheets are written in the positional order of the Values collection.
                sheet = book.Worksheets.Values[i];
                attributes = sheet.AdditionalAttributes;
                // When the sheet already has a dictionary, that same dictionary is changed, so
                // sheetId stays in the sheet's AdditionalAttributes after this call.
                if (attributes == null)
                {
                    attributes = new Dictionary<string, string>();
                }
                // Any existing sheetId entry is overwritten; a sheet whose Index is 3 gets
                // sheetId="3".
                attributes["sheetId"] = sheet.Index.ToString();
                __n5feceb66ffc86f38d952786c(writer, sheet.CellRecords, null, "sheetData", attributes, false);

            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Serializes the sheet names.
    /// </summary>
    /// <param name="writer">The XML writer to use for serialization.</param>
    /// <param name="book">The workbook.</param>
    private void WriteSheetNames(XmlWriter writer, XlsExternWorkbook book)
    {
        int sheetCount, i;
        string name;
        sheetCount = book.SheetNumber;

        // Sheet names are read by position from 0 to SheetNumber - 1, and nothing is written when
        // SheetNumber is zero or negative.
        if (sheetCount > 0)
        {
            writer.WriteStartElement("sheetNames");
            for (i = 0; i < sheetCount; i++)
            {
                name = book.GetSheetName(i);
                writer.WriteStartElement("sheetName");
                writer.WriteAttributeString("val", name);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Serializes the defined names.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="book">The book with defined names.</param>
    private void WriteExternNames(XmlWriter writer, XlsExternWorkbook book)
    {
        ExternNameCollection names;
        int count;
        int i;
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        // The writer check comes first, so a call with both arguments null reports writer.
        if (book != null)
        {
            names = book.ExternNames;
            count = names.Count;
        }
        else
        {
            throw new ArgumentNullException("book");
        }

        // The definedNames wrapper is written only when there is at least one name, and each entry
        // is written in index order.
        if (count > 0)
        {
            writer.WriteStartElement("definedNames");
            for (i = 0; i < count; i++)
            {
                WriteExternName(writer, names.eye(i));
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Serializes the defined name.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="name">The extern name.</param>
    private void WriteExternName(XmlWriter writer, ExternNameEntry name)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (name == null)
        {
            throw new ArgumentNullException("name");
        }

        ExternNameRecord refersTo;
        int sheetId;
        refersTo = name.eyq();
        writer.WriteStartElement("definedName");
        writer.WriteAttributeString("name", name.eyo());
        // A value of 0 leaves the sheetId attribute off, while 2 writes sheetId="2".
        sheetId = refersTo.Reserved1();
        if (sheetId != 0)
        {
            writer.WriteAttributeString("sheetId", sheetId.ToString());
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes the the drawing document.
    /// </summary>
    /// <param name="xtw">The XML writer.</param>
    /// <param name="sheet">Source worksheet.</param>
    private void WriteWorksheetDrawingRelations(XmlWriter xtw, XlsWorksheet sheet)
    {
        #region Check parameters
        if (xtw == null)
        {
            throw new ArgumentNullException("xtw");
        }

        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }

        // For example, 3 shapes of which 2 are VML shapes, plus 1 autofilter, give 0 here, so the
        // element is written only if the helper call returns true or the sheet has pictures.
        if (sheet.Shapes.Count - sheet.VmlShapesCount - sheet.AutoFilters.Count <= 0 && !__n5feceb66ffc86f38d952786c(sheet.Shapes))
        {
            if (sheet.Pictures == null || sheet.Pictures.Count <= 0)
            {
                return;
            }
        }

        #endregion

        ChartDataHolder holder = sheet.DataHolder;
        string drawing = holder.umu();
        // The id is created once, saved back on the holder and registered with a null target, so
        // repeated calls reuse it instead of generating a second relationship.
        if (drawing == null)
        {
            holder.umv(drawing = holder.umn().GenerateRelationId());
            holder.umn()[drawing] = null;
        }

        xtw.WriteStartElement("drawing");
        xtw.WriteAttributeString("drawing", RelationIDNamespace, drawing);

        xtw.WriteEndElement();
    }

    internal void WriteLegacyDrawing(XmlWriter xtw, XlsWorksheetBase sheet)
    {
        #region Check parameters
        if (xtw == null)
        {
            throw new ArgumentNullException("xtw");
        }
        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }
        #endregion

        // Sheets without VML shapes get no legacyDrawing element at all.
        if (sheet.HasVmlShapes)
        {
            ChartDataHolder holder = sheet.DataHolder;
            // This id slot is separate from the one used for the drawing element, so a sheet can
            // hold both relationships at once.
            string drawing = holder.umq();
            if (drawing == null)
            {
                holder.umr(drawing = holder.umn().GenerateRelationId());
                holder.umn()[drawing] = null;
            }

            xtw.WriteStartElement("legacyDrawing");
            xtw.WriteAttributeString("legacyDrawing", RelationIDNamespace, drawing);
            xtw.WriteEndElement();
        }
    }
}
