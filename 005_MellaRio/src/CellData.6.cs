/*
 * Extends CellData with pass-through properties over its own members and the Attributes fields, a
 * bit-packed flag word (Attributes.akye) holding a toggle bit and a four-bit level, and a lazily
 * created SelectionModel. Values passes string arrays to and from Block: writes make Block private
 * first if another CellData shares it. Synchronize re-reads each Block.alac entry and then removes
 * fragments from FieldCollection. Render-style calls hand off to a new SheetRenderer, and the
 * TryShift methods move the stored bounds when rows or columns are inserted or deleted.
 */
using System;
using System.Collections;

internal partial class CellData
{
    public string Title2
    {
        get { return Title; }
        set { Title = value; }
    }

    /// <summary>
    /// AutoFit is exposed as read-only through IsExpanded3 and write-only through IsExpanded2;
    /// IsSorted is split the same way between IsVisible and IsVisible2.
    /// </summary>
    public bool IsExpanded3
    {
        get { return AutoFit; }
    }

    public bool IsExpanded2
    {
        set { AutoFit = value; }
    }

    public bool IsVisible
    {
        get { return IsSorted; }
    }

    public bool IsVisible2
    {
        set { IsSorted = value; }
    }

    private string Name
    {
        get { return Attributes.akyg; }
        set { Attributes.akyg = value; }
    }

    private string Description
    {
        get { return Attributes.akyh; }
        set { Attributes.akyh = value; }
    }

    private string Comment
    {
        get { return Attributes.akyi; }
        set { Attributes.akyi = value; }
    }

    /// <summary>
    /// The SelectionModel is created on first read and cached in Selection, so every later read
    /// returns that same instance.
    /// </summary>
    public SelectionModel Parser
    {
        get
        {
            if (Selection == null)
                Selection = new SelectionModel(this, Host.tab);

            return Selection;
        }
    }

    public ToggleState State
    {
        get
        {
            // Bit 0 of akye is the toggle flag; the other bits do not affect State.
            if ((Attributes.akye & 1) == 1)
                return ToggleState.On;

            return ToggleState.Off;
        }
    }

    public void SetState(ToggleState state)
    {
        switch (state)
        {
            case ToggleState.Off:
                // ANDing with 65534 clears only bit 0 and keeps the other fifteen bits;
                // ToggleState values other than Off and On leave the flags unchanged.
                Attributes.akye &= 65534;
                return;
            case ToggleState.On:
                Attributes.akye |= 1;
                return;
        }
    }

    public int Level2
    {
        // Mask 30 selects bits 1 to 4, giving a level from 0 to 15; for example akye = 23 gives 23
        // & 30 = 22, shifted right to 11.
        get { return (Attributes.akye & 30) >> 1; }
    }

    /// <summary>
    /// Only levels 0 to 15 fit the four-bit field; SetLevel(5) clears bits 1 to 4 and ORs in 10, so
    /// Level2 then reads 5.
    /// </summary>
    public void SetLevel(int level)
    {
        ushort mask = 30;
        Attributes.akye &= (ushort)~mask;
        Attributes.akye |= (ushort)(level << 1);
    }

    public string Address
    {
        get { return Attributes.akyc; }
        set { Attributes.akyc = value; }
    }

    public bool IsBuffered
    {
        get { return Block.albi(1); }
        // The setter does nothing when Block is null.
        set
        {
            if (Block != null)
                Block.albi(value);
        }
    }

    public void SetBuffered(bool value)
    {
        Block.albi(value, 1);
    }

    public bool HasMore
    {
        get
        {
            if (Block != null)
                return Block.albm();

            return false;
        }
    }

    public bool IsLocked3
    {
        get { return IsLocked; }
        set { IsLocked = value; }
    }

    public string[] Values
    {
        get { return LoadValues(); }
        set { ApplyValues(value); }
    }

