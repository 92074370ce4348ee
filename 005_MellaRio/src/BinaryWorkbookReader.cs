/// <summary>
/// Loads a workbook package into the workbook given to the constructor, which supplies the shared
/// Context, Model and Package fields. LoadWorkbookParts sets the order: it checks for a required
/// part, reads the workbook relations and applies options, then loads the theme, styles, an
/// optional extra part, shared strings, optional records, content types and optional defined names.
/// After that it scans connections, loads per-sheet content, calls FinishLoading, parses each sheet
/// and finally links pivot tables to their caches. That order matters because LoadExtraPart and
/// LoadSheets look things up in the relations read early, and pivot tables exist only once the
/// sheets are parsed. Part bytes come from ReadPartBytes, which returns null for a missing entry,
/// and XML parts come from OpenPartReader.
/// </summary>
internal class BinaryWorkbookReader
    {
        /// <summary>
        /// The workbook being filled. Model is built from it, and Package is taken from its
        /// Book.Source, so all three refer to the same load.
        /// </summary>
        internal Workbook2 Context;
        internal WorkbookContext Model;
        internal ZipPackage Package;

        /// <summary>
        /// Delegates to ReaderHelper.CreateReader. The caller owns the returned reader and closes
        /// it once the part is read.
        /// </summary>
        internal static System.Xml.XmlTextReader OpenPartReader(ZipPackage package, string partName)
        {
            return ReaderHelper.CreateReader(package, partName);
        }

        /// <summary>
        /// Returns null when the package has no entry with this name. Otherwise it reads the entry
        /// into one array sized from the entry's declared size and wraps it in a
        /// BinaryRecordStream. LoadRows and LoadItems check for null before use; most other callers
        /// pass the result straight on.
        /// </summary>
        internal static BinaryRecordStream ReadPartBytes(ZipPackage package, string partName)
        {
            System.IO.Stream stream;
            byte[] result;
            
            ZipEntry entry = package.GetEntry(partName);
            if (entry == null)
            {
                return null;
            }
            stream = package.OpenEntryStream(entry);
            // The declared entry size is cast to int, so the whole part is held in memory at once.
            result = new byte[(int)entry.GetSize()];
            stream.Read(result, 0, result.Length);
            // Errors from closing are swallowed, so bytes already read are still returned.
            try
            {
                stream.Close();
            }
            catch
            {
            }
            return new BinaryRecordStream(result);
        }

       
        /// <summary>
        /// Book.Source is closed in the finally block of LoadWorkbookParts, so one instance serves
        /// a single load of this workbook.
        /// </summary>
        internal BinaryWorkbookReader(Workbook2 workbook)
        {
            Context = workbook;
            Model = new WorkbookContext(workbook);
            Package = workbook.Book.Source.Package;
        }
        /// <summary>
        /// Reads a length prefix and then exactly that many bytes. ParseBinaryRecords calls this
        /// right after reading a record type, to get that record's payload.
        /// </summary>
        internal byte[] ExtractPartBytes(BinaryRecordStream recordStream)
        {
            int length = recordStream.ReadLength();

            return recordStream.ReadBytes(length);
        }

        /// <summary>
        /// Opens the file for reading, then loads every part from Package, which the constructor
        /// took from the workbook. The file stream is closed afterwards, and errors from closing
        /// are ignored.
        /// </summary>
        internal void LoadFromFile(string path)
        {
            System.IO.FileStream fileStream = System.IO.File.OpenRead(path);
            LoadWorkbookParts();
            try
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs the full load in a fixed order. Parts checked with IndexOf are optional and skipped
        /// when IndexOf returns -1; the others are read without a check.
        /// </summary>
        internal void LoadWorkbookParts()
        {
            System.Xml.XmlTextReader xmlTextReader2 = null;
            // The finally block closes the last reader opened here and the workbook source, even
            // when a step throws.
            try
            {
                string entry = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
                // Any exception from the IndexOf lookup, including the one thrown just below when
                // the part is absent, is rethrown as a FileCorrupted FormulaException.
                try
                {
                    if (Package.IndexOf(entry, true) == -1)
                    {
                        throw new FormulaException(ErrorCode2.FileCorrupted, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    }
                }
                catch
                {
                    throw new FormulaException(ErrorCode2.FileCorrupted, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                }
                string text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
                xmlTextReader2 = OpenPartReader(Package, text);
                // The workbook relations must be in the Model before LoadExtraPart, LoadMediaParts
                // and LoadSheets run, because they resolve relation targets through it.
                Model.SetWorkbookRelations(CollectionHelper.ReadRelations(xmlTextReader2));
                xmlTextReader2.Close();
                Model.ApplyOptions(Context.Book.Settings.Options);
                ThemeLoader themeLoader = new ThemeLoader(this);
                // The theme bytes come from the part whose presence was checked above, so
                // ReadPartBytes does not return null here.
                themeLoader.Load(ReadPartBytes(Package, entry), Package);
                this.LoadStylePart(Package);
                LoadExtraPart(Package);
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
                SharedStringsLoader sharedStringsLoader = new SharedStringsLoader(Model);
                xmlTextReader2 = OpenPartReader(Package, text);
                // Shared strings are loaded before any sheet is parsed.
                sharedStringsLoader.Load(xmlTextReader2);
                xmlTextReader2.Close();
                string entry2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
                // The records read below are used only when this optional part is present.
                if (Package.IndexOf(entry2, false) != -1)
                {
                    RelationshipsWriter relationshipsWriter = new RelationshipsWriter(Model);
                    xmlTextReader2 = OpenPartReader(Package, entry2);
                    relationshipsWriter.Load(xmlTextReader2);
                    xmlTextReader2.Close();
                }
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
                if (Package.IndexOf(text, false) != -1)
                {
                    WorkbookRecordReader recordReader = new WorkbookRecordReader(Model);
                    xmlTextReader2 = OpenPartReader(Package, text);
                    recordReader.ReadRecords(xmlTextReader2);
                    xmlTextReader2.Close();
                }
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
                ContentTypesLoader contentTypesLoader = new ContentTypesLoader(this);
                // The content types part is read without a presence check. If it is absent,
                // ContentTypesLoader receives null, because ReadPartBytes returns null for a
                // missing entry.
                contentTypesLoader.Load(ReadPartBytes(Package, text));
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
                if (Package.IndexOf(text, false) != -1)
                {
                    // The defined-name records are parsed only when their part exists; otherwise
                    // no names are added.
                    this.ParseBinaryRecords(ReadPartBytes(Package, text));
                }
                // Connections are found by scanning every package entry. Media parts are then
                // loaded per sheet from the Model's sheet table.
                this.LoadConnections(Package);
                LoadMediaParts(Package);
                // FinishLoading runs before LoadSheets, and LinkPivotCaches runs last because it
                // needs the pivot tables created while sheets are parsed.
                Context.Book.FinishLoading();
                this.LoadSheets();
                this.LinkPivotCaches();
            }
            finally
            {
                if (xmlTextReader2 != null)
                {
                    xmlTextReader2.Close();
                }
                Context.Book.Source.Close();
            }
        }

        /// <summary>
        /// For each sheet that has pivot tables, finds each table's cache by CacheId among the
        /// workbook pivot caches. When a cache with fields is found, the table's fields are paired
        /// with the cache fields by position, then grouping is applied. For example, a cache with
        /// three fields sets CacheField on pivot fields 0, 1 and 2. This assumes the table has at
        /// least as many fields as its cache.
        /// </summary>
        private void LinkPivotCaches()
        {
            int i = 0;
            while (i < Context.GetSheets().Count)
            {
                SheetContext3 sheet = Context.GetSheets().GetSheet(i);
                if (sheet.PivotTables != null && sheet.PivotTables.Count > 0)
                {
                    for (int j = 0; j < sheet.PivotTables.Count; j++)
                    {
                        PivotTableEntry pivotTable = sheet.PivotTables.GetItem(j);
                        // Find may return null. In that case the table keeps a null Cache, and no
                        // fields are linked or grouped.
                        pivotTable.Cache = Model.Workbook.GetSheets().GetPivotCaches().Find(pivotTable.CacheId);
                        if (pivotTable.Cache != null && pivotTable.Cache.Fields != null)
                        {
                            for (int k = 0; k < pivotTable.Cache.Fields.Count; k++)
                            {
                                pivotTable.GetFields().GetItem(k).CacheField = (CacheFieldItem)pivotTable.Cache.Fields[k];
                            }
                            this.ApplyFieldGrouping(pivotTable);
                        }
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// For each enabled field, scans the cache records and picks those whose first value has an
        /// index equal to the field's FieldIndex. Months, quarters and years set Flags to 2, 4 and
        /// 8; any other scale leaves Flags as it was. For example, a field with FieldIndex 1 and
        /// Scale Quarters gives Flags 4 on every record whose first value has index 1.
        /// </summary>
        private void ApplyFieldGrouping(PivotTableEntry pivotTable)
        {
            int j = 0;
            while (j < pivotTable.GetFields().GetCount())
            {
                CellRecord11 field = pivotTable.GetFields().GetItem(j);
                if (field.IsEnabled() && pivotTable.Cache.Records != null)
                {
                    RowCollection records = pivotTable.Cache.Records;
                    for (int i = 0; i < records.Count; i++)
                    {
                        PivotCacheRecord cacheRecord = records.GetItem(i);
                        // Only the first value of each record is examined, and it is cast to
                        // CellValue6.
                        CellValue6 cellValue = (CellValue6)cacheRecord.Data.Values[0];
                        if (cellValue.GetIndex() != field.FieldIndex)
                        {
                            continue;
                        }
                        if (field.Scale == ScaleKind.Months)
                        {
                            cellValue.Flags = 2;
                        }
                        else if (field.Scale == ScaleKind.Quarters)
                        {
                            cellValue.Flags = 4;
                        }
                        else if (field.Scale == ScaleKind.Years)
                        {
                            cellValue.Flags = 8;
                        }
                        // Update is called for every matching record, with the record's own start
                        // and end, whether or not Flags changed.
                        cacheRecord.Update(cacheRecord.GetStart(), cacheRecord.GetEnd());
                    }
                }
                j++;
            }
        }

        /// <summary>
        /// Parses each sheet listed in Model.Sheets, in list order. The sheet's RelationId must be
        /// a key in the workbook relations; a missing key throws PartNotFound with the id in the
        /// message. The sheet's relations are loaded before its bytes are processed. They are
        /// attached to parser.CurrentRecord after ProcessRecord and before ResolveReference.
        /// </summary>
        private void LoadSheets()
        {
            System.Collections.Hashtable hashtable = Model.GetWorkbookRelations();
            System.Collections.ArrayList sheets = Model.Sheets;
            for (int i = 0; i < sheets.Count; i++)
            {
                CellEntry3 sheetEntry = (CellEntry3)sheets[i];
                if (!hashtable.ContainsKey(sheetEntry.RelationId))
                {
                    throw new FormulaException(ErrorCode2.PartNotFound, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + sheetEntry.RelationId + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                }
                PartEntry partEntry = (PartEntry)hashtable[sheetEntry.RelationId];
                // Only the file name of the target is used to build part paths. Path.GetFileName
                // drops any directory, so "a/b/c" becomes "c".
                string fileName = System.IO.Path.GetFileName(partEntry.Target);
                RecordParser3 parser = new RecordParser3(this, Model, partEntry.Target, sheetEntry.Name, Package, fileName);
                System.Collections.Hashtable hashtable2 = this.LoadSheetRelations(fileName);
                string entry = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + fileName;
                // If the sheet part is missing, ProcessRecord receives null.
                parser.ProcessRecord(ReadPartBytes(Package, entry));
                parser.CurrentRecord.Relations = hashtable2;
                parser.ResolveReference();
            }
        }

        /// <summary>
        /// The relations part name is built around the sheet's file name. When that part exists,
        /// its table is stored in the Model. When it is absent, the Model's current sheet relations
        /// are returned unchanged.
        /// </summary>
        private System.Collections.Hashtable LoadSheetRelations(string fileName)
        {
            string entry = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + fileName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
            if (Package.IndexOf(entry, true) != -1)
            {
                System.Xml.XmlTextReader xmlTextReader = PartReaderFactory.CreateReader(Package, entry);
                System.Collections.Hashtable hashtable = CollectionHelper.ReadRelations(xmlTextReader);
                Model.SetSheetRelations(hashtable);
                xmlTextReader.Close();
            }
            return Model.GetSheetRelations();
        }

        /// <summary>
        /// Looks up a workbook relation of one type. With no such relation, HasExtraPart becomes
        /// false. With one, ExtraPartName is always set, but HasExtraPart is set to true only when
        /// that part exists, and only then is the part parsed as an XmlDocument and passed to
        /// ExtraPartLoader.
        /// </summary>
        private void LoadExtraPart(ZipPackage package)
        {
            string text;
            PartEntry partEntry = CollectionHelper.FindByType(Model.GetWorkbookRelations(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
            if (partEntry != null)
            {
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + System.IO.Path.GetFileName(partEntry.Target);
                Context.Book.ExtraPartName = text;
                if (package.IndexOf(text, true) != -1)
                {
                    Context.Book.HasExtraPart = true;
                    ZipEntry zipEntry = package.GetEntry(text);
                    System.IO.Stream stream = package.OpenEntryStream(zipEntry);
                    System.Xml.XmlDocument xmlDocument = XmlDocumentLoader.Read(stream);
                    stream.Close();
                    ExtraPartLoader extraPartLoader = new ExtraPartLoader(Model, text);
                    extraPartLoader.Load(xmlDocument);
                }
                return;
            }
            Context.Book.HasExtraPart = false;
        }

        /// <summary>
        /// Walks every non-directory entry in package enumeration order. Entries whose names have
        /// either excluded ending are skipped. Entries with one of the listed extensions each
        /// become a ConnectionItem holding the name, the extension and, when a relations part
        /// exists, that part's content from CollectionHelper.ReadContent.
        /// </summary>
        private void LoadConnections(ZipPackage package)
        {
            System.Collections.IEnumerator enumerator = package.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ZipEntry zipEntry = (ZipEntry)enumerator.Current;
                if (!zipEntry.IsDirectory())
                {
                    string result_part_name = zipEntry.GetName();
                    string text = ValueConverter2.GetExtension(result_part_name);
                    // The ending check runs before the extension check, so an entry that matches
                    // both is skipped.
                    if (result_part_name.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)) || result_part_name.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)))
                    {
                        continue;
                    }
                    if (text.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)) || text.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)) || text.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)) || text.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)))
                    {
                        ConnectionItem connectionItem = new ConnectionItem();
                        connectionItem.PartName = result_part_name;
                        connectionItem.Extension = text;
                        string relationsPath = ValueConverter2.GetRelationsPath(result_part_name);
                        if (package.IndexOf(relationsPath, true) != -1)
                        {
                            System.Xml.XmlTextReader xmlTextReader = OpenPartReader(package, relationsPath);
                            connectionItem.Relations = CollectionHelper.ReadContent(xmlTextReader);
                            xmlTextReader.Close();
                        }
                        Context.Book.Connections.Add(connectionItem);
                    }
                }
            }
        }

        /// <summary>
        /// The style part is read through PartNodeReader into the Model, with no presence check.
        /// </summary>
        private void LoadStylePart(ZipPackage package)
        {
            string entry = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            PartNodeReader nodeReader = new PartNodeReader(Model);
            System.Xml.XmlTextReader xmlTextReader = OpenPartReader(package, entry);
            nodeReader.ReadNode(xmlTextReader);
            xmlTextReader.Close();
        }

        /// <summary>
        /// Visits each RecordCollection in the Model's sheet table, in Hashtable order, which is
        /// not guaranteed to match sheet order. The part entry is found by DisplayName, and the
        /// first prefix test that matches its target chooses worksheet or chartsheet loading.
        /// Chartsheets also need ValueConverter2.LoadChartSheets; anything else is passed to
        /// SkipSheet by its parent book's name.
        /// </summary>
        internal void LoadMediaParts(ZipPackage package)
        {
            System.Collections.IEnumerator enumerator = Model.GetSheetTable().Values.GetEnumerator();
            while (enumerator.MoveNext())
            {
                RecordCollection records = (RecordCollection)enumerator.Current;
                records.Context = Model;
                // The Hashtable indexer returns null for a missing DisplayName, so the Target
                // access on the next line then throws NullReferenceException.
                PartEntry partEntry = (PartEntry)Model.GetPartEntries()[records.DisplayName];
                string fileName = System.IO.Path.GetFileName(partEntry.Target);
                if (partEntry.Target.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
                {
                    // LoadWorksheet loads the sheet's relations itself. If the part checked below
                    // exists, EntryMap is then replaced with the relations read from it.
                    this.LoadWorksheet(records, fileName, package);
                    string entry = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + fileName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
                    if (package.IndexOf(entry, false) != -1)
                    {
                        System.Xml.XmlTextReader xmlTextReader = OpenPartReader(package, entry);
                        records.EntryMap = CollectionHelper.ReadRelations(xmlTextReader);
                        xmlTextReader.Close();
                    }
                }
                else if (partEntry.Target.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) && ValueConverter2.LoadChartSheets)
                {
                    this.LoadChartsheet(records, fileName, package);
                }
                else
                {
                    Model.Workbook.GetSheets().SkipSheet(records.ParentBook.GetName());
                }
            }
        }

        /// <summary>
        /// Chartsheets load fewer parts than worksheets: relations, a part read from a path built
        /// on the file name, the related part, charts, and the binary part when Suffix is set. No
        /// rows, tables, items, drawings or pictures are loaded.
        /// </summary>
        private void LoadChartsheet(RecordCollection records, string fileName, ZipPackage package)
        {
            this.LoadRelations(records, PartKind.Chartsheet, fileName, package);
            string text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + fileName;
            CommentsWriter commentsWriter = new CommentsWriter(this);
            commentsWriter.Load(records, ReadPartBytes(package, text));
            LoadRelatedPart(records, package);
            this.LoadCharts(records, package);
            if (records.Suffix != null)
            {
                LoadBinaryPart(records, package);
            }
        }

        /// <summary>
        /// Relations are loaded first, because LoadRows, LoadTables and LoadItems select their
        /// parts from records.EntryMap. The DrawingWriter step runs only when ResolveDefaultName
        /// returns a name. The remaining steps run in a fixed order, ending with the binary part
        /// when Suffix is set.
        /// </summary>
        private void LoadWorksheet(RecordCollection records, string fileName, ZipPackage package)
        {
            this.LoadRelations(records, PartKind.Worksheet, fileName, package);
            LoadRows(records, package);
            LoadTables(records, package);
            LoadItems(records, package);
            string text = records.ResolveDefaultName();
            if (text != null)
            {
                DrawingWriter drawingWriter = new DrawingWriter(this);
                drawingWriter.Load(records, ReadPartBytes(package, text));
            }
            string pPath = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + fileName;
            SheetRecordParser sheetRecordParser = new SheetRecordParser(this);
            sheetRecordParser.ReadRecord(records, ReadPartBytes(package, pPath));
            LoadRelatedPart(records, package);
            this.LoadCharts(records, package);
            this.LoadPictures(records, package);
            if (records.Suffix != null)
            {
                LoadBinaryPart(records, package);
            }
        }

        /// <summary>
        /// Suffix is a key resolved to a target through GetEntryValue, then turned into a package
        /// path. The whole entry is read and passed to ParentBook.LoadBinaryData, and the part's
        /// file name is added to LoadedPartNames.
        /// </summary>
        private void LoadBinaryPart(RecordCollection records, ZipPackage package)
        {
            string text = ValueConverter2.ResolvePath(records.GetEntryValue(records.Suffix));
            ZipEntry zipEntry = package.GetEntry(text);
            System.IO.Stream stream = package.OpenEntryStream(zipEntry);
            byte[] array = new byte[(int)zipEntry.GetSize()];
            stream.Read(array, 0, (int)zipEntry.GetSize());
            records.ParentBook.LoadBinaryData(array);
            Context.Book.LoadedPartNames.Add(System.IO.Path.GetFileName(text));
        }

        /// <summary>
        /// Handles every relation of one type in EntryMap. Each part path is built from a prefix
        /// plus the target's file name, and parts missing from the package are skipped.
        /// </summary>
        private void LoadItems(RecordCollection records, ZipPackage package)
        {
            string rel = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
            System.Collections.ArrayList arrayList = CollectionHelper.FindAllByType(records.EntryMap, rel);
            for (int i = 0; i < arrayList.Count; i++)
            {
                PartEntry partEntry = (PartEntry)arrayList[i];
                string uri = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + System.IO.Path.GetFileName(partEntry.Target);
                ItemWriter2 itemWriter = new ItemWriter2(this);
                BinaryRecordStream recordStream = ReadPartBytes(package, uri);
                if (recordStream != null)
                {
                    itemWriter.Load(records, recordStream);
                }
            }
        }

        /// <summary>
        /// Works like LoadItems for a different relation type, skipping parts for which
        /// ReadPartBytes returns null.
        /// </summary>
        private void LoadRows(RecordCollection records, ZipPackage package)
        {
            System.Collections.ArrayList arrayList = CollectionHelper.FindAllByType(records.EntryMap, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
            for (int i = 0; i < arrayList.Count; i++)
            {
                PartEntry partEntry = (PartEntry)arrayList[i];
                string uri = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + System.IO.Path.GetFileName(partEntry.Target);
                RowWriter rowWriter = new RowWriter(this);
                BinaryRecordStream recordStream = ReadPartBytes(package, uri);
                if (recordStream != null)
                {
                    rowWriter.Load(records, recordStream);
                }
            }
        }

        /// <summary>
        /// Each table part is passed to TableRecordReader without a null check, so a missing part
        /// reaches Process as null. After that, the table's own relations part is read when
        /// present.
        /// </summary>
        private void LoadTables(RecordCollection records, ZipPackage package)
        {
            System.Collections.ArrayList arrayList = CollectionHelper.FindAllByType(records.EntryMap, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
            for (int i = 0; i < arrayList.Count; i++)
            {
                PartEntry partEntry = (PartEntry)arrayList[i];
                string uri2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + System.IO.Path.GetFileName(partEntry.Target);
                TableRecordReader tableReader = new TableRecordReader(this);
                tableReader.Process(records, ReadPartBytes(package, uri2));
                string uri = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + System.IO.Path.GetFileName(partEntry.Target) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
                if (package.IndexOf(uri, false) != -1)
                {
                    System.Xml.XmlTextReader xmlTextReader = OpenPartReader(package, uri);
                    CollectionHelper.ReadRelations(xmlTextReader);
                    xmlTextReader.Close();
                }
            }
        }

        /// <summary>
        /// Label is a key resolved through GetEntryValue; with no target, nothing is loaded. The
        /// relations path is built from the target's file name, and the table is null when that
        /// part is absent. RelatedPartWriter's result is stored on SheetData, and the resolved path
        /// is marked as loaded.
        /// </summary>
        private void LoadRelatedPart(RecordCollection records, ZipPackage package)
        {
            string partPath = records.GetEntryValue(records.Label);
            if (partPath == null)
            {
                return;
            }
            string path = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + System.IO.Path.GetFileName(partPath) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            partPath = ValueConverter2.ResolvePath(partPath);
            System.Collections.Hashtable hashtable = null;
            if (package.IndexOf(path, true) != -1)
            {
                System.Xml.XmlTextReader xmlTextReader = OpenPartReader(package, path);
                hashtable = CollectionHelper.ReadRelations(xmlTextReader);
                xmlTextReader.Close();
            }
            RelatedPartWriter relatedPartWriter = new RelatedPartWriter(records, hashtable, package, partPath);
            relatedPartWriter.Run();
            records.ParentBook.SheetData.RelatedPart = relatedPartWriter.GetResult();
            Context.Book.MarkPartLoaded(partPath);
        }

        private void LoadPictures(RecordCollection records, ZipPackage package)
        {
            // Title is a key; a null target means the sheet has no drawing objects to load.
            string text = records.GetEntryValue(records.Title);
            if (text == null)
            {
                return;
            }
            text = ValueConverter2.ResolvePath(text);
            System.Xml.XmlTextReader xmlTextReader = OpenPartReader(package, text);
            DrawingObjectReader drawingObjectReader = new DrawingObjectReader();
            System.Collections.ArrayList arrayList = drawingObjectReader.ReadObjects(xmlTextReader);
            xmlTextReader.Close();
            string entry = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + System.IO.Path.GetFileName(text) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
            // The method returns quietly when no objects were read or the drawing has no relations
            // part. An existing but empty relations part throws PartNotFound instead.
            if (arrayList == null)
            {
                return;
            }
            if (package.IndexOf(entry, true) == -1)
            {
                return;
            }
            xmlTextReader = OpenPartReader(package, entry);
            System.Collections.Hashtable hashtable = CollectionHelper.ReadRelations(xmlTextReader);
            xmlTextReader.Close();
            if (hashtable == null || hashtable.Count == 0)
            {
                throw new FormulaException(ErrorCode2.PartNotFound, entry + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
            }
            // Objects without a RelationId are skipped. Each other object's id must be in the
            // relations table, or PartNotFound is thrown with the id. Its image bytes are added to
            // the sheet's pictures under the object's name, then attached through the picture
            // context.
            for (int i = 0; i < arrayList.Count; i++)
            {
                DrawingObjectRef drawingObject = (DrawingObjectRef)arrayList[i];
                if (drawingObject.RelationId == null)
                {
                    continue;
                }
                if (!hashtable.ContainsKey(drawingObject.RelationId))
                {
                    throw new FormulaException(ErrorCode2.PartNotFound, entry + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + drawingObject.RelationId);
                }
                PartEntry partEntry = (PartEntry)hashtable[drawingObject.RelationId];
                string imagePath = ValueConverter2.ResolvePath(partEntry.Target);
                ZipEntry zipEntry = package.GetEntry(imagePath);
                System.IO.Stream stream = package.OpenEntryStream(zipEntry);
                byte[] array = new byte[(int)zipEntry.GetSize()];
                stream.Read(array, 0, (int)zipEntry.GetSize());
                CellEntry5 picture = records.ParentBook.GetPictures().Add(drawingObject.GetName(), array);
                drawingObject.Attach(picture, Context.GetSheets().GetPictureContext());
            }
        }

        /// <summary>
        /// Prefix is a key; a null target skips chart loading. The relations table stays null when
        /// its part is absent. The chart part is read without a presence check and parsed as XML.
        /// Charts found by ChartPartLoader are appended to the parent book, and the resolved path
        /// is marked as loaded.
        /// </summary>
        private void LoadCharts(RecordCollection records, ZipPackage package)
        {
            string text = records.GetEntryValue(records.Prefix);
            if (text == null)
            {
                return;
            }
            string entry = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + System.IO.Path.GetFileName(text) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
            text = ValueConverter2.ResolvePath(text);
            System.Collections.Hashtable hashtable = null;
            if (package.IndexOf(entry, false) != -1)
            {
                System.Xml.XmlTextReader xmlTextReader = OpenPartReader(package, entry);
                hashtable = CollectionHelper.ReadRelations(xmlTextReader);
                xmlTextReader.Close();
            }
            ZipEntry zipEntry = package.GetEntry(text);
            System.IO.Stream stream = package.OpenEntryStream(zipEntry);
            System.Xml.XmlDocument xmlDocument = XmlDocumentLoader.Read(stream);
            stream.Close();
            ChartPartLoader chartPartLoader = new ChartPartLoader(records, xmlDocument, hashtable, package);
            chartPartLoader.Run();
            if (chartPartLoader.GetCharts().Count > 0)
            {
                records.ParentBook.GetCharts().AddRange(chartPartLoader.GetCharts());
            }
            Context.Book.MarkPartLoaded(text);
        }

        /// <summary>
        /// The package path is a prefix plus the target without its first three characters, so
        /// "abcdef" gives "def". Direction defaults to Center2 and is parsed when the metadata
        /// provides one. The bytes are added with the metadata's anchor rows, columns and offsets,
        /// and the metadata is reset afterwards.
        /// </summary>
        private void LoadOleObject(RecordCollection records, SheetMetadata metadata, PartEntry partEntry, ZipPackage package)
        {
            string entry = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + partEntry.Target.Substring(3);
            ZipEntry zipEntry = package.GetEntry(entry);
            System.IO.Stream stream = package.OpenEntryStream(zipEntry);
            DirectionKind direction = DirectionKind.Center2;
            if (metadata.Direction != null)
            {
                direction = ValueConverter2.ParseDirection(metadata.Direction);
            }
            byte[] array = new byte[(int)zipEntry.GetSize()];
            stream.Read(array, 0, (int)zipEntry.GetSize());
            records.ParentBook.GetOleObjects().Add(RecordKind2.OleObject, direction, metadata.FirstRow, metadata.FirstColumn, metadata.FirstRowOffset, metadata.FirstColumnOffset, metadata.LastRow, metadata.LastColumn, metadata.LastRowOffset, metadata.LastColumnOffset, array);
            metadata.Reset();
        }

        /// <summary>
        /// Only worksheets and chartsheets are accepted; any other kind throws UnsupportedPart.
        /// When the relations part exists, EntryMap is replaced and the records are saved into
        /// SheetData.RecordList; otherwise EntryMap is left as it was.
        /// </summary>
        private void LoadRelations(RecordCollection records, PartKind partKind, string fileName, ZipPackage package)
        {
            string text;
            if (partKind == PartKind.Worksheet)
            {
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + fileName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
            }
            else if (partKind == PartKind.Chartsheet)
            {
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + fileName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
            }
            else
            {
                throw new FormulaException(ErrorCode2.UnsupportedPart, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
            }
            if (package.IndexOf(text, false) != -1)
            {
                System.Xml.XmlTextReader xmlTextReader = OpenPartReader(package, text);
                records.EntryMap = CollectionHelper.ReadRelations(xmlTextReader);
                xmlTextReader.Close();
                records.SaveRecords(records.ParentBook.SheetData.RecordList);
            }
        }

        /// <summary>
        /// Expects a type 159 record whose payload begins with the entry count, read by
        /// BitConverter.ToInt32; any other first type returns without adding names. Each entry must
        /// be a type 19 record. Otherwise parsing stops, and the names already added stay.
        /// </summary>
        internal void ParseBinaryRecords(BinaryRecordStream recordStream)
        {
            if (recordStream.ReadRecordType() != 159)
            {
                return;
            }
            RecordWriter names = Context.GetSheets().Names;
            byte[] array = this.ExtractPartBytes(recordStream);
            int num = System.BitConverter.ToInt32(array, 0);
            bool acl = false;
            string name2 = null;
            int size = 0;
            for (int i = 0; i < num; i++)
            {
                if (recordStream.ReadRecordType() != 19)
                {
                    return;
                }
                array = this.ExtractPartBytes(recordStream);
                // Bit 0 of the payload's first byte decides whether the name carries 4-byte
                // entries after its text. The text is read from offset 1, and start is advanced
                // past it.
                acl = (0 != (array[0] & 1));
                int start = 1;
                name2 = BiffTextReader.ReadString(array, ref start);
                if (!acl)
                {
                    // A name without entries is added under a NameKey built from its text and 0,
                    // with the record's position i as its index.
                    NameKey key = new NameKey(name2, 0);
                    names.Add(key, i);
                    continue;
                }
                // This check ensures the 4-byte entry count at start lies within the payload.
                if (start < 0 || start > array.Length - 4)
                {
                    return;
                }
                size = System.BitConverter.ToInt32(array, start);
                // The count must fit the bytes left after it. For example, a 20-byte payload with
                // start 8 allows at most (20 - 8 - 4) / 4 = 2 entries, which also bounds the size
                // of array2.
                if (size < 0 || size > (array.Length - start - 4) / 4)
                {
                    return;
                }
                byte[] array2 = new byte[size * 4];
                start += 4;
                for (int index = 0; index < size; index++)
                {
                    System.Array.Copy(array, start, array2, index * 4, 4);
                    // Each 4-byte entry is copied as is. Its last two bytes hold a sheet index,
                    // which is replaced through the Model's index map when it is in range. For
                    // example, index 3 mapped to 5 writes 5 into those two bytes; an index outside
                    // the map is kept.
                    int sheetIndex = System.BitConverter.ToUInt16(array, start + 2);
                    if (sheetIndex < Model.GetIndexMap().Count)
                    {
                        int value = (int)Model.GetIndexMap()[sheetIndex];
                        // The mapped value is cast to ushort, so only its low 16 bits are written.
                        System.Array.Copy(System.BitConverter.GetBytes((ushort)value), 0, array2, index * 4 + 2, 2);
                    }
                    start += 4;
                }
                names.Add(name2, i, array2);
            }
        }
    }
