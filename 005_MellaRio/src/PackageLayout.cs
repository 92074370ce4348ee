/*
 * Plans the layout of a package written from a workbook before any part is serialized. It assigns
 * relationship ids, numbered part names and content-type entries for sheets, cell references, list
 * items, charts and source parts. Both constructors call Initialize, which runs every planning
 * step in a fixed order. That order matters because shared counters and the Relationships list
 * hand out numbers in call order, so moving a step changes which id or file number each item gets.
 * The IsPrimary flag chooses which of two entry-writing paths fills Entries, and each SheetPart is
 * finished through phj only after all ids exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class PackageLayout
{
    /// <summary>
    /// Workbook whose sheets, list items and okf data drive every planning step; it is read here
    /// and only changed through the CellRefInfo, PartEntry and Relationship objects it hands out.
    /// </summary>
    internal Workbook SourceWorkbook;
    internal ContentWriter Serializer;
    /// <summary>
    /// SheetPart objects in sheet order, filled by BuildSheetParts and finished by CompleteParts;
    /// both WritePrimaryEntries and WriteSecondaryEntries walk it to emit per-sheet entries.
    /// </summary>
    internal ArrayList Parts;
    internal NamingScheme Naming;
    /// <summary>
    /// Relationship records in insertion order. AddRelationship derives each id from the list's
    /// length, so entries must never be removed or reordered once ids have been handed out, or
    /// later ids would repeat earlier ones.
    /// </summary>
    internal ArrayList Relationships;
    /// <summary>
    /// Rebuilt by BuildSymbolMap: integer keys are 1-based positions in a SheetCollection, and
    /// further keys come from row values returned by ᜋ(). Its values feed RegisterNamedExtensions.
    /// </summary>
    internal Hashtable SymbolMap = new Hashtable();
    /// <summary>
    /// Keyed by 1-based SheetCollection position; stays null when BuildChartNames finds an empty
    /// collection, which RegisterNamedExtensions checks for.
    /// </summary>
    internal Hashtable ChartNames;
    /// <summary>
    /// Maps each CellAddress to its CellRefInfo; left null by BuildCellRefs when the table is
    /// empty, so readers test for null before counting.
    /// </summary>
    internal Hashtable CellRefs;
    /// <summary>
    /// Maps sheet node objects to file indexes that continue after the highest matching file
    /// already in Archive.
    /// </summary>
    internal Hashtable SheetIndexes;
    /// <summary>
    /// Offset added to every pivot id, and the upper bound of the 1..BaseOffset entry loops; this
    /// class never assigns it, so it starts at zero.
    /// </summary>
    internal int BaseOffset;
    internal bool IsStreaming = true;
    /// <summary>
    /// Next candidate handed out by NextAvailableId; it only grows, skipping values in reservedIds.
    /// </summary>
    private int nextId = 1;
    /// <summary>
    /// Numbers parsed from source part names by CollectReservedIds, kept out of NextAvailableId's
    /// results so new names do not clash with existing ones.
    /// </summary>
    private ArrayList reservedIds = new ArrayList();
    /// <summary>
    /// Source archive scanned for existing file numbers and read by IsKnownRoot; FindNextFileIndex
    /// answers 1 when it is null.
    /// </summary>
    internal spr᷆ Archive;
    internal ArrayList ExtraEntries = new ArrayList();
    /// <summary>
    /// Content-type entries in emission order: default entries (gkf true) carry an extension in ᜁ,
    /// and raw entries (gkf false) carry a part name in ᜂ.
    /// </summary>
    internal ArrayList Entries = new ArrayList();
    /// <summary>
    /// Appended to several relationship targets and list part names so the two layouts can tell
    /// their names apart.
    /// </summary>
    internal string IdSuffix = RecordTableEnumerator.b("", 3);
    internal bool IsPrimary = true;
    /// <summary>
    /// Per-kind counters start at 1 and are post-incremented, so the first id of each kind is 1.
    /// </summary>
    private int tableCounter = 1;
    private int chartCounter = 1;
    private int commentCounter = 1;
    private int pivotCounter = 1;
    private int externalCounter = 1;
    internal int SheetCount;
    private sprἌ targetFormat;
    /// <summary>
    /// Maps each qualifying list item to the relationship id created for it in BuildContentTypes.
    /// </summary>
    internal Hashtable ContentTypes = new Hashtable();
    internal int NextIndex = 1;
    internal bool HasNamedRanges;

    /// <summary>
    /// Stores the arguments and runs the whole plan at once, so the object is complete when
    /// construction returns.
    /// </summary>
    internal PackageLayout(Workbook workbook, spr᷆ archive, bool isStreaming, bool isPrimary)
    {
        SourceWorkbook = workbook;
        Archive = archive;
        IsStreaming = isStreaming;
        IdSuffix = ((!isPrimary) ? RecordTableEnumerator.b("", 3) : RecordTableEnumerator.b("", 3));
        IsPrimary = isPrimary;
        Initialize();
    }

    /// <summary>
    /// Leaves IsPrimary at its initializer value true, so the primary entry path runs with the
    /// given targetFormat.
    /// </summary>
    internal PackageLayout(Workbook workbook, spr᷆ archive, bool isStreaming, sprἌ format)
    {
        SourceWorkbook = workbook;
        Archive = archive;
        IsStreaming = isStreaming;
        targetFormat = format;
        Initialize();
    }

    /// <summary>
    /// Gives every node of each ᜁ-kind sheet with a non-empty guc list a consecutive index.
    /// Example: matching archive files numbered 1 and 3 start the count at 4, and two sheets with 2
    /// and 1 nodes get 4, 5 and 6. A node object seen twice keeps its later index.
    /// </summary>
    private void BuildSheetIndexes()
    {
        SheetIndexes = new Hashtable();
        int index = FindNextFileIndex();
        for (int i = 0; i < SourceWorkbook.oku().Count; i++)
        {
            ArrayCursor sheet = SourceWorkbook.oku().ᜊ(i);
            NodeList nodes = sheet.guc;
            // Sheets of other kinds, and those without nodes, consume no index.
            if (sheet.ᝏ() != sprẟ.ᜁ || nodes == null || nodes.Count <= 0)
            {
                continue;
            }
            for (int j = 0; j < nodes.Count; j++)
            {
                SheetIndexes[nodes.ᜀ(j)] = index;
                index++;
            }
        }
    }

    /// <summary>
    /// Returns one more than the highest number among archive files whose names carry the expected
    /// prefix and suffix, or 1 when there is no archive or no such file.
    /// </summary>
    private int FindNextFileIndex()
    {
        if (Archive == null)
        {
            return 1;
        }
        int result = 1;
        IEnumerator enumerator = Archive.GetEnumerator();
        while (enumerator.MoveNext())
        {
            PartFile file = (PartFile)enumerator.Current;
            // Files for which ᝂ() is true are ignored.
            if (file.ᝂ())
            {
                continue;
            }
            string text = Path.GetFileName(file.fbt());
            if (!text.StartsWith(RecordTableEnumerator.b("", 12)) || !text.EndsWith(RecordTableEnumerator.b("", 12)))
            {
                continue;
            }
            // Cuts the name at its last '.', so only the part before the extension is passed to
            // ValueConverter2.ᜱ.
            int num = text.LastIndexOf('.');
            text = text.Substring(0, num);
            int num2 = ValueConverter2.ᜱ(text);
            if (num2 >= result)
            {
                result = num2 + 1;
            }
        }
        return result;
    }

    internal int NextTableId()
    {
        return tableCounter++;
    }

    internal int NextChartId()
    {
        return chartCounter++;
    }

    /// <summary>
    /// The offset keeps pivot numbers above BaseOffset. Example: with BaseOffset 2 the first pivot
    /// id is 3, leaving 1 and 2 to the entries the write methods emit in their 1..BaseOffset loop.
    /// </summary>
    internal int NextPivotId()
    {
        return BaseOffset + pivotCounter++;
    }

    /// <summary>
    /// Returns the smallest value at or above nextId that is not reserved, then moves past it.
    /// Example: reserved {1, 2} and nextId 1 make the loop move to 3; 3 is returned and nextId
    /// becomes 4. Contains is a linear scan over the list.
    /// </summary>
    internal int NextAvailableId()
    {
        int num = nextId;
        while (reservedIds.Contains(num))
        {
            nextId++;
            num = nextId;
        }
        nextId++;
        return num;
    }

    internal int NextExternalId()
    {
        return externalCounter++;
    }

    internal int NextCommentId()
    {
        return commentCounter++;
    }

    /// <summary>
    /// Creates one SheetPart per ᜁ-kind sheet and per qualifying ᜂ-kind sheet, and gives each a
    /// relationship whose id is stored in pgx. num counts all parts; num2 and num3 number the two
    /// kinds separately. Example: sheets [ᜁ, ᜂ, ᜁ] give parts (1,1), (2,1) and (3,2).
    /// </summary>
    private void BuildSheetParts()
    {
        int num = 1;
        int num2 = 1;
        int num3 = 1;
        for (int i = 0; i < SourceWorkbook.oku().Count; i++)
        {
            ArrayCursor item = SourceWorkbook.oku().ᜊ(i);
            if (item.ᝏ() == sprẟ.ᜁ)
            {
                SheetPart part = new SheetPart(this, item, num, num2);
                Parts.Add(part);
                string text = RecordTableEnumerator.b("", 0) + ValueConverter2.ᜅ(num2) + IdSuffix;
                part.pgx = AddRelationship(RecordTableEnumerator.b("", 0), text);
                num++;
                num2++;
            }
            else if (item.ᝏ() == sprẟ.ᜂ && (ValueConverter2.ᜀ(item.gvy().ᜂ(0)) || item.gus != null))
            {
                SheetPart part2 = new SheetPart(this, item, num, num3);
                Parts.Add(part2);
                string text2 = string.Concat(RecordTableEnumerator.b("", 0), num3, IdSuffix);
                part2.pgx = AddRelationship(RecordTableEnumerator.b("", 0), text2);
                num++;
                num3++;
            }
        }
    }

    /// <summary>
    /// Numbers list items of kinds ᜃ, ᜀ and ᜄ as 1, 2, 3 and so on, skipping other kinds.
    /// WriteListEntries uses the same filter and count, so the nth relationship target here matches
    /// the nth entry there. Hashtable.Add throws if the same item appears twice.
    /// </summary>
    private void BuildContentTypes()
    {
        ContentTypes = new Hashtable();
        CellList list = SourceWorkbook.oku().ᜆ();
        int num = 0;
        for (int i = 0; i < list.Count; i++)
        {
            sprᴙ item = list.ᜀ(i);
            if (item.ᜉ() != TokenKind.ᜃ && item.ᜉ() != TokenKind.ᜀ && item.ᜉ() != TokenKind.ᜄ)
            {
                continue;
            }
            num++;
            string text = AddRelationship(RecordTableEnumerator.b("", 18), string.Concat(RecordTableEnumerator.b("", 18), num, IdSuffix));
            ContentTypes.Add(item, text);
        }
    }

    /// <summary>
    /// Adds a relationship for each cell-reference record already in okf, targeting its stored name
    /// ᜁ and saving the new id in ᜂ; Initialize calls it only for the primary layout.
    /// </summary>
    private void AssignExistingCellRefTargets()
    {
        if (SourceWorkbook.okf == null)
        {
            return;
        }
        ArrayList list = SourceWorkbook.okf.ᜊ.ᜇ;
        for (int i = 0; i < list.Count; i++)
        {
            CellRefInfo info = (CellRefInfo)list[i];
            info.ᜂ = AddRelationship(RecordTableEnumerator.b("", 9), info.ᜁ);
        }
    }

    /// <summary>
    /// Order matters here. Relationships must exist before the first AddRelationship call.
    /// CollectReservedIds must run before BuildSymbolMap and BuildChartNames, which draw from
    /// NextAvailableId. BuildCellRefs must fill CellRefs before AssignCellRefTargets reads it.
    /// Entries are written only after Parts exists, and phj runs last, once every id is known.
    /// </summary>
    private void Initialize()
    {
        Serializer = new ContentWriter(SourceWorkbook);
        Naming = NamingScheme.ᜀ(this);
        // juk is called on the sheet collection before any sheet is indexed or turned into a part.
        SourceWorkbook.oku().juk();
        Parts = new ArrayList();
        Relationships = new ArrayList();
        HasNamedRanges = DetectNamedRanges();
        CollectReservedIds();
        BuildSymbolMap();
        BuildChartNames();
        BuildCellRefs();
        BuildSheetIndexes();
        BuildSheetParts();
        if (IsPrimary)
        {
            AssignExistingCellRefTargets();
        }
        // Runs for both layouts, after the primary-only step, so generated cell-reference
        // relationships follow any reused ones.
        AssignCellRefTargets();
        // This extra relationship exists only for a streaming layout whose workbook reports okx();
        // WritePrimaryEntries and WriteSecondaryEntries test the same pair.
        if (IsStreaming && SourceWorkbook.okx())
        {
            AddRelationship(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        }
        AddRelationship(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0) + IdSuffix);
        AddRelationship(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0) + IdSuffix);
        AddRelationship(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        // Must follow the generated relationships above, because ContainsRelationship inspects the
        // list built so far.
        AddDataRelationships();
        BuildContentTypes();
        if (SourceWorkbook.okr != null)
        {
            AddRelationship(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        }
        if (SourceWorkbook.oku().ᝇ() != null && SourceWorkbook.oku().ᝇ().Count > 0)
        {
            AddRelationship(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        }
        // Source relationships are renumbered after all generated ones, so their new ids come
        // after those.
        RemapSourceRelationships();
        if (IsPrimary)
        {
            WritePrimaryEntries();
        }
        else
        {
            WriteSecondaryEntries();
        }
        // Runs after the entry writers, so chart entries from the source come after the generated
        // entries.
        RegisterPackageParts();
        CompleteParts();
    }

    /// <summary>
    /// Lets each SheetPart finish with phj only after every relationship id, index and entry is in
    /// place.
    /// </summary>
    private void CompleteParts()
    {
        for (int i = 0; i < Parts.Count; i++)
        {
            ((SheetPart)Parts[i]).phj();
        }
    }

    /// <summary>
    /// Parses the archive part named by entry.ᜁ as XML and compares the root element's local name
    /// with a fixed value. The stream is closed before the comparison.
    /// </summary>
    private bool IsKnownRoot(PartEntry entry)
    {
        PartFile file = Archive.eyu(entry.ᜁ);
        Stream stream = Archive.ᜄ(file);
        XmlDocument xmlDocument = sprṐ.ᜁ(stream);
        stream.Close();
        return xmlDocument.DocumentElement.LocalName == RecordTableEnumerator.b("", 7);
    }

    /// <summary>
    /// Reserves the numbers embedded in source part names of one type, so NextAvailableId will not
    /// reuse them.
    /// </summary>
    private void CollectReservedIds()
    {
        if (SourceWorkbook.okf == null || SourceWorkbook.okf.ᜌ.Count == 0)
        {
            return;
        }
        ArrayList list = SourceWorkbook.okf.ᜌ;
        for (int i = 0; i < list.Count; i++)
        {
            PartEntry entry = (PartEntry)list[i];
            if (!entry.ᜀ.Equals(RecordTableEnumerator.b("", 15)))
            {
                continue;
            }
            string path = entry.ᜁ;
            int num = path.LastIndexOf('/');
            int num2 = path.LastIndexOf('.');
            string text;
            // Skips the slash and five more characters. Example: "a/abcde7.bin" has its slash at 1
            // and its dot at 8, giving Substring(7, 1) = "7". When no dot follows the slash, the
            // rest of the name is used.
            if (num >= num2)
            {
                text = path.Substring(num + 6);
            }
            else
            {
                text = path.Substring(num + 6, num2 - num - 6);
            }
            // A name whose numeric part does not parse reserves nothing; the error is ignored and
            // the scan continues.
            try
            {
                reservedIds.Add(int.Parse(text));
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Gives each matching source part a new name numbered from the chart counter, and adds a raw
    /// entry for it whose content type depends on IsKnownRoot. Every other entry keeps its original
    /// name ᜁ as its output name ᜂ.
    /// </summary>
    private void RegisterPackageParts()
    {
        if (SourceWorkbook.okf == null || SourceWorkbook.okf.ᜌ.Count == 0)
        {
            return;
        }
        ArrayList list = SourceWorkbook.okf.ᜌ;
        for (int i = 0; i < list.Count; i++)
        {
            PartEntry entry = (PartEntry)list[i];
            if (entry.ᜀ.Equals(RecordTableEnumerator.b("", 9)))
            {
                int num = NextChartId();
                entry.ᜂ = string.Concat(RecordTableEnumerator.b("", 9), num, RecordTableEnumerator.b("", 9));
                if (IsKnownRoot(entry))
                {
                    AddRawEntry(RecordTableEnumerator.b("", 9) + entry.ᜂ, RecordTableEnumerator.b("", 9));
                }
                else
                {
                    AddRawEntry(RecordTableEnumerator.b("", 9) + entry.ᜂ, RecordTableEnumerator.b("", 9));
                }
            }
            else if (entry.ᜀ.Equals(RecordTableEnumerator.b("", 9)))
            {
                int num2 = NextPivotId();
                entry.ᜂ = string.Concat(RecordTableEnumerator.b("", 9), num2, RecordTableEnumerator.b("", 9));
                AddRawEntry(RecordTableEnumerator.b("", 9) + entry.ᜂ, RecordTableEnumerator.b("", 9));
            }
            else
            {
                entry.ᜂ = entry.ᜁ;
            }
        }
    }

    /// <summary>
    /// Adds a relationship for each cell reference whose rnv flag is false and stores the id in
    /// info.ᜂ. Ids follow Hashtable enumeration order, not table order.
    /// </summary>
    private void AssignCellRefTargets()
    {
        if (CellRefs == null || CellRefs.Count == 0)
        {
            return;
        }
        IDictionaryEnumerator enumerator = CellRefs.GetEnumerator();
        while (enumerator.MoveNext())
        {
            CellRefInfo info = (CellRefInfo)enumerator.Value;
            CellAddress address = (CellAddress)enumerator.Key;
            if (address.rnv)
            {
                continue;
            }
            string text = null;
            // Without rnw, the target is built from the number in ᜄ; with rnw, it is built from
            // the text before the first occurrence of a fixed marker plus IdSuffix. If the marker
            // is absent, the target stays null and the relationship is still added.
            if (address.rnw == null)
            {
                text = string.Concat(RecordTableEnumerator.b("", 14), info.ᜄ, IdSuffix);
            }
            else
            {
                int num = address.rnw.IndexOf(RecordTableEnumerator.b("", 14));
                if (num != -1)
                {
                    string text2 = address.rnw.Substring(0, num) + IdSuffix;
                    text = RecordTableEnumerator.b("", 14) + text2;
                }
            }
            string text3 = AddRelationship(RecordTableEnumerator.b("", 14), text);
            info.ᜂ = text3;
        }
    }

    /// <summary>
    /// Numbers the addresses 1..count by position. When rnw is set, the number is instead taken
    /// from rnw with its extension removed, so names from the source keep their numbers.
    /// </summary>
    private void BuildCellRefs()
    {
        int num = 1;
        RecordTable table = SourceWorkbook.oku().ᜪ();
        int count = table.Count;
        if (count == 0)
        {
            return;
        }
        CellRefs = new Hashtable(count);
        for (int i = 0; i < count; i++)
        {
            CellAddress address = table.ᜀ(i);
            int num2 = num + i;
            CellRefInfo info = new CellRefInfo();
            info.ᜃ = address.rnw;
            info.ᜄ = num2;
            if (info.ᜃ != null)
            {
                int length = info.ᜃ.LastIndexOf('.');
                string text = info.ᜃ.Substring(0, length);
                info.ᜄ = ValueConverter2.ᜱ(text);
            }
            // ᜀ stores address.ᜏ converted with ValueConverter2.ᜅ.
            info.ᜀ = ValueConverter2.ᜅ(address.ᜏ);
            CellRefs[address] = info;
        }
    }

    /// <summary>
    /// Adds a default entry only once per extension; the check is an ordinal, case-sensitive string
    /// comparison.
    /// </summary>
    private void AddDefaultEntry(string extension, string contentType)
    {
        if (HasDefaultEntry(extension))
        {
            return;
        }
        ContentEntry entry = new ContentEntry();
        entry.gkf = true;
        entry.ᜁ = extension;
        entry.ᜃ = contentType;
        Entries.Add(entry);
    }

    /// <summary>
    /// Scans all of Entries; raw entries leave ᜁ null, so only default entries can match a non-null
    /// extension.
    /// </summary>
    private bool HasDefaultEntry(string extension)
    {
        for (int i = 0; i < Entries.Count; i++)
        {
            ContentEntry entry = (ContentEntry)Entries[i];
            if (entry.ᜁ == extension)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Raw entries are not deduplicated; the same part name can be added twice.
    /// </summary>
    internal void AddRawEntry(string partName, string contentType)
    {
        ContentEntry entry = new ContentEntry();
        entry.gkf = false;
        entry.ᜂ = partName;
        entry.ᜃ = contentType;
        Entries.Add(entry);
    }

    /// <summary>
    /// Registers default entries for the extensions of names in ExtraEntries, SymbolMap values and
    /// ChartNames values, in that order; the first registration of an extension wins.
    /// </summary>
    private void RegisterNamedExtensions()
    {
        ArrayList list = new ArrayList();
        list.AddRange(ExtraEntries);
        if (SymbolMap != null)
        {
            list.AddRange(SymbolMap.Values);
        }
        if (ChartNames != null)
        {
            list.AddRange(ChartNames.Values);
        }
        for (int i = 0; i < list.Count; i++)
        {
            string name = (string)list[i];
            RegisterExtensionDefault(name);
        }
    }

    /// <summary>
    /// Maps a path's extension to a content type and adds a default entry. An extension shorter
    /// than two characters ("" or ".") is ignored, the leading dot is stripped, and unrecognized
    /// extensions add nothing.
    /// </summary>
    internal void RegisterExtensionDefault(string path)
    {
        string contentType = null;
        string extension = null;
        try
        {
            extension = Path.GetExtension(path);
            if (extension.Length < 2)
            {
                return;
            }
            extension = extension.Substring(1);
            if (extension == RecordTableEnumerator.b("", 11))
            {
                contentType = RecordTableEnumerator.b("", 11) + extension;
            }
            else if (extension == RecordTableEnumerator.b("", 11))
            {
                contentType = RecordTableEnumerator.b("", 11) + extension;
            }
            else if (extension == RecordTableEnumerator.b("", 11))
            {
                contentType = RecordTableEnumerator.b("", 11);
            }
            else if (extension == RecordTableEnumerator.b("", 11))
            {
                contentType = RecordTableEnumerator.b("", 11);
            }
            else if (extension == RecordTableEnumerator.b("", 11))
            {
                contentType = RecordTableEnumerator.b("", 11) + extension;
            }
        }
        catch
        {
            if (path.IndexOf(RecordTableEnumerator.b("", 11)) != -1)
            {
                extension = RecordTableEnumerator.b("", 11);
                contentType = RecordTableEnumerator.b("", 11) + extension;
            }
        }
        if (contentType != null)
        {
            AddDefaultEntry(extension, contentType);
        }
    }

    /// <summary>
    /// Writes the primary layout's entries in a fixed order. Defaults come first, then
    /// package-level raw entries chosen by streaming mode, targetFormat and okx(). Next come
    /// per-part entries, then pivot, defined-name, data, cell-reference and list entries. Source
    /// entries are copied near the end, so their defaults are skipped when an extension is already
    /// registered.
    /// </summary>
    private void WritePrimaryEntries()
    {
        AddDefaultEntry(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        AddDefaultEntry(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        RegisterNamedExtensions();
        AddRawEntry(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        AddRawEntry(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        if (IsStreaming)
        {
            if (targetFormat == sprἌ.ᜌ)
            {
                AddRawEntry(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
            }
            else
            {
                AddRawEntry(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
            }
            if (SourceWorkbook.okx())
            {
                AddRawEntry(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
            }
        }
        else if (targetFormat == sprἌ.ᜊ)
        {
            AddRawEntry(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        }
        else
        {
            AddRawEntry(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        }
        AddRawEntry(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        bool drawingAdded = false;
        // Each part yields an entry named by its kind and its pgp number, plus entries for pgs
        // when it is non-empty and for pgz.phn when pgz.phm is set.
        for (int j = 0; j < Parts.Count; j++)
        {
            SheetPart part = (SheetPart)Parts[j];
            if (part.pgm.ᝏ() == sprẟ.ᜁ)
            {
                string text = RecordTableEnumerator.b("", 4) + ValueConverter2.ᜅ(part.pgp) + RecordTableEnumerator.b("", 4);
                AddRawEntry(text, RecordTableEnumerator.b("", 4));
            }
            else if (part.pgm.ᝏ() == sprẟ.ᜂ)
            {
                string text2 = RecordTableEnumerator.b("", 4) + ValueConverter2.ᜅ(part.pgp) + RecordTableEnumerator.b("", 4);
                AddRawEntry(text2, RecordTableEnumerator.b("", 4));
            }
            if (part.pgs != null && part.pgs.Length > 0)
            {
                AddRawEntry(RecordTableEnumerator.b("", 4) + part.pgs, RecordTableEnumerator.b("", 4));
            }
            // The drawing default is added at most once, for the first part whose pha or pgy has
            // gkd set.
            if (!drawingAdded && (part.pha.gkd != null || part.pgy.gkd != null))
            {
                AddDefaultEntry(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
                drawingAdded = true;
            }
            if (part.pgz.phm != null)
            {
                string text3 = RecordTableEnumerator.b("", 4) + part.pgz.phn;
                AddRawEntry(text3, RecordTableEnumerator.b("", 4));
            }
        }
        // Matches NextPivotId's offset: the numbers 1..BaseOffset get entries here, and ids above
        // them come from the counter.
        for (int i = 1; i <= BaseOffset; i++)
        {
            string text4 = RecordTableEnumerator.b("", 4) + ValueConverter2.ᜅ(i) + RecordTableEnumerator.b("", 4);
            AddRawEntry(text4, RecordTableEnumerator.b("", 4));
        }
        AddRawEntry(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        AddRawEntry(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        if (HasDefinedNames())
        {
            AddRawEntry(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        }
        if (SourceWorkbook.okr != null)
        {
            AddRawEntry(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        }
        AddDataEntries();
        WriteCellRefEntries();
        WriteListEntries();
        CopySourceEntries();
        RegisterPartContentDefaults();
    }

    /// <summary>
    /// Uses the same kind filter and numbering as BuildContentTypes, so list entry n matches
    /// relationship target n. Both branches add the entry under the same name.
    /// </summary>
    private void WriteListEntries()
    {
        CellList list = SourceWorkbook.oku().ᜆ();
        int num = 0;
        for (int i = 0; i < list.Count; i++)
        {
            sprᴙ item = list.ᜀ(i);
            if (item.ᜉ() != TokenKind.ᜃ && item.ᜉ() != TokenKind.ᜀ && item.ᜉ() != TokenKind.ᜄ)
            {
                continue;
            }
            num++;
            string text = string.Concat(RecordTableEnumerator.b("", 3), num, IdSuffix);
            if (IsPrimary)
            {
                AddRawEntry(text, RecordTableEnumerator.b("", 3));
            }
            else
            {
                AddRawEntry(text, RecordTableEnumerator.b("", 3));
            }
        }
    }

    /// <summary>
    /// For each item in a part's phb list, it maps the extension of ᜃ to a content type. A known
    /// extension gets one default entry. An unknown extension, or a missing name, gets a raw entry
    /// unless ᜀ.qop() is true.
    /// </summary>
    private void RegisterPartContentDefaults()
    {
        int count = Parts.Count;
        for (int i = 0; i < count; i++)
        {
            SheetPart part = (SheetPart)Parts[i];
            int count2 = part.phb.Count;
            for (int j = 0; j < count2; j++)
            {
                sprᵥ item = (sprᵥ)part.phb[j];
                string extension = null;
                string contentType = null;
                if (item.ᜃ != null && item.ᜃ != "")
                {
                    extension = Path.GetExtension(item.ᜃ);
                    if (extension.Length > 0)
                    {
                        extension = extension.Substring(1);
                    }
                }
                if (extension != null)
                {
                    // Builds the shared extension-to-kind lookup on first use and keeps it in a
                    // static field. Lookups use the default string comparer, so they are
                    // case-sensitive.
                    if (FunctionRegistry.ᡩ == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
                        dictionary.Add(RecordTableEnumerator.b("", 19), 0);
                        dictionary.Add(RecordTableEnumerator.b("", 19), 1);
                        dictionary.Add(RecordTableEnumerator.b("", 19), 2);
                        dictionary.Add(RecordTableEnumerator.b("", 19), 3);
                        dictionary.Add(RecordTableEnumerator.b("", 19), 4);
                        dictionary.Add(RecordTableEnumerator.b("", 19), 5);
                        dictionary.Add(RecordTableEnumerator.b("", 19), 6);
                        dictionary.Add(RecordTableEnumerator.b("", 19), 7);
                        dictionary.Add(RecordTableEnumerator.b("", 19), 8);
                        dictionary.Add(RecordTableEnumerator.b("", 19), 9);
                        FunctionRegistry.ᡩ = dictionary;
                    }
                    int kind;
                    if (FunctionRegistry.ᡩ.TryGetValue(extension, out kind))
                    {
                        switch (kind)
                        {
                            // Kinds 0, 1 and 2 share one content type; every other kind has its
                            // own.
                            case 0:
                            case 1:
                            case 2:
                                contentType = RecordTableEnumerator.b("", 19);
                                break;
                            case 3:
                                contentType = RecordTableEnumerator.b("", 19);
                                break;
                            case 4:
                                contentType = RecordTableEnumerator.b("", 19);
                                break;
                            case 5:
                                contentType = RecordTableEnumerator.b("", 19);
                                break;
                            case 6:
                                contentType = RecordTableEnumerator.b("", 19);
                                break;
                            case 7:
                                contentType = RecordTableEnumerator.b("", 19);
                                break;
                            case 8:
                                contentType = RecordTableEnumerator.b("", 19);
                                break;
                            case 9:
                                contentType = RecordTableEnumerator.b("", 19);
                                break;
                        }
                    }
                }
                if (contentType == null)
                {
                    if (!item.ᜀ.qop())
                    {
                        AddRawEntry(RecordTableEnumerator.b("", 19) + item.ᜃ, RecordTableEnumerator.b("", 19));
                    }
                }
                else if (!HasDefaultEntry(extension))
                {
                    AddDefaultEntry(extension, contentType);
                }
            }
        }
    }

    /// <summary>
    /// Adds three data relationships when the workbook's ᜑ() list is non-empty or Relationships
    /// already holds one of the tested type.
    /// </summary>
    private void AddDataRelationships()
    {
        bool flag = ContainsRelationship(Relationships, RecordTableEnumerator.b("", 6));
        if ((SourceWorkbook.ᜑ() != null && SourceWorkbook.ᜑ().Count > 0) || flag)
        {
            AddRelationship(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
            AddRelationship(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
            AddRelationship(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        }
    }

    /// <summary>
    /// Entry-side counterpart of AddDataRelationships; it tests Relationships, which is complete by
    /// the time the write methods run.
    /// </summary>
    private void AddDataEntries()
    {
        bool flag = ContainsRelationship(Relationships, RecordTableEnumerator.b("", 1));
        if ((SourceWorkbook.ᜑ() != null && SourceWorkbook.ᜑ().Count > 0) || flag)
        {
            AddRawEntry(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
            AddRawEntry(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
            AddRawEntry(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
        }
    }

    /// <summary>
    /// Writes one raw entry per cell reference, plus a second when the address has ᜋ set or the
    /// source already holds cell-reference records. It then writes one entry per sheet index. Both
    /// loops follow Hashtable order.
    /// </summary>
    private void WriteCellRefEntries()
    {
        if (CellRefs != null && CellRefs.Count > 0)
        {
            IDictionaryEnumerator enumerator = CellRefs.GetEnumerator();
            while (enumerator.MoveNext())
            {
                CellRefInfo info = (CellRefInfo)enumerator.Value;
                CellAddress address = (CellAddress)enumerator.Key;
                string text = string.Concat(RecordTableEnumerator.b("", 19), info.ᜄ, RecordTableEnumerator.b("", 19));
                if (address.ᜋ != null || (SourceWorkbook.okf != null && SourceWorkbook.okf.ᜊ.ᜇ.Count > 0))
                {
                    string text2 = string.Concat(RecordTableEnumerator.b("", 19), info.ᜄ, RecordTableEnumerator.b("", 19));
                    AddRawEntry(text2, RecordTableEnumerator.b("", 19));
                }
                AddRawEntry(text, RecordTableEnumerator.b("", 19));
            }
        }
        if (SheetIndexes != null && SheetIndexes.Count > 0)
        {
            IEnumerator enumerator2 = SheetIndexes.Values.GetEnumerator();
            while (enumerator2.MoveNext())
            {
                int num = (int)enumerator2.Current;
                string text3 = string.Concat(RecordTableEnumerator.b("", 19), num, RecordTableEnumerator.b("", 19));
                AddRawEntry(text3, RecordTableEnumerator.b("", 19));
            }
        }
    }

    /// <summary>
    /// Writes the secondary layout's entries with the same overall order as the primary path. It
    /// adds three defaults, picks one package entry from streaming and okx(), and leaves out the
    /// okr, data, cell-reference and part-default steps.
    /// </summary>
    private void WriteSecondaryEntries()
    {
        AddDefaultEntry(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        AddDefaultEntry(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        AddDefaultEntry(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        RegisterNamedExtensions();
        AddRawEntry(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        AddRawEntry(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        if (IsStreaming && SourceWorkbook.okx())
        {
            AddRawEntry(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        }
        else
        {
            AddRawEntry(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        }
        AddRawEntry(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        bool drawingAdded = false;
        for (int j = 0; j < Parts.Count; j++)
        {
            SheetPart part = (SheetPart)Parts[j];
            if (part.pgm.ᝏ() == sprẟ.ᜁ)
            {
                string text = RecordTableEnumerator.b("", 9) + ValueConverter2.ᜅ(part.pgp) + RecordTableEnumerator.b("", 9);
                AddRawEntry(text, RecordTableEnumerator.b("", 9));
            }
            else if (part.pgm.ᝏ() == sprẟ.ᜂ)
            {
                string text2 = RecordTableEnumerator.b("", 9) + ValueConverter2.ᜅ(part.pgp) + RecordTableEnumerator.b("", 9);
                AddRawEntry(text2, RecordTableEnumerator.b("", 9));
            }
            if (part.pgs != null && part.pgs.Length > 0)
            {
                AddRawEntry(RecordTableEnumerator.b("", 9) + part.pgs, RecordTableEnumerator.b("", 9));
            }
            if (!drawingAdded && (part.pha.gkd != null || part.pgy.gkd != null))
            {
                AddDefaultEntry(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
                drawingAdded = true;
            }
            if (part.pgz.phm != null)
            {
                string text3 = RecordTableEnumerator.b("", 9) + part.pgz.phn;
                AddRawEntry(text3, RecordTableEnumerator.b("", 9));
            }
        }
        for (int i = 1; i <= BaseOffset; i++)
        {
            string text4 = RecordTableEnumerator.b("", 9) + ValueConverter2.ᜅ(i) + RecordTableEnumerator.b("", 9);
            AddRawEntry(text4, RecordTableEnumerator.b("", 9));
        }
        AddRawEntry(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        AddRawEntry(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        if (HasDefinedNames())
        {
            AddRawEntry(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        }
        WriteListEntries();
        CopySourceEntries();
    }

    /// <summary>
    /// True when a source entry has a content type different from one fixed value and an extension
    /// that equals another after ToLower, which uses the current culture.
    /// </summary>
    private bool DetectNamedRanges()
    {
        if (SourceWorkbook.okf == null)
        {
            return false;
        }
        ArrayList list = SourceWorkbook.okf.fmc;
        for (int i = 0; i < list.Count; i++)
        {
            ContentEntry entry = (ContentEntry)list[i];
            if (entry.ᜃ != RecordTableEnumerator.b("", 3) && entry.ᜁ != null && entry.ᜁ.ToLower() == RecordTableEnumerator.b("", 3))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Appends the source's content-type entries after the generated ones. A default whose
    /// extension is already registered is skipped. When ᜧ().ᜎ() is false, entries with any of three
    /// content types are dropped. Raw source entries are not checked against generated names.
    /// </summary>
    private void CopySourceEntries()
    {
        if (SourceWorkbook.okf == null)
        {
            return;
        }
        ArrayList list = SourceWorkbook.okf.fmc;
        for (int i = 0; i < list.Count; i++)
        {
            ContentEntry entry = (ContentEntry)list[i];
            if (entry.gkf && HasDefaultEntry(entry.ᜁ))
            {
                continue;
            }
            if (!SourceWorkbook.ᜧ().ᜎ())
            {
                string contentType = entry.ᜃ;
                if (contentType != null && (contentType == RecordTableEnumerator.b("", 10) || contentType == RecordTableEnumerator.b("", 10) || contentType == RecordTableEnumerator.b("", 10)))
                {
                    continue;
                }
            }
            Entries.Add(entry);
        }
    }

    /// <summary>
    /// Keeps each source relationship's old id in ᜀ and gives it a new id from AddRelationship.
    /// When ᜧ().ᜎ() is false, two relationship types are skipped, keep their old ids and are not
    /// added to Relationships.
    /// </summary>
    private void RemapSourceRelationships()
    {
        if (SourceWorkbook.okf == null)
        {
            return;
        }
        ArrayList list = SourceWorkbook.okf.ᜊ.ᜆ;
        for (int i = 0; i < list.Count; i++)
        {
            Relationship relationship = (Relationship)list[i];
            if (!SourceWorkbook.ᜧ().ᜎ())
            {
                string type = relationship.ᜂ;
                if (type != null && (type == RecordTableEnumerator.b("", 17) || type == RecordTableEnumerator.b("", 17)))
                {
                    continue;
                }
            }
            relationship.ᜀ = relationship.ᜁ;
            relationship.ᜁ = AddRelationship(relationship.ᜂ, relationship.ᜃ);
        }
    }

    /// <summary>
    /// Names each collection entry whose ᜀ() is non-null with a fresh id from NextAvailableId,
    /// keyed by its 1-based position, so skipped entries leave gaps in the keys. Afterwards, every
    /// row whose ᜀ() is true adds its ᜋ() value as both key and value, unless that key is already
    /// present.
    /// </summary>
    private void BuildSymbolMap()
    {
        SymbolMap.Clear();
        SheetCollection sheets = new SheetCollection();
        sheets.ᜀ(SourceWorkbook.oku());
        int count = sheets.Count;
        SymbolMap = new Hashtable();
        for (int i = 0; i < count; i++)
        {
            Formula2 formula = sheets.ᜀ(i);
            if (formula.ᜀ() == null)
            {
                continue;
            }
            int id = NextAvailableId();
            string text = ValueConverter2.ᜀ(RecordTableEnumerator.b("", 3), id, formula.ᜁ());
            SymbolMap.Add(i + 1, text);
        }
        for (int j = 0; j < SourceWorkbook.oku().Count; j++)
        {
            ArrayCursor sheet = SourceWorkbook.oku().ᜊ(j);
            spr᳝ rows = sheet.gvu();
            for (int k = 0; k < rows.Count; k++)
            {
                RowRef row = rows.ᜀ(k);
                if (row.ᜀ() && !SymbolMap.ContainsKey(row.ᜋ()))
                {
                    SymbolMap.Add(row.ᜋ(), row.ᜋ());
                }
            }
        }
    }

    /// <summary>
    /// Uses the same naming scheme as BuildSymbolMap. Because it runs afterwards, its ids continue
    /// after the symbol-map ids, and ChartNames stays null when the collection is empty.
    /// </summary>
    private void BuildChartNames()
    {
        ChartNames = null;
        SheetCollection sheets = new SheetCollection();
        sheets.ᜁ(SourceWorkbook.oku());
        int count = sheets.Count;
        if (count == 0)
        {
            return;
        }
        ChartNames = new Hashtable(count);
        for (int i = 0; i < count; i++)
        {
            Formula2 formula = sheets.ᜀ(i);
            if (formula.ᜀ() == null)
            {
                continue;
            }
            int id = NextAvailableId();
            string text = ValueConverter2.ᜀ(RecordTableEnumerator.b("", 17), id, formula.ᜁ());
            ChartNames.Add(i + 1, text);
        }
    }

    /// <summary>
    /// True when the defined-name list reports a positive count through hbz().
    /// </summary>
    internal bool HasDefinedNames()
    {
        return SourceWorkbook.oku().ᜟ().hbz() > 0;
    }

    /// <summary>
    /// Compares types with string.Equals, an ordinal and case-sensitive match, and answers false
    /// for a null or empty list.
    /// </summary>
    internal bool ContainsRelationship(ArrayList relationships, string type)
    {
        if (relationships == null || relationships.Count == 0)
        {
            return false;
        }
        IEnumerator enumerator = relationships.GetEnumerator();
        while (enumerator.MoveNext())
        {
            Relationship relationship = (Relationship)enumerator.Current;
            if (relationship.ᜂ.Equals(type))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Builds the id from a fixed prefix and the list's new length. Example: with three
    /// relationships already present, the new one gets the prefix followed by 4.
    /// </summary>
    private string AddRelationship(string type, string target)
    {
        string text = string.Concat(RecordTableEnumerator.b("", 16), Relationships.Count + 1);
        Relationship value = new Relationship(text, type, target, null);
        Relationships.Add(value);
        return text;
    }

    /// <summary>
    /// Answers false when there are fewer than two list items, even if one qualifies. Otherwise it
    /// is true when any item with non-blank ᜊ() text has kind ᜃ, ᜀ or ᜄ. Example: items with blank
    /// text of kind ᜃ and text "x" of another kind give false.
    /// </summary>
    internal bool HasPendingWork()
    {
        CellList list = SourceWorkbook.oku().ᜆ();
        if (list == null || list.Count <= 1)
        {
            return false;
        }
        for (int i = 0; i < list.Count; i++)
        {
            sprᴙ item = list.ᜀ(i);
            string text = item.ᜊ();
            if (text == null || text.Trim().Length == 0)
            {
                continue;
            }
            if (item.ᜉ() == TokenKind.ᜃ || item.ᜉ() == TokenKind.ᜀ || item.ᜉ() == TokenKind.ᜄ)
            {
                return true;
            }
        }
        return false;
    }
}
