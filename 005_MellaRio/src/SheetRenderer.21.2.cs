/*
 * Computes the layout bounds of the region held in asie (Right, Bottom, BaseRow, AnchorRow,
 * Center) and builds an index-keyed table of entry strings from an item tree. ComputeSpans reads
 * only asie and the asit, asis and asiv fields, and picks one of several layouts from flags and
 * the apmf() values of the Primary, Secondary and Fallback lists. Initialize resets the shared
 * index and tables, then runs BuildEntries over the Secondary list from root asig, then
 * CollectRangeKeys. BuildEntries recurses through child nodes and shares nextIndex as a running
 * write position into asiy, so entries land in tree-walk order.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRenderer {
    private void ComputeSpans() {
        int left = this.asie.Left;
        int top = this.asie.Top;
        if (this.asit) {
            // With asit set the box is fixed: for left=3, top=2 this gives Right 16, Bottom 8,
            // BaseRow and AnchorRow 4, Center 3.
            this.asie.Right = left + 13;
            this.asie.Bottom = top + 6;
            int baseRow = left + 1;
            this.asie.BaseRow = baseRow;
            this.asie.AnchorRow = baseRow;
            this.asie.Center = top + 1;
            return;
        }
        // start moves one past left unless the skip count is zero, asie is not expanded, or a
        // single Primary record with qda of -2 is hidden and not dirty.
        int start = left + 1;
        if (this.ResolveSkipCount() == 0 || !this.asie.IsExpanded3()
            || (this.asie.Primary().apmf() == 1 && this.asie.Primary().apmg(0).qda == -2
                && this.asie.IsHidden2 && !this.asie.IsDirty2())) {
            start = left;
        }
        // hasFallback selects between the fixed 13-wide layout and layouts sized from list
        // lengths.
        bool hasFallback = this.asie.Fallback().apmf() != 0 || this.asie.Grouped();
        if (!this.asis) {
            if (!hasFallback) {
                this.asie.Right = left + 13;
                this.asie.BaseRow = start;
                this.asie.AnchorRow = start;
                this.asie.Center = top + this.asiv;
                this.asie.Bottom = top + 5 + this.asiv;
                return;
            }
            this.asie.Center = top + this.asiv;
            this.asie.AnchorRow = start;
            // Bottom extends by one less than the Fallback apmf() value: with 3, Bottom = Center +
            // 2; with 0 it stays at Center.
            int extra = this.asie.Fallback().apmf() == 0 ? 0 : this.asie.Fallback().apmf() - 1;
            this.asie.Bottom = this.asie.Center + extra;
            this.asie.BaseRow = left + 1;
            if (this.asie.Secondary().apmf() != 0) {
                // Right spans Rows.Count entries starting at BaseRow, so 5 rows from BaseRow 4
                // gives Right 8.
                this.asie.Right = this.asie.BaseRow + this.asie.Rows.Count - 1;
            } else {
                this.asie.Right = this.asie.BaseRow;
            }
            return;
        }
        if (!hasFallback) {
            this.asie.Right = left + 13;
            this.asie.Bottom = top + this.asiv + 5;
            this.asie.AnchorRow = start;
            this.asie.BaseRow = (left + this.asie.Primary().apmf() == 0) ? 1 : this.asie.Primary().apmf();
            this.asie.Center = top + this.asiv;
            return;
        }
        this.asie.Center = top + this.asiv;
        // AnchorRow stays at start when Primary is non-empty, when asie is clean and the tab is
        // not a chart, or when the current cell uses the outline layout; otherwise it moves down
        // one.
        bool anchorAtStart = this.asie.Primary().apmf() != 0
            || (!this.asie.IsDirty2() && this.asie.Host.tab.lfz().aeok() != SheetTabKind.Chart)
            || (this.asie.CurrentCell() != null && this.asie.CurrentCell().qct == LayoutMode.Outline);
        if (anchorAtStart) {
            this.asie.AnchorRow = start;
        } else {
            this.asie.AnchorRow = start + 1;
        }
        if (this.asie.Primary().apmf() != 0) {
            // Bottom follows Columns.Count, and when there are no columns it falls back to the
            // Primary apmf() value.
            this.asie.Bottom = this.asie.Center + this.asie.Columns.Count - 1;
            if (this.asie.Columns.Count == 0) {
                this.asie.Bottom = this.asie.Center + this.asie.Primary().apmf() - 1;
            }
            // One more row is reserved below the Primary entries when expanded and there is no
            // current cell, more than one Primary entry, or a single visible one in tabular
            // layout.
            bool extraRow = this.asie.IsExpanded3()
                && (this.asie.CurrentCell() == null || this.asie.Primary().apmf() > 1
                    || (!this.asie.IsHidden2 && this.asie.Primary().apmf() == 1
                        && this.asie.CurrentCell().qct == LayoutMode.Tabular));
            if (extraRow) {
                this.asie.BaseRow = left + this.asie.Primary().apmf() + 1;
            } else {
                this.asie.BaseRow = left + this.asie.Primary().apmf();
            }
        } else {
            if (this.asie.Fallback().apmf() != 0 || !this.asie.IsDirty2()) {
                this.asie.Bottom = this.asie.Center;
            } else {
                // Only a dirty asie with no Fallback entries gets the 6-row extension.
                this.asie.Bottom = this.asie.Center + 6;
            }
            bool baseAtStart = (!this.asie.IsDirty2()
                    && (this.asie.Host.tab.lfz().aeok() == SheetTabKind.Dialog
                        || this.asie.Host.tab.lfz().aeok() == SheetTabKind.Macro))
                || (this.asie.CurrentCell() != null && this.asie.CurrentCell().qct == LayoutMode.Outline);
            if (baseAtStart) {
                this.asie.BaseRow = start;
            } else {
                this.asie.BaseRow = start + 1;
            }
        }
        // Right comes from Rows.Count when Secondary has entries, collapses to BaseRow with only
        // Fallback entries, and otherwise spans 13 past BaseRow.
        if (this.asie.Secondary().apmf() != 0) {
            this.asie.Right = this.asie.BaseRow + this.asie.Rows.Count - 1;
        } else if (this.asie.Fallback().apmf() != 0) {
            this.asie.Right = this.asie.BaseRow;
        } else {
            this.asie.Right = this.asie.BaseRow + 13;
        }
    }

    private void Initialize() {
        this.nextIndex = 0;
        // The tables are replaced before the walk, so entries from an earlier run do not carry
        // over.
        this.asix = 0;
        this.asiy = new Hashtable();
        this.rowNames = new Hashtable();
        this.BuildEntries(this.asig, this.asie.Secondary(), 0);
        this.CollectRangeKeys(this.RowTableB, this.asie.Primary(), 0);
    }

    /// <summary>
    /// Each child writes into asiy at nextIndex; a missing Hashtable key reads back as null, so a
    /// fresh slot takes the plain marker plus depth.
    /// </summary>
    private void BuildEntries(ItemNode node, CellList cells, int level) {
        if (node == null || node.qby == null || node.qby.Count == 0) {
            return;
        }
        for (int i = 0; i < node.qby.Count; i++) {
            ItemNode child = (ItemNode)node.qby[i];
            // At the deepest level the Secondary list covers, each child takes one slot and is not
            // descended into.
            if (level + 1 == cells.apmf()) {
                string text = (string)this.asiy[this.nextIndex];
                if (text != null && text.StartsWith(RecordTableEnumerator.b("", 0))) {
                    this.asiy[this.nextIndex] = text + RecordTableEnumerator.b("", 0) + (level + 1);
                } else {
                    this.asiy[this.nextIndex] = RecordTableEnumerator.b("", 0) + (level + 1);
                }
                this.nextIndex++;
            } else if (child.qbv.nwp()) {
                string text2 = (string)this.asiy[this.nextIndex];
                if (text2 != null && text2.StartsWith(RecordTableEnumerator.b("", 0))) {
                    this.asiy[this.nextIndex] = text2 + RecordTableEnumerator.b("", 0) + (level + 1);
                } else {
                    this.asiy[this.nextIndex] = RecordTableEnumerator.b("", 0) + (level + 1);
                }
                // Indexes of children whose qbv reports nwp() are collected in asiz, and a
                // following blank marker slot is added when the level's record reports qfc().
                this.asiz.Add(this.nextIndex);
                this.nextIndex++;
                Record2 record = cells.apmg(level);
                if (record.qfc()) {
                    this.asiy[this.nextIndex] = RecordTableEnumerator.b("", 0);
                    this.nextIndex++;
                }
            } else {
                Record2 record2 = cells.apmg(level);
                string text3 = (string)this.asiy[this.nextIndex];
                if (text3 != null && text3.StartsWith(RecordTableEnumerator.b("", 0))) {
                    this.asiy[this.nextIndex] = text3 + RecordTableEnumerator.b("", 0) + (level + 1);
                } else {
                    this.asiy[this.nextIndex] = RecordTableEnumerator.b("", 0) + (level + 1);
                }
                // The slot is only consumed when the record reports qfe(); otherwise the child's
                // own first entry overwrites or appends to it.
                if (record2.qfe()) {
                    this.nextIndex++;
                }
                this.BuildEntries(child, cells, level + 1);
            }
        }
        // After the children of a nested node, a closing entry tagged with the parent depth is
        // written, driven by the record one level up.
        if (level != 0) {
            if (level + 1 > cells.apmf()) {
                return;
            }
            Record2 previous = cells.apmg(level - 1);
            if (!previous.qec()) {
                if (this.asil != LayoutMode.Outline) {
                    if (!(previous.qfe() && previous.qfd())) {
                        this.asiy[this.nextIndex] = RecordTableEnumerator.b("", 0) + level;
                        this.nextIndex++;
                    }
                } else if (previous.qdx() - this.asim != -1 && previous.qdx() != this.asim) {
                    if (previous.qdx() >= this.asim) {
                        if (!(previous.qfe() && previous.qfd())) {
                            this.asiy[this.nextIndex] = RecordTableEnumerator.b("", 0) + level;
                            this.nextIndex++;
                        }
                    } else {
                        int count = this.asie.Fallback().apmf();
                        for (int j = 0; j < count; j++) {
                            this.asiy[this.nextIndex] = RecordTableEnumerator.b("", 0) + level;
                            this.nextIndex++;
                        }
                    }
                }
            }
            if (previous.qfc()) {
                // The marker is not written twice in a row, so a qfc() record after one already
                // closed adds nothing.
                string last = (string)this.asiy[this.nextIndex - 1];
                if (last == null || last != RecordTableEnumerator.b("", 0)) {
                    this.asiy[this.nextIndex] = RecordTableEnumerator.b("", 0);
                    this.nextIndex++;
                }
            }
            return;
        }
        // Root-level trailing entries are added only when asie reports IsFixed().
        if (!this.asie.IsFixed()) {
            return;
        }
        if (this.asil != LayoutMode.Outline) {
            this.asiy[this.nextIndex] = RecordTableEnumerator.b("", 0);
            this.nextIndex++;
            return;
        }
        // In outline layout the root adds one marker per Fallback entry, and only when Secondary
        // has more than one entry.
        if (this.asie.Secondary().apmf() <= 1) {
            return;
        }
        int total = this.asie.Fallback().apmf();
        for (int k = 0; k < total; k++) {
            this.asiy[this.nextIndex] = RecordTableEnumerator.b("", 0);
            this.nextIndex++;
        }
    }
}
