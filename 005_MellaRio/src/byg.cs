internal partial class spr᩺ : __n208eb1d30645b263f7582b5b {
    /// <summary>
    /// Fills A_0 with the scaled size of columns xny..xnz and of the union of rows ᜮ.sde..ᜮ.ᜂ and
    /// xnw..xnx, and passes each of those rows through ᜁ(row, ...). It returns the fresh result
    /// object that ᜈ.wlu also points to.
    /// </summary>
    public __ne091590ee55907f97b31bcfa ᜁ(ref System.Drawing.RectangleF A_0) {
        float width = 0f;
        float height = 0f;
        __ne091590ee55907f97b31bcfa result = new __ne091590ee55907f97b31bcfa();
        ᜈ.wlu = result;
        ᜉ = 0f;
        ᜊ = 0f;
        ᜈ.wmc = 0f;
        ᜈ.wmd = 0f;
        A_0.Width = 0f;
        A_0.Height = 0f;
        // If the start column is negative or out of range, the caller gets the empty result. A_0
        // is already zeroed and ᜈ's running values are reset, but ᜈ is not set up.
        if (xny < 0 || xnz < 0 || xny >= ᜮ.ᜁ) {
            return result;
        }

        for (int column = xny; column <= xnz; column++) {
            width += (float)(xnr.gxf().ows(column) * 72d * ᜑ[0]);
        }

        for (int row = ᜮ.sde; row <= ᜮ.ᜂ; row++) {
            height += (float)(xnr.gxf().oww(row) * ᜑ[1]);
        }

        // Rows of xnw..xnx that fall inside ᜮ.sde..ᜮ.ᜂ were counted above, so only the rest are
        // added. With xnw..xnx = 0..5 and sde..ᜂ = 3..4, rows 0, 1, 2 and 5 are added here. The
        // loop stops at the first negative row, so a negative xnw adds nothing.
        for (int row = xnw; row <= xnx && row >= 0; row++) {
            if (row < ᜮ.sde || row > ᜮ.ᜂ) {
                height += (float)(xnr.gxf().ᜇ(row) * 72d * ᜑ[1]);
            }
        }

        // ᜈ's column range is widened to cover both the ᜮ block and the requested columns, while
        // its rows keep ᜮ's bounds.
        ᜈ.wlw = ᜮ.sde;
        ᜈ.wlx = System.Math.Min(ᜮ.ᜁ, xny);
        ᜈ.wly = ᜮ.ᜂ;
        ᜈ.wlz = System.Math.Max(ᜮ.ᜃ, xnz);
        ᜈ.ᜟ = xnr.gxf();
        ᜈ.ᜎ();
        ᜈ.ᜂ();
        ᜈ.ᜇ();
        ᜈ.ᜄ();
        // ᜈ.ᜯ stays true only while rows are passed to ᜈ below. It is cleared after ᜈ.ᜌ at the
        // end.
        ᜈ.ᜯ = true;
        ᜉ = 0f;
        ᜊ = 0f;
        ᜈ.ᜫ = ᜑ;

        // Rows outside ᜮ.sde..ᜮ.ᜂ go through ᜁ before the rows inside it. ᜈ.wmd grows by each
        // row's scaled height after that row's call, so during a call it holds the total of the
        // rows already passed.
        for (int row = xnw; row <= xnx && row >= 0; row++) {
            if (row < ᜮ.sde || row > ᜮ.ᜂ) {
                double rowHeight = xnr.gxf().ᜇ(row);
                ᜁ(row, ᜮ.sde, xny, ᜮ.ᜂ, xnz);
                ᜈ.wmd += (float)(rowHeight * 72d * ᜑ[1]);
            }
        }

        for (int row = ᜮ.sde; row <= ᜮ.ᜂ; row++) {
            double rowHeight = xnr.gxf().ᜇ(row);
            ᜁ(row, ᜮ.sde, xny, ᜮ.ᜂ, xnz);
            ᜈ.wmd += (float)(rowHeight * 72d * ᜑ[1]);
        }

        // Each column of xny..xnz is recorded in ᜱ.ᜄ.
        for (int column = xny; column <= xnz; column++) {
            ᜱ.ᜄ.Add(column);
        }

        A_0.X = 0f;
        A_0.Y = 0f;
        A_0.Width = width;
        A_0.Height = height;
        // The area is built from ᜈ's widened bounds, not from the size stored in A_0.
        sprḩ area = new sprḩ(ᜈ.wlw, ᜈ.wlx, ᜈ.wly, ᜈ.wlz);
        this.ᜀ(area, true);
        ᜈ.ᜀ(ᜊ, ᜉ, this);
        ᜈ.ᜁ(ᜊ, ᜉ, this);
        ᜈ.ᜈ();
        ᜈ.ᜏ();
        ᜈ.ᜁ(0f, 0f);
        ᜈ.ᜌ();
        ᜈ.ᜯ = false;
        return result;
    }

    /// <summary>
    /// Row counterpart of the method above. It covers rows xnw..xnx against columns ᜮ.ᜁ..ᜮ.ᜃ plus
    /// the requested columns, and records rows in ᜱ.ᜅ instead of columns in ᜱ.ᜄ.
    /// </summary>
    public __ne091590ee55907f97b31bcfa ᜀ(ref System.Drawing.RectangleF A_0) {
        float width = 0f;
        float height = 0f;
        __ne091590ee55907f97b31bcfa result = new __ne091590ee55907f97b31bcfa();
        ᜈ.wlu = result;
        ᜉ = 0f;
        ᜊ = 0f;
        ᜈ.wmc = 0f;
        ᜈ.wmd = 0f;
        A_0.Width = 0f;
        A_0.Height = 0f;
        // Returns the empty result when either row bound is negative or the rows start at or past
        // ᜮ.sde.
        if (xnw < 0 || xnx < 0 || xnw >= ᜮ.sde) {
            return result;
        }

        for (int column = ᜮ.ᜁ; column <= ᜮ.ᜃ; column++) {
            width += (float)(xnr.gxf().ows(column) * 72d * ᜑ[0]);
        }

        // The columns ᜮ.ᜁ to ᜮ.ᜃ and xny to xnz are both added to the width. Any overlap between
        // them is counted only once.
        for (int column = xny; column <= xnz && column >= 0; column++) {
            if (column < ᜮ.ᜁ || column > ᜮ.ᜃ) {
                width += (float)(xnr.gxf().ows(column) * 72d * ᜑ[0]);
            }
        }

        for (int row = xnw; row <= xnx && row >= 0; row++) {
            height += (float)(xnr.gxf().ᜇ(row) * 72d * ᜑ[1]);
        }

        A_0.X = 0f;
        A_0.Y = 0f;
        A_0.Width = width;
        A_0.Height = height;
        // Rows are widened to include xnw..xnx, while columns keep ᜮ's bounds.
        ᜈ.wlw = System.Math.Min(xnw, ᜮ.sde);
        ᜈ.wlx = ᜮ.ᜁ;
        ᜈ.wly = System.Math.Max(xnx, ᜮ.ᜂ);
        ᜈ.wlz = ᜮ.ᜃ;
        ᜈ.ᜟ = xnr.gxf();
        ᜈ.ᜎ();
        ᜈ.ᜂ();
        ᜈ.ᜇ();
        ᜈ.ᜄ();
        ᜊ = 0f;
        ᜉ = 0f;
        ᜈ.ᜫ = ᜑ;
        ᜈ.ᜯ = true;

        // This loop has no check for negative rows, because the early exit already ruled out a
        // negative xnw or xnx.
        for (int row = xnw; row <= xnx; row++) {
            double rowHeight = xnr.gxf().ᜇ(row);
            ᜱ.ᜅ.Add(row);
            ᜁ(row, xnw, ᜮ.ᜁ, xnx, ᜮ.ᜃ);
            ᜈ.wmd += (float)(rowHeight * 72d * ᜑ[1]);
        }

        A_0.Width = width;
        A_0.Height = height;
        sprḩ area = new sprḩ(ᜈ.wlw, ᜈ.wlx, ᜈ.wly, ᜈ.wlz);
        this.ᜀ(area, true);
        ᜈ.ᜀ(ᜊ, ᜉ, this);
        ᜈ.ᜁ(ᜊ, ᜉ, this);
        ᜈ.ᜈ();
        ᜈ.ᜏ();
        ᜈ.ᜁ(0f, 0f);
        ᜈ.ᜌ();
        ᜈ.ᜯ = false;
        return result;
    }

    /// <summary>
    /// Builds a new object from xnt.ihh on every call.
    /// </summary>
    public __n030d291baa8f2b439b34b498 ᜁ() {
        __n030d291baa8f2b439b34b498 a = new __n030d291baa8f2b439b34b498(xnt.ihh);
        return a;
    }

    private sealed partial class byg : System.Collections.Generic.IEnumerable<kg>, System.Collections.Generic.IEnumerator<kg> {
        /// <summary>
        /// Hands out this instance only on the creating thread while it is still unused (state -2).
        /// Any other call gets a new byg in state 0 that shares xop. Either way the source sequence
        /// xor is copied into xoq.
        /// </summary>
        System.Collections.Generic.IEnumerator<kg> System.Collections.Generic.IEnumerable<kg>.GetEnumerator() {
            byg enumerator;
            if (System.Threading.Thread.CurrentThread.ManagedThreadId == xoo && xon == -2) {
                xon = 0;
                enumerator = this;
            }
            else {
                enumerator = new byg(0);
                enumerator.xop = xop;
            }

            enumerator.xoq = xor;
            return enumerator;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return ((System.Collections.Generic.IEnumerable<kg>)this).GetEnumerator();
        }

        /// <summary>
        /// Resumable walk over xoq. An item with no gnd, or with at most one entry, is yielded as
        /// is (state 5). Otherwise its children are enumerated through xop.ᜀ and each is yielded in
        /// turn (state 4), after which the outer walk continues. State 3 means inside the child
        /// walk; -1 means running or done.
        /// </summary>
        bool System.Collections.IEnumerator.MoveNext() {
            bool finished = false;
            try {
                bool resumeChildren;
                int state = xon;
                if (state == 0) {
                    xon = -1;
                    xou = xoq.GetEnumerator();
                    xon = 1;
                    resumeChildren = false;
                }
                else if (state == 4) {
                    xon = 3;
                    resumeChildren = true;
                }
                else if (state == 5) {
                    xon = 1;
                    resumeChildren = false;
                }
                else {
                    finished = true;
                    return false;
                }

                // Each turn of this loop yields an item, ends the sequence, or starts a child walk
                // and continues with it.
                while (true) {
                    if (resumeChildren) {
                        if (ᜊ.MoveNext()) {
                            xot = ᜊ.Current;
                            xom = xot;
                            xon = 4;
                            finished = true;
                            return true;
                        }

                        ᜀ();
                        resumeChildren = false;
                    }

                    // Once the outer sequence is exhausted, its enumerator is disposed and the
                    // state set to -1, so later calls return false.
                    if (!xou.MoveNext()) {
                        ᜁ();
                        finished = true;
                        return false;
                    }

                    xos = (kg)xou.Current;
                    if (xos.gnd == null || xos.gnd.Count <= 1) {
                        xom = xos;
                        xon = 5;
                        finished = true;
                        return true;
                    }

                    // Before expansion, each child's four values are shifted by the parent's. For
                    // example, a parent ᜎ of 10 and a child ᜎ of 2 give 12. This changes the child
                    // objects themselves.
                    xop.xol = xos;
                    System.Collections.IEnumerator children = xos.gnd.GetEnumerator();
                    try {
                        while (children.MoveNext()) {
                            kg child = (kg)children.Current;
                            child.ᜀ(xos.ᜎ() + child.ᜎ(), xos.ᜌ() + child.ᜌ(), xos.ᜃ() + child.ᜃ(), xos.ᜆ() + child.ᜆ());
                        }
                    }
                    finally {
                        System.IDisposable disposable = children as System.IDisposable;
                        if (disposable != null) {
                            disposable.Dispose();
                        }
                    }

                    ᜊ = xop.ᜀ(xos.gnd).GetEnumerator();
                    xon = 3;
                    resumeChildren = true;
                }
            }
            finally {
                // finished is set before every return, so ᜂ runs only when an exception leaves the
                // method.
                if (!finished) {
                    ᜂ();
                }
            }
        }

        kg System.Collections.Generic.IEnumerator<kg>.Current {
            get {
                return xom;
            }
        }

        /// <summary>
        /// Reset is unsupported; a fresh walk needs another GetEnumerator call.
        /// </summary>
        void System.Collections.IEnumerator.Reset() {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// When stopped inside a child walk (state 3 or 4), the child enumerator is disposed first,
        /// then the outer one. States -2, 0 and -1 hold nothing to release.
        /// </summary>
        void System.IDisposable.Dispose() {
            switch (xon) {
                case 1:
                case 3:
                case 4:
                case 5:
                    try {
                        if (xon == 3 || xon == 4) {
                            ᜀ();
                        }
                    }
                    finally {
                        ᜁ();
                    }

                    break;
            }
        }

        object System.Collections.IEnumerator.Current {
            get {
                return xom;
            }
        }

        /// <summary>
        /// A_0 is the starting state. The creating thread is remembered for GetEnumerator's reuse
        /// check.
        /// </summary>
        public byg(int A_0) {
            this.xon = A_0;
            xoo = System.Threading.Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// Ends the walk by setting state -1 and disposing the outer enumerator if it is
        /// disposable.
        /// </summary>
        private void ᜁ() {
            xon = -1;
            ᜉ = (object)xou as System.IDisposable;
            if (ᜉ != null) {
                ᜉ.Dispose();
            }
        }

        /// <summary>
        /// Leaves the child walk by returning to state 1 and disposing ᜊ. ᜊ itself is not cleared.
        /// </summary>
        private void ᜀ() {
            xon = 1;
            if (ᜊ != null) {
                ᜊ.Dispose();
            }
        }
    }
}
