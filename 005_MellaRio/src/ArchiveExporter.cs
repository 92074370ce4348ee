/*
 * Writes a workbook as a zip package onto the given stream, either built fresh or carried over in
 * part from a source package the book was loaded from. Export calls Prepare, which opens the
 * source reader, builds the ExportContext2 and creates the deflate-compressed OutputTarget. It
 * then writes a fixed sequence of parts: copied source entries first, then workbook-level parts,
 * then each sheet's parts, then the index, SmartArt, VBA and custom XML parts, and finally it
 * finishes the archive. Each generated part gets its own writer from XmlReaderFactory.CreateWriter
 * over the shared archive and is flushed before the next entry is opened. Copying goes through
 * CopyEntries, which sends relationship entries through CopyRelations so their contents are
 * re-read and recorded on the source package.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class ArchiveExporter
{
    /// <summary>
    /// The workbook being exported. The constructor sets its version, and Prepare asks its context
    /// to prepare and to supply the optional source package.
    /// </summary>
    private StyleSheet book;
    private Stream stream;
    /// <summary>
    /// The zip being written. It is null until Prepare runs, and every write method assumes Prepare
    /// has already been called.
    /// </summary>
    private OutputTarget archive;
    /// <summary>
    /// Shared export state: sheets, relations, drawings, chart numbers, shared strings and content
    /// overrides. It is built in Prepare and read by almost every write method.
    /// </summary>
    private ExportContext2 context;
    /// <summary>
    /// True only for the Xltm and Xlsm formats. It is handed to the context, and WriteVbaProject
    /// needs it before writing any macro binary.
    /// </summary>
    private bool macroEnabled;
    /// <summary>
    /// Archive of the package the book was loaded from, taken from the source reader in Prepare. It
    /// stays null when there is no source package or reader, and every copy method then returns
    /// without writing.
    /// </summary>
    private ConvertOptions sourceArchive;
    private ExportOptions options;
    /// <summary>
    /// Created in Export after the drawings and before the sheets. Each worksheet writer receives
    /// it, and WriteIndex writes it once all sheets are done.
    /// </summary>
    private FileIndexer indexer;
    /// <summary>
    /// The Xlsx initializer is always overwritten by the constructor argument.
    /// </summary>
    private CellFormat5 format = CellFormat5.Xlsx;

    /// <summary>
    /// Only stores its arguments and sets flags. Nothing is read or written until Export is called,
    /// so one instance exports once to one stream.
    /// </summary>
    internal ArchiveExporter(StyleSheet book, Stream stream, CellFormat5 format, ExportOptions options)
    {
        this.book = book;
        this.stream = stream;
        this.format = format;
        // The macro flag depends only on the requested format. Whether the book actually has
        // macros is checked later, in WriteVbaProject.
        if (format == CellFormat5.Xltm || format == CellFormat5.Xlsm)
        {
            macroEnabled = true;
        }
        // The book's own version is set to Xlsx whatever format was requested. The requested
        // format reaches the export only through this.format and the context built from it.
        this.book.SetVersion(CellFormat5.Xlsx);
        this.options = options;
    }

    /// <summary>
    /// Returns the string that RecordTableEnumerator.b gives for the key, with an empty first
    /// argument. Every part path, relationship type and XML name in this class comes from here, so
    /// the same key can feed different positions.
    /// </summary>
    private static string Text(int key)
    {
        return RecordTableEnumerator.b("", key);
    }

    /// <summary>
    /// Runs the whole export. Prepare must come first because it creates the context and the
    /// archive that every later step writes to. Progress is started before Prepare and finished
    /// only after archive.Finish succeeds.
    /// </summary>
    internal void Export()
    {
        book.GetContext().GetProgress().Start();
        Prepare();
        try
        {
            // Source entries go in before any generated part. CopyRelations, reached from here,
            // also adds the copied relationships to the source package's records.
            CopySourceParts();
            WriteDefaults();
            WriteRawXml();
            WriteStatistics();
            WriteSlicers();
            WriteVbaPart();
            WriteDocumentParts();
            WriteTimelines();
            WriteGuides();
            WriteExternalLinks();
            WriteWorkbook();
            WriteContent();
            WriteManifest();
            WriteWorkbookRelations();
            WriteDrawings();
            // The indexer needs the shared strings collected in the context and must exist before
            // WriteSheets, because WriteWorksheet hands it to each CalcChainPart.
            indexer = new FileIndexer(book, context.Strings);
            WriteSheets();
            // The index is written only after every sheet has been written with this same indexer.
            WriteIndex();
            WriteSmartArt();
            WriteVbaProject();
            WriteCustomXml();
            // Finish completes the zip on the stream. Progress is reported finished only if every
            // step before it returned without throwing.
            archive.Finish();
            book.GetContext().GetProgress().Finish();
        }
        finally
        {
            // Runs on success and on failure after Prepare, so the source reader is not left open
            // when a write step throws.
            if (book.SourcePackage != null && book.SourcePackage.Reader != null)
            {
                book.SourcePackage.Reader.Close();
            }
        }
    }

    /// <summary>
    /// Writes the workbook's raw XML text unchanged through WriteRaw, with no parsing or escaping.
    /// Null or empty text produces no entry.
    /// </summary>
    private void WriteRawXml()
    {
        if (context.Workbook.GetRawXml() == null)
        {
            return;
        }
        if (context.Workbook.GetRawXml().Length <= 0)
        {
            return;
        }
        string path = Text(11);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        writer.WriteRaw(context.Workbook.GetRawXml());
        writer.Flush();
    }

    /// <summary>
    /// Writes the macro binary only when the book has macros and the target format is
    /// macro-enabled. A macro book exported as plain Xlsx loses its project here.
    /// </summary>
    private void WriteVbaProject()
    {
        if (!book.HasMacros())
        {
            return;
        }
        if (!macroEnabled)
        {
            return;
        }
        // When the book came from a package that had a VBA project, the binary and its related
        // entries are copied byte for byte instead of being regenerated.
        if (book.SourcePackage != null && book.SourcePackage.VbaPath != null)
        {
            CopyVbaProject();
            return;
        }
        // Otherwise the context supplies the project stream. Its whole length, cast to int, sizes
        // the buffer, and the stream is closed after one Read call.
        Stream vba = book.GetContext().GetVbaStream();
        int length = (int)vba.Length;
        byte[] data = new byte[length];
        vba.Read(data, 0, length);
        vba.Close();
        string name = Text(19);
        // Binary entries are timestamped with the current time, not with the source entry's time.
        ImageEntry entry = archive.AddEntry(name);
        entry.SetDate(DateTime.Now);
        archive.Write(data, 0, data.Length);
        archive.Flush();
    }

    /// <summary>
    /// For each OLE object listed in the source package, copies its part, found by file name under
    /// the key-5 folder, and that part's relationship entry. It then parses the relationship entry
    /// and copies every target it names, so the embedded files the object points to come along too.
    /// </summary>
    private void CopyOleObjects()
    {
        if (book.SourcePackage == null)
        {
            return;
        }
        ArrayList objects = book.SourcePackage.OleObjects.Items;
        for (int i = 0; i < objects.Count; i++)
        {
            DefinedName2 item = (DefinedName2)objects[i];
            string fileName = Path.GetFileName(item.SourcePath);
            string partPath = Text(5) + fileName;
            CopyEntries(partPath, partPath, false);
            string relsPath = Text(5) + fileName + Text(5);
            CopyEntries(relsPath, relsPath, false);
            // Without a source archive no relationship entry can be read, so the whole method ends
            // here rather than moving to the next object.
            if (sourceArchive == null)
            {
                return;
            }
            // Objects with no relationship entry in the source have nothing further to copy.
            if (sourceArchive.IndexOf(relsPath, true) == -1)
            {
                continue;
            }
            XmlTextReader reader = PackageIO.OpenReader(sourceArchive, relsPath);
            // ReadTable gives the relationships as a Hashtable of FormatEntry values. A null or
            // empty table means there are no targets to copy.
            Hashtable relations = RecordStrings.ReadTable(reader);
            reader.Close();
            if (relations == null || relations.Count <= 0)
            {
                continue;
            }
            foreach (FormatEntry relation in relations.Values)
            {
                if (relation == null)
                {
                    continue;
                }
                string target = relation.Target;
                // Relationship targets are relative, so they are prefixed with the key-5 folder
                // before being matched against source entry names.
                target = Text(5) + target;
                CopyEntries(target, target, false);
            }
        }
    }

    /// <summary>
    /// Copies source OLE objects first, then writes one drawing part per entry in context.Drawings,
    /// which maps each Anchor to its DefinedName2. Each drawing also gets a relationship part and,
    /// when it has comments, a comments part.
    /// </summary>
    private void WriteDrawings()
    {
        if (book.SourcePackage != null)
        {
            ArrayList objects = book.SourcePackage.OleObjects.Items;
            if (objects.Count > 0)
            {
                CopyOleObjects();
            }
        }
        Hashtable drawings = context.Drawings;
        if (drawings == null)
        {
            return;
        }
        IDictionaryEnumerator enumerator = drawings.GetEnumerator();
        while (enumerator.MoveNext())
        {
            Anchor anchor = (Anchor)enumerator.Key;
            // Anchors marked as copied are skipped; their parts are expected to arrive through the
            // source-copy steps.
            if (anchor.IsCopied)
            {
                continue;
            }
            DefinedName2 drawing = (DefinedName2)enumerator.Value;
            string partPath;
            string relsPath;
            string commentsPath;
            // Unnamed drawings get all three paths from their Number. For example, Number 3 puts 3
            // between the key-16 strings in each path.
            if (drawing.Name == null)
            {
                partPath = string.Concat(Text(16), drawing.Number, Text(16));
                relsPath = string.Concat(Text(16), drawing.Number, Text(16));
                commentsPath = string.Concat(Text(16), drawing.Number, Text(16));
            }
            else
            {
                // A named drawing's paths depend on whether the name contains the key-16 string.
                // Without it, the whole name is used; with it, only the text before it is used.
                int separator = drawing.Name.IndexOf(Text(16));
                if (separator == -1)
                {
                    partPath = Text(16) + drawing.Name;
                    relsPath = Text(16) + drawing.Name + Text(16);
                    // Substring(20) requires the name to be at least 20 characters long, otherwise
                    // it throws ArgumentOutOfRangeException. The same holds for baseName on the
                    // other branch.
                    commentsPath = Text(16) + drawing.Name.Substring(20);
                }
                else
                {
                    string baseName = drawing.Name.Substring(0, separator);
                    partPath = Text(16) + baseName + Text(16);
                    relsPath = Text(16) + baseName + Text(16);
                    commentsPath = Text(16) + baseName.Substring(20) + Text(16);
                }
            }
            StylePart stylePart = new StylePart(anchor);
            XmlTextWriter writer = XmlReaderFactory.CreateWriter(partPath, archive);
            stylePart.Write(writer);
            writer.Flush();
            // With existing relations, each target is cut at the first occurrence of the key-16
            // string and given context.ImageExtension. Targets without that string keep their
            // original text.
            if (anchor.Relations != null && anchor.Relations.Count > 0)
            {
                ArrayList relations = new ArrayList();
                foreach (string key in anchor.Relations.Keys)
                {
                    FormatEntry relation = (FormatEntry)anchor.Relations[key];
                    int dot = relation.Target.IndexOf(Text(16));
                    if (dot != -1)
                    {
                        relation.Target = relation.Target.Substring(0, dot) + context.ImageExtension;
                    }
                    relations.Add(anchor.Relations[key]);
                }
                // On this branch the relsPath computed above is not used. The path is rebuilt from
                // the text after the last occurrence of the key-16 string in partPath.
                int last = partPath.LastIndexOf(Text(16));
                partPath = Text(16) + partPath.Substring(last + 1) + Text(16);
                writer = XmlReaderFactory.CreateWriter(partPath, archive);
                XmlListWriter.Write(writer, relations);
                writer.Flush();
            }
            else
            {
                // A drawing with no relations of its own gets a single relationship pointing at
                // the part numbered by drawing.Number.
                string target = string.Concat(Text(16), drawing.Number, Text(16));
                WriteRelationship(relsPath, Text(16), target, null);
            }
            // The comments part is written only for anchors that carry comments. The others move
            // straight on to the next drawing.
            if (anchor.Comments == null)
            {
                continue;
            }
            CommentPart commentPart = new CommentPart(anchor);
            writer = XmlReaderFactory.CreateWriter(commentsPath, archive);
            commentPart.Write(writer);
            writer.Flush();
        }
    }

    /// <summary>
    /// Writes a relationship part holding exactly one entry. Its id is always the key-1 string, and
    /// a null mode leaves the relationship without a target mode.
    /// </summary>
    private void WriteRelationship(string path, string type, string target, string mode)
    {
        ArrayList relations = new ArrayList();
        FormatEntry relation = new FormatEntry(Text(1), type, target, mode);
        relations.Add(relation);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        XmlListWriter.Write(writer, relations);
        writer.Flush();
    }

    /// <summary>
    /// Writes a part for each DDE, External or OLE link that has a non-blank name. Other kinds and
    /// blank names are skipped without using up a number.
    /// </summary>
    private void WriteExternalLinks()
    {
        CellCollection links = book.GetContext().GetExternalLinks();
        if (!context.HasExternalLinks())
        {
            return;
        }
        int number = 0;
        for (int i = 0; i < links.Count; i++)
        {
            ElementBuilder link = links.GetItem(i);
            string name = link.GetName();
            if (name == null || name.Trim().Length == 0)
            {
                continue;
            }
            ValueKind5 kind = link.GetKind();
            if (kind != ValueKind5.Dde && kind != ValueKind5.External && kind != ValueKind5.Ole)
            {
                continue;
            }
            // Numbering counts only written links. For example, links [External "a", local, OLE
            // "b"] produce parts numbered 1 and 2.
            number++;
            string partPath = string.Concat(Text(4), number, Text(4));
            string relsPath = string.Concat(Text(4), number, Text(4));
            // DDE links get only their link part. External and OLE links may also get a
            // relationship part.
            if (kind == ValueKind5.External || kind == ValueKind5.Ole)
            {
                string target = null;
                string type = Text(4);
                // External links use GetTarget() directly. OLE links use the address from the
                // two-output overload and set the type again.
                if (kind != ValueKind5.Ole)
                {
                    target = link.GetTarget();
                }
                else
                {
                    string source;
                    string address;
                    link.GetTarget(out source, out address);
                    target = address;
                    type = Text(4);
                }
                target = target.Replace(Text(4), Text(4));
                // A relationship part is written only when a non-empty target is found.
                if (target != null && target != "")
                {
                    WriteRelationship(relsPath, type, target, Text(4));
                }
            }
            // The link part itself is written for every counted link, whether or not a
            // relationship part was produced.
            XmlTextWriter writer = XmlReaderFactory.CreateWriter(partPath, archive);
            WorksheetXmlWriter linkWriter = new WorksheetXmlWriter(context, link);
            linkWriter.WriteDocument(writer);
            writer.Flush();
        }
    }

    /// <summary>
    /// Writes the sheet's field lookup part through SharedStringsPart under the key-12 folder. It
    /// adds a relationship part when relations exist, then each attached file, registered with the
    /// context so the content types cover it. A lookup with null Content produces nothing.
    /// </summary>
    private void WriteFieldLookup(SheetPartWriter sheet)
    {
        FieldMap lookup = sheet.FieldLookup;
        if (lookup.Content == null)
        {
            return;
        }
        string partPath = Text(12) + lookup.FileName;
        SharedStringsPart part = new SharedStringsPart(sheet);
        part.Write(archive, partPath);
        string folder = Text(12);
        string relsPath = folder + lookup.FileName + Text(12);
        if (lookup.Relations.Count > 0)
        {
            XmlTextWriter writer = XmlReaderFactory.CreateWriter(relsPath, archive);
            XmlListWriter.Write(writer, lookup.Relations);
            writer.Flush();
        }
        int count = lookup.Files.Count;
        if (count == 0)
        {
            return;
        }
        for (int i = 0; i < count; i++)
        {
            FileEntry file = (FileEntry)lookup.Files[i];
            WriteFile(file);
            context.AddPart(file.Name);
        }
    }

    /// <summary>
    /// Writes the sheets in context order. With optimized settings, each sheet's data is released
    /// right after its parts are written to keep memory low, so no later step can read that sheet's
    /// data.
    /// </summary>
    private void WriteSheets()
    {
        for (int i = 0; i < context.Sheets.Count; i++)
        {
            SheetPartWriter sheet = (SheetPartWriter)context.Sheets[i];
            WriteSheet(sheet);
            if (book.GetSettings().IsOptimized())
            {
                sheet.Workbook.GetData().Release();
            }
        }
    }

    /// <summary>
    /// A worksheet gets a CalcChainPart main part and a chartsheet gets a RichTextPart. Sheets of
    /// any other kind get no main part but still go through every dependent-part step below.
    /// </summary>
    private void WriteSheet(SheetPartWriter sheet)
    {
        if (sheet.Workbook.GetKind() == LineStyle3.Worksheet)
        {
            WriteWorksheet(sheet);
        }
        else if (sheet.Workbook.GetKind() == LineStyle3.Chartsheet)
        {
            WriteChartsheet(sheet);
        }
        // Each dependent step checks its own collection and writes nothing when it is empty or
        // null.
        WriteSheetRelations(sheet);
        WriteComments(sheet);
        WriteDrawing(sheet);
        WriteFieldLookup(sheet);
        WriteTables(sheet.Drawing.Tables);
        WriteChartBinding(sheet);
        WriteCharts(sheet);
        WriteDefinedNameEntries(sheet);
        WriteOleObjects(sheet);
        WritePackageParts(sheet);
        WriteObjects(sheet);
        WriteEmbeddings(sheet);
        WriteShapes(sheet);
    }

    /// <summary>
    /// Writes one part per shape that has a Path, using the Path as the full entry name. Shapes
    /// without a path are skipped.
    /// </summary>
    private void WriteShapes(SheetPartWriter sheet)
    {
        RecordContext workbook = sheet.Workbook;
        ShapeCollection2 shapes = workbook.GetShapes();
        if (shapes.Count == 0)
        {
            return;
        }
        for (int i = 0; i < shapes.Count; i++)
        {
            ShapeItem shape = shapes.GetItem(i);
            string path = shape.Path;
            if (path == null)
            {
                continue;
            }
            XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
            ShapePart part = new ShapePart(context, shape);
            part.Write(writer);
            writer.Flush();
        }
    }

    /// <summary>
    /// Each package part is stored as raw bytes under the key-12 prefix, named by its Unit.
    /// </summary>
    private void WritePackageParts(SheetPartWriter sheet)
    {
        int count = sheet.PackageParts.Count;
        if (count == 0)
        {
            return;
        }
        for (int i = 0; i < count; i++)
        {
            Descriptor part = (Descriptor)sheet.PackageParts[i];
            string name = Text(12) + part.Unit;
            ImageEntry entry = archive.AddEntry(name);
            entry.SetDate(DateTime.Now);
            archive.Write(part.Data, 0, part.Data.Length);
            archive.Flush();
        }
    }

    /// <summary>
    /// ObjectMap keys are full entry names and its values are byte arrays, written unchanged. A
    /// null or empty map adds nothing.
    /// </summary>
    private void WriteObjects(SheetPartWriter sheet)
    {
        if (sheet.ObjectMap == null)
        {
            return;
        }
        if (sheet.ObjectMap.Count == 0)
        {
            return;
        }
        foreach (string name in sheet.ObjectMap.Keys)
        {
            ImageEntry entry = archive.AddEntry(name);
            entry.SetDate(DateTime.Now);
            byte[] data = (byte[])sheet.ObjectMap[name];
            archive.Write(data, 0, data.Length);
            archive.Flush();
        }
    }

    /// <summary>
    /// Needs both a source package and sheet controls. For each sheet relationship of the key-5
    /// type, the control stored under the relation's target is written with FontWriter, and its
    /// relationship entry is copied from the source under the same name.
    /// </summary>
    private void WriteOleObjects(SheetPartWriter sheet)
    {
        if (book.SourcePackage == null)
        {
            return;
        }
        if (sheet.Workbook.Controls == null)
        {
            return;
        }
        int count = sheet.Relationships.Count;
        for (int i = 0; i < count; i++)
        {
            FormatEntry relation = (FormatEntry)sheet.Relationships[i];
            if (!(relation.Type == Text(5)))
            {
                continue;
            }
            // Relationships whose target has no matching control are skipped.
            object item = sheet.Workbook.Controls.Items[relation.Target];
            if (item == null)
            {
                continue;
            }
            CellRecord3 record = (CellRecord3)item;
            FontWriter writer = new FontWriter(sheet, record.Data);
            string partPath = Text(5) + Path.GetFileName(relation.Target);
            writer.Write(archive, partPath);
            string relsPath = Text(5) + Path.GetFileName(relation.Target) + Text(5);
            CopyFile(relsPath, relsPath);
        }
    }

    /// <summary>
    /// Writes each non-empty bundle's bytes as an entry under the key-7 prefix, named by Text3.
    /// Empty bundles add no entry.
    /// </summary>
    private void WriteDefinedNameEntries(SheetPartWriter sheet)
    {
        int count = sheet.DefinedNameEntries.Count;
        if (count == 0)
        {
            return;
        }
        for (int i = 0; i < count; i++)
        {
            RecordBundle bundle = (RecordBundle)sheet.DefinedNameEntries[i];
            if (bundle.Item.IsEmpty())
            {
                continue;
            }
            byte[] data = bundle.Item.ToArray();
            string name = Text(7) + bundle.Text3;
            ImageEntry entry = archive.AddEntry(name);
            entry.SetDate(DateTime.Now);
            archive.Write(data, 0, data.Length);
            archive.Flush();
        }
    }

    /// <summary>
    /// Embeddings maps each CellRef2 to a relationship id. The id is resolved against the sheet's
    /// relationships to find where the embedded part goes.
    /// </summary>
    private void WriteEmbeddings(SheetPartWriter sheet)
    {
        if (sheet.Embeddings.Count == 0)
        {
            return;
        }
        IDictionaryEnumerator enumerator = sheet.Embeddings.GetEnumerator();
        while (enumerator.MoveNext())
        {
            CellRef2 embedding = (CellRef2)enumerator.Key;
            string id = (string)enumerator.Value;
            FormatEntry relation = RecordStrings.Find(sheet.Relationships, id);
            // The first two characters of the relative target are dropped before the key-4 prefix
            // is added.
            string path = Text(4) + relation.Target.Substring(2);
            XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
            EmbeddedPart part = new EmbeddedPart(sheet, embedding);
            part.Write(writer);
            writer.Flush();
            // Each embedded part gets a content-type override, registered on the context under the
            // key-4 prefix plus its path.
            context.AddOverride(Text(4) + path, Text(4));
            if (embedding.Relations == null || embedding.Relations.Count <= 0)
            {
                continue;
            }
            ArrayList relations = new ArrayList();
            foreach (string key in embedding.Relations.Keys)
            {
                relations.Add(embedding.Relations[key]);
            }
            // When the embedding has relations, its relationship part path is rebuilt from the
            // text after the last occurrence of the key-4 string, as WriteDrawings does.
            int last = path.LastIndexOf(Text(4));
            path = Text(4) + path.Substring(last + 1) + Text(4);
            writer = XmlReaderFactory.CreateWriter(path, archive);
            XmlListWriter.Write(writer, relations);
            writer.Flush();
        }
    }

    /// <summary>
    /// Writes a part for each chart, numbered by context.ChartNumbers, plus a relationship to the
    /// drawing its anchor maps to. The int cast throws if a chart has no number assigned.
    /// </summary>
    private void WriteCharts(SheetPartWriter sheet)
    {
        WorkbookContext2 charts = sheet.Workbook.Charts;
        if (charts == null)
        {
            return;
        }
        if (charts.Count == 0)
        {
            return;
        }
        for (int i = 0; i < charts.Count; i++)
        {
            CellRecord7 chart = charts.GetItem(i);
            int number = (int)context.ChartNumbers[chart];
            string partPath = string.Concat(Text(11), number, Text(11));
            string relsPath = string.Concat(Text(11), number, Text(11));
            // A chart without an anchor ends the method, so charts after it in the collection are
            // not written either.
            if (chart.Anchor == null)
            {
                return;
            }
            DefinedName2 drawing = (DefinedName2)context.Drawings[chart.Anchor];
            XmlTextWriter writer = XmlReaderFactory.CreateWriter(partPath, archive);
            // The chart part is built from the chart and the data of the drawing found through its
            // anchor.
            DrawingPart2 part = new DrawingPart2(chart, drawing.Data);
            part.Write(writer);
            writer.Flush();
            string target = string.Concat(Text(11), drawing.Number, Text(11));
            WriteRelationship(relsPath, Text(11), target, null);
        }
    }

    /// <summary>
    /// Writes each table's part, named by XmlHelper.ToName of its Index, followed by its files,
    /// relations and cache. Through WriteTableCache this calls itself for tables held by a cache,
    /// and stops at caches with no tables.
    /// </summary>
    private void WriteTables(ArrayList tables)
    {
        for (int i = 0; i < tables.Count; i++)
        {
            FormatTable table = (FormatTable)tables[i];
            string path = Text(17) + XmlHelper.ToName(table.Index) + Text(17);
            XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
            SheetXmlWriter tableWriter = new SheetXmlWriter(table);
            tableWriter.WriteWorksheet(writer);
            writer.Flush();
            WriteTableFiles(table);
            if (table.Relations.Count != 0)
            {
                WriteTableRelations(table);
            }
            if (table.Cache != null)
            {
                WriteTableCache(table);
            }
        }
    }

    /// <summary>
    /// Writes each table file and registers its name with the context. An empty list writes
    /// nothing.
    /// </summary>
    private void WriteTableFiles(FormatTable table)
    {
        int count = table.Files.Count;
        if (count == 0)
        {
            return;
        }
        for (int i = 0; i < count; i++)
        {
            FileEntry file = (FileEntry)table.Files[i];
            WriteFile(file);
            context.AddPart(file.Name);
        }
    }

    /// <summary>
    /// Does the same for a drawing's files: each is written through WriteFile and registered with
    /// the context.
    /// </summary>
    private void WriteDrawingFiles(SharedStringTable drawing)
    {
        int count = drawing.Files.Count;
        if (count == 0)
        {
            return;
        }
        for (int i = 0; i < count; i++)
        {
            FileEntry file = (FileEntry)drawing.Files[i];
            WriteFile(file);
            context.AddPart(file.Name);
        }
    }

    /// <summary>
    /// Every attached file goes under the key-11 prefix. The context is given file.Name without
    /// that prefix.
    /// </summary>
    private void WriteFile(FileEntry file)
    {
        string name = Text(11) + file.Name;
        ImageEntry entry = archive.AddEntry(name);
        entry.SetDate(DateTime.Now);
        archive.Write(file.Data, 0, file.Data.Length);
        archive.Flush();
    }

    /// <summary>
    /// The table's relationship part path uses the same ToName(Index) form as the table part.
    /// </summary>
    private void WriteTableRelations(FormatTable table)
    {
        int index = table.Index;
        string path = Text(16) + XmlHelper.ToName(index) + Text(16);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        XmlListWriter.Write(writer, table.Relations);
        writer.Flush();
    }

    /// <summary>
    /// Writes the cache part and its relationship part when relations exist, and registers a
    /// content-type override. It then writes the tables the cache holds.
    /// </summary>
    private void WriteTableCache(FormatTable table)
    {
        string path = Text(1) + table.Cache.FileName;
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        PivotCachePart cachePart = new PivotCachePart(table.Cache);
        cachePart.Write(writer);
        writer.Flush();
        ArrayList relations = table.Cache.Relations;
        if (relations != null && relations.Count > 0)
        {
            string relsPath = Text(1) + table.Cache.FileName + Text(1);
            writer = XmlReaderFactory.CreateWriter(relsPath, archive);
            XmlListWriter.Write(writer, relations);
            writer.Flush();
        }
        context.AddOverride(Text(1) + path, Text(1));
        if (table.Cache.Tables.Count == 0)
        {
            return;
        }
        WriteTables(table.Cache.Tables);
    }

    /// <summary>
    /// Skipped when there is no binding or the binding has no relations. Otherwise it writes the
    /// ConnectionPart and the relations under the key-2 folder, named by FileName.
    /// </summary>
    private void WriteChartBinding(SheetPartWriter sheet)
    {
        FieldMap binding = sheet.ChartBinding;
        if (binding == null)
        {
            return;
        }
        if (binding.Relations == null)
        {
            return;
        }
        if (binding.Relations.Count == 0)
        {
            return;
        }
        string partPath = Text(2) + binding.FileName;
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(partPath, archive);
        ConnectionPart part = new ConnectionPart(sheet);
        part.Write(writer);
        writer.Flush();
        if (binding.Relations != null && binding.Relations.Count > 0)
        {
            string relsPath = Text(2) + binding.FileName + Text(2);
            writer = XmlReaderFactory.CreateWriter(relsPath, archive);
            XmlListWriter.Write(writer, binding.Relations);
            writer.Flush();
        }
    }

    /// <summary>
    /// Writes the drawing content through PivotCachePart, then its files, then its relationship
    /// part. Null Content means nothing at all is written.
    /// </summary>
    private void WriteDrawing(SheetPartWriter sheet)
    {
        SharedStringTable drawing = sheet.Drawing;
        if (drawing.Content == null)
        {
            return;
        }
        string partPath = Text(1) + drawing.FileName;
        string relsPath = Text(1) + drawing.FileName + Text(1);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(partPath, archive);
        PivotCachePart part = new PivotCachePart(drawing);
        part.Write(writer);
        writer.Flush();
        WriteDrawingFiles(drawing);
        if (drawing.Relations == null)
        {
            return;
        }
        if (drawing.Relations.Count <= 0)
        {
            return;
        }
        writer = XmlReaderFactory.CreateWriter(relsPath, archive);
        XmlListWriter.Write(writer, drawing.Relations);
        writer.Flush();
    }

    /// <summary>
    /// Writes the sheet's comments, named by its BasePath, only when HasComments reports some.
    /// </summary>
    private void WriteComments(SheetPartWriter sheet)
    {
        if (!sheet.HasComments())
        {
            return;
        }
        string path = Text(18) + sheet.BasePath;
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        CustomPropsPart part = new CustomPropsPart(sheet);
        part.Write(writer);
        writer.Flush();
    }

    /// <summary>
    /// Writes the sheet's relationships under a path built from ToName(SheetId). Chartsheets get
    /// their path from a separate assignment. Null or empty relationships produce no entry.
    /// </summary>
    private void WriteSheetRelations(SheetPartWriter sheet)
    {
        if (sheet.Relationships == null)
        {
            return;
        }
        if (sheet.Relationships.Count == 0)
        {
            return;
        }
        string path = Text(14) + XmlHelper.ToName(sheet.SheetId) + Text(14);
        if (sheet.Workbook.GetKind() == LineStyle3.Chartsheet)
        {
            path = Text(14) + XmlHelper.ToName(sheet.SheetId) + Text(14);
        }
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        XmlListWriter.Write(writer, sheet.Relationships);
        writer.Flush();
    }

    private void WriteChartsheet(SheetPartWriter sheet)
    {
        string path = Text(17) + XmlHelper.ToName(sheet.SheetId) + Text(17);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        RichTextPart part = new RichTextPart(sheet);
        part.Write(writer);
        writer.Flush();
    }

    /// <summary>
    /// The worksheet writer receives the shared strings and options, and the indexer, which must
    /// already exist when this runs.
    /// </summary>
    private void WriteWorksheet(SheetPartWriter sheet)
    {
        string path = Text(9) + XmlHelper.ToName(sheet.SheetId) + Text(9);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        CalcChainPart part = new CalcChainPart(sheet, context.Strings, options);
        part.Indexer = indexer;
        part.Write(writer);
        writer.Flush();
    }

    /// <summary>
    /// Writes the workbook-level relationships collected in the context, including any recorded
    /// while earlier parts were written.
    /// </summary>
    private void WriteWorkbookRelations()
    {
        string path = Text(14);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        XmlListWriter.Write(writer, context.Relations);
        writer.Flush();
    }

    /// <summary>
    /// Writes the content part, then, for books loaded from a package, copies the relationship
    /// entry that sits next to the source workbook's file.
    /// </summary>
    private void WriteContent()
    {
        string path = Text(4);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        ContentWriter content = new ContentWriter(context);
        content.Write(writer);
        writer.Flush();
        if (book.SourcePackage == null)
        {
            return;
        }
        string source = Text(4) + Path.GetFileName(book.SourcePackage.WorkbookPath) + Text(4);
        string target = Text(4);
        CopyRelations(source, target);
    }

    /// <summary>
    /// Written only when the book has a manifest.
    /// </summary>
    private void WriteManifest()
    {
        if (book.Manifest == null)
        {
            return;
        }
        string path = Text(14);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        ContentManifest manifest = new ContentManifest(context);
        manifest.Write(writer);
        writer.Flush();
    }

    /// <summary>
    /// Always written, even when the context has nothing for it; what it contains is left to
    /// SmartArtPart.
    /// </summary>
    private void WriteSmartArt()
    {
        string path = Text(16);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        SmartArtPart part = new SmartArtPart(context);
        part.Write(writer);
        writer.Flush();
    }

    /// <summary>
    /// Writes the indexer that every worksheet writer was handed during WriteSheets.
    /// </summary>
    private void WriteIndex()
    {
        string path = Text(0);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        indexer.Write(writer);
        writer.Flush();
    }

    private void WriteWorkbook()
    {
        string path = Text(0);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        WorksheetXmlWriter2 workbookWriter = new WorksheetXmlWriter2(context);
        workbookWriter.WriteWorksheet(writer);
        writer.Flush();
    }

    /// <summary>
    /// GuidePart writes to the archive directly and so opens its own entries.
    /// </summary>
    private void WriteGuides()
    {
        GuidePart guides = new GuidePart(context);
        guides.Write(archive);
    }

    /// <summary>
    /// Builds a small document by hand: a standalone declaration, a root element with one namespace
    /// attribute, and three text elements.
    /// </summary>
    private void WriteCoreProperties()
    {
        string path = Text(18);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        writer.WriteStartDocument(true);
        writer.WriteStartElement(Text(18));
        writer.WriteAttributeString(Text(18), null, Text(18));
        writer.WriteElementString(Text(18), Text(18));
        writer.WriteElementString(Text(18), Text(18));
        writer.WriteElementString(Text(18), Text(18));
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Builds by hand a root element with two namespace attributes and one container holding eight
    /// child elements, each with a single attribute.
    /// </summary>
    private void WriteDefaultTypes()
    {
        string path = Text(5);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        writer.WriteStartDocument(true);
        writer.WriteStartElement(Text(5));
        writer.WriteAttributeString(Text(5), null, Text(5));
        writer.WriteAttributeString(Text(5), Text(5), null, Text(5));
        writer.WriteStartElement(Text(5), null);
        writer.WriteStartElement(Text(5), null);
        writer.WriteAttributeString(Text(5), Text(5));
        writer.WriteEndElement();
        writer.WriteStartElement(Text(5), null);
        writer.WriteAttributeString(Text(5), Text(5));
        writer.WriteEndElement();
        writer.WriteStartElement(Text(5), null);
        writer.WriteAttributeString(Text(5), Text(5));
        writer.WriteEndElement();
        writer.WriteStartElement(Text(5), null);
        writer.WriteAttributeString(Text(5), Text(5));
        writer.WriteEndElement();
        writer.WriteStartElement(Text(5), null);
        writer.WriteAttributeString(Text(5), Text(5));
        writer.WriteEndElement();
        writer.WriteStartElement(Text(5), null);
        writer.WriteAttributeString(Text(5), Text(5));
        writer.WriteEndElement();
        writer.WriteStartElement(Text(5), null);
        writer.WriteAttributeString(Text(5), Text(5));
        writer.WriteEndElement();
        writer.WriteStartElement(Text(5), null);
        writer.WriteAttributeString(Text(5), Text(5));
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Same layout as WriteDefaultTypes, but the container holds a single child element.
    /// </summary>
    private void WriteRootTypes()
    {
        string path = Text(6);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        writer.WriteStartDocument(true);
        writer.WriteStartElement(Text(6));
        writer.WriteAttributeString(Text(6), null, Text(6));
        writer.WriteAttributeString(Text(6), Text(6), null, Text(6));
        writer.WriteStartElement(Text(6), null);
        writer.WriteStartElement(Text(6), null);
        writer.WriteAttributeString(Text(6), Text(6));
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Same layout again, with eleven child elements in the container.
    /// </summary>
    private void WriteExtendedTypes()
    {
        string path = Text(15);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        writer.WriteStartDocument(true);
        writer.WriteStartElement(Text(15));
        writer.WriteAttributeString(Text(15), null, Text(15));
        writer.WriteAttributeString(Text(15), Text(15), null, Text(15));
        writer.WriteStartElement(Text(15), null);
        writer.WriteStartElement(Text(15), null);
        writer.WriteAttributeString(Text(15), Text(15));
        writer.WriteEndElement();
        writer.WriteStartElement(Text(15), null);
        writer.WriteAttributeString(Text(15), Text(15));
        writer.WriteEndElement();
        writer.WriteStartElement(Text(15), null);
        writer.WriteAttributeString(Text(15), Text(15));
        writer.WriteEndElement();
        writer.WriteStartElement(Text(15), null);
        writer.WriteAttributeString(Text(15), Text(15));
        writer.WriteEndElement();
        writer.WriteStartElement(Text(15), null);
        writer.WriteAttributeString(Text(15), Text(15));
        writer.WriteEndElement();
        writer.WriteStartElement(Text(15), null);
        writer.WriteAttributeString(Text(15), Text(15));
        writer.WriteEndElement();
        writer.WriteStartElement(Text(15), null);
        writer.WriteAttributeString(Text(15), Text(15));
        writer.WriteEndElement();
        writer.WriteStartElement(Text(15), null);
        writer.WriteAttributeString(Text(15), Text(15));
        writer.WriteEndElement();
        writer.WriteStartElement(Text(15), null);
        writer.WriteAttributeString(Text(15), Text(15));
        writer.WriteEndElement();
        writer.WriteStartElement(Text(15), null);
        writer.WriteAttributeString(Text(15), Text(15));
        writer.WriteEndElement();
        writer.WriteStartElement(Text(15), null);
        writer.WriteAttributeString(Text(15), Text(15));
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Skipped entirely when any source relation pair's Source contains the key-3 string. Otherwise
    /// it needs themes or an existing theme relation. It then writes the theme, core and app
    /// property parts, the three hand-built documents and three single-relationship parts.
    /// </summary>
    private void WriteDocumentParts()
    {
        WorkbookPart source = book.SourcePackage;
        if (source != null)
        {
            ArrayList pairs = source.Relations;
            foreach (RelationPair pair in pairs)
            {
                if (pair.Source.IndexOf(Text(3)) != -1)
                {
                    return;
                }
            }
        }
        // Either a theme relation already in the context or at least one theme in the workbook is
        // enough to go on.
        bool hasTheme = context.HasRelation(context.Relations, Text(3));
        RelationSet themes = context.Workbook.GetThemes();
        if (themes.Count == 0 && !hasTheme)
        {
            return;
        }
        string path = Text(3);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        ThemePart theme = new ThemePart(context);
        theme.Write(writer);
        writer.Flush();
        WriteCoreProperties();
        path = Text(3);
        writer = XmlReaderFactory.CreateWriter(path, archive);
        AppPropsPart appProps = new AppPropsPart(context);
        appProps.Write(writer);
        writer.Flush();
        WriteDefaultTypes();
        WriteRootTypes();
        WriteExtendedTypes();
        // Each of the three relationship parts below holds exactly one relationship with its id,
        // type and target set field by field.
        ArrayList relations = new ArrayList();
        FormatEntry relation = new FormatEntry();
        relation.Id = Text(3);
        relation.Type = Text(3);
        relation.Target = Text(3);
        relations.Add(relation);
        string relsPath = Text(3);
        writer = XmlReaderFactory.CreateWriter(relsPath, archive);
        XmlListWriter.Write(writer, relations);
        writer.Flush();
        relations = new ArrayList();
        relation = new FormatEntry();
        relation.Id = Text(3);
        relation.Type = Text(3);
        relation.Target = Text(3);
        relations.Add(relation);
        relsPath = Text(3);
        writer = XmlReaderFactory.CreateWriter(relsPath, archive);
        XmlListWriter.Write(writer, relations);
        writer.Flush();
        relations = new ArrayList();
        relation = new FormatEntry();
        relation.Id = Text(3);
        relation.Type = Text(3);
        relation.Target = Text(3);
        relations.Add(relation);
        relsPath = Text(3);
        writer = XmlReaderFactory.CreateWriter(relsPath, archive);
        XmlListWriter.Write(writer, relations);
        writer.Flush();
    }

    /// <summary>
    /// Written only when the context reports VBA content. The binary itself comes later, from
    /// WriteVbaProject.
    /// </summary>
    private void WriteVbaPart()
    {
        if (!context.HasVba())
        {
            return;
        }
        string path = Text(4);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        VbaPart part = new VbaPart(context);
        part.Write(writer);
        writer.Flush();
    }

    /// <summary>
    /// Slicers, statistics and defaults are written unconditionally. Their writers decide what each
    /// part holds.
    /// </summary>
    private void WriteSlicers()
    {
        string path = Text(15);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        SlicerPart part = new SlicerPart(context);
        part.Write(writer);
        writer.Flush();
    }

    private void WriteStatistics()
    {
        string path = Text(13);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        StatisticsXmlWriter statistics = new StatisticsXmlWriter(context);
        statistics.WriteXml(writer);
        writer.Flush();
    }

    private void WriteDefaults()
    {
        string path = Text(12);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        XmlListWriter.WriteDefaults(context, writer);
        writer.Flush();
    }

    /// <summary>
    /// Always written, as the last part before the archive is finished.
    /// </summary>
    private void WriteCustomXml()
    {
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(Text(11), archive);
        CustomXmlPart part = new CustomXmlPart(context);
        part.Write(writer);
        writer.Flush();
    }

    /// <summary>
    /// No part is written when the timelines are null or empty.
    /// </summary>
    private void WriteTimelines()
    {
        ConnectionSource timelines = context.Workbook.GetContext().GetTimelines();
        if (timelines == null)
        {
            return;
        }
        if (timelines.Count == 0)
        {
            return;
        }
        string path = Text(19);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, archive);
        TimelinePart part = new TimelinePart(context);
        part.Write(writer);
        writer.Flush();
    }

    /// <summary>
    /// Copies every source entry under the key-0 prefix whose file name the source package does not
    /// already contain. Those entries keep their original names.
    /// </summary>
    private void CopyRemainingEntries()
    {
        if (sourceArchive == null)
        {
            return;
        }
        string prefix = Text(0);
        foreach (ImageEntry entry in sourceArchive)
        {
            if (!entry.GetName().StartsWith(prefix))
            {
                continue;
            }
            if (book.SourcePackage.Contains(Path.GetFileName(entry.GetName())))
            {
                continue;
            }
            CopyEntry(entry, entry.GetName());
        }
    }

    /// <summary>
    /// Copies the source VBA binary to a fixed path and its relationship entry. When the source
    /// package has a signature relation, it copies that target too.
    /// </summary>
    private void CopyVbaProject()
    {
        string path = book.SourcePackage.VbaPath;
        CopyFile(path, Text(15));
        CopyFile(Text(15) + Path.GetFileName(path) + Text(15), Text(15));
        XmlEntry signature = book.SourcePackage.FindRelation(Text(15));
        if (signature == null)
        {
            return;
        }
        string target = signature.Target;
        // Zip entry names have no leading slash, so an absolute target such as "/x/sig.bin" is
        // matched as "x/sig.bin".
        if (target[0] == '/')
        {
            target = target.Substring(1);
        }
        CopyFile(target, target);
    }

    /// <summary>
    /// Copies a set of source folders, two of them only when the book's options are enabled or it
    /// has custom parts. It then copies one file, the remaining entries, and the source's relation
    /// pairs. Nothing is copied for books without a source package.
    /// </summary>
    private void CopySourceParts()
    {
        if (book.SourcePackage == null)
        {
            return;
        }
        CopyFolder(Text(1));
        CopyFolder(Text(1));
        if (book.GetOptions().IsEnabled())
        {
            CopyFolder(Text(1));
        }
        CopyFolder(Text(1));
        if (book.HasCustomParts())
        {
            CopyFolder(Text(1));
        }
        CopyFolder(Text(1));
        CopyFolder(Text(1));
        CopyFolder(Text(1));
        CopyFolder(Text(1));
        CopyFile(Text(1), Text(1));
        CopyFolder(Text(1));
        CopyRemainingEntries();
        CopySourceRelations();
    }

    /// <summary>
    /// For each relation pair, copies the source file to its target name, then rewrites the pair's
    /// relationship entry under the matching target path.
    /// </summary>
    private void CopySourceRelations()
    {
        if (book.SourcePackage == null)
        {
            return;
        }
        if (book.SourcePackage.Relations.Count == 0)
        {
            return;
        }
        ArrayList pairs = book.SourcePackage.Relations;
        for (int i = 0; i < pairs.Count; i++)
        {
            RelationPair pair = (RelationPair)pairs[i];
            CopyFile(pair.Source, pair.Target);
            string source = XmlHelper.GetRelationsPath(pair.Source);
            string target = XmlHelper.GetRelationsPath(pair.Target);
            CopyRelations(source, target);
        }
    }

    /// <summary>
    /// Reads a source relationship entry, records its relationships on the source package, and
    /// writes them unchanged at the target path. A missing entry or missing archive writes nothing.
    /// </summary>
    private void CopyRelations(string source, string target)
    {
        if (sourceArchive == null)
        {
            return;
        }
        if (sourceArchive.IndexOf(source, true) == -1)
        {
            return;
        }
        XmlTextReader reader = PackageIO.OpenReader(sourceArchive, source);
        ArrayList relations = RecordStrings.ReadList(reader);
        reader.Close();
        book.SourcePackage.AddRelations((ICollection)relations);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(target, archive);
        XmlListWriter.Write(writer, relations);
        writer.Flush();
    }

    /// <summary>
    /// Folder copy: every non-directory entry whose name starts with path, each kept under its own
    /// name.
    /// </summary>
    private void CopyFolder(string path)
    {
        CopyEntries(path, path, true);
    }

    /// <summary>
    /// Exact-name copy: only an entry named exactly source is copied, and it is stored as target.
    /// </summary>
    private void CopyFile(string source, string target)
    {
        CopyEntries(source, target, false);
    }

    private void CopyEntries(string source, string target, bool byPrefix)
    {
        CopyEntries(source, target, byPrefix, null);
    }

    /// <summary>
    /// Walks the whole source archive for each call, so cost grows with the number of entries times
    /// the number of copy calls.
    /// </summary>
    private void CopyEntries(string source, string target, bool byPrefix, string exclude)
    {
        if (sourceArchive == null)
        {
            return;
        }
        foreach (ImageEntry entry in sourceArchive)
        {
            if (byPrefix)
            {
                if (!entry.GetName().StartsWith(source))
                {
                    continue;
                }
            }
            else if (entry.GetName() != source)
            {
                continue;
            }
            if (exclude != null && entry.GetName().IndexOf(exclude) != -1)
            {
                continue;
            }
            // In prefix mode the target is replaced by each matched entry's own name. For example,
            // prefix "media/" copies "media/a.png" to "media/a.png".
            if (byPrefix)
            {
                target = entry.GetName();
            }
            // Directory entries are skipped after matching, so a folder entry such as "media/" is
            // never written.
            if (entry.IsDirectory())
            {
                continue;
            }
            // Targets ending in the key-9 string go through CopyRelations, which parses and
            // records their relationships. Everything else is copied byte for byte.
            if (target.EndsWith(Text(9)))
            {
                CopyRelations(entry.GetName(), target);
            }
            else
            {
                CopyEntry(entry, target);
            }
        }
    }

    /// <summary>
    /// Streams the entry through a 1024-byte buffer until Read returns 0. The final pass writes
    /// zero bytes, and the new entry is timestamped with the current time.
    /// </summary>
    private void CopyEntry(ImageEntry source, string target)
    {
        ImageEntry entry = archive.AddEntry(target);
        entry.SetDate(DateTime.Now);
        byte[] buffer = new byte[1024];
        int read = 0;
        Stream input = sourceArchive.OpenEntry(source);
        do
        {
            read = input.Read(buffer, 0, buffer.Length);
            archive.Write(buffer, 0, read);
        }
        while (read > 0);
        archive.Flush();
    }

    /// <summary>
    /// Prepares the book's context and opens the source reader when there is one. It builds the
    /// export context with the source archive, which may be null, and only then creates the
    /// archive.
    /// </summary>
    private void Prepare()
    {
        book.GetContext().Prepare();
        if (book.SourcePackage != null && book.SourcePackage.Reader != null)
        {
            book.SourcePackage.Reader.Open();
            sourceArchive = book.SourcePackage.Reader.Archive;
        }
        context = new ExportContext2(book, sourceArchive, macroEnabled, format);
        // A book with no sheets throws FormulaException with NoWorksheets before the archive is
        // created, so nothing has been written to the stream.
        if (context.Sheets.Count == 0)
        {
            throw new FormulaException(ErrorCode2.NoWorksheets, Text(3));
        }
        archive = new OutputTarget(stream);
        // Entries are deflate-compressed at the default level.
        archive.SetCompression(ZipCompression.Deflated);
        archive.SetLevel(ZipLevel.Default);
    }
}
