/*
 * Scans a worksheet block or picks among its record entries, and resolves the Session field into a
 * group, text or kind. Session can hold a string, a ValueKind2 or a Group2, and the Value, Text
 * and Kind properties each read it by testing its runtime type. CopyStyle merges selected parts of
 * one cell format into another, and CopyStyleFrom finds its template by resolving Value and
 * looking up a capture by opcode.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;
internal partial class CellRecord7
{
    /// <summary>
    /// Returns one int[2] of {row, column} for each cell in the block where the pattern, run
    /// against that cell, yields a true BooleanValue. The block is Placement() when usePlacement is
    /// true, otherwise ContentRange().
    /// </summary>
    internal ArrayList CollectCells(BinaryPattern pattern, bool usePlacement, ParseContext context)
    {
        int row;
        int column;
        ArrayElement current;
        ArrayList arrayList = new ArrayList();
        CellRange3 range = default(CellRange3);
        if (usePlacement)
        {
            range = Placement();
        }
        else
        {
            range = ContentRange();
        }
        // Both bounds are inclusive. A range with acpk greater than acpl, or acpm greater than
        // acpn, gives an empty list. For example, rows 2..3 and columns 0..1 visit four cells.
        for (row = range.acpk; row <= range.acpl; row++)
        {
            for (column = range.acpm; column <= range.acpn; column++)
            {
                Cell2 cell = Host.sna.kui().afbn(row, column);
                // The cell is wrapped for the given context and loaded into the pattern before the
                // pattern is evaluated.
                pattern.acfg(ArrayComparer.asfs(cell, context), false);
                current = pattern.acfe(context);
                if (((BooleanValue)(object)current).acfg())
                {
                    arrayList.Add(new int[]
                    {
                        row,
                        column
                    });
                }
            }
        }
        return arrayList;
    }
    /// <summary>
    /// Works like CollectCells, but each cell's value is compared with value through
    /// ValueConverter3 instead of through a pattern.
    /// </summary>
    internal ArrayList CollectValueCells(object value, bool usePlacement)
    {
        int row;
        int column;
        ArrayList arrayList = new ArrayList();
        CellRange3 range = default(CellRange3);
        if (usePlacement)
        {
            range = Placement();
        }
        else
        {
            range = ContentRange();
        }
        for (row = range.acpk; row <= range.acpl; row++)
        {
            for (column = range.acpm; column <= range.acpn; column++)
            {
                Cell2 cell = Host.sna.kui().afbn(row, column);
                object result = ValueConverter3.asgt(cell.tfd(), value, RecordTableEnumerator.b("", 10), false);
                // Only a boxed bool that is true counts. Any other result type, including false,
                // leaves the cell out.
                if (result is bool && (bool)result)
                {
                    arrayList.Add(new int[]
                    {
                        row,
                        column
                    });
                }
            }
        }
        return arrayList;
    }
    /// <summary>
    /// Does a linear scan of Fields, where each entry is an int[] viewed through ArrayRange. It
    /// returns the first index whose range passes jbe() and has jbg() equal to key. When nothing
    /// matches it returns 0, which is also the value returned for a match at the first entry.
    /// </summary>
    internal int FindRangeIndex(int key)
    {
        for (int i = 0; i < Fields.Count; i++)
        {
            ArrayRange range = new ArrayRange((int[])Fields[i]);
            if (range.jbe() && range.jbg() == key)
            {
                return i;
            }
        }
        return 0;
    }
    /// <summary>
    /// The index is offset by fps in both directions. With fps 3 and index 5, entry 2 is read, and
    /// a match at entry 4 returns 7. The entry at index - fps must hold more than position + 4
    /// values.
    /// </summary>
    internal int FindCellIndex(int index, int position)
    {
        int[] array = (int[])Fields[index - fps];
        ArrayRange range;
        // The value compared is the one four slots after position. It is checked against slot
        // position of every other entry that passes jbd().
        int target = array[position + 4];
        for (int i = 0; i < Fields.Count; i++)
        {
            range = new ArrayRange((int[])Fields[i]);
            if (range.jbd() && range.jba[position] == target)
            {
                return i + fps;
            }
        }
        return 0;
    }
    internal CellRecord7(WorkbookContext2 host)
    {
        this.Anchor2 = -1;
        this.Animated = true;
        this.HasFill = true;
        this.HasWrap = true;
        this.GroupMember = true;
        this.Header = RecordTableEnumerator.b("", 2);
        this.IsEnabled = true;
        this.isBusy = true;
        this.isDirty = true;
        this.Index = -1;
        this.flags = 19;
        // Host and the flag fields are assigned before the helper objects below, each of which is
        // given this.
        this.Host = host;
        this.Dirty = true;
        this.Content = new ContextSnapshot(this);
        this.Alternation = new Alternation(this);
        this.Borders = new BorderTable(this);
        this.Cache = new Cache();
        this.Builder = new CellSet();
        this.IsBold = true;
        this.IsItalic = true;
        this.Entries = new Entries(this);
        this.Cursor = new Cursor(this);
    }
    internal Group2 Value
    {
        // Resolves Session into a group. A string is looked up by name and a ValueKind2 by kind. A
        // Group2 is returned as stored. Any other non-null type falls back to kind 37, and null
        // falls back to kind 0.
        get
        {
            if (this.Session != null)
            {
                if (this.Session is string)
                {
                    return this.Host.sna.kuf().shw().arwk((string)this.Session);
                }
                if (this.Session is ValueKind2)
                {
                    return this.Host.sna.kuf().shw().arwj((ValueKind2)this.Session);
                }
                if (this.Session is Group2)
                {
                    return (Group2)this.Session;
                }
                return this.Host.sna.kuf().shw().arwj((ValueKind2)37);
            }
            else
            {
                return this.Host.sna.kuf().shw().arwj((ValueKind2)0);
            }
        }
        set
        {
            // The setter stores the group itself and, unlike the Text and Kind setters, leaves
            // IsEnabled alone.
            this.Session = value;
        }
    }
    public string Text
    {
        get
        {
            // Returns null when nothing is stored. Any value that is neither a Group2 nor a string
            // is treated as a ValueKind2 and formatted to text.
            if (this.Session != null)
            {
                if (this.Session is Group2)
                {
                    return ((Group2)this.Session).airb();
                }
                if (this.Session is string)
                {
                    return (string)this.Session;
                }
                return StringFormatter.fpb((ValueKind2)this.Session);
            }
            else
            {
                return null;
            }
        }
        set
        {
            this.IsEnabled = true;
            // Text that parses to a kind other than 85 or 0 is stored as that kind. Otherwise the
            // raw string is kept, which the Kind getter then reports as 85.
            ValueKind2 kind = StringFormatter.fpb(value);
            if (kind != (ValueKind2)85 && kind != (ValueKind2)0)
            {
                this.Session = kind;
                return;
            }
            this.Session = value;
        }
    }
    public ValueKind2 Kind
    {
        get
        {
            if (this.Session != null)
            {
                // A stored string reads back as kind 85, the same value the Text setter treats as
                // not being a known kind.
                if (this.Session is string)
                {
                    return (ValueKind2)85;
                }
                return (ValueKind2)this.Session;
            }
            else
            {
                return (ValueKind2)0;
            }
        }
        set
        {
            this.IsEnabled = true;
            this.Session = value;
        }
    }
    /// <summary>
    /// Copies into target only the parts whose flags template has set. Flag 11 gates flags 12, 13,
    /// 16 through 20 and 23. Flag 1 gates the four border flags. Flag 32 gates flags 33 through 35.
    /// </summary>
    void CopyStyle(CellXfData target, CellXfData template)
    {
        if (template.angq((ColorFlag)11))
        {
            if (template.angq((ColorFlag)13))
            {
                target.anhv().who(template.anhv().wic(), template.anhv().wik());
            }
            if (template.angq((ColorFlag)12))
            {
                target.anhv().whx(template.anhv().wif());
            }
            if (template.angq((ColorFlag)16))
            {
                target.anhv().wgw = template.anhv().wgw;
                // When a field is assigned directly, the matching flag is also marked on target.
                target.angt((ColorFlag)16);
            }
            if (template.angq((ColorFlag)18))
            {
                target.anhv().whl(template.anhv().whq());
            }
            if (template.angq((ColorFlag)17))
            {
                target.anhv().whr(template.anhv().whr());
            }
            if (template.angq((ColorFlag)19))
            {
                target.anhv().who(template.anhv().wib());
            }
            if (template.angq((ColorFlag)23))
            {
                target.anhv().who(template.anhv().whv());
            }
            if (template.angq((ColorFlag)20))
            {
                target.anhv().whj(template.anhv().whu());
            }
        }
        if (template.angq((ColorFlag)1))
        {
            // Border flags 2, 3, 4 and 5 map to the sides 1, 2, 4 and 8, and each side is copied
            // on its own.
            if (template.angq((ColorFlag)2))
            {
                target.anha().zqp((BorderSide)1).azbw(template.anha().zqp((BorderSide)1));
                target.angt((ColorFlag)2);
            }
            if (template.angq((ColorFlag)3))
            {
                target.anha().zqp((BorderSide)2).azbw(template.anha().zqp((BorderSide)2));
                target.angt((ColorFlag)3);
            }
            if (template.angq((ColorFlag)4))
            {
                target.anha().zqp((BorderSide)4).azbw(template.anha().zqp((BorderSide)4));
                target.angt((ColorFlag)4);
            }
            if (template.angq((ColorFlag)5))
            {
                target.anha().zqp((BorderSide)8).azbw(template.anha().zqp((BorderSide)8));
                target.angt((ColorFlag)5);
            }
        }
        if (template.angq((ColorFlag)32))
        {
            if (template.angq((ColorFlag)33))
            {
                // This runs before the flag 35 check, so when the template has both flags 33 and
                // 35, the template's own kind decides the branch below.
                target.angt(template.angy());
            }
            if (template.angq((ColorFlag)34))
            {
                target.anfz = template.anfz;
                target.angt((ColorFlag)34);
            }
            if (template.angq((ColorFlag)35))
            {
                // If target's kind is 0 or 1, it is set to kind 1. The template's anfy then goes
                // into target's anfz and flag 34 is marked. Any other kind keeps the value in anfy
                // and marks flag 35.
                if (target.angy() == (Kind)0 || target.angy() == (Kind)1)
                {
                    target.angt((Kind)1);
                    target.anfz = template.anfy;
                    target.angt((ColorFlag)34);
                }
                else
                {
                    target.anfy = template.anfy;
                    target.angt((ColorFlag)35);
                }
            }
        }
    }
    void CopyStyleFrom(CellXfData target, Opcode opcode)
    {
        // Resolving Value here goes through the Session rules above. When no capture exists for
        // the opcode, nothing is copied.
        Capture capture = this.Value.aira().avck(opcode);
        if (capture != null)
        {
            if (target != null)
            {
                this.CopyStyle(target, capture.yzb());
            }
            else
            {
                target = capture.yzb();
            }
        }
    }
}
