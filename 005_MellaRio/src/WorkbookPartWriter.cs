/*
 * Builds, for one worksheet, the list of relationship descriptors its package part will need,
 * giving ids to drawings, images, file entries, shared data, external links and column parts. The
 * constructor runs a fixed sequence of preparation steps. Each step that needs a part calls
 * AddGeneratedPart, AddPartDescriptor or AddExternalDescriptor, which append LinkEntry records to
 * partDescriptors and take numbers from NextPartId. Ids already present in the source are
 * registered first, so generated numbers skip them. Numbering counters and the label list zhk live
 * on the shared ExportContext, so they carry on from one sheet's writer to the next.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;


internal class WorkbookPartWriter
{
    /// <summary>
    /// Worksheet being exported; every preparation step reads from it.
    /// </summary>
    internal Worksheet3 sourceModel;

    internal Workbook2 packageWriter;

    /// <summary>
    /// Turned into text by ValueConverter.aknd to form sheetPartName.
    /// </summary>
    internal int sheetIndex = 0;

    internal int maxEntries = 0;

    internal ExportContext exportContext;


    /// <summary>
    /// One FormulaLink per note, in note order; stays null when the note collection is null or
    /// empty.
    /// </summary>
    internal System.Collections.ArrayList formulaRecords;

    internal string sheetPartName;

    /// <summary>
    /// Every LinkEntry registered for this sheet, existing ones first and then generated ones, in
    /// registration order.
    /// </summary>
    internal System.Collections.ArrayList partDescriptors;

    /// <summary>
    /// Last number handed out by NextPartId; it starts at 0, so the first generated number is at
    /// least 1.
    /// </summary>
    internal int partIdCounter = 0;

    /// <summary>
    /// Maps each key of jrg.avoa to the id generated for it in PrepareSharedParts;
    /// RewriteRelationIds looks ids up here first.
    /// </summary>
    internal Hashtable pathByName = new Hashtable();

    /// <summary>
    /// Numbers parsed from relations already in the source; NextPartId never returns one of these.
    /// </summary>
    private System.Collections.ArrayList usedPartIds;

    internal string pendingPartName;

    internal DrawingPart drawing;

    /// <summary>
    /// Replaced in PrepareItemRelations and reset to an empty table when that step creates no
    /// relation.
    /// </summary>
    internal RelationTable partRelations = new RelationTable();

    internal RelationTable externalRelations;

    /// <summary>
    /// One FileEntry per jtm item, in the same order as the source items.
    /// </summary>
    internal System.Collections.ArrayList fileEntries = new System.Collections.ArrayList();

    /// <summary>
    /// Stays null unless at least one picture has a non-null elm().
    /// </summary>
    internal System.Collections.ArrayList styleEntries;

    internal string imageFileName;

    internal string imagePath;

    internal string sharedPath;

    /// <summary>
    /// Maps a generated shared-part name to the data to write for it.
    /// </summary>
    internal Hashtable partByKey = new Hashtable();

    internal System.Collections.ArrayList pictureItems = new System.Collections.ArrayList();

    /// <summary>
    /// Maps each CellKey without its own ose value to the id generated for it.
    /// </summary>
    internal Hashtable nameByCell = new Hashtable();

    /// <summary>
    /// The step order matters: RegisterExistingRelations must run before any other step takes a
    /// number, or a generated id could repeat an existing one. Because all steps draw from one
    /// counter, reordering them changes which number each part gets.
    /// </summary>
    internal WorkbookPartWriter(ExportContext A_0, Worksheet3 A_1, int A_2, int A_3)
    {
        this.exportContext = A_0;
        this.packageWriter = A_0.zgv;
        this.sourceModel = A_1;
        this.sheetIndex = A_2;
        this.maxEntries = A_3;
        this.partDescriptors = new System.Collections.ArrayList();
        this.usedPartIds = new System.Collections.ArrayList();
        this.RegisterExistingRelations();
        this.CollectFormulaLinks();
        this.PrepareSheetPart();
        this.CollectFileEntries();
        this.CollectStyleEntries();
        this.CreateExternalRelations();
        this.AssignPartNames();
        this.CreateDrawing();
        this.PrepareItemRelations();
        this.PrepareBackgroundImage();
        this.PrepareSharedParts();
        if (sourceModel.jsp() == SourceMode.ahhb)
            AddPictureParts();
        this.RegisterColumnParts();
    }

    /// <summary>
    /// Gives every record whose ose is null or empty a generated id, with a file name built from
    /// exportContext.zie() and zhl; records that already carry ose are skipped and get no
    /// nameByCell entry.
    /// </summary>
    internal void AssignPartNames()
    {
        RecordCollection records = this.sourceModel.jti();
        if (records == null || records.Count == 0)
            return;
        for (int index = 0; index < records.Count; index++)
        {
            CellKey key = records.rlk(index);
            if (key.ose != null && key.ose.Length > 0)
                continue;
            string fileName = string.Concat(RecordTableEnumerator.b("", 5), exportContext.zie(), exportContext.zhl);
            string path = AddGeneratedPart(RecordTableEnumerator.b("", 5), fileName);
            nameByCell[key] = path;
        }
    }

    /// <summary>
    /// Hands the tnv() data of juo and of each jtp context to packageWriter.acwa, then jrg.avnx,
    /// and finally rewrites ids in jrg.avnk. Nothing is copied when acwa is null, and the jrg steps
    /// are skipped when jrg is null.
    /// </summary>
    internal void CopySourceCollections()
    {
        if (packageWriter.acwa == null)
            return;
        if (sourceModel.juo() != null)
            packageWriter.acwa.gje(sourceModel.juo().tnv());
        for (int index = 0; index < sourceModel.jtp().Count; index++)
        {
            WorkbookContext4 context = sourceModel.jtp().ajsq(index);
            if (context.pqy() != null)
                this.packageWriter.acwa.gje(context.pqy().tnv());
        }
        if (sourceModel.jrg == null)
            return;
        packageWriter.acwa.gje(sourceModel.jrg.avnx);
        if (sourceModel.jrg.avnk != null)
            this.RewriteRelationIds();
    }

    /// <summary>
    /// Scans avnk one character at a time. Wherever a space is followed by r:id=, it reads the id
    /// from position+7, past the space, r:id= and the character after the equals sign, up to the
    /// next double quote. That id is replaced by its pathByName entry, else by FindRelationPath,
    /// else kept as it is. The replacement is wrapped in b("",9) text in place of the original
    /// prefix.
    /// </summary>
    private void RewriteRelationIds()
    {
        string text = this.sourceModel.jrg.avnk;
        int length = text.Length;
        StringBuilder result = new StringBuilder(length);
        for (int position = 0; position < length; position++)
        {
            char current = text[position];
            if (current != ' '
                || text[position + 1] != 'r'
                || text[position + 2] != ':'
                || text[position + 3] != 'i'
                || text[position + 4] != 'd'
                || text[position + 5] != '=')
            {
                result.Append(current);
                continue;
            }
            StringBuilder relationId = new StringBuilder(3);
            int end = position + 7;
            while (end < length && text[end] != '"')
            {
                relationId.Append(text[end]);
                end++;
            }
            string target = (string)this.pathByName[relationId.ToString()];
            if (target == null)
                target = FindRelationPath(relationId.ToString());
            if (target == null)
                result.Append(RecordTableEnumerator.b("", 9)).Append(relationId.ToString()).Append(RecordTableEnumerator.b("", 9));
            else
                result.Append(RecordTableEnumerator.b("", 9)).Append(target).Append(RecordTableEnumerator.b("", 9));
            // end rests on the closing quote, so the loop's increment steps past it. For text `
            // r:id="abc"`, abc is read, and the space, prefix and both quotes are not copied.
            position = end;
        }
        this.sourceModel.jrg.avnk = result.ToString();
    }

    /// <summary>
    /// Linear search of jrg.avnr by zfw. RegisterExistingRelations copies zfx into zfw, so this
    /// matches the link's own id and returns that same value; it returns null when nothing matches.
    /// </summary>
    private string FindRelationPath(string A_0)
    {
        ArrayList links = sourceModel.jrg.avnr;
        for (int index = 0; index < links.Count; index++)
        {
            LinkEntry link = (LinkEntry)links[index];
            if (link.zfw == A_0)
                return link.zfx;
        }
        return null;
    }

    /// <summary>
    /// Adds one PictureData per image part, with a name numbered by exportContext.zid(), a
    /// generated id and the part's mtd() text as UTF-16 bytes. Each one also gets a label added to
    /// exportContext.zhk.
    /// </summary>
    private void AddPictureParts()
    {
        if (sourceModel.jvo() == null)
            return;
        int count = sourceModel.jvo().Count;
        for (int index = 0; index < count; index++)
        {
            ImagePart part = sourceModel.jvn().yoj(index);
            PictureData data = new PictureData();
            data.sqw = part.mtb();
            data.sqy = string.Concat(RecordTableEnumerator.b("", 4), exportContext.zid(), RecordTableEnumerator.b("", 4));
            data.sqx = AddGeneratedPart(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4) + data.sqy);
            data.sqz = System.Text.Encoding.Unicode.GetBytes(part.mtd());
            pictureItems.Add(data);
            ItemLabel label = new ItemLabel();
            label.Label = RecordTableEnumerator.b("", 4);
            label.Description = RecordTableEnumerator.b("", 4) + data.sqy;
            exportContext.zhk.Add(label);
        }
    }

    /// <summary>
    /// jvj() may return null, an ArrayList or a byte array; only the byte-array case produces a
    /// background image part.
    /// </summary>
    private void PrepareBackgroundImage()
    {
        object source = sourceModel.jvj();
        if (source == null || source is System.Collections.ArrayList)
            return;
        // The image is decoded only to learn its format. Bitmaps get a fixed name pattern, and
        // other formats are named by ValueConverter.aklo from the raw format, both numbered by
        // exportContext.zic().
        Image image = Image.FromStream(new System.IO.MemoryStream((byte[])source));
        int imageNumber = exportContext.zic();
        if (image.RawFormat.Equals(ImageFormat.Bmp))
            imageFileName = string.Concat(RecordTableEnumerator.b("", 16), imageNumber, RecordTableEnumerator.b("", 16));
        else
            imageFileName = ValueConverter.aklo(RecordTableEnumerator.b("", 16), imageNumber, image.RawFormat);
        imagePath = AddGeneratedPart(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16) + imageFileName);
    }

    /// <summary>
    /// Generates one part for the sheet's own shared data, if any, and one for each key of
    /// jrg.avoa, numbering them with the post-incremented exportContext.zhv so names stay unique
    /// across sheets. When zhw is set, each part gets a disabled label. Otherwise, once any part is
    /// added, a single enabled default label is made sure to exist.
    /// </summary>
    private void PrepareSharedParts()
    {
        if (exportContext.zhl == RecordTableEnumerator.b("", 6))
            return;
        byte[] sharedData = sourceModel.jtz().twt();
        bool partAdded = false;
        if (sharedData != null && sharedData.Length > 0)
        {
            // Post-increment: the current zhv value names this part and the next caller gets the
            // following number.
            int sharedNumber = exportContext.zhv++;
            string sharedName = string.Concat(RecordTableEnumerator.b("", 6), sharedNumber, RecordTableEnumerator.b("", 6));
            string path = AddGeneratedPart(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6) + sharedName);
            sharedPath = path;
            partAdded = true;
            partByKey.Add(RecordTableEnumerator.b("", 6) + sharedName, sharedData);
            if (exportContext.zhw)
            {
                ItemLabel sharedLabel = new ItemLabel();
                sharedLabel.Description = RecordTableEnumerator.b("", 6) + sharedName;
                sharedLabel.Label = RecordTableEnumerator.b("", 6);
                sharedLabel.IsEnabled = false;
                exportContext.zhk.Add(sharedLabel);
            }
        }
        if (sourceModel.jrg != null && sourceModel.jrg.avoa != null && sourceModel.jrg.avoa.Count > 0)
        {
            IEnumerator keys = sourceModel.jrg.avoa.Keys.GetEnumerator();
            while (keys.MoveNext())
            {
                string key = (string)keys.Current;
                int itemNumber = exportContext.zhv++;
                string itemName = string.Concat(RecordTableEnumerator.b("", 6), itemNumber, RecordTableEnumerator.b("", 6));
                string itemPath = AddGeneratedPart(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6) + itemName);
                // Stored so RewriteRelationIds can replace the old key with this generated id.
                pathByName.Add(key, itemPath);
                partByKey.Add(RecordTableEnumerator.b("", 6) + itemName, sourceModel.jrg.avoa[key]);
                if (exportContext.zhw)
                {
                    ItemLabel itemLabel = new ItemLabel();
                    itemLabel.Description = RecordTableEnumerator.b("", 6) + itemName;
                    itemLabel.Label = RecordTableEnumerator.b("", 6);
                    itemLabel.IsEnabled = false;
                    exportContext.zhk.Add(itemLabel);
                }
            }
            partAdded = true;
        }
        if (!partAdded || exportContext.zhw)
            return;
        // Avoids a duplicate default: an enabled label with the same Label and a Name matching
        // case-insensitively through ToLower already satisfies the need.
        for (int index = 0; index < exportContext.zhk.Count; index++)
        {
            ItemLabel existing = (ItemLabel)exportContext.zhk[index];
            if (existing.IsEnabled
                && existing.Label == RecordTableEnumerator.b("", 6)
                && existing.Name != null
                && existing.Name.ToLower() == RecordTableEnumerator.b("", 6))
                return;
        }
        ItemLabel defaultLabel = new ItemLabel();
        defaultLabel.Name = RecordTableEnumerator.b("", 6);
        defaultLabel.Label = RecordTableEnumerator.b("", 6);
        defaultLabel.IsEnabled = true;
        exportContext.zhk.Add(defaultLabel);
    }

    /// <summary>
    /// Creates a sheet part only when external links exist, naming it from sheetIndex and zhl; the
    /// returned id is not kept.
    /// </summary>
    private void PrepareSheetPart()
    {
        if (!HasExternalLinks())
            return;
        sheetPartName = string.Concat(RecordTableEnumerator.b("", 6), ValueConverter.aknd(sheetIndex), exportContext.zhl);
        AddGeneratedPart(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6) + sheetPartName);
    }

    /// <summary>
    /// Only pictures with a non-null elm() get an entry. A non-zero item count is looked up in
    /// exportContext.zha to fill njn.
    /// </summary>
    private void CollectStyleEntries()
    {
        for (int index = 0; index < sourceModel.jth().Count; index++)
        {
            PictureObject picture = sourceModel.jth().atvb(index);
            if (picture.elm() == null)
                continue;
            if (styleEntries == null)
                styleEntries = new System.Collections.ArrayList();
            StyleEntry entry = new StyleEntry();
            entry.njk = picture;
            if (picture.GetItemCount() != 0)
                entry.njn = (string)exportContext.zha[picture.GetItemCount()];
            styleEntries.Add(entry);
        }
    }

    /// <summary>
    /// Chooses each entry's name three ways. When ahgp() is set, only the file-name part of ahhf()
    /// is used, so a/b/c.bin becomes c.bin. When ahhc() is set or ahhf() is null or empty, the name
    /// is built from juq() and the item index. Otherwise ahhf() is used unchanged. Items with
    /// ahgn() set get no name and no part id.
    /// </summary>
    private void CollectFileEntries()
    {
        int count = sourceModel.jtm().Count;
        for (int index = 0; index < count; index++)
        {
            SheetItem item = sourceModel.jtm().almq(index);
            FileEntry entry = new FileEntry();
            entry.aexb = item;
            if (!item.ahgn())
            {
                if (item.ahgp())
                {
                    entry.aexe = Path.GetFileName(item.ahhf());
                }
                else if (item.ahhc() || item.ahhf() == null || item.ahhf() == "")
                {
                    entry.aexe = string.Concat(RecordTableEnumerator.b("", 13), sourceModel.juq(), RecordTableEnumerator.b("", 13), index, RecordTableEnumerator.b("", 13));
                }
                else
                {
                    entry.aexe = item.ahhf();
                }
                entry.aexd = AddGeneratedPart(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13) + entry.aexe);
            }
            // An ahgt() of -1 means no lookup; any other value indexes exportContext.zha.
            if (item.ahgt() != -1)
                entry.aexg = (string)exportContext.zha[item.ahgt()];
            fileEntries.Add(entry);
        }
    }

    private void CreateExternalRelations()
    {
        externalRelations = new RelationTable(this);
    }

    /// <summary>
    /// True for any jtm item at all, including those that got no part id.
    /// </summary>
    internal bool HasFileEntries()
    {
        return sourceModel.jtm().Count > 0;
    }

    /// <summary>
    /// Uses the same test as CollectStyleEntries, so it is true exactly when that method created
    /// styleEntries, provided jth() is unchanged.
    /// </summary>
    internal bool CheckStyleEntries()
    {
        for (int index = 0; index < sourceModel.jth().Count; index++)
        {
            if (sourceModel.jth().atvb(index).elm() != null)
                return true;
        }
        return false;
    }

    private void RegisterColumnParts()
    {
        if (sourceModel.jqq == null || sourceModel.jqq.Count == 0)
            return;
        for (int index = 0; index < sourceModel.jqq.Count; index++)
        {
            ColumnRef column = sourceModel.jqq.rkm(index);
            // Unboxing the Hashtable value means a column missing from zhd makes this cast throw.
            int columnNumber = (int)exportContext.zhd[column];
            string columnName = string.Concat(RecordTableEnumerator.b("", 5), columnNumber, RecordTableEnumerator.b("", 5));
            AddGeneratedPart(RecordTableEnumerator.b("", 5), columnName);
        }
    }

    /// <summary>
    /// Copies zfx into zfw before registering, so later lookups by zfw match the original id. Each
    /// existing id's number goes into usedPartIds. Shared formulas then get fresh generated ids
    /// stored in avog.
    /// </summary>
    private void RegisterExistingRelations()
    {
        if (sourceModel.jrg == null)
            return;
        System.Collections.ArrayList links = sourceModel.jrg.avnr;
        for (int index = 0; index < links.Count; index++)
        {
            LinkEntry link = (LinkEntry)links[index];
            link.zfw = link.zfx;
            RegisterExistingPart(link.zfx, link.zfy, link.zfz);
        }
        System.Collections.ArrayList formulas = sourceModel.jrg.avnp;
        for (int index = 0; index < formulas.Count; index++)
        {
            SharedFormula formula = (SharedFormula)formulas[index];
            formula.avog = AddGeneratedPart(RecordTableEnumerator.b("", 4), formula.avof);
        }
    }

    /// <summary>
    /// DrawingPart is built with this writer; an id is generated only when it reports a name in
    /// aexi.
    /// </summary>
    private void CreateDrawing()
    {
        this.drawing = new DrawingPart(this);
        if (this.drawing.aexi != null)
            this.drawing.aexh = AddGeneratedPart(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14) + this.drawing.aexi);
    }

    /// <summary>
    /// Does nothing when exportContext.zhb is null or empty. Otherwise each picture whose item
    /// count is a key of zhb gets one relation, and ive maps that item count to the id, so repeated
    /// item counts reuse the first id.
    /// </summary>
    private void PrepareItemRelations()
    {
        if (this.exportContext.zhb == null || this.exportContext.zhb.Count == 0)
            return;
        this.partRelations = new RelationTable();
        ItemCollection2 items = this.sourceModel.jtz().tya();
        if (items == null || items.Count == 0)
            return;
        foreach (IRowSink sink in items)
        {
            PictureObject picture = (PictureObject)sink;
            if (!this.exportContext.zhb.ContainsKey(picture.GetItemCount()))
                continue;
            if (this.partRelations.ive.ContainsKey(picture.GetItemCount()))
                continue;
            string target = RecordTableEnumerator.b("", 11) + (string)this.exportContext.zhb[picture.GetItemCount()];
            string relationId = this.partRelations.ivj(RecordTableEnumerator.b("", 11), target);
            this.partRelations.ive.Add(picture.GetItemCount(), relationId);
        }
        // When no relation was recorded, the table is reset so no empty relations part is named.
        if (partRelations.ivd.Count == 0)
        {
            partRelations = new RelationTable();
            return;
        }
        // Named with a number from exportContext.zhz(); the generated id for that part is kept in
        // ivb.
        partRelations.ivc = RecordTableEnumerator.b("", 11) + ValueConverter.aknd(this.exportContext.zhz()) + RecordTableEnumerator.b("", 11);
        string partName = RecordTableEnumerator.b("", 11) + partRelations.ivc;
        partRelations.ivb = AddGeneratedPart(RecordTableEnumerator.b("", 11), partName);
    }

    internal bool HasExternalLinks()
    {
        if (sourceModel.jsi() == null)
            return false;
        return sourceModel.jsi().Count > 0;
    }

    /// <summary>
    /// Reads externalRelations, so it is valid only after the constructor has run
    /// CreateExternalRelations.
    /// </summary>
    internal bool HasEmbeddedItems()
    {
        return externalRelations.ivh.Count > 0;
    }

    internal bool HasCustomData()
    {
        if (sourceModel.jrg == null)
            return false;
        return !(sourceModel.jrg.avni == null);
    }

    /// <summary>
    /// Classifies each note with auai against packageWriter.acwy(). Only results 0 and 1 get an
    /// external descriptor. For 1, a prefix is added when the target contains the b("",9) text.
    /// Every note still gets a FormulaLink, with sra left unset for other results.
    /// </summary>
    private void CollectFormulaLinks()
    {
        if (sourceModel.jtu() == null || sourceModel.jtu().Count < 1)
            return;
        int count = sourceModel.jtu().Count;
        formulaRecords = new System.Collections.ArrayList(count);
        for (int index = 0; index < count; index++)
        {
            CommentNote note = sourceModel.jtu().aqtw(index);
            FormulaLink link = new FormulaLink();
            link.srb = note;
            link.src = note.auai(packageWriter.acwy());
            if (link.src == 0 || link.src == 1)
            {
                string target = note.auak().Replace(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
                if (link.src == 1 && target.IndexOf(RecordTableEnumerator.b("", 9)) != -1)
                    target = RecordTableEnumerator.b("", 9) + target;
                link.sra = AddExternalDescriptor(RecordTableEnumerator.b("", 9), target, RecordTableEnumerator.b("", 9));
            }
            formulaRecords.Add(link);
        }
    }

    /// <summary>
    /// Takes everything after the first three characters as the number, so xyz12 records 12. A
    /// shorter or non-numeric id makes Substring or int.Parse throw.
    /// </summary>
    internal void RegisterExistingPart(string A_0, string A_1, string A_2)
    {
        int partId = int.Parse(A_0.Substring(3, A_0.Length - 3));
        usedPartIds.Add(partId);
        LinkEntry entry = new LinkEntry(A_0, A_1, A_2, null);
        partDescriptors.Add(entry);
    }

    /// <summary>
    /// Returns only the id; the entry's fourth field is null.
    /// </summary>
    internal string AddGeneratedPart(string A_0, string A_1)
    {
        string relationId = string.Concat(RecordTableEnumerator.b("", 8), NextPartId());
        LinkEntry entry = new LinkEntry(relationId, A_0, A_1, null);
        partDescriptors.Add(entry);
        return relationId;
    }

    /// <summary>
    /// Same as AddGeneratedPart but with a different id prefix, and it returns the whole entry so
    /// callers can use it further.
    /// </summary>
    internal LinkEntry AddPartDescriptor(string A_0, string A_1)
    {
        string relationId = string.Concat(RecordTableEnumerator.b("", 5), NextPartId());
        LinkEntry entry = new LinkEntry(relationId, A_0, A_1, null);
        partDescriptors.Add(entry);
        return entry;
    }

    /// <summary>
    /// The only registration path that sets the entry's fourth field, here used for external
    /// targets.
    /// </summary>
    private string AddExternalDescriptor(string A_0, string A_1, string A_2)
    {
        string relationId = string.Concat(RecordTableEnumerator.b("", 13), NextPartId());
        LinkEntry entry = new LinkEntry(relationId, A_0, A_1, A_2);
        partDescriptors.Add(entry);
        return relationId;
    }

    /// <summary>
    /// Pre-increments past every reserved number. With usedPartIds {1, 2} and the counter at 0, it
    /// tries 1 and 2 and returns 3, leaving the counter at 3. Contains is a linear search of the
    /// list.
    /// </summary>
    private int NextPartId()
    {
        int partId = ++this.partIdCounter;
        while (usedPartIds.Contains(partId))
            partId = ++this.partIdCounter;
        return partId;
    }
}
