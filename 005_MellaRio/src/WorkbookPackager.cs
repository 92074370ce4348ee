/*
 * Writes a workbook out as a zip-style package of XML and binary entries. Run suspends the
 * workbook's calc engine, builds a WorkbookWriter2 and a PackageWriter in Initialize, then calls a
 * fixed sequence of writers that each create one or more entries. Entries come from three sources:
 * XML produced from the in-memory model, raw byte arrays held by sheets and parts, and entries
 * copied or rewritten from the tracker's source package. The copy helpers depend on
 * _sourceEntries, which is set only when the tracker has an open context, so without one they all
 * do nothing. Sheet-level writers run once per sheet after the workbook-level parts, and
 * _childWriter must exist before WriteSheets.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

/// <summary>
/// Single-use packager: each call to Run opens the tracker context, writes every entry and finishes
/// the package on the stream passed to the constructor.
/// </summary>
internal class WorkbookPackager
{
    #region Fields
    /// <summary>
    /// Source model; its tracker supplies the original package entries and path mappings used by
    /// the copy methods.
    /// </summary>
    private WorkbookContext3 _book;
    private Stream _stream;
    /// <summary>
    /// Created in Initialize; every entry is added through it, and each entry must be fully written
    /// and flushed before the next CreateEntry.
    /// </summary>
    private PackageWriter _packageWriter;
    /// <summary>
    /// Built in Initialize from the book and source entries; holds sheets, bindings, formats, part
    /// indices and the relation list that most writers read.
    /// </summary>
    private WorkbookWriter2 _bookWriter;
    /// <summary>
    /// True for Chartex and Html targets; passed to WorkbookWriter2 and used by WriteOtherData to
    /// decide whether the other-data stream is written.
    /// </summary>
    private bool _fChartOnly;
    /// <summary>
    /// Stays null when the book has no tracker or the tracker has no context; every copy and
    /// rewrite method returns early in that case.
    /// </summary>
    private RecordCollection4 _sourceEntries;
    private WrappedSaveOptions _options;
    /// <summary>
    /// Created in Run just before WriteSheets, because WriteWorksheet hands it to each worksheet
    /// writer and WriteChildPart writes it afterwards.
    /// </summary>
    private ChildWriter _childWriter;
    /// <summary>
    /// Default is replaced by the constructor argument; this field keeps the requested target while
    /// the book itself is set to Excel2007.
    /// </summary>
    private BlockKind3 _version = BlockKind3.Excel2007;
    #endregion Fields

    #region Constructors
    /// <summary>
    /// Stores the arguments and derives the chart-only flag from the version; no entries are
    /// written until Run is called.
    /// </summary>
    internal WorkbookPackager(WorkbookContext3 book, Stream stream, BlockKind3 version, WrappedSaveOptions options)
    {
        _book     = book;
        _stream   = stream;
        _version  = version;
        if (version == BlockKind3.Chartex || version == BlockKind3.Html)
            _fChartOnly = true;

        // The book's own version is always set to Excel2007, whatever target was requested; the
        // requested target survives only in _version and _fChartOnly.
        _book.SetVersion(BlockKind3.Excel2007);
        _options = options;
    }
    #endregion Constructors

    #region Methods
    /// <summary>
    /// Drives the whole save in a fixed order: preserved source parts first, then workbook-level
    /// parts, then per-sheet parts, then trailing parts, and finally Finish. The finally block
    /// closes the tracker context opened in Initialize, even if a writer throws inside the try.
    /// </summary>
    internal void Run()
    {
        // Calculation is suspended before any part is built; Resume is reached only after Finish
        // has completed.
        _book.GetWorkbook().GetCalcEngine().Suspend();
        Initialize();
        try
        {
            // Copies run first so the entries taken from the source package come before the
            // regenerated ones.
            CopyPreservedParts();
            WritePackageRelations();
            WriteRawPart();
            WriteQueryTablePart();
            WriteCalcChain();
            WriteCollectionPart();
            WriteDocumentProperties();
            WriteFilterItemsPart();
            WriteSettings();
            WriteExternalLinks();
            WriteMainPart();
            WritePartXml();
            WriteVbaPart();
            WriteWorkbookRelations();
            WriteBindings();
            // The child writer gets the same format table as the workbook writer, so style
            // references written by sheets match the workbook parts.
            _childWriter = new ChildWriter(_book, _bookWriter.Formats);
            WriteSheets();
            // Written after WriteSheets, once every worksheet writer has been given this child
            // writer.
            WriteChildPart();
            WriteCustomXml();
            WriteOtherData();
            WriteSettingsXml();
            // Finish closes the package; nothing may be added after this call.
            _packageWriter.Finish();
            _book.GetWorkbook().GetCalcEngine().Resume();
        }
        finally
        {
            if (_book.Tracker != null && _book.Tracker.Context != null)
                _book.Tracker.Context.Close();
        }
    }

    /// <summary>
    /// Prepares the model, opens the source package if one is tracked, builds the workbook writer
    /// and configures the package writer.
    /// </summary>
    private void Initialize()
    {
        _book.GetWorkbook().PrepareForSave();

        // Both the tracker and its context must exist; otherwise _sourceEntries stays null and no
        // source entries are copied.
        if (_book.Tracker != null && _book.Tracker.Context != null)
        {
            _book.Tracker.Context.Open();
            _sourceEntries = _book.Tracker.Context.Entries;
        }

        _bookWriter = new WorkbookWriter2(_book, _sourceEntries, _fChartOnly, _version);
        // A package with no sheets cannot be written, so saving fails with InvalidOperation before
        // any entry is created.
        if (_bookWriter.Sheets.Count == 0)
            throw new FormulaException(ErrorCode3.InvalidOperation, "");

        _packageWriter = new PackageWriter(_stream);
        // Entry names are encoded as Unicode and entries use default compression for the whole
        // package.
        _packageWriter.SetNameEncoding(BuiltInNameKind.Unicode);
        _packageWriter.SetCompression(CompressionLevel2.Default);
    }

    /// <summary>
    /// Writes the context's raw XML string verbatim as one entry; nothing is written when it is
    /// null or empty.
    /// </summary>
    private void WriteRawPart()
    {
        if (_bookWriter.Context.GetRawXml() != null && _bookWriter.Context.GetRawXml().Length > 0)
        {
            string partName = "";
            XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
            writer.WriteRaw(_bookWriter.Context.GetRawXml());
            writer.Flush();
        }
    }

    /// <summary>
    /// Writes the book's other-data payload, but only for chart-only targets. A tracked current
    /// path wins: its parts are copied from the source package instead of reading the stream.
    /// </summary>
    private void WriteOtherData()
    {
        if (!_book.HasOtherData())
            return;
        if (!_fChartOnly)
            return;

        if (_book.Tracker != null && _book.Tracker.CurrentPath != null)
        {
            CopyCurrentPathParts();
            return;
        }

        Stream stream = _book.GetWorkbook().GetOtherDataStream();
        // The stream length is cast to int and read in a single call into a buffer of that size;
        // the stream is closed before the bytes are written as one entry.
        int len = (int)stream.Length;
        byte[] bytes = new byte[len];
        stream.Read(bytes, 0, len);
        stream.Close();

        string partName = "";
        ArchiveEntry entry = _packageWriter.CreateEntry(partName);
        entry.SetLastModified(DateTime.Now);
        _packageWriter.Write(bytes, 0, bytes.Length);
        _packageWriter.Flush();
    }

    /// <summary>
    /// For each tracked link, copies the part named after the link's source file and its
    /// relationships entry by exact name, then copies every target listed in that relationships
    /// entry.
    /// </summary>
    private void CopyBindingParts()
    {
        if (_book.Tracker == null)
            return;

        ArrayList links = _book.Tracker.Refresher.Links;
        for (int i = 0; i < links.Count; i++)
        {
            CellLink link = (CellLink)links[i];
            string fileName = Path.GetFileName(link.SourcePath);
            string partName = "" + fileName;
            CopyEntries(partName, partName, false);
            string relsName = "" + fileName + "";
            CopyEntries(relsName, relsName, false);

            // With no source entries every copy would be skipped anyway, so the method stops at
            // the first link.
            if (_sourceEntries == null)
                return;
            // Links whose relationships entry is not in the source package have nothing further to
            // follow.
            if (_sourceEntries.IndexOf(relsName, true) == -1)
                continue;

            XmlTextReader reader = PackageStreams.OpenReader(_sourceEntries, relsName);
            // The relationship entry is read into a table of PartInfo values; only its values are
            // used, each Target becoming an exact-name copy.
            Hashtable table = XmlEntryReader.ReadEntryTable(reader);
            reader.Close();

            if (table == null || table.Count <= 0)
                continue;

            IEnumerator enumerator = table.Values.GetEnumerator();
            while (enumerator.MoveNext())
            {
                PartInfo info = (PartInfo)enumerator.Current;
                if (info == null)
                    continue;

                string target = info.Target;
                target = "" + target;
                CopyEntries(target, target, false);
            }
        }
    }

    /// <summary>
    /// Copies tracked binding parts first, then writes one part per internal binding, plus either
    /// its own relations or a single relationship to the link, plus a connection part when one
    /// exists.
    /// </summary>
    private void WriteBindings()
    {
        if (_book.Tracker != null)
        {
            ArrayList links = _book.Tracker.Refresher.Links;
            if (links.Count > 0)
                CopyBindingParts();
        }

        // The workbook writer maps each BindingContext to its CellLink; a null map means there are
        // no bindings to write.
        Hashtable bindings = _bookWriter.bindings;
        if (bindings == null)
            return;

        IDictionaryEnumerator enumerator = bindings.GetEnumerator();
        while (enumerator.MoveNext())
        {
            BindingContext binding = (BindingContext)enumerator.Key;
            // External bindings are not written as parts here.
            if (binding.IsExternal)
                continue;

            CellLink link = (CellLink)enumerator.Value;
            string partName;
            string relsName;
            string connectionName;

            // Part, relationships and connection names come from the link's TargetPath when set,
            // cut at a marker when one is found, otherwise from the link's Id.
            if (link.TargetPath != null)
            {
                int index = link.TargetPath.IndexOf("");
                if (index != -1)
                {
                    string baseName = link.TargetPath.Substring(0, index);
                    partName = "" + baseName + "";
                    relsName = "" + baseName + "";
                    connectionName = "" + baseName.Substring(20) + "";
                }
                else
                {
                    partName = "" + link.TargetPath;
                    relsName = "" + link.TargetPath + "";
                    connectionName = "" + link.TargetPath.Substring(20);
                }
            }
            else
            {
                partName = string.Concat("", link.Id, "");
                relsName = string.Concat("", link.Id, "");
                connectionName = string.Concat("", link.Id, "");
            }

            FormulaWriter2 formulaWriter = new FormulaWriter2(binding);
            XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
            formulaWriter.Write(writer);
            writer.Flush();

            // When the binding carries relations, each target is cut at a marker and given the
            // workbook writer's suffix, and the list is written under a name built from the last
            // segment of the part name; relsName is used only in the else branch.
            if (binding.Relations != null && binding.Relations.Count > 0)
            {
                ArrayList relations = new ArrayList();
                IEnumerator keys = binding.Relations.Keys.GetEnumerator();
                while (keys.MoveNext())
                {
                    string key = (string)keys.Current;
                    PartInfo info = (PartInfo)binding.Relations[key];
                    int position = info.Target.IndexOf("");
                    if (position != -1)
                        info.Target = info.Target.Substring(0, position) + _bookWriter.suffix;
                    relations.Add(binding.Relations[key]);
                }

                int slash = partName.LastIndexOf("");
                partName = "" + partName.Substring(slash + 1) + "";
                writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
                ListSerializer.WriteRecordList(writer, relations);
                writer.Flush();
            }
            else
            {
                // Without relations of its own, the binding gets a one-record relationship
                // pointing at the link's Id.
                string target = string.Concat("", link.Id, "");
                WriteRelationship(relsName, "", target, null);
            }

            // The connection part is optional and written only when the binding has a connection.
            if (binding.Connection != null)
            {
                ConnectionWriter connectionWriter = new ConnectionWriter(binding);
                writer = XmlHelper.CreateEntryWriter(connectionName, _packageWriter);
                connectionWriter.Write(writer);
                writer.Flush();
            }
        }
    }

    /// <summary>
    /// Writes a relationships entry that holds exactly one PartInfo with the given type, target and
    /// target mode.
    /// </summary>
    private void WriteRelationship(string path, string type, string target, string targetMode)
    {
        ArrayList records = new ArrayList();
        PartInfo info = new PartInfo("", type, target, targetMode);
        records.Add(info);
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(path, _packageWriter);
        ListSerializer.WriteRecordList(writer, records);
        writer.Flush();
    }

    /// <summary>
    /// Writes one part per usable external reference and, for Local and Drive references, a
    /// relationship entry pointing at the referenced file. Nothing is written when no sheet is
    /// visible.
    /// </summary>
    private void WriteExternalLinks()
    {
        EntryCollection3 entries = _book.GetWorkbook().GetExternalEntries();
        if (!_bookWriter.HasVisibleSheets())
            return;

        int linkIndex = 0;
        for (int i = 0; i < entries.Count; i++)
        {
            FilePath entry = entries.GetEntry(i);
            string prefix = entry.Prefix();
            // Entries with a null or blank prefix are skipped and take no index.
            if (prefix == null || prefix.Trim().Length == 0)
                continue;

            // Only SameFolder, Local and Drive modes produce a part; any other mode is skipped.
            if (entry.Mode() != ValueKind6.SameFolder && entry.Mode() != ValueKind6.Local && entry.Mode() != ValueKind6.Drive)
                continue;

            // linkIndex counts only accepted entries, so numbering stays dense: if entry 0 is
            // skipped and entries 1 and 2 are accepted, they are written as parts 1 and 2.
            linkIndex++;
            string partName = string.Concat("", linkIndex, "");
            string relsName = string.Concat("", linkIndex, "");

            // SameFolder references get the part but no relationship entry.
            if (entry.Mode() == ValueKind6.Local || entry.Mode() == ValueKind6.Drive)
            {
                string target = null;
                string relationType = "";
                if (entry.Mode() != ValueKind6.Drive)
                {
                    target = entry.Root();
                }
                else
                {
                    string drive;
                    string path;
                    // For a drive path only the path after the drive is used as the target, with a
                    // different relation type than the Local case.
                    entry.SplitDrivePath(out drive, out path);
                    target = path;
                    relationType = "";
                }

                target = target.Replace("", "");
                // An empty target after replacement writes no relationship entry, but the part
                // itself is still written below.
                if (target != null && target != "")
                    WriteRelationship(relsName, relationType, target, "");
            }

            XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
            WorksheetXmlWriter linkWriter = new WorksheetXmlWriter(_bookWriter, entry);
            linkWriter.WriteDocument(writer);
            writer.Flush();
        }
    }

    /// <summary>
    /// Writes a sheet's externally related root part, its relationship list when non-empty, and
    /// each image part; it does nothing when the root relationship id is null.
    /// </summary>
    private void WriteExternalRelationships(PackageWriter2 sheet)
    {
        if (sheet.ExternalRelationships.RootRelationshipId == null)
            return;

        string partName = "" + sheet.ExternalRelationships.RootTarget;
        SheetXmlWriter3 sheetWriter = new SheetXmlWriter3(sheet);
        sheetWriter.Write(_packageWriter, partName);
        string folder = "";
        string relsName = folder + sheet.ExternalRelationships.RootTarget + "";

        if (sheet.ExternalRelationships.Relationships.Count > 0)
        {
            XmlTextWriter writer = XmlHelper.CreateEntryWriter(relsName, _packageWriter);
            ListSerializer.WriteRecordList(writer, sheet.ExternalRelationships.Relationships);
            writer.Flush();
        }

        int count = sheet.ExternalRelationships.ImageParts.Count;
        if (count == 0)
            return;

        for (int i = 0; i < count; i++)
        {
            EmbeddedPart part = (EmbeddedPart)sheet.ExternalRelationships.ImageParts[i];
            WriteEmbeddedPart(part);
            // Each image is registered with the workbook writer by name after its bytes are
            // written.
            _bookWriter.RegisterPart(part.Name);
        }
    }

    /// <summary>
    /// Writes each sheet in the workbook writer's order and optionally clears its cells right
    /// afterwards.
    /// </summary>
    private void WriteSheets()
    {
        for (int i = 0; i < _bookWriter.Sheets.Count; i++)
        {
            PackageWriter2 sheet = (PackageWriter2)_bookWriter.Sheets[i];
            WriteSheet(sheet);
            // With the release-memory option, a sheet's cells are cleared as soon as its parts are
            // written, so no later step can read them.
            if (_book.GetSaveOptions().ShouldReleaseMemory())
                sheet.Workbook.GetCells().Clear();
        }
    }

    /// <summary>
    /// Writes the sheet's main part by kind, then its related parts in a fixed order. A sheet that
    /// is neither worksheet nor chartsheet gets no main part but still passes through every other
    /// step.
    /// </summary>
    private void WriteSheet(PackageWriter2 sheet)
    {
        if (sheet.Workbook.GetKind() == SheetKind2.Worksheet)
            WriteWorksheet(sheet);
        else if (sheet.Workbook.GetKind() == SheetKind2.Chartsheet)
            WriteChartsheet(sheet);

        WriteSheetRelationships(sheet);
        WriteFormulaPart(sheet);
        WriteCustomXmlParts(sheet);
        WriteExternalRelationships(sheet);
        WriteContentTypeParts(sheet.CustomXml.Parts);
        WriteLocalRelationships(sheet);
        WriteLinkedParts(sheet);
        WriteFileEntries(sheet);
        WriteDrawings(sheet);
        WriteImageData(sheet);
        WritePartData(sheet);
        WriteCellNameParts(sheet);
        WriteImages(sheet);
    }

    /// <summary>
    /// Writes one XML part per image state that has a part name; states with a null PartName are
    /// skipped.
    /// </summary>
    private void WriteImages(PackageWriter2 sheet)
    {
        Worksheet2 worksheet = sheet.Workbook;
        RowList states = worksheet.GetImageStates();
        if (states.Count == 0)
            return;

        for (int i = 0; i < states.Count; i++)
        {
            ItemState state = states.GetItem(i);
            string path = state.PartName;
            if (path == null)
                continue;

            XmlTextWriter writer = XmlHelper.CreateEntryWriter(path, _packageWriter);
            ImageWriter imageWriter = new ImageWriter(_bookWriter, state);
            imageWriter.Write(writer);
            writer.Flush();
        }
    }

    /// <summary>
    /// Writes each image's bytes unchanged as its own entry, named from the image name.
    /// </summary>
    private void WriteImageData(PackageWriter2 sheet)
    {
        int count = sheet.ImageEntries.Count;
        if (count == 0)
            return;

        for (int i = 0; i < count; i++)
        {
            ImageInfo image = (ImageInfo)sheet.ImageEntries[i];
            string name = "" + image.name;
            ArchiveEntry entry = _packageWriter.CreateEntry(name);
            entry.SetLastModified(DateTime.Now);
            _packageWriter.Write(image.data, 0, image.data.Length);
            _packageWriter.Flush();
        }
    }

    /// <summary>
    /// PartNames maps entry name to bytes; each pair is written as one binary entry.
    /// </summary>
    private void WritePartData(PackageWriter2 sheet)
    {
        if (sheet.PartNames == null || sheet.PartNames.Count == 0)
            return;

        IEnumerator keys = sheet.PartNames.Keys.GetEnumerator();
        while (keys.MoveNext())
        {
            string name = (string)keys.Current;
            ArchiveEntry entry = _packageWriter.CreateEntry(name);
            entry.SetLastModified(DateTime.Now);
            byte[] data = (byte[])sheet.PartNames[name];
            _packageWriter.Write(data, 0, data.Length);
            _packageWriter.Flush();
        }
    }

    /// <summary>
    /// Rewrites drawing parts from the tracked drawing shapes and copies each drawing's
    /// relationships entry from the source package by exact name. It needs both a tracker and sheet
    /// drawings.
    /// </summary>
    private void WriteDrawings(PackageWriter2 sheet)
    {
        if (_book.Tracker == null)
            return;
        if (sheet.Workbook.Drawings == null)
            return;

        int count = sheet.Parts.Count;
        for (int i = 0; i < count; i++)
        {
            PartInfo part = (PartInfo)sheet.Parts[i];
            // Only sheet parts of one relationship type are treated as drawings; the drawing is
            // looked up by that part's target.
            if (!(part.Type == ""))
                continue;

            object item = sheet.Workbook.Drawings.Items[part.Target];
            if (item == null)
                continue;

            FieldRecord2 field = (FieldRecord2)item;
            DrawingWriter drawingWriter = new DrawingWriter(sheet, field.Shapes);
            string partName = "" + Path.GetFileName(part.Target);
            drawingWriter.Write(_packageWriter, partName);
            string relsName = "" + Path.GetFileName(part.Target) + "";
            CopyEntries(relsName, relsName);
        }
    }

    /// <summary>
    /// Writes each file entry's storage bytes under a name built from its Subject; entries with
    /// empty storage are skipped.
    /// </summary>
    private void WriteFileEntries(PackageWriter2 sheet)
    {
        int count = sheet.FileEntries.Count;
        if (count == 0)
            return;

        for (int i = 0; i < count; i++)
        {
            DocumentProperties2 properties = (DocumentProperties2)sheet.FileEntries[i];
            if (properties.Storage.IsEmpty())
                continue;

            byte[] data = properties.Storage.ToArray();
            string name = "" + properties.Subject;
            ArchiveEntry entry = _packageWriter.CreateEntry(name);
            entry.SetLastModified(DateTime.Now);
            _packageWriter.Write(data, 0, data.Length);
            _packageWriter.Flush();
        }
    }

    /// <summary>
    /// CellNames maps each record to a relationship id; the id is resolved in sheet.Parts to find
    /// the target the part is written to.
    /// </summary>
    private void WriteCellNameParts(PackageWriter2 sheet)
    {
        if (sheet.CellNames.Count == 0)
            return;

        IDictionaryEnumerator enumerator = sheet.CellNames.GetEnumerator();
        while (enumerator.MoveNext())
        {
            AttributeRecord2 record = (AttributeRecord2)enumerator.Key;
            string id = (string)enumerator.Value;
            PartInfo part = XmlEntryReader.FindEntryInList(sheet.Parts, id);
            // The first two characters of the target are dropped before it is used in the part
            // name.
            string partName = "" + part.Target.Substring(2);
            XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
            WorksheetXmlWriter4 recordWriter = new WorksheetXmlWriter4(sheet, record);
            recordWriter.WriteDocument(writer);
            writer.Flush();
            // Each written part is added to the workbook writer's relation entries.
            _bookWriter.AddRelationEntry("" + partName, "");

            // Record relations, if any, are written to an entry named from the last path segment
            // of the part name.
            if (record.Relations != null && record.Relations.Count > 0)
            {
                ArrayList relations = new ArrayList();
                IEnumerator keys = record.Relations.Keys.GetEnumerator();
                while (keys.MoveNext())
                {
                    string key = (string)keys.Current;
                    relations.Add(record.Relations[key]);
                }

                int slash = partName.LastIndexOf("");
                partName = "" + partName.Substring(slash + 1) + "";
                writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
                ListSerializer.WriteRecordList(writer, relations);
                writer.Flush();
            }
        }
    }

    /// <summary>
    /// Writes one part per linked record and a one-record relationship pointing at the matching
    /// binding's link Id.
    /// </summary>
    private void WriteLinkedParts(PackageWriter2 sheet)
    {
        BookContext links = sheet.Workbook.Links;
        if (links == null || links.Count == 0)
            return;

        for (int i = 0; i < links.Count; i++)
        {
            CellRecord14 record = links.GetRecord(i);
            // The part number comes from the workbook writer's partIndices, so every record here
            // is expected to have an index there.
            int index = (int)_bookWriter.partIndices[record];
            string partName = string.Concat("", index, "");
            string relsName = string.Concat("", index, "");

            if (record.Link == null)
                return;

            // The record's Link keys into the same bindings map used by WriteBindings, so both
            // refer to the same link Id.
            CellLink link = (CellLink)_bookWriter.bindings[record.Link];
            XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
            SheetXmlWriter6 linkWriter = new SheetXmlWriter6(record, link.Data);
            linkWriter.WriteWorksheet(writer);
            writer.Flush();
            string target = string.Concat("", link.Id, "");
            WriteRelationship(relsName, "", target, null);
        }
    }

    /// <summary>
    /// Writes each content part, numbered by its Number, followed by its embedded parts, relations
    /// and object part. Through WriteObjectPart this recurses into nested parts until an object has
    /// no parts.
    /// </summary>
    private void WriteContentTypeParts(ArrayList parts)
    {
        for (int i = 0; i < parts.Count; i++)
        {
            ContentTypes part = (ContentTypes)parts[i];
            string partName = "" + CodeTranslator.FormatNumber(part.Number) + "";
            XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
            SheetXmlWriter2 sheetWriter = new SheetXmlWriter2(part);
            sheetWriter.WriteXml(writer);
            writer.Flush();
            WriteEmbeddedParts(part);

            if (part.Relations.Count != 0)
                WriteContentTypeRelations(part);

            if (part.Objects != null)
                WriteObjectPart(part);
        }
    }

    /// <summary>
    /// Writes each embedded part's bytes and registers its name with the workbook writer.
    /// </summary>
    private void WriteEmbeddedParts(ContentTypes part)
    {
        int count = part.EmbeddedParts.Count;
        if (count == 0)
            return;

        for (int i = 0; i < count; i++)
        {
            EmbeddedPart embedded = (EmbeddedPart)part.EmbeddedParts[i];
            WriteEmbeddedPart(embedded);
            _bookWriter.RegisterPart(embedded.Name);
        }
    }

    /// <summary>
    /// Same as WriteEmbeddedParts, for the pictures held by a custom XML table.
    /// </summary>
    private void WritePictures(PictureTableWriter table)
    {
        int count = table.Pictures.Count;
        if (count == 0)
            return;

        for (int i = 0; i < count; i++)
        {
            EmbeddedPart picture = (EmbeddedPart)table.Pictures[i];
            WriteEmbeddedPart(picture);
            _bookWriter.RegisterPart(picture.Name);
        }
    }

    /// <summary>
    /// Shared raw-bytes writer: one entry named from part.Name, stamped with the current time,
    /// holding all of part.Data.
    /// </summary>
    private void WriteEmbeddedPart(EmbeddedPart part)
    {
        string name = "" + part.Name;
        ArchiveEntry entry = _packageWriter.CreateEntry(name);
        entry.SetLastModified(DateTime.Now);
        _packageWriter.Write(part.Data, 0, part.Data.Length);
        _packageWriter.Flush();
    }

    /// <summary>
    /// Writes the part's relation list under a name built from the same formatted number as the
    /// part.
    /// </summary>
    private void WriteContentTypeRelations(ContentTypes part)
    {
        int number = part.Number;
        string relsName = "" + CodeTranslator.FormatNumber(number) + "";
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(relsName, _packageWriter);
        ListSerializer.WriteRecordList(writer, part.Relations);
        writer.Flush();
    }

    /// <summary>
    /// Writes the object part, its relation list when records exist, registers the part, then
    /// recurses into nested content parts.
    /// </summary>
    private void WriteObjectPart(ContentTypes part)
    {
        string partName = "" + part.Objects.Header;
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        ObjectWriter objectWriter = new ObjectWriter(part.Objects);
        objectWriter.WriteTo(writer);
        writer.Flush();

        ArrayList records = part.Objects.Records;
        if (records != null && records.Count > 0)
        {
            string relsName = "" + part.Objects.Header + "";
            writer = XmlHelper.CreateEntryWriter(relsName, _packageWriter);
            ListSerializer.WriteRecordList(writer, records);
            writer.Flush();
        }

        _bookWriter.AddRelationEntry("" + partName, "");

        // Recursion stops here when the object has no nested parts.
        if (part.Objects.Parts.Count == 0)
            return;

        WriteContentTypeParts(part.Objects.Parts);
    }

    /// <summary>
    /// Writes the local relationships root part and its relation list; nothing is written unless
    /// relationships exist and are non-empty.
    /// </summary>
    private void WriteLocalRelationships(PackageWriter2 sheet)
    {
        WorkbookPackager2 relationships = sheet.LocalRelationships;
        if (relationships == null)
            return;
        if (relationships.Relationships == null)
            return;
        if (relationships.Relationships.Count == 0)
            return;

        string partName = "" + relationships.RootTarget;
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        SpreadsheetPartWriter partWriter = new SpreadsheetPartWriter(sheet);
        partWriter.WriteItems(writer);
        writer.Flush();

        if (relationships.Relationships != null && relationships.Relationships.Count > 0)
        {
            string relsName = "" + relationships.RootTarget + "";
            writer = XmlHelper.CreateEntryWriter(relsName, _packageWriter);
            ListSerializer.WriteRecordList(writer, relationships.Relationships);
            writer.Flush();
        }
    }

    /// <summary>
    /// A null Prefix means the sheet has no custom XML, so no part, pictures or relations are
    /// written.
    /// </summary>
    private void WriteCustomXmlParts(PackageWriter2 sheet)
    {
        if (sheet.CustomXml.Prefix == null)
            return;

        string partName = "" + sheet.CustomXml.Header;
        string relsName = "" + sheet.CustomXml.Header + "";
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        ObjectWriter objectWriter = new ObjectWriter(sheet.CustomXml);
        objectWriter.WriteTo(writer);
        writer.Flush();
        WritePictures(sheet.CustomXml);

        if (sheet.CustomXml.Records != null && sheet.CustomXml.Records.Count > 0)
        {
            writer = XmlHelper.CreateEntryWriter(relsName, _packageWriter);
            ListSerializer.WriteRecordList(writer, sheet.CustomXml.Records);
            writer.Flush();
        }
    }

    /// <summary>
    /// The extension part is written only while the sheet reports pending items.
    /// </summary>
    private void WriteFormulaPart(PackageWriter2 sheet)
    {
        if (!sheet.HasPendingItems())
            return;

        string partName = "" + sheet.FormulaText;
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        ExtensionWriter extensionWriter = new ExtensionWriter(sheet);
        extensionWriter.WriteXml(writer);
        writer.Flush();
    }

    /// <summary>
    /// Writes the sheet's relationship list, named from its formatted RowCount; a chartsheet gets a
    /// different name, and a sheet with no parts gets no entry.
    /// </summary>
    private void WriteSheetRelationships(PackageWriter2 sheet)
    {
        if (sheet.Parts == null || sheet.Parts.Count == 0)
            return;

        string relsName = "" + CodeTranslator.FormatNumber(sheet.RowCount) + "";
        if (sheet.Workbook.GetKind() == SheetKind2.Chartsheet)
            relsName = "" + CodeTranslator.FormatNumber(sheet.RowCount) + "";

        XmlTextWriter writer = XmlHelper.CreateEntryWriter(relsName, _packageWriter);
        ListSerializer.WriteRecordList(writer, sheet.Parts);
        writer.Flush();
    }

    /// <summary>
    /// Main chartsheet part, named from the sheet's formatted RowCount.
    /// </summary>
    private void WriteChartsheet(PackageWriter2 sheet)
    {
        string partName = "" + CodeTranslator.FormatNumber(sheet.RowCount) + "";
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        SheetRelWriter sheetWriter = new SheetRelWriter(sheet);
        sheetWriter.Write(writer);
        writer.Flush();
    }

    /// <summary>
    /// Main worksheet part; the writer gets the shared formats, save options and child writer.
    /// </summary>
    private void WriteWorksheet(PackageWriter2 sheet)
    {
        string partName = "" + CodeTranslator.FormatNumber(sheet.RowCount) + "";
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        SheetXmlWriter5 sheetWriter = new SheetXmlWriter5(sheet, _bookWriter.Formats, _options);
        sheetWriter.ExtensionWriter = _childWriter;
        sheetWriter.Write(writer);
        writer.Flush();
    }

    /// <summary>
    /// Writes the workbook writer's relation list as collected by the time this step runs.
    /// </summary>
    private void WriteWorkbookRelations()
    {
        string partName = "";
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        ListSerializer.WriteRecordList(writer, _bookWriter.externalLinks);
        writer.Flush();
    }

    /// <summary>
    /// Writes the part XML document, then, when tracked, rewrites a relationships entry named from
    /// the tracker's LastError file name.
    /// </summary>
    private void WritePartXml()
    {
        string partName = "";
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        PartXmlWriter partWriter = new PartXmlWriter(_bookWriter);
        partWriter.WriteDocument(writer);
        writer.Flush();

        if (_book.Tracker == null)
            return;

        string source = "" + Path.GetFileName(_book.Tracker.LastError) + "";
        string target = "";
        RewriteRelations(source, target);
    }

    /// <summary>
    /// Only books with a VBA project get this part.
    /// </summary>
    private void WriteVbaPart()
    {
        if (_book.VbaProject == null)
            return;

        string partName = "";
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        VbaWriter vbaWriter = new VbaWriter(_bookWriter);
        vbaWriter.Write(writer);
        writer.Flush();
    }

    private void WriteCustomXml()
    {
        string partName = "";
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        CustomXmlWriter customXmlWriter = new CustomXmlWriter(_bookWriter);
        customXmlWriter.Write(writer);
        writer.Flush();
    }

    private void WriteChildPart()
    {
        string partName = "";
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        _childWriter.Write(writer);
        writer.Flush();
    }

    /// <summary>
    /// Main workbook part from the workbook writer's state.
    /// </summary>
    private void WriteMainPart()
    {
        string partName = "";
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        WorksheetXmlWriter2 mainWriter = new WorksheetXmlWriter2(_bookWriter);
        mainWriter.WriteWorksheet(writer);
        writer.Flush();
    }

    /// <summary>
    /// The settings writer creates its own entries directly on the package writer.
    /// </summary>
    private void WriteSettings()
    {
        SettingsWriter settingsWriter = new SettingsWriter(_bookWriter);
        settingsWriter.Write(_packageWriter);
    }

    /// <summary>
    /// Writes a fixed document: a root element with one attribute and three text elements.
    /// </summary>
    private void WriteStaticPart1()
    {
        string partName = "";
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        writer.WriteStartDocument(true);
        writer.WriteStartElement("");
        writer.WriteAttributeString("", null, "");
        writer.WriteElementString("", "");
        writer.WriteElementString("", "");
        writer.WriteElementString("", "");
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Writes a fixed document: a root with two attributes, one wrapper element and eight child
    /// elements with one attribute each.
    /// </summary>
    private void WriteStaticPart2()
    {
        string partName = "";
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        writer.WriteStartDocument(true);
        writer.WriteStartElement("");
        writer.WriteAttributeString("", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteStartElement("", null);

        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();

        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Writes a fixed document: a root with two attributes and one wrapper element holding a single
    /// child with one attribute.
    /// </summary>
    private void WriteStaticPart3()
    {
        string partName = "";
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        writer.WriteStartDocument(true);
        writer.WriteStartElement("");
        writer.WriteAttributeString("", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteStartElement("", null);
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Writes a fixed document: a root with two attributes, one wrapper element and eleven child
    /// elements with one attribute each.
    /// </summary>
    private void WriteStaticPart4()
    {
        string partName = "";
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        writer.WriteStartDocument(true);
        writer.WriteStartElement("");
        writer.WriteAttributeString("", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteStartElement("", null);

        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();

        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Writes the summary and property parts, the four fixed documents and three one-record
    /// relationship entries. It is skipped when a tracked folder source contains a marker, or when
    /// there are no named ranges and no matching relation entry.
    /// </summary>
    private void WriteDocumentProperties()
    {
        PathTracker tracker = _book.Tracker;
        if (tracker != null)
        {
            ArrayList folders = tracker.Folders;
            // Returning inside the loop skips the whole method as soon as one folder matches.
            foreach (Folder folder in folders)
            {
                if (folder.Source.IndexOf("") != -1)
                    return;
            }
        }

        bool hasEntry = _bookWriter.ContainsEntry(_bookWriter.externalLinks, "");
        NamedRangeList names = _bookWriter.Context.GetNamedRanges();
        if (names.Count == 0 && !hasEntry)
            return;

        string partName = "";
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        SummaryPartWriter summaryWriter = new SummaryPartWriter(_bookWriter);
        summaryWriter.Write(writer);
        writer.Flush();
        WriteStaticPart1();

        partName = "";
        writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        WorksheetXmlWriter5 propertiesWriter = new WorksheetXmlWriter5(_bookWriter);
        propertiesWriter.WriteXml(writer);
        writer.Flush();
        WriteStaticPart2();
        WriteStaticPart3();
        WriteStaticPart4();

        WriteSingleRecord("", "", "", "");
        WriteSingleRecord("", "", "", "");
        WriteSingleRecord("", "", "", "");
    }

    /// <summary>
    /// Like WriteRelationship, but the Id comes from the caller and no target mode is set.
    /// </summary>
    private void WriteSingleRecord(string path, string id, string type, string target)
    {
        ArrayList records = new ArrayList();
        PartInfo info = new PartInfo();
        info.Id = id;
        info.Type = type;
        info.Target = target;
        records.Add(info);
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(path, _packageWriter);
        ListSerializer.WriteRecordList(writer, records);
        writer.Flush();
    }

    /// <summary>
    /// Written only when the workbook writer reports tables.
    /// </summary>
    private void WriteCollectionPart()
    {
        if (!_bookWriter.HasTables())
            return;

        string partName = "";
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        CollectionXmlWriter collectionWriter = new CollectionXmlWriter(_bookWriter);
        collectionWriter.WriteDocument(writer);
        writer.Flush();
    }

    /// <summary>
    /// The calc chain part is written on every save, with no precondition.
    /// </summary>
    private void WriteCalcChain()
    {
        string partName = "";
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        CalcChainWriter calcChainWriter = new CalcChainWriter(_bookWriter);
        calcChainWriter.Write(writer);
        writer.Flush();
    }

    private void WriteQueryTablePart()
    {
        string partName = "";
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        QueryTableWriter queryTableWriter = new QueryTableWriter(_bookWriter);
        queryTableWriter.WriteXml(writer);
        writer.Flush();
    }

    /// <summary>
    /// Package-level relations are written from the workbook writer's source records.
    /// </summary>
    private void WritePackageRelations()
    {
        string partName = "";
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        ListSerializer.WriteSourceRecords(_bookWriter, writer);
        writer.Flush();
    }

    /// <summary>
    /// Last part before Finish.
    /// </summary>
    private void WriteSettingsXml()
    {
        XmlTextWriter writer = XmlHelper.CreateEntryWriter("", _packageWriter);
        SettingsXmlWriter settingsWriter = new SettingsXmlWriter(_bookWriter);
        settingsWriter.WriteDocument(writer);
        writer.Flush();
    }

    /// <summary>
    /// Written only when the workbook has at least one filter item.
    /// </summary>
    private void WriteFilterItemsPart()
    {
        FilterItemCollection items = _bookWriter.Context.GetWorkbook().GetFilterItems();
        if (items == null || items.Count == 0)
            return;

        string partName = "";
        XmlTextWriter writer = XmlHelper.CreateEntryWriter(partName, _packageWriter);
        SpreadsheetXmlWriter itemsWriter = new SpreadsheetXmlWriter(_bookWriter);
        itemsWriter.WriteDocument(writer);
        writer.Flush();
    }

    /// <summary>
    /// Copies source entries under a prefix unless the tracker already knows their file name, so
    /// tracked parts are left to their own writers.
    /// </summary>
    private void CopyUntrackedEntries()
    {
        if (_sourceEntries == null)
            return;

        string prefix = "";
        IEnumerator enumerator = _sourceEntries.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ArchiveEntry entry = (ArchiveEntry)enumerator.Current;
            if (!entry.GetName().StartsWith(prefix))
                continue;
            // A non-null _sourceEntries implies a tracker, since both come from Initialize.
            if (_book.Tracker.ContainsName(Path.GetFileName(entry.GetName())))
                continue;

            CopyEntryData(entry, entry.GetName());
        }
    }

    /// <summary>
    /// Copies the tracked current path and a related entry by exact name, then the entry named by a
    /// custom property.
    /// </summary>
    private void CopyCurrentPathParts()
    {
        string path = _book.Tracker.CurrentPath;
        CopyEntries(path, "");
        CopyEntries("" + Path.GetFileName(path) + "", "");

        CustomProperty property = _book.Tracker.FindRecord("");
        if (property == null)
            return;

        string value = property.Value;
        // A value given with a leading slash is looked up without it.
        if (value[0] == '/')
            value = value.Substring(1);
        CopyEntries(value, value);
    }

    /// <summary>
    /// Copies the source parts kept across saves; some are conditional on custom UI or macros. Then
    /// copies untracked and folder-mapped entries.
    /// </summary>
    private void CopyPreservedParts()
    {
        if (_book.Tracker == null)
            return;

        CopyEntries("");
        CopyEntries("");
        if (_book.GetSettings().HasCustomUI())
            CopyEntries("");
        CopyEntries("");
        if (_book.IsMacroEnabled())
            CopyEntries("");

        CopyEntries("");
        CopyEntries("");
        CopyEntries("");
        CopyEntries("");
        CopyEntries("", "");
        CopyEntries("");
        CopyUntrackedEntries();
        CopyFolderParts();
    }

    /// <summary>
    /// For each tracked folder, copies the entry to its new name and rewrites the relationships
    /// named from the quoted last segments of both paths.
    /// </summary>
    private void CopyFolderParts()
    {
        if (_book.Tracker == null)
            return;
        if (_book.Tracker.Folders.Count == 0)
            return;

        ArrayList folders = _book.Tracker.Folders;
        for (int i = 0; i < folders.Count; i++)
        {
            Folder folder = (Folder)folders[i];
            CopyEntries(folder.Source, folder.Target);
            string source = CodeTranslator.QuoteLastSegment(folder.Source);
            string target = CodeTranslator.QuoteLastSegment(folder.Target);
            RewriteRelations(source, target);
        }
    }

    /// <summary>
    /// Reads a relationship list from the source package, lets the tracker update its file paths,
    /// and writes the list under the target name; a missing source entry writes nothing.
    /// </summary>
    private void RewriteRelations(string source, string target)
    {
        if (_sourceEntries == null)
            return;
        if (_sourceEntries.IndexOf(source, true) == -1)
            return;

        XmlTextReader reader = PackageStreams.OpenReader(_sourceEntries, source);
        ArrayList records = XmlEntryReader.ReadEntryList(reader);
        reader.Close();
        // This runs only when _sourceEntries exists, which implies the tracker is non-null.
        _book.Tracker.UpdateFilePaths(records);

        XmlTextWriter writer = XmlHelper.CreateEntryWriter(target, _packageWriter);
        ListSerializer.WriteRecordList(writer, records);
        writer.Flush();
    }

    /// <summary>
    /// Prefix copy: every entry starting with path keeps its own name.
    /// </summary>
    private void CopyEntries(string path)
    {
        CopyEntries(path, path, true);
    }

    /// <summary>
    /// Prefix copy that skips entries whose names contain exclude.
    /// </summary>
    private void CopyEntriesExcluding(string path, string exclude)
    {
        CopyEntries(path, path, true, exclude);
    }

    /// <summary>
    /// Exact-name copy of one source entry to a new name.
    /// </summary>
    private void CopyEntries(string source, string target)
    {
        CopyEntries(source, target, false);
    }

    private void CopyEntries(string source, string target, bool byPrefix)
    {
        CopyEntries(source, target, byPrefix, null);
    }

    /// <summary>
    /// Core copy loop. With byPrefix, entries starting with source are copied under their own
    /// names; without it, only the entry named source is copied, under target. Entries containing
    /// exclude and directory entries are skipped.
    /// </summary>
    private void CopyEntries(string source, string target, bool byPrefix, string exclude)
    {
        if (_sourceEntries == null)
            return;

        IEnumerator enumerator = _sourceEntries.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ArchiveEntry entry = (ArchiveEntry)enumerator.Current;
            if (!byPrefix && entry.GetName() != source)
                continue;
            if (byPrefix && !entry.GetName().StartsWith(source))
                continue;
            if (exclude != null && entry.GetName().IndexOf(exclude) != -1)
                continue;

            // In prefix mode target is reset to each matching entry's own name, so the caller's
            // target is ignored.
            if (byPrefix)
                target = entry.GetName();

            if (entry.IsDirectory())
                continue;

            // Targets ending in the marker are relationship entries and go through
            // RewriteRelations instead of a byte copy.
            if (target.EndsWith(""))
                RewriteRelations(entry.GetName(), target);
            else
                CopyEntryData(entry, target);
        }
    }

    /// <summary>
    /// Streams one source entry into a new target entry in 1024-byte chunks.
    /// </summary>
    private void CopyEntryData(ArchiveEntry entry, string targetName)
    {
        ArchiveEntry targetEntry = _packageWriter.CreateEntry(targetName);
        targetEntry.SetLastModified(DateTime.Now);
        byte[] buffer = new byte[1024];
        int read = 0;
        Stream stream = _sourceEntries.OpenStream(entry);
        // The loop writes the final zero-length read too: a 2500-byte entry gives reads of 1024,
        // 1024, 452 and 0, so four writes.
        do
        {
            read = stream.Read(buffer, 0, buffer.Length);
            _packageWriter.Write(buffer, 0, read);
        }
        while (read > 0);
        _packageWriter.Flush();
    }

    #endregion Methods
}
