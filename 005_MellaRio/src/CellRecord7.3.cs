/*
 * Computes a position-dependent cell style for a rectangular cell region, and builds a record as a
 * shifted copy of another. TryMatch rejects cells outside the inclusive BaseIndex..BottomRow by
 * ColumnStart..ColumnEnd rectangle. For other cells it starts from the value group's opcode 0
 * entry and passes it through CopyStyleFrom with opcodes chosen by the cell's position against
 * fps, EndColumnOffset, the aoxa counts of PrimaryTable and SecondaryTable, and the last row and
 * column. CopyFromAt and CopyFromMirrored clone a source record moved to a new start row or start
 * column. Begin attaches a group built from the source's value as Session.
 */
using System;

internal partial class CellRecord7 {
    internal CellXfData TryMatch(int row, int column) {
        // Bounds are inclusive on both ends; cells outside the rectangle get null instead of a
        // style.
        if (row < BaseIndex || row > BottomRow || column < ColumnStart || column > ColumnEnd) {
            return null;
        }
        Group2 a = Value();
        CellXfData b = null;
        // b stays null when the group has no opcode 0 entry, and every later CopyStyleFrom call
        // still receives that b.
        Capture c = a.aira().avck((Opcode)0);
        if (c != null) {
            b = c.yza();
        }
        // Rows BaseIndex through BaseIndex + aoxa inclusive match; for example, BaseIndex 4 and
        // aoxa 2 cover rows 4, 5 and 6.
        if (row >= BaseIndex && row <= BaseIndex + SecondaryTable().aoxa()) {
            CopyStyleFrom(b, (Opcode)9);
        }
        if (column >= ColumnStart && column <= ColumnStart + PrimaryTable().aoxa()) {
            CopyStyleFrom(b, (Opcode)8);
        }
        if (row == fps) {
            CopyStyleFrom(b, (Opcode)5);
        }
        if (row == fps + 1) {
            CopyStyleFrom(b, (Opcode)6);
        }
        if (column == EndColumnOffset) {
            CopyStyleFrom(b, (Opcode)3);
        }
        if (column == EndColumnOffset + 1) {
            CopyStyleFrom(b, (Opcode)4);
        }
        // The >=4, >=3 and >=2 blocks are not exclusive. With aoxa 4, the cell at row fps+1,
        // column ColumnStart+1 gets opcode 20 from this block, 20 again from the next, then 19.
        if (PrimaryTable().aoxa() >= 4) {
            if (row == fps && column >= ColumnStart + 2) {
                CopyStyleFrom(b, (Opcode)21);
            }
            if (row == fps + 1 && column >= ColumnStart + 1) {
                CopyStyleFrom(b, (Opcode)20);
            }
            if (row == fps + 2) {
                CopyStyleFrom(b, (Opcode)19);
            }
        }
        if (PrimaryTable().aoxa() >= 3) {
            if (row == fps + 1 && column >= ColumnStart + 1) {
                CopyStyleFrom(b, (Opcode)20);
            }
            if (row == fps + 2) {
                CopyStyleFrom(b, (Opcode)19);
            }
        }
        if (PrimaryTable().aoxa() >= 2 && row == fps + 1 && column >= ColumnStart + 1) {
            CopyStyleFrom(b, (Opcode)19);
        }
        // These blocks follow the same pattern for columns, keyed on EndColumnOffset and BaseIndex
        // where the blocks above use fps and ColumnStart.
        if (SecondaryTable().aoxa() >= 4) {
            if (column == EndColumnOffset && row >= BaseIndex + 2) {
                CopyStyleFrom(b, (Opcode)17);
            }
            if (column == EndColumnOffset + 1 && row >= BaseIndex + 1) {
                CopyStyleFrom(b, (Opcode)16);
            }
            if (column == EndColumnOffset + 2) {
                CopyStyleFrom(b, (Opcode)15);
            }
        }
        if (SecondaryTable().aoxa() >= 3) {
            if (column == EndColumnOffset + 1 && row >= BaseIndex + 1) {
                CopyStyleFrom(b, (Opcode)16);
            }
            if (column == EndColumnOffset + 2) {
                CopyStyleFrom(b, (Opcode)15);
            }
        }
        if (SecondaryTable().aoxa() >= 2 && column == EndColumnOffset + 1 && row >= BaseIndex + 1) {
            CopyStyleFrom(b, (Opcode)15);
        }
        // Opcode 28 is applied once for each Children entry whose second element is 13, so two
        // such entries apply it twice; every entry must be an int array of length two or more.
        if (column == ColumnEnd) {
            System.Collections.ArrayList children = Children;
            for (int e = 0; e < children.Count; e++) {
                int[] g = (int[])children[e];
                if (g[1] == 13) {
                    CopyStyleFrom(b, (Opcode)28);
                }
            }
        }
        if (row == BottomRow) {
            System.Collections.ArrayList fields = Fields;
            for (int l = 0; l < fields.Count; l++) {
                int[] n = (int[])fields[l];
                if (n[1] == 13) {
                    CopyStyleFrom(b, (Opcode)29);
                }
            }
        }
        // The top-left corner is handled last, after every other rule has run for that cell.
        if (row == BaseIndex && column == ColumnStart) {
            CopyStyleFrom(b, (Opcode)11);
        }
        return b;
    }

