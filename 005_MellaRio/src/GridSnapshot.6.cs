/*
 * Exposes a grid snapshot's settings as properties stored in ColumnFinder fields, in packed bits
 * of akzv, or on the Node token, and keeps the snapshot's item list and coordinates current.
 * LoadItems first gives this snapshot its own copy of Node if another snapshot on any sheet holds
 * the same one, then hands each item to ResolveCell, which points the matching encoder at a sheet
 * cell or range. RefreshCells later re-reads each encoder's formula text and calls ApplyBounds
 * when a range or the pivot cache count no longer matches. Write calls go through a new
 * SheetWriter each time, and TryShiftRows and TryShiftColumns move the stored coordinates by an
 * offset.
 */
using System;
using System.Collections;

internal partial class GridSnapshot
{
    public string PendingText
    {
        set { pendingText = value; }
    }

    public bool IsDirty
    {
        get { return this.AllowEdit; }
        set { this.AllowEdit = value; }
    }

    public bool IsCalculated
    {
        get { return this.AllowSort; }
        set { this.AllowSort = value; }
    }

    /// <summary>
    /// Label, Hint and Note keep no state of their own; they read and write fields of ColumnFinder.
    /// </summary>
    private string Label
    {
        get { return this.ColumnFinder.akzx; }
        set { this.ColumnFinder.akzx = value; }
    }

    private string Hint
    {
        get { return this.ColumnFinder.akzy; }
        set { this.ColumnFinder.akzy = value; }
    }

    private string Note
    {
        get { return this.ColumnFinder.akzz; }
        set { this.ColumnFinder.akzz = value; }
    }

    /// <summary>
    /// The CellContext is built on first read and cached, so every later read returns the same
    /// instance.
    /// </summary>
    public CellContext Context
    {
        get
        {
            if (ContextCache == null)
            {
                ContextCache = new CellContext(this, Book.tbs);
            }

            return ContextCache;
        }
    }

    /// <summary>
    /// Bit 0 of akzv holds visibility: clear means Visible and set means Hidden. The setter leaves
    /// the other bits unchanged.
    /// </summary>
    public CellVisibility Mode
    {
        get
        {
            switch (this.ColumnFinder.akzv & 1)
            {
                case 0:
                    return CellVisibility.Visible;
                case 1:
                    return CellVisibility.Hidden;
            }
            return CellVisibility.Visible;
        }
        set
        {
            switch (value)
            {
                case CellVisibility.Visible:
                    this.ColumnFinder.akzv &= 0xFFFE;
                    return;

                case CellVisibility.Hidden:
                    this.ColumnFinder.akzv |= 1;
                    return;
            }
        }
    }

    /// <summary>
    /// Level is held in bits 1 to 4 of akzv, so the getter returns 0 to 15. For example, akzv =
    /// 0x0B gives (0x0B &amp; 0x1E) = 0x0A, shifted right once, which is 5.
    /// </summary>
    public int Level
    {
        get
        {
            return (this.ColumnFinder.akzv & 0x1E) >> 1;
        }
        set
        {
            ushort mask = 0x1E;
            // These bits are cleared before the OR, so the old level does not mix with the new
            // one.
            this.ColumnFinder.akzv &= (ushort)~mask;
            this.ColumnFinder.akzv |= (ushort)(value << 1);
        }
    }

    public string Caption
    {
        get { return this.ColumnFinder.akzt; }
        set { this.ColumnFinder.akzt = value; }
    }

    public bool Active
    {
        get { return this.Node.alcz(1); }
        set { this.Node.alcz(value, 1); }
    }

    /// <summary>
    /// Unlike Active, this property checks Node: the getter returns false and the setter does
    /// nothing when Node is null.
    /// </summary>
    public bool HasChildren
    {
        get
        {
            if (this.Node != null)
            {
                return this.Node.aldd();
            }
            return false;
        }
        set
        {
            if (this.Node != null)
            {
                this.Node.alcz(value);
            }
        }
    }

    public bool Locked
    {
        get { return this.LockedFlag; }
        set { this.LockedFlag = value; }
    }

