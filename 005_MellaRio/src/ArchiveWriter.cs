/*
 * Saves the workbook held in a WorkbookContext3 as a package of named entries, written through a
 * PackageWriter onto an output stream. WriteToFile or WriteToStream stores the stream, and
 * WriteArchive then runs a fixed sequence. Initialize builds the WorkbookWriter2 and the
 * PackageWriter. Entries from sourceEntries are copied through, followed by workbook-level XML
 * parts and then the parts for each sheet, and packageWriter.axpr() is called last. Each XML part
 * is opened by CreateXmlEntry and flushed by its caller before the next entry starts, while binary
 * entries are copied in 1024-byte chunks. The fields are filled in Initialize, so every other
 * Write method depends on it having run first.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ArchiveWriter
{
    // Fields
    private WorkbookContext3 context;
    /// <summary>
    /// Set by WriteToStream, handed to the PackageWriter in Initialize, and closed by WriteToFile's
    /// finally block.
    /// </summary>
    private Stream outputStream;
    private PackageWriter packageWriter;
    private WorkbookWriter2 workbookWriter;
    /// <summary>
    /// Null unless context.afnv was non-null when Initialize ran; every path that enumerates it is
    /// reached only after an afnv null check.
    /// </summary>
    private RecordCollection4 sourceEntries;
    /// <summary>
    /// Overwritten by the constructor and used only as an argument to the WorkbookWriter2 built in
    /// Initialize.
    /// </summary>
    private bool option = true;
    // Methods
    internal ArchiveWriter(WorkbookContext3 context, bool option)
    {
        this.context = context;
        this.option = option;
    }

    /// <summary>
    /// Any exception from creating the file or writing the package is rethrown as FormulaException
    /// with SaveFailed and the original message only; the inner exception object is not passed on.
    /// </summary>
    internal void WriteToFile(string path)
    {
        try
        {
            FileStream target = File.Create(path);
            this.WriteToStream(target);
        }
        catch (Exception exception)
        {
            throw new FormulaException(ErrorCode3.SaveFailed, exception.Message);
        }
        finally
        {
            // outputStream holds the FileStream created above, so the file is closed on success
            // and on failure.
            if (this.outputStream != null)
            {
                this.outputStream.Close();
            }
        }
    }

    /// <summary>
    /// The caller's stream is not closed here, so ownership stays with the caller; WriteToFile adds
    /// the close.
    /// </summary>
    internal void WriteToStream(Stream stream)
    {
        this.outputStream = stream;
        try
        {
            this.WriteArchive();
        }
        finally
        {
            // This cleanup on context.afnv.hvp runs even when WriteArchive throws, and is skipped
            // when either afnv or hvp is null.
            if (this.context.afnv != null)
            {
                if (this.context.afnv.hvp != null)
                {
                    this.context.afnv.hvp.nab();
                }
            }
        }
    }

    /// <summary>
    /// Entries are appended in exactly this order, and Initialize must come first because it
    /// creates packageWriter and workbookWriter. axpr is called once, after the last entry.
    /// </summary>
    private void WriteArchive()
    {
        this.Initialize();
        this.CopySourceParts();
        this.WriteRelationships();
        this.WriteQueryTables();
        this.WriteCalcChain();
        this.WriteTables();
        this.WriteSettings();
        this.WriteExternalLinks(this.packageWriter);

        string namesPath = RecordTableEnumerator.b("", 15);
        DefinedNamesPart namesPart = new DefinedNamesPart(this, this.workbookWriter);
        namesPart.pdo(namesPath, this.packageWriter);

        string projectPath = RecordTableEnumerator.b("", 15);
        ProjectWriter projectWriter = new ProjectWriter(this, this.workbookWriter);
        projectWriter.Save(projectPath, this.packageWriter);

        // aszh() returns an unsigned value; zero means no record set part is written at all.
        if (this.context.afos().tas.aszh() != 0u)
        {
            string recordsPath = RecordTableEnumerator.b("", 15);
            RecordSetWriter recordSetWriter = new RecordSetWriter(this, this.context);
            recordSetWriter.FlushPart(recordsPath, this.packageWriter);
        }

        this.WriteWorkbookPart();
        this.WriteExternalLinkList();
        this.WriteSheets();
        this.WriteMacroProject();
        this.WriteSettingsPart();
        this.packageWriter.axpr();
    }

    /// <summary>
    /// Copies the entry named by afnv.hvs, then a second entry whose name is built around that
    /// path's file name, and then, when hwh returns a property, the entry named by the property's
    /// Summary.
    /// </summary>
    private void CopySourceMacroProject()
    {
        string sourcePath = this.context.afnv.hvs;
        this.CopyEntry(sourcePath, RecordTableEnumerator.b("", 2));
        this.CopyEntry(RecordTableEnumerator.b("", 2) + Path.GetFileName(sourcePath) + RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
        CustomProperty property = this.context.afnv.hwh(RecordTableEnumerator.b("", 2));
        if (property == null)
        {
            return;
        }

        string text1 = property.Summary;
        // Only one leading '/' is removed, and the trimmed string is used as both source and
        // target, so CopyEntry's exact name comparison runs against the trimmed form; for example,
        // "/a/b.bin" is copied as "a/b.bin".
        if (text1[0] == '/')
        {
            text1 = text1.Substring(1);
        }
        this.CopyEntry(text1, text1);
    }

    private void WriteMacroProject()
    {
        // When afoz() is false, no macro project entry is written.
        if (!this.context.afoz())
        {
            return;
        }

        // When a source path is known, the existing entries are copied through unchanged instead
        // of being regenerated from the context's stream.
        if (this.context.afnv != null && this.context.afnv.hvs != null)
        {
            this.CopySourceMacroProject();
            return;
        }

        Stream stream = this.context.afos().tcx();
        // The buffer is sized to the whole stream so the content can be written as one block into
        // a single entry.
        int length = (int)stream.Length;
        byte[] buffer = new byte[length];
        stream.Read(buffer, 0, length);
        stream.Close();
        string entryName = RecordTableEnumerator.b("", 8);
        ArchiveEntry entry = this.packageWriter.axov(entryName);
        entry.gtc(DateTime.Now);
        this.packageWriter.Write(buffer, 0, buffer.Length);
        this.packageWriter.Flush();
    }

    /// <summary>
    /// Each CopyEntries call copies every source entry under a prefix and keeps its original name.
    /// Two prefixes are copied only when zsq() or afpb() is true, and the two exact-name copies
    /// follow the same pattern. Leftover entries and folders are handled last.
    /// </summary>
    private void CopySourceParts()
    {
        if (this.context.afnv == null)
        {
            return;
        }

        this.CopyEntries(RecordTableEnumerator.b("", 19));
        this.CopyEntries(RecordTableEnumerator.b("", 19));
        this.CopyEntries(RecordTableEnumerator.b("", 19));
        this.CopyEntries(RecordTableEnumerator.b("", 19));
        if (this.context.afok().zsq())
        {
            this.CopyEntries(RecordTableEnumerator.b("", 19));
        }
        this.CopyEntries(RecordTableEnumerator.b("", 19));
        if (this.context.afpb())
        {
            this.CopyEntries(RecordTableEnumerator.b("", 19));
        }
        this.CopyEntries(RecordTableEnumerator.b("", 19));
        this.CopyEntries(RecordTableEnumerator.b("", 19));
        this.CopyEntries(RecordTableEnumerator.b("", 19));
        this.CopyEntry(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        this.CopyEntry(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        this.CopyEntries(RecordTableEnumerator.b("", 19));
        this.CopyRemainingEntries();
        this.CopyFolders();
    }

    /// <summary>
    /// Copies each source entry whose name starts with the prefix, keeping its name, unless
    /// afnv.hwg returns true for that entry's file name.
    /// </summary>
    private void CopyRemainingEntries()
    {
        string text1 = RecordTableEnumerator.b("", 16);
        IEnumerator enumerator = this.sourceEntries.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ArchiveEntry entry = (ArchiveEntry)enumerator.Current;
            if (!entry.gtp().StartsWith(text1))
            {
                continue;
            }
            if (this.context.afnv.hwg(Path.GetFileName(entry.gtp())))
            {
                continue;
            }
            this.CopyEntry(entry, entry.gtp());
        }
    }

    private void CopyFolders()
    {
        if (this.context.afnv == null)
        {
            return;
        }
        // With no folders recorded on afnv, nothing further is copied.
        if (this.context.afnv.hwa.Count == 0)
        {
            return;
        }

        ArrayList folders = this.context.afnv.hwa;
        for (int index = 0; index < folders.Count; index++)
        {
            Folder folder = (Folder)folders[index];
            // Folders whose aprf starts with this prefix are skipped entirely, so neither their
            // content nor their relationships are copied.
            if (folder.aprf.StartsWith(RecordTableEnumerator.b("", 0)))
            {
                continue;
            }
            // The folder's content moves from apre to aprf. The relationships entry is then copied
            // under names that CodeTranslator.QuoteLastSegment derives from the same two paths.
            this.CopyEntry(folder.apre, folder.aprf);
            string text1 = CodeTranslator.QuoteLastSegment(folder.apre);
            string text2 = CodeTranslator.QuoteLastSegment(folder.aprf);
            this.CopyRelationships(text1, text2);
        }
    }

    /// <summary>
    /// Rewrites a relationships list from one name to another, passing the parsed list through
    /// afnv.hwd in between instead of copying the bytes unchanged.
    /// </summary>
    private void CopyRelationships(string source, string target)
    {
        // A result of -1 from goa means no entry with that name exists, in which case no target
        // entry is created.
        if (this.sourceEntries.goa(source, true) == -1)
        {
            return;
        }

        XmlTextReader reader = PackageStreams.OpenXmlReader(this.sourceEntries, source);
        ArrayList entries = XmlEntryReader.ReadEntryList(reader);
        // The reader is closed before the new entry is opened on packageWriter, so the source read
        // finishes first.
        reader.Close();
        this.context.afnv.hwd(entries);
        XmlTextWriter writer = CreateXmlEntry(target, this.packageWriter);
        ListSerializer.WriteRecordList(writer, entries);
        writer.Flush();
    }

    /// <summary>
    /// Only entries with a non-blank prefix and a mode of AddIn, Workbook or Dde are counted. Each
    /// counted entry gets the next link number and an ErrorPart. Workbook and Dde entries can also
    /// get a one-item relationships entry through WriteLinkSheet.
    /// </summary>
    private void WriteExternalLinks(PackageWriter writer)
    {
        EntryCollection3 entries = this.context.afos().tel();
        int linkNumber = 0;
        for (int index = 0; index < entries.Count; index++)
        {
            FilePath path = entries.GetEntry(index);
            string prefix = path.Prefix();
            // Blank or whitespace-only prefixes are skipped before counting, so they leave no gap
            // in the numbering.
            if (prefix == null || prefix.Trim().Length == 0)
            {
                continue;
            }
            if (path.Mode() != ValueKind6.AddIn && path.Mode() != ValueKind6.Workbook && path.Mode() != ValueKind6.Dde)
            {
                continue;
            }

            // The counter increases before the names are built, so numbering starts at 1. For
            // example, the modes [Workbook, Normal, Dde] give numbers 1 and 2, and the second
            // entry uses no number.
            linkNumber++;
            string partName = RecordTableEnumerator.b("", 16) + linkNumber + RecordTableEnumerator.b("", 16);
            string relationsName = RecordTableEnumerator.b("", 16) + linkNumber + RecordTableEnumerator.b("", 16);

            if (path.Mode() == ValueKind6.Workbook || path.Mode() == ValueKind6.Dde)
            {
                string target = path.Root();
                target = target.Replace(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
                string relationType = RecordTableEnumerator.b("", 16);
                // For Dde, the target is the name half returned by SplitPath and the relation type
                // changes; the Root-based target above is discarded.
                if (path.Mode() == ValueKind6.Dde)
                {
                    string root;
                    string name;
                    path.SplitPath(out root, out name);
                    target = name;
                    relationType = RecordTableEnumerator.b("", 16);
                }
                // A null or empty target writes no relationships entry, but the ErrorPart below is
                // still written.
                if (target != null && target != "")
                {
                    this.WriteLinkSheet(relationsName, relationType, target, RecordTableEnumerator.b("", 16));
                }
            }

            // Reached by every counted entry, including AddIn entries, which never get
            // relationships.
            ErrorPart part = new ErrorPart(this, path);
            part.hsw(partName, writer);
        }
    }

    private void WriteSettings()
    {
        SettingsWriter settingsWriter = new SettingsWriter(this.workbookWriter);
        settingsWriter.anme(this.packageWriter);
    }

    private void WriteExternalRelationships(PackageWriter2 sheet)
    {
        // A null RootRelationshipId means the sheet has no external part, so nothing here is
        // written.
        if (sheet.ExternalRelationships.RootRelationshipId == null)
        {
            return;
        }

        string text1 = RecordTableEnumerator.b("", 9) + sheet.ExternalRelationships.RootTarget;
        SheetXmlWriter3 sheetWriter = new SheetXmlWriter3(sheet);
        sheetWriter.asgj(this.packageWriter, text1);
        string text2 = RecordTableEnumerator.b("", 9);
        string relationsPath = text2 + sheet.ExternalRelationships.RootTarget + RecordTableEnumerator.b("", 9);

        // The relationships entry is written only when the list is non-empty, but the part itself
        // is always written once past the first check.
        if (sheet.ExternalRelationships.Relationships.Count > 0)
        {
            XmlTextWriter writer = CreateXmlEntry(relationsPath, this.packageWriter);
            ListSerializer.WriteRecordList(writer, sheet.ExternalRelationships.Relationships);
            writer.Flush();
        }

        int count = sheet.ExternalRelationships.ImageParts.Count;
        if (count == 0)
        {
            return;
        }
        // Each image is written as its own entry, and its name ahpz is then passed to
        // workbookWriter.abvg.
        for (int index = 0; index < count; index++)
        {
            EmbeddedPart part = (EmbeddedPart)sheet.ExternalRelationships.ImageParts[index];
            this.WriteEmbeddedPart(part);
            this.workbookWriter.abvg(part.ahpz);
        }
    }

    /// <summary>
    /// Writes the raw bytes in ahpy as one entry whose name ends with ahpz; the Flush finishes the
    /// entry before another can start.
    /// </summary>
    private void WriteEmbeddedPart(EmbeddedPart part)
    {
        string text1 = RecordTableEnumerator.b("", 14) + part.ahpz;
        ArchiveEntry entry = this.packageWriter.axov(text1);
        entry.gtc(DateTime.Now);
        this.packageWriter.Write(part.ahpy, 0, part.ahpy.Length);
        this.packageWriter.Flush();
    }

    private void WriteSheets()
    {
        // Sheets are written in abtt order, and Initialize has already rejected an empty list.
        for (int index = 0; index < this.workbookWriter.abtt.Count; index++)
        {
            PackageWriter2 sheet = (PackageWriter2)this.workbookWriter.abtt[index];
            this.WriteSheet(sheet);
        }
    }

    private void WriteSheet(PackageWriter2 sheet)
    {
        // Worksheets get a drawing part and charts get a scene part; any other kind gets neither,
        // but it still goes through the optional steps below.
        if (sheet.Workbook.lon() == SheetKind2.Worksheet)
        {
            this.WriteDrawingPart(sheet);
        }
        else if (sheet.Workbook.lon() == SheetKind2.Chart)
        {
            this.WriteScenePart(sheet);
        }

        // Each step returns early when the sheet has nothing of that kind, so every sheet passes
        // through all of them.
        this.WriteSheetRelationships(sheet);
        this.WritePendingItems(sheet);
        this.WriteCustomXml(sheet);
        this.WriteExternalRelationships(sheet);
        this.WriteContentTypes(sheet);
        this.WriteLocalRelationships(sheet);
        this.WriteCellStyles(sheet);
    }

    /// <summary>
    /// CellNames maps each AttributeRecord2 to the name of an item in sheet.Parts, and each match
    /// produces one CellStylePart entry plus a relation entry on workbookWriter.
    /// </summary>
    private void WriteCellStyles(PackageWriter2 sheet)
    {
        if (sheet.CellNames.Count == 0)
        {
            return;
        }

        IDictionaryEnumerator enumerator = sheet.CellNames.GetEnumerator();
        while (enumerator.MoveNext())
        {
            AttributeRecord2 record = (AttributeRecord2)enumerator.Key;
            string text1 = (string)enumerator.Value;
            PartInfo info = XmlEntryReader.FindEntryInList(sheet.Parts, text1);
            // The first two characters of RelativePath are dropped before the prefix is added; for
            // example, "../s1.xml" becomes "/s1.xml".
            string partPath = RecordTableEnumerator.b("", 14) + info.RelativePath.Substring(2);
            CellStylePart stylePart = new CellStylePart(this, record);
            stylePart.peo(partPath, this.packageWriter);
            this.workbookWriter.AddRelationEntry(RecordTableEnumerator.b("", 14) + partPath, RecordTableEnumerator.b("", 14));
        }
    }

    private void WriteLocalRelationships(PackageWriter2 sheet)
    {
        // Returns early when the package is missing or has no relationships, so the items part and
        // its relationships are written together or not at all.
        WorkbookPackager2 package = sheet.LocalRelationships;
        if (package == null)
        {
            return;
        }
        if (package.Relationships == null)
        {
            return;
        }
        if (package.Relationships.Count == 0)
        {
            return;
        }

        string text1 = RecordTableEnumerator.b("", 11) + package.RootTarget;
        XmlTextWriter writer = CreateXmlEntry(text1, this.packageWriter);
        SpreadsheetPartWriter partWriter = new SpreadsheetPartWriter(sheet);
        partWriter.WriteItems(writer);
        writer.Flush();

        if (package.Relationships != null && package.Relationships.Count > 0)
        {
            string text2 = RecordTableEnumerator.b("", 11) + package.RootTarget + RecordTableEnumerator.b("", 11);
            writer = CreateXmlEntry(text2, this.packageWriter);
            ListSerializer.WriteRecordList(writer, package.Relationships);
            writer.Flush();
        }
    }

    private void WriteContentTypes(PackageWriter2 sheet)
    {
        // Each ContentTypes item is named by its number ahpr, so items with the same ahpr produce
        // entries with the same name.
        for (int index = 0; index < sheet.CustomXml.ahpf.Count; index++)
        {
            ContentTypes content = (ContentTypes)sheet.CustomXml.ahpf[index];
            string text1 = RecordTableEnumerator.b("", 7) + CodeTranslator.ToInvariantString(content.ahpr) + RecordTableEnumerator.b("", 7);
            XmlTextWriter writer = CreateXmlEntry(text1, this.packageWriter);
            SheetXmlWriter2 sheetWriter = new SheetXmlWriter2(content);
            sheetWriter.WriteXml(writer);
            writer.Flush();
            // Images are written for every item, while relationships and objects are written only
            // when ahpt is non-empty or ahpv is set.
            this.WriteContentImages(content);
            if (content.ahpt.Count != 0)
            {
                this.WriteContentRelationships(content);
            }
            if (content.ahpv != null)
            {
                this.WriteContentObjects(content);
            }
        }
    }

    private void WriteContentImages(ContentTypes content)
    {
        int count = content.ahps.Count;
        if (count == 0)
        {
            return;
        }
        for (int index = 0; index < count; index++)
        {
            EmbeddedPart part = (EmbeddedPart)content.ahps[index];
            this.WriteEmbeddedPart(part);
            this.workbookWriter.abvg(part.ahpz);
        }
    }

    private void WriteContentRelationships(ContentTypes content)
    {
        int number = content.ahpr;
        // Uses the same ahpr number as the item's main part, so the relationships entry pairs with
        // it by number.
        string text1 = RecordTableEnumerator.b("", 5) + CodeTranslator.ToInvariantString(number) + RecordTableEnumerator.b("", 5);
        XmlTextWriter writer = CreateXmlEntry(text1, this.packageWriter);
        ListSerializer.WriteRecordList(writer, content.ahpt);
        writer.Flush();
    }

    /// <summary>
    /// Writes the object part named by ahpv.ahpb, then its relationships when ahpc is non-empty,
    /// and finally registers the part with workbookWriter.
    /// </summary>
    private void WriteContentObjects(ContentTypes content)
    {
        string text1 = RecordTableEnumerator.b("", 1) + content.ahpv.ahpb;
        XmlTextWriter writer = CreateXmlEntry(text1, this.packageWriter);
        ObjectWriter objectWriter = new ObjectWriter(content.ahpv);
        objectWriter.WriteTo(writer);
        writer.Flush();
        ArrayList relationships = content.ahpv.ahpc;
        if (relationships != null && relationships.Count > 0)
        {
            string text2 = RecordTableEnumerator.b("", 1) + content.ahpv.ahpb + RecordTableEnumerator.b("", 1);
            writer = CreateXmlEntry(text2, this.packageWriter);
            ListSerializer.WriteRecordList(writer, relationships);
            writer.Flush();
        }
        this.workbookWriter.AddRelationEntry(RecordTableEnumerator.b("", 1) + text1, RecordTableEnumerator.b("", 1));
    }

    private void WriteCustomXml(PackageWriter2 sheet)
    {
        // A null ahpa means the sheet has no such part; the name comes from ahpb and the
        // relationships list from ahpc.
        if (sheet.CustomXml.ahpa == null)
        {
            return;
        }

        string text1 = RecordTableEnumerator.b("", 0) + sheet.CustomXml.ahpb;
        string text2 = RecordTableEnumerator.b("", 0) + sheet.CustomXml.ahpb + RecordTableEnumerator.b("", 0);
        XmlTextWriter writer = CreateXmlEntry(text1, this.packageWriter);
        ObjectWriter objectWriter = new ObjectWriter(sheet.CustomXml);
        objectWriter.WriteTo(writer);
        writer.Flush();

        if (sheet.CustomXml.ahpc != null && sheet.CustomXml.ahpc.Count > 0)
        {
            writer = CreateXmlEntry(text2, this.packageWriter);
            ListSerializer.WriteRecordList(writer, sheet.CustomXml.ahpc);
            writer.Flush();
        }
    }

    private void WritePendingItems(PackageWriter2 sheet)
    {
        // ArchiveWriter2 writes the part under a name ending with sheet.FormulaText, and only when
        // the sheet reports pending items.
        if (!sheet.HasPendingItems())
        {
            return;
        }

        string text1 = RecordTableEnumerator.b("", 4) + sheet.FormulaText;
        ArchiveWriter2 writer = new ArchiveWriter2(this, sheet);
        writer.SaveToFile(text1, this.packageWriter);
    }

    private void WriteSheetRelationships(PackageWriter2 sheet)
    {
        if (sheet.Parts == null)
        {
            return;
        }
        if (sheet.Parts.Count == 0)
        {
            return;
        }

        // The name is numbered by sheet.RowCount, and chart sheets get their own name built the
        // same way.
        string text1 = RecordTableEnumerator.b("", 8) + sheet.RowCount + RecordTableEnumerator.b("", 8);
        if (sheet.Workbook.lon() == SheetKind2.Chart)
        {
            text1 = RecordTableEnumerator.b("", 8) + sheet.RowCount + RecordTableEnumerator.b("", 8);
        }

        XmlTextWriter writer = CreateXmlEntry(text1, this.packageWriter);
        ListSerializer.WriteRecordList(writer, sheet.Parts);
        writer.Flush();
    }

    private void WriteScenePart(PackageWriter2 sheet)
    {
        // Numbered by RowCount like the sheet's other parts, so the scene part and the
        // relationships entry share a number.
        string text1 = RecordTableEnumerator.b("", 18) + sheet.RowCount + RecordTableEnumerator.b("", 18);
        SceneWriter sceneWriter = new SceneWriter(this, this.workbookWriter);
        sceneWriter.WriteRecord(sheet, text1, this.packageWriter);
    }

    private void WriteDrawingPart(PackageWriter2 sheet)
    {
        string text1 = RecordTableEnumerator.b("", 15) + sheet.RowCount + RecordTableEnumerator.b("", 15);
        DrawingPart drawingPart = new DrawingPart(this, this.workbookWriter);
        drawingPart.kod(sheet, text1, this.packageWriter);
    }

    private void WriteExternalLinkList()
    {
        // Writes workbookWriter.externalLinks as a record list; it runs after WriteWorkbookPart in
        // WriteArchive's order.
        string text1 = RecordTableEnumerator.b("", 19);
        XmlTextWriter writer = CreateXmlEntry(text1, this.packageWriter);
        ListSerializer.WriteRecordList(writer, this.workbookWriter.externalLinks);
        writer.Flush();
    }

    private void WriteWorkbookPart()
    {
        string text1 = RecordTableEnumerator.b("", 6);
        XmlTextWriter writer = CreateXmlEntry(text1, this.packageWriter);
        PartXmlWriter partWriter = new PartXmlWriter(this.workbookWriter);
        partWriter.WriteDocument(writer);
        writer.Flush();

        // Without afnv, there is no source entry to carry over next to the workbook part.
        if (this.context.afnv == null)
        {
            return;
        }

        // The source name is built around the file name of afnv.hvv and copied to a fixed target
        // name.
        string text2 = RecordTableEnumerator.b("", 6) + Path.GetFileName(this.context.afnv.hvv) + RecordTableEnumerator.b("", 6);
        string text3 = RecordTableEnumerator.b("", 6);
        this.CopyEntry(text2, text3);
    }

    private void WriteTables()
    {
        // Unlike the calc chain, query table and relationships parts, this part is written only
        // when HasTables() is true.
        if (!this.workbookWriter.HasTables())
        {
            return;
        }

        string text1 = RecordTableEnumerator.b("", 8);
        XmlTextWriter writer = CreateXmlEntry(text1, this.packageWriter);
        CollectionXmlWriter collectionWriter = new CollectionXmlWriter(this.workbookWriter);
        collectionWriter.WriteDocument(writer);
        writer.Flush();
    }

    private void WriteCalcChain()
    {
        string text1 = RecordTableEnumerator.b("", 13);
        XmlTextWriter writer = CreateXmlEntry(text1, this.packageWriter);
        CalcChainWriter calcChainWriter = new CalcChainWriter(this.workbookWriter);
        calcChainWriter.usm(writer);
        writer.Flush();
    }

    private void WriteQueryTables()
    {
        string text1 = RecordTableEnumerator.b("", 10);
        XmlTextWriter writer = CreateXmlEntry(text1, this.packageWriter);
        QueryTableWriter queryTableWriter = new QueryTableWriter(this.workbookWriter);
        queryTableWriter.WriteXml(writer);
        writer.Flush();
    }

    private void WriteRelationships()
    {
        string text1 = RecordTableEnumerator.b("", 9);
        XmlTextWriter writer = CreateXmlEntry(text1, this.packageWriter);
        ListSerializer.CollectRecords(this.workbookWriter, writer);
        writer.Flush();
    }

    private void WriteSettingsPart()
    {
        // The last entry written before WriteArchive calls axpr.
        XmlTextWriter writer = CreateXmlEntry(RecordTableEnumerator.b("", 15), this.packageWriter);
        SettingsXmlWriter settingsWriter = new SettingsXmlWriter(this.workbookWriter);
        settingsWriter.WriteDocument(writer);
        writer.Flush();
    }

    /// <summary>
    /// Copies every source entry whose name starts with prefix, keeping each entry's own name.
    /// </summary>
    private void CopyEntries(string prefix)
    {
        this.CopyEntry(prefix, prefix, true);
    }

    private void CopyEntry(string source, string target)
    {
        this.CopyEntry(source, target, false);
    }

    /// <summary>
    /// In prefix mode, every entry whose name starts with source is copied under its own name.
    /// Otherwise, each entry whose name equals source exactly is copied to target. When nothing
    /// matches, no entry is created.
    /// </summary>
    private void CopyEntry(string source, string target, bool matchPrefix)
    {
        IEnumerator enumerator = this.sourceEntries.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ArchiveEntry entry = (ArchiveEntry)enumerator.Current;
            if (matchPrefix)
            {
                if (!entry.gtp().StartsWith(source))
                {
                    continue;
                }
                // target is reassigned for each match, so every copied entry keeps its own name
                // rather than the name passed in.
                target = entry.gtp();
            }
            else if (entry.gtp() != source)
            {
                continue;
            }

            ArchiveEntry newEntry = this.packageWriter.axov(target);
            newEntry.gtc(DateTime.Now);
            byte[] buffer = new byte[1024];
            int count = 0;
            Stream stream = this.sourceEntries.goa(entry);
            do
            {
                // Read returns 0 at the end of the stream, and the loop stops after writing that
                // zero-length chunk; a 2500-byte entry is copied as 1024, 1024, 452 and then 0.
                count = stream.Read(buffer, 0, buffer.Length);
                this.packageWriter.Write(buffer, 0, count);
            }
            while (count > 0);
            // Flushing finishes this entry before the loop can open the next one on the same
            // writer.
            this.packageWriter.Flush();
        }
    }

    /// <summary>
    /// Same chunked copy as above, for an entry the caller has already selected, such as one from
    /// CopyRemainingEntries.
    /// </summary>
    private void CopyEntry(ArchiveEntry entry, string target)
    {
        ArchiveEntry newEntry = this.packageWriter.axov(target);
        newEntry.gtc(DateTime.Now);
        byte[] buffer = new byte[1024];
        int count = 0;
        Stream stream = this.sourceEntries.goa(entry);
        do
        {
            count = stream.Read(buffer, 0, buffer.Length);
            this.packageWriter.Write(buffer, 0, count);
        }
        while (count > 0);
        this.packageWriter.Flush();
    }

    private void Initialize()
    {
        // tdm() runs before anything else, including the sheet count check below.
        this.context.afos().tdm();

        if (this.context.afnv != null)
        {
            this.context.afnv.hvp.naa();
            this.sourceEntries = this.context.afnv.hvp.mzz;
        }

        // sourceEntries is null here when afnv is null, and the copy steps are skipped in that
        // case.
        this.workbookWriter = new WorkbookWriter2(this.context, this.sourceEntries, this.option, false);

        // With no sheets, SaveFailed is thrown before the PackageWriter exists, so nothing is
        // written to the output stream.
        if (this.workbookWriter.abtt.Count == 0)
        {
            throw new FormulaException(ErrorCode3.SaveFailed, RecordTableEnumerator.b("", 7));
        }

        this.packageWriter = new PackageWriter(this.outputStream);
        // Called with BuiltInNameKind.BestCompression before any entry is opened.
        this.packageWriter.axov(BuiltInNameKind.BestCompression);
    }

    /// <summary>
    /// Callers Flush instead of closing the returned writer, because closing an XmlTextWriter
    /// closes the stream beneath it, and here that stream is the shared PackageWriter.
    /// </summary>
    private static XmlTextWriter CreateXmlEntry(string name, PackageWriter writer)
    {
        ArchiveEntry entry = writer.axov(name);
        entry.gtc(DateTime.Now);
        XmlTextWriter xmlWriter = new XmlTextWriter(writer, Encoding.UTF8);
        xmlWriter.Formatting = Formatting.Indented;
        return xmlWriter;
    }

    /// <summary>
    /// Writes a relationships entry that holds exactly one PartInfo built from the given type,
    /// target and target mode; WriteExternalLinks uses it for each link.
    /// </summary>
    internal void WriteLinkSheet(string path, string type, string target, string targetMode)
    {
        ArrayList entries = new ArrayList();
        PartInfo info = new PartInfo(RecordTableEnumerator.b("", 8), type, target, targetMode);
        entries.Add(info);
        XmlTextWriter writer = CreateXmlEntry(path, this.packageWriter);
        ListSerializer.WriteRecordList(writer, entries);
        writer.Flush();
    }

    internal static void WriteMemoryStream(string name, MemoryStream source, PackageWriter writer)
    {
        ArchiveEntry entry = writer.axov(name);
        entry.gtc(DateTime.Now);
        // Rewinding means the whole MemoryStream is copied, whatever its position was when it was
        // passed in.
        source.Position = 0L;
        byte[] buffer = new byte[1024];
        int count = 0;
        do
        {
            count = source.Read(buffer, 0, buffer.Length);
            writer.Write(buffer, 0, count);
        }
        while (count > 0);
    }
}
