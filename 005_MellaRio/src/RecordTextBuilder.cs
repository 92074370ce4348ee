/*
 * Builds the numbered string records for one source: records the source's shapes already hold,
 * plus new ones for picture links, item indexes, hyperlinks, embedded sheets and stored images,
 * each made by RegisterString with a number one past the highest in Strings. Either constructor
 * fills Strings first. CollectShapes then walks the shapes from GetShapes, records ids in
 * ResolvedValues and FormulaCache, and keeps the shapes to emit in Items2. NextId is raised past
 * every kept shape's ankp so AllocateId won't hand out those ids. StoreImage and AllocateId can be
 * called after construction and add to the same state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

internal class RecordTextBuilder
{
    internal string Caption;
    internal string PageFileName;

    internal ExportContext2 Context;
    internal WorkbookContext4 PrimarySource;
    internal WorkbookContext2 FallbackSource;

    internal Hashtable LinkTable;

    /// <summary>
    /// Shapes kept by CollectShapes for output; stays null when the source has no shapes or is
    /// handled as a single embedded sheet.
    /// </summary>
    internal ChartShape[] Items2;

    /// <summary>
    /// Reuses the shape's own ankp when it isn't -1; otherwise returns NextId and advances it, so
    /// NextId 5 returns 5 and leaves 6.
    /// </summary>
    internal int AllocateId(ChartShape shape)
    {
        int iA;

        if (shape.OwningWorkbook == null || shape.OwningWorkbook.ankp == -1)
        {
            iA = this.NextId++;
        }
        else
        {
            iA = shape.OwningWorkbook.ankp;
        }
        return iA;
    }

    /// <summary>
    /// Numbered records; every element must be a CellInfo3, because GetNextStringNumber casts each
    /// one outside its try block.
    /// </summary>
    internal ArrayList Strings = new System.Collections.ArrayList();

    /// <summary>
    /// Maps an image link string or an item index to the string id registered for it, so each is
    /// registered once; the WorkbookContext4 constructor sets it to null when Strings is still
    /// empty.
    /// </summary>
    internal Hashtable ResolvedValues = new System.Collections.Hashtable();

    /// <summary>
    /// Maps each hyperlink CellBlock to its registered string id; a later call for the same block
    /// overwrites the value.
    /// </summary>
    internal Hashtable FormulaCache = new Hashtable();

    /// <summary>
    /// One MatchedEntry per sheet added by AddEmbeddedSheet.
    /// </summary>
    internal ArrayList Entries = new ArrayList();

    internal int NextId = 1;

    internal ArrayList Images = new ArrayList();

    /// <summary>
    /// Stores the entry's sheet as FallbackSource, so GetShapes reads its shapes instead of a
    /// primary source's.
    /// </summary>
    internal RecordTextBuilder(MatchedEntry entry)
    {
        this.Context = entry.ahpb;
        this.FallbackSource = entry.ahov;
        this.CollectStrings(this.FallbackSource.rpa());
        this.Items2 = this.CollectShapes();
        // A page file name is set only when at least one shape survived filtering.
        if (this.Items2 != null && this.Items2.Length > 0)
        {
            this.PageFileName = "" + ValueFormatter.anhq(this.Context.abub()) + "";
        }
    }

    internal RecordTextBuilder(WorkbookContext4 source)
    {
        this.PrimarySource = source;
        this.Context = source.ahml;
        WorkbookContext workbookContext = source.ahmh;
        // This sheet kind is handled as one embedded sheet taken from the first item of loj(), so
        // no shapes are collected and Items2 stays null.
        if (workbookContext.lnr() == SheetKind.wj)
        {
            WorkbookContext2 lojVar = workbookContext.loj().amnb(0);
            this.AddEmbeddedSheet(lojVar);
            this.PageFileName = "" + ValueFormatter.anhq(this.Context.abub()) + "";
        }
        else
        {
            this.CollectStrings(workbookContext.lpv());
            this.Items2 = this.CollectShapes();
            if (this.Items2 != null && this.Items2.Length > 0)
            {
                this.PageFileName = "" + ValueFormatter.anhq(this.Context.abub()) + "";
            }
        }
        // Runs after CollectShapes, which needs ResolvedValues to be non-null while it registers
        // entries.
        if (this.Strings.Count == 0)
        {
            this.ResolvedValues = null;
        }
    }

    /// <summary>
    /// Appends records the collection already holds; a null collection or a null or empty list
    /// leaves Strings unchanged.
    /// </summary>
    private void CollectStrings(ShapeCollection shapes)
    {
        ArrayList list;

        if (shapes != null)
        {
            list = shapes.vyb();
            if (list != null && list.Count > 0)
            {
                this.Strings.AddRange(list);
            }
        }
        return;
    }

    /// <summary>
    /// Returns null for null or empty data. Otherwise the bytes are decoded only to learn their
    /// RawFormat for the file name, so data that isn't a readable image makes Image.FromStream
    /// throw before anything is added. The returned string id is also kept in Location.
    /// </summary>
    internal string StoreImage(byte[] data)
    {
        string str;
        ImageEntry imageData;
        Image image;

        if (data == null || data.Length == 0)
        {
            str = null;
        }
        else
        {
            imageData = new ImageEntry();
            imageData.Data = data;
            image = Image.FromStream(new MemoryStream(data));
            imageData.FileName = ValueFormatter.angb("", this.Context.abud(), image.RawFormat);
            this.Images.Add(imageData);
            imageData.Location = this.RegisterString("", "" + imageData.FileName, null);
            str = imageData.Location;
        }
        return str;
    }

    /// <summary>
    /// Prefers FallbackSource, which only the MatchedEntry constructor sets; otherwise reads the
    /// primary source's shapes.
    /// </summary>
    private ShapeCollection GetShapes()
    {
        ShapeCollection result = null;

        if (this.FallbackSource != null)
        {
            result = this.FallbackSource.rpa();
            return (result);
        }
        result = this.PrimarySource.ahmh.lpv();

        return result;
    }

    /// <summary>
    /// Registers strings for pictures, hyperlinks and embedded sheets while it filters. The array
    /// is sized to the full count and trimmed at the end: 10 shapes with 3 kept return a 3-element
    /// copy.
    /// </summary>
    private ChartShape[] CollectShapes()
    {
        ShapeCollection cells = null;
        int num;
        ChartShape[] item;
        ChartShape[] result;
        PictureShape cell2;

        cells = this.GetShapes();

        if (cells == null || cells.Count == 0)
        {
            return null;
        }

        num = cells.Count;
        item = new ChartShape[num];
        num = 0;

        foreach (ChartShape cell in cells)
        {
            // Shapes whose owning workbook has ankj set are skipped entirely: no strings and no
            // output.
            if (cell.OwningWorkbook != null && cell.OwningWorkbook.ankj != null)
            {
                continue;
            }

            if (cell.Dock() == ElementKind4.bgji)
            {
                cell2 = (PictureShape)cell;
                // Pictures with a non-empty page name are skipped entirely.
                if (cell2.GetPageName() != null && cell2.GetPageName().Length > 0)
                {
                    continue;
                }

                if (cell.OwningWorkbook == null || cell.OwningWorkbook.anko == null)
                {
                    // Registers each distinct image link once.
                    if (cell2.HasShadow())
                    {
                        if (!this.ResolvedValues.ContainsKey(cell2.ImageLink()))
                        {
                            string str2 = this.RegisterString("", cell2.ImageLink(), "");
                            this.ResolvedValues.Add(cell2.ImageLink(), str2);
                        }
                    }
                    else if (cell2.ItemIndex() != 0)
                    {
                        // An index missing from Context.abtb drops the shape completely, including
                        // its hyperlink and its place in the output.
                        if (!this.Context.abtb.ContainsKey(cell2.ItemIndex()))
                        {
                            continue;
                        }
                        if (!this.ResolvedValues.ContainsKey(cell2.ItemIndex()))
                        {
                            string str3 = "" + (string)this.Context.abtb[cell2.ItemIndex()];
                            string str4 = this.RegisterString("", str3, null);
                            this.ResolvedValues.Add(cell2.ItemIndex(), str4);
                        }
                    }
                    else if (!this.ResolvedValues.ContainsKey(cell2.ItemIndex()))
                    {
                        // Shapes with index 0 share one record, keyed by 0.
                        string str5 = "";
                        string str6 = this.RegisterString("", str5, null);
                        this.ResolvedValues.Add(cell2.ItemIndex(), str6);
                    }
                }

                this.ResolveHyperlink(cell2.GetPropertyHandle());
            }
            else if (cell.Dock() == ElementKind4.bgjq)
            {
                CellValue2 cell3 = (CellValue2)cell;
                WorkbookContext2 worksheet = cell3.ammq();
                this.AddEmbeddedSheet(worksheet);
            }

            if (cell.GetPropertyHandle() != null)
            {
                this.ResolveHyperlink(cell.GetPropertyHandle());
            }

            // Nested default shapes keep the strings registered above but are left out of the
            // result.
            if (cell.IsNestedDefault())
            {
                continue;
            }

            if (ValueFormatter.angb(cell)
                || cell.Dock() == ElementKind4.bgji
                || cell.Dock() == ElementKind4.bgjq
                || cell.Dock() == ElementKind4.e
                || cell.Dock() == ElementKind4.v
                || cell.Dock() == ElementKind4.l
                || cell.Dock() == ElementKind4.aev
                || cell.Dock() == ElementKind4.af)
            {
                item[num++] = cell;
                // Keeps NextId above this shape's ankp, so ankp 4 with NextId 1 raises NextId to
                // 5.
                this.UpdateNextId(cell);
            }
        }

        result = new ChartShape[num];
        Array.Copy(item, result, num);
        return result;
    }

    private void UpdateNextId(ChartShape shape)
    {
        if (shape.OwningWorkbook != null && shape.OwningWorkbook.ankp >= this.NextId)
        {
            this.NextId = shape.OwningWorkbook.ankp + 1;
        }
    }

    /// <summary>
    /// Context.abtf is a counter on the shared context, so numbering continues across builders that
    /// use it; abtf 2 gives this sheet number 3. The sheet's string id goes into ahoz.
    /// </summary>
    private void AddEmbeddedSheet(WorkbookContext2 sheet)
    {
        MatchedEntry embeddedSheet = new MatchedEntry(this.Context, sheet);
        this.Context.abtf++;
        embeddedSheet.ahow = this.Context.abtf;
        string str = "" + ValueFormatter.anhq(embeddedSheet.ahow) + "";
        embeddedSheet.ahoz = this.RegisterString("", str, null);
        this.Entries.Add(embeddedSheet);
        return;
    }

    /// <summary>
    /// Returns true at the first shape of kind l whose owning workbook has anko set. Returns false
    /// when lmi or its ayoe is null, or when no such shape exists.
    /// </summary>
    internal bool ContainsMatch(WorkbookContext context)
    {
        ShapeCollection worksheets;
        int count;
        int index;
        ChartShape cell;

        if (context.lmi == null || context.lmi.ayoe == null)
        {
            return false;
        }
        worksheets = context.lpv();
        count = worksheets.Count;
        index = 0;

        while (index < count)
        {
            cell = worksheets.ShapeAt(index);
            if (cell == null || cell.Dock() != ElementKind4.l || cell.OwningWorkbook == null || cell.OwningWorkbook.anko == null)
            {
                index++;
                continue;
            }
            return true;
        }
        return false;
    }

    private void ResolveHyperlink(CellBlock block)
    {
        string anhz;
        int num;
        string text2;

        if (block == null)
        {
            return;
        }
        anhz = null;
        // Kinds 0 and 1 register adjusted text with a non-null tag; every other kind registers the
        // raw text with a null tag.
        num = block.axaz(this.Context.absw.afnx());
        if (num == 0 || num == 1)
        {
            text2 = block.axbb().Replace("", "");
            if (num == 1 && text2.IndexOf("") != -1)
            {
                text2 = "" + text2;
            }
            anhz = this.RegisterString("", text2, "");
        }
        else
        {
            anhz = this.RegisterString("", "" + block.axbb(), null);
        }
        this.FormulaCache[block] = anhz;
    }

    /// <summary>
    /// Appends a CellInfo3 numbered one past the highest existing number; callers refer to the
    /// record by the returned id.
    /// </summary>
    internal string RegisterString(string kind, string value, string tag)
    {
        string anhw;
        CellInfo3 hyperlink;
        anhw = "" + this.GetNextStringNumber();
        hyperlink = new CellInfo3(anhw, kind, value, tag);
        this.Strings.Add(hyperlink);
        return anhw;
    }

    /// <summary>
    /// Starts from the record count and raises it to the largest number parsed from each record's
    /// abry after its first three characters. Entries that throw while parsing, such as ids shorter
    /// than three characters, are ignored. An empty list gives 1; two records numbered 5 and 7 give
    /// 8.
    /// </summary>
    private int GetNextStringNumber()
    {
        int num;
        int count;
        int index;
        CellInfo3 entry;
        int num2;

        num = this.Strings.Count;
        count = this.Strings.Count;
        for (index = 0; index < count; index++)
        {
            entry = (CellInfo3)this.Strings[index];
            try
            {
                num2 = ValueFormatter.anhs(entry.abry.Substring(3));
                if (num2 > num)
                {
                    num = num2;
                }
            }
            catch { }
        }
        return num + 1;
    }
}
