/*
 * Serializes workbook-level data to XML: pivot cache references, file version, workbook
 * protection, drawing object ranges, defined names, the main workbook element with its formats and
 * styles, and package relationships. Every method reads from the shared workbook field, which has
 * to be set before any writer is called. WriteWorkbook writes fills and borders before cell
 * formats because their returned index arrays feed WriteCellFormats and WriteCellFormatGroup.
 * WriteWorkbook can also rebuild the streams list with one conditional-format stream per
 * worksheet.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class InnerXmlSerializator
{
    public const string ExtensionLabel = "Extension";

    /// <summary>
    /// Source of all serialized data; it is dereferenced without a null check.
    /// </summary>
    private XlsWorkbook workbook;
    /// <summary>
    /// Replaced by WriteWorkbook with one stream per worksheet, added in worksheet order.
    /// </summary>
    private List<Stream> streams;
    /// <summary>
    /// Writes holder entries first, then one element per pivot cache; each cache also gets a
    /// freshly generated relation id that is registered in tablesRels, so the XML and the
    /// relationship part stay in step.
    /// </summary>
    private void WritePivotCaches(XmlWriter writer, Dictionary<XlsPivotCache, string> tablesIndexes,
                                  RelationsCollection tablesRels)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (tablesIndexes == null)
            throw new ArgumentNullException("tablesIndexes");

        if (tablesRels == null)
            throw new ArgumentNullException("tablesRels");

        int caches = 0;

        XlsPivotCachesCollection coll = workbook.PivotCaches;
        if (coll != null)
            caches = coll.Count;

        ChartContext holder = workbook.DataHolder;

        // When there are no caches and no holder entries, nothing is written, which avoids an
        // empty root element.
        if (caches <= 0 && holder.ᜤ().Count <= 0)
            return;

        writer.WriteStartElement(Parts.Root);

        foreach (KeyValuePair<string, string> entry in holder.ᜤ())
        {
            WriteRelation(writer, entry.Key, entry.Value);
        }

        if (caches > 0)
        {
            using (IEnumerator<XlsPivotCache> enumerator = coll.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    XlsPivotCache cache = enumerator.Current;
                    // Every cache in the collection must have an entry here, or the indexer throws
                    // KeyNotFoundException.
                    string path = tablesIndexes[cache];
                    string relId = tablesRels.GenerateRelationId();

                    int ind;
                    // The written cache id is one-based unless pivot tables were not parsed; for
                    // example, Index 0 gives "1" normally and "0" under DoNotParsePivotTable.
                    if (workbook.Options != ExcelParseOptions.DoNotParsePivotTable)
                        ind = cache.Index + 1;
                    else
                        ind = cache.Index;

                    WriteRelation(writer, ind.ToString(), relId);
                    // The leading slash makes the stored target an absolute path within the
                    // package.
                    tablesRels[relId] = new sprᬁ("/" + path, Relations.TypePivotCache);
                }
            }
        }

        writer.WriteEndElement();
    }

    private void WriteRelation(XmlWriter writer, String id, String value)
    {
        // One pivot cache element holding the cache id and a relationship-namespace attribute
        // carrying value.
        writer.WriteStartElement(Parts.PivotCache);
        writer.WriteAttributeString(Parts.CacheId, id);
        writer.WriteAttributeString(Relations.SchemaId, Relations.SchemaRelationsPackage, value);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Each attribute is emitted only when its property is non-null, so absent fields are omitted
    /// rather than written empty.
    /// </summary>
    private void WriteFileVersion(XmlWriter writer, FileVersion version)
    {
        writer.WriteStartElement(Parts.FileVersion);

        if (version.ApplicationName != null)
            writer.WriteAttributeString(Parts.AppName, version.ApplicationName);

        if (version.LastEdited != null)
            writer.WriteAttributeString(Parts.LastEdited, version.LastEdited);

        if (version.LowestEdited != null)
            writer.WriteAttributeString(Parts.LowestEdited, version.LowestEdited);

        if (version.BuildVersion != null)
            writer.WriteAttributeString(Parts.BuildVersion, version.BuildVersion);

        if (version.CodeName != null)
            writer.WriteAttributeString(Parts.CodeName, version.CodeName);

        writer.WriteEndElement();
    }

    private void WriteSheetProtection(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        // The protection element is written only when at least one of the two flags is set.
        if (workbook.IsCellProtection || workbook.IsWindowProtection)
        {
            ProtectionPassword pwd = workbook.Password;
            writer.WriteStartElement(Parts.WorkbookProtection);
            if (pwd != null)
            {
                UInt16 pass = pwd.ᜀ();
                // A zero value is left out; other values are written as invariant-culture
                // decimals.
                if (pass != 0)
                    writer.WriteAttributeString(Parts.WorkbookPassword, pass.ToString(NumberFormatInfo.InvariantInfo));
            }
            WriteBoolAttribute(writer, "lockRevision", workbook.IsCellProtection, false);
            WriteBoolAttribute(writer, "lockStructure", workbook.IsWindowProtection, false);

            writer.WriteEndElement();
        }
    }

    public void WriteDrawingObjects(XmlWriter writer, sprṀ collection)
    {
        // A null collection returns before the writer check, so a null writer does not throw in
        // that case.
        if (collection == null)
            return;

        if (writer == null)
            throw new ArgumentNullException("writer");

        List<Rectangle> rects = collection.ᜄ();
        if (rects != null && rects.Count > 0)
        {
            writer.WriteStartElement(Parts.Shapes);
            int nCount = rects.Count;
            // The count attribute matches the number of child elements written below.
            writer.WriteAttributeString("count", nCount.ToString());

            for (int i = 0; i < nCount; i++)
            {
                Rectangle rc = rects[i];
                // The range is looked up by its rectangle, and its address goes into the Type
                // attribute.
                sprῼ.CellRange range = collection.ᜄ(rc);
                writer.WriteStartElement(Parts.LinkedShape);
                writer.WriteAttributeString(Parts.Type, GetRangeAddress(range));
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
    }

    public void WriteDefinedNames(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        NamedRangeCollection names = workbook.InnerNamesColection;
        int count = 0;
        if (names != null)
            count = names.ᜊ();

        // With no names, or a null collection, the definedNames element is not written.
        if (count <= 0)
            return;

        names.ᜆ();
        writer.WriteStartElement("definedNames");

        for (int i = 0; i < count; i++)
        {
            XlsName name = (XlsName)names.ᜁ(i);
            // Names that are null, contain '[' or whose record check returns true are skipped, so
            // the element can end up with fewer children than count.
            if (name.Name == null)
                continue;
            if (name.Name.IndexOf('[') != -1)
                continue;
            if (name.Record.ᜉ())
                continue;

            WriteDefinedName(writer, (INamedRange)name);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns the map produced by WriteCellFormatGroup; vml is passed by ref so the
    /// conditional-format pass can change it for the caller.
    /// </summary>
    public Dictionary<int, int> WriteWorkbook(XmlWriter writer, ref Stream vml)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        writer.WriteStartDocument(true);
        writer.WriteStartElement(Parts.Workbook, Parts.MainNamespace);
        writer.WriteAttributeString(Parts.Workbook, Parts.StrictNamespace, null, Parts.MainStrictNamespace);
        writer.WriteAttributeString(Parts.Workbook, Parts.Namespace, Parts.MainNamespace);
        writer.WriteAttributeString(Parts.Workbook, Parts.ExcelNamespace, null, Parts.RelationsNamespace);

        WriteNumberFormats(writer);
        WriteFonts(writer);

        // The fill and border index arrays must exist before cell formats are written, since both
        // format writers take them.
        int[] fills = WriteFills(writer);
        int[] borders = WriteBorders(writer);

        Dictionary<int, int> dicIdToIndex = WriteCellFormats(writer, fills, borders);
        Dictionary<int, int> dic = WriteCellFormatGroup(writer, fills, borders, dicIdToIndex);

        WriteDictionaryElement(writer, dicIdToIndex);

        int sheetscount = 0;
        // Per-sheet conditional formats are serialized when vml is null or the holder value is not
        // int.MinValue; sheetscount accumulates across sheets through ref.
        if (vml == null || workbook.DataHolder.ᜐ() != int.MinValue)
        {
            streams = new List<Stream>();

            Stream ms;
            XlsWorksheetsCollection wss = workbook.InnerWorksheets;
            int i = 0, length = wss.Count;

            for (; i < length; i++)
            {
                XlsWorksheet sheet = (XlsWorksheet)wss[i];
                XlsWorksheetConditionalFormats coll = sheet.ConditionalFormats;
                ms = SerializeConditionalFormats(ref vml, coll, ref sheetscount);
                streams.Add(ms);
            }
        }

        // The vml stream is copied only when it exists and the holder value is below a positive
        // sheet count. Otherwise the dxf collection is written if present; for example, with
        // int.MinValue and a non-null vml the loop is skipped, sheetscount stays 0, and the dxf
        // branch runs.
        if (vml != null && workbook.DataHolder.ᜐ() < sheetscount && sheetscount > 0)
            WriteStreamElement(writer, vml);
        else if (workbook.DxfCollection != null)
            WriteConditionalFormats(writer, workbook.DxfCollection);

        WriteTableStyles(writer);
        WriteColors(writer);

        Stream wsStream = workbook.DataHolder.rfy();
        if (wsStream != null)
        {
            // The stream is rewound so its whole content is copied, whatever position earlier use
            // left it at.
            wsStream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, wsStream, true);
        }

        writer.WriteEndElement();
        return dic;
    }

    public void WriteRelations(XmlWriter writer, RelationsCollection rels)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        // With null or empty rels, nothing is written, not even the XML declaration.
        if (rels != null && rels.Count > 0)
        {
            writer.WriteStartDocument(true);
            // The same string is used as both the element's local name and its namespace.
            writer.WriteStartElement(Relations.PrefixRelationPackage, Relations.PrefixRelationPackage);
            foreach (KeyValuePair<String, sprᬁ> pair in rels)
            {
                WriteAttributedElement(writer, pair.Key, pair.Value);
            }
            writer.WriteEndElement();
        }
    }
}
