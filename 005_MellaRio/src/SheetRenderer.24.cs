/*
 * Turns summary, footer and header entries into output. The two EmitSubtotals overloads walk one
 * entry's aggregate flags, writing a code from 1 to 12 into slot 1 of a shared int array before
 * each MeasureRange or AddRowWithChildren call. BuildSummaryRows writes styled label and value
 * cells into the book's record table, and CountSummaryRows counts the same in-range summaries
 * without writing. CollectItems builds per-index exclusion tables from footers, headers, summaries
 * and palette cursors, then keeps each cached row that passes the Ranges filter and hits no
 * exclusion. Callers share the int array: its slots 1 to 3 are changed and, on the normal paths,
 * slot 1 ends as 0.
 */
using System;

internal partial class SheetRenderer
{
    #region 0
    /// <summary>
    /// Calls MeasureRange once for each selected code, with A_0[1] holding that code. When
    /// IsCompact or qns() is true, one call with code 1 covers the entry. Otherwise each flag from
    /// Sum to VarP that is set maps to a code from 2 to 12, in that fixed order. An entry with Sum
    /// and Average set therefore gives two calls, first with 2 and then with 5.
    /// </summary>
    private void EmitSubtotals(int[] A_0, int A_1, EntryList A_2, CellEntry3 A_3)
    {
        // When qno(None) is true nothing is emitted, and A_0[1] keeps the caller's value because
        // the reset at the end is skipped.
        if (A_3.qno(BorderEdges2.None))
        {
            return;
        }
        if (this.IsCompact || A_3.qns())
        {
            A_0[1] = 1;
            MeasureRange(A_0, A_1);
        }
        else
        {
            if (A_3.qno(BorderEdges2.Sum))
            {
                A_0[1] = 2;
                MeasureRange(A_0, A_1);
            }
            if (A_3.qno(BorderEdges2.Count))
            {
                A_0[1] = 3;
                MeasureRange(A_0, A_1);
            }
            if (A_3.qno(BorderEdges2.CountA))
            {
                A_0[1] = 4;
                MeasureRange(A_0, A_1);
            }
            if (A_3.qno(BorderEdges2.Average))
            {
                A_0[1] = 5;
                MeasureRange(A_0, A_1);
            }
            if (A_3.qno(BorderEdges2.Max))
            {
                A_0[1] = 6;
                MeasureRange(A_0, A_1);
            }
            if (A_3.qno(BorderEdges2.Min))
            {
                A_0[1] = 7;
                MeasureRange(A_0, A_1);
            }
            if (A_3.qno(BorderEdges2.Product))
            {
                A_0[1] = 8;
                MeasureRange(A_0, A_1);
            }
            if (A_3.qno(BorderEdges2.StdDev))
            {
                A_0[1] = 9;
                MeasureRange(A_0, A_1);
            }
            if (A_3.qno(BorderEdges2.StdDevP))
            {
                A_0[1] = 10;
                MeasureRange(A_0, A_1);
            }
            if (A_3.qno(BorderEdges2.Var))
            {
                A_0[1] = 11;
                MeasureRange(A_0, A_1);
            }
            if (A_3.qno(BorderEdges2.VarP))
            {
                A_0[1] = 12;
                MeasureRange(A_0, A_1);
            }
        }
        // Restores slot 1 to 0 so that later users of the shared array do not see the last code.
        A_0[1] = 0;
    }

