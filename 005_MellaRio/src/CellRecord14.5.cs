/*
 * Accessors and maintenance operations for a partial record class that exposes its name, slot,
 * flags, caption strings and a lazily created rule collection. Several values are packed into
 * Layout.Options: bit 0 holds the flag state and bits 1–4 hold the level. Value arrays come in
 * through LoadFromStrings, which may first replace a shared Link with a private copy and then
 * parse each string into the Link's items. They go out through BuildValueArray. RebuildItems
 * refreshes each item's range, rebuilds records when bounds or entry counts change, and then
 * removes some field nodes.
 */
using System;
using System.Collections;

internal partial class CellRecord14
{
    public string get_Name()
    {
        return Name;
    }

    public void set_Name(string value)
    {
        Name = value;
    }

    /// <summary>
    /// A stored Slot of 127 reads as 0, and any other stored value is raised by one, so stored 0
    /// reads as 1 and stored 5 reads as 6.
    /// </summary>
    public int get_Slot()
    {
        if (Slot == 127)
        {
            return 0;
        }
        return Slot + 1;
    }

    /// <summary>
    /// Reverses get_Slot: 0 is stored as 127 and other values are stored one lower, so 6 becomes 5;
    /// setting 128 would also store 127 and read back as 0.
    /// </summary>
    public void set_Slot(int value)
    {
        if (value == 0)
        {
            Slot = 127;
            return;
        }

        Slot = value - 1;
    }

    public string get_Description()
    {
        return Description;
    }

    public void set_Description(string value)
    {
        Description = value;
    }

    /// <summary>
    /// Reads the IsEnabled field; the setter below writes that same field.
    /// </summary>
    public bool get_IsHidden()
    {
        return IsEnabled;
    }

    public void set_IsHidden(bool value)
    {
        IsEnabled = value;
    }

    public bool get_IsLocked()
    {
        return IsLocked2;
    }

    public void set_IsLocked(bool value)
    {
        IsLocked2 = value;
    }

    private string get_RecordCaption()
    {
        return Layout.amce;
    }

    private void set_RecordCaption(string value)
    {
        Layout.amce = value;
    }

    private string get_RecordTag()
    {
        return Layout.Keywords;
    }

    private void set_RecordTag(string value)
    {
        Layout.Keywords = value;
    }

    private string get_RecordLabel()
    {
        return Layout.Description;
    }

    private void set_RecordLabel(string value)
    {
        Layout.Description = value;
    }

    /// <summary>
    /// Created on the first call from this record and the book's tkz object, then reused on every
    /// later call.
    /// </summary>
    public RuleCollection3 get_Evaluator()
    {
        if (Evaluator == null)
        {
            Evaluator = new RuleCollection3(this, Book.tkz);
        }
        return Evaluator;
    }

    public ValueKind3 get_FlagState()
    {
        // Only bit 0 of Options is tested; the other bits do not affect the result.
        if ((Layout.Options & 1) == 1)
        {
            return (ValueKind3)1;
        }
        return (ValueKind3)0;
    }

    public void set_FlagState(ValueKind3 value)
    {
        // Any value other than 0 or 1 leaves Options unchanged.
        switch (value)
        {
            case (ValueKind3)0:
                // 65534 clears bit 0 and keeps bits 1–15 of the 16-bit word.
                Layout.Options &= 65534;
                return;
            case (ValueKind3)1:
                Layout.Options |= 1;
                return;
        }
    }

    public int get_Level()
    {
        // Mask 30 selects bits 1–4, so Options binary 1011 gives 1010, which shifts to level 5.
        return (Layout.Options & 30) >> 1;
    }

    public void set_Level(int value)
    {
        ushort levelMask = 30;
        // The old level bits are cleared before the new value is OR-ed in; only values 0–15 fit
        // the four level bits, and larger values also set bits above them.
        Layout.Options &= (ushort)~levelMask;
        Layout.Options |= (ushort)(value << 1);
    }

    public string get_Title()
    {
        return Layout.amca;
    }

    public void set_Title(string value)
    {
        Layout.amca = value;
    }

    public bool get_IsEnabled()
    {
        // Calls Link directly, with no null check, unlike get_HasValues below.
        return Link.amfj(1);
    }

    public void set_IsEnabled(bool value)
    {
        Link.amfg(value, 1);
    }

    public bool get_HasValues()
    {
        // With no Link, there are no values and the result is false.
        if (Link != null)
        {
            return Link.amfh();
        }
        return false;
    }

