/// <summary>
/// Gathers, once at construction, the bookkeeping needed to write a workbook package. It keeps a
/// list of numbered relationship entries, a list of pending content-type entries (extension entries
/// and per-part entries), one SheetPart for each qualifying sheet record, and lookup tables keyed
/// by records, links and ranges. Both constructors set field defaults and then call Initialize,
/// which runs the builders in a fixed order. Later builders read tables filled by earlier ones, and
/// each relationship id comes from its position in the list, so reordering calls renumbers ids. The
/// Next* counters hand out sequential numbers, and AllocateId skips numbers already taken by
/// existing parts.
/// </summary>
internal class WorkbookPackageContext
{
    /// <summary>
    /// Source of every record, range, link and part list that the builders read, mostly through
    /// okq() and okb.
    /// </summary>
    internal DocumentContext workbook;

    internal DocumentWriter documentWriter;

    /// <summary>
    /// Created in Initialize and filled by CreateSheetParts in record order; the content-type
    /// builders, AddImageParts and PrepareSheetParts all walk it afterwards.
    /// </summary>
    internal System.Collections.ArrayList sheetParts;

    /// <summary>
    /// Obtained from RelationshipSet.ᜀ with this context, before any relationship entries are
    /// added.
    /// </summary>
    internal RelationshipSet relations;

    /// <summary>
    /// Entries appended by AddRelationship; an entry's 1-based position in this list is the number
    /// in its id.
    /// </summary>
    internal System.Collections.ArrayList relationships;

    /// <summary>
    /// Maps a 1-based builder position to a generated name, plus formula keys mapped to themselves;
    /// every value is registered for a content type in RegisterPendingNames.
    /// </summary>
    internal System.Collections.Hashtable styleNames;

    /// <summary>
    /// Null when the builder yields no items; otherwise maps a 1-based builder position to a
    /// generated name.
    /// </summary>
    internal System.Collections.Hashtable formulaCache;

    /// <summary>
    /// Maps each SheetKey to its LinkEntry; stays null when okq().ᜪ() has no keys, and both
    /// AssignExternalLinks and AddLinkOverrides check for that.
    /// </summary>
    internal System.Collections.Hashtable dataLinks;

    /// <summary>
    /// Maps each list item to a sequential part number starting at FindNextPartNumber;
    /// AddLinkOverrides adds one content-type entry per value.
    /// </summary>
    internal System.Collections.Hashtable cellIndexes;

    /// <summary>
    /// Base for NextRowOffset and upper bound of the row-part loops in both content-type builders;
    /// at zero those loops add nothing.
    /// </summary>
    internal int maxRowIndex;

    internal bool includeMetadata;

    /// <summary>
    /// Next candidate number for AllocateId; starts at 1 and only moves forward.
    /// </summary>
    int nextPartId;

    /// <summary>
    /// Numbers parsed from existing part paths by CollectUsedPartIds; AllocateId never returns one
    /// of them.
    /// </summary>
    System.Collections.ArrayList usedPartIds;

    /// <summary>
    /// Existing package read by FindNextPartNumber and IsMatchingPart; when null,
    /// FindNextPartNumber returns 1.
    /// </summary>
    internal spr᷇ package;

    /// <summary>
    /// Extra names merged with styleNames and formulaCache values in RegisterPendingNames.
    /// </summary>
    internal System.Collections.ArrayList pendingNames;

    /// <summary>
    /// Content-type entries in the order they are added; gkd is true for extension entries from
    /// AddExtension and false for named-part entries from AddDefault.
    /// </summary>
    internal System.Collections.ArrayList pendingParts;

    /// <summary>
    /// Appended to sheet, string, link and fixed relationship targets, so all of them share one
    /// suffix.
    /// </summary>
    internal string partSuffix;

    /// <summary>
    /// Chooses between BuildContentTypes and BuildContentTypesCompact, and whether
    /// AssignLinkRelations runs.
    /// </summary>
    internal bool useInlineText;

    int drawingCounter;

    int chartCounter;

    int sheetCounter;

    int rowOffsetCounter;

    int formulaCounter;

    internal int sheetCount;

    /// <summary>
    /// Set only by the second constructor; BuildContentTypes compares it to sprἍ.ᜌ or sprἍ.ᜊ to
    /// pick entries.
    /// </summary>
    sprἍ targetFormat;

    /// <summary>
    /// Maps each qualifying range to the relationship id made for it in BuildStringIndex.
    /// </summary>
    internal System.Collections.Hashtable stringIndex;

    internal int nextStyleId;

    /// <summary>
    /// Result of DetectDrawings, computed before any other builder runs.
    /// </summary>
    internal bool hasDrawings;

    #region Constructors