    public string[] Items
    {
        get { return this.CollectItems(); }
        set { this.LoadItems(value); }
    }

    private void ResolveCell(FormulaEncoder encoder, string text)
    {
        if (encoder == null)
        {
            return;
        }

        // The first branch handles a name-only reference: the text after its first character
        // becomes FallbackName, and the range is looked up through the workbook by that name.
        if (text.IndexOf("") != -1 && text.IndexOf("") == -1)
        {
            if (encoder.range != null)
            {
                encoder.range = this.Book.tbs.lhp().aepe().sth().qhp(text.Substring(1)).zli();
            }
            encoder.FallbackName = text.Substring(1);
            encoder.SecondRange = encoder.range;
            encoder.sheetSource = encoder.range.loq();
            return;
        }

        // Otherwise the sheet name is cut from the text in front of the first marker, leaving out
        // a leading character when the second marker is present. The sheet's lookup then resolves
        // the full text to a cell.
        string sheetName = "";
        int first = text.IndexOf("");
        int second = text.IndexOf("");
        if (first != -1)
        {
            if (second == -1)
            {
                sheetName = text.Substring(0, first);
            }
            else
            {
                sheetName = text.Substring(1, first - 1);
            }
        }

        SheetModel sheet = this.Book.tbs.lhp().aepe().sty(sheetName);
        if (sheet != null)
        {
            Observer cell = sheet.lhr().afrh(text);
            encoder.range = cell;
            encoder.SecondRange = cell;
            encoder.sheetSource = cell.loq();
        }
    }

    public void LoadItems(string[] items)
    {
        bool shared = false;
        // Null entries are skipped, and their encoders keep their current bindings.
        for (int index = 0; index < items.Length; index++)
        {
            string item = items[index];
            if (item == null)
                continue;

            WorkbookContext2 sheets = Book.tbs.lhp().aepe();
            for (int sheetIndex = 0; sheetIndex < sheets.Count; sheetIndex++)
            {
                SheetModel sheet = sheets.stx(sheetIndex);
                for (int i = 0; i < sheet.lht().Count; i++)
                {
                    GridSnapshot other = sheet.lht().tbt(i);
                    // If any other snapshot references the same Node, this snapshot takes a
                    // private copy before the change, so the other snapshots keep their values.
                    if (other != this && other.Node == Node)
                    {
                        shared = true;
                        break;
                    }
                }
            }

            if (shared)
            {
                // The counter on albr is bumped first, and the copy is created with the new value
                // and then registered with albr.
                Node.albr.acmr++;
                ArrayToken copy = new ArrayToken(Node.albr, Node.albr.acmr, Book.tbs);
                copy.alcz(Node);
                Node = copy;
                Node.albr.acmu(copy);
            }

            if (Node.albt == null)
            {
                if (item.IndexOf("") != -1 && item.IndexOf("") == -1)
                {
                    Node.alcs = item.Substring(1);
                }
            }
            else if (index < Node.albt.Length)
            {
                ResolveCell(Node.albt[index], item);
            }
        }
    }

    public string[] CollectItems()
    {
        if (this.Node == null)
        {
            return null;
        }

        // Null is returned when there is no Node, when its kind is neither Cell nor Table, or when
        // it has no encoders.
        var kind = this.Node.albs;
        if (kind != LockKind.Cell && kind != LockKind.Table)
        {
            return null;
        }
        if (this.Node.albt == null)
        {
            return null;
        }
        return this.Node.alcz();
    }

