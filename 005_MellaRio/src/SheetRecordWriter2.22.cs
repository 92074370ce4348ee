/*
 * Builds key strings and record rows by walking a tree of FormulaNode children level by level,
 * with RecordList2 supplying one BlockNode per level. CollectKeys writes strings into atpo
 * starting at slot atpl, and moves atpl on as each slot is finished. FillRecordRange drives a
 * shared int array whose cells 0 to 3 hold row fields and whose cells from 4 onward hold one child
 * index per level, and it hands that array to atqk for each emitted row. At level 0, both walks
 * append trailing entries whose number depends on atoz, atpa and the count of atos.gbg();
 * WriteRangeHeader and WriteIndexedValue reuse the same array for that tail.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordWriter2
{
    /// <summary>
    /// Recursive, with A_2 as the depth of A_0. Each child's slot gets the prefix string plus
    /// depth+1, appended when the slot already starts with the prefix, so a non-leaf child and its
    /// descendants build one slot. With prefix P, a non-leaf child at depth 0 sets P1; its first
    /// leaf child at depth 1 makes that P1P2 and moves atpl on; the next leaf starts a fresh slot,
    /// P2 if it was empty.
    /// </summary>
    private void CollectKeys(FormulaNode A_0, RecordList2 A_1, int A_2)
    {
        int index = 0;
        FormulaNode child;
        string key = null;
        string nodeKey = null;
        string childKey = null;
        int count = 0;
        BlockNode block = null;
        // A null node or one without children writes nothing and leaves atpl unchanged.
        if (A_0 == null || A_0.qkx == null || A_0.qkx.Count == 0)
        {
            return;
        }
        for (index = 0; index < A_0.qkx.Count; index++)
        {
            child = (FormulaNode) A_0.qkx[index];
            // At the last level of A_1 the slot is finished and atpl moves on.
            if (A_2 + 1 == A_1.Count())
            {
                key = (string) this.atpo[this.atpl];
                if (key != null && key.StartsWith(RecordTableEnumerator.b("", 3)))
                {
                    this.atpo[this.atpl] = key + RecordTableEnumerator.b("", 3) + (A_2 + 1);
                }
                else
                {
                    this.atpo[this.atpl] = RecordTableEnumerator.b("", 3) + (A_2 + 1);
                }
                this.atpl++;
            }
            else if (child.qku.oet())
            {
                // A child whose qku.oet() holds is closed like a leaf, without descending.
                nodeKey = (string) this.atpo[this.atpl];
                if (nodeKey != null && nodeKey.StartsWith(RecordTableEnumerator.b("", 3)))
                {
                    this.atpo[this.atpl] = nodeKey + RecordTableEnumerator.b("", 3) + (A_2 + 1);
                }
                else
                {
                    this.atpo[this.atpl] = RecordTableEnumerator.b("", 3) + (A_2 + 1);
                }
                this.atpl++;
            }
            else
            {
                // Other children leave atpl where it is, so the recursive call keeps appending
                // deeper keys to this same slot.
                childKey = (string) this.atpo[this.atpl];
                if (childKey != null && childKey.StartsWith(RecordTableEnumerator.b("", 3)))
                {
                    this.atpo[this.atpl] = childKey + RecordTableEnumerator.b("", 3) + (A_2 + 1);
                }
                else
                {
                    this.atpo[this.atpl] = RecordTableEnumerator.b("", 3) + (A_2 + 1);
                }
                CollectKeys(child, A_1, A_2 + 1);
            }
        }
        // At level 0, bare-prefix slots follow: none unless atos.gbu() holds, one when atoz is not
        // LayoutMode.A, otherwise one per atos.gbg() entry if atos.gbd() has more than one entry.
        if (A_2 == 0)
        {
            if (!this.atos.gbu())
            {
                return;
            }
            if (this.atoz != LayoutMode.A)
            {
                this.atpo[this.atpl] = RecordTableEnumerator.b("", 3);
                this.atpl++;
                return;
            }
            if (this.atos.gbd().Count() <= 1)
            {
                return;
            }
            count = this.atos.gbg().Count();
            for (int i = 0; i < count; i++)
            {
                this.atpo[this.atpl] = RecordTableEnumerator.b("", 3);
                this.atpl++;
            }
            return;
        }
        if (A_2 + 1 > A_1.Count())
        {
            return;
        }
        // Here A_2 is at least 1, so this is the parent level's block.
        block = A_1.aqse(A_2 - 1);
        if (block.qnb())
        {
            return;
        }
        if (this.atoz != LayoutMode.A)
        {
            this.atpo[this.atpl] = RecordTableEnumerator.b("", 3) + A_2;
            this.atpl++;
            return;
        }
        // block.qmx() equal to atpa or atpa - 1 adds nothing, greater adds one slot, smaller adds
        // one per atos.gbg() entry; with atpa 3, qmx 5 adds one, qmx 1 adds gbg().Count().
        if (block.qmx() - this.atpa == -1 || block.qmx() == this.atpa)
        {
            return;
        }
        if (block.qmx() >= this.atpa)
        {
            this.atpo[this.atpl] = RecordTableEnumerator.b("", 3) + A_2;
            this.atpl++;
            return;
        }
        count = this.atos.gbg().Count();
        for (int i = 0; i < count; i++)
        {
            this.atpo[this.atpl] = RecordTableEnumerator.b("", 3) + A_2;
            this.atpl++;
        }
    }

    /// <summary>
    /// A_2 is the row buffer shared across the whole recursion, and cell 4 + A_3 holds the current
    /// child index at level A_3. atqk emits rows from the buffer as it stands, so each write before
    /// a call shapes that row. A_4 passes unchanged into every recursive call.
    /// </summary>
    private void FillRecordRange(FormulaNode A_0, RecordList2 A_1, int[] A_2, int A_3, bool A_4)
    {
        int index = 0;
        FormulaNode child;
        BlockNode block = A_1.aqse(A_3);
        // Cell 0 is restored to this value after the loop, so callers see it unchanged.
        int saved = A_2[0];
        bool flag = block.qmt();
        if (!flag && block.qnp() && block.qns() > 0 && block.qns() < this.atos.gbg().Count())
        {
            this.RewriteEntries(A_0, A_1, A_3);
        }
        for (index = 0; index < A_0.qkx.Count; index++)
        {
            child = (FormulaNode) A_0.qkx[index];
            A_2[4 + A_3] = child.qkv;
            if (flag)
            {
                // Each child's oeq() value goes into bits 1 and up of cell 3 and is cleared at the
                // end of that child's pass.
                A_2[3] |= child.qku.oeq() << 1;
            }
            if (A_3 + 1 == A_1.Count())
            {
                A_2[2] = A_3 + 1;
                atqk(A_2, child.qkw);
                A_2[0] = A_3;
            }
            else if (child.qku.oet())
            {
                A_2[2] = A_3 + 1;
                // Levels below this one get 32767 because this branch does not descend.
                for (int i = A_3 + 1; i < A_1.Count(); i++)
                {
                    A_2[4 + i] = 32767;
                }
                // When atoz matches A_1's state and this level is above atpa, rows repeat per
                // atos.gbg() entry with the entry index in cell 4 + atpa and in cell 3; otherwise
                // one row.
                if (this.atoz != A_1.State() || A_3 >= this.atpa)
                {
                    atqk(A_2, child.qkw);
                }
                else if (!block.qmv())
                {
                    // Index 0 is written first and the loop starts at 1, so a gbg() count of 3
                    // gives rows 0, 1, 2; the qmv() branch writes one row first, then 0, 1, 2.
                    A_2[4 + this.atpa] = 0;
                    atqk(A_2, child.qkw);
                    A_2[2] = this.atpa + 1;
                    A_2[0] = this.atpa;
                    for (int i = 1; i < this.atos.gbg().Count(); i++)
                    {
                        A_2[3] |= i << 1;
                        A_2[4 + this.atpa] = i;
                        atqk(A_2, child.qkw);
                        // Masking with 65025 clears bits 1 through 8, dropping the ORed index
                        // while keeping bit 0 and bits 9 and up.
                        A_2[3] &= 65025;
                    }
                    A_2[0] = A_3;
                }
                else
                {
                    atqk(A_2, child.qkw);
                    A_2[2] = this.atpa + 1;
                    A_2[0] = this.atpa;
                    for (int i = 0; i < this.atos.gbg().Count(); i++)
                    {
                        A_2[3] |= i << 1;
                        A_2[4 + this.atpa] = i;
                        atqk(A_2, child.qkw);
                        A_2[3] &= 65025;
                    }
                    A_2[0] = A_3;
                }
                A_2[2] = A_3 + 1;
            }
            else if (flag)
            {
                FillRecordRange(child, A_1, A_2, A_3 + 1, A_4);
            }
            else
            {
                bool handled = false;
                bool written = false;
                // In LayoutMode.E, a qmv() block under a parent without qmv() writes the child's
                // row before descending, skipping the branch below.
                if (A_1.State() == LayoutMode.E && A_3 > 0 && !A_1.aqse(A_3 - 1).qmv() && A_1.aqse(A_3).qmv())
                {
                    A_2[0] = A_3;
                    A_2[2] = A_3;
                    atqk(A_2, child.qkw);
                    written = true;
                }
                if (A_1.State() == LayoutMode.E && !written)
                {
                    if (!block.qmv())
                    {
                        if (child.qkx.Count > 0 && index > 0)
                        {
                            A_2[0] = A_3;
                        }
                    }
                    else
                    {
                        // A qmv() block writes the child's row before descending, passing its list
                        // only when qob() holds, then advances cell 0.
                        A_2[0] = A_3;
                        A_2[2] = A_3 + 1;
                        for (int i = A_3 + 1; i < A_1.Count(); i++)
                        {
                            A_2[4 + i] = 32767;
                        }
                        if (block.qob())
                        {
                            atqk(A_2, child.qkw);
                        }
                        else
                        {
                            atqk(A_2, (ArrayList) null);
                        }
                        A_2[0]++;
                        handled = true;
                    }
                }
                FillRecordRange(child, A_1, A_2, A_3 + 1, A_4);
                // Without that earlier row, a qmv() block still advances cell 0 after its first
                // child.
                if (index == 0 && !handled && block.qmv())
                {
                    A_2[0]++;
                }
                if (child.qkx.Count > 0)
                {
                    if (A_1.State() == LayoutMode.A)
                    {
                        // WriteSpanFlags is skipped only when A_4 holds and A_1 has at most two
                        // levels or block 0's qnb() holds.
                        if (!A_4 || (A_1.Count() > 2 && !A_1.aqse(0).qnb()))
                        {
                            A_2[0] = saved;
                            A_2[1] = 1;
                            A_2[2] = 1;
                            A_2[4] = index;
                            this.WriteSpanFlags(A_2, A_3, A_1, block, child.qkw);
                        }
                        if (A_4)
                        {
                            A_2[0] = saved;
                        }
                    }
                    else if (block.qmv() ? !block.qob() : !block.qnb())
                    {
                        A_2[0] = A_3;
                        this.WriteSpanFlags(A_2, A_3, A_1, block, child.qkw);
                    }
                }
            }
            if (flag)
            {
                A_2[3] &= 65025;
            }
        }
        A_2[0] = saved;
        // The rest runs once, at the top level, after the whole tree is written.
        if (A_3 != 0)
        {
            return;
        }
        if (this.HasMultipleSlots(A_1))
        {
            this.WriteRangeHeader(A_2, A_1);
        }
        // A single gbd() or gbe() entry with qlz -2 or 65534 ends the method for the matching
        // state.
        if (this.atos.gbd().Count() == 1 && (this.atos.gbd().aqse(0).qlz == -2 || this.atos.gbd().aqse(0).qlz == 65534) && A_1.State() == LayoutMode.A)
        {
            return;
        }
        if (this.atos.gbe().Count() == 1 && (this.atos.gbe().aqse(0).qlz == -2 || this.atos.gbe().aqse(0).qlz == 65534) && A_1.State() == LayoutMode.E)
        {
            return;
        }
        if ((this.atos.gbu() && A_1.State() == LayoutMode.A) || (this.atos.gbs() && A_1.State() == LayoutMode.E))
        {
            // Bit 0 of cell 3 is set when gbh()'s qls equals A_1.CurrentState, for either mode.
            if (this.atos.gbh() != null && ((this.atos.gbh().qls == LayoutMode.E && A_1.CurrentState == LayoutMode.E) || (this.atos.gbh().qls == LayoutMode.A && A_1.CurrentState == LayoutMode.A)))
            {
                A_2[3] |= 1;
            }
            A_2[0] = 0;
            A_2[1] = 13;
            A_2[2] = 1;
            A_2[3] |= 0xa00;
            A_2[4] = 0;
            // Every level below 0 is marked 32767 for the closing row.
            for (int i = 1; i < A_1.Count(); i++)
            {
                A_2[4 + i] = 32767;
            }
            if (this.atoz == A_1.State() && A_3 < this.atpa)
            {
                this.WriteIndexedValue(A_2, A_3);
                return;
            }
            atqk(A_2, this.atow);
        }
    }

    /// <summary>
    /// Writes one row per qmc() entry of the last block whose oer() is false, storing its position
    /// in A_0[length] before WriteCellFlags. Bit 0x400 of cell 3 is set throughout and cleared at
    /// the end by masking with 64511; cell 1 is then reset to 0.
    /// </summary>
    private void WriteRangeHeader(int[] A_0, RecordList2 A_1)
    {
        int index = 0;
        CellKey2 key;
        int length = A_1.Count() - 1;
        BlockNode block = A_1.aqse(length);
        A_0[0] = length + 1;
        A_0[2] = length;
        A_0[3] |= 0x400;
        for (int i = 0; i < A_1.Count() - 1; i++)
        {
            A_0[4 + i] = 32767;
        }
        for (index = 0; index < block.qmc().qle(); index++)
        {
            key = block.qmc().qlf(index);
            if (key.oer())
            {
                continue;
            }
            A_0[length] = index;
            this.WriteCellFlags(A_0, length, A_1, block);
        }
        A_0[3] &= 64511;
        A_0[1] = 0;
    }

    /// <summary>
    /// Emits one row per atos.gbg() entry, with that entry's index in bits 1 and up of cell 3 for
    /// its row only.
    /// </summary>
    private void WriteIndexedValue(int[] A_0, int A_1)
    {
        int index = 0;
        for (index = 0; index < this.atos.gbg().Count(); index++)
        {
            this.atos.gbg().aqse(index);
            A_0[3] |= index << 1;
            atqk(A_0);
            A_0[3] &= 65025;
        }
    }
}