    /// <summary>
    /// Makes this record a copy of source whose region starts at row index, keeping the source's
    /// columns.
    /// </summary>
    internal void CopyFromAt(CellRecord7 source, int index) {
        // When source has raw Items, only those byte arrays are deep-copied and the method
        // returns, leaving bounds, lists and helpers as they were.
        if (source.Items != null) {
            Items = new System.Collections.ArrayList();
            foreach (byte[] item in source.Items) {
                byte[] copy = new byte[item.Length];
                System.Array.Copy(item, copy, copy.Length);
                Items.Add(copy);
            }
            return;
        }
        BaseIndex = index;
        ColumnStart = source.ColumnStart;
        // Row values shift by index - source.BaseIndex. For example, BaseIndex 10, BottomRow 20
        // and fps 12 with index 30 give BottomRow 40 and fps 32.
        BottomRow = source.BottomRow + index - source.BaseIndex;
        ColumnEnd = source.ColumnEnd;
        EndColumnOffset = source.EndColumnOffset;
        fps = source.fps + index - source.BaseIndex;
        FrozenRows = source.FrozenRows + index - source.BaseIndex;
        Dirty = source.Dirty;
        // Fields and Children are deep-copied only when Dirty is set; otherwise this record keeps
        // whatever lists it already has.
        if (Dirty) {
            if (source.Fields != null) {
                Fields = new System.Collections.ArrayList(source.Fields.Count);
                foreach (int[] field in source.Fields) {
                    int[] copy = new int[field.Length];
                    System.Array.Copy(field, copy, copy.Length);
                    Fields.Add(copy);
                }
            }
            if (source.Children != null) {
                Children = new System.Collections.ArrayList(source.Children.Count);
                foreach (int[] child in source.Children) {
                    int[] copy = new int[child.Length];
                    System.Array.Copy(child, copy, copy.Length);
                    Children.Add(copy);
                }
            }
        }
        // Each helper is created fresh with this record as owner and then loaded from the source's
        // matching helper; Builder is not recreated, only loaded from source.Builder.
        Content = new ContextSnapshot(this);
        Content.akit(source.Content);
        RecordContext context = Host.sna;
        Anchor = context.kuf().sht().abwx(source.Anchor, context);
        Alternation = new Alternation(this, source.Label2());
        Alternation.lbz(source.Alternation);
        Borders = new BorderTable(this);
        Borders.akjj(source.Borders);
        Cache = new Cache();
        Cache.abvx(source.Cache);
        Builder.fvc(source.Builder);
    }

    /// <summary>
    /// Works like CopyFromAt, but the region is moved to start at column index while the row values
    /// are copied unchanged.
    /// </summary>
    internal void CopyFromMirrored(CellRecord7 source, int index) {
        if (source.Items != null) {
            Items = new System.Collections.ArrayList();
            foreach (byte[] item in source.Items) {
                byte[] copy = new byte[item.Length];
                System.Array.Copy(item, copy, copy.Length);
                Items.Add(copy);
            }
            return;
        }
        BaseIndex = source.BaseIndex;
        ColumnStart = index;
        BottomRow = source.BottomRow;
        // For example, ColumnStart 2, ColumnEnd 7 and EndColumnOffset 3 with index 5 give
        // ColumnEnd 10 and EndColumnOffset 6.
        ColumnEnd = source.ColumnEnd + index - source.ColumnStart;
        EndColumnOffset = source.EndColumnOffset + index - source.ColumnStart;
        fps = source.fps;
        FrozenRows = source.FrozenRows;
        Dirty = source.Dirty;
        if (Dirty) {
            if (source.Fields != null) {
                Fields = new System.Collections.ArrayList(source.Fields.Count);
                foreach (int[] field in source.Fields) {
                    int[] copy = new int[field.Length];
                    System.Array.Copy(field, copy, copy.Length);
                    Fields.Add(copy);
                }
            }
            if (source.Children != null) {
                Children = new System.Collections.ArrayList(source.Children.Count);
                foreach (int[] child in source.Children) {
                    int[] copy = new int[child.Length];
                    System.Array.Copy(child, copy, copy.Length);
                    Children.Add(copy);
                }
            }
        }
        Content = new ContextSnapshot(this);
        Content.akit(source.Content);
        RecordContext context = Host.sna;
        Anchor = context.kuf().sht().abwx(source.Anchor, context);
        Alternation = new Alternation(this, source.Label2());
        Alternation.lbz(source.Alternation);
        Borders = new BorderTable(this);
        Borders.akjj(source.Borders);
        Cache = new Cache();
        Cache.abvx(source.Cache);
        Builder.fvc(source.Builder);
    }

    public void Begin(CellRecord7 source) {
        WorkbookContext context = Host.sna.kug().adzh();
        // A source that has entries but no Session leaves this record unchanged; a source with no
        // entries goes on even without a Session.
        if (source.Entries.Count != 0 && source.Session == null) {
            return;
        }
        // The group is fetched by the index arwn returns for the source value's airb result, then
        // loaded with the source value.
        int index = context.shw().arwn(source.Value().airb());
        Group2 group = context.shw().arwj(index);
        group.aira(source.Value());
        // Visibility is applied from the group's airb result before the group is stored as
        // Session.
        ApplyVisibility(group.airb());
        Session = group;
    }
}