    /// <summary>
    /// Sets every default first, then overwrites workbook, package, includeMetadata, partSuffix and
    /// useInlineText from the arguments; targetFormat keeps its default enum value.
    /// </summary>
    internal WorkbookPackageContext(DocumentContext context, spr᷇ source, bool withMetadata, bool inlineText)
    {
        this.styleNames = new System.Collections.Hashtable();
        this.includeMetadata = true;

        this.nextPartId = 1;
        this.usedPartIds = new System.Collections.ArrayList();
        this.pendingNames = new System.Collections.ArrayList();
        this.pendingParts = new System.Collections.ArrayList();
        this.partSuffix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
        this.useInlineText = true;

        this.drawingCounter = 1;

        this.chartCounter = 1;

        this.sheetCounter = 1;

        this.rowOffsetCounter = 1;

        this.formulaCounter = 1;

        this.stringIndex = new System.Collections.Hashtable();
        this.nextStyleId = 1;

        this.workbook = context;
        this.package = source;
        this.includeMetadata = withMetadata;
        this.partSuffix = (inlineText ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        this.useInlineText = inlineText;
        // Initialize must stay last because it reads every field assigned above.
        this.Initialize();
    }

    /// <summary>
    /// Leaves useInlineText at true, so Initialize always takes the BuildContentTypes path, where
    /// targetFormat is consulted.
    /// </summary>
    internal WorkbookPackageContext(DocumentContext context, spr᷇ source, bool withMetadata, sprἍ format)
    {
        styleNames = new System.Collections.Hashtable();
        includeMetadata = true;

        nextPartId = 1;
        usedPartIds = new System.Collections.ArrayList();
        pendingNames = new System.Collections.ArrayList();
        pendingParts = new System.Collections.ArrayList();
        partSuffix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
        useInlineText = true;

        drawingCounter = 1;

        chartCounter = 1;

        sheetCounter = 1;

        rowOffsetCounter = 1;

        formulaCounter = 1;

        stringIndex = new System.Collections.Hashtable();
        nextStyleId = 1;

        workbook = context;
        package = source;
        includeMetadata = withMetadata;
        targetFormat = format;
        // Called last, after targetFormat is set, since BuildContentTypes reads it.
        this.Initialize();
    }

    #endregion

    /// <summary>
    /// Numbers the items of each ᜁ-kind record's gua list, one after another across records,
    /// starting at FindNextPartNumber. Example: if that returns 3 and two qualifying records hold 2
    /// and 1 items, they get 3, 4 and 5.
    /// </summary>
    void BuildCellIndexes()
    {
        this.cellIndexes = new System.Collections.Hashtable();
        int index = this.FindNextPartNumber();
        for (int i = 0; i < workbook.okq().Count; i++)
        {
            CellRecord record = workbook.okq().ᜊ(i);
            RecordList records = record.gua;
            // Only records whose ᝏ() is sprạ.ᜁ get numbers; all other kinds are skipped.
            if (record.ᝏ() != sprạ.ᜁ)
            {
                continue;
            }
            // A null or empty list adds nothing and leaves the running number unchanged.
            if (records == null || records.Count <= 0)
            {
                continue;
            }
            for (int k = 0; k < records.Count; k++)
            {
                spr᪴ item = records.ᜀ(k);
                // The indexer overwrites an earlier entry for the same item, yet the number still
                // advances, so a repeated item keeps only its last number.
                cellIndexes[item] = index;
                index++;
            }
        }
    }

    /// <summary>
    /// Scans the existing package for file names that start and end with the b(…, 2) text, takes
    /// the part before the last dot as a number, and returns one more than the highest. Example:
    /// names numbered 1 and 4 give 5; no matches give 1.
    /// </summary>
    int FindNextPartNumber()
    {
        if (package != null)
        {
            int next = 1;
            System.Collections.IEnumerator parts = package.GetEnumerator();
            while (parts.MoveNext())
            {
                PartName part = (PartName)parts.Current;
                // Parts for which ᝂ() is true take no part in the numbering.
                if (part.ᝂ())
                {
                    continue;
                }
                string name = System.IO.Path.GetFileName(part.fbr());
                if (name.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
                {
                    if (name.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
                    {
                        int dot = name.LastIndexOf('.');
                        name = name.Substring(0, dot);
                        int number = NumberFormatter.ᜱ(name);
                        // Only a number at or above the current candidate raises it, so the result
                        // is the maximum plus one, whatever the enumeration order.
                        if (number >= next)
                        {
                            next = number + 1;
                        }
                    }
                }
            }

            return next;
        }
        return 1;
    }


    /// <summary>
    /// Post-increment returns the current value and then advances, so the first call gives 1 and
    /// the second 2.
    /// </summary>
    internal int NextDrawingId()
    {
        return drawingCounter++;
    }


    internal int NextChartId()
    {
        return chartCounter++;
    }


    /// <summary>
    /// Offsets the counter by maxRowIndex. Example: with maxRowIndex 3, calls return 4, 5, 6, which
    /// follow the row parts 1 to 3 named in the content-type loops.
    /// </summary>
    internal int NextRowOffset()
    {
        return maxRowIndex + rowOffsetCounter++;
    }


    /// <summary>
    /// Returns nextPartId unless usedPartIds holds it, in which case it steps forward until a free
    /// number turns up. Example: used {1, 2} and nextPartId 1 returns 3 and leaves nextPartId at 4.
    /// The returned number is not added to usedPartIds, and nextPartId moving past it keeps it from
    /// coming back.
    /// </summary>
    internal int AllocateId()
    {
        int id = nextPartId;
        while (usedPartIds.Contains(id))
        {
            nextPartId = nextPartId + 1;
            id = nextPartId;
        }

        nextPartId++;
        return id;
    }

    internal int NextFormulaId()
    {
        return formulaCounter++;
    }


    internal int NextSheetId()
    {
        return sheetCounter++;
    }

    /// <summary>
    /// Builds one SheetPart per worksheet record and per qualifying record of the ᜂ kind, adding a
    /// relationship for each and storing its id in part.pgt. sheetIndex counts all parts, while
    /// worksheets and ᜂ-kind sheets are numbered separately. Example: records worksheet, ᜂ-kind,
    /// worksheet get sheetIndex 1, 2, 3, worksheet numbers 1 and 2, and ᜂ number 1.
    /// </summary>
    void CreateSheetParts()
    {
        int sheetIndex = 1;
        int worksheetNumber = 1;
        int chartsheetNumber = 1;

        for (int i = 0; i < workbook.okq().Count; i++)
        {
            CellRecord record = workbook.okq().ᜊ(i);
            if (record.ᝏ() == sprạ.ᜁ)
            {
                SheetPart part = new SheetPart(this, record, sheetIndex, worksheetNumber);
                sheetParts.Add(part);
                string target = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + NumberFormatter.ᜅ(worksheetNumber) + partSuffix;
                part.pgt = AddRelationship(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), target);
                sheetIndex++;
                worksheetNumber++;
            }
            else if (record.ᝏ() == sprạ.ᜂ && (NumberFormatter.ᜀ(record.gvw().ᜂ(0)) || record.guq != null))
            {
                SheetPart part = new SheetPart(this, record, sheetIndex, chartsheetNumber);
                sheetParts.Add(part);
                // The number is joined here with string.Concat directly, while the worksheet
                // branch formats it with NumberFormatter.ᜅ.
                string target = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), chartsheetNumber, partSuffix);
                part.pgt = AddRelationship(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), target);
                sheetIndex++;
                chartsheetNumber++;
            }
        }
    }

    /// <summary>
    /// Gives each range of type ᜃ, ᜀ or ᜄ a relationship, numbering those ranges 1, 2, … in range
    /// order. AddStringParts uses the same filter and counter, so the nth qualifying range gets
    /// number n in both places.
    /// </summary>
    void BuildStringIndex()
    {
        this.stringIndex = new System.Collections.Hashtable();
        CellRange ranges = workbook.okq().ᜆ();
        int number = 0;
        for (int i = 0; i < ranges.Count; i++)
        {
            sprᴚ range = ranges.ᜀ(i);
            if (range.ᜉ() != CellType.ᜃ && range.ᜉ() != CellType.ᜀ && range.ᜉ() != CellType.ᜄ)
            {
                continue;
            }
            number++;
            string id = AddRelationship(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), number, partSuffix));
            // Hashtable.Add throws if the same range object appears twice.
            stringIndex.Add(range, id);
        }
    }

    /// <summary>
    /// For every LinkEntry in workbook.okb.ᜊ.ᜇ, adds a relationship to link.ᜁ and stores the new id
    /// in link.ᜂ; does nothing when okb is null.
    /// </summary>
    void AssignLinkRelations()
    {
        if (workbook.okb != null)
        {
            System.Collections.ArrayList links = workbook.okb.ᜊ.ᜇ;
            int i = 0;
            LinkEntry link;
            while (i < links.Count)
            {
                link = (LinkEntry)links[i];
                link.ᜂ = AddRelationship(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), link.ᜁ);
                i++;
            }
        }
    }

    /// <summary>
    /// Runs the builders in an order that later steps depend on: tables first, then sheet parts,
    /// then relationships, then content types, then sheet preparation.
    /// </summary>
    void Initialize()
    {
        documentWriter = new DocumentWriter(workbook);
        relations = RelationshipSet.ᜀ(this);
        // Called on the record collection before any builder reads from okq().
        workbook.okq().jui();
        sheetParts = new System.Collections.ArrayList();
        relationships = new System.Collections.ArrayList();
        hasDrawings = DetectDrawings();

        // Must come before BuildStyleNames and BuildFormulaCache, because their AllocateId calls
        // skip the numbers collected here.
        CollectUsedPartIds();
        BuildStyleNames();
        BuildFormulaCache();
        BuildDataLinks();
        BuildCellIndexes();
        // Sheet relationships are the first ones added, so sheets hold the lowest relationship
        // numbers.
        CreateSheetParts();

        if (useInlineText)
        {
            AssignLinkRelations();
        }
        // Reads dataLinks, so it must follow BuildDataLinks.
        AssignExternalLinks();

        // This relationship exists only when metadata is requested and workbook.okt() is true, so
        // later ids shift by one depending on it.
        if (includeMetadata && workbook.okt())
        {
            AddRelationship(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }

        // Three fixed relationships added whatever the input.
        AddRelationship(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + partSuffix);
        AddRelationship(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + partSuffix);
        AddRelationship(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        AddCustomPartRelations();
        // String-range relationships are numbered after the fixed and custom-part ones.
        this.BuildStringIndex();

        if (workbook.okn != null)
        {
            AddRelationship(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }
        if (this.workbook.okq().ᝇ() != null && this.workbook.okq().ᝇ().Count > 0)
        {
            AddRelationship(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }

        // Both branches run UpdateRelationships first, so existing relationships are renumbered
        // after every new one, and PrepareSheetParts last; only the content-type builder differs.
        if (useInlineText)
        {
            UpdateRelationships();
            BuildContentTypes();
            AssignPartTargets();
            PrepareSheetParts();
        }
        else
        {
            UpdateRelationships();
            BuildContentTypesCompact();
            AssignPartTargets();
            PrepareSheetParts();
        }
    }

    /// <summary>
    /// Calls phf() on each sheet part in list order; it runs only after every relationship and
    /// pending part has been added.
    /// </summary>
    void PrepareSheetParts()
    {

        for (int i = 0; i < sheetParts.Count; i++)
        {
            SheetPart part;
            part = (SheetPart)sheetParts[i];
            part.phf();
        }
    }

    /// <summary>
    /// Opens the package part named by info.ᜁ, parses it as XML with sprṐ.ᜁ, closes the stream, and
    /// reports whether the root element's local name equals the b(…, 9) text.
    /// </summary>
    bool IsMatchingPart(PartInfo info)
    {
        PartName partName = package.eys(info.ᜁ);
        System.IO.Stream stream = package.ᜄ(partName);
        System.Xml.XmlDocument document = sprṐ.ᜁ(stream);
        stream.Close();
        if (document.DocumentElement.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads a number out of each existing part path whose type ᜀ equals the b(…, 2) text and
    /// records it in usedPartIds. The number is taken to start six characters after the last slash
    /// and to end at the last dot. Example: "/x/aaaaa12.bin" has slash 2 and dot 10, so
    /// Substring(8, 2) gives "12".
    /// </summary>
    void CollectUsedPartIds()
    {

        if (workbook.okb != null)
        {
            if (workbook.okb.ᜌ.Count != 0)
            {
                System.Collections.ArrayList parts = workbook.okb.ᜌ;
                for (int i = 0; i < parts.Count; i++)
                {
                    PartInfo info = (PartInfo)parts[i];
                    if (info.ᜀ.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
                    {
                        string path = info.ᜁ;
                        int slash = path.LastIndexOf('/');
                        int dot = path.LastIndexOf('.');
                        string number;
                        // When no dot follows the last slash, the number runs to the end of the
                        // path.
                        if (slash >= dot)
                        {
                            number = path.Substring(slash + 6);
                        }
                        else
                        {
                            number = path.Substring((slash + 6), (dot - slash - 6));
                        }
                        // Text that does not parse as an integer is ignored, so that part reserves
                        // no number.
                        try
                        {
                            usedPartIds.Add(int.Parse(number));
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Assigns each existing part a target name in info.ᜂ. Parts of the b(…, 19) type get a fresh
    /// NextChartId number and a content-type entry; all others keep their original path.
    /// </summary>
    void AssignPartTargets()
    {
        if (workbook.okb != null)
        {
            if (workbook.okb.ᜌ.Count != 0)
            {
                System.Collections.ArrayList parts = workbook.okb.ᜌ;
                for (int i = 0; i < parts.Count; i++)
                {
                    PartInfo info = (PartInfo)parts[i];
                    if (info.ᜀ.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
                    {
                        int chartId = NextChartId();
                        info.ᜂ = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + chartId + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
                        // Reads the part itself to check its root element, so package must hold
                        // the part named by info.ᜁ.
                        if (IsMatchingPart(info))
                        {
                            AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + info.ᜂ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                        }
                        else
                        {
                            AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + info.ᜂ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                        }
                        continue;
                    }
                    if (info.ᜀ.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
                    {
                        int offset = NextRowOffset();
                        info.ᜂ = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + offset + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
                        AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + info.ᜂ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                        continue;
                    }
                    // Parts not renamed above keep their source path as their target.
                    info.ᜂ = info.ᜁ;
                }
            }
        }
    }

    /// <summary>
    /// Adds a relationship for every data link whose key has rnr false and stores the id in link.ᜂ.
    /// Hashtable enumeration order is not defined, so the ids among these links need not follow key
    /// order.
    /// </summary>
    void AssignExternalLinks()
    {
        if (dataLinks == null || dataLinks.Count == 0)
        {
            return;
        }
        System.Collections.IDictionaryEnumerator links = dataLinks.GetEnumerator();
        while (links.MoveNext())
        {
            string target;
            LinkEntry link = (LinkEntry)links.Value;
            SheetKey key = (SheetKey)links.Key;

            if (key.rnr)
            {
                continue;
            }

            target = null;
            // With no rns, the target is built from the link's number ᜄ.
            if (key.rns == null)
            {
                target = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), link.ᜄ, partSuffix);
            }
            else
            {
                // Otherwise the target keeps the part of rns before the first b(…, 3) match plus
                // partSuffix; when there is no match, target stays null and the relationship is
                // still added.
                int position = key.rns.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
                if (position != -1)
                {
                    string name = key.rns.Substring(0, position) + partSuffix;
                    target = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + name;
                }
            }
            string id = AddRelationship(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), target);
            link.ᜂ = id;
        }
    }


    /// <summary>
    /// Makes one LinkEntry per key from okq().ᜪ(), numbering them 1, 2, … by position. When the key
    /// has an rns name, its number is instead parsed from the text before the last dot. Example:
    /// the third key with no rns gets ᜄ 3.
    /// </summary>
    void BuildDataLinks()
    {
        int first = 1;
        sprᯗ keys = workbook.okq().ᜪ();
        int count = keys.Count;
        if (count == 0)
        {
            return;
        }

        dataLinks = new System.Collections.Hashtable(count);
        for (int k = 0; k < count; k++)
        {
            SheetKey key = keys.ᜀ(k);
            int number = first + k;
            LinkEntry link = new LinkEntry();
            link.ᜃ = key.rns;
            link.ᜄ = number;
            if (link.ᜃ != null)
            {
                int dot = link.ᜃ.LastIndexOf('.');
                string name = link.ᜃ.Substring(0, dot);
                link.ᜄ = NumberFormatter.ᜱ(name);
            }
            // ᜀ holds the key's ᜏ formatted by NumberFormatter.ᜅ.
            link.ᜀ = NumberFormatter.ᜅ(key.ᜏ);
            dataLinks[key] = link;
        }
    }

    /// <summary>
    /// Adds an extension entry unless any pending part already has this extension in ᜁ, so each
    /// extension is listed once.
    /// </summary>
    void AddExtension(string extension, string contentType)
    {
        if (HasExtension(extension))
        {
            return;
        }
        PendingPart part = new PendingPart();
        part.gkd = true;
        part.ᜁ = extension;
        part.ᜃ = contentType;
        pendingParts.Add(part);
    }

    /// <summary>
    /// Linear scan comparing ᜁ with string equality across every pending part, including copied
    /// ones.
    /// </summary>
    bool HasExtension(string extension)
    {
        for (int i = 0; i < pendingParts.Count; i++)
        {

            PendingPart part = (PendingPart)pendingParts[i];
            if (part.ᜁ == extension)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Unlike AddExtension it does not check for duplicates, so the same part name can be listed
    /// more than once.
    /// </summary>
    internal void AddDefault(string partName, string contentType)
    {
        PendingPart part = new PendingPart();
        part.gkd = false;
        part.ᜂ = partName;
        part.ᜃ = contentType;
        pendingParts.Add(part);
    }


    /// <summary>
    /// Registers every name from pendingNames, styleNames and formulaCache, in that order,
    /// returning early when all three are empty.
    /// </summary>
    void RegisterPendingNames()
    {
        bool hasNames = (styleNames != null && styleNames.Count != 0)
            || (formulaCache != null && formulaCache.Count != 0)
            || pendingNames.Count != 0;
        if (!hasNames)
        {
            return;
        }

        System.Collections.ArrayList names = new System.Collections.ArrayList();
        names.AddRange(pendingNames);

        if (styleNames != null)
        {
            // styleNames values include the formula keys stored as their own values, so those are
            // registered too.
            names.AddRange(styleNames.Values);
        }

        if (formulaCache != null)
        {
            names.AddRange(formulaCache.Values);
        }

        for (int i = 0; i < names.Count; i++)
        {
            string name;
            name = (string)names[i];
            RegisterPart(name);
        }
    }

    /// <summary>
    /// Looks up a content type from the name's extension and adds an extension entry when one
    /// matches. Unmatched extensions add nothing.
    /// </summary>
    internal void RegisterPart(string name)
    {
        string contentType = null;
        string extension = null;

        try
        {

            extension = System.IO.Path.GetExtension(name);

            // A length of at least 2 means a dot plus at least one character; shorter results such
            // as "" add nothing.
            if (extension.Length >= 2)
            {
                extension = extension.Substring(1);

                if (extension == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
                {
                    contentType = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + extension;
                }
                else if (extension == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
                {
                    contentType = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + extension;
                }
                else if (extension == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
                {
                    contentType = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
                }
                else if (extension == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
                {
                    contentType = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
                }
                else if (extension == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
                {
                    contentType = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + extension;
                }
            }
        }
        catch
        {
            // If reading the extension throws, a plain substring search on the whole name decides
            // instead.
            if (name.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) != -1)
            {
                extension = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
                contentType = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + extension;
            }
        }

        if (contentType != null)
        {
            AddExtension(extension, contentType);
        }
    }

    /// <summary>
    /// Fills pendingParts in a fixed order: base extensions, registered names, fixed entries,
    /// metadata entries chosen by targetFormat, per-sheet entries, row parts, optional entries,
    /// then the custom, link, string, existing and image entries. Extension entries are added
    /// before CopyExistingParts so that its duplicate check can see them.
    /// </summary>
    void BuildContentTypes()
    {
        AddExtension(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        AddExtension(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        RegisterPendingNames();
        AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));

        // With metadata, targetFormat sprἍ.ᜌ picks one of two entries; without it, sprἍ.ᜊ decides.
        // Only the metadata branch also checks workbook.okt().
        if (this.includeMetadata)
        {
            if (targetFormat == sprἍ.ᜌ)
            {
                AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
            }
            else
            {
                AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
            }
            if (workbook.okt())
            {
                AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
            }
        }
        else
        {
            if (targetFormat == sprἍ.ᜊ)
            {
                AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
            }
            else
            {
                AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
            }
        }

        AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));

        bool drawingTypesAdded = false;

        for (int i = 0; i < sheetParts.Count; i++)
        {
            SheetPart part = (SheetPart)sheetParts[i];

            // Each sheet part's entry is named from its pgl number, with worksheets and ᜂ-kind
            // sheets using different text.
            if (part.pgi.ᝏ() == sprạ.ᜁ)
            {
                string worksheetName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + NumberFormatter.ᜅ(part.pgl) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
                AddDefault(worksheetName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
            }
            else if (part.pgi.ᝏ() == sprạ.ᜂ)
            {
                string chartsheetName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + NumberFormatter.ᜅ(part.pgl) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
                AddDefault(chartsheetName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
            }

            if (part.pgo != null && part.pgo.Length > 0)
            {
                AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + part.pgo, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
            }

            // The drawing extension is added at most once, on the first part whose pgw or pgu has
            // gkb set.
            if (!drawingTypesAdded && (part.pgw.gkb != null || part.pgu.gkb != null))
            {
                AddExtension(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
                drawingTypesAdded = true;
            }

            if (part.pgv.phi != null)
            {
                string drawingName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + part.pgv.phj;
                AddDefault(drawingName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
            }
        }

        // Adds one entry per row part from 1 to maxRowIndex inclusive; NextRowOffset numbers
        // continue after these.
        for (int k = 1; k <= maxRowIndex; k++)
        {

            string rowPartName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + NumberFormatter.ᜅ(k) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
            AddDefault(rowPartName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }

        AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));

        if (HasCustomProperties())
        {
            AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }

        if (workbook.okn != null)
        {
            AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }

        // Runs last so that the earlier fixed entries keep their place ahead of these.
        AddCustomOverrides();
        AddLinkOverrides();
        AddStringParts();
        CopyExistingParts();
        AddImageParts();
    }


    /// <summary>
    /// Adds one content-type entry per range of type ᜃ, ᜀ or ᜄ, numbered exactly as
    /// BuildStringIndex numbers its relationships.
    /// </summary>
    void AddStringParts()
    {

        CellRange ranges = workbook.okq().ᜆ();
        int number = 0;
        for (int i = 0; i < ranges.Count; i++)
        {
            sprᴚ range = ranges.ᜀ(i);
            if (range.ᜉ() != CellType.ᜃ && range.ᜉ() != CellType.ᜀ && range.ᜉ() != CellType.ᜄ)
            {
                continue;
            }
            number++;
            string name = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), number, partSuffix);
            // useInlineText chooses which content-type text goes with the part name.
            if (useInlineText)
                AddDefault(name, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
            else
                AddDefault(name, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }
    }


    /// <summary>
    /// For each item in every sheet part's pgx list, maps the extension of item.ᜃ to a content type
    /// through a ten-entry table. A known extension yields one extension entry; otherwise a
    /// named-part entry is added unless item.ᜀ.qol() is true.
    /// </summary>
    void AddImageParts()
    {
        int partCount = sheetParts.Count;

        for (int j = 0; j < partCount; j++)
        {
            SheetPart part = (SheetPart)sheetParts[j];
            int count = part.pgx.Count;
            for (int m = 0; m < count; m++)
            {
                sprᵥ item = (sprᵥ)part.pgx[m];
                string extension = null;
                string contentType = null;
                if (item.ᜃ != null && item.ᜃ != "")
                {
                    extension = System.IO.Path.GetExtension(item.ᜃ);
                    // The leading dot is removed; GetExtension returns "" for a name without one,
                    // and that lookup then fails.
                    if (extension.Length > 0)
                    {
                        extension = extension.Substring(1);
                    }

                    // The table is static and built on first use, then reused by every later call
                    // and every instance.
                    if (TypeCache.ᡩ == null)
                    {
                        TypeCache.ᡩ = new System.Collections.Generic.Dictionary<string, int>(10) {
                                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 0 },
                                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 1 },
                                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 2 },
                                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 3 },
                                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 4 },
                                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 5 },
                                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 6 },
                                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 7 },
                                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 8 },
                                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 9 }
                            };
                    }

                    int typeIndex;
                    // Dictionary uses ordinal comparison by default, so the extension must match
                    // the table's case exactly.
                    if (TypeCache.ᡩ.TryGetValue(extension, out typeIndex))
                    {
                        switch (typeIndex)
                        {
                            // Indexes 0, 1 and 2 share one content type; each other index has its
                            // own.
                            case 0:
                            case 1:
                            case 2:
                                contentType = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                                break;
                            case 3:
                                contentType = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                                break;
                            case 4:
                                contentType = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                                break;
                            case 5:
                                contentType = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                                break;
                            case 6:
                                contentType = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                                break;
                            case 7:
                                contentType = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                                break;
                            case 8:
                                contentType = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                                break;
                            case 9:
                                contentType = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                                break;
                        }
                    }
                }

                if (contentType != null)
                {
                    if (!HasExtension(extension))
                    {
                        AddExtension(extension, contentType);
                    }
                }
                else if (!item.ᜀ.qol())
                {
                    AddDefault(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), item.ᜃ), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                }
            }
        }
    }

    /// <summary>
    /// Adds three relationships when workbook.ᜑ() is non-empty or the list already holds a
    /// relationship of the b(…, 1) type.
    /// </summary>
    void AddCustomPartRelations()
    {
        bool exists = ContainsRelationship(relationships, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));

        if ((workbook.ᜑ() != null && workbook.ᜑ().Count > 0) || exists)
        {
            AddRelationship(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
            AddRelationship(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
            AddRelationship(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }
    }

    /// <summary>
    /// Same test as AddCustomPartRelations but on the b(…, 13) type; it runs after all
    /// relationships exist and adds three named-part entries.
    /// </summary>
    void AddCustomOverrides()
    {
        bool exists = ContainsRelationship(relationships, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));

        if ((workbook.ᜑ() != null && workbook.ᜑ().Count > 0) || exists)
        {
            AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
            AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
            AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }
    }

    /// <summary>
    /// Adds one named-part entry per data link, numbered by ᜄ, and one per cellIndexes value.
    /// Example: values 3, 4 and 5 give three entries with those numbers.
    /// </summary>
    void AddLinkOverrides()
    {
        if (dataLinks != null && dataLinks.Count > 0)
        {
            System.Collections.IDictionaryEnumerator links = dataLinks.GetEnumerator();
            while (links.MoveNext())
            {
                LinkEntry link = (LinkEntry)links.Value;
                SheetKey key = (SheetKey)links.Key;
                string partName = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), link.ᜄ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
                // The link's relations part is listed when its key has ᜋ or when okb holds any
                // link entries.
                if (key.ᜋ != null || (workbook.okb != null && workbook.okb.ᜊ.ᜇ.Count > 0))
                {
                    string relationsName = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), link.ᜄ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
                    AddDefault(relationsName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
                }
                AddDefault(partName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
            }
        }

        if (cellIndexes != null)
        {
            if (cellIndexes.Count > 0)
            {
                System.Collections.IEnumerator indexes = cellIndexes.Values.GetEnumerator();
                while (indexes.MoveNext())
                {
                    int index = (int)indexes.Current;
                    string name = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), index, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
                    AddDefault(name, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
                }
            }
        }
    }


    /// <summary>
    /// A shorter variant of BuildContentTypes used when useInlineText is false. It adds three base
    /// extensions and folds the metadata test into one condition, and it does not add the okn
    /// entry, custom overrides, link overrides or image parts.
    /// </summary>
    void BuildContentTypesCompact()
    {
        AddExtension(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        AddExtension(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        AddExtension(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        RegisterPendingNames();
        AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));

        // Both metadata and workbook.okt() must hold for the first entry; otherwise the second is
        // used.
        if ((this.includeMetadata) && workbook.okt())
        {
            AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }
        else
        {
            AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }

        AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));

        bool drawingTypesAdded = false;

        for (int i = 0; i < sheetParts.Count; i++)
        {
            SheetPart part = (SheetPart)sheetParts[i];

            if (part.pgi.ᝏ() == sprạ.ᜁ)
            {
                string worksheetName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + NumberFormatter.ᜅ(part.pgl) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                AddDefault(worksheetName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            }
            else if (part.pgi.ᝏ() == sprạ.ᜂ)
            {
                string chartsheetName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + NumberFormatter.ᜅ(part.pgl) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                AddDefault(chartsheetName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            }

            if (part.pgo != null && part.pgo.Length > 0)
            {
                AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + part.pgo, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            }

            if (!drawingTypesAdded && (part.pgw.gkb != null || part.pgu.gkb != null))
            {
                AddExtension(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                drawingTypesAdded = true;
            }

            if (part.pgv.phi != null)
            {
                string drawingName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + part.pgv.phj;
                AddDefault(drawingName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            }
        }

        // Same row-part numbering as in BuildContentTypes, from 1 to maxRowIndex.
        for (int j = 1; j <= maxRowIndex; j++)
        {

            string rowPartName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + NumberFormatter.ᜅ(j) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
            AddDefault(rowPartName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }

        AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));

        if (HasCustomProperties())
        {
            AddDefault(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }

        // String parts and existing parts end the list here as well.
        AddStringParts();
        CopyExistingParts();
    }


    /// <summary>
    /// Returns true on the first part in okb.fma whose content type ᜃ differs from the b(…, 19)
    /// text and whose lowercased ᜁ equals that text; false when okb is null or nothing matches.
    /// </summary>
    bool DetectDrawings()
    {
        if (workbook.okb != null)
        {
            System.Collections.ArrayList parts = workbook.okb.fma;
            for (int k = 0; k < parts.Count; k++)
            {
                PendingPart part = (PendingPart)parts[k];
                if (part.ᜃ == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
                {
                    continue;
                }
                if (part.ᜁ != null)
                {
                    if (part.ᜁ.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Appends the parts listed in okb.fma to pendingParts, after all generated entries.
    /// </summary>
    void CopyExistingParts()
    {
        if (workbook.okb != null)
        {
            System.Collections.ArrayList parts = workbook.okb.fma;
            for (int j = 0; j < parts.Count; j++)
            {
                PendingPart part = (PendingPart)parts[j];
                // An extension entry whose extension is already pending is skipped to avoid
                // listing the extension twice.
                if (part.gkd && HasExtension(part.ᜁ))
                {
                    continue;
                }

                // When workbook.ᜧ().ᜎ() is false, parts with any of three content types are left
                // out.
                if (!workbook.ᜧ().ᜎ())
                {
                    string contentType = part.ᜃ;
                    if (contentType != null
                        && (contentType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)
                            || contentType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)
                            || contentType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
                    {
                        continue;
                    }
                }
                pendingParts.Add(part);
            }
        }
    }

    /// <summary>
    /// Re-adds each existing relationship from okb.ᜊ.ᜆ after all new ones. The old id in ᜁ is saved
    /// in ᜀ, and ᜁ gets the new id. Example: with 7 relationships already added, the first kept
    /// entry gets number 8.
    /// </summary>
    void UpdateRelationships()
    {
        if (workbook.okb == null)
        {
            return;
        }

        System.Collections.ArrayList entries = workbook.okb.ᜊ.ᜆ;

        for (int i = 0; i < entries.Count; i++)
        {
            RelationshipEntry entry = (RelationshipEntry)entries[i];
            // When ᜎ() is false, entries of two relationship types are skipped; they keep their
            // old ᜁ and their ᜀ is not set.
            if (!workbook.ᜧ().ᜎ())
            {
                string type = entry.ᜂ;
                if (type != null
                    && (type == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)
                        || type == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)))
                {
                    continue;
                }
            }

            entry.ᜀ = entry.ᜁ;
            entry.ᜁ = AddRelationship(entry.ᜂ, entry.ᜃ);
        }
    }


    /// <summary>
    /// Names each builder item that has a ᜀ() under its 1-based position, using an id from
    /// AllocateId, so skipped items leave gaps in the keys. It then adds each qualifying formula's
    /// ᜋ() key mapped to itself, once only.
    /// </summary>
    void BuildStyleNames()
    {
        styleNames.Clear();
        SheetListBuilder builder = new SheetListBuilder();
        builder.ᜀ(workbook.okq());
        int count = builder.Count;
        styleNames = new System.Collections.Hashtable();
        for (int j = 0; j < count; j++)
        {
            ColumnItem item = builder.ᜀ(j);
            if (item.ᜀ() == null)
            {
                continue;
            }

            // Ids come from AllocateId, so they skip numbers from existing parts and move past
            // those taken here.
            int id = AllocateId();
            string name = NumberFormatter.ᜀ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), id, item.ᜁ());
            styleNames.Add(j + 1, name);
        }

        for (int i = 0; i < workbook.okq().Count; i++)
        {
            CellRecord record = workbook.okq().ᜊ(i);
            spr᳝ formulas = record.gvs();
            for (int k = 0; k < formulas.Count; k++)
            {
                Formula2 formula = formulas.ᜀ(k);
                if (!formula.ᜀ())
                {
                    continue;
                }
                // Repeated formula keys are skipped, because Hashtable.Add would throw on a
                // duplicate.
                if (styleNames.ContainsKey(formula.ᜋ()))
                {
                    continue;
                }
                styleNames.Add(formula.ᜋ(), formula.ᜋ());
            }
        }
    }

    /// <summary>
    /// Like the first half of BuildStyleNames, but it uses the builder's ᜁ fill and leaves
    /// formulaCache null when there are no items. Example: if style names took ids 3 and 4, the
    /// first name here gets 5 unless 5 is already used.
    /// </summary>
    void BuildFormulaCache()
    {
        formulaCache = null;
        SheetListBuilder builder = new SheetListBuilder();
        builder.ᜁ(workbook.okq());
        int count = builder.Count;
        if (count == 0)
        {
            return;
        }
        formulaCache = new System.Collections.Hashtable(count);
        for (int j = 0; j < count; j++)
        {
            ColumnItem item = builder.ᜀ(j);
            if (item.ᜀ() == null)
            {
                continue;
            }

            int id = AllocateId();
            string name = NumberFormatter.ᜀ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), id, item.ᜁ());
            formulaCache.Add(j + 1, name);
        }
    }

    /// <summary>
    /// True only when okq().ᜟ().hbx() is positive.
    /// </summary>
    internal bool HasCustomProperties()
    {
        if (workbook.okq().ᜟ().hbx() <= 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reports whether any entry's type ᜂ equals type by ordinal comparison; a null list gives
    /// false.
    /// </summary>
    internal bool ContainsRelationship(System.Collections.ArrayList list, string type)
    {
        if (list == null)
        {
            return false;
        }

        foreach (RelationshipEntry entry in list)
        {
            if (entry.ᜂ.Equals(type))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The id is the b(…, 8) text followed by the new entry's 1-based position. Example: with two
    /// entries present, the next id ends in 3. Ids stay unique as long as entries are only
    /// appended.
    /// </summary>
    string AddRelationship(string type, string target)
    {
        string id;
        RelationshipEntry entry;
        id = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + (relationships.Count + 1);
        entry = new RelationshipEntry(id, type, target, null);
        relationships.Add(entry);
        return id;
    }

    /// <summary>
    /// Reports whether some range of type ᜃ, ᜀ or ᜄ has a non-blank name.
    /// </summary>
    internal bool HasAnyNamedRange()
    {

        int i;

        CellRange ranges = workbook.okq().ᜆ();
        if (ranges == null)
        {
            return false;
        }

        // Collections of zero or one range return false before any check, even if that single
        // range would qualify.
        if (ranges.Count <= 1)
        {
            return false;
        }

        for (i = 0; i < ranges.Count; i++)
        {
            sprᴚ range = ranges.ᜀ(i);
            string name = range.ᜊ();
            // Names that are null or only whitespace do not count.
            if ((name == null) || (name.Trim().Length == 0))
            {
                continue;
            }

            if (range.ᜉ() == CellType.ᜃ || range.ᜉ() == CellType.ᜀ || range.ᜉ() == CellType.ᜄ)
            {
                return true;
            }
        }
        return false;
    }
}