    /// <summary>
    /// A null cell is ignored; when the first test holds, the formula without its first character
    /// is parsed and copied into ajfe, ajfd and ajfb.
    /// </summary>
    private void ParseCell(CellReference cell, string formula)
    {
        if (cell == null)
            return;

        if (formula.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)) != -1
            && formula.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)) == -1)
        {
            if (cell.ajfc != null)
                cell.ajfc = Host.tab.lfz().aeno().srr().qfz(formula.Substring(1)).zjs();

            cell.ajfe = formula.Substring(1);
            cell.ajfd = cell.ajfc;
            cell.ajfb = cell.ajfc.lmz();
            return;
        }

        string name = "";
        int firstIndex = formula.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        int secondIndex = formula.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));

        // With only the first marker found, the name is the text before it; with both found, the
        // first character is skipped, so firstIndex 6 gives formula.Substring(1, 5).
        if (firstIndex != -1)
        {
            if (secondIndex == -1)
                name = formula.Substring(0, firstIndex);
            else
                name = formula.Substring(1, firstIndex - 1);
        }

        Worksheet5 sheet = Host.tab.lfz().aeno().ssh(name);
        // If no sheet matches the name, the cell is left unchanged.
        if (sheet == null)
            return;

        ArrayRange range = sheet.lgb().afpr(formula);
        cell.ajfc = range;
        cell.ajfd = range;
        cell.ajfb = range.lmz();
    }

    /// <summary>
    /// Null entries are skipped; each other entry i is applied to Block.alac[i], or to albb when
    /// Block has no alac array.
    /// </summary>
    public void ApplyValues(string[] values)
    {
        bool shared = false;

        for (int i = 0; i < values.Length; i++)
        {
            string value = values[i];
            if (value == null)
                continue;

            Session sheets = Host.tab.lfz().aeno();
            // Every sheet's lgd collection is scanned for another CellData that holds the same
            // Block object.
            for (int j = 0; j < sheets.Count; j++)
            {
                Worksheet5 sheet = sheets.ssg(j);
                for (int k = 0; k < sheet.lgd().Count; k++)
                {
                    CellData other = sheet.lgd().tac(k);
                    if (other != this && other.Block == Block)
                    {
                        shared = true;
                        break;
                    }
                }
            }

            if (shared)
            {
                // The counter is incremented before the copy is built so the copy gets a new
                // number; the copy then replaces Block and is registered through acle, leaving the
                // other holders on the old block.
                Block.alaa.aclb++;
                BookModel copy = new BookModel(Block.alaa, Block.alaa.aclb, Host.tab);
                copy.albi(Block);
                Block = copy;
                Block.alaa.acle(copy);
            }

            if (Block.alac == null)
            {
                if (value.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)) != -1
                    && value.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)) == -1)
                    Block.albb = value.Substring(1);
            }
            else if (i < Block.alac.Length)
            {
                ParseCell(Block.alac[i], value);
            }
        }
    }

    public string[] LoadValues()
    {
        if (Block == null)
            return null;

        // Values are returned only for Row or Page blocks that have an alac array; in every other
        // case the result is null.
        if (Block.alab != SheetKind.Row && Block.alab != SheetKind.Page)
            return null;

        if (Block.alac == null)
            return null;

        return Block.albi();
    }

    public void Synchronize()
    {
        // A missing Block raises FormulaException with InvalidData, while a Block with no alac
        // array just returns.
        if (Block == null)
            throw new FormulaException(ErrorCode.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));

        if (Block.alac == null)
            return;

        for (int i = 0; i < Block.alac.Length; i++)
        {
            ArrayRange source = Block.alac[i].ajfd;
            Block.albi(Block.alac[i].ajfh());
            ArrayList items = new ArrayList();
            if (Block.alan != null)
                Block.albi(items);

            // SyncItems runs when the entry's range differs from the range saved before albi was
            // called, or when the record count is not alag plus the item count.
            if ((source != null && !Block.alac[i].ajfc.lmy().Equals(source.lmy()))
                || Records.apmf() != Block.alag + items.Count)
                SyncItems(Block.alac[i].ajfc.lmy());
        }

        RebuildGroups();
        int count = FieldCollection.Count;
        ArrayList matches = new ArrayList();

        // The count is taken before the loop, and matching fragments are collected first and
        // processed only after the scan ends.
        for (int i = 0; i < count; i++)
        {
            Fragment fragment = FieldCollection.aept(i);
            for (int j = 0; j < fragment.aepq.anin.Count; j++)
            {
                ItemLink link = (ItemLink)fragment.aepq.anin[j];
                if (link == null)
                    continue;

                ushort index = link.jnf();
                // Links whose index is 65534 are skipped.
                if (index == 65534)
                    continue;

                if (link.jmo.Count <= 0)
                    continue;

                if (Records.apmg(index).qco == null)
                    continue;

                if (Records.apmg(index).qco.apgv.Count <= 1)
                    continue;

                matches.Add(FieldCollection.aept(i));
                // The break stops at the first matching link, so each fragment is added to matches
                // at most once.
                break;
            }
        }

        foreach (Fragment fragment in matches)
            FieldCollection.aept(fragment);
    }

    /// <summary>
    /// Reset, Apply, Commit, Insert and InsertAt each build a new SheetRenderer over this cell and
    /// delegate to it.
    /// </summary>
    public void Reset()
    {
        SheetRenderer renderer = new SheetRenderer(this);
        renderer.ExportAll();
    }

    internal void Apply(WorkbookContext context, string name)
    {
        SheetRenderer renderer = new SheetRenderer(this);
        renderer.Export(context, name);
    }

    public void Commit()
    {
        SheetRenderer renderer = new SheetRenderer(this);
        renderer.ExportFiltered();
    }

    public void Insert(CellRange range)
    {
        SheetRenderer renderer = new SheetRenderer(this);
        renderer.asju(range);
    }

    public void InsertAt(int row, int column, CellRange range)
    {
        SheetRenderer renderer = new SheetRenderer(this);
        renderer.BuildCells(row, column, range);
    }

    internal bool TryShiftLeft(int index, int count)
    {
        // True means a deletion covers the whole span; for example Left 3, Right 5, index 2, count
        // -4 gives 2 + 4 - 1 = 5, which reaches Right.
        if (count < 0 && index <= Left && index - count - 1 >= Right)
            return true;

        // An edit at or before Left shifts all four column bounds by count; inserting 3 at index 2
        // with Left 3 and Right 5 gives 6 and 8.
        if (index <= Left)
        {
            Left += count;
            AnchorRow += count;
            BaseRow += count;
            Right += count;
            return false;
        }

        if (index > Right)
            return false;

        // An index strictly inside the span, after Left and up to Right, throws.
        throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
    }

    /// <summary>
    /// Same rules as TryShiftLeft, applied to Top, Center and Bottom.
    /// </summary>
    internal bool TryShiftUp(int index, int count)
    {
        if (count < 0 && index <= Top && index - count - 1 >= Bottom)
            return true;

        if (index <= Top)
        {
            Top += count;
            Center += count;
            Bottom += count;
            return false;
        }

        if (index > Bottom)
            return false;

        throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
    }
}