    /// <summary>
    /// Stores A_1 + 1 in slot 2 and sets flag 0x0200 in slot 3 for the duration of the call. When
    /// the list's CurrentLevel() equals mode and A_1 is below Capacity, the work goes to the
    /// measuring overload. Otherwise the same flag-to-code mapping adds rows to A_4 through
    /// AddRowWithChildren.
    /// </summary>
    private void EmitSubtotals(int[] A_0, int A_1, EntryList A_2, CellEntry3 A_3, System.Collections.ArrayList A_4)
    {
        A_0[2] = A_1 + 1;
        A_0[3] = (A_0[3] | 0x0200);
        if (A_2.CurrentLevel() == mode && A_1 < Capacity)
        {
            EmitSubtotals(A_0, A_1, A_2, A_3);
        }
        else if (!A_3.qno(BorderEdges2.None))
        {
            if (this.IsCompact || A_3.qns())
            {
                A_0[1] = 1;
                AddRowWithChildren(A_0, A_4);
            }
            else
            {
                if (A_3.qno(BorderEdges2.Sum))
                {
                    A_0[1] = 2;
                    AddRowWithChildren(A_0, A_4);
                }
                if (A_3.qno(BorderEdges2.Count))
                {
                    A_0[1] = 3;
                    AddRowWithChildren(A_0, A_4);
                }
                if (A_3.qno(BorderEdges2.CountA))
                {
                    A_0[1] = 4;
                    AddRowWithChildren(A_0, A_4);
                }
                if (A_3.qno(BorderEdges2.Average))
                {
                    A_0[1] = 5;
                    AddRowWithChildren(A_0, A_4);
                }
                if (A_3.qno(BorderEdges2.Max))
                {
                    A_0[1] = 6;
                    AddRowWithChildren(A_0, A_4);
                }
                if (A_3.qno(BorderEdges2.Min))
                {
                    A_0[1] = 7;
                    AddRowWithChildren(A_0, A_4);
                }
                if (A_3.qno(BorderEdges2.Product))
                {
                    A_0[1] = 8;
                    AddRowWithChildren(A_0, A_4);
                }
                if (A_3.qno(BorderEdges2.StdDev))
                {
                    A_0[1] = 9;
                    AddRowWithChildren(A_0, A_4);
                }
                if (A_3.qno(BorderEdges2.StdDevP))
                {
                    A_0[1] = 10;
                    AddRowWithChildren(A_0, A_4);
                }
                if (A_3.qno(BorderEdges2.Var))
                {
                    A_0[1] = 11;
                    AddRowWithChildren(A_0, A_4);
                }
                if (A_3.qno(BorderEdges2.VarP))
                {
                    A_0[1] = 12;
                    AddRowWithChildren(A_0, A_4);
                }
            }
        }
        // Masking with 0xFDFF clears the 0x0200 flag set on entry and also drops any bits above
        // the low 16; this runs on every path, the None case included.
        A_0[3] = (A_0[3] & 0xFDFF);
        A_0[1] = 0;
    }
    #endregion
    /// <summary>
    /// Writes a label cell and a value cell for each summary and returns index pairs sized by how
    /// many summaries had an in-range value index, or null when none did. The first coordinate is
    /// BaseRow minus the summary count plus the summary's index, so with BaseRow 20 and three
    /// summaries they land at 17, 18 and 19. The second coordinate is EndRow for the label and
    /// EndRow + 1 for the value.
    /// </summary>
    private int[][] BuildSummaryRows()
    {
        int v1 = context.EndRow;
        RecordTable3 v2 = context.Book.tkz.loi();
        Cell4 v3 = null;
        CellStyle2 v4 = null;
        int v5 = context.BaseRow - context.Summaries().aqtq();
        CellEntry3 v6;
        object v8;
        int v9 = 0;
        int v10 = -1;
        int v11 = -1;
        for (int v12 = 0; v12 < context.Summaries().aqtq(); v12++)
        {
            v6 = context.Summaries().aqtp(v12);
            v3 = v2.agqz(v5 + v12, v1, false);
            v3.uaw(v6.qok());
            // The style is built only on the first summary; its stored positions are then reused
            // by every later cell, so all summaries share them.
            if (v10 == -1)
            {
                v4 = v3.__nc75cb66ae28d8ebc6eded002();
                v4.apch(true);
                v4.apcl().abai(BorderSide.Left).bbcf(PatternKind.Thin);
                v4.apcl().abai(BorderSide.Bottom).bbcf(PatternKind.Thin);
                v4.apcl().abai(BorderSide.Right).bbcf(PatternKind.Thin);
                v4.apcl().abai(BorderSide.Bottom).bbcf(PatternKind.Thin);
                v3.Attach(v4);
                v11 = v3.GetStoredPosition();
                v4.apch(true);
                v3.Attach(v4);
                v10 = v3.GetStoredPosition();
            }
            // Every label cell takes position v10 and every value cell takes v11, both captured in
            // the first iteration.
            v3.SetPosition(v10);
            v3 = v2.agqz(v5 + v12, v1 + 1, false);
            v3.SetPosition(v11);
            // The accepted range is 0 to qmo() inclusive; an index outside it writes a placeholder
            // value, and that summary is not counted in v9.
            if (v6.qpj() < 0 || v6.qpj() > v6.qnm().qmo())
            {
                v3.uaw(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
            }
            else
            {
                v8 = v6.qnm().qmp((int)v6.qpj()).ogh();
                // A null value from the reference is replaced by the same placeholder used for
                // out-of-range indexes, so the value cell is never set to null.
                if (v8 == null)
                {
                    v8 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
                }
                v3.uba(v8);
                v9++;
            }
        }

        if (v9 == 0)
        {
            return null;
        }

        // BuildIndexPairs receives only the count of in-range summaries, not which ones they were.
        return BuildIndexPairs(v9);
    }

    /// <summary>
    /// Applies the same in-range test as BuildSummaryRows without touching the table. For the same
    /// summaries, both methods therefore return null together or call BuildIndexPairs with the same
    /// count.
    /// </summary>
    private int[][] CountSummaryRows()
    {
        int v0 = 0;
        for (int v1 = 0; v1 < context.Summaries().aqtq(); v1++)
        {
            CellEntry3 v2 = context.Summaries().aqtp(v1);
            if (v2.qpj() >= 0 && v2.qpj() <= v2.qnm().qmo())
            {
                v0++;
            }
        }

        if (v0 == 0)
        {
            return null;
        }

        return BuildIndexPairs(v0);
    }

    /// <summary>
    /// Turns on apcu for the style and passes Dashed and A_2 to the line's hah. It then adds the
    /// cell flag for the line's side. Only Left, Right, Bottom and Diagonal are matched; any other
    /// side sets no flag.
    /// </summary>
    private void ApplyBorderLine(CellStyle2 A_0, BorderLine A_1, int A_2)
    {
        A_0.apcu(true);
        A_1.bbca.hah(BorderLineStyle.Dashed, A_2);
        switch (A_1.bbcf())
        {
            case BorderSide.Left:
                A_0.apce(CellFlag.LeftBorder);
                break;
            case BorderSide.Right:
                A_0.apce(CellFlag.RightBorder);
                break;
            case BorderSide.Bottom:
                A_0.apce(CellFlag.BottomBorder);
                break;
            case BorderSide.Diagonal:
                A_0.apce(CellFlag.DiagonalBorder);
                break;
        }
    }

    #region 1
    /// <summary>
    /// Rebuilds ExtraItems from the object[] rows in qps. A row is kept only if it passes the
    /// Ranges filter and none of its int values appears in the exclusion table for its index.
    /// visitedFlags is read first because its length fixes how many tables there can be, one for
    /// each index that qna.qnt() can return.
    /// </summary>
    internal void CollectItems()
    {
        this.visitedFlags = this.context.Link.amej.qpt;
        this.ExtraItems = new System.Collections.ArrayList();
        System.Collections.ArrayList v0 = this.context.Link.amej.qps;
        // Counts the exclusion tables created; when it stays 0, the exclusion pass below is
        // skipped.
        int v1 = 0;
        System.Collections.Hashtable[] v2 = new System.Collections.Hashtable[this.visitedFlags.Length];
        for (int v3 = 0; v3 < this.context.Footers().aqtq(); v3++)
        {
            CellEntry3 v4 = this.context.Footers().aqtp(v3);
            // Footer entries with qod() set add no exclusions; headers and palette entries use the
            // same skip, but summaries do not.
            if (v4.qod())
            {
                continue;
            }

            for (int v5 = 0; v5 < v4.qnm().qmo(); v5++)
            {
                CellReference2 v6 = v4.qnm().qmp(v5);
                if (!v6.ogb())
                {
                    continue;
                }

                System.Collections.Hashtable v7 = v2[v4.qna.qnt()];
                if (v7 == null)
                {
                    v7 = new System.Collections.Hashtable();
                    v2[v4.qna.qnt()] = v7;
                    v1 = (v1 + 1);
                }

                // Hashtable.Add throws ArgumentException on a duplicate key, so one oga() value
                // added twice for the same index, from any of the four sources, stops the
                // collection.
                v7.Add(v6.oga(), true);
            }
        }

        for (int v8 = 0; v8 < this.context.Headers().aqtq(); v8++)
        {
            CellEntry3 v9 = this.context.Headers().aqtp(v8);
            if (v9.qod())
            {
                continue;
            }

            for (int v10 = 0; v10 < v9.qnm().qmo(); v10++)
            {
                CellReference2 v11 = v9.qnm().qmp(v10);
                if (!v11.ogb())
                {
                    continue;
                }

                System.Collections.Hashtable v12 = v2[v9.qna.qnt()];
                if (v12 == null)
                {
                    v12 = new System.Collections.Hashtable();
                    v2[v9.qna.qnt()] = v12;
                    v1 = (v1 + 1);
                }

                v12.Add(v11.oga(), true);
            }
        }

        for (int v13 = 0; v13 < this.context.Summaries().aqtq(); v13++)
        {
            CellEntry3 v14 = this.context.Summaries().aqtp(v13);
            for (int v15 = 0; v15 < v14.qnm().qmo(); v15++)
            {
                CellReference2 v16 = v14.qnm().qmp(v15);
                if (!v16.ogb())
                {
                    continue;
                }

                System.Collections.Hashtable v17 = v2[v14.qna.qnt()];
                if (v17 == null)
                {
                    v17 = new System.Collections.Hashtable();
                    v2[v14.qna.qnt()] = v17;
                    v1 = (v1 + 1);
                }

                v17.Add(v16.oga(), true);
            }
        }

        // Palette cursors select references differently: a reference counts when the cursor's
        // range model accepts its ogh() value through agss, not when ogb() is true.
        if (this.context.Palette() != null && this.context.Palette().Count > 0)
        {
            for (int v18 = 0; v18 < this.context.Palette().Count; v18++)
            {
                SheetCursor v19 = this.context.Palette().adly(v18);
                if (CellHelper.fzj(v19.parent))
                {
                    continue;
                }

                SheetRangeModel v20 = v19.Cursor();
                CellEntry3 v21 = this.context.Entries().aqtp(v19.position);
                if (v21.qod())
                {
                    continue;
                }

                for (int v22 = 0; v22 < v21.qnm().qmo(); v22++)
                {
                    CellReference2 v23 = v21.qnm().qmp(v22);
                    if (!v20.agss(v23.ogh()))
                    {
                        continue;
                    }

                    System.Collections.Hashtable v24 = v2[v21.qna.qnt()];
                    if (v24 == null)
                    {
                        v24 = new System.Collections.Hashtable();
                        v2[v21.qna.qnt()] = v24;
                        v1 = (v1 + 1);
                    }

                    v24.Add(v23.oga(), true);
                }
            }
        }

        for (int v25 = 0; v25 < v0.Count; v25++)
        {
            object[] v26 = (object[])v0[v25];
            bool v27 = true;
            // Ranges holds [index, value] pairs, and a row passes only if each indexed slot is
            // null or holds that int. With the pair [2, 5], a row whose slot 2 is 5 or null passes
            // and one holding 4 is dropped. A non-null slot that is not an int fails the cast with
            // InvalidCastException.
            if (this.Ranges != null)
            {
                for (int v28 = 0; v28 < this.Ranges.Length; v28++)
                {
                    int v29 = this.Ranges[v28][0];
                    int v30 = this.Ranges[v28][1];
                    if (v26[v29] != null && (int)v26[v29] != v30)
                    {
                        v27 = false;
                        break;
                    }
                }

                if (!v27)
                {
                    continue;
                }
            }

            if (v1 != 0)
            {
                for (int v31 = 0; v31 < v2.Length; v31++)
                {
                    System.Collections.Hashtable v32 = v2[v31];
                    // Only int slots are looked up, so a slot holding any other type never
                    // excludes its row. Each row needs at least as many slots as visitedFlags has
                    // entries.
                    if (v32 != null && v26[v31] != null && v26[v31] is int && v32[v26[v31]] != null)
                    {
                        v27 = false;
                        break;
                    }
                }

                if (!v27)
                {
                    continue;
                }
            }

            // Rows are added in the order they appear in qps.
            this.ExtraItems.Add(new ChildEntry(v26));
        }
    }
    #endregion
    /// <summary>
    /// Returns null for every input without reading its arguments, so callers must handle a null
    /// list.
    /// </summary>
    internal System.Collections.ArrayList SelectMatches(System.Collections.ArrayList A_0, CacheField A_1, bool A_2, EntryList A_3)
    {
        return null;
    }
}
