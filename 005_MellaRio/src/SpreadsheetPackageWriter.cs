/*
 * Builds the relationship list (ExternalLinks) and the content-type list (Relations) for a
 * workbook written as a spreadsheet package, all during construction. Initialize runs a fixed
 * sequence. It reserves image numbers already taken by embedded parts and maps images, drawings
 * and sud() entries to numbered part names. It then gives each exported sheet and each extra part
 * a relationship id, and finally writes either the primary or the secondary set of default and
 * override content types. Counters hand out sequential numbers for shapes, charts, drawings,
 * comments and pictures, and NextFreeId skips reserved image numbers. Relationship ids come from
 * the size of ExternalLinks, so the order of AddExternalLink calls fixes every id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

internal class SpreadsheetPackageWriter
{
    /// <summary>
    /// Workbook model whose sheets, blocks and part lists drive every registration made in
    /// Initialize.
    /// </summary>
    internal WorkbookContext WorkbookModel;

    internal RecordContext RecordContext;

    /// <summary>
    /// One WorkbookContext3 per exported worksheet or qualifying chart sheet, in workbook order;
    /// FinishSheets calls agmg on each one.
    /// </summary>
    internal ArrayList SheetEntries;

    internal DocumentData PartFactory;

    /// <summary>
    /// CacheFileInfo entries created by AddExternalLink; each entry's id is its 1-based position
    /// when added, so removing or reordering entries would break ids already handed out.
    /// </summary>
    internal ArrayList ExternalLinks;

    /// <summary>
    /// Image part names keyed by 1-based image index, plus the source links of locked pictures
    /// keyed by themselves; RegisterImageDefaults reads the values.
    /// </summary>
    internal Hashtable IdMap = new Hashtable();

    /// <summary>
    /// Same idea as IdMap for the images collected by IndexSet.fkt; it stays null when there are
    /// none.
    /// </summary>
    internal Hashtable SheetIdMap;

    /// <summary>
    /// Maps each Workbook4 entry to a DocumentProperties holding its part number (Revision), its
    /// alam name (Keywords), its akzy text (Title) and its relationship id (Subject); it is null
    /// when the list is empty.
    /// </summary>
    internal Hashtable ShapeMap;

    /// <summary>
    /// Maps each drawing on a visible worksheet to a chart-data part number, continuing after the
    /// highest such number found in the source package.
    /// </summary>
    internal Hashtable PageIndexes;

    /// <summary>
    /// Offset added by NextCommentKey; the content-type writers also use it as the upper bound of
    /// their 1..BaseIndex loop.
    /// </summary>
    internal int BaseIndex;

    internal bool UseEmbeddedParts = true;

    /// <summary>
    /// Lowest candidate for NextFreeId; it only grows.
    /// </summary>
    private int nextFreeId = 1;

    /// <summary>
    /// Numbers parsed from existing r:embed part names; NextFreeId never returns one of them.
    /// </summary>
    private ArrayList usedIds = new ArrayList();

    /// <summary>
    /// Optional source package; when it is null, chart-data numbering starts at 1 and
    /// IsChartShapesPart cannot be used.
    /// </summary>
    internal CacheStoreFactory PackageSource;

    /// <summary>
    /// Extra part paths whose extensions get default content types along with the image maps.
    /// </summary>
    internal ArrayList PendingTargets = new ArrayList();

    /// <summary>
    /// Content-type entries: defaults (kii true, keyed by extension in kij) and overrides (kii
    /// false, keyed by part name in kik).
    /// </summary>
    internal ArrayList Relations = new ArrayList();

    internal string PartSuffix = "";

    internal bool IsPrimary = true;

    /// <summary>
    /// Each counter starts at 1 and returns its value before incrementing, so the first id from
    /// each is 1.
    /// </summary>
    private int shapeCounter = 1;

    private int chartCounter = 1;

    private int drawingCounter = 1;

    private int commentCounter = 1;

    private int pictureCounter = 1;

    internal int ExportRevision;

    /// <summary>
    /// Compared with Session.MacroEnabled and Session.Template when the primary writer picks the
    /// main-part override; the first constructor leaves it at its default.
    /// </summary>
    private Session session;

    /// <summary>
    /// Maps each qualifying CellBlock3 to its relationship id; BuildResultMap rebuilds it.
    /// </summary>
    internal Hashtable ResultMap = new Hashtable();

    internal int Generation = 1;

    internal bool HasMainPart;

    /// <summary>
    /// Stores the inputs and runs Initialize, so every relationship and content type is registered
    /// before the constructor returns.
    /// </summary>
    internal SpreadsheetPackageWriter(WorkbookContext workbook, CacheStoreFactory source, bool useEmbeddedParts, bool isPrimary)
    {
        WorkbookModel = workbook;
        PackageSource = source;
        UseEmbeddedParts = useEmbeddedParts;
        PartSuffix = ((!isPrimary) ? "" : "");
        IsPrimary = isPrimary;
        Initialize();
    }

    /// <summary>
    /// Records the session as well; IsPrimary keeps its initializer value true, so the primary
    /// content-type path runs.
    /// </summary>
    internal SpreadsheetPackageWriter(WorkbookContext workbook, CacheStoreFactory source, bool useEmbeddedParts, Session session)
    {
        WorkbookModel = workbook;
        PackageSource = source;
        UseEmbeddedParts = useEmbeddedParts;
        this.session = session;
        Initialize();
    }

    /// <summary>
    /// Numbers the drawings of every visible (aawr) worksheet one after another across sheets,
    /// starting at FindNextChartDataIndex. Example: if the source already holds number 3, sheets
    /// with 2 and 1 drawings get 4, 5 and 6.
    /// </summary>
    private void BuildPageIndexes()
    {
        PageIndexes = new Hashtable();
        int num = FindNextChartDataIndex();
        for (int num2 = 0; num2 < WorkbookModel.aemy().Count; num2++)
        {
            WorksheetRecord sheet = WorkbookModel.aemy().sru(num2);
            Workbook3 drawings = sheet.Drawings;
            if (sheet.GetVisibility() == ReadState.aawr && drawings != null && drawings.Count > 0)
            {
                for (int i = 0; i < drawings.Count; i++)
                {
                    CellState key = drawings.szm(i);
                    PageIndexes[key] = num;
                    num++;
                }
            }
        }
    }

    /// <summary>
    /// Returns one more than the largest trailing number among source entries whose file names
    /// start with ext-chart2-data, after the extension is removed. It returns 1 when there is no
    /// source or no match. Example: names ending in 2 and 7 give 8.
    /// </summary>
    private int FindNextChartDataIndex()
    {
        if (PackageSource == null)
        {
            return 1;
        }
        int num = 1;
        foreach (Argument item in PackageSource)
        {
            // Entries for which grl() is true are ignored.
            if (item.grl())
            {
                continue;
            }
            string text = Path.GetFileName(item.gqv());
            if (text.StartsWith("ext-chart2-data") && text.EndsWith(""))
            {
                int num2 = text.LastIndexOf('.');
                text = text.Substring(0, num2);
                int num3 = CodeMapper.ParseTrailingNumber(text);
                if (num < num3 + 1)
                {
                    num = num3 + 1;
                }
            }
        }
        return num;
    }

    internal int NextShapeId2()
    {
        return shapeCounter++;
    }

    internal int NextChartId2()
    {
        return chartCounter++;
    }

    /// <summary>
    /// Returns BaseIndex plus the next comment counter value. Example: with BaseIndex 10, the first
    /// calls return 11, 12 and so on.
    /// </summary>
    internal int NextCommentKey()
    {
        int num = BaseIndex;
        return num + commentCounter++;
    }

    /// <summary>
    /// Returns the lowest number not yet returned that is not in usedIds. Example: usedIds {1,2}
    /// and nextFreeId 1 makes the loop step to 2, then 3; the method returns 3 and leaves
    /// nextFreeId at 4.
    /// </summary>
    internal int NextFreeId()
    {
        int num = nextFreeId;
        while (usedIds.Contains(num))
        {
            num = ++nextFreeId;
        }
        nextFreeId++;
        return num;
    }

    internal int NextPictureId2()
    {
        return pictureCounter++;
    }

    internal int NextDrawingId2()
    {
        return drawingCounter++;
    }

    /// <summary>
    /// num is a sheet's position among exported sheets, while num2 and num3 count worksheets and
    /// chart sheets separately, so each part-name series stays contiguous. Each exported sheet's
    /// relationship id is stored in aglt.
    /// </summary>
    private void RegisterSheets()
    {
        int num = 1;
        int num2 = 1;
        int num3 = 1;
        for (int i = 0; i < WorkbookModel.aemy().Count; i++)
        {
            WorksheetRecord sheet = WorkbookModel.aemy().sru(i);
            if (sheet.GetVisibility() == ReadState.aawr)
            {
                WorkbookContext3 entry = new WorkbookContext3(this, sheet, num, num2);
                SheetEntries.Add(entry);
                string text = "worksheet" + CodeMapper.ToInvariantString(num2) + PartSuffix;
                entry.aglt = AddExternalLink("", text);
                num++;
                num2++;
            }
            else if (sheet.GetVisibility() == ReadState.aaws && (CodeMapper.AllOperatorsEmpty(sheet.GetFormulas().aljj(0)) || sheet.Theme != null))
            {
                WorkbookContext3 entry = new WorkbookContext3(this, sheet, num, num3);
                SheetEntries.Add(entry);
                string text2 = "chartsheet" + num3 + PartSuffix;
                entry.aglt = AddExternalLink("", text2);
                num++;
                num3++;
            }
        }
    }

    /// <summary>
    /// Gives each block of kind aaze, aayf or aayl a relationship targeting worksheet plus a
    /// running number that counts only those kinds. AddWorksheetOverrides repeats the same filter
    /// and count, so the two must stay in step.
    /// </summary>
    private void BuildResultMap()
    {
        ResultMap = new Hashtable();
        BlockList blocks = WorkbookModel.aemy().sro();
        int num = 0;
        for (int i = 0; i < blocks.Count; i++)
        {
            CellBlock3 block = blocks.aiuq(i);
            if (block.ancw() != BlockKind.aaze && block.ancw() != BlockKind.aayf && block.ancw() != BlockKind.aayl)
            {
                continue;
            }
            num++;
            string text = AddExternalLink("", "worksheet" + num + PartSuffix);
            ResultMap.Add(block, text);
        }
    }

    /// <summary>
    /// For each DocumentProperties in aema.htc.owk, registers a relationship targeting its Author
    /// and stores the returned id in Subject.
    /// </summary>
    private void RegisterCustomParts()
    {
        if (WorkbookModel.aema != null)
        {
            ArrayList owk = WorkbookModel.aema.htc.owk;
            for (int i = 0; i < owk.Count; i++)
            {
                DocumentProperties properties = (DocumentProperties)owk[i];
                properties.Subject = AddExternalLink("", properties.Author);
            }
        }
    }

    /// <summary>
    /// Order matters here. Embedded ids are reserved before the image maps call NextFreeId.
    /// ShapeMap is built before RegisterShapeParts and the content-type writers read it. Sheets get
    /// their relationship ids before the fixed parts, so sheet ids start at 1 and continue in
    /// sequence.
    /// </summary>
    private void Initialize()
    {
        RecordContext = new RecordContext(WorkbookModel);
        PartFactory = DocumentData.xwk(this);
        WorkbookModel.aemy().srw();
        SheetEntries = new ArrayList();
        ExternalLinks = new ArrayList();
        HasMainPart = HasThumbnail();
        CollectEmbeddedIds();
        BuildImageMap();
        BuildSheetImageMap();
        BuildShapeMap();
        BuildPageIndexes();
        RegisterSheets();
        if (IsPrimary)
        {
            RegisterCustomParts();
        }
        RegisterShapeParts();
        if (UseEmbeddedParts && WorkbookModel.aeng())
        {
            AddExternalLink("", "");
        }
        AddExternalLink("", "" + PartSuffix);
        AddExternalLink("", "" + PartSuffix);
        AddExternalLink("", "");
        RegisterSheetNameParts();
        BuildResultMap();
        if (WorkbookModel.aemm != null)
        {
            AddExternalLink("", "");
        }
        if (WorkbookModel.aemy().stg() != null && WorkbookModel.aemy().stg().Count > 0)
        {
            AddExternalLink("", "");
        }
        // Both branches refresh cache files, update part references and finish the sheets; they
        // differ only in which content-type set is written.
        if (IsPrimary)
        {
            RefreshCacheFiles();
            WritePrimaryContentTypes();
            UpdatePartReferences();
            FinishSheets();
        }
        else
        {
            RefreshCacheFiles();
            WriteSecondaryContentTypes();
            UpdatePartReferences();
            FinishSheets();
        }
    }

    private void FinishSheets()
    {
        for (int i = 0; i < SheetEntries.Count; i++)
        {
            WorkbookContext3 entry = (WorkbookContext3)SheetEntries[i];
            entry.agmg();
        }
    }

    /// <summary>
    /// Opens the source entry named by aoki, parses it as XML and reports whether the root
    /// element's local name is chartshapes.
    /// </summary>
    private bool IsChartShapesPart(PartReference part)
    {
        Argument inStream = PackageSource.gms(part.aoki);
        Stream stream = PackageSource.glz(inStream);
        XmlDocument xmlDocument = XmlHelper.LoadXmlFromStream(stream);
        stream.Close();
        if (xmlDocument.DocumentElement.LocalName == "chartshapes")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// For each r:embed reference, takes the text starting six characters after the last '/' and
    /// ending at the last '.' (or at the end when no dot follows the slash), then reserves it if it
    /// parses as an int. Example: a name ending in /image12.png yields 12. Text that does not parse
    /// is dropped by the empty catch.
    /// </summary>
    private void CollectEmbeddedIds()
    {
        if (WorkbookModel.aema == null || WorkbookModel.aema.hte.Count == 0)
        {
            return;
        }
        ArrayList hte = WorkbookModel.aema.hte;
        for (int num = 0; num < hte.Count; num++)
        {
            PartReference part = (PartReference)hte[num];
            if (!part.aokh.Equals("r:embed"))
            {
                continue;
            }
            string aoki = part.aoki;
            int num2 = aoki.LastIndexOf('/');
            int num3 = aoki.LastIndexOf('.');
            string text;
            if (num2 >= num3)
            {
                text = aoki.Substring(num2 + 6);
            }
            else
            {
                text = aoki.Substring(num2 + 6, num3 - num2 - 6);
            }
            try
            {
                usedIds.Add(int.Parse(text));
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Assigns new targets in aokj. r:id parts take the next chart id and get an override chosen by
    /// IsChartShapesPart. r:embed parts take the next comment key and get an override. All other
    /// kinds keep their aoki target. Both counters are shared, so the numbers depend on how many
    /// ids were handed out before this runs.
    /// </summary>
    private void UpdatePartReferences()
    {
        if (WorkbookModel.aema == null || WorkbookModel.aema.hte.Count == 0)
        {
            return;
        }
        ArrayList hte = WorkbookModel.aema.hte;
        for (int i = 0; i < hte.Count; i++)
        {
            PartReference part = (PartReference)hte[i];
            if (part.aokh.Equals("r:id"))
            {
                int num2 = NextChartId2();
                part.aokj = "" + num2 + "";
                if (IsChartShapesPart(part))
                {
                    AddExternalRelation("" + part.aokj, "");
                }
                else
                {
                    AddExternalRelation("" + part.aokj, "");
                }
                continue;
            }
            if (part.aokh.Equals("r:embed"))
            {
                int num = NextCommentKey();
                part.aokj = "" + num + "";
                AddExternalRelation("" + part.aokj, "");
            }
            else
            {
                part.aokj = part.aoki;
            }
        }
    }

    /// <summary>
    /// For each ShapeMap entry whose alal is false, builds a target and stores the new relationship
    /// id in Subject. With alam set, the name is the part of alam before the searched marker, and
    /// the target stays null when the marker is missing. Without alam, the name comes from
    /// Revision. Ids follow Hashtable enumeration order, not list order.
    /// </summary>
    private void RegisterShapeParts()
    {
        if (ShapeMap == null || ShapeMap.Count == 0)
        {
            return;
        }
        IDictionaryEnumerator enumerator = ShapeMap.GetEnumerator();
        while (enumerator.MoveNext())
        {
            DocumentProperties value = (DocumentProperties)enumerator.Value;
            Workbook4 workbook = (Workbook4)enumerator.Key;
            if (workbook.alal)
            {
                continue;
            }
            string text = null;
            if (workbook.alam != null)
            {
                int num = workbook.alam.IndexOf("");
                if (num != -1)
                {
                    string name = workbook.alam.Substring(0, num) + PartSuffix;
                    text = "r:id" + name;
                }
            }
            else
            {
                text = "r:id" + value.Revision + PartSuffix;
            }
            value.Subject = AddExternalLink("", text);
        }
    }

    /// <summary>
    /// Creates one DocumentProperties per sud() entry, numbered by position from 1. When the entry
    /// has an alam name, the trailing number before its last dot replaces the position. Example: a
    /// second entry named chart5.xml gets Revision 5 instead of 2.
    /// </summary>
    private void BuildShapeMap()
    {
        int num = 1;
        PivotCacheEntryList entries = WorkbookModel.aemy().sud();
        int count = entries.Count;
        if (count != 0)
        {
            ShapeMap = new Hashtable(count);
            for (int i = 0; i < count; i++)
            {
                Workbook4 workbook = entries.ackn(i);
                int num2 = num + i;
                DocumentProperties properties = new DocumentProperties();
                properties.Keywords = workbook.alam;
                properties.Revision = num2;
                if (properties.Keywords != null)
                {
                    int num3 = properties.Keywords.LastIndexOf('.');
                    string s = properties.Keywords.Substring(0, num3);
                    int num4 = CodeMapper.ParseTrailingNumber(s);
                    if (num4 != num2)
                    {
                        num2 = num4;
                        properties.Revision = num2;
                    }
                }
                properties.Title = CodeMapper.ToInvariantString(workbook.akzy);
                ShapeMap[workbook] = properties;
            }
        }
    }

    /// <summary>
    /// Adds a default only when no entry already has that extension, so the first content type
    /// registered for an extension wins.
    /// </summary>
    private void AddDefault(string extension, string contentType)
    {
        if (!ContainsDefault(extension))
        {
            RecordEntry3 item = new RecordEntry3
            {
                kii = true,
                kij = extension,
                kil = contentType
            };
            Relations.Add(item);
        }
    }

    /// <summary>
    /// Compares kij on every entry in Relations; overrides built by AddExternalRelation never set
    /// kij, but entries copied from the source may have it set.
    /// </summary>
    private bool ContainsDefault(string extension)
    {
        for (int num = 0; num < Relations.Count; num++)
        {
            RecordEntry3 entry = (RecordEntry3)Relations[num];
            if (entry.kij == extension)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Appends an override without checking for duplicates.
    /// </summary>
    internal void AddExternalRelation(string partName, string contentType)
    {
        RecordEntry3 item = new RecordEntry3
        {
            kii = false,
            kik = partName,
            kil = contentType
        };
        Relations.Add(item);
    }

    /// <summary>
    /// Adds default content types for the extensions of the pending targets and of every image name
    /// in IdMap and SheetIdMap.
    /// </summary>
    private void RegisterImageDefaults()
    {
        if ((IdMap != null && IdMap.Count != 0) || (SheetIdMap != null && SheetIdMap.Count != 0) || PendingTargets.Count != 0)
        {
            ArrayList arrayList = new ArrayList();
            arrayList.AddRange(PendingTargets);
            if (IdMap != null)
            {
                arrayList.AddRange(IdMap.Values);
            }
            if (SheetIdMap != null)
            {
                arrayList.AddRange(SheetIdMap.Values);
            }
            for (int i = 0; i < arrayList.Count; i++)
            {
                string text = (string)arrayList[i];
                AddPartFromPath(text);
            }
        }
    }

    /// <summary>
    /// Maps the extension, without its leading dot, to a content type only for jpeg, png, gif, tif
    /// and jpg; any other extension leaves text null, and nothing is added. If reading the
    /// extension throws, a fallback based on a substring search of the path may still set both
    /// values.
    /// </summary>
    internal void AddPartFromPath(string path)
    {
        string text = null;
        string text2 = null;
        try
        {
            text2 = Path.GetExtension(path);
            if (text2.Length >= 2)
            {
                text2 = text2.Substring(1);
                if (text2 == "jpeg")
                {
                    text = "" + text2;
                }
                else if (text2 == "png")
                {
                    text = "" + text2;
                }
                else if (text2 == "gif")
                {
                    text = "";
                }
                else if (text2 == "tif")
                {
                    text = "";
                }
                else if (text2 == "jpg")
                {
                    text = "" + text2;
                }
            }
        }
        catch
        {
            if (path.IndexOf("") != -1)
            {
                text2 = "";
                text = "" + text2;
            }
        }
        if (text != null)
        {
            AddDefault(text2, text);
        }
    }

    /// <summary>
    /// Order of writing: defaults, image defaults, fixed overrides, a main-part override chosen
    /// from UseEmbeddedParts and session, per-sheet overrides, BaseIndex numbered parts, and the
    /// style and aemm parts when present. After those come the sheet-name, chart and worksheet
    /// overrides, copied source entries and sheet-part defaults. Because the defaults come first,
    /// CopyExistingRelations skips source defaults for the same extensions.
    /// </summary>
    private void WritePrimaryContentTypes()
    {
        AddDefault("", "");
        AddDefault("", "");
        RegisterImageDefaults();
        AddExternalRelation("", "");
        AddExternalRelation("", "");
        if (UseEmbeddedParts)
        {
            // With embedded parts, the override depends on whether the session is MacroEnabled;
            // without them, it depends on whether the session is Template.
            if (session != Session.MacroEnabled)
            {
                AddExternalRelation("", "");
            }
            else
            {
                AddExternalRelation("", "");
            }
            if (WorkbookModel.aeng())
            {
                AddExternalRelation("", "");
            }
        }
        else if (session != Session.Template)
        {
            AddExternalRelation("", "");
        }
        else
        {
            AddExternalRelation("", "");
        }
        AddExternalRelation("", "");
        // Makes sure the shared default for sheets with aglw.khy or aglu.khy is added at most
        // once.
        bool flag = false;
        for (int i = 0; i < SheetEntries.Count; i++)
        {
            WorkbookContext3 entry = (WorkbookContext3)SheetEntries[i];
            if (entry.agli.GetVisibility() == ReadState.aawr)
            {
                string text = "</" + CodeMapper.ToInvariantString(entry.agll) + "";
                AddExternalRelation(text, "");
            }
            else if (entry.agli.GetVisibility() == ReadState.aaws)
            {
                string text2 = "</" + CodeMapper.ToInvariantString(entry.agll) + "";
                AddExternalRelation(text2, "");
            }
            // A non-empty aglo adds one more override for that sheet.
            if (entry.aglo != null && entry.aglo.Length > 0)
            {
                AddExternalRelation("" + entry.aglo, "");
            }
            if (!flag && (entry.aglw.khy != null || entry.aglu.khy != null))
            {
                AddDefault("", "");
                flag = true;
            }
            if (entry.aglv.agng != null)
            {
                string text3 = "<" + entry.aglv.agnh;
                AddExternalRelation(text3, "");
            }
        }
        // One override per index 1..BaseIndex; none when BaseIndex is 0 or less.
        for (int j = 1; j <= BaseIndex; j++)
        {
            string text4 = "" + CodeMapper.ToInvariantString(j) + "";
            AddExternalRelation(text4, "");
        }
        AddExternalRelation("", "");
        AddExternalRelation("", "");
        if (HasStyleRecords())
        {
            AddExternalRelation("", "");
        }
        if (WorkbookModel.aemm != null)
        {
            AddExternalRelation("", "");
        }
        AddSheetNameOverrides();
        AddChartOverrides();
        AddWorksheetOverrides();
        CopyExistingRelations();
        AddSheetPartDefaults();
    }

    /// <summary>
    /// Uses the same filter and numbering as BuildResultMap, so the Nth qualifying block's override
    /// name matches its relationship target.
    /// </summary>
    private void AddWorksheetOverrides()
    {
        string text = "";
        BlockList blocks = WorkbookModel.aemy().sro();
        int num = 0;
        for (int i = 0; i < blocks.Count; i++)
        {
            CellBlock3 block = blocks.aiuq(i);
            if (block.ancw() != BlockKind.aaze && block.ancw() != BlockKind.aayf && block.ancw() != BlockKind.aayl)
            {
                continue;
            }
            num++;
            text = "worksheet" + num + PartSuffix;
            if (IsPrimary)
            {
                AddExternalRelation(text, "");
            }
            else
            {
                AddExternalRelation(text, "");
            }
        }
    }

    /// <summary>
    /// For each content part in each sheet's aglx, an extension found in the lookup table gets a
    /// default once per extension. A part with a missing or unknown extension gets an override by
    /// name instead, unless agna.aiwr() is true.
    /// </summary>
    private void AddSheetPartDefaults()
    {
        for (int i = 0; i < SheetEntries.Count; i++)
        {
            WorkbookContext3 entry = (WorkbookContext3)SheetEntries[i];
            int count = entry.aglx.Count;
            for (int j = 0; j < count; j++)
            {
                ContentPart item = (ContentPart)entry.aglx[j];
                string extension = null;
                string contentType = null;
                if (item.agnd != null && item.agnd != "")
                {
                    extension = Path.GetExtension(item.agnd);
                    // GetExtension returns an empty string when there is no extension; the table
                    // lookup then fails and contentType stays null.
                    if (extension.Length > 0)
                    {
                        extension = extension.Substring(1);
                    }
                    if (extension != null)
                    {
                        // The table is static, built on first use and shared by all instances.
                        if (LookupTables.bazi == null)
                        {
                            LookupTables.bazi = new Dictionary<string, int>(10)
                            {
                                { "css", 0 },
                                { "rels", 1 },
                                { "png", 2 },
                                { "jpeg", 3 },
                                { "tif", 4 },
                                { "gif", 5 },
                                { "jpg", 6 },
                                { "bmp", 7 },
                                { "svg", 8 },
                                { "vml", 9 }
                            };
                        }
                        int value;
                        if (LookupTables.bazi.TryGetValue(extension, out value))
                        {
                            switch (value)
                            {
                                case 0:
                                case 1:
                                case 2:
                                case 3:
                                case 4:
                                case 5:
                                case 6:
                                case 7:
                                case 8:
                                case 9:
                                    contentType = "";
                                    break;
                            }
                        }
                    }
                }
                if (contentType == null)
                {
                    if (!item.agna.aiwr())
                    {
                        AddExternalRelation("" + item.agnd, "");
                    }
                }
                else if (!ContainsDefault(extension))
                {
                    AddDefault(extension, contentType);
                }
            }
        }
    }

    /// <summary>
    /// Adds three relationships when aenz() has entries or ExternalLinks already holds an entry
    /// whose aavt is sheetNames1.
    /// </summary>
    private void RegisterSheetNameParts()
    {
        bool num = ListContains(ExternalLinks, "sheetNames1");
        if ((WorkbookModel.aenz() != null && WorkbookModel.aenz().Count > 0) || num)
        {
            AddExternalLink("sheetNames1", "sheetNames1");
            AddExternalLink("sheetNames1", "sheetNames1");
            AddExternalLink("sheetNames1", "sheetNames1");
        }
    }

    /// <summary>
    /// Override counterpart of RegisterSheetNameParts; it checks ExternalLinks for an aavt of
    /// sheetNames2.
    /// </summary>
    private void AddSheetNameOverrides()
    {
        bool num = ListContains(ExternalLinks, "sheetNames2");
        if ((WorkbookModel.aenz() != null && WorkbookModel.aenz().Count > 0) || num)
        {
            AddExternalRelation("sheetNames2", "sheetNames2");
            AddExternalRelation("sheetNames2", "sheetNames2");
            AddExternalRelation("sheetNames2", "sheetNames2");
        }
    }

    /// <summary>
    /// For each ShapeMap entry, adds an override named from its Revision, plus a second override
    /// when the entry has akzu or aema.htc.owk is non-empty. It then adds one override per
    /// chart-data number in PageIndexes.
    /// </summary>
    private void AddChartOverrides()
    {
        if (ShapeMap != null && ShapeMap.Count > 0)
        {
            IDictionaryEnumerator dictionaryEnumerator = ShapeMap.GetEnumerator();
            while (dictionaryEnumerator.MoveNext())
            {
                DocumentProperties properties = (DocumentProperties)dictionaryEnumerator.Value;
                Workbook4 workbook = (Workbook4)dictionaryEnumerator.Key;
                string key = "chart" + properties.Revision + "";
                if (workbook.akzu != null || (WorkbookModel.aema != null && WorkbookModel.aema.htc.owk.Count > 0))
                {
                    string text = "chart" + properties.Revision + "";
                    AddExternalRelation(text, "");
                }
                AddExternalRelation(key, "");
            }
        }
        if (PageIndexes != null && PageIndexes.Count > 0)
        {
            IEnumerator enumerator2 = PageIndexes.Values.GetEnumerator();
            while (enumerator2.MoveNext())
            {
                int num = (int)enumerator2.Current;
                string key2 = "chart" + num + "";
                AddExternalRelation(key2, "");
            }
        }
    }

    /// <summary>
    /// Follows the primary writer but adds one more default and makes no session-based choice. It
    /// skips the aemm, sheet-name, chart and sheet-part-default steps.
    /// </summary>
    private void WriteSecondaryContentTypes()
    {
        AddDefault("", "");
        AddDefault("", "");
        AddDefault("", "");
        RegisterImageDefaults();
        AddExternalRelation("", "");
        AddExternalRelation("", "");
        if (UseEmbeddedParts && WorkbookModel.aeng())
        {
            AddExternalRelation("", "");
        }
        else
        {
            AddExternalRelation("", "");
        }
        AddExternalRelation("", "");
        bool flag = false;
        for (int i = 0; i < SheetEntries.Count; i++)
        {
            WorkbookContext3 entry = (WorkbookContext3)SheetEntries[i];
            if (entry.agli.GetVisibility() == ReadState.aawr)
            {
                string value = "" + CodeMapper.ToInvariantString(entry.agll) + "";
                AddExternalRelation(value, "");
            }
            else if (entry.agli.GetVisibility() == ReadState.aaws)
            {
                string value2 = "" + CodeMapper.ToInvariantString(entry.agll) + "";
                AddExternalRelation(value2, "");
            }
            if (entry.aglo != null && entry.aglo.Length > 0)
            {
                AddExternalRelation("" + entry.aglo, "");
            }
            if (!flag && (entry.aglw.khy != null || entry.aglu.khy != null))
            {
                AddDefault("", "");
                flag = true;
            }
            if (entry.aglv.agng != null)
            {
                string text = "" + entry.aglv.agnh;
                AddExternalRelation(text, "");
            }
        }
        for (int j = 1; j <= BaseIndex; j++)
        {
            string text2 = "" + CodeMapper.ToInvariantString(j) + "";
            AddExternalRelation(text2, "");
        }
        AddExternalRelation("", "");
        AddExternalRelation("", "");
        if (HasStyleRecords())
        {
            AddExternalRelation("", "");
        }
        AddWorksheetOverrides();
        CopyExistingRelations();
    }

    /// <summary>
    /// Searches the source entries in aema.hsu for one with a matching kij and a non-empty content
    /// type; returns false when aema is null.
    /// </summary>
    private bool HasThumbnail()
    {
        if (WorkbookModel.aema != null)
        {
            ArrayList hsu = WorkbookModel.aema.hsu;
            for (int i = 0; i < hsu.Count; i++)
            {
                RecordEntry3 entry = (RecordEntry3)hsu[i];
                if (entry.kij != null && entry.kij.ToLower() == "ThumbnailKey" && entry.kil != "")
                {
                    return true;
                }
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Copies source content-type entries into Relations, skipping defaults whose extension is
    /// already registered. When aemp().yvv() is true, every other entry is copied; otherwise only
    /// entries whose content type is null or outside the excluded values are copied.
    /// </summary>
    private void CopyExistingRelations()
    {
        if (WorkbookModel.aema == null)
        {
            return;
        }
        ArrayList hsu = WorkbookModel.aema.hsu;
        for (int i = 0; i < hsu.Count; i++)
        {
            RecordEntry3 entry = (RecordEntry3)hsu[i];
            if (entry.kii && ContainsDefault(entry.kij))
            {
                continue;
            }
            if (WorkbookModel.aemp().yvv())
            {
                Relations.Add(entry);
                continue;
            }
            string kil = entry.kil;
            if (kil == null || (kil != "" && kil != "" && kil != ""))
            {
                Relations.Add(entry);
            }
        }
    }

    /// <summary>
    /// For each cache-file entry that passes the filter, moves the current id from aavs to aavr and
    /// registers the entry again, storing the new id in aavs, so each entry carries both its old
    /// and its new id.
    /// </summary>
    private void RefreshCacheFiles()
    {
        if (WorkbookModel.aema != null)
        {
            ArrayList owj = WorkbookModel.aema.htc.owj;
            for (int i = 0; i < owj.Count; i++)
            {
                CacheFileInfo info = (CacheFileInfo)owj[i];
                string aavt = info.aavt;
                if (WorkbookModel.aemp().yvv() || aavt == null || (aavt != "" && aavt != ""))
                {
                    info.aavr = info.aavs;
                    info.aavs = AddExternalLink(info.aavt, info.aavu);
                }
            }
        }
    }

    /// <summary>
    /// Gives each image from IndexSet.fks that has apee() a fresh number and key, stored under its
    /// 1-based index; images without apee are left out, so the keys can have gaps. It then adds
    /// each locked picture's source link, keyed by itself, unless that key already exists.
    /// </summary>
    private void BuildImageMap()
    {
        IdMap.Clear();
        IndexSet indexSet = new IndexSet();
        indexSet.fks(WorkbookModel.aemy());
        int count = indexSet.Count;
        IdMap = new Hashtable();
        for (int i = 0; i < count; i++)
        {
            ColumnSet column = indexSet.fks(i);
            if (column.apee() != null)
            {
                int num = NextFreeId();
                string text = CodeMapper.BuildImageKey("image", num, column.apef());
                IdMap.Add(i + 1, text);
            }
        }
        for (int j = 0; j < WorkbookModel.aemy().Count; j++)
        {
            WorksheetRecord sheet = WorkbookModel.aemy().sru(j);
            RowSet validations = sheet.GetValidations();
            for (int k = 0; k < validations.Count; k++)
            {
                PictureData picture = validations.avmt(k);
                if (picture.IsLocked() && !IdMap.ContainsKey(picture.SourceLink()))
                {
                    IdMap.Add(picture.SourceLink(), picture.SourceLink());
                }
            }
        }
    }

    /// <summary>
    /// Runs after BuildImageMap and draws from the same NextFreeId, so its numbers never repeat
    /// those in IdMap.
    /// </summary>
    private void BuildSheetImageMap()
    {
        SheetIdMap = null;
        IndexSet indexSet = new IndexSet();
        indexSet.fkt(WorkbookModel.aemy());
        int count = indexSet.Count;
        if (count == 0)
        {
            return;
        }
        SheetIdMap = new Hashtable(count);
        for (int i = 0; i < count; i++)
        {
            ColumnSet column = indexSet.fks(i);
            if (column.apee() != null)
            {
                int num = NextFreeId();
                string text = CodeMapper.BuildImageKey("empty", num, column.apef());
                SheetIdMap.Add(i + 1, text);
            }
        }
    }

    internal bool HasStyleRecords()
    {
        if (WorkbookModel.aemy().stk().lxt() > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Casts each element to CacheFileInfo and compares aavt with the target; false for a null or
    /// empty list.
    /// </summary>
    internal bool ListContains(ArrayList list, string target)
    {
        if (list != null && list.Count != 0)
        {
            IEnumerator enumerator = list.GetEnumerator();
            while (enumerator.MoveNext())
            {
                CacheFileInfo info = (CacheFileInfo)enumerator.Current;
                if (info.aavt.Equals(target))
                {
                    return true;
                }
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// The id is the list count plus one, appended to a prefix. Example: with four links already
    /// registered, the new link gets number 5.
    /// </summary>
    private string AddExternalLink(string type, string target)
    {
        string text = "" + (ExternalLinks.Count + 1);
        CacheFileInfo value = new CacheFileInfo(text, type, target, null);
        ExternalLinks.Add(value);
        return text;
    }

    /// <summary>
    /// Returns false unless there are at least two blocks; then returns true if any block with
    /// non-blank andg() text has kind aaze, aayf or aayl. Example: a single qualifying block still
    /// returns false.
    /// </summary>
    internal bool HasRenderableItems()
    {
        BlockList blocks = WorkbookModel.aemy().sro();
        if (blocks == null || blocks.Count <= 1)
        {
            return false;
        }
        for (int num = 0; num < blocks.Count; num++)
        {
            CellBlock3 block = blocks.aiuq(num);
            string text = block.andg();
            if (text == null || text.Trim().Length == 0)
            {
                continue;
            }
            if (block.ancw() == BlockKind.aaze || block.ancw() == BlockKind.aayf || block.ancw() == BlockKind.aayl)
            {
                return true;
            }
        }
        return false;
    }
}
