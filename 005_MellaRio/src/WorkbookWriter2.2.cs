/*
 * Plans the package layout for writing a workbook: the constructor runs Build, which walks the
 * context's sheets, images, bindings, links and folders and gives each output part an id and a
 * target before anything is written. Two lists are shared by every step. In externalLinks, AddPart
 * appends a PartInfo whose id is its 1-based position. In contentTypeEntries, AddDefaultEntry adds
 * entries keyed by extension and AddRelationEntry adds entries keyed by part name. Private
 * counters hand out drawing, image, chart, table and relation numbers, while NextSheetId skips
 * numbers already used by existing folders. The call order in Build matters, since each id depends
 * on how many parts were added before it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class WorkbookWriter2 {
    /// <summary>
    /// Source of everything Build reads: the sheet collection through afos(), the loaded package
    /// data through afnv (which may be null), and the flags afoz(), afpu() and afok().
    /// </summary>
    internal WorkbookContext3 context;

    internal CodeLengthTable codeLengths;

    /// <summary>
    /// One PackageWriter2 per sheet accepted by CreateSheetWriters, in sheet order. Both
    /// content-type builders and WriteSheetRelationships iterate it, so it must be filled before
    /// they run.
    /// </summary>
    internal ArrayList sheetWriters;

    internal SheetSerializer serializer;

    /// <summary>
    /// Ordered PartInfo list filled only through AddPart. Each part's id is its position plus one,
    /// so removing or reordering entries would change or duplicate ids handed out earlier.
    /// </summary>
    internal ArrayList externalLinks;

    /// <summary>
    /// Maps image keys to file names. Keys are either 1-based record positions (int) from
    /// CollectPictureNames' first pass or picture descriptions (string) from its second pass; the
    /// values feed AddImageContentTypes.
    /// </summary>
    internal Hashtable stringIndex = new Hashtable();

    /// <summary>
    /// Maps 1-based record positions to generated image file names. It stays null when
    /// CollectIndexedImages finds no records, and is empty but not null when records exist and all
    /// are skipped.
    /// </summary>
    internal Hashtable indexedKeys;

    /// <summary>
    /// BindingContext to CellLink map built by CreateBindingLinks. It stays null when the context
    /// has no bindings, so readers check for null first.
    /// </summary>
    internal Hashtable bindingLinks;

    /// <summary>
    /// CellRecord14 to sequential number, numbered from one past the highest imageN.png already in
    /// the archive.
    /// </summary>
    internal Hashtable partIndices;

    /// <summary>
    /// Added to every NextImageId result. The content-type builders also emit one override for each
    /// number from 1 to this value.
    /// </summary>
    internal int imageOffset;

    internal bool writeDefaults = true;

    /// <summary>
    /// Lowest candidate NextSheetId will try next; together with usedPartNumbers it keeps generated
    /// numbers clear of numbers already taken.
    /// </summary>
    private int nextSheetNumber = 1;

    /// <summary>
    /// Boxed ints parsed from existing folder paths by CollectUsedPartNumbers; ArrayList.Contains
    /// compares them by value.
    /// </summary>
    private ArrayList usedPartNumbers = new ArrayList();

    internal RecordCollection4 archive;

    internal ArrayList extraImageNames = new ArrayList();

    internal ArrayList contentTypeEntries = new ArrayList();

    /// <summary>
    /// Appended to generated worksheet, binding and extension part targets.
    /// </summary>
    internal string suffix = "-";

    internal bool extendedMode = true;

    /// <summary>
    /// The five counters below start at 1 and follow a return-then-increment pattern, so the first
    /// id of each kind is 1.
    /// </summary>
    private int relationCounter = 1;

    private int drawingCounter = 1;

    private int chartCounter = 1;

    private int imageCounter = 1;

    private int tableCounter = 1;

    internal int sheetOffset;

    /// <summary>
    /// Only the second constructor sets this; the first leaves the enum's default value, which
    /// matches neither of the special cases 8 or 9 checked in AddExtendedContentTypes.
    /// </summary>
    private BlockKind3 blockKind;

    /// <summary>
    /// Maps each qualifying FilePath entry to the part id AssignSheetNames gave it.
    /// </summary>
    internal Hashtable sheetNames = new Hashtable();

    internal int firstIndex = 1;

    /// <summary>
    /// Set during Build by HasMacroEntry from the loaded content-type entries.
    /// </summary>
    internal bool hasMacros;

    /// <summary>
    /// Every field Build reads (archive, writeDefaults, extendedMode) must be assigned before Build
    /// runs, because all planning happens eagerly inside the constructor.
    /// </summary>
    internal WorkbookWriter2(WorkbookContext3 context, RecordCollection4 archive, bool writeDefaults, bool extendedMode)
    {
        this.context = context;
        this.archive = archive;
        this.writeDefaults = writeDefaults;
        suffix = (extendedMode ? "-" : "-");
        this.extendedMode = extendedMode;
        Build();
    }

    /// <summary>
    /// This overload leaves extendedMode at its initializer (true) and suffix at "-", so Build
    /// takes the extended path; blockKind then chooses between override variants in
    /// AddExtendedContentTypes.
    /// </summary>
    internal WorkbookWriter2(WorkbookContext3 context, RecordCollection4 archive, bool writeDefaults, BlockKind3 blockKind)
    {
        this.context = context;
        this.archive = archive;
        this.writeDefaults = writeDefaults;
        this.blockKind = blockKind;
        Build();
    }

    /// <summary>
    /// Numbering continues across sheets and only kind-1 sheets with a non-empty lmn take part.
    /// Example: if the archive's highest is image3.png, numbering starts at 4; a sheet with two
    /// records gets 4 and 5, and the next qualifying sheet's single record gets 6.
    /// </summary>
    private void BuildPartIndices()
    {
        CellRecord14 record;
        Worksheet2 sheet;
        BookContext records;
        int index;
        partIndices = new Hashtable();
        int nextIndex = FindNextImageNumber();
        for (int i = 0; i < context.afos().Count; ++i)
        {
            sheet = context.afos().tdj(i);
            records = sheet.lmn;
            if (sheet.lon() == (SheetKind2)1 && records != null && records.Count > 0)
            {
                for (index = 0; index < records.Count; index++)
                {
                    record = records.tlb(index);
                    partIndices[record] = nextIndex;
                    nextIndex++;
                }
            }
        }

    }

    /// <summary>
    /// Returns one more than the largest trailing number among archive entries named image*.png,
    /// skipping entries for which gug() is true. It returns 1 when there is no archive or no match.
    /// Example: image2.png and image7.png give 8.
    /// </summary>
    private int FindNextImageNumber()
    {
        ArchiveEntry entry;
        string fileName;
        int dotIndex;
        int next = 1;
        if (archive == null)
        {
            return 1;
        }

        next = 1;
        foreach (ArchiveEntry item in archive)
        {
            entry = item;
            if (entry.gug())
            {
                continue;
            }

            fileName = Path.GetFileName(entry.gtp());
            if (!fileName.StartsWith("image") || !fileName.EndsWith(".png"))
            {
                continue;
            }

            // The extension is cut off first so ParseTrailingNumber sees the digits right before
            // ".png".
            dotIndex = fileName.LastIndexOf('.');
            fileName = fileName.Substring(0, dotIndex);
            int number = CodeTranslator.ParseTrailingNumber(fileName);
            // A number below the current best is ignored, so the result only grows and the
            // archive's iteration order does not matter.
            if (next <= number)
            {
                next = number + 1;
            }
        }

        return next;
    }

    internal int NextRelationId()
    {
        int current;
        // Post-increment: the caller gets the current value and the counter moves on by one.
        relationCounter = (current = relationCounter) + 1;
        return current;
    }

    internal int NextDrawingId()
    {
        int current;
        drawingCounter = (current = drawingCounter) + 1;
        return current;
    }

    internal int NextImageId()
    {
        int current;
        imageCounter = (current = imageCounter) + 1;
        // Example: with imageOffset 3, the first call returns 4 and the second returns 5.
        return imageOffset + current;
    }

    /// <summary>
    /// Returns the lowest number at or above nextSheetNumber that is not in usedPartNumbers, then
    /// moves past it. Example: used {1,2} and nextSheetNumber 1 try 1 and 2, return 3, and leave
    /// nextSheetNumber at 4.
    /// </summary>
    internal int NextSheetId()
    {
        int next;
        int candidate = nextSheetNumber;
        while (true)
        {
            if (!usedPartNumbers.Contains(candidate))
            {
                break;
            }

            nextSheetNumber = next = nextSheetNumber + 1;
            candidate = next;
        }

        nextSheetNumber++;
        return candidate;
    }

    internal int NextTableId()
    {
        int current;
        tableCounter = (current = tableCounter) + 1;
        return current;
    }

    internal int NextChartId()
    {
        int current;
        chartCounter = (current = chartCounter) + 1;
        return current;
    }

    /// <summary>
    /// Kind-1 sheets always get a writer. Kind-2 sheets get one only when AllOperatorsSimple
    /// accepts lpe().amnw(0) or lnd is set. position counts across both kinds, while each kind has
    /// its own file number. Example: kinds 1, 2, 1 give positions 1, 2, 3 and numbers 1, 1, 2.
    /// </summary>
    private void CreateSheetWriters()
    {
        int position = 1;
        int primaryNumber = 1;
        int secondaryNumber = 1;
        for (int i = 0; i < context.afos().Count; i++)
        {
            Worksheet2 sheet = context.afos().tdj(i);
            if (sheet.lon() == (SheetKind2)1)
            {
                PackageWriter2 writer = new PackageWriter2(this, sheet, position, primaryNumber);
                sheetWriters.Add(writer);
                string target = "worksheets/sheet" + CodeTranslator.anil(primaryNumber) + suffix;
                // DefaultName holds the part id returned by AddPart, not the target path.
                writer.DefaultName = AddPart("", target);
                position++;
                primaryNumber++;
            }
            else if (sheet.lon() == (SheetKind2)2 && (CodeTranslator.AllOperatorsSimple(sheet.lpe().amnw(0)) || sheet.lnd != null))
            {
                PackageWriter2 writer = new PackageWriter2(this, sheet, position, secondaryNumber);
                sheetWriters.Add(writer);
                string target = "worksheets/sheet" + secondaryNumber + suffix;
                writer.DefaultName = AddPart("", target);
                position++;
                secondaryNumber++;
            }
        }
    }

    /// <summary>
    /// Only entries whose Mode is 0, 3 or 4 are counted, so skipped entries leave no gap in the
    /// sheet numbers. Hashtable.Add throws if the same entry object appears twice.
    /// </summary>
    private void AssignSheetNames()
    {
        FilePath entry;
        EntryCollection3 entries = context.afos().tel();
        int count = 0;
        sheetNames = new Hashtable();
        for (int i = 0; i < entries.Count; i++)
        {
            entry = entries.GetEntry(i);
            if (entry.Mode() != (ValueKind6)3 && entry.Mode() != 0 && entry.Mode() != (ValueKind6)4)
            {
                continue;
            }

            count++;
            string target = AddPart("", "worksheets/sheet" + count + suffix);
            sheetNames.Add(entry, target);
        }
    }

    /// <summary>
    /// Runs only in extended mode and gives each loaded link a fresh part id in asdf, keeping asde
    /// as the target.
    /// </summary>
    private void RegisterLinks()
    {
        if (context.afnv == null)
        {
            return;
        }

        ArrayList links = context.afnv.hvy.pgs;
        for (int i = 0; i < links.Count; i++)
        {
            CellLink link = (CellLink)links[i];
            link.asdf = AddPart("", link.asde);
        }
    }

    /// <summary>
    /// Order matters here. CollectUsedPartNumbers must run before the two image collectors because
    /// they draw numbers from NextSheetId. CreateBindingLinks must precede RegisterBindings. Every
    /// AddPart call fixes ids by position, so moving a step renumbers all later parts.
    /// </summary>
    private void Build()
    {
        codeLengths = new CodeLengthTable(context);
        serializer = SheetSerializer.ysv(this);
        context.afos().tdm();
        sheetWriters = new ArrayList();
        externalLinks = new ArrayList();
        hasMacros = HasMacroEntry();
        CollectUsedPartNumbers();
        CollectPictureNames();
        CollectIndexedImages();
        CreateBindingLinks();
        BuildPartIndices();
        CreateSheetWriters();
        if (extendedMode)
        {
            RegisterLinks();
        }

        RegisterBindings();
        if (writeDefaults && context.afoz())
        {
            AddPart("", "");
        }

        AddPart("", "" + suffix);
        AddPart("", "" + suffix);
        AddPart("", "");
        AddThemeParts();
        AssignSheetNames();
        if (context.afoh != null)
        {
            AddPart("", "");
        }

        if (context.afos().tey() != null && context.afos().tey().Count > 0)
        {
            AddPart("", "");
        }

        // Both branches run RenameParts, AssignFolderTargets and WriteSheetRelationships in the
        // same order; they differ only in the content-type builder. Because AssignFolderTargets
        // runs after the builder, its entries follow the builder's in contentTypeEntries.
        if (extendedMode)
        {
            RenameParts();
            AddExtendedContentTypes();
            AssignFolderTargets();
            WriteSheetRelationships();
        }
        else
        {
            RenameParts();
            AddContentTypes();
            AssignFolderTargets();
            WriteSheetRelationships();
        }

    }

    /// <summary>
    /// Called last in Build, after every AddPart call and folder target assignment, and visits
    /// writers in creation order.
    /// </summary>
    private void WriteSheetRelationships()
    {
        for (int i = 0; i < sheetWriters.Count; i++)
        {
            PackageWriter2 writer = (PackageWriter2)sheetWriters[i];
            writer.WriteRelationships();
        }

    }

    /// <summary>
    /// Reads the archive entry at folder.apre and checks whether its root element's local name is
    /// "chartspace", compared case-sensitively. This needs a non-null archive whenever a folder
    /// reaches this check.
    /// </summary>
    private bool IsChartSpace(Folder folder)
    {
        ArchiveEntry entry = archive.gok(folder.apre);
        Stream stream = archive.goa(entry);
        XmlDocument document = XmlHelper2.bayy(stream);
        stream.Close();
        return document.DocumentElement.LocalName == "chartspace";
    }

    /// <summary>
    /// Records the numeric part of existing folder paths so NextSheetId can skip them. Paths that
    /// do not parse as an int are ignored by the empty catch.
    /// </summary>
    private void CollectUsedPartNumbers()
    {
        if (context.afnv == null || context.afnv.hwa.Count == 0)
        {
            return;
        }

        ArrayList folders = context.afnv.hwa;
        for (int i = 0; i < folders.Count; i++)
        {
            Folder folder = (Folder)folders[i];
            if (!folder.aprd.Equals(""))
            {
                continue;
            }

            string path = folder.apre;
            int slashIndex = path.LastIndexOf('/');
            int dotIndex = path.LastIndexOf('.');
            string number;
            // Starting six characters after the last slash skips the slash plus a five-character
            // name. Example: "x/sheet12.xml" has the slash at 1 and the dot at 9, so Substring(7,
            // 2) gives "12". Without a dot after the slash, the rest of the path is taken.
            if (slashIndex < dotIndex)
            {
                number = path.Substring(slashIndex + 6, dotIndex - slashIndex - 6);
            }
            else
            {
                number = path.Substring(slashIndex + 6);
            }

            try
            {
                usedPartNumbers.Add(int.Parse(number));
            }
            catch
            {
            }
        }

    }

    /// <summary>
    /// Sets aprf on every loaded folder. The first category gets a drawing number and an override
    /// whose content type depends on IsChartSpace, the second gets an image number (offset by
    /// imageOffset) and an override, and the rest reuse apre unchanged.
    /// </summary>
    private void AssignFolderTargets()
    {
        if (context.afnv == null || context.afnv.hwa.Count == 0)
        {
            return;
        }

        ArrayList folders = context.afnv.hwa;
        for (int i = 0; i < folders.Count; i++)
        {
            Folder folder = (Folder)folders[i];
            if (folder.aprd.Equals(""))
            {
                int drawingId = NextDrawingId();
                folder.aprf = "" + drawingId + "";
                if (IsChartSpace(folder))
                {
                    AddRelationEntry("" + folder.aprf, "");
                }
                else
                {
                    AddRelationEntry("" + folder.aprf, "");
                }
            }
            else if (folder.aprd.Equals(""))
            {
                int imageId = NextImageId();
                folder.aprf = "" + imageId + "";
                AddRelationEntry("" + folder.aprf, "");
            }
            else if (folder.aprd.Equals(""))
            {
                folder.aprf = folder.apre;
            }
            else
            {
                folder.aprf = folder.apre;
            }
        }

    }

    /// <summary>
    /// Bindings with amfa set get no part. For the others, a target is built either from the link
    /// number or from the text in amfb before "VMLDrawing". If amfb lacks that marker, the target
    /// stays null and AddPart still registers it. Hashtable enumeration order is unspecified, so
    /// these ids do not follow binding order.
    /// </summary>
    private void RegisterBindings()
    {
        if (bindingLinks == null || bindingLinks.Count == 0)
        {
            return;
        }

        IDictionaryEnumerator enumerator = bindingLinks.GetEnumerator();
        while (enumerator.MoveNext())
        {
            CellLink link = (CellLink)enumerator.Value;
            BindingContext binding = (BindingContext)enumerator.Key;
            if (binding.amfa)
            {
                continue;
            }

            string target = null;
            if (binding.amfb == null)
            {
                target = "VMLDrawing" + link.asdh + suffix;
            }
            else
            {
                // Example: amfb "abcVMLDrawing2.vml" finds the marker at 3, so the prefix is "abc"
                // plus the suffix and the target becomes "VMLDrawing" followed by that prefix.
                int index = binding.amfb.IndexOf("VMLDrawing");
                if (index != -1)
                {
                    string prefix = binding.amfb.Substring(0, index) + suffix;
                    target = "VMLDrawing" + prefix;
                }
            }

            link.asdf = AddPart("", target);
        }

    }

    /// <summary>
    /// Each binding's link starts with number i+1. When amfb names a file, the trailing number of
    /// that name (without extension) replaces it. Example: "vmlDrawing4.vml" becomes "vmlDrawing4",
    /// so the number becomes 4 even at position 1.
    /// </summary>
    private void CreateBindingLinks()
    {
        int firstNumber = 1;
        PartNameResolver bindings = context.afos().tfs();
        int count = bindings.Count;
        if (count != 0)
        {
            bindingLinks = new Hashtable(count);
            for (int i = 0; i < count; i++)
            {
                BindingContext binding = bindings.adme(i);
                int number = firstNumber + i;
                CellLink link = new CellLink();
                link.asdg = binding.amfb;
                link.asdh = number;
                if (link.asdg != null)
                {
                    int dotIndex = link.asdg.LastIndexOf('.');
                    string name = link.asdg.Substring(0, dotIndex);
                    int parsed = CodeTranslator.ParseTrailingNumber(name);
                    if (parsed != number)
                    {
                        number = parsed;
                    }

                    link.asdh = number;
                }

                link.asdd = CodeTranslator.anil(binding.amen);
                bindingLinks[binding] = link;
            }
        }

    }

    /// <summary>
    /// Returns the value of the last link whose asdd anin accepts, not the largest; links that fail
    /// to parse are skipped. It returns 0 with no links or no package data.
    /// </summary>
    private int GetLastLinkNumber()
    {
        int last = 0;
        if (context.afnv != null)
        {
            if (context.afnv.hvy.pgs.Count != 0)
            {
                ArrayList links = context.afnv.hvy.pgs;
                for (int i = 0; i < links.Count; i++)
                {
                    CellLink link = (CellLink)links[i];
                    if (link.asdd == null)
                    {
                        continue;
                    }

                    try
                    {
                        int number = CodeTranslator.anin(link.asdd);
                        last = number;
                    }
                    catch
                    {
                    }
                }

                return last;
            }

            return 0;
        }

        return 0;
    }

    /// <summary>
    /// Returns the trailing number of the last link's asde file name (extension removed), or 1 when
    /// there are no links.
    /// </summary>
    private int GetLastLinkFileNumber()
    {
        int last = 1;
        if (context.afnv != null)
        {
            if (context.afnv.hvy.pgs.Count != 0)
            {
                ArrayList links = context.afnv.hvy.pgs;
                for (int i = 0; i < links.Count; i++)
                {
                    CellLink link = (CellLink)links[i];
                    string name = link.asde;
                    int dotIndex = name.LastIndexOf('.');
                    name = name.Substring(0, dotIndex);
                    int number = CodeTranslator.ParseTrailingNumber(name);
                    last = number;
                }

                return last;
            }

            return 1;
        }

        return 1;
    }

    /// <summary>
    /// Entries created here have kre set and are keyed by extension. A second call with an
    /// extension already present is ignored, so the first content type registered for an extension
    /// wins.
    /// </summary>
    private void AddDefaultEntry(string extension, string contentType)
    {
        if (HasDefaultEntry(extension))
        {
            return;
        }

        CustomProperty entry = new CustomProperty();
        entry.kre = true;
        entry.krf = extension;
        entry.krh = contentType;
        contentTypeEntries.Add(entry);
    }

    /// <summary>
    /// Linear scan over every entry in contentTypeEntries, comparing krf with the requested
    /// extension.
    /// </summary>
    private bool HasDefaultEntry(string extension)
    {
        for (int i = 0; i < contentTypeEntries.Count; i++)
        {
            CustomProperty entry = (CustomProperty)contentTypeEntries[i];
            if (entry.krf == extension)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Entries created here have kre cleared and are keyed by part name. Unlike AddDefaultEntry
    /// there is no duplicate check, so repeated calls add repeated entries.
    /// </summary>
    internal void AddRelationEntry(string partName, string contentType)
    {
        CustomProperty entry = new CustomProperty();
        entry.kre = false;
        entry.krg = partName;
        entry.krh = contentType;
        contentTypeEntries.Add(entry);
    }

    /// <summary>
    /// Returns early only when all three sources are empty. Names are taken from extraImageNames
    /// first, then stringIndex values, then indexedKeys values, so an earlier source wins if the
    /// same extension maps twice.
    /// </summary>
    private void AddImageContentTypes()
    {
        if ((stringIndex == null || stringIndex.Count == 0) && (indexedKeys == null || indexedKeys.Count == 0) && extraImageNames.Count == 0)
        {
            return;
        }

        ArrayList names = new ArrayList();
        names.AddRange(extraImageNames);
        if (stringIndex != null)
        {
            names.AddRange(stringIndex.Values);
        }

        if (indexedKeys != null)
        {
            names.AddRange(indexedKeys.Values);
        }

        for (int i = 0; i < names.Count; i++)
        {
            string name = (string)names[i];
            AddImageContentType(name);
        }

    }

    /// <summary>
    /// Registers a default entry only for the extensions checked below. The comparisons are
    /// case-sensitive, so "pic.JPG" yields nothing. "a.jpeg" and "b.jpg" both get image/jpeg but as
    /// separate entries, because entries are keyed by extension.
    /// </summary>
    internal void AddImageContentType(string fileName)
    {
        string contentType = null;
        string extension = null;
        try
        {
            extension = Path.GetExtension(fileName);
            // An empty extension or a bare "." is shorter than two characters, so names without a
            // real extension are ignored.
            if (extension.Length < 2)
            {
                return;
            }

            extension = extension.Substring(1);
            if (extension == "png")
            {
                contentType = "image/" + extension;
            }
            else if (extension == "gif")
            {
                contentType = "image/" + extension;
            }
            else if (extension == "jpeg")
            {
                contentType = "image/jpeg";
            }
            else if (extension == "jpg")
            {
                contentType = "image/jpeg";
            }
            else if (extension == "")
            {
                contentType = "image/" + extension;
            }
        }
        catch
        {
            if (fileName.IndexOf("image/jpg") != -1)
            {
                extension = "jpg";
                contentType = "image/jpg" + extension;
            }
        }

        if (contentType == null)
        {
            return;
        }

        AddDefaultEntry(extension, contentType);
    }

    /// <summary>
    /// Builds the extended-mode list in a fixed order: fixed defaults, image types, workbook-level
    /// overrides (chosen by writeDefaults, afoz() and blockKind), per-sheet overrides, image
    /// overrides 1 to imageOffset, tables, theme, bindings, sheets, copied entries and finally
    /// embedded-file types.
    /// </summary>
    private void AddExtendedContentTypes()
    {
        AddDefaultEntry("", "");
        AddDefaultEntry("", "");
        AddImageContentTypes();
        AddRelationEntry("", "");
        AddRelationEntry("", "");
        if (writeDefaults)
        {
            if (blockKind == (BlockKind3)9)
            {
                AddRelationEntry("", "");
            }
            else
            {
                AddRelationEntry("", "");
            }

            if (context.afoz())
            {
                AddRelationEntry("", "");
            }
        }
        else if (blockKind == (BlockKind3)8)
        {
            AddRelationEntry("", "");
        }
        else
        {
            AddRelationEntry("", "");
        }

        AddRelationEntry("", "");
        // The flag ensures the relationships default is requested at most once, from the first
        // writer that has external or local relationships.
        bool relationsAdded = false;
        for (int i = 0; i < sheetWriters.Count; i++)
        {
            PackageWriter2 writer = (PackageWriter2)sheetWriters[i];
            if (writer.Workbook.lon() == (SheetKind2)1)
            {
                string partName = "" + CodeTranslator.anil(writer.RowCount) + "";
                AddRelationEntry(partName, "");
            }
            else if (writer.Workbook.lon() == (SheetKind2)2)
            {
                string partName = "" + CodeTranslator.anil(writer.RowCount) + "";
                AddRelationEntry(partName, "");
            }

            if (writer.FormulaText != null && writer.FormulaText.Length > 0)
            {
                AddRelationEntry("" + writer.FormulaText, "");
            }

            if (!relationsAdded && (writer.ExternalRelationships.kqu != null || writer.LocalRelationships.kqu != null))
            {
                AddDefaultEntry("", "");
                relationsAdded = true;
            }

            if (writer.CustomXml.ahpa != null)
            {
                string partName = "" + writer.CustomXml.ahpb;
                AddRelationEntry(partName, "");
            }
        }

        for (int number = 1; number <= imageOffset; number++)
        {
            string partName = "" + CodeTranslator.anil(number) + "";
            AddRelationEntry(partName, "");
        }

        AddRelationEntry("", "");
        AddRelationEntry("", "");
        if (HasTables())
        {
            AddRelationEntry("", "");
        }

        if (context.afoh != null)
        {
            AddRelationEntry("", "");
        }

        AddThemeOverrides();
        AddBindingOverrides();
        AddSheetOverrides();
        CopyExistingDefaults();
        AddEmbeddedFileTypes();
    }

    /// <summary>
    /// Uses the same Mode filter and counting as AssignSheetNames, so the nth qualifying entry here
    /// matches the nth target registered there.
    /// </summary>
    private void AddSheetOverrides()
    {
        EntryCollection3 entries = context.afos().tel();
        int count = 0;
        for (int i = 0; i < entries.Count; i++)
        {
            FilePath entry = entries.GetEntry(i);
            if (entry.Mode() != (ValueKind6)3 && entry.Mode() != 0 && entry.Mode() != (ValueKind6)4)
            {
                continue;
            }

            count++;
            string partName = "StandardsExtensions/" + count + suffix;
            if (!extendedMode)
            {
                AddRelationEntry(partName, "");
            }
            else
            {
                AddRelationEntry(partName, "");
            }
        }

    }

    /// <summary>
    /// For each file entry of each writer, a Subject whose extension is in the lookup table gets a
    /// default entry; any other Subject gets a part-name override unless ahou.akaw() is true.
    /// Lookup is case-sensitive because the dictionary uses the default comparer, so "x.PNG" falls
    /// to the override branch.
    /// </summary>
    private void AddEmbeddedFileTypes()
    {
        ArrayList writers = sheetWriters;
        int writerCount = writers.Count;
        for (int i = 0; i < writerCount; i++)
        {
            PackageWriter2 writer = (PackageWriter2)writers[i];
            int entryCount = writer.FileEntries.Count;
            for (int j = 0; j < entryCount; j++)
            {
                DocumentProperties2 properties = (DocumentProperties2)writer.FileEntries[j];
                string extension = null;
                string contentType = null;
                if (properties.Subject != null && properties.Subject != "")
                {
                    extension = Path.GetExtension(properties.Subject);
                    if (extension.Length > 0)
                    {
                        extension = extension.Substring(1);
                    }

                    if (extension != null)
                    {
                        // The table is built on first use and kept in the static LookupTables.bckn
                        // for later calls.
                        if (LookupTables.bckn == null)
                        {
                            Dictionary<string, int> kinds = new Dictionary<string, int>(10);
                            kinds.Add("bin", 0);
                            kinds.Add("bmp", 1);
                            kinds.Add("emf", 2);
                            kinds.Add("gif", 3);
                            kinds.Add("jpeg", 4);
                            kinds.Add("jpg", 5);
                            kinds.Add("png", 6);
                            kinds.Add("tiff", 7);
                            kinds.Add("wdp", 8);
                            kinds.Add("wmf", 9);
                            LookupTables.bckn = kinds;
                        }

                        int kind;
                        if (LookupTables.bckn.TryGetValue(extension, out kind))
                        {
                            switch (kind)
                            {
                                case 0:
                                    contentType = "image/x";
                                    break;
                                case 1:
                                    contentType = "image/x";
                                    break;
                                case 2:
                                    contentType = "image/x";
                                    break;
                                case 3:
                                    contentType = "image/x";
                                    break;
                                case 4:
                                    contentType = "image/x";
                                    break;
                                case 5:
                                    contentType = "image/x";
                                    break;
                                case 6:
                                    contentType = "image/x";
                                    break;
                                case 7:
                                    contentType = "image/x";
                                    break;
                                case 8:
                                    contentType = "image/x";
                                    break;
                                case 9:
                                    contentType = "image/x";
                                    break;
                            }
                        }
                    }
                }

                if (contentType != null)
                {
                    if (!HasDefaultEntry(extension))
                    {
                        AddDefaultEntry(extension, contentType);
                    }
                }
                else if (!properties.ahou.akaw())
                {
                    AddRelationEntry("" + properties.Subject, "");
                }
            }
        }

    }

    /// <summary>
    /// Adds the three theme parts when afpu() has items or externalLinks already holds a matching
    /// part; AddThemeOverrides tests the same condition so parts and overrides appear together.
    /// </summary>
    private void AddThemeParts()
    {
        bool hasTheme = ContainsEntry(externalLinks, "");
        if ((context.afpu() != null && context.afpu().Count > 0) || hasTheme)
        {
            AddPart("", "");
            AddPart("", "");
            AddPart("", "");
        }

    }

    private void AddThemeOverrides()
    {
        bool hasTheme = ContainsEntry(externalLinks, "");
        if ((context.afpu() != null && context.afpu().Count > 0) || hasTheme)
        {
            AddRelationEntry("", "");
            AddRelationEntry("", "");
            AddRelationEntry("", "");
        }

    }

    /// <summary>
    /// Each binding link gets one override, plus an extra one when the binding has amej or loaded
    /// links exist. One more override is added per partIndices value. Both loops walk Hashtables,
    /// so entry order is unspecified.
    /// </summary>
    private void AddBindingOverrides()
    {
        if (bindingLinks != null && bindingLinks.Count > 0)
        {
            IDictionaryEnumerator enumerator = bindingLinks.GetEnumerator();
            while (enumerator.MoveNext())
            {
                CellLink link = (CellLink)enumerator.Value;
                BindingContext binding = (BindingContext)enumerator.Key;
                string partName = "" + link.asdh + "";
                if (binding.amej != null || (context.afnv != null && context.afnv.hvy.pgs.Count > 0))
                {
                    string extraPartName = "" + link.asdh + "";
                    AddRelationEntry(extraPartName, "");
                }

                AddRelationEntry(partName, "");
            }
        }

        if (partIndices != null && partIndices.Count > 0)
        {
            IEnumerator values = partIndices.Values.GetEnumerator();
            while (values.MoveNext())
            {
                int index = (int)values.Current;
                string partName = "<a:clrMap bg1=\"lt1\" tx1=\"dk1\" bg2=\"lt2\" tx2=\"dk2\"" + index + "";
                AddRelationEntry(partName, "");
            }
        }

    }

    /// <summary>
    /// Non-extended counterpart of AddExtendedContentTypes. It has one extra fixed default, no
    /// blockKind choice, and no table, theme, binding or embedded-file overrides beyond those
    /// listed here.
    /// </summary>
    private void AddContentTypes()
    {
        AddDefaultEntry("", "");
        AddDefaultEntry("", "");
        AddDefaultEntry("", "");
        AddImageContentTypes();
        AddRelationEntry("", "");
        AddRelationEntry("", "");
        if (writeDefaults && context.afoz())
        {
            AddRelationEntry("", "");
        }
        else
        {
            AddRelationEntry("", "");
        }

        AddRelationEntry("", "");
        bool relationsAdded = false;
        for (int i = 0; i < sheetWriters.Count; i++)
        {
            PackageWriter2 writer = (PackageWriter2)sheetWriters[i];
            if (writer.Workbook.lon() == (SheetKind2)1)
            {
                string partName = "" + CodeTranslator.anil(writer.RowCount) + "";
                AddRelationEntry(partName, "");
            }
            else if (writer.Workbook.lon() == (SheetKind2)2)
            {
                string partName = "" + CodeTranslator.anil(writer.RowCount) + "";
                AddRelationEntry(partName, "");
            }

            if (writer.FormulaText != null && writer.FormulaText.Length > 0)
            {
                AddRelationEntry("" + writer.FormulaText, "");
            }

            if (!relationsAdded && (writer.ExternalRelationships.kqu != null || writer.LocalRelationships.kqu != null))
            {
                AddDefaultEntry("", "");
                relationsAdded = true;
            }

            if (writer.CustomXml.ahpa != null)
            {
                string partName = "" + writer.CustomXml.ahpb;
                AddRelationEntry(partName, "");
            }
        }

        for (int number = 1; number <= imageOffset; number++)
        {
            string partName = "" + CodeTranslator.anil(number) + "";
            AddRelationEntry(partName, "");
        }

        AddRelationEntry("", "");
        AddRelationEntry("", "");
        if (HasTables())
        {
            AddRelationEntry("", "");
        }

        AddSheetOverrides();
        CopyExistingDefaults();
    }

    /// <summary>
    /// True at the first loaded content-type entry with a non-null krf (lower-cased), a
    /// non-empty-check krh, and a match on the expected value; false when no package data is
    /// loaded.
    /// </summary>
    private bool HasMacroEntry()
    {
        if (context.afnv == null)
        {
            return false;
        }

        ArrayList entries = context.afnv.hvq;
        for (int i = 0; i < entries.Count; i++)
        {
            CustomProperty entry = (CustomProperty)entries[i];
            if (entry.krh == "" || entry.krf == null)
            {
                continue;
            }

            if (entry.krf.ToLower() == "")
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Appends loaded entries after the generated ones. Loaded defaults whose extension is already
    /// present are skipped, so generated defaults take precedence. Loaded overrides are appended
    /// without a duplicate check. When afok().zsq() is false, entries with any of the listed
    /// content types are dropped.
    /// </summary>
    private void CopyExistingDefaults()
    {
        if (context.afnv == null)
        {
            return;
        }

        ArrayList entries = context.afnv.hvq;
        for (int i = 0; i < entries.Count; i++)
        {
            CustomProperty entry = (CustomProperty)entries[i];
            if (entry.kre && HasDefaultEntry(entry.krf))
            {
                continue;
            }

            if (!context.afok().zsq())
            {
                string contentType = entry.krh;
                if (contentType != null && (contentType == "" || contentType == "" || contentType == ""))
                {
                    continue;
                }
            }

            contentTypeEntries.Add(entry);
        }

    }

    /// <summary>
    /// Rewrites the first loaded override whose directory and file name both match folder.apre,
    /// passing krg and the file name of aprf to AppendToPath, and returns true. It returns false if
    /// nothing matches. It dereferences context.afnv, so package data must be loaded, and it
    /// changes the entry inside afnv.hvq in place.
    /// </summary>
    private bool UpdateOverride(Folder folder)
    {
        CustomProperty entry;
        string entryName;
        string entryDirectory;
        string fileName = Path.GetFileName(folder.apre);
        string directory = CodeTranslator.StripLastSegment(folder.apre);
        string targetName = Path.GetFileName(folder.aprf);
        ArrayList entries = context.afnv.hvq;
        for (int i = 0; i < entries.Count; i++)
        {
            entry = (CustomProperty)entries[i];
            if (entry.kre)
            {
                continue;
            }

            entryName = Path.GetFileName(entry.krg);
            entryDirectory = CodeTranslator.StripLastSegment(entry.krg);
            if (entryDirectory != directory || entryName != fileName)
            {
                continue;
            }

            entry.krg = CodeTranslator.AppendToPath(entry.krg, targetName);
            return true;
        }

        return false;
    }

    /// <summary>
    /// For each loaded part, keeps the old id in abss and registers a new id through AddPart using
    /// its absu type and absv target. Parts skipped by the zsq() check keep their old id and leave
    /// abss untouched.
    /// </summary>
    private void RenameParts()
    {
        if (context.afnv == null)
        {
            return;
        }

        ArrayList parts = context.afnv.hvy.pgr;
        for (int i = 0; i < parts.Count; i++)
        {
            PartInfo part = (PartInfo)parts[i];
            string name = part.absu;
            if (!context.afok().zsq() && name != null && (name == "NULL" || name == "NULL"))
            {
                continue;
            }

            part.abss = part.abst;
            part.abst = AddPart(part.absu, part.absv);
        }

    }

    /// <summary>
    /// The first pass names every record whose aqme() is set, using a fresh NextSheetId, and keys
    /// it by 1-based position, so skipped records leave gaps (three records with the second skipped
    /// give keys 1 and 3). The second pass keys bordered pictures by description and skips repeats.
    /// Int and string keys never collide.
    /// </summary>
    private void CollectPictureNames()
    {
        int count;
        EmbeddedImage image;
        stringIndex.Clear();
        NodeRecordList records = new NodeRecordList();
        records.AppendLeft(context.afos());
        count = records.Count;
        stringIndex = new Hashtable();
        for (int i = 0; i < count; i++)
        {
            image = records.fnl(i);
            if (image.aqme() == null)
            {
                continue;
            }

            int id = NextSheetId();
            string name = CodeTranslator.BuildImageFileName("", id, image.aqmf());
            stringIndex.Add(i + 1, name);
        }

        for (int i = 0; i < context.afos().Count; i++)
        {
            Worksheet2 sheet = context.afos().tdj(i);
            CellRowList pictures = sheet.lpi();
            for (int j = 0; j < pictures.Count; j++)
            {
                PictureShape picture = pictures.awwo(j);
                if (!picture.HasBorder())
                {
                    continue;
                }

                if (stringIndex.ContainsKey(picture.Description()))
                {
                    continue;
                }

                stringIndex.Add(picture.Description(), picture.Description());
            }
        }
    }

    /// <summary>
    /// Mirrors the first pass of CollectPictureNames for records gathered with AppendRight. Because
    /// it shares the NextSheetId sequence, its numbers continue after those: if pictures took 3 and
    /// 4, these start at 5 unless 5 is already used.
    /// </summary>
    private void CollectIndexedImages()
    {
        indexedKeys = null;
        NodeRecordList records = new NodeRecordList();
        records.AppendRight(context.afos());
        int count = records.Count;
        if (count == 0)
        {
            return;
        }

        indexedKeys = new Hashtable(count);
        for (int i = 0; i < count; i++)
        {
            EmbeddedImage image = records.fnl(i);
            if (image.aqme() == null)
            {
                continue;
            }

            int id = NextSheetId();
            string name = CodeTranslator.BuildImageFileName("", id, image.aqmf());
            indexedKeys.Add(i + 1, name);
        }
    }

    internal bool HasTables()
    {
        if (context.afos().tfc().mgp() <= 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true at the first PartInfo whose absu equals the name; a null or empty list gives
    /// false.
    /// </summary>
    internal bool ContainsEntry(ArrayList entries, string name)
    {
        if (entries == null)
        {
            return false;
        }

        if (entries.Count != 0)
        {
            IEnumerator enumerator = entries.GetEnumerator();
            while (enumerator.MoveNext())
            {
                PartInfo part = (PartInfo)enumerator.Current;
                if (!part.absu.Equals(name))
                {
                    continue;
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Ids are 1-based positions as strings: the third call returns "3". Every caller that stores
    /// the return value relies on this numbering staying stable.
    /// </summary>
    private string AddPart(string type, string target)
    {
        string id = "" + (externalLinks.Count + 1);
        PartInfo part = new PartInfo(id, type, target, null);
        externalLinks.Add(part);
        return id;
    }

    private XmlTextReader OpenReader(RecordCollection4 collection, string path)
    {
        return XmlSerializationHelper.OpenXmlReader(collection, path);
    }

    /// <summary>
    /// False when there are fewer than two entries. Otherwise it returns true at the first entry
    /// with a non-blank Prefix and a Mode of 0, 3 or 4. Example: two entries, the first with a
    /// blank prefix and the second with prefix "A" and Mode 3, give true.
    /// </summary>
    internal bool HasVisibleSheets()
    {
        EntryCollection3 entries = context.afos().tel();
        if (entries == null || entries.Count <= 1)
        {
            return false;
        }

        for (int i = 0; i < entries.Count; i++)
        {
            FilePath entry = entries.GetEntry(i);
            string prefix = entry.Prefix();
            if (prefix == null)
            {
                continue;
            }

            if (prefix.Trim().Length == 0)
            {
                continue;
            }

            if (entry.Mode() == (ValueKind6)3 || entry.Mode() == 0 || entry.Mode() == (ValueKind6)4)
            {
                return true;
            }
        }

        return false;
    }
}