    public void ApplyEnabledState(bool value)
    {
        if (Link != null)
        {
            Link.amfg(value);
        }
    }

    public bool get_IsDirty()
    {
        return IsDirty;
    }

    public void set_IsDirty(bool value)
    {
        IsDirty = value;
    }

    public string[] get_ValueArray()
    {
        return BuildValueArray();
    }

    public void set_ValueArray(string[] value)
    {
        LoadFromStrings(value);
    }

    private void ParseItem(CellRangeLink item, string reference)
    {
        // A null item is skipped. When no sheet is found, the item keeps its previous ranges.
        if (item == null)
        {
            return;
        }

        if (reference.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) != -1
            && reference.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) == -1)
        {
            if (item.akip != null)
            {
                item.akip = Book.tkz.lof().afos().tcs().qqk(reference.Substring(1)).aafo();
            }
            // Both akir and the lookup use the reference without its first character.
            item.akir = reference.Substring(1);
            item.akiq = item.akip;
            item.akio = item.akip.Workbook();
            return;
        }

        // With no quote, sheetName stays empty and that empty name is still looked up.
        string sheetName = "";
        int quoteIndex = reference.IndexOf("'");
        int endIndex = reference.IndexOf("'");
        if (quoteIndex != -1)
        {
            if (endIndex == -1)
            {
                sheetName = reference.Substring(0, quoteIndex);
            }
            else
            {
                sheetName = reference.Substring(1, quoteIndex - 1);
            }
        }

        Worksheet2 sheet = Book.tkz.lof().afos().tct(sheetName);
        if (sheet == null)
        {
            return;
        }

        CellRange3 range = sheet.loi().agqw(reference);
        // akip and akiq receive the same range, and akio receives that range's workbook.
        item.akip = range;
        item.akiq = range;
        item.akio = range.Workbook();
    }

    public void LoadFromStrings(string[] values)
    {
        // shared is declared outside the loop, so once it becomes true, every later non-null
        // string also creates a new copy.
        bool shared = false;
        for (int index = 0; index < values.Length; index++)
        {
            string text = values[index];
            if (text == null)
            {
                continue;
            }

            // Every record on every sheet is scanned for a record other than this one that holds
            // the same Link object.
            Workbook2 sheets = Book.tkz.lof().afos();
            for (int sheetIndex = 0; sheetIndex < sheets.Count; sheetIndex++)
            {
                Worksheet2 sheet = sheets.tdj(sheetIndex);
                for (int recordIndex = 0; recordIndex < sheet.lok().Count; recordIndex++)
                {
                    CellRecord14 record = sheet.lok().tlb(recordIndex);
                    if (record != this && ReferenceEquals(record.Link, Link))
                    {
                        shared = true;
                        // break leaves only the record loop; the sheet loop keeps running.
                        break;
                    }
                }
            }

            if (shared)
            {
                // The counter on amdy is incremented and passed to the new BindingContext. The
                // copy takes its contents from the old Link, replaces it on this record, and is
                // registered with amdy, so this record stops holding the shared object.
                Link.amdy.admb++;
                BindingContext copy = new BindingContext(Link.amdy, Link.amdy.admb, Book.tkz);
                copy.amfg(Link);
                Link = copy;
                Link.amdy.admd(copy);
            }

            // Without an item array, a string that contains "!" and lacks the second marker sets
            // amez to its text after the first character. With items, string i goes to item i, and
            // strings past the item count are ignored.
            if (Link.amea == null)
            {
                if (text.IndexOf("!") != -1
                    && text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)) == -1)
                {
                    Link.amez = text.Substring(1);
                }
            }
            else if (index < Link.amea.Length)
            {
                ParseItem(Link.amea[index], text);
            }
        }
    }

    public string[] BuildValueArray()
    {
        // Returns null when there is no Link, when amdz is neither kind 1 nor kind 4, or when
        // there is no item array; otherwise amfm builds the array.
        if (Link == null)
        {
            return null;
        }

        if (Link.amdz != (CellKind)1 && Link.amdz != (CellKind)4)
        {
            return null;
        }

        if (Link.amea == null)
        {
            return null;
        }

        return Link.amfm();
    }

    public void RebuildItems()
    {
        if (Link == null)
        {
            // A missing Link throws FormulaException with code 19 instead of returning.
            throw new FormulaException((ErrorCode3)19, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }

        _ = Link.amdz;
        if (Link.amea == null)
        {
            return;
        }

        for (int index = 0; index < Link.amea.Length; index++)
        {
            // The range from before akiu is kept so that a bounds change after the refresh can be
            // detected.
            CellRange3 previous = Link.amea[index].akiq;
            Link.amfg(Link.amea[index].akiu());
            ArrayList added = new ArrayList();
            if (Link.amel != null)
            {
                Link.amfg(added);
            }

            // A changed bounds rebuilds records and skips the count check. Otherwise records are
            // rebuilt when the entry count differs from amee plus the added items, for example 3
            // entries against amee 2 with 0 added.
            if (previous != null)
            {
                CellBounds bounds = Link.amea[index].akip.Bounds();
                if (!bounds.Equals((object)previous.Bounds()))
                {
                    RebuildRecords(Link.amea[index].akip.Bounds());
                    continue;
                }
            }

            if (Entries().aqtq() != Link.amee + added.Count)
            {
                RebuildRecords(Link.amea[index].akip.Bounds());
            }
        }

        // The cell map is rebuilt once, after every item has been refreshed.
        RebuildCellMap();
        int count = FieldInfos.Count;
        // Nodes are collected first and removed after the scan, so the indices used by afqy stay
        // valid during the loop.
        ArrayList removed = new ArrayList();
        for (int nodeIndex = 0; nodeIndex < count; nodeIndex++)
        {
            CellNode node = FieldInfos.afqy(nodeIndex);
            if (node.afqv.aoor.Count <= 0)
            {
                continue;
            }

            for (int bandIndex = 0; bandIndex < node.afqv.aoor.Count; bandIndex++)
            {
                Band band = (Band)node.afqv.aoor[bandIndex];
                if (band == null)
                {
                    continue;
                }

                ushort kind = band.jvo();
                // Bands of kind 65534 and bands with no jux entries are skipped.
                if (kind == 65534 || band.jux.Count <= 0)
                {
                    continue;
                }

                // A node is marked when any of its bands points to an entry whose qmx has more
                // than one aqoe item; break keeps it from being added twice.
                if (Entries().aqtp(kind).qmx == null || Entries().aqtp(kind).qmx.aqoe.Count <= 1)
                {
                    continue;
                }

                removed.Add(FieldInfos.afqy(nodeIndex));
                break;
            }
        }

        foreach (CellNode node in removed)
        {
            FieldInfos.afqz(node);
        }
    }

    /// <summary>
    /// Each of these methods creates a new SheetRenderer for this record and forwards a single call
    /// to it; no renderer is kept between calls.
    /// </summary>
    public void CalculateAll()
    {
        SheetRenderer renderer = new SheetRenderer(this);
        renderer.WriteFullCache();
    }

    internal void ApplyFormulaText(WorkbookContext2 context, string text)
    {
        SheetRenderer renderer = new SheetRenderer(this);
        renderer.WriteCache(context, text);
    }

    public void Validate()
    {
        SheetRenderer renderer = new SheetRenderer(this);
        renderer.WritePartialCache();
    }

    public void ApplyBounds(CellStyle2 style)
    {
        SheetRenderer renderer = new SheetRenderer(this);
        renderer.CreateEntry(style);
    }

    public void ApplyBoundsAt(int row, int column, CellStyle2 style)
    {
        SheetRenderer renderer = new SheetRenderer(this);
        renderer.BuildSegment(row, column, style);
    }

    internal bool TryShiftRows(int row, int count)
    {
        // Returns true when a deletion starting at or above BaseRow reaches BottomRow. For
        // example, row 5 with count -4, BaseRow 5 and BottomRow 8 gives 5+4-1=8, which is at least
        // 8.
        if (count < 0 && row <= BaseRow && row - count - 1 >= BottomRow)
        {
            return true;
        }

        // Changes at or above BaseRow move all four row fields by count. A row inside the range
        // throws, and rows below it leave the range unchanged.
        if (row <= BaseRow)
        {
            BaseRow += count;
            FirstIndex += count;
            BaseIndex += count;
            BottomRow += count;
            return false;
        }

        if (row <= BottomRow)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }

        return false;
    }

    internal bool TryShiftColumns(int column, int count)
    {
        // Column form of TryShiftRows: it returns true when a deletion starting at or before
        // EndRow reaches StartColumn.
        if (count < 0 && column <= EndRow && column - count - 1 >= StartColumn)
        {
            return true;
        }

        // Otherwise, a change at or before EndRow moves EndRow, ColumnOffset and StartColumn by
        // count.
        if (column <= EndRow)
        {
            EndRow += count;
            ColumnOffset += count;
            StartColumn += count;
            return false;
        }

        if (column <= BottomRow)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        }

        return false;
    }
}
