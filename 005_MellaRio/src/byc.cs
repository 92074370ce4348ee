internal partial class spr᩼ : __n4e0ab5482245502371a99386
{
    /// <summary>
    /// Works out the size of a block of columns xmc..xmd. It returns that size through A_0 and
    /// hands the row and column bounds to ᜈ. Every call starts by resetting the new result, ᜉ, ᜊ,
    /// ᜈ.wkg, ᜈ.wkh and A_0's size, so an early return still leaves zero width and height.
    /// </summary>
    public __nddbe09fb9902709d1e237b9a ᜁ(ref System.Drawing.RectangleF A_0)
    {
        int column, row;
        float width = 0, height = 0;
        var result = new __nddbe09fb9902709d1e237b9a();
        ᜈ.wjy = result;
        ᜉ = 0;
        ᜊ = 0;
        ᜈ.wkg = 0;
        ᜈ.wkh = 0;
        A_0.Width = 0;
        A_0.Height = 0;
        // Leaves early when the column bounds are negative or xmc is not below ᜮ.ᜁ. For example,
        // xmc = 5 with ᜮ.ᜁ = 3 returns the empty result with A_0 sized 0 by 0.
        if (xmc < 0 || xmd < 0 || xmc >= ᜮ.ᜁ)
        {
            return result;
        }
        for (column = xmc; column <= xmd; column++)
        {
            width += (float)(xlv.gvn().ouw(column) * 72 * ᜑ[0]);
        }
        for (row = ᜮ.sbi; row <= ᜮ.ᜂ; row++)
        {
            height += (float)(xlv.gvn().ova(row) * ᜑ[1]);
        }
        // Adds rows from xma..xmb that fall outside ᜮ.sbi..ᜂ, since the loop above already counted
        // the rows inside that band. If xma is negative, the loop does not run at all.
        for (row = xma; row <= xmb && row >= 0; row++)
        {
            if (row < ᜮ.sbi || row > ᜮ.ᜂ)
            {
                height += (float)(xlv.gvn().ᜇ(row) * 72 * ᜑ[1]);
            }
        }
        ᜈ.wka = ᜮ.sbi;
        // The guard above ensures xmc < ᜮ.ᜁ, so this Min always yields xmc. For example, xmc = 1
        // and ᜮ.ᜁ = 3 give 1.
        ᜈ.wkb = System.Math.Min(ᜮ.ᜁ, xmc);
        ᜈ.wkc = ᜮ.ᜂ;
        ᜈ.wkd = System.Math.Max(ᜮ.ᜃ, xmd);
        ᜈ.ᜟ = xlv.gvn();
        ᜈ.ᜎ();
        ᜈ.ᜂ();
        ᜈ.ᜇ();
        ᜈ.ᜄ();
        // ᜈ.ᜯ stays true while rows are passed to ᜁ below, and is cleared only once ᜈ's final
        // calls are done.
        ᜈ.ᜯ = true;
        ᜉ = ᜊ = 0;
        ᜈ.ᜫ = ᜑ;
        // Rows outside the ᜮ.sbi..ᜂ band go to ᜁ first, then the band's own rows follow. Each
        // processed row adds its scaled height to ᜈ.wkh.
        for (row = xma; row <= xmb && row >= 0; row++)
        {
            if (row < ᜮ.sbi || row > ᜮ.ᜂ)
            {
                double rowHeight = xlv.gvn().ᜇ(row);
                ᜁ(row, ᜮ.sbi, xmc, ᜮ.ᜂ, xmd);
                ᜈ.wkh += (float)(rowHeight * 72 * ᜑ[1]);
            }
        }
        for (row = ᜮ.sbi; row <= ᜮ.ᜂ; row++)
        {
            double rowHeight = xlv.gvn().ᜇ(row);
            ᜁ(row, ᜮ.sbi, xmc, ᜮ.ᜂ, xmd);
            ᜈ.wkh += (float)(rowHeight * 72 * ᜑ[1]);
        }
        for (column = xmc; column <= xmd; column++)
        {
            // Each column index in xmc..xmd is boxed and appended to ᜱ.ᜄ, one entry per column.
            ᜱ.ᜄ.Add((object)column);
        }
        A_0.X = 0;
        A_0.Y = 0;
        A_0.Width = width;
        A_0.Height = height;
        // The combined bounds stored on ᜈ become the range passed to ᜀ before ᜈ's closing sequence
        // runs with the ᜊ and ᜉ values.
        var range = new sprḩ(ᜈ.wka, ᜈ.wkb, ᜈ.wkc, ᜈ.wkd);
        ᜀ(range, true);
        ᜈ.ᜀ(ᜊ, ᜉ, this);
        ᜈ.ᜁ(ᜊ, ᜉ, this);
        ᜈ.ᜈ();
        ᜈ.ᜏ();
        ᜈ.ᜁ(0F, 0F);
        ᜈ.ᜌ();
        ᜈ.ᜯ = false;
        return result;
    }
    /// <summary>
    /// Row counterpart of the method above. It guards on xma..xmb against ᜮ.sbi, adds every column
    /// of ᜮ.ᜁ..ᜃ plus columns xmc..xmd outside that span, and hands every row of xma..xmb to ᜁ.
    /// </summary>
    public __nddbe09fb9902709d1e237b9a ᜀ(ref System.Drawing.RectangleF A_0)
    {
        int column, row;
        float width = 0, height = 0;
        var result = new __nddbe09fb9902709d1e237b9a();
        ᜈ.wjy = result;
        ᜉ = 0;
        ᜊ = 0;
        ᜈ.wkg = 0;
        ᜈ.wkh = 0;
        A_0.Width = 0;
        A_0.Height = 0;
        // Returns the empty result when the row bounds are negative or xma is not below ᜮ.sbi.
        // Passing this guard means xma ≥ 0, which the row loop further down relies on, because
        // that loop has no row >= 0 check.
        if (xma < 0 || xmb < 0 || xma >= ᜮ.sbi)
        {
            return result;
        }
        for (column = ᜮ.ᜁ; column <= ᜮ.ᜃ; column++)
        {
            width += (float)(xlv.gvn().ouw(column) * 72 * ᜑ[0]);
        }
        for (column = xmc; column <= xmd && column >= 0; column++)
        {
            if (column < ᜮ.ᜁ || column > ᜮ.ᜃ)
            {
                width += (float)(xlv.gvn().ouw(column) * 72 * ᜑ[0]);
            }
        }
        for (row = xma; row <= xmb && row >= 0; row++)
        {
            height += (float)(xlv.gvn().ᜇ(row) * 72 * ᜑ[1]);
        }
        A_0.X = 0;
        A_0.Y = 0;
        A_0.Width = width;
        A_0.Height = height;
        // Given the guard, Min(xma, ᜮ.sbi) is xma. For example, xma = 2 and ᜮ.sbi = 4 give 2.
        ᜈ.wka = System.Math.Min(xma, ᜮ.sbi);
        ᜈ.wkb = ᜮ.ᜁ;
        ᜈ.wkc = System.Math.Max(xmb, ᜮ.ᜂ);
        ᜈ.wkd = ᜮ.ᜃ;
        ᜈ.ᜟ = xlv.gvn();
        ᜈ.ᜎ();
        ᜈ.ᜂ();
        ᜈ.ᜇ();
        ᜈ.ᜄ();
        ᜉ = ᜊ = 0;
        ᜈ.ᜫ = ᜑ;
        ᜈ.ᜯ = true;
        for (row = xma; row <= xmb; row++)
        {
            double rowHeight = xlv.gvn().ᜇ(row);
            // Each row index is boxed and added to ᜱ.ᜅ before that row is passed to ᜁ.
            ᜱ.ᜅ.Add((object)row);
            ᜁ(row, xma, ᜮ.ᜁ, xmb, ᜮ.ᜃ);
            ᜈ.wkh += (float)(rowHeight * 72 * ᜑ[1]);
        }
        A_0.Width = width;
        A_0.Height = height;
        var range = new sprḩ(ᜈ.wka, ᜈ.wkb, ᜈ.wkc, ᜈ.wkd);
        ᜀ(range, true);
        ᜈ.ᜀ(ᜊ, ᜉ, this);
        ᜈ.ᜁ(ᜊ, ᜉ, this);
        ᜈ.ᜈ();
        ᜈ.ᜏ();
        ᜈ.ᜁ(0F, 0F);
        ᜈ.ᜌ();
        ᜈ.ᜯ = false;
        return result;
    }
    public __n351da7eba308db75b2b8819a ᜁ()
    {
        var result = new __n351da7eba308db75b2b8819a(xlx.ifp);
        return result;
    }
    private sealed partial class byc : System.Collections.Generic.IEnumerable<ke>, System.Collections.Generic.IEnumerator<ke>
    {
        [System.Diagnostics.DebuggerHidden]
        System.Collections.Generic.IEnumerator<ke> System.Collections.Generic.IEnumerable<ke>.GetEnumerator()
        {
            spr᩼.byc enumerator;
            // On its creating thread, a fresh instance in state -2 is reused as its own
            // enumerator. Any other call gets a new instance in state 0 that shares xmt. In both
            // cases xmu is taken from xmv at this point.
            if (xmr == -2 && System.Threading.Thread.CurrentThread.ManagedThreadId == xms)
            {
                xmr = 0;
                enumerator = this;
            }
            else
            {
                enumerator = new spr᩼.byc(0);
                enumerator.xmt = xmt;
            }
            enumerator.xmu = xmv;
            return enumerator;
        }
        [System.Diagnostics.DebuggerHidden]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.Generic.IEnumerable<ke>)this).GetEnumerator();
        }
        /// <summary>
        /// xmr tracks progress. State 0 opens xmu, 1 means the next outer item is needed, 3 and 4
        /// mean an inner sequence is active, and 5 follows an item yielded directly. Any other
        /// value ends enumeration.
        /// </summary>
        bool System.Collections.IEnumerator.MoveNext()
        {
            bool finished = false;
            try
            {
                bool resumeInner = false;
                switch (xmr)
                {
                    case 0:
                        xmr = -1;
                        xmy = xmu.GetEnumerator();
                        xmr = 1;
                        break;
                    // After an inner item was yielded, resumeInner skips fetching a new outer item
                    // and continues straight with ᜊ.
                    case 4:
                        xmr = 3;
                        resumeInner = true;
                        break;
                    case 5:
                        xmr = 1;
                        break;
                    default:
                        finished = true;
                        return false;
                }
                while (true)
                {
                    if (!resumeInner)
                    {
                        if (!xmy.MoveNext())
                        {
                            break;
                        }
                        xmw = (ke)xmy.Current;
                        // An item with a null gll or at most one entry is yielded as is, without
                        // passing through xmt.ᜀ.
                        if (xmw.gll == null || xmw.gll.Count <= 1)
                        {
                            xmq = xmw;
                            xmr = 5;
                            finished = true;
                            return true;
                        }
                        // For an item with two or more gll entries, each child is passed the sums
                        // of the parent's and its own ᜎ, ᜌ, ᜃ and ᜆ values. The children are then
                        // produced by enumerating xmt.ᜀ(gll).
                        xmt.xmp = xmw;
                        System.Collections.IEnumerator children = xmw.gll.GetEnumerator();
                        try
                        {
                            while (children.MoveNext())
                            {
                                var child = (ke)children.Current;
                                child.ᜀ(xmw.ᜎ() + child.ᜎ(), xmw.ᜌ() + child.ᜌ(), xmw.ᜃ() + child.ᜃ(), xmw.ᜆ() + child.ᜆ());
                            }
                        }
                        finally
                        {
                            var disposable = children as System.IDisposable;
                            if (disposable != null)
                            {
                                disposable.Dispose();
                            }
                        }
                        ᜊ = xmt.ᜀ(xmw.gll).GetEnumerator();
                        xmr = 3;
                    }
                    resumeInner = false;
                    if (ᜊ.MoveNext())
                    {
                        xmx = ᜊ.Current;
                        xmq = xmx;
                        xmr = 4;
                        finished = true;
                        return true;
                    }
                    // When the inner sequence runs out, it is disposed and state returns to 1 so
                    // the next outer item is read.
                    DisposeInner();
                }
                DisposeSource();
                finished = true;
                return false;
            }
            finally
            {
                // finished is false only when an exception escapes the try, and in that case ᜂ
                // runs.
                if (!finished)
                {
                    ᜂ();
                }
            }
        }
        ke System.Collections.Generic.IEnumerator<ke>.Current
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                return xmq;
            }
        }
        [System.Diagnostics.DebuggerHidden]
        void System.Collections.IEnumerator.Reset()
        {
            throw new System.NotSupportedException();
        }
        void System.IDisposable.Dispose()
        {
            // States 3 and 4 have a live inner enumerator to dispose before the source. States 1
            // and 5 dispose only the source, and other states do nothing.
            switch (xmr)
            {
                case 1:
                case 3:
                case 4:
                case 5:
                    try
                    {
                        if (xmr == 3 || xmr == 4)
                        {
                            DisposeInner();
                        }
                    }
                    finally
                    {
                        DisposeSource();
                    }
                    break;
            }
        }
        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                return xmq;
            }
        }
        [System.Diagnostics.DebuggerHidden]
        public byc(int A_0)
        {
            xmr = A_0;
            xms = System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
        private void DisposeSource()
        {
            xmr = -1;
            // xmy is disposed only when it implements IDisposable. The cast result is kept in the
            // ᜉ field.
            ᜉ = this.xmy as System.IDisposable;
            if (ᜉ != null)
            {
                ᜉ.Dispose();
            }
        }
        private void DisposeInner()
        {
            xmr = 1;
            if (ᜊ != null)
            {
                ᜊ.Dispose();
            }
        }
    }
}