    public void RefreshCells()
    {
        if (Node == null)
        {
            throw new SpreadsheetException2(ErrorCode2.InvalidData, "");
        }

        if (Node.albt == null)
            return;

        for (int index = 0; index < Node.albt.Length; index++)
        {
            // The range held before re-parsing is kept so it can be compared with the range
            // produced by the new formula text.
            Observer previous = Node.albt[index].SecondRange;
            Node.alcz(Node.albt[index].GetFormulaText());
            ArrayList collected = new ArrayList();
            if (Node.alce != null)
            {
                Node.alcz(collected);
            }

            if (previous != null)
            {
                Bounds2 bounds = Node.albt[index].range.lop();
                // When the bounds have changed, they are applied and the count check below is
                // skipped for this encoder.
                if (!bounds.Equals(previous.lop()))
                {
                    ApplyBounds(Node.albt[index].range.lop());
                    continue;
                }
            }

            // When the bounds are unchanged, ApplyBounds is still called if the pivot cache count
            // differs from albx plus the number of items collected.
            if (PivotCache().apnw() != Node.albx + collected.Count)
            {
                ApplyBounds(Node.albt[index].range.lop());
            }
        }

        ResetItems();
        int count = Entries.Count;
        ArrayList matched = new ArrayList();
        // An entry is matched when one of its flags has a mask other than 65534, holds items, and
        // its pivot field's apim list has more than one element.
        for (int i = 0; i < count; i++)
        {
            CellFormatInfo entry = Entries.aerj(i);
            for (int j = 0; j < entry.aerg.anke.Count; j++)
            {
                PackedFlags flags = (PackedFlags)entry.aerg.anke[j];
                if (flags == null)
                    continue;
                ushort mask = flags.Mask;
                if (mask == 65534 || entry.aerg.anke.Count <= 0 || flags.items.Count <= 0)
                    continue;
                if (PivotCache().apnx(mask).qee == null || PivotCache().apnx(mask).qee.apim.Count <= 1)
                    continue;
                matched.Add(Entries.aerj(i));
                break;
            }
        }

        // Matched entries are passed to Entries.aerj only after the indexed loop has finished, so
        // the loop runs over an unchanged list.
        foreach (CellFormatInfo entry in matched)
        {
            Entries.aerj(entry);
        }
    }

    /// <summary>
    /// Each write method creates its own SheetWriter, so nothing is carried from one call to the
    /// next.
    /// </summary>
    public void ApplyChanges()
    {
        SheetWriter writer = new SheetWriter(this);
        writer.aslr();
    }

    internal void WriteValue(Workbook4 A_0, string A_1)
    {
        SheetWriter writer = new SheetWriter(this);
        writer.asln(A_0, A_1);
    }

    public void Flush()
    {
        SheetWriter writer = new SheetWriter(this);
        writer.asls();
    }

    public void WriteFormat(CellComment A_0)
    {
        SheetWriter writer = new SheetWriter(this);
        writer.aslm(A_0);
    }

    public void WriteFormatRange(int A_0, int A_1, CellComment A_2)
    {
        SheetWriter writer = new SheetWriter(this);
        writer.asln(A_0, A_1, A_2);
    }

    internal bool TryShiftRows(int A_0, int A_1)
    {
        // True is returned when a negative offset covers the whole span. For example, A_0 = 5, A_1
        // = -10, OriginX = 5 and EndX = 14 give 5 + 10 - 1 = 14, which is at least EndX.
        if (A_1 < 0 && A_0 <= OriginX && A_0 - A_1 - 1 >= EndX)
        {
            return true;
        }
        // A start at or before OriginX moves all four row fields by A_1. A start strictly inside
        // the span throws, and a start after EndX changes nothing.
        if (A_0 <= OriginX)
        {
            OriginX += A_1;
            ShiftA += A_1;
            CellX += A_1;
            EndX += A_1;
            return false;
        }
        if (A_0 <= EndX)
        {
            throw new ArgumentException("");
        }
        return false;
    }

    internal bool TryShiftColumns(int A_0, int A_1)
    {
        // This works like TryShiftRows, but on ColLeft, CellY and ColRight.
        if (A_1 < 0 && A_0 <= ColLeft && A_0 - A_1 - 1 >= ColRight)
        {
            return true;
        }
        if (A_0 <= ColLeft)
        {
            ColLeft += A_1;
            CellY += A_1;
            ColRight += A_1;
            return false;
        }
        if (A_0 <= EndX)
        {
            throw new ArgumentException("");
        }
        return false;
    }
}
