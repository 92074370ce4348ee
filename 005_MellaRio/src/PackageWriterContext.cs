/*
 * Collects, at construction, the naming and relationship bookkeeping needed before a workbook
 * package can be written. Both constructors end in CreateParts, which walks the workbook's sheets,
 * names, caches and existing entries in a fixed order. Along the way it hands out sequential names
 * through RegisterPart into ExternalRefs, fills lookup maps, and creates one SheetPartWriter per
 * qualifying sheet. It then fills Relations with entries keyed either by file extension or by part
 * name. Several private counters and the used-id list are shared state: later steps rely on the
 * values earlier steps left behind, and other code can keep drawing ids from the Next* methods
 * afterwards.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Stores information relevant to creating the workbook package
/// </summary>
internal class PackageWriterContext
{
    /// <summary>
    /// Source workbook; every build step reads sheets, names and existing entries from it.
    /// </summary>
    internal Workbook2 Workbook;

    /// <summary>
    /// Created from the workbook at the start of CreateParts.
    /// </summary>
    internal StyleWriter2 Serializer;

    /// <summary>
    /// One SheetPartWriter per worksheet and per qualifying chartsheet, in workbook sheet order.
    /// WriteSheetRelations and both content-type writers iterate it.
    /// </summary>
    internal ArrayList SheetParts;

    /// <summary>
    /// Built by ContextFactory.ᜀ from this instance early in CreateParts, before any of the maps or
    /// sheet parts below exist.
    /// </summary>
    internal ContextFactory Context;

    /// <summary>
    /// PartEntry list that only RegisterPart appends to in this class. Its Count decides the number
    /// in the next generated name.
    /// </summary>
    internal ArrayList ExternalRefs;

    /// <summary>
    /// Replaced by BuildBookmarkMap. Keys are either 1-based shape positions mapped to generated
    /// names, or reference keys mapped to themselves.
    /// </summary>
    internal Hashtable BookmarkMap = new Hashtable();

    /// <summary>
    /// Null when the collector finds nothing; otherwise 1-based shape positions mapped to generated
    /// names.
    /// </summary>
    internal Hashtable DefinedNameMap;

    /// <summary>
    /// Keyed by cache object with a CellEntry3 value; stays null when the workbook has no caches,
    /// so readers check for null first.
    /// </summary>
    internal Hashtable ChartLinkMap;

    /// <summary>
    /// Maps each item to a number that continues past the highest number already found in
    /// PartSource.
    /// </summary>
    internal Hashtable ShapeIndex;

    /// <summary>
    /// Added to every style key and used as the upper bound of the item loops in both content-type
    /// writers. At 0 those loops add nothing, and NextStyleKey returns the bare counter.
    /// </summary>
    internal int RowOffset;

    /// <summary>
    /// Default that both constructors overwrite with their argument.
    /// </summary>
    internal bool WriteHeaders = true;

    /// <summary>
    /// Cursor for AllocateUniqueId; it only moves forward.
    /// </summary>
    private int nextUniqueId = 1;

    /// <summary>
    /// Ids parsed from existing targets by CollectUsedIds; AllocateUniqueId skips them, so it must
    /// be filled before any id is allocated.
    /// </summary>
    private ArrayList usedIds = new ArrayList();

    /// <summary>
    /// Existing package entries; null means the package is built only from the workbook objects.
    /// </summary>
    internal spr᷊ PartSource;

    /// <summary>
    /// Names added from outside; RegisterDefinedNameParts includes them with the bookmark and
    /// defined-name values.
    /// </summary>
    internal ArrayList PendingRelations = new ArrayList();

    /// <summary>
    /// Output list of RelationEntry objects. Entries with gkn set are keyed by extension and
    /// deduplicated; the others are keyed by part name and are not deduplicated.
    /// </summary>
    internal ArrayList Relations = new ArrayList();

    /// <summary>
    /// Appended to generated file names; the boolean constructor resets it from useSharedStrings
    /// before CreateParts runs.
    /// </summary>
    internal string Separator = RecordTableEnumerator.b("", 11);

    /// <summary>
    /// Chooses between the full and basic content-type writers in CreateParts. The application-type
    /// constructor leaves it true.
    /// </summary>
    internal bool UseSharedStrings = true;

    /// <summary>
    /// This counter and the four after it start at 1 and are post-incremented, so each first call
    /// returns 1.
    /// </summary>
    private int relationIdCounter = 1;

    private int drawingIdCounter = 1;

    private int chartIdCounter = 1;

    private int styleKeyCounter = 1;

    private int tableIdCounter = 1;

    internal int PartTotal;

    /// <summary>
    /// Set only by the application-type constructor; WriteFullContentTypes compares it to pick
    /// entries.
    /// </summary>
    private sprἋ applicationType;

    /// <summary>
    /// Rebuilt by BuildStyleMap, mapping each qualifying name object to its registered name.
    /// </summary>
    internal Hashtable StyleMap = new Hashtable();

    internal int StyleCount = 1;

    /// <summary>
    /// Result of DetectDefaultStyle, computed before any parts are registered.
    /// </summary>
    internal bool HasDefaultStyle;

    /// <summary>
    /// Fields are assigned before CreateParts because every build step reads them, Separator and
    /// UseSharedStrings included.
    /// </summary>
    internal PackageWriterContext(Workbook2 workbook, spr᷊ partSource, bool writeHeaders, bool useSharedStrings)
    {
        this.Workbook = workbook;
        this.PartSource = partSource;
        this.WriteHeaders = writeHeaders;

        // Separator must be settled before CreateParts, since every generated file name appends
        // it.
        string separator;
        if (useSharedStrings)
            separator = RecordTableEnumerator.b("", 11);
        else
            separator = RecordTableEnumerator.b("", 11);
        this.Separator = separator;
        this.UseSharedStrings = useSharedStrings;

        CreateParts();
    }

    /// <summary>
    /// UseSharedStrings keeps its default of true here, so CreateParts takes the full content-type
    /// path. Separator keeps its field initializer value.
    /// </summary>
    internal PackageWriterContext(Workbook2 workbook, spr᷊ partSource, bool writeHeaders, sprἋ appType)
    {
        this.Workbook = workbook;
        this.PartSource = partSource;
        this.WriteHeaders = writeHeaders;
        this.applicationType = appType;

        CreateParts();
    }

    /// <summary>
    /// Numbers the items of every sheet whose ᝏ() is sprẠ.ᜁ, continuing the count across sheets.
    /// Example: first free number 3, one sheet with 2 items and a later one with 1 gives 3, 4 and
    /// 5.
    /// </summary>
    private void BuildShapeIndex()
    {
        ShapeIndex = new Hashtable();

        int shapeNumber = GetFirstFreeEntryNumber();

        for (int sheetIndex = 0; sheetIndex < Workbook.ola().Count; sheetIndex++)
        {
            SheetContext3 sheet = Workbook.ola().ᜊ(sheetIndex);
            SheetContext items = sheet.guk;

            // Other sheet kinds, and sheets with no items, consume no numbers.
            if (sheet.ᝏ() != sprẠ.ᜁ || items == null || items.Count <= 0)
                continue;

            for (int itemIndex = 0; itemIndex < items.Count; itemIndex++)
            {
                spr᪲ item = items.ᜀ(itemIndex);
                ShapeIndex[item] = shapeNumber;
                shapeNumber++;
            }
        }
    }

    /// <summary>
    /// Returns one more than the largest number found in matching entry names in PartSource, or 1
    /// when nothing matches. Example: matching names with numbers 2 and 7 give 8, whatever order
    /// the entries come in.
    /// </summary>
    private int GetFirstFreeEntryNumber()
    {
        if (PartSource == null)
        {
            // The package is generated from runtime objects only.
            return 1;
        }

        int next = 1;
        IEnumerator entries = PartSource.GetEnumerator();

        while (entries.MoveNext())
        {
            ZipEntry entry = (ZipEntry)entries.Current;

            // Entries for which ᝂ() is true are not considered.
            if (entry.ᝂ())
                continue;

            string name = Path.GetFileName(entry.fbz());

            // Only names with both the expected prefix and suffix count; everything else is
            // ignored.
            if (!name.StartsWith(RecordTableEnumerator.b("", 2)))
                continue;
            if (!name.EndsWith(RecordTableEnumerator.b("", 2)))
                continue;

            // The stem before the last dot is handed to ValueConverter2.ᜱ, and the int it returns
            // is compared with the running maximum.
            int lastDot = name.LastIndexOf('.');
            name = name.Substring(0, lastDot);
            int number = ValueConverter2.ᜱ(name);

            // Keeps only the highest value, so gaps and unordered entries don't matter.
            if (number < next)
                continue;

            next = number + 1;
        }

        return next;
    }

    internal int NextRelationId()
    {
        return relationIdCounter++;
    }

    internal int NextDrawingId()
    {
        return drawingIdCounter++;
    }

    /// <summary>
    /// Offsets the counter by RowOffset. Example: RowOffset 2 gives 3 on the first call and 4 on
    /// the second.
    /// </summary>
    internal int NextStyleKey()
    {
        int offset = RowOffset;
        return offset + styleKeyCounter++;
    }

    /// <summary>
    /// Gets the next id that is not already in use
    /// </summary>
    internal int AllocateUniqueId()
    {
        // Starts at the cursor and steps past every id in usedIds. Example: usedIds {1, 2} with
        // cursor 1 returns 3 and leaves the cursor at 4, so the next call returns 4.
        int id = nextUniqueId;

        while (usedIds.Contains(id))
        {
            id = ++nextUniqueId;
        }

        // Moves the cursor past the returned id, so the same id is never returned twice.
        nextUniqueId++;

        return id;
    }

    internal int NextTableId()
    {
        return tableIdCounter++;
    }

    internal int NextChartId()
    {
        return chartIdCounter++;
    }

    /// <summary>
    /// partIndex counts both sheet kinds together, while worksheets and chartsheets each have their
    /// own number. Example: sheets W, C, W give worksheets 1 and 2 at partIndex 1 and 3, and
    /// chartsheet 1 at partIndex 2.
    /// </summary>
    private void CreateSheetParts()
    {
        int partIndex = 1;
        int worksheetNumber = 1;
        int chartsheetNumber = 1;

        for (int sheetIndex = 0; sheetIndex < Workbook.ola().Count; sheetIndex++)
        {
            SheetContext3 sheet = Workbook.ola().ᜊ(sheetIndex);

            if (sheet.ᝏ() == sprẠ.ᜁ)
            {
                SheetPartWriter worksheetInfo = new SheetPartWriter(this, sheet, partIndex, worksheetNumber);
                SheetParts.Add(worksheetInfo);
                // The Label is the generated name that RegisterPart returns, not the file name
                // built here.
                string fileName = RecordTableEnumerator.b("", 1) + ValueConverter2.ᜅ(worksheetNumber) + Separator;
                worksheetInfo.Label = RegisterPart(RecordTableEnumerator.b("", 1), fileName);
                partIndex++;
                worksheetNumber++;
            }
            else if (sheet.ᝏ() == sprẠ.ᜂ)
            {
                // A chartsheet gets a part only when ValueConverter2.ᜀ accepts its first ᜂ value
                // or gva is set. Skipped chartsheets use up neither partIndex nor a chartsheet
                // number.
                if (ValueConverter2.ᜀ(sheet.gwg().ᜂ(0)) || sheet.gva != null)
                {
                    SheetPartWriter chartsheetInfo = new SheetPartWriter(this, sheet, partIndex, chartsheetNumber);
                    SheetParts.Add(chartsheetInfo);
                    string fileName = string.Concat(RecordTableEnumerator.b("", 1), chartsheetNumber, Separator);
                    chartsheetInfo.Label = RegisterPart(RecordTableEnumerator.b("", 1), fileName);
                    partIndex++;
                    chartsheetNumber++;
                }
            }
        }
    }

    /// <summary>
    /// Counts only names of kinds ᜃ, ᜀ and ᜄ. WriteNamedRanges uses the same filter and counting,
    /// so the k-th registered name here matches the k-th relation there; the two filters must
    /// change together.
    /// </summary>
    private void BuildStyleMap()
    {
        StyleMap = new Hashtable();
        ArgumentParser names = Workbook.ola().ᜆ();
        int count = 0;

        for (int nameIndex = 0; nameIndex < names.Count; nameIndex++)
        {
            sprᴛ name = names.ᜀ(nameIndex);

            // Names of other kinds are skipped and do not advance the count.
            if (name.Kind() == TokenKind2.ᜃ || name.Kind() == TokenKind2.ᜀ || name.Kind() == TokenKind2.ᜄ)
            {
                count++;
                string fileName = RegisterPart(RecordTableEnumerator.b("", 9), string.Concat(RecordTableEnumerator.b("", 9), count, Separator));
                StyleMap.Add(name, fileName);
            }
        }
    }

    /// <summary>
    /// Gives each entry in okl.ᜊ.ᜇ a generated name in ᜂ. CreateParts calls this only on the
    /// UseSharedStrings path.
    /// </summary>
    private void AssignEntryNames()
    {
        if (Workbook.okl == null)
            return;

        ArrayList entries = Workbook.okl.ᜊ.ᜇ;

        for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
        {
            CellEntry3 entry = (CellEntry3)entries[entryIndex];
            entry.ᜂ = RegisterPart(RecordTableEnumerator.b("", 19), entry.ᜁ);
        }
    }

    /// <summary>
    /// The order matters. Used ids must be collected before the bookmark and defined-name maps
    /// allocate ids, maps must exist before sheet parts and link names use them, and every name
    /// must be assigned before the relation and content-type passes read them.
    /// </summary>
    private void CreateParts()
    {
        Serializer = new StyleWriter2(Workbook);

        Context = ContextFactory.ᜀ(this);
        // Runs before any sheet list is walked below.
        Workbook.ola().jur();

        SheetParts = new ArrayList();
        ExternalRefs = new ArrayList();

        this.HasDefaultStyle = DetectDefaultStyle();

        // Must precede BuildBookmarkMap and BuildDefinedNameMap so that AllocateUniqueId skips ids
        // already present in existing targets.
        CollectUsedIds();
        BuildBookmarkMap();
        BuildDefinedNameMap();
        BuildChartLinkMap();
        BuildShapeIndex();
        CreateSheetParts();

        if (UseSharedStrings)
            AssignEntryNames();

        // Needs ChartLinkMap from BuildChartLinkMap above.
        AssignChartLinkNames();

        if (WriteHeaders && Workbook.ole())
            RegisterPart(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));

        RegisterPart(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8) + Separator);
        RegisterPart(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8) + Separator);
        RegisterPart(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
        // Checks ExternalRefs, so it sees only the parts registered up to this point.
        RegisterDocumentPropertyParts();
        BuildStyleMap();

        if (Workbook.okx != null)
            RegisterPart(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));

        if (Workbook.ola().ᝆ() != null && Workbook.ola().ᝆ().Count > 0)
            RegisterPart(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));

        // Both paths run the same steps, differing only in the content-type writer. Connection
        // parts are registered after it, so their relations follow the generated ones in
        // Relations.
        if (UseSharedStrings)
        {
            RenameWorkbookParts();
            WriteFullContentTypes();
            RegisterConnectionParts();
            WriteSheetRelations();
            return;
        }

        RenameWorkbookParts();
        WriteBasicContentTypes();
        RegisterConnectionParts();
        WriteSheetRelations();
    }

    /// <summary>
    /// Runs last so each sheet part sees the final names and ids.
    /// </summary>
    private void WriteSheetRelations()
    {
        for (int partIndex = 0; partIndex < SheetParts.Count; partIndex++)
        {
            SheetPartWriter part = (SheetPartWriter)SheetParts[partIndex];
            part.WriteRelations();
        }
    }

    /// <summary>
    /// Loads the part named by item.ᜁ from PartSource and compares its root element's local name.
    /// It needs a non-null PartSource.
    /// </summary>
    private bool HasExpectedRoot(ConnectionItem item)
    {
        ZipEntry entry = PartSource.eza(item.ᜁ);
        Stream partStream = PartSource.ᜄ(entry);
        XmlDocument document = sprṑ.ᜁ(partStream);
        // The stream is closed as soon as the document is loaded, before the root is inspected.
        partStream.Close();

        return document.DocumentElement.LocalName == RecordTableEnumerator.b("", 17);
    }

    /// <summary>
    /// Fills usedIds from the targets of items whose ᜀ matches one kind. The number is taken from
    /// six characters past the last '/' up to the last '.'.
    /// </summary>
    private void CollectUsedIds()
    {
        if (Workbook.okl == null)
            return;

        if (Workbook.okl.ᜌ.Count == 0)
            return;

        ArrayList items = Workbook.okl.ᜌ;

        for (int itemIndex = 0; itemIndex < items.Count; itemIndex++)
        {
            ConnectionItem item = (ConnectionItem)items[itemIndex];

            if (!item.ᜀ.Equals(RecordTableEnumerator.b("", 15)))
                continue;

            string target = item.ᜁ;
            int lastSlash = target.LastIndexOf('/');
            int lastDot = target.LastIndexOf('.');
            string idText;

            // With no dot after the slash, the text runs to the end of the target. Example:
            // "d/abcde7.bin" has its slash at 1 and dot at 8, giving Substring(7, 1) = "7".
            if (lastSlash >= lastDot)
                idText = target.Substring(lastSlash + 6);
            else
                idText = target.Substring(lastSlash + 6, lastDot - lastSlash - 6);

            // Targets whose text doesn't parse are ignored rather than failing the build.
            try
            {
                usedIds.Add(int.Parse(idText));
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Gives each connection item a new name in ᜂ, taken from the drawing counter or from
    /// NextStyleKey (which adds RowOffset) depending on ᜀ. Every other item keeps its old target.
    /// </summary>
    private void RegisterConnectionParts()
    {
        if (Workbook.okl == null)
            return;

        if (Workbook.okl.ᜌ.Count == 0)
            return;

        ArrayList items = Workbook.okl.ᜌ;

        for (int itemIndex = 0; itemIndex < items.Count; itemIndex++)
        {
            ConnectionItem item = (ConnectionItem)items[itemIndex];

            if (item.ᜀ.Equals(RecordTableEnumerator.b("", 6)))
            {
                int drawingId = NextDrawingId();
                item.ᜂ = string.Concat(RecordTableEnumerator.b("", 6), drawingId, RecordTableEnumerator.b("", 6));

                // Both outcomes add a relation for the new name; the parsed root only decides
                // which content type it gets.
                if (!HasExpectedRoot(item))
                    AddExternalRelation(RecordTableEnumerator.b("", 6) + item.ᜂ, RecordTableEnumerator.b("", 6));
                else
                    AddExternalRelation(RecordTableEnumerator.b("", 6) + item.ᜂ, RecordTableEnumerator.b("", 6));
            }
            else if (item.ᜀ.Equals(RecordTableEnumerator.b("", 6)))
            {
                int styleKey = NextStyleKey();
                item.ᜂ = string.Concat(RecordTableEnumerator.b("", 6), styleKey, RecordTableEnumerator.b("", 6));
                AddExternalRelation(RecordTableEnumerator.b("", 6) + item.ᜂ, RecordTableEnumerator.b("", 6));
            }
            else
            {
                item.ᜂ = item.ᜁ;
            }
        }
    }

    /// <summary>
    /// Hashtable enumeration order is unspecified, so the generated names follow table order rather
    /// than cache order.
    /// </summary>
    private void AssignChartLinkNames()
    {
        if (ChartLinkMap == null)
            return;

        if (ChartLinkMap.Count == 0)
            return;

        IDictionaryEnumerator entries = ChartLinkMap.GetEnumerator();

        while (entries.MoveNext())
        {
            CellEntry3 entry = (CellEntry3)entries.Value;
            ArrayConstant cache = (ArrayConstant)entries.Key;

            // Caches with rob set get no registered name.
            if (cache.rob)
                continue;

            string fileName = null;

            // With roc set, the name is the text of roc before the marker; when the marker is
            // missing, fileName stays null. Otherwise the entry number assigned in
            // BuildChartLinkMap is used.
            if (cache.roc != null)
            {
                int index = cache.roc.IndexOf(RecordTableEnumerator.b("", 15));

                if (index != -1)
                {
                    string baseName = cache.roc.Substring(0, index) + Separator;
                    fileName = RecordTableEnumerator.b("", 15) + baseName;
                }
            }
            else
            {
                fileName = string.Concat(RecordTableEnumerator.b("", 15), entry.ᜄ, Separator);
            }

            entry.ᜂ = RegisterPart(RecordTableEnumerator.b("", 15), fileName);
        }
    }

    /// <summary>
    /// Numbers caches from 1 by position, unless a cache has roc. In that case the number comes
    /// from ValueConverter2.ᜱ applied to roc without its last extension. Example: the third cache
    /// without roc gets 3.
    /// </summary>
    private void BuildChartLinkMap()
    {
        int firstNumber = 1;
        RecordCollection2 caches = Workbook.ola().ᜪ();
        int count = caches.Count;

        // No caches leaves ChartLinkMap null, which both readers check for.
        if (count == 0)
            return;

        ChartLinkMap = new Hashtable(count);

        for (int cacheIndex = 0; cacheIndex < count; cacheIndex++)
        {
            ArrayConstant cache = caches.ᜀ(cacheIndex);
            int number = firstNumber + cacheIndex;

            CellEntry3 entry = new CellEntry3();
            entry.ᜃ = cache.roc;
            entry.ᜄ = number;

            if (entry.ᜃ != null)
            {
                int lastDot = entry.ᜃ.LastIndexOf('.');
                string stem = entry.ᜃ.Substring(0, lastDot);
                entry.ᜄ = ValueConverter2.ᜱ(stem);
            }

            entry.ᜀ = ValueConverter2.ᜅ(cache.ᜏ);
            ChartLinkMap[cache] = entry;
        }
    }

    /// <summary>
    /// Adds an extension-keyed entry only once; the first content type registered for an extension
    /// wins.
    /// </summary>
    private void AddDefaultEntry(string extension, string contentType)
    {
        if (HasDefaultEntry(extension))
            return;

        RelationEntry entry = new RelationEntry();
        entry.gkn = true;
        entry.ᜁ = extension;
        entry.ᜃ = contentType;
        Relations.Add(entry);
    }

    /// <summary>
    /// Compares ᜁ of every Relations entry with ==, so the match is case-sensitive.
    /// </summary>
    private bool HasDefaultEntry(string extension)
    {
        for (int entryIndex = 0; entryIndex < Relations.Count; entryIndex++)
        {
            RelationEntry entry = (RelationEntry)Relations[entryIndex];

            if (entry.ᜁ == extension)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Entries keyed by part name are appended without a duplicate check.
    /// </summary>
    internal void AddExternalRelation(string partName, string contentType)
    {
        RelationEntry entry = new RelationEntry();
        entry.gkn = false;
        entry.ᜂ = partName;
        entry.ᜃ = contentType;
        Relations.Add(entry);
    }

    /// <summary>
    /// Gathers pending names and the bookmark and defined-name values, then runs each through
    /// AddPartOverride. This only adds extension-keyed entries, one per recognized extension.
    /// </summary>
    private void RegisterDefinedNameParts()
    {
        bool hasNames = (BookmarkMap != null && BookmarkMap.Count != 0) ||
                        (DefinedNameMap != null && DefinedNameMap.Count != 0) ||
                        PendingRelations.Count != 0;

        // Returns early when all three sources are empty, so nothing is added.
        if (!hasNames)
            return;

        ArrayList partNames = new ArrayList();
        partNames.AddRange(PendingRelations);

        if (BookmarkMap != null)
            partNames.AddRange(BookmarkMap.Values);

        if (DefinedNameMap != null)
            partNames.AddRange(DefinedNameMap.Values);

        for (int nameIndex = 0; nameIndex < partNames.Count; nameIndex++)
        {
            string partName = (string)partNames[nameIndex];
            AddPartOverride(partName);
        }
    }

    /// <summary>
    /// Derives an extension from partName and registers a default entry only for recognized
    /// extensions; others add nothing.
    /// </summary>
    internal void AddPartOverride(string partName)
    {
        string contentType = null;
        string extension = null;

        try
        {
            extension = Path.GetExtension(partName);

            // An extension shorter than 2 characters is either empty or a lone dot, so the name is
            // ignored.
            if (extension.Length < 2)
                return;

            // Remove '.' from file extension
            extension = extension.Substring(1);

            if (extension == RecordTableEnumerator.b("", 10))
                contentType = RecordTableEnumerator.b("", 10) + extension;
            else if (extension == RecordTableEnumerator.b("", 10))
                contentType = RecordTableEnumerator.b("", 10) + extension;
            else if (extension == RecordTableEnumerator.b("", 10))
                contentType = RecordTableEnumerator.b("", 10);
            else if (extension == RecordTableEnumerator.b("", 10))
                contentType = RecordTableEnumerator.b("", 10);
            else if (extension == RecordTableEnumerator.b("", 10))
                contentType = RecordTableEnumerator.b("", 10) + extension;
        }
        catch
        {
            // If Path.GetExtension throws, the fallback searches the whole name for one marker
            // instead.
            if (partName.IndexOf(RecordTableEnumerator.b("", 10)) != -1)
            {
                extension = RecordTableEnumerator.b("", 10);
                contentType = RecordTableEnumerator.b("", 10) + extension;
            }
        }

        if (contentType != null)
            AddDefaultEntry(extension, contentType);
    }

    /// <summary>
    /// Adds, in order: fixed defaults, defined-name defaults, workbook-level entries chosen by
    /// WriteHeaders and applicationType, per-sheet entries, numbered items up to RowOffset,
    /// optional chartsheet and okx entries, and finally the sub-writers.
    /// </summary>
    private void WriteFullContentTypes()
    {
        AddDefaultEntry(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        AddDefaultEntry(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        RegisterDefinedNameParts();
        AddExternalRelation(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        AddExternalRelation(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));

        // With headers, applicationType ᜌ picks one entry and ᝀole() adds another. Without
        // headers, applicationType ᜊ picks between the remaining two.
        if (WriteHeaders)
        {
            if (applicationType == sprἋ.ᜌ)
                AddExternalRelation(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
            else
                AddExternalRelation(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));

            if (Workbook.ole())
                AddExternalRelation(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        }
        else if (applicationType == sprἋ.ᜊ)
        {
            AddExternalRelation(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        }
        else
        {
            AddExternalRelation(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        }

        AddExternalRelation(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));

        bool drawingTypeAdded = false;

        for (int partIndex = 0; partIndex < SheetParts.Count; partIndex++)
        {
            SheetPartWriter part = (SheetPartWriter)SheetParts[partIndex];

            // Worksheets and chartsheets are named from the part's Revision number.
            if (part.Workbook.ᝏ() == sprẠ.ᜁ)
            {
                string worksheetName = RecordTableEnumerator.b("", 19) + ValueConverter2.ᜅ(part.Revision) + RecordTableEnumerator.b("", 19);
                AddExternalRelation(worksheetName, RecordTableEnumerator.b("", 19));
            }
            else if (part.Workbook.ᝏ() == sprẠ.ᜂ)
            {
                string chartsheetName = RecordTableEnumerator.b("", 19) + ValueConverter2.ᜅ(part.Revision) + RecordTableEnumerator.b("", 19);
                AddExternalRelation(chartsheetName, RecordTableEnumerator.b("", 19));
            }

            if (part.PartPath != null && part.PartPath.Length > 0)
                AddExternalRelation(RecordTableEnumerator.b("", 19) + part.PartPath, RecordTableEnumerator.b("", 19));

            // At most one default entry is added, for the first sheet part that has either gkl
            // set.
            if (!drawingTypeAdded && (part.Registry.gkl != null || part.Relations.gkl != null))
            {
                AddDefaultEntry(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
                drawingTypeAdded = true;
            }

            if (part.Header.phs != null)
            {
                string headerName = RecordTableEnumerator.b("", 19) + part.Header.pht;
                AddExternalRelation(headerName, RecordTableEnumerator.b("", 19));
            }
        }

        // Adds one entry per item number from 1 to RowOffset inclusive; with RowOffset 0 it adds
        // none.
        for (int itemIndex = 1; itemIndex <= RowOffset; itemIndex++)
        {
            string itemName = RecordTableEnumerator.b("", 19) + ValueConverter2.ᜅ(itemIndex) + RecordTableEnumerator.b("", 19);
            AddExternalRelation(itemName, RecordTableEnumerator.b("", 19));
        }

        AddExternalRelation(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        AddExternalRelation(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));

        if (HasChartSheets())
            AddExternalRelation(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));

        if (Workbook.okx != null)
            AddExternalRelation(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));

        WriteDocumentProperties();
        WriteChartLinkRelations();
        WriteNamedRanges();
        WriteExistingRelations();
        WriteSheetFileTypes();
    }

    /// <summary>
    /// Repeats BuildStyleMap's filter and counting so that count k names the same k-th part. The
    /// content type depends on UseSharedStrings.
    /// </summary>
    private void WriteNamedRanges()
    {
        ArgumentParser names = Workbook.ola().ᜆ();
        int count = 0;
        string fileName = null;

        for (int nameIndex = 0; nameIndex < names.Count; nameIndex++)
        {
            sprᴛ name = names.ᜀ(nameIndex);

            if (name.Kind() == TokenKind2.ᜃ || name.Kind() == TokenKind2.ᜀ || name.Kind() == TokenKind2.ᜄ)
            {
                count++;
                fileName = string.Concat(RecordTableEnumerator.b("", 4), count, Separator);

                if (UseSharedStrings)
                    AddExternalRelation(fileName, RecordTableEnumerator.b("", 4));
                else
                    AddExternalRelation(fileName, RecordTableEnumerator.b("", 4));
            }
        }
    }

    /// <summary>
    /// For each sheet file with a Header, a recognized extension adds a deduplicated
    /// extension-keyed entry. Otherwise a part-keyed entry is added unless Options.qov() is true.
    /// </summary>
    private void WriteSheetFileTypes()
    {
        int partCount = SheetParts.Count;

        for (int partIndex = 0; partIndex < partCount; partIndex++)
        {
            SheetPartWriter part = (SheetPartWriter)SheetParts[partIndex];
            int fileCount = part.Files.Count;

            for (int fileIndex = 0; fileIndex < fileCount; fileIndex++)
            {
                sprᵨ file = (sprᵨ)part.Files[fileIndex];
                string extension = null;
                string contentType = null;

                if (file.Header != null && file.Header != "")
                {
                    extension = Path.GetExtension(file.Header);

                    // Drops the leading dot; comparisons below are case-sensitive.
                    if (extension.Length > 0)
                        extension = extension.Substring(1);

                    if (extension == RecordTableEnumerator.b("", 9) || extension == RecordTableEnumerator.b("", 9) || extension == RecordTableEnumerator.b("", 9))
                        contentType = RecordTableEnumerator.b("", 9);
                    else if (extension == RecordTableEnumerator.b("", 9))
                        contentType = RecordTableEnumerator.b("", 9);
                    else if (extension == RecordTableEnumerator.b("", 9))
                        contentType = RecordTableEnumerator.b("", 9);
                    else if (extension == RecordTableEnumerator.b("", 9))
                        contentType = RecordTableEnumerator.b("", 9);
                    else if (extension == RecordTableEnumerator.b("", 9))
                        contentType = RecordTableEnumerator.b("", 9);
                    else if (extension == RecordTableEnumerator.b("", 9))
                        contentType = RecordTableEnumerator.b("", 9);
                    else if (extension == RecordTableEnumerator.b("", 9))
                        contentType = RecordTableEnumerator.b("", 9);
                    else if (extension == RecordTableEnumerator.b("", 9))
                        contentType = RecordTableEnumerator.b("", 9);
                }

                if (contentType != null)
                {
                    if (!HasDefaultEntry(extension))
                        AddDefaultEntry(extension, contentType);
                }
                else if (!file.Options.qov())
                {
                    AddExternalRelation(string.Concat(RecordTableEnumerator.b("", 9), file.Header), RecordTableEnumerator.b("", 9));
                }
            }
        }
    }

    /// <summary>
    /// Registers three parts when the workbook has ᜑ() entries, or when ExternalRefs already holds
    /// an entry whose ᜂ matches.
    /// </summary>
    private void RegisterDocumentPropertyParts()
    {
        bool hasPropertyPart = ContainsName(ExternalRefs, RecordTableEnumerator.b("", 17));

        if ((Workbook.ᜑ() != null && Workbook.ᜑ().Count > 0) || hasPropertyPart)
        {
            RegisterPart(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
            RegisterPart(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
            RegisterPart(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        }
    }

    /// <summary>
    /// Relation-side counterpart of RegisterDocumentPropertyParts: it adds three part-keyed entries
    /// under the matching condition.
    /// </summary>
    private void WriteDocumentProperties()
    {
        bool hasPropertyPart = ContainsName(ExternalRefs, RecordTableEnumerator.b("", 11));

        if ((Workbook.ᜑ() != null && Workbook.ᜑ().Count > 0) || hasPropertyPart)
        {
            AddExternalRelation(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
            AddExternalRelation(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
            AddExternalRelation(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }
    }

    /// <summary>
    /// Each cache gets a definition entry named from its entry number, plus a records entry when
    /// the cache has ᜋ or okl has ᜊ.ᜇ entries. Each ShapeIndex number then gets its own entry.
    /// </summary>
    private void WriteChartLinkRelations()
    {
        if (ChartLinkMap != null && ChartLinkMap.Count > 0)
        {
            IDictionaryEnumerator entries = ChartLinkMap.GetEnumerator();

            while (entries.MoveNext())
            {
                CellEntry3 entry = (CellEntry3)entries.Value;
                ArrayConstant cache = (ArrayConstant)entries.Key;
                string definitionName = string.Concat(RecordTableEnumerator.b("", 8), entry.ᜄ, RecordTableEnumerator.b("", 8));

                // The records entry is added before the definition entry of the same number.
                if (cache.ᜋ != null || (Workbook.okl != null && Workbook.okl.ᜊ.ᜇ.Count > 0))
                {
                    string recordsName = string.Concat(RecordTableEnumerator.b("", 8), entry.ᜄ, RecordTableEnumerator.b("", 8));
                    AddExternalRelation(recordsName, RecordTableEnumerator.b("", 8));
                }

                AddExternalRelation(definitionName, RecordTableEnumerator.b("", 8));
            }
        }

        if (ShapeIndex == null || ShapeIndex.Count <= 0)
            return;

        IEnumerator numbers = ShapeIndex.Values.GetEnumerator();

        while (numbers.MoveNext())
        {
            int number = (int)numbers.Current;
            string itemName = string.Concat(RecordTableEnumerator.b("", 8), number, RecordTableEnumerator.b("", 8));
            AddExternalRelation(itemName, RecordTableEnumerator.b("", 8));
        }
    }

    /// <summary>
    /// Reduced form of WriteFullContentTypes for when UseSharedStrings is false. It omits the
    /// document-property and chart-link passes and the okx entry, and it picks its workbook entry
    /// only from WriteHeaders and ole().
    /// </summary>
    private void WriteBasicContentTypes()
    {
        AddDefaultEntry(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        AddDefaultEntry(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        AddDefaultEntry(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        RegisterDefinedNameParts();
        AddExternalRelation(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        AddExternalRelation(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));

        if (WriteHeaders && Workbook.ole())
            AddExternalRelation(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        else
            AddExternalRelation(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));

        AddExternalRelation(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));

        bool drawingTypeAdded = false;

        for (int partIndex = 0; partIndex < SheetParts.Count; partIndex++)
        {
            SheetPartWriter part = (SheetPartWriter)SheetParts[partIndex];

            if (part.Workbook.ᝏ() == sprẠ.ᜁ)
            {
                string worksheetName = RecordTableEnumerator.b("", 11) + ValueConverter2.ᜅ(part.Revision) + RecordTableEnumerator.b("", 11);
                AddExternalRelation(worksheetName, RecordTableEnumerator.b("", 11));
            }
            else if (part.Workbook.ᝏ() == sprẠ.ᜂ)
            {
                string chartsheetName = RecordTableEnumerator.b("", 11) + ValueConverter2.ᜅ(part.Revision) + RecordTableEnumerator.b("", 11);
                AddExternalRelation(chartsheetName, RecordTableEnumerator.b("", 11));
            }

            if (part.PartPath != null && part.PartPath.Length > 0)
                AddExternalRelation(RecordTableEnumerator.b("", 11) + part.PartPath, RecordTableEnumerator.b("", 11));

            if (!drawingTypeAdded && (part.Registry.gkl != null || part.Relations.gkl != null))
            {
                AddDefaultEntry(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
                drawingTypeAdded = true;
            }

            if (part.Header.phs != null)
            {
                string headerName = RecordTableEnumerator.b("", 11) + part.Header.pht;
                AddExternalRelation(headerName, RecordTableEnumerator.b("", 11));
            }
        }

        for (int itemIndex = 1; itemIndex <= RowOffset; itemIndex++)
        {
            string itemName = RecordTableEnumerator.b("", 11) + ValueConverter2.ᜅ(itemIndex) + RecordTableEnumerator.b("", 11);
            AddExternalRelation(itemName, RecordTableEnumerator.b("", 11));
        }

        AddExternalRelation(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        AddExternalRelation(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));

        if (HasChartSheets())
            AddExternalRelation(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));

        WriteNamedRanges();
        WriteExistingRelations();
    }

    /// <summary>
    /// True when any existing entry's ᜁ, lowercased, equals one value while its ᜃ differs from
    /// another. Returns false when okl is null or empty.
    /// </summary>
    private bool DetectDefaultStyle()
    {
        if (Workbook.okl == null)
            return false;

        ArrayList entries = Workbook.okl.fmi;

        for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
        {
            RelationEntry entry = (RelationEntry)entries[entryIndex];

            if (entry.ᜃ != RecordTableEnumerator.b("", 1) && entry.ᜁ != null &&
                entry.ᜁ.ToLower() == RecordTableEnumerator.b("", 1))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Copies existing entries after the generated ones. Extension-keyed entries whose extension is
    /// already present are dropped, so generated defaults take precedence.
    /// </summary>
    private void WriteExistingRelations()
    {
        if (Workbook.okl == null)
            return;

        ArrayList entries = Workbook.okl.fmi;

        for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
        {
            RelationEntry entry = (RelationEntry)entries[entryIndex];

            if (entry.gkn && HasDefaultEntry(entry.ᜁ))
                continue;

            // Unless Workbook.ᜧ().ᜎ() is true, entries with any of three content types are left
            // out.
            if (!Workbook.ᜧ().ᜎ())
            {
                string contentType = entry.ᜃ;

                if (contentType != null &&
                    (contentType == RecordTableEnumerator.b("", 17) ||
                     contentType == RecordTableEnumerator.b("", 17) ||
                     contentType == RecordTableEnumerator.b("", 17)))
                {
                    continue;
                }
            }

            Relations.Add(entry);
        }
    }

    /// <summary>
    /// Gives each existing PartEntry a fresh generated name in ᜁ, keeping the previous one in ᜀ.
    /// The same ᜎ() check decides whether two patterns are skipped and keep their names.
    /// </summary>
    private void RenameWorkbookParts()
    {
        if (Workbook.okl == null)
            return;

        ArrayList entries = Workbook.okl.ᜊ.ᜆ;

        for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
        {
            PartEntry entry = (PartEntry)entries[entryIndex];

            if (!Workbook.ᜧ().ᜎ())
            {
                string pattern = entry.ᜂ;

                if (pattern != null &&
                    (pattern == RecordTableEnumerator.b("", 17) || pattern == RecordTableEnumerator.b("", 17)))
                {
                    continue;
                }
            }

            entry.ᜀ = entry.ᜁ;
            entry.ᜁ = RegisterPart(entry.ᜂ, entry.ᜃ);
        }
    }

    /// <summary>
    /// Keys are 1-based positions in the collector, so positions with no data leave gaps. Example:
    /// shapes 0 and 2 with data and 1 without give keys 1 and 3.
    /// </summary>
    private void BuildBookmarkMap()
    {
        BookmarkMap.Clear();

        SheetCollector collector = new SheetCollector();
        collector.ᜀ(Workbook.ola());
        int count = collector.Count;

        BookmarkMap = new Hashtable();

        for (int shapeIndex = 0; shapeIndex < count; shapeIndex++)
        {
            ShapeInfo shape = collector.ᜀ(shapeIndex);

            if (shape.ᜀ() == null)
                continue;

            // Each kept shape takes an id from AllocateUniqueId, so ids collected from existing
            // targets are not reused.
            int id = AllocateUniqueId();
            string partName = ValueConverter2.ᜀ(RecordTableEnumerator.b("", 18), id, shape.ᜁ());
            BookmarkMap.Add(shapeIndex + 1, partName);
        }

        for (int sheetIndex = 0; sheetIndex < Workbook.ola().Count; sheetIndex++)
        {
            SheetContext3 sheet = Workbook.ola().ᜊ(sheetIndex);
            spr᳜ references = sheet.gwc();

            for (int referenceIndex = 0; referenceIndex < references.Count; referenceIndex++)
            {
                CellEntry5 reference = references.ᜀ(referenceIndex);

                // The ContainsKey check avoids the exception Hashtable.Add throws on a duplicate
                // key, such as a reference repeated across sheets.
                if (reference.ᜀ() && !BookmarkMap.ContainsKey(reference.ᜋ()))
                {
                    BookmarkMap.Add(reference.ᜋ(), reference.ᜋ());
                }
            }
        }
    }

    /// <summary>
    /// Same numbering as BuildBookmarkMap, but fed by collector.ᜁ and using a different name
    /// prefix. Ids come from the same allocator, so the two maps never share an id.
    /// </summary>
    private void BuildDefinedNameMap()
    {
        DefinedNameMap = null;

        SheetCollector collector = new SheetCollector();
        collector.ᜁ(Workbook.ola());
        int count = collector.Count;

        if (count == 0)
            return;

        DefinedNameMap = new Hashtable(count);

        for (int shapeIndex = 0; shapeIndex < count; shapeIndex++)
        {
            ShapeInfo shape = collector.ᜀ(shapeIndex);

            if (shape.ᜀ() == null)
                continue;

            int id = AllocateUniqueId();
            string partName = ValueConverter2.ᜀ(RecordTableEnumerator.b("", 9), id, shape.ᜁ());
            DefinedNameMap.Add(shapeIndex + 1, partName);
        }
    }

    internal bool HasChartSheets()
    {
        return Workbook.ola().ᜟ().hch() > 0;
    }

    /// <summary>
    /// Casts every element to PartEntry and compares ᜂ with string.Equals, which is ordinal and
    /// case-sensitive. A null or empty list gives false.
    /// </summary>
    internal bool ContainsName(ArrayList list, string findName)
    {
        if (list == null || list.Count == 0)
            return false;

        foreach (PartEntry data in list)
        {
            if (data.ᜂ.Equals(findName))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The n-th registration gets n in its name: with 4 entries already present, the next name ends
    /// in 5. It returns that generated name, not fileType.
    /// </summary>
    private string RegisterPart(string filePattern, string fileType)
    {
        string fileName = string.Concat(RecordTableEnumerator.b("", 16), ExternalRefs.Count + 1);

        PartEntry data = new PartEntry(fileName, filePattern, fileType, null);
        ExternalRefs.Add(data);

        return fileName;
    }

    /// <summary>
    /// A null list, or one with at most one name, gives false. Otherwise it is true once a name
    /// with a non-blank sheet name is of kind ᜃ, ᜀ or ᜄ.
    /// </summary>
    internal bool HasNonEmptyNames()
    {
        ArgumentParser names = Workbook.ola().ᜆ();

        if (names == null)
            return false;

        if (names.Count <= 1)
            return false;

        for (int nameIndex = 0; nameIndex < names.Count; nameIndex++)
        {
            sprᴛ name = names.ᜀ(nameIndex);
            string sheetName = name.SheetName();

            if (sheetName == null || sheetName.Trim().Length == 0)
                continue;

            if (name.Kind() == TokenKind2.ᜃ || name.Kind() == TokenKind2.ᜀ || name.Kind() == TokenKind2.ᜄ)
                return true;
        }

        return false;
    }
}
